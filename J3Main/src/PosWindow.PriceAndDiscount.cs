/*
 * Adds scanned products to the point-of-sale detail table and changes the unit price, discount or
 * tax type of its lines. Button handlers and grid events call the Proc_ routines. These read the
 * operator's entry from txtInput and check it against closed data, an empty table and an addon's
 * in-progress-sale rule. They then hand each row to CngPrice, CngDC or CngTaxType. Those three
 * write the row, rerun the matching CellValueChanged_ recalculation, and finish the same way:
 * persist through UpdateDetail when MasterIndex is not -1, otherwise accept the table and
 * recompute totals with AddSumGridSale.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;

namespace J3Main
{
    public partial class PosWindow
    {
        /*
            [이벤트 처리기]
        */

        #region 버튼의 이벤트
        #region 상품/물품 입력 처리
        private void InputProd_Pos(string sCode)
        {
            // Holds the customer code read below, which the first-sale check uses.
            int i;
            // Stays -1 unless the single-line option finds an existing row for this product.
            int iFindRow = -1;

            string sSql = string.Empty;

            long lCode;
            // A code that is not a whole number is ignored without a message. Both numbers later
            // placed in the SQL text come from numeric values.
            if (!long.TryParse(sCode, out lCode))
            {
                return;
            }

            sSql = " SELECT ";
            sSql += " a.*, b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice, ";
            sSql += " b.sale_charge_code, b.pointrate, b.data_updated, b.data_updater, c.lv,";
            // The constant qty and jqty columns give the fetched row zero quantities; InputProduct
            // fills the real values when it copies the row into the sale.
            sSql += " d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name ";
            sSql += ", e.name AS maker_code_name";
            sSql += " FROM product_m as a ";
            sSql += " INNER JOIN product_d b ON a.code = b.pcode ";
            sSql += " INNER JOIN product_category c on a.prod_cate_code = c.code ";
            sSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " h on (a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h") + ") ";
            sSql += " INNER JOIN product_maker AS e ON a.maker_code = e.code";
            sSql += " LEFT JOIN customers d on b.cust_buy_code_d = d.code ";
            sSql += " WHERE ";
            sSql += " b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += " and a.code = " + lCode.ToString();

            // Kept in a field rather than a local, so the fetched product row outlives this call.
            m_prodFindedTable = GVar.Db.GetDataTable(sSql, true, false);

            // The customer code is read fresh on each scan because the customer box can change
            // between scans.
            i = fbCustomer.GetCodeToInt(0); //in case customer code changed..

            // An unknown product code falls through with no message and no new line.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // With the single-line option on, a repeat scan raises the quantity of the
                // existing line instead of adding a second one.
                if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
                {
                    //상품을 찾는다.
                    if (m_dtTableDet.Rows.Count > 0)
                    {
                        iFindRow = ProdFindRow(m_prodFindedTable.Rows[0]);
                    }
                }

                if (GVar.ConfigPC.GetValue("매출시첫거래상품알림", "False") == "True")
                {
                    // The notice appears only for the first scan of this product in the current
                    // sale, and only if the database reports no earlier sale of it to this
                    // customer.
                    if ((m_dtTableDet.Select(" pcode = " + m_prodFindedTable.Rows[0]["pcode"].ToString()).Length == 0) && m_dbDet.IsFirstSalesProduct(i, GMod.ConvertToInt(m_prodFindedTable.Rows[0]["pcode"].ToString())))
                    {
                        MsgBox.ShowInformation(string.Format(CallaVel.Properties.Resources.Str06776, m_prodFindedTable.Rows[0]["name"]) + string.Format(CallaVel.Properties.Resources.Str06777, CallaVel.Properties.Resources.Str00352, CallaVel.Properties.Resources.Str06775), "");
                    }
                }

                if (iFindRow > -1)    //상품기존재
                {
                    // Focusing the matched row first matters because AddQty acts on the grid's
                    // focused line.
                    dataview.MoveFocusedRow(iFindRow);
                    dataGrid.SelectedItem = dataGrid.GetRowByListIndex(iFindRow);
                    AddQty(1);
                    return;
                }

                // A new line is appended, and the grid plus the optional second view m_WinView
                // move to it. InputProduct then fills the focused last row from the fetched
                // product and AddSumGridSale refreshes totals.
                AddNewRow();
                dataview.MoveLastRow();
                if (m_WinView != null)
                {
                    m_WinView.dataview.MoveLastRow();
                }
                dataGrid.SelectedItem = dataGrid.GetRowByListIndex(m_dtTableDet.Rows.Count - 1);
                InputProduct(dataGrid.View.FocusedRowHandle, m_prodFindedTable.Rows[0], true);

                AddSumGridSale();
            }
        }
        #endregion

        /// <summary>
        /// Returns the list index of the first sale line whose pcode and pname match the product
        /// row's code and name, or -1 if none does. In scale-barcode mode a line counts only if its
        /// price equals m_dScalePrice, so two weighings priced 1200 and 1500 stay as separate
        /// lines.
        /// </summary>
        private int ProdFindRow(DataRow _ProdFindRowT, bool _bScaleBarcode = false)
        {
            int iFindRow = -1;

            for (int iNdx = 0; iNdx < m_dtTableDet.Rows.Count; iNdx++)
            {
                DataRow dr = m_dtTableDet.Rows[iNdx];
                if (_ProdFindRowT["code"].ToString() == dr["pcode"].ToString() &&
                    _ProdFindRowT["name"].ToString() == dr["pname"].ToString() )
                {
                    if (_bScaleBarcode)
                    {
                        double _dPrice = GMod.ConvertToDouble(dr["price"].ToString());
                        
                        if (m_dScalePrice != _dPrice)
                        {
                            // A price mismatch skips this row, and the search goes on to later
                            // rows.
                            continue;
                        }
                        else
                        {

                            iFindRow = iNdx;
                            break;
                        }
                    }
                    else
                    {
                        iFindRow = iNdx;
                        break;
                    }
                    
                    
                }
            }
            return iFindRow;
        }
        
        #region ## Bundle 버튼들  ##
        /// <summary>
        /// Amount-per-line discount button: mode 2 is a fixed amount. When the discount field is in
        /// use (m_DcFieldUse), the amount goes into the dc column. Otherwise it lowers the unit
        /// price itself.
        /// </summary>
        private void btnDCPct_M_Piece_Click(object sender, RoutedEventArgs e)
        {
            // The bundle guard runs only with the bundle-discount addon on and at least one line
            // present. The focused row is mapped through GetListIndexByRowHandle because grid row
            // handles are not table indexes.
            if (GVar.ConfigDB.AddonBundleDisCount && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
                //행사단품 확인
                CheckSetBundleRow(dr);
                if (dr["bundle_midx"].ToString() != "")
                {
                    MsgBox.ShowError("행사할인이 적용된 상품은 할인액을 입력할 수 없습니다.");
                    return;
                }
            }

            if (m_DcFieldUse)
                Proc_DcEdit(2);
            else
                Proc_PriceEdit(2, false, false);
        }

        /// <summary>
        /// Percent-per-line discount button: same guard as the amount button, but mode 1 treats the
        /// entry as a percentage.
        /// </summary>
        private void btnDCPct_P_Piece_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonBundleDisCount && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
                //행사단품 확인
                CheckSetBundleRow(dr);
                if (dr["bundle_midx"].ToString() != "")
                {
                    MsgBox.ShowError("행사할인이 적용된 상품은 할인액을 입력할 수 없습니다.");
                    return;
                }
            }

            if (m_DcFieldUse)
                Proc_DcEdit(1);
            else
                Proc_PriceEdit(1, false, false);
        }

        /// <summary>
        /// Whole-sale discount button. It has no focused-row bundle guard; the percentage path
        /// inside Proc_PriceDCAll skips bundle lines on its own.
        /// </summary>
        private void btnDCPct_P_Total_Click(object sender, RoutedEventArgs e)
        {
            Proc_PriceDCAll();
        }
        #endregion


        // 할인액 수정 버튼을 클릭했을 때 
        private void btnPriceCng_Click(object sender, RoutedEventArgs e)
        {
            // Direct price change (mode 0) is refused on promotion lines, like the discount
            // buttons.
            if (GVar.ConfigDB.AddonBundleDisCount && m_dtTableDet != null && m_dtTableDet.Rows.Count > 0)
            {
                DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];
                //행사단품 확인
                CheckSetBundleRow(dr);
                if (GVar.ConfigDB.AddonBundleDisCount && dr["bundle_midx"].ToString() != "")
                {
                    MsgBox.ShowError("행사할인이 적용된 상품은 단가를 변경할 수 없습니다.");
                    return;
                }
            }
            // The two flags are swapped by this option. When it is set, the automatic discount
            // recalculation still runs but the price-change recalculation is told not to compute a
            // discount. When it is clear, ReCalcDiscount is skipped and the dc column keeps its
            // value.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_단가변경시할인계산안함", false.ToString()) == true.ToString())
            {
                Proc_PriceEdit(0, false, true);
            }
            else
            {
                Proc_PriceEdit(0, true, false);
            }
        }



        // 할인금액을 수정
        private void Proc_DcEdit(int _iMode)
        {
            // Mode 0 means a price change, which this routine does not handle, so only 1 (percent)
            // and 2 (amount) go further.
            if (_iMode == 0) { return; }

            string sValue = string.Empty;
            string sEdit = string.Empty;
            double dblQnt = 0d;
            double dblVal = 0d;
            // The discount basis comes from user config: 0 works from qty × price, 1 works from
            // the line total sup_amt + vat and adds to the existing dc, and 2 asks the operator
            // each time. A non-numeric stored value makes int.Parse throw.
            int iDc = int.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_할인기준", "0"));    //0:단가별, 1
            double dblOldDc = 0d;

            sValue = txtInput.Text;
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return;
            }

            if (sValue == "")
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str06966, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            if (GMod.IsValidateNumber(sValue) == false)
            {
                MessageBox.Show(Properties.Resources.Str06965, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            //행이 없으면 리턴
            if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count == 0)
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str06967);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // 사용자 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                // Only a saved sale (MasterIndex not -1) is checked. A sale still in progress
                // blocks edits.
                if (MasterIndex != -1 && !m_dbMst.IsValidChanged_SignupIng(MasterIndex))
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    txtInput.Focus();
                    return;
                }
            }
            //-----------------
            if (_iMode == 1 && iDc == 2)
            {
                //%할인 기준
                if (MessageBox.Show("%할인기준선택\n\n단가기준[단가에 할인적용]-(기존할인미적용)\n선택은 [예]\n\n합계기준[총합계에 할인적용]-(기존할인중복할인)\n선택은 [아니오]", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    iDc = 0;
                }
                else
                {
                    iDc = 1;
                }
            }

            dblVal = double.Parse(txtInput.Text.ToString());

            DataRow dr = m_dtTableDet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            //단가에 할인적용 
            if (iDc == 0)
            {
                // On the unit-price basis the base is qty × price, and the line is first labelled
                // as an amount discount. For example qty 2 at 1500 gives a base of 3000.
                dblQnt = double.Parse(dr["qty"].ToString()) * double.Parse(dr["price"].ToString());
                ProductTable.inputPriceType(dr, 5, dblVal.ToString() + "원 할인", 0);
            }
            else
            {
                // On the total basis the base is the line's sup_amt plus vat.
                dblQnt = double.Parse(dr["sup_amt"].ToString()) + double.Parse(dr["vat"].ToString());
            }



            if (_iMode == 1)
            {
                // The percent becomes an amount rounded to a whole number. For example a 3000 base
                // at 10 gives 300. On the total basis the old dc is then added, so 300 on top of
                // an existing 200 gives 500. On the unit-price basis the label is replaced with
                // the percent text.
                dblVal = (double)Math.Round(dblQnt * (dblVal / 100d));
                dblOldDc = (double)dr["dc"];
                if (iDc == 1)
                {
                    dblVal = dblVal + dblOldDc;
                }
                else if (iDc == 0)
                {
                    ProductTable.inputPriceType(dr, 5, dblVal.ToString() + "% 할인", 0);
                }


            }

            // In amount mode dblVal is still the raw entry, so it becomes the dc value unchanged.
            CngDC(dr, dblVal);

            FloatMsg.Show(CallaVel.Properties.Resources.Str06968, this, false, 1000);
            txtInput.Text = "";
        }

        /// <summary>
        /// Writes a discount amount into one line and then recalculates and saves it.
        /// </summary>
        private void CngDC(DataRow _dRow, double _dDc)
        {
            _dRow["dc"] = _dDc;

            if (GVar.ConfigDB.AddonHanForYu)
            {
                _dRow["han_eventdc_name"] = "";
            }
            // The new dc is accepted before CellValueChanged_DC recalculates the line from it.
            _dRow.AcceptChanges();

            CellValueChanged_DC(_dRow);
            // A saved sale is written back through UpdateDetail, and a failed write rejects the
            // row's pending changes. An unsaved sale just accepts the table and recomputes totals
            // here.
            if (MasterIndex != -1)
            {
                if (!UpdateDetail(_dRow))
                {
                    _dRow.RejectChanges();
                    return;
                }
            }
            else
            {
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }


            return;
        }

        /// <summary>
        /// Returns whether the integer part of a numeric string has at most iLengh characters once
        /// commas are removed. For example "1,234,567.89" becomes "1234567", 7 characters. A
        /// leading minus sign counts toward the length.
        /// </summary>
        private bool IsValidCaseRange(string sValue, int iLengh)
        {
            string sTempValue;
            sTempValue = sValue;

            // The cut happens only when a dot sits after the first character. A string like ".5"
            // keeps its whole text.
            if (sValue.IndexOf(".") > 0)
            {
                sTempValue = sValue.Substring(0, sValue.IndexOf("."));
            }

            sTempValue = sTempValue.Replace(",", "");

            if (sTempValue.Length > iLengh)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the entry to the focused line's unit price. Mode 1 is a percent off, mode 2 an
        /// amount off, and any other mode sets a new price. Each mode reduces to a new absolute
        /// price in sEdit, and CngPrice then receives the difference from the old price.
        /// </summary>
        private void Proc_PriceEdit(int _iMode, bool _bSkipAutoDC = false, bool _bNoDCYn = false)
        {
            string sValue = string.Empty;
            string sEdit  = string.Empty;
            double dblQuantity = 0d;
            double dblOldValue = 0d;
            double dblValue = 0d;
            double dblVal = 0d;
            bool bSpecialHit = false;

            sValue = txtInput.Text;
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return;
            }

            if (sValue == "")
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str06969, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            if (GMod.IsValidateNumber(sValue) == false)
            {
                MessageBox.Show(Properties.Resources.Str06965, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            // Up to 12 integer digits are accepted, which matches the range shown in the message.
            if (IsValidCaseRange(sValue, 12) == false)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str03987, Properties.Resources.Str00087, "-999999999999.0", "999999999999.0", sValue), Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            //행이 없으면 리턴
            if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count == 0)
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str06970);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // 사용자 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (MasterIndex != -1 && !m_dbMst.IsValidChanged_SignupIng(MasterIndex))
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    txtInput.Focus();
                    return;
                }
            }
            //-----------------


            DataRow dr = this.m_dtTableDet.Rows[this.dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            // The current unit price is the base for both discount modes and for the difference
            // passed to CngPrice.
            dblOldValue = double.Parse(dr["price"].ToString());		//원단가
            if (_iMode == 1)	//% 할인...
            {
                dblVal = double.Parse(sValue);
                // A zero percent is rejected rather than applied as a no-op.
                if (dblVal == 0)
                {
                    MessageBox.Show(CallaVel.Properties.Resources.Str06971);
                    txtInput.Focus();
                    return;
                }

                //단가할인 
                double dblDcValue = Math.Round(dblOldValue * (dblVal / 100d), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                dblDcValue = FnPrice.DiscountRoundUpDown(dblDcValue);
                sEdit = (dblOldValue - dblDcValue).ToString();

                ProductTable.inputPriceType(dr, 5, dblVal.ToString() + "% 할인", 0);
            }
            else if (_iMode == 2)
            {
                dblVal = double.Parse(sValue);
                if (dblVal == 0)
                {
                    MessageBox.Show(CallaVel.Properties.Resources.Str06972);
                    txtInput.Focus();
                    return;
                }

                // Amount mode just subtracts: 200 off a price of 1000 gives 800.
                sEdit = (dblOldValue - dblVal).ToString();
                ProductTable.inputPriceType(dr, 5, dblVal.ToString() + "원 할인", 0);
            }
            else // 단가 변경
            {
                // In split-price mode the entered value is treated as the line total and divided
                // by the absolute quantity. For example, 3000 over qty 3 gives 1000. With qty 0,
                // the entered value is used as the unit price.
                if (m_bSplitPrice == true)
                {
                    // The absolute value keeps a return line's negative quantity from flipping the
                    // price sign. txtInput is rewritten with the per-unit result so the operator
                    // sees what was applied.
                    dblQuantity = Math.Abs((double)dr["qty"]);
                    if (dblQuantity != 0)
                    {
                        sEdit = (double.Parse(sValue) / dblQuantity).ToString();	//입력단가
                        txtInput.Text = sEdit;
                    }
                    else
                    {
                        sEdit = sValue;
                    }
                }
                else
                {
                    sEdit = sValue;
                }
                // A direct price entry marks the line with price type 0 and no label.
                ProductTable.inputPriceType(dr, 0, "");
            }

            // The typed text must match itself rounded up to OptPriceDecNum decimals, compared as
            // strings. With 0 decimals "1500" passes and "1500.5" fails because it rounds up to
            // "1501". Settings above 4 skip the check. The check uses sValue, the typed text, not
            // the split result in sEdit.
            switch (GVar.ConfigDB.OptPriceDecNum)
            {
                case 0:
                    if (sValue != Math.Ceiling(double.Parse(sValue)).ToString())
                    {
                        MessageBox.Show(CallaVel.Properties.Resources.Str06347, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 1:
                    if (sValue != (Math.Ceiling(double.Parse(sValue) * 10) / 10).ToString())
                    {
                        MessageBox.Show(CallaVel.Properties.Resources.Str06347, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 2:
                    if (sValue != (Math.Ceiling(double.Parse(sValue) * 100) / 100).ToString())
                    {
                        MessageBox.Show(CallaVel.Properties.Resources.Str06347, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 3:
                    if (sValue != (Math.Ceiling(double.Parse(sValue) * 1000) / 1000).ToString())
                    {
                        MessageBox.Show(CallaVel.Properties.Resources.Str06347, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                case 4:
                    if (sValue != (Math.Ceiling(double.Parse(sValue) * 10000) / 10000).ToString())
                    {
                        MessageBox.Show(CallaVel.Properties.Resources.Str06347, Properties.Resources.Str01055);
                        txtInput.Focus();
                        return;
                    }
                    break;
                default:
                    break;
            }

            dblValue = double.Parse(sEdit);

            // With this addon and the POS-limit permission, a resulting price below zero is
            // refused before anything is written.
            if (GVar.ConfigDB.AddonToolSmart && GVar.Auth.PosLimitFuntion && dblValue < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str03672, GMod.GetApplicationProductName());
                txtInput.Focus();
                return;
            }

            // CngPrice takes a difference, not a price. For example an old price of 1000 and a new
            // value of 850 pass -150.
            CngPrice(dr, dblValue - dblOldValue, _bSkipAutoDC, _bNoDCYn);
            FloatMsg.Show(CallaVel.Properties.Resources.Str06973, this, false, 1000);
            txtInput.Text = "";

            if (GVar.ConfigDB.OptUseSpecialPrice)
            {
                // Product code 1 never offers the special-price prompt. The prompt also needs the
                // option that suppresses it to be off, and either the special-price restriction
                // setting to be "0" or the admin user to be signed in.
                if (int.Parse(dr["pcode"].ToString()) != 1)
                {
                    if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_특별단가저장묻지않기", false.ToString()) == false.ToString())
                    {
                        string msg = string.Empty;
                        msg = Properties.Resources.Str04072;

                        if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                        {
                            if (GVar.ConfigDB.AddonMarsaYn)
                            {
                                // In this addon variant a zero price is never offered as a special
                                // price. The other branch offers it for any value.
                                if (dblValue != 0 && MsgBox.ShowYesNo(this, msg, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                                {
                                    // The price is stored as a special price for this product and
                                    // the current customer. Line type 2 is set whenever the
                                    // operator answers yes, even if the save reports failure.
                                    if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, dblValue, int.Parse(dr["pcode"].ToString()), int.Parse(fbCustomer.Code.ToString()), BizMode.SALE))
                                    {
                                        bSpecialHit = true;
                                    }
                                    ProductTable.inputPriceType(dr, 2, "");
                                }
                            }
                            else
                            {
                                if (MsgBox.ShowYesNo(this, msg, Properties.Resources.Str02113, true) == MessageBoxResult.Yes)
                                {
                                    if (SpecialpriceTable.SaveSpecialPrice(GVar.Db, dblValue, int.Parse(dr["pcode"].ToString()), int.Parse(fbCustomer.Code.ToString()), BizMode.SALE))
                                    {
                                        bSpecialHit = true;
                                    }
                                    ProductTable.inputPriceType(dr, 2, "");
                                }
                            }
                        }
                    }
                }
            }

            // When the base-price option is on, the new price also becomes the product's base sale
            // price. The extra option skips this whenever a special price was just saved.
            if (GVar.ConfigDB.OptCngBasicUnit_Sale &&
                !(GVar.ConfigDB.OptCngBasicUnit_Special_SaleExt && bSpecialHit))
            {
                ProductTable.SaveBasePrice(GVar.Db, dblValue, int.Parse(dr["pcode"].ToString()), BizMode.SALE);
                ProductTable.inputPriceType(dr, 1, "");
            }

            bSpecialHit = false;

            txtInput.Text = "";
            txtInput.Focus();
            return;
        }

        /// <summary>
        /// Shifts a line's unit price by _dAddPri, recalculates it, and persists it. For example a
        /// price of 1000 with -100 becomes 900.
        /// </summary>
        private void CngPrice(DataRow _dRow, double _dAddPri, bool _bSkipAutoDC = false, bool _bNoDCYn = false)
        {
            double dblQuantity = 0d, dblOldPri = 0;
            // The direct cast requires the price column to hold a double. A null or other boxed
            // type throws here.
            dblOldPri = (double)_dRow["price"];

            _dRow["price"] = dblOldPri + _dAddPri;

            _dRow.AcceptChanges();

            // The price recalculation runs before ReCalcDiscount, so any new dc is computed from
            // the updated price.
            CellValueChanged_QtyOrPrice(_dRow, "price", _bNoDCYn);

            // Callers pass true here for the whole-sale paths and for the default direct price
            // change, which leaves the existing dc untouched.
            if (!_bSkipAutoDC)	// 자동적으로 할인율 다시 계산..
            {
                dblQuantity = (double)_dRow["qty"];
                ReCalcDiscount(_dRow, dblQuantity);
            }

            // Persistence follows the same split as CngDC: UpdateDetail for a saved sale, with
            // changes rejected on failure, otherwise local accept and totals.
            if (MasterIndex != -1)
            {
                if (!UpdateDetail(_dRow))
                {
                    _dRow.RejectChanges();
                    return;
                }
            }
            else
            {
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }

            return;
        }

        /// <summary>
        /// Applies a changed tax type to a line. VAT is recomputed only when the change can affect
        /// it, and the line is then saved like a price change.
        /// </summary>
        private void CngTaxType(DataRow _dRow)
        {
            TaxType taxType = (TaxType)Convert.ToSByte(_dRow["tax_type"]);

            // With combo entry 3 selected, a normally taxed line is forced to zero tax.
            if (cmbVattype.SelectedIndex == 3 && taxType == TaxType.NORMAL_TAX)
            {
                _dRow["tax_type"] = TaxType.ZERO_TAX;
            }
                

            // 변경 후 부가세 자동 재계산
            bool bRecalVat;
            // A row with no original version (not yet accepted) is recomputed unconditionally.
            // Otherwise it is recomputed when the previous stored value was 1 or the current type
            // is NORMAL_TAX.
            if (_dRow.HasVersion(DataRowVersion.Original) == false)
            {
                bRecalVat = true;
            }
            else
            {
                sbyte taxTypeOld = Convert.ToSByte(_dRow["tax_type", DataRowVersion.Original]);
                taxType = (TaxType)Convert.ToSByte(_dRow["tax_type"]);
                bRecalVat = (taxTypeOld == 1 || taxType == TaxType.NORMAL_TAX);
            }
            

            if (bRecalVat)
            {
                CellValueChanged_QtyOrPrice(_dRow, "tax_type", false);
            }

            if (MasterIndex != -1)
            {
                if (!UpdateDetail(_dRow))
                {
                    _dRow.RejectChanges();
                    return;
                }
            }
            else
            {
                m_dtTableDet.AcceptChanges();
                AddSumGridSale();
            }

            return;
        }

        //과세
        private void dataGrid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Only the tax-type column is handled; edits in other cells are ignored here.
            if (e.Column != col_tax_type)
            {
                return;
            }

            int iRow = dataGrid.GetListIndexByRowHandle(e.RowHandle);
            // Handles that map outside the table, such as a new-item row, are ignored.
            if (iRow < 0 || iRow >= m_dtTableDet.Rows.Count)
            {
                return;
            }

            DataRow dr = m_dtTableDet.Rows[iRow];
            // A pending proposed value is committed first, so CngTaxType reads the value the user
            // picked.
            if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
            {
                dr.EndEdit();
            }

            CngTaxType(dr);
        }

        /// <summary>
        /// Applies one discount to every line of the sale. The literal entry "/1.1" divides each
        /// amount by the configured SUPPLY_C. Any other numeric entry is a percentage taken off.
        /// Each mode either lowers unit prices through CngPrice or writes dc amounts through CngDC,
        /// depending on m_DcFieldUse.
        /// </summary>
        private void Proc_PriceDCAll()
        {
            string sValue = string.Empty;
            string sEdit = string.Empty;

            double dblQnt = 0d;
            double dblVal = 0d;
            double dblNewDc = 0d;
            int iDc = int.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_할인기준", "0"));    //0:단가별, 1
            double dblOldDc = 0d;

            sValue = txtInput.Text;
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(this, Properties.Resources.MSG_DATA_CLOSED, GMod.GetApplicationProductName());
                return;
            }

            if (sValue == "")
            {
                MessageBox.Show(CallaVel.Properties.Resources.Str06969, Properties.Resources.Str01055);
                txtInput.Focus();
                return;
            }

            //행이 없으면 리턴
            if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str06957, Properties.Resources.Str01055);
                txtInput.Text = "";
                txtInput.Focus();
                return;
            }

            // 사용자 체크
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (MasterIndex != -1 && !m_dbMst.IsValidChanged_SignupIng(MasterIndex))
                {
                    MsgBox.ShowInformation(this, "매출처리가 진행중이여서 수정 및 삭제가 불가능합니다.", GMod.GetApplicationProductName());
                    txtInput.Focus();
                    return;
                }
            }
            //-----------------

            sEdit = txtInput.Text;
            // This text is caught before the numeric check, so it is accepted even though it is
            // not a number.
            if (sEdit == "/1.1")
            {
                if (MsgBox.ShowYesNo(this, CallaVel.Properties.Resources.Str06974, CallaVel.Properties.Resources.Str06975, false) == MessageBoxResult.No)
                {
                    return;
                }

                //단가에 할인적용 
                if (m_DcFieldUse == false)
                {
                    // The unit-price path rebuilds each price as price / SUPPLY_C, rounded to 5
                    // places and then to the price decimals. CngPrice gets the difference with
                    // automatic discount recalculation skipped.
                    for (int iNdx = 0; iNdx < m_dtTableDet.Rows.Count; iNdx++)
                    {
                        DataRow dr = m_dtTableDet.Rows[iNdx];
                        dblQnt = double.Parse(dr["price"].ToString());
                        dblVal = Math.Round(Math.Round((dblQnt / GVar.ConfigDB.SUPPLY_C), 5), GVar.ConfigDB.OptPriceDecNum);	//기본 10원미만 절사
                        CngPrice(dr, dblVal - dblQnt, true, false);
                    }
                }
                else
                {
                    //%할인 기준
                    if (iDc == 2)
                    {
                        if (MessageBox.Show("%할인기준선택\n\n단가기준[단가에 할인적용]-(기존할인미적용)\n선택은 [예]\n\n합계기준[총합계에 할인적용]-(기존할인중복할인)\n선택은 [아니오]", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            iDc = 0;
                        }
                        else
                        {
                            iDc = 1;
                        }
                    }


                    for (int iNdx = 0; iNdx < m_dtTableDet.Rows.Count; iNdx++)
                    {
                        DataRow dr = m_dtTableDet.Rows[iNdx];

                        if (iDc == 0)
                        {
                            dblQnt = double.Parse(dr["qty"].ToString()) * double.Parse(dr["price"].ToString());
                        }
                        else
                        {
                            dblQnt = double.Parse(dr["sup_amt"].ToString()) + double.Parse(dr["vat"].ToString());
                        }

                        // The line base divided by SUPPLY_C is rounded to the amount decimals, and
                        // the discount is the part removed. On the total basis the old dc is added
                        // on top.
                        dblVal = Math.Round(Math.Round((dblQnt / GVar.ConfigDB.SUPPLY_C), 5), GVar.ConfigDB.OptAmtDecNum);	//기본 10원미만 절사
                        dblVal = dblQnt - dblVal;

                        dblOldDc = (double)dr["dc"];

                        if (iDc == 1)
                        {
                            dblVal = dblVal + dblOldDc;
                        }
                        CngDC(dr, dblVal);
                    }
                }

                FloatMsg.Show(CallaVel.Properties.Resources.Str06976, this, false, 1000);
            }
            else
            {
                if (GMod.IsValidateNumber(sValue) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06965, Properties.Resources.Str01055);
                    txtInput.Focus();
                    return;
                }

                if (MsgBox.ShowYesNo(this, String.Format(CallaVel.Properties.Resources.Str06977, sValue), CallaVel.Properties.Resources.Str06975, false) == MessageBoxResult.No)
                {
                    return;
                }

                if (m_DcFieldUse == false)
                {
                    // The unit-price path keeps (100 - entry)% of each price. For example 10 gives
                    // a factor of 0.9, so a 1000 price becomes 900 and CngPrice receives -100.
                    dblNewDc = (100.0 - double.Parse(sValue)) / 100.0;

                    for (int iNdx = 0; iNdx < m_dtTableDet.Rows.Count; iNdx++)
                    {
                        DataRow dr = m_dtTableDet.Rows[iNdx];
                        dblQnt = double.Parse(dr["price"].ToString());
                        dblVal = Math.Round(dblQnt * dblNewDc, GVar.ConfigDB.OptPriceDecNum);
                        CngPrice(dr, dblVal - dblQnt, true, false);
                    }
                }
                else
                {
                    //%할인 기준
                    if (iDc == 2)
                    {
                        if (MessageBox.Show("%할인기준선택\n\n단가기준[단가에 할인적용]-(기존할인미적용)\n선택은 [예]\n\n합계기준[총합계에 할인적용]-(기존할인중복할인)\n선택은 [아니오]", "확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            iDc = 0;
                        }
                        else
                        {
                            iDc = 1;
                        }
                    }


                    dblNewDc = double.Parse(sValue);

                    for (int iNdx = 0; iNdx < m_dtTableDet.Rows.Count; iNdx++)
                    {
                        DataRow dr = m_dtTableDet.Rows[iNdx];

                        if (GVar.ConfigDB.AddonBundleDisCount)
                        {
                            // With the bundle addon, promotion lines keep their discount and are
                            // left out of the whole-sale percentage.
                            if (dr["bundle_midx"].ToString() != "")
                            {
                                //Skip한다.
                                continue;
                            }
                        }

                        if (iDc == 0)
                        {
                            dblQnt = double.Parse(dr["qty"].ToString()) * double.Parse(dr["price"].ToString());
                        }
                        else
                        {
                            dblQnt = double.Parse(dr["sup_amt"].ToString()) + double.Parse(dr["vat"].ToString());
                        }


                        // Each line's discount is entry% of its base, rounded to the amount
                        // decimals. For example 10 on a qty × price of 3000 gives 300; on the
                        // total basis the old dc is added, giving 500 over an existing 200.
                        dblVal = Math.Round(dblQnt * (dblNewDc / 100d), GVar.ConfigDB.OptAmtDecNum);
                        dblOldDc = (double)dr["dc"];

                        if (iDc == 1)
                        {
                            dblVal = dblVal + dblOldDc;
                        }

                        CngDC(dr, dblVal);

                    }
                }

                FloatMsg.Show(CallaVel.Properties.Resources.Str06979, this, false, 1000);
            }
            txtInput.Text = "";
            txtInput.Focus();
        }

        //DC바꿔질 경우 할인액 변경
        private void ReCalcDiscount(DataRow _dRow, double _dQnt)
        {
            double dAmt = 0;
            double dblQnt = 0;
            double dblTemp = 0;

            //할인금액 거래처/제품 특별할인율 적용하도록 계산
            if (m_DcFieldUse == false)
                return;

            dblQnt = double.Parse(_dRow["qty"].ToString()) * double.Parse(_dRow["price"].ToString());
            // A line with a nonzero amount and no discount is left with none, so only lines that
            // already carry a dc, or have a zero amount, are recomputed.
            if (dblQnt != 0 && double.Parse(_dRow["dc"].ToString()) == 0) { return; }

            string sPcode = _dRow["pcode"].ToString();

            if (GVar.ConfigDB.OptUseSpecialDc == false)
            {
                dblTemp = 0d;
            }
            else
            {
                // The special discount is looked up for this product, customer, trade date,
                // quantity and amount. The out value dAmt is not used afterwards.
                dblTemp = FnPrice.GetSpecialDcAmount(GVar.Db, int.Parse(sPcode),
                            fbCustomer.GetCodeToInt(0),
                            BizMode.SALE, dtpTradeDate.DateTime, _dQnt, dblQnt, out dAmt);
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                // The addon's extra discount is added to the special amount rather than replacing
                // it.
                dblTemp += FnPrice.GetZalletraAddDiscount(GVar.Db, int.Parse(sPcode), _dQnt);
            }

            // Any previous dc, including a manual one, is overwritten by the recomputed sum. That
            // sum is 0 when neither rule applies.
            _dRow["dc"] = dblTemp;	//할인금액

            _dRow.AcceptChanges();
        }
        #endregion
    }   
}
