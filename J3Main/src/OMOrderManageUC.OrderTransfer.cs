/*
 * Converts marketplace orders fetched for the NAVER, ELEVEN_ST and COUPANG site keys into sales
 * order masters and detail lines, and undoes that work when a later step fails. TransOrdMain
 * drives one order through these steps: pick the order date, map marketplace products to internal
 * products through a site validator, create the master with ExportToOrdMaster, write one line per
 * mapped product with ExportToOrdDetail and shipping lines with ExportToOrdDetail_Etc, write the
 * link row, then push a status change back to the marketplace. Failures in the line and status
 * steps go through OrdDelRollBack, which deletes the lines, the empty master and the link row for
 * that master's midx and the current i_OmKey. The shared field i_SiteKey selects column names,
 * labels and tables in every method here. The file also lists unmapped products for the selected
 * grid rows and holds button handlers that call TransMain or TransDel after an INPUT authority
 * check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// OMOrderManageUC.xaml에 대한 상호 작용 논리입니다.
    /// </summary>
    public partial class OMOrderManageUC : MdiChildCommon
    {
        #region 메서드

        /// <summary>
        /// Converts one fetched marketplace order into a sales order master plus detail lines,
        /// links it in the marketplace sync table, and pushes a status change back to the
        /// marketplace. Returns false when mapping, master creation, a detail insert or the final
        /// status push fails; a failed status push is logged and rolled back.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust)
        {

            // Set to true when this call creates the master. It later decides whether the source
            // row is copied into the site's back table, and whether that copy is removed again
            // after a failed status push.
            bool
                _needInsertSale_flag = false;


            // Starts as the caller's date. When _IDateType is 1 it is replaced by the
            // marketplace's own order timestamp, and that date goes to the master and to the
            // customer price lookup in ExportToOrdDetail.
            DateTime
                dtTargetDate = _destDate;

            // Holds the result of ExportToOrdMaster. -1 means the master could not be created; any
            // other value is passed to OrdDelRollBack, which treats it as the master's midx.
            int
                _iRow = -1;

            DataTable
                _dtRowProds = null;


            // Line sequence counter. It is incremented before each line is built, so the first
            // line gets seq 1. Product and shipping lines share this numbering, and the value
            // after the product loop also counts how many product lines were written.
            int
                _OrdSeq = 0;

            // DateTime.ParseExact throws a FormatException when the stored text does not match
            // "yyyy-MM-dd HH:mm:ss" exactly. A site key that is not listed keeps _destDate.
            if (_IDateType == 1)//날짜기준
            {
                switch (i_SiteKey)
                {
                    case (int)OMKey.CODE.NAVER:
                        dtTargetDate = DateTime.ParseExact(_nRow["o_orderDate"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                        break;
                    case (int)OMKey.CODE.ELEVEN_ST:
                        dtTargetDate = DateTime.ParseExact(_nRow["ordDt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                        break;
                    case (int)OMKey.CODE.COUPANG:
                        dtTargetDate = DateTime.ParseExact(_nRow["orderedAt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                        break;
                }
            }

            // Each validator fills _dtRowProds with the order's product rows and writes internal
            // product data into the detail_* columns. A false result stops the call before
            // anything is written to the database.
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    if (!GetProdValid_Naver(_nRow, out _dtRowProds))//매핑상품 체크
                    {
                        return false;
                    }
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    if (!GetProdValid_11st(_nRow, out _dtRowProds))
                    {
                        return false;
                    }
                    break;
                case (int)OMKey.CODE.COUPANG:
                    if (!GetProdValid_Coupang(_nRow, out _dtRowProds))
                    {
                        return false;
                    }
                    break;
            }

            DataRow
                _dtRowOrdMst = null;

            // _dtRowOrdMst starts as null, so every call builds a new master here and sets
            // _needInsertSale_flag.
            if (_dtRowOrdMst == null)
            {
                _needInsertSale_flag = true;

                SaleOrderMstTable
                    up_ordmt = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

                // The empty table only supplies the schema that GetNewRow needs to create a
                // correctly shaped master row.
                DataTable
                    _dtOrdMaster = GVar.Db.GetEmptyDataTable(up_ordmt.TableName);

                _dtRowOrdMst = up_ordmt.GetNewRow(_dtOrdMaster);
                // The first product row supplies the master's header values. If the validator
                // returned rows but none were mapped, the master created here is rolled back after
                // the line loop.
                _iRow = ExportToOrdMaster(up_ordmt, _dtRowOrdMst, _dtRowProds.Rows[0], dtTargetDate, _nRow_Cust["code"].ToString());
            }

            // No rollback is attempted here, because no master midx is known once creation has
            // failed.
            if (_iRow == -1)//신규생성한 주문주처리에서 오류가 발생하면...
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생!");
                return false;
            }


            SaleOrderDetTable
                ud_ord = null;

            DataTable
                _dtOrdDetail = null;

            // One detail table object and one empty table serve every line, product and shipping
            // alike. Each line gets its own fresh row from GetNewRow.
            ud_ord = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            _dtOrdDetail = GVar.Db.GetEmptyDataTable(ud_ord.TableName);

            // Collects the ids that need a marketplace status change. NAVER and ELEVEN_ST entries
            // each end with " ,", while COUPANG box ids are joined with a bare comma and have no
            // trailing separator.
            string order_id_str = String.Empty;

            for (int i = 0; i < _dtRowProds.Rows.Count; i++)
            {
                DataRow _dRow = _dtRowProds.Rows[i];

                // Rows that the validator could not map have no product code and are skipped; they
                // get neither a sequence number nor a line. A DBNull value also prints as an empty
                // string here.
                if (_dRow["detail_pcode"].ToString() != "")
                {
                    _OrdSeq++;

                    DataRow _dtRowOrdDet = ud_ord.GetNewRow(_dtOrdDetail);
                    if (!ExportToOrdDetail(_OrdSeq, _dRow, _dtRowOrdDet, _dtRowOrdMst, ud_ord, _nRow_Cust, dtTargetDate))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생!");

                        // A failing product line removes the lines written on earlier passes and
                        // the master through OrdDelRollBack, like the shipping-line failures below.
                        OrdDelRollBack(_nRow, _iRow);
                        return false;
                    }

                    switch (i_SiteKey)
                    {
                        case (int)OMKey.CODE.NAVER:
                            // Example: two product orders "A" and "B" that are not yet placed
                            // build the string "A ,B ,". The trailing comma is cut off before the
                            // push.
                            if (_dRow["p_placeOrderStatus"].ToString() != "OK")
                            {
                                order_id_str += _dRow["p_productOrderId"].ToString() + " ,";
                            }
                            break;
                        case (int)OMKey.CODE.ELEVEN_ST:
                            // ordNo is read per product line, so one order number can appear
                            // several times. Duplicates are removed before the status push.
                            if (_dRow["ordPrdStat"].ToString() != "301")//301은 결제완료상태
                            {
                                order_id_str += _dRow["ordNo"].ToString() + " ,";
                            }
                            break;
                        case (int)OMKey.CODE.COUPANG:

                            // Only COUPANG rows in the ACCEPT status contribute their shipment box
                            // id.
                            if (_dRow["status"].ToString() == "ACCEPT")
                            {
                                // A box id already in the list is skipped, and the comma is
                                // appended only together with a new id.
                                string _sBoxId = _dRow["shipmentBoxId"].ToString();
                                if (!order_id_str.Split(',').Contains(_sBoxId))
                                {
                                    if (order_id_str.Length > 0)
                                    {
                                        order_id_str += ",";
                                    }

                                    order_id_str += _sBoxId;
                                }

                            }
                            break;
                    }
                }
            }

            // Zero here means no product row carried a product code, for example when the
            // validator logged every product as unmapped. The master created above would otherwise
            // stay without lines, so it is rolled back.
            if (_OrdSeq == 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생!");
                OrdDelRollBack(_nRow, _iRow);
                return false;
            }

            // The stored setting is read with bool.Parse and defaults to "False" when absent. When
            // it is true, the base and regional shipping fees become separate lines. Example: two
            // product lines plus fees of 3000 and 2000 give seq 3 "배송비" 3000 and seq 4 "지역별배송비"
            // 2000.
            if (bool.Parse(m_cfgForm.GetValue("chkDivisionDelivery", "False")))//배송비가 제주도,전라도 추가금액 나누기
            {
                // Both fee amounts are read from the first product row only, and a zero fee
                // produces no line.
                if (GMod.ConvertToDouble(_dtRowProds.Rows[0][DELIVERY_KEY].ToString()) > 0)
                {
                    _OrdSeq++;
                    DataRow _dtRowOrdDet = ud_ord.GetNewRow(_dtOrdDetail);
                    if (!ExportToOrdDetail_Etc(_OrdSeq, _dtRowProds.Rows[0], _dtRowOrdDet, _dtRowOrdMst, ud_ord, "배송비", GMod.ConvertToDouble(_dtRowProds.Rows[0][DELIVERY_KEY].ToString()), _nRow_Cust))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생!");
                        OrdDelRollBack(_nRow, _iRow);
                        return false;
                    }
                }

                if (GMod.ConvertToDouble(_dtRowProds.Rows[0][REGION_DELIVERY_KEY].ToString()) > 0)
                {
                    _OrdSeq++;
                    DataRow _dtRowOrdDet = ud_ord.GetNewRow(_dtOrdDetail);
                    if (!ExportToOrdDetail_Etc(_OrdSeq, _dtRowProds.Rows[0], _dtRowOrdDet, _dtRowOrdMst, ud_ord, "지역별배송비", GMod.ConvertToDouble(_dtRowProds.Rows[0][REGION_DELIVERY_KEY].ToString()), _nRow_Cust))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["orderNo"].ToString() + "]자료 매출처리시 오류발생!");
                        OrdDelRollBack(_nRow, _iRow);
                        return false;
                    }
                }
            }
            else//배송비를 묶므로
            {
                // With the setting off, the two fees merge into a single "배송비" line. Example: 3000
                // + 2000 gives one line of 5000. When both fees are 0, no line is added.
                if (GMod.ConvertToDouble(_dtRowProds.Rows[0][DELIVERY_KEY].ToString()) + GMod.ConvertToDouble(_dtRowProds.Rows[0][REGION_DELIVERY_KEY].ToString()) > 0)
                {
                    _OrdSeq++;
                    DataRow _dtRowOrdDet = ud_ord.GetNewRow(_dtOrdDetail);
                    if (!ExportToOrdDetail_Etc(_OrdSeq, _dtRowProds.Rows[0], _dtRowOrdDet, _dtRowOrdMst, ud_ord, "배송비", GMod.ConvertToDouble(_dtRowProds.Rows[0][DELIVERY_KEY].ToString()) + GMod.ConvertToDouble(_dtRowProds.Rows[0][REGION_DELIVERY_KEY].ToString()), _nRow_Cust))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생!");
                        OrdDelRollBack(_nRow, _iRow);
                        return false;
                    }
                }
            }

            // Receives the site's back table, which collects the source rows that were turned into
            // orders.
            DataTable ovserdata = null;

            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    // Writes the om_naver_ord_m link row and marks the grid row as processed with
                    // ord_midx and order_trans.
                    InsertOrdSync_Naver(_dtRowOrdMst, _nRow);
                    ovserdata = m_dtTable_Naver_Back;
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    InsertOrdSync_11st(_dtRowOrdMst, _nRow);
                    ovserdata = m_dtTable_11st_Back;
                    break;
                case (int)OMKey.CODE.COUPANG:
                    // COUPANG uses the shared InsertOrdSync and passes its link table name
                    // explicitly.
                    InsertOrdSync("om_coupang_ord_m", _dtRowOrdMst, _nRow);
                    ovserdata = m_dtTable_Coupang_Back;
                    break;
            }

            if (_needInsertSale_flag)
            {
                // ImportRow appends a copy of the source row, including its current values, to the
                // back table.
                ovserdata.ImportRow(_nRow);
            }

            // When no id was collected, no marketplace call is made and the order counts as
            // transferred.
            if (!String.IsNullOrEmpty(order_id_str))
            {
                try
                {
                    switch (i_SiteKey)
                    {
                        case (int)OMKey.CODE.NAVER:
                            // Cuts off the final comma of the " ," separator before passing the
                            // list to the NAVER status update.
                            order_id_str = order_id_str.Substring(0, order_id_str.Length - 1);
                            m_modNaverApi.NaverOrderStatusUpdate(GVar.Db, order_id_str, false, false, i_OmKey);
                            break;
                        case (int)OMKey.CODE.ELEVEN_ST:
                            // Example: "100 ,100 ,200 ," becomes "100 ,100 ,200 ". After splitting
                            // and trimming, Distinct leaves "100" and "200", so each order number
                            // is handled once.
                            string[] strOrdNo = order_id_str.Substring(0, order_id_str.Length - 1).Split(',').Select(item => item.Trim()).Distinct().ToArray();
                            if (strOrdNo != null && strOrdNo.Length > 0)
                            {
                                foreach (string str in strOrdNo)
                                {
                                    // Every product row with that order number gets its own update
                                    // call. An addPrdNo of "0" is passed as the text "null".
                                    foreach (DataRow Drow in _dtRowProds.Select(string.Format("ordNo = {0}", str.ToString())))
                                    {
                                        m_mod11stApi.OrderStatusUpdate_11st(GVar.Db, Drow["ordNo"].ToString(), Drow["ordPrdSeq"].ToString(), Drow["addPrdYn"].ToString(), Drow["addPrdNo"].ToString() == "0" ? "null" : Drow["addPrdNo"].ToString(), Drow["dlvNo"].ToString(), false, true, i_OmKey);
                                    }
                                }
                            }
                            break;
                        case (int)OMKey.CODE.COUPANG:
                            String[] sheetId = order_id_str.Split(',');
                            // The comma-joined box ids become the array of sheet ids sent in one
                            // call.
                            m_modCoupangApi.UpdateOrderSheetReady(GVar.Db, false, i_OmKey, sheetId);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // The exception message is added to the error entry so the marketplace's
                    // reason appears in the error list.
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow[ORDER_ID_KEY].ToString() + "]자료 주문처리시 오류발생! " + ex.Message);
                    // After a failed marketplace update, the lines, master and link row just
                    // written are removed, along with the row copied into the back table, and the
                    // grid row is marked unprocessed again.
                    OrdDelRollBack(_nRow, _iRow);
                    _nRow["ord_midx"] = "";
                    _nRow["order_trans"] = "미처리";
                    _nRow.AcceptChanges();
                    if (_needInsertSale_flag)
                    {
                        // Removes the last row of the back table. This relies on the copy appended
                        // by ImportRow above still being the last row.
                        ovserdata.Rows.RemoveAt(ovserdata.Rows.Count - 1);
                    }
                    return false;
                }


            }

            // Reached once the lines and link row are written and the status push has either
            // succeeded or was not needed.
            return true;
        }

        /// <summary>
        /// Builds one sales order line from a mapped product row and inserts it under the master.
        /// It returns false when validation or the insert fails, and TransOrdMain then rolls the
        /// order back.
        /// </summary>
        private bool ExportToOrdDetail(int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DateTime _destDate)
        {
            string
                _pQty = string.Empty,
                _sSite = string.Empty;

            double
                _dSupAmt,
                _dVat,
                _dPrice,
                _dTotAmt;

            double _dOPrice = 0,
                _dUnitPrice = 0,
                _dDCPrice = 0;

            // Picks the quantity column and the site label used in the remarks text for the
            // current site key.
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    _pQty = "p_quantity";
                    _sSite = "스마트스토어";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    _pQty = "ordQty";
                    _sSite = "11번가";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    _pQty = "shippingCount";
                    _sSite = "쿠팡";
                    break;
            }

            // Despite its name, _dTotAmt holds the ordered quantity. double.Parse throws when that
            // column is blank or not numeric.
            _dTotAmt = double.Parse(_nRow[_pQty].ToString());

            double _dBoxQty = 0,
                _dBowlQty = 0,
                _dPceQty = 0;

            int _iPackQty = 0,
                _iBowlPackQty = 0;

            // With m_iSyncType 0, the marketplace's own prices and discounts are used. Any other
            // value prices the line from the internal customer price and sets the discount to 0.
            if (m_iSyncType == 0)
            {
                switch (i_SiteKey)
                {
                    case (int)OMKey.CODE.NAVER:
                        // Example: p_unitPrice 10000, p_optionPrice 1000, discount 2000 and
                        // quantity 2 give _dOPrice 11000 and a line total of 2 × 11000 − 2000 =
                        // 20000.
                        _dOPrice = double.Parse(_nRow["p_optionPrice"].ToString()) + double.Parse(_nRow["p_unitPrice"].ToString());
                        _dDCPrice = double.Parse(_nRow["p_productDiscountAmount"].ToString());
                        break;
                    case (int)OMKey.CODE.ELEVEN_ST:
                        _dOPrice = double.Parse(_nRow["ordAmt"].ToString());
                        _dDCPrice = double.Parse(_nRow["lstTmallDscPrc"].ToString()) + double.Parse(_nRow["lstSellerDscPrc"].ToString());
                        break;
                    case (int)OMKey.CODE.COUPANG:
                        _dOPrice = GMod.ConvertToDouble(_nRow["salesPrice"]);
                        _dDCPrice = GMod.ConvertToDouble(_nRow["discountPrice"]);
                        break;
                }

                _dPrice = _dTotAmt * _dOPrice - _dDCPrice;
            }
            else
            {
                // The product's price levels are looked up for the customer's ocode. The first
                // three values go into GetCustPrice together with the customer code, price_no and
                // the order date.
                double[] dArrLevel = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                _dOPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()),
                    BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()),
                    _destDate, (int)_nRow_Cust["price_no"],
                    dArrLevel[0], dArrLevel[1], dArrLevel[2],
                    false, false, false);
                _dDCPrice = 0;

                _dPrice = _dTotAmt * _dOPrice - _dDCPrice;
            }

            // detail_tax_type comes from the product's tax_yn copied in by the validator. It is
            // converted to a signed byte before the enum cast.
            var _taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
            var _taxCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            // Splits the line total over the quantity into a unit price, supply amount and VAT,
            // using the product's tax type and the customer's VAT calculation type. The price
            // column stores _dOPrice, not the computed _dUnitPrice.
            FnPrice.GetPriceAmtVatByTotal(_dPrice, _dTotAmt, _taxType, _taxCalType, out _dUnitPrice, out _dSupAmt, out _dVat);

            _iPackQty = int.Parse(_nRow["packqty"].ToString());
            _iBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());
            // The bowl overload is used only when bowls are enabled. Otherwise _dBowlQty stays 0
            // and the quantity is split into boxes and pieces by packqty alone.
            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(_dTotAmt, _iPackQty, _iBowlPackQty, out _dBoxQty, out _dBowlQty, out _dPceQty);
            }
            else
            {
                GMod.CalculateQtyToBox(_dTotAmt, _iPackQty, out _dBoxQty, out _dPceQty);
            }

            // Copying midx from the master row ties the line to that master; OrdDelRollBack later
            // finds it by this midx.
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = _nRow["detail_pcode"];
            _dtRowOrdDet["pname"] = _nRow["detail_pname"];
            _dtRowOrdDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowOrdDet["qty"] = _dTotAmt;
            _dtRowOrdDet["price"] = _dOPrice;
            _dtRowOrdDet["sup_amt"] = _dSupAmt;
            _dtRowOrdDet["vat"] = _dVat;
            _dtRowOrdDet["dc"] = _dDCPrice;//할인금액
            _dtRowOrdDet["tot_amt"] = _dPrice;
            _dtRowOrdDet["tax_type"] = _nRow["detail_tax_type"];
            _dtRowOrdDet["box_qty"] = _dBoxQty;
            _dtRowOrdDet["bowl_qty"] = _dBowlQty;
            _dtRowOrdDet["pce_qty"] = _dPceQty;
            // The remarks record the source site label and the marketplace order id.
            _dtRowOrdDet["remarks"] = _sSite + "에서 넘어온 자료 [" + _nRow[ORDER_ID_KEY].ToString() + "]";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before the insert. The validator's own message is added to the error
            // entry when it gives one.
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow[ORDER_ID_KEY].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문번호 : [" + _nRow[ORDER_ID_KEY].ToString() + "] 주문등록시 유효성점검실패");
                }

                return false;
            }

            // An insert failure returns false without its own error entry; TransOrdMain logs the
            // order-level error.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a fee line, such as a shipping charge, with quantity 1 and the given amount, and
        /// inserts it under the master. It returns false on validation or insert failure.
        /// </summary>
        private bool ExportToOrdDetail_Etc(int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, TableBase _dbOrdDet, string _sName, double _dPrice, DataRow _nRow_Cust)
        {
            string
                _sSite = string.Empty,
                _sName_Col = string.Empty;

            double
                _dPQty,
                _dSupAmt,
                _dVat,
                _dTotAmt,
                _dUnitPrice;

            // Quantity is fixed at 1, so the total equals the amount: 1 × 3000 − 0 = 3000.
            _dPQty = 1;

            _dTotAmt = 0;

            _dTotAmt = _dPQty * _dPrice - _dTotAmt;

            // Selects the orderer-name column that error messages use for this site, since fee
            // lines carry no product to name.
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    _sSite = "스마트스토어";
                    _sName_Col = "ordererName";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    _sSite = "11번가";
                    _sName_Col = "ordNm";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    _sSite = "쿠팡";
                    _sName_Col = "ordererName";
                    break;
            }

            // Fee lines are always taxed as NORMAL_TAX. Only the VAT calculation type comes from
            // the customer.
            TaxType _taxType = TaxType.NORMAL_TAX;
            TaxCalculateType _taxCalType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

            FnPrice.GetPriceAmtVatByTotal(_dTotAmt, _dPQty, _taxType, _taxCalType, out _dUnitPrice, out _dSupAmt, out _dVat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            // Fee lines use the fixed product code 1 and tax_type 1, with no box or bowl split and
            // one piece.
            _dtRowOrdDet["pcode"] = 1;
            _dtRowOrdDet["pname"] = _sName;
            _dtRowOrdDet["pnorm"] = string.Empty;
            _dtRowOrdDet["qty"] = _dPQty;
            _dtRowOrdDet["price"] = _dPrice;
            _dtRowOrdDet["sup_amt"] = _dSupAmt;
            _dtRowOrdDet["vat"] = _dVat;
            _dtRowOrdDet["dc"] = 0;//할인금액
            _dtRowOrdDet["tot_amt"] = _dTotAmt;
            _dtRowOrdDet["tax_type"] = 1;
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = _dPQty;
            _dtRowOrdDet["remarks"] = _sSite + "에서 넘어온 자료";
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            // Same validate-then-insert order as ExportToOrdDetail, but the error names the
            // orderer instead of the order id.
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow[_sName_Col].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow[_sName_Col].ToString() + "] 주문등록시 오류발생");
                }

                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes what a failed transfer wrote for master _iNidx: its detail lines, the master
        /// once it has no lines left, and the site link row for the current i_OmKey.
        /// </summary>
        private void OrdDelRollBack(DataRow _nRow, int _iNidx)
        {
            string _sQry = string.Empty;

            bool _bEmpty = false;

            DataTable _dtRows = null;

            // Lists the detail sequence numbers already saved under this master.
            _sQry = "SELECT b.midx, b.seq";
            _sQry += " FROM sale_ord_m AS a";
            _sQry += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            _sQry += " WHERE";
            _sQry += " b.midx = " + _iNidx.ToString();

            _dtRows = GVar.Db.GetDataTable(_sQry, true);

            // A null result signals a query error. In that case nothing is deleted, so lines and
            // the master may remain.
            if (_dtRows == null)//쿼리시 오류 상태
            {
                return;
            }

            if (_dtRows.Rows.Count == 0)
            {
                _bEmpty = true;
            }

            SaleOrderMstTable
                _delMt = new SaleOrderMstTable(GVar.Db, BizMode.SALE);

            SaleOrderDetTable
                _delDt = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            string _om_table = string.Empty;
            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    _om_table = "om_naver_ord_m";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    _om_table = "om_11st_ord_m";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    _om_table = "om_coupang_ord_m";
                    break;
            }

            // With no lines saved, the master is deleted only if a second count still finds no
            // lines. The link row is removed either way.
            if (_bEmpty)//주문처리가 안되서 데이타가 없을때
            {
                //자료를 삭제
                if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
                {
                    _delMt.DeleteEmptyMaster(_iNidx);
                }

                _sQry = "DELETE FROM " + _om_table;
                _sQry += " WHERE";
                _sQry += " midx = " + _iNidx.ToString();
                _sQry += " AND om_key = " + i_OmKey.ToString();


                //연동테이블 삭제
                GVar.Db.ExecuteNonQuerySilent(_sQry);
                return;
            }

            // Each line is deleted by master midx and seq, in the order the query returned them.
            for (int i = 0; i < _dtRows.Rows.Count; i++)
            {
                _delDt.DeleteRow(_iNidx.ToString(), _dtRows.Rows[i]["seq"].ToString(), true);
            }

            //헤더내역이 없으면 master테이블 삭제
            if (GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true) == 0)
            {
                _delMt.DeleteEmptyMaster(_iNidx);
            }


            // The om_key condition limits the delete to link rows of the current store account.
            _sQry = "DELETE FROM " + _om_table;
            _sQry += " WHERE";
            _sQry += " midx = " + _iNidx.ToString();
            _sQry += " AND om_key = " + i_OmKey.ToString();


            //연동테이블 삭제
            GVar.Db.ExecuteNonQuerySilent(_sQry);
        }


        /// <summary>
        /// Fetches the detail rows of a NAVER order and maps each processable product to an
        /// internal product, writing code, name, spec, tax type and pack sizes into the detail_*
        /// columns. It returns false only when no detail rows come back. Unmapped or
        /// non-processable products are logged and left without a product code.
        /// </summary>
        private bool GetProdValid_Naver(DataRow _nRow, out DataTable _dtReturn)
        {
            DataTable
                _dtProds = null;

            string
                _sQry = string.Empty;

            string[] sOrderId = null;

            int _iPcode = -1;

            // The grid row holds its product order ids as one comma-separated string, which is
            // split into an array for the detail search.
            sOrderId = _nRow["p_productOrderId"].ToString().Split(',');//주문번호 배열로 변경


            _dtReturn = null;
            _dtReturn = m_modNaverApi.NaverDetOrderSearch(GVar.Db, sOrderId, false, true, i_OmKey, false, false);
            if (_dtReturn == null || _dtReturn.Rows.Count == 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["o_orderId"].ToString() + "]에 상세자료를 가져오지 못하였습니다.");
                return false;
            }

            // Only products in these statuses are mapped. Others are logged and skipped.
            List<string> ltOrderStatus = new List<string>() { "PAYED", "DELIVERING", "DELIVERED", "PURCHASE_DECIDED", "EXCHANGED" };
            for (int i = 0; i < _dtReturn.Rows.Count; i++)
            {
                DataRow _dRow = _dtReturn.Rows[i];

                if (ltOrderStatus.Contains(_dRow["p_productOrderStatus"].ToString()))//처리가능한 주문상태일 때만...
                {
                    // Finds the internal product mapped to this marketplace product id and option
                    // code for the current om_key through om_prod_sync.
                    _sQry = "SELECT b.code, b.code1, b.name, b.norm, b.tax_yn, b.packqty, b.bowlpackqty FROM om_prod_sync AS a";
                    _sQry += " INNER JOIN product_m AS b ON a.pcode = b.code";
                    _sQry += " LEFT JOIN om_prod_link AS c ON a.pcode = c.pcode AND a.om_key = c.key_code";
                    _sQry += " AND a.om_pcode = c.om_pcode AND a.om_opcode = a.om_opcode ";
                    _sQry += " WHERE";
                    _sQry += " a.om_key = " + i_OmKey.ToString();
                    _sQry += " AND a.om_pcode = '" + EscapeSqlText(_dRow["p_productId"].ToString()) + "'";     //productID

                    // The option code is matched only when the product has option text. Products
                    // without options must be mapped with an empty option code.
                    if (!String.IsNullOrEmpty(_dRow["p_productOption"].ToString()))
                    {
                        _sQry += " AND a.om_opcode = '" + EscapeSqlText(_dRow["p_optionCode"].ToString()) + "'";
                    }
                    else
                    {
                        _sQry += " AND a.om_opcode = ''";
                    }

                    _dtProds = GVar.Db.GetDataTable(_sQry, true);


                    if (_dtProds == null || _dtProds.Rows.Count == 0)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["o_orderid"].ToString() + "], 상품명 : [" + _dRow["p_productName"].ToString() + " " + _dRow["p_productOption"].ToString() + "]에 매핑상품이 없기때문에 처리할 수 없습니다.");
                        continue;
                    }


                    if (_dtProds != null && _dtProds.Rows.Count > 0)
                    {
                        _iPcode = int.Parse(_dtProds.Rows[0]["code"].ToString());

                        var _drProd = _dtProds.Rows[0];
                        // With box management and set type 0, a set product (GetSetYn 2) is
                        // replaced by its child product, and the ordered quantity is scaled by the
                        // child quantity.
                        if (GVar.ConfigDB.AddonBoxManage2 == true)
                        {
                            if (GVar.ConfigDB.ProductSetType_BoxManage2 == 0)
                            {
                                if (ProductTable.GetSetYn(_iPcode, GVar.Db) == 2)
                                {
                                    // Lists the child products of the set together with each
                                    // child's quantity per set.
                                    _sQry = " SELECT m.* , s.child_qty";
                                    _sQry += " FROM (( product_m as m ";
                                    _sQry += " INNER JOIN product_set AS s ON m.code = s.child_pcode )";
                                    _sQry += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code )";
                                    _sQry += string.Format(" WHERE m2.code = {0} ", _iPcode);

                                    DataTable _dtSetProd = GVar.Db.GetDataTable(_sQry, true);

                                    if (_dtSetProd == null || _dtSetProd.Rows.Count == 0)
                                    {
                                        _iPcode = -1;
                                    }
                                    else
                                    {
                                        //상품정보를 매핑된 상품 정보로 변경
                                        _drProd["code"] = _dtSetProd.Rows[0]["code"].ToString();
                                        // _drProd is the first row of _dtProds, so the assignments
                                        // below are picked up by the detail_* copy further down.
                                        // Only the first child row is used. Example: 3 sets with
                                        // child_qty 6 turn p_quantity into 18.
                                        _drProd["name"] = _dtSetProd.Rows[0]["name"].ToString();
                                        _drProd["norm"] = _dtSetProd.Rows[0]["norm"].ToString();
                                        _drProd["tax_yn"] = _dtSetProd.Rows[0]["tax_yn"].ToString();
                                        _drProd["packqty"] = _dtSetProd.Rows[0]["packqty"].ToString();
                                        _drProd["bowlpackqty"] = _dtSetProd.Rows[0]["bowlpackqty"].ToString();

                                        //수량을 맞춘다.
                                        _dRow["p_quantity"] = GMod.ConvertToDouble(_dRow["p_quantity"].ToString()) * GMod.ConvertToDouble(_dtSetProd.Rows[0]["child_qty"].ToString());

                                        _iPcode = GMod.ConvertToInt(_dtSetProd.Rows[0]["code"].ToString());
                                    }
                                }
                            }
                        }
                    }

                    // -1 here means a set product had no child rows.
                    if (_iPcode == -1)
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["o_orderid"].ToString() + "], 상품명 : [" + _dRow["p_productName"].ToString() + " " + _dRow["p_productOption"].ToString() + "]에 매핑상품이 없기때문에 처리할 수 없습니다.");
                        continue;
                    }

                    // Copies the mapped product data into the detail row. AcceptChanges then makes
                    // these values the row's current, unmodified state.
                    _dRow["detail_pcode"] = _dtProds.Rows[0]["code"].ToString();
                    _dRow["detail_pname"] = _dtProds.Rows[0]["name"].ToString();
                    _dRow["detail_pnorm"] = _dtProds.Rows[0]["norm"].ToString();
                    _dRow["detail_tax_type"] = _dtProds.Rows[0]["tax_yn"].ToString();
                    _dRow["packqty"] = _dtProds.Rows[0]["packqty"].ToString();
                    _dRow["bowlpackqty"] = _dtProds.Rows[0]["bowlpackqty"].ToString();
                    _dRow.AcceptChanges();
                }
                else
                {
                    // A non-processable status is only logged. The product keeps no product code,
                    // so TransOrdMain skips it.
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["o_orderId"].ToString() + "] 는 자료를 처리할 주문상태가 아닙니다.\n처리가능주문상태 : 결제완료, 배송중, 배송완료, 구매확정, 교환완료");
                }

            }

            // Returns true even when no product could be mapped. TransOrdMain then finds no lines
            // and rolls back the master.
            return true;
        }

        /// <summary>
        /// Records a NAVER sales link row for master midx and order id. On success it marks the
        /// grid row with sale_midx and sale_trans and accepts the change. It returns false when
        /// ExecuteNonQuery reports a negative count.
        /// </summary>
        private bool InsertSaleSync_Naver(DataRow _nDetRow, DataRow _nRow)
        {
            string _sQry = string.Empty;

            _sQry = "INSERT INTO `om_naver_sale_m` (`om_key`, `midx`, `orderid`) VALUES (";
            _sQry += i_OmKey.ToString();
            _sQry += " ," + _nDetRow["midx"]?.ToString();
            _sQry += " , '" + EscapeSqlText(_nRow["o_orderId"]?.ToString()) + "'";
            _sQry += ")";

            if (GVar.Db.ExecuteNonQuery(_sQry) < 0)
            {
                return false;
            }

            _nRow["sale_midx"] = _nDetRow["midx"];
            _nRow["sale_trans"] = "처리";
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Same as InsertSaleSync_Naver but for the order link table om_naver_ord_m and the
        /// ord_midx and order_trans columns. TransOrdMain calls it after all lines are written.
        /// </summary>
        private bool InsertOrdSync_Naver(DataRow _nDetRow, DataRow _nRow)
        {
            string _sQry = string.Empty;

            _sQry = "INSERT INTO `om_naver_ord_m` (`om_key`, `midx`, `orderid` ) VALUES (";
            _sQry += i_OmKey.ToString();
            _sQry += " ," + _nDetRow["midx"]?.ToString();
            _sQry += " , '" + EscapeSqlText(_nRow["o_orderId"]?.ToString()) + "'";
            _sQry += ")";

            if (GVar.Db.ExecuteNonQuery(_sQry) < 0)
            {
                return false;
            }

            _nRow["ord_midx"] = _nDetRow["midx"];
            _nRow["order_trans"] = "처리";
            _nRow.AcceptChanges();

            return true;
        }

        private static string EscapeSqlText(string _sValue)
        {
            if (string.IsNullOrEmpty(_sValue))
            {
                return _sValue;
            }

            // Doubles backslashes and single quotes so the value can sit inside a quoted SQL
            // literal: O'Neil becomes O''Neil and a\b becomes a\\b. Null or empty input is
            // returned unchanged.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Lists marketplace products and options in the selected grid rows that have no
        /// om_prod_sync mapping for the current om_key. Only the om_* columns of the result are
        /// filled here.
        /// </summary>
        DataTable OrderProdMapingCheck()
        {
            MjDataGrid dataGrid = null;
            string pcode = string.Empty;
            string pName = string.Empty;
            string opcode = string.Empty;
            string opName = string.Empty;

            switch (i_SiteKey)
            {
                case (int)OMKey.CODE.NAVER:
                    dataGrid = dataGrid_Naver;
                    pcode = "p_productId";
                    opcode = "p_optionCode";
                    pName = "p_productName";
                    opName = "p_productOption";
                    break;
                case (int)OMKey.CODE.ELEVEN_ST:
                    dataGrid = dataGrid_11st;
                    pcode = "prdNo";
                    opcode = "prdStckNo";
                    pName = "prdNm";
                    opName = "slctPrdOptNm";
                    break;
                case (int)OMKey.CODE.COUPANG:
                    dataGrid = dataGrid_Coupang;
                    pcode = "o_pcode";
                    opcode = "o_opcode";
                    pName = "o_pname";
                    opName = "o_opname";
                    break;
            }

            // Result schema: marketplace code and name with option code and name, plus internal
            // product columns that this method does not fill.
            DataTable dtReturns = new DataTable();
            dtReturns.Columns.Add(new DataColumn("om_pcode", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("om_pname", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("om_opcode", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("om_opname", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("pcode", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("pcode1", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("pname", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("pnorm", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("m_pcode", typeof(string)));
            dtReturns.Columns.Add(new DataColumn("m_opcode", typeof(string)));

            // Each selected grid row is resolved to its marketplace products separately, so one
            // product can be listed again when several selected orders contain it.
            foreach (object obj in dataGrid.SelectedItems)
            {
                DataRow dr = ((DataRowView)obj).Row;

                string _sQry = string.Empty;

                DataTable _dtProd = new DataTable();

                DataTable
                    _dtProds = null;

                string[]
                    sOrderNos = null;

                switch (i_SiteKey)
                {
                    case (int)OMKey.CODE.NAVER:
                        #region 네이버
                        sOrderNos = dr["p_productOrderId"].ToString().Split(',');//주문번호 배열로 변경
                        _dtProds = m_modNaverApi.NaverDetOrderSearch(GVar.Db, sOrderNos, false, true, i_OmKey, false, false);
                        if (_dtProds == null)
                        {
                            continue;
                        }
                        // ToTable with distinct set to true keeps one row per product, option and
                        // name combination.
                        _dtProds = _dtProds.DefaultView.ToTable(true, pcode, opcode, pName, opName);
                        break;
                    #endregion 네이버
                    case (int)OMKey.CODE.ELEVEN_ST:
                        #region 11번가

                        sOrderNos = dr["ordNo"].ToString().Split(',');//주문번호 배열로 변경

                        if (sOrderNos != null && sOrderNos.Length > 0)
                        {
                            for (int i = 0; i < sOrderNos.Length; i++)
                            {
                                // Each order number is looked up on its own with the key2 value of
                                // dr_11st_Key. The results are merged into a clone of the first
                                // non-null table.
                                _dtProd = m_mod11stApi.SearchOrderDetail_Complete_Each(dr_11st_Key["key2"].ToString(), sOrderNos[i], "", "");

                                if (_dtProd != null)
                                {
                                    if (_dtProds == null)
                                    {
                                        _dtProds = _dtProd.Clone();
                                    }


                                    foreach (DataRow item in _dtProd.Rows) { _dtProds.ImportRow(item); }
                                }
                            }
                        }

                        // If every 11st detail lookup returned null, the selected row is skipped.
                        if (_dtProds == null)
                        {
                            continue;
                        }
                        _dtProds = _dtProds.DefaultView.ToTable(true, pcode, opcode, pName, opName);
                        break;
                    #endregion 11번가
                    case (int)OMKey.CODE.COUPANG:
                        #region 쿠팡
                        // COUPANG looks up only the first seller product id and lists all of that
                        // product's options.
                        sOrderNos = dr["sellerProductId"].ToString().Split(',');
                        _dtProd = m_modCoupangApi.GetProdDetail(GVar.Db, false, i_OmKey, sOrderNos[0]);
                        _dtProds = m_modCoupangApi.GetProdOptions(_dtProd.Rows[0]);
                        break;
                        #endregion 쿠팡
                }

                // The mapping query mirrors the one in GetProdValid_Naver: the option code is
                // matched only when option text is present.
                foreach (DataRow drInfo in _dtProds.Rows)
                {
                    _sQry = "SELECT pcode ";
                    _sQry += " FROM om_prod_sync ps";
                    _sQry += " WHERE ps.om_key = " + i_OmKey.ToString();
                    _sQry += " AND ps.om_pcode = '" + EscapeSqlText(drInfo[pcode].ToString()) + "'";
                    if (!String.IsNullOrEmpty(drInfo[opName].ToString()))
                    {
                        _sQry += " AND ps.om_opcode = '" + EscapeSqlText(drInfo[opcode].ToString()) + "' ";
                    }
                    else
                    {
                        _sQry += " AND ps.om_opcode = '' ";
                    }

                    _dtProd = GVar.Db.GetDataTable(_sQry, true);


                    // No row or a failed query both count as unmapped and add a result row.
                    if (_dtProd == null || _dtProd.Rows.Count == 0)
                    {
                        DataRow drNew = dtReturns.NewRow();

                        drNew["om_pcode"] = drInfo[pcode].ToString();
                        drNew["om_pname"] = drInfo[pName].ToString();

                        switch (i_SiteKey)
                        {
                            case (int)OMKey.CODE.NAVER:
                            case (int)OMKey.CODE.ELEVEN_ST:
                            case (int)OMKey.CODE.COUPANG:
                                if (!String.IsNullOrEmpty(drInfo[opName].ToString()))
                                {
                                    drNew["om_opcode"] = drInfo[opcode].ToString();
                                    drNew["om_opname"] = drInfo[opName].ToString();
                                }
                                break;
                        }

                        dtReturns.Rows.Add(drNew);
                    }
                }
            }

            return dtReturns;
        }

        #endregion 메서드

        #region 컨트롤 이벤트

        /// <summary>
        /// Runs TransMain(true) after checking that the user has INPUT authority on this screen.
        /// </summary>
        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            this.TransMain(true);
        }

        /// <summary>
        /// Runs TransMain(false) after the same INPUT authority check.
        /// </summary>
        private void btnOrderLink_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            this.TransMain(false);
        }
        #endregion


        #region 연결취소 / 검색조건
        /// <summary>
        /// Runs TransDel after the INPUT authority check.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // 연결취소
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            this.TransDel();
        }

        /// <summary>
        /// Index 16 shows the search-type panel and selects date search. Any other index hides that
        /// panel, shows the date panel and hides the order number panel.
        /// </summary>
        private void cmbOrderStatus11st_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbOrderStatus11st.SelectedIndex == 16) // 주문확인/발송처리대상 
            {
                dplSearchGb.Visibility = Visibility.Visible;
                rdo11st_Date.IsChecked = true;
            }
            else
            {
                dplSearchGb.Visibility = Visibility.Collapsed;
                dplDate.Visibility = Visibility.Visible;
                dplOrderNo.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

    }
}
