/*
 * Turns Cafe24 shop orders shown in the grid into sales orders, and links each shop orderer to a
 * customer. TransOrdMain picks the order date and loads the order's detail rows. It then calls
 * ExportToOrdMaster for the header, ExportToOrdDetail for each product line and the two
 * ExportToOrdDetail_Etc methods for amount-only lines, and finally InsertGodoOrd to record the
 * link in cafe24_ord_m. Customers are resolved through the cafe24_cust table, and a picker window
 * opens when no single match exists. Every failure adds a row to the shared m_dtTable_Err, which
 * ShowErrDataTable later displays in a dialog.
 */
using System;
using System.Data;
using System.Linq;
using MjLib;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;


namespace J3Main
{
    /// <summary>
    /// OrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        #region << 주문데이터 >>

        /// <summary>
        /// 주문이력을 저장함. 
        /// </summary>
        /// <returns>새로 ORDMST에 추가된 레코드번호를 리턴, -1 = 실패</returns>
        private Int32 ExportToOrdMaster(DbObject.TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode, DataRow _dataRowGrid)
        {
            // 작성일자
            _dtRowMst["orddate"] = _destDate;
            // The order date comes from the caller's choice above, but the delivery date is always
            // today's date, whatever _destDate holds.
            _dtRowMst["deliverydate"] = DateTime.Today;             // 출고일자
            _dtRowMst["route"] = 0;             // 배송 방법/노선 마스터파일에서 배송방법, 노선을 key 값으로 찾음 .배송방법.노선에 따라 배송처 멀티로 등록시 조 집계자료 만들어짐
            _dtRowMst["ccode"] = _sCCode;           // customers.code
            _dtRowMst["ocode"] = m_iOcode;                  // 사업장 번호
            _dtRowMst["input_type"] = 0;    // 주문 입력구분
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowMst["remarks"] = "카페24 주문자료";
            }
            else
            {
                _dtRowMst["remarks"] = "카페24 주문자료";
            }
            // Receiver fields come from the first Cafe24 detail row. ToString turns a DBNull
            // receiver value into an empty string rather than failing.
            _dtRowMst["consignee_name"] = _nRow_Ord["receiverName"].ToString();   // 수취인명
            _dtRowMst["consignee_zipcode"] = _nRow_Ord["receiverZipcode"].ToString(); // 수취인 우편번호
            _dtRowMst["consignee_addr_m"] = _nRow_Ord["receiverAddress"].ToString();    // 수취인 주소
            _dtRowMst["consignee_addr_d"] = _nRow_Ord["receiverAddressSub"].ToString();    // 수취인 주소(나머지)
            _dtRowMst["consignee_telno"] = _nRow_Ord["receiverPhone"].ToString();   // 수취인 전화번호
            _dtRowMst["consignee_hpno"] = _nRow_Ord["receiverCellPhone"].ToString();   // 수취인 핸드폰번호

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            _dtRowMst["tracking_number"] = _nRow_Ord["shipping_code"].ToString();      // 송장번호

            Int32 iTemp = 0;
            // Maps the shop's shipping fee type to freight_term: "X" gives 1, "F" gives 2, and any
            // other value, including an empty one, gives 0.
            if (_nRow_Ord["shipping_fee_type"].ToString() == "X")   // 신용
            {
                iTemp = 1;
            }
            else if (_nRow_Ord["shipping_fee_type"].ToString() == "F")  // 선불
            {
                iTemp = 2;
            }
            else // 착불
            {
                iTemp = 0;
            }
            _dtRowMst["freight_term"] = iTemp;
            int iOrdState = 0;
            // With the AddonAllalor option, new orders start in state 1 instead of 0.
            if (GVar.ConfigDB.AddonAllalor)
            {
                iOrdState = 1;
            }
            _dtRowMst["ordstate"] = iOrdState;

            // Validation runs before the insert, so on failure nothing has been written and the
            // caller has nothing to roll back. The table's own message goes into the error text
            // when it has one.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return -1;
            }

            // An insert failure returns -1 without adding an error row; TransOrdMain records the
            // general message in that case.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            // midx is read back from the row after InsertRow. The caller stores this value as the
            // foreign key of every detail line and passes it to the rollback.
            return (Int32)_dtRowMst["midx"];
        }

        /// <summary>
        /// 주문상세를 저장함. 
        /// </summary>
        /// <returns>성공 여부</returns>
        private Boolean ExportToOrdDetail(Int32 _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, 
            DbObject.TableBase _dbOrdDet, DataRow _nRow_Cust, DateTime _destDate, string _cafe24_Key, Int32 _sync_type)
        {
            // Builds one product line in three stages: price and total, then the supply/VAT split,
            // then box, bowl and piece quantities. It copies these into the new detail row,
            // validates the row and inserts it under the master row. It returns false on failure,
            // and only a validation failure adds an error message.
            double dQty, dPrice, dSupAmt, dVat, dTotalAmt, dDC, dCalcPrice;
            int nPackQty, nBowlPackQty;
            string sShopNo;
            string sBigo = string.Empty;
            double pceQty = 0, boxQty = 0, bowlQty = 0;

            // 카페24 상품키 취득
            sShopNo = _nRow["shop_no"].ToString();

            // 수량
            dQty = Double.Parse(_nRow["quantity"].ToString());

            // Example for sync type 0: quantity 2, product_price 10000, option_price 500 and five
            // discounts summing to 1000 give price 10500 and total 2 × 10500 − 1000 = 20000.
            // Double.Parse throws on an empty or non-numeric price, while the discounts go through
            // GMod.ConvertToDouble instead.
            if (_sync_type == 0) // 0:카페24 상품가격 그대로 사용, 그 외:소넷에 등록된 판매단가사용
            {
                dPrice = Double.Parse(_nRow["product_price"].ToString()) + Double.Parse(_nRow["option_price"].ToString());
                dDC = GMod.ConvertToDouble(_nRow["app_discount_amount"].ToString()) + GMod.ConvertToDouble(_nRow["additional_discount_price"].ToString()) + GMod.ConvertToDouble(_nRow["app_item_discount_amount"].ToString()) + GMod.ConvertToDouble(_nRow["coupon_discount_price"].ToString()) + GMod.ConvertToDouble(_nRow["market_discount_amount"].ToString());
                dTotalAmt = dQty * dPrice - dDC;
            }
            else
            {
                // For every other sync type, the shop's price and discounts are ignored. The price
                // is the customer's sale price for this product, looked up by the customer's
                // business site, customer code, price number and order date. The discount is zero.
                double[] dPrices = DbObject.ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                dPrice = DbObject.FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["code"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()), _destDate, (Int32)_nRow_Cust["price_no"], dPrices[0], dPrices[1], dPrices[2], false, false, false);
                dDC = 0;
                dTotalAmt = dQty * dPrice - dDC;
            }

            TaxType taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
            TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // The total, not the unit price, is split into supply amount and VAT. The split uses
            // the product's tax type and the customer's VAT calculation type (vattype).
            DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);

            // int.Parse throws if the pack sizes are empty or non-numeric, which stops the whole
            // conversion of this order.
            nPackQty = int.Parse(_nRow["packqty"].ToString());
            nBowlPackQty = int.Parse(_nRow["bowlpackqty"].ToString());

            // Bowl quantities are computed only when GVar.IsBowlUse is set; otherwise bowlQty
            // stays 0 and the quantity is split into boxes and pieces only.
            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out boxQty, out bowlQty, out pceQty);
            }
            else
            {
                GMod.CalculateQtyToBox(dQty, nPackQty, out boxQty, out pceQty);
            }

            // 작성일자
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];                         // foreign key 
            // seq is the running number supplied by TransOrdMain, which counts only the lines
            // actually written.
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = _nRow["detail_pcode"];
            _dtRowOrdDet["pname"] = _nRow["detail_pname"];
            _dtRowOrdDet["pnorm"] = _nRow["detail_pnorm"];                                                          // 단위
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDC;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;
            _dtRowOrdDet["tax_type"] = _nRow["detail_tax_type"];
            _dtRowOrdDet["box_qty"] = boxQty;
            _dtRowOrdDet["bowl_qty"] = bowlQty;
            _dtRowOrdDet["pce_qty"] = pceQty;
            // The remark is written unless the form setting for this shop key is off; the setting
            // defaults to "True". bool.Parse throws if the stored value is not True or False text.
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _cafe24_Key, "True"))) // true:비고에 "카페24에서 넘어온 자료" 기입
            {
                _dtRowOrdDet["remarks"] = "카페24에서 넘어온 자료";
            }
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;    // 주문 입력구분 ( 웹마감접수 : ORDERWEBSALE(4), 통합주문 : ORDERSHOP(5) )

            // With the AddonAllalor option, the line also keeps the shop's tracking number, order
            // id, item code and shop number. sBigo is still empty at this point.
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowOrdDet["invoiceno_det_moto"] = _nRow["tracking_no"].ToString();   // 송장번호
                _dtRowOrdDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();             
                _dtRowOrdDet["cafe24_orderno_det"] = _nRow["order_item_code"].ToString();
                _dtRowOrdDet["cafe24_key_c"] = sShopNo;
                _dtRowOrdDet["dc_bigo"] = sBigo;
            }

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            // The master row is passed with the detail row, so the insert can tie the line to the
            // header inserted earlier.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Writes one amount-only line (discount, deposit, points, coupon or shipping) with
        /// quantity 1 and price _dPrice. For example, points passed as -2000 give price and total
        /// -2000, which are then split into supply and VAT. The product code defaults to 1 and the
        /// tax type to 1.
        /// </summary>
        private Boolean ExportToOrdDetail_Etc(Int32 _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, DbObject.TableBase _dbOrdDet, string _sName, double _dPrice, DataRow _nRow_Cust, string _cafe24_Key)
        {
            //배송비 상품 코드 설정
            Int32 pCode = 1;

            string pName = string.Empty;
            Int32 taxYn = 1;

            double qty = 0;
            double dPrice = 0, dSupAmt = 0, dVat = 0, dTotalAmt = 0, dDC = 0, dCalcPrice = 0;
            string pNorm = string.Empty;

            // Shipping for one specific database user takes its product from setShippingFee; all
            // other names and users take the generic path below.
            if (_sName == "배송비")
            {
                if (GVar.Db.DbUser == "sampleuser02")
                {
                    setShippingFee();
                }
                else
                {
                    pName = _sName;
                    qty = 1;
                    dPrice = _dPrice;
                    dDC = 0;
                    dTotalAmt = qty * dPrice - dDC;

                    TaxType taxType = (TaxType)taxYn;
                    TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                    DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, qty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);
                }
            }
            else
            {
                pName = _sName;
                qty = 1;
                dPrice = _dPrice;
                dDC = 0;
                dTotalAmt = qty * dPrice - dDC;

                TaxType taxType = (TaxType)taxYn;
                TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, qty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);
            }

            // 작성일자
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];    // foreign key 
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = pCode;
            _dtRowOrdDet["pname"] = pName;
            _dtRowOrdDet["pnorm"] = pNorm;                                                          // 단위
            _dtRowOrdDet["qty"] = qty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDC;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;
            _dtRowOrdDet["tax_type"] = taxYn;
            // Amount-only lines carry no box or bowl quantity; the whole quantity of 1 counts as
            // pieces.
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = qty;
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _cafe24_Key, "True"))) // true:비고에 "카페24에서 넘어온 자료" 기입
            {
                _dtRowOrdDet["remarks"] = "카페24에서 넘어온 자료";
            }
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;    // 주문 입력구분 ( 웹마감접수 : ORDERWEBSALE(4), 통합주문 : ORDERSHOP(5) )

            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowOrdDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();
            }

            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }

            // setShippingFee is a local function that writes into this method's locals. It runs
            // before the row is filled. It takes code, name and tax type from product 10082 only
            // when the query returns exactly one row. Otherwise pCode stays 1, tax type stays 1
            // and the name falls back to _sName.
            void setShippingFee()
            {
                string sql = "SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = 10082";
                DataTable dt = GVar.Db.GetDataTable(sql);
                if (dt != null && dt.Rows.Count == 1)
                {
                    pCode = int.Parse(dt.Rows[0]["code"].ToString());
                    pName = dt.Rows[0]["name"].ToString();
                    taxYn = int.Parse(dt.Rows[0]["tax_yn"].ToString());
                }

                //배송비상품 등록에 실패한 경우 기존 배송비(1번 상품) 사용하도록 설정
                if (pCode == 1)
                {
                    pName = _sName;
                }
                qty = 1;
                dPrice = _dPrice;
                dDC = 0;
                dTotalAmt = qty * dPrice - dDC;

                TaxType taxType = (TaxType)taxYn;
                TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, qty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);
            }

            return true;
        }

        // 무토 배송비 및 선결제 상품 세팅
        private Boolean ExportToOrdDetail_Etc_Allalor(Int32 _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, 
            DbObject.TableBase _dbOrdDet, string _sName, double _dPrice, DataRow _nRow_Cust, DateTime _destDate, bool _AddProdYn = false)
        {
            //배송비 상품 코드 설정
            Int32 pCode = 1;

            // Handles three cases: shipping through a product code from configuration, a prepaid
            // product when _AddProdYn is set, or a generic amount-only line priced as in
            // ExportToOrdDetail_Etc. The shop order id is always stored on the line.
            string pName = string.Empty;
            string pNorm = string.Empty;

            Int32 taxYn = 1;
            double dPrice = 0, dSupAmt = 0, dVat = 0, dTotalAmt = 0, dQty = 0, dDC = 0, dCalcPrice = 0;

            if (_sName == "배송비")
            {
                pCode = 1;
                // dQty must be set before setShippingFee runs, because the local function computes
                // the total from dQty.
                dQty = 1;

                setShippingFee();
            }
            // 선결제인 경우 상품명, 수량, 단가, 할인금액, 과세구분 수정되던 부분 방지
            else if (_AddProdYn)
            {
                #region << 선결제 >>
                int iProdCode;
                // For a prepaid line, _sName must hold a product code as a number, for example
                // "1234". A non-numeric name, a failed query or an unknown product returns false
                // without an error row. The caller then records the error and rolls back.
                if (!int.TryParse(_sName, out iProdCode))
                {
                    return false;
                }
                DataTable pro = null;
                string proSql = "SELECT a.code AS pcode, a.name AS pname, a.norm AS pnorm, a.tax_yn FROM product_m AS a WHERE a.code = "+ iProdCode.ToString();
                pro = GVar.Db.GetDataTable(proSql);
                if (pro != null)
                {
                    if (pro.Rows.Count > 0)
                    {
                        pCode = int.Parse(pro.Rows[0]["pcode"].ToString());
                        pName = pro.Rows[0]["pname"].ToString();
                        pNorm = pro.Rows[0]["pnorm"].ToString();
                        taxYn = int.Parse(pro.Rows[0]["tax_yn"].ToString());
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // A prepaid product line carries the product's name, norm and tax type, but
                // quantity 1 and every amount 0.
                dPrice = 0;
                dDC = 0;
                dTotalAmt = 0;
                dSupAmt = 0;
                dVat = 0;
                dQty = 1;
                #endregion
            }
            else
            {
                pName = _sName;
                dQty = 1;
                dPrice = _dPrice;
                dDC = 0;
                dTotalAmt = dQty * dPrice - dDC;

                TaxType taxType = (TaxType)taxYn;
                TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);
            }

            // 작성일자
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];    // foreign key 
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = pCode;
            _dtRowOrdDet["pname"] = pName;
            _dtRowOrdDet["pnorm"] = pNorm; // 단위
            _dtRowOrdDet["qty"] = dQty;
            _dtRowOrdDet["price"] = dPrice;
            _dtRowOrdDet["sup_amt"] = dSupAmt;
            _dtRowOrdDet["vat"] = dVat;
            _dtRowOrdDet["dc"] = dDC;
            _dtRowOrdDet["tot_amt"] = dTotalAmt;
            _dtRowOrdDet["tax_type"] = taxYn;
            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = dQty;
            // The remark setting here is keyed by the cafe24_key column of _nRow, not by a
            // parameter as in the other two line methods.
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _nRow["cafe24_key"].ToString(), "True"))) // true:비고에 "카페24에서 넘어온 자료" 기입
            {
                _dtRowOrdDet["remarks"] = "카페24에서 넘어온 자료";
            }
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;    // 주문 입력구분 ( 웹마감접수 : ORDERWEBSALE(4), 통합주문 : ORDERSHOP(5) )

            _dtRowOrdDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }

            void setShippingFee()
            {
                // The shipping product code comes from the configuration value "무토배송비코드" and
                // defaults to "889". The found product is used only when exactly one row comes
                // back.
                string sql = "SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = " + GVar.ConfigDB.GetValue("무토배송비코드", "889");
                DataTable dt = GVar.Db.GetDataTable(sql);
                if (dt != null && dt.Rows.Count == 1)
                {
                    pCode = int.Parse(dt.Rows[0]["code"].ToString());
                    pName = dt.Rows[0]["name"].ToString();
                    taxYn = int.Parse(dt.Rows[0]["tax_yn"].ToString());

                    dPrice = _dPrice;
                    dDC = 0;
                    dTotalAmt = dQty * dPrice - dDC;

                    TaxType taxType = (TaxType)taxYn;
                    TaxCalculateType calculateType = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                    DbObject.FnPrice.GetPriceAmtVatByTotal(dTotalAmt, dQty, taxType, calculateType, out dCalcPrice, out dSupAmt, out dVat);
                }

                //배송비상품 등록에 실패한 경우 기존 배송비(1번 상품) 사용하도록 설정
                if (pCode == 1)
                {
                    // On the fallback, the line is forced to be untaxed. For example, _dPrice 3000
                    // gives total and supply amount 3000, VAT 0 and tax type 0.
                    pName = _sName;
                    dPrice = _dPrice;
                    dDC = 0;
                    dTotalAmt = dQty * dPrice - dDC;
                    dSupAmt = dTotalAmt;
                    dVat = 0;
                    taxYn = 0; //부가세 안내는거로 강제
                }
            }

            return true;
        }

        /// <summary>
        /// Turns one shop order into a sales order: a header, one line per product, then extra lines
        /// for discounts, deposit, points, coupons and shipping, then the link in cafe24_ord_m. It
        /// returns false after recording an error on _nRow and deleting the order again.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust)
        {
            // countT is the line sequence shared by product lines and extra lines. Extra lines
            // continue after the last product, so three products and a shipping fee get seq 1 to
            // 4.
            int countT = 0;
            int returnOrdMIdx;
            DataTable nTableCafe24Det;
            // Any _IDateType other than 0 and 2 uses order_date. Type 2 with an empty or
            // unparsable wished date also falls back to order_date. DateTime.Parse throws if
            // order_date cannot be parsed.
            DateTime wDate;
            // The order date follows the same choice as the sales slip: the screen date, the order
            // date, or the wished delivery date.
            if (_IDateType == 0)
                wDate = _destDate;
            else if (_IDateType == 2 && DateTime.TryParse(_nRow["wished_delivery_date"].ToString(), out DateTime _dt))
                wDate = _dt;
            else
                wDate = DateTime.Parse(_nRow["order_date"].ToString());

            // GetCafe24TableValid fills nTableCafe24Det with the order's detail rows. Its first
            // row is used below as the source of the header and of the extra lines.
            if (!GetCafe24TableValid(_nRow, out nTableCafe24Det)) { return false; }

            // An order already linked in cafe24_ord_m is not made again.
            object oldMidx = GVar.Db.ExecuteScalarObject("SELECT IFNULL(MAX(midx), 0) FROM cafe24_ord_m WHERE c24_kcode = @kcode AND order_id = @order_id", new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_nRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@order_id", _nRow["order_id"].ToString()) });
            // A duplicate order is marked as processed on the grid row with the existing midx, but
            // still returns false just like a failure.
            if (GMod.ConvertToInt(oldMidx) > 0)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "] 이미 주문처리된 자료입니다.");
                _nRow["ord_midx"] = GMod.ConvertToInt(oldMidx);
                _nRow["order_trans"] = "처리";
                return false;
            }

            // The header row is created empty from the sales-order master table object, then
            // ExportToOrdMaster fills it and inserts it.
            DbObject.TableBase dbOrdMst = new DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DataTable nTableOrdMst = GVar.Db.GetEmptyDataTable(dbOrdMst.TableName);
            DataRow nOrdMst = dbOrdMst.GetNewRow(nTableOrdMst);
            returnOrdMIdx = ExportToOrdMaster(dbOrdMst, nOrdMst, nTableCafe24Det.Rows[0], wDate, _nRow_Cust["code"].ToString(), _nRow);
            // No rollback is needed here because the header was never inserted.
            if (returnOrdMIdx == -1)
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문처리시 오류발생!");
                return false;
            }

            DbObject.TableBase dbOrdDet = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            DataTable nTableOrdDet = GVar.Db.GetEmptyDataTable(dbOrdDet.TableName);
            string sCafe24Key = _nRow["cafe24_key"].ToString();

            for (int i = 0; i < nTableCafe24Det.Rows.Count; i++)
            {
                DataRow nRow_det = nTableCafe24Det.Rows[i];
                // Detail rows without a matched product code are skipped without an error and use
                // no seq number.
                if (nRow_det["detail_pcode"].ToString() == "") continue;
                countT++;
                if (!ExportToOrdDetail(countT, nRow_det, dbOrdDet.GetNewRow(nTableOrdDet), nOrdMst, dbOrdDet, _nRow_Cust, wDate, sCafe24Key, GMod.ConvertToInt(_nRow["sync_type"])))
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문처리시 오류발생!");
                    // From this point on, each failure calls OrdDelRollBack with the header's midx
                    // so that the partly written order is removed again.
                    OrdDelRollBack(_nRow, returnOrdMIdx);
                    return false;
                }
            }

            // Shipping fee and coupon total come from the first detail row only, while the
            // shipping discounts, deposit and points come from the grid row. For example,
            // points_spent_amount 2000 becomes a -2000 line, and a shipping fee of 3000 stays
            // +3000.
            DataRow firstDet = nTableCafe24Det.Rows[0];
            // The same extra lines as the sales slip, each a negative line except shipping.
            var etcLines = new System.Collections.Generic.List<Tuple<string, double>>
            {
                Tuple.Create("할인모음", (GMod.ConvertToDouble(_nRow["coupon_shipping_fee_amount"].ToString()) + GMod.ConvertToDouble(_nRow["shipping_fee_discount_amount"].ToString())) * -1),
                Tuple.Create("예치금", GMod.ConvertToDouble(_nRow["credits_spent_amount"].ToString()) * -1),
                Tuple.Create("적립금", GMod.ConvertToDouble(_nRow["points_spent_amount"].ToString()) * -1),
                Tuple.Create("쿠폰할인", GMod.ConvertToDouble(firstDet["coupon_discount_total"].ToString()) * -1),
                Tuple.Create("배송비", GMod.ConvertToDouble(firstDet["shipping_fee"].ToString())),
            };
            foreach (var etc in etcLines)
            {
                // A zero amount writes no line and uses no seq number.
                if (etc.Item2 == 0d) continue;
                countT++;
                DataRow nOrdDet = dbOrdDet.GetNewRow(nTableOrdDet);
                // Shipping goes to the AddonAllalor variant only when that option is on; every
                // other line, and shipping without the option, uses ExportToOrdDetail_Etc.
                // firstDet is passed as the source row, so error texts take their order name from
                // the first detail row.
                bool bOk = (etc.Item1 == "배송비" && GVar.ConfigDB.AddonAllalor)
                    ? ExportToOrdDetail_Etc_Allalor(countT, firstDet, nOrdDet, nOrdMst, dbOrdDet, etc.Item1, etc.Item2, _nRow_Cust, wDate)
                    : ExportToOrdDetail_Etc(countT, firstDet, nOrdDet, nOrdMst, dbOrdDet, etc.Item1, etc.Item2, _nRow_Cust, sCafe24Key);
                if (!bOk)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문처리시 오류발생!");
                    OrdDelRollBack(_nRow, returnOrdMIdx);
                    return false;
                }
            }

            // Links the order to the finished sales order; without the link the order is deleted.
            if (!InsertGodoOrd(nOrdMst, _nRow))
            {
                SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문번호 연결실패!");
                OrdDelRollBack(_nRow, returnOrdMIdx);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 카페24 주문번호를 주문마스터와 연결하여 저장
        /// </summary>
        /// <param name="_OrdRow">주문마스터 행</param>
        /// <param name="_GodoRow">카페24 주문 행</param>
        /// <returns></returns>
        private Boolean InsertGodoOrd(DataRow _OrdRow, DataRow _GodoRow)
        {
            // The insert is built as text: the shop key and midx go in unquoted as numbers, and
            // only order_id is quoted and escaped.
            string sql = string.Empty;

            // 카페24 주문번호 insert
            sql = "INSERT INTO `cafe24_ord_m` (`c24_kcode`, `midx`, `order_id`) VALUES (";
            sql += _GodoRow["cafe24_key"]?.ToString();
            sql += " , " + _OrdRow["midx"]?.ToString();
            sql += " , '" + EscapeSqlText(_GodoRow["order_id"]?.ToString())+"'"; 
            sql += ")";

            // Only a negative result from ExecuteNonQuery counts as a failure, so a zero row count
            // is still treated as success.
            if (GVar.Db.ExecuteNonQuery(sql) < 0)
            {
                return false;
            }

            // After the link is saved, the grid row gets the sales order number and the processed
            // status. AcceptChanges keeps these edits from showing as pending changes on the row.
            _GodoRow["ord_midx"] = _OrdRow["midx"];
            _GodoRow["order_trans"] = "처리";
            _GodoRow.AcceptChanges();

            return true;
        }
        #endregion

        #region << 주문자정보 >>

        /// <summary>
        /// Resolves a shop orderer to a customers row through cafe24_cust, matching order name,
        /// email, member id and shop key. Only exactly one match counts. Zero or several matches
        /// open the customer picker for business site m_iOcode, where a new customer may also be
        /// added.
        /// </summary>
        private DataRow GetCafe24_Cust(DataRow _nSLRow, Boolean _bValid = false)
        {
            string sql = string.Empty;
            int ccode = -1;

            sql = "SELECT a.ccode FROM cafe24_cust AS a WHERE";
            sql += " a.ordername = '" + EscapeSqlText(_nSLRow["orderName"].ToString()) + "'";
            sql += " AND a.member_email = '" + EscapeSqlText(_nSLRow["member_email"].ToString()) + "'";
            sql += " AND a.member_id = '" + EscapeSqlText(_nSLRow["member_id"].ToString()) + "'";
            sql += " AND a.c24_kcode =" + _nSLRow["cafe24_key"]?.ToString();

            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt != null && dt.Rows.Count == 1)
            {
                ccode = int.Parse(dt.Rows[0]["ccode"].ToString());
            }

            if (ccode == -1)
            {
                CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
                param.Ocode = m_iOcode;
                param.BizMode = BizMode.SALE;
                param.IsAllowAddNew = true;
                DataRow nRow = DbObject.TableBase.ShowFindWindow(new DbObject.CustomersTable.DataFind(), param, (Window.GetWindow(this)));
                if (nRow != null)
                {
                    ccode = int.Parse(nRow["code"].ToString());
                }

                // The mapping is inserted only when the user picks a customer.
                if (ccode != -1)
                    InsertCafe24CustMapping(ccode, _nSLRow);

                // With _bValid set, the method returns null in both branches after the lookup or
                // the picker, so in that mode it only creates the mapping and never loads the
                // customer.
                if (_bValid)
                    return null;
            }
            else if (_bValid)
            {
                return null;
            }

            // A cancelled picker leaves ccode at -1 and gives null.
            if (ccode == -1)
                return null;


            // synctype is the constant 1 for every customer. The extra rec_cafe24_yn column is
            // selected only when the database user name contains a certain text. Anything other
            // than exactly one customer row gives null.
            sql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 1 as synctype ";
            if (GVar.Db.DbUser.Contains("sampleuser01"))
            {
                sql += " , rec_cafe24_yn ";
            }
            sql += " FROM customers AS a";
            sql += " WHERE ";
            sql += " a.code = " + ccode.ToString();

            DataTable dt2 = GVar.Db.GetDataTable(sql);
            if (dt2 == null)
            {
                return null;
            }

            DataRow nOrderRow = null;
            if (dt2.Rows.Count == 1)
            {
                nOrderRow = dt2.Rows[0];
            }

            return nOrderRow;

        }
        /// <summary>
        /// Loads the same customer columns as GetCafe24_Cust, but by the ccode already stored on
        /// the row, for example by InsertCafe24CustMapping. No lookup or picker is involved, and
        /// the value goes into the query as it is.
        /// </summary>
        private DataRow GetCafe24_LinkCust(DataRow _nSLRow)
        {
            string sql = string.Empty;
            
            sql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no as price_no, 1 as synctype ";
            if (GVar.Db.DbUser.Contains("sampleuser01"))
            {
                sql += " , rec_cafe24_yn ";
            }
            sql += " FROM customers AS a";
            sql += " WHERE ";
            sql += " a.code = " + _nSLRow["ccode"].ToString();

            DataTable dt2 = GVar.Db.GetDataTable(sql);
            if (dt2 == null)
            {
                return null;
            }

            DataRow nOrderRow = null;
            if (dt2.Rows.Count == 1)
            {
                nOrderRow = dt2.Rows[0];
            }

            return nOrderRow;
        }

        /// <summary>
        /// Uses the same mapping lookup as GetCafe24_Cust, but the picker opens for the business
        /// site configured as "카페24관할사업장" (default 1) instead of m_iOcode. int.Parse throws if that
        /// value is not numeric. Returns the customer code, or -1 when none is found or chosen.
        /// </summary>
        private int GetCafe24_Cust_Valid(DataRow _nSLRow)
        {
            string sql = string.Empty;
            int ccode = -1;

            sql = "SELECT a.ccode FROM cafe24_cust AS a WHERE";
            sql += " a.ordername = '" + EscapeSqlText(_nSLRow["orderName"].ToString()) + "'";
            sql += " AND a.member_email = '" + EscapeSqlText(_nSLRow["member_email"].ToString()) + "'";
            sql += " AND a.member_id = '" + EscapeSqlText(_nSLRow["member_id"].ToString()) + "'";
            sql += " AND a.c24_kcode =" + GMod.ConvertToInt(_nSLRow["cafe24_key"]).ToString();

            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt != null && dt.Rows.Count == 1)
            {
                ccode = int.Parse(dt.Rows[0]["ccode"].ToString());
            }

            if (ccode == -1)
            {
                CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
                param.Ocode = int.Parse(GVar.ConfigDB.GetValue("카페24관할사업장", "1"));
                param.BizMode = BizMode.SALE;
                param.IsAllowAddNew = true;
                DataRow nRow = DbObject.TableBase.ShowFindWindow(new DbObject.CustomersTable.DataFind(), param, (Window.GetWindow(this)));
                if (nRow != null)
                {
                    ccode = int.Parse(nRow["code"].ToString());
                }

                if (ccode != -1)
                    InsertCafe24CustMapping(ccode, _nSLRow);
            }

            return ccode;
        }

        private void InsertCafe24CustMapping(int _iCcode, DataRow _nSLRow)
        {
            // Stores the shop key and customer code as numbers, and the three text keys quoted and
            // escaped, so the next lookup for the same orderer finds this customer.
            string sql = "INSERT INTO `cafe24_cust` (`c24_kcode`, `ccode`, `ordername`, `member_email`, `member_id`) VALUES (";
            sql += string.Format("{0}, {1}, '{2}', '{3}', '{4}')", _nSLRow["cafe24_key"].ToString(), _iCcode, EscapeSqlText(_nSLRow["orderName"].ToString()), EscapeSqlText(_nSLRow["member_email"].ToString()), EscapeSqlText(_nSLRow["member_id"].ToString()));

            // Only a successful insert writes the customer code onto the row, as text, and accepts
            // the change. A failed insert leaves the row unchanged.
            if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
            {
                _nSLRow["ccode"] = _iCcode.ToString();
                _nSLRow.AcceptChanges();
            }
        }

        #endregion

        #region << 유틸 메소드 >>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // Errors collect in m_dtTable_Err, keyed by the order_id text of whichever row is
            // passed in, until ShowErrDataTable displays them. Nothing here clears the table.
            DataRow nRow = m_dtTable_Err.NewRow();

            nRow["midx"] = _nRow["order_id"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // Shows the collected errors with a summary message in a modal dialog owned by this
            // control's Owner.
            SLinkerErrDialog dlg = new SLinkerErrDialog(3);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }

        // SQL 문자열 리터럴에 넣을 값의 따옴표와 역슬래시를 이스케이프
        private static string EscapeSqlText(string _sValue)
        {
            // null comes back unchanged. Otherwise backslashes and single quotes are doubled, so
            // it's\ becomes it''s\\.
            if (_sValue == null)
            {
                return _sValue;
            }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }


        #endregion

    }
}
