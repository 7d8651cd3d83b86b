/*
 * Handles edits to one line of a sale or purchase detail grid and the writes that depend on them.
 * UpdateDetail is the main path. It compares the edited row with its Original version, reconciles
 * quantity units, price, tax and amounts through the CellValueChanged_* helpers, and applies
 * credit-limit, return and storehouse rules. It then validates the row and saves it through
 * m_dbDet.UpdateRow, after which it refreshes sums, serials, stock and the detail panel. Shared
 * state is m_bizMode, m_dtTableDet, m_dtRowMst, m_dtRowCust and m_dbDet. UpdateCheckQnt writes
 * inspection quantities back to the linked order line, and UpdateAutoBuy copies a sale line into
 * its linked purchase line.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Core;
using DevExpress.XtraReports.UI;

using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using DevExpress.Xpf.Scheduler;

using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class SaleSaveUC : MdiChildCommon
    {
        #region ============== 일반 이벤트 핸들러 (시작) =======================================
        #region ++++++++++++++ 일반 이벤트 핸들러 1: 컨트롤간 연동 및 단순 코드 (시작) ++++++++
        #region ---- DevExpress에서 제공하는 그리드 관련 이벤트 핸들러 ----

        /// <summary>
        /// Finds the order detail line linked through sale_ord_sd to this sale line and writes the
        /// entered inspection quantity onto it. A null query result returns silently. An empty
        /// result means the sale has no linked order, so the user is told and the edit is reverted.
        /// </summary>
        private void UpdateCheckQnt(DataRow row)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT sd.dest_seq, d.pcode, d.check_qnt, d.check_bigo, d.checker, d.midx, d.seq");
            sb.Append(" FROM sale_ord_d d");
            sb.Append(" INNER JOIN sale_ord_sd sd ON d.midx = sd.midx AND d.seq = sd.seq");
            // The link is matched on the current master index and the grid row's seq, so only the
            // order line tied to this exact sale line is returned.
            sb.AppendFormat(" WHERE sd.dest_midx={0} and sd.dest_seq = {1}", MasterIndex, row["seq"]);

            DataTable dtCheck = GVar.Db.GetDataTable(sb.ToString(), true, false);
            if (dtCheck == null)
                return;
            else if (dtCheck.Rows.Count == 0)
            {
                MsgBox.ShowError("주문에서 완납처리 후 등록된 매출건에 대해서만 검수수량이 입력 가능합니다.", "");
                row.RejectChanges();
                return;
            }

            // Rows.Find needs a primary key on m_dtTableDet. The update runs only if the linked
            // sale line still holds the same product as the edited row, and only the first
            // returned order line is written.
            DataRow dr = m_dtTableDet.Rows.Find(dtCheck.Rows[0]["dest_seq"]);
            if (dr != null && (int)dr["pcode"] == (int)row["pcode"])
            {
                // Marks the order line as checked (check_suc = 1) and records the current user and
                // a date-only string in yyyy-MM-dd form.
                string sql = string.Format("UPDATE sale_ord_d AS s SET s.check_qnt = {0}, s.check_suc = 1, s.checker = {1}, s.check_date = '{2}' WHERE s.midx = {3} AND s.seq = {4}",
                row["check_qnt"], GVar.LoginUser.UserCode, DateTime.Now.ToString("yyyy-MM-dd"), dtCheck.Rows[0]["midx"], dtCheck.Rows[0]["seq"]);

                GVar.Db.ExecuteNonQuery(sql);
            }
        }
        /// <summary>
        /// 기본 단가를 반환 (구매는 구매단가, 매출은 판매단가)
        /// </summary>
        /// <param name="dtRow"></param>
        /// <returns></returns>
        private double GetCurRowBasicPrice(System.Data.DataRow dtRow)
        {
            // Any mode other than BUY falls through to saleprice. The unboxing cast throws if the
            // column holds DBNull.
            if (m_bizMode == BizMode.BUY)
                return (double)dtRow["buyprice"];	// 포탈 정책반영
            else
                return (double)dtRow["saleprice"];	// 포탈 정책반영		
        }

        /// <summary>
        /// 입력했던 DataRow 값을 원래대로 되돌림
        /// </summary>
        /// <param name="dtRow">되돌릴 행 DataRow</param>
        /// <param name="_rowHandle">되돌릴 행의 RowHandle</param>
        private void RowRejectChanges(System.Data.DataRow dtRow, int _rowHandle)
        {
            // RejectChanges on an Added row removes it from the table entirely. A blank row is
            // therefore inserted again so the grid keeps a row at that place.
            if (dtRow.RowState == DataRowState.Added)
            {
                // The list index is taken before RejectChanges, because after removal the row
                // handle no longer maps to this row. When the row was the last one, -1 is passed
                // to AddNewRow instead of its position.
                int index = dataGrid1.GetListIndexByRowHandle(_rowHandle);
                if (index == m_dtTableDet.Rows.Count - 1)
                    index = -1;

                dtRow.RejectChanges();
                AddNewRow(index);
                tableView1.MoveNextRow(); // Focused 되지 않는 Row가 있어 추가함
            }
            else
                dtRow.RejectChanges();
        }
        /// <summary>
        /// 수불상세 하나의 레코드를 갱신한다. (수불마스터는 건드리지 않는다.)
        /// - 이 함수에서는 OrClt_SumValues() 나 OrClt_DisplaySums() 를 호출하지 않는다.
        /// - 데이터가 갱신 성공한 경우는 true, 실패한 경우는 false
        /// </summary>
        /// <param name="dtRow">수불상세 목록 datatable 중 갱신할 레코드</param>
        /// <param name="_fieldName">해당 컬럼의 데이터 필드명</param>
        ///  <param name="_listindex">저장 시 행 번호</param>
        private bool UpdateDetail(System.Data.DataRow _dtRow, string _fieldName, int _listindex)
        {
            // If the lock cannot be taken, the method returns false before anything in the row or
            // database is touched.
            if (!CustRefreshLock())
                return false;

            // For a fixed set of database users, sale edits on an already saved master are refused
            // when its deal date fails CheckSettlementDayOverSaleInput.
            if (GVar.Db.DbUser.Equals("customer1test") || GVar.Db.DbUser.Equals("customer2"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    if (!m_isNewMaster && this.m_dtRowMst != null)
                    {
                        DateTime saleDate = (DateTime)m_dtRowMst["dealdate"];

                        if (!CheckSettlementDayOverSaleInput(saleDate))
                            return false;
                    }
                }
            }

            // IsSkipLog is turned off only once per window activation: both flags are cleared
            // together, so later edits keep whatever the log setting then is.
            if (this.m_dbDet.IsSkipLog)
            {
                if (this.IsMdiActiveYn)
                {
                    this.m_dbDet.IsSkipLog = false;
                    IsMdiActiveYn = false;
                }
            }

            // The handle is resolved up front because the panel refresh near the end compares it
            // with the focused row handle.
            int _rowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);

            // These Original-version values are the baseline for every later difference (sums,
            // stock, serials, returns). The row must therefore have an Original version; an Added
            // row would throw VersionNotFoundException here.
            int orgPcode = (int)_dtRow["pcode", DataRowVersion.Original];
            double orgTotAmt = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double orgSupAmt = (double)_dtRow["sup_amt", DataRowVersion.Original];
            double orgQty = (double)_dtRow["qty", DataRowVersion.Original];
            int prodPackQty = (int)_dtRow["packqty"];
            int bowlPackqty = (int)_dtRow["bowlpackqty"];
            double oldBoxQty = (double)_dtRow["box_qty"];
            double oldBowlQty = (double)_dtRow["bowl_qty"];
            double oldPceQty = (double)_dtRow["pce_qty"];
            // newQty starts as the row's current quantity and is replaced only in the
            // box/bowl/piece branch, where the total is rebuilt from the unit columns.
            double newQty = (double)_dtRow["qty"];
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // *****************************************
            // renlevik 단가 추가금액 처리 기능
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // When the box-price add-on is on and price was edited, box_price becomes price ×
                // packqty rounded away from zero to OptAmtDecNum places. For example, price 1.25
                // with packqty 12 gives 15 at two decimals; packqty of 0 or less copies the unit
                // price unchanged.
                if (_fieldName != null)
                {
                    if (_fieldName == "price")
                    {
                        if ((int)_dtRow["packqty"] > 0)
                            _dtRow["box_price"] = Math.Round((double)_dtRow["price"] * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        else
                            _dtRow["box_price"] = (double)_dtRow["price"];
                    }
                }
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // On every update with this add-on enabled, the customer's bcnccode is copied onto
                // the line, whichever field was edited.
                _dtRow["bcnccode"] = m_dtRowCust["bcnccode"];
            }


            // *****************************************

            switch (_fieldName)
            {
                // A slip type change is accepted within the same category. Free to normal re-reads
                // the product so its price is restored through InputProduct, and normal to free
                // zeroes the price and recalculates. Every other cross-category change, including
                // into the return category, leaves isOK false and is refused.
                case "slip_type":
                    
                    SaleType orgSlipType = (SaleType)(Convert.ToSByte(_dtRow["slip_type", DataRowVersion.Original]));
                    SaleType newSlipType = (SaleType)(Convert.ToSByte(_dtRow["slip_type"]));

                    SaleTypesCategory orgSlipCate = GMod.GetSaleTypesCategory(orgSlipType);
                    SaleTypesCategory newSlipCate = GMod.GetSaleTypesCategory(newSlipType);

                    bool isOK = false;
                    if (orgSlipCate == newSlipCate)	// 동일 카테고리는 교체 가능
                    {
                        isOK = true;
                    }
                    else
                    {
                        switch (newSlipCate)
                        {
                            case SaleTypesCategory.NormalCategory:
                                if (orgSlipCate == SaleTypesCategory.FreeCategory)	// 무
                                {
                                    // GetProductFindWindowResult fills m_prodFindedTable, and only
                                    // its first row is applied to the line.
                                    if (GetProductFindWindowResult(_dtRow, (int)_dtRow["pcode"]))
                                    {
                                        InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
                                        isOK = true;
                                    }
                                    else
                                    {
                                        return false; //상품정보를 찾을수 없어서 변경할수 없습니다.
                                    }
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            case SaleTypesCategory.FreeCategory:	// 과세 -> 무
                                if (orgSlipCate == SaleTypesCategory.NormalCategory)
                                {
                                    _dtRow["price"] = 0;
                                    CellValueChanged_QtyOrPrice(_dtRow, "price");
                                    isOK = true;
                                }
                                break;
                            case SaleTypesCategory.ReturnCategory:
                                break;
                            default:
                                break;
                        }//기존 카테고리에 의해서 허용된것은 신규 카테고리에서도 허용된다.
                    }

                    if (!isOK)
                    {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04373, "");
                        return false;
                    }

                    // origin_slip_type is kept in step with slip_type only after the change has
                    // been accepted.
                    _dtRow["origin_slip_type"] = _dtRow["slip_type"];
                    break;
                case "box_qty":
                case "bowl_qty":
                case "pce_qty":
                    
                    // The current box, bowl and piece values are combined into one total using the
                    // two pack sizes, then checked against the quantity input limit. The check
                    // returns a list whose item 0 parses as a bool and whose item 1 is the error
                    // text.
                    GMod.CalculateBoxToQty(prodPackQty, bowlPackqty, oldBoxQty, oldBowlQty, oldPceQty,out newQty);
                    this.m_ListLimitQtyCheckResult.Clear();
                    this.m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(newQty);

                    if (!bool.Parse(this.m_ListLimitQtyCheckResult[0]))
                    {
                        MsgBox.ShowError(this.m_ListLimitQtyCheckResult[1], "");
                        return false;
                    }
                    
                    // If the rebuilt total equals the original quantity, no recalculation is done.
                    if (newQty != orgQty)
                    {
                        if (!GVar.ConfigDB.OptBoxInput)
                        {
                            // Without the box-input option, once the absolute piece count reaches
                            // a pack size, the total is split again through CalculateQtyToBox so
                            // the unit columns are normalized. Each unit column is written only
                            // when its value differs.
                            if ((prodPackQty > 0 && Math.Abs(oldPceQty) >= prodPackQty) || (bowlPackqty > 0 && Math.Abs(oldPceQty) >= bowlPackqty))
                            {
                                GMod.CalculateQtyToBox(newQty, prodPackQty, bowlPackqty, out oldBoxQty, out oldBowlQty, out oldPceQty);
                                if (oldBoxQty != (double)_dtRow["box_qty"])
                                    _dtRow["box_qty"] = oldBoxQty;
                                if (oldBowlQty != (double)_dtRow["bowl_qty"])
                                    _dtRow["bowl_qty"] = oldBowlQty;
                                if (oldPceQty != (double)_dtRow["pce_qty"])
                                    _dtRow["pce_qty"] = oldPceQty;
                            }
                        }
                        _dtRow["qty"] = newQty;
                        CellValueChanged_QtyOrPrice(_dtRow, "qty");
                    }
                    break;
                    
                case "qty":

                    // A directly edited quantity is split into box, bowl and piece values. The
                    // limit check runs before any unit column is written, so a rejected quantity
                    // leaves the unit columns as they were.
                    GMod.CalculateQtyToBox(newQty, prodPackQty, bowlPackqty, out oldBoxQty, out oldBowlQty, out oldPceQty);
                    
                    this.m_ListLimitQtyCheckResult.Clear();
                    this.m_ListLimitQtyCheckResult = GMod.IsCheckQtyInputLimit(newQty);

                    if (!bool.Parse(this.m_ListLimitQtyCheckResult[0]))
                    {
                        MsgBox.ShowError(this.m_ListLimitQtyCheckResult[1], "");
                        return false;
                    }
                    if (oldBoxQty != (double)_dtRow["box_qty"])
                        _dtRow["box_qty"] = oldBoxQty;
                    if (oldBowlQty != (double)_dtRow["bowl_qty"])
                        _dtRow["bowl_qty"] = oldBowlQty;
                    if (oldPceQty != (double)_dtRow["pce_qty"])
                        _dtRow["pce_qty"] = oldPceQty;
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;
                case "price":
                case "c.vattype":

                    // With the VAT combo at index 3, a normal-tax line is forced to zero tax.
                    // Otherwise, a zero-tax line whose product tax_yn is not zero tax is set back
                    // to tax_yn. Amounts are then recalculated for the edited field.
                    TaxType taxType = (TaxType)(Convert.ToSByte(_dtRow["tax_type"]));

                    // 면세업체의 상품 단가와 구분이 다를 경우
                    TaxType taxTypeOrg = (TaxType)(Convert.ToSByte(_dtRow["tax_yn"]));
                    if (cmbVattype.SelectedIndex == 3)
                    {
                        if (taxType == TaxType.NORMAL_TAX)
                            _dtRow["tax_type"] = TaxType.ZERO_TAX;
                    }
                    else if (taxType == TaxType.ZERO_TAX && taxTypeOrg!=TaxType.ZERO_TAX)
                    {
                        _dtRow["tax_type"] = taxTypeOrg;
                    }
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;

                case "tax_type":

                    // For example, NORMAL_TAX to ZERO_TAX leaves the amounts as they were, while
                    // FREE_TAX to ZERO_TAX recalculates them.
                    TaxType taxTypeOrg1 = (TaxType)(Convert.ToSByte(_dtRow["tax_type", DataRowVersion.Original]));
                    TaxType taxTypeNew = (TaxType)(Convert.ToSByte(_dtRow["tax_type"]));
                    bool update = false;
                    // A tax type change recalculates amounts only when leaving tax-free or
                    // entering normal tax.
                    if (taxTypeOrg1 == TaxType.FREE_TAX)
                    {
                        update = true;
                    }
                    else if (taxTypeNew == TaxType.NORMAL_TAX)
                    {
                        update = true;
                    }

                    if (update)
                    {
                        CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    }
                    break;
                // For amount edits, a false result from the helper aborts before validation or any
                // database write. The dc and pnorm helpers return nothing, so those edits always
                // continue.
                case "sup_amt":
                    if (!CellValueChanged_Amount(_dtRow))
                        return false;

                    break;
                case "vat":
                    if (!CellValueChanged_Vat(_dtRow))
                        return false;

                    break;
                case "dc":
                    CellValueChanged_DC(_dtRow);
                    break;
                case "tot_amt":
                    if (!CellValueChanged_Total(_dtRow))
                        return false;
                    break;
                case "pnorm":
                    CellValueChanged_Norm(_dtRow, _listindex);
                    break;
                case "box_price":
                    // A box_price edit is ignored unless the box-price add-on is enabled.
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        if (!CellValueChanged_Box_Price(_dtRow))
                            return false;
                    }
                    break;
                case "percentprice":       // 마진율계산 추가
                    if (!CellValueChanged_PercentPrice(_dtRow))
                        return false;
                    break;
            }

            // Differences are taken after all recalculation, so they reflect derived changes as
            // well as the edited cell.
            double difTotAmt = (double)_dtRow["tot_amt"] - orgTotAmt;
            double difSupAmt = (double)_dtRow["sup_amt"] - orgSupAmt;
            double difQty = newQty - orgQty;

            // In sale mode, every edit except pname passes the change in total and the customer's
            // cur_baln to the credit-limit check; a failure stops the save.
            if (_fieldName != "pname")
            {
                if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(m_dtRowCust, (double)m_dtRowCust["cur_baln"], difTotAmt, false))
                    return false;
            }


            /* 	여분의 함수
                데이터 대조하여 마이너스 재고처리 날리기
            */
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With this add-on, a sale line whose quantity changed to a negative value, with
                // slip type other than 10, must pass ProdReturnCheck against the customer, product
                // and this line's midx/seq.
                if (m_bizMode == BizMode.SALE && newQty != orgQty && newQty < 0 && int.Parse(_dtRow["slip_type"].ToString()) != 10)
                {
                    if (!CustomersTable.ProdReturnCheck(m_dtRowCust["code"].ToString(), _dtRow["pcode"].ToString(), _dtRow["pname"].ToString(), newQty, int.Parse(_dtRow["midx"].ToString()), int.Parse(_dtRow["seq"].ToString()), true))
                        return false;
                }
            }

            // A negative quantity that differs from the original moves the line to the configured
            // return storehouse unless it is already there; unless the no-message option is set, the
            // user is asked first.
            if (newQty != orgQty && newQty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse && GVar.ConfigDB.OptReturnStoreHouseCode != (int)_dtRow["scode"])
            {
                if (GVar.ConfigDB.OptReturnStoreHouseUseNoMsg || MsgBox.ShowYesNo(J3Main.Properties.Resources.Str06783, J3Main.Properties.Resources.Str06784, true) == MessageBoxResult.Yes)
                {
                    // The storehouse name is looked up for the return storehouse code. With WMS
                    // enabled, the location codes are reset to 0 with an unspecified label, so no
                    // location from the previous storehouse stays on the line.
                    _dtRow["scode"] = GVar.ConfigDB.OptReturnStoreHouseCode;
                    _dtRow["sname"] = J3Main.DbObject.StoreHousesTable.GetName(GVar.ConfigDB.OptReturnStoreHouseCode.ToString(), GVar.Db);
                    if (GVar.ConfigDB.AddonWms)
                    {
                        _dtRow["rcode"] = 0;
                        _dtRow["rname"] = "(미지정)";
                        _dtRow["rccode"] = 0;
                        _dtRow["rcname"] = "(미지정)";
                    }
                }
            }

            // Validation runs only after every derived column has been set, so it sees the row
            // exactly as it will be saved. The object's last error text is shown when present,
            // otherwise a generic resource message.
            if (!m_dbDet.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbDet.LastInvalidErrMessage != String.Empty)
                    MessageBox.Show(m_dbDet.LastInvalidErrMessage);
                else
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                return false;
            }

            // *****************************************
            // 수불 상세 갱신 (DB 및 로컬 DataRow 동시 갱신)
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst, true, DataInputPath.BASIC))
            {
                // A failed save returns false before sums, serials, stock or any linked records
                // are touched.
                return false;
            }


            // For another fixed set of database users, a const_name edit is also applied to the
            // customer's other items through UpdateMasterGCodeAll.
            if (GVar.Db.DbUser.Equals("customer3") || GVar.Db.DbUser.Equals("customer4") || GVar.Db.DbUser.Equals("customer4_2") || GVar.Db.DbUser.Equals("customer4_3"))
            {
                if (_fieldName == "const_name")
                {
                    //대표옵션 부분 변경시 해당 거래처의 대표옵션 품목에 일괄적으로 적용
                    if (!UpdateMasterGCodeAll(_dtRow))
                        return false;
                }
            }

            //return 조건 안에 넣으면 자동으로 저장이 안됨
            if (!UpdatePercentPrice(_dtRow, m_dtRowMst))
                return false;

            // With the auto-buy add-on in sale mode, lines whose autobuy_yn converts to a value
            // above 0 are copied into their linked purchase line.
            if (GVar.ConfigDB.AddonSoltelio && m_bizMode == BizMode.SALE)
            {
                if (GMod.ConvertToInt(_dtRow["autobuy_yn"].ToString()) > 0)
                {
                    UpdateAutoBuy(_dtRow);
                }
            }

            // Notifies the management screen for this business mode so it can refresh its totals
            // and item count.
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1); //합계, 품목수

            // The sum rows are recomputed only when total, supply amount or quantity changed; an
            // edit to remarks alone skips this.
            if (difTotAmt != 0 || difSupAmt != 0 || difQty != 0)
            {
                AddSumGridSale();//합계 rows 재계산
            }

            int newPcode = (int)_dtRow["pcode"];
            double newQuantity = (double)_dtRow["qty"];

            // Serial 번호 입력
            if (orgPcode != newPcode)
            {
                // A product change clears the serial number, because serials recorded for the old
                // product no longer match.
                if (GVar.ConfigDB.AddonSerialManager)
                {
                    _dtRow["serialno"] = "";
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonSerialManager && J3Main.SerialAndDate.Utill.CheckUseSerial(newPcode))
                {
                    // m_isChangeSerial is a one-shot flag: when it is set, it is consumed here and
                    // the serial update is skipped for this save.
                    if (m_isChangeSerial)
                    {
                        m_isChangeSerial = false;
                    }
                    else if (orgQty != newQuantity && m_bizMode == BizMode.SALE)
                    {
                        // Serials are adjusted only in sale mode when the product is unchanged but
                        // its quantity changed.
                        UpdateSerial(_dtRow, _fieldName, 0, orgQty, newQuantity, true, "");//기존에 품목이 있는데 수량이 변경
                    }
                }
            }

            // A product or quantity change refreshes the row's stock and the stock display.
            // Otherwise, expiration and lot sheets are refreshed according to their add-ons;
            // purchase rows refresh expiration only when IsBuyExpOutRow holds.
            if (orgPcode != newPcode || orgQty != newQuantity)
            {
                RefreshRowStock(_dtRow);//재고 변경했으니 수량만큼 행 재고 변경
                // 선택 행이라면 표시도 변경
                DisplayStock();//재고표시
            }
            else
            {
                if (GVar.ConfigDB.AddonExpriation)
                {
                    if (m_bizMode == BizMode.SALE)
                        RefreshSheetExpSaleRow(_dtRow);
                    else
                    {
                        if (IsBuyExpOutRow(_dtRow))
                        {
                            RefreshSheetExpSaleRow(_dtRow);
                        }
                    }
                }
                if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE)
                    RefreshSheetLotCodeSaleRow(_dtRow);
            }

            // 화면 표시 갱신 - 상품이 바뀌면 승인된 유통기한을 다시 보기 위함
            if (orgPcode != newPcode)
            {
                // The detail panel is rebuilt only when the edited row is the focused one, so it
                // reads the new product.
                if (_rowHandle == tableView1.FocusedRowHandle)
                {
                    RefreshDetailPanel(_rowHandle);
                }
            }

            //*************************************
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // The negative-stock special function runs only in sale mode, when the form
                // setting under that key reads "True" (default "False"), and only for quantity or
                // name edits.
                if (m_bizMode == BizMode.SALE && this.m_cfgForm.GetValue("마이너스재고특수기능", "False") == "True")
                {
                    //box_qty, bowl_qty, pce_qty, qty, pname 이 들어올때만 작동
                    if (_fieldName == "box_qty" || _fieldName == "bowl_qty" || _fieldName == "pce_qty" ||
                        _fieldName == "qty" || _fieldName == "pname")
                        Marsh_StockSpecialF(_dtRow);
                }
            }
            //*************************************

            return true;
        }

        /// <summary>
        /// Looks up the purchase line linked to this sale line in sale_buy_sd. It builds a new
        /// purchase master row from the current master's deal date, ccode and ocode, and a detail
        /// row addressed to the linked dest_midx/dest_seq with the sale line's values, then saves
        /// the detail row.
        /// </summary>
        private void UpdateAutoBuy(DataRow _dtRow)
        {
            DataRow dtRow = null;
            dtRow = GVar.Db.GetDataRow("SELECT dest_midx, dest_seq FROM sale_buy_sd WHERE midx = " + _dtRow["midx"].ToString() + " and seq = " + _dtRow["seq"].ToString());

            DataTable tblDet;
            DataTable tblMst;
            DataRow newRow;
            DataRow newDetRow;

            DbObject.SaleDetTable saveDet = new DbObject.SaleDetTable(GVar.Db, BizMode.BUY);
            DbObject.SaleMstTable saveMst = new DbObject.SaleMstTable(GVar.Db, BizMode.BUY);

            tblDet = GVar.Db.GetEmptyDataTable(saveDet.TableName);
            tblMst = GVar.Db.GetEmptyDataTable(saveMst.TableName);

            newRow = saveMst.GetNewRow(tblMst);
            newRow["dealdate"] = m_dtRowMst["dealdate"];
            newRow["ccode"] = m_dtRowMst["ccode"];
            newRow["ocode"] = m_dtRowMst["ocode"];
            // Both rows are tagged SALE_AUTO_BUY as their input type, while UpdateRow is called
            // with DataInputPath.BASIC.
            newRow["input_type"] = DataInputPath.SALE_AUTO_BUY;

            newDetRow = saveDet.GetNewRow(tblDet);
            newDetRow["midx"] = dtRow["dest_midx"];
            newDetRow["seq"] = dtRow["dest_seq"];
            newDetRow["pcode"] = _dtRow["pcode"];
            newDetRow["pname"] = _dtRow["pname"];
            newDetRow["pnorm"] = _dtRow["pnorm"];
            newDetRow["qty"] = _dtRow["qty"];
            newDetRow["price"] = _dtRow["price"];
            newDetRow["sup_amt"] = _dtRow["sup_amt"];
            newDetRow["vat"] = _dtRow["vat"];
            newDetRow["dc"] = _dtRow["dc"];
            newDetRow["tot_amt"] = _dtRow["tot_amt"];
            newDetRow["tax_type"] = _dtRow["tax_type"];
            newDetRow["box_qty"] = _dtRow["box_qty"];
            newDetRow["bowl_qty"] = _dtRow["bowl_qty"];
            newDetRow["pce_qty"] = _dtRow["pce_qty"];
            newDetRow["remarks"] = _dtRow["remarks"];
            newDetRow["input_type"] = DataInputPath.SALE_AUTO_BUY; 
            newDetRow["charge_code"] = _dtRow["charge_code"];
            newDetRow["scode"] = _dtRow["scode"];
            // Location, fish quantity and discount note are copied only when their add-ons are
            // enabled, because the target columns are read conditionally.
            if (GVar.ConfigDB.AddonWms)
            {
                newDetRow["rcode"] = _dtRow["rcode"];
                newDetRow["rccode"] = _dtRow["rccode"];
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                newDetRow["fish_qty"] = _dtRow["fish_qty"];
            }
            if (GVar.ConfigDB.AddonAllalor)
            {
                newDetRow["dc_bigo"] = _dtRow["dc_bigo"];
            }
            newDetRow["unit_det"] = _dtRow["unit_det"];

            // AcceptChanges leaves the new detail row Unchanged before it is handed to UpdateRow,
            // the same call UpdateDetail uses for the sale line.
            newDetRow.AcceptChanges();
            saveDet.UpdateRow(newDetRow, newRow, true, DataInputPath.BASIC);

            //저장된 내역 바로 표시
            string formName = string.Format("{0}_{1}", "SaleSaveUC", BizMode.BUY.ToString());
            // The open purchase screen is located by its tag name, SaleSaveUC_BUY. Its refresh
            // state is set to 2 only when it is currently 0, so a pending state that is already
            // set is kept.
            SaleSaveUC uc = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(formName, false) as SaleSaveUC;
            if (uc != null && uc.NeedRefreshState == 0)
                uc.NeedRefreshState = 2;
        }
        #endregion
        #endregion ++++++++++++++ 일반 이벤트 핸들러 1: 컨트롤간 연동 및 단순 코드 (끝) ++++++++
        #endregion ============== 일반 이벤트 핸들러 (끝) =========================================
    }
}
