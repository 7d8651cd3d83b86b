/*
 * Handlers for one part of an order entry screen that works in sale or buy mode. They copy chosen
 * detail lines into a new slip or estimate and then open it. They also save vehicle and deal-time
 * edits to the master row, refresh and spread the B/L stock quantity, run the serial and
 * expiration popups that rewrite a line's serial summary and quantity, and mark print and picking
 * flags. The last group shows delivery history, sets the wrap state, and changes the buy price in
 * bulk. Most of them share m_dtRowMst (the master row), m_dtTableDet (the detail lines, whose last
 * row is a blank entry row) and MasterIndex, which is -1 while no master exists. Master fields are
 * saved through TableBase.ChangedAssign followed by UpdateMaster, so nothing is written unless the
 * value really changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.UserControls;
using J3Main.BaseClasses;
using J3Main.DbObject;


namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Runs after a vehicle lookup. A failed lookup or an empty code changes nothing, so
        /// clearing the box never wipes the stored vehicle.
        /// </summary>
        private void fbVehicle_AfterFind(object sender, bool succ)
        {
            if (succ == false || this.fbVehicle.Code == string.Empty)
                return;

            // The master is updated only when a master exists, m_isRefreshMaster is not set, and
            // ChangedAssign reports that vehicle_code got a new value. Picking the same vehicle
            // again therefore causes no database write.
            if (this.MasterIndex != -1 && !this.m_isRefreshMaster && TableBase.ChangedAssign(this.m_dtRowMst, "vehicle_code", this.fbVehicle.GetCodeToInt(0)) == true)
            {
                this.UpdateMaster("vehicle_code");
            }
        }

        #region --- 컨텍스트 메뉴 - 거래명세서 양식 데이터 이월 -------------------------------------
        /// <summary>
        /// Copies the selected detail lines, or all of them, into a new slip through
        /// SaleOrderCopyDialog. If the dialog creates one, the new slip opens in the opposite
        /// business mode.
        /// </summary>
        private void btnCopyData_Click(object sender, RoutedEventArgs e)
        {
            // Empty rows are removed first, so Rows.Count is the real lines plus the one trailing
            // blank row. A count of 1 or less means there is nothing to copy.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            // 선택 항목
            bool isSelectedAll = false;
            // The blank row is the last list index. It is turned into a grid row handle because
            // the grid's order can differ from the table's. For example, with 4 real lines
            // Rows.Count is 5 and list index 4 is the blank row.
            int lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            // Selecting nothing, or only the blank row, is treated as "copy everything".
            // isSelectedAll records that this method made the selection, so it can be undone if
            // the user says no.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            else if ((this.dataGrid1.SelectedItems.Count == 1) && (this.dataGrid1.GetSelectedRowHandles()[0] == lastRowHandle))
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            // The blank row is always deselected, so it is neither counted in the prompt nor
            // copied.
            this.dataGrid1.UnselectItem(lastRowHandle);

            string strCaption = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_COPY_YN, this.dataGrid1.SelectedItems.Count);
            // 자료 이전 여부
            if (MsgBox.ShowYesNo(strCaption, Properties.Resources.Str00014, false) == MessageBoxResult.No)
            {
                if (isSelectedAll)
                    this.dataGrid1.UnselectAll();
                return;
            }
            // 현재 마스터 정보 읽기
            DataTable newDtTableDet;
            // When every real line is selected, Copy duplicates the whole table and the trailing
            // blank row is dropped. Otherwise Clone gives an empty table with the same columns,
            // and each selected line is imported by looking it up on KeyField2. Rows.Find needs
            // m_dtTableDet to have a primary key.
            if (this.dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                newDtTableDet = this.m_dtTableDet.Copy();
                // 마지막 새로행 제거
                newDtTableDet.Rows.RemoveAt(newDtTableDet.Rows.Count - 1);
            }
            else//선택
            {
                newDtTableDet = this.m_dtTableDet.Clone();
                
                foreach (DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    newDtTableDet.ImportRow(this.m_dtTableDet.Rows.Find(drv[m_dbDet.KeyField2]));
                }
            }

            // This handler and btnEstimateSave_Click pass the same arguments except the last two
            // flags, true,false here and false,true there.
            SaleOrderCopyDialog dlg = new SaleOrderCopyDialog(this.m_bizMode, m_dtRowMst, newDtTableDet, this.fbCustomer.Text, true, false);
            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() != true)
                return;

            // BizMode.BOTH is only an initial value. SALE gives BUY, and any other mode gives
            // SALE.
            int newMasterIndex = dlg.NewMasterIndex;
            BizMode mode = BizMode.BOTH;
            if(this.m_bizMode == BizMode.SALE)
            {
                mode = BizMode.BUY;
            }
            else
            {
                mode = BizMode.SALE;
            }
            // The new slip is opened only for a positive index when the dialog's IsNotJump is
            // false. If MdiChildShow returns a different child than the one just created, that
            // child is refreshed to the new master index instead.
            if (newMasterIndex > 0 && !dlg.IsNotJump)
            {
                MdiChildCommon WPF = new SaleOrderSaveUC(mode, newMasterIndex, 0, 0);
                MdiChildCommon mike = ((MainWindow)Application.Current.MainWindow).MdiChildShow(WPF);
                if (mike != null && mike != WPF)
                    ((SaleOrderSaveUC)mike).RefreshDataTable(newMasterIndex);
            }
        }

        #endregion

        #region ---[이카운트] 거래시간 저장 -------------------------------------
        /// <summary>
        /// Saves the deal time when the box loses focus, but only with the ConfigDB addon flag on,
        /// an existing master, and no master refresh in progress.
        /// </summary>
        private void txtDealtime_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if(GVar.ConfigDB.AddonCp2201Yn && this.MasterIndex != -1 && !m_isRefreshMaster)
            {
                // ChangedAssign returning false means the time is unchanged, so nothing is saved.
                if(TableBase.ChangedAssign(m_dtRowMst, "dealtime", GetDealTime()) == false) //미체크시
                    return;
                if(!UpdateMaster("dealtime")) 
                {
                    // If the update fails, the box is reset from the row's Original version and
                    // the row's pending changes are rejected. The screen and the master row then
                    // show the last saved time again.
                    this.txtDealtime.Text = this.m_dtRowMst["dealtime", DataRowVersion.Original].ToString();      //저장하지 못하도록 업데이트 마스터 했을때 리턴 벨류 펄스일 때 다시 원래 시간 돌려주기
                    m_dtRowMst.RejectChanges();
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the part of the text after its last space, trimmed, at most 6 characters long.
        /// For example, "AM 10:30" has its last space at index 2, Substring(2, 6) gives " 10:30",
        /// and the result is "10:30". Text with no space is returned whole, and a null EditValue
        /// gives an empty string.
        /// </summary>
        string GetDealTime()
        {
            string _DealTime = string.Empty;
            if(this.txtDealtime.EditValue != null)
            {
                string temp = this.txtDealtime.Text.ToString();
                int find_index = temp.LastIndexOf(" ");
                if(find_index != -1)
                {
                    temp = temp.Substring(find_index, 6).Trim();
                }
                _DealTime = temp;

            }
            return _DealTime;


        }
        #endregion

        #region --- 컨텍스트 메뉴 - 견적서 양식 데이터 이월 -------------------------------------
        /// <summary>
        /// Follows the same selection and copy steps as btnCopyData_Click, but opens the dialog
        /// with the estimate flags. On success it opens EstimateSaveUC for the new index without
        /// switching business mode.
        /// </summary>
        private void btnEstimateSave_Click(object sender, RoutedEventArgs e)
        {
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            // 선택 항목
            bool isSelectedAll = false;
            int lastRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            else if ((this.dataGrid1.SelectedItems.Count == 1) && (this.dataGrid1.GetSelectedRowHandles()[0] == lastRowHandle))
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            this.dataGrid1.UnselectItem(lastRowHandle);

            string strCaption = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_COPY_YN, this.dataGrid1.SelectedItems.Count);
            // 자료 이전 여부
            if (MsgBox.ShowYesNo(strCaption, Properties.Resources.Str00014, false) == MessageBoxResult.No)
            {
                if (isSelectedAll)
                    this.dataGrid1.UnselectAll();
                return;
            }
            // 현재 마스터 정보 읽기
            DataTable newDtTableDet;
            // The same whole-table-or-selected-lines choice as in the copy handler. Selected lines
            // are found through KeyField2, so the detail table's primary key must be set.
            if (this.dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                newDtTableDet = this.m_dtTableDet.Copy();
                // 마지막 새로행 제거
                newDtTableDet.Rows.RemoveAt(newDtTableDet.Rows.Count - 1);
            }
            else//선택
            {
                newDtTableDet = this.m_dtTableDet.Clone();

                foreach (DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    newDtTableDet.ImportRow(this.m_dtTableDet.Rows.Find(drv[m_dbDet.KeyField2]));
                }
            }

            SaleOrderCopyDialog dlg = new SaleOrderCopyDialog(this.m_bizMode, m_dtRowMst, newDtTableDet, this.fbCustomer.Text, false, true);
            dlg.Owner = this.Owner;

            if (dlg.ShowDialog() != true)
                return;

            int newMasterIndex = dlg.NewMasterIndex;
            if (newMasterIndex > 0 && !dlg.IsNotJump)
            {
                MdiChildCommon WPF = new EstimateSaveUC(newMasterIndex);
                MdiChildCommon mike = ((MainWindow)Application.Current.MainWindow).MdiChildShow(WPF);
                if (mike != null && mike != WPF)
                    ((EstimateSaveUC)mike).RefreshDataTable(newMasterIndex);
            }
        }
        #endregion
        #region --- [이카운트] 다른화면 열리면서 B/L 재고 시트전체 랜려주기 ---------------------------------------
        /// <summary>
        /// Reloads blqty for every detail line whose seq is not 0. Each row's AcceptChanges marks
        /// the refreshed value as unchanged, so it is not picked up as an edit waiting to be saved.
        /// </summary>
        private void RefreshSheetBLStock_Cp2201()
        {
            if (m_dtTableDet == null)
                return;
            if (m_dtTableDet.Rows.Count == 0)
                return;

            // With stock sharing on, office code 0 is passed to the stock lookup. Otherwise the
            // master's ocode is used.
            int OCode = GVar.ConfigDB.OptUseStockShare ? 0 : (int)m_dtRowMst["ocode"];

            foreach (DataRow dTempRow in m_dtTableDet.Rows)
            {
                if (GMod.ConvertToInt(dTempRow[SaleOrderDetTable.FN.seq]) == 0)
                    continue;
                dTempRow[SaleOrderDetTable.FN.blqty] = StockCurrentTable.GetCp2201BLQty((int)dTempRow[SaleOrderDetTable.FN.pcode], OCode);
                dTempRow.AcceptChanges();
            }

        }
        #endregion
        #region --- [이카운트] 행 추가, 수정, 삭제 이후에 재고리프레쉬------------------------------------------------
        /// <summary>
        /// Refreshes blqty for one line after it changes, and does nothing while col_blqty is
        /// hidden. This path uses the master's ocode directly.
        /// </summary>
        private void RefreshRowBLStock_Cp2201(DataRow _dtRow)
        {
            if (!col_blqty.Visible)
                return;

            int pcode = (int)_dtRow[SaleOrderDetTable.FN.pcode];
            // A pcode of 1 or less gets DBNull instead of a stock lookup.
            if (pcode <= 1)
            {
                _dtRow[SaleOrderDetTable.FN.blqty] = DBNull.Value;
            }
            else
            {
                _dtRow[SaleOrderDetTable.FN.blqty] = StockCurrentTable.GetCp2201BLQty(pcode, (int)m_dtRowMst["ocode"]);
            }
            _dtRow.AcceptChanges();

            // The new value is then copied to every other line with the same product, so repeated
            // products show one figure.
            AutoBLStockLine_Cp2201(_dtRow);

        }
        #endregion
        #region --- [이카운트] 자동으로 B/L 수량 끼워넣기 --------------------------------------------
        /// <summary>
        /// Copies a line's blqty to all other lines with the same pcode. The filter excludes the
        /// line's own seq. For example, a line with seq 3 and pcode 120 gives the filter "seq
        /// &lt;&gt; 3 and pcode = 120", with the field names from SaleOrderDetTable.FN.
        /// </summary>
        private void AutoBLStockLine_Cp2201(DataRow _dtRow)
        {
            if (m_dtTableDet == null)
                return;

            if (m_dtTableDet.Rows.Count > 0)
            {
                string sFindString = string.Empty;
                sFindString = SaleOrderDetTable.FN.seq + " <> " + _dtRow[SaleOrderDetTable.FN.seq].ToString();
                sFindString = sFindString + " and " +  SaleOrderDetTable.FN.pcode + " = " + _dtRow[SaleOrderDetTable.FN.pcode].ToString();
                DataRow[] drs = m_dtTableDet.Select(sFindString);
                if (drs.Length != 0)
                {
                    for (int i = 0; i < drs.Length; i++)
                    {
                        // DBNull is copied as DBNull. Any other value is cast to double, so the
                        // blqty column must hold doubles.
                        if (_dtRow[SaleOrderDetTable.FN.blqty] == DBNull.Value)
                        {
                            drs[i][SaleOrderDetTable.FN.blqty] = DBNull.Value;
                        }else
                        {
                            drs[i][SaleOrderDetTable.FN.blqty] = (double)_dtRow[SaleOrderDetTable.FN.blqty];
                        }
                        // Each updated row is accepted, so the copied quantity does not count as a
                        // user edit.
                        drs[i].AcceptChanges();
                    }
                }
            }
        }
        #endregion

        #region --- Serial Use ------------------------
        /// <summary>
        /// 시리얼 입력 팝업
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridColumn_Serial_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Only rows with a midx value, meaning rows tied to a master slip, open the serial
            // popup. Rows without one are skipped.
            DataRow dtRow = ((DataRowView)e.Row).Row;

            if (!string.IsNullOrEmpty(dtRow["midx"].ToString()))
            {
                UpdateSerial(dtRow, e.Column.FieldName);
            }
        }

        /// <summary>
        /// 시리얼 입력 팝업
        /// </summary>
        /// <param name="dtRow"></param>
        /// <param name="_fieldName">필드명</param>
        /// <param name="type">0:시리얼 1:유통기간</param>
        private void UpdateSerial(DataRow dtRow, string _fieldName = "", int type = 0, double qty_old = 0, double qty_new = 0, bool continu = true)
        {
            // type 0 means serial numbers and type 1 means expiration dates. qty_old and qty_new
            // describe a quantity change that tells the popup how many entries to remove or
            // select. mIsNewSerial and mIsUpdateQty are reset here on every call.
            bool usecheck = false;                                          // 시리얼 사용여부 초기화
            double qty = 0;                                                 // 현재 보여지는 row수량
            mIsNewSerial = false;
            mIsUpdateQty = false;

            if (type == 0)
                usecheck = SerialAndDate.Utill.CheckUseSerial((int)dtRow["pcode"]);             // 시리얼 사용 체크

            if (usecheck)                                                   // 시리얼 사용시
            {
                // In SALE mode the input-serial window is opened with SlipType.Buy. Other modes
                // use the output-serial window further down.
                if (m_bizMode == BizMode.SALE)                              // 출고
                {
                    bool? result = false;
                    List<string> listGetSerial = new List<string>();        // 시리얼 저장용

                    if (type == 0)
                    {
                        // mIsNewSerial marks a line that had no serial text before this popup.
                        if (string.IsNullOrEmpty(dtRow["serialno"].ToString()))
                            mIsNewSerial = true;

                        SerialAndDate.InputSerialWindow f = new SerialAndDate.InputSerialWindow();
                        f.pcode = (int)dtRow["pcode"];
                        f.scode = GMod.ConvertToInt(dtRow["scode"].ToString());
                        f.qty = (double)dtRow["qty"];
                        f.Owner = Owner;
                        f.slip_type = SerialAndDate.SlipType.Buy;                       // 테이블이름
                        f.slipseq = (int)dtRow["seq"];                                  // 순번
                        f.slipmidx = (int)dtRow["midx"];                                // 마스터 인덱스
                        f.type = type;
                        f.pname = dtRow["pname"].ToString();
                        f.pnorm = dtRow["pnorm"].ToString();
                        f.ccode = (int)dtRow["ccode"];                                  // 칼라코드

                        // When the quantity shrinks, the window opens in Delete mode for the
                        // difference. For example, old 5 and new 3 give f.qty = 2 and mSelectCount
                        // = 3.
                        if (qty_old > qty_new)                                            // 작아진경우
                        {
                            f.qty = qty_old - qty_new;
                            f.mode = SerialAndDate.InputSerialWindow.WindowMode.Delete;
                            f.mSelectCount = qty_new;
                        }

                        result = f.ShowDialog();
                        if (result == true)
                        {
                            listGetSerial = f.m_ListSerial;
                            qty = f.qty;

                            // mIsUpdateQty records that the user changed the quantity inside the
                            // popup.
                            if (qty != (double)dtRow["qty"])
                            {
                                mIsUpdateQty = true;
                            }
                        }
                        else
                        {
                            // A cancelled serial popup sets mIsNotUpdateSerial, which other code
                            // can check.
                            mIsNotUpdateSerial = true;
                        }
                    }
                    else
                    {
                        SerialAndDate.InputExpirationDateWindow f = new SerialAndDate.InputExpirationDateWindow();
                        f.pcode = (int)dtRow["pcode"];                                  // 품목코드
                        f.scode = GMod.ConvertToInt(dtRow["scode"].ToString());         // MES업체코드
                        f.qty = (double)dtRow["qty"];                                   // 품목수량
                        f.pname = dtRow["pname"].ToString();
                        f.Owner = Owner;
                        f.slip_type = SerialAndDate.SlipType.Buy;                       // 테이블이름
                        f.slipseq = (int)dtRow["seq"];                                  // 순번
                        f.slipmidx = (int)dtRow["midx"];                                // 마스터 인덱스
                        f.type = type;

                        result = f.ShowDialog();
                        if (result == true)
                        {
                            listGetSerial = f.m_ListSerial;
                            qty = f.qty;
                        }
                    }
                    if (result == true)
                    {
                        List<string> listRealSerial = new List<string>();

                        // Duplicates are removed while keeping order. List.Find returns null when
                        // a serial is not yet in the list, so IsNullOrEmpty means "not seen yet".
                        // Empty serials are skipped.
                        for (int i = 0; i < listGetSerial.Count; i++)
                        {
                            // 중복체크
                            if ((string.IsNullOrEmpty(listRealSerial.Find(delegate (string t) { return t.Equals(listGetSerial[i]); })))
                                && (!string.IsNullOrEmpty(listGetSerial[i])))         // Null이 아닐 경우
                                listRealSerial.Add(listGetSerial[i]);
                        }

                        // One serial is stored as it is. Several become "first 외 N 건", with N
                        // taken from the raw list count minus one: ["A","B","C"] gives "A 외 2 건".
                        // With none, m_getSerialNo keeps whatever value it already had, and that
                        // value is written.
                        if (listRealSerial.Count == 1)
                            m_getSerialNo = string.Format("{0}", listRealSerial[0]);
                        else if (listRealSerial.Count > 1)
                            m_getSerialNo = string.Format("{0} 외 {1} 건", listRealSerial[0], listGetSerial.Count - 1);

                        if (type == 1)
                            dtRow["expiration_date"] = m_getSerialNo;
                        else
                            dtRow["serialno"] = m_getSerialNo;

                        // serial_qnt stores the count of the raw list returned by the popup, not
                        // the deduplicated one.
                        dtRow["serial_qnt"] = listGetSerial.Count;

                        // EndEdit and AcceptChanges commit the summary text locally, so it does
                        // not show up as a pending edit of the row.
                        dtRow.EndEdit();
                        dtRow.AcceptChanges();

                        // m_isChangeSerial flags that the popup's quantity differs from the line's
                        // current quantity.
                        if (qty != double.Parse(dtRow["qty"].ToString()))
                        {
                            m_isChangeSerial = true;
                        }

                        int Index = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
                        // The row's table index is turned into its grid row handle, so sorting
                        // the grid does not move the quantity to another line.
                        this.dataGrid1.SetCellValue(Index, col_qty, qty);
                    }
                    else
                    {
                        // On cancel, the focused grid row's changes are rolled back through
                        // RowRejectChanges.
                        RowRejectChanges(dtRow, this.dataGrid1.View.FocusedRowHandle);
                    }
                }
                else                                                        // 반품
                {
                    bool? result = false;
                    List<string> listGetSerial = new List<string>();        // 시리얼 저장용

                    if (type == 0)
                    {
                        bool update_serial = false;

                        // update_serial is true only when the edited field is not serialno and the
                        // line already has serial text. Only then does a shrinking quantity
                        // trigger the delete warning.
                        if (_fieldName.Equals(SaleOrderDetTable.FN.serialno))
                            update_serial = false;
                        else
                        {
                            if (string.IsNullOrEmpty(dtRow[SaleOrderDetTable.FN.serialno].ToString()))
                            {
                                update_serial = false;
                            }
                            else
                            {
                                update_serial = true;
                            }
                        }


                        if (string.IsNullOrEmpty(dtRow[SaleOrderDetTable.FN.serialno].ToString()))
                            mIsNewSerial = true;

                        if (update_serial == true && qty_old > qty_new)
                        {
                            System.Windows.MessageBox.Show("기존보다 수량이 적어졌기 때문에 삭제필요");
                        }

                        SerialAndDate.OutputSerialWindow f = new SerialAndDate.OutputSerialWindow();
                        f.Owner = this.Owner;
                        f.pcode = (int)dtRow[SaleOrderDetTable.FN.pcode];
                        f.pname = dtRow[SaleOrderDetTable.FN.pname].ToString();
                        f.pnorm = dtRow[SaleOrderDetTable.FN.pnorm].ToString();
                        f.scode = GMod.ConvertToInt(dtRow[SaleOrderDetTable.FN.scode].ToString());
                        f.ocode = GVar.LoginUser.OfficeCode;
                        f.slip_midx = (int)dtRow[SaleOrderDetTable.FN.midx];
                        f.slip_seq = (int)dtRow[SaleOrderDetTable.FN.seq];
                        f.slip_type = SerialAndDate.SlipType.Sale;                // 테이블이름
                        f.qnt = (double)dtRow[SaleOrderDetTable.FN.qty];
                        f.type = type;
                        f.ccode = (int)dtRow[SaleOrderDetTable.FN.ccode];                       // 칼라코드

                        // A negative quantity, either the new one or the row's own, opens the
                        // window for return serials. The window gets the absolute quantity,
                        // SlipType.ReturnSale and DeleteAll mode. For example, qty_new -2 gives
                        // qnt 2 and mSelectCount 2. qty_new 0 with a row quantity of -3 gives qnt
                        // 3 and mSelectCount 0.
                        if (qty_new < 0 || (double)dtRow[SaleOrderDetTable.FN.qty] < 0)//반품시리얼
                        {
                            if (qty_new < 0)
                            {
                                f.qnt = Math.Abs(qty_new);
                            }
                            else
                            {
                                f.qnt = Math.Abs((double)dtRow[SaleOrderDetTable.FN.qty]);
                            }

                            f.slip_type = SerialAndDate.SlipType.ReturnSale;
                            f.mode = SerialAndDate.OutputSerialWindow.WindowMode.DeleteAll;
                            f.mSelectCount = Math.Abs(qty_new);
                        }

                        result = f.ShowDialog();

                        if (result == true)
                        {
                            listGetSerial = f.listSerial;
                            // For returns, the popup's positive count is negated back, so a qnt of
                            // 2 is written to the grid as -2.
                            if (qty_new < 0 || (double)dtRow[SaleOrderDetTable.FN.qty] < 0)
                            {
                                if (qty_new < 0)
                                {
                                    qty = (-1) * f.qnt;
                                }
                                else
                                {
                                    qty = (-1) * f.qnt;
                                }
                            }
                            else
                            {
                                qty = f.qnt;
                            }

                        }
                    }

                    else
                    {
                        SerialAndDate.OutputSerialWindow f = new SerialAndDate.OutputSerialWindow();
                        f.Owner = this.Owner;
                        f.pcode = (int)dtRow[SaleOrderDetTable.FN.pcode];
                        f.pname = dtRow[SaleOrderDetTable.FN.pname].ToString();
                        f.pnorm = dtRow[SaleOrderDetTable.FN.pnorm].ToString();
                        f.scode = GMod.ConvertToInt(dtRow[SaleOrderDetTable.FN.scode].ToString());
                        f.ocode = GVar.LoginUser.OfficeCode;
                        f.slip_midx = (int)dtRow[SaleOrderDetTable.FN.midx];
                        f.slip_seq = (int)dtRow[SaleOrderDetTable.FN.seq];
                        f.slip_type = SerialAndDate.SlipType.Sale;                // 테이블이름
                        f.qnt = (double)dtRow[SaleOrderDetTable.FN.qty];
                        f.type = type;

                        result = f.ShowDialog();
                        if (result == true)
                        {
                            listGetSerial = f.listSerial;
                            qty = f.qnt;
                        }
                    }

                    if (result == true)
                    {
                        List<string> listRealSerial = new List<string>();

                        for (int i = 0; i < listGetSerial.Count; i++)
                        {
                            // 중복체크
                            if (string.IsNullOrEmpty(listRealSerial.Find(delegate (string t) { return t.Equals(listGetSerial[i]); })))
                            {
                                listRealSerial.Add(listGetSerial[i]);
                            }
                        }

                        // The summary is rebuilt only when at least one serial came back.
                        // Otherwise the previous m_getSerialNo is written.
                        if (listRealSerial.Count != 0)
                        {
                            if (listRealSerial.Count == 1)
                                m_getSerialNo = string.Format("{0}", listRealSerial[0]);
                            else
                                m_getSerialNo = string.Format("{0} 외 {1} 건", listRealSerial[0], listGetSerial.Count - 1);
                        }
                        

                        if (type == 1)
                            dtRow[SaleOrderDetTable.FN.expiration_date] = m_getSerialNo;
                        else
                            dtRow["serialno"] = m_getSerialNo;

                        dtRow.EndEdit();
                        dtRow.AcceptChanges();

                        if (qty != double.Parse(dtRow["qty"].ToString()))
                        {
                            m_isChangeSerial = true;
                        }

                        // The quantity goes through the grid's row handle for this row, the same
                        // way as in the sale branch.
                        int Index = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(dtRow));
                        dataGrid1.SetCellValue(Index, col_qty, qty);
                    }
                    else
                    {
                        RowRejectChanges(dtRow, this.dataGrid1.View.FocusedRowHandle);
                    }
                }
            }
            else
            {
                // Products that do not use serials only get this notice. The row is left as it is.
                System.Windows.MessageBox.Show("시리얼을 사용하지 않는 상품 입니다.");
                return;
            }
        }
        #endregion

        #region --- 마스터 데이터 업데이트 - 출력여부 체크 --------------------------------------------
        /// <summary>
        /// Works only in SALE mode with the addon flag on and an existing master. It sets
        /// print_moto_yn to 1, runs the status-change helpers for every detail line of the slip,
        /// and sets picking_printyn to 1 on lines that have a picking number not yet printed.
        /// </summary>
        private void UpdateMasterUpPrintUp_Allalor()
        {
            string strNotUpdateList = string.Empty;

            if (!GVar.ConfigDB.AddonAllalor)
                return;
            if (m_bizMode != BizMode.SALE)
                return;

            if (this.MasterIndex != -1)
            {
                if (TableBase.ChangedAssign(m_dtRowMst, "print_moto_yn", (int)1) == true)
                {
                    UpdateMaster("print_moto_yn");
                }

                //피킹
                if(m_bizMode == BizMode.SALE)
                {
                    string strSql = string.Empty;
                    DataTable dtTemp = null;

                    // The extra order-number and key columns are selected only under the same
                    // ConfigDB flag that guards reading cafe24_key_c in the loop below, so that
                    // column exists whenever it is read.
                    strSql = "SELECT a.midx, a.seq, a.picking_num, a.picking_printyn";
                    if(GVar.ConfigDB.AddonCafe24)
                    {
                        strSql += " , a.cafe24_orderno_mast, a.cafe24_orderno_det, a.cafe24_key_c";

                    }
                    strSql += " FROM sale_ord_d AS a ";
                    strSql += " WHERE";
                    strSql += " a.midx = " + MasterIndex.ToString();
                    strSql += " ORDER BY a.seq";

                    dtTemp = GVar.Db.GetDataTable(strSql, true);
                    if (dtTemp == null)
                        return;

                    if (dtTemp.Rows.Count == 0)
                        return;

                    WaitDialog waitDialog = null;
                    waitDialog = new WaitDialog(Application.Current.MainWindow, "고도몰 연동 체크 진행중...");


                        // The first status-change helper runs for every line. The second runs only
                        // when the line's key column is non-empty.
                        foreach (DataRow dr in dtTemp.Rows)
                        {
                            //고도몰 상태 체크
                            BaseClasses.ModGodo5.GodoStatusChange(GVar.Db, dr, 0);
                            if(GVar.ConfigDB.AddonCafe24 && dr["cafe24_key_c"].ToString() != "")
                            {
                                BaseClasses.ModCafe24.Instance.Cafe24StatusChange(GVar.Db, dr, 0);
                            }

                            // Lines that have a picking number and picking_printyn 0 are collected
                            // as a comma list of seq values, for example "2 , 5".
                            if (!string.IsNullOrEmpty(dr["picking_num"].ToString()) && (int.Parse(dr["picking_printyn"].ToString()) == 0))
                            {
                                if (strNotUpdateList == "")
                                {
                                    strNotUpdateList += dr["seq"].ToString();
                                }
                                else
                                {
                                    strNotUpdateList += " , " + dr["seq"].ToString();
                                }
                            }
                        }

                        if (strNotUpdateList != "")
                        {

                            strSql = "UPDATE sale_ord_d AS a";
                            strSql += " SET";
                            strSql += " a.picking_printyn = 1";
                            // data_updated is assigned its own value, so this flag change leaves
                            // that column as it was.
                            strSql += " , a.data_updated = a.data_updated";
                            strSql += " WHERE";
                            strSql += " a.midx = " + MasterIndex.ToString();
                            strSql += " AND a.seq IN (" + strNotUpdateList + ")";
                            // Repeating picking_printyn = 0 restricts the update to lines that are
                            // still unprinted when it runs.
                            strSql += " AND a.picking_printyn = 0";

                            GVar.Db.ExecuteNonQuerySilent(strSql);

                        }
                        // The wait dialog is closed only after the loop and the optional update
                        // have finished.
                        waitDialog.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills a delivery_info text column with each line's deliveries, in the form
        /// "yyyy-MM-dd(qty)" joined by ", ", when the form setting is "True". Otherwise the grid
        /// column is hidden and removed from the column chooser.
        /// </summary>
        private void AddDeliveryInfoColumnsDetail(DataTable _dtTable)     //납품내역 조회
        {
            if (m_cfgForm.GetValue("수주납품내역조회", "False") == "True")
            {
                if (!this.dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible)
                {
                    this.dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = true;
                }
                if (!_dtTable.Columns.Contains("delivery_info"))
                    _dtTable.Columns.Add("delivery_info", typeof(string));

                if (_dtTable.Rows.Count > 0)
                {
                    StringBuilder s = new StringBuilder();
                    // Every line is assumed to belong to the master of the first row, so only that
                    // midx is queried. dealtype 0 limits the query to deliveries.
                    s.AppendFormat("SELECT midx, seq, dealdate, dealqty FROM {0} WHERE midx = {1}", SUB_TABLE_NAME, _dtTable.Rows[0]["midx"]);
                    s.Append(" AND dealtype = 0");  // 납품일 때
                    // A one-line table narrows the query to that line's seq and uses the row
                    // directly. Larger tables match rows with Rows.Find on seq, which needs a
                    // primary key on the table.
                    if (_dtTable.Rows.Count == 1)
                        s.AppendFormat(" AND seq = {0}", _dtTable.Rows[0]["seq"]);

                    DataTable dt = GVar.Db.GetDataTable(s.ToString(), true);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        int oldSeq = 0;
                        int seq = 0;
                        string temp = string.Empty;
                        foreach (DataRow dr in dt.Rows)
                        {
                            DataRow dtRowD;
                            if (_dtTable.Rows.Count == 1)
                                dtRowD = _dtTable.Rows[0];
                            else
                                dtRowD = _dtTable.Rows.Find(dr["seq"]);

                            if (dtRowD != null)
                            {
                                seq = (int)dr["seq"];
                                // Text accumulates while consecutive result rows share a seq and
                                // restarts when seq changes. Two deliveries of 5 and 3 for the
                                // same line end up as "date(5), date(3)".
                                if (oldSeq == seq)
                                    temp += ", ";
                                else
                                    temp = string.Empty;
                                temp += string.Format("{0}({1})", string.Format("{0:yyyy-MM-dd}", dr["dealdate"]), dr["dealqty"]);
                                dtRowD["delivery_info"] = temp;
                                oldSeq = seq;
                            }
                        }
                        // AcceptChanges keeps the added display text from marking the lines as
                        // modified.
                        _dtTable.AcceptChanges();
                        dt.Dispose();
                    }

                }

            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("delivery_info").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("delivery_info").ShowInColumnChooser = false;
            }

        }

        #region --------------포장처리-------------------------------------------------
        /// <summary>
        /// State 1 marks the selected lines as packed.
        /// </summary>
        private void btnWrapOK_Click(object sender, RoutedEventArgs e)
        {
            UpdateWrapState(1);
        }

        /// <summary>
        /// State 2 marks the selected lines as pending.
        /// </summary>
        private void btnWrapCancel_Click(object sender, RoutedEventArgs e)
        {
            UpdateWrapState(2);
        }

        /// <summary>
        /// 포장처리 상태 업데이트(Wrap_State)
        /// </summary>
        /// <param name="state">1:포장,2:미결</param>
        private void UpdateWrapState(int state)
        {
            // Sets wrap_state in sale_ord_d for the selected lines of this master, and shows the
            // matching text in each row's wrap_state2. Rows whose pcode is empty or 0 are skipped
            // both in the count and in the update.
            if(dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowExclamation("선택된 자료 수가 0개 입니다");
                return;
            }
           
            string strMessage = "";
            int checkCount = 0;

            foreach (DataRowView drv in this.dataGrid1.SelectedItems)    //체크된 품목갯수
            {
                var dr = drv.Row;
                if ((dr["pcode"].ToString() == "") || (dr["pcode"].ToString() == "0"))      //빈칸 체크안함
                    continue;
                checkCount++;
            }
            
            if(state == 1)
            {
                strMessage = string.Format("품목수:{0}개\n포장처리 하시겠습니까?", checkCount);
            }
            else
            {
                strMessage = string.Format("품목수:{0}개\n미결처리 하시겠습니까?", checkCount);
            }

            if (MsgBox.ShowYesNo(strMessage) == MessageBoxResult.Yes)
            {
                List<int> listSeq = new List<int>();
                
                foreach (DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    var dr = drv.Row;
                    if ((dr["pcode"].ToString() == "") || (dr["pcode"].ToString() == "0"))      //빈칸 체크안함
                        continue;

                    listSeq.Add(GMod.ConvertToInt(dr["seq"].ToString()));

                    string wrap_state2 = "";
                    if (state == 1)
                        wrap_state2 = "포장";
                    else if (state == 2)
                    {
                        wrap_state2 = "미결";
                    }
                   
                    // The display text is written to the grid row only. The database write happens
                    // once, after the loop, for all collected seq values.
                    int rowIndex = m_dtTableDet.Rows.IndexOf(dr);
                    m_dtTableDet.Rows[rowIndex]["wrap_state2"] = wrap_state2;
                }
                if (listSeq.Count > 0)
                {
                    string sql = "";
                    // For example, state 1 with seq values 2 and 5 gives "SET s.wrap_state = 1 ...
                    // WHERE s.midx = <MasterIndex> AND s.seq IN (2, 5)". The user code and NOW()
                    // are stamped as the updater and update time.
                    sql = string.Format("UPDATE sale_ord_d AS s SET s.wrap_state = {0}, s.data_updater = {1}, s.data_updated = NOW() WHERE s.midx = {2} AND s.seq IN ({3})",
                        state, GVar.LoginUser.UserCode, MasterIndex, string.Join(", ", listSeq));
                    GVar.Db.ExecuteNonQuery(sql);
                    MsgBox.ShowExclamation("자료수정이 완료되었습니다.");
                }
            }
        }
        #endregion

        #region ---[일괄매입가 변경] - 버튼클릭보내기 -----------------------------------------------
        /// <summary>
        /// Sets the price typed in txtChangeBuyPrice on every selected line. It saves each line
        /// with UpdateDetail and also stores that price per product for the master's office through
        /// ProductTable.SaveAllalorFobPrice.
        /// </summary>
        private void btnChangeBuyPrice_Click(object sender, RoutedEventArgs e)
        {
            string _strKeyDesc = "매입가변경";

            if (!IsValidChangePriceYn(_strKeyDesc))
                return;

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, _strKeyDesc, dataGrid1.SelectedItems.Count), _strKeyDesc) == MessageBoxResult.No)
                return;

            int rowIndex = -1;
            // The text is parsed with double.Parse after IsValidChangePriceYn has passed.
            double _dblValue = double.Parse(this.txtChangeBuyPrice.Text);

            ProgressDialog dlgProgress = new ProgressDialog();
            dlgProgress.Show(Application.Current.MainWindow, "매입가일괄변경중...", dataGrid1.SelectedItems.Count);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                item.Row[SaleOrderDetTable.FN.price] = _dblValue;
                rowIndex = m_dtTableDet.Rows.IndexOf(item.Row);
                // The first line that fails to save has its changes rejected and the loop stops.
                // Lines already saved keep the new price. RejectChanges reverts every unsaved edit
                // on that row, not only the price.
                if (!UpdateDetail(item.Row, SaleOrderDetTable.FN.price, rowIndex))
                {
                    item.Row.RejectChanges();
                    break;
                }
                DbObject.ProductTable.SaveAllalorFobPrice(GVar.Db, _dblValue, 
                    (int)item.Row[SaleOrderDetTable.FN.pcode], (int)this.m_dtRowMst["ocode"], this.m_iAllalorType);

                // The progress dialog was opened with the selected count, so each saved line moves
                // it one step.
                dlgProgress.Increase();
            }
            dlgProgress.Close();

            // An existing master gets its data_updated touched through UpdateMaster, and the input
            // box is reset to "0" for the next bulk change.
            if(!m_isNewMaster)
                UpdateMaster("data_updated");
            this.txtChangeBuyPrice.Text = "0";
        }
        #endregion
    }
}
