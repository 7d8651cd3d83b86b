/*
 * Runs the card branch of the POS payment window. It loads the sale to be paid, or a customer's
 * outstanding balance, and fills the amount and tax fields. When approve is clicked, it validates
 * the input and may send a tax-refund request. It then sends the card request through a VAN dialog
 * and writes the receive row, accounting entry and printouts. LoadDataSale and LoadDataReceipt
 * fill the shared state: the sale row in m_dtTableSale and the receive row at m_dtTable.Rows[0].
 * AssignData_Card copies sale values into that receive row and PayCard saves it. m_bMisuSave
 * switches the steps from paying a sale to collecting a receivable. A timer guard stops a key or
 * click that is still held from starting a second approval once the VAN dialog closes.
 */
#pragma warning disable 1591

using System;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    public partial class PosCashPayWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Builds and runs the query for the amount due on _midx and sets m_dNoTax and m_dPVat for
        /// VanCommunication. With m_bMisuSave, _midx is used as a customer code and the whole
        /// receivable is due with zero VAT; otherwise it is a sale master index. Returns false when
        /// the query fails or finds no row, and shows a message only in the second case.
        /// </summary>
        bool LoadDataSale(int _midx)
        {
            string SelectFieldQuery = " SELECT";

            if (m_bMisuSave)
            {
                // Collection case: one row from customers, with the database server's current time
                // as the deal date, so the closing-date check in IsValid_Card runs against the
                // current day.
                SelectFieldQuery += " code as ccode, cur_recvbl as receipt_amount, sysdate() as dealdate, 0 as vat from customers ";
                SelectFieldQuery += " where ";
                SelectFieldQuery += " code = " + _midx.ToString();
            }
            else
            {
                // The outer query sums the per-receive columns of the inner query back to one row
                // per sale; amount is the cash plus card already received for this sale.
                SelectFieldQuery += " a.midx, a.ccode, SUM(a.amount1) AS cash_amount, ";
                SelectFieldQuery += " SUM(a.amount2) AS card_amount, ";
                SelectFieldQuery += " SUM(a.dc) AS dc, ";
                SelectFieldQuery += " SUM(a.amount1) + SUM(a.amount2) AS amount,";

                // POS_입금액미수금포함 옵션 체크
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
                {
                    // Option on: the amount due is the customer's whole current receivable, not
                    // just this sale.
                    SelectFieldQuery += " a.cur_recvbl as receipt_amount,";
                }
                else
                {
                    // Option off: the sale total less what receive rows already cover. Example:
                    // tot_amt 50000 with one earlier cash row of 20000 and dc 1000 gives 50000 -
                    // (20000 + 0 + 1000 + 0) = 29000.
                    SelectFieldQuery += " a.tot_amt - (SUM(a.amount1) + SUM(a.amount2) + sum(a.dc) + sum(a.usepoint)) as receipt_amount,";
                }

                SelectFieldQuery += " a.dealdate, a.vat";
                SelectFieldQuery += " FROM (";
                SelectFieldQuery += " SELECT a.*, ";
                // The inner select splits each linked receive row by dealtype: 0 and 2 count as
                // amount1, 1 as amount2. IFNULL(...,10) sends a sale with no receive row to the
                // ELSE branch, so both are 0. With the tax-refund addon, the refunded part is
                // added back into the paid amounts.
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    SelectFieldQuery += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN (b.amount + b.taxRefund) WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
                    SelectFieldQuery += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN (b.amount + b.taxRefund) ELSE 0 END AS amount2, ";
                }
                else
                {
                    SelectFieldQuery += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
                    SelectFieldQuery += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN b.amount ELSE 0 END AS amount2, ";
                }
                // Missing receive rows count as no discount and no points used.
                SelectFieldQuery += " IFNULL(b.dc,0) AS dc, ";
                SelectFieldQuery += " IFNULL(b.usepoint,0) AS usepoint";
                SelectFieldQuery += " FROM (";
                // The innermost query totals the sale lines of the one sale and carries the
                // customer's current receivable. The customers inner join means a sale whose
                // customer code has no customers row yields no row.
                SelectFieldQuery += " SELECT  m.midx, m.ccode, m.dealdate, SUM(d.tot_amt) AS tot_amt, SUM(d.vat) AS vat, c.cur_recvbl";
                SelectFieldQuery += " FROM ((sale_m AS m";
                SelectFieldQuery += " INNER JOIN sale_d as d ON m.midx = d.midx)";
                SelectFieldQuery += " INNER JOIN customers AS c ON m.ccode = c.code)";
                // Only sales whose input_type is in the listed set, or that already have a receipt
                // date, qualify; any other sale returns no row and the method reports no data.
                SelectFieldQuery += " WHERE ( m.input_type in (10,11,61,1)";
                SelectFieldQuery += " OR  m.receipt_date IS NOT NULL ) ";
                SelectFieldQuery += " AND m.dealdate ";
                SelectFieldQuery += " AND m.midx = " + _midx.ToString();
                SelectFieldQuery += " GROUP BY m.midx, m.ccode, m.dealdate, c.cur_recvbl) AS a";
                // The LEFT JOIN keeps the sale when no receive row points at it through dealidx.
                SelectFieldQuery += " LEFT JOIN receive AS b ON a.midx = b.dealidx) AS a";

                // POS_입금액미수금포함 옵션 체크
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
                {
                    // cur_recvbl has to be grouped here because the select list for this option
                    // reads a.cur_recvbl.
                    SelectFieldQuery += " GROUP BY a.tot_amt, a.midx, a.ccode, a.dealdate, a.vat, a.cur_recvbl";
                }
                else
                {
                    SelectFieldQuery += " GROUP BY a.tot_amt, a.midx, a.ccode, a.dealdate, a.vat";
                }
            }

            m_dtTableSale = GVar.Db.GetDataTable(SelectFieldQuery, true);
            // null means the query itself failed; the caller gets false without a message.
            if (m_dtTableSale == null)
            {
                return false;
            }
            else
            {
                if (m_dtTableSale.Rows.Count == 0)
                {
                    MessageBox.Show("결제할 매출자료가 없습니다!", Properties.Resources.Str01055);
                    return false;
                }
                else
                {
                    if (m_bMisuSave)
                    {
                        // For collections the whole amount is treated as tax-free and VAT is zero.
                        m_dNoTax = (double)this.m_dtTableSale.Rows[0]["receipt_amount"];
                        m_dPVat = 0;
                    }
                    else
                    {
                        // The second query splits the sale's line totals into tax-free lines (vat
                        // 0) and taxed lines, and derives notax2 as the customer's receivable
                        // minus the taxed part.
                        SelectFieldQuery = " SELECT ";
                        SelectFieldQuery += " a.notax, (c.cur_recvbl - a.tax) AS notax2 ";
                        SelectFieldQuery += " FROM ";
                        SelectFieldQuery += " (SELECT ";
                        SelectFieldQuery += " m.ccode, ";
                        SelectFieldQuery += " SUM(CASE d.vat WHEN 0 THEN d.tot_amt ELSE 0 END) AS notax,";
                        SelectFieldQuery += " SUM(CASE d.vat WHEN 0 THEN 0 ELSE d.tot_amt END) AS tax ";
                        SelectFieldQuery += " FROM (sale_m AS m ";
                        SelectFieldQuery += " INNER JOIN sale_d AS d ON m.midx = d.midx) ";
                        SelectFieldQuery += " WHERE ";
                        SelectFieldQuery += " m.midx = " + _midx.ToString();
                        SelectFieldQuery += " GROUP BY m.ccode) AS a ";
                        SelectFieldQuery += " INNER JOIN customers AS c ON a.ccode = c.code ";

                        System.Data.DataTable dtTemp = GVar.Db.GetDataTable(SelectFieldQuery, true);
                        // POS_입금액미수금포함 옵션 체크
                        if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
                        {
                            // Option on: the tax-free share is the receivable minus the taxed
                            // lines, floored at zero. Example: receivable 30000 with taxed lines
                            // of 33000 gives -3000, stored as 0.
                            m_dNoTax = (double)dtTemp.Rows[0]["notax2"];

                            if (m_dNoTax < 0)
                            {
                                m_dNoTax = 0;
                            }
                        }
                        else
                        {
                            // Option off: only the tax-free lines of this sale.
                            m_dNoTax = (double)dtTemp.Rows[0]["notax"];
                        }
                        
                        // m_dPVat keeps the sale's full VAT; VanCommunication compares the entered
                        // tax against it to decide whether the tax-free share applies.
                        m_dPVat = (double)this.m_dtTableSale.Rows[0]["vat"];
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the receive table's columns together with joined display names, customer balances
        /// and the placeholder vat and allot columns that AssignData_Card fills. The nidx -1 filter
        /// serves to fetch the column layout. AssignData_Card and later steps index Rows[0], so
        /// m_dtTable must hold a row by then. Returns false only when the query fails.
        /// </summary>
        bool LoadDataReceipt()
        {
            string SelectFieldQuery = "";
            SelectFieldQuery += " select ";
            SelectFieldQuery += " m.nidx, m.dealdate, ";
            SelectFieldQuery += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            SelectFieldQuery += " m.amount, m.total, m.dc, m.dealtype, ";
            SelectFieldQuery += " m.fee, m.subcode, m.submemo, ";
            SelectFieldQuery += " m.expiredate, m.charge_code, ";
            SelectFieldQuery += " e3.name as charge_name, m.remarks, ";
            SelectFieldQuery += " m.dealidx, m.input_type, ";
            SelectFieldQuery += " m.billnote_code, bi.code as billnote_name, ";
            SelectFieldQuery += " m.card_code, cc.name as card_name, ";
            SelectFieldQuery += " m.bankbook_code, bb.name as bank_name, ";
            SelectFieldQuery += " m.`savepoint`, ";
            SelectFieldQuery += " m.usepoint, ";
            // oldtot and oldpoint give the row's existing gross total and its net point use.
            SelectFieldQuery += " m.amount + m.dc + m.usepoint as oldtot, ";
            SelectFieldQuery += " m.usepoint - m.`savepoint` as oldpoint,";
            SelectFieldQuery += " m.gcode, ct.const_name as const_name,";
            SelectFieldQuery += " m.accountbook_code,";
            SelectFieldQuery += " m.data_creator, e2.name as data_creator_name, ";
            SelectFieldQuery += " m.data_updater, e3.name as data_updater_name, ";
            SelectFieldQuery += " m.data_updated, m.data_created,";
            // Both balance columns are the difference of the customer's arrear and receivable,
            // with opposite signs.
            SelectFieldQuery += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl,";
            SelectFieldQuery += " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot,";
            SelectFieldQuery += " m.changemoney, m.userstype";
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // The taxRefund column exists only when the addon is on, matching LoadDataSale's
                // use of b.taxRefund.
                SelectFieldQuery += ", m.taxRefund";
            }
            SelectFieldQuery += " from receive as m ";
            SelectFieldQuery += " inner join customers as c on m.ccode = c.code ";
            SelectFieldQuery += " left join employees as e1 on m.data_updater = e1.code ";
            SelectFieldQuery += " left join employees as e2 on m.data_creator = e2.code ";
            SelectFieldQuery += " left join employees as e3 on m.charge_code = e3.code ";
            SelectFieldQuery += " LEFT JOIN billnote as bi ON m.billnote_code = bi.code ";
            SelectFieldQuery += " LEFT JOIN credit_card as cc on m.card_code = cc.nidx ";
            SelectFieldQuery += " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx ";
            SelectFieldQuery += " LEFT JOIN constrt as ct ON m.gcode = ct.code ";
            SelectFieldQuery += " where m.nidx = -1 ";

            m_dtTable = GVar.Db.GetDataTable(SelectFieldQuery, true);
            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }

        bool LoadDataCustomer(int _ccode)
        {
            return true;
        }

        /// <summary>
        /// Copies the due amount from the first sale row into the card and cash entry fields,
        /// adjusting for a tax refund. It then applies the zero-fill option, the tax flags and the
        /// point-saving mode for the current pay type. It reads Rows[0] directly, so LoadDataSale
        /// must have succeeded first.
        /// </summary>
        bool RefreshData()
        {
            System.Data.DataRow rowSale = m_dtTableSale.Rows[0];

            txtAmount.Text = rowSale["receipt_amount"].ToString();

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                double dTelTotPrc;
                // The refund price is subtracted after its thousands separators are removed.
                // Example: receipt_amount 30000 and m_sTaxRefundPrice "5,000" give 25000 in every
                // total and approve field.
                dTelTotPrc = double.Parse(rowSale["receipt_amount"].ToString()) - double.Parse(m_sTaxRefundPrice.Replace(",", ""));

                txtTot.Text = dTelTotPrc.ToString();

                txtApprove.Text = dTelTotPrc.ToString();

                txtCashReceipt.Text = dTelTotPrc.ToString();

                txtCardReceipt.Text = dTelTotPrc.ToString();

                txtCardApprove.Text = dTelTotPrc.ToString();

                if (m_isFirstRefundComplex)//복합결제시 0원인 결제가 남지 않도록 최초진입시에만 예외처리
                {
                    // After this branch m_sTaxRefundPrice is "0", so any later refresh passes the
                    // full receipt_amount through unchanged.
                    txtAmount.Text = string.Format("{0:#,###}", (double.Parse(rowSale["receipt_amount"].ToString()) - double.Parse(m_sTaxRefundPrice)));

                    m_sTaxRefundPrice = "0";
                    txtTaxRefund.Text = "0";
                }
                else
                {
                    txtAmount.Text = rowSale["receipt_amount"].ToString();
                    txtTaxRefund.Text = m_sTaxRefundPrice;
                }

                // Unlike the else branch, the tax fields are not copied from the sale row; CalTax
                // sets them after the amounts change.
                CalTax(true);
                CalTax(false);
            }
            else
            {
                txtTot.Text = rowSale["receipt_amount"].ToString();

                txtApprove.Text = rowSale["receipt_amount"].ToString();

                txtCashReceipt.Text = rowSale["receipt_amount"].ToString();

                txtCardReceipt.Text = rowSale["receipt_amount"].ToString();

                txtCardApprove.Text = rowSale["receipt_amount"].ToString();

                // Without the addon, the sale's VAT goes straight into both tax fields.
                txtCashTax.Text = rowSale["vat"].ToString();
                txtCardTax.Text = rowSale["vat"].ToString();
            }

            // For types other than CARD the option defaults to "True"; only an explicit "False"
            // clears the received amount, approve amount and cash tax, leaving the cashier to type
            // the sum received.
            if (m_CashPayType != CashPayType.CARD)
            {
                // POS_현금통장결제시받은금액자동입력 옵션 체크
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_현금통장결제시받은금액자동입력", true.ToString()) == false.ToString())
                {
                    txtTot.Text = "0";
                    txtApprove.Text = "0";
                    txtCashTax.Text = "0";

                    CalTax(true);
                    CalTax(false);
                }
            }

            // A nonzero VAT marks the payment as taxed; in a complex payment the tax fields are
            // recomputed once more.
            if (double.Parse(rowSale["vat"].ToString()) != 0)
            {
                m_bTaxYn = true;
                if (m_bComPlex == true)
                {
                    CalTax(true);
                    CalTax(false);
                }
            }

            // Point saving is turned on for CASH and RECEIPT and off for CARD; any other type
            // leaves it as it was.
            switch (m_CashPayType)
            {
                case CashPayType.CASH:
                    SetSavePoint(true);
                    break;
                case CashPayType.CARD:
                    SetSavePoint(false);
                    break;
                case CashPayType.RECEIPT:
                    SetSavePoint(true);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Blocks the card approve button until the approve keys and the mouse button have been
        /// released and quiet for CardApproveQuietTime. The timer is created once, with a 100 ms
        /// interval at Background priority, and is restarted on each call. Repeated calls therefore
        /// just renew the block and reset the start of the quiet period.
        /// </summary>
        void BlockCardApproveUntilFreshInput()
        {
            m_cardApproveWaitForFreshInput = true;
            m_cardApproveLastInputUtc = System.DateTime.UtcNow;

            if (m_cardApproveRearmTimer == null)
            {
                m_cardApproveRearmTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Background, Dispatcher);
                m_cardApproveRearmTimer.Interval = System.TimeSpan.FromMilliseconds(100);
                m_cardApproveRearmTimer.Tick += CardApproveRearmTimer_Tick;
            }

            m_cardApproveRearmTimer.Stop();
            m_cardApproveRearmTimer.Start();
        }

        /// <summary>
        /// Reports whether any of these inputs is held right now; the guard treats each of them as
        /// input that could fire approval again.
        /// </summary>
        bool IsCardApproveInputPressed()
        {
            return Keyboard.IsKeyDown(Key.F7)
                || Keyboard.IsKeyDown(Key.Enter)
                || Keyboard.IsKeyDown(Key.Return)
                || Keyboard.IsKeyDown(Key.Space)
                || Mouse.LeftButton == MouseButtonState.Pressed;
        }

        /// <summary>
        /// Runs every 100 ms while the block is active. A hidden or unloaded window stops the timer
        /// but leaves m_cardApproveWaitForFreshInput set. A held input restarts the quiet period.
        /// Once the inputs have been quiet long enough, a single check is queued at ApplicationIdle
        /// priority, so it runs only after pending input and rendering work.
        /// </summary>
        void CardApproveRearmTimer_Tick(object sender, System.EventArgs e)
        {
            if (!IsLoaded || !IsVisible)
            {
                m_cardApproveRearmTimer.Stop();
                return;
            }

            if (IsCardApproveInputPressed())
            {
                m_cardApproveLastInputUtc = System.DateTime.UtcNow;
                return;
            }

            if (m_isCardApproveProcessing || m_cardApproveIdleCheckQueued
                || (System.DateTime.UtcNow - m_cardApproveLastInputUtc) < CardApproveQuietTime)
            {
                return;
            }

            // The queued flag keeps more than one idle check from stacking up while one is
            // pending.
            m_cardApproveIdleCheckQueued = true;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new System.Action(() =>
            {
                m_cardApproveIdleCheckQueued = false;

                // Every condition is checked again because input may have arrived between queueing
                // and running; only then is the block lifted and the timer stopped.
                if (m_cardApproveWaitForFreshInput
                    && !m_isCardApproveProcessing
                    && !IsCardApproveInputPressed()
                    && (System.DateTime.UtcNow - m_cardApproveLastInputUtc) >= CardApproveQuietTime)
                {
                    m_cardApproveWaitForFreshInput = false;
                    m_cardApproveRearmTimer.Stop();
                }
            }));
        }

        /// <summary>
        /// Ignores the click while an approval is running or the post-dialog block is active. An
        /// ignored click also restamps the last input time, so repeated clicking keeps extending
        /// the wait. The finally clears the processing flag even when ApproveCardCore throws or
        /// returns early.
        /// </summary>
        private void btnApprove_Card_Click(object sender, RoutedEventArgs e)
        {
            if (m_isCardApproveProcessing || m_cardApproveWaitForFreshInput)
            {
                m_cardApproveLastInputUtc = System.DateTime.UtcNow;
                return;
            }

            m_isCardApproveProcessing = true;

            try
            {
                ApproveCardCore();
            }
            finally
            {
                m_isCardApproveProcessing = false;
            }
        }

        /// <summary>
        /// Runs one card approval in order: validation and assignment into the receive row,
        /// optional monitoring start, optional tax-refund request, the VAN request for rdoVan1,
        /// then PayCard and the after-payment outputs. Any failure returns without setting
        /// DialogResult, so the window stays open.
        /// </summary>
        private void ApproveCardCore()
        {
            if (!IsValid_Main_Card())
            {
                return;
            }

            // Monitoring runs when the config value is "1", which is also the default. Its key is
            // the customer code for a collection and the sale master index otherwise.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                if (this.m_bMisuSave)
                {
                    J3Main.BaseClasses.ModPosProc.Proc_Init(m_iCcode, 0, 0);
                }
                else
                {
                    J3Main.BaseClasses.ModPosProc.Proc_Init(ResultMasterIdx, 0, 0);
                }
            }

            // Reset on each attempt: the refund result defaults to success, so the check below
            // stops approval only when a refund request actually failed.
            m_bTaxRefundResult = true;
            m_bTaxTRS = false;// 세환급대상 여부 확인용
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (J3Main.Properties.Settings.Default.POS_Van == 3)//KICC만
                {
                    if (!m_bComPlex)
                    {
                        // -1 means no refund request has been registered; the VAN failure path
                        // cancels a refund only when this has changed.
                        m_taxRefund_Code = -1;

                        // A refund is attempted only for a single payment with a VAN setting of 3,
                        // a receive total of 15000 or more, and m_bUseTRS on.
                        if (double.Parse(m_dtTable.Rows[0]["total"].ToString()) >= 15000)//15000원 미만의 경우 수용 거부
                        {
                            if (m_bUseTRS == true)//세환급사용 
                            {
                                m_isTaxRefund = true;

                                // A refund price already entered is sent with argument 1;
                                // otherwise the cashier is asked in a dialog, and a yes sends with
                                // argument 0.
                                if (double.Parse(m_sTaxRefundPrice) > 0)
                                {
                                    m_bTaxRefundResult = this.SendTaxRefund_KICC(1);
                                    m_bTaxTRS = true;
                                }
                                else
                                {
                                    J3Main.ZALRORIA.TaxRefund.TaxRefundYnDialog frm_dlg = new ZALRORIA.TaxRefund.TaxRefundYnDialog();//폼 지정
                                    m_bTaxTRS = frm_dlg.ShowDialog();

                                    if (m_bTaxTRS == true)
                                    {
                                        m_bTaxRefundResult = this.SendTaxRefund_KICC(0);
                                    }
                                }

                                if (m_bTaxRefundResult == false)//세환급 오류시 승인 취소 후 종료
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            if (rdoVan1.IsChecked == true) // 신용카드 결제
            {
                if (m_isSimplePay)
                {
                    m_dtTable.Rows[0]["approvaltype"] = 5;  // (간편결제) 
                }
                else
                {
                    m_dtTable.Rows[0]["approvaltype"] = 4;  // (프린터 카드리더승인)
                }
                // AcceptChanges makes the new approvaltype the row's original value and clears its
                // modified state before the VAN window gets the table.
                m_dtTable.Rows[0].AcceptChanges();

                string kakaoCode = "";

                // The barcode prompt is offered only for VAN settings 0 and 1 and only when its
                // user option is on; an empty result keeps the plain card request.
                if (J3Main.Properties.Settings.Default.POS_Van == 0 || J3Main.Properties.Settings.Default.POS_Van == 1)
                {
                    if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_KSNET_카카오페이사용", false.ToString())))
                    {
                        kakaoCode = MjWpfForms.InputBox.Show(Owner, "카카오페이 바코드를 스캔해주세요.", "", "");
                    }
                }

                // Request type precedence: m_isSimplePay overrides a scanned barcode, which
                // overrides the plain card request.
                PosVanCommonWindow.VanRequestType _VanType = PosVanCommonWindow.VanRequestType.CARD_APP;
                if (!string.IsNullOrEmpty(kakaoCode))
                {
                    _VanType = PosVanCommonWindow.VanRequestType.KAKAO;
                }
                if (m_isSimplePay)
                {
                    _VanType = PosVanCommonWindow.VanRequestType.SIMPLEPAY;
                }
                if (VanCommunication(CashPayType.CARD, _VanType, kakaoCode) == false)
                {
                    // On VAN failure the monitoring session is closed and any registered tax
                    // refund is cancelled, so no refund stays open without a card approval.
                    if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    {
                        J3Main.BaseClasses.ModPosProc.Proc_End();
                    }
                    //세환급 KICC 정보 폐기
                    if (GVar.ConfigDB.AddonTaxRefund)
                    {
                        if (J3Main.Properties.Settings.Default.POS_Van == 3)//KICC만
                        {
                            if (m_taxRefund_Code != -1)
                            {
                                this.SendTaxRefund_KICC_Cancel(m_taxRefund_Code);
                            }
                        }
                    }
                    return;
                }

                // The VAN output's memcom value goes into submemo and agreeno into remarks;
                // GetCardCode then looks up the card by that submemo.
                m_dtTable.Rows[0]["submemo"] = J3Main.BaseClasses.ModVan.m_dbRowVanOut["memcom"];
                m_dtTable.Rows[0]["remarks"] = J3Main.BaseClasses.ModVan.m_dbRowVanOut["agreeno"];
                m_dtTable.Rows[0].AcceptChanges();

                // When a card code is found or created, the row also gets the fee from
                // txtChargeCard and the date from dtpPaydate.
                int iCardCode = GetCardCode();
                if (iCardCode != -1)
                {
                    m_dtTable.Rows[0]["card_code"] = iCardCode;
                    m_dtTable.Rows[0]["fee"] = txtChargeCard.Value;
                    m_dtTable.Rows[0]["expiredate"] = dtpPaydate.EditValue;
                    m_dtTable.Rows[0].AcceptChanges();
                }
            }

            // PayCard saves the receive row; only after that is DialogResult set, which closes the
            // window when it was opened as a dialog.
            if (this.PayCard())
            {
                this.DialogResult = true;

                //추가적으로 처리해야 할 작업 
                this.PosAfter_Mutil();

                // The tax invoice, message, receipt and statement steps run only for a single
                // (non-complex) payment.
                if (!m_bComPlex)
                {
                    //기본 세금계산서 저장옵션 
                    if (!m_bMisuSave)//미수금 수금시 발행 금지
                    {
                        string sTaxYn = GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString());
                        // The invoice is saved only when POS_SAVE_TAX is "True" and OptEtaxOnlyYn
                        // is false.
                        if (sTaxYn == true.ToString() && !(GVar.ConfigDB.OptEtaxOnlyYn))
                        {
                            J3Main.DbObject.SaleTaxTable tblTax = new J3Main.DbObject.SaleTaxTable(GVar.Db);
                            tblTax.PosSaveTax(GVar.Db, ResultMasterIdx);
                        }
                    }                    

                    //화면 맨 하단 출력메세지
                    ShowFloatMsg();

                    //카드결제 시 영수증출력
                    if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드영수증출력여부", false.ToString())))
                    {
                        // With the receipt option on, the cashier is asked before printing; with
                        // it off, the receipt prints without asking.
                        if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str10142, "") == MessageBoxResult.Yes)
                        {
                            PrintRcpt(1);
                        }
                    }
                    else
                    {
                        PrintRcpt(1);
                    }

                    // {옵션} 카드결제완료 후 => 거래명세서 자동출력
                    if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래명세표발행", false.ToString())) && ! m_bMisuSave)//미수금 수금시 발행 금지
                    {
                        Receipt();
                        ReceiptPublish();
                    }
                }

                //결제창에서 선택한 카드코드(폼 내에서 선택한 카드코드) 넘겨주기
                if (m_CashPayType == CashPayType.CARD)
                {
                    // The card picked in the selector is remembered only when rdoVan2 is checked
                    // in a card-type window.
                    if (rdoVan2.IsChecked == true)
                    {
                        m_cfgForm.SetValue("POSCashPayWindow_CardName", fbCRCard.Text);
                        m_cfgForm.SetValue("POSCashPayWindow_CardCode", fbCRCard.Code);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the credit_card nidx whose name equals the receive row's submemo for this
        /// office, and creates the card when none exists. Returns -1 when the insert fails.
        /// CRCard_Validate is called with the result in every case, including "-1".
        /// </summary>
        int GetCardCode()
        {
            int iResult;
            string sSelectFieldQuery = string.Empty;
            System.Data.DataTable dtTemp = null;
            System.Data.DataTable dtTempNew = null;
            double dPFee = 2;
            int iPCycle = 3;
            iResult = -1;

            //신규 카드 코드를 자동으로 저장
            sSelectFieldQuery = " select a.nidx from credit_card as a ";
            sSelectFieldQuery += " where ";
            // Backslashes and single quotes are doubled before the name is embedded. Example:
            // O'Card becomes 'O''Card'.
            sSelectFieldQuery += " a.name = '" + m_dtTable.Rows[0]["submemo"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            sSelectFieldQuery += " and a.biztype = 1 ";
            sSelectFieldQuery += " and a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            dtTemp = GVar.Db.GetDataTable(sSelectFieldQuery, true);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                iResult = (int)dtTemp.Rows[0]["nidx"];
            }

            if (iResult == -1)
            {
                //신규 카드코드 추가
                J3Main.DbObject.CreditCardTable tblCRCard = new J3Main.DbObject.CreditCardTable(GVar.Db);
                // Fetching nidx -1 yields the column layout for the new card row that the
                // following lines fill.
                sSelectFieldQuery = "select * from credit_card where nidx = -1";

                dtTempNew = GVar.Db.GetDataTable(sSelectFieldQuery, true);
                tblCRCard.GetNewRow(dtTempNew);

                dtTempNew.Rows[0]["biztype"] = 1;
                dtTempNew.Rows[0]["name"] = m_dtTable.Rows[0]["submemo"].ToString();
                // New cards start with fee dPFee (2) and setday iPCycle (3).
                dtTempNew.Rows[0]["fee"] = dPFee;
                dtTempNew.Rows[0]["setday"] = iPCycle;
                dtTempNew.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                dtTempNew.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

                // The new nidx is read back from the inserted row; a failed insert leaves -1.
                if (tblCRCard.InsertRow(dtTempNew.Rows[0], true) == true)
                {
                    //추가된 코드를 조회해서 가져옴
                    iResult = int.Parse(dtTempNew.Rows[0]["nidx"].ToString());
                }
                else
                {
                    iResult = -1;
                }
            }

            //수수료율 카드코드별로 확인
            CRCard_Validate(iResult.ToString());

            return iResult;
        }

        /// <summary>
        /// Opens the VAN dialog with the approval amount and tax taken from the cash or card
        /// fields. Returns true only when the dialog returns true. A hidden or unloaded window
        /// returns false without opening it. Pay types other than CASH and CARD leave the amount
        /// and tax at 0.
        /// </summary>
        private bool VanCommunication(CashPayType _PayType, PosVanCommonWindow.VanRequestType _VanType, string _kakaoBarCode = "")
        {
            if (!IsLoaded || !IsVisible)
            {
                return false;
            }
            double dTempApprove = 0, dTempTax = 0, dTempNoTax = 0;
            if (_PayType == CashPayType.CASH)
            {
                dTempApprove = double.Parse(txtApprove.Text.ToString());
                dTempTax = double.Parse(txtCashTax.Text.ToString());
            }
            else if (_PayType == CashPayType.CARD)
            {
                dTempApprove = double.Parse(txtCardApprove.Text.ToString());
                dTempTax = double.Parse(txtCardTax.Text.ToString());
            }

            // Sets the tax-free share sent with the request. No tax: the whole amount is tax-free.
            // Tax equal to the sale's full VAT: m_dNoTax if it is smaller than the amount net of
            // tax, else 0. Any other tax: 0. Example: amount 33000, tax 2000 = m_dPVat, m_dNoTax
            // 11000 gives 11000, since 11000 < 31000; m_dNoTax 40000 would give 0.
            if (dTempTax == 0)
            {
                dTempNoTax = dTempApprove;
            }
            else if (dTempTax == m_dPVat)
            {
                if (m_dNoTax < dTempApprove - dTempTax)
                {
                    dTempNoTax = m_dNoTax;
                }
                else
                {
                    dTempNoTax = 0;
                }
            }
            else
            {
                dTempNoTax = 0;
            }

            PosVanCommonWindow okRead = new PosVanCommonWindow(_PayType)
            {
                Owner = this,
                m_dtTable = m_dtTable,
                m_bMisuSave = m_bMisuSave,
                ResultMasterIdx = ResultMasterIdx,
                m_iCcode = m_iCcode,
                m_VanType = _VanType,
                m_dNoTax = dTempNoTax,
                m_sKakaoBarcode = _kakaoBarCode
            };
           
            // Any cmbCardDiv selection other than the first marks the request as an installment.
            if (cmbCardDiv.SelectedIndex != 0)
            {
                okRead.m_IsHalbu = true;
            }
            bool? bRet = okRead.ShowDialog();

            // Only card requests arm the input block, so a key or click still held when the VAN
            // dialog closes cannot fire btnApprove_Card again.
            if (_PayType == CashPayType.CARD)
            {
                BlockCardApproveUntilFreshInput();
            }

            // A null result (dialog closed without a result) counts as failure, just like false.
            if (!bRet.HasValue || bRet == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks and prepares the card payment in this order: focus, card selection, sign of the
        /// amount, copy into the receive row, then row validation. AssignData_Card must run before
        /// IsValid_Card because the latter validates m_dtTable.Rows[0].
        /// </summary>
        bool IsValid_Main_Card()
        {
            //입력 제어 발생으로 인한 처리방안
            if (!btnApprove_Card.IsFocused)
            {                
                // Moving focus to the button makes the field being edited lose focus first. An
                // editor that commits its value on focus loss therefore does so before the fields
                // are read.
                btnApprove_Card.Focus();
            }

            //카드코드 선택해야 저장되게
            if ((rdoVan2.IsChecked == true) && fbCRCard.Code == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str06195, Properties.Resources.Str04808);
                fbCRCard.Focus();
                return false;
            }

            // A negative card amount is rejected; an empty field skips this check.
            if (txtCardReceipt.Text != string.Empty && this.txtCardReceipt.Value < 0)
            {
                MjLib.MsgBox.ShowInformation("마이너스건은 [카드결제] 처리를 할 수 없습니다.", "");
                txtCardReceipt.Focus();
                return false;
            }

            if (AssignData_Card() != true)
            {
                return false;
            }

            if (IsValid_Card() != true)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Persists the card payment after the VAN step. It inserts the receive row and adds the
        /// accounting entry when m_iPayType is 0. It updates the sale sequence if that option is
        /// on, closes monitoring with the new nidx, records the card receivable and saves the
        /// receipt layout choice. Returns false only when DbInsert fails, after closing monitoring
        /// and showing the failure message.
        /// </summary>
        bool PayCard()
        {
            if (this.DbInsert() == false)
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                {
                    J3Main.BaseClasses.ModPosProc.Proc_End();
                }

                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return false;
            }
            // 전표 생성 멀티처리후에 진행
            if (m_iPayType == 0)
            {
                m_dbObject.SetAccount(GVar.Db, m_dtTable, BizMode.SALE, SaveMode.ADDNEW);
            }

            // Sequence numbering applies only to a single sale payment, not to collections or
            // complex payments.
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래번호순번사용", false.ToString()) == true.ToString()
                && !m_bMisuSave && !m_bComPlex)
            {
                J3Main.DbObject.SaleMstTable PosTale = new J3Main.DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
                PosTale.PosSeqUpdate(this.ResultMasterIdx);
            }

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                // The receive row's nidx is read after DbInsert, so the monitoring record is keyed
                // by the saved row.
                J3Main.BaseClasses.ModPosProc.Proc_Updatekey(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()), 2);
                J3Main.BaseClasses.ModPosProc.Proc_End();
            }

            //신규 카드 입금 처리
            J3Main.DbObject.RecvPayTable rtblRecv = new J3Main.DbObject.RecvPayTable(GVar.Db);
            // The card receivable entry is built from the saved nidx and the form's payment date,
            // amount, charge and selected card.
            rtblRecv.AutoCRCardRecvAddNew(int.Parse(m_dtTable.Rows[0]["nidx"].ToString()), dtpPaydate.DateTime, double.Parse(txtAmount.Text), double.Parse(txtChargeCard.Text), fbCRCard.Code, fbCRCard.Text);

            if (m_CashPayType == CashPayType.CARD)
            {
                // Card-type windows store the receipt layout under their own key, so cash and card
                // keep separate defaults.
                GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_영수증양식_CARD", cmbReceiptType.SelectedValue.ToString());
            }
            else
            {
                GMod.GetUserConfig("PosSetUpWindow", 1).SetValue("POS_영수증양식", cmbReceiptType.SelectedValue.ToString());
            }

            return true;
        }

        /// <summary>
        /// Copies the card form values and the sale row into the receive row through ChangedAssign.
        /// amount is the net card charge, and total is the full settlement including discount,
        /// points and any tax refund. Always returns true; non-numeric text makes double.Parse
        /// throw instead.
        /// </summary>
        bool AssignData_Card()
        {
            double dTot = 0, dDc = 0, dApprove = 0, dSavePoint = 0, dUsePoint = 0;

            dApprove = double.Parse(txtCardReceipt.Text);
            dSavePoint = double.Parse(txtCardSavepoint.Text);
            dUsePoint = double.Parse(txtCardUsepoint.Text);
            dDc = double.Parse(txtDcCard.Text);
            // Example: receipt 30000, dc 1000 and usepoint 500 give amount 28500 and total 30000;
            // with the addon and a refund price of "2,000", total is 32000.
            dTot = dApprove - dDc - dUsePoint;

            //세환급 추가
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                dApprove = dTot + dDc + dUsePoint + double.Parse(m_sTaxRefundPrice.Replace(",", ""));
            }
            else
            {
                //총 결제 금액 합계
                dApprove = dTot + dDc + dUsePoint;
            }

            System.Data.DataRow rowSale = m_dtTableSale.Rows[0];
            System.Data.DataRow rowRecv = m_dtTable.Rows[0];

            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "ccode", rowSale["ccode"]);
            // cur_recvbl comes from Get_cur for the customer and the full total.
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "cur_recvbl", Get_cur(rowSale["ccode"].ToString(), dApprove));
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "ocode", GVar.LoginUser.OfficeCode);

            // 날짜 오류 수정
            if ((GVar.Db.DbUser.Equals("shopdb01")) || (GVar.Db.DbUser.Equals("shopdb02")))
            {
                // For the database users shopdb01 and shopdb02, the receive date is today's local
                // date rather than the sale's date.
                string sDealDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "dealdate", sDealDate);
            }
            else
            {
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "dealdate", rowSale["dealdate"]);
            }            

            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "gcode", 0);
            // dealtype 1 puts this payment in the amount2 column when LoadDataSale sums the
            // payments for the sale.
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "dealtype", "1");
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "amount", dTot);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "dc", dDc);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "savepoint", dSavePoint);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "usepoint", dUsePoint);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "changemoney", 0);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "total", dApprove);
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "charge_code", 0);
            // Collections have no sale, so dealidx is set only for sale payments.
            if (!m_bMisuSave)
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "dealidx", rowSale["midx"]);

            // With rdoVan2 the fee, card, date and card name come from the form; for rdoVan1,
            // ApproveCardCore sets them after the VAN reply.
            if (rdoVan2.IsChecked == true)
            {
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "fee", txtChargeCard.Value);
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "card_code", fbCRCard.Code);
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "expiredate", dtpPaydate.EditValue);
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "subcode", fbCRCard.Code);
                J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "submemo", fbCRCard.Text);
            }

            // vat and allot fill the placeholder columns that LoadDataReceipt added.
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "vat", double.Parse(txtCardTax.Text));
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "allot", cmbCardDiv.Text.ToString());
            J3Main.DbObject.TableBase.ChangedAssign(rowRecv, "input_type", J3Main.DataInputPath.POS);

            return true;
        }

        /// <summary>
        /// Rejects a zero card amount, a sale dated on or before the last closing date, and a
        /// receive row that fails the table object's input check. In the last case the control for
        /// the failing field gets focus when it can take it.
        /// </summary>
        bool IsValid_Card()
        {
            System.Data.DataRow r = m_dtTableSale.Rows[0];

            if (this.txtCardReceipt.Value == 0)
            {
                System.Windows.MessageBox.Show("결제금액이 0원입니다.확인후 다시 결제하여 주십시오.", Properties.Resources.Str01055);
                txtCashReceipt.Focus();
                return false;
            }

            // A comparison result of 0 or less means a deal dated on the closing date itself is
            // also rejected.
            if (DateTime.Compare(DateTime.Parse(r["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                System.Windows.MessageBox.Show("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n처리를 위해선 [마감해제]를 해야 합니다.", GMod.GetApplicationProductName());
                return false;
            }

            if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                // GetControlByFieldName maps LastInvalidErrField to a control in this window; a
                // null or non-focusable result is skipped.
                System.Windows.Controls.Control cW = J3Main.Modules.ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (!(cW == null))
                {
                    if (cW.Focusable)
                    {
                        cW.Focus();
                    }
                }
                return false;
            }
            return true;
        }
    }
}
