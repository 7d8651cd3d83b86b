/*
 * Moves the open-market orders selected in the grid into sales documents (sale_m/sale_d) or sales
 * orders, and reverses such moves. TransNaver checks the selection through TransNaverValid and
 * asks the user to confirm. It then resolves unmapped products, asks for a base date and a
 * storehouse, and calls Trans_Main for each row that is not yet transferred. Trans_Main picks a
 * customer and hands the row to TransSaleMain or TransOrdMain. TransSaleMain writes a master, one
 * detail line per mapped product through ExportToSaleDetail, delivery-fee lines, a sync record and
 * an optional receipt, and on failure rolls back with SaleDelRollBack. SaleDel and OrdDel delete a
 * mapped document and then run a site-specific step that clears the grid row. Errors are collected
 * in m_dtTable_Err through SetErrDataTable, and the sale_midx and ord_midx columns mark rows that
 * are already transferred.
 */
namespace J3Main
{
    using System;
    using System.Data;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using DevExpress.Xpf.Grid;
    using MjWpfForms;
    using MjLib;
    using J3Main.Properties;
    using DevExpress.XtraReports.UI;
    using DevExpress.Xpf.Printing;
    using System.Net.Mail;
    using J3Main.DbObject;
    using System.Linq;
    using DevExpress.XtraEditors;
    using System.Windows.Threading;
    using Newtonsoft.Json;
    using System.Windows.Documents;

    public partial class OMOrderManageUC : MdiChildCommon
    {
        #region ◆ 일괄처리

        /// <summary>
        /// Deletes the sale document mapped to a grid row and unlinks it from the site order. Each
        /// refusal adds an error row and returns false: nothing is mapped, the deal date falls on
        /// or before the last closing date, or a tax invoice number exists. Otherwise it deletes
        /// the details and the master, then runs the site step. Only the first returned row's
        /// dealdate and taxno are examined.
        /// </summary>
        private bool SaleDel(DataRow _nRow, int _iSiteType)
        {
            string strSql = string.Empty;
            int iMidx = GMod.ConvertToInt(_nRow["sale_midx"].ToString());
            DataTable dTable = null;

            strSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            strSql += " FROM sale_m AS a";
            strSql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + iMidx.ToString();

            // The inner join drops a master that has no detail rows, so such a master is reported
            // as unmapped, the same as a missing midx.
            dTable = GVar.Db.GetDataTable(strSql, true, false);

            if (dTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                return false;
            }
            else
            {
                if (dTable.Rows.Count == 0)
                {
                    SetErrDataTable(_nRow, "매핑된 매출자료가 없습니다.");
                    return false;
                }
                //마감확인
                if (DateTime.Compare((DateTime)dTable.Rows[0]["dealdate"], GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    SetErrDataTable(_nRow, "마감된 자료는 삭제불가");
                    return false;
                }

                //세금계산서
                if (dTable.Rows[0]["taxno"].ToString() != string.Empty)
                {
                    SetErrDataTable(_nRow, "세금계산서가 발행된 자료는 삭제불가");
                    return false;
                }
            }

            DbObject.SaleMstTable dbSaleMst = new J3Main.DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
            DbObject.SaleDetTable dbSaleDet = new J3Main.DbObject.SaleDetTable(GVar.Db, BizMode.SALE);

            // Details are deleted one by one by midx and seq. The method returns at the first
            // failed delete and does not attempt the remaining lines or the site step.
            for (int i = 0; i < dTable.Rows.Count; i++)
            {
                if (dbSaleDet.DeleteRow(iMidx.ToString(), dTable.Rows[i]["seq"].ToString(), true) == false)
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The master goes only when no sale_d row is left for this midx. DeleteReceive runs
            // before DeleteEmptyMaster, so the receipt tied to the master is removed first.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + iMidx.ToString(), true) == 0)
            {
                DeleteReceive(iMidx.ToString());
                dbSaleMst.DeleteEmptyMaster(iMidx);
            }
            //사이트별 삭제후처리
            switch (_iSiteType)
            {
                case 1:
                    SaleDelAfter_Naver(_nRow);
                    break;
                case 3:
                    SaleDelAfter_11st(_nRow);
                    break;
                case 6:
                    SaleDelAfter("om_coupang_sale_m", i_OmKey, _nRow);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Removes the om_naver_sale_m link for this om_key and sale midx, then resets the grid row
        /// to the unprocessed state. The midx is read from the row before it is blanked, so the
        /// order of these steps matters.
        /// </summary>
        private void SaleDelAfter_Naver(DataRow _nRow)
        {
            string strSql = string.Empty;

            strSql = "DELETE FROM om_naver_sale_m";
            strSql += " WHERE";
            strSql += " om_key = " + i_OmKey.ToString();
            strSql += " AND midx = " + GMod.ConvertToInt(_nRow["sale_midx"].ToString()).ToString();

            // The result of the delete is not inspected, so the grid row below is reset in every
            // case.
            GVar.Db.ExecuteNonQuerySilent(strSql);

            _nRow["sale_trans"] = "미처리";
            _nRow["sale_midx"] = "";
            // AcceptChanges commits the edited cells so the grid row is not left marked as
            // modified.
            _nRow.AcceptChanges();
        }

        /// <summary>
        /// Mirror of SaleDel for sales orders in sale_ord_m/sale_ord_d, keyed by ord_midx. There is
        /// no closing-date or tax-invoice check and no receipt step. The site step is chosen from
        /// the i_SiteKey field.
        /// </summary>
        private bool OrdDel(DataRow _nRow, int _iSiteType)
        {
            string strSql = string.Empty;
            int iMidx = GMod.ConvertToInt(_nRow["ord_midx"].ToString());
            DataTable dTable = null;

            strSql = "SELECT b.midx, b.seq";
            strSql += " FROM sale_ord_m AS a";
            strSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            strSql += " WHERE";
            strSql += " b.midx = " + iMidx.ToString();

            // As in SaleDel, the inner join means a header without lines is reported as having no
            // mapped order.
            dTable = GVar.Db.GetDataTable(strSql, true, false);

            if (dTable == null)
            {
                SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                return false;
            }
            else
            {
                if (dTable.Rows.Count == 0)
                {
                    SetErrDataTable(_nRow, "매핑된 주문자료가 없습니다.");
                    return false;
                }
            }

            DbObject.SaleOrderMstTable dbSaleOrderMst = new DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DbObject.SaleOrderDetTable dbSaleOrderDet = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // Order lines are deleted by midx and seq. The first failure returns false and leaves
            // any later lines and the site step untouched.
            for (int i = 0; i < dTable.Rows.Count; i++)
            {
                if (dbSaleOrderDet.DeleteRow(iMidx.ToString(), dTable.Rows[i]["seq"].ToString(), true) == false)
                {
                    SetErrDataTable(_nRow, "매핑자료 삭제중 오류가 발생하였습니다.");
                    return false;
                }
            }

            // The order master is removed only once no sale_ord_d row remains for the midx.
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + iMidx.ToString(), true) == 0)
            {
                dbSaleOrderMst.DeleteEmptyMaster(iMidx);
            }

            // 1 runs the _Naver step, 3 the _11st step, and 6 the generic step on
            // om_coupang_ord_m. Other keys skip unlinking but still return true.
            switch (i_SiteKey)
            {
                case 1:
                    OrdDelAfter_Naver(_nRow);
                    break;
                case 3:
                    OrdDelAfter_11st(_nRow);
                    break;
                case 6:
                    OrdDelAfter("om_coupang_ord_m", i_OmKey, _nRow);
                    break;
            }
            return true;

        }

        /// <summary>
        /// Deletes the om_naver_ord_m link for this om_key and order midx, then marks the grid row
        /// unprocessed and blanks ord_midx. The midx is read before it is cleared.
        /// </summary>
        private void OrdDelAfter_Naver(DataRow _nRow)
        {
            string strSql = string.Empty;

            strSql = "DELETE FROM om_naver_ord_m";
            strSql += " WHERE";
            strSql += " om_key = " + i_OmKey.ToString();
            strSql += " AND midx = " + GMod.ConvertToInt(_nRow["ord_midx"].ToString()).ToString();

            GVar.Db.ExecuteNonQuerySilent(strSql);

            _nRow["order_trans"] = "미처리";
            _nRow["ord_midx"] = "";
            _nRow.AcceptChanges();
        }

        /// <summary>
        /// Batch entry point. _bSaleYn true transfers the selected rows into sales, false into
        /// sales orders. Every dialog that is cancelled ends the run before anything is written.
        /// </summary>
        private void TransNaver(bool _bSaleYn)
        {
            //점검
            m_dtTable_Err.Clear();

            // The error table is cleared first so the summary at the end reflects only this run.
            // Validation also sets m_sCcode_NaverLink, which Trans_Main reads later.
            if (TransNaverValid() == false)
            {
                return;
            }

            string sMsg;
            if (_bSaleYn)
            {
                sMsg = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }
            else
            {
                sMsg = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?" + "\n\n" + "이미 넘긴 자료는 건너뜁니다";
            }
            // Answering No leaves the database untouched.
            if (MsgBox.ShowYesNo(sMsg, "주문처리", false) == MessageBoxResult.No)
            {
                return;
            }

            //매핑점검
            DataTable dtTable_NotMapping = OrderProdMapingCheck().DefaultView.ToTable(true);
            // ToTable(true) keeps distinct rows only, so each unmapped product appears once in the
            // mapping window. If the window is not confirmed, the whole batch is abandoned.
            if (dtTable_NotMapping.Rows.Count > 0)
            {
                if (new OMOrderMappingWindow() { Owner = this.Owner, m_dtTable = dtTable_NotMapping, i_OmKey = i_OmKey, i_SiteKey = i_SiteKey }.ShowDialog() != true)
                {
                    return;
                }
            }

            //매출/주문처리기준일
            ShopMallOrderToSaleDialog form = new ShopMallOrderToSaleDialog(false, true, true);
            form.Owner = this.Owner;
            // The same dialog serves both modes; m_bOrdYn switches it to the sales-order form.
            if (_bSaleYn == false)
            {
                form.m_bOrdYn = true;
            }
            // Int32.Parse throws if the office combo has no numeric selected value.
            form.m_iOcode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
            if (form.ShowDialog() != true)
            {
                return;
            }
            // The three results feed every row. ResultDateType 0 keeps this date for the deal
            // date, and 1 makes TransSaleMain use each order's own timestamp instead.
            DateTime dDestDate = form.ResultDate;
            int iDateType = form.ResultDateType;
            int iScode = form.ResultStorehouseCode;

            // The progress maximum is the full selection count, but Increase runs only for rows
            // that are actually processed.
            double dRowCount = Double.Parse(dataGrid_Naver.SelectedItems.Count.ToString());
            int iMsgResult = 0;
            int iTotalCnt = 0;

            ProgressDialog pForm = new ProgressDialog();
            pForm.Show(this.Owner, "주문자료처리중...", dRowCount);

            m_dtTable_Naver_Back = null;
            // Clone copies only the schema of m_dtTable_Naver, so the backup table starts empty.
            m_dtTable_Naver_Back = m_dtTable_Naver.Clone();

            if (dataGrid_Naver.SelectedItems.Count > 0)
            {
                foreach (DataRowView drvRow in dataGrid_Naver.SelectedItems)
                {
                    DataRow nRow = drvRow.Row;
                    // Rows that already carry a sale or order midx are skipped silently and are
                    // not counted. For example, selecting 5 rows of which 2 were already moved
                    // gives a total of 3 in the summary.
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "")
                    {
                        //진행상태
                        pForm.Increase();
                        iTotalCnt++;

                        // Each row succeeds or fails on its own; a failure leaves an error row and
                        // the loop continues with the next selection.
                        if (Trans_Main(nRow, dDestDate, iDateType, iScode, _bSaleYn) == true)
                        {
                            iMsgResult++;
                        }
                    }
                }
            }
            pForm.Close();

            // When any error was recorded, the error table is shown with the count line as its
            // caption. Otherwise a floating message shows the count for 1000 ms.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iTotalCnt.ToString() + "건 중 " + iMsgResult.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iTotalCnt.ToString() + "건 중 " + iMsgResult.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iTotalCnt.ToString() + "건 중 " + iMsgResult.ToString() + "건 성공", this, false, 1000);
            }
            dataGrid_Naver.Focus();
        }

        /// <summary>
        /// Pre-flight check before any confirmation. It needs a loaded table, a non-empty
        /// selection, and at least one untransferred row. When no link customer is configured, each
        /// untransferred row's orderer must resolve to a customer. The first failing orderer stops
        /// the check with a message naming that person's name and id.
        /// </summary>
        private bool TransNaverValid()
        {
            int iCnt = 0;

            if (m_dtTable_Naver == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid_Naver.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            // A non-empty code means every order is booked to one fixed customer. An empty code
            // means the customer is looked up per orderer.
            m_sCcode_NaverLink = J3Main.DbObject.OmSiteKeyTable.GetSiteInfo(i_OmKey, 1);

            iCnt = 0;
            if (dataGrid_Naver.SelectedItems.Count > 0)
            {
                foreach (DataRowView drvRow in dataGrid_Naver.SelectedItems)
                {
                    DataRow nRow = drvRow.Row;
                    if (nRow["sale_midx"].ToString() == "" && nRow["ord_midx"].ToString() == "")
                    {
                        // The orderer lookup happens only in per-orderer mode, and
                        // GetSite_Cust_Valid returning -1 is the failure signal.
                        if (m_sCcode_NaverLink == "" &&
                            GetSite_Cust_Valid(nRow) == -1)
                        {
                            MessageBox.Show("주문자명(id): [" + nRow["o_ordererName"]?.ToString() + "(" + nRow["o_ordererId"]?.ToString() + ")]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                            return false;
                        }

                        iCnt++;
                    }
                }
            }

            // A selection made up entirely of already-transferred rows ends here.
            if (iCnt == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Chooses the customer for one order row and routes it to the sale or order writer. Site 1
        /// uses m_sCcode_NaverLink, 3 uses m_sCcode_11stLink, and 6 uses m_sCcode_Coupang. The
        /// column holding the orderer's name differs per site and is used only in the error text.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            DataRow nRow_Cust = null;
            string sSiteLinkCode = string.Empty;
            string sSaleName = string.Empty;

            switch (i_SiteKey)
            {
                case 1:
                    sSiteLinkCode = m_sCcode_NaverLink;
                    sSaleName = "o_ordererName";
                    break;
                case 3:
                    sSiteLinkCode = m_sCcode_11stLink;
                    sSaleName = "ordNm";
                    break;
                case 6:
                    sSiteLinkCode = m_sCcode_Coupang;
                    sSaleName = "ordererName";
                    break;
            }

            // An empty link code means the customer is resolved from the orderer through
            // GetSite_SyncCust. Otherwise the fixed customer row for that code is loaded.
            if (sSiteLinkCode == "")
            {
                nRow_Cust = GetSite_SyncCust(_nRow, false);
            }
            else
            {
                nRow_Cust = GetSite_LinkCust(sSiteLinkCode);
            }

            if (nRow_Cust == null)
            {
                SetErrDataTable(_nRow, "주문자: [" + _nRow[sSaleName].ToString() + "]" + "에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            // The wait cursor is restored to the arrow on both the failure and the success path of
            // each branch.
            if (_bSaleYn == true)
            {
                this.Cursor = Cursors.Wait;

                if (TransSaleMain(_nRow, _destDate, _iDateType, _scode, nRow_Cust) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                this.Cursor = Cursors.Wait;

                if (TransOrdMain(_nRow, _destDate, _iDateType, nRow_Cust) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    return false;
                }

                this.Cursor = Cursors.Arrow;
            }

            return true;
        }

        /// <summary>
        /// Turns one site order into a sale. The steps are: resolve the deal date, load and check
        /// the product lines, create the master, then add one detail per mapped product and the
        /// delivery-fee lines. After that it writes the sync link, an optional receipt, and the
        /// acceptance status pushed back to the site. Every failure after the master exists calls
        /// SaleDelRollBack, so no partial sale is left behind.
        /// </summary>
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust)
        {
            int iPosn = 0;
            int iSaleSeq = 0;
            DateTime dDealDate = _destDate;
            DataTable nRow_Prod = null;

            // Type 1 reads the site's order timestamp with ParseExact in the fixed "yyyy-MM-dd
            // HH:mm:ss" form, and any other form throws. Type 0 and unknown types use the chosen
            // date.
            switch (_IDateType)
            {
                case 0:
                    dDealDate = _destDate;
                    break;
                case 1:
                    switch (i_SiteKey)
                    {
                        case 1:
                            dDealDate = DateTime.ParseExact(_nRow["o_orderDate"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                            break;
                        case 3:
                            dDealDate = DateTime.ParseExact(_nRow["ordDt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                            break;
                        case 6:
                            dDealDate = DateTime.ParseExact(_nRow["orderedAt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                            break;
                    }
                    break;
                default:
                    dDealDate = _destDate;
                    break;
            }

            LoadDataReceipt();

            // The GetProdValid_* helpers fill nRow_Prod with this order's product lines. A false
            // result stops the transfer before any row is written.
            switch (i_SiteKey)
            {
                case 1:
                    if (!GetProdValid_Naver(_nRow, out nRow_Prod))
                        return false;
                    break;
                case 3:
                    if (GetProdValid_11st(_nRow, out nRow_Prod) == false)
                        return false;
                    break;
                case 6:
                    if (GetProdValid_Coupang(_nRow, out nRow_Prod) == false)
                        return false;
                    break;
            }

            DataRow dtRowSaleMst = null;
            // iSaleSeq is still 0 here, so a new master is always built. ExportToSaleMaster
            // returns -1 on failure, or the value later handed to SaleDelRollBack.
            if (iSaleSeq == 0)
            {
                TableBase dbSaleMst = new DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
                DataTable dtSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                dtRowSaleMst = dbSaleMst.GetNewRow(dtSaleMst);

                iSaleSeq = ExportToSaleMaster(dbSaleMst, dtRowSaleMst, _nRow, dDealDate, _nRow_Cust["code"].ToString());
            }
            // Returning -1 means no master was saved, so there is nothing to roll back.
            if (iSaleSeq == -1)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                return false;
            }

            //sale_d
            TableBase dbSaleDet = null;
            DataTable dtSaleDet = null;

            // One empty sale_d table serves as the template for every new detail row of this
            // order.
            dbSaleDet = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
            dtSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

            string sDeliverySaleAccept = string.Empty;

            for (int i = 0; i < nRow_Prod.Rows.Count; i++)
            {
                DataRow nRow = nRow_Prod.Rows[i];

                // Product lines without a mapped pcode are skipped and do not use up a position,
                // so written lines are numbered 1, 2, 3 with no gaps.
                if (nRow["detail_pcode"].ToString() != "")
                {
                    iPosn++;

                    DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                    // On a line failure, lines already inserted and the master are rolled back.
                    if (ExportToSaleDetail(iPosn, nRow, dtRowSaleDet, dtRowSaleMst, dbSaleDet, _sCode, _nRow_Cust, dDealDate) == false)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, iSaleSeq);
                        return false;
                    }

                    //발주확인처리
                    switch (i_SiteKey)
                    {
                        case 1:
                            //발주확인
                            if (nRow["p_placeOrderStatus"].ToString() != "OK")
                                sDeliverySaleAccept += nRow["p_productOrderId"].ToString() + " ,";
                            break;
                        case 3:
                            if (nRow["ordPrdStat"].ToString() != "301")
                            {
                                sDeliverySaleAccept = sDeliverySaleAccept + nRow["ordNo"].ToString() + " ,";

                            }
                            break;
                        case 6:

                            if (nRow["status"].ToString() == "ACCEPT")
                            {
                                // Coupang IDs are joined by "," with no trailing comma. A box ID
                                // already listed is skipped.
                                if (!sDeliverySaleAccept.Split(',').Contains(nRow["shipmentBoxId"].ToString()))
                                {
                                    if (sDeliverySaleAccept.Length > 0)
                                    {
                                        sDeliverySaleAccept = sDeliverySaleAccept + ",";
                                    }
                                    sDeliverySaleAccept = sDeliverySaleAccept + nRow["shipmentBoxId"].ToString();
                                }
                            }
                            break;
                    }
                }
            }

            // An order with no mapped product line is rolled back instead of being saved with
            // fee lines only.
            if (iPosn == 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                SaleDelRollBack(_nRow, iSaleSeq);
                return false;
            }

            // With chkDivisionDelivery on, the base fee and the region fee become separate lines,
            // each written only when it is positive. The fees are read from the first product row
            // only, since they apply to the whole order.
            if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))
            {
                if (GMod.ConvertToDouble(nRow_Prod.Rows[0][DELIVERY_KEY].ToString()) > 0)
                {
                    iPosn++;
                    DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                    if (ExportToSaleDetail_Etc(iPosn, nRow_Prod.Rows[0], dtRowSaleDet, dtRowSaleMst, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(nRow_Prod.Rows[0][DELIVERY_KEY].ToString()), _nRow_Cust) == false)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, iSaleSeq);
                        return false;
                    }
                }

                if (GMod.ConvertToDouble(nRow_Prod.Rows[0][REGION_DELIVERY_KEY].ToString()) > 0)
                {
                    iPosn++;
                    DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                    if (ExportToSaleDetail_Etc(iPosn, nRow_Prod.Rows[0], dtRowSaleDet, dtRowSaleMst, dbSaleDet, _sCode, "지역별배송비", GMod.ConvertToDouble(nRow_Prod.Rows[0][REGION_DELIVERY_KEY].ToString()), _nRow_Cust) == false)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, iSaleSeq);
                        return false;
                    }
                }
            }
            else
            {
                // In combined mode the region fee rides on the base fee line. Base 3000 plus
                // region 2000 gives one 5000 line, and a line is written when the sum is positive.
                if (GMod.ConvertToDouble(nRow_Prod.Rows[0][DELIVERY_KEY].ToString()) + GMod.ConvertToDouble(nRow_Prod.Rows[0][REGION_DELIVERY_KEY].ToString()) > 0)
                {
                    iPosn++;
                    DataRow dtRowSaleDet = dbSaleDet.GetNewRow(dtSaleDet);
                    if (ExportToSaleDetail_Etc(iPosn, nRow_Prod.Rows[0], dtRowSaleDet, dtRowSaleMst, dbSaleDet, _sCode, "배송비", GMod.ConvertToDouble(nRow_Prod.Rows[0][DELIVERY_KEY].ToString()) + GMod.ConvertToDouble(nRow_Prod.Rows[0][REGION_DELIVERY_KEY].ToString()), _nRow_Cust) == false)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, iSaleSeq);
                        return false;
                    }
                }
            }

            //sale_sync
            switch (i_SiteKey)
            {
                case 1:
                    InsertSaleSync_Naver(dtRowSaleMst, _nRow);
                    break;
                case 3:
                    InsertSaleSync_11st(dtRowSaleMst, _nRow);
                    break;
                case 6:
                    InsertSaleSync("om_coupang_sale_m", dtRowSaleMst, _nRow);
                    break;
            }

            //입금처리
            if (bool.Parse(m_cfgForm.GetValue("오픈마켓_입금처리생략", "False")) == false)
            {
                SaveRecv(iSaleSeq, i_SiteKey, _nRow, dDealDate, _nRow_Cust, GVar.LoginUser.UserCode);
            }


            //발주확인 처리
            if (!string.IsNullOrEmpty(sDeliverySaleAccept))
            {
                try
                {
                    switch (i_SiteKey)
                    {
                        case 1:
                            // Removes the final character, the trailing comma, before sending the
                            // list.
                            sDeliverySaleAccept = sDeliverySaleAccept.Substring(0, sDeliverySaleAccept.Length - 1);
                            m_modNaverApi.NaverOrderStatusUpdate(GVar.Db, sDeliverySaleAccept, false, false, i_OmKey);
                            break;
                        case 3:
                            // Drops the trailing comma, trims each ID and removes duplicates. Each
                            // ordNo then matches every product line of that order, and the status
                            // is sent once per matching line.
                            var filterRows = sDeliverySaleAccept.Substring(0, sDeliverySaleAccept.Length - 1).Split(',').Select(item => item.Trim()).Distinct().ToArray();
                            if (filterRows != null && filterRows.Length > 0)
                            {
                                foreach (string sArry in filterRows)
                                {
                                    DataRow[] oRow = nRow_Prod.Select(string.Format("ordNo = {0}", sArry.ToString()));

                                    foreach (DataRow row in oRow)
                                    {
                                        // An addPrdNo of "0" is sent as the text "null"; any other
                                        // value is sent unchanged.
                                        m_mod11stApi.OrderStatusUpdate_11st(GVar.Db, row["ordNo"].ToString(), row["ordPrdSeq"].ToString(),
                                                  row["addPrdYn"].ToString(), row["addPrdNo"].ToString() == "0" ? "null" : row["addPrdNo"].ToString(),
                                                  row["dlvNo"].ToString(), false, true, i_OmKey);

                                    }
                                }
                            }
                            break;
                        case 6:
                            // The Coupang list is built without a trailing comma, so it splits
                            // into box IDs directly.
                            string[] sInvoiceNumber = sDeliverySaleAccept.Split(',');
                            this.m_modCoupangApi.UpdateOrderSheetReady(GVar.Db, false, i_OmKey, sInvoiceNumber);
                            break;
                    }
                }
                catch (Exception Exp)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]" + "자료 매출처리시 오류발생! " + Exp.Message);
                    SaleDelRollBack(_nRow, iSaleSeq);
                    _nRow["sale_midx"] = "";
                    _nRow["sale_trans"] = "미처리";
                    _nRow.AcceptChanges();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds and inserts one sale_d row from one product line. The quantity column and the
        /// remark prefix depend on the site. Prices come either from the site (m_iSyncType 0) or
        /// from the system price list with customer discounts. The quantity is then split into box,
        /// bowl and piece counts, and the row is validated before it is inserted against the given
        /// master.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DateTime _destDate)
        {
            string sPQTY = string.Empty;
            string sBranch = string.Empty;

            double dPrice = 0;
            double dAmt = 0;
            double dVat = 0;
            double dDC = 0;
            double dTotAmt;
            double dPrice_ProdPrice = 0;
            double dPrice_ShopDD = 0;
            double dPrice_ShopDD_Tmall = 0d;
            double dPrice_ShopDD_Seller = 0d;

            double dPqty;
            double boxQty = 0;
            double bowlQty = 0;
            double pceQty = 0;

            switch (i_SiteKey)
            {
                case 1:
                    sPQTY = "p_quantity";
                    sBranch = "스마트스토어";
                    break;
                case 3:
                    sPQTY = "ordQty";
                    sBranch = "11번가";
                    break;
                case 6:
                    sPQTY = "shippingCount";
                    sBranch = "쿠팡";
                    break;
            }

            // double.Parse throws if the site's quantity cell is empty or not numeric.
            dPqty = double.Parse(_nRow[sPQTY].ToString());

            int iPackQty = 0;
            int iBowlQty = 0;

            //천년 단가계산방식 [0: 통합 1: 자동]
            if (m_iSyncType == 0)
            {
                // In site-price mode the total is qty × price − discount, and
                // GetPriceAmtVatByTotal derives supply and VAT back from that total. For a Naver
                // line with unit 10000, option 2000, qty 2 and discount 1000, the total is 2 ×
                // 12000 − 1000 = 23000.
                switch (i_SiteKey)
                {
                    case 1:
                        dPrice_ProdPrice = double.Parse(_nRow["p_optionPrice"].ToString()) + double.Parse(_nRow["p_unitPrice"].ToString());
                        dPrice_ShopDD = double.Parse(_nRow["p_productDiscountAmount"].ToString());
                        break;
                    case 3:
                        dPrice_ProdPrice = double.Parse(_nRow["ordAmt"].ToString());
                        dPrice_ShopDD_Tmall = double.Parse(_nRow["lstTmallDscPrc"].ToString());         //기본할인(11번가)
                        dPrice_ShopDD_Seller = double.Parse(_nRow["lstSellerDscPrc"].ToString());       //기본할인(셀러)
                        // The 11st discount is the mall discount plus the seller discount; for
                        // example, 500 plus 300 gives a dc of 800.
                        dPrice_ShopDD = dPrice_ShopDD_Tmall + dPrice_ShopDD_Seller;
                        break;
                    case 6:
                        dPrice_ProdPrice = GMod.ConvertToDouble(_nRow["salesPrice"]); // 쿠팡
                        dPrice_ShopDD = GMod.ConvertToDouble(_nRow["discountPrice"]); // 쿠팡
                        break;
                }

                dPrice = dPrice_ProdPrice;
                dDC = dPrice_ShopDD;
                dTotAmt = dPqty * dPrice - dDC;

                TaxType taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

                double dCalPrice;
                FnPrice.GetPriceAmtVatByTotal(
                    dTotAmt, dPqty, taxType, vatType, out dCalPrice, out dAmt, out dVat);
            }
            else
            {
                // In system-price mode the site's prices are ignored. GetAllPrices supplies the
                // product's three base prices, and GetCustPrice picks the customer's price using
                // price_no, the office and the deal date.
                double[] dAllPriceArry = ProductTable.GetAllPrices(GVar.Db, Int32.Parse(_nRow["detail_pcode"].ToString()), Int32.Parse(_nRow_Cust["ocode"].ToString()));

                dPrice_ProdPrice = FnPrice.GetCustPrice(GVar.Db, Int32.Parse(_nRow["detail_pcode"].ToString()), Int32.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, Int32.Parse(_nRow_Cust["ocode"].ToString()), _destDate, (int)_nRow_Cust["price_no"], dAllPriceArry[0], dAllPriceArry[1], dAllPriceArry[2], false, false, false);

                dPrice = dPrice_ProdPrice;
                dDC = 0;
                dTotAmt = dPqty * dPrice - dDC;

                double dCalVat = 0;
                double dCalVatTotAmt = 0; //시스템상 부가세계산된 합계금액
                double dCalSupplyAmt = 0;
                double dCalDiscountAmt = 0;

                TaxType taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType vatType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

                // The supply amount is rounded to OptAmtDecNum places with AwayFromZero. With 0
                // places, 3 × 10.5 = 31.5 becomes 32.
                double dSupplyAmt = Math.Round(dPqty * dPrice_ProdPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                FnPrice.GetAmtVatTot(dSupplyAmt, taxType, vatType, out dCalSupplyAmt, out dCalVat, out dCalVatTotAmt, 0, BizMode.SALE);

                bool nUseProdDiscountPrice;
                // The discount lookup returns either a replacement unit price, when
                // nUseProdDiscountPrice comes back true, or a discount amount.
                double dCalDiscountPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), Int32.Parse(_nRow_Cust["code"].ToString()), Int32.Parse(_nRow["detail_pcode"].ToString()), -1, dPqty, dPrice_ProdPrice, false, dCalVatTotAmt, out nUseProdDiscountPrice, false);

                //우량거래처, 단골거래처 할인단가일때
                if (nUseProdDiscountPrice == true)
                {
                    // A discounted unit price replaces the base price and the amounts are
                    // recomputed, while dc stays 0.
                    dPrice_ProdPrice = dCalDiscountPrice;

                    dSupplyAmt = Math.Round(dPqty * dPrice_ProdPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(dSupplyAmt, taxType, vatType, out dCalSupplyAmt, out dCalVat, out dCalVatTotAmt, 0, BizMode.SALE);
                }
                else
                {
                    // A discount amount is passed into GetAmtVatTot so supply and VAT are
                    // recalculated net of it. Zero keeps the amounts already computed.
                    dCalDiscountAmt = dCalDiscountPrice;
                    if (dCalDiscountAmt != 0)
                    {
                        FnPrice.GetAmtVatTot(dSupplyAmt, taxType, vatType, out dCalSupplyAmt, out dCalVat, out dCalVatTotAmt, dCalDiscountAmt, BizMode.SALE);
                    }
                }

                dPrice = dPrice_ProdPrice;
                dDC = dCalDiscountAmt;
                dTotAmt = dCalVatTotAmt;
                dAmt = dCalSupplyAmt;
                dVat = dCalVat;
            }

            // int.Parse throws on empty pack sizes. Bowl quantities are computed only when bowls
            // are in use; otherwise bowlQty stays 0.
            iPackQty = int.Parse(_nRow["packqty"].ToString());
            iBowlQty = int.Parse(_nRow["bowlpackqty"].ToString());

            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(dPqty, iPackQty, iBowlQty, out boxQty, out bowlQty, out pceQty);
            }
            else
            {
                GMod.CalculateQtyToBox(dPqty, iPackQty, out boxQty, out pceQty);
            }

            // midx comes from the master row filled by ExportToSaleMaster, and seq is the gap-free
            // position passed in by the caller.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
            _dtRowSaleDet["pname"] = _nRow["detail_pname"];
            _dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowSaleDet["qty"] = dPqty;
            _dtRowSaleDet["price"] = dPrice;
            _dtRowSaleDet["sup_amt"] = dAmt;
            _dtRowSaleDet["vat"] = dVat;
            _dtRowSaleDet["dc"] = dDC;
            _dtRowSaleDet["tot_amt"] = dTotAmt;
            _dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];  //과세구분
            _dtRowSaleDet["box_qty"] = boxQty;
            _dtRowSaleDet["bowl_qty"] = bowlQty;
            _dtRowSaleDet["pce_qty"] = pceQty;
            // The remark holds the site label and the order ID, so a sale line can be traced back
            // to its source order.
            _dtRowSaleDet["remarks"] = sBranch + "에서 넘어온 자료 [" + _nRow[ORDER_ID_KEY].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.MJ_OPENMARKET;

            //WMS관련
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                int iFreightTerm = 0;

                switch (i_SiteKey)
                {
                    case 1:
                        _dtRowSaleDet["consignee_name"] = _nRow["p_s_name"].ToString();
                        _dtRowSaleDet["consignee_zipcode"] = _nRow["p_s_zipCode"].ToString();
                        _dtRowSaleDet["consignee_addr_m"] = _nRow["p_s_baseAddress"].ToString();
                        _dtRowSaleDet["consignee_addr_d"] = _nRow["p_s_detailedAddress"].ToString();
                        _dtRowSaleDet["consignee_telno"] = _nRow["p_s_tel1"].ToString();
                        _dtRowSaleDet["consignee_hpno"] = _nRow["p_s_tel2"].ToString();
                        _dtRowSaleDet["transport_msg"] = KorPad(_nRow["p_shippingMemo"].ToString(), 100, false).Trim();
                        _dtRowSaleDet["tracking_number"] = _nRow["d_trackingNumber"].ToString();

                        // freight_term becomes 1 for the two prepaid labels, 2 for the two
                        // pay-on-delivery labels, and 0 for anything else.
                        if (_nRow["p_shippingFeeType"].ToString() == "선불" || _nRow["p_shippingFeeType"].ToString() == "선결제")
                        {
                            iFreightTerm = 1;
                        }
                        else if (_nRow["p_shippingFeeType"].ToString() == "착불" || _nRow["p_shippingFeeType"].ToString() == "후결제")
                        {
                            iFreightTerm = 2;
                        }
                        else
                        {
                            iFreightTerm = 0;
                        }
                        _dtRowSaleDet["freight_term"] = iFreightTerm;  // 운임조건
                        break;
                    case 3:
                        _dtRowSaleDet["consignee_name"] = _nRow["rcvrNm"].ToString();
                        _dtRowSaleDet["consignee_zipcode"] = _nRow["rcvrMailNo"].ToString();
                        _dtRowSaleDet["consignee_addr_m"] = _nRow["rcvrBaseAddr"].ToString();
                        _dtRowSaleDet["consignee_addr_d"] = _nRow["rcvrDtlsAddr"].ToString();
                        _dtRowSaleDet["consignee_telno"] = _nRow["rcvrTlphn"].ToString();
                        _dtRowSaleDet["consignee_hpno"] = _nRow["rcvrPrtblNo"].ToString();
                        _dtRowSaleDet["transport_msg"] = KorPad(_nRow["ordDlvReqCont"].ToString(), 100, false).Trim();
                        _dtRowSaleDet["tracking_number"] = _nRow["invcNo"].ToString();

                        // For 11st, dlvCstType "01" maps to 1 and "02" maps to 2; any other code
                        // gives 0.
                        if (_nRow["dlvCstType"].ToString() == "01")
                        {
                            iFreightTerm = 1;
                        }
                        else if (_nRow["dlvCstType"].ToString() == "02")
                        {
                            iFreightTerm = 2;
                        }
                        else
                        {
                            iFreightTerm = 0;
                        }

                        _dtRowSaleDet["freight_term"] = iFreightTerm;  // 운임조건
                        break;
                }
            }

            //마법관련
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            // cost_self is filled only when the table has that column, using the buy price for the
            // product and the master's ocode.
            if (_dtRowSaleDet.Table.Columns.Contains("cost_self"))
            {
                _dtRowSaleDet["cost_self"] =
                    ((DbObject.SaleDetTable)_dbSaleDet).selectBuyprice(int.Parse(_dtRowSaleDet["pcode"].ToString()), int.Parse(_dtRowSaleMst["ocode"].ToString()));
            }

            //저장진행
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow[ORDER_ID_KEY].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow[ORDER_ID_KEY].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            if (_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false) == false)
            {
                return false;
            }

            return true;
        }

        #endregion ◆ 일괄처리

    }
}
