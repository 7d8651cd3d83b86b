/*
 * Issues cash receipts for a POS sale or a standalone receive record, and handles the reprint,
 * option and search-mode events of the sale search window. CashRcpt selects the qualifying receive
 * rows, optionally wraps the work in a POS monitoring session, and calls CashRcpt_Det for each row
 * not yet tagged with a receipt kind. CashRcpt_Det runs CashRcptAssign, which loads the row into
 * m_dtTable_M_Receipt and asks the user for approval type, VAT and receipt form. It then requests
 * VAN approval, writes the approval number back, saves the row and prints. The fields
 * m_dtTable_M_Receipt and m_iReceipt carry state between these steps, so CashRcptAssign must run
 * before the rest of CashRcpt_Det.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PdfSharp.Pdf;
using J3Main.DbObject;
using MjLib;
using PdfSharp.Pdf.IO;
using System.Drawing.Printing;
using J3Main.BaseClasses;
using System.Windows.Threading;
using DevExpress.Xpf.Printing;
using System.Net.Http;
using System.Net.Http.Headers;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// 현금영수증 발급
        /// </summary>
        /// <returns></returns>
        private  bool CashRcpt()
        {
            #region POS 현금영수증 발행
            // When M_iReceiveType is 0, ResultMasterIdx is a sale master index and every receive
            // row of that sale is gathered through dealidx. Otherwise ResultMasterIdx is itself a
            // receive nidx and at most one row matches. In both cases only deal types 0 and 2 with
            // a positive amount and no cancel flag qualify.
            string strQry = "";
            if (M_iReceiveType == 0)
            {
                strQry = "select a.nidx, a.amount, a.submemo from receive as a where a.dealidx = " + ResultMasterIdx.ToString();
                strQry += " and a.dealtype in (0,2)";
                strQry += " and a.amount > 0";
                strQry += " and a.cancel_flag = 0";
            }
            else
            {
                strQry = "select a.nidx, a.amount, a.submemo from receive as a where a.nidx = " + ResultMasterIdx.ToString();
                strQry += " and a.dealtype in (0,2)";
                strQry += " and a.amount > 0";
                strQry += " and a.cancel_flag = 0";
            }

            // A null table means the query failed, so the method returns false before any
            // monitoring session is opened.
            DataTable dtTable = GVar.Db.GetDataTable(strQry, true);
            if (dtTable == null)
            {
                return false;
            }

            // The monitoring setting defaults to "1" when absent, so monitoring is on unless it is
            // set otherwise. The same setting is read again before every monitoring call below.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                // An empty result is a failure only when monitoring is on. With monitoring off,
                // zero rows skip the loop and the method returns true.
                if (dtTable.Rows.Count == 0)
                {
                    return false;
                }

                // Sale-based issuing opens the session with two arguments. Receive-based issuing
                // passes an extra argument of 1.
                if (M_iReceiveType == 0)
                {
                    ModPosProc.Proc_Init(ResultMasterIdx, 0);  // sale_m만 있을때 
                    // The first row's nidx is registered as the monitoring key before the loop; an
                    // empty result is rejected above, before any session is opened.
                    ModPosProc.Proc_Updatekey(Convert.ToInt32(dtTable.Rows[0]["nidx"].ToString()), 2);

                }
                else
                {
                    ModPosProc.Proc_Init(ResultMasterIdx, 0, 1);
                    ModPosProc.Proc_Updatekey(Convert.ToInt32(dtTable.Rows[0]["nidx"].ToString()), 2);
                }
            }

            // Rows whose submemo already holds one of the three receipt-kind labels that
            // CashRcpt_Det writes are skipped. A repeated run therefore issues receipts only for
            // payments that still lack one.
            for (int intL = 0; intL < dtTable.Rows.Count; intL++)
            {
                DataRow zdr = dtTable.Rows[intL];
                if (zdr["submemo"].ToString() != "지출증빙" && zdr["submemo"].ToString() != "소득공제" && zdr["submemo"].ToString() != "자진발급")
                {
                    // Each processed row's nidx becomes the current monitoring key, with kind 2,
                    // before its receipt is issued.
                    if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    {
                        if (M_iReceiveType == 0)
                        {
                            ModPosProc.Proc_Updatekey(Convert.ToInt32(zdr["nidx"].ToString()), 2);
                        }
                        else
                        {
                            ModPosProc.Proc_Updatekey(Convert.ToInt32(zdr["nidx"].ToString()), 2);
                        }
                    }

                    // The first failure closes the monitoring session and aborts. Later rows are
                    // not processed, and receipts already issued for earlier rows stay as they
                    // are.
                    if (!CashRcpt_Det((int)zdr["nidx"]))
                    {
                        if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                        {
                            ModPosProc.Proc_End();
                        }
                        return false;
                    }
                }
            }

            // On success the session is closed once, after all rows.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                ModPosProc.Proc_End();
            }

            return true;
            #endregion POS 현금영수증 발행

        }

        /// <summary>
        /// 현금영수증 발급
        /// </summary>
        /// <returns></returns>
        private bool CashRcpt_Det(int _iNidx)
        {
            #region POS 현금영수증 발행
            // CashRcptAssign fails both when the row cannot be loaded and when the user cancels
            // the dialog, so both cases show the same message.
            if (!CashRcptAssign(_iNidx))
            {
                MessageBox.Show("현금영수증 발행 중 취소를 하였거나\n\n오류가 발생 하였습니다.", Properties.Resources.Str01055);
                return false;
            }

            // When the VAN request succeeds, its result is read from ModVan.m_dbRowVanOut below.
            if (!VanCommunication(PosCashPayWindow.CashPayType.CASH, PosVanCommonWindow.VanRequestType.CASH_APP))
            {
                MessageBox.Show("현금영수증 발행 중 취소를 하였거나\n\n오류가 발생 하였습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The dialog's approval type is mapped to a submemo label: 1 becomes 소득공제, 2 becomes
            // 지출증빙 and 3 becomes 자진발급. CashRcpt checks for these same labels when it skips rows.
            // Any other value leaves submemo unchanged.
            if (Convert.ToInt32(m_dtTable_M_Receipt.Rows[0]["approvaltype"].ToString()) == 1)
            {
                m_dtTable_M_Receipt.Rows[0]["submemo"] = "소득공제";
            }
            else if (Convert.ToInt32(m_dtTable_M_Receipt.Rows[0]["approvaltype"].ToString()) == 2)
            {
                m_dtTable_M_Receipt.Rows[0]["submemo"] = "지출증빙";
            }
            else if (Convert.ToInt32(m_dtTable_M_Receipt.Rows[0]["approvaltype"].ToString()) == 3)
            {
                m_dtTable_M_Receipt.Rows[0]["submemo"] = "자진발급";
            }

            // The VAN approval number is kept in remarks, and the current login user is recorded
            // as updater.
            m_dtTable_M_Receipt.Rows[0]["remarks"] = ModVan.m_dbRowVanOut["agreeno"];
            m_dtTable_M_Receipt.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable_M_Receipt.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
            m_dtTable_M_Receipt.Rows[0].AcceptChanges();

            // The load query used IFNULL(dealidx, 0), so "0" here means the stored column was
            // null. It is set back to DBNull before saving so the record is not written with
            // dealidx 0.
            if (m_dtTable_M_Receipt.Rows[0]["dealidx"].ToString() == "0")
            {
                m_dtTable_M_Receipt.Rows[0]["dealidx"] = DBNull.Value;
            }
            // At this point the VAN has already approved the receipt, so a failed save gets its
            // own message telling the user that the receipt was issued but the payment was not
            // recorded.
            if (!m_dbReceipt.UpdateRow_Biz(m_dtTable_M_Receipt.Rows[0], true, BizMode.SALE))
            {
                MessageBox.Show("현금영수증은 발행 되었으나 입금처리시 오류가 발생하였습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The setting is compared with true.ToString() and defaults to false. Tax data for the
            // sale master is saved only when e-tax-only mode is off and the receipt is sale-based.
            if (GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString()) == true.ToString())
            {

                if (!GVar.ConfigDB.OptEtaxOnlyYn && M_iReceiveType == 0)
                {
                    SaleTaxTable zDbTable = new SaleTaxTable(GVar.Db);

                    zDbTable.PosSaveTax(GVar.Db, ResultMasterIdx);
                }
            }

            // Form 0 prints only this receive row, with type 2. Any other form prints the whole
            // sale master and passes the chosen form number.
            if (m_iReceipt == 0)
            {
                PosReceiptPrint.PrintRcpt(_iNidx, 2, Owner, 2);
            }
            else
            {
                PosReceiptPrint.PrintRcpt(ResultMasterIdx, 0, Owner, 2, false, m_iReceipt);

            }

            // The form chosen in the dialog is stored in the PosCashNumWindow user config under
            // POS_영수증양식.
            IConfigManager zCfgPos = GMod.GetUserConfig("PosCashNumWindow");
            zCfgPos.SetValue("POS_영수증양식", m_iReceipt.ToString());

            return true;

            #endregion POS 현금영수증 발행
        }


        /// <summary>
        /// 현금영수증 정보 입력창 및 도장이미지 생성
        /// </summary>
        /// <param name="_iNidx"></param>
        /// <returns></returns>
        private bool CashRcptAssign(int _iNidx)
        {
            #region 현금영수증 정보 입력창
            string strQry;
            int iApproveType = 0;
            double dVat = 0D;
            bool bCancel_YN = false;
            int iReceipt = 0;

            // The table is cleared first so that a failed load does not leave the previous row
            // behind for CashRcpt_Det.
            m_dtTable_M_Receipt = null;

            // vat and allot are selected as constants so the table has columns to hold the
            // dialog's values later. dealidx comes back as 0 when it is null. Because of the inner
            // join on customers, a receive row without a matching customer returns nothing.
            strQry = " select  m.nidx, m.dealdate,  m.ocode, m.ccode, c.comp_alias, c.comp_name, " +
                     " m.amount, m.total, m.dc, m.dealtype, " +
                     " m.fee, m.subcode, m.submemo, " +
                     " m.expiredate, m.charge_code,  " +
                    " e3.name as charge_name, m.remarks, " +
                    " IFNULL(m.dealidx, 0) AS dealidx, " +
                    " m.input_type, m.billnote_code, bi.code as billnote_name, " +
                     " m.card_code, cc.name as card_name, " +
                     " m.bankbook_code, bb.name as bank_name, " +
                     " m.`savepoint`, " +
                     " m.usepoint, " +
                    " m.amount + m.dc + m.usepoint as oldtot, " +
                    " m.usepoint - m.`savepoint` as oldpoint, m.gcode, ct.const_name as const_name, m.accountbook_code, " +
                    " m.data_creator, e2.name as data_creator_name, " +
                    " m.data_updater, e3.name as data_updater_name, " +
                    " m.data_updated, m.data_created, " +
                    " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, " +
                    "m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot, m.changemoney, m.userstype " +
                    " from receive as m " +
                    " inner join customers as c on m.ccode = c.code " +
                    " left join employees as e1 on m.data_updater = e1.code " +
                    " left join employees as e2 on m.data_creator = e2.code " +
                    " left join employees as e3 on m.charge_code = e3.code " +
                    " LEFT JOIN billnote as bi ON m.billnote_code = bi.code " +
                    " LEFT JOIN credit_card as cc on m.card_code = cc.nidx " +
                    " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx " +
                    " LEFT JOIN constrt as ct ON m.gcode = ct.code " +
                    " where m.nidx = " + _iNidx.ToString();

            m_dtTable_M_Receipt = GVar.Db.GetDataTable(strQry);
            if (m_dtTable_M_Receipt == null)
            {
                return false;
            }
            else if (m_dtTable_M_Receipt.Rows.Count != 1)
            {
                return false;
            }

            DataRow zdr = m_dtTable_M_Receipt.Rows[0];

            // amount is cast directly to double, so the column must come back as a double. dealidx
            // is safe to convert because IFNULL never leaves it null.
            SetCashRcptType((double)zdr["amount"], Convert.ToInt32(zdr["dealidx"]), out iApproveType, out dVat, out bCancel_YN, out iReceipt);
            if (bCancel_YN)
            {
                return false;
            }

            // The dialog results are written into the row. allot is always "00".
            zdr["approvaltype"] = iApproveType;
            zdr["vat"] = dVat;
            zdr["allot"] = "00";

            // m_iReceipt is how CashRcpt_Det learns which print layout to use.
            m_iReceipt = iReceipt;

            zdr.AcceptChanges();

            return true;
            #endregion 현금영수증 정보 입력창
        }

        
        /// <summary>
        /// Shows PosCashNumWindow as a modal dialog owned by this window, seeded with approval type
        /// 1, VAT 0, receipt form 0, the amount and the dealidx. All out values get defaults first
        /// because they must be assigned on every path. A dialog result other than true, whether
        /// false or null, sets the cancel flag and keeps those defaults.
        /// </summary>
        private void SetCashRcptType(double _dTotal, int dealidx, out int _iApprovalType, out double _dVat, out bool _bCancelYn, out int _iReceipt)
        {
            #region 현금영수증 정보 입력창
            _iApprovalType = 1;
            _dVat = 0D;
            _bCancelYn = false;
            _iReceipt = 0;

            PosCashNumWindow cashWd = new PosCashNumWindow();
            cashWd.Owner = this;
            cashWd.m_dApproveTotal = _dTotal;
            cashWd.m_dVat = _dVat;
            cashWd.m_iApproveType = _iApprovalType;
            cashWd.m_iReceipt = _iReceipt;
            cashWd.m_iDealIdx = dealidx;

            if (cashWd.ShowDialog() != true)
            {
                _bCancelYn = true;
                return;
            }

            _dVat = cashWd.m_dVat;
            _iApprovalType = cashWd.m_iApproveType;
            _iReceipt = cashWd.m_iReceipt;
            #endregion 현금영수증 정보 입력창
        }

        /// <summary>
        /// Returns the sale master that holds detail rows whose origin_midx points at
        /// ResultMasterIdx, or -1 when there is none or ResultMasterIdx is -1.
        /// </summary>
        private int GetMinusMasterIdx()
        {
            string strQry = string.Empty;
            string strArr = "";
            int _iGetIdx = -1;
            if (ResultMasterIdx == -1)
            {
                return -1;
            }

            strQry = " select a.midx from sale_d as a where a.origin_midx = " + ResultMasterIdx.ToString();
            strQry += " group by a.midx";
            strArr = GVar.Db.ExecuteScalar(strQry);

            // An empty scalar leaves the result at -1. Any other text is parsed with int.Parse,
            // which throws if the text is not numeric.
            if (strArr != "")
            {
                _iGetIdx = int.Parse(strArr);
            }

            return _iGetIdx;
        }

        // 거래처 단가 체크
        private void CustChangePrice(DataRow _dtRow)
        {
            // Recomputes a sale detail row's price for its customer and writes price, amounts and
            // price type back into the row.
            string strQry = string.Empty;
            int iOCode = (int)_dtRow["ocode"];
            int iCCode = (int)_dtRow["ccode"];
            int iPriceNo = (int)_dtRow["price_no"];
            int iItemCode = (int)_dtRow["pcode"];
            double dQty = (double)_dtRow["qty"];
            double dBuyPrice = 0, dSalePrice = 0, dBasePrice = 0;
            DateTime dt = (DateTime)_dtRow["dealdate"];

            strQry = "";
            strQry += " select b.buyprice, b.saleprice, b.baseprice ";
            strQry += " from product_m as a  ";

            // Buy, sale and base prices come from product_d for the row's ocode. They stay 0
            // unless exactly one row matches.
            strQry += " inner join product_d as b on (a.code = b.pcode and b.ocode = " + iOCode.ToString() + ")";
            strQry += " where a.code = " + iItemCode.ToString();

            DataTable dtS = GVar.Db.GetDataTable(strQry);
            if (dtS != null)
            {
                if (dtS.Rows.Count == 1)
                {
                    dBuyPrice = (double)dtS.Rows[0]["buyprice"];
                    dSalePrice = (double)dtS.Rows[0]["saleprice"];
                    dBasePrice = (double)dtS.Rows[0]["baseprice"];
                }
            }



            // FnPrice.LastPriceKind describes the price that GetCustPrice just found. It is read
            // right after the call, and a special price is given priority in the discount lookup.
            double dPrice = FnPrice.GetCustPrice(GVar.Db, iItemCode, iCCode, BizMode.SALE, iOCode, dt, iPriceNo, dBuyPrice, dSalePrice, dBasePrice);
            bool b특별가우선 = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;

            double dAmt = 0, dVat = 0, dTot = 0, dDc = 0;
            string strPriceType = "";
            // A price of 0 skips all calculation, so the row gets zero supply amount, VAT,
            // discount and total, and an empty price type.
            if (dPrice != 0)
            {
                TaxType taxType_ = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType taxCalType_ = (TaxCalculateType)Convert.ToInt32(_dtRow["vattype"]);

                // The gross amount is qty × price, rounded to OptAmtDecNum decimals away from
                // zero. For example, qty 3 at 1250.5 with 0 decimals gives 3751.5, which rounds to
                // 3752.
                FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType_, taxCalType_
                    , out dAmt, out dVat, out dTot, dDc);

                    bool bDcYn = false;
                    // GetAllDiscount returns either a replacement unit price (bDcYn true) or a
                    // discount amount (bDcYn false). The last argument is the negation of
                    // m_DcFieldUse.
                    double dResultPrice = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, dt, iCCode, iItemCode, Convert.ToDouble(_dtRow["dcrate"].ToString())
                            , dQty, dPrice, b특별가우선, dTot, !m_DcFieldUse, out bDcYn);


                    if (bDcYn)
                    {
                        // The discounted price replaces the unit price, the amounts are recomputed
                        // from it, and the price type is built with code 5.
                        dPrice = dResultPrice;

                        FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType_, taxCalType_
                            , out dAmt, out dVat, out dTot, dDc);

                        strPriceType = ProductTable.inputPriceType(5, "", 0);
                    }
                    else
                    {
                        // The result is a discount amount, which is passed into GetAmtVatTot as
                        // dDc. The amounts are recomputed only when it is nonzero, because the
                        // first calculation already used a discount of 0.
                        dDc = dResultPrice;
                        if (dDc != 0)
                        {
                            FnPrice.GetAmtVatTot(Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), taxType_, taxCalType_
                                , out dAmt, out dVat, out dTot, dDc);
                        }

                        // The price type code is the price kind's enum value plus 1, together with
                        // the row's price number.
                        strPriceType = ProductTable.inputPriceType(Convert.ToInt32(FnPrice.LastPriceKind) + 1, "", iPriceNo);
                    }
            }

            // qty is written back unchanged, and the other six fields are overwritten with the
            // computed values.
            _dtRow["qty"] = dQty;
            _dtRow["price"] = dPrice;
            _dtRow["sup_amt"] = dAmt;
            _dtRow["vat"] = dVat;
            _dtRow["dc"] = dDc;
            _dtRow["tot_amt"] = dTot;
            _dtRow["pricetype"] = strPriceType;
        }


        private void btnRPT_Pos_Click(object sender, RoutedEventArgs e)
        {
            // The button only shows a fixed message and does nothing else.
            MessageBox.Show(Properties.Resources.Str05064, Properties.Resources.Str01055);
            return;
        }

        /// <summary>
        /// All three channel radio buttons reload the grid through RefreshSheet.
        /// </summary>
        private void rdoAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void rdoOnLine_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void rdoOffLine_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // A negative row handle means no data row has focus, so nothing is printed.
            int rowHandle_ = dataview.FocusedRowHandle;

            if (rowHandle_ < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowView_ = dataGrid1.GetRow(rowHandle_) as DataRowView;

            if (rowView_ == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The popup chooses the output: 0 opens the transaction statement, and any other value
            // prints a POS receipt with that value as the form. Cancelling the popup prints
            // nothing.
            int iReceive = 1;

            PosReceiptPopUpWindow zdWn = new PosReceiptPopUpWindow();
            if (zdWn.ShowDialog() == true)
            {
                iReceive = zdWn.Result_iReceive;
            }
            else
            {
                return;
            }

            if (iReceive == 0)
            {
                // 거래명세서
                PrintDeal(rowView_);

                // For two specific database users, a type-4 receipt is printed in addition to the
                // statement.
                if (GVar.Db.DbUser == "lorretec" || GVar.Db.DbUser == "evlatix")
                {
                    PosReceiptPrint.PrintRcpt(GMod.ConvertToInt(rowView_["midx"].ToString()), 4);
                }
            }
            else
            {
                // POS 영수증
                if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // With multi-port output and the addon both on, the midx is recorded in
                    // ModSerialPrint.m_iPrintCheckMidx before printing.
                    ModSerialPrint.m_iPrintCheckMidx = GMod.ConvertToInt(rowView_["midx"].ToString());
                }

                // SetPrintRcpt decides the print type from the deal types of the row's receive
                // records.
                PosReceiptPrint.PrintRcpt(GMod.ConvertToInt(rowView_["midx"].ToString()), GMod.ConvertToInt(rowView_["receivetype"].ToString()), this, SetPrintRcpt(rowView_), true, iReceive);

                if (GVar.ConfigDB.AddonZalletra563Yn)
                {
                    string strQry = string.Empty;

                    // With the addon on, the sale master and detail rows get the current time and
                    // login user as updater. Only sale-based rows (receivetype 0) are then sent
                    // through the addon's order API.
                    strQry = "UPDATE sale_m SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + GMod.ConvertToInt(rowView_["midx"].ToString()).ToString();
                    GVar.Db.ExecuteNonQuery(strQry);

                    strQry = "UPDATE sale_d SET data_updated = NOW(), data_updater = " + GVar.LoginUser.UserCode.ToString() + " WHERE midx = " + GMod.ConvertToInt(rowView_["midx"].ToString()).ToString();
                    GVar.Db.ExecuteNonQuery(strQry);

                    if (GMod.ConvertToInt(rowView_.Row["receivetype"].ToString()) == 0)
                        CallaVel.BaseClasses.ModZalletra563Api.Instance.SendAddOrder(GVar.Db, GMod.ConvertToInt(rowView_["midx"].ToString()));
                }

                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    // If the sale's receive rows are linked to tax refund data, the first linked
                    // row supplies passport number, name and NA, in that order, for a type-5
                    // refund receipt.
                    string strQry = "";
                    strQry = "SELECT t.passport_Number, t.passport_Name, t.passport_NA FROM receive AS r";
                    strQry += " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx";
                    strQry += " WHERE";
                    strQry += " r.dealidx = " + GMod.ConvertToInt(rowView_["midx"].ToString()).ToString();

                    DataTable dtTemp = GVar.Db.GetDataTable(strQry);

                    if (dtTemp != null && dtTemp.Rows.Count > 0)
                    {
                        List<string> list = new List<string>();
                        list.Add(dtTemp.Rows[0]["passport_Number"].ToString());
                        list.Add(dtTemp.Rows[0]["passport_Name"].ToString());
                        list.Add(dtTemp.Rows[0]["passport_NA"].ToString());

                        PosReceiptPrint.PrintRcpt(GMod.ConvertToInt(rowView_["midx"].ToString()), 5, Owner, 0, false, -1, 0, false, 0, list);
                    }
                }
            }

            // The grid is refreshed under the same two conditions that set the print-check midx.
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
                RefreshSheet();
        }

        private void PrintDeal(DataRowView rowView)
        {
            string strQry = string.Empty;
            DataTable dt = null;

            // Receive-based rows (receivetype 1) have no sale statement, so nothing is opened for
            // them.
            if (GMod.ConvertToInt(rowView["receivetype"].ToString()) == 1)
            {
                return;
            }

            // Customer and deal date are loaded for the sale master. Anything other than exactly
            // one row stops the method.
            strQry = "select b.code, b.comp_alias, a.dealdate, a.receipt_yn from sale_m as a ";
            strQry += " inner join customers as b on a.ccode = b.code ";
            strQry += " where ";
            strQry += " a.midx = " + GMod.ConvertToInt(rowView["midx"].ToString()).ToString();
            dt = GVar.Db.GetDataTable(strQry);

            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count != 1)
            {
                return;
            }

            string date = ((DateTime)dt.Rows[0]["dealdate"]).ToString("yyyy-MM-dd");
            string ccode = dt.Rows[0]["code"].ToString();
            string ccodealias = dt.Rows[0]["comp_alias"].ToString();
            // receipt_yn is cast to bool, so the column must be returned as a boolean.
            bool receipt_yn = (bool)dt.Rows[0]["receipt_yn"];

            ((MainWindow)Application.Current.MainWindow).WindowState = System.Windows.WindowState.Maximized;
            ((MainWindow)Application.Current.MainWindow).Activate();
            // The main window is maximized and activated. Any existing sale ReceiptManageUC panel
            // found by tag is closed, and then a new panel is opened for this midx. Both branches
            // open the same control.
            MdiChildCommon zWindow = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("ReceiptManageUC_" + BizMode.SALE.ToString(), true);

            if (zWindow != null)
            {
                zWindow.Close();
                ReceiptManageUC zWindowUC = new ReceiptManageUC(BizMode.SALE, date, ccode, ccodealias, GMod.ConvertToInt(rowView["midx"].ToString()), receipt_yn, true);
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(zWindowUC);
            }
            else
            {
                ReceiptManageUC zWindowUC = new ReceiptManageUC(BizMode.SALE, date, ccode, ccodealias, GMod.ConvertToInt(rowView["midx"].ToString()), receipt_yn, true);
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(zWindowUC);
            }
            return;


        }

        //영수증 같이 찾을때 구분
        private int SetPrintRcpt(DataRowView rowView)
        {
            // Returns 2 when all receive records of the row share deal type 0. It returns 1 for
            // mixed types, a single non-zero type, no rows, or a failed query. Sale-based rows are
            // matched by dealidx and others by nidx. For example, deal types {0,0} group into one
            // row "0" and give 2, while {0,2} give two rows and return 1.
            string strQry = string.Empty;
            int iType = 1;
            DataTable dt = null;

            strQry = "select a.dealtype from receive as a";
            strQry += " where ";

            if (GMod.ConvertToInt(rowView["receivetype"].ToString()) == 0)
            {
                strQry += " a.dealidx = " + GMod.ConvertToInt(rowView["midx"].ToString()).ToString();
            }
            else
            {
                strQry += " a.nidx = " + GMod.ConvertToInt(rowView["midx"].ToString()).ToString();
            }
            strQry += " group by a.dealtype ";

            dt = GVar.Db.GetDataTable(strQry);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows.Count == 1)
                {
                    if (dt.Rows[0]["dealtype"].ToString() == "0")
                    {
                        iType = 2;
                    }
                    else
                    {
                        iType = 1;
                    }
                }
            }
            return iType;
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog edits m_cfgForm. On OK the flags are read back, the customer is
            // cleared and the grid is emptied. bool.Parse throws if a stored value is not "True"
            // or "False".
            PosSaleFindOptionWindow ZWindow = new PosSaleFindOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) };
            if (ZWindow.ShowDialog() == true)
            {
                // 기본거래처 : 판매 판매전표
                m_bIsEmptyCustomer = bool.Parse(m_cfgForm.GetValue("판매전표검색_기본거래처공란", false.ToString()));

                // 거래처 초기화
                fbCustomer.SetTextCode("", "");
                dataGrid1.ItemsSource = null;

                // 판매복사시 현재단가로 복사
                m_bIsCopyNowPrice = bool.Parse(m_cfgForm.GetValue("판매전표검색_판매복사시현재단가로복사", false.ToString()));
                
                // The hide-product copy flag is re-read only when the addon is on. Otherwise it
                // keeps its previous value.
                if(GVar.ConfigDB.AddonZalletra563Yn)
                {
                    // 판매복사시 숨김상품 피함
                    m_bIsHideProdCopyNo = bool.Parse(m_cfgForm.GetValue("판매전표검색_판매복사시숨김상품복사안함", false.ToString()));
                }

                // 기본값 담당자  직원
                m_bIsDefaultCharge = bool.Parse(m_cfgForm.GetValue("판매전표검색_기본값담당자직원", false.ToString()));
            }

        }

        private void CmbSearchType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Changing the search type clears the number box and re-enables the date and customer
            // filters. Type 0 accepts integers only, and the others accept alphanumerics with
            // signs.
            this.txtDealListNum.Text = "";
            termDate.IsEnabled = true;
            fbCustomer.IsEnabled = true;

            if (CmbSearchType.SelectedIndex == 0)
            {
                txtDealListNum.AcceptInputType = MjWpfControls.MjTextBoxInputType.Integer;
            }
            else
            {
                txtDealListNum.AcceptInputType = MjWpfControls.MjTextBoxInputType.AlphaNumericSign;
            }
        }

        /// <summary>
        /// Returns the tax-refund key and refund type for a receive row that is linked to refund
        /// data with a positive recv_tot_price. An unlinked row gives an empty table. The table is
        /// returned as is, so callers must handle both null and empty results.
        /// </summary>
        private DataTable CancelTaxRefund(int _iNidx)
        {
            string strQry;

            strQry = "SELECT IFNULL(r.taxRefund_Key, '') AS taxRefund_Key, t.refund_type ";
            strQry += " FROM receive AS r";
            strQry += " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx";
            strQry += " WHERE";
            strQry += " r.nidx = " + _iNidx.ToString();
            strQry += " AND t.recv_tot_price > 0";

            return GVar.Db.GetDataTable(strQry);
        }
    }
}
