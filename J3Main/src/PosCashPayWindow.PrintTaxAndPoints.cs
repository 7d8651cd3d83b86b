/*
 * Runs the final steps of the POS payment window: receipt printing, the choice between terminal
 * (VAN) approval and external card entry, card payment with an optional tax-refund step, tax and
 * point recalculation, and a few amount-field handlers. The card button (btnRcpt1_Click)
 * validates, runs the tax refund, requests terminal approval, saves the payment through PayCard,
 * then calls PrintRcpt. Tax and point values are derived from the approved-amount text boxes.
 * Those boxes are kept in step by the text-changed handlers and TextCalCard, which uses m_bCalc to
 * guard against re-entry. m_bTaxYn, m_bMisuSave, ResultMasterIdx and m_dtTable are shared across
 * these steps.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using MjLib.Email;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Data.SqlClient;
using AxKisPosAgentLib;
using Oracle.ManagedDataAccess.Client;

namespace J3Main
{
    /// <summary>
    /// PosCashPayWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    public partial class PosCashPayWindow : Window
    {
        /// <summary>
        /// Prints the receipt for the current sale. A paper size of 0 from cmbReceiptType means the
        /// existing settings are used, and that path only opens the deal view and, for two specific
        /// database users with _itype 2, prints with mode 4. Any other size prints directly, with
        /// mode 1 for an unpaid (misu) save and mode 0 otherwise. Every path ends by saving the
        /// chosen receipt layout under a card or non-card key.
        /// </summary>
        private void PrintRcpt(int _itype)
        {
            // The combo's selected value must be numeric; int.Parse throws otherwise.
            int prntpapsize = int.Parse(cmbReceiptType.SelectedValue.ToString());
            // Copy count is 1 to 3 from the radio buttons, or 0 when none is checked; the port
            // below follows the same rule.
            int iCopyPage = 0;
            if (rdoPages1.IsChecked == true) iCopyPage = 1;
            else if (rdoPages2.IsChecked == true) iCopyPage = 2;
            else if (rdoPages3.IsChecked == true) iCopyPage = 3;

            int iPort = 0;
            if (rdoPort1.IsChecked == true) iPort = 1;
            else if (rdoPort2.IsChecked == true) iPort = 2;
            else if (rdoPort3.IsChecked == true) iPort = 3;

            if (prntpapsize == 0) //미정이면.. (기존 설정 값대로 출력)
            {
                // Early exit: with _itype 1 and the no-receipt box checked, only the layout
                // setting is saved and nothing is printed.
                if (_itype == 1)
                {
                    if (chkCardNoRecipt.IsChecked == true)
                    {
                        //영수증양식 설정 안저장 
                        if (m_CashPayType == CashPayType.CARD) GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식_CARD", cmbReceiptType.SelectedValue.ToString());
                        else GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식", cmbReceiptType.SelectedValue.ToString());
                        return;
                    }
                }

                // Trace for PrintRcpt(3) after a card payment: unless it is an unpaid save,
                // PrintDeal runs, but the mode-4 print is skipped because it requires _itype 2.
                if (!m_bMisuSave)
                {
                    //거래 내역 인쇄
                    PrintDeal();

                    //전표출력 , 주방출력(매출내역)
                    if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && _itype == 2)
                    {
                        BaseClasses.PosReceiptPrint.m_taxYn = this.m_bTaxYn;
                        BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 4, this.Owner, _itype, false, prntpapsize, iCopyPage, false, iPort);	//releaseprint
                    }
                }
            }
            else
            {
                PosReceiptPrint.m_taxYn = this.m_bTaxYn;
                if (m_bMisuSave == true)
                {
                    // An unpaid save prints by the nidx of the first payment row, not by
                    // ResultMasterIdx.
                    PosReceiptPrint.PrintRcpt(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()), 1, this.Owner, _itype, false, prntpapsize, iCopyPage, false, iPort);
                }
                else
                {
                    //멀티포트라면
                    if (J3Main.Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        // Set before PrintRcpt so the serial printer module knows which master
                        // index this print belongs to.
                        J3Main.BaseClasses.ModSerialPrint.m_iPrintCheckMidx = ResultMasterIdx;
                    }

                    J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 0, this.Owner, _itype, false, prntpapsize, iCopyPage, false, iPort);	//releaseprint
                    if (GVar.ConfigDB.AddonZalletra563Yn)
                    {
                        // The order is sent to the Zalletra563 add-on only after the receipt has
                        // printed.
                        CallaVel.BaseClasses.ModZalletra563Api.Instance.SendAddOrder(GVar.Db, ResultMasterIdx);
                    }
                }
            }

            // Reached on every path except the early return above, which saves the same setting
            // itself.
            if (m_CashPayType == CashPayType.CARD) GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식_CARD", cmbReceiptType.SelectedValue.ToString());
            else GMod.GetUserConfig("PosSetUpWindow").SetValue("POS_영수증양식", cmbReceiptType.SelectedValue.ToString());
        }

        /// <summary>
        /// Switches to terminal (VAN) approval. When m_bIsCheckRdo1 is set the user is asked to
        /// confirm, and a No answer reverts to external payment. Otherwise VAN is forced on without
        /// asking. rdoVan1 and rdoVan2 are always saved as a complementary True/False pair.
        /// </summary>
        private void rdoVan1_Click(object sender, RoutedEventArgs e)
        {
            if (m_bIsCheckRdo1 == true)
            {
                if (MsgBox.ShowYesNo("벤사승인은 단말기랑 연동되어 실제 카드 승인까지 진행하는 방식입니다.\n결제방식을 변경하시겠습니까?") == MessageBoxResult.Yes)
                {
                    m_cfgForm.SetValue("rdoVan1", this.rdoVan1.IsChecked.ToString());
                    if (rdoVan1.IsChecked == true) m_cfgForm.SetValue("rdoVan2", "False");
                    else m_cfgForm.SetValue("rdoVan2", "True");

                    SetCardDisPlay();
                }
                else
                {
                    // Declining puts the selection back on external payment and saves that state
                    // instead.
                    rdoVan2.IsChecked = true;
                    m_cfgForm.SetValue("rdoVan2", this.rdoVan2.IsChecked.ToString());
                    if (rdoVan2.IsChecked == true) m_cfgForm.SetValue("rdoVan1", "False");
                    else m_cfgForm.SetValue("rdoVan1", "True");

                    SetCardDisPlay();
                }
            }
            else
            {
                rdoVan1.IsChecked = true;
                m_cfgForm.SetValue("rdoVan1", this.rdoVan1.IsChecked.ToString());
                if (rdoVan1.IsChecked == true) m_cfgForm.SetValue("rdoVan2", "False");
                else m_cfgForm.SetValue("rdoVan2", "True");

                SetCardDisPlay();
            }
            // Both confirmation flags are cleared, so a later click is not asked about again until
            // code elsewhere sets them.
            m_bIsCheckRdo1 = false;
            m_bIsCheckRdo2 = false;
        }

        /// <summary>
        /// Mirror of rdoVan1_Click for external payment, which records the card payment without a
        /// real approval. Declining falls back to VAN approval.
        /// </summary>
        private void rdoVan2_Click(object sender, RoutedEventArgs e)
        {
            if (m_bIsCheckRdo2 == true)
            {
                if (MsgBox.ShowYesNo("외부결제는 실제 승인은 진행되지 않으며 프로그램에 카드 결제 이력을 남기는 방식입니다 \n결제방식을 변경하시겠습니까?") == MessageBoxResult.Yes)
                {
                    m_cfgForm.SetValue("rdoVan2", this.rdoVan2.IsChecked.ToString());
                    if (rdoVan2.IsChecked == true) m_cfgForm.SetValue("rdoVan1", "False");
                    else m_cfgForm.SetValue("rdoVan1", "True");
                    SetCardDisPlay();
                }
                else
                {
                    rdoVan1.IsChecked = true;
                    m_cfgForm.SetValue("rdoVan1", this.rdoVan1.IsChecked.ToString());
                    if (rdoVan1.IsChecked == true) m_cfgForm.SetValue("rdoVan2", "False");
                    else m_cfgForm.SetValue("rdoVan2", "True");
                    SetCardDisPlay();
                }
            }
            else
            {
                rdoVan2.IsChecked = true;
                m_cfgForm.SetValue("rdoVan2", this.rdoVan2.IsChecked.ToString());
                if (rdoVan2.IsChecked == true) m_cfgForm.SetValue("rdoVan1", "False");
                else m_cfgForm.SetValue("rdoVan1", "True");
                SetCardDisPlay();
            }
            m_bIsCheckRdo1 = false;
            m_bIsCheckRdo2 = false;
        }

        /// <summary>
        /// Only acts in card mode: the card-type panel is hidden for VAN approval and shown for
        /// external payment.
        /// </summary>
        private void SetCardDisPlay()
        {
            ////카드결재만 핸들링
            if (this.m_CashPayType != CashPayType.CARD) return;

            //정상이면
            if (rdoVan1.IsChecked == true) this.DcpCardType.Visibility = Visibility.Collapsed;
            else this.DcpCardType.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Card payment button. Order matters: validate, start monitoring, run the tax refund (if
        /// it fails, stop before charging the card), request VAN approval (if it fails, cancel any
        /// refund already sent), store the approval data on the payment row, save via PayCard, then
        /// handle post-processing, tax data, message, printing and remembering the card.
        /// </summary>
        private void btnRcpt1_Click(object sender, RoutedEventArgs e)
        {
            //숫자확인
            if (IsValid_Main_Card() == false) return;

            // Monitoring is keyed by customer code for an unpaid save and by sale master index
            // otherwise.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                //거래 시작
                if (m_bMisuSave) J3Main.BaseClasses.ModPosProc.Proc_Init(m_iCcode, 0);
                else J3Main.BaseClasses.ModPosProc.Proc_Init(ResultMasterIdx, 0);
            }

            // Reset so a payment without a tax refund passes the failure check below.
            m_bTaxRefundResult = true;
            this.m_bTaxTRS = false;
            //한도 15000원 이상이면
            if (GVar.ConfigDB.AddonTaxRefund == true && Properties.Settings.Default.POS_Van == 3 && !m_bComPlex)
            {
                // -1 means no refund has been registered, so the approval-failure path skips the
                // cancel call.
                m_taxRefund_Code = -1;

                // Refund applies only when the sale total is at least 15000 and refunds are
                // enabled for this window; e.g. a total of 14999 skips the refund entirely.
                if (double.Parse(m_dtTable.Rows[0]["total"].ToString()) >= 15000 && m_bUseTRS)
                {
                    m_isTaxRefund = true;
                    // With a preset refund amount the request is sent automatically (argument 1).
                    // Otherwise the user is asked, and it is sent with argument 0 only on
                    // confirmation.
                    if (double.Parse(m_sTaxRefundPrice) > 0)
                    {
                        //자동 송신 -> 금액이 하나임.
                        m_bTaxRefundResult = SendTaxRefund_KICC(1);
                        m_bTaxTRS = true;
                    }
                    else
                    {
                        //택스렙 송신 여부 확인 (꼭 수신만 확인하는 경우가 있음)
                        ZALRORIA.TaxRefund.TaxRefundYnDialog dlgChangePasswordWindow = new ZALRORIA.TaxRefund.TaxRefundYnDialog();
                        m_bTaxTRS = dlgChangePasswordWindow.ShowDialog();
                        if (m_bTaxTRS == true)
                        {
                            m_bTaxRefundResult = SendTaxRefund_KICC(0);
                        }
                    }

                    if (m_bTaxRefundResult == false)
                        return;
                }
            }

            //벤사결제
            if (this.rdoVan1.IsChecked == true)
            {
                PosVanCommonWindow.VanRequestType paytype = PosVanCommonWindow.VanRequestType.CARD_APP;
                if (m_isSimplePay)
                {
                    // Transaction type stored on the payment row: 5 for simple pay, 4 for an
                    // ordinary card; paytype is switched to match.
                    m_dtTable.Rows[0]["approvaltype"] = 5; //거래형태 : 5(카드간편결재)
                    paytype = PosVanCommonWindow.VanRequestType.SIMPLEPAY;
                }
                else
                {
                    m_dtTable.Rows[0]["approvaltype"] = 4; //거래형태 : 4(카드)
                }

                m_dtTable.Rows[0].AcceptChanges();

                // Stops here if the terminal approval fails, so PayCard and printing never run.
                if (!VanCommunication(CashPayType.CARD, paytype)) //승인요청
                {
                    if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1") J3Main.BaseClasses.ModPosProc.Proc_End();

                    if (GVar.ConfigDB.AddonTaxRefund == true && Properties.Settings.Default.POS_Van == 3 && m_taxRefund_Code != -1)
                    {
                        SendTaxRefund_KICC_Cancel(m_taxRefund_Code); //반환이 실패된 요청건은 취소해야함.
                    }

                    return; //승인요청 실패
                }

                // Copies the card company and approval number from the VAN response row into the
                // payment row.
                m_dtTable.Rows[0]["submemo"] = ModVan.m_dbRowVanOut["memcom"];
                m_dtTable.Rows[0]["remarks"] = ModVan.m_dbRowVanOut["agreeno"];
                m_dtTable.Rows[0].AcceptChanges();

                // -1 means no card could be resolved, and the fee and settlement-date columns are
                // then left unchanged.
                int card_code = GetCardCode();
                if (card_code != -1)
                {
                    m_dtTable.Rows[0]["card_code"] = card_code;
                    m_dtTable.Rows[0]["fee"] = txtChargeCard.Value;
                    // dtpPaydate was filled by CRCard_Validate as today plus the card's settlement
                    // days.
                    m_dtTable.Rows[0]["expiredate"] = dtpPaydate.EditValue;
                    m_dtTable.Rows[0].AcceptChanges();
                }
            }

            //카드결제
            if (PayCard())
            {
                this.DialogResult = true;
                PosAfter_Mutil();

                // Tax data is saved only for a single, paid payment when POS tax saving is on and
                // the e-tax-only option is off.
                if (m_bComPlex == false && m_bMisuSave == false)
                {
                    //현금영수증세외자 전자신고 자료작성 기능
                    //전자세금계산서 발행분에 대한 전자신고 여부가  Y 이면 저장 처리를 하지 않은 다.
                    if (GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString()) == true.ToString()
                        && !GVar.ConfigDB.OptEtaxOnlyYn)
                    {
                        DbObject.SaleTaxTable TaxHelper = new DbObject.SaleTaxTable(GVar.Db);
                        TaxHelper.PosSaveTax(GVar.Db, ResultMasterIdx);
                    }
                }




                ShowFloatMsg();

                PrintRcpt(3);

                if (m_CashPayType == CashPayType.CARD)
                {
                    // In external-payment mode the chosen card is remembered for the next use of
                    // the window.
                    if (rdoVan2.IsChecked == true)
                    {
                        m_cfgForm.SetValue("POSCashPayWindow_CardName", this.fbCRCard.Text);
                        m_cfgForm.SetValue("POSCashPayWindow_CardCode", this.fbCRCard.Code);
                    }
                }
            }
        }

        /// <summary>
        /// The tax buttons set m_bTaxYn, which later feeds PosReceiptPrint.m_taxYn and TextCalCard.
        /// The cash variants recompute the cash tax box.
        /// </summary>
        private void btnCashTaxType1_Click(object sender, RoutedEventArgs e)
        {
            m_bTaxYn = true;
            CalTax(true);
        }

        private void btnCashTaxType2_Click(object sender, RoutedEventArgs e)
        {
            m_bTaxYn = false;
            CalNoTax(true);
        }

        /// <summary>
        /// The card variants also uncheck the opposite option, because the two radio buttons are
        /// handled by code rather than grouped.
        /// </summary>
        private void rdoCardTaxType1_Click(object sender, RoutedEventArgs e)
        {
            m_bTaxYn = true;
            rdoCardTaxType2.IsChecked = false;
            CalTax(false);
        }

        private void rdoCardTaxType2_Click(object sender, RoutedEventArgs e)
        {
            m_bTaxYn = false;
            rdoCardTaxType1.IsChecked = false;
            CalNoTax(false);
        }

        /// <summary>
        /// Tax is the approved amount minus the supply value from FnPrice.CalcSupply, written to
        /// the cash or card tax box. double.Parse accepts thousands separators, so a formatted
        /// value such as "12,000" is read correctly.
        /// </summary>
        private void CalTax(bool _dCashYn)
        {
            double dPay = 0;
            double dSupp = 0;
            double dTax = 0;
            if (_dCashYn == true) dPay = double.Parse(txtApprove.Text);
            else dPay = double.Parse(txtCardApprove.Text);
            dSupp = FnPrice.CalcSupply(dPay);
            dTax = dPay - dSupp;

            if (_dCashYn == true) txtCashTax.Text = dTax.ToString();
            else txtCardTax.Text = dTax.ToString();
        }
        /// <summary>
        /// Tax-free: the selected tax box is simply set to 0.
        /// </summary>
        private void CalNoTax(bool _dCashYn)
        {
            if (_dCashYn == true) txtCashTax.Text = "0";
            else txtCardTax.Text = "0";
        }

        private void fbCRCard_AfterFind(object sender, bool succ)
        {
            CRCard_Validate(fbCRCard.Code);
        }

        /// <summary>
        /// Fills the card fee and settlement date for the selected card. The fee is (card receipt
        /// minus card discount) times fee%. For example, 10000 − 0 at 2.5% gives 250. The
        /// settlement date is computed in SQL as now plus setday days.
        /// </summary>
        private void CRCard_Validate(string _code)
        {
            string sql = "";
            double fee = 0;
            double setday = 0;
            double pricefee = 0;
            double price = 0;
            price = double.Parse(txtCardReceipt.Text) - double.Parse(txtDcCard.Text);
            // An empty code becomes -1 so the query returns no row and the fee and date are
            // cleared. A non-numeric code makes int.Parse throw.
            if (_code == "") _code = "-1";
            sql = " SELECT a.fee, a.setday, CONCAT('(',a.fee,'%)') as fee_name, concat('(',a.setday,'일후)') as setday_name, ";
            sql += " date_add(sysdate(),interval a.setday day) as paydate FROM credit_card as a";
            sql += " WHERE a.nidx = " + int.Parse(_code);
            DataTable dt = GVar.Db.GetDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                fee = double.Parse(dr["fee"].ToString());
                setday = int.Parse(dr["setday"].ToString());
                pricefee = price * (fee / 100);
                txtChargeCard.Text = pricefee.ToString();
                dtpPaydate.EditValue = GMod.ConvertToDateTime(dr["paydate"]);
            }
            else
            {
                txtChargeCard.Text = "0";
                dtpPaydate.EditValue = null;
            }
        }

        /// <summary>
        /// PoS 에서 넣어준.. m_iPointIndex 기준으로.. 적립금 포인트 적립 계산
        /// </summary>
        /// <param name="bCash"></param>
        /// <param name="bPointChange"></param>
        private void SetSavePoint(bool bCash, bool bPointChange = false)
        {
            // Sets the save-point box for cash or card.
            double dSaveRate = 0;
            double dUseRate = 0;

            // Index 1 computes points from customer rates; any other index sums the savepoint
            // column of the sale's detail lines.
            if (m_iPointIndex == 1)
            {
                PointEditTable.GetCustomerPointRate(GVar.Db, m_iCcode, out dSaveRate, out dUseRate);

                if (bCash == true)
                {
                    // bPointChange true leaves the existing value untouched. Math.Round uses
                    // banker's rounding, e.g. 12345 at 1% → 123.45 → 123.
                    if (bPointChange == false)
                    {
                        double dAmt = double.Parse(txtApprove.Text.ToString());
                        txtCashSavepoint.Text = Math.Round(dAmt * (dSaveRate / 100)).ToString();
                    }
                }
                else
                {
                    if (bPointChange == false)
                    {
                        double dAmt = double.Parse(txtCardApprove.Text.ToString());
                        // The card path multiplies by dUseRate, the second rate returned by
                        // GetCustomerPointRate.
                        txtCardSavepoint.Text = Math.Round(dAmt * (dUseRate / 100)).ToString();
                    }
                }
            }
            else
            {
                string sql = string.Empty;
                sql = "SELECT SUM(savepoint) FROM sale_d WHERE midx = " + ResultMasterIdx;
                if (bCash == true)
                {
                    // The scalar query runs twice; a null or empty sum shows as 0.
                    txtCashSavepoint.Text = String.IsNullOrEmpty(GVar.Db.ExecuteScalar(sql)) ? "0" : GVar.Db.ExecuteScalar(sql);
                }
                else
                {
                    txtCardSavepoint.Text = String.IsNullOrEmpty(GVar.Db.ExecuteScalar(sql)) ? "0" : GVar.Db.ExecuteScalar(sql);
                }
            }

            // With POS_CCODE_NO_PT on, the base POS customer never earns points, overriding the
            // value set above.
            if (GVar.ConfigDB.GetValue("POS_CCODE_NO_PT", false.ToString()) == true.ToString())
            {
                if (CustomersTable.GetPosBaseCCode().Equals(m_iCcode.ToString()))
                {
                    if (bCash == true) txtCashSavepoint.Text = "0";
                    else txtCardSavepoint.Text = "0";
                }
            }
        }

        /// <summary>
        /// Opens the point dialog for cash, seeded with the approved amount and current save/use
        /// points, then recalculates the cash totals.
        /// </summary>
        private void btnCashPoint_Click(object sender, RoutedEventArgs e)
        {
            RecvPayPointWindow RecvPayPointWin = new RecvPayPointWindow();
            RecvPayPointWin.Ccode = m_iCcode;
            RecvPayPointWin.m_dAmount = double.Parse(txtApprove.Text.ToString());
            RecvPayPointWin.m_iPointIndex = m_iPointIndex;
            RecvPayPointWin.txtSave_Point.Text = txtCashSavepoint.Text;
            RecvPayPointWin.txtUse_Point.Text = txtCashUsepoint.Text;
            RecvPayPointWin.m_bCashSaveYn = true;
            //기존 적용 값
            string sPrevUsePoint = txtCashUsepoint.Text;
            string sPrevSavePoint = txtCashSavepoint.Text;

            //받을 금액에서 사용 포인트 차감 설정 여부
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_받을금액에서사용포인트차감", false.ToString()) == true.ToString())
            {
                //분할결제시 모든 차감된 포인트 .. 금액이 들어가므로
                m_fPreUsePoint = Convert.ToDouble(RecvPayPointWin.txtUse_Point.Text);

            }

            // For point index 2 the balance shown excludes this sale's save points, so they are
            // not counted twice.
            if (GVar.Db.ExecuteScalar("SELECT pt_index FROM customers WHERE code = " + m_iCcode) == "2")
            {
                //중복으로 껀당
                RecvPayPointWin.txtPrev_Point.Text = (CustomersTable.GetCurnPoint(m_iCcode) - Convert.ToDouble(txtCashSavepoint.Text)).ToString();
            }
            else
            {
                RecvPayPointWin.txtPrev_Point.Text = CustomersTable.GetCurnPoint(m_iCcode).ToString();
            }
            RecvPayPointWin.m_dCashReceipt = GMod.ConvertToDouble(txtCashReceipt.Text);
            RecvPayPointWin.Owner = this.Owner;
            // Stays false when the dialog is cancelled; otherwise it is false only if the used
            // points changed and the saved points did not.
            bool useSetValue = false;
            if (RecvPayPointWin.ShowDialog() == true)
            {
                txtCashSavepoint.Text = RecvPayPointWin.txtSave_Point.Text;
                txtCashUsepoint.Text = RecvPayPointWin.txtUse_Point.Text;

                //사용포인트만 바뀌고 적립포인트는 바뀌지않은 경우 SetValue 재설정 안함.
                if (sPrevUsePoint != txtCashUsepoint.Text && sPrevSavePoint == txtCashSavepoint.Text)
                    useSetValue = false;
                else
                    useSetValue = true;
            }

            TextCal(false, false, useSetValue);
        }

        /// <summary>
        /// Card counterpart of btnCashPoint_Click, without the amount-due deduction or cash
        /// receipt. It always recomputes through TextCalCard.
        /// </summary>
        private void btnCardPoint_Click(object sender, RoutedEventArgs e)
        {
            RecvPayPointWindow RecvPayPointWin = new RecvPayPointWindow();
            RecvPayPointWin.Ccode = m_iCcode;
            RecvPayPointWin.m_dAmount = double.Parse(txtCardApprove.Text.ToString());
            RecvPayPointWin.m_iPointIndex = m_iPointIndex;
            RecvPayPointWin.txtSave_Point.Text = txtCardSavepoint.Text;
            RecvPayPointWin.txtUse_Point.Text = txtCardUsepoint.Text;
            RecvPayPointWin.m_bCashSaveYn = false;
            if (GVar.Db.ExecuteScalar("SELECT pt_index FROM customers WHERE code = " + m_iCcode) == "2")
            {
                RecvPayPointWin.txtPrev_Point.Text = (CustomersTable.GetCurnPoint(m_iCcode) - Convert.ToDouble(txtCardSavepoint.Text)).ToString();
            }
            else
            {
                RecvPayPointWin.txtPrev_Point.Text = CustomersTable.GetCurnPoint(m_iCcode).ToString();
            }
            RecvPayPointWin.Owner = this.Owner;
            if (RecvPayPointWin.ShowDialog() == true)
            {
                txtCardSavepoint.Text = RecvPayPointWin.txtSave_Point.Text;
                txtCardUsepoint.Text = RecvPayPointWin.txtUse_Point.Text;
            }

            TextCalCard();
        }

        /// <summary>
        /// Re-entry guard: TextCalCard writes txtDcCard.Text, which raises this event again;
        /// m_bCalc is true during that write. A zero card receipt skips the calculation.
        /// </summary>
        private void txtDcCard_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!TextIsValid()) return;
            if (double.Parse(txtCardReceipt.Text) == 0) return;

            if (m_bCalc == false)
            {
                TextCalCard();
            }
        }

        /// <summary>
        /// Approved amount = receipt − (discount + used points), floored at the receipt when that
        /// sum is negative. For example, receipt 10000, discount 1000 and points 500 give dLackAmt
        /// −1500, dRet 1500 and approval "8,500". Then tax and save points are refreshed.
        /// </summary>
        private void TextCalCard()
        {
            m_bCalc = true;

            double dDcAmt = 0;
            double dRecv = 0;
            double dRet = 0;
            double dDcRecv = 0;
            double dUsePoint = 0;
            double dLackAmt = 0;

            // Each field is parsed only if it contains at least one digit, otherwise it counts as
            // 0.
            if (Regex.Replace(txtCardReceipt.Text, @"\D", "") != "") dRecv = double.Parse(txtCardReceipt.Text.ToString());
            if (Regex.Replace(txtDcCard.Text, @"\D", "") != "") dDcAmt = double.Parse(txtDcCard.Text.ToString());

            if (Regex.Replace(txtCardUsepoint.Text, @"\D", "") != "") dUsePoint = double.Parse(txtCardUsepoint.Text.ToString());

            //잔액체크
            dLackAmt = (dRecv - (dRecv + dDcAmt + dUsePoint));
            if (dLackAmt == 0) dRet = 0;
            else if (dLackAmt < 0) dRet = Math.Abs(dLackAmt);
            else if (dLackAmt > 0) dRet = 0;


            txtDcCard.Text = string.Format(m_decimal, dDcAmt);
            dDcRecv = dRecv - dRet;
            txtCardApprove.Text = string.Format("{0:#,##0}", dDcRecv);
            // Cleared before the tax and point updates, which do not touch txtDcCard.
            m_bCalc = false;

            if (m_bTaxYn == true) CalTax(false);
            else CalNoTax(false);

            SetSavePoint(false, false);
        }

        /// <summary>
        /// Quick-amount buttons copy the label's amount into the received total; a blank label does
        /// nothing.
        /// </summary>
        private void btnMon0_Click(object sender, RoutedEventArgs e)
        {
            string sMon = "";
            sMon = labMon0.Content.ToString();
            if (sMon == "") return;
            txtTot.Text = sMon;
        }

        private void btnMon1_Click(object sender, RoutedEventArgs e)
        {
            string sMon = "";
            sMon = labMon1.Content.ToString();
            if (sMon == "") return;
            txtTot.Text = sMon;
        }

        private void btnMon2_Click(object sender, RoutedEventArgs e)
        {
            string sMon = "";
            sMon = labMon2.Content.ToString();
            if (sMon == "") return;
            txtTot.Text = sMon;
        }

        private void btnMon3_Click(object sender, RoutedEventArgs e)
        {
            string sMon = "";
            sMon = labMon3.Content.ToString();
            if (sMon == "") return;
            txtTot.Text = sMon;
        }

        /// <summary>
        /// Mirrors the cash amount due into the received total whenever it contains digits.
        /// </summary>
        private void txtCashReceipt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!TextIsValid()) return;
            if (Regex.Replace(txtCashReceipt.Text, @"\D", "") != "") txtTot.Text = txtCashReceipt.Text.ToString();
        }

        /// <summary>
        /// Mirrors the card amount into the approved amount, then TextCalCard re-derives it after
        /// discount and points.
        /// </summary>
        private void txtCardReceipt_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!TextIsValid()) return;
            if (Regex.Replace(txtCardReceipt.Text, @"\D", "") != "") txtCardApprove.Text = txtCardReceipt.Text.ToString();

            TextCalCard();
        }

        /// <summary>
        /// Opens the sales slip view for the current sale in the main window. It does nothing for
        /// an unpaid save or unless the sale joins to exactly one customer row.
        /// </summary>
        private void PrintDeal()
        {
            string sql = string.Empty;
            DataTable dt = null;

            if (m_bMisuSave == true) return;

            sql = "select b.code, b.comp_alias, a.dealdate, a.receipt_yn from sale_m as a ";
            sql += " inner join customers as b on a.ccode = b.code ";
            sql += " where ";
            sql += " a.midx = " + ResultMasterIdx;

            dt = GVar.Db.GetDataTable(sql);

            if (dt == null) return;
            if (!(dt.Rows.Count == 1)) return;
            string dealdate = Convert.ToDateTime(dt.Rows[0]["dealdate"]).ToString("yyyy-MM-dd");
            string ccode = dt.Rows[0]["code"].ToString();
            string compalias = dt.Rows[0]["comp_alias"].ToString();
            bool receiptYn = Convert.ToBoolean(dt.Rows[0]["receipt_yn"]);
            string tag = "ReceiptManageUC_" + BizMode.SALE.ToString();

            //매출전표 보여주기
            (Application.Current.MainWindow as MainWindow).WindowState = System.Windows.WindowState.Maximized;
            // An existing panel with the same tag is closed first, so only one sales slip panel
            // stays open; both branches then open a fresh view for ResultMasterIdx.
            MdiChildCommon win = (Application.Current.MainWindow as MainWindow).GetPanelByTagName(tag) as MdiChildCommon;
            if (win != null)
            {
                win.Close();
                ReceiptManageUC contentUc = new ReceiptManageUC(BizMode.SALE, dealdate, ccode, compalias, ResultMasterIdx, receiptYn, true);
                (System.Windows.Application.Current.MainWindow as MainWindow).MdiChildShow(contentUc);
            }
            else
            {
                ReceiptManageUC contentUc = new ReceiptManageUC(BizMode.SALE, dealdate, ccode, compalias, ResultMasterIdx, receiptYn, true);
                (Application.Current.MainWindow as MainWindow).MdiChildShow(contentUc);
            }
        }
        
        private void Window_Closed(object sender, EventArgs e)
        {
            if (this.DialogResult == true)
            {
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거스름돈메시지표시", false.ToString()) == true.ToString())
                {
                    if (m_bComPlex == false)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Builds a payment summary: card mode lists receipt, approval, discount, card and
        /// instalment months; other modes list received, paid, discount and change, plus the
        /// cash-receipt purpose in RECEIPT mode.
        /// </summary>
        private void SetMsg()
        {
            StringBuilder sb = new StringBuilder();
            if (m_CashPayType == CashPayType.CARD)
            {
                sb.AppendLine("결제금액 :  " + string.Format("{0:#,##0}", txtCardReceipt.Value) + " 원");
                sb.AppendLine("승인금액 :  " + string.Format("{0:#,##0}", txtCardApprove.Value) + " 원");
                sb.AppendLine("할인금액 :  " + string.Format("{0:#,##0}", txtDcCard.Value) + " 원");
                sb.AppendLine("카드종류 :  " + fbCRCard.Text);
                sb.AppendLine("할부개월 :  " + cmbCardDiv.Text + " 개월");
            }
            else
            {
                sb.AppendLine("받은금액 :  " + string.Format("{0:#,##0}", txtTot.Value) + " 원");
                sb.AppendLine("결제금액 :  " + string.Format("{0:#,##0}", txtCashReceipt.Value) + " 원");
                sb.AppendLine("할인금액 :  " + string.Format("{0:#,##0}", txtDc.Value) + " 원");
                sb.AppendLine("거스름돈 :  " + string.Format("{0:#,##0}", txtChange.Value) + " 원");
                if (m_CashPayType == CashPayType.RECEIPT)
                {
                    if (rdoBranch1.IsChecked == true) sb.AppendLine("현금영수증 : 소득공제용");
                    else if (rdoBranch2.IsChecked == true) sb.AppendLine("현금영수증 : 지출증빙용");
                    else if (rdoBranch3.IsChecked == true) sb.AppendLine("현금영수증 : 자진발급용");
                }
            }
        }

        /// <summary>
        /// Pads a one-character instalment entry to two digits, e.g. "3" → "03".
        /// </summary>
        private void cmbCardDiv_LostFocus(object sender, RoutedEventArgs e)
        {
            if (cmbCardDiv.Text.Length == 1)
            {
                cmbCardDiv.Text = cmbCardDiv.Text.PadLeft(2, '0');
            }
        }
    }
}
