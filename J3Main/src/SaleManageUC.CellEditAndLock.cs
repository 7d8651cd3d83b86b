/*
 * Recalculates the amounts of a sale or purchase line when its quantity or price changes, loads
 * the master row for a slip, and manages a per-customer lock for the form. The recalculation
 * either works forward from price to supply amount, VAT, discount and total, or, in the special
 * quantity-edit mode, backward from the existing total to a unit price. The lock methods share
 * m_bOptLock, m_dtRowCust, m_dbLock and m_LockUuid: CustLockAcqurie stores the token that
 * CustRefreshLock and CustReleaseLock later need, so it must run first. A failed acquire or
 * refresh switches the form to read-only.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using MjLib;
using System.Data;
using DevExpress.Xpf.Grid;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using J3Main.DbObject;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// SaleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial
        class SaleManageUC : J3Main.MdiChildCommon, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Writes the derived amounts straight into the given row. The backward mode is chosen only
        /// when the addon flag is on, the edited column is qty and the form setting reads exactly
        /// "True"; every other edit takes the forward path. Always returns true.
        /// </summary>
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            bool isSpecial = false;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if ("qty" == _columnName)
                {
                    isSpecial = m_cfgForm.GetValue("수정특수기능사용", "False") == "True";
                }
            }

            if (isSpecial == false)
            {
                double supAmt = 0;
                double vat = 0;
                double dc = 0;
                double tot = 0;

                // A price of zero skips all pricing, so the row gets zero for supply amount, VAT,
                // discount and total.
                double price = (double)_dtRow["price"];
                if (price != 0)
                {
                    int cCode = fbCustomer.GetCodeToInt(0);
                    int pCode = (int)_dtRow["pcode"];
                    double qty = (double)_dtRow["qty"];
                    double totAmt = 0;

                    // In box-price mode the line total comes from the box, bowl and piece
                    // quantities, not from qty. Example: box_qty 2 at box_price 10000, bowlpackqty
                    // 5 with bowl_qty 1, pce_qty 3, price 100 gives 20000 + 500 + 300 = 20800.
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        int packQty = (int)_dtRow["packqty"];
                        int bowlpackQty = (int)_dtRow["bowlpackqty"];
                        double box_qty = (double)_dtRow["box_qty"];
                        double box_bowl_qty = (double)_dtRow["bowl_qty"];
                        double pce_qty = (double)_dtRow["pce_qty"];
                        double bowl_price = 0;
                        double pce_price = 0;

                        double supp_amt = box_qty * (double)_dtRow["box_price"];

                        bowl_price = bowlpackQty * box_bowl_qty * price;
                        pce_price = pce_qty * price;
                        totAmt = Math.Round(supp_amt + bowl_price + pce_price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Rounds half away from zero, so qty 3 at 1234.5 with zero decimals gives
                        // 3703.5, stored as 3704.
                        totAmt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }

                    TaxType tType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxCalculateType tcalType = (TaxCalculateType)cmbVattype.SelectedIndex;

                    // This first split uses no discount, so tot holds the undiscounted total that
                    // the discount lookup below is given.
                    FnPrice.GetAmtVatTot(totAmt, tType, tcalType, out supAmt, out vat, out tot, 0, m_bizMode);

                    double defpr = FnPrice.GetSpecialPrice(GVar.Db, pCode, cCode, m_bizMode, (DateTime)_dtRow["dealdate"], true);
                    // Exact double comparison; the flag is set only when the entered price equals
                    // the customer special price exactly.
                    bool isDefpr = (price == defpr);

                    double mulpr = 0;
                    bool isMulpr = false;

                    // The addon takes the office from the office combo box; otherwise the
                    // logged-in user's office is used.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        mulpr = FnPrice.GetMultiPrice(GVar.Db, pCode, (int)_dtRow["price_no"], m_bizMode, (int)cmbOffice.SelectedValue, GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false, false);
                    }
                    else
                    {
                        mulpr = FnPrice.GetMultiPrice(GVar.Db, pCode, (int)_dtRow["price_no"], m_bizMode, GVar.LoginUser.OfficeCode, GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false, false);
                    }

                    isMulpr = (price == mulpr);

                    double dcAmt = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, (DateTime)_dtRow["dealdate"], cCode, pCode, Convert.ToDouble(txtDcRate.Text), qty, price, isDefpr, tot, out bool isProd, isMulpr);
                    // 단품할인 적용된 건은 특별할인에서 뺍니다.
                    if (!isProd)
                    {
                        dc = dcAmt;
                        if (dc != 0)
                        {
                            // Repeats the split with the discount so that supply amount, VAT and
                            // total all reflect it.
                            FnPrice.GetAmtVatTot(totAmt, tType, tcalType, out supAmt, out vat, out tot, dc, m_bizMode);
                        }
                    }
                }

                _dtRow["sup_amt"] = supAmt;
                _dtRow["vat"] = vat;
                _dtRow["dc"] = dc;
                _dtRow["tot_amt"] = tot;
            }
            else
            {
                // Backward path: tot_amt stays as it is, and price, supply amount and VAT are
                // derived from it and the new quantity.
                double qty = (double)_dtRow["qty"];

                double sup_amt = 0;
                double price = 0;
                double vat = 0;
                double tot = (double)_dtRow["tot_amt"];

                int pCode = (int)_dtRow["pcode"];

                // 금액이 존재할경우 공급가, 포장비 , 부가세 계산을 위한 할인은 무조건 초기화 시킨다.
                if ((double)_dtRow["dc"] != 0)
                {
                    _dtRow["dc"] = 0;
                }

                TaxType tType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType tcalType = (TaxCalculateType)cmbVattype.SelectedIndex;

                FnPrice.GetPriceAmtVatByTotal(tot, qty, tType, tcalType, out price, out sup_amt, out vat);

                _dtRow["price"] = price;
                _dtRow["sup_amt"] = sup_amt;
                _dtRow["vat"] = vat;

                // 낱개 단가 입력
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // The box price is the unit price times the pack quantity, so a price of 250
                    // with packqty 12 gives 3000; a pack quantity of zero or less copies the unit
                    // price.
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round(price * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = price;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A m_bizMode value of 0 reads buy_m and any other value reads sale_m. Text that does not
        /// parse as a long leaves midx at 0. The row found is stored in m_dtRowMst.
        /// </summary>
        private void GetMainRowMst(string _midx)
        {
            var viewGroup = string.Empty;
            var tableGroup = string.Empty;

            if ((int)m_bizMode == 0)
            {
                tableGroup = "buy_m";
            }
            else
            {
                tableGroup = "sale_m";
            }

            long midx = 0;
            long.TryParse(_midx, out midx);
            m_dtRowMst = GVar.Db.GetDataRow("select * from " + tableGroup + " where midx = " + midx);
        }

        /// <summary>
        /// Does nothing unless locking is enabled, a customer row is set and a lock token is held.
        /// </summary>
        private void CustReleaseLock()
        {
            if (!m_bOptLock)
            {
                return;
            }
            int nCode = -1;
            if (m_dtRowCust != null)
            {
                // The customer code must be integer text, or int.Parse throws.
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCode != -1)
            {
                if (!string.IsNullOrEmpty(m_LockUuid))
                {
                    m_dbLock.ReleaseLock(nCode, m_LockUuid);
                }
            }
        }

        /// <summary>
        /// Stores the token returned for the current customer. With no customer row no lock call is
        /// made, and the check below tests whatever token m_LockUuid already holds.
        /// </summary>
        private void CustLockAcqurie()
        {
            if (!m_bOptLock)
            {
                return;
            }

            int nCode = -1;

            if (m_dtRowCust != null)
            {
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCode != -1)
            {
                m_LockUuid = m_dbLock.LockAcqurie(nCode, GVar.LoginUser.UserCode);
            }

            // A null or empty token means another user holds the customer in this window, so the
            // user is told and the form becomes read-only.
            if (m_LockUuid == null || m_LockUuid == "")
            {
                System.Windows.MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                SetReadOnlyAuth(true);
            }
        }

        /// <summary>
        /// Returns true when locking is off, no customer is set or no token is held. It returns
        /// false only when the refresh fails, after the form has already been made read-only.
        /// </summary>
        private bool CustRefreshLock()
        {
            bool bRet = true;
            if (!m_bOptLock)
            {
                return true;
            }
            int nCode = -1;
            if (m_dtRowCust != null)
            {
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }
            if (nCode != -1)
            {
                if (!string.IsNullOrEmpty(m_LockUuid))
                {
                    bRet = m_dbLock.RefreshLock(nCode, m_LockUuid);
                    if (bRet == false)
                    {
                        System.Windows.MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                        SetReadOnlyAuth(true);
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Carries a deal year-month, a customer code and a customer name. The constructor starts
        /// them as empty strings and zero, so neither string is null.
        /// </summary>
        public class Params
        {
            public string DealYearMonth { get; set; }
            public int CustomerCode { get; set; }
            public string CustomerName { get; set; }

            public Params()
            {
                this.DealYearMonth = string.Empty;
                this.CustomerCode = 0;
                this.CustomerName = string.Empty;
            }
        }
    }
}
