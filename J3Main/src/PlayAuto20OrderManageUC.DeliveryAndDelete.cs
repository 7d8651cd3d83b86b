/*
 * Handles invoice and cleanup work for the collected-order grid. Orders that share one invoice
 * number are turned into sales or sales orders. The sale or order documents made earlier from
 * selected rows can be deleted so those rows become unprocessed again. The method set also creates
 * a dedicated credit_card record per payment type and loads the office's sync type. The grid
 * selection is the shared working set: invoice processing selects every row, filters by invoice
 * and by empty sale_midx/ord_midx, validates customer mapping, then calls Trans_Main per row,
 * while deletion walks the selection and calls SaleDel/OrdDel. Failures go through SetErrDataTable
 * into m_dtTable_Err, which each batch clears first and which is shown whenever the success count
 * falls short of the target count.
 */
using System;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using System.Windows.Input;
using IdxType = System.Int32;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary> 플레이오토 - (20.11.06) DataSync 개선버전 (들여쓰기, 변수명정리)  </summary>
    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        // ============================================================================
        // 카드 RecUserCard1 Insert
        // [biztype = 1]매출, [biztype = 0]매입
        // _iType -> 0:카드, 1:가상계좌, 2:계좌이체
        private void InsertReceiptCode(IdxType _iOcode, int _iType)
        {
            string sQry = string.Empty;
            // dbCard supplies the new-row template and performs the insert; the query built below
            // only provides the column layout for that row.
            CreditCardTable dbCard = new CreditCardTable(GVar.Db);

            DataTable dtCard = null;
            // The select list fixes the columns of the new row, including the joined employee
            // names, so data_creator_name and data_updater_name can be assigned further down.
            sQry = " select ";
            sQry += " a.nidx,  ";
            sQry += " a.ocode,  ";
            sQry += " a.biztype,  ";
            sQry += " a.name, ";
            sQry += " a.cardnumber, ";
            sQry += " a.fee, ";
            sQry += " a.setday, ";
            sQry += " a.remarks, ";
            sQry += " a.hidden, ";
            sQry += " a.data_created, ";
            sQry += " a.data_creator, ";
            sQry += " a.data_updated, ";
            sQry += " a.data_updater, ";
            sQry += " c.name as data_creator_name, ";
            sQry += " d.name as data_updater_name ";

            // These extra columns are only selected with the card-purchase report add-on on, and
            // the cardcode assignment below is guarded by the same flag so it never targets a
            // missing column.
            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                sQry += " , a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd";
                sQry += " , a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode"; // 22.09.23 추가
            }

            sQry += " from  ";
            sQry += " credit_card a  ";
            sQry += " left join employees c on a.data_creator = c.code ";
            sQry += " left join employees d on a.data_updater = d.code ";

            // Filtering on nidx = -1 is used to get the table's column layout; GetNewRow then adds
            // the row that is read as Rows[0].
            sQry += " WHERE a.nidx = -1";
            dtCard = GVar.Db.GetDataTable(sQry, true);

            if (dtCard != null)
            {
                dbCard.GetNewRow(dtCard);
                // Rows[0] is taken as the row GetNewRow added, which relies on the query above
                // having returned no data rows.
                DataRow nrData = dtCard.Rows[0];

                TableBase.ChangedAssign(nrData, "ocode", _iOcode);
                // biztype 1 is the sales side per the header comment; the name below depends on
                // _iType, and any _iType other than 0, 1 or 2 leaves name unassigned.
                TableBase.ChangedAssign(nrData, "biztype", 1); // 카드
                if (_iType == 0) { TableBase.ChangedAssign(nrData, "name", "플레이오토카드"); } // [기존] 네이버구매
                else if (_iType == 1) { TableBase.ChangedAssign(nrData, "name", "플레이오토가상계좌"); }
                else if (_iType == 2) { TableBase.ChangedAssign(nrData, "name", "플레이오토계좌이체"); }

                TableBase.ChangedAssign(nrData, "remarks", "플레이오토전용 [카드/가상계좌/계좌이체] 코드값");
                TableBase.ChangedAssign(nrData, "data_creator", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nrData, "data_creator_name", GVar.LoginUser.UserName);
                TableBase.ChangedAssign(nrData, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(nrData, "data_updater_name", GVar.LoginUser.UserName);

                if (GVar.ConfigDB.AddonCardBuyReport)
                {
                    TableBase.ChangedAssign(nrData, "cardcode", System.DBNull.Value);
                }

                // Values are committed locally before InsertRow writes the row; the nidx read from
                // this same row afterwards becomes the cached shop code.
                nrData.AcceptChanges();
                if (dbCard.InsertRow(nrData, true))
                {
                    // On a successful insert the matching cached code, display text and fee (reset
                    // to 0) are set for the payment type; a failed insert leaves all cached fields
                    // as they were.
                    if (_iType == 0)
                    {
                        m_sShopCardCode = nrData["nidx"].ToString();
                        m_sShopCardText = "플레이오토카드"; // [기존] 네이버구매
                        m_dShopCardFee = 0;
                    }
                    else if (_iType == 1)
                    {
                        m_sShopVirtualCode = nrData["nidx"].ToString();
                        m_sShopVirtualText = "플레이오토가상계좌";
                        m_dShopVirtualFee = 0;
                    }
                    else if (_iType == 2)
                    {
                        m_sShopTransCode = nrData["nidx"].ToString();
                        m_sShopTransText = "플레이오토계좌이체";
                        m_dShopTransFee = 0;
                    }
                }
            }
        }

        // ============================================================================
        // 선택한 주문자료로 송장 등록
        private void TransDelivery()
        {
            // dtSelect stays null when nothing is selected, and the dialog then receives null,
            // which the message below describes as registering invoices for every collected order.
            DataTable dtSelect = null;

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // Clone copies only the schema, and ImportRow copies each selected row into it, so
                // the dialog works on copies rather than the grid's own rows.
                dtSelect = m_dtTable.Clone();
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;
                    dtSelect.ImportRow(nRow);
                }
            }

            if (dtSelect == null)
            {
                // This is only a notice; the dialog still opens afterwards.
                MessageBox.Show("선택한 주문내역이 없는경우\n\n플레이오토에 수집된 모든 주문건을 대상으로 송장을 등록합니다.", Properties.Resources.Str01055);
            }

            SLinkerDeliveryImportWindow dlg = new SLinkerDeliveryImportWindow();
            dlg.Owner = Owner;
            dlg.m_dtTable = dtSelect;
            dlg.ShowDialog();
        }

        // ============================================================================
        // 송장 Txt Box Key Down 이벤트 20.12.05
        private void txtSaleDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with a non-empty box runs sale processing; SaleOrOrderDelivery selects every
            // row, so the grid is unselected afterwards and the box is emptied for the next
            // invoice.
            if (e.Key == Key.Return && txtSaleDelivery.Text.ToString() != string.Empty)
            {
                SaleOrOrderDelivery(true, txtSaleDelivery.Text.ToString());

                // 그리드 선택 초기화
                dataGrid1.UnselectAll();
                txtSaleDelivery.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same flow as the sale box, but passing false so the rows become sales orders instead of
        /// sales.
        /// </summary>
        private void txtOrderDelivery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && txtOrderDelivery.Text.ToString() != string.Empty)
            {
                SaleOrOrderDelivery(false, txtOrderDelivery.Text.ToString());

                // 그리드 선택 초기화
                dataGrid1.UnselectAll();
                txtOrderDelivery.Text = string.Empty;
            }
        }

        /// <summary>
        /// 송장으로 매출처리/주문처리 하는 함수
        /// </summary>
        /// <param name="_bSaleYn">판매처리시 True, 주문처리시 Flase</param>
        /// <param name="_sDeliveryNum">조회 할 송장번호</param>
        private void SaleOrOrderDelivery(bool _bSaleYn, string _sDeliveryNum)
        {
            // Without a loaded table there are no rows to search by invoice.
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            // Selecting all rows makes SelectedItems the whole grid, so the invoice search covers
            // every loaded row; TransValid_Delivery also reads this selection.
            dataGrid1.SelectAll();

            double fProgress;
            int iExeCnt;
            int iQty = 0;

            // 전체 선택후 해당 송장번호 카운트
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;
                    // A row qualifies only when it has neither a sale nor an order link and its
                    // delivery_invoice equals the text exactly; for example three rows with the
                    // invoice, one already holding a sale_midx, give iQty 2.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum)
                        iQty++;
                }
            }

            // 해당 송장번호 자료가 없으면 리턴
            if (iQty == 0)
            {
                MessageBox.Show("해당 송장번호로 조회된 주문내역이 없거나\n\n이미 매출/주문 처리를 하였습니다.", "확인");
                return;
            }

            // 송장 매핑 테스트
            m_dtTable_Err.Clear();
            // Validation covers the unprocessed rows with this invoice.
            if (!TransValid_Delivery(_sDeliveryNum))
            {
                return;
            }

            ShopMallOrderToSaleDialog dlg = new ShopMallOrderToSaleDialog(false, true, true);
            dlg.Owner = Owner;
            if (!_bSaleYn) dlg.m_bOrdYn = true; // if Order => true
            // The office code comes from a config value with default "1"; int.Parse throws if the
            // stored value is not a number.
            dlg.m_iOcode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            // Cancelling the dialog leaves every row unchanged.
            if (dlg.ShowDialog() != true)
            {
                return;
            }

            // The date, date type and storehouse chosen once in the dialog apply to every row
            // converted below.
            DateTime dtResultDate = dlg.ResultDate;
            int iDateType = dlg.ResultDateType;
            int iStorehouseCode = dlg.ResultStorehouseCode;

            // The progress maximum counts every selected row, while Increase is called only for
            // rows matching the invoice.
            fProgress = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            iExeCnt = 0;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, "주문자료처리중...", fProgress);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;

                    // 조회된 리스트중 에서 매출/주문 넘긴 자료는 넘어가기
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        dialog.Increase();
                        // Trans_Main converts one row, with _bSaleYn choosing sale or order; a
                        // false result leaves the row uncounted.
                        if (Trans_Main(nRow, dtResultDate, iDateType, iStorehouseCode, _bSaleYn))
                        {
                            iExeCnt++;
                        }
                    }
                }
            }

            dialog.Close();

            // Matching counts show a short floating message; otherwise the collected errors are
            // shown, for example "3건 중 2건 성공" when one of three rows failed.
            if (iQty == iExeCnt)
            {
                FloatMsg.Show("※ 처리대상 " + iQty.ToString() + "건 중 " + iExeCnt.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iQty.ToString() + "건 중 " + iExeCnt.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// 송장조회로 판매/주문처리 시 테스트
        /// 해당 테스트가 에러가 난 경우 송장으로 매출처리/주문처리 불가능
        /// </summary>
        /// <param name="_sDeliveryNum">송장번호</param>
        private bool TransValid_Delivery(string _sDeliveryNum)
        {
            int qty = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // After the caller's SelectAll, an empty selection means the grid has no rows.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            qty = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;

                    // Same filter as the caller; the first row without a customer mapping
                    // (GetCustMapping_Valid returning -1) stops validation, so no row is converted
                    // unless every matching row is mapped.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "" && nRow["delivery_invoice"].ToString() == _sDeliveryNum)
                    {
                        if (GetCustMapping_Valid(nRow) == -1)
                        {
                            MessageBox.Show("주문자명: [" + nRow["order_name"].ToString() + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }

                        qty++;
                    }
                }
            }

            // qty repeats the caller's count, so a batch with no eligible rows is rejected here as
            // well.
            if (qty == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }


        #region 삭제버튼

        /// <summary>
        /// Requires INPUT authority for this control's type name; when the check fails it shows its
        /// own message and nothing is deleted.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Auth.1.1. 권한 로드
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, _isShowMsg: true) == false) { return; }

            TransDel();
        }

        #endregion



        #region 매입/매출 넘김 자료 삭제 하여 미처리 상태로 만드는 함수
        /// <summary>
        /// I. 기능 : 매입/매출 넘김 자료 삭제 하여 미처리 상태로 만드는 함수
        /// </summary>
        private void TransDel()
        {
            // Clearing first keeps the final summary limited to this deletion run.
            m_dtTable_Err.Clear();

            // Stops when no table is loaded, nothing is selected, or no selected row has a sale or
            // order link.
            if (TransDelValid() == false)
            {
                return;
            }

            // Answering No aborts; rows without any link are skipped by the checks below, as the
            // prompt says.
            if (MsgBox.ShowYesNo("정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를\n삭제 하시겠습니까?\n\n매핑전 자료는 건너뜁니다.", "매핑삭제") == MessageBoxResult.No)
            {
                return;
            }

            double fProgress = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            int iExeCnt = 0;
            int iQty = 0;

            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(Owner, "매핑자료삭제중...", fProgress);

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // A row holding both links counts twice in iQty, once per deletion; for example
                // one row with both links plus one with only a sale gives iQty 3.
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;
                    // SaleDel clears sale_midx only on success, so a failed row keeps its link and
                    // its error entry.
                    if (nRow["sale_midx"].ToString() != "")
                    {   // 매출처리 되어 있다면
                        dialog.Increase();
                        iQty++;
                        if (SaleDel(nRow))
                        {
                            iExeCnt++;
                        }
                    }
                    if (nRow["ord_midx"].ToString() != "")
                    {   // 주문처리 되어 있다면
                        dialog.Increase();
                        iQty++;
                        if (OrdDel(nRow))
                        {
                            iExeCnt++;
                        }
                    }

                    //2022-12-28 체험단답옴 개발시 거래연결삭제 하지
                   if (GVar.ConfigDB.AddonChltmdans == true && GMod.ConvertToInt(nRow["request_midx"]) > 0)
                    {
                        SaleRequestTable tblRequest = new SaleRequestTable(GVar.Db);
                        DataRow nrReq = tblRequest.GetDataRow(nRow["request_midx"].ToString());
                        if (GMod.ConvertToInt(nrReq["status"]) == 4)
                        {
                            nrReq["status"] = 3;
                            // Per the inline note, the false argument skips the item-group update
                            // during this save.
                            tblRequest.UpdateRow_GroupNo(nrReq, null, false); // skip ItemGroupUpdate
                        }
                    }
                  
                }
            }

            dialog.Close();

            // Same summary rule as invoice processing: full success shows a floating message,
            // anything less shows the error table.
            if (iQty == iExeCnt)
            {
                FloatMsg.Show("※ 처리대상 " + iQty.ToString() + "건 중 " + iExeCnt.ToString() + "건 성공", this, false, 1000);
                dataGrid1.Focus();
            }
            else
            {
                ShowErrDataTable("※ 처리대상 " + iQty.ToString() + "건 중 " + iExeCnt.ToString() + "건 성공");
            }
        }


        /// <summary>
        /// I. 기능 : 주문 자료 매출 생성 자료 삭제 하여 미처리 상태로 만드는 함수
        /// </summary>
        /// <param name="nRow">해당 마스터 자료 NewRow</param>
        /// <returns></returns>
        private bool SaleDel(DataRow _nRow)
        {
            string mQry = string.Empty;
            // The grid stores the link as text, so it is converted to the numeric sale midx used
            // in every query below.
            IdxType iSaleIdx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            DataTable dtData = null;

            // Returns every detail line of the mapped sale with the master's dealdate; the date
            // and tax checks below look only at the first line returned.
            mQry = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            mQry += " FROM " + "sale_m" + " AS a";
            mQry += " INNER JOIN " + "sale_d" + " AS b ON a.midx = b.midx";
            mQry += " WHERE";
            mQry += " b.midx = " + iSaleIdx.ToString();
            dtData = GVar.Db.GetDataTable(mQry, true);

            // A null table or an empty result both mean no sale to delete; the row is reported and
            // left linked.
            if (dtData == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            if (dtData.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }

            // Deletion is blocked when dealdate is on or before LastClosingDate, since Compare
            // returning 0 for an equal date also stops it.
            if (DateTime.Compare((DateTime)dtData.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
            {
                SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                return false;
            }

            // A non-empty taxno on the first line blocks deletion.
            if (dtData.Rows[0]["taxno"].ToString() != "")
            {
                SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                return false;
            }

            SaleMstTable dbMstSale = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDetSale = new SaleDetTable(GVar.Db, BizMode.SALE);
            // Lines are deleted one at a time by midx and seq; on a failure, lines already deleted
            // stay deleted while the mapping row and grid row are left as they were.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                if (!dbDetSale.DeleteRow(iSaleIdx.ToString(), dtData.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The remaining line count is re-read from the database; only when it is zero are the
            // sale's receipts and the empty master removed.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iSaleIdx.ToString(), true) == 0)
            {
                // 해당 수입금 합계가 없으면 지우기
                DeleteReceive(iSaleIdx.ToString());
                dbMstSale.DeleteEmptyMaster(iSaleIdx);
            }

            // 롤백시 판매하지 않은 대상으로 업데이트 문구 추가
            mQry = "DELETE FROM " + "playauto20_sale_m";
            mQry += " WHERE";
            mQry += " midx = " + iSaleIdx.ToString();
            // Key가 선택이 안되어있다면 모든 때용 자료
            if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
            {
                mQry += " AND pt_kcode = -1";
            }
            else
            {
                mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
            }
            GVar.Db.ExecuteNonQuerySilent(mQry);

            // The grid row goes back to 미처리 with an empty sale_midx, and AcceptChanges keeps the
            // edit from showing as a pending change.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// I. 기능 : 매출 삭제전 수금자료 지우기
        /// </summary>
        /// <param name="_sDealidx"></param>
        private void DeleteReceive(String _sDealidx)
        {
            string mQry = string.Empty;

            int iCcode;
            int iBLogcode;
            double dTotal;
            DataTable dtRecv = null;

            // Reads every receipt whose dealidx is this sale's midx.
            mQry = "SELECT * FROM " + "receive" + " AS a";
            mQry += " WHERE a.dealidx = " + _sDealidx;
            dtRecv = GVar.Db.GetDataTable(mQry, true);

            // A null result means there is nothing to reverse, so the sale deletion continues.
            if (dtRecv == null) return;

            if (dtRecv.Rows.Count > 0)
            {
                RecvPayTable dbRecv = new RecvPayTable(GVar.Db);

                for (int i = 0; i < dtRecv.Rows.Count; i++)
                {
                    DataRow nRow = dtRecv.Rows[i];

                    // int.Parse and double.Parse throw if any of these columns is empty or null.
                    iCcode = int.Parse(nRow["ccode"].ToString());
                    dTotal = double.Parse(nRow["total"].ToString()); // 매출금액
                    iBLogcode = int.Parse(nRow["b_logcode"].ToString());

                    // The log entry for the receipt is written before the balance update and the
                    // delete.
                    dbRecv.WriteLog(null, BizMode.SALE, 2, int.Parse(nRow["nidx"].ToString()), 0, DataInputPath.PLAYAUTO_ORDER);


                    // If the balance update fails, the loop stops and this and any later receipts
                    // remain.
                    if (!Before_Customers_Update(iCcode, dTotal))
                    {
                        break;
                    }

                    // 사업장별 거래처 잔액관리 20.11.16
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        int iOcode = GMod.ConvertToInt(nRow["ocode"]);
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", dTotal);
                    }

                    // A failed delete also stops the loop, leaving later receipts in place.
                    if (!dbRecv.DeleteRow_Biz(nRow["nidx"].ToString(), false, BizMode.SALE, true, iBLogcode))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 매입매출 수정시 전표 삭제 후 customers 수치 반대로 변경
        /// </summary>
        /// <param name="_ccode">거래처 코드</param>
        /// <param name="_total">합계금액</param>
        /// <returns></returns>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string qry = string.Empty;

            // Adds _total to the customer's cur_recvbl; for example a receipt of 10000 against a
            // balance of 5000 leaves 15000.
            qry = "UPDATE customers SET ";
            qry += " cur_recvbl = cur_recvbl + " + _total.ToString();
            qry += " , data_updated = data_updated";
            qry += " where code = " + _ccode.ToString();

            if (qry != string.Empty)
                if (GVar.Db.ExecuteNonQuery(qry) <= 0) return false;

            return true;
        }

        /// <summary>
        /// 삽입시 에러에 의한 오류시 되돌리기
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_iNidx"></param>
        private void SaleDelRollBack(DataRow _nRow, IdxType _iNidx)
        {
            string mQry = string.Empty;
            bool isNoneDetData = false;

            DataTable dtData = null;

            // Same detail query as SaleDel, but this path has no closing-date or tax checks and
            // reports no errors.
            mQry = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            mQry += " FROM " + "sale_m" + " AS a";
            mQry += " INNER JOIN " + "sale_d" + " AS b ON a.midx = b.midx";
            mQry += " WHERE";
            mQry += " b.midx = " + _iNidx.ToString();
            dtData = GVar.Db.GetDataTable(mQry, true);

            // A null result returns without deleting anything.
            if (dtData == null)
            {
                return;
            }

            if (dtData.Rows.Count == 0)
            {
                isNoneDetData = true;
            }

            SaleMstTable dbMstSale = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDetSale = new SaleDetTable(GVar.Db, BizMode.SALE);

            // With no detail lines, only the empty master (after a fresh count) and the mapping
            // row are removed before returning.
            if (isNoneDetData)
            {
                // 해당 수입금 합계가 없으면 지우기
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbMstSale.DeleteEmptyMaster(_iNidx);
                }

                // 롤백시 판매하지 않은 대상으로 업데이트 문구 추가
                mQry = "DELETE FROM " + "playauto20_sale_m";
                mQry += " WHERE";
                mQry += " midx = " + _iNidx.ToString();
                // Key가 선택이 안되어있다면 모든 때용 자료
                if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
                {
                    mQry += " AND pt_kcode = -1";
                }
                else
                {
                    mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
                }
                GVar.Db.ExecuteNonQuerySilent(mQry);

                return;
            }

            // Each line is deleted with its result ignored, so the master is removed only if the
            // fresh count below reaches zero.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                dbDetSale.DeleteRow(_iNidx.ToString(), dtData.Rows[i]["seq"].ToString(), true);
            }

            // Unlike SaleDel, no receipts are deleted and the grid row is not changed.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                // 해당 수입금 합계가 없으면 지우기
                dbMstSale.DeleteEmptyMaster(_iNidx);
            }

            // 롤백시 판매하지 않은 대상으로 업데이트 문구 추가
            mQry = "DELETE FROM " + "playauto20_sale_m";
            mQry += " WHERE";
            mQry += " midx = " + _iNidx.ToString();
            // Key가 선택이 안되어있다면 모든 때용 자료
            if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
            {
                mQry += " AND pt_kcode = -1";
            }
            else
            {
                mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
            }
            GVar.Db.ExecuteNonQuerySilent(mQry);
        }

        /// <summary>
        /// I. 기능 : 주문 자료 삭제
        /// </summary>
        /// <param name="_nRow">해당 마스터 자료 NewRow</param>
        /// <returns></returns>
        private bool OrdDel(DataRow _nRow)
        {
            string mQry = string.Empty;
            IdxType iOrdIdx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            DataTable dtData = null;

            // Order documents use the sale_ord tables and, unlike sales, have no closing-date or
            // tax checks before deletion.
            mQry = "SELECT b.midx, b.seq";
            mQry += " FROM " + "sale_ord_m" + " AS a";
            mQry += " INNER JOIN " + "sale_ord_d" + " AS b ON a.midx = b.midx";
            mQry += " WHERE";
            mQry += " b.midx = " + iOrdIdx.ToString();
            dtData = GVar.Db.GetDataTable(mQry, true);

            // A null or empty result means no order is mapped; the row is reported and keeps its
            // link.
            if (dtData == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            if (dtData.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }

            SaleOrderMstTable dbMstOrd = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            SaleOrderDetTable dbDetOrd = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            // A failed line delete returns false, leaving earlier deleted lines removed and the
            // mapping and grid row untouched.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                if (!dbDetOrd.DeleteRow(iOrdIdx.ToString(), dtData.Rows[i]["seq"].ToString(), true))
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The master goes only when the fresh count of its lines is zero; orders have no
            // receipt handling.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iOrdIdx.ToString(), true) == 0)
            {
                dbMstOrd.DeleteEmptyMaster(iOrdIdx);
            }

            // 롤백시 주문하지 않은 대상으로 업데이트 문구 추가
            mQry = "DELETE FROM " + "playauto20_ord_m";
            mQry += " WHERE";
            mQry += " midx = " + iOrdIdx.ToString();
            // Key가 선택이 안되어있다면 모든 때용 자료
            if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
            {
                mQry += " AND pt_kcode = -1";
            }
            else
            {
                mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
            }

            GVar.Db.ExecuteNonQuerySilent(mQry);

            // The grid row returns to 미처리 with an empty ord_midx and no pending change.
            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// I. 기능 : 삽입시 에러에 의한 오류시 되돌리기
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_iNidx"></param>
        private void OrdDelRollBack(DataRow _nRow, IdxType _iNidx)
        {
            string mQry = string.Empty;
            bool isNoneDetData = false;

            DataTable dtData = null;

            // Same detail query as OrdDel, with no error reporting on this path.
            mQry = "SELECT b.midx, b.seq";
            mQry += " FROM " + "sale_ord_m" + " AS a";
            mQry += " INNER JOIN " + "sale_ord_d" + " AS b ON a.midx = b.midx";
            mQry += " WHERE";
            mQry += " b.midx = " + _iNidx.ToString();
            dtData = GVar.Db.GetDataTable(mQry, true);

            // A null result returns without deleting anything.
            if (dtData == null)
            {
                return;
            }

            if (dtData.Rows.Count == 0)
            {
                isNoneDetData = true;
            }

            SaleOrderMstTable dbMstOrd = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            SaleOrderDetTable dbDetOrd = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // With no detail lines, only the empty master and the mapping row are removed before
            // returning.
            if (isNoneDetData)
            {
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    dbMstOrd.DeleteEmptyMaster(_iNidx);
                }

                // 롤백시 주문하지 않은 대상으로 업데이트 문구 추가
                mQry = "DELETE FROM " + "playauto20_ord_m";
                mQry += " WHERE";
                mQry += " midx = " + _iNidx.ToString();
                // Key가 선택이 안되어있다면 모든 때용 자료
                if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
                {
                    mQry += " AND pt_kcode = -1";
                }
                else
                {
                    mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
                }

                GVar.Db.ExecuteNonQuerySilent(mQry);

                return;
            }

            // Each line delete's result is ignored; the master goes only if the fresh count below
            // is zero, and the grid row is not changed.
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                dbDetOrd.DeleteRow(_iNidx.ToString(), dtData.Rows[i]["seq"].ToString(), true);
            }

            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                dbMstOrd.DeleteEmptyMaster(_iNidx);
            }

            // 롤백시 주문하지 않은 대상으로 업데이트 문구 추가
            mQry = "DELETE FROM " + "playauto20_ord_m";
            mQry += " WHERE";
            mQry += " midx = " + _iNidx.ToString();
            // Key가 선택이 안되어있다면 모든 때용 자료
            if (this.cmbPlayAuto_Key.SelectedItems.Count == 0)
            {
                mQry += " AND pt_kcode = -1";
            }
            else
            {
                mQry += " AND pt_kcode = " + this.m_PlayAutoKey.ToString();
            }

            GVar.Db.ExecuteNonQuerySilent(mQry);
        }


        /// <summary>
        /// I. 기능 : 매출/매입 삭제 Validation 체크
        /// </summary>
        /// <returns></returns>
        private bool TransDelValid()
        {
            int qty = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Deletion works only on rows the user selected, unlike invoice processing, which
            // selects all rows.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            qty = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView r in dataGrid1.SelectedItems)
                {
                    DataRow nRow = r.Row;

                    // A row counts if it has either link; only whether any row has one matters.
                    if (nRow["sale_midx"].ToString() != "" || nRow["ord_midx"].ToString() != "")
                    {
                        qty++;
                    }
                }
            }

            if (qty == 0)
            {
                MessageBox.Show("[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        #endregion

        #region API Key 가져오기
        private bool SetApiCodeSetting()
        {
            string sQry = string.Empty;
            DataTable dtApiCode = null;

            // Resetting first means a failed lookup leaves the sync type at 0.
            m_iSyncType = 0;

            // 21.09.10 OCODE 추가
            sQry = "SELECT a.code, a.api_key ";
            sQry += ", a.sync_type ";

            sQry += " FROM playauto20_key AS a";
            // The login user's office code is compared as a quoted value.
            sQry += string.Format(" WHERE a.ocode = '{0}'", GVar.LoginUser.OfficeCode);

            dtApiCode = GVar.Db.GetDataTable(sQry, true);

            if (dtApiCode == null)
            {
                return false;
            }

            // No key row for this office returns false with m_iSyncType left at 0.
            if (dtApiCode.Rows.Count == 0)
            {
                return false;
            }

            // 동기화 방식 로드 1 : 상품 옵션 코드 | 2 : 옵션 상품코드 + 옵션 코드
            m_iSyncType = int.Parse(dtApiCode.Rows[0]["sync_type"].ToString());
            // Only the first key row is used; its sync_type is parsed into m_iSyncType and also
            // saved under a config key suffixed with the office code, so each office keeps its own
            // value.
            m_configDB.SetValue("플레이오토단가동기화방식" + GVar.LoginUser.OfficeCode.ToString(), dtApiCode.Rows[0]["sync_type"].ToString());

            return true;
        }
        #endregion
    }
}
