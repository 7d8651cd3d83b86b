/*
 * Saves edits to a sales order's master record and deletes or creates its detail rows. Master
 * controls save on focus loss, click or date change by calling UpdateMasterCommonTextBox,
 * UpdateMasterCommonNumericBox or UpdateMaster. These write into the shared row m_dtRowMst and, on
 * failure, put back the control's old value and call RejectChanges. The m_isRefreshMaster flag and
 * MasterIndex of -1 stop saves while the form is being filled or has no master loaded. Detail
 * deletes go through m_dbDet one key at a time, then remove the row from m_dtTableDet and
 * recompute grid sums.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Utils;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region -- 마스터 Edit 관련 이벤트 처리 모음(EditValueChanged 이벤트를 사용 한다.) --

        // 마스터 업데이트-----------------------------
       
        /// <summary>
        /// 마스터 필드 업데이트 및 변경사항 체크
        /// </summary>
        /// <param name="_fieldName"></param>
        bool UpdateMaster(string _fieldName)
        {
            // Runs before the updater fields are stamped, so a non-editable order is left
            // untouched.
            if (!CheckEditable(false)) return false;
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            // A "data_updated" request whose value ChangedAssign reports as unchanged returns
            // success without validating or saving anything.
            if (_fieldName == "data_updated" && !TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) return true;

            #region -- 마스터 입력자료 존재체크 --
            // Validation messages come from the detail object when it supplies one, with a generic
            // resource string as the fallback; either way the caller gets false and reverts its
            // control.
            if (m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst) == false)
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }
            #endregion

            // "[FBCUST2]" is not a column name; it routes the save through UpdateConsignee instead
            // of the single-field UpdateField.
            if (_fieldName == "[FBCUST2]")
            {
                if (!m_dbMst.UpdateConsignee(m_dtRowMst, true)) return false;
            }
            else
            {
                if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName, true)) return false;
            }

            // Copies the current attachment value into its backup column and clears the change
            // marker. AcceptChanges makes these the row's original values, so a later
            // RejectChanges cannot restore the pre-save values.
            if (m_bAllalorOptionYn)
            {
                m_dtRowMst["attachment_moto_back"] = m_dtRowMst["attachment_moto"];
                m_dtRowMst["attachment_moto_change"] = 0;
                m_dtRowMst.AcceptChanges();
            }

            RefreshMaster_DataUpdated();
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE) MakeDataRefresh(); // 주문로드,수주, 배송내역상세테이블을 실시간 리프레시
            
            return true;
        }
        bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Saves only when a master is loaded, no refresh is filling the controls, and the user
            // actually changed the box; otherwise it reports success.
            if (MasterIndex != -1 && !m_isRefreshMaster && _txtBox.IsModified)
            {
                // An unchanged value counts as success without a round trip.
                if (!TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text)) return true;
                if (!UpdateMaster(_field))
                {
                    // The Original version holds the last accepted value, so the box shows what is
                    // stored before RejectChanges discards the pending edit. IsModified stays
                    // true, so the next focus loss tries the save again.
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                // Clearing the flag stops repeated focus changes from saving the same text again.
                _txtBox.IsModified = false;
            }
            return true;
        }
        bool UpdateMasterCommonNumericBox(MjNumericBox _txtBox, string _field)
        {
            // Same flow as the text-box variant, but assigns the numeric Value instead of the
            // text.
            if (MasterIndex != -1 && !m_isRefreshMaster && _txtBox.IsModified)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Value)) return true;
                if (!UpdateMaster(_field))
                {
                    // Restores through Text using the original value's string form.
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                _txtBox.IsModified = false;
            }
            return true;
        }
        #endregion

        #region 수주일, 납기일 엣지 조건 처리

        /// <summary>
        /// 납기일 수주일 보다 클수 없다.
        /// </summary>
        /// <param name="_ordDate"></param>
        /// <param name="_dlivDate"></param>
        /// <returns></returns>
        bool dtpDlivDateChk(DateTime _ordDate, DateTime _dlivDate)
        {
            // Only a strictly later order date fails; equal dates pass.
            if (_ordDate > _dlivDate)
            {
                MsgBox.ShowError(string.Format(Properties.Resources.Str13019),"");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 수주일 납기일 보다 클수 없다.
        /// </summary>
        /// <param name="_ordDate"></param>
        /// <param name="_dlivDate"></param>
        /// <returns></returns>
        bool dtpOrdDateChk(DateTime _ordDate, DateTime _dlivDate)
        {
            // Always returns true: a later order date is not refused. Instead the delivery date is
            // pulled forward to match it.
            if (_ordDate > _dlivDate)
            {
                dtpDlivDate.DateTime = dtpOrdDate.DateTime;
                return true;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// 수주일 업데이트
        /// 여기서 거래처별 작업할 경우는 상속 클래스 에서 처리 가능 하니 UpdateMaster 확인 
        /// </summary>
        private void dtpOrdDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Values loaded during a master refresh must not be saved back.
            if (m_isRefreshMaster) return;
            if (!dtpOrdDateChk((DateTime)e.NewValue, dtpDlivDate.DateTime))
            {
                m_dtRowMst.RejectChanges();
                return;
            }
            // Compare returns 0 for equal dates, so the closing date itself is refused as well as
            // any earlier day.
            if (DateTime.Compare(dtpOrdDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04071, GVar.ConfigDB.LastClosingDate),"");
                // The handler is detached while the old value is restored, so the restore does not
                // run this handler again.
                dtpOrdDate.EditValueChanged -= dtpOrdDate_EditValueChanged;
                dtpOrdDate.DateTime = (DateTime)e.OldValue;
                dtpOrdDate.EditValueChanged += dtpOrdDate_EditValueChanged;
                return;
            }

            // With no master loaded, the picker change stays in the control only.
            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "orddate", dtpOrdDate.DateTime)) return;
                if (!UpdateMaster("orddate")) 
                {
                    // Reverts both the picker and the row when the save fails.
                    dtpOrdDate.EditValue = e.OldValue;
                    m_dtRowMst.RejectChanges();
                    return;
                }
            }
        }

        /// <summary>
        /// 납기일 업데이트
        /// 여기서 거래처별 작업할 경우는 상속 클래스 에서 처리 가능 하니 UpdateMaster 확인 
        /// </summary>
        private void dtpDlivDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (m_isRefreshMaster) return;

            // Compares the current order date with the new delivery date; an earlier delivery date
            // is refused and reverted.
            if (!dtpDlivDateChk(dtpOrdDate.DateTime, (DateTime)e.NewValue))
            {
                dtpDlivDate.EditValue = e.OldValue;
                m_dtRowMst.RejectChanges();
                return;
            }
            if (MasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "deliverydate", dtpDlivDate.DateTime)) return;
                if (!UpdateMaster("deliverydate")) 
                {
                    dtpDlivDate.EditValue = e.OldValue;
                    m_dtRowMst.RejectChanges();
                    return;
                }
                // With this addon, a delivery-date change also recomputes the delay column of the
                // detail grid.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // A detail table with one row or none is skipped.
                    if (m_dtTableDet.Rows.Count <= 1) return;
                    Cursor = Cursors.Wait;
                    DelayUpdate();
                    Cursor = Cursors.Arrow;
                }
            }
        }

        private void DelayUpdate()
        {
            // Day count from today's midnight to the stored delivery date, fractional if that
            // value has a time part. For example, a delivery at noon three days ahead gives 3.5.
            DateTime dlivDate = (DateTime)m_dtRowMst["deliverydate"];
            DateTime nowTime = DateTime.Today;
            TimeSpan objTimeSpan = dlivDate - nowTime;

            Double totDay = objTimeSpan.TotalDays;
            // Stops one short of Rows.Count, so the last row of m_dtTableDet is never written.
            for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
            {
                // List index i is converted to a grid row handle, so each cell is addressed by
                // data-source position, not display order. Rows with the "완납" status get 0 and all
                // others get the full day count.
                if (dataGrid1.GetCellValue(dataGrid1.GetRowHandleByListIndex(i), "ord_status").ToString() == "완납")
                {
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(i), "delay_remarks_New", 0);
                }
                else
                {
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(i), "delay_remarks_New", totDay);
                }
            }
        }


        /// <summary>
        /// 비고 업데이트 
        /// </summary>
        private void txtRemarks_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Saves the remarks box through the common text-box path.
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }

        /// <summary>
        /// 주문번호 업데이트 
        /// </summary>
        private void txtInvoiceno_moto_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Saves the order-number box through the common text-box path.
            UpdateMasterCommonTextBox(txtInvoiceno_moto, "invoiceno_moto");
        }

        /// <summary>
        /// 라디오버튼 이벤트 처리
        /// </summary>
        private void rdoOrdStates_Click(object sender, RoutedEventArgs e)
        {
            // 배송 완료로 변경시 메시지
            if (m_bizMode == BizMode.SALE && (m_cfgForm.GetValue("수주등록_배송처리시확인메시지", "False") == "True") && rdoOrdState3.IsChecked == true)
            {
                // Asked only in SALE mode, when the form setting is "True" and the third state
                // button is checked. Answering No returns before anything is saved, without
                // resetting the radio buttons.
                if(MsgBox.ShowYesNo("배송 상태로 변경하시겠습니까?\r\n※변경시 접수상태로 변경불가합니다.", "", false) == MessageBoxResult.No)
                {
                    return;
                }
            }
            UpdateMasterOrdStates();
        }

        /// <summary>
        /// 반납처리 라벨 이벤트 처리
        /// </summary>
        private void chkReturnd_Click(object sender, RoutedEventArgs e)
        {
            // With no master loaded, no confirmation or save happens, but the label below is still
            // set to the current user.
            if (MasterIndex != -1)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str04286, "", false) == MessageBoxResult.No)
                {
                    // Declining flips the check box back, since the click has already toggled it.
                    chkReturnd.IsChecked = !chkReturnd.IsChecked;
                    return;
                }
                // The return user is recorded only when the returned flag really changed. Both
                // columns go out in the single UpdateMaster call.
                if (!TableBase.ChangedAssign(m_dtRowMst, "tools_returned", chkReturnd.IsChecked)) return;
                TableBase.ChangedAssign(m_dtRowMst, "tools_return_user", GVar.LoginUser.UserCode);
                if (!UpdateMaster("tools_returned"))
                {
                    // A failed save undoes both the check-box toggle and the row changes.
                    chkReturnd.IsChecked = !chkReturnd.IsChecked;
                    m_dtRowMst.RejectChanges();
                    return;
                }
            }
            // Runs only after a successful save or when no master is loaded. An unchanged flag
            // returns earlier and leaves the label as it was.
            lblReturnUser.Content =string.Format( "[{0}] {1}",GVar.LoginUser.UserCode, GVar.LoginUser.UserName);
            lblReturnUser.Tag = GVar.LoginUser.UserCode;
        }

        void UpdateMasterOrdStates()
        {
            if (MasterIndex != -1)
            {
                // The stored ordstate is one less than the index GetRadioButtonCheckedIndex
                // reports for the checked button.
                if (!TableBase.ChangedAssign(m_dtRowMst, "ordstate", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoOrdStates) - 1)) return;
                // The save result is not checked, so the stock refreshes below run whether or not
                // UpdateMaster succeeded.
                UpdateMaster("ordstate");
                if (GVar.ConfigDB.AddonAllalor && col_keepqty.Visible)
                {
                    RefreshSheetStock_Allalor();
                }
                if (GVar.ConfigDB.AddonChltmdans && col_keepqty_ch.Visible)
                {
                    RefreshSheetStock_Ch();
                }
            }
        }

        #region---송장번호 # 입력

        /// <summary>
        /// 송장번호 업데이트
        /// </summary>
        private void txtTrackingNumber_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Saves the tracking-number box.
            UpdateMasterCommonTextBox(txtTrackingNumber, "tracking_number");
        }

        /// <summary>
        /// Saves the consignee phone box.
        /// </summary>
        private void txtConsigneeTelno_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtConsigneeTelno, "consignee_telno");
        }

        /// <summary>
        /// Saves the consignee mobile box.
        /// </summary>
        private void txtConsigneeHpno_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtConsigneeHpno, "consignee_hpno");
        }

        /// <summary>
        /// Only an empty or valid zip code is saved. An invalid one stays in the box, still marked
        /// modified, and is not written to the row.
        /// </summary>
        private void txtConsigneeZipcode_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if (txtConsigneeZipcode.Text == string.Empty || DataVerify.IsValidZipCode(txtConsigneeZipcode.Text))
            {
                UpdateMasterCommonTextBox(txtConsigneeZipcode, "consignee_zipcode");
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Enter on a changed, non-empty zip code opens the finder instead of moving focus. Any
        /// other key is offered to MyMoveFocus, and the key is marked handled when that returns
        /// true.
        /// </summary>
        private void txtConsigneeZipcode_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtConsigneeZipcode.Text != string.Empty && txtConsigneeZipcode.IsModified)
            {
                e.Handled = true;
                SearchAndSaveZipCode();
            }
            else if(ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
            }
            
        }

        /// <summary>
        /// Opens the finder with no checks on the current zip text.
        /// </summary>
        private void btnConsigneeZipCode_Click(object sender, RoutedEventArgs e)
        {
            SearchAndSaveZipCode();
        }

        /// <summary>
        /// Runs only when the finder dialog returns true, after it has written the three boxes.
        /// </summary>
        private void SearchAndSaveZipCode()
        {
            if (MjWpfForms.ZipCode.ZipCodeFinder.ShowDialog(txtConsigneeZipcode, txtConsigneeAddrM, txtConsigneeAddrD))
            {
                // All three boxes are flagged as modified, because the common save skips any box
                // whose IsModified is false.
                txtConsigneeZipcode.IsModified = true;
                txtConsigneeAddrM.IsModified = true;
                txtConsigneeAddrD.IsModified = true;

                // Each field is saved in its own UpdateMaster call. A failure in one does not stop
                // the next.
                UpdateMasterCommonTextBox(txtConsigneeZipcode, "consignee_zipcode");
                UpdateMasterCommonTextBox(txtConsigneeAddrM, "consignee_addr_m");
                UpdateMasterCommonTextBox(txtConsigneeAddrD, "consignee_addr_d");
            }
        }

        /// <summary>
        /// Saves the main address line.
        /// </summary>
        private void txtConsigneeAddrM_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtConsigneeAddrM, "consignee_addr_m");
        }

        /// <summary>
        /// Saves the detailed address line.
        /// </summary>
        private void txtConsigneeAddrD_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtConsigneeAddrD, "consignee_addr_d");
        }

        #endregion

        /// <summary>
        /// Saves the transport message box.
        /// </summary>
        private void txtTransportMsg_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtTransportMsg, "transport_msg");
        }

        #region -- 상세 Edit 관련 이벤트 처리 모음 --
        /// <summary>
        /// 상세 선택한 행 삭제하기
        /// </summary>
        /// <returns></returns>
        private int DeleteDetail(bool _isAllDelete)
        {
            // Returns 0 without deleting when no master is loaded or the detail table has at most
            // one row.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) return 0;
            bool isDeleted = false;
            // isDeleted reports whether SelectRowsToDelete changed the grid selection itself, so a
            // cancel can clear that selection.
            if (!TableBase.SelectRowsToDelete(dataGrid1, m_dtTableDet, out isDeleted, _isAllDelete, m_dbDet.KeyField2)) return 0;
            // Edit rights are checked after the selection and before the confirmation prompt.
            if (!CheckEditable(true)) return 0;

            string strCaption = string.Empty;
            string strMsg = string.Empty;
            if (!_isAllDelete)
            {
                strCaption = Properties.Resources.Str02600;
                // A partial delete shows the count of selected rows; a full delete uses a separate
                // prompt.
                strMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count);
            }
            else
            {
                strCaption = Properties.Resources.Str00003;
                strMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(strMsg, strCaption, false) == MessageBoxResult.No)
            {
                if (isDeleted) dataGrid1.UnselectAll();
                return 0;
            }
            
            // Removes the focused empty, uncommitted rows before the selected keys are copied.
            m_dbDet.DeleteSelectedEmptyRows(m_dtTableDet, dataGrid1);  // 포커스가 있는 빈 열(커밋되지 않은 열만) 삭제한다. 

            // 마스터는 리프레쉬 showprogress에 의해서 폭파 되므로 여기서 카피해둔 후 이관한다.
            string[] strKeyValues = new string[dataGrid1.SelectedItems.Count];
            // Each detail key is paired with its master key (KeyField) at the same index, for the
            // serial lookup below.
            string[] strMidxValues = new string[dataGrid1.SelectedItems.Count];
            int cnt = 0;
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                strKeyValues[cnt] = item[m_dbDet.KeyField2].ToString();
                strMidxValues[cnt++] = item[m_dbDet.KeyField].ToString();
            }

            ProgressDialog pd = null;
            // The progress dialog is shown only when more than one row is deleted. Each success
            // steps it forward.
            if (strKeyValues.Length > 1)
            {
                pd = new ProgressDialog();  // 프로그레스 바 다이어로그
                pd.Show(this.Owner, Properties.Resources.Str04026, strKeyValues.Length);
            }
            int nVal = 0;
            bool isFail = false;
            for (int i = 0; i < strKeyValues.Length; i++)
            {
                // MasterIndex = 마스터 pk 인자, strKeyValues[i] = 상세 pk 
                if (m_dbDet.IsValidDelete(MasterIndex.ToString(), strKeyValues[i]) == false)
                {
                    if (m_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    isFail = true;
                    break;
                }
                #region -- 출고시 생성된 시리얼 레코드 삭제 --
                // 매입 삭제시 입고된 시리얼번호 중 이전 거래처에 출고되지 않은 시리얼 번호를 삭제, 나머지는 입고상태로 변경
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    int slip_type = 0;

                    // The serial slip type depends on whether the form is in the default business
                    // mode.
                    if (m_bizMode == default(BizMode)) 
                        slip_type = 8;
                    else
                        slip_type = 17;

                    long slipMidx, slipSeq;
                    // A key that fails to parse stays 0 in the query.
                    long.TryParse(strMidxValues[i], out slipMidx);
                    long.TryParse(strKeyValues[i], out slipSeq);

                    string query = "";
                    query = "SELECT sd.midx, sd.seq, s.serialno FROM serial_d AS sd ";
                    query += " INNER JOIN serial_m AS s ON s.midx = sd.midx";
                    query += " WHERE";
                    query += string.Format(" sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}",slipMidx,slipSeq,slip_type);

                    DataTable serialTable = GVar.Db.GetDataTable(query, true, false);
                    string error = string.Empty;
                    string query2 = string.Empty;
                    if (serialTable != null)
                    {
                        foreach (DataRow row in serialTable.Rows)
                        {
                            // Reads the most recent serial_d entry (highest seq) for this serial.
                            // If its slip type differs from the one being deleted, the serial has
                            // moved on and cannot be undone here.
                            query2 = string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1",Convert.ToInt64(row["midx"]));

                            if (Convert.ToInt32(GVar.Db.ExecuteScalar(query2, false)) != slip_type)
                            {
                                error += row["serialno"]?.ToString() + ", ";
                            }
                        }
                        if (!string.IsNullOrEmpty(error))
                        {
                            // Substring drops the trailing ", " left by the join loop.
                            MessageBox.Show("수정할 수 없는 내역이 포함되어있습니다.\n시리얼번호 : " + error.Substring(0,error.Length-2));
                            // The check runs before DeleteRow below, so the line is kept.
                            isFail = true;
                            break;
                        }
                        // In the default mode the whole serial_m record is removed. In the other
                        // mode only this slip's serial_d entry goes, and the serial is marked not
                        // shipped again with out_yn = 0.
                        for (int i2 = 0; i2 < serialTable.Rows.Count;i2++)
                        {
                            if (m_bizMode == default(BizMode))
                            {
                                query = string.Format("DELETE FROM serial_m WHERE midx = {0}", Convert.ToInt64(serialTable.Rows[i2]["midx"]));
                                GVar.Db.ExecuteNonQuery(query);
                            }
                            else
                            {
                                query = string.Format("DELETE FROM serial_d WHERE midx = {0} AND seq = {1}", 
                                    Convert.ToInt64(serialTable.Rows[i2]["midx"]),
                                    Convert.ToInt64(serialTable.Rows[i2]["seq"])); //삭제
                                GVar.Db.ExecuteNonQuery(query);
                                
                                query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", Convert.ToInt64(serialTable.Rows[i2]["midx"])); //반품으로 입고시켜줌
                                GVar.Db.ExecuteNonQuery(query);
                            }
                        }
                    }
                }
                #endregion

                // The database delete runs before the local row is removed. On failure the loop
                // stops with nVal counting the rows already deleted.
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), strKeyValues[i], true)) { isFail = true; break; }

                nVal++;
                //리플랙션 시 ItemArray 데이터를 참조하므로 이를 지연시킨다.
                GVar.Db.DataRowDelete(m_dtTableDet, strKeyValues[i]);
                if(pd!=null) pd.Increase();
            }
            // Closed on both the completed and the broken-off path, since every break leaves the
            // loop before this line.
            if (pd != null) pd.Close();

            // After a failure, the cleanup and sum refresh below are skipped.
            if (isFail == true) return nVal;

            // 기초등록창 상세테이블 없을시 
            if (m_dtTableDet.Rows.Count == 2)
            {
                // When two rows remain and the first has a negative key, that row is also removed
                // from the local table.
                int idx = (int)m_dtTableDet.Rows[0][m_dbDet.KeyField2];
                if (idx < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, idx);
                }
            }
            // Grid totals are recomputed only when at least one row was deleted.
            if (nVal > 0) AddSumGridSale();
            return nVal;
        }

        /// <summary>
        /// 배송내역에서 선택한 행 삭제
        /// </summary>
        private int DeleteDetail2()
        {
            // Unlike DeleteDetail, there is no confirmation, editability check or serial handling
            // here; the selected keys are deleted directly.
            string[] strKeyValues = new string[dataGrid1.SelectedItems.Count];
            int cnt = 0;
            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                strKeyValues[cnt++] = item[m_dbDet.KeyField2].ToString();
            }

            ProgressDialog pd = null;

            if (strKeyValues.Length > 1)
            {
                pd = new ProgressDialog();  // 프로그레스 바 다이어로그
                pd.Show(this.Owner, Properties.Resources.Str04287, strKeyValues.Length);
            }
            int nVal = 0;

            for (int i = 0; i < strKeyValues.Length; i++)
            {
                // MasterIndex = 마스터 pk 인자, strKeyValues[i] = 상세 pk 

                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), strKeyValues[i], true)) return nVal;
                nVal++;
                //리플랙션 시 ItemArray 데이터를 참조하므로 이를 지연시킨다.
                GVar.Db.DataRowDelete(m_dtTableDet, strKeyValues[i]);
                if (pd != null) pd.Increase();
            }
            if (pd != null) pd.Close();

            // Sums are refreshed only when something was deleted.
            if (nVal > 0) AddSumGridSale();
            return nVal;
        }

        DataRow AddNewRow(int _insertPos = -1)
        {
            // _insertPos of -1 is passed on unchanged to GetNewRow, which places the row.
            DataRow dr = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);

            // The new row is tied to the loaded master and stamped with the current user as
            // creator and updater.
            dr["midx"] = MasterIndex;
            dr["input_type"] = DataInputPath.BASIC;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            // Quantity, price and amount columns start as DBNull, not zero, so they stay empty
            // until the user enters a value.
            dr["unit_det"] = DBNull.Value;
            dr["packqty"] = DBNull.Value;
            dr["bowlpackqty"] = DBNull.Value;
            dr["qty"] = DBNull.Value;
            // Each addon block clears only the columns tied to that addon flag. With the flag off,
            // those columns are not touched.
            if (GVar.ConfigDB.AddonWeblink)
            {
                dr["fish_qty"] = DBNull.Value;
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                dr["dc_bigo"] = DBNull.Value;
                dr["etc_price"] = DBNull.Value;
            }
            dr["price"] = DBNull.Value;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dr["box_price"] = DBNull.Value;
            }
            dr["sup_amt"] = DBNull.Value;
            dr["vat"] = DBNull.Value;
            dr["dc"] = DBNull.Value;
            dr["tot_amt"] = DBNull.Value;
            dr["box_qty"] = DBNull.Value;
            dr["bowl_qty"] = DBNull.Value;
            dr["pce_qty"] = DBNull.Value;
            dr["jqty"] = DBNull.Value;

            if (GVar.ConfigDB.AddonAllalor)
            {
                dr["keepqty"] = DBNull.Value;
            }

            if (GVar.ConfigDB.AddonChltmdans)
            {
                dr["keepqty_ch"] = DBNull.Value;
            }

            dr["buyprice"] = DBNull.Value;
            dr["saleprice"] = DBNull.Value;

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                dr["cp2201_lot"] = DBNull.Value;
                dr["blqty"] = DBNull.Value;
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                dr["belnenor_front"] = DBNull.Value;    // 제품명 표기
                dr["belnenor_back"] = DBNull.Value;    // 제품명 표기
                dr["belnenor_thickness"] = DBNull.Value;
                dr["belnenor_width"] = DBNull.Value;
                dr["belnenor_height"] = DBNull.Value;
                dr["belnenor_left_qty"] = DBNull.Value;
                dr["belnenor_right_qty"] = DBNull.Value;
                dr["belnenor_both_qty"] = DBNull.Value;
                dr["belnenor_door_norm"] = DBNull.Value;
                dr["belnenor_hingebar"] = DBNull.Value;
                dr["belnenor_habu"] = DBNull.Value;
                dr["belnenor_gap"] = DBNull.Value;
                dr["belnenor_pin_p"] = DBNull.Value;
                dr["belnenor_key_k"] = DBNull.Value;
                dr["belnenor_key_p"] = DBNull.Value;
                dr["belnenor_anka_k"] = DBNull.Value;
                dr["belnenor_pin_f"] = DBNull.Value;
                dr["belnenor_cover"] = DBNull.Value;
                dr["belnenor_paint"] = DBNull.Value;
                dr["belnenor_lacquer"] = DBNull.Value;
                dr["release_num"] = DBNull.Value;
                dr["sitename"] = DBNull.Value;
                dr["belnenor_paint_text"] = DBNull.Value;
                dr["siteaddr"] = DBNull.Value;
                dr["belnenor_baegob"] = DBNull.Value;
                dr["belnenor_condens"] = DBNull.Value;
            }

            // This column is cleared only in SALE mode with the addon on.
            if (m_bizMode == BizMode.SALE&&GVar.ConfigDB.AddonGoldentr) dr["insp_det_yn"] = DBNull.Value;

            return dr;
        }

        /// <summary>
        /// 엔터 키 입력시 중복 입력 처리(품명, 품목명만 사용) 원본행에서 가져옴
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter while a cell editor is open.
            if (e.Key != Key.Return) return;
            if (dataGrid1.View.ActiveEditor == null) return;

            // Limited to these five columns; Enter in any other column is left alone.
            if (!new string[] { "pname", "sname", "charge_name", "consignee_name", "consignee_zipcode" }.Contains(dataGrid1.CurrentColumn.FieldName)) return;
            string strFocus = string.Empty;
            string strNowValue = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                strFocus = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                strNowValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }
            // When both the stored value and the editor's text are empty, the editor is set to 1
            // and then back to an empty string. This makes it see two value changes that end in an
            // empty value.
            if (strFocus == string.Empty && strNowValue == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        #endregion
    }
}
