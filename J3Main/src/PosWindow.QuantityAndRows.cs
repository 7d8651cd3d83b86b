/*
 * Runs the sale screen's payment, quantity changes, remarks edits and line deletion against the
 * focused grid row. Row edits take one of two paths. When a sale master is saved (MasterIndex is
 * not -1), changes go through UpdateDetail, DeleteDetailPer and UpdateMaster. Otherwise the row is
 * recalculated in memory by CellValueChanged_QtyOrPrice and the on-screen totals are refreshed by
 * AddSumGridSale. AddQty and SetQty call Setm_total before writing the new quantity, because
 * AddSumGridSale compares the fresh column sums with m_total. Add-on flags in GVar.ConfigDB
 * (bundle discount, tax refund, Melsavia, HanForYu) switch extra checks and pricing routes on or
 * off.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MjWpfForms;
using MjWpfControls;
using MjLib;
using DevExpress.Xpf.Grid;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// PosWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosWindow
    {
        /// <summary>
        /// Payment entry point, run as a chain of gates that can each return early. It asks about
        /// zero-quantity lines, handles the KICC tax refund step and blocks payment while Melsavia
        /// sales processing is in progress. It then saves the sale, drops a master that has no
        /// lines, and only then opens PosCashPayComPlexWindow. A confirmed dialog starts a new
        /// sale. A cancelled one recomputes the misu total and cancels any tax refund request sent
        /// in this attempt.
        /// </summary>
        private void btnPay_Complex_Click(object sender, RoutedEventArgs e)
        {
            bool isMisu = false;

            {
                // The setting is stored as text, so it is compared with true.ToString(). Because
                // of the short-circuit &&, CheckQntZero only runs when the setting is on.
                IConfigManager save_config = GMod.GetUserConfig("PosSetUpWindow", 1);
                string key = "POS_결제시수량0개체크";
                bool Checkvalue = false;

                //체크박스 설정 확인 둘다 오케이면 조건에 맞는 행이 있는지 확인
                if (save_config.GetValue(key, Checkvalue.ToString()) == true.ToString() && CheckQntZero())
                {
                    //조건에 맞는 행이 있으면 계속 저장, 취소중 선택하도록함
                    if (System.Windows.MessageBox.Show(Properties.Resources.Str10101, Properties.Resources.Str02630, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        // Answering No stops payment before anything is saved or sent.
                        return;
                    }
                }
            }

            // -1 means there is no tax refund request to undo; the cancel branch after the dialog
            // only calls SendTaxRefund_KICC_Cancel when this value has changed from -1.
            m_taxRefund_Code = -1;

            #region 택스리펀드
            // The refund step needs all three: the add-on enabled, the VAN setting equal to
            // Kicc_IC, and the screen in tax refund state.
            if(GVar.ConfigDB.AddonTaxRefund && Properties.Settings.Default.POS_Van == (int)GVar.eVanType.Kicc_IC && m_bIsTaxRefundState)
            {
                // 택스리펀드 인식가능한 계산 여부만 확인
                if (!this.CheckTaxRefundPossible())
                    return;

                if (this.m_bIsTaxRefundState)
                {
                    // 필수
                    if (double.Parse(txtTaxRefund.Text.Replace(",", "")) > 0)
                    {
                        // Commas are stripped before parsing, so "12,000" is read as 12000. A
                        // positive refund amount is mandatory: if sending fails, payment stops
                        // here.
                        if (!SendTaxRefund_KICC(1))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // With no refund amount the request is optional. The dialog asks first,
                        // and the result of the send with argument 0 is not checked.
                        J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog tryd = new ZALRORIA.TaxRefund.TaxRefundYnDialog();
                        bool? b = tryd.ShowDialog();
                        if (b == true)
                        {
                            SendTaxRefund_KICC(0);     // 비필수
                        }
                    }
                }
            }
            #endregion


            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // The in-progress check needs a saved master to query; an unsaved sale skips it.
                if (this.MasterIndex != -1)
                {                    
                    if (this.m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 결제할 수 없습니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }
            

            //데이터 저장
            SaleDataSave();
            //Data가 비었는도채크하여 main을 삭제 한다.
            
            if (MasterIndex != -1)
            {
                // After saving, a master with no detail lines is removed and the screen is
                // returned to its no-master state, which makes the next block end the payment.
                if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count == 0)
                {
                    this.m_dbMst.DeleteEmptyMaster(this.MasterIndex);
                    this.MasterIndex = -1;
                    this.lblSaleNo.Content = Properties.Resources.Str02841;
                }
            }

            // Payment needs a saved master. Without one the method returns, and it only shows the
            // message when the grid has no lines.
            if (MasterIndex == -1)
            {
                if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06957 + "\n\n" + Properties.Resources.Str06958, Properties.Resources.Str01055);
                    return;
                }
                return;
            }
            // The dialog gets the master index, customer code and credit flag; any misu handling
            // happens inside the dialog.
            PosCashPayComPlexWindow win = new PosCashPayComPlexWindow();
            win.Owner = this;
            win.m_bMisuSave = isMisu;

            #region  값 전달
                win.ResultMasterIdx = MasterIndex;
                win.m_iCcode = fbCustomer.GetCodeToInt(0);
                win.m_bCredit = m_bCredit;
                m_iReceiveType = 0;
            #endregion

            #region TaxRefund값 전달
                // Tax refund data is passed whenever the add-on and Kicc_IC VAN are active.
                // Whether the dialog uses it is carried separately in m_bUseTRS, which is set from
                // m_bIsTaxRefundState.
                if (GVar.ConfigDB.AddonTaxRefund && Properties.Settings.Default.POS_Van == (int)GVar.eVanType.Kicc_IC)
                {
                    Double _totalPrice = Double.Parse(txtTot.Text.Replace(",", ""));
                    win.m_sTaxRefundPrice = txtTaxRefund.Text;
                    win.m_bUseTRS = m_bIsTaxRefundState;
                    win.m_sTaxRefund_Country = m_sPassPortCountry;
                    win.m_sTaxRefund_Name = m_sPassPortName;
                    win.m_sTaxRefund_PassPort = m_sPassPortNumber;
                    win.m_sProdList = this.TaxRefund_MakeProdList();
                    win.m_sProdListTotal = this.TaxRefund_TotalQty();
                    win.m_dTaxPriceTotalList = this.m_dTaxPriceTotalList;
                    win.m_taxRefund_Code = this.m_taxRefund_Code;
                }
            #endregion

            // ShowDialog returns null or false when the dialog closes without confirming, and both
            // are treated as a cancelled payment.
            bool? r = win.ShowDialog();
            if (r == null || r == false)
            {
                // The sale stays open on cancel, so only the outstanding total is recomputed.
                CalTotalMisu();

                //결제 취소시 쿨에이젼트 취소요청
                if (GVar.ConfigDB.AddonTaxRefund && Properties.Settings.Default.POS_Van == (int)GVar.eVanType.Kicc_IC && m_taxRefund_Code != -1)
                    this.SendTaxRefund_KICC_Cancel(this.m_taxRefund_Code);

                return;
            }

            // Sales entered from the Android app get an extra master update through
            // PosCloseKeyUpdate before the screen is reset.
            if (m_iInputPath == (int)DataInputPath.ANDROID_APP)
            {
                m_dbMst.PosCloseKeyUpdate(MasterIndex);
            }
            // The finished master index is kept in mIBeforeMast before NewSale runs.
            mIBeforeMast = MasterIndex;
            NewSale();
            this.Focus();

            // Focus goes to the customer box or the input box, depending on
            // m_bIsFirstCursorCustomer.
            if (this.m_bIsFirstCursorCustomer == true)
            {
                this.fbCustomer.Focus();
            }
            else
            {
                txtInput.Focus();
            }
        }

        /// <summary>
        /// Recomputes sup_amt, vat, dc and tot_amt for one detail row after its qty or price
        /// changed, and always returns true. The amounts are first split from qty × price with no
        /// discount. When the changed column is "price", the price kind is worked out (PDA special
        /// price, multi price, event). Unless _bNoDCYn is true, a discount is then looked up and
        /// the amounts are recomputed with it.
        /// </summary>
        bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName, bool _bNoDCYn = false)
        {
            int _iCcode = this.fbCustomer.GetCodeToInt(0);
            int _pCode = (int)_dtRow["pcode"];
            double _qty = (double)_dtRow["qty"];
            double _price = (double)_dtRow["price"];
            // Undiscounted base amount. For example, qty 3 × price 1,500 = 4,500, which
            // GetAmtVatTot then splits by tax type and calculation mode with a discount of 0.
            double _supplyAmt0 = _qty * _price;
            TaxType _taxType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
            // The combo's selected index is cast straight to TaxCalculateType, so the combo items
            // must stay in the enum's order.
            TaxCalculateType _taxCalcType = (TaxCalculateType)cmbVattype.SelectedIndex;
            double _supplyAmtByTaxCalcType;
            double _vatAmtByTaxCalcType;
            double _totAmtByTaxCalcType;
            DbObject.FnPrice.GetAmtVatTot(_supplyAmt0, _taxType, _taxCalcType, out _supplyAmtByTaxCalcType, out _vatAmtByTaxCalcType, out _totAmtByTaxCalcType, 0, BizMode.BOTH);

            //우선 가격을 판별하고, 다음 할인인가격을 처리한다.

            bool _priceIsPDA = false;
            // These flags stay false for quantity edits, so a qty change never passes _priceIsPDA
            // = true to GetAllDiscount.
            bool _priceIsMulti = false;
            bool _priceIsEvent = false;

            //입력된 단가가 할인(PDA단가)전일경우
            if (_columnName == "price")
            {
                // The price counts as a PDA price only when it exactly equals the customer's
                // special price for the trade date.
                double _specialPrice = DbObject.FnPrice.GetSpecialPrice(GVar.Db, _pCode, _iCcode, BizMode.SALE, dtpTradeDate.DateTime, true);
                _priceIsPDA = (_price == _specialPrice);

                // spsaleprice, spbuyprice ,baseprice를 받아온다.
                string sql = "";
                // The product's buy, sale and base prices are read for one office. The office code
                // comes from the login user, or from m_iOcode when AddonUniqueSilver is on.
                sql += "SELECT p.buyprice, p.saleprice, p.baseprice FROM product_d AS p";
                sql += " WHERE";
                if (!GVar.ConfigDB.AddonUniqueSilver)
                {
                    sql += string.Format(" p.pcode = {0} AND p.ocode = {1}", _pCode, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    sql += string.Format(" p.pcode = {0} AND p.ocode = {1}", _pCode, m_iOcode);
                }
                DataTable dt =GVar.Db.GetDataTable(sql, true, false);
                double spbuyprice = 0;
                double spsaleprice = 0;
                double baseprice = 0;
                // If no product_d row is found, all three prices stay 0 and are passed on as 0.
                if (dt != null && dt.Rows.Count > 0)
                {
                    spbuyprice = Double.Parse(dt.Rows[0]["buyprice"].ToString());
                    spsaleprice = Double.Parse(dt.Rows[0]["saleprice"].ToString());
                    baseprice = Double.Parse(dt.Rows[0]["baseprice"].ToString());
                }
                // The return value is discarded. The next two lines read
                // DbObject.FnPrice.LastPriceKind to decide whether the price is a multi or event
                // price.
                DbObject.FnPrice.GetCustPrice(GVar.Db, _pCode, _iCcode, BizMode.SALE, GVar.LoginUser.OfficeCode, dtpTradeDate.DateTime, Convert.ToInt32(m_dtRowCust["price_no"].ToString()), spbuyprice, spsaleprice, baseprice, false, true);

                _priceIsMulti = DbObject.FnPrice.LastPriceKind == DbObject.FnPrice.PriceKind.MULTI;
                _priceIsEvent = DbObject.FnPrice.LastPriceKind == DbObject.FnPrice.PriceKind.EVENT;
            }


            double _saleDcRateSum = 0;
            string _sEventDcName = string.Empty;
            // With _bNoDCYn true, no discount is looked up, dc becomes 0 and the undiscounted
            // amounts from the start of the method are kept.
            if (_bNoDCYn == false)
            {
                // There are two discount routes: GetAllDiscount normally, or HanGetEventDc when
                // AddonHanForYu is on.
                if (GVar.ConfigDB.AddonHanForYu == false)
                {
                    //할인을 득.
                    bool _priceFromEvent;
                    //Perform 이벤트 할인
                    double _saleAllDiscount = DbObject.FnPrice.GetAllDiscount(GVar.Db,
                                                                                BizMode.SALE,
                                                                                dtpTradeDate.DateTime,
                                                                                _iCcode,
                                                                                _pCode,
                                                                                Convert.ToDouble(m_dtRowCust["dcrate"].ToString()),
                                                                                _qty,
                                                                                _price,
                                                                                _priceIsPDA,
                                                                                _totAmtByTaxCalcType,
                                                                                (m_DcFieldUse == false),
                                                                                out _priceFromEvent);



                    // When the discount result comes from an event, the row is only stamped with a
                    // price type, and only for price edits. _saleDcRateSum stays 0, so dc is
                    // written as 0 and the undiscounted amounts stand.
                    if (_priceFromEvent)
                    {
                        if (_columnName == "price")
                        {
                            if (_priceIsPDA)
                            {
                                DbObject.ProductTable.inputPriceType(_dtRow, (int)DbObject.ProductTable.PriceType.PDA, "", 0, BizMode.BOTH);

                            }
                            else if (_priceIsMulti)
                            {
                                // With g_iMPriceSelection equal to 1, the configured multi price
                                // number is used; otherwise the customer's price_no is used.
                                if (GVar.ConfigDB.g_iMPriceSelection == 1 )
                                {
                                    DbObject.ProductTable.inputPriceType(_dtRow, (int)DbObject.ProductTable.PriceType.Multi, "", GVar.ConfigDB.g_iMultiPriceNo, BizMode.SALE);
                                }
                                else
                                {
                                    DbObject.ProductTable.inputPriceType(_dtRow, (int)DbObject.ProductTable.PriceType.Multi, "", Convert.ToInt32(m_dtRowCust["price_no"].ToString()), BizMode.SALE);
                                }
                            }
                            else if (_priceIsEvent)
                            {
                                DbObject.ProductTable.inputPriceType(_dtRow, (int)DbObject.ProductTable.PriceType.Event, "", 0, BizMode.BOTH);

                            }
                            else
                            {
                                DbObject.ProductTable.inputPriceType(_dtRow, (int)DbObject.ProductTable.PriceType.Normal, "", 0, BizMode.BOTH);
                            }
                        }
                    }
                    else
                    {
                        // A nonzero discount recomputes the amounts from the base rounded to
                        // OptAmtDecNum decimals, rounding halves away from zero. With 0 decimals,
                        // 2.5 × 3 = 7.5 becomes 8 before the discount is applied.
                        _saleDcRateSum = _saleAllDiscount;
                        if (_saleDcRateSum != 0)
                        {
                            DbObject.FnPrice.GetAmtVatTot(Math.Round((_qty * _price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), _taxType, _taxCalcType, out _supplyAmtByTaxCalcType, out _vatAmtByTaxCalcType, out _totAmtByTaxCalcType, _saleDcRateSum, BizMode.BOTH);
                        }
                    }
                }
                else
                {
                    //이벤트 할인
                    int iOCode = (int)m_dtRowMst["ocode"];
                    // The HanForYu event discount is looked up by the master row's office code. It
                    // also returns the event name, which is stored in han_eventdc_name further
                    // down.
                    _saleDcRateSum = DbObject.FnPrice.HanGetEventDc(GVar.Db,
                                                                                _pCode,
                                                                                iOCode,
                                                                                _qty,
                                                                                dtpTradeDate.DateTime,
                                                                                _price,
                                                                                out _sEventDcName);

                    // A zero event discount keeps the undiscounted amounts computed at the start
                    // of the method.
                    if (_saleDcRateSum != 0)
                    {
                        DbObject.FnPrice.GetAmtVatTot(Math.Round((_qty * _price), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),_taxType, _taxCalcType, out _supplyAmtByTaxCalcType, out _vatAmtByTaxCalcType, out _totAmtByTaxCalcType, _saleDcRateSum, BizMode.BOTH);
                    }
                }
            }

            // The results are written back to the row. The total is then rounded with Math.Round's
            // default to-even midpoint rule, so 1,234.5 becomes 1,234 and 1,235.5 becomes 1,236.
            _dtRow["sup_amt"] = _supplyAmtByTaxCalcType;
            _dtRow["vat"] = _vatAmtByTaxCalcType;
            _dtRow["dc"] = _saleDcRateSum;
            //2017-08-19 - round 사용시 .5 이하면 내림하는것과 유사한 효과가 발생한다.
            _dtRow["tot_amt"] = Math.Round(_totAmtByTaxCalcType, 0);
            if (GVar.ConfigDB.AddonHanForYu == true)
            {
                _dtRow["han_eventdc_name"] = _sEventDcName;
            }
            return true;
        }


        #region 수정하면 안됨..
        /// <summary>
        /// Sums sup_amt, vat, dc, tot_amt and qty over the detail table into the total text boxes,
        /// then recomputes the misu total. An empty table leaves every sum at 0. In bundle-discount
        /// mode the boxes are always rewritten. Otherwise they are rewritten only when a sum
        /// differs from m_total.
        /// </summary>
        void AddSumGridSale()
        {
            string[] sumField = { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            double[] sumValue = new double[sumField.Length];

            string _strDcFilter = string.Empty;

            // Compute is skipped for an empty table, so all five sums stay 0 in that case.
            if (m_dtTableDet.Rows.Count > 0)
            {
                sumValue[0] = (double)m_dtTableDet.Compute("SUM(sup_amt)", string.Empty);
                sumValue[1] = (double)m_dtTableDet.Compute("SUM(vat)", string.Empty);
                sumValue[2] = (double)m_dtTableDet.Compute("SUM(dc)", string.Empty);
                sumValue[3] = (double)m_dtTableDet.Compute("SUM(tot_amt)", _strDcFilter);
                sumValue[4] = (double)m_dtTableDet.Compute("SUM(qty)", string.Empty);
                // When the quantity sum is 0, m_total is zeroed, so any nonzero money sum then
                // counts as a change in the comparison below.
                if (GMod.ConvertToDouble(sumValue[4]) == 0)
                {
                    Array.Clear(m_total, 0, m_total.Length);
                }
            }

            // In bundle mode dc is shown separately, and txtTotAmt shows tot_amt plus dc. For
            // example, sums of 9,000 total and 1,000 discount show 10,000 in txtTotAmt and 9,000
            // in txtTot.
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                txtTotDc.Text = string.Format("{0:#,##0.#####}", sumValue[2]);
                txtTotAmt.Text = string.Format("{0:#,##0.#####}", sumValue[3] + sumValue[2]);
                txtTotQty.Text = string.Format("{0:#,##0.#####}", sumValue[4]);
                txtTot.Text = string.Format("{0:#,##0.#####}", sumValue[3]);
            }
            else
            {
                // Each sum is compared with m_total at the same index: sup, vat, dc, tot, qty.
                double[] diffValue = new double[sumField.Length];
                bool is_changed = false;
                for (int i = 0; i < sumField.Length; i++)
                {
                    diffValue[i] = sumValue[i] - m_total[i];
                    if (diffValue[i] != 0)
                    {
                        is_changed = true;
                    }
                }
                // txtTotAmt and txtTot both show the tot_amt sum here, unlike the bundle branch.
                if (is_changed)
                {
                    txtTotDc.Text = string.Format("{0:#,##0.#####}", sumValue[2]);
                    txtTotAmt.Text = string.Format("{0:#,##0.#####}", sumValue[3]);
                    txtTotQty.Text = string.Format("{0:#,##0.#####}", sumValue[4]);
                    txtTot.Text = string.Format("{0:#,##0.#####}", sumValue[3]);
                }
                else
                {
                    // With no change, the boxes are reset to 0 only when there are no lines or the
                    // quantity sum is 0. The method then returns early, and CalTotalMisu runs only
                    // inside that reset.
                    if (m_dtTableDet.Rows.Count == 0 || GMod.ConvertToDouble(sumValue[4]) == 0)
                    {
                        txtTotDc.Text = string.Format("{0:#,##0.#####}", (0));
                        txtTotAmt.Text = string.Format("{0:#,##0.#####}", (0));
                        txtTotQty.Text = string.Format("{0:#,##0.#####}", (0));
                        txtTot.Text = string.Format("{0:#,##0.#####}", (0));
                        CalTotalMisu();
                    }
                    return;
                }
            }

            CalTotalMisu();
        }
#endregion





        /// <summary>
        /// Adds one to the focused line's quantity.
        /// </summary>
        private void btnPlus_Click(object sender, RoutedEventArgs e)
        {
            AddQty(1);
        }

        /// <summary>
        /// Subtracts one from the focused line's quantity. Reaching 0 or less triggers a delete
        /// only in bundle-discount mode.
        /// </summary>
        private void btnMinus_Click(object sender, RoutedEventArgs e)
        {
            AddQty(-1);
        }

        /// <summary>
        /// Adds _qty to the focused line's quantity, re-splits it into boxes and pieces, then saves
        /// it or recalculates it in memory. In bundle-discount mode it also deletes a normal line
        /// that falls to 0 or below, or runs the gift or bundle routine for the product.
        /// </summary>
        private void AddQty(double _qty)
        {
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06959);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            int oldRowHandle = dataGrid.View.FocusedRowHandle;
            // The grid may be sorted, so the focused row handle is mapped to the list index of
            // m_dtTableDet before the DataRow is taken.
            DataRow dtRow = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
            #region 로우방식일때 수정 삭제 사용못함
            // With AddonToolSmart and PosLimitFuntion, a change that would leave the quantity
            // below 0 is refused. For example, qty 0 with -1 is refused, while qty 1 with -1 is
            // allowed.
            if (GVar.ConfigDB.AddonToolSmart && (GVar.Auth.PosLimitFuntion && ((double)dtRow["qty"]) + _qty < 0))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                return;
            }
            #endregion

            // In bundle-discount mode, a line with pcode 1 and a bundle_midx is a generated
            // discount line, and its quantity cannot be changed by hand.
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                //수량 모드에서 우측할인의 수량은 수정 할 수 없음
                if (dtRow["pcode"].ToString() == "1" && dtRow["bundle_midx"].ToString() != "")
                {
                    MjLib.MsgBox.ShowError("할인내역은 수정할 수 없습니다.", "");
                    return;
                }
            }

            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (this.MasterIndex != -1)
                {
                    if (this.m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }

            // Must run before qty is written, because AddSumGridSale judges whether totals changed
            // by comparing against m_total.
            Setm_total();

            dtRow["qty"] = (double)dtRow["qty"] + _qty;
            
            //박스 수량 계산.->함수수정2014.03.11
            int _iPackQty = (int)dtRow["packqty"];
            double _iBox,_iPce;
            // box_qty and pce_qty are rederived from the new qty and the product's packqty so the
            // three columns stay consistent.
            GMod.CalculateQtyToBox((double)dtRow["qty"], _iPackQty, out  _iBox, out _iPce);
            dtRow["box_qty"] = _iBox;
            dtRow["pce_qty"] = _iPce;


            // A saved master takes the database path. On failure, RejectChanges restores the row's
            // qty, box_qty and pce_qty to their last accepted values.
            if (MasterIndex != -1)
            {
                //기존 거래문서에 신규 로우추가
                if (!UpdateDetail(dtRow, "qty"))
                {
                    dtRow.RejectChanges();
                    return;
                }
            }
            else
            {
                //상세db 수정하기
                CellValueChanged_QtyOrPrice(dtRow, "qty");
                // AcceptChanges makes the recalculated values the row's accepted state, which is
                // what later RejectChanges and Original reads fall back to.
                m_dtTableDet.AcceptChanges();

                //마스터db합계 수정
                AddSumGridSale();
            }


            txtInput.Text = "";
            txtInput.Focus();

            // When bSortChanged is set, focus is put back on the row handle that was focused
            // before the edit.
            if (bSortChanged == true)
            {
                dataGrid.View.FocusedRowHandle = oldRowHandle;
            }

            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                string strBundle = "";
                // An increase asks CheckBonusBundle for the product's event type, while a decrease
                // reuses the type already stored in the row's bundle column.
                if (_qty > 0)
                {
                    strBundle = CheckBonusBundle((int)dtRow["pcode"]);
                }
                else
                {
                    strBundle = dtRow["bundle"].ToString();
                }

                //묶음/사은품 삭제 일괄처리는 해주지 않는다.
                if (dtRow["bundle_midx"].ToString() == "" && GMod.ConvertToInt(dtRow["qty"]) <= 0)
                {
                    //변경후 수량이 0개 이하일때 
                    //삭제
                    if (MasterIndex != -1)
                    {
                        // A normal line that has dropped to 0 or below is removed: from the
                        // database when a master exists, or only from the grid table otherwise.
                        if (DeleteDetailPer() > 0)
                        {
                            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1 * 1000);
                            if (!m_isNewMaster)
                            {
                                UpdateMaster("data_updated");
                            }
                        }
                    }
                    else
                    {
                        DeleteDetailPerView();
                    }
                    // After a deletion, the gift and bundle routines below are skipped.
                    return;
                }

                //임시 제품 문서의 수량에 따른, 사은품/할인품 추가 루틴
                if (strBundle == "G")
                {
                    // "G" runs the gift routine with the change amount; "B" reruns the bundle
                    // discount for the product code.
                    DcEvent_Gift(dtRow, _qty);
                }
                else if (strBundle == "B")
                {
                    DcEvent_Bundle((int)dtRow["pcode"]);
                }
            }
        }

        /// <summary>
        /// Applies an entered quantity to the focused line. Depending on a user setting it either
        /// replaces the quantity or adds to it, then re-splits boxes and pieces, saves or
        /// recalculates, and reruns the bundle or gift routine in bundle-discount mode.
        /// </summary>
        private void SetQty(double _qty)
        {
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06959);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            #region 로우방식일때 수정 삭제 사용못함

            // The limit test looks at the entered value _qty, not at the quantity that results
            // after an add.
            if (GVar.ConfigDB.AddonToolSmart && (GVar.Auth.PosLimitFuntion && _qty < 0) )
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                txtInput.Focus();
                return;
            }

            #endregion

           

            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (this.MasterIndex != -1)
                {
                    if (this.m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }


            // The row is taken only after the guards pass, by mapping the focused handle to the
            // table's list index.
            DataRow dtRow = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            Setm_total();

            // With the add setting on, an entered 3 on a line of 2 gives 5; with it off, the line
            // becomes 3.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_수량변경수량추가", false.ToString()) == true.ToString())
            {
                double _beforeQty = GMod.ConvertToDouble(dtRow["qty"]);
                double _afterQty = _beforeQty + _qty;

                dtRow["qty"] = _afterQty;
            }
            else
            {
                dtRow["qty"] = _qty;
            }
            

            //박스 수량 계산.->함수수정2014.03.11
            int _iPackQty = (int)dtRow["packqty"];
            double _iBox, _iPce;
            GMod.CalculateQtyToBox((double)dtRow["qty"], _iPackQty, out  _iBox, out _iPce);
            dtRow["box_qty"] = _iBox;
            dtRow["pce_qty"] = _iPce;

            if (MasterIndex != -1)
            {
                if (!UpdateDetail(dtRow, "qty"))
                {
                    dtRow.RejectChanges();
                    return;
                }
                // After a successful save, stock is refreshed for the row's pcode and scode.
                SetStockQnt((int)dtRow["pcode"], (int)dtRow["scode"]);
            }
            else
            {
                //상세db 수정하기
                CellValueChanged_QtyOrPrice(dtRow, "qty");
                m_dtTableDet.AcceptChanges();

                //마스터db합계 수정
                AddSumGridSale();
            }

            //묶음 할인 문서 체크
            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                // As in AddQty, bundle and gift handling runs after the quantity is written, so
                // it sees the new quantity.
                string _strBundle = CheckBonusBundle((int)dtRow["pcode"]);
                if (_strBundle == "B")
                {
                    DcEvent_Bundle((int)dtRow["pcode"]);
                }
                else if (_strBundle == "G")
                {
                    // The gift routine receives the entered value _qty, which matches the
                    // resulting quantity only when the add setting is off.
                    DcEvent_Gift(dtRow, _qty);
                }
            }

            txtInput.Text = "";
            txtInput.Focus();
        }

        /// <summary>
        /// The remarks combo chooses where the text goes: index 0 writes the master's remarks, and
        /// any other index writes the focused detail line's remarks.
        /// </summary>
        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (cmbRemarks.SelectedIndex == 0)
                UpdateMasterCommonTextBox(txtRemarks, "remarks");
            else
                UpdateDetailCommonTextBox(txtRemarks, "remarks");
        }

        /// <summary>
        /// Writes one text box into a master field, but only when the box was edited and
        /// m_isRefreshMaster is false. An unsaved master is updated in memory through
        /// CellValueChanged_Remarks. A saved one goes through UpdateMaster, and on failure the box
        /// is reset to the field's Original value. IsModified is cleared only after a successful
        /// write.
        /// </summary>
        bool UpdateMasterCommonTextBox(MjTextBox _txtBox, string _field)
        {
            if (_txtBox.IsModified == true && m_isRefreshMaster == false)
            {
                //변동사항 확인
                if (!DbObject.TableBase.ChangedAssign(m_dtRowMst, _field, _txtBox.Text))
                {
                    // When ChangedAssign returns false the method ends with true and IsModified is
                    // left as it was.
                    return true;
                }
                if (string.IsNullOrEmpty(m_dtRowMst["midx"].ToString()) || MasterIndex == -1)
                {
                    //마스터에 문서키가 공백일때
                    //마스터 db 필드 수정하기
                    if (!CellValueChanged_Remarks(m_dtRowMst))
                    {
                        return false;
                    }
                    _txtBox.IsModified = false;
                }
                else
                {
                    //기존 거래문서에 수정
                    if (!UpdateMaster(_field))
                    {
                        // The Original version holds the value from the last AcceptChanges, which
                        // puts the box back to what is stored.
                        _txtBox.Text = m_dtRowMst[_field, DataRowVersion.Original].ToString();
                        return false;
                    }
                    _txtBox.IsModified = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Detail version of the text box write. It targets the focused grid line and returns false
        /// when there are no lines. A line whose midx is empty or "-1" is updated in memory, and
        /// any other line goes through UpdateDetail.
        /// </summary>
        bool UpdateDetailCommonTextBox(MjTextBox _txtBox, string _field)
        {
            //상세db 자료 갯수 확인
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                return false;
            }

            //데이터 수정subtable1
            DataRow dtRow = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            if (_txtBox.IsModified == true)
            {

                if (!DbObject.TableBase.ChangedAssign(dtRow, _field, _txtBox.Text))
                {
                    return true;
                }

                if (string.IsNullOrEmpty(dtRow["midx"].ToString()) || dtRow["midx"].ToString() == "-1")
                {
                    //상세에 문서키가 공백일때
                    //상세db 수정하기
                    if (!CellValueChanged_Remarks(dtRow))
                    {
                        return false;
                    }
                    _txtBox.IsModified = false;
                }
                else
                {
                    //기존 거래문서에 수정
                    if (!UpdateDetail(dtRow, _field))
                    {
                        // On a failed database update the box shows the row's Original value
                        // again, and IsModified stays set.
                        _txtBox.Text = dtRow[_field, DataRowVersion.Original].ToString();
                        return false;
                    }
                    _txtBox.IsModified = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the focused line after the confirmation and in-progress checks. In
        /// bundle-discount mode, a line tied to a bundle (bundle_midx set) is not deleted directly.
        /// Its qty is set to 0 and the bundle or gift routine is rerun instead. A generated
        /// discount line (pcode 1) cannot be deleted at all.
        /// </summary>
        private void btnDelRow_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Focus();
                return;
            }

            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                // GetRow returns the DataRowView behind the focused handle, so the check works in
                // sorted order too.
                System.Data.DataRowView drSelRow = this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle) as System.Data.DataRowView;
                if (drSelRow["pcode"].ToString() == "1" && drSelRow["bundle_midx"].ToString() != "")
                {
                    MjLib.MsgBox.ShowError("할인내역은 삭제할 수 없습니다.", "");
                    return;
                }
            }

            // The question is shown only when the skip-confirmation setting is off, because &&
            // short-circuits. Answering No cancels the delete.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_삭제시묻지않기", false.ToString())
                == false.ToString() && MsgBox.ShowYesNo(this, Properties.Resources.Str06960 + "\n\n" + Properties.Resources.Str06961
                , Properties.Resources.Str04968, false) == MessageBoxResult.No)
            {
                txtInput.Focus();
                return;
            }

            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (this.MasterIndex != -1)
                {
                    if (this.m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }

            if (GVar.ConfigDB.AddonBundleDisCount == true)
            {
                DataRow dtRow = (this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle) as System.Data.DataRowView).Row;
                if (dtRow["bundle_midx"].ToString() != "")
                {
                    // Setting qty to 0 before rerunning the bundle or gift routine lets that
                    // routine recompute the event lines without this line.
                    dtRow["qty"] = 0;
                    if (dtRow["bundle"].ToString() == "B")
                    {
                        DcEvent_Bundle((int)dtRow["pcode"]);
                    }
                    else
                    {
                        DcEvent_Gift(dtRow, 0);
                    }
                }
                else
                {

                    if (MasterIndex != -1)
                    {
                        // If any receive row references this master as dealidx, the line is not
                        // deleted; the new-sale button is clicked instead.
                        if (GVar.Db.GetRowCount("receive", string.Format("dealidx = {0}", MasterIndex), false) > 0)
                        {
                            Modules.ControlsUtil.PerformClick(btnNewSale);
                        }
                        else if (DeleteDetailPer() > 0)
                        {
                            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1 * 1000);
                            // UpdateMaster("data_updated") runs after a delete only when
                            // m_isNewMaster is false.
                            if (!m_isNewMaster)
                            {
                                UpdateMaster("data_updated");
                            }
                        }
                    }
                    else
                    {
                        DeleteDetailPerView();
                    }
                }
            }
            else
            {
                // Without bundle-discount mode, the delete follows the same saved or unsaved split
                // as the normal-line branch above.
                if (MasterIndex != -1)
                {
                    if (GVar.Db.GetRowCount("receive", string.Format("dealidx = {0}", MasterIndex), false) > 0)
                    {
                        Modules.ControlsUtil.PerformClick(btnNewSale);
                    }
                    else if (DeleteDetailPer() > 0)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1 * 1000);
                        if (!m_isNewMaster)
                        {
                            UpdateMaster("data_updated");
                        }
                    }
                }
                else
                {
                    DeleteDetailPerView();
                }
            }
            txtInput.Focus();
        }

        /// <summary>
        /// Deletes every line after confirmation and the in-progress check. A saved master goes
        /// through DeleteDetailTotal_New and is then marked "data_updated" when m_isNewMaster is
        /// false; unsaved lines are removed from the grid table only. Unlike the single-line
        /// delete, there is no receive check here.
        /// </summary>
        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
            {
                txtInput.Focus();
                return;
            }

            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_삭제시묻지않기", false.ToString()) == false.ToString() && MsgBox.ShowYesNo(this, Properties.Resources.Str06962 + "\n\n" + Properties.Resources.Str06961, Properties.Resources.Str04968, false) == MessageBoxResult.No)
            {
                txtInput.Focus();
                return;
            }

            // 매출처리 진행중 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (this.MasterIndex != -1)
                {
                    if (this.m_dbMst.IsValidChanged_SignupIng(MasterIndex) == false)
                    {
                        MjLib.MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                        txtInput.Focus();
                        return;
                    }
                }
            }
            if (MasterIndex != -1)
            {
                // The success message and master update run only when DeleteDetailTotal_New
                // reports more than 0.
                if (DeleteDetailTotal_New(false, false) > 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1 * 1000);
                    if (!m_isNewMaster)
                    {
                        UpdateMaster("data_updated");
                    }
                }
            }
            else
            {
                DeleteDetailTotalView();
            }
            txtInput.Focus();
        }

        /// <summary>
        /// Removes the focused line from the in-memory table by its KeyField2 value and refreshes
        /// the totals; nothing is written to the database.
        /// </summary>
        void DeleteDetailPerView()
        {
            System.Data.DataRowView drSelRow = this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle) as System.Data.DataRowView;

            GVar.Db.DataRowDelete(m_dtTableDet, drSelRow[m_dbDet.KeyField2].ToString());
            AddSumGridSale();
        }

        /// <summary>
        /// Removes every line from the in-memory table with a progress dialog, then refreshes the
        /// totals. All keys are collected first, because each DataRowDelete changes Rows.Count and
        /// the row positions the loop would index by.
        /// </summary>
        void DeleteDetailTotalView()
        {

            string[] _sDetIDs = new string[m_dtTableDet.Rows.Count];

            Int32 iDetCount = 0;
            for (int iCont = 0; iCont < m_dtTableDet.Rows.Count; iCont++)
            {
                // The loop counter is passed to GetRow as a row handle, so keys are collected in
                // grid order.
                System.Data.DataRowView drSelRow = this.dataGrid.GetRow(iCont) as System.Data.DataRowView;

                _sDetIDs[iDetCount++] = drSelRow[this.m_dbDet.KeyField2].ToString();
            }


            progWin = new ProgressDialog();
            // The progress maximum is the line count taken before any delete, matching the one
            // Increase per key that follows.
            progWin.Show(this, Properties.Resources.Str06963, this.m_dtTableDet.Rows.Count);

            for (int i = 0; i < _sDetIDs.Length; i++)
            {
                GVar.Db.DataRowDelete(this.m_dtTableDet, _sDetIDs[i]);
                progWin.Increase();
            }

            progWin.Close();

            // With the table emptied, AddSumGridSale sees 0 lines and resets or keeps the totals
            // according to m_total.
            AddSumGridSale();
        }
    }
}
