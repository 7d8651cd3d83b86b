/*
 * Moves the selected shopping-mall order rows into sales or orders, and removes those links again.
 * Trans11st serves the 11st grid and Trans serves the other shops; both follow the same path:
 * validate, confirm, resolve unmapped products in OMOrderMappingWindow, pick a date and storehouse
 * in ShopMallOrderToSaleDialog, then call Trans_Main for each row not yet transferred. A row
 * counts as transferred when its sale_midx or ord_midx column is non-empty. For 11st, those
 * columns are filled from and written to the om_11st_sale_m and om_11st_ord_m link tables.
 * m_dtTable_Err is shared: it is cleared at the start of each batch and decides whether the batch
 * summary appears as an error table or a brief message. DeleteReceive reverses receive records and
 * the customer balances tied to them.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class OMOrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// The date radio button being checked shows the date search panel and hides the
        /// order-number panel. Any other state, including a null IsChecked, shows the order-number
        /// panel instead.
        /// </summary>
        private void rdo11st_Click(object sender, RoutedEventArgs e)
        {
            if (rdo11st_Date.IsChecked == true)
            {
                dplDate.Visibility = Visibility.Visible;
                dplOrderNo.Visibility = Visibility.Collapsed;
            }
            else
            {
                dplDate.Visibility = Visibility.Collapsed;
                dplOrderNo.Visibility = Visibility.Visible;
            }
        }

        //01. 매출정보 DB에서 receive, receive_detail의 정보를 삭제, Customers의 잔액정보 수정
        //0. _sDealidx매출정보의 장부시간
        private void DeleteReceive(string _sDealidx)
        {
            int iCcode;
            int iBLogCode;
            int iOcode;
            double dblPayAmount;
            DataTable dtTable_Recv = null;
            string sSql = string.Empty;

            // _sDealidx is placed into the SQL without quotes, so it must be numeric text. Every
            // receive row with that dealidx is returned.
            sSql = "SELECT * FROM receive AS a WHERE a.dealidx = " + _sDealidx;//장부시간으로 receive를 찾는다.
            dtTable_Recv = GVar.Db.GetDataTable(sSql, true, false);
            // A null table means the query failed, and nothing is reversed.
            if (dtTable_Recv == null)
            {
                return;
            }

            // With no matching receive rows the method does nothing. Otherwise each row is handled
            // in this order: write a log entry, restore the customer balance, restore the office
            // balance if enabled, then delete the row.
            if (dtTable_Recv.Rows.Count > 0)
            {
                //02. receive, receive_detail의 정보 삭제
                RecvPayTable oRecvPayTable = new RecvPayTable(GVar.Db);
                for (int i = 0; i < dtTable_Recv.Rows.Count; i++)
                {
                    DataRow drRecv = dtTable_Recv.Rows[i];
                    // int.Parse and double.Parse throw on an empty or non-numeric ccode, total or
                    // b_logcode, which ends the whole method with an exception.
                    iCcode = int.Parse(drRecv["ccode"].ToString());
                    dblPayAmount = double.Parse(drRecv["total"].ToString());
                    iBLogCode = int.Parse(drRecv["b_logcode"].ToString());
                    iOcode = -1;
                    // iOcode stays -1 unless office-level customer balance management is enabled,
                    // and it is only used under that same setting.
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        iOcode = GMod.ConvertToInt(drRecv["ocode"]);
                    }
                    // The log entry is written before the receive row is deleted and is keyed by
                    // the row's nidx.
                    oRecvPayTable.WriteLog(null
                        , BizMode.SALE
                        , 2

                        , int.Parse(drRecv["nidx"].ToString()) //== 매출정보 수정/삭제시 필요데이타
                        , 0
                        , DataInputPath.OM_ORDER
                    );
                    //매출정보 DB에서 customers 정보 수정
                    if (!Before_Customers_Update(iCcode, dblPayAmount))
                    {
                        // The first customer update that fails stops the loop. Rows already
                        // handled stay deleted, and later rows are left untouched.
                        break;
                    }
                    if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                    {
                        // Applies the same amount to the office-customer balance column recvbl for
                        // the customer and office pair.
                        OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, iCcode, iOcode, "recvbl", dblPayAmount);
                    }
                    // The delete runs after this row's balance updates. If it fails, those updates
                    // stay applied and the loop stops.
                    if (!oRecvPayTable.DeleteRow_Biz(drRecv["nidx"].ToString(), false, BizMode.SALE, true, iBLogCode, false))//receive, receive_detail의 정보 삭제
                    {
                        break;
                    }
                }
            }
        }
        //Receive 삭제시 receive DB에서 customers의 미수금 처리
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sSql = string.Empty;

            // Adds _total to the customer's receivable balance. For example, a cur_recvbl of 50000
            // and a _total of 12000 gives 62000.
            sSql = "UPDATE customers SET ";

            //매출의 경우
            sSql = sSql + " cur_recvbl = cur_recvbl + " + _total.ToString();

            sSql = sSql + " , data_updated = data_updated";
            sSql = sSql + "  where code = " + _ccode.ToString();

            if ((sSql != string.Empty))
            {
                // Zero affected rows, such as when no customer has this code, counts as failure,
                // just like a negative result. DeleteReceive then stops its loop.
                if (GVar.Db.ExecuteNonQuery(sSql) <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        //↘↘↘ 11번가 매출주문 넘기기 ↘↘↘ //
        private void Trans11st(bool _bSaleYn)
        {
            // Clearing the error table first makes the summary at the end report only this batch.
            m_dtTable_Err.Clear();

            // Validation also loads m_sCcode_11stLink, the shop-level customer link for this mall
            // key.
            if (!Trans11stValid())
            {
                return;
            }

            string msg;
            // The only difference between sale mode and order mode is the wording here and the
            // m_bOrdYn flag on the date dialog.
            if (_bSaleYn)
            {
                msg = @"정말 선택한 주문자료를 천년매출로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }
            else
            {
                msg = @"정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }

            // Answering No cancels before anything is changed.
            if (MjLib.MsgBox.ShowYesNo(msg, "주문처리", false) == MessageBoxResult.No)
            {
                return;
            }

            //상품매핑 체크
            DataTable dtNotMapProd = OrderProdMapingCheck().DefaultView.ToTable(true);
            // dtNotMapProd holds the distinct rows from OrderProdMapingCheck. If any exist, the
            // mapping window must end with true, or the batch is abandoned.
            if (dtNotMapProd.Rows.Count > 0)
            {
                var dialogMap = new OMOrderMappingWindow
                {
                    Owner = Owner,
                    m_dtTable = dtNotMapProd,
                    i_OmKey = this.i_OmKey,
                    i_SiteKey = this.i_SiteKey
                };
                if (dialogMap.ShowDialog() != true)
                {
                    return;
                }
            }

            // Date, date type and storehouse are read from this dialog only after it returns true,
            // and the same values apply to every row in the batch.
            ShopMallOrderToSaleDialog frmDate = new ShopMallOrderToSaleDialog(false, true, true);
            frmDate.Owner = Owner;
            // Order mode sets m_bOrdYn so the dialog works with the order date.
            if (!_bSaleYn)
            {
                //주문구분으로 넘길때는 주문일을 넘긴다
                frmDate.m_bOrdYn = true;
            }

            // An office category must be selected. A null SelectedValue throws here, and a
            // non-numeric one makes int.Parse throw.
            frmDate.m_iOcode =int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            if (frmDate.ShowDialog() != true)
            {
                return;
            }

            DateTime resultDate = frmDate.ResultDate;
            int iGetDateType = frmDate.ResultDateType;
            int iStorehouseCode = frmDate.ResultStorehouseCode;

            //============================================
            double dNum = double.Parse(dataGrid_11st.SelectedItems.Count.ToString());
            // iSumNum counts rows actually attempted and iSuccess counts those for which
            // Trans_Main returned true.
            int iSuccess = 0;
            int iSumNum = 0;

            ProgressDialog frmProgress = new ProgressDialog();
            // The progress maximum is the full selection count, but only attempted rows advance
            // it, so the bar may stop short when some rows are skipped.
            frmProgress.Show(this.Owner, @"주문자료처리중...", dNum);

            //환불상품을 첨부하기 위해...아래의 테이블~
            m_dtTable_11st_Back = null;
            // The field is reset to an empty table with m_dtTable_11st's columns and no rows.
            m_dtTable_11st_Back = m_dtTable_11st.Clone();

            if (dataGrid_11st.SelectedItems.Count > 0)
            {
                // Each selected item must be a DataRowView. Rows that already have a sale or order
                // link are skipped without counting, matching the prompt's statement that rows
                // already transferred are passed over.
                foreach (DataRowView drv in dataGrid_11st.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    if (dr["sale_midx"].ToString() == "" && dr["ord_midx"].ToString() == "")
                    {
                        frmProgress.Increase();
                        iSumNum += 1;

                        // Trans_Main receives the same date, date type, storehouse and mode for
                        // every row.
                        if (Trans_Main(dr, resultDate, iGetDateType, iStorehouseCode, _bSaleYn))
                        {
                            iSuccess += 1;
                        }
                    }//end if
                }
            }

            frmProgress.Close();
            // Recorded errors open the error table with the count line. Otherwise a one-second
            // floating message appears. For example, 5 selected rows with 2 already linked gives 3
            // attempted; 2 successes reads "처리대상 3건 중 2건 성공".
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공", this, false, 1000);
            }

            this.dataGrid_11st.Focus();
        }

        //11번가 매출주문넘기기 Check
        private bool Trans11stValid()
        {
            int iNum = 0;

            // With no search result loaded there is nothing to transfer.
            if (m_dtTable_11st == null)
            {
                System.Windows.MessageBox.Show(@"검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid_11st.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(@"[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //하드코딩 11번가는 고객관리 연동이 없음.
            m_sCcode_11stLink = OmSiteKeyTable.GetSiteInfo(this.i_OmKey, (int)OmSiteKeyTable.SiteKeyIndex.Ccode);

            // Counts untransferred selected rows and checks that each has a customer.
            iNum = 0;
            if (dataGrid_11st.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid_11st.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    if (dr["sale_midx"].ToString() == "" && dr["ord_midx"].ToString() == "")
                    {
                        // A customer is needed only when the mall key has no shop-level customer
                        // code. In that case each orderer must resolve through GetSite_Cust_Valid,
                        // and the first one returning -1 aborts the whole batch.
                        if ((m_sCcode_11stLink == "") && (GetSite_Cust_Valid(dr) == -1))
                        {
                            // The message names the orderer by the 11st columns ordNm and memID.
                            System.Windows.MessageBox.Show(@"주문자명(id): [" + dr["ordNm"]?.ToString() + "(" + dr["memID"]?.ToString() + ")]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }

                        iNum = iNum + 1;
                    }
                }
            }

            // A selection made up only of rows already transferred is rejected here.
            if (iNum == 0)
            {
                System.Windows.MessageBox.Show(@"매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //11번가 전용
        private bool GetProdValid_11st(DataRow _nRow, out DataTable _dtReturn)
        {
            DataTable dtTable_ProdSync = null; ;
            string sSql = string.Empty;

            int pcode = -1;

            //상품을 확인한다..........................................
            _dtReturn = null;
            // Fetches the order's detail lines from the 11st API using the key2 value of
            // dr_11st_Key and the row's ordNo. _dtReturn is handed back to the caller even when a
            // later check fails.
            _dtReturn = m_mod11stApi.SearchOrderDetail_Complete_Each(dr_11st_Key["key2"].ToString(), _nRow["ordNo"].ToString(), "", "");
            // A null or empty detail table records an error and returns false.
            if (_dtReturn == null || _dtReturn.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, @"주문번호: [" + _nRow["ordNo"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            for (int iRow = 0; iRow < _dtReturn.Rows.Count; iRow++)
            {
                DataRow nRowDet = _dtReturn.Rows[iRow];

                // Only these seven status codes are accepted. The first line with any other status
                // records an error and returns false at once, so lines after it are not mapped.
                if (nRowDet["ordPrdStat"].ToString() == "200"
                    || nRowDet["ordPrdStat"].ToString() == "201"
                    || nRowDet["ordPrdStat"].ToString() == "202"
                    || nRowDet["ordPrdStat"].ToString() == "301"
                    || nRowDet["ordPrdStat"].ToString() == "401"
                    || nRowDet["ordPrdStat"].ToString() == "501"
                    || nRowDet["ordPrdStat"].ToString() == "901")
                {
                    dtTable_ProdSync = null;
                    pcode = -1;
                    sSql = string.Empty;
                    // Finds the shop product mapped to this line by joining om_prod_sync to
                    // product_m and om_prod_link, filtered by the mall key, the 11st product
                    // number and the site key.
                    sSql = @"SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty FROM om_prod_sync AS a";
                    sSql = sSql + @" INNER JOIN product_m AS b ON a.pcode = b.code";
                    sSql = sSql + @" INNER JOIN om_prod_link AS c ON a.pcode = c.pcode ";

                    sSql = sSql + @" WHERE";
                    sSql = sSql + @" a.om_key = " + this.i_OmKey.ToString();
                    sSql = sSql + @" AND a.om_pcode = '" + nRowDet["prdNo"].ToString().Replace("'", "''") + "'";
                    sSql = sSql + @" AND c.om_key = " + this.i_SiteKey.ToString();

                    // The option code is added as a filter only when an option name is present, so
                    // a line with no option matches on product number alone.
                    if (!string.IsNullOrEmpty(nRowDet["slctPrdOptNm"].ToString()))
                    {
                        sSql = sSql + @" AND a.om_opcode = '" + nRowDet["prdStckNo"].ToString().Replace("'", "''") + "'";
                    }

                    dtTable_ProdSync = GVar.Db.GetDataTable(sSql, true, false);
                    // A null table records a mapping error, but the loop goes on and the method
                    // can still return true.
                    if (dtTable_ProdSync == null)
                    {
                        SetErrDataTable(_nRow, @"주문번호: [" + nRowDet["ordNo"].ToString() + "], 상품명 : [" + nRowDet["prdNm"].ToString() + " " + nRowDet["slctPrdOptNm"].ToString() + "]에 매핑상품이 없기때문에 처리할 수 없습니다.");
                    }
                    else
                    {
                        if (dtTable_ProdSync != null && dtTable_ProdSync.Rows.Count > 0)
                        {
                            // Only the first matching mapping row is used.
                            pcode = int.Parse(dtTable_ProdSync.Rows[0]["code"].ToString());
                            //세트상품 박스관리........................................
                            DataRow drProdSync = dtTable_ProdSync.Rows[0];

                            // When both box-management settings hold and GetSetYn returns 2, the
                            // set product is replaced by a component product.
                            if (GVar.ConfigDB.AddonBoxManage2
                            && GVar.ConfigDB.ProductSetType_BoxManage2 == 0
                            && ProductTable.GetSetYn(pcode, GVar.Db) == 2
                            )
                            {
                                //세트상품인 경우: 판매단위는 하위품목의 개수로 자동지정하고, 자동설정 후 수량은 원래 전달된 수량으로 계산한다.
                                sSql = " SELECT m.* , s.child_qty";
                                sSql += " FROM (( product_m as m ";
                                sSql += " INNER JOIN product_set AS s ON m.code = s.child_pcode )";
                                sSql += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code )";
                                sSql += string.Format(" WHERE m2.code = {0} ", pcode);

                                DataTable dtTemp = GVar.Db.GetDataTable(sSql, true, false);
                                // A set with no components is treated as unmapped.
                                if (dtTemp == null || dtTemp.Rows.Count == 0)
                                {
                                    pcode = -1;
                                }
                                else
                                {
                                    // drProdSync is Rows[0] of dtTable_ProdSync, so these
                                    // overwrites are what gets copied to the detail line below.
                                    // Only the first component returned is used.
                                    drProdSync["code"] = dtTemp.Rows[0]["code"].ToString();
                                    drProdSync["name"] = dtTemp.Rows[0]["name"].ToString();
                                    drProdSync["norm"] = dtTemp.Rows[0]["norm"].ToString();
                                    drProdSync["tax_yn"] = dtTemp.Rows[0]["tax_yn"].ToString();
                                    drProdSync["packqty"] = dtTemp.Rows[0]["packqty"].ToString();
                                    drProdSync["bowlpackqty"] = dtTemp.Rows[0]["bowlpackqty"].ToString();
                                    // The quantity is scaled by the component count. For example,
                                    // 3 sets with a child_qty of 4 gives an ordQty of 12.
                                    nRowDet["ordQty"] = GMod.ConvertToDouble(nRowDet["ordQty"].ToString()) * GMod.ConvertToDouble(dtTemp.Rows[0]["child_qty"].ToString());
                                    pcode = GMod.ConvertToInt(dtTemp.Rows[0]["code"].ToString());
                                }
                            }
                        }

                        // An empty mapping result, or a set without components, records an error.
                        // The method still returns true, because only a missing detail or a wrong
                        // status returns false.
                        if (pcode == -1)
                        {
                            SetErrDataTable(_nRow, @"주문번호: [" + nRowDet["ordNo"].ToString() + "], 상품명 : [" + nRowDet["prdNm"].ToString() + " " + nRowDet["slctPrdOptNm"].ToString() + "]에 매핑상품이 없기때문에 처리할 수 없습니다.");
                        }
                        else
                        {
                            // Copies the mapped product onto the detail line. AcceptChanges marks
                            // the line unchanged.
                            nRowDet["detail_pcode"] = dtTable_ProdSync.Rows[0]["code"].ToString();
                            nRowDet["detail_pname"] = dtTable_ProdSync.Rows[0]["name"].ToString();
                            nRowDet["detail_pnorm"] = dtTable_ProdSync.Rows[0]["norm"].ToString();
                            nRowDet["detail_tax_type"] = dtTable_ProdSync.Rows[0]["tax_yn"].ToString();
                            nRowDet["packqty"] = dtTable_ProdSync.Rows[0]["packqty"].ToString();
                            nRowDet["bowlpackqty"] = dtTable_ProdSync.Rows[0]["bowlpackqty"].ToString();
                            nRowDet.AcceptChanges();
                        }
                    }
                }
                else
                {
                    // The message lists the statuses that may be processed.
                    SetErrDataTable(_nRow, @"주문번호: [" + nRowDet["ordNo"].ToString() + "] 는 자료를 처리할 주문상태가 아닙니다." + "\n" + "처리가능주문상태 : 배송지입력대기, 예약결제완료, 결제완료, 발주확인, 발송완료, 배송완료, 수취확인");
                    return false;
                }
            }

            return true;
        }

        //11번가 - 주문/매출 처리 체크
        private void CheckSyncMain_11st(DataRow _nRow)
        {
            //매출발주 여부를 체크
            CheckSyncSale_11st(_nRow);
            //주문발주 여부를 체크
            CheckSyncOrd_11st(_nRow);
        }

        //11번가 [매출] 처리 유무 체크
        private void CheckSyncSale_11st(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Looks up the sale link for this mall key and order number.
            sSql = @"SELECT a.midx";
            sSql = sSql + @" FROM om_11st_sale_m AS a";

            sSql = sSql + @" WHERE";
            sSql = sSql + @" a.om_key = " + this.i_OmKey.ToString();
            sSql = sSql + @" AND a.ordNo = '" + _nRow["ordNo"]?.ToString().Replace("'", "''") + "'";

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // If the query fails, the row is left unchanged.
            if (dtTable == null)
            {
                return;
            }

            // When a link exists, the first midx becomes sale_midx, which makes the transfer and
            // delete paths treat the row as transferred.
            if (dtTable.Rows.Count > 0)
            {
                _nRow["sale_midx"] = dtTable.Rows[0]["midx"].ToString();
                _nRow["sale_trans"] = "처리";
            }
            else
            {
                // When no link is found, only the status text is reset and sale_midx is left as it
                // was.
                _nRow["sale_trans"] = "미처리";
            }
        }

        //11번가 [주문] 처리 유무 체크
        private void CheckSyncOrd_11st(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            // Looks up the order link for this mall key and order number.
            sSql = @"SELECT a.midx";
            sSql = sSql + @" FROM om_11st_ord_m AS a";

            sSql = sSql + @" WHERE";
            sSql = sSql + @" a.om_key = " + this.i_OmKey.ToString();
            sSql = sSql + @" AND a.ordNo = '" + _nRow["ordNo"]?.ToString().Replace("'", "''") + "'";

            dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // If the query fails, the row is left unchanged.
            if (dtTable == null)
            {
                return;
            }

            // When a link exists, the first midx becomes ord_midx, which marks the row as
            // transferred.
            if (dtTable.Rows.Count > 0)
            {
                _nRow["ord_midx"] = dtTable.Rows[0]["midx"].ToString();
                _nRow["order_trans"] = "처리";
            }
            else
            {
                // When no link is found, only the status text changes and ord_midx is kept.
                _nRow["order_trans"] = "미처리";
            }
        }

        /// <summary>
        /// Records the link between the new order document midx and the 11st order number, then
        /// marks the grid row as transferred.
        /// </summary>
        private bool InsertOrdSync_11st(DataRow _nDetRow, DataRow _nRow)
        {
            string sSql = string.Empty;

            // midx is written without quotes and ordNo is quoted, with single quotes doubled.
            sSql = "INSERT INTO `om_11st_ord_m` (`om_key`, `midx`, `ordNo`) VALUES (";

            sSql = sSql + this.i_OmKey.ToString();
            sSql = sSql + " ," + _nDetRow["midx"]?.ToString();
            sSql = sSql + " , '" + _nRow["ordNo"]?.ToString().Replace("'", "''") + "'";

            sSql = sSql + ")";

            // Only a negative result counts as failure. Zero affected rows is still treated as
            // success, unlike Before_Customers_Update.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            // Filling ord_midx on the in-memory row makes later transfers skip it and makes it
            // eligible for link deletion. AcceptChanges leaves the row unchanged.
            _nRow["ord_midx"] = _nDetRow["midx"];
            _nRow["order_trans"] = "처리";
            _nRow.AcceptChanges();

            return true;
        }

        //매출정보를 미리 기재한다.
        private bool InsertSaleSync_11st(DataRow _nDetRow, DataRow _nRow)
        {
            string sSql = string.Empty;

            // Same shape as the order link, but written to om_11st_sale_m.
            sSql = "INSERT INTO `om_11st_sale_m` (`om_key`, `midx`, `ordNo`) VALUES (";

            sSql = sSql + this.i_OmKey.ToString();
            sSql = sSql + " ," + _nDetRow["midx"]?.ToString();
            sSql = sSql + " , '" + _nRow["ordNo"]?.ToString().Replace("'", "''") + "'";

            sSql = sSql + ")";

            // As with the order link, only a negative result fails.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            // A non-empty sale_midx makes the transfer paths skip this row from now on.
            _nRow["sale_midx"] = _nDetRow["midx"];
            _nRow["sale_trans"] = "처리";
            _nRow.AcceptChanges();

            return true;
        }

        //========================= 매핑삭제 11st =======================
        private void TransDel11st()
        {
            // The error table is cleared so the result reflects only this deletion run.
            m_dtTable_Err.Clear();
            if (!TransDelValid_11st())
            {
                return;
            }

            // Answering No cancels before any link is removed.
            if (MjLib.MsgBox.ShowYesNo(@"정말 선택한 주문자료와 연결된 [주문/매출] 매핑자료를" + "\n" + "삭제 하시겠습니까?" + "\n\n" + "매핑전 자료는 건너뜁니다.", "매핑삭제", false) == MessageBoxResult.No)
            {
                return;
            }

            // The progress maximum is the selection count, but a row holding both links advances
            // it twice.
            double dNum = double.Parse(dataGrid_11st.SelectedItems.Count.ToString());
            int iSuccess = 0;
            int iSumNum = 0;

            ProgressDialog frmProgress = new ProgressDialog();
            frmProgress.Show(this.Owner, @"매핑자료삭제중...", dNum);

            if (dataGrid_11st.SelectedItems.Count > 0)
            {
                // The sale link and the order link are handled on their own. A row with both adds
                // 2 to iSumNum and can add 0, 1 or 2 to iSuccess.
                foreach (DataRowView drv in dataGrid_11st.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    //매출
                    if (dr["sale_midx"].ToString() != "")
                    {
                        frmProgress.Increase();
                        iSumNum += 1;

                        //매출 Data DELETE
                        if (SaleDel(dr, i_SiteKey))
                        {
                            // SaleDel and OrdDel both receive the site key, and their true result
                            // is counted as success.
                            iSuccess += 1;
                        }
                    }

                    //주문
                    if (dr["ord_midx"].ToString() != "")
                    {
                        frmProgress.Increase();
                        iSumNum += 1;

                        //주문 Data DELETE
                        if (OrdDel(dr, i_SiteKey))
                        {
                            iSuccess += 1;
                        }
                    }
                }
            }

            frmProgress.Close();
            // The outcome is judged by comparing counts, not by the error table. For example, 4
            // attempts with 3 successes shows the error table.
            if (iSumNum == iSuccess)
            {
                FloatMsg.Show(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공", this, false, 1000);
                this.dataGrid_11st.Focus();
            }
            else
            {
                ShowErrDataTable(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공");
            }
        }

        //11번가 매핑삭제 Check
        private bool TransDelValid_11st()
        {
            int iNum = 0;

            // With no search result loaded there is nothing to delete.
            if (m_dtTable_11st == null)
            {
                System.Windows.MessageBox.Show(@"검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid_11st.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(@"삭제할 주문자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // Counts selected rows that hold at least one link. Rows with neither link are skipped
            // during deletion.
            iNum = 0;
            if (dataGrid_11st.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid_11st.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    if (dr["sale_midx"].ToString() != "" || dr["ord_midx"].ToString() != "")
                    {
                        iNum = iNum + 1;
                    }
                }
            }

            // A selection made up only of rows never transferred is rejected here.
            if (iNum == 0)
            {
                System.Windows.MessageBox.Show(@"[매출/주문]을 삭제처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        //11번가 A매출삭제시 매핑테이블 삭제
        private void SaleDelAfter_11st(DataRow _nRow)
        {
            string sSql = string.Empty;

            // Removes the sale link for this mall key and sale_midx. sale_midx must be non-empty
            // numeric text for the statement to be valid.
            sSql = "DELETE FROM om_11st_sale_m";

            sSql = sSql + @" WHERE";
            sSql = sSql + @" om_key = " + this.i_OmKey.ToString();
            sSql = sSql + @" AND midx = " + _nRow["sale_midx"].ToString();
            // The silent call's result is not checked, so the row below is reset either way.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // Clearing sale_midx makes the row eligible for transfer again.
            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";

            _nRow.AcceptChanges();
        }

        //11번가 B주문삭제시 매핑테이블 삭제
        private void OrdDelAfter_11st(DataRow _nRow)
        {
            string sSql = string.Empty;

            // Removes the order link for this mall key and ord_midx. ord_midx must be non-empty
            // numeric text.
            sSql = "DELETE FROM om_11st_ord_m";

            sSql = sSql + @" WHERE";
            sSql = sSql + @" om_key = " + this.i_OmKey.ToString();
            sSql = sSql + @" AND midx = " + _nRow["ord_midx"].ToString();
            // The result is not checked, so the row is reset either way.
            GVar.Db.ExecuteNonQuerySilent(sSql);

            // Clearing ord_midx makes the row eligible for transfer again.
            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";

            _nRow.AcceptChanges();
        }
        //================================================================

        //↘↘↘    11번가 이외의 상점들     ↘↘↘ //
        private void Trans(bool _bSaleYn, DataTable _dtTable, DataTable _dtTable_back, MjDataGrid _dataGrid, out string _sCcodeLink, bool _bIsCheckCustValid, string _sOrdererNameFieldName, string _sOrdererIdFieldName)
        {
            // Same flow as Trans11st, but the table, grid, customer check and orderer column names
            // come from the caller.
            m_dtTable_Err.Clear();

            // TransValid always assigns _sCcodeLink, so the out value holds the shop-level
            // customer code even when this method returns early.
            if (!TransValid(_dtTable, _dataGrid, out _sCcodeLink, _bIsCheckCustValid, _sOrdererNameFieldName, _sOrdererIdFieldName))
            {
                return;
            }

            string msg;
            if (_bSaleYn)
            {
                msg = @"정말 선택한 주문자료를 천년매출로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }
            else
            {
                msg = @"정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }

            // Answering No cancels before anything is changed.
            if (MjLib.MsgBox.ShowYesNo(msg, "주문처리", false) == MessageBoxResult.No)
            {
                return;
            }

            //상품매핑 체크
            DataTable dtNotMapProd = OrderProdMapingCheck().DefaultView.ToTable(true);
            // As in Trans11st, cancelling the mapping window abandons the batch.
            if (dtNotMapProd.Rows.Count > 0)
            {
                var dialogMap = new OMOrderMappingWindow()
                {
                    Owner = Owner,
                    m_dtTable = dtNotMapProd,
                    i_OmKey = this.i_OmKey,
                    i_SiteKey = this.i_SiteKey
                };
                if (dialogMap.ShowDialog() != true)
                {
                    return;
                }
            }

            ShopMallOrderToSaleDialog frmDate = new ShopMallOrderToSaleDialog(false, true, true);
            frmDate.Owner = Owner;
            // Order mode sets m_bOrdYn so the dialog works with the order date.
            if (!_bSaleYn)
            {
                //주문구분으로 넘길때는 주문일을 넘긴다
                frmDate.m_bOrdYn = true;
            }
            // An office category must be selected. A null or non-numeric value throws.
            frmDate.m_iOcode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            if (frmDate.ShowDialog() != true)
            {
                return;
            }

            DateTime resultDate = frmDate.ResultDate;
            int iGetDateType = frmDate.ResultDateType;
            int iStorehouseCode = frmDate.ResultStorehouseCode;

            //============================================
            double dNum = double.Parse(_dataGrid.SelectedItems.Count.ToString());
            // iSumNum counts attempted rows and iSuccess counts rows for which Trans_Main returned
            // true.
            int iSuccess = 0;
            int iSumNum = 0;

            ProgressDialog frmProgress = new ProgressDialog();
            frmProgress.Show(this.Owner, @"주문자료처리중...", dNum);

            //환불상품을 첨부하기 위해...아래의 테이블~
            _dtTable_back = null;
            _dtTable_back = _dtTable.Clone();

            if (_dataGrid.SelectedItems.Count > 0)
            {
                // Rows with an existing sale or order link are skipped without counting.
                foreach (DataRowView drv in _dataGrid.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    if (dr["sale_midx"].ToString() == "" && dr["ord_midx"].ToString() == "")
                    {
                        frmProgress.Increase();
                        iSumNum += 1;

                        // This is the same per-row call as the 11st path, using the shared date,
                        // date type, storehouse and mode.
                        if (Trans_Main(dr, resultDate, iGetDateType, iStorehouseCode, _bSaleYn))
                        {
                            iSuccess += 1;
                        }
                    }//end if
                }
            }

            frmProgress.Close();
            // Recorded errors show the error table. Otherwise a one-second message reports
            // attempted and successful counts.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show(@"※ 처리대상 " + iSumNum.ToString() + "건 중 " + iSuccess.ToString() + "건 성공", this, false, 1000);
            }

            _dataGrid.Focus();
        }

        /// <summary>
        /// Checks that there are results and a selection, and that at least one selected row is
        /// untransferred. When the shop has no linked customer, it also checks the customer setup.
        /// The default column names apply when the caller passes none.
        /// </summary>
        private bool TransValid(DataTable _dtTable, MjDataGrid _dataGrid, out string _sCcodeLink, bool _bIsCheckCustValid = true, string _sOrdererNameFieldName = @"o_ordererName", string _sOrdererIdFieldName = @"o_ordererId")
        {
            int iNum = 0;
            // Assigned first so that every early return hands back an empty link code.
            _sCcodeLink = "";

            if (_dtTable == null)
            {
                System.Windows.MessageBox.Show(@"검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (_dataGrid.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(@"[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // A non-empty shop-level customer code means no per-orderer check is needed.
            _sCcodeLink = OmSiteKeyTable.GetSiteInfo(this.i_OmKey, (int)OmSiteKeyTable.SiteKeyIndex.Ccode);

            iNum = 0;
            if (_dataGrid.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in _dataGrid.SelectedItems)
                {
                    DataRow dr = drv.Row;

                    if (dr["sale_midx"].ToString() == "" && dr["ord_midx"].ToString() == "")
                    {
                        // With no shop-level customer code, _bIsCheckCustValid picks the rule.
                        // When true, each orderer must resolve through GetSite_Cust_Valid. When
                        // false, any untransferred row fails at once and asks for the shop to be
                        // linked first.
                        if (_sCcodeLink == "")
                        {
                            if (_bIsCheckCustValid)
                            {
                                if (GetSite_Cust_Valid(dr) == -1)
                                {
                                    // The orderer name and id come from the caller's column names,
                                    // which default to o_ordererName and o_ordererId.
                                    System.Windows.MessageBox.Show(@"주문자명(id): [" + dr[_sOrdererNameFieldName]?.ToString() + "(" + dr[_sOrdererIdFieldName]?.ToString() + ")]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                                    return false;
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("상점에 거래처를 먼저 연결해주세요.", Properties.Resources.Str01055);
                                return false;
                            }
                        }

                        iNum = iNum + 1;
                    }
                }
            }

            // Rejects a selection in which every row is already transferred.
            if (iNum == 0)
            {
                System.Windows.MessageBox.Show(@"매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
    }
}
