/*
 * Fills and recalculates the detail rows of an order form that handles both sales and purchases
 * (m_bizMode). InputProduct takes a found product row and writes it into one row of m_dtTableDet.
 * On the way it settles the quantity and its box/bowl/piece split, picks a unit price and price
 * type, computes amount, VAT and discount, checks the sales credit limit, and fills the add-on
 * columns. The CellValueChanged_ handlers redo amounts after the user edits quantity, price,
 * amount or discount. CellValueChanged_Norm resolves a new product from the name and norm, then
 * feeds it back through InputProduct. The methods share state: intermediate_list/m_iTmpPcode
 * records the product codes priced by InputProduct, and CellValueChanged_QtyOrPrice reads it to
 * skip a multi-price lookup.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Data;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.Xpf.DocumentViewer;

namespace J3Main
{
    public partial class SaleOrderSaveUC : J3Main.MdiChildCommon
    {
        #region ▶ Function <
        //-------------------------------------------------------------------------//
        //상세 Grid의 한행을 추가 한다
        //-------------------------------------------------------------------------//
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor = false)
        {
            // If CustRefreshLock fails, the method returns false before reading or changing
            // anything.
            if (!CustRefreshLock())
                return false;

            // _listindex is used as a direct index into m_dtTableDet.Rows, so it must point at an
            // existing row.
            var rowDetail = (DataRow)m_dtTableDet.Rows[_listindex];

            // A KeyField2 value above zero means the row is already a stored line. This flag
            // decides where the quantity comes from, whether the duplicate-order check runs, and
            // how much is tested against the credit limit.
            bool exist = ((int)rowDetail[m_dbDet.KeyField2] > 0) ? true : false;
            var ocode = (int)m_dtRowMst["ocode"];

            var ccode = fbCustomer.GetCodeToInt();
            // price_no is the customer's price number. It is passed to GetCustPrice and, unless
            // g_iMPriceSelection is 1, used for the multi-price type.
            var price_no = (int)m_dtRowCust["price_no"];

            var pcode = Convert.ToInt32(_prodFindedRow["code"]);

            ///////////////////////////////////////////////////////////////////////////////////////
            // 중복 발주건 알림
            ///////////////////////////////////////////////////////////////////////////////////////
            /// 조건
            /// 1) 구매(발주)
            /// 2) 발주일자 1개월 이내
            /// 3) 사업장 일치
            /// 4) 상품코드 일치
            /// 5) 진행단계 : 청구, 분할, 승인 
            /// 6) 상태 : 출고 미생성, 발주수량 > 0
            if (m_bizMode == BizMode.BUY)
            {
                // The form setting is a string and only the exact text "True" turns the check on.
                string bool_use = m_cfgForm.GetValue("중복발주알림", "False");
                if(bool_use == "True")
                {
                    // The check runs for a new row, or when a stored row gets a different product.
                    // Re-entering the same product on a stored row skips the query.
                    if(exist == false || pcode != (int)rowDetail["pcode"])
                    {
                        var sb = new StringBuilder();
                        sb.Append("SELECT COUNT(*) FROM buy_ord_m m");
                        sb.Append(" INNER JOIN buy_ord_d d ON m.midx = d.midx");
                        // The 30-day window counts back from today's date, not from the order date
                        // on the form.
                        sb.AppendFormat(" WHERE m.orddate >= '{0}'", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
                        sb.AppendFormat(" AND m.ocode = {0}", ocode);
                        sb.AppendFormat(" AND d.pcode = {0}", pcode);
                        sb.Append(" AND m.ordstate < 4");
                        sb.Append(" AND d.out_tot_qty = 0");
                        sb.Append(" AND d.qty > 0");

                        // A null, DBNull or zero count means no warning. A positive count only
                        // shows a message, and input carries on either way.
                        var exec = GVar.Db.ExecuteScalarObject(sb.ToString());
                        if(exec != null && exec != DBNull.Value && Convert.ToInt32(exec) > 0)
                        {
                            MsgBox.ShowInformation(String.Format(Properties.Resources.Str07068, _prodFindedRow["name"], _prodFindedRow["norm"]));
                        }
                    }
                }
            }
                
            ///////////////////////////////////////////////////////////////////////////////////////
            //==> 상품코드 입력 처리
            ///////////////////////////////////////////////////////////////////////////////////////
            double qty = 0d, qty_org = 0d;
            // A stored row keeps the quantity already in it. A new row takes the default qty
            // column of the found product row.
            if (exist)
            {
                qty = (double)rowDetail["qty"];
                // qty_org keeps the starting quantity for the belnenor left-quantity default further
                // down.
                qty_org = qty;
            }
            else
            {
                qty = Convert.ToDouble(_prodFindedRow["qty"]);
                qty_org = qty;
            }

            // Convert.ToInt32 throws if packqty or bowlpackqty is DBNull, so the found row must
            // carry both columns.
            var packqty = Convert.ToInt32(_prodFindedRow["packqty"]);
            var bowlpackqty = Convert.ToInt32(_prodFindedRow["bowlpackqty"]);
            double box_qty = 0d, bowl_qty = 0d, pce_qty = 0d;

            // Splits qty into box, bowl and piece counts using the two pack sizes. The box-price
            // amount below and the row's box_qty/bowl_qty/pce_qty columns are built from these
            // counts.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out box_qty, out bowl_qty, out pce_qty);

            // While the flag stays true, only the first product input runs EmptyChecker.Check.
            if (m_isRefreshEmptyChecker == false)
            {
                FnPrice.EmptyChecker.Check();
                m_isRefreshEmptyChecker = true;
            }


            // isokLookup stays true unless an Allalor field supplies the price. It then gates the
            // multi and event checks below.
            double price = 0d;
            bool isokAllalor = false;
            bool isokLookup = true;

            // For purchases with the Allalor add-on, a numeric price in user_define2 or user_define3
            // (chosen by m_iAllalorType) overrides the customer price lookup.
            if (GVar.ConfigDB.AddonAllalor && (int)m_bizMode == (int)BizMode.BUY)
            {
                bool isexistAllalor = false;
                string AllalorCostString = string.Empty;
                // bool.Parse accepts only True/False text. When the old search window is not in
                // use, the Allalor field is read fresh from product_m. When it is in use, the
                // field is taken from the found row.
                if (!bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")))
                {
                    if (m_iAllalorType == 0)
                    {
                        AllalorCostString = GVar.Db.ExecuteScalar("SELECT a.user_define2 FROM product_m AS a WHERE a.code = " + pcode.ToString(), false);
                    }
                    else
                    {
                        AllalorCostString = GVar.Db.ExecuteScalar("SELECT a.user_define3 FROM product_m AS a WHERE a.code = " + pcode.ToString(), false);
                    }
                }
                else
                {
                    if(m_iAllalorType == 0)
                    {
                        AllalorCostString = _prodFindedRow["user_define2"].ToString();
                    }
                    else
                    {
                        AllalorCostString = _prodFindedRow["user_define3"].ToString();
                    }                    
                }

                // Only a non-empty numeric value wins. For example, "1500" gives price 1500. Empty
                // or non-numeric text falls back to GetCustPrice.
                if (AllalorCostString != "" && DataVerify.IsNumeric(AllalorCostString))
                {
                    isexistAllalor = true;
                    price = double.Parse(AllalorCostString);
                    // With both flags false, the row ends up with price type 1, because the
                    // special, multi and event branches cannot match.
                    isokAllalor = false;
                    isokLookup = false;
                }

                if (!isexistAllalor)
                {
                    price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, m_bizMode, ocode, dtpOrdDate.DateTime, price_no,
                        Convert.ToDouble(_prodFindedRow["buyprice"]), Convert.ToDouble(_prodFindedRow["saleprice"]), Convert.ToDouble(_prodFindedRow["baseprice"]));
                    // LastPriceKind must be read right after GetCustPrice, since it describes that
                    // call. A SPECIAL result marks the row as special-priced and is later passed
                    // to GetAllDiscount.
                    isokAllalor = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL ? true : false;
                }
            }
            else
            {
                price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, m_bizMode, ocode, dtpOrdDate.DateTime, price_no,
                   Convert.ToDouble(_prodFindedRow["buyprice"]), Convert.ToDouble(_prodFindedRow["saleprice"]), Convert.ToDouble(_prodFindedRow["baseprice"]));

                isokAllalor = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL ? true : false;
            }

            // LastPriceKind reflects the most recent GetCustPrice call; when the Allalor field
            // supplied the price it is not consulted.
            bool isokMulti = isokLookup && FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI ? true : false;
            // Only one kind can hold, since each flag compares the same LastPriceKind.
            bool isokEvent = isokLookup && FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT ? true : false;
            // The price type is chosen in this order: special (2), then multi (3), then event (4),
            // else 1. A special-price discount further down can overwrite it with 5.
            if (isokAllalor)
            {
                ProductTable.inputPriceType(rowDetail, 2);
            }
            else
            {
                if (isokMulti)
                {
                    // When g_iMPriceSelection is 1, the configured multi-price number is used
                    // instead of the customer's price_no.
                    if (GVar.ConfigDB.g_iMPriceSelection == 1)
                    {
                        ProductTable.inputPriceType(rowDetail, 3, "", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
                    }
                    else
                    {
                        ProductTable.inputPriceType(rowDetail, 3, "", price_no, m_bizMode);
                    }
                }
                else
                {
                    if (isokEvent)
                    {
                        ProductTable.inputPriceType(rowDetail, 4);
                    }
                    else
                    {
                        ProductTable.inputPriceType(rowDetail, 1);
                    }
                }
            }

            // Every product input appends its code, duplicates included, and m_iTmpPcode is
            // refreshed as an array snapshot for CellValueChanged_QtyOrPrice.
            intermediate_list.Add(pcode);
            m_iTmpPcode = intermediate_list.ToArray();

            // The tax type comes from the product's tax_yn. The VAT calculation type comes from
            // the customer's vattype, and both feed every GetAmtVatTot call.
            TaxType tt = (TaxType)((Convert.ToSByte(_prodFindedRow["tax_yn"])));
            TaxCalculateType calctype = (TaxCalculateType)((Convert.ToInt32(m_dtRowCust["vattype"])));
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // box_price is unit price times pack size, rounded to OptAmtDecNum. For example,
                // 1200 × 10 = 12000. A pack size of 0 keeps the unit price.
                if (packqty != 0)
                {
                    rowDetail["box_price"] = Math.Round(price * packqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    rowDetail["box_price"] = price;
                }
            }

            double totalamt = 0d;
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                double boxamt = 0d;
                double bowlamt = 0d;
                double pceqty = 0d;
                // Total = boxes × box_price + bowls × bowlpackqty × price + pieces × price. With 2
                // boxes at 12000, 1 bowl of 5 at 1200 and 3 pieces, that is 24000 + 6000 + 3600 =
                // 33600.
                boxamt = (box_qty * ((double)rowDetail["box_price"]));
                bowlamt = (bowlpackqty * bowl_qty * price);
                pceqty = pce_qty * price;

                // Allalor type 1 always rounds amounts to 2 decimals; other types use the configured
                // decimal count.
                if (m_iAllalorType == 1)
                {
                    totalamt = Math.Round(boxamt + bowlamt + pceqty, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    totalamt = Math.Round(boxamt + bowlamt + pceqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                if(m_iAllalorType == 1)
                {
                    totalamt = Math.Round(qty * price, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    totalamt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
            }

            double amt = 0d, vat = 0d, tot = 0d;
            // Splits the rounded total into supply amount, VAT and grand total with a discount of
            // 0. The last argument carries the discount when there is one.
            FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, 0d);

            double dc = 0d;
            bool isProcessDC = true;

            // 추가옵션 모드이고 판매일때는 할인적용 하지 않음.
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                isProcessDC = false;
            }

            if (isProcessDC)
            {
                bool isSpecialPrice;
                double amountDC = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, dtpOrdDate.DateTime, ccode, pcode, Convert.ToDouble(this.txtDcRate.Text), qty, price, isokAllalor, tot, out isSpecialPrice, isokMulti);
                if (isSpecialPrice)
                {
                    // The special price replaces the unit price, and box_price is redone with it.
                    // totalamt is then recomputed as qty × price, even when the box-price add-on
                    // is on.
                    price = amountDC;
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        rowDetail["box_price"] = packqty != 0 ? Math.Round(price * packqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero) : price;
                    }
                    if(m_iAllalorType == 1)
                    {
                        totalamt = Math.Round(qty * price, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        totalamt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }

                    // dc is still 0 here, so the special price is applied through the unit price,
                    // not as a discount.
                    FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, dc);
                    
                    // Type 5 overwrites whichever price type was set above.
                    ProductTable.inputPriceType(rowDetail, 5);
                }
                else
                {
                    // A zero discount keeps the figures from the first GetAmtVatTot. A nonzero one
                    // recomputes them with dc passed in.
                    dc = amountDC;

                    if (dc != 0d)
                    {
                        if (m_iAllalorType == 1)
                        {
                            totalamt = Math.Round(qty * price, 2, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            totalamt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        }

                        FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, dc);
                    }
                }
            }

            // 수정중일때만 확인함.
            double prev_tot_amt = rowDetail["tot_amt"] == DBNull.Value ? 0d : (double)rowDetail["tot_amt"];
            // A stored row is tested only on its increase. For example, 50000 before and 80000 now
            // tests 30000 against the limit. A new row tests its whole total.
            double on_tot_amt = exist ? (tot - prev_tot_amt) : tot; 

            // Only sales whose customer has a credit limit are tested. When over the limit the
            // method returns false before the product and amount fields below are written.
            if (m_bizMode == BizMode.SALE &&
                CustomersTable.IsExistCreditLimit(m_dtRowCust) == true &&
                CustomersTable.IsOverCreditLimit(m_dtRowCust, Convert.ToDouble(m_dtRowCust["cur_baln"]), on_tot_amt, true) == true)
            {
                return false;
            }

            rowDetail["pcode"] = pcode;
            rowDetail["pcode1"] = _prodFindedRow["code1"];
            rowDetail["pcode2"] = _prodFindedRow["code2"];

            rowDetail["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            rowDetail["box_bcode1"] = _prodFindedRow["box_bcode1"];

            rowDetail["pce_bcode2"] = _prodFindedRow["pce_bcode2"];
            rowDetail["pce_bcode3"] = _prodFindedRow["pce_bcode3"];
            rowDetail["box_bcode2"] = _prodFindedRow["box_bcode2"];
            rowDetail["box_bcode3"] = _prodFindedRow["box_bcode3"];

            // When a cell editor is open, the name goes into that editor's value rather than
            // directly into the row.
            if (_isActiveEditor)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                rowDetail["pname"] = _prodFindedRow["name"];
            }
            rowDetail["pnorm"] = _prodFindedRow["norm"];

            rowDetail["tax_type"] = _prodFindedRow["tax_yn"];
            rowDetail["loadplace"] = _prodFindedRow["loadplace"];
            rowDetail["cust_buy_name"] = _prodFindedRow["cust_buy_name"];

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                rowDetail["cp2201_lot"] = _prodFindedRow["cp2201_lot"]; // 상품의 CP2201_LOT를 상세에 업뎃
            }

            rowDetail["unit_det"] = _prodFindedRow["unit"];
            rowDetail["maker_name"] = _prodFindedRow["maker_code_name"];
            //pos연동추가
            rowDetail["packqty"] = packqty;
            rowDetail["bowlpackqty"] = bowlpackqty;

            rowDetail["box_qty"] = box_qty;
            rowDetail["bowl_qty"] = bowl_qty;
            rowDetail["pce_qty"] = pce_qty;
            // A stored row keeps its qty, but its box, bowl and piece counts are rewritten from
            // that same qty above.
            if (!exist)
            {
                rowDetail["qty"] = qty;
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                rowDetail["fish_qty"] = 0;
            }

            // Picking a product resets all Allalor line fields, including the return-related ones,
            // to empty text or zero.
            if (GVar.ConfigDB.AddonAllalor)
            {
                rowDetail["dc_bigo"] = string.Empty;
                rowDetail["etc_price"] = 0;
                rowDetail["etc_bigo"] = string.Empty;

                rowDetail["return_orgin"] = string.Empty;
                rowDetail["returncode_allalor"] = 0; // 반송코드
                rowDetail["returndetail_bigo"] = string.Empty; // 반송비고
                rowDetail["midx_cnt_retrun"] = 0;
                rowDetail["seq_cnt_retrun"] = 0;
            }

            // Belnenor fields are reset. The left quantity starts at the full line quantity and
            // the right and both quantities at zero.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                rowDetail["belnenor_front"] = string.Empty;
                rowDetail["belnenor_back"] = string.Empty;
                rowDetail["belnenor_thickness"] = 0;
                rowDetail["belnenor_width"] = 0;
                rowDetail["belnenor_height"] = 0;
                rowDetail["belnenor_left_qty"] = qty_org;
                rowDetail["belnenor_right_qty"] = 0;
                rowDetail["belnenor_both_qty"] = 0;
                rowDetail["belnenor_door_norm"] = string.Empty;
                rowDetail["belnenor_hingebar"] = string.Empty;
                rowDetail["belnenor_habu"] = string.Empty;
                rowDetail["belnenor_gap"] = string.Empty;
                rowDetail["belnenor_pin_p"] = string.Empty;
                rowDetail["belnenor_key_k"] = string.Empty;
                rowDetail["belnenor_key_p"] = string.Empty;
                rowDetail["belnenor_anka_k"] = string.Empty;
                rowDetail["belnenor_pin_f"] = 0;
                rowDetail["belnenor_cover"] = 0;
                rowDetail["belnenor_paint"] = 0;
                rowDetail["belnenor_lacquer"] = 0;
                rowDetail["release_num"] = DBNull.Value;
                rowDetail["sitename"] = string.Empty;
                rowDetail["belnenor_paint_text"] = string.Empty;
                rowDetail["siteaddr"] = string.Empty;
                rowDetail["belnenor_baegob"] = 0;
                rowDetail["belnenor_condens"] = 0;
            }

            // Price, amounts and discount are written together, only after the credit-limit check
            // has passed.
            rowDetail["price"] = price;
            rowDetail["sup_amt"] = amt;
            rowDetail["vat"] = vat;
            rowDetail["dc"] = dc;
            rowDetail["tot_amt"] = tot;
            rowDetail["prod_remarks"] = _prodFindedRow["remarks"];
            rowDetail["min_optimum_qty"] = _prodFindedRow["min_optimum_qty"];
            rowDetail["max_optimum_qty"] = _prodFindedRow["max_optimum_qty"];
            rowDetail["user_define1"] = _prodFindedRow["user_define1"];
            rowDetail["user_define2"] = _prodFindedRow["user_define2"];
            rowDetail["user_define3"] = _prodFindedRow["user_define3"];
            rowDetail["user_define4"] = _prodFindedRow["user_define4"];
            rowDetail["user_define5"] = _prodFindedRow["user_define5"];
            rowDetail["user_define6"] = _prodFindedRow["user_define6"];
            rowDetail["user_define7"] = _prodFindedRow["user_define7"];
            rowDetail["user_define8"] = _prodFindedRow["user_define8"];
            rowDetail["user_define9"] = _prodFindedRow["user_define9"];
            rowDetail["user_define10"] = _prodFindedRow["user_define10"];
            rowDetail["buyprice"] = _prodFindedRow["buyprice"];
            rowDetail["saleprice"] = _prodFindedRow["saleprice"];
            rowDetail["baseprice"] = _prodFindedRow["baseprice"];

            // cbm용
            if (GVar.ConfigDB.AddonAllalor)
            {
                rowDetail["goods_cbm"] = _prodFindedRow["goods_cbm"];
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                rowDetail["style_no"] = _prodFindedRow["user_define1"];
            }

            rowDetail["color_name"] = _prodFindedRow["color_name"];
            rowDetail["color_code"] = _prodFindedRow["color_code"];

            //중복제품 검색
            if (m_cfgForm.GetValue("수주상품중복알림", "False") == "True" && m_dtTableDet.Rows.Count >= 2 && pcode > 1 && rowDetail["midx"] != DBNull.Value)
            {
                // 상세 목록 안에 중복코드가 있는지 확인함.
                int midx = (int)rowDetail["midx"];
                // The filter matches rows with the same pcode and midx but a different seq, so the
                // current line never matches itself. Any hit only shows a message.
                var selectedRows = m_dtTableDet.Select(string.Format("pcode = {0} AND midx = {1} and seq <> {2}", pcode, midx, rowDetail["seq"]));
                if(selectedRows.Length >= 1)
                {
                    MsgBox.ShowInformation(string.Format("중복된 상품이 있습니다.\n중복상품: [{0}] {1} {2}", _prodFindedRow["code1"], _prodFindedRow["name"], _prodFindedRow["norm"]));
                }
            }

            rowDetail["stock_mng_yn"] = _prodFindedRow["stock_mng_yn"];

            /// ================================================================
            /// 배송정보 변경시 배송정보 컨트롤의 Value를 모두 rowDetail에 입력해줌.
            /// 상세.소비자명은 사용하지 않으므로 제외
            /// ================================================================
            if (GVar.ConfigDB.AddonOrdProdDelivery && m_cfgForm.GetValue("거래처배송정보연동", "False") == "True")
            {
                rowDetail["consignee_name"]     = fbCustomer2.Text;
                rowDetail["consignee_zipcode"]  = txtConsigneeZipcode.Text;
                rowDetail["consignee_addr_m"]   = txtConsigneeAddrM.Text;
                rowDetail["consignee_addr_d"]   = txtConsigneeAddrD.Text;
                rowDetail["consignee_telno"]    = txtConsigneeTelno.Text;
                rowDetail["consignee_hpno"]     = txtConsigneeHpno.Text;

                rowDetail["transport_msg"]      = "";
                rowDetail["freight_term"]       = 0;

                rowDetail["tracking_number"]    = "";
            }

            //중량 연동_2022-02-11
            rowDetail["prod_wt"] = _prodFindedRow["prod_wt"];

            // sum_wt is unit weight times quantity. For example, 2.5 × 4 = 10. The direct cast
            // needs prod_wt to hold a double, so DBNull would throw.
            if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3" || GVar.ConfigDB.AddonGoldentr)
            {
                rowDetail["sum_wt"] = (double)(_prodFindedRow["prod_wt"]) * qty;
            }

            // Scans the customer load-place table in order. A row with a matching pcode sets
            // scode, sname and loadplace and stops the scan. Each non-matching row before it sets
            // scode and sname, so with no match the last row's warehouse stays.
            if (m_bUseStoreHousePlace == true && m_dtCustomerLoadPlace.Rows.Count > 0)
            {
                for (int i = 0; i < m_dtCustomerLoadPlace.Rows.Count; i++)
                {
                    if (rowDetail["pcode"].ToString().Equals(m_dtCustomerLoadPlace.Rows[i]["pcode"].ToString()))
                    {
                        rowDetail["scode"] = m_dtCustomerLoadPlace.Rows[i]["scode"];
                        rowDetail["sname"] = m_dtCustomerLoadPlace.Rows[i]["sname"];
                        rowDetail["loadplace"] = m_dtCustomerLoadPlace.Rows[i]["loadplace"];
                        break;
                    }
                    else
                    {
                        rowDetail["scode"] = m_dtCustomerLoadPlace.Rows[i]["scode"];
                        rowDetail["sname"] = m_dtCustomerLoadPlace.Rows[i]["sname"];
                    }
                }
            }
            // 가용재고 연동
            if (GVar.ConfigDB.AddonGoldentr)
            {
                // Fetches stock availability for this product. Stock counts only ocode and scode 1
                // and 2. availqty1 = stock − open sales + open purchases, and availqty2 = stock −
                // open sales. With stock 100, open sales 30 and open purchases 20, that gives 90
                // and 70.
                var sb = new StringBuilder();
                sb.Append(" SELECT p.code AS pcode, p.name AS pname");
                sb.Append(" , IFNULL(ord_s.non_qty, 0) AS non_qty_s"); //수주
                sb.Append(" , IFNULL(ord_b.non_qty, 0) AS non_qty_b"); //발주
                sb.Append(" , IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0) AS availqty1"); //재고-수주+발주
                sb.Append(" , IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) AS availqty2"); //재고-수주
                sb.Append(" FROM product_m AS p");
                sb.Append(" LEFT JOIN (select pcode, sum(qty) as qty from stock_current where ocode in (1, 2) and scode in (1, 2) group by pcode) AS i ON p.code = i.pcode");
                sb.Append(" LEFT JOIN ("); /* 아직 미출고인 수주 건 */
                sb.Append(" SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (");
                sb.Append(" SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty");
                sb.Append(" FROM sale_ord_m AS a INNER JOIN sale_ord_d AS b ON a.midx = b.midx");
                // Lines with qty 0 are included as well. Each product's open quantity is the sum
                // of qty − out_tot_qty, kept only when positive.
                sb.Append(" WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)"); // code  수주사업장 1, 2 고정
                sb.Append(" GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0");
                sb.Append(" UNION ALL");
                // Set products count toward their children. For example, 3 open sets with
                // child_qty 2 add 6 to the child's open quantity.
                sb.Append(" SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty");
                sb.Append(" FROM sale_ord_m AS a INNER JOIN sale_ord_d AS b ON a.midx = b.midx");
                sb.Append(" INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode");
                sb.Append(" WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sb.Append(" GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0");
                sb.Append(" ) AS A GROUP BY pcode");
                sb.Append(" ) AS ord_s ON p.code = ord_s.pcode");
                sb.Append("  LEFT JOIN ("); /* 아직 미출고인 발주 건 */
                sb.Append("   SELECT pcode, IFNULL(SUM(non_qty), 0) AS non_qty FROM (");
                sb.Append("    SELECT b.pcode, SUM(b.qty - b.out_tot_qty) AS non_qty");
                sb.Append("    FROM buy_ord_m AS a INNER JOIN buy_ord_d AS b ON a.midx = b.midx");
                sb.Append("    WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)"); // code  수주사업장 1, 2 고정
                sb.Append("    GROUP BY b.pcode HAVING SUM(b.qty - b.out_tot_qty) > 0");
                sb.Append("    UNION ALL");
                sb.Append("    SELECT ps.child_pcode AS pcode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) AS non_qty");
                sb.Append("    FROM buy_ord_m AS a INNER JOIN buy_ord_d AS b ON a.midx = b.midx");
                sb.Append("    INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode");
                sb.Append("    WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) AND a.ocode IN (1, 2)");
                sb.Append("    GROUP BY ps.child_pcode HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0");
                sb.Append("   ) AS A GROUP BY pcode");
                sb.Append("  ) AS ord_b ON p.code = ord_b.pcode");
                sb.Append(string.Format(" WHERE p.code={0}", GMod.ConvertToInt(rowDetail["pcode"])));
                DataRow row = GVar.Db.GetDataRow(sb.ToString());
                // If no row comes back, the four availability columns keep their previous values.
                if (row != null)
                {
                    rowDetail["non_qty_s"] = row["non_qty_s"];
                    rowDetail["non_qty_b"] = row["non_qty_b"];
                    rowDetail["availqty1"] = row["availqty1"];
                    rowDetail["availqty2"] = row["availqty2"];
                }
            }
            

            // True tells the caller the row was filled; the only false results are a failed lock
            // or the credit limit.
            return true;
        }

    #region > CellValueChanged_XXX <

    //-------------------------------------------------------------------------//
    // 수량/단가 변경 
    //-------------------------------------------------------------------------//
    private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            // Recomputes amounts from the row's current quantity and price without a new price
            // lookup, following the same amount and discount steps as InputProduct.
            var ccode = fbCustomer.GetCodeToInt();
            var pcode = (int)_dtRow["pcode"];
            double qty = (double)_dtRow["qty"];
            double price = (double)_dtRow["price"];
            double totalamt = 0d;
            TaxType tt = (TaxType)((Convert.ToSByte(_dtRow["tax_type"])));
            TaxCalculateType calctype = (TaxCalculateType)((Convert.ToInt32(m_dtRowCust["vattype"])));
            if (GVar.ConfigDB.AddonBoxPrice)
            {

                // The box-price path uses the box, bowl and piece counts already stored in the
                // row, so they are not re-split from qty here.
                int packqty = (int)_dtRow["packqty"];
                int bowlpackqty = (int)_dtRow["bowlpackqty"];
                double box_qty = ((double)_dtRow["box_qty"]);
                double bowl_qty = ((double)_dtRow["bowl_qty"]);
                double pce_qty = ((double)_dtRow["pce_qty"]);
                double boxamt = 0d;
                double bowlamt = 0d;
                double pceqtyamt = 0d;
                boxamt = (box_qty) * ((double)_dtRow["box_price"]);
                bowlamt = (bowlpackqty * bowl_qty) * price;
                pceqtyamt = pce_qty * price;
                if(m_iAllalorType == 1)
                {
                    totalamt = Math.Round(boxamt + bowlamt + pceqtyamt, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    totalamt = Math.Round(boxamt + bowlamt + pceqtyamt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                if(m_iAllalorType == 1)
                {
                    totalamt = Math.Round(qty * price, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    totalamt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
            }

            double amt, vat, tot;
            FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, 0d);

            // isokMotto is true only when the current price equals the customer's special price.
            // It is passed to GetAllDiscount the same way isokAllalor is in InputProduct.
            double specialPrice = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, m_bizMode, dtpOrdDate.DateTime, true);
            bool isokMotto = (price == specialPrice) ? true : false;

            double MultiPrice = 0;
            // For products not recorded by InputProduct, the multi price is fetched and compared
            // to the current price. For recorded ones MultiPrice is set to price, so isMulti is
            // always true.
            if (System.Linq.Enumerable.Contains(m_iTmpPcode, (int)_dtRow["pcode"]) == false) {
                // This lookup uses the logged-in user's office code and the row's own base prices.
                MultiPrice = FnPrice.GetMultiPrice(GVar.Db, pcode, GMod.ConvertToInt(m_dtRowMst["ocode"].ToString()), m_bizMode, GVar.LoginUser.OfficeCode,
                                                    GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false);
            }
            else {
                MultiPrice = price;
            } 
            bool isMulti = (price == MultiPrice) ? true : false;
            double amountDC = 0d;
            bool isSpecialPrice;
            bool isProcessDC = true;

            // 추가필드 활성화 상태이고 판매일때는 할인적용 하지 않음.
            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                isProcessDC = false;
            }

            if (isProcessDC)
            {
                double discount = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, dtpOrdDate.DateTime, ccode, pcode, Convert.ToDouble(this.txtDcRate.Text), qty, price, isokMotto, tot, out isSpecialPrice, isMulti);
                // When GetAllDiscount reports a special price, its value is not applied here.
                // amountDC stays 0 and the undiscounted figures are kept.
                if (!isSpecialPrice)
                {
                    amountDC = discount;
                    if(amountDC != 0d)
                    {
                        FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, amountDC);
                    }
                }
            }

            // price is not written back. dc is always overwritten, so an earlier manual discount
            // is replaced by the recomputed one or 0.
            _dtRow["sup_amt"] = amt;
                _dtRow["vat"] = vat;
                _dtRow["dc"] = amountDC;
                _dtRow["tot_amt"] = tot;

            return true;
        }

        /// <summary>
        /// Amount 변경시 공급가액,부가세를 계산.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool CellValueChanged_Amount(DataRow _dtRow)
        {
            // When the amount lock is on, non-admin users get a message and false, and the row is
            // left unchanged.
            if (GVar.ConfigDB.OptLockAmount && !GVar.LoginUser.IsAdmin)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04076);
                return false;
            }

            // Total is the plain sum of the edited supply amount and VAT, with no rounding or VAT
            // recalculation. For example, 10000 + 1000 = 11000.
            double amt = (double)_dtRow["sup_amt"];
            double vat = (double)_dtRow["vat"];
            double tot = amt + vat;

            _dtRow["tot_amt"] = tot;

            return true;
        }

        /// <summary>
        /// 할인액이 입력되었을 경우 공급가액,부가세를 계산.
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool CellValueChanged_DC(DataRow _dtRow)
        {
            // Recomputes from qty × price with the user's dc passed to GetAmtVatTot. It ignores
            // the box-price split even when that add-on is on.
            TaxType tt = (TaxType)((Convert.ToSByte(_dtRow["tax_type"])));
            TaxCalculateType calctype = (TaxCalculateType)((Convert.ToInt32(m_dtRowCust["vattype"])));
            double qty = (double)_dtRow["qty"];
            double price = (double)_dtRow["price"];
            double dc = (double)_dtRow["dc"];
            double amt, vat, tot;
            double totalamt = 0d;
            if(m_iAllalorType == 1)
            {
                totalamt = Math.Round((qty * price), 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                totalamt = Math.Round((qty * price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            
            FnPrice.GetAmtVatTot(totalamt, tt, calctype, out amt, out vat, out tot, dc);

            _dtRow["sup_amt"] = amt;
            _dtRow["vat"] = vat;
            _dtRow["tot_amt"] = tot;

            return true;
        }


        //-------------------------------------------------------------------------//
        // 제품코드 변경시 
        //-------------------------------------------------------------------------//
        private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
        {
            // 상품코드가 예외일때는 리턴
            if ((int)_dtRow["pcode"] == 1 || string.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString()) || GVar.ConfigDB.AddonWeblink)
                return true;

            //====================================================================================
            // 검색된 문자열과 원본 문자열이 틀리다면 검색 창을 띄어줌
            //====================================================================================
            //=== 상품명과 규격으로 어느 상품이 중복인지 확인.... code1이 바뀌어서...
            int pcode = ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);
            //=== code가 1(원부자재) 이거나 변경이 되지 않았다면 리턴...
            if (pcode == 1 || pcode == (int)_dtRow["pcode"]) return true;


            // Three search windows can supply the SELECT text, chosen by two PC settings.
            // bool.Parse throws on text other than True/False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The parameters carry the customer, the business mode, the order's ocode and a
                // warehouse.
                var param = new ProductDalvazoFindWindow.Params(string.Empty);
                param.Ccode = this.fbCustomer.GetCodeToInt();
                param.BizMode = m_bizMode;
                param.Ocode = (int)m_dtRowMst["ocode"];

                // The login user's warehouse is used only when the stock setting is "True" and the
                // warehouse kind is "0". Otherwise the first cached warehouse of the ocode is
                // used.
                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                {
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                    {
                        param.Scode = GVar.LoginUser.StoreHouseCode;
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }
                }
                else
                {
                    param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                }

                // The window is only built to obtain its SELECT statement and is closed right away
                // without being shown.
                var dialog = new ProductDalvazoFindWindow(param);
                var sql = dialog.GetSqlSelect();
                dialog.Close();

                // The appended filter limits the result to the product resolved from name and
                // norm.
                sql += String.Format(" WHERE a.code = {0}", pcode);

                // The result replaces whatever m_prodFindedTable held before.
                m_prodFindedTable = GVar.Db.GetDataTable(sql, true, false);
            }
            else
            {
                // The informal search window is used only when the full-text search window setting
                // is off.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {

                    var param = new ProductInformalFindWindow.Params(string.Empty);
                    param.Ccode = this.fbCustomer.GetCodeToInt();
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];

                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    var dialog = new ProductInformalFindWindow(param);
                    var sql = dialog.GetSqlSelect();
                    dialog.Close();

                    sql += String.Format(" WHERE a.code = {0}", pcode);

                    m_prodFindedTable = GVar.Db.GetDataTable(sql, true, false);
                }
                else
                {
                    // This is the default window, used when neither PC setting is "True".
                    var param = new ProductFindWindow.Params(string.Empty);
                    param.Ccode = this.fbCustomer.GetCodeToInt();
                    param.BizMode = m_bizMode;
                    param.Ocode = (int)m_dtRowMst["ocode"];

                    if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True")
                    {
                        if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        {
                            param.Scode = GVar.LoginUser.StoreHouseCode;
                        }
                        else
                        {
                            param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                        }
                    }
                    else
                    {
                        param.Scode = StoreHousesTable.GetFirstDataInCache(GVar.Db, param.Ocode);
                    }

                    // As with the other two windows, it is closed right after GetSqlSelect.
                    var dialog = new ProductFindWindow(param);
                    var sql = dialog.GetSqlSelect();
                    dialog.Close();

                    sql += String.Format(" WHERE a.code = {0}", pcode);

                    m_prodFindedTable = GVar.Db.GetDataTable(sql, true, false);
                }
            }

            // The first found row goes through InputProduct, which redoes price, amounts and all
            // product fields for this line. Whether or not a row is found, the method returns
            // true.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                InputProduct(_listindex, m_prodFindedTable.Rows[0], false);
            }
            else
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Leaves the row unchanged and reports success.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            return true;
        }
   

	    #endregion

        #endregion
    }
}
