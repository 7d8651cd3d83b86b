/*
 * Builds and recalculates the detail lines of a sales estimate and steers focus in its grid.
 * InputProduct fills a detail row from a found product row. It splits the quantity into boxes,
 * bowls and pieces, looks up the customer price through FnPrice, records the price kind, and
 * computes supply amount, VAT, total and discount. The CellValueChanged_* methods recompute one
 * row after a single cell is edited; the amount, VAT and discount handlers return false to reject
 * the edit. CellValueChanged_Norm resolves a product from name and spec and feeds it back through
 * InputProduct. The grid handlers update the detail panel and stock, supply the unbound color and
 * profit-rate cells, and move the editor or the focus. That includes focus in an open quick
 * product-search window, coordinated through the m_bFirstGridFocus, m_bMoveLastRow, m_iFocusProd
 * and m_bQuickProdYn flags.
 */
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace J3Main
{
    public partial class EstimateSaveUC : MdiChildCommon
    {
        #region 내부 함수

        /// <summary>
        /// Writes product data, quantities, unit price and amounts into detail row _listindex of
        /// m_dtTableDet, and always returns true. A row whose key field is already positive keeps
        /// its own qty; a new row takes qty from the product row and stores it. When
        /// _isActiveEditor is true, the name goes into the grid's active editor instead of the row.
        /// CellValueChanged_Norm calls this with false after resolving a product from name and
        /// spec.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            DataRow dtRow = m_dtTableDet.Rows[_listindex];

            // The key field must hold an int; a value above zero marks a line that already exists,
            // which decides where qty comes from and whether qty is written back.
            bool isExist = (int)dtRow[m_dbDet.KeyField2] > 0;

            var ocode = (int)m_dtRowMst["ocode"];
            int ccode = fbCustomer.GetCodeToInt(0);
            // With no customer row loaded, the price number and the discount rate both fall back
            // to 0.
            int priceNo = m_dtRowCust == null ? 0 : (int)m_dtRowCust["price_no"];
            double dcrate = m_dtRowCust == null ? 0 : (double)m_dtRowCust["dcrate"];

            int pcode = (int)_prodFindedRow["code"];
            double qty;
            if (isExist)
                qty = (double)dtRow["qty"];
            else
                qty = Convert.ToDouble(_prodFindedRow["qty"]);

            // 수량 계산
            int packqty = (int)_prodFindedRow["packqty"];
            int bowlpackqty = (int)_prodFindedRow["bowlpackqty"];

            double box_qty;
            double bowl_qty;
            double pce_qty;
            // GMod.CalculateQtyToBox derives the box, bowl and piece counts from the total
            // quantity using the pack size and the bowl pack size. These counts are stored on the
            // row and reused later by CellValueChanged_QtyOrPrice.
            GMod.CalculateQtyToBox(qty, packqty, bowlpackqty, out box_qty, out bowl_qty, out pce_qty);


            // 단가 계산
            if (!m_isRefreshEmptyChecker)
            {
                // The empty-checker runs only while m_isRefreshEmptyChecker is false; setting the
                // flag right after keeps later product entries from repeating it.
                FnPrice.EmptyChecker.Check();
                m_isRefreshEmptyChecker = true;
            }

            // Looks up the sale unit price for this product, customer, ocode, estimate date and
            // price number, passing the product's buy, sale and base prices along.
            double price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, BizMode.SALE, ocode, dtpEstiDate.DateTime, priceNo
                , (double)_prodFindedRow["buyprice"], (double)_prodFindedRow["saleprice"], (double)_prodFindedRow["baseprice"]
                , false, false, false);
            // FnPrice.LastPriceKind is read immediately after the GetCustPrice call, and these
            // three flags drive the price-type code stored on the row.
            bool lastPrice_Special = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
            bool lastPrice_Multi = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
            bool lastPrice_Event = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;

            // Price-type codes written here: 2 for special, 3 for multi, 4 for event, 1 otherwise.
            // Code 5 is written later only when a discount price replaces the unit price.
            if (lastPrice_Special)
                ProductTable.inputPriceType(dtRow, 2, "", 0, BizMode.BOTH);
            else if (lastPrice_Multi)
            {
                // For a multi price, config selection 1 records the configured multi-price number;
                // any other value records the customer's price number.
                if (GVar.ConfigDB.g_iMPriceSelection == 1)
                    ProductTable.inputPriceType(dtRow, 3, "", GVar.ConfigDB.g_iMultiPriceNo, BizMode.SALE);
                else
                    ProductTable.inputPriceType(dtRow, 3, "", priceNo, BizMode.SALE);
            }
            else if (lastPrice_Event)
                ProductTable.inputPriceType(dtRow, 4, "", 0, BizMode.BOTH);
            else
                ProductTable.inputPriceType(dtRow, 1, "", 0, BizMode.BOTH);

            // The product's tax_yn value goes through sbyte into TaxType. The VAT calculation type
            // is the combo box index, so the combo items must stay in enum order.
            var taxType = (TaxType)Convert.ToSByte(_prodFindedRow["tax_yn"]);
            var taxCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // Box price is unit price times pack size, rounded away from zero to OptAmtDecNum
                // places; for example 1200 × 12 gives 14400. A pack size of 0 makes the box price
                // equal to the unit price.
                if (packqty != 0)
                    dtRow["box_price"] = Math.Round(price * packqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                else
                    dtRow["box_price"] = price;
            }

            double sup_amt = 0, vat = 0, tot_amt = 0, dc_amt = 0;

            // A zero unit price skips every amount and discount step, so supply, VAT, total and
            // discount all stay 0.
            if (price != 0)
            {
                double amt = 0;

                // In box-price mode, full boxes are charged at the box price and the remaining
                // bowls and pieces at the unit price.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double _box_amt = 0;
                    double _bowl_amt = 0;
                    double _pce_amt = 0;

                    _box_amt = box_qty * (double)dtRow["box_price"];
                    // bowl_qty counts bowls, so it is multiplied by the bowl pack size to get
                    // pieces.
                    _bowl_amt = bowlpackqty * bowl_qty * price;
                    _pce_amt = pce_qty * price;

                    // Example: 2 boxes at 14400, 1 bowl of 6 at 1200 and 3 pieces at 1200 give
                    // 28800 + 7200 + 3600 = 39600, rounded to OptAmtDecNum places.
                    amt = Math.Round(_box_amt + _bowl_amt + _pce_amt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                    amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                // Splits the line amount into supply amount, VAT and total for the tax type and
                // calculation type, with no discount yet; the total feeds the discount lookup
                // below.
                FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, 0, BizMode.SALE);

                // For these three database users, a discount is taken as a replacement unit price
                // from GetAllDiscountPrice instead of as an amount.
                if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_dev")
                {
                    var dcPrice = FnPrice.GetAllDiscountPrice(GVar.Db, BizMode.SALE, dtpEstiDate.DateTime, ccode, pcode, dcrate, qty, price, lastPrice_Special, tot_amt);
                    // A result of 0, or one equal to the current price, leaves the first
                    // calculation unchanged. Otherwise the amount is recalculated from qty × new
                    // price and the line is marked with price type 5.
                    if (dcPrice != 0 && price != dcPrice)
                    {
                        price = dcPrice;
                        amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, 0, BizMode.SALE);

                        ProductTable.inputPriceType(dtRow, 5, "", 0, BizMode.BOTH);
                    }
                }
                else
                {
                    lastPrice_Multi = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
                    var _dc_tmp = string.Empty;

                    if (!string.IsNullOrEmpty(fbCustomer.Code))
                    {
                        string sql = "";

                        sql = "SELECT c.sale_dcrate FROM customers AS c";
                        sql += " WHERE";
                        sql += string.Format(" c.code = {0}", ccode);
                        
                        _dc_tmp = GVar.Db.ExecuteScalar(sql, false);
                    }

                    if (string.IsNullOrEmpty(_dc_tmp))
                        _dc_tmp = "0";


                    bool is_dc_unit_area = false;
                    // GetAllDiscount returns either a replacement unit price (is_dc_unit_area
                    // true) or a discount amount, and the out flag tells which.
                    double dc = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtpEstiDate.DateTime, ccode, pcode, Convert.ToDouble(_dc_tmp), qty, price, lastPrice_Special, tot_amt,out is_dc_unit_area,lastPrice_Multi);
                    if (is_dc_unit_area)
                    {
                        // Unit-price case: price is replaced and the amounts are recalculated from
                        // qty × price, while dc_amt stays 0.
                        price = dc;
                        amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, dc_amt, BizMode.SALE);
                    }
                    else
                    {
                        // Amount case: a non-zero discount recalculates from qty × price with the
                        // discount passed to GetAmtVatTot. A zero discount keeps the amounts
                        // computed above.
                        dc_amt = dc;
                        if (dc_amt != 0)
                        {
                            amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, dc_amt, BizMode.SALE);
                        }
                    }    
                }                
            }

            dtRow["pcode"] = pcode;
            dtRow["pcode1"] = _prodFindedRow["code1"];
            dtRow["pcode2"] = _prodFindedRow["code2"];
            dtRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            
            // While the name cell is being edited, the name is set through the active editor so
            // that the editor does not overwrite it when it commits.
            if (_isActiveEditor)
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            else
                dtRow["pname"] = _prodFindedRow["name"];
            dtRow["pnorm"] = _prodFindedRow["norm"];
            dtRow["unit"] = _prodFindedRow["unit"];
            dtRow["maker_name"] = _prodFindedRow["maker_code_name"];
            dtRow["tax_type"] = _prodFindedRow["tax_yn"];
            dtRow["packqty"] = packqty;
            dtRow["bowlpackqty"] = bowlpackqty;

            dtRow["box_qty"] = box_qty;
            dtRow["bowl_qty"] = bowl_qty;
            dtRow["pce_qty"] = pce_qty;

            // Existing lines keep their stored qty; only new lines receive the quantity taken from
            // the product row.
            if (!isExist)
                dtRow["qty"] = qty;

            dtRow["price"] = price;
            dtRow["sup_amt"] = sup_amt;
            dtRow["vat"] = vat;
            
            dtRow["dc"] = dc_amt;
            // dc is written even when 0, which clears any discount left from a product the row
            // held before.
            dtRow["tot_amt"] = tot_amt;
            
            dtRow["buyprice"] = _prodFindedRow["buyprice"];

            dtRow["prod_remarks"] = _prodFindedRow["remarks"];

            dtRow["user_define1"] = _prodFindedRow["user_define1"];
            dtRow["user_define2"] = _prodFindedRow["user_define2"];
            dtRow["user_define3"] = _prodFindedRow["user_define3"];
            dtRow["user_define4"] = _prodFindedRow["user_define4"];
            dtRow["user_define5"] = _prodFindedRow["user_define5"];
            dtRow["user_define6"] = _prodFindedRow["user_define6"];
            dtRow["user_define7"] = _prodFindedRow["user_define7"];
            dtRow["user_define8"] = _prodFindedRow["user_define8"];
            dtRow["user_define9"] = _prodFindedRow["user_define9"];
            dtRow["user_define10"] = _prodFindedRow["user_define10"];

            dtRow["color_name"] = _prodFindedRow["color_name"];
            dtRow["color_code"] = _prodFindedRow["color_code"];
            dtRow["saleprice"] = _prodFindedRow["saleprice"];
            dtRow["baseprice"] = _prodFindedRow["baseprice"];
            dtRow["stock_mng_yn"] = _prodFindedRow["stock_mng_yn"];
            dtRow["set_yn"] = _prodFindedRow["set_yn"];

            dtRow["prod_wt"] = _prodFindedRow["prod_wt"];
            // Total weight is unit weight × line quantity; GMod.ConvertToDouble converts the raw
            // column value first.
            dtRow["tot_prod_wt"] = GMod.ConvertToDouble(_prodFindedRow["prod_wt"]) * qty;

            // Remarks are copied only when this form's config value is exactly the string "True".
            if(m_cfgForm.GetValue("견적서_비고자동입력", false.ToString()) == "True")
                dtRow["remarks"] = _prodFindedRow["remarks"];
            



            return true;
        }       
        
        
        /// <summary>
        /// Recomputes amounts and discount after qty or price is edited, using the qty, price, tax
        /// type and pack counts already stored on the row. Always returns true.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            int ccode = fbCustomer.GetCodeToInt(0);
            var pcode = (int)_dtRow["pcode"];
            double qty = (double)_dtRow["qty"];
            double price = (double)_dtRow["price"];
            double amt = 0;

            var taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            var taxCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;

            double sup_amt = 0;
            double vat = 0;
            double tot_amt = 0;
            double dc_amt = 0;
            
            // Box mode uses the box, bowl and piece counts already on the row, as InputProduct
            // stored them; they are not re-derived from qty here.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                int _bowlpackqty = (int)_dtRow["bowlpackqty"];

                double box_qty = (double)_dtRow["box_qty"];
                double bowl_qty = (double)_dtRow["bowl_qty"];
                double pce_qty = (double)_dtRow["pce_qty"];

                var box_amt = box_qty * (double)_dtRow["box_price"];
                var bowl_amt = _bowlpackqty * bowl_qty * price;
                var pce_amt = pce_qty * price;

                amt = Math.Round(box_amt + bowl_amt + pce_amt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }
            else
            {
                amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
            }

            // The first split carries no discount; its total is the base the discount lookup uses.
            FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, 0, BizMode.SALE);

            bool is_dc_unit_area = false;
            // No price lookup happens in this method, so both price-kind flags reflect whatever
            // FnPrice.LastPriceKind holds at this moment.
            bool lastPrice_Special = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
            
            var _dc_tmp = string.Empty;

            // Same sale_dcrate lookup as in InputProduct, with an empty result defaulting to "0".
            if (!string.IsNullOrEmpty(fbCustomer.Code))
            {
                string sql = "";

                sql = "SELECT c.sale_dcrate FROM customers AS c";
                sql += " WHERE";
                sql += string.Format(" c.code = {0}", ccode);

                _dc_tmp = GVar.Db.ExecuteScalar(sql, false);
            }

            if (string.IsNullOrEmpty(_dc_tmp))
                _dc_tmp = "0";

            var is_lastPrice_Multi = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;
            var dc = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dtpEstiDate.DateTime, ccode, pcode, Convert.ToDouble(_dc_tmp), qty, price, lastPrice_Special, tot_amt,out is_dc_unit_area, is_lastPrice_Multi);
            // Only the discount-amount result is used here. When the lookup reports a unit-price
            // result, dc_amt stays 0 and the first split stands.
            if (!is_dc_unit_area)
            {
                dc_amt = dc;
                if (dc_amt != 0)
                {
                    amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, dc_amt, BizMode.SALE);
                }
            }
            
            _dtRow["sup_amt"] = sup_amt;
            _dtRow["vat"] = vat;
            _dtRow["tot_amt"] = tot_amt;
            // Writing dc every time clears a stale discount when the new discount is 0.
            _dtRow["dc"] = dc_amt;

            _dtRow["tot_prod_wt"] = GMod.ConvertToDouble(_dtRow["prod_wt"]) * qty;

            return true;
        }


        /// <summary>
        /// Handles an edit of the supply amount. If the row's unit price is 0, the entered supply
        /// amount is split into supply, VAT and total, dc is reset to 0, and a unit price is
        /// derived when the product has a pack size. Otherwise the total is just supply + VAT.
        /// Returns false and shows a message when amounts are locked for non-admin users.
        /// </summary>
        private bool CellValueChanged_Amount(DataRow _dtRow)
        {
            double sup_amt = 0;
            double vat = 0;
            double tot_amt = 0;
            double dc = 0;

            if ((double)_dtRow["price"] == 0)
            {
                var taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                var taxCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;

                var amt = (double)_dtRow["sup_amt"];

                // The value just typed in sup_amt is the input amount, and it is replaced by the
                // supply part that GetAmtVatTot returns.
                FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, 0,BizMode.SALE);

                var qty = (double)_dtRow["qty"];

                // A price is derived only for products with a box or bowl pack size and a positive
                // qty. For example, 10000 over qty 4 gives 2500, rounded to OptPriceDecNum places.
                if ((int)_dtRow["packqty"] > 0 || (int)_dtRow["bowlpackqty"] > 0)
                {

                    if (qty > 0)
                    {
                        var price = Math.Round(amt / qty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        _dtRow["price"] = price;
                    }
                }


                _dtRow["sup_amt"] = sup_amt;
                _dtRow["vat"] = vat;
                _dtRow["tot_amt"] = tot_amt;
                _dtRow["dc"] = dc;

                return true;
            }
            else
            {
                // With OptLockAmount on, only admin users may change amounts; returning false
                // rejects the edit.
                if (GVar.ConfigDB.OptLockAmount && GVar.LoginUser.IsAdmin == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04076, "");
                    return false;
                }

                sup_amt = (double)_dtRow["sup_amt"];
                vat = (double)_dtRow["vat"];
                // The total is rebuilt from the stored supply and VAT without another tax split;
                // for example, 10000 + 1000 gives 11000.
                tot_amt = sup_amt + vat;
                _dtRow["tot_amt"] = tot_amt;
            }

            return true;
        }


        /// <summary>
        /// Handles a VAT edit: under the same admin-only lock it returns false, otherwise the total
        /// becomes supply + VAT.
        /// </summary>
        private bool CellValueChanged_Vat(DataRow _dtRow)
        {
            double sup_amt = 0;
            double vat = 0;
            double tot_amt = 0;

            if (GVar.ConfigDB.OptLockAmount && GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04076, "");
                return false;
            }

            sup_amt = (double)_dtRow["sup_amt"];
            vat = (double)_dtRow["vat"];
            tot_amt = sup_amt + vat;
            _dtRow["tot_amt"] = tot_amt;
            
            return true;
        }


        /// <summary>
        /// Handles a discount edit: recomputes supply, VAT and total from qty × price with the
        /// entered discount passed to GetAmtVatTot. The dc column itself is left as typed.
        /// </summary>
        private bool CellValueChanged_DC(DataRow _dtRow)
        {
            var taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            var taxCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;

            var qty = (double)_dtRow["qty"];
            var price = (double)_dtRow["price"];
            var dc = (double)_dtRow["dc"];

            // A zero quantity is rejected with a message and no recalculation.
            if (qty == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04300, "");
                return false;
            }

            double amt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

            double sup_amt;
            double vat;
            double tot_amt;
            FnPrice.GetAmtVatTot(amt, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, dc, BizMode.SALE);
            
            _dtRow["sup_amt"] = sup_amt;
            _dtRow["vat"] = vat;
            _dtRow["tot_amt"] = tot_amt;

            return true;
        }

        /// <summary>
        /// After the spec (norm) is edited, looks up a product by name and spec and, if one is
        /// found, reloads the line through InputProduct. The method returns true on every path.
        /// </summary>
        private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
        {
            // 잡비
            if ((int)_dtRow["pcode"] == 1)
                return true;

            // 약식에 규격내용을 입력하지 않았다면..
            if (String.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString()))
                return true;

            // With the web-link add-on enabled, no lookup by name and spec is made.
            if (GVar.ConfigDB.AddonWeblink)
                return true;

            // A result of 1, or the code the row already holds, leaves the row untouched.
            int pCode = ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);
            if (pCode == 1)
                return true;
            else if (pCode == (int)_dtRow["pcode"])
                return true;

            // Picks the search window type from two PC config flags checked in this order: the
            // first flag, then the informal flag (false gives the standard window). bool.Parse
            // throws if a stored value is neither true nor false.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", bool.FalseString)))
            {
                var prodFind_param = new ProductDalvazoFindWindow.Params(String.Empty);
                prodFind_param.Ccode = fbCustomer.GetCodeToInt(0);
                prodFind_param.BizMode = BizMode.SALE;
                prodFind_param.Ocode = (int)m_dtRowMst["ocode"];
                // The warehouse filter is set only when stock view is enabled: setting "0" uses
                // the login user's warehouse, any other value uses the first warehouse.
                if (m_cfgForm.GetValue("기본창고_재고보기", false.ToString()) == "True")
                {
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        prodFind_param.Scode = GVar.LoginUser.StoreHouseCode;
                    else
                        prodFind_param.Scode = this.GetFirstStoreHouse();
                }
                // The window is created only to obtain its select SQL and is closed right away;
                // the product code is appended as a WHERE clause.
                ProductDalvazoFindWindow wnd = new ProductDalvazoFindWindow(prodFind_param);
                var sql = wnd.GetSqlSelect();
                wnd.Close();

                sql += String.Format(" WHERE a.code = {0}", pCode);

                this.m_prodFindedTable = GVar.Db.GetDataTable(sql);
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", bool.FalseString)))
            {
                var prodFind_param = new ProductFindWindow.Params(String.Empty);
                prodFind_param.Ccode = fbCustomer.GetCodeToInt(0);
                prodFind_param.BizMode = BizMode.SALE;
                prodFind_param.Ocode = (int)m_dtRowMst["ocode"];
                if (m_cfgForm.GetValue("기본창고_재고보기", false.ToString()) == "True")
                {
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        prodFind_param.Scode = GVar.LoginUser.StoreHouseCode;
                    else
                        prodFind_param.Scode = this.GetFirstStoreHouse();
                }
                ProductFindWindow wnd = new ProductFindWindow(prodFind_param);
                var sql = wnd.GetSqlSelect();
                wnd.Close();

                sql += String.Format(" WHERE a.code = {0}", pCode);

                this.m_prodFindedTable = GVar.Db.GetDataTable(sql);
            }
            else
            {
                var prodFind_param = new ProductInformalFindWindow.Params(String.Empty);
                prodFind_param.Ccode = fbCustomer.GetCodeToInt(0);
                prodFind_param.BizMode = BizMode.SALE;
                prodFind_param.Ocode = (int)m_dtRowMst["ocode"];
                if (m_cfgForm.GetValue("기본창고_재고보기", false.ToString()) == "True")
                {
                    if (m_cfgForm.GetValue("재고보기_창고구분", "0") == "0")
                        prodFind_param.Scode = GVar.LoginUser.StoreHouseCode;
                    else
                        prodFind_param.Scode = this.GetFirstStoreHouse();
                }
                ProductInformalFindWindow wnd = new ProductInformalFindWindow(prodFind_param);
                var sql = wnd.GetSqlSelect();
                wnd.Close();

                sql += String.Format(" WHERE a.code = {0}", pCode);

                this.m_prodFindedTable = GVar.Db.GetDataTable(sql);
            }

            // Only the first returned row is used, and it is written into the same line without
            // going through the active editor.
            if (this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 0)
            {
                this.InputProduct(_listindex, this.m_prodFindedTable.Rows[0], false);
            }
            else
                return true;

            return true;
        }

        #endregion

        #region 이벤트
        /// <summary>
        /// Opens the editor automatically when the grid holds exactly one line, a customer is
        /// entered and no editor is active. Every grid focus clears the first-focus flag that
        /// CurrentColumnChanged checks.
        /// </summary>
        private void tableView1_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count == 1 && fbCustomer.Text != string.Empty && tableView1.ActiveEditor == null)
                tableView1.ShowEditor();

            m_bFirstGridFocus = false;
        }



        /// <summary>
        /// Keeps row selection, the detail panel and stock in step with the focused line; a null
        /// new item clears both panels.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // 라인 선택
            dataGrid1.RowChangedSelection(e);

            if (e.NewItem == null)
            {
                ClearDetailPanel();
                ClearStock();
                return;
            }

            // The panel and stock refresh is skipped when there was no previous item, such as on
            // first focus.
            if (e.OldItem != null)
            {
                // 하위 패널 업데이트
                RefreshDetailPanel(this.tableView1.FocusedRowHandle);

                // 재고 반영
                DisplayStock();

                // 신규 라인 추가
                if (e.NewItem == dataGrid1.GetRowByListIndex(m_dtTableDet.Rows.Count - 1) && Keyboard.IsKeyDown(Key.Down))
                {
                    // Moving onto the last line with the Down key held jumps to the first tab-stop
                    // column, ready for a new product.
                    var firstColumn = this.dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);

                    if (this.dataGrid1.CurrentColumn != firstColumn)
                        this.dataGrid1.CurrentColumn = firstColumn;
                }
            }
        }



        /// <summary>
        /// Supplies values for unbound columns: a color built from color_code, and the profit rate
        /// for col_buy_profit_rate. Set requests and lines whose key field is not positive are
        /// ignored.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            bool consider = false;
            double buyAmt = 0.0;
            double saleAmt = 0.0;

            if (e.IsSetData)
                return;

            if ((int)e.GetListSourceFieldValue(m_dbDet.KeyField2) <= 0)
                return;


            if (e.Column.FieldName == "color_display" && e.IsGetData)
            {
                // The int color code is split into bytes in BitConverter order, and bytes 0 to 3
                // become alpha, red, green and blue.
                var c = BitConverter.GetBytes(int.Parse((e.GetListSourceFieldValue("color_code")).ToString()));
                Color col = new Color();

                col.A = c[0];
                col.R = c[1];
                col.G = c[2];
                col.B = c[3];

                e.Value = col;
            }

            if (e.Column == col_buy_profit_rate)
            {
                // Buy amount is buyprice × qty; the sale side is price × qty when the form option
                // is "True", otherwise the line total.
                buyAmt = (double)e.GetListSourceFieldValue("buyprice") * (double)e.GetListSourceFieldValue("qty");

                if (m_cfgForm.GetValue("이익률계산_단가기준", false.ToString()) == "True")
                    saleAmt = (double)e.GetListSourceFieldValue("price") * (double)e.GetListSourceFieldValue("qty");
                else
                    saleAmt = (double)e.GetListSourceFieldValue("tot_amt");

                consider = true;
            }


            if (consider)
            {
                object result = null;

                // Example with buy 800 and sale 1000: formula 0 gives 20, 1 gives 25, 2 gives 125
                // and 3 gives 80 (all × 100). A zero divisor or any other formula number leaves
                // the cell value unset.
                switch (GVar.ConfigDB.OptProfitFormulaType)
                {
                    case 0:
                        if (saleAmt != 0)
                            result = (saleAmt - buyAmt) / saleAmt;
                        break;
                    case 1:
                        if (buyAmt != 0)
                            result = (saleAmt - buyAmt) / buyAmt;
                        break;
                    case 2:
                        if (buyAmt != 0)
                            result = (saleAmt / buyAmt);
                        break;
                    case 3:
                        if (saleAmt != 0)
                            result = (buyAmt / saleAmt);
                        break;
                }

                if (result != null)
                    e.Value = (double)result * 100;
            }

            // An m_iFocusProd of -1 is consumed here: it is set to 0 and the grid takes focus
            // once.
            if (m_iFocusProd == -1)
            {
                m_iFocusProd = 0;

                dataGrid1.Focus();
            }
        
        }




        /// <summary>
        /// Runs when the grid's current column changes. It acts only on the first grid focus or
        /// while Enter is pressed; otherwise column changes are left alone.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsLoaded)
                return;

            // 초기 상품추가 포커스가 아닌 경우
            // 신규 상품을 입력하기 위해, Enter키를 눌러 다음 컬럼으로 이동하는 경우가 아닌 경우 return
            if (!m_bFirstGridFocus && !Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;


            // 신규 상품을 추가하고 엔터를 누른경우 마지막 로우의 상품명 컬럼으로 포커스 이동
            if (m_bMoveLastRow)
            {
                // After a new product is entered, this moves to the last line's first tab-stop
                // column and selects only that row. The flag is cleared first so this happens
                // once.
                m_bMoveLastRow = false;

                tableView1.MoveLastRow();
                dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(this.IsTabStopColumn);

                dataGrid1.UnselectAll();
                dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                // The editor opens after a 100 ms timer tick instead of right away. The timer
                // stops on its first tick, so the handler runs once.
                DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(100) };
                timer.Start();
                timer.Tick += (sender2, args) =>
                {
                    timer.Stop();

                    if (tableView1.ActiveEditor == null)
                        tableView1.ShowEditor();
                };
                return;
            }
            else
            {
                // Columns that are not tab stops are skipped by moving on to the next cell.
                if (!IsTabStopColumn(e.NewColumn.FieldName))
                    tableView1.MoveNextCell();
                
            }


            // 빠른상품검색창 s
            if (this.m_iFocusProd > 0)
            {
                if (this.m_iFocusProd == 1)
                {
                    foreach (Window wnd in System.Windows.Application.Current.Windows)
                    {
                        if (wnd.GetType() == typeof(ProductFindWindow_Quick))
                        {
                            ((ProductFindWindow_Quick)wnd).dataGrid1.Focus();

                            // The grid is focused first. If that window's second-search setting is
                            // on, its configured kind moves focus to the name, spec, remarks,
                            // loadplace, multi-qty grid or name-search field; unknown kinds keep
                            // the grid focus.
                            if (!bool.Parse(((ProductFindWindow_Quick)wnd).m_cfgForm.GetValue("2차검색여부", false.ToString())))
                                break;

                            switch (GMod.ConvertToInt(((ProductFindWindow_Quick)wnd).m_cfgForm.GetValue("2차검색종류", "0")))
                            {
                                case 0:
                                    ((ProductFindWindow_Quick)wnd).txtPname.Focus();
                                    break;

                                case 1:
                                    ((ProductFindWindow_Quick)wnd).txtPnorm.Focus();
                                    break;

                                case 2:
                                    ((ProductFindWindow_Quick)wnd).txtRemarks.Focus();
                                    break;

                                case 3:
                                    ((ProductFindWindow_Quick)wnd).txtLoadplace.Focus();
                                    break;

                                case 4:
                                    {
                                        // 약식 창에서 넘어온 파라미터의 다중수량입력모드 컨트롤 - 수량 컬럼으로 포커스 이동
                                        if (((ProductFindWindow_Quick)wnd).m_parms.IsMultiQtyView == true)
                                        {
                                            ((ProductFindWindow_Quick)wnd).dataGrid1.View.Focus();
                                            ((ProductFindWindow_Quick)wnd).dataGrid1.CurrentColumn = dataGrid1.Columns["qty"];
                                            ((ProductFindWindow_Quick)wnd).dataGrid1.View.Focusable = true;
                                        }
                                        break;
                                    }

                                case 5:
                                    ((ProductFindWindow_Quick)wnd).txtNameSearch.Focus();
                                    break;
                            }
                            break;
                        }
                    }
                }
                else if (this.m_iFocusProd == 2)
                {
                    foreach (Window wnd in System.Windows.Application.Current.Windows)
                    {
                        if (wnd.GetType() == typeof(ProductInformalFindWindow_Quick))
                        {
                            // For the informal window, the grid gets focus only when second search
                            // is off; otherwise the configured field is focused.
                            if (bool.Parse(((ProductInformalFindWindow_Quick)wnd).m_cfgForm.GetValue("2차검색여부", false.ToString())))
                            {
                                switch (GMod.ConvertToInt(((ProductInformalFindWindow_Quick)wnd).m_cfgForm.GetValue("2차검색종류", "0")))
                                {
                                    case 0:
                                        ((ProductInformalFindWindow_Quick)wnd).txtPname.Focus();
                                        break;

                                    case 1:
                                        ((ProductInformalFindWindow_Quick)wnd).txtPnorm.Focus();
                                        break;

                                    case 2:
                                        ((ProductInformalFindWindow_Quick)wnd).txtRemarks.Focus();
                                        break;

                                    case 3:
                                        ((ProductInformalFindWindow_Quick)wnd).txtLoadplace.Focus();
                                        break;

                                    case 4:
                                        {
                                            // 약식 창에서 넘어온 파라미터의 다중수량입력모드 컨트롤 - 수량 컬럼으로 포커스 이동
                                            if (((ProductInformalFindWindow_Quick)wnd).m_parms.IsMultiQtyView == true)
                                            {
                                                ((ProductInformalFindWindow_Quick)wnd).dataGrid1.View.Focus();
                                                ((ProductInformalFindWindow_Quick)wnd).dataGrid1.View.Focusable = true;
                                            }
                                            break;
                                        }
                                }
                            }
                            else
                                ((ProductInformalFindWindow_Quick)wnd).dataGrid1.Focus();
                            break;
                        }
                    }
                }
                
                this.m_iFocusProd = 0;
            }
            // 빠른상품검색창 e


            if (!this.m_bQuickProdYn)
                tableView1.ShowEditor();
        }
        #endregion

    }
}
