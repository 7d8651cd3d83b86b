/*
 * Turns collected PlayAuto orders into sale order documents and sale detail lines, including
 * delivery-fee lines and link records. TransOrdMain handles one order. It picks the order date,
 * loads the order's item rows through GetPlayAutoTableValid, and either reuses an order master
 * that matches the same bundle or order number and consignee address or creates one through
 * ExportToOrdMaster. It then adds a detail line for each item row that has a product code, plus at
 * most one delivery-fee line, and numbers the lines with a running seq. ExportToSaleDetail and
 * ExportToSaleDetail_Etc fill and insert sale detail rows, pricing from either the marketplace
 * amounts or the company's own price and discount tables depending on m_iSyncType. Failures are
 * recorded on the grid row through SetErrDataTable and reported by returning false or -1.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Threading;  
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using System.Windows.Controls;
using J3Main.BaseClasses;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// [플레이오토] -> [주문수집] 화면 (UserControl)
    /// </summary>
    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// 매출로 이관
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet,
        int _scode, DataRow _nRow_Cust, DateTime _destDate)
        {
            // Amounts are doubles throughout, so all quantity and money arithmetic below uses
            // floating point until a price helper or Math.Round fixes the decimals.
            double sup_amt = 0;
            double vat = 0;
            double vat_org = 0;
            // Holds the VAT-inclusive total produced by FnPrice.GetAmtVatTot in the own-price
            // branch, and becomes the row's tot_amt there.
            double calcTotAmt = 0; // 부가세 포함 합계금액
            double iSaleCnt = 0;
            double iPrice = 0;
            double iDiscAmt = 0;
            double iTotAmt = 0;

            // A config value of 0 takes sale_cnt as the quantity. Any other value multiplies it by
            // pack_unit, so sale_cnt 2 with pack_unit 12 becomes a quantity of 24, and every later
            // price and box split uses that 24.
            if (GMod.ConvertToInt(m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0")) == 0)
                iSaleCnt = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString());
            else
                iSaleCnt = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString()) * GMod.ConvertToDouble(_nRow["pack_unit"].ToString());

            // These receive the quantity split into boxes, bowl packs and single pieces by
            // GMod.CalculateQtyToBox further down; bowl_qty stays 0 when bowl packs are not in
            // use.
            double dbox_qty = 0; // 박스수량
            double dbowl_qty = 0;
            double dpce_qty = 0; // 낱개수량
            // 박스 포장수량
            int iPackQty = 0;
            int iBowlQty = 0;
            String sRemarks = string.Empty;

            // m_iSyncType 0 prices the line from the marketplace's own figures. Any other value
            // ignores the marketplace price and looks up the company's customer price and
            // discounts.
            if (m_iSyncType == 0)
            {
                // The unit price is derived from the order's sales amount divided by the quantity
                // computed above. For example, sales 30000 over a quantity of 3 gives 10000.
                iPrice = double.Parse(_nRow["sales"].ToString()) / iSaleCnt; // 매출금액
                iDiscAmt = double.Parse(_nRow["discount_amt"].ToString());
                // Continuing the example, a discount_amt of 2000 gives 3 × 10000 − 2000 = 28000,
                // which is the total the supply amount and VAT are split from.
                iTotAmt = (iSaleCnt * iPrice) - iDiscAmt;

                // The tax type comes from the mapped product detail, while the VAT calculation
                // type comes from the customer row, so the same product can split differently for
                // different customers.
                TaxType taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType taxCalcType = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);

                // Splits the discounted total into supply amount and VAT for the given quantity.
                // vat_org is filled but not written to the detail row.
                FnPrice.GetPriceAmtVatByTotal(iTotAmt, iSaleCnt, taxType, taxCalcType, out vat_org,
                    out sup_amt, out vat);
            }
            else  // 자사기준으로 동기화
            {
                // The first three price values returned here are passed to GetCustPrice below as
                // the product's selling prices, which it uses together with the customer, the
                // office code and the master's dealdate to decide the unit price.
                double[] fPrice = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                int pCode = GMod.ConvertToInt(_nRow["detail_pcode"]);
                int cCode = GMod.ConvertToInt(_nRow_Cust["ccode"].ToString());
                int oCode = GMod.ConvertToInt(_nRow_Cust["ocode"].ToString());

                // 단가
                iPrice = J3Main.DbObject.FnPrice.GetCustPrice(GVar.Db, pCode, cCode, BizMode.SALE, oCode, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), -1,
                    fPrice[0], fPrice[1], fPrice[2], // 판매단가
                    false, // 단위수량
                    false, // 원가단가
                    false
                    );

                // 할인
                if (bool.Parse(m_configDB.GetValue("플레이오토20_할인적용", "False")))
                {
                    // With the discount option on, the marketplace discount is carried over. When
                    // the option is off, iDiscAmt stays 0 at this point.
                    iDiscAmt = double.Parse(_nRow["discount_amt"].ToString());
                }

                // This total is provisional. In this branch iTotAmt is replaced at the end by
                // calcTotAmt from the last GetAmtVatTot call.
                iTotAmt = (iSaleCnt * iPrice) - iDiscAmt;

                // The base total just below rounds quantity × price to GVar.ConfigDB.OptAmtDecNum
                // decimals with AwayFromZero. With 0 decimals, 3 × 3333.5 = 10000.5 becomes 10001,
                // where banker's rounding would give 10000.
                TaxType taxType = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType taxCalcType = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);

                // "적용변경"되지 않았을 경우 감안한 기준 총액
                double origTotalPrice = Math.Round(iSaleCnt * iPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                // 부가세계산
                J3Main.DbObject.FnPrice.GetAmtVatTot(origTotalPrice, taxType, taxCalcType,
                    out sup_amt, out vat, out calcTotAmt);

                // GetAllDiscount receives the VAT-inclusive total just computed. It returns either
                // a discounted unit price (with bDiscountApply true) or a discount amount (with
                // bDiscountApply false), and the two cases are handled differently below.
                bool bDiscountApply; // 관련 할인상품이 있어서 할인적용을 하였는지 여부
                double discountedPrice = J3Main.DbObject.FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), cCode, pCode,
                    -1, iSaleCnt, iPrice,
                    false, calcTotAmt,
                    out bDiscountApply, false);
                // When a discount product applies, the returned value replaces the unit price, and
                // the rounded base total and VAT split are recomputed from the new price. iDiscAmt
                // keeps any marketplace discount taken above.
                if (bDiscountApply)
                {
                    if (bool.Parse(m_configDB.GetValue("플레이오토20_할인적용", "False")))
                    {
                        iPrice = discountedPrice; // 할인가격 적용
                    }
                    else
                    {
                        iPrice = discountedPrice;
                    }

                    // "적용변경"되지 않았을 경우 감안한 기준 총액
                    origTotalPrice = Math.Round(iSaleCnt * iPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    // 부가세계산
                    FnPrice.GetAmtVatTot(origTotalPrice, taxType, taxCalcType,
                        out sup_amt, out vat, out calcTotAmt);
                }
                else
                {
                    // Without a discount product, the returned value is an amount. With the
                    // discount option on, it is added to the marketplace discount; with it off, it
                    // replaces iDiscAmt.
                    if (bool.Parse(m_configDB.GetValue("플레이오토20_할인적용", "False")))
                        iDiscAmt += discountedPrice; // 할인금액 적용
                    else
                        iDiscAmt = discountedPrice;

                    // The VAT split is redone with the discount only when there is one. At zero,
                    // the split from the undiscounted base total is kept as is.
                    if (iDiscAmt != 0)
                        J3Main.DbObject.FnPrice.GetAmtVatTot(origTotalPrice, taxType, taxCalcType, out sup_amt, out vat, out calcTotAmt, iDiscAmt);
                }


                // The own-price branch stores the helper's VAT-inclusive total, not the raw
                // quantity × price − discount computed earlier.
                iTotAmt = calcTotAmt;
            }
            // 박스 포장수량/봉포장수량
            iPackQty = int.Parse(_nRow["packqty"].ToString()); // 박포장수량
            // Both pack sizes are parsed with int.Parse, so an empty or non-numeric packqty or
            // bowlpackqty in the order row throws here instead of defaulting to 0.
            iBowlQty = int.Parse(_nRow["bowlpackqty"].ToString()); // 봉포장수량

            // 박스수량/낱개수량
            if (GVar.IsBowlUse)
            {
                // When bowl packs are in use, the quantity is split three ways using both the box
                // and the bowl pack size. Otherwise only boxes and loose pieces are produced.
                GMod.CalculateQtyToBox(iSaleCnt, iPackQty, iBowlQty, out dbox_qty, out dbowl_qty, out dpce_qty);
            }
            else
            {
                GMod.CalculateQtyToBox(iSaleCnt, iPackQty, out dbox_qty, out dpce_qty);
            }

            // The detail row takes the master's midx and the caller's seq. The caller increments
            // seq for each line, so lines under one master stay numbered in insertion order.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
            _dtRowSaleDet["pname"] = _nRow["detail_pname"];
            _dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowSaleDet["qty"] = iSaleCnt;
            _dtRowSaleDet["price"] = iPrice;        //매출단가
            _dtRowSaleDet["sup_amt"] = sup_amt;     // 공급가액
            _dtRowSaleDet["vat"] = vat;             // 부가세
            // dc records the discount actually used, which in the own-price branch may be the
            // marketplace discount, the price-table discount, or their sum.
            _dtRowSaleDet["dc"] = iDiscAmt;         //할인 qty * price - 할인 = 금액
            _dtRowSaleDet["tot_amt"] = iTotAmt;
            _dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];
            _dtRowSaleDet["box_qty"] = dbox_qty;
            _dtRowSaleDet["bowl_qty"] = dbowl_qty;
            _dtRowSaleDet["pce_qty"] = dpce_qty;

            // When this option is on, the remark carries the shop's order number. When it is off,
            // the remark is an empty string rather than null.
            if (bool.Parse(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "False")))
                sRemarks = string.Format("플레이오토에서 넘어온 자료 [{0}]", _nRow["shop_ord_no"].ToString());

            // Consignee fields are copied onto the detail line only when the sale-delivery addon
            // is on and the customer mapping type (read from m_cfgForm, not m_configDB) is "0".
            if (GVar.ConfigDB.AddonSaleDelivery && m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "0")
            {
                _dtRowSaleDet["consignee_name"] = _nRow["to_name"];
                _dtRowSaleDet["consignee_telno"] = _nRow["to_tel"];
                _dtRowSaleDet["consignee_hpno"] = _nRow["to_htel"];
                _dtRowSaleDet["consignee_addr_m"] = _nRow["to_addr1"];
                _dtRowSaleDet["consignee_addr_d"] = _nRow["to_addr2"];
                _dtRowSaleDet["consignee_zipcode"] = _nRow["to_zipcd"];
            }

            _dtRowSaleDet["remarks"] = sRemarks;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT; // 자료입력경로
            _dtRowSaleDet["shop_type"] = ShopType.PLAYAUTO;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            
            // Validation runs before insert. A failure writes an error, including the orderer's
            // name and any validator message, onto the grid row and stops this line.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");   
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                return false;
            }

            // Insert failures return false without writing an error here, so any message for the
            // grid row is left to the caller.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }                        

            return true;
        }

        /// <summary>
        /// 배송비 전표의 매출여부 수정
        /// </summary>
        /// <param name="_bSale">매출여부</param>
        /// <param name="_nRow">플레이오토 주문에서 읽어온 주문</param>
        private void UpdateZeroDelivPrice(bool _bSale, DataRow _nRow, DataRow _nRow_Cust)
        {
            // Any value other than "0" disables delivery-slip handling completely, matching the
            // same check TransOrdMain makes before adding a delivery line.
            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0") != "0")
                return; // 배송비 전표처리를 완전히 비활성시 이 함수를 호출되어도 아무것도 하지 않음

            // Nothing is updated when no delivery product is mapped or when the order has no
            // positive shipping cost.
            if (m_sPcode_Delivery <= 0)
                return;

            double delivAmt = GMod.ConvertToDouble(_nRow["ship_cost"].ToString());
            if (delivAmt <= 0)
                return;

            // The delivery line is found by bundle number when bundle grouping is enabled and the
            // row has one. Otherwise it is found by the parsed shop order number, the same keys
            // TransOrdMain uses when checking whether a delivery line already exists.
            string sGroupCol, sGroupValue;
            if (bool.Parse(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "False")) && _nRow["bundle_no"].ToString() != "")
            {
                sGroupCol = "bundle_no";
                sGroupValue = _nRow["bundle_no"].ToString();
            }
            else
            {
                sGroupCol = "ord_no";
                sGroupValue = m_ModPlayAuto20.ParseShopOrderNo(_nRow["shop_name"].ToString(), _nRow["shop_ord_no"].ToString());
            }

            double dResultTotPrice, dResultSupAmt, dResultVat;
            // Delivery is always split as normally taxed, with quantity 1, so only the customer's
            // VAT calculation type affects the supply and VAT amounts.
            TaxCalculateType taxCalcType = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(delivAmt, 1, TaxType.NORMAL_TAX/* 주문배송비에 대해서는 면세가 될일이 없음 */, taxCalcType,
                out dResultTotPrice, out dResultSupAmt, out dResultVat);
            // The shipping amount is passed both as the price and as the total, together with the
            // computed supply amount and VAT, to update the delivery line under the chosen group
            // key.
            m_ModPlayAuto20.UpdateZeroDelivPrice(GVar.Db, m_sPcode_Delivery, sGroupCol, sGroupValue, _bSale, delivAmt,
                dResultSupAmt, dResultVat, delivAmt);            
        }

        /// <summary>
        /// 기타 상품 매출로 이관 (배송비 등)
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool ExportToSaleDetail_Etc(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet,
            int _scode, int _iPcode, String _sName, double _dPrice, DataRow _nRow_Cust)
        {
            // Builds a single-unit line for items outside the product mapping, such as the
            // delivery fee, with no discount and normal tax.
            double iSaleCnt, iPrice, iTotAmt, iDiscAmt;
            double sup_amt = 0;
            double vat = 0;
            double iTotAmt_Org = 0;
            String sRemarks = string.Empty;

            iSaleCnt = 1;
            iPrice = _dPrice;
            iDiscAmt = 0;
            // With quantity 1 and no discount, the total equals the given price. A ship_cost of
            // 3000 gives price 3000 and tot_amt 3000, and only the supply and VAT split depends on
            // the customer's VAT type.
            iTotAmt = iSaleCnt * iPrice - iDiscAmt;

            TaxType taxType = TaxType.NORMAL_TAX;
            TaxCalculateType taxCalcType = (TaxCalculateType)System.Convert.ToInt32(_nRow_Cust["vattype"]);
            // iTotAmt_Org is filled by the helper but not stored; tot_amt uses the undiscounted 1
            // × price total.
            FnPrice.GetPriceAmtVatByTotal(iTotAmt, iSaleCnt, taxType, taxCalcType, out iTotAmt_Org,
                out sup_amt, out vat);

            // The same master midx and running seq rules as in ExportToSaleDetail apply here. The
            // caller must pass the seq it has just incremented.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = _iPcode;
            _dtRowSaleDet["pname"] = _sName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = iSaleCnt;
            _dtRowSaleDet["price"] = iPrice;
            _dtRowSaleDet["sup_amt"] = sup_amt;     // 공급가액
            _dtRowSaleDet["vat"] = vat;           // 부가세
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = iTotAmt;
            // tax_type is written as the literal 1, matching the NORMAL_TAX used for the VAT split
            // above.
            _dtRowSaleDet["tax_type"] = 1;
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            // The whole single unit is recorded as loose pieces, and box and bowl counts stay 0.
            _dtRowSaleDet["pce_qty"] = iSaleCnt;

            if (bool.Parse(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "False")))
                sRemarks = string.Format("플레이오토에서 넘어온 자료 [{0}]", _nRow["shop_ord_no"].ToString());

            _dtRowSaleDet["remarks"] = sRemarks;
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT; // 자료입력경로
            _dtRowSaleDet["shop_type"] = ShopType.PLAYAUTO;

            // Consignee copying follows the same addon and mapping-type condition as the product
            // detail lines, so delivery lines carry the same recipient data.
            if (GVar.ConfigDB.AddonSaleDelivery && m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "0")
            {
                _dtRowSaleDet["consignee_name"] = _nRow["to_name"];
                _dtRowSaleDet["consignee_telno"] = _nRow["to_tel"];
                _dtRowSaleDet["consignee_hpno"] = _nRow["to_htel"];
                _dtRowSaleDet["consignee_addr_m"] = _nRow["to_addr1"];
                _dtRowSaleDet["consignee_addr_d"] = _nRow["to_addr2"];
                _dtRowSaleDet["consignee_zipcode"] = _nRow["to_zipcd"];
            }

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;
            // Validation and insert failures are handled as in ExportToSaleDetail: the validator
            // message goes onto the grid row, and an insert failure just returns false.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "] 매출등록시 유효성점검실패");
                return false;
            }

            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSqlValue(string _value)
        {
            // Null becomes an empty string, so a missing value is written as '' inside the quoted
            // SQL.
            if (_value == null)
                return string.Empty;
            // Backslashes are doubled and single quotes are doubled. For example, O'Ki\x becomes
            // O''Ki\\x before it is placed between quotes.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 플레이오토 거래로 등록하기
        /// </summary>
        /// <param name="dt">[주문일자]</param>
        /// <param name="_nRow">[선택한 주문]</param>
        /// <returns></returns>
        private bool InsertPlayAutoSale(DataRow _SaleRow, DataRow _playautoRow)
        {
            // Records a link between a created sale master and the PlayAuto order row, then marks
            // the grid row as transferred.
            String sSql = string.Empty;
            string _shopOrderNo = string.Empty;

            // ord_no stores the parsed shop order number, while ord_no_real keeps the raw
            // shop_ord_no, so both forms can be matched later.
            _shopOrderNo = m_ModPlayAuto20.ParseShopOrderNo(_playautoRow["shop_name"].ToString(), _playautoRow["shop_ord_no"].ToString());
            sSql = "INSERT INTO `playauto20_sale_m` (`pt_kcode`, `midx`, `uniq`, `bundle_no`, `ord_no`, `ord_no_real`) VALUES (";
            sSql += m_PlayAutoKey.ToString();
            // midx and the PlayAuto key are inserted unquoted as numbers. The text columns go
            // through EscapeSqlValue and are quoted.
            sSql += " ," + _SaleRow["midx"]?.ToString();
            sSql += " , '" + EscapeSqlValue(_playautoRow["uniq"]?.ToString()) + "'";
            sSql += " , '" + EscapeSqlValue(_playautoRow["bundle_no"]?.ToString()) + "'";
            sSql += " , '" + EscapeSqlValue(_shopOrderNo) + "'";
            sSql += " , '" + EscapeSqlValue(_playautoRow["shop_ord_no"]?.ToString()) + "'";
            sSql += ")";

            // Only a negative result from ExecuteNonQuery counts as failure, and the grid row is
            // then left unchanged.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            // The grid row takes the new sale midx and the processed flag. AcceptChanges then
            // clears the row's modified state so these edits are not seen as pending changes.
            _playautoRow["sale_midx"] = _SaleRow["midx"]; // self
            _playautoRow["sale_trans"] = "처리";
            _playautoRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 주문 처리하기
        /// </summary>
        /// <param name="dt">[주문일자]</param>
        /// <param name="_nRow">[선택한 주문]</param>
        /// <returns></returns>
        private bool TransOrdMain(DataRow _nRow, DateTime _destDate, int _IDateType, DataRow _nRow_Cust)
        {
            // Converts one collected order, and the item rows belonging to it, into a sale order
            // master and detail lines. It returns false on any failure after recording an error
            // and calling OrdDelRollBack.
            int i = 0;
            int saleSeq = 0;
            System.Data.DataTable playAutoTable = null;
            DateTime orderDate;
            // Stays -1 when an existing master is reused, and that -1 is what OrdDelRollBack
            // receives on a later failure in that case.
            int orderMidx = -1;

            // Date type 0 uses the caller's date. Any other type uses ord_time from the order when
            // it parses as a date, and falls back to the caller's date otherwise.
            if (_IDateType == 0) //주문일자
            {
                orderDate = _destDate;
            }
            else // 결제일
            {
                DateTime tryDate;
                if (DateTime.TryParse(_nRow["ord_time"].ToString(), out tryDate))
                    orderDate = Convert.ToDateTime(_nRow["ord_time"]);
                else
                    orderDate = _destDate;
            }

            // 주문서에 관련하여 데이터테이블 읽기
            if (!GetPlayAutoTableValid(_nRow, out playAutoTable))
            {
                return false;
            }

            DataRow orderDataRow = null;

            // A fresh master row is created from an empty table. It is either filled for a new
            // master or pointed at an existing master's midx.
            TableBase saleOrderMstTable = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DataTable orderMasterTable = GVar.Db.GetEmptyDataTable(saleOrderMstTable.TableName);
            orderDataRow = saleOrderMstTable.GetNewRow(orderMasterTable);

            // 같은 전표가 있는지 체크 : 묶음번호/주문번호/받는사람주소가 동일하다면 같은 전표로 인식주문서
            DataRow dtr = null;
            string sql = string.Empty;
            // Finds an existing order master for the same shop key and the same bundle or order
            // number and consignee address, along with its highest detail seq, so new lines can be
            // appended after it.
            sql = " SELECT m.midx, max(ord_d.seq) AS seq";
            sql += " FROM playauto20_ord_m AS m";
            sql += " INNER JOIN sale_ord_m AS ord_m ON m.midx=ord_m.midx";
            sql += " INNER JOIN sale_ord_d AS ord_d ON ord_m.midx=ord_d.midx";
            // Bundle grouping is used only when the option is on and the order has a non-empty
            // bundle number. Otherwise the parsed shop order number is the key.
            if (bool.Parse(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "False")) && _nRow["bundle_no"].ToString() != "")
            {
                sql += string.Format(" WHERE m.bundle_no='{0}'", EscapeSqlValue(_nRow["bundle_no"].ToString()));
            }
            else
            {
                string orderNo = m_ModPlayAuto20.ParseShopOrderNo(_nRow["shop_name"].ToString(), _nRow["shop_ord_no"].ToString());
                sql += string.Format(" WHERE m.ord_no='{0}'", EscapeSqlValue(orderNo));
            }
            sql += " AND m.pt_kcode=" + m_PlayAutoKey.ToString();

            // With the addon on, the address is joined and re-split by AddrSeparation2 before
            // matching, because ExportToOrdMaster stores the split form. Without the addon,
            // to_addr1 and to_addr2 are compared as they are.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                string fromFullAddr = string.Empty;
                string addr_m = string.Empty;
                string addr_d = string.Empty;
                //주소1 값 과 주소2값을 합침
                fromFullAddr = _nRow["to_addr1"].ToString() + _nRow["to_addr2"].ToString();

                //기본주소에는 시,도 시,군,구 동,읍,면,리 까지만 기본주소로 처리함
                AddrSeparation2(fromFullAddr, out addr_m, out addr_d);

                sql += string.Format(" AND ord_m.consignee_addr_m='{0}'", EscapeSqlValue(addr_m));
                sql += string.Format(" AND ord_m.consignee_addr_d='{0}'", EscapeSqlValue(addr_d));
            }
            else
            {
                sql += string.Format(" AND ord_m.consignee_addr_m='{0}'", EscapeSqlValue(_nRow["to_addr1"].ToString()));
                sql += string.Format(" AND ord_m.consignee_addr_d='{0}'", EscapeSqlValue(_nRow["to_addr2"].ToString()));
            }
            sql += " GROUP BY m.midx";
            // A null result or a midx of 0 or less means no matching master, and a new one is
            // created below.
            dtr = GVar.Db.GetDataRow(sql);

            // 이미 주문이 있다면 주문서를 추가하고 마지막 SEQ값을 할당
            if (dtr != null && GMod.ConvertToInt(dtr["midx"]) > 0)
            {
                // The reused master keeps its existing midx. AcceptChanges makes the filled row
                // look unchanged, and only its midx and values are used to link the new detail
                // lines.
                orderDataRow["midx"] = dtr["midx"];
                orderDataRow["orddate"] = orderDate;    // 주문일자
                orderDataRow["ccode"] = _nRow_Cust["ccode"].ToString();
                orderDataRow["ocode"] = m_iOcode;
                orderDataRow["input_type"] = DataInputPath.ORDER_EXPORT; // 자료입력경로
                if (bool.Parse(m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "False")))
                    orderDataRow["remarks"] = "송장번호:" + _nRow["invoice_no"].ToString();
                orderDataRow["data_creator"] = GVar.LoginUser.UserCode;
                orderDataRow["data_updater"] = GVar.LoginUser.UserCode;
                orderDataRow.AcceptChanges();
                // Numbering continues from the existing maximum seq, so with seq 3 already stored,
                // the next line added becomes 4.
                saleSeq = GMod.ConvertToInt(dtr["seq"]);
            }
            else  // 주문서 추가
            {
                // The first item row supplies the recipient, delivery and invoice data for the new
                // master. ExportToOrdMaster returns -1 on validation or insert failure.
                orderMidx = ExportToOrdMaster(saleOrderMstTable, orderDataRow, playAutoTable.Rows[0], orderDate, _nRow_Cust["ccode"].ToString(), _nRow);
                if (orderMidx == -1)
                {
                    SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                    return false;
                }
            }



            // 주문작업 - 주문상세에서 좋은이름, 매출등록시 상세남김
            TableBase saleOrderDetTable = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            DataTable orderDetTable = GVar.Db.GetEmptyDataTable(saleOrderDetTable.TableName);

            // 일단 소팅부터........bundle_no, shop_sale_name, shop_opt_name
            playAutoTable.DefaultView.Sort = "bundle_no, shop_sale_name, shop_opt_name";

            // Each item row with a product code becomes one detail line. Rows whose detail_pcode
            // is empty are skipped and take no seq number.
            for (i = 0; i < playAutoTable.Rows.Count; i++)
            {
                DataRow row = playAutoTable.Rows[i];

                if (row["detail_pcode"].ToString() != "")
                {
                    saleSeq++;

                    DataRow dataRowDet = saleOrderDetTable.GetNewRow(orderDetTable);
                    // On the first failed line, the error is recorded on the grid row and
                    // OrdDelRollBack is called with the master midx, which is -1 for a reused
                    // master. Later rows are not processed.
                    if (!ExportToOrdDetail(saleSeq, row, dataRowDet, orderDataRow, saleOrderDetTable, _nRow_Cust, orderDate))
                    {
                        SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                        OrdDelRollBack(_nRow, orderMidx);
                        return false;
                    }
                }
            }
            // 배송비 ===============================
            // 쿼리로 전표기준의 배송비 표준 품목 전표 입력여부 판단
            if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0") == "0")
            {
                // At most one delivery-fee line is added per order, and only when delivery-slip
                // handling is enabled ("0"). The first item row supplies the bundle, order number
                // and ship_cost.
                int iCheck = 0;
                if (bool.Parse(m_configDB.GetValue("플레이오토20_묶음번호동일전표처리", "False")) && playAutoTable.Rows[0]["bundle_no"].ToString() != "")
                {
                    iCheck = m_ModPlayAuto20.ExistsDelivPrice(GVar.Db, m_sPcode_Delivery, "bundle_no", playAutoTable.Rows[0]["bundle_no"].ToString(), false);
                }
                else
                {
                    string orderNo = string.Empty;
                    orderNo = m_ModPlayAuto20.ParseShopOrderNo(playAutoTable.Rows[0]["shop_name"].ToString(), playAutoTable.Rows[0]["shop_ord_no"].ToString());
                    iCheck = m_ModPlayAuto20.ExistsDelivPrice(GVar.Db, m_sPcode_Delivery, "ord_no", orderNo, false);
                }
                // A delivery line is added only when ExistsDelivPrice finds none yet for the same
                // bundle or order number. This keeps repeated or merged orders from charging
                // delivery twice.
                if (iCheck == 0)
                {                    
                    // Positive and non-positive shipping costs follow the same steps below; in the
                    // non-positive case the line is created with that zero or negative cost.
                    if (GMod.ConvertToDouble(playAutoTable.Rows[0]["ship_cost"].ToString()) > 0)
                    {
                        // 단가가 있는 경우
                        if (m_sPcode_Delivery > 0)
                        {
                            // With a mapped delivery product, the line uses its code and name and
                            // the order's ship_cost as the price.
                            saleSeq++;

                            DataRow dataRowDet = saleOrderDetTable.GetNewRow(orderDetTable);
                            if (!ExportToOrdDetail_Etc(saleSeq, playAutoTable.Rows[0], dataRowDet, orderDataRow, saleOrderDetTable,
                                m_sPcode_Delivery, m_sPname_Delivery, GMod.ConvertToDouble(playAutoTable.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                                OrdDelRollBack(_nRow, orderMidx);
                                return false;
                            }
                        }
                        else
                        {
                            // 배송비에 해당하는 품목이 없다..
                            if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False") == "True")
                            {
                                // With no mapped product and the substitute-product option set to
                                // the exact string "True", product code 1 named 배송비 is used
                                // instead.
                                saleSeq++;

                                DataRow dataRowDet = saleOrderDetTable.GetNewRow(orderDetTable);
                                if (!ExportToOrdDetail_Etc(saleSeq, playAutoTable.Rows[0], dataRowDet, orderDataRow, saleOrderDetTable,
                                    1/* 배송비 : optBase 의 주석참고 */, "배송비",
                                    GMod.ConvertToDouble(playAutoTable.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                                {
                                    SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                                    OrdDelRollBack(_nRow, orderMidx);
                                    return false;
                                }
                            }
                            else
                            {
                                // With neither a mapping nor the substitute option, the user is
                                // warned and the option window opens with the current delivery
                                // mapping and shop key.
                                MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);

                                PlayAuto20OrderOptionWindow optBase = new PlayAuto20OrderOptionWindow(m_cfgForm);
                                optBase.Owner = this.Owner;
                                optBase.sRetPcode = m_sPcode_Delivery;
                                optBase.sRetPname = m_sPname_Delivery;
                                optBase.m_PlayAutoKey = m_PlayAutoKey;
                                // ShowDialog returns bool?, and only an explicit false counts as
                                // cancel here; a null result falls through to the assignments
                                // below.
                                var optBaseResult = optBase.ShowDialog();
                                // Cancelling the option window stops this order with false. Lines
                                // already added are removed.
                                if (optBaseResult == false)
                                {
                                    OrdDelRollBack(_nRow, orderMidx);
                                    return false;
                                }
                                // The chosen delivery product is stored in the fields for later
                                // orders. No delivery line is added for this order on this path,
                                // and processing continues.
                                m_sPcode_Delivery = optBase.sRetPcode;
                                m_sPname_Delivery = optBase.sRetPname;
                            }
                        }
                    }
                    else
                    {
                        // 단가가 없는 경우
                        if (m_sPcode_Delivery > 0)
                        {
                            saleSeq++;

                            DataRow dataRowDet = saleOrderDetTable.GetNewRow(orderDetTable);
                            if (!ExportToOrdDetail_Etc(saleSeq, playAutoTable.Rows[0], dataRowDet, orderDataRow,
                                saleOrderDetTable, m_sPcode_Delivery, m_sPname_Delivery,
                                GMod.ConvertToDouble(playAutoTable.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                            {
                                SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                                OrdDelRollBack(_nRow, orderMidx);
                                return false;
                            }
                        }
                        else
                        {
                            // Same substitute-product and option-window handling as the
                            // positive-cost branch above.
                            if (m_configDB.GetValue("플레이오토20_배송비임의상품처리여부", "False") == "True")
                            {
                                saleSeq++;

                                DataRow dataRowDet = saleOrderDetTable.GetNewRow(orderDetTable);
                                if (!ExportToOrdDetail_Etc(saleSeq, playAutoTable.Rows[0], dataRowDet, orderDataRow,
                                    saleOrderDetTable, 1 /* 배송비 : optBase 의 주석참고 */, "배송비",
                                    GMod.ConvertToDouble(playAutoTable.Rows[0]["ship_cost"].ToString()), _nRow_Cust))
                                {
                                    SetErrDataTable(_nRow, "자료 주문처리시 오류발생!");
                                    OrdDelRollBack(_nRow, orderMidx);
                                    return false;
                                }
                            }
                            else
                            {
                                MessageBox.Show("배송비가 매핑되지 않았습니다. 화면상단 [설정]에서 배송비 매핑등록을 하거나, [배송비 임의상품으로 처리]옵션을 설정하세요. ", J3Main.Properties.Resources.Str01052);

                                PlayAuto20OrderOptionWindow optBase = new PlayAuto20OrderOptionWindow(m_cfgForm);
                                optBase.Owner = this.Owner;
                                optBase.sRetPcode = m_sPcode_Delivery;
                                optBase.sRetPname = m_sPname_Delivery;
                                optBase.m_PlayAutoKey = m_PlayAutoKey;
                                var optBaseResult = optBase.ShowDialog();
                                // A cancelled option window removes what was added through
                                // OrdDelRollBack and stops this order with false.
                                if (optBaseResult == false)
                                {
                                    OrdDelRollBack(_nRow, orderMidx);
                                    return false;
                                }
                                // As above, the newly chosen delivery mapping applies only to
                                // orders processed after this one.
                                m_sPcode_Delivery = optBase.sRetPcode;
                                m_sPname_Delivery = optBase.sRetPname;
                            }
                        }
                    }
                }                
            }
            // 배송비 =========================

            // 특정 테이블만 조회로 조회 모드로 변경시 Fill, SELECT 시 재 조회 프로시져 호출 시 같은 트랜잭션 아닌 내부적으로 Primary Connection 을 이용하기 때문에 commit 된 데이터만 읽어옴(트랜잭션시 아직 Commit 되지 않은 데이터를 다시 읽어 오기 때문에 중복 데이터 저장)
            // 저장은 DataTable.Clear(; 처럼 하는 시점에 트랜잭션이 먹혀 저장가능)

            // ========================================
            // 배송비에 해당하는 품목의 전표매출여부 수정
            UpdateZeroDelivPrice(false, playAutoTable.Rows[0], _nRow_Cust);
            // ========================================

            // # 주문 마스터 할당
            InsertPlayAutoOrd(orderDataRow, _nRow);
            // Reached after the delivery line's sale flag is reset to false through
            // UpdateZeroDelivPrice and the order master is linked to the grid row through
            // InsertPlayAutoOrd.
            return true;
        }

        /// <summary>
        /// 주문서 ==> 주문 마스터로 이관
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_nRow_Ord"></param>
        /// <param name="_destDate"></param>
        /// <param name="_sCCode"></param>
        /// <returns></returns>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow_Ord, DateTime _destDate, string _sCCode, DataRow _dataRowGrid)
        {
            // Fills a new order master from the first item row of an order, validates and inserts
            // it, and returns the master's midx, or -1 on failure.
            _dtRowMst["orddate"] = _destDate; // 주문일자
            // The delivery date is always the current day, independent of the order date passed
            // in.
            _dtRowMst["deliverydate"] = DateTime.Today; // 배송일자
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            // input_type is set to 0 here, while a reused master in TransOrdMain is given
            // DataInputPath.ORDER_EXPORT.
            _dtRowMst["input_type"] = 0; // 자료입력경로
            string sRemarks = string.Empty;
            if (bool.Parse(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "False")))
                sRemarks = "플레이오토 주문자료";
            _dtRowMst["remarks"] = sRemarks;

            // The address is stored in the same form, split or raw, that TransOrdMain's lookup
            // compares against. Changing one without the other stops later orders from finding
            // this master.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                string fromFullAddr = string.Empty;
                string addr_m = string.Empty;
                string addr_d = string.Empty;
                //주소1 값 과 주소2값을 합침
                fromFullAddr = _nRow_Ord["to_addr1"].ToString() + _nRow_Ord["to_addr2"].ToString();

                //기본주소에는 시,도 시,군,구 동,읍,면,리 까지만 기본주소로 처리함
                AddrSeparation2(fromFullAddr, out addr_m, out addr_d);


                _dtRowMst["consignee_zipcode"] = _nRow_Ord["to_zipcd"].ToString(); // 수령인우편번호
                _dtRowMst["consignee_addr_m"] = addr_m; // 수령인주소1
                _dtRowMst["consignee_addr_d"] = addr_d; // 수령인 기본주소
            }
            else
            {
                _dtRowMst["consignee_zipcode"] = _nRow_Ord["to_zipcd"].ToString(); // 수령인우편번호
                _dtRowMst["consignee_addr_m"] = _nRow_Ord["to_addr1"].ToString(); // 수령인주소1
                _dtRowMst["consignee_addr_d"] = _nRow_Ord["to_addr2"].ToString(); // 수령인 기본주소
            }

            _dtRowMst["consignee_name"] = _nRow_Ord["to_name"].ToString(); // 수령인
            _dtRowMst["consignee_telno"] = _nRow_Ord["to_tel"].ToString(); // 수령인전화
            _dtRowMst["consignee_hpno"] = _nRow_Ord["to_htel"].ToString();         // 수령인핸드폰
            // The shipping message goes through KorPad with a length of 100 and is then trimmed
            // before it is stored.
            _dtRowMst["transport_msg"] = KorPad(_nRow_Ord["ship_msg"].ToString(), 100).Trim(); // 배송메시지
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            _dtRowMst["tracking_number"] = _nRow_Ord["invoice_no"].ToString(); // 송장번호
            // Only the exact texts 선결제 and 착불 map to 1 and 2. Anything else, including empty, is
            // stored as 0.
            int ship_method = 0;
            if (_nRow_Ord["ship_method"].ToString() == "선결제")
            {
                ship_method = 1;
            }
            else if (_nRow_Ord["ship_method"].ToString() == "착불")
            {
                ship_method = 2;
            }
            else
            {
                ship_method = 0;
            }
            _dtRowMst["freight_term"] = ship_method; // 운임유형, freight_term 0:선택하지않음, 1:선불, 2:착불
            // 주문상태 0배송전 1배송준비완료(피킹지출력)
            int ordstate = 0;
            // New masters always start in state 0.
            _dtRowMst["ordstate"] = ordstate;

            // A validation failure writes the validator message, or a generic error, onto the grid
            // row and returns -1, which TransOrdMain treats as failure.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow_Ord, "주문자 : [" + _nRow_Ord["order_name"].ToString() + "] 주문등록시 오류발생");
                return -1;
            }
            // An insert failure also returns -1. On success the midx held in the row after
            // InsertRow is cast to int and returned.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }
    }
}
