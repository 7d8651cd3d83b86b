/*
 * Handles every edit to a cell of the slip's detail grid, for both sale and buy slips, and decides
 * whether to revert the edit, save new detail rows or update an existing one. It first turns a
 * null value into a non-null default. It drops edits that did not change the value unless
 * m_bForceCellValueChanged is set, and reverts edits that the slip's editable state or the serial
 * rules forbid. For a row still in the Added state, an edit to "pname" inserts it, then keeps
 * inserting while products remain in m_prodFindedTable or m_prodFindedReturnTable, and stores the
 * inserted seq range in m_InsertedSeq1 and m_InsertedSeq2. For a saved row, permission, lock, lot
 * and confirmation checks run first, then column-specific work, then UpdateDetail. Unless a path
 * returns early, both paths end by updating the master, refreshing sums and setting inspection
 * totals.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Data;


using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;

using MjLib.DB;
using J3Main.DbObject;
using J3Main.UserControls;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Speech.Synthesis;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NAudio.Wave;
using DevExpress.Xpf.LayoutControl;
#endregion


namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region Event Handlers

        /// <summary>
        /// Description :  dataGrid1 -> TabelView1_CellValueChanged <EventHandler>
        /// :  그리드 내에 데이터 변경에 대한 이벤트
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid1.isCellValueChangedNotEvent) return; // 필드변경시 이벤트 발생시키지 않는 로직에 대한 확인용

            object gridValue = e.Value;
            // The cast assumes the grid rows are DataRowView items over m_dtTableDet; all later
            // reads and writes go through this underlying DataRow rather than the grid.
            DataRow row = ((DataRowView)e.Row).Row;

            string fieldName = e.Column.FieldName;

            /* 보존 사용. */
            if (gridValue == DBNull.Value) /* 불리언 타입시 NULL이 대입되면 동작하지 않으므로 예외시킴. */
            {
                // The default comes from the column's data type in m_dtTableDet and is written
                // back into the row. Later casts such as (double)gridValue in the price and dc
                // branches therefore see a real value and not DBNull.
                gridValue = GVar.Db.GetDbNotNullValue(m_dtTableDet.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = gridValue;
            }
            
            // The reference test catches the same boxed object, and Equals catches equal boxed
            // values such as two doubles of 3.0. An unchanged value ends the handler here unless
            // m_bForceCellValueChanged asks for the work to run anyway.
            if((object)e.OldValue == gridValue || e.OldValue.Equals(gridValue))
            {
                if(!m_bForceCellValueChanged)
                    return;
            }
            // The force flag is one-shot: it is cleared on every pass that gets this far, so only
            // the next edit can be forced.
            m_bForceCellValueChanged = false;


            // 주문 삭제건과 수량 수정시 정상으로 돌리지 않도록 한다.
            if (e.Column.FieldName != "remarks" && !CheckEditable(0))
            {
                // With the web link add-on, a row that is already deleted or detached is left as
                // it is instead of being reverted.
                if (GVar.ConfigDB.AddonWeblink == true)
                {
                    if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                    {
                        return;
                    }
                }

                // Every column except remarks is reverted while CheckEditable(0) is false, so on
                // such a slip only remarks can change.
                RowRejectChanges(row, e.RowHandle);
                return;
            }

            // 시리얼 관리 폐쇄몰에서는 시리얼이 부여된 상품의 수량변경이 불가능하도록 수정
            if (GVar.ConfigDB.AddonSerialManager == true)
            {
                // Because unchanged values already returned above unless forced, this test only
                // stays false for a forced edit that kept the old quantity.
                if (!e.OldValue.Equals(gridValue) && e.Column.FieldName == "qty")
                {
                    mIsUpdateQty = true;
                }

                if (e.Column.FieldName == "qty")
                {
                    // An empty serialno marks the row as having no serial yet, which lets its
                    // quantity change.
                    if (string.IsNullOrEmpty(row["serialno"].ToString()))
                    {
                        mIsNewSerial = true;
                    }

                    // Example: qty edited from 2 to 3 on a row whose serialno is filled gives
                    // mIsUpdateQty true and mIsNewSerial false, so the message is shown and the
                    // edit is reverted.
                    if (!mIsNewSerial && mIsUpdateQty)
                    {
                        MjLib.MsgBox.ShowInformation("시리얼이 입력된 상태에서 수량 변경이 불가능 합니다.", "");
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                }

                // Both flags are reset after the check passes, so the next edit starts from false.
                mIsUpdateQty = false;
                mIsNewSerial = false;
            }



            // The row handle is a grid position; listIdx is the matching index into
            // m_dtTableDet.Rows, which the insertion loop and the det_seq lookup below rely on.
            int listIdx = dataGrid1.GetListIndexByRowHandle(e.RowHandle);

            // An Added row exists only in memory. Only an edit to the product name saves it.
            if (row.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "pname")
                {
                    // On an unsaved row, other columns are just kept in memory; columns listed in
                    // ShippingCopyFields are also copied by CopyShippingInfo.
                    if (ShippingCopyFields.Contains(e.Column.FieldName)) CopyShippingInfo(row);
                    return;
                }

                // A slip with no master yet (MasterIndex -1) gets one from InsertMaster, using the
                // row's tot_amt. If that fails, the row is deleted and a fresh empty row is added
                // in its place.
                if (this.MasterIndex == -1 && !InsertMaster((double)row["tot_amt"]))
                {
                    row.Delete(); AddNewRow();
                    return;
                }

                /*#########################################################################################
                 [ 소급 입력제한 ]
                ==========================================================================================*/
                if (GVar.Db.DbUser.Equals("demo_user1") || GVar.Db.DbUser.Equals("demo_user2"))
                {
                    // For two specific database users, a sale line added to an existing slip is
                    // checked against the settlement day using the master's dealdate, and a false
                    // result reverts it.
                    if ((m_bizMode == BizMode.SALE) && !m_isNewMaster && m_dtRowMst != null)
                    {
                        DateTime dateTime = (DateTime)m_dtRowMst["dealdate"];
                        if (!CheckSettlementDayOverSaleInput(dateTime))
                        {
                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }
                /*#########################################################################################*/


                ProgressDialog pdlg = null;

                // A progress dialog appears only when more than one product row was found, with
                // its maximum set to that row count. The product table is checked before the
                // return table.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pdlg = new ProgressDialog();
                    pdlg.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }
                else if (m_prodFindedReturnTable != null && m_prodFindedReturnTable.Rows.Count > 1)
                {
                    pdlg = new ProgressDialog();
                    pdlg.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedReturnTable.Rows.Count);
                }

                // nInsCount counts successful inserts, nCountIdx counts passes that reached the
                // end of an insert, nLastInsIdx keeps the list index of the last inserted row, and
                // srcRow is the row being saved on the current pass.
                int nInsCount = 0;
                int nCountIdx = 0;
                int nLastInsIdx = listIdx;
                DataRow srcRow = row;

                // Each pass validates and inserts srcRow, then fills the next grid row from the
                // next found product and repeats. The loop stops on invalid input, a failed
                // insert, a failed InputProduct or InputReturnSlip, or when nCountIdx reaches the
                // found row count.
                while (true)
                {
                    // On invalid input, the table's own LastInvalidErrMessage is shown when it has
                    // one, otherwise a generic resource message.
                    if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, srcRow))
                    {
                        // 상품명에 기입되어 있는 상품이 없음. 새로운 상품으로 입력하는데 바코드가 중복 (프로그램에서 바코드 사전 체크시 상조 코드는 제외시키므로 항상 체크됨)
                        if (m_dbDet.LastInvalidErrMessage != string.Empty)
                            System.Windows.MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                        else
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);

                        // Only the edited column is set back to its old value, and the loop ends;
                        // rows inserted on earlier passes stay saved.
                        srcRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }
                    else
                    {
                        if (!((TableBase)m_dbDet).InsertRow(srcRow, m_dtRowMst))
                        {
                            // A failed insert ends the loop without any message from this handler.
                            break;
                        }
                        else     //저장시 재고(num)를 재고총량(stock)에 바로 반영하기 위해 추가
                        {
                            // The row's stock is refreshed right after its insert, before moving
                            // to the next product.
                            RefreshRowStock(srcRow);
                            nInsCount++;
                            nLastInsIdx = listIdx;

                            // When the saved row is the last one in the table, a blank row is
                            // appended so the next product, or the user, has a row to fill.
                            if (listIdx == m_dtTableDet.Rows.Count - 1)
                            {
                                AddNewRow();
                            }
                            else
                            {
                                // 760 : 상품복사입력을 사용하지 않을 경우 maxrows 는 0이므로 위 조건식은 항상 false
                                // 그래서 아래코드로 대체
                                int maxrows = 0;
                                // maxrows is the found row count of whichever table has rows. For
                                // example, with 3 found products, passes with nCountIdx 0 and 1
                                // insert a blank row after listIdx, and the pass with nCountIdx 2
                                // does not, because 2 < 2 is false.
                                if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
                                    maxrows = m_prodFindedTable.Rows.Count;
                                else if (this.m_prodFindedReturnTable != null && this.m_prodFindedReturnTable.Rows.Count > 0)
                                    maxrows = m_prodFindedReturnTable.Rows.Count;

                                if (nCountIdx < maxrows - 1)
                                {
                                    AddNewRow(listIdx + 1);
                                }
                            }

                            // Sums are refreshed after every single insert, not once at the end.
                            AddSumGridSale();
                            nCountIdx++;

                            // The loop ends once nCountIdx reaches the row count of every non-null
                            // found table; when both are null it ends after the first insert.
                            // Example: 3 found products break after the third insert, when
                            // nCountIdx is 3.
                            if ((this.m_prodFindedTable == null || nCountIdx >= this.m_prodFindedTable.Rows.Count)
                                && (this.m_prodFindedReturnTable == null || nCountIdx >= this.m_prodFindedReturnTable.Rows.Count)
                                )
                                break;
                            listIdx++;
                            // The row at listIdx + 1 is the blank row added earlier in this pass,
                            // and it becomes the next row to save.
                            srcRow = m_dtTableDet.Rows[listIdx];
                            if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
                            {
                                // The nCountIdx-th found product is loaded into that row; a false
                                // result ends the loop, leaving the row unsaved.
                                if (!InputProduct(listIdx, this.m_prodFindedTable.Rows[nCountIdx], false)) break;
                            }
                            else if (this.m_prodFindedReturnTable != null && this.m_prodFindedReturnTable.Rows.Count > 0)
                            {
                                if (!InputReturnSlip(listIdx, this.m_prodFindedReturnTable.Rows[nCountIdx], false)) break;
                            }

                            // The progress dialog advances once per pass that continues to another
                            // row.
                            if (pdlg != null) pdlg.Increase();
                        }
                    }
                }


                // When m_dbDet.m_bChkNewRow is false, a new slip is started and the handler
                // returns, skipping the master update and the sum refreshes at the end.
                if (!m_dbDet.m_bChkNewRow)
                {
                    DoNewSlip(true);
                    return;
                }
                else
                {
                    if (pdlg != null) pdlg.Close();

                    // These values set the seq range that the confirmation step below uses:
                    // quantity edits on rows inside m_InsertedSeq1..m_InsertedSeq2 are not asked
                    // about again.
                    if (nInsCount == 1)     //단일건 입력시는 SEQ 가 하나이므로 바로 적용
                    {
                        this.m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
                        this.m_InsertedSeq2 = this.m_InsertedSeq1;
                    }
                    else if (nInsCount > 1)   //다중건 입력시는 범위가 되므로 first, last 각각의 값으로 set
                    {
                        // nLastInsIdx is the last inserted row, so the first one sits nInsCount - 1
                        // rows earlier. Example: nLastInsIdx 7 with 3 inserts gives rows 5 to 7.
                        this.m_InsertedSeq1 = (int)m_dtTableDet.Rows[nLastInsIdx - nInsCount + 1][m_dbDet.KeyField2];
                        this.m_InsertedSeq2 = (int)m_dtTableDet.Rows[nLastInsIdx][m_dbDet.KeyField2];
                    }

                    /*#########################################################################################

                    [ TRUE : 다중등록후 새줄포커스를 가지도록 수정 ]
                    ==========================================================================================*/
                    if (nInsCount > 1 && m_cfgForm.GetValue("다중등록후새줄포커스", "False") == "True")
                    {
                        // When the option is on and more than one row was inserted, m_bMoveLastRow
                        // is set, and the stock and detail panel refresh below is skipped here.
                        m_bMoveLastRow = true;
                    }
                    else
                    {
                        DisplayStock(); // 총재고 갱신
                        RefreshDetailPanel(tableView1.FocusedRowHandle);
                    }
                    /*#########################################################################################*/

                    SaleManageUC.SendDataChangedMsg(m_bizMode, 1);

                    /*#########################################################################################

                    [ 특수기능 - 말머리를 이용한 재고차감 ]
                   ==========================================================================================*/
                    if (GVar.ConfigDB.AddonMarsaYn
                        && m_bizMode == BizMode.SALE
                        && m_cfgForm.GetValue("마이너스재고특수기능", "False") == "True"
                        && nCountIdx == 1)
                    {
                        // This runs only when exactly one pass completed an insert, and it is
                        // given srcRow as it stands after the loop.
                        Marsh_StockSpecialF(srcRow);
                    }
                    /*#########################################################################################*/

                }
            }
            else
            {
                // An edit to jqty on a saved row ends the handler with nothing saved and no master
                // update or sum refresh.
                if (e.Column.FieldName == "jqty") return;

                // Rows that are already synced (out_sync_yn_allalor = 1) cannot be edited at all.
                // Int32.Parse requires the column to hold a number.
                if(bAllalor2023 && Int32.Parse(row["out_sync_yn_allalor"].ToString()) == 1)
                {
                    System.Windows.MessageBox.Show("입고처리 연동된 자료는 수정이 불가합니다.", "확인");
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }

                // 판매가, 합계(공급액+부가세), 공급액, 부가세 수정 제한
                if (e.Column.FieldName == "price" || e.Column.FieldName == "tot_amt" || e.Column.FieldName == "sup_amt" || e.Column.FieldName == "vat")
                {
                    // In sale mode the sale price limit applies, and in buy mode the buy price
                    // limit; any other mode passes. A limited user sees the authority message and
                    // the edit is reverted.
                    if (m_bizMode == BizMode.SALE && GVar.Auth.IsSalePriceUpdateLimit)
                    {
                        GVar.Auth.AuthLimitMsgShow("(GV)SalePriceUpdateLimit", AuthorityType.VIEW_OR_USE);
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                    else if (m_bizMode == BizMode.BUY && GVar.Auth.IsBuyPriceUpdateLimit)
                    {
                        GVar.Auth.AuthLimitMsgShow("(GV)BuyPriceUpdateLimit", AuthorityType.VIEW_OR_USE);
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                }

                // The edit goes on only when CustRefreshLock returns true; otherwise it is
                // reverted.
                if (!CustRefreshLock())
                {
                    RowRejectChanges(row, e.RowHandle);
                    return;
                }

                // det_seq is the detail key (the KeyField2 column). It feeds the seq range test
                // below and the direct SQL updates in the buyprice, cost_self and unit_det
                // branches.
                int det_seq = (int)m_dtTableDet.Rows[listIdx][m_dbDet.KeyField2];

                // 주문 삭제건과 수량 수정시 정상으로 돌리지 않도록 한다.
                if (GVar.ConfigDB.AddonWeblink == true)
                {
                    // When BeforeUpdateChk fails, the whole slip is reloaded with RefreshDataTable
                    // instead of reverting just this row.
                    if (!(BeforeUpdateChk(m_dtRowMst) == true))
                    {
                        this.RefreshDataTable(this.MasterIndex);
                        return;
                    }
                }

                /* 원가 문서에 대한 수정 Attemp 막기. */
                if (m_AddonColumns.Contains(e.Column))
                {
                    // Columns in m_AddonColumns are never saved from the grid; any edit to them is
                    // reverted.
                    RowRejectChanges(row, e.RowHandle); 
                    return;
                }

                /*#########################################################################################

                [ 소비기한상품 셋팅 체크 ]
                ==========================================================================================*/
                if (GVar.ConfigDB.AddonExpriation && this.m_bizMode == BizMode.BUY &&
                    !m_ExprationGridNoCheck.Contains(e.Column.FieldName) && Convert.ToSByte(row["expriation_yn"]) == 1)
                {
                    // This applies only to buy rows flagged with expriation_yn 1 and to columns
                    // outside m_ExprationGridNoCheck. DBCheckUpdateOrDeleteYn decides from
                    // expriation_midx, and a false result shows its message and reverts.
                    string strMsg = string.Empty;

                    if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out strMsg, row["expriation_midx"].ToString()))
                    {
                        System.Windows.MessageBox.Show(strMsg, "소비기한상품");
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                }
                /*#########################################################################################*/

                /*#########################################################################################

                [ LOT 넘버 관리상품 셋팅 체크 ]
                ==========================================================================================*/
                if (GVar.ConfigDB.AddonLotManage && this.m_bizMode == BizMode.BUY &&
                    !m_LotCodeGridNoCheck.Contains(e.Column.FieldName) && Convert.ToSByte(row["mj_lot_yn"]) == 1)
                {
                    // The same check is made for lot-number products, using mj_lot_yn, mj_lot_midx
                    // and the exemption list m_LotCodeGridNoCheck.
                    string strMsg = string.Empty;

                    if (!MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out strMsg, row["mj_lot_midx"].ToString()))
                    {
                        System.Windows.MessageBox.Show(strMsg, "로트번호상품");
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                }
                // The same check is made again for lot-managed products under the Belnenor add-on,
                // using lot_yn, lot_midx and m_LotGridNoCheck.
                if (GVar.ConfigDB.AddonBelnenor && this.m_bizMode == BizMode.BUY &&
                    !m_LotGridNoCheck.Contains(e.Column.FieldName) && Convert.ToSByte(row["lot_yn"]) == 1)
                {
                    string strMsg = string.Empty;

                    if (!LotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out strMsg, row["lot_midx"].ToString()))
                    {
                        System.Windows.MessageBox.Show(strMsg, "로트관리상품");
                        RowRejectChanges(row, e.RowHandle);
                        return;
                    }
                }
                /*#########################################################################################*/



                if (m_cfgForm.GetValue("전표수정묻지않기", "False") == "False")
                {
                    // With the Allalor add-on, buy slips ask for confirmation on every column
                    // except allalor_order_qty, and other modes ask on every column.
                    if(GVar.ConfigDB.AddonAllalor)
                    {
                        if(this.m_bizMode == BizMode.BUY)
                        {
                            // The prompt shows the old value; answering No reverts the edit.
                            if (e.Column.FieldName != "allalor_order_qty" && MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04370, e.OldValue), "", true) == System.Windows.MessageBoxResult.No)
                            {
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                        else
                        {
                            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04370, e.OldValue), "", true) == System.Windows.MessageBoxResult.No)
                            {
                                RowRejectChanges(row, e.RowHandle);
                                return;
                            }
                        }
                    }
                    else if (det_seq < m_InsertedSeq1 || det_seq > m_InsertedSeq2
                        || !m_qtyColumns.Contains(e.Column)
                        )
                    {
                        if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04370, e.OldValue), "", true) == System.Windows.MessageBoxResult.No)
                        {
                            RowRejectChanges(row, e.RowHandle);
                            return;
                        }
                    }
                }

                /*#########################################################################################

                [ INPUT_CHECK : 거래명세표가 인쇄된 전표는 수정시 수정여부 확인 ]
                ==========================================================================================*/
                if (m_bizMode == BizMode.SALE)
                {
                    // For two specific database users, a sale row whose receipt_print_cnt is not
                    // "0" needs confirmation, and the prompt shows that print count.
                    if (GVar.Db.DbUser == "demo_user3" || GVar.Db.DbUser == "demo_user4")
                    {
                        if (row != null && row["receipt_print_cnt"].ToString() != "0")
                        {
                            if (MjLib.MsgBox.ShowYesNo("이미 발행된 거래명세표가 있습니다. \n그래도 수정하시겠습니까? \n인쇄횟수: " + row["receipt_print_cnt"].ToString() + "회", "명세표 발행", false) == System.Windows.MessageBoxResult.No)
                            {
                                RowRejectChanges(row, listIdx);
                                return;
                            }
                        }
                    }
                }
                /*#########################################################################################*/


                if (row.RowState == DataRowState.Unchanged) 
                {
                    // EndEdit moves a pending proposed version into the current values, so an
                    // Unchanged row that still holds an open edit is committed before it is read
                    // below.
                    if (row.HasVersion(DataRowVersion.Proposed)) row.EndEdit();
                }



                // These casts need pcode to be stored as an int and the master's dealdate as a
                // DateTime; cust_code comes from the customer box.
                int pcode = (int)row["pcode"];
                int cust_code = this.fbCustomer.GetCodeToInt();
                DateTime dealdate = (DateTime)m_dtRowMst["dealdate"];

                // dbPro is used only when the all-office option is on in the saleprice and
                // buyprice branches.
                ProductTable dbPro = new ProductTable(GVar.Db);

                switch (fieldName)
                {
                    #region PRICE

                    case "price":

                        // The price branch needs gridValue to be a double, and it acts only when
                        // pcode is above 1 and the price is positive.
                        double dPrice = (double)gridValue;
                        if (pcode > 1 && dPrice > 0)
                        {
                            // 최저 판매가 이하로 판매하는 경우 체크
                            if (GVar.ConfigDB.OptLowPriceAlarm && this.m_bizMode == BizMode.SALE)
                            {
                                // Each of the three alarms only informs the user: the price is
                                // compared with saleprice, buyprice (only when the user may see
                                // buy prices) and baseprice, and the edit is never blocked.
                                if (dPrice < (double)row["saleprice"])
                                {
                                    MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01399));
                                }
                            }

                            // 최저 매입가 이하로 판매하는 경우 체크
                            if (GVar.ConfigDB.OptLowPriceAlarmBuy && GVar.Auth.IsShowBuyPrice && this.m_bizMode == BizMode.SALE)
                            {
                                if (dPrice < (double)row["buyprice"])
                                {
                                    MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01397));
                                }
                            }

                            // 최저 매출가 이하로 판매하는 경우 체크
                            if (GVar.ConfigDB.OptLowPriceAlarmBase && this.m_bizMode == BizMode.SALE)
                            {
                                if (dPrice < (double)row["baseprice"])
                                {
                                    MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01374));
                                }
                            }

                            //특별 단가 판매  (PROD_DETAIL에는 단가가 없으므로 특별단가로)
                            SaveSpecialPrice(row, dPrice);

                            // 기본 판매단가 변경을 원하면 프로그램 환경셋팅 옵션에서 활성화시키고 사용할 것
                            if (dPrice > 0 && (
                                    (this.m_bizMode == BizMode.SALE && GVar.ConfigDB.OptCngBasicUnit_Sale && (!GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt || bNewSpecialPriceYN == false))
                                    || (this.m_bizMode == BizMode.BUY && GVar.ConfigDB.OptCngBasicUnit_Buy && (!GVar.ConfigDB.OptCngBasicUnit_Special_BuyExt || bNewSpecialPriceYN == false))
                                ))
                            {
                                // The product's base price is saved only when the mode's option is
                                // on and either the special-price extension is off or
                                // bNewSpecialPriceYN is false. That flag is cleared at the end of
                                // every saved-row edit. With the Marsa add-on, buy slips save it
                                // only when qty is above 0.
                                if (GVar.ConfigDB.AddonMarsaYn == true)
                                {
                                    if (m_bizMode == BizMode.BUY)
                                    {
                                        if ((double)row["qty"] > 0)
                                        {
                                            ProductTable.SaveBasePrice(GVar.Db, dPrice,
                                                pcode, this.m_bizMode);
                                        }
                                    }
                                    else
                                    {
                                        ProductTable.SaveBasePrice(GVar.Db, dPrice,
                                            pcode, this.m_bizMode);
                                    }
                                }
                                else
                                {
                                    ProductTable.SaveBasePrice(GVar.Db, dPrice,
                                        pcode, this.m_bizMode);
                                }

                                // Under the OneFood add-on, a buy price change made from office 1
                                // is also applied to all offices through m_dbFee.
                                if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1 && m_bizMode == BizMode.BUY)
                                {
                                    m_dbFee.UpdateAllOfficeBuypriceByFee(pcode, dPrice);
                                }
                            }
                        }
                        break;
                    #endregion

                    #region DC

                    case "dc":
                        // Here gridValue is the entered dc value; the same variable later holds
                        // the converted amount.
                        double dRate = (double)gridValue;
                        if (pcode > 1)
                        {
                            bool bStatus = true;
                            // Saving a per-customer special discount is offered only when the
                            // option is on and the user answers Yes. Under the HanForYu add-on it
                            // is never offered outside office 1.
                            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) bStatus = false;
                            if (bStatus && GVar.ConfigDB.OptUseSpecialDc && MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04372, Properties.Resources.Str04290, false) == System.Windows.MessageBoxResult.Yes)
                            {
                                // 특별할인액 변경 (거래처 별 할인율)
                                SpecialDcTable.SaveSpecialDc(GVar.Db, dRate, pcode, cust_code, this.m_bizMode);
                            }
                        }

                        // With input type 1, the entered number is read as a percentage and turned
                        // into an amount. A rate of 100 or more asks first, and Yes stops the
                        // conversion so the entered value stays in dc.
                        if (GVar.ConfigDB.OptSpecialDcInputType == 1)   // 할인액 => 할인율 수정인 경우 (2009.04.16)
                        {
                            bool bStatus = true;

                            if (dRate >= 100 && MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04347, dRate), Properties.Resources.Str03887, true) == System.Windows.MessageBoxResult.Yes)
                            {
                                bStatus = false;
                            }
                            if (!bStatus) break;

                            // The base adds the original dc back to sup_amt plus vat, so the rate
                            // applies to the pre-discount total. Example: sup_amt 9,000, vat 900
                            // and original dc 100 at 10% give 1,000, rounded to OptAmtDecNum
                            // places.
                            if (GVar.Db.DbUser != "demo_user5" && GVar.Db.DbUser != "demo_user6" && GVar.Db.DbUser != "demo_user7" && GVar.Db.DbUser != "demo_user8" && GVar.Db.DbUser != "demo_user9" && GVar.Db.DbUser != "demo_user10")
                            {
                                dRate = Math.Round(((double)row["sup_amt"] + (double)row["vat"] + (double)row["dc", DataRowVersion.Original]) * (dRate / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                                // 매출단일결제액면에서 할인율이 적용가능하도록 (2010.08.31)
                                if (this.m_bizMode == BizMode.SALE)
                                    dRate = FnPrice.DiscountRoundUpDown(dRate);

                                row["dc"] = dRate;
                            }
                            else
                            {
                                // For the listed database users, OptDcApplyAmtType picks the base:
                                // 0 uses the same base as above, and any other value uses sup_amt
                                // only, so 10% of 9,000 gives 900.
                                switch (GVar.ConfigDB.OptDcApplyAmtType)
                                {
                                    case 0:
                                        dRate = Math.Round(((double)row["sup_amt"] + (double)row["vat"] + (double)row["dc", DataRowVersion.Original]) * (dRate / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                                        if (this.m_bizMode == BizMode.SALE)
                                            dRate = FnPrice.DiscountRoundUpDown(dRate);

                                        row["dc"] = dRate;
                                        break;
                                    default:
                                        dRate = Math.Round(((double)row["sup_amt"]) * (dRate / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                                        if (this.m_bizMode == BizMode.SALE)
                                            dRate = FnPrice.DiscountRoundUpDown(dRate);

                                        row["dc"] = dRate;
                                        break;
                                }
                            }
                        }

                        break;
                    #endregion

                    #region SALE PRICE

                    // On buy slips, with the option on and product edit authority, saleprice is
                    // written straight into product_d. Otherwise this case does nothing, and the
                    // edit goes to UpdateDetail like other columns.
                    case "saleprice":

                        // 매입시 최종값 관리되도록 제품과 상품이 동시에 수정되도록
                        if (this.m_bizMode == BizMode.BUY && m_cfgForm.GetValue("매출가바로적용", "False") == "True" && GVar.Auth.CheckAuth("ProductManageUC", AuthorityType.EDIT, false, true, false))
                        {
                            // A snapshot of product_d is taken before and after the update.
                            // CompareBeforeAfter turns the difference into rows, and each row is
                            // written to the update log.
                            DataTable dtBefore = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                            DataTable dtAfter = null;
                            DataTable dtUpdateResult = null;
                            int cmbOCodeSelectedValue = -1;
                            // With the Marsa add-on, the office chosen in cmbOffice is updated;
                            // otherwise the login user's office is. The chosen office code is then
                            // used for the box and set recalculations.
                            if (GVar.ConfigDB.AddonMarsaYn == true)
                            {
                                GVar.Db.ExecuteNonQuery(
                                          "UPDATE product_d SET saleprice = " + gridValue
                                          + " WHERE pcode =" + row["pcode"]
                                          + " AND ocode =" + cmbOffice.SelectedValue);

                                cmbOCodeSelectedValue = (int)cmbOffice.SelectedValue;
                            }
                            else
                            {
                                GVar.Db.ExecuteNonQuery(
                                          "UPDATE product_d SET saleprice = " + gridValue
                                          + " WHERE pcode =" + row["pcode"]
                                          + " AND ocode =" + GVar.LoginUser.OfficeCode);

                                cmbOCodeSelectedValue = GVar.LoginUser.OfficeCode;
                            }
                            dtAfter = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                            if (dtBefore != null && dtBefore.Rows.Count > 0 && dtAfter != null && dtAfter.Rows.Count > 0)
                            {
                                dtUpdateResult = ProductTable.CompareBeforeAfter(dtBefore, dtAfter, int.Parse(row["pcode"].ToString()), 0, false, "", 0);
                            }
                            if (dtUpdateResult != null && dtUpdateResult.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtUpdateResult.Rows.Count; i++)
                                {
                                    ProductTable.WriteUpdatedLog(dtUpdateResult.Rows[i], "product_d",
                                        ProductTable.window_name, ProductTable.remarks, true);
                                }
                            }
                            ProductTable.window_name = this.GetType().Name;
                            // With the all-office option, the change is spread by
                            // UpdateProductDetTable_Muti_TotalOffice and the handler returns
                            // before the box and set recalculation.
                            if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
                            {
                                dbPro.UpdateProductDetTable_Muti_TotalOffice(row);
                                return;
                            }
                            // Box prices are recalculated for the chosen office. Set prices are
                            // recalculated too when the set product add-on and its option are on,
                            // or under the Marsa add-on.
                            ProductTable.BoxAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), cmbOCodeSelectedValue);        // Add 2011.08.09
                            if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn == true)
                            { ProductTable.SetAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), cmbOCodeSelectedValue); }
                            // Returning here skips UpdateDetail, the master update and the sum
                            // refreshes, because only product_d was changed.
                            return;
                        }

                        break;
                    #endregion

                    #region BUY PRICE

                    // A buyprice edit always writes product_d for the slip's own office (the
                    // master's ocode). When cost_self is enabled in sale mode, the value is also
                    // stored in sale_d.cost_self.
                    case "buyprice":


                        /*#########################################################################################

                         [ True : 원가직접조회/변경가능( sale_d의 cost_self에 데이터를 저장 )]
                        ==========================================================================================*/
                        if (m_bCostSelfYn && m_bizMode == BizMode.SALE)
                        {
                            GVar.Db.ExecuteNonQuery("UPDATE sale_d SET cost_self = " + gridValue + " WHERE midx = " + row["midx"] + " AND seq = " + det_seq);
                            row["cost_self"] = gridValue;
                        }
                        /*#########################################################################################*/

                        DataTable dtBefore2 = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                        DataTable dtAfter2 = null;
                        DataTable dtUpdateResult2 = null;

                        GVar.Db.ExecuteNonQuery(
                            "UPDATE product_d SET buyprice = " + gridValue
                            + " WHERE pcode =" + row["pcode"]
                            + " AND ocode =" + m_dtRowMst["ocode"]);
                        // AcceptChanges leaves the grid row Unchanged; this branch always returns,
                        // so UpdateDetail never runs for buyprice.
                        row.AcceptChanges();  //변경된 데이터셋 커밋

                        // Under the OneFood add-on at office 1, the new buy price is also spread
                        // to all offices through m_dbFee.
                        if (GVar.ConfigDB.AddonOneFood && GVar.LoginUser.OfficeCode == 1)
                        {
                            m_dbFee.UpdateAllOfficeBuypriceByFee(GMod.ConvertToInt(row["pcode"]), GMod.ConvertToDouble(gridValue));
                        }

                        dtAfter2 = ProductTable.GetUpdateQueryResult("product_d", int.Parse(row["pcode"].ToString()), 0, 0);
                        if (dtBefore2 != null && dtBefore2.Rows.Count > 0 && dtAfter2 != null && dtAfter2.Rows.Count > 0)
                        {
                            dtUpdateResult2 = ProductTable.CompareBeforeAfter(dtBefore2, dtAfter2, int.Parse(row["pcode"].ToString()), 0, false, "", 0);
                        }
                        if (dtUpdateResult2 != null && dtUpdateResult2.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtUpdateResult2.Rows.Count; i++)
                            {
                                ProductTable.WriteUpdatedLog(dtUpdateResult2.Rows[i], "product_d",
                                    ProductTable.window_name, ProductTable.remarks, true);
                            }
                        }
                        ProductTable.window_name = this.GetType().Name;

                        // The rest mirrors the saleprice branch: all-office apply returns early,
                        // otherwise box and set prices are recalculated for the slip's office.
                        if (GVar.ConfigDB.GetValue("상품모든사업장적용(일반)", false.ToString()) == true.ToString())
                        {
                            dbPro.UpdateProductDetTable_Muti_TotalOffice(row);
                            return;
                        }

                        ProductTable.BoxAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(m_dtRowMst["ocode"].ToString()));        // Add 2011.08.09
                        if ((GVar.ConfigDB.AddonProductSet && bool.Parse(GVar.ConfigDB.GetValue("세트상품단가자동계산여부", "False"))) || GVar.ConfigDB.AddonMarsaYn == true)
                        { ProductTable.SetAutoCal(GVar.Db, int.Parse(row["pcode"].ToString()), int.Parse(m_dtRowMst["ocode"].ToString())); }

                        // This return also skips the master update, the sum refreshes and
                        // SetInspectSum at the end.
                        return;
                    #endregion

                    #region COST_SELF

                    case "cost_self":


                        /*#########################################################################################

                         [ True : 원가직접조회/변경가능( sale_d의 cost_self에 데이터를 저장 )]
                        ==========================================================================================*/
                        if (m_bCostSelfYn && m_bizMode == BizMode.SALE)
                        {
                            // The value is written to sale_d by midx and det_seq only when
                            // cost_self is enabled on a sale slip; in other cases only the row is
                            // committed.
                            GVar.Db.ExecuteNonQuery("UPDATE sale_d SET cost_self = " + gridValue + " WHERE midx = " + row["midx"] + " AND seq = " + det_seq);
                            row["cost_self"] = gridValue;
                        }
                        /*#########################################################################################*/

                        row.AcceptChanges();  //변경된 데이터셋 커밋
                        // After break, UpdateDetail still runs for cost_self.
                        break;
                    #endregion

                    #region CHECK_QNT

                    case "check_qnt":
                        // The check quantity is handled by UpdateCheckQnt, and UpdateDetail still
                        // runs afterwards.
                        UpdateCheckQnt(row);   // 검수시스템 도입
                        break;

                    #endregion

                    #region UNIT_DET

                    case "unit_det":   // Upgrade 2011.09.27

                        // Single quotes are doubled so the text stays one SQL literal; for example
                        // 5'x is written as '5''x'. The table is DET_TABLE_NAME, and the row is
                        // found by midx and det_seq.
                        GVar.Db.ExecuteNonQuery(string.Format("UPDATE {0} SET unit_det = '{1}' WHERE midx = {2} AND seq = {3}", DET_TABLE_NAME, Convert.ToString(gridValue).Replace("'", "''"), row["midx"], det_seq));
                        row["unit_det"] = gridValue;
                        row.AcceptChanges();  //변경된 데이터셋 커밋
                        break;

                        #endregion


                }

                // A failed UpdateDetail rejects every pending change on the row, not just this
                // column. On success, shipping fields are copied as on unsaved rows.
                if (!UpdateDetail(row, e.Column.FieldName, listIdx))
                    row.RejectChanges();
                else
                    if (SaleSaveUC.ShippingCopyFields.Contains(e.Column.FieldName)) this.CopyShippingInfo(row);

                // The special-price flag read by the price branch is cleared after every saved-row
                // edit that reaches this point.
                bNewSpecialPriceYN = false;
            }

            // An existing slip's master is marked as updated; both the insertion path and the
            // saved-row path reach this unless they returned earlier.
            if (!m_isNewMaster)
            {
                UpdateMaster("data_updated");
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Under the Renlevik add-on, the row's supply values are refreshed after every
                // edit that reaches this point.
                RefreshRowRenlevikSuply(row);
            }

            // The sum view is queried again only for columns listed in m_checkSumViewUpdateFields.
            if (m_checkSumViewUpdateFields.Contains(e.Column.FieldName))
            {
                SelectSumView();
            }

            // Inspection totals are recomputed last, after every edit that reaches the end.
            SetInspectSum();
        }

        #endregion
    }
}
