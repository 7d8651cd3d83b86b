/*
 * Handles price edits on the detail rows of a buy/sale report screen, along with the filter
 * controls around its grids. UpdateDetail checks edit rights and warns about low sale prices. It
 * may store the new price as the product's base price, then calls SaveSpecialPrice and
 * CellValueChanged_QtyOrPrice on the same DataRow. SaveSpecialPrice may record a customer special
 * price and writes the row's pricetype to sale_d; CellValueChanged_QtyOrPrice recomputes supply
 * amount, VAT, discount and total. The selection handlers clear grid data sources when product,
 * category, office, storehouse or load-place filters change, and an office change also refills
 * dependent combos and search parameters.
 */
using System;
using System.Data;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using J3Main.DbObject;
using Newtonsoft.Json;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region  SaveTypeDetail 상세저장
        /// <summary>
        /// Returns false when the user lacks edit rights (a message is shown) or when any step
        /// throws, because the catch swallows the exception. Only the "price" field triggers work
        /// beyond stamping the updater column.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex, double _price)
        {
            bool ret = true;

            // Edit rights are checked against the "SaleSaveUC" key with the current biz mode, so a
            // BUY screen is checked under that same key.
            if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), DbObject.AuthorityType.EDIT, _isShowMsg: true))
            {
                return false;
            }

            try
            {
                int rowHandle = dataGrid1.GetRowHandleByListIndex(_listindex);
                //row data 비교용
                int _pcode1 = (int)_dtRow["code", DataRowVersion.Original];
                // The product code read above and these amounts come from the Original row
                // version, meaning the values as loaded or last accepted. A row with no Original
                // version throws here, and UpdateDetail returns false.
                double _tot_amt1 = (double)_dtRow["tot_amt", DataRowVersion.Original];
                double _sup_amt1 = (double)_dtRow["sup_amt", DataRowVersion.Original];
                double _qty1 = (double)_dtRow["qty", DataRowVersion.Original];
                int _pack_qty1 = (int)_dtRow["packqty"];
                double _qty2 = (double)_dtRow["qty"];
                double _qty = (double)_dtRow["qty"];

                // The updater is stamped on every call, before the field name is examined.
                _dtRow["data_updater"] = GVar.LoginUser.UserCode;

                if (_fieldName == "qty")
                {
                }
                else if (_fieldName == "price")
                {
                    // Three independent low-price warnings follow, each active only in SALE mode,
                    // so one edit can raise several messages. Example: price 900, saleprice 1000,
                    // baseprice 800 warns against the sale price only. The warnings are
                    // informational and the edit still proceeds.
                    if (GVar.ConfigDB.OptLowPriceAlarm)
                     {
                        if ((this.m_bizMode == BizMode.SALE) && _price < (double)_dtRow["saleprice"])
                        {
                        MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01399));
                        }
                     }
                  
                    if (GVar.ConfigDB.OptLowPriceAlarmBuy)
                    {
                        // The buy-price warning also requires permission to see buy prices, so
                        // users without it get no hint of the buy price.
                        if (GVar.Auth.IsShowBuyPrice && (this.m_bizMode == BizMode.SALE) && _price < (double)_dtRow["buyprice"])
                        {
                             MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01397));
                        }
                    }
                    
                    if (GVar.ConfigDB.OptLowPriceAlarmBase)
                    {
                        if ((this.m_bizMode == BizMode.SALE) && _price < (double)_dtRow["baseprice"])
                        {
                         MsgBox.ShowInformation(string.Format(Properties.Resources.Str07023, Properties.Resources.Str01374));
                        }
                    }
                  

                    // A price of zero or below is never saved as base price. The product code
                    // comes from the Original row version.
                    if (_price > 0)
                    {
                        if (((this.m_bizMode == BizMode.SALE) && GVar.ConfigDB.OptCngBasicUnit_Sale) || ((this.m_bizMode == BizMode.BUY) && GVar.ConfigDB.OptCngBasicUnit_Buy))
                        {
                            ProductTable.SaveBasePrice(GVar.Db, _price, _pcode1, this.m_bizMode);
                        }   
                    }                  

                    //특별단가저장
                    this.SaveSpecialPrice(_dtRow, _price);


                    // Reconciles the row tax type before amounts are recomputed, because
                    // CellValueChanged_QtyOrPrice reads tax_type. With vattype NO_TAX, a
                    // NORMAL_TAX row becomes ZERO_TAX. Otherwise a ZERO_TAX row takes the tax_yn
                    // value, unless that is also zero.
                    TaxType ndtax = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxType nddtax = (TaxType)Convert.ToSByte(_dtRow["tax_yn"]);

                    if (Convert.ToSByte(_dtRow["vattype"]) == (int)TaxCalculateType.NO_TAX)
                    {
                        if (ndtax == TaxType.NORMAL_TAX)
                        {
                            _dtRow["tax_type"] = TaxType.ZERO_TAX;
                        }
                    }
                    else
                    {
                        if (ndtax == TaxType.ZERO_TAX && nddtax != TaxType.ZERO_TAX)
                        {
                            _dtRow["tax_type"] = nddtax;
                        }
                    }

                    //종합
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName, _price);
                }
            }
            catch (System.Exception)
            {
                // Any exception from the steps above, including missing columns or cast failures,
                // ends here and is reported only through the false result.
                ret = false;
            }

            return ret;
        }
        #endregion
        /// <summary>
        /// Chain of early returns, then a choice of pricetype via inputPriceType: 2 when a special
        /// price was saved and the config key is "True" (its default), otherwise 0. That value is
        /// then written to sale_d. Each early return skips that final UPDATE.
        /// </summary>
        private void SaveSpecialPrice(DataRow dtRowDet, double price)
        {
            if (!GVar.ConfigDB.OptUseSpecialPrice) return;

            // When the restriction key is "1", only the user id "admin" passes. The comparison is
            // case-insensitive through ToLower.
            if(GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "1" && GVar.LoginUser.UserID.ToLower()  != "admin") return;


            // PC-level setting. When it is on and the row's base price for the current mode is 0,
            // nothing is prompted or written.
            if (GVar.ConfigPC.GetValue("기본매출가0특별단가생략", "False") == "True")
            {
                if (GetCurRowBasicPrice(dtRowDet) == 0) return;   //기본금액가 0원면 안 보낸다
            }

            // Convert.ToBoolean accepts only true/false text; other values throw up to
            // UpdateDetail's catch. On this path the row's pricetype is set to 0 in memory, but
            // sale_d is not updated.
            if (Convert.ToBoolean(GVar.ConfigDB.GetValue("전표단가수정시특별단가적용안함","False")))
            {
                ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);
                return;
            }

            // The office code is overwritten by one of the two branches below.
            int ocode = 1;
            string strMsg = "";
            

            if (GVar.ConfigDB.AddonMarsaYn) { ocode = (int)cmbOffice.SelectedValue; }
            else { ocode = GVar.LoginUser.OfficeCode; }

            bool bSpecialHidden = false;

            // A per-office flag can suppress the special-price prompt. When set, the row's
            // pricetype is reset to 0.
            if (GVar.ConfigDB.AddonSpecialPriceSetHidden == true)
            {
                strMsg = string.Format(@"SELECT o.special_Price_hidden FROM offices AS o WHERE o.code = {0}", ocode);
                bSpecialHidden = Convert.ToBoolean(GVar.Db.ExecuteScalar(strMsg));
            }

            if (bSpecialHidden == false) 
            { 

                // This branch prompts only for a nonzero price and reads the product from the
                // "pcode" column. With price 0 nothing is called, so the row keeps its existing
                // pricetype for the UPDATE below.
                if (GVar.ConfigDB.AddonMarsaYn) 
                {
                    if (price != 0)
                    {
                        var result = MsgBox.ShowYesNo(Properties.Resources.Str04371, Properties.Resources.Str02113);
                        if (result == MessageBoxResult.Yes)
                        {
                            DateTime dealdate = (DateTime)dtRowDet["dealdate"];
                            int pcode = (int)dtRowDet["pcode"];
                            int ccode = (int)dtRowDet["ccode"];
                            DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, pcode, ccode, m_bizMode, dealdate);

                            // The default "True" marks the row as special-priced (type 2). Any
                            // other value stores type 0 even though the special price was saved.
                            if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                            {
                                ProductTable.inputPriceType(dtRowDet, 2, "", 0, BizMode.BOTH);
                            }
                            else
                            {
                                ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);
                            }
                        }
                        else
                        {
                            ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);
                        }
                    }
                }
                else
                {

                    // Unlike the branch above, this one prompts even when the price is 0. It reads
                    // the product from the "code" column.
                    var result = MsgBox.ShowYesNo(Properties.Resources.Str04371, Properties.Resources.Str02113);
                    if (result == MessageBoxResult.Yes)
                    {
                        // The deal date is turned to text and parsed back, so it depends on the
                        // current culture round-tripping the DateTime format.
                        DateTime dealdate = DateTime.Parse(dtRowDet["dealdate"].ToString());
                        int pcode = (int)dtRowDet["code"];
                        int ccode = (int)dtRowDet["ccode"];
                        SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, pcode, ccode, this.m_bizMode, dealdate);

                        if (GVar.ConfigDB.GetValue("전표단가수정시단가타입특별단가로지정", "True") == "True")
                        {
                            ProductTable.inputPriceType(dtRowDet, 2, "", 0, BizMode.BOTH);
                        }
                        else
                        {
                            ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);

                        }
                    }
                    else
                    {
                        ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);
                    }
                }

            }
            else
            {
                ProductTable.inputPriceType(dtRowDet, 0, "", 0, BizMode.BOTH);
            }

            // Single quotes in pricetype are doubled before embedding. The row is located by its
            // midx and seq values, and the outcome of the statement is not checked.
            strMsg = string.Format("UPDATE sale_d SET pricetype = '{0}' WHERE midx = {1} AND seq = {2}", dtRowDet["pricetype"].ToString().Replace("'", "''"), dtRowDet["midx"].ToString(), dtRowDet["seq"].ToString());
            GVar.Db.ExecuteNonQuerySilent(strMsg);
        }

        /// <summary>
        /// Any mode other than BUY, including BOTH, uses the sale price.
        /// </summary>
        private double GetCurRowBasicPrice(DataRow dtRow)
        {
            if (m_bizMode != BizMode.BUY)
            {
                return (double)dtRow["saleprice"];
            }
            else
            {
                return (double)dtRow["buyprice"];
            }
        }

        #region  CellValueChanged_QtyOrPrice  (수량또는단가 : CellValue가 변경되었을 때 이벤트)
        /// <summary>
        /// 수량또는 단가 입력시
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_columnName"></param>
        /// <param name="_price"></param>
        /// <returns></returns>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName, double _price)
        {
            // Two paths. Normally amounts are recomputed from the given price and row quantities.
            // When the Marsa add-on is on, a qty edit, with the form option "True",
            // back-calculates the unit price from the stored total. UpdateDetail passes only
            // "price", so from there the first path is always taken. Always returns true.
            int ocode = GVar.LoginUser.OfficeCode;
            bool chkGetPrice = false;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (_columnName == "qty")
                {
                    // Read from the form-level configuration, not the DB or PC configuration.
                    chkGetPrice = (m_cfgForm.GetValue("수정특수기능사용", "False") == "True");
                }
                ocode = (int)cmbOffice.SelectedValue;
            }

            if (chkGetPrice == false)
            {
                double sup_amt = 0d;
                double vat = 0d;
                double tot_amt = 0d;
                double dc = 0;
                // The deal date is parsed from the text form of the column value and passed on to
                // the special-price and discount lookups.
                DateTime d = System.DateTime.Parse(_dtRow["dealdate"].ToString());
                double m_price = _price;

                // With price 0 the block is skipped, and the row gets 0 for sup_amt, vat, dc and
                // tot_amt.
                if (m_price != 0)
                {
                    int ccode = (int)_dtRow["ccode"];
                    int pcode = (int)_dtRow["code"];
                    double m_qty = (double)_dtRow["qty"];
                    double subtotal = 0;
                    double m_boxqty = 0;
                    double m_bowlqty = 0;
                    //박스단가추가로 공급가액 총합 인식하기 위해 공급가액 계산함수화
                    if (GVar.ConfigDB.AddonBoxPrice)  //박스단가 체크
                    {
                        int m_packqty;
                        m_packqty = (int)_dtRow["packqty"];

                        int m_bowlpackqty = (int)_dtRow["bowlpackqty"];

                        double m_box_qty = (double)_dtRow["box_qty"];
                        double m_bowl_qty = (double)_dtRow["bowl_qty"];
                        double m_pce_qty = (double)_dtRow["pce_qty"];


                        double m_bowlPrice = 0;
                        double m_pcsPrice = 0;


                        // Box pricing adds three parts. Example: box_qty 2 × box_price 10000 =
                        // 20000. bowlpackqty 5 × bowl_qty 1 × price 1000 = 5000. pce_qty 3 × 1000
                        // = 3000. Subtotal 28000, then rounded.
                        double m_boxPrice = m_box_qty * (double)_dtRow["box_price"];

                        m_bowlPrice = m_bowlpackqty * m_bowl_qty * m_price;

                        m_pcsPrice = m_pce_qty * m_price;



                        subtotal = m_boxPrice + m_bowlPrice + m_pcsPrice;
                        subtotal = Math.Round(subtotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {

                        // Plain quantity × price, rounded half away from zero to the configured
                        // decimals. Example: qty 2.5 × price 101 = 252.5, which becomes 253 with 0
                        // decimals.
                        subtotal = Math.Round((m_qty * m_price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }

                    TaxType t = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxCalculateType c = (TaxCalculateType)Convert.ToSByte(_dtRow["vattype"]);
                    // The first pass has no discount. Its tot_amt is an input to the discount
                    // lookup below.
                    FnPrice.GetAmtVatTot(subtotal, t, c, out sup_amt, out vat, out tot_amt, 0, this.m_bizMode);
                    double _specialprice = FnPrice.GetSpecialPrice(GVar.Db, pcode, ccode, this.m_bizMode, d);
                    // Marks the row when the edited price exactly equals the customer's special
                    // price for the deal date.
                    bool m_chkOnsite = (m_price == _specialprice);
                    double p = 0;
                    bool baseXgtInfYn = false;
                    p = m_price;
                    bool m_chkBasic = (m_price == p);
                    // Besides the discount value, the lookup reports through baseXgtInfYn whether
                    // that discount belongs to a special or base price.
                    double m_curDcVal = FnPrice.GetAllDiscount(GVar.Db, this.m_bizMode, d, ccode, pcode, -1, m_qty, m_price, m_chkOnsite, tot_amt, out baseXgtInfYn, m_chkBasic);

                    // 특별단가나 기본단가에 적용되는 할인은 제외되도록 처리
                    if (baseXgtInfYn == false)
                    {
                        dc = m_curDcVal;
                        // When the flag is false and a discount exists, amounts are recomputed
                        // with dc. Otherwise the undiscounted amounts from the first pass stand
                        // and dc stays 0.
                        if (dc != 0) FnPrice.GetAmtVatTot(subtotal, t, c, out sup_amt, out vat, out tot_amt, dc, this.m_bizMode);
                    }
                }

                _dtRow["sup_amt"] = sup_amt;
                _dtRow["vat"] = vat;
                _dtRow["dc"] = dc;
                _dtRow["tot_amt"] = tot_amt;
            }
            else
            {
                // Back-calculation path: the stored total is kept, and the unit price and split
                // are derived from it and the quantity.
                double m_qty = (double)_dtRow["qty"];
                double sup_amt = 0d;
                double vat = 0d;
                double d = 0d;
                double tot_amt = (double)_dtRow["tot_amt"];

                int pcode = (int)_dtRow["pcode"];

                // Any discount is cleared, so the stored total is not reduced again.
                if ((double)_dtRow["dc"] != 0)
                {
                    _dtRow["dc"] = 0;
                }
                TaxType t = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                // The total is always treated as VAT-inclusive here, regardless of the row's
                // vattype.
                TaxCalculateType c = TaxCalculateType.INCLUDE;

                FnPrice.GetPriceAmtVatByTotal(tot_amt, m_qty, t, c, out sup_amt, out vat, out d);

                // The three outputs of GetPriceAmtVatByTotal, in order, go to the price, sup_amt
                // and vat columns. The local named sup_amt holds the value written to price.
                _dtRow["price"] = sup_amt;
                _dtRow["sup_amt"] = vat;
                _dtRow["vat"] = d;

                // 박스단가 사용업체가 수불에서 단가를 수정하면 박스단가도 변경되도록 함
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // The box price follows the new unit price. Example: 1200 × packqty 10 =
                    // 12000, rounded. With packqty 0 or below, box_price equals the unit price.
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round((sup_amt * (int)_dtRow["packqty"]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = sup_amt;
                    }
                }

            }

            return true;
        }
        #endregion

        /// <summary>
        /// Lists distinct non-empty load places, optionally filtered by office and storehouse. A
        /// null argument or a value of 0 or below means no filter. int.Parse runs outside the try,
        /// so non-numeric values throw to the caller.
        /// </summary>
        private void InitLoadPlace(object _ocode, object _scode)
        {
            int i_ocode = 0, i_scode = 0;

            if (_ocode != null)
                i_ocode = int.Parse(_ocode.ToString());

            if (_scode != null)
                i_scode = int.Parse(_scode.ToString());

            string sql = string.Empty;
            sql = "SELECT DISTINCT loadplace FROM product_loadplace ";
            // "1=1" lets every later filter be appended uniformly with AND.
            sql += " WHERE 1=1 ";
            if (i_ocode > 0)
                sql += " AND ocode = " + i_ocode.ToString();

            sql += " AND loadplace <> '' ";
            if (i_scode > 0)
                sql += " AND scode = " + i_scode.ToString();

            sql += " ORDER BY loadplace ";

            // Items are cleared before the query. If the reader cannot be opened, the combo stays
            // empty, without even the blank entry.
            this.cmbLoadPlace.Items.Clear();

            System.Data.Common.DbDataReader dr = null;

            try
            {
                // Returning inside the try still runs the finally block, so the reader is disposed
                // on every path.
                if (GVar.Db.ExecuteReader(sql, out dr) == false) return;

                // The blank first entry acts as "no load place" selection.
                this.cmbLoadPlace.Items.Add("");

                while (dr.Read())
                {
                    this.cmbLoadPlace.Items.Add(dr["loadplace"].ToString());
                }
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
            finally
            {
                if (dr != null)
                    dr.Dispose();
            }
        }


        /// <summary>
        /// On confirm, the chosen sub-category is applied to the category combo and the grid is
        /// cleared, so stale results are not shown against the new filter.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(
                ProductCategoryPopUpWindow.ProductType.SEARCH);

            win.Owner = this.Owner;
            bool? result = win.ShowDialog();
            if (result == true)
            {
                //품목분류소분류 콤보박스에 배정하고 리스트 닫기
                this.cmbProductCategory.SelectedValue = win.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Runs whether or not the find succeeded.
            dataGrid1.ItemsSource = null; //상품 찾은 뒤 그리드 초기화.

            // With the web-link add-on, all twelve grids are cleared. dataGrid1 is simply cleared
            // again.
            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the product search window by PC settings. The first key wins over the
            // second, and with neither set the standard find window is used. bool.Parse throws for
            // values other than "True"/"False". Parms is replaced only when it currently holds one
            // of the other two window types, identified by their type-name ToString text, so
            // existing params are kept on repeated focus.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    // J3Main.ProductDalvazoFindWindow
                    ProductDalvazoFindWindow.Params arg = new ProductDalvazoFindWindow.Params("");
                    arg.IsAllowMultiSelect = true;
                    arg.IsMultiQtyView = false;
                    this.fbProduct.Parms = arg;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    // J3Main.ProductInformalFindWindow
                    ProductInformalFindWindow.Params arg = new ProductInformalFindWindow.Params("");
                    arg.IsAllowMultiSelect = true;
                    arg.IsMultiQtyView = false;
                    this.fbProduct.Parms = arg;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    // J3Main.ProductFindWindow
                    ProductFindWindow.Params arg = new ProductFindWindow.Params("");
                    arg.IsAllowMultiSelect = true;
                    arg.IsMultiQtyView = false;
                    this.fbProduct.Parms = arg;
                }
            }
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection, for example while the screen is loading,
            // so nothing is cleared.
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null; //화면과 데이터 다음 상품 분류 찾기 전 그리드 초기화.

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null; //지사선택 변경시 상품 마스타 새로 가져오기 위해 그리드 초기화.

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;

            }

            // The storehouse combo is refilled for the new office before InitLoadPlace, so the
            // load-place query sees the new office's storehouse selection. The user's own
            // storehouse is preselected, with an "ALL" entry on top.
            int m_ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());

            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(m_ocode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            InitLoadPlace(this.cmbOffice.SelectedValue, this.cmbStoreHouses.SelectedValue);

            // Customer search is limited to the newly selected office.
            this.m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            this.fbCustomers.Parms = this.m_parm_cust;

            // Employee search is open to every office (Ocode -1) with the Marsa add-on. It is also
            // open for head-office users of the shop-order add-on whose user type is external.
            // Otherwise it is limited to the selected office. Each branch builds fresh params.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                this.m_parm_emp = new EmployeesFindWindow.Params("");
                this.m_parm_emp.Ocode = -1;
                this.m_parm_emp.IsAllowMultiSelect = true;
                this.fbEmployees.Parms = this.m_parm_emp;
            }
            else if (GVar.ConfigDB.AddonShopOrderManageYn && GVar.LoginUser.OfficeCode == 1)
            {
                //매장주문을 판매지사에 본사로 로그인한 사용자에 대해서만 예외처리 한다.. 판매지사가 달라도 전표입력 및 매출지사가 변경할 수 있도록해야한다..
                if (CmbUserType.SelectedIndex == (int)AccountType.EXTERNAL_USER)
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params("");
                    this.m_parm_emp.Ocode = -1;
                    this.m_parm_emp.IsAllowMultiSelect = true;
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
                else
                {
                    this.m_parm_emp = new EmployeesFindWindow.Params("");
                    this.m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    this.m_parm_emp.IsAllowMultiSelect = true;
                    this.fbEmployees.Parms = this.m_parm_emp;
                }
            }
            else
            {
                this.m_parm_emp = new EmployeesFindWindow.Params("");
                this.m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                this.m_parm_emp.IsAllowMultiSelect = true;
                this.fbEmployees.Parms = this.m_parm_emp;
            }

            // Project search follows the selected office only when the project add-on is enabled.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.m_parm_project.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                this.fbProject.Parms = this.m_parm_project;
            }
        }
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same first-selection guard as the other combos.
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null; //창고지정 변경시 상품 마스타 새로 가져오기 위해 그리드 초기화.

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }

            // The load places depend on both office and storehouse, so they are reloaded here.
            InitLoadPlace(this.cmbOffice.SelectedValue, this.cmbStoreHouses.SelectedValue);
        }

        /// <summary>
        /// Unlike the other filters, a load-place change leaves dataGrid1 untouched unless the
        /// web-link add-on is on.
        /// </summary>
        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.ItemsSource = null;
                dataGrid2.ItemsSource = null;
                dataGrid3.ItemsSource = null;
                dataGrid4.ItemsSource = null;
                dataGrid5.ItemsSource = null;
                dataGrid6.ItemsSource = null;
                dataGrid7.ItemsSource = null;
                dataGrid8.ItemsSource = null;
                dataGrid9.ItemsSource = null;
                dataGrid10.ItemsSource = null;
                dataGrid11.ItemsSource = null;
                dataGrid12.ItemsSource = null;
            }
        }
    }
}
