/*
 * Turns selected shop-order grid rows into order detail rows, link records and receipt entries,
 * and checks whether their products and customers are mapped first. ExportToOrdDetail prices an
 * order line from the shop's sale amount when m_iSyncType is 0, or from the mapped customer's own
 * price otherwise. ExportToOrdDetail_Etc writes one extra line at a given price. InsertPlayAutoOrd
 * then links the new master row to the shop order. Validation failures are collected through
 * SetErrDataTable in m_dtTable_Err and shown by ShowErrDataTable. SaveRecv needs LoadDataReceipt
 * to have filled m_dtTableRecTemp, and it refreshes the shop payment-method fields through
 * SetReceiptCode before writing a receipt.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;

using MjLib;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class PlayAuto20OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// 수주전표를 생성한다.
        /// </summary>
        /// <param name="_OrdSeq">수주전표SEQ</param>
        /// <param name="_nRow"></param>
        /// <param name="_dtRowOrdDet"></param>
        /// <param name="_dtRowOrdMst"></param>
        /// <param name="_dbOrdDet"></param>
        /// <param name="_nRow_Cust"></param>
        /// <param name="_destDate"></param>
        /// <returns></returns>
        private bool ExportToOrdDetail
        (
            int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet,
            DataRow _dtRowOrdMst, TableBase _dbOrdDet, DataRow _nRow_Cust, DateTime _destDate)
        {
            // dDiscount_amt starts at 0, so it stays 0 on the sale path unless the discount switch
            // is on. Box, bag and piece counts start at 0; with bags off, the bag count is never
            // reassigned.
            double dPrice_SplyAmt, dPrice_Qty, dPrice_Price, dPrice_Vat, dDiscount_amt, dPrice_TotalAmt, dOutPrice;
            dDiscount_amt = 0;
            int     iPackQty    = 0;
            int     iBagQty     = 0;
            double  dBoxQty     = 0;    // 박스수량
            double  dBowlQty    = 0;    // 봉지수량
            double  dEachQty    = 0;    // 낱개수량
            string  strRemark   = string.Empty;

            // The setting defaults to "0", which means the quantity is the raw sold count, with no
            // pack multiplication.
            if (GMod.ConvertToInt(m_configDB.GetValue("플레이오토20_주문매출처리기준수량", "0")) == 0)
            {
                dPrice_Qty = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString());
            }
            else
            {
                // When the config switch is set, the quantity is sold count times pack unit, so 2
                // sold of a 6-pack gives 12. The unit price below divides by this quantity.
                dPrice_Qty = GMod.ConvertToDouble(_nRow["sale_cnt"].ToString()) * GMod.ConvertToDouble(_nRow["pack_unit"].ToString());
            }

            // Sync type 0 builds the line from the shop's own figures. Any other value prices it
            // from the mapped customer's price list as of _destDate.
            if (m_iSyncType == 0)
            {
                //　주문수집일 경우 수주할인액만 할인처리됨
                dPrice_Price   = double.Parse(_nRow["sales"].ToString())/dPrice_Qty;
                dDiscount_amt  = double.Parse(_nRow["discount_amt"].ToString());
                // The price was derived from sales / quantity, so this total equals the sale
                // amount minus the discount, up to floating rounding. For example, 12 × 1000 − 500
                // = 11500.
                dPrice_TotalAmt    = dPrice_Qty * dPrice_Price - dDiscount_amt;
            }
            else
            {
                // The first three entries of the returned price array are passed on to
                // GetCustPrice together with the customer's price number. _nRow_Cust must carry
                // ocode, ccode, price_no and vattype, as returned by GetCustMappingInfo.
                double[] dbPrices = ProductTable.GetAllPrices(GVar.Db,
                    int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));
                // 매출일경우 지정한 가격으로
                //기준일 결정 후 계산하도록함
                dPrice_Price =  FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()),
                    int.Parse(_nRow_Cust["ccode"].ToString()), BizMode.SALE, int.Parse(_nRow_Cust["ocode"].ToString()),
                    _destDate, (int)_nRow_Cust["price_no"], dbPrices[0], dbPrices[1], dbPrices[2]);

                // On the sale path the shop's discount is applied only when this switch is on.
                // bool.Parse throws if the stored value is not "True" or "False", in any letter
                // case.
                if (bool.Parse(m_configDB.GetValue("플레이오토20_할인적용", "False")))
                    dDiscount_amt = double.Parse(_nRow["discount_amt"].ToString());

                // At this point the total is quantity × customer price − discount. For example, 3
                // × 2000 − 0 = 6000.
                dPrice_TotalAmt    = dPrice_Qty * dPrice_Price- dDiscount_amt;

                double dVat, dTotal, dSply;
                TaxType tt      = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType tct   = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                // The total is split into supply, VAT and total using the product's tax type and
                // the customer's VAT calculation type. Only the VAT output is used below.
                FnPrice.GetAmtVatTot(dPrice_TotalAmt, tt, tct, out dSply, out dVat, out dTotal);
                // For customers whose VAT is added on top, the VAT is added into the total, so the
                // gross amount is what gets split again below. For other calculation types the
                // total is left as it is.
                if (tct == TaxCalculateType.ADD_TAX)
                    dPrice_TotalAmt    += dVat;
            } // end of if

            // int.Parse throws on empty or non-numeric text, so the source row must hold whole
            // numbers in both pack columns.
            iPackQty = int.Parse(_nRow["packqty"].ToString());
            iBagQty = int.Parse(_nRow["bowlpackqty"].ToString());  // 봉지입수 사용시에는 사입수는 SKIP

            // 박스,봉지, 낱개수량 계산
            if (GVar.IsBowlUse)
            {
                // With bag packing enabled, the quantity is broken into boxes, bags and loose
                // pieces using both pack sizes.
                GMod.CalculateQtyToBox(dPrice_Qty, iPackQty, iBagQty, out dBoxQty, out dBowlQty, out dEachQty);
            }
            else
            {
                // Without bag packing, only boxes and loose pieces are computed, and bowl_qty is
                // written as 0.
                GMod.CalculateQtyToBox(dPrice_Qty, iPackQty, out dBoxQty, out dEachQty);
            }

            TaxType tt2      = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
            TaxCalculateType tct2   = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // Supply amount and VAT are derived from the final total and quantity, so sup_amt plus
            // vat is based on the same total stored in tot_amt. The price column keeps
            // dPrice_Price, not this call's price output.
            FnPrice.GetPriceAmtVatByTotal(dPrice_TotalAmt, dPrice_Qty, tt2, tct2, out dOutPrice, out dPrice_SplyAmt, out dPrice_Vat);
            
            // The detail row takes the master's midx, so the master row must already hold its key
            // before any detail is exported.
            _dtRowOrdDet["midx"]     = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"]      = _OrdSeq;
            _dtRowOrdDet["pcode"]    = _nRow["detail_pcode"];
            _dtRowOrdDet["pname"]    = _nRow["detail_pname"];
            _dtRowOrdDet["pnorm"]    = _nRow["detail_pnorm"];
            // The stored quantity is the possibly pack-multiplied figure from above. With the pack
            // switch on, 2 sold of a 6-pack is stored as 12.
            _dtRowOrdDet["qty"]      = dPrice_Qty;
            _dtRowOrdDet["price"]    = dPrice_Price;
            _dtRowOrdDet["sup_amt"]  = dPrice_SplyAmt;
            _dtRowOrdDet["vat"]      = dPrice_Vat;
            _dtRowOrdDet["dc"]       = dDiscount_amt;
            _dtRowOrdDet["tot_amt"]  = dPrice_TotalAmt;
            _dtRowOrdDet["tax_type"] = _nRow["detail_tax_type"];

            _dtRowOrdDet["box_qty"]  = dBoxQty;
            _dtRowOrdDet["bowl_qty"] = dBowlQty;
            _dtRowOrdDet["pce_qty"]  = dEachQty;
            
            // When this switch is on, the remark carries the shop order number. Otherwise it stays
            // empty.
            if (bool.Parse(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "False")))
                strRemark = "플레이오토에서 넘어온 자료 [" + _nRow["shop_ord_no"].ToString() + "]";

            _dtRowOrdDet["remarks"]          = strRemark;
            _dtRowOrdDet["input_type"]       = DataInputPath.ORDERSHOP;
            // istoday is copied only when this add-on is enabled, so the source row needs that
            // column only in that setup.
            if (GVar.ConfigDB.AddonGoldentr)
            {
                _dtRowOrdDet["istoday"] = _nRow["istoday"];
            }
            _dtRowOrdDet["data_creator"]     = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"]     = GVar.LoginUser.UserCode;

            // Validation runs before the insert. On failure an error row is recorded under the
            // shop order number, with the table's own message when it gives one, and false is
            // returned so the caller can stop.
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "]" + " 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "]" + " 주문등록시 오류발생");
                }
                return false;
            }

            // A failed insert returns false without adding an error row, unlike the validation
            // failure above.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="_OrdSeq"></param>
        /// <param name="_nRow"></param>
        /// <param name="_dtRowOrdDet"></param>
        /// <param name="_dtRowOrdMst"></param>
        /// <param name="_dbOrdDet"></param>
        /// <param name="_iPcode"></param>
        /// <param name="_sName"></param>
        /// <param name="_dPrice"></param>
        /// <param name="_nRow_Cust"></param>
        /// <returns></returns>
        private bool ExportToOrdDetail_Etc
        (
            int _OrdSeq, DataRow _nRow, DataRow _dtRowOrdDet,
            DataRow _dtRowOrdMst, TableBase _dbOrdDet, 
            int _iPcode, string _sName,  double _dPrice, DataRow _nRow_Cust)
        {
            // Writes a single extra line for an item code and name chosen by the caller, at a
            // caller-supplied price. The quantity is always 1 and there is no discount.
            double dPrice_SplyAmt, dPrice_Qty, dPrice_Price, dPrice_Vat, dOutPrice;
            double dDiscount_amt = 0;
            double dPrice_TotalAmt;
            string strRemark = string.Empty;

            dPrice_Qty = 1;
            dPrice_Price = _dPrice;
            dDiscount_amt = 0;
            // With quantity 1 and no discount, the total equals _dPrice. For example, 3000 gives a
            // total of 3000.
            dPrice_TotalAmt = dPrice_Qty * dPrice_Price - dDiscount_amt;

            // The tax type is fixed rather than read from the row. Unlike ExportToOrdDetail, VAT
            // is never added on top here, so the given price is treated as the total to split.
            TaxType tt = TaxType.NORMAL_TAX;
            TaxCalculateType tct = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
            // Supply amount and VAT are split out of the fixed total using the customer's VAT
            // calculation type.
            FnPrice.GetPriceAmtVatByTotal(dPrice_TotalAmt, dPrice_Qty, tt, tct, out dOutPrice, out dPrice_SplyAmt, out dPrice_Vat);

            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _OrdSeq;
            _dtRowOrdDet["pcode"] = _iPcode;
            _dtRowOrdDet["pname"] = _sName;
            _dtRowOrdDet["pnorm"] = string.Empty;
            _dtRowOrdDet["qty"] = dPrice_Qty;
            _dtRowOrdDet["price"] = dPrice_Price;
            _dtRowOrdDet["sup_amt"] = dPrice_SplyAmt;
            _dtRowOrdDet["vat"] = dPrice_Vat;
            _dtRowOrdDet["dc"] = 0;
            _dtRowOrdDet["tot_amt"] = dPrice_TotalAmt;
            // tax_type is written as the literal 1 and box and bag counts as 0, so the single unit
            // is counted as one loose piece.
            _dtRowOrdDet["tax_type"] = 1;

            _dtRowOrdDet["box_qty"] = 0;
            _dtRowOrdDet["bowl_qty"] = 0;
            _dtRowOrdDet["pce_qty"] = dPrice_Qty;

            if (bool.Parse(m_configDB.GetValue("플레이오토20_주문매출처리시비고입력", "False")))
                strRemark = "플레이오토에서 넘어온 자료 [" + _nRow["shop_ord_no"].ToString() + "]";

            _dtRowOrdDet["remarks"] = strRemark;
            _dtRowOrdDet["input_type"] = DataInputPath.ORDERSHOP;

            // Recipient details are copied onto the line only when the delivery add-on is on and
            // the form-level customer mapping type is "0". This setting is read from m_cfgForm,
            // not from m_configDB.
            if (GVar.ConfigDB.AddonSaleDelivery && m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "0")
            {
                _dtRowOrdDet["consignee_name"] = _nRow["to_name"];
                _dtRowOrdDet["consignee_telno"] = _nRow["to_tel"];
                _dtRowOrdDet["consignee_hpno"] = _nRow["to_htel"];
                _dtRowOrdDet["consignee_addr_m"] = _nRow["to_addr1"];
                _dtRowOrdDet["consignee_addr_d"] = _nRow["to_addr2"];
                _dtRowOrdDet["consignee_zipcode"] = _nRow["to_zipcd"];
            }
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            // The validation and error reporting follow the same pattern as ExportToOrdDetail.
            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                if (_dbOrdDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "]" + " 주문등록시 유효성점검실패[" + _dbOrdDet.LastInvalidErrMessage + "]");
                }
                else
                {
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["order_name"].ToString() + "]" + " 주문등록시 오류발생");
                }
                return false;
            }

            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Records the link between a saved order master and the shop order it came from. The link
        /// is filed under the currently selected key m_PlayAutoKey.
        /// </summary>
        private bool InsertPlayAutoOrd(DataRow _OrdRow, DataRow _playautoRow)
        {
            string sSql = string.Empty;
            string sShopOrdNo = string.Empty;

            // The order number stored in ord_no is normalized per shop name. The raw shop order
            // number is stored separately in ord_no_real.
            sShopOrdNo = m_ModPlayAuto20.ParseShopOrderNo(_playautoRow["shop_name"].ToString(), _playautoRow["shop_ord_no"].ToString());

            //' INSERT 문 생성
            sSql = "INSERT INTO `playauto20_ord_m` (`pt_kcode`, `midx`, `uniq`, `bundle_no`, `ord_no`, `ord_no_real`) VALUES (";
            sSql += m_PlayAutoKey.ToString();
            // midx is inserted unquoted, as a number. Text values below go in quoted and pass
            // through SqlEscape.
            sSql = sSql + " , " + (_OrdRow["midx"] == null ? "" : _OrdRow["midx"].ToString());
            sSql = sSql + " , '" + (_playautoRow["uniq"] == null ? "" : SqlEscape(_playautoRow["uniq"].ToString())) + "'";
            sSql = sSql + " , '" + (_playautoRow["bundle_no"] == null ? "" : SqlEscape(_playautoRow["bundle_no"].ToString())) + "'";
            sSql = sSql + " , '" + SqlEscape(sShopOrdNo) + "'";
            sSql = sSql + " , '" + (_playautoRow["shop_ord_no"] == null ? "" : SqlEscape(_playautoRow["shop_ord_no"].ToString())) + "'";
            sSql = sSql + ")";

            // Only a negative result counts as failure. On failure the source row is left
            // unmarked.
            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            // On success the grid row gets the new master key and is marked processed.
            // AcceptChanges then commits these edits on the row, so they no longer show as pending
            // changes.
            _playautoRow["ord_midx"] = _OrdRow["midx"];
            _playautoRow["order_trans"] = "처리";
            _playautoRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프한다.
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static string SqlEscape(string _sValue)
        {
            // A null input yields an empty string.
            if (_sValue == null) return string.Empty;
            // Backslashes are doubled before quotes are doubled. For example, O'Brien becomes
            // O''Brien and a\b becomes a\\b, so either character ends up literal inside a
            // single-quoted string.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private DataTable OrderProdMapingCheck()
        {
            // Collects one row for each selected grid order whose product mapping is not found.
            // Nothing is de-duplicated, so two selected orders with the same product add two rows.
            // The pcode, pname, pnorm, pt_pmcode, pt_pdcode and set_no columns are left empty
            // here.
            DataTable unmappedProds = new DataTable();
            unmappedProds.Columns.Add(new DataColumn("pt_prod_no", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pt_prod_name", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pt_sku_name", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pt_sku_cd", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pcode", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pname", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pnorm", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pt_pmcode", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("pt_pdcode", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("set_no", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("set_cd", typeof(string)));
            unmappedProds.Columns.Add(new DataColumn("set_name", typeof(string)));

            foreach (DataRowView dataRowView in this.dataGrid1.SelectedItems)
            {
                DataRow orderRow = dataRowView.Row;
                string   sSql = string.Empty;
                DataTable dt;
                // The inner join means a mapping that points at a product code missing from the
                // product table is treated as unmapped. The shipping-cost mapping name is excluded
                // from every lookup.
                sSql = "SELECT pcode ";
                sSql += " FROM playauto20_prod AS a";
                sSql += " INNER JOIN product_m AS b ON a.pcode=b.code";
                sSql += " WHERE pt_prod_name <> '배송비매핑'";

                // 세트상품 매핑일경우
                if (orderRow["set_cd"].ToString() != "")
                {
                    sSql = sSql + " AND pt_prod_no = '" + SqlEscape(orderRow["set_cd"].ToString()) + "'";
                    sSql = sSql + " AND pt_prod_name = '" + SqlEscape(orderRow["set_name"].ToString()) + "'";
                    // Set mappings are stored with a fixed marker in pt_sku_cd, and that marker
                    // must match too.
                    sSql += " AND pt_sku_cd = '세트상품'";
                }
                else if(orderRow["c_sale_cd"].ToString() != "")
                {
                    sSql = sSql + " AND pt_prod_no = '" + SqlEscape(orderRow["c_sale_cd"].ToString()) + "'";                    
                    // With a sale code, an SKU code is preferred. The option name is used only
                    // when the SKU code is empty.
                    if (orderRow["sku_sku_cd"].ToString() != "")
                   {
                       sSql = sSql + " AND pt_sku_cd = '" + SqlEscape(orderRow["sku_sku_cd"].ToString()) + "'";
                   }
                   else
                   {
                       sSql = sSql + " AND pt_sku_name = '" + SqlEscape(orderRow["shop_opt_name"].ToString()) + "'";
                   }
                } 
                else if (orderRow.Table.Columns.Contains("sku_sku_cd") && orderRow["sku_sku_cd"].ToString() != "")
                {
                    sSql = sSql + " AND pt_sku_cd = '" + SqlEscape(orderRow["sku_sku_cd"].ToString()) + "'";
                    // Grouping folds several mappings for one product into one row. Only whether
                    // any row exists matters below.
                    sSql += " GROUP BY pcode";
                }
                else
                {
                    sSql = sSql + " AND pt_prod_name = '" + SqlEscape(orderRow["shop_sale_name"].ToString()) + "'";
                    sSql = sSql + " AND pt_sku_name = '" + SqlEscape(orderRow["shop_opt_name"].ToString()) + "'";
                }

                dt = GVar.Db.GetDataTable(sSql);
                // A null result from the query is handled exactly like an empty result: the order
                // is reported as unmapped.
                if (dt == null)
                {
                    DataRow unmappedRow = unmappedProds.NewRow();
                    // pt_prod_no takes the sale code even for set orders. For those, the set code
                    // and name go into their own columns and pt_sku_cd gets the set marker.
                    unmappedRow["pt_prod_no"] = orderRow["c_sale_cd"].ToString();
                    unmappedRow["pt_prod_name"] = orderRow["shop_sale_name"].ToString();
                    unmappedRow["pt_sku_name"] = orderRow["shop_opt_name"].ToString();
                    if( orderRow["set_cd"].ToString() !="" )
                    {
                        unmappedRow["pt_sku_cd"] = "세트상품";
                        unmappedRow["set_cd"] = orderRow["set_cd"].ToString();
                        unmappedRow["set_name"] = orderRow["set_name"].ToString();
                    }
                    else
                    {
                        unmappedRow["pt_sku_cd"] = orderRow["sku_sku_cd"].ToString();
                    }
                    unmappedProds.Rows.Add(unmappedRow);
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        DataRow unmappedRow = unmappedProds.NewRow();
                        unmappedRow["pt_prod_no"] = orderRow["c_sale_cd"].ToString();
                        unmappedRow["pt_prod_name"] = orderRow["shop_sale_name"].ToString();
                        unmappedRow["pt_sku_name"] = orderRow["shop_opt_name"].ToString();
                        if( orderRow["set_cd"].ToString() !="" )
                        {
                            unmappedRow["pt_sku_cd"] = "세트상품";
                            unmappedRow["set_cd"] = orderRow["set_cd"].ToString();
                            unmappedRow["set_name"] = orderRow["set_name"].ToString();
                        }
                        else
                        {
                            unmappedRow["pt_sku_cd"] = orderRow["sku_sku_cd"].ToString();
                        }
                        unmappedProds.Rows.Add(unmappedRow);
                    }
                }
            }
            return unmappedProds;
        }
        private DataTable OrderCustMapingCheck()
        {
            // Collects one row for each selected order with no customer mapping for its recipient
            // name, phone and mobile. This check ignores the mapping type and the selected key.
            // The ccode, code1 and comp_name columns are left empty.
            DataTable unmappedCusts = new DataTable();
            unmappedCusts.Columns.Add(new DataColumn("site_code", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("site_id", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("order_name", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("order_tel", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("order_htel", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("ccode", typeof(int)));
            unmappedCusts.Columns.Add(new DataColumn("code1", typeof(string)));
            unmappedCusts.Columns.Add(new DataColumn("comp_name", typeof(string)));

            foreach (DataRowView dataRowView in this.dataGrid1.SelectedItems)
            {
                DataRow orderRow = dataRowView.Row;
                string  sSql = string.Empty;
                DataTable dt;

                sSql = "SELECT code ";
                sSql += " FROM playauto20_custmap ";
                // All three recipient fields must match exactly, so a differing mobile number
                // counts as unmapped.
                sSql = sSql + " WHERE order_name = '" + SqlEscape(orderRow["to_name"].ToString()) + "' ";
                sSql = sSql + " AND order_tel = '" + SqlEscape(orderRow["to_tel"].ToString()) + "' ";
                sSql = sSql + " AND order_htel = '" + SqlEscape(orderRow["to_htel"].ToString()) + "' ";

                dt = GVar.Db.GetDataTable(sSql);
                // As in the product check, a null result and an empty result both report the order
                // as unmapped. The to_* values are stored under the order_* column names.
                if (dt == null)
                {
                    DataRow unmappedRow = unmappedCusts.NewRow();
                    unmappedRow["site_code"] = orderRow["shop_cd"].ToString();
                    unmappedRow["site_id"] = orderRow["shop_id"].ToString();
                    unmappedRow["order_name"] = orderRow["to_name"].ToString();
                    unmappedRow["order_tel"] = orderRow["to_tel"].ToString();
                    unmappedRow["order_htel"] = orderRow["to_htel"].ToString();
                    unmappedCusts.Rows.Add(unmappedRow);
                }
                else
                {
                    if (dt.Rows.Count == 0)
                    {
                        DataRow unmappedRow = unmappedCusts.NewRow();
                        unmappedRow["site_code"] = orderRow["shop_cd"].ToString();
                        unmappedRow["site_id"] = orderRow["shop_id"].ToString();
                        unmappedRow["order_name"] = orderRow["to_name"].ToString();
                        unmappedRow["order_tel"] = orderRow["to_tel"].ToString();
                        unmappedRow["order_htel"] = orderRow["to_htel"].ToString();
                        unmappedCusts.Rows.Add(unmappedRow);
                    }
                }
            }
            return unmappedCusts;
        }

        /// <summary>
        /// 상품매칭조건에 맞는 상품정보를 조회한다.
        /// </summary>
        /// <param name="_sCode">쇼핑몰상품코드</param>
        /// <returns></returns>
        private DataRow GetProdInformation(string _sCode)
        {
            string sSql = string.Empty;
            DataTable dt = null;
            DataRow dr = null;
            // The column to match is read from configuration, with code1 as the default, and is
            // placed into the SQL as a column name.
            sSql = "SELECT a.code, a.code1, a.name, a.norm, a.tax_yn FROM product_m AS a WHERE a." + GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1") + " = '" + SqlEscape(_sCode) + "'";
            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null) return null;
            // A row is returned only for exactly one match. Zero matches, several matches and a
            // failed query all return null.
            if (dt.Rows.Count == 1)
            {
                dr = dt.Rows[0];
            }
            else
            {
                // 매핑 자료가 0건일 수도 있다.
                return null;
            }
            return dr;
        }

        /// <summary>
        /// 플레이오토와 매핑된 거래처 정보를 가져온다.
        /// </summary>
        /// <param name="_nSLRow">주문정보</param>
        /// <param name="_map_type"></param>
        /// <param name="_bValid"></param>
        /// <returns></returns>
        private DataRow GetCustMappingInfo(DataRow _nSLRow, string _map_type, bool _bValid = false)
        {
            // Returns the mapped customer with its VAT type, office code and sale price number.
            // ExportToOrdDetail and SaveRecv read these fields from that row.
            string sSql = string.Empty;
            DataTable dt = null;
            DataRow dr = null;
            sSql = "SELECT a.ccode, a.site_code, a.site_id, b.vattype, b.ocode ";
            sSql += ", b.sale_price_no as price_no ";
            sSql += " FROM playauto20_custmap AS a";
            sSql += " INNER JOIN customers as b on a.ccode=b.code";
            sSql += " INNER JOIN playauto20_key AS c on a.pt_kcode=c.code";
            // Mapping type "0" matches on shop code and shop ID. Any other value matches on
            // recipient name, phone and mobile against rows stored with type 1.
            if (_map_type == "0")
            {
                sSql += " WHERE a.map_type = 0";
                sSql = sSql + "   AND a.site_code = '" + SqlEscape(_nSLRow["shop_cd"].ToString()) + "'";
                sSql = sSql + "   AND a.site_id   = '" + SqlEscape(_nSLRow["shop_id"].ToString()) + "'";
            }
            else
            {
                sSql += " WHERE a.map_type = 1";
                sSql = sSql + "   AND a.order_name = '" + SqlEscape(_nSLRow["to_name"].ToString()) + "'";
                sSql = sSql + "   AND a.order_tel  = '" + SqlEscape(_nSLRow["to_tel"].ToString()) + "'";
                sSql = sSql + "   AND a.order_htel  = '" + SqlEscape(_nSLRow["to_htel"].ToString()) + "'";
            }
            // 연동 거래처의 거래처회사가 같은 경우에만
            sSql = sSql + " AND c.ocode=" + GVar.LoginUser.OfficeCode.ToString();

            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null) return null;
            // When the query returns exactly one row, that row is returned.
            if (dt.Rows.Count == 1)
            {
                dr = dt.Rows[0];
            }
            else if (dt.Rows.Count == 0)
            {
                MessageBox.Show(string.Format("[{0}] 쇼핑몰 정보가 없습니다. [환경설정][1-10.플레이오토 설정]에서 쇼핑몰명을 확인하세요.\n\n※실 쇼핑몰명: {0}", _nSLRow["shop_name"].ToString()), Properties.Resources.Str01055);
            }
            return dr;
        }
        private int GetCustMapping_Valid(DataRow _nSLRow)
        {
            // Looks up a customer code by recipient name and phone only, without the mobile
            // number. The search is limited to the selected key.
            string sSql = string.Empty;
            int iRtnCcode = -1;
            DataTable dt = null;
            sSql = "SELECT a.ccode FROM playauto20_custmap AS a WHERE";
            sSql = sSql + " a.order_name = '" + SqlEscape(_nSLRow ["to_name"].ToString()) + "'";
            sSql = sSql + " AND a.order_tel = '" + SqlEscape(_nSLRow ["to_tel"].ToString()) + "'";

            // With nothing selected in the key combo, the filter uses -1 in place of
            // m_PlayAutoKey.
            if (cmbPlayAuto_Key.SelectedItems.Count == 0)
                sSql = sSql + " AND a.pt_kcode = -1";
            else
                sSql = sSql + " AND a.pt_kcode = " + m_PlayAutoKey.ToString() + "";

            dt = GVar.Db.GetDataTable(sSql);
            // A customer code is returned only for exactly one match. Zero matches, several
            // matches or a failed query give -1.
            if (dt != null && dt.Rows.Count == 1)
            {
                iRtnCcode = int.Parse(dt.Rows[0]["ccode"].ToString());
            }
            return iRtnCcode;
        }
        private void InsertPlayAutoCustMapping(int _iCcode, DataRow _nSLRow)
        {
            string sSql = string.Empty;
            sSql = "INSERT INTO `playauto_cust` (`ccode`, `site_code`, `site_id`) VALUES (";
            // The row must carry sitecode and siteid columns, which differ from the shop_cd and
            // shop_id names used elsewhere in this file.
            sSql = sSql + string.Format("{0}, '{1}', '{2}')", _iCcode, SqlEscape(_nSLRow["sitecode"].ToString()), SqlEscape(_nSLRow["siteid"].ToString()));
            // The silent execute is used and its result is not checked, so this method reports
            // nothing back to the caller.
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }

        /// <summary>
        /// 에러발생시 에러데이타셋에 기록한다
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_sMsg">에러 메시지</param>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // m_dtTable_Err must already exist with midx and msg columns. The shop order number
            // goes into midx, so several errors for one order share that value.
            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = _nRow["shop_ord_no"].ToString();
            dr["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dr);
        }
        /// <summary>
        /// 에러 데이타셋을 보여준다.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog gets the shared error table itself, along with the summary text, and it
            // is shown modally over this control's owner.
            SLinkerErrDialog orderExErrDialog = new SLinkerErrDialog(3);
            orderExErrDialog.m_dtTable = m_dtTable_Err;
            orderExErrDialog.m_TotalMsg = _sMsg;
            orderExErrDialog.Owner = this.Owner;
            orderExErrDialog.ShowDialog();
        }

        /// <summary>
        /// 매출전표에 입금정보를 기록한다.
        /// </summary>
        /// <param name="_iSaleKey">입금전표 키</param>
        /// <param name="nRow"></param>
        /// <param name="_DestDate"></param>
        /// <param name="_nRow_Cust"></param>
        /// <param name="_iCharge_code">사원코드1</param>
        private void SaveRecv(int _iSaleKey, DataRow nRow, DateTime _DestDate, DataRow _nRow_Cust, int _iCharge_code = 0)
        {
            // Writes a receipt entry for the sale slip _iSaleKey, with the amount taken either
            // from the shop data or from the slip's saved lines.
            RecvPayTable recvPayTable = new RecvPayTable(GVar.Db);
            DataTable dtTemp = null;
            // This runs before anything else, so the shop card, virtual-account and transfer
            // fields reflect the customer's office. It may create those payment methods if they
            // are missing.
            SetReceiptCode(int.Parse(_nRow_Cust["ocode"].ToString()));

            string sSql = string.Empty;

            double dSaleAmt = 0;
            double daveMile = 0;
            // With sync type 0 the shop sale amount is used. Prepaid shipping is added when the
            // shipping-slip setting is "0".
            if (m_iSyncType == 0)
            {
                dSaleAmt = double.Parse(nRow["sales"].ToString());
                if (m_configDB.GetValue("플레이오토20_배송비전표처리여부", "0") == "0"
                    && nRow["ship_method"].ToString() == "선결제")
                {
                    // For example, sales 20000 with prepaid shipping 3000 give a receipt of 23000.
                    dSaleAmt += double.Parse(nRow["ship_cost"].ToString());
                }
            }
            else
            {
                sSql = "";
                sSql = "SELECT";
                // IFNULL makes a slip with no lines sum to 0 rather than NULL, so double.Parse
                // gets a number.
                sSql += " IFNULL(SUM(a.tot_amt),0) AS tot_amt ";
                sSql += " FROM sale_d AS a";
                sSql += " WHERE";
                sSql = sSql + " a.midx = " + _iSaleKey.ToString();
                dSaleAmt = double.Parse(GVar.Db.ExecuteScalar(sSql));
            }

            // The template comes from LoadDataReceipt. Without it the method returns early and
            // writes no receipt. A copy is used so the shared template stays unchanged between
            // calls.
            if (m_dtTableRecTemp != null)
            {
                dtTemp = m_dtTableRecTemp.Copy();
            }
            if (dtTemp == null) return;

            // Only row 0 is used below, which relies on the template query returning no rows for
            // its -1 key.
            recvPayTable.GetNewRow(dtTemp);
            dtTemp.Rows[0].AcceptChanges();

            DataRow drNew = dtTemp.Rows[0];

            // The stored balance is the customer's current receivable minus this receipt. For
            // example, 50000 − 23000 gives "38000".
            TableBase.ChangedAssign(drNew, "cur_recvbl", Get_cur(_nRow_Cust["ccode"].ToString(), dSaleAmt));
            TableBase.ChangedAssign(drNew, "ocode", int.Parse(_nRow_Cust["ocode"].ToString()));
            // NULL OR 0000-00-00 변경
            if (nRow["pay_time"] == null || nRow["pay_time"] == System.DBNull.Value ||  nRow["pay_time"].ToString() == "0000-00-00 00:00:00")
            {
                TableBase.ChangedAssign(drNew, "dealdate", _DestDate);
            }
            else
            {
                TableBase.ChangedAssign(drNew, "dealdate", Convert.ToDateTime(nRow["pay_time"].ToString()).ToString("yyyy-MM-dd"));
            }
            TableBase.ChangedAssign(drNew, "ccode", int.Parse(_nRow_Cust["ccode"].ToString()));
            TableBase.ChangedAssign(drNew, "gcode", 0); // 입금원장 0 매출원장 -1
            TableBase.ChangedAssign(drNew, "dealtype", 0);
            // Amount and total both hold the full sale amount, with no discount or points used.
            // savepoint stays 0.
            TableBase.ChangedAssign(drNew, "amount", dSaleAmt);
            TableBase.ChangedAssign(drNew, "dc", 0);
            TableBase.ChangedAssign(drNew, "usepoint", 0);
            TableBase.ChangedAssign(drNew, "total", dSaleAmt);

            TableBase.ChangedAssign(drNew, "savepoint", daveMile);
            TableBase.ChangedAssign(drNew, "charge_code", _iCharge_code);

            string sRemarks = string.Empty;

            if (bool.Parse(m_configDB.GetValue("플레이오토20_전표비고에송장번호입력", "False")))
                sRemarks = "송장번호 : " + nRow["invoice_no"].ToString();

            TableBase.ChangedAssign(drNew, "remarks", sRemarks);
            // dealidx ties the receipt back to the sale slip it settles.
            TableBase.ChangedAssign(drNew, "dealidx", _iSaleKey);
            TableBase.ChangedAssign(drNew, "input_type", DataInputPath.BASIC);
            TableBase.ChangedAssign(drNew, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(drNew, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(drNew, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(drNew, "data_updater_name", GVar.LoginUser.UserName);

            // Account posting runs only after the insert succeeds. A failed insert leaves nothing
            // posted and reports nothing.
            if (recvPayTable.InsertRow_Biz(drNew, true, BizMode.SALE))
            {
                recvPayTable.SetAccount(GVar.Db, dtTemp, BizMode.SALE,
                    SaveMode.ADDNEW, -1, false, false);
            }
        }

        /// <summary>
        /// 입금원장의 캔들 테이블을 생성한다.
        /// </summary>
        private void LoadDataReceipt()
        {
            // Resetting to null first means a failed query leaves null, and SaveRecv then skips
            // writing.
            m_dtTableRecTemp = null;

            // The -1 key is used to fetch the column layout, including derived columns such as
            // oldtot and oldpoint, which SaveRecv fills through GetNewRow.
            string strSql = " select  m.nidx, m.dealdate,  m.ocode, m.ccode, c.comp_alias, c.comp_name,  m.amount, m.total, m.dc, m.dealtype,  m.fee, m.subcode, m.submemo,  m.expiredate, m.charge_code,  e3.name as charge_name, m.remarks,  m.dealidx, m.input_type,  m.billnote_code, bi.code as billnote_name,  m.card_code, cc.name as card_name,  m.bankbook_code, bb.name as bank_name,  m.`savepoint`,  m.usepoint,  m.amount + m.dc + m.usepoint as oldtot,  m.usepoint - m.`savepoint` as oldpoint, m.gcode, ct.const_name as const_name, m.accountbook_code, m.data_creator, e2.name as data_creator_name,  m.data_updater, e3.name as data_updater_name,  m.data_updated, m.data_created, c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype from receive as m  inner join customers as c on m.ccode = c.code  left join employees as e1 on m.data_updater = e1.code  left join employees as e2 on m.data_creator = e2.code  left join employees as e3 on m.charge_code = e3.code  LEFT JOIN billnote as bi ON m.billnote_code = bi.code  LEFT JOIN credit_card as cc on m.card_code = cc.nidx  LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx  LEFT JOIN constrt as ct ON m.gcode = ct.code  where m.nidx = -1 ";

            m_dtTableRecTemp = GVar.Db.GetDataTable(strSql);
        }

        /// <summary>
        /// 매출입금전표 수단을 연동전표수단으로 설정
        /// </summary>
        /// <param name="_iOcode"></param>
        private void SetReceiptCode(int _iOcode)
        {
            // Looks up three payment methods for the office by fixed names: card, virtual account
            // and transfer. It copies each one's code, name and fee into shared fields.
            string strSql = string.Empty;
            DataTable dt = null;

            // All nine fields are cleared first, so a method not found in this call leaves empty
            // codes and zero fees instead of values from another office.
            m_sShopCardCode = string.Empty;
            m_sShopCardText = string.Empty;
            m_dShopCardFee = 0;

            m_sShopVirtualCode = string.Empty;
            m_sShopVirtualText = string.Empty;
            m_dShopVirtualFee = 0;

            m_sShopTransCode = string.Empty;
            m_sShopTransText = string.Empty;
            m_dShopTransFee = 0;

            #region 신용카드
            strSql = "";
            strSql = "SELECT a.*";
            strSql += " FROM credit_card AS a";
            strSql += " WHERE";
            strSql = strSql + " a.ocode = " + _iOcode.ToString();
            strSql += " AND a.biztype = 1 ";
            strSql += " AND a.name = '플레이오토카드'";
            dt = GVar.Db.GetDataTable(strSql);
            if (dt != null)
            {
                // When several rows match, the first one is used. double.Parse requires the fee to
                // be numeric.
                if (dt.Rows.Count > 0)
                {
                    m_sShopCardCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopCardText = dt.Rows[0]["name"].ToString();
                    m_dShopCardFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    // A missing card method is created through InsertReceiptCode with type 0. The
                    // fields stay empty for this call because nothing is read back.
                    InsertReceiptCode(_iOcode, 0);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 0);
            }
            #endregion 신용카드
            #region 가상계좌
            dt = null;
            strSql = "";
            strSql = "SELECT a.*";
            strSql += " FROM credit_card AS a";
            strSql += " WHERE";
            strSql = strSql + " a.ocode = " + _iOcode.ToString();
            strSql += " AND a.biztype = 1 ";
            strSql += " AND a.name = '플레이오토가상계좌'";
            dt = GVar.Db.GetDataTable(strSql);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopVirtualCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopVirtualText = dt.Rows[0]["name"].ToString();
                    m_dShopVirtualFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    // A missing virtual-account method is created with type 1. Its fields stay
                    // empty for this call.
                    InsertReceiptCode(_iOcode, 1);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode, 1);
            }
            #endregion 가상계좌
            #region 계좌이체
            dt = null;
            strSql = "";
            strSql = "SELECT a.*";
            strSql += " FROM credit_card AS a";
            strSql += " WHERE";
            strSql = strSql + " a.ocode = " + _iOcode.ToString();
            strSql += " AND a.biztype = 1 ";
            strSql += " AND a.name = '플레이오토계좌이체'";
            dt = GVar.Db.GetDataTable(strSql);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    m_sShopTransCode = dt.Rows[0]["nidx"].ToString();
                    m_sShopTransText = dt.Rows[0]["name"].ToString();
                    m_dShopTransFee = double.Parse(dt.Rows[0]["fee"].ToString());
                }
                else
                {
                    // A missing transfer method is created with type 2. Its fields stay empty for
                    // this call.
                    InsertReceiptCode(_iOcode, 2);
                }
            }
            else
            {
                InsertReceiptCode(_iOcode,2);
            }
            #endregion 계좌이체
        }
        /// <summary>
        /// Returns, as text, the customer's stored receivable minus the given total. It returns "0"
        /// when no customer row is found.
        /// </summary>
        private string Get_cur(string _ccode, double _dTotal)
        {
            string strSql;
            double cur_sum = 0;

            strSql = " SELECT cur_arrear, cur_recvbl FROM customers ";
            // int.Parse converts the code before it is added to the SQL, so non-numeric text
            // throws here instead of reaching the query.
            strSql = strSql + " WHERE code = " + int.Parse(_ccode).ToString();

            DataTable dt = GVar.Db.GetDataTable(strSql);

            if (dt.Rows.Count > 0)
            {
                cur_sum = double.Parse(dt.Rows[0]["cur_recvbl"].ToString()) - _dTotal;
            }
            return cur_sum.ToString();
        }


    }
}
