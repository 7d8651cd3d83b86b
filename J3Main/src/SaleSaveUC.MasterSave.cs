/*
 * Creates and updates the header row of a sale or purchase slip, and checks every header change
 * against permission and closing rules first. InsertMaster runs the closing checks and copies the
 * header controls into m_dtRowMst through AssignMasterData. It then inserts the row and passes the
 * new midx to the first line row. In the handlers shown, trade-date and remarks edits assign into
 * m_dtRowMst and call UpdateMaster, which runs CheckEditable, writes one field, resets the
 * issued-receipt state, logs and adjusts the line rows, and broadcasts the change. CheckEditable
 * returns false at the first rule that blocks the action, and m_isAsked records confirmations
 * already given so they are not asked again.
 */
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using J3Main.DbObject;
using J3Main.UserControls;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using J3Main.SerialAndDate;

///<summary>
///매출/매입전표 입력 사용자 컨트롤
///</summary>
namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region 멤버함수
        // 폼의 특수함수

        /// <summary>
        /// 전표 헤더 입력(+ UI) : <전 표 추 가> 버튼 클릭
        /// </summary>
        /// <returns></returns>
        bool InsertMaster(double _saleAmount) // 부모 호출
        {
            // 입력 가능 체크
            if (m_isReadOnlyAuth)
            {
                // Read-only permission stops the insert before any header data is copied into the
                // row.
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04008, "");
                return false;
            }

            // The settlement-day check on the trade date runs only for two fixed database user
            // names, and only for sale slips.
            if (GVar.Db.DbUser.Equals("hqtest01") || GVar.Db.DbUser.Equals("hqtest02"))
            {
                if (m_bizMode == BizMode.SALE && !CheckSettlementDayOverSaleInput(dtpTradeDate.DateTime))
                    return false;
            }

            if (m_isClosedData)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED, "");
                return false;
            }

            // IsClosedPastDay checks the chosen trade date, so a new slip cannot be dated into a
            // closed earlier period. Purchase slips get their own message resource.
            if (m_isClosedData || IsClosedPastDay(dtpTradeDate.DateTime)) // 마감체크
            {
                if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04342, ""); // "이전월은 추가할 수 없습니다."
                else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14147, ""); // "이전월은 추가할 수 없습니다."
                return false;
            }

            // The second closing check applies only when both the AddonMarsaYn option and the
            // term-edit permission are on.
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(dtpTradeDate.DateTime)) // 마감체크
            {
                if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04342, ""); // "이전월은 추가할 수 없습니다."
                else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14147, ""); // "이전월은 추가할 수 없습니다."
                return false;
            }

            // AssignMasterData 이전에 유효성 체크
            if (!AssignMasterData()) return false;
            // Validation runs on m_dtRowMst after AssignMasterData has filled it, so it sees the
            // values currently in the controls. When the table object gives no specific reason, a
            // generic message is shown.
            if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty) MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            // The true argument is passed straight to InsertRow. When the insert fails, no key is
            // read and the line rows are left as they are.
            if (!m_dbMst.InsertRow(m_dtRowMst, true))
                return false;

            // The new header key is read back from the row after InsertRow. From here on
            // MasterIndex is no longer -1, so later edits go through UpdateMaster instead of
            // staying in memory.
            MasterIndex = (int)m_dtRowMst["midx"];
            RefreshMaster(true);
            // Only line row 0 gets the key, which is the line being entered when the header is
            // first created.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex; // 전표 라인에 전표 헤더 IDX 키 전달
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1); // New
            return true;
        }

        /// <summary>
        /// Copies the trade date, customer code and remarks from the controls into the header row
        /// and always returns true. Remarks go into both remarks and m_remarks.
        /// </summary>
        bool AssignMasterData()
        {
            TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpTradeDate.DateTime);
            TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0));
            TableBase.ChangedAssign(m_dtRowMst, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(m_dtRowMst, "m_remarks", txtRemarks.Text);
            // Clearing IsModified means the remarks LostFocus handler will not write the same text
            // again through UpdateMaster.
            txtRemarks.IsModified = false;
            return true;
        }

        /// <summary>
        /// 전표 헤더 갱신
        /// </summary>
        /// <param name="_fieldName">필드명</param>
        /// <returns></returns>
        bool UpdateMaster(string _fieldName) // 부모에서 호출
        {
            // Action 0 (edit) may change the receipt state in the row, but the last argument keeps
            // CheckEditable from writing it to the database. This method writes it itself after
            // the field update.
            if (!CheckEditable(0, true, false)) return false;

            #region 수정일, 수정자 업데이트
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            if (_fieldName == "data_updated")
            {
                // A false result from ChangedAssign ends an update of data_updated here as a
                // success, with nothing written to the database.
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now)) //초단위 수정일 매번 바뀌지 않도록 허용
                    return true;
            }
            #endregion

            #region 소비기한 체크
            // On a purchase slip whose date changes, each line's expiry-stock and lot-stock link
            // is checked first. The first refusal shows its message and aborts before the header
            // is written.
            if (m_dtTableDet != null)
            {
                if (m_dtTableDet.Rows.Count > 0)
                {
                    if (GVar.ConfigDB.AddonExpriation || GVar.ConfigDB.AddonLotManage)
                    {
                        foreach (DataRow dr in m_dtTableDet.Rows)
                        {
                            string _strMsg = string.Empty;
                            if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == (int)BizMode.BUY && _fieldName == "dealdate")
                            {
                                if (!ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out _strMsg, dr["expriation_midx"].ToString(), false))
                                {
                                    MessageBox.Show(_strMsg, "소비기한상품");
                                    return false;
                                }
                            }

                            if (GVar.ConfigDB.AddonLotManage && (int)m_bizMode == (int)BizMode.BUY && _fieldName == "dealdate")
                            {
                                if (!MjLotStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out _strMsg, dr["mj_lot_midx"].ToString(), false))
                                {
                                    MessageBox.Show(_strMsg, "로트번호상품");
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region 유효성 체크
            // Validation runs in EDIT mode on the row, which already holds the new value for
            // _fieldName.
            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty) MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                else MessageBox.Show(Properties.Resources.Str03985);
                return false;
            }
            #endregion

            bool _changedDealdate = false;
            DataTable _dtBefore = null;
            if (m_isNewMaster == false || (bool)m_dtRowMst["receipt_yn"] == true) // 첫 입력시 빈 행에서 잦은 onproseschanged 방생으로 무자비한 로그 삽입을 방지
            {
                if (_fieldName == "dealdate")
                {
                    _changedDealdate = true;
                    // Clone copies only the schema, and ImportRow then copies the header row in
                    // its current state. This keeps a copy of the header as it is before
                    // UpdateField, which is used for the per-line logs further down.
                    _dtBefore = m_dtTableMst.Clone();
                    _dtBefore.ImportRow(m_dtRowMst);
                }
            }

            #region 헤더 업데이트
            // UpdateField writes only the named field. When it fails, nothing after this point
            // runs, so the receipt state, logs and line dates stay unchanged.
            if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName))
                return false;

            // 발행건 수정시 미발행으로 변경
            if (bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
            {
                TableBase.ChangedAssign(m_dtRowMst, "receipt_yn", false);
                TableBase.ChangedAssign(m_dtRowMst, "receipt_date", DBNull.Value);
                TableBase.ChangedAssign(m_dtRowMst, "receipt_publisher", 0);
                // The receipt fields are written with a second UpdateField call keyed on
                // receipt_yn.
                if (!m_dbMst.UpdateField(m_dtRowMst, "receipt_yn"))
                    return false;

                this.lblReceiptYn.Content = Properties.Resources.Str00022;
                this.lblReceiptYn.Foreground = Brushes.Red;
                this.btnReceiptTime.ToolTip = null;
                this.btnReceiptTime.Visibility = Visibility.Collapsed;

                if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
                {
                    if (GVar.LoginUser.OfficeCode == 1)
                    {
                        this.lblDecideState.Content = "출고대기";
                        this.lblDecideState.Foreground = Brushes.Red;
                    }
                }
            }

            // The per-line update log is written only after a date change on a saved slip, or on a
            // new slip that is already issued, and only when line rows exist.
            if (_changedDealdate == true && m_dtTableDet.Rows.Count > 0)
            {
                MjWpfForms.ProgressDialog hProgressDialog = null;
                if (m_dtTableDet.Rows.Count > 1) // 삭제되지 않은 합계행 1개 더 있음
                {
                    hProgressDialog = new ProgressDialog();
                    // The dialog is shown only when there is at least one real line beside the sum
                    // row. Its maximum is set to the full row count, including the sum row.
                    hProgressDialog.Show(this.Owner, Properties.Resources.Str04339, m_dtTableDet.Rows.Count);
                }
                for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++) // 삭제되지 않은 합계행 1개 더 있음
                {
                    // A seq of zero or less marks a line that was never saved, so it gets no log
                    // entry and no progress step.
                    if ((int)m_dtTableDet.Rows[i]["seq"] > 0)
                    {
                        // Each saved line is logged against the header snapshot taken before the
                        // update, so the log compares the old header with each line.
                        m_dbDet.WriteUpdatedLog(_dtBefore.Rows[0], m_dtTableDet.Rows[i], -1, DataInputPath.BASIC);
                        if (hProgressDialog != null) hProgressDialog.Increase();
                    }
                }
                if (hProgressDialog != null) hProgressDialog.Close();
            }
            #endregion
            #region 정비 우선순위 자동 등록 : 전표행의 상품에 대해서 완료 여부 변경
            // On a date change, each saved line's product is passed to RepairListTable.InsertList
            // with the new date formatted as yyyy-MM-dd. This is skipped for demo licences and
            // when the option is off.
            if (_fieldName == "dealdate")
            {
                if (!GVar.License.IsDemoUser)
                {
                    if (GVar.ConfigDB.OptRepairCollectYn)
                    {
                        for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++) // 합계행 생각
                        {
                            if ((int)m_dtTableDet.Rows[i]["seq"] > 0)
                            {
                                RepairListTable.InsertList(GVar.Db, 4, (int)m_dtTableDet.Rows[i]["pcode"], ((DateTime)m_dtRowMst["dealdate"]).ToString("yyyy-MM-dd"));
                            }
                        }
                    }
                }
            }
            #endregion

            #region 전표 상세 제조일자 및 소비기한 일자 같이 변경
            // After a purchase-date change, and only if the user confirms, lines that pass the
            // expiry-stock check, have expriation_type 1 and are not outbound rows get a new
            // expiry date. For example, expriation_day 30 gives a date 30 days after the new trade
            // date.
            if (GVar.ConfigDB.AddonExpriation && (int)m_bizMode == (int)BizMode.BUY && _fieldName == "dealdate")
            {
                if (MjLib.MsgBox.ShowYesNo("상품별 제조일자를 함께 변경하시겠습니까? \n 소비기한 관리상품 및 출고 내역이 존재하는 자료는 변경되지 않습니다.", "소비기한상품", false) == MessageBoxResult.Yes)
                {
                    for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
                    {
                        string _strMsg = string.Empty;
                        DataRow row = m_dtTableDet.Rows[i];
                        if (ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out _strMsg, row["expriation_midx"].ToString(), false))
                        {
                            if (GMod.ConvertToInt(row["expriation_type"]) == 1)
                            {
                                if (!IsBuyExpOutRow(row))
                                {
                                    DateTime _expDate = dtpTradeDate.DateTime.AddDays(GMod.ConvertToInt(row["expriation_day"]));
                                    // The row is changed before UpdateDetail is called, so
                                    // UpdateDetail writes the new expiry date for this line.
                                    row["expriation_date"] = _expDate;

                                    string strQry = string.Empty;
                                    // The expiry-stock record is found by in_type 1 plus this
                                    // line's midx and seq, and gets the same date as the line.
                                    strQry = string.Format(
                                        " UPDATE expriation_stock SET expriation_date = '{0}' WHERE in_type = 1 AND link_key_mast = {1} AND link_key_det = {2}",
                                        _expDate.ToString("yyyy-MM-dd"), row["midx"], row["seq"]);

                                    // If the line update fails, the row changes are undone and
                                    // the expiry_stock UPDATE is not run.
                                    if (UpdateDetail(row, "expriation_date", i))
                                    {
                                        GVar.Db.ExecuteNonQuery(strQry);

                                        // The same date is set again after UpdateDetail, so the row
                                        // still shows the derived value.
                                        m_dtTableDet.Rows[i]["expriation_date"] = dtpTradeDate.DateTime.AddDays(GMod.ConvertToInt(m_dtTableDet.Rows[i]["expriation_day"]));
                                    }
                                    else row.RejectChanges();
                                }
                            }
                        }
                    }
                }
            }

            #endregion

            // Changes to data_updated alone do not notify other screens. Every other field change
            // sends the same message type as a new slip.
            if (_fieldName != "data_updated")
                SaleManageUC.SendDataChangedMsg(m_bizMode, 1);

            // This runs on every successful path that reaches the end, including updates that only
            // touch data_updated.
            RefreshMaster_DataUpdated();
            return true;
        }

        /// <summary>
        /// TextBox 또는 MemoEdit를 UPDATE
        /// </summary>
        /// <param name="_txtBox"></param>
        /// <param name="_field"></param>
        /// <returns></returns>
        bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            // Writes run only for a saved slip, for text the user has actually changed, and never
            // while the header is being reloaded into the controls. In all other cases the method
            // reports success without writing.
            if (MasterIndex != -1 && _txtBox.IsModified && m_isRefreshMaster == false)
            {
                // Text that matches the stored value counts as success and leaves IsModified set.
                if (!TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text))
                    return true;
                if (!UpdateMaster(_field))
                {
                    // When the update fails, the control gets the field's original value back
                    // before RejectChanges undoes the row.
                    _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                    m_dtRowMst.RejectChanges();
                    return false;
                }
                // m_remarks is kept equal to remarks, and AcceptChanges makes the saved values the
                // row's new original version.
                if (_field == "remarks") { m_dtRowMst["m_remarks"] = m_dtRowMst["remarks"]; m_dtRowMst.AcceptChanges(); }
                _txtBox.IsModified = false;
            }
            return true;
        }

        #region 헤더 컨트롤 이벤트 핸들러
        // 전표일자 변경
        private void dtpTradeDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Changes made while the header is being loaded from data are ignored, so only user
            // edits are checked and saved.
            if (m_isRefreshMaster)
                return;

            bool _isClosedDate = false;
            // A date on or before the last closing date is refused. For example, with the closing
            // date at the end of one month, that same day is refused but the next day passes this
            // test.
            if (DateTime.Compare(dtpTradeDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MjLib.MsgBox.ShowInformation(String.Format(Properties.Resources.Str04071, GVar.ConfigDB.LastClosingDate), "");
                _isClosedDate = true;
            }
            else if (IsClosedPastDay(dtpTradeDate.DateTime))
            {
                if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04340, "");
                else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14148, "");
                _isClosedDate = true;
            }

            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTermEditYn && IsClosedPastDay_MarsaYn(dtpTradeDate.DateTime))
            {
                if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04340, "");
                else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14148, "");
                _isClosedDate = true;
            }
            if (_isClosedDate)
            {
                // The handler is detached around queuing the revert. BeginInvoke runs the revert
                // later on the UI dispatcher, after this handler has returned.
                dtpTradeDate.EditValueChanged -= dtpTradeDate_EditValueChanged;
                this.Dispatcher.BeginInvoke(new Action(delegate() { dtpTradeDate.DateTime = (DateTime)e.OldValue; }));
                dtpTradeDate.EditValueChanged += dtpTradeDate_EditValueChanged;
                return;
            }

            // An unchanged date stops here. A new slip only gets the value in the row, and
            // InsertMaster copies it again from the control.
            if (!TableBase.ChangedAssign(m_dtRowMst, "dealdate", dtpTradeDate.DateTime)) return;

            if (MasterIndex != -1) // 새로운 전표가 아닐 때
            {
                // When the update fails, the date control is reverted through the dispatcher and
                // the row's changes are rejected, so both return to the old date.
                if (!UpdateMaster("dealdate")) // 업데이트 실패시
                {
                    this.Dispatcher.BeginInvoke(new Action(delegate() { dtpTradeDate.DateTime = (DateTime)e.OldValue; }));
                    m_dtRowMst.RejectChanges();
                    return;
                }
                // The slip number display is refreshed only after a date change has been saved.
                RefreshDealNum();
            }
        }

        // 비고
        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            UpdateMasterCommonTextBox(txtRemarks, "remarks");
        }
        #endregion

        /// <summary>
        /// 편집가능한지 체크
        /// </summary>
        /// <param name="_actionType">행위 (0:편집, 1:삭제, 2:인쇄)</param>
        /// <returns>false : 편집 불가능</returns>
        bool CheckEditable(int _actionType, bool _changeReceiptState = true, bool _dbUpdateReceiptState = true) // ref : cdp_o_saleio
        {
            #region 검수 완료시
            // With AddonHanForYu on, saved sale slips that are marked returned, or inspected
            // (s_nidx set and decide_state 2), are locked. Saved purchase slips with any s_nidx,
            // or marked returned, are locked too.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                if (m_isNewMaster == false)
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        if (GMod.ConvertToInt(m_dtRowMst["return_yn"]) == 1)
                        {
                            MessageBox.Show("반품 처리된 자료는 수정/삭제/추가가 불가합니다.", "확인");
                            return false;
                        }
                        if (GMod.ConvertToInt(m_dtRowMst["s_nidx"]) > 0 && GMod.ConvertToInt(m_dtRowMst["decide_state"]) == 2)
                        {
                            MessageBox.Show("검수가 완료된 자료는 수정/삭제/추가가 불가합니다.", "확인");
                            return false;
                        }
                    }
                    else if (m_bizMode == BizMode.BUY)
                    {
                        if (GMod.ConvertToInt(m_dtRowMst["s_nidx"]) > 0)
                        {
                            MessageBox.Show("검수가 완료된 자료는 수정/삭제/추가가 불가합니다.", "확인");
                            return false;
                        }

                        if (GMod.ConvertToInt(m_dtRowMst["return_yn"]) == 1)
                        {
                            MessageBox.Show("반품 처리된 자료는 수정/삭제/추가가 불가합니다.", "확인");
                            return false;
                        }
                    }
                }
            }
            #endregion

            // _opName is the operation label used in later messages. It is swapped for the delete
            // label when the action is 1.
            string _opName = Properties.Resources.Str01779;

            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "demouser01" || GVar.Db.DbUser == "demouser02")
                {
                    int.Parse(m_dtRowMst["receipt_print_cnt"].ToString());
                }
            }

            // A new slip needs INPUT permission whatever the action type. A saved slip needs DEL
            // permission for action 1 and EDIT permission for any other action.
            if (m_isNewMaster)
            {
                if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.INPUT) == false) return false;
            }
            else
            {
                if (_actionType == 1) // 삭제
                {
                    if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.DEL) == false) return false;
                    _opName = Properties.Resources.Str00321;
                }
                else // 수정
                {
                    if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.EDIT) == false) return false;
                }
            }

            if (m_isReadOnlyAuth)
            {
                MjLib.MsgBox.ShowInformation(String.Format(Properties.Resources.Str04343, _opName), "");
                return false;
            }


            if (m_isClosedData) // 자료 마감처리됨(더이상 추가/수정/삭제 할수 없음)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED, "");
                return false;
            }

            // m_isClosedPastDay is a stored flag, not a fresh check of the date in the control as
            // in InsertMaster.
            if (m_isClosedPastDay) // (이전 월)마감체크
            {
                if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341, ""); // "이전월은 수정할 수 없습니다."
                else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146, ""); // "이전월은 수정할 수 없습니다."
                return false;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (m_isClosedPastDay_MarsaYn) // (이전 월)마감체크
                {
                    if (m_bizMode == BizMode.SALE) MjLib.MsgBox.ShowInformation(Properties.Resources.Str04341, ""); // "이전월은 수정할 수 없습니다."
                    else MjLib.MsgBox.ShowInformation(Properties.Resources.Str14146, ""); // "이전월은 수정할 수 없습니다."
                    return false;
                }

                // With AddonMarsaYn on, the slip's office is compared with the office chosen in
                // cmbOffice. Otherwise it is compared with the login user's office. Either way, an
                // admin confirms once per m_isAsked[0] and any other user is refused.
                if (!m_isNewMaster && (int)m_dtRowMst["ocode"] != (int)cmbOffice.SelectedValue)
                {
                    if (GVar.LoginUser.IsAdmin)
                    {
                        if (!m_isAsked[0]) // 관리자인 경우 1회만 물음
                        {
                            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, _opName), "", false) == MessageBoxResult.No) return false;
                            m_isAsked[0] = true;
                        }
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, _opName), "");
                        return false;
                    }
                }
            }
            else
            {
                #region 지점 체크
                if (!m_isNewMaster && (int)m_dtRowMst["ocode"] != GVar.LoginUser.OfficeCode)
                {
                    if (GVar.LoginUser.IsAdmin)
                    {
                        if (!m_isAsked[0]) // 관리자인 경우 1회만 물음
                        {
                            if (MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, _opName), "", false) == MessageBoxResult.No) return false;
                            m_isAsked[0] = true;
                        }
                    }
                    else
                    {
                        MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, _opName), "");
                        return false;
                    }
                }
            }
            #endregion

            #region 과세 관련 체크
            // Slips with a tax issue can still be printed (action 2). Editing and deleting them is
            // blocked by the lock option, or else needs the taxed-edit permission, and deleting
            // also asks for confirmation.
            if (m_taxIssuedType != TaxIssuedType.NONE && _actionType != 2)
            {
                if (GVar.ConfigDB.OptLockTaxedSale) // 설정에 의해 잠금
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04367, "");
                    return false;
                }
                else // 권한 관련
                {
                    if (!GVar.Auth.GetValue("SaleSaveUC_TAXED_EDIT_SALE", AuthorityType.VIEW_OR_USE))
                    {
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str04345, "");
                        return false;
                    }

                    // 국세청 전송 완료 뿐만 아니라 발행건 모두 삭제 가능하도록 발행건에 대해서는 별도의 메시지 출력은 생략
                    if (_actionType == 1
                        && MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04344, "", false) == MessageBoxResult.No) return false;
                }
            }
            #endregion

            #region 발행건을 수정시에는, 미발행으로 변경(시작프로그램에서 설정 가능)
            // An issued sale slip needs the closed-edit permission. With AddonSaleOutResult on,
            // any row in sale_out for this midx also blocks the change.
            if ((bool)m_dtRowMst["receipt_yn"] == true && m_bizMode == BizMode.SALE)
            {
                if (!GVar.Auth.GetValue("SaleSaveUC_CLOSED_EDIT", AuthorityType.VIEW_OR_USE))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04368, "");
                    return false;
                }

                if (GVar.ConfigDB.AddonSaleOutResult) // 발주관리 가능시
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        if (GVar.Db.GetRowCount("sale_out", "midx = " + m_dtRowMst["midx"]) > 0)
                        {
                            MessageBox.Show("출고확정된 건은 출고취소 후 수정 및 삭제가 가능합니다.", Properties.Resources.Str01055);
                            return false;
                        }
                    }
                }

                // When _changeReceiptState is false, the issued state stays untouched. When it is
                // true and the config value is on, the user must confirm before the row is marked
                // as not issued.
                if (_changeReceiptState)
                {
                    if (bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
                    {
                        if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, true) == MessageBoxResult.No) // "발행완료된 계산서입니다. 수정/삭제 후 다시 계산서를 발행해야 합니다.\n\n그래도, 진행하시겠습니까?", "수정/삭제 확인"
                            return false;

                        TableBase.ChangedAssign(m_dtRowMst, "receipt_yn", false);
                        TableBase.ChangedAssign(m_dtRowMst, "receipt_date", DBNull.Value);
                        TableBase.ChangedAssign(m_dtRowMst, "receipt_publisher", 0);
                        // Callers that pass false for _dbUpdateReceiptState get only the changed
                        // row values. UpdateMaster passes false and writes receipt_yn itself after
                        // its own field update.
                        if (_dbUpdateReceiptState)
                        {
                            if (!m_dbMst.UpdateField(m_dtRowMst, "receipt_yn"))
                                return false;
                        }

                        this.lblReceiptYn.Content = Properties.Resources.Str00022;
                        this.lblReceiptYn.Foreground = Brushes.Red;
                        this.btnReceiptTime.ToolTip = null;
                        this.btnReceiptTime.Visibility = Visibility.Collapsed;

                        if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
                        {
                            if (GVar.LoginUser.OfficeCode == 1)
                            {
                                this.lblDecideState.Content = "출고대기";
                                this.lblDecideState.Foreground = Brushes.Red;
                            }
                        }
                    }
                }
            }
            #endregion

            #region 회계발행 시 수정/삭제
            // A sale slip with acnt_stat above zero needs the ACNT edit permission. acnt_stat is
            // parsed with int.Parse, so a value that is not a number throws here.
            if (int.Parse(m_dtRowMst["acnt_stat"].ToString()) > 0 && m_bizMode == BizMode.SALE)
            {
                if (!GVar.Auth.GetValue("SaleSaveUC_ACNT_EDIT_SALE", AuthorityType.VIEW_OR_USE))
                {
                    MjLib.MsgBox.ShowInformation("회계전표 발행 된 자료를 수정/삭제할 권한이 없습니다.", "");
                    return false;
                }
            }
            #endregion

            #region 클레임 자동 점검
            // When CustRefreshLock returns false, the action is refused without a message from
            // this method.
            if (!CustRefreshLock())
            {
                return false;
            }
            #endregion
            #region 웹링크
            if (GVar.ConfigDB.AddonWeblink)
            {
                // When the web-link check fails, the slip's data is downloaded again by
                // RefreshDataTable(MasterIndex, -1) before the action is refused.
                if (!BeforeUpdateChk(m_dtRowMst))
                {
                    this.RefreshDataTable(MasterIndex, -1); // 재다운로드
                    return false;
                }
            }
            #endregion
            #region 이번달 자료 체크
            // Only the month number is compared with today's. A new slip (MasterIndex -1) is asked
            // every time. A saved slip is asked once, and the same m_isAsked[1] flag also silences
            // the today check below.
            if (dtpTradeDate.DateTime.Month != DateTime.Today.Month && m_cfgForm.GetValue("이번달자료등록확인", "False") == "True")
            {
                bool _isCheck = false;
                if (MasterIndex == -1) _isCheck = true;
                else if (m_isNewMaster == false && m_isAsked[1] == false) _isCheck = true;

                if (_isCheck)
                {
                    if (MjLib.MsgBox.ShowYesNo("이번 달 자료가 아닙니다. 그래도, 등록하시겠습니까?", "", false) == MessageBoxResult.No) return false;
                    m_isAsked[1] = true;
                }
            }

            // Any date other than today triggers this confirmation when the form option is on,
            // using the same ask-once rule and flag as the month check.
            if (dtpTradeDate.DateTime != DateTime.Today && m_cfgForm.GetValue("오늘자료등록확인", "False") == "True")
            {
                bool _isCheck = false;
                if (MasterIndex == -1) _isCheck = true;
                else if (m_isNewMaster == false && m_isAsked[1] == false) _isCheck = true;

                if (_isCheck)
                {
                    if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str07033, "", false) == MessageBoxResult.No) return false; // "어제 이전 날짜입니다. \n그래도, 등록하시겠습니까?"
                    m_isAsked[1] = true;
                }
            }
            #endregion

            if (GVar.ConfigDB.AddonSerialManager) // 시리얼관리 모듈 설치 시
            {
                // The flag skips the serial check once and is then reset. This return also skips
                // the Melsavia check below.
                if (mIsNotUpdateSerial == true)
                {
                    mIsNotUpdateSerial = false;
                    return true;
                }
                List<int> lstbizMode = new List<int>();

                // The slip's own serial kinds (purchase and purchase return, or sale and sale
                // return): a serial that a later slip used after this line can no longer change.
                if (m_bizMode == BizMode.BUY)
                {
                    lstbizMode.Add((int)SlipType.Buy);
                    lstbizMode.Add((int)SlipType.BuyOrder);
                }
                else
                {
                    lstbizMode.Add((int)SlipType.Sale);
                    lstbizMode.Add((int)SlipType.ReturnSale);
                }


                // Only the grid rows selected at the moment are checked. A blank midx or seq
                // becomes 0 before it is passed to Utill.CheckIsValid with the slip's serial
                // kinds.
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    int _mpcode = 0;
                    int _seq = 0;
                    if (!string.IsNullOrEmpty(drv["midx"].ToString()))
                        _mpcode = Convert.ToInt32(drv["midx"].ToString());
                    if (!string.IsNullOrEmpty(drv["seq"].ToString()))
                        _seq = Convert.ToInt32(drv["seq"].ToString());

                    if (!Utill.CheckIsValid(_mpcode, _seq, lstbizMode))
                    {
                        MessageBox.Show("사용중인 시리얼이 있어 수정 및 삭제가 불가능 합니다");
                        return false;
                    }
                }
            }

            // With AddonMelsavia on, the last gate is IsValidChanged_SignupIng on the header row.
            // A false result refuses the action with a message.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (!m_dbMst.IsValidChanged_SignupIng(m_dtRowMst))
                {
                    MessageBox.Show("매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 모든 행이 삭제되었을 때(합계행을 제외한 모든 행)
        /// </summary>
        void ClearDealListNo()
        {
            // With no header table loaded there is nothing to clear.
            if (m_dtTableMst == null) return;

            // Runs only for a saved slip whose detail table holds the sum row alone, that is,
            // after its last real line has been removed.
            if (MasterIndex != -1 && m_dtTableDet.Rows.Count <= 1) // 합계행이 아닌 일반 행이 0건
            {
                RecvPayTable _dbLedger = new RecvPayTable(GVar.Db);
                // The ledger's deal links to this header are cleared for the current sale or
                // purchase mode.
                _dbLedger.ClearDealIdx(MasterIndex, m_bizMode);

                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    // When the add-on is on, the config value picks which of two tables loses the
                    // rows for this midx. A value of "0", which is also the default, keeps the
                    // first table.
                    string _db = "playauto20_sale_m";
                    if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
                    {
                        _db = "playauto20_sale_m";
                    }
                    else
                    {
                        _db = "playauto_sale_m";
                    }
                    string Query = string.Empty;
                    Query = "DELETE FROM " + _db;
                    Query += " WHERE";
                    Query += " midx = " + MasterIndex.ToString();

                    // The delete uses the silent execute call, and this method reports no result
                    // for it.
                    GVar.Db.ExecuteNonQuerySilent(Query);
                }
            }
        }
        #endregion 멤버함수
    }
}
