/*
 * Turns open-market orders into sale-detail rows and receipt records, and undoes them.
 * ExportToSaleDetail_Etc builds one extra sale-detail line, adds shipping data by site when the
 * delivery add-on is on, then validates and inserts it. SaleDelRollBack deletes a sale master's
 * details, removes the master once it has no details left, and deletes the site's order-link row
 * for the current i_OmKey. SaveRecv fills a receive row from the template that LoadDataReceipt
 * puts in m_dtTableRecTemp, so LoadDataReceipt must run first. SaveRecv first calls
 * SetReceiptCode, which finds or creates the office's open-market payment codes and caches their
 * code, name and fee in fields.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;

using MjWpfControls;
using MjLib;
using MjLib.Email;

using J3Main.DbObject;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using DevExpress.Utils;

namespace J3Main
{
    /// <summary>
    /// OMOrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMOrderManageUC : MdiChildCommon
    {
        #region ExportToSaleDetail_Etc
        /// <summary>
        /// Writes one line with quantity 1 and price _dPrice into _dtRowSaleDet, tied to the
        /// master's midx, then validates and inserts it. It returns false if validation fails,
        /// after recording the error for the order through SetErrDataTable. It also returns false
        /// if InsertRow fails, but records nothing here in that case. The site label and the
        /// shipping-field mapping both depend on the i_SiteKey field.
        /// </summary>
        private bool ExportToSaleDetail_Etc(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, DbObject.TableBase _dbSaleDet, int _scode, string _sName, double _dPrice, DataRow _nRow_Cust)
        {
            double dQty, dPrice, dTotal, dSupply, dVat;
            double dDis = 0;

            double dCalCur_Supply = 0;
            double dCalCur_Vat = 0;
            double dCalCur_Total = 0;
            string strSubRemark = string.Empty;

            // Quantity is fixed at 1 and there is no discount, so dTotal always equals _dPrice;
            // for example _dPrice 3000 gives a total of 3000.
            dQty = 1;
            dPrice = _dPrice;
            dDis = 0;
            dTotal = dQty * dPrice - dDis;
            // This label starts the remark. For a site key other than NAVER, ELEVEN_ST or COUPANG
            // it stays empty, and the remark then begins with the bare suffix text.
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    strSubRemark = "스마트스토어";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    strSubRemark = "11번가";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    strSubRemark = "쿠팡";
                    break;
            }
            // The line is always taxed as NORMAL_TAX. Only the calculation mode comes from the
            // customer's vattype column, which must be convertible to an int.
            TaxType _tType = TaxType.NORMAL_TAX;
            TaxCalculateType _tCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // Splits dTotal into supply and VAT using the customer's calculation mode. Only the
            // supply and VAT outputs are stored; tot_amt keeps dTotal itself.
            FnPrice.GetPriceAmtVatByTotal(dTotal, dQty, _tType, _tCalType, out dCalCur_Total, out dCalCur_Supply, out dCalCur_Vat);

            // The master row must already carry its midx, since the detail copies it to link the
            // two rows.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = 1;
            _dtRowSaleDet["pname"] = _sName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = dQty;
            _dtRowSaleDet["price"] = dPrice;
            _dtRowSaleDet["sup_amt"] = dCalCur_Supply;
            _dtRowSaleDet["vat"] = dCalCur_Vat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = dTotal;

            _dtRowSaleDet["tax_type"] = (int)TaxType.NORMAL_TAX;
            // Box and bowl counts stay zero, so the whole quantity is recorded as pieces.
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = dQty;

            // The order id is read from the ORDER_ID_KEY column, so order 12345 on the NAVER site
            // ends the remark with "[12345]".
            _dtRowSaleDet["remarks"] = strSubRemark + "에서 넘어온 자료 [" + _nRow[ORDER_ID_KEY].ToString() + "]";
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.MJ_OPENMARKET;

            // Consignee, memo, tracking and freight columns are only set when the delivery add-on
            // is enabled. Otherwise they keep whatever the caller's row already holds.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                int iFreight_term = 0;
                switch (i_SiteKey)
                {
                    case (int)OMKey.CODE.NAVER:

                        // 네이버 스마트 스토어 주문_수령정보
                        _dtRowSaleDet["consignee_name"] = _nRow["p_s_name"].ToString();
                        _dtRowSaleDet["consignee_zipcode"] = _nRow["p_s_zipCode"].ToString();
                        _dtRowSaleDet["consignee_addr_m"] = _nRow["p_s_baseAddress"].ToString();
                        _dtRowSaleDet["consignee_addr_d"] = _nRow["p_s_detailedAddress"].ToString();
                        _dtRowSaleDet["consignee_telno"] = _nRow["p_s_tel1"].ToString();
                        _dtRowSaleDet["consignee_hpno"] = _nRow["p_s_tel2"].ToString();
                        // KorPad cuts the memo to at most 100 bytes in the default encoding
                        // without leaving half of a two-byte character. Trim then drops the
                        // padding spaces that KorPad adds to short memos.
                        _dtRowSaleDet["transport_msg"] = KorPad(_nRow["p_shippingMemo"].ToString(), 100, false).Trim();

                        // 네이버 상품_주문배송 정보
                        _dtRowSaleDet["tracking_number"] = _nRow["d_trackingNumber"].ToString();
                        // The fee-type text is compared exactly. Two values map to prepaid and two
                        // to collect-on-delivery; any other text, including empty, gives NONE.
                        if ((_nRow["p_shippingFeeType"].ToString() == "선불") || (_nRow["p_shippingFeeType"].ToString() == "선결제"))
                        {
                            iFreight_term = (int)FreightTerm.BEFORE_CODE;
                        }
                        else if ((_nRow["p_shippingFeeType"].ToString() == "착불") || (_nRow["p_shippingFeeType"].ToString() == "후결제"))
                        {
                            iFreight_term = (int)FreightTerm.AFTER_CODE;
                        }
                        else
                        {
                            iFreight_term = (int)FreightTerm.NONE;
                        }

                        _dtRowSaleDet["freight_term"] = iFreight_term;
                        break;


                    case (int)OMKey.CODE.ELEVEN_ST:

                        // 11번가 : 수취인 정보
                        _dtRowSaleDet["consignee_name"] = _nRow["rcvrNm"].ToString();            // 수취인명
                        _dtRowSaleDet["consignee_zipcode"] = _nRow["rcvrMailNo"].ToString();     // 우편번호
                        _dtRowSaleDet["consignee_addr_m"] = _nRow["rcvrBaseAddr"].ToString();     // 배송지
                        _dtRowSaleDet["consignee_addr_d"] = _nRow["rcvrDtlsAddr"].ToString();     // 상세 배송지
                        _dtRowSaleDet["consignee_telno"] = _nRow["rcvrTlphn"].ToString();            // 배송지 연락처
                        _dtRowSaleDet["consignee_hpno"] = _nRow["rcvrPrtblNo"].ToString();        // 수취인 휴대폰
                        _dtRowSaleDet["transport_msg"] = KorPad(_nRow["ordDlvReqCont"].ToString(), 100, false).Trim();         // 배송 요청 메시지

                        // SaleDet 상품_주문배송 정보
                        _dtRowSaleDet["tracking_number"] = _nRow["invcNo"].ToString();         // 운송장번호
                        // Only the exact codes "01" and "02" are recognised, so a value such as
                        // "1" falls through to NONE.
                        if ((_nRow["dlvCstType"].ToString() == "01"))
                        {
                            iFreight_term = (int)FreightTerm.BEFORE_CODE;
                        }
                        else if ((_nRow["dlvCstType"].ToString() == "02"))
                        {
                            iFreight_term = (int)FreightTerm.AFTER_CODE;
                        }
                        else
                        {
                            iFreight_term = (int)FreightTerm.NONE;
                        }

                        _dtRowSaleDet["freight_term"] = iFreight_term;
                        break;

                    // No shipping columns are filled for COUPANG, so consignee fields and
                    // freight_term keep the caller's values.
                    case (int)OMKey.CODE.COUPANG:
                        break;


                }

            }

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            // Validation runs in ADDNEW mode. The error text includes the orderer name and, when
            // available, the table's own validation message.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 매출등록시 유효성점검실패");
                }
                return false;
            }

            // The master row is passed along with the detail row. A failure here returns false
            // without calling SetErrDataTable.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
                return false;

            return true;
        }
        #endregion

        #region 매출반품
        /// <summary>
        /// Rolls back one imported sale identified by master index _iNidx. A null query result
        /// aborts with nothing deleted. No detail rows means only the empty master and the
        /// order-link row are removed. Otherwise every detail is deleted first, then the master if
        /// nothing remains, then the link row.
        /// </summary>
        private void SaleDelRollBack(DataRow _nRow, int _iNidx)
        {
            string strQuery = string.Empty;
            bool bDelMaster = false;
            DataTable dtNew = null;
            // Joins sale_m to sale_d, so a master without detail rows returns an empty table; that
            // is what selects the master-only path.
            strQuery = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            strQuery = strQuery + " FROM sale_m AS a";
            strQuery = strQuery + " INNER JOIN sale_d AS b ON a.midx = b.midx";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " b.midx = " + _iNidx;
            dtNew = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtNew == null)
                return;
            if (dtNew.Rows.Count == 0)
            {
                bDelMaster = true;
            }
            SaleMstTable dbMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            string strTable = string.Empty;
            // The order-link table depends on the i_SiteKey field, not on a parameter, so the
            // control must already be set to the site being rolled back.
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    strTable = "om_naver_ord_m";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    strTable = "om_11st_ord_m";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    strTable = "om_coupang_sale_m";
                    break;
            }

            if (bDelMaster)
            {
                // The detail count is read again from sale_d, and the master is deleted only if it
                // still has no detail rows.
                if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx, true) == 0)
                {
                    dbMst.DeleteEmptyMaster(_iNidx);
                }

                // Only the link row for this midx and the current i_OmKey is deleted; rows with
                // other om_key values for the same midx stay.
                strQuery = "DELETE FROM " + strTable;
                strQuery = strQuery + " WHERE";
                strQuery = strQuery + " midx = " + _iNidx;
                strQuery = strQuery + " AND om_key = " + i_OmKey;
                GVar.Db.ExecuteNonQuerySilent(strQuery);
                return;
            }

            // Each detail is deleted by its midx and seq, both passed as strings.
            for (int i = 0; i < dtNew.Rows.Count; i++)
            {
                dbDet.DeleteRow("" + _iNidx, "" + dtNew.Rows[i]["seq"], true);
            }
            // If any detail is still present after the loop, the master is kept, but the link row
            // below is deleted anyway.
            if (GVar.Db.GetRowCount("sale_d", "midx = " + _iNidx, true) == 0)
            {
                dbMst.DeleteEmptyMaster(_iNidx);
            }

            strQuery = "DELETE FROM " + strTable;
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " midx = " + _iNidx;
            strQuery = strQuery + " AND om_key = " + i_OmKey;
            GVar.Db.ExecuteNonQuerySilent(strQuery);
        }
        #endregion

        #region 미수금등록
        /// <summary>
        /// Records the payment received for sale master _iSaleKey from customer row _nRow_Cust.
        /// LoadDataReceipt must have filled m_dtTableRecTemp; if it is null, the method returns
        /// after SetReceiptCode without recording anything. _DestDate is used only when the order
        /// row has no usable payment date.
        /// </summary>
        private void SaveRecv(int _iSaleKey, int _iSiteKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0)
        {

            RecvPayTable dbRecvPay = new RecvPayTable(GVar.Db);
            DataTable dtNew = null;
            // Refreshes the cached card, virtual-account and transfer codes for the customer's
            // office. The card branch further down reads m_dShopCardFee and m_sShopCardCode set
            // here. This call may insert new credit_card rows.
            SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

            string strQuery = string.Empty;

            double dSavePoint = 0;
            string strBankCode = string.Empty;
            string strBankName = string.Empty;
            string strOrderName = string.Empty;

            string strColDealDe = string.Empty;
            string strColDealType = string.Empty;
            double dFee = 0;
            double dDealAmt = 0;
            // Picks the order-row columns for payment date and payment means. ELEVEN_ST sets no
            // means column, and the code below never reads one for ELEVEN_ST or COUPANG.
            switch (_iSiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    strColDealDe = "o_paymentDate";
                    strColDealType = "o_paymentMeans";
                    strOrderName = "스마트스토어";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    strColDealDe = "ordStlEndDt";
                    strOrderName = "11번가";

                    break;
                case (int)OMKey.CODE.COUPANG:
                    strColDealDe = "paidAt";  // 결제일
                    strColDealType = "refer";
                    strOrderName = "쿠팡";
                    break;
            }

            // In monthly sync the amount is read from the order row: p_totalPaymentAmount for
            // NAVER, ordSumAmt for ELEVEN_ST. COUPANG, and any other site, stays 0 in this mode.
            if (m_iSyncType == (int)eSyncType.Monthly)
            {
                if (_iSiteKey == (int)OMKey.CODE.NAVER)
                {
                    dDealAmt = Double.Parse(nRow["p_totalPaymentAmount"].ToString());
                }
                else if (_iSiteKey == (int)OMKey.CODE.ELEVEN_ST)
                {
                    dDealAmt = Double.Parse(nRow["ordSumAmt"].ToString());
                }

            }
            else
            {
                // Otherwise the amount is the sum of the sale's detail totals, with IFNULL giving
                // 0 when there are none. For example, details of 10000 and 2500 give 12500.
                strQuery = "";
                strQuery = "SELECT";
                strQuery = strQuery + " IFNULL(SUM(a.tot_amt),0) AS tot_amt ";
                strQuery = strQuery + " FROM sale_d AS a";
                strQuery = strQuery + " WHERE";
                strQuery = strQuery + " a.midx = " + _iSaleKey;

                dDealAmt = Double.Parse(GVar.Db.ExecuteScalar(strQuery, true));
            }


            // The bank-account prompt applies only to Naver bank-deposit orders, and only while
            // the option is enabled. The site is checked first: 11st leaves strColDealType empty.
            if (_iSiteKey == (int)OMKey.CODE.NAVER &&
                nRow[strColDealType].ToString().Contains("무통장입금") &&
                bool.Parse(m_cfgForm.GetValue("오픈마켓_무통장입금계좌", "False"))
                )
            {
                // With no stored account, the user is asked once. Answering No switches the option
                // off, so later orders skip this prompt and are recorded as cash.
                if (m_cfgForm.GetValue("오픈마켓_입금계좌코드", "") == string.Empty)
                {
                    if (MsgBox.ShowYesNo("무통장 입금된 내역이 있습니다. \r계좌를 선택하시겠습니까? \r( ※ 계좌선택하지 않을 시 현금으로 입금 등록)", 
                                            "계좌선택", false) == MessageBoxResult.No)
                    {
                        m_cfgForm.SetValue("오픈마켓_무통장입금계좌", "False");
                    }
                    else
                    {
                        //계좌선택
                        BankbookFindWindow.Params _fp = new BankbookFindWindow.Params(string.Empty);
                        _fp.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()); // 해당 대표자의 계좌들만 가져옴(20170104 추가)
                        _fp.IsAllowAddNew = true;
                        // If the user cancels, or the window returns nidx -1, strBankCode stays
                        // empty and the payment falls back to cash below. A real choice is saved
                        // to the form config so later orders reuse it without asking.
                        DataRow _nRowSelectedRow = DbObject.TableBase.ShowFindWindow(new DbObject.BankbookTable.DataFind(), _fp, Window.GetWindow(this));
                        if (_nRowSelectedRow != null && _nRowSelectedRow["nidx"].ToString() != "-1")
                        {
                            strBankCode = _nRowSelectedRow["nidx"].ToString();
                            strBankName = _nRowSelectedRow["name"].ToString();
                            m_cfgForm.SetValue("오픈마켓_입금계좌코드", strBankCode);
                            m_cfgForm.SetValue("오픈마켓_입금계좌명", strBankName);
                        }
                    }
                }
                else
                {
                    // A previously stored account is reused for every bank-deposit order.
                    strBankCode = m_cfgForm.GetValue("오픈마켓_입금계좌코드", "");
                    strBankName = m_cfgForm.GetValue("오픈마켓_입금계좌명", "");
                }
            }

            strQuery = string.Empty;
            // The template is copied so that m_dtTableRecTemp itself stays unchanged for the next
            // call.
            if (m_dtTableRecTemp != null)
            {
                dtNew = m_dtTableRecTemp.Copy();
            }
            if (dtNew == null)
                return;

            // The template query returns no rows, so the row GetNewRow adds is row 0.
            // AcceptChanges marks it Unchanged before the field assignments start.
            dbRecvPay.GetNewRow(dtNew);
            dtNew.Rows[0].AcceptChanges();
            DataRow nRowNew = dtNew.Rows[0];

            // Get_cur returns the customer's current receivable minus this amount, as a string.
            DbObject.TableBase.ChangedAssign(nRowNew, "cur_recvbl", Get_cur(_nRow_Cust["code"].ToString(), dDealAmt));
            DbObject.TableBase.ChangedAssign(nRowNew, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));

            // A null or all-zero payment date falls back to _DestDate. Otherwise only the date
            // part is kept, in yyyy-MM-dd form.
            if (nRow[strColDealDe] == DBNull.Value || nRow[strColDealDe].ToString() == "0000-00-00 00:00:00")
            {
                DbObject.TableBase.ChangedAssign(nRowNew, "dealdate", _DestDate);
            }
            else
            {
                DbObject.TableBase.ChangedAssign(nRowNew, "dealdate", Convert.ToDateTime(nRow[strColDealDe].ToString()).ToString("yyyy-MM-dd"));
            }

            DbObject.TableBase.ChangedAssign(nRowNew, "ccode", int.Parse(_nRow_Cust["code"].ToString()));

            DbObject.TableBase.ChangedAssign(nRowNew, "gcode", 0);
            // ELEVEN_ST and COUPANG are always recorded as cash. For other sites, text containing
            // 카드 means credit card, a bank deposit with a chosen account means bankbook, and
            // anything else means cash. The card test comes first, so text matching both is
            // treated as card.
            if (_iSiteKey == (int)OMKey.CODE.ELEVEN_ST || _iSiteKey == (int)OMKey.CODE.COUPANG)
            {
                DbObject.TableBase.ChangedAssign(nRowNew, "dealtype", (int)PaymentType.CASH);
            }
            else
            {
                if (nRow[strColDealType].ToString().Contains("카드"))
                {
                    DbObject.TableBase.ChangedAssign(nRowNew, "dealtype", (int)PaymentType.CREDIT_CARD);
                }
                else if ((nRow[strColDealType].ToString().Contains("무통장입금")) && strBankCode != string.Empty)
                {
                    DbObject.TableBase.ChangedAssign(nRowNew, "dealtype", (int)PaymentType.BANK_BOOK);
                }
                else
                {
                    DbObject.TableBase.ChangedAssign(nRowNew, "dealtype", (int)PaymentType.CASH);
                }

                // Points are only computed for card (rule THIRD) and bankbook (rule FIRST)
                // payments; cash leaves dSavePoint at 0. The card fee and code come from the
                // fields set by SetReceiptCode. The bankbook fee is dFee, which is never changed
                // from 0.
                if (nRow[strColDealType].ToString().Contains("카드"))
                {
                    dSavePoint = GetSavePoint(_nRow_Cust["code"].ToString(), dDealAmt, (int)CustSavePointRule.THIRD);
                    DbObject.TableBase.ChangedAssign(nRowNew, "fee", m_dShopCardFee);
                    DbObject.TableBase.ChangedAssign(nRowNew, "card_code", m_sShopCardCode);
                    DbObject.TableBase.ChangedAssign(nRowNew, "subcode", m_sShopCardCode);
                    DbObject.TableBase.ChangedAssign(nRowNew, "submemo", m_sShopCardText);
                }
                else if (nRow[strColDealType].ToString().Contains("무통장입금") && strBankCode != string.Empty)
                {
                    dSavePoint = GetSavePoint(_nRow_Cust["code"].ToString(), dDealAmt, (int)CustSavePointRule.FIRST);
                    DbObject.TableBase.ChangedAssign(nRowNew, "fee", dFee);
                    DbObject.TableBase.ChangedAssign(nRowNew, "bankbook_code", strBankCode);
                    DbObject.TableBase.ChangedAssign(nRowNew, "subcode", strBankCode);
                    DbObject.TableBase.ChangedAssign(nRowNew, "submemo", strBankName);
                }
            }



            // Amount and total are both the full deal amount, with no discount and no points used.
            DbObject.TableBase.ChangedAssign(nRowNew, "amount", dDealAmt);
            DbObject.TableBase.ChangedAssign(nRowNew, "dc", 0);
            DbObject.TableBase.ChangedAssign(nRowNew, "usepoint", 0);
            DbObject.TableBase.ChangedAssign(nRowNew, "total", dDealAmt);
            DbObject.TableBase.ChangedAssign(nRowNew, "savepoint", dSavePoint);

            DbObject.TableBase.ChangedAssign(nRowNew, "charge_code", _iCharge_code);
            DbObject.TableBase.ChangedAssign(nRowNew, "remarks", "오픈마켓[" + strOrderName + "] 주문번호 : " + nRow[ORDER_ID_KEY].ToString());

            // dealidx links this receipt back to sale master _iSaleKey.
            DbObject.TableBase.ChangedAssign(nRowNew, "dealidx", _iSaleKey);
            DbObject.TableBase.ChangedAssign(nRowNew, "input_type", DataInputPath.BASIC);

            DbObject.TableBase.ChangedAssign(nRowNew, "data_creator", GVar.LoginUser.UserCode);
            DbObject.TableBase.ChangedAssign(nRowNew, "data_creator_name", GVar.LoginUser.UserName);
            DbObject.TableBase.ChangedAssign(nRowNew, "data_updater", GVar.LoginUser.UserCode);
            DbObject.TableBase.ChangedAssign(nRowNew, "data_updater_name", GVar.LoginUser.UserName);

            ///////////// DB에 Insert ///////////// 
            if (dbRecvPay.InsertRow_Biz(nRowNew, true, BizMode.SALE, false))
            {
                // SetAccount is only called after a successful insert; a failed insert is dropped
                // without a message.
                dbRecvPay.SetAccount(GVar.Db, dtNew, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// Loads the receive-table column layout into m_dtTableRecTemp for SaveRecv. The field is
        /// cleared first, so a failed load leaves it null and SaveRecv then records nothing.
        /// </summary>
        private void LoadDataReceipt()
        {
            m_dtTableRecTemp = null;

            // The nidx -1 filter is expected to match no rows, since SaveRecv treats row 0 as the
            // row it adds. The two balance aliases are net values of opposite sign; for example
            // arrear 300 and receivable 1000 give cur_arrear -700 and cur_recvbl 700.
            string strQuery = " select "
                                + " m.nidx, "
                                + " m.dealdate, "
                                + " m.ocode, "
                                + " m.ccode, "
                                + " c.comp_alias, "
                                + " c.comp_name, "
                                + " m.amount, "
                                + " m.total, "
                                + " m.dc, "
                                + " m.dealtype, "
                                + " m.fee, "
                                + " m.subcode, "
                                + " m.submemo, "
                                + " m.expiredate, "
                                + " m.charge_code, "
                                + " e3.name as charge_name, "
                                + " m.remarks, "
                                + " m.dealidx, "
                                + " m.input_type, "
                                + " m.billnote_code, "
                                + " bi.code as billnote_name, "
                                + " m.card_code, "
                                + " cc.name as card_name, "
                                + " m.bankbook_code, "
                                + " bb.name as bank_name, "
                                + " m.`savepoint`, "
                                + " m.usepoint, "
                                + " m.amount + m.dc + m.usepoint as oldtot, "
                                + " m.usepoint - m.`savepoint` as oldpoint, "
                                + " m.gcode, "
                                + " ct.const_name as const_name, "
                                + " m.accountbook_code, "
                                + " m.data_creator, "
                                + " e2.name as data_creator_name, "
                                + " m.data_updater, "
                                + " e3.name as data_updater_name, "
                                + " m.data_updated, "
                                + " m.data_created, "
                                + " c.cur_arrear - c.cur_recvbl as cur_arrear, "
                                + " c.cur_recvbl - c.cur_arrear  as cur_recvbl, "
                                + " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype "
                                + " from receive as m "
                                + " inner join customers as c on m.ccode = c.code "
                                + " left join employees as e1 on m.data_updater = e1.code "
                                + " left join employees as e2 on m.data_creator = e2.code "
                                + " left join employees as e3 on m.charge_code = e3.code "
                                + " LEFT JOIN billnote as bi ON m.billnote_code = bi.code "
                                + " LEFT JOIN credit_card as cc on m.card_code = cc.nidx "
                                + " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx "
                                + " LEFT JOIN constrt as ct ON m.gcode = ct.code "
                                + " where m.nidx = -1 ";

            m_dtTableRecTemp = GVar.Db.GetDataTable(strQuery, true, false);
        }

        /// <summary>
        /// Returns text as exactly length bytes in Encoding.Default, padded with spaces on the
        /// right, or on the left when isLeftPad is set, or cut to length. For example, "ab" with
        /// length 5 gives "ab   " or "   ab". A length of 0 returns an empty string, and an
        /// encoding failure also returns an empty string.
        /// </summary>
        private string KorPad(string text, int length, bool isLeftPad)
        {
            if (length == 0)
            {
                return "";
            }

            byte[] _b1 = null; // 원본 
            byte[] _b2 = new byte[length]; // 패딩후.

            string returnValue;
            // Every byte starts as the encoded space, so unused positions end up as padding.
            for (int i = 0; i < _b2.Length; i++)
            {
                _b2[i] = Encoding.Default.GetBytes(" ")[0];
            }

            // Null text yields a string of length spaces rather than an empty string.
            if (text == null)
            {
                return Encoding.Default.GetString(_b2, 0, _b2.Length);
            }
            else
            {
                try
                {
                    _b1 = Encoding.Default.GetBytes(text);
                }
                catch (Exception)
                {
                    return "";
                }
            }

            if (_b1.Length <= length)
            {
                if (isLeftPad)
                {
                    Array.Copy(_b1, 0, _b2, length - _b1.Length, _b1.Length);
                }
                else
                {
                    Array.Copy(_b1, 0, _b2, 0, _b1.Length);
                }
            }
            else
            {
                // Counts the run of high-bit bytes ending at the last kept byte. An odd count
                // means that byte starts a two-byte character whose second byte would be cut off.
                // For bytes A,H1,L1,H2,L2 and length 2, the scan counts H1 and stops at A, giving
                // 1, so H1 becomes a space. This only works when every byte of a multi-byte
                // character has its high bit set.
                int iSelLength = 0;
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((_b1[i] & 0x80) == 0) break;
                    iSelLength++;
                }

                if (iSelLength % 2 == 1)
                {
                    _b1[length - 1] = Encoding.Default.GetBytes(" ")[0];
                }

                Array.Copy(_b1, 0, _b2, 0, length);
            }

            try
            {
                returnValue = Encoding.Default.GetString(_b2, 0, _b2.Length);

            }
            catch (Exception)
            {
                return "";
            }

            return returnValue;

        }

        /// <summary>
        /// 외상 잔액 구하기
        /// </summary>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_dTotal">금액</param>
        /// <returns></returns>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string strQuery;
            double dCur = 0.0;
            strQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
            strQuery = strQuery + " WHERE code = " + int.Parse(_ccode);

            DataTable dtTemp = GVar.Db.GetDataTable(strQuery, true, false);
            // With no matching customer the result is "0". Otherwise it is cur_recvbl minus
            // _dTotal; for example 50000 minus 12500 gives "37500". _ccode must parse as an int.
            if (dtTemp.Rows.Count > 0)
            {
                dCur = double.Parse(dtTemp.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }
            return dCur.ToString();
        }

        /// <summary>
        /// Clears all nine cached payment-code fields, then for each of the three named credit_card
        /// entries with biztype 1 in office _iOcode, caches nidx, name and fee from the first
        /// match. A missing entry is created through InsertReceiptCode with type 0, 1 or 2. Because
        /// the fields are cleared first, a failed creation leaves them empty and zero.
        /// </summary>
        private void SetReceiptCode(int _iOcode)
        {
            string strQuery = string.Empty;
            DataTable dtTemp = null;

            m_sShopCardCode = string.Empty;
            m_sShopCardText = string.Empty;
            m_dShopCardFee = 0;

            m_sShopVirtualCode = string.Empty;
            m_sShopVirtualText = string.Empty;
            m_dShopVirtualFee = 0;

            m_sShopTransCode = string.Empty;
            m_sShopTransText = string.Empty;
            m_dShopTransFee = 0;

            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode;
            strQuery = strQuery + " AND a.biztype = 1 ";
            strQuery = strQuery + " AND a.name = '오픈마켓카드'";
            dtTemp = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTemp != null)
            {
                if (dtTemp.Rows.Count > 0)
                {
                    m_sShopCardCode = dtTemp.Rows[0]["nidx"].ToString();
                    m_sShopCardText = dtTemp.Rows[0]["name"].ToString();
                    m_dShopCardFee = Double.Parse(dtTemp.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 0);
            }

            dtTemp = null;

            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode;
            strQuery = strQuery + " AND a.biztype = 1 ";
            strQuery = strQuery + " AND a.name = '오픈마켓가상계좌'";

            dtTemp = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTemp != null)
            {
                if (dtTemp.Rows.Count > 0)
                {
                    m_sShopVirtualCode = dtTemp.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = dtTemp.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = Double.Parse(dtTemp.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 1);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 1);
            }

            dtTemp = null;

            strQuery = "";
            strQuery = "SELECT a.*";
            strQuery = strQuery + " FROM credit_card AS a";
            strQuery = strQuery + " WHERE";
            strQuery = strQuery + " a.ocode = " + _iOcode;
            strQuery = strQuery + " AND a.biztype = 1 ";
            strQuery = strQuery + " AND a.name = '오픈마켓계좌이체'";

            dtTemp = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTemp != null)
            {
                if (dtTemp.Rows.Count > 0)
                {
                    m_sShopTransCode = dtTemp.Rows[0]["nidx"].ToString();
                    m_sShopTransText = dtTemp.Rows[0]["name"].ToString();
                    m_dShopTransFee = Double.Parse(dtTemp.Rows[0]["fee"].ToString());
                }
                else
                {
                    InsertReceiptCode(_iOcode, 2);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 2);
            }

        }

        /// <summary>
        /// Creates one named payment-code row in credit_card for the office from an empty template,
        /// and on success caches its nidx with a fee of 0. A type other than 0, 1 or 2 inserts a
        /// row with no name set and caches nothing.
        /// </summary>
        private void InsertReceiptCode(int _iOcode, int _iType) //_itype = 0 : 카드, 1: 가상계좌, 2:계좌이체
        {
            string strQuery = string.Empty;
            DbObject.CreditCardTable dbCard = new DbObject.CreditCardTable(GVar.Db);
            DataTable dtTemp = null;

            strQuery = " select ";
            strQuery = strQuery + " a.nidx, ";
            strQuery = strQuery + " a.ocode, ";
            strQuery = strQuery + " a.biztype, ";
            strQuery = strQuery + " a.name,";
            strQuery = strQuery + " a.cardnumber,";
            strQuery = strQuery + " a.fee,";
            strQuery = strQuery + " a.setday,";
            strQuery = strQuery + " a.remarks,";
            strQuery = strQuery + " a.hidden,";
            strQuery = strQuery + " a.data_created,";
            strQuery = strQuery + " a.data_creator,";
            strQuery = strQuery + " a.data_updated,";
            strQuery = strQuery + " a.data_updater,";
            strQuery = strQuery + " c.name as data_creator_name,";
            strQuery = strQuery + " d.name as data_updater_name";
            // The extra columns are only selected with the card-report add-on, matching the
            // cardcode assignment further down.
            if (GVar.ConfigDB.AddonCardBuyReport)
            {
                strQuery = strQuery + ", a.aType, a.loginType, a.abCert, a.abCertPass, a.abID, a.abPwd"; ;
                strQuery = strQuery + ", a.uIDNum, a.sToMemo, a.drive, a.sbType, a.resultType, a.edate, a.cardcode";
            }
            strQuery = strQuery + " from ";
            strQuery = strQuery + " credit_card a ";
            strQuery = strQuery + " left join employees c on a.data_creator = c.code";
            strQuery = strQuery + " left join employees d on a.data_updater = d.code";
            strQuery = strQuery + " WHERE a.nidx = -1";

            dtTemp = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTemp != null)
            {
                dbCard.GetNewRow(dtTemp);

                DataRow nRow = dtTemp.Rows[0];
                DbObject.TableBase.ChangedAssign(nRow, "ocode", _iOcode);
                DbObject.TableBase.ChangedAssign(nRow, "biztype", 1);
                if (_iType == 0)
                {
                    DbObject.TableBase.ChangedAssign(nRow, "name", "오픈마켓카드");
                }
                else if (_iType == 1)
                {
                    DbObject.TableBase.ChangedAssign(nRow, "name", "오픈마켓가상계좌");
                }
                else if (_iType == 2)
                {
                    DbObject.TableBase.ChangedAssign(nRow, "name", "오픈마켓계좌이체");
                }

                DbObject.TableBase.ChangedAssign(nRow, "remarks", "오픈마켓전용 [카드/가상계좌/계좌이체] 코드값");
                DbObject.TableBase.ChangedAssign(nRow, "data_creator", GVar.LoginUser.UserCode);
                DbObject.TableBase.ChangedAssign(nRow, "data_creator_name", GVar.LoginUser.UserName);
                DbObject.TableBase.ChangedAssign(nRow, "data_updater", GVar.LoginUser.UserCode);
                DbObject.TableBase.ChangedAssign(nRow, "data_updater_name", GVar.LoginUser.UserName);
                if (GVar.ConfigDB.AddonCardBuyReport)
                {
                    DbObject.TableBase.ChangedAssign(nRow, "cardcode", DBNull.Value); // 추가한경우 pk 키 중복 오류 처리용( insert 에 cardcode 필드는 미 지정되기 때문에 수정해서 넣음 )

                }
                // AcceptChanges runs after the assignments and before InsertRow, so the row is
                // Unchanged when it is inserted.
                nRow.AcceptChanges();

                // The cached code is read from nRow after InsertRow returns, so it depends on the
                // insert writing the new nidx back into the row.
                if (dbCard.InsertRow(nRow, true))
                {
                    if (_iType == 0)
                    {
                        m_sShopCardCode = nRow["nidx"].ToString();
                        m_sShopCardText = "오픈마켓카드";
                        m_dShopCardFee = 0;
                    }
                    else if (_iType == 1)
                    {
                        m_sShopVirtualCode = nRow["nidx"].ToString();
                        m_sShopVirtualText = "오픈마켓가상계좌";
                        m_dShopVirtualFee = 0;
                    }
                    else if (_iType == 2)
                    {
                        m_sShopTransCode = nRow["nidx"].ToString();
                        m_sShopTransText = "오픈마켓계좌이체";
                        m_dShopTransFee = 0;
                    }
                }
            }
        }

        #endregion
    }


}
