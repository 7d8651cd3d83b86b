/*
 * Reverses payments for a sale or a receivable receipt chosen in the find grid. For each open
 * receive row it builds a negated copy and sends any needed terminal cancel through a modal
 * dialog. When tax refund is enabled it also cancels the refund, then saves the copy and links it
 * to the original. m_dtTable_M_Receipt is the shared working table: RecvMinusAssign fills it,
 * VanCommunication and RecvMinusMst read and update it, and PosAfter_Mutil copies it. ReSale calls
 * the validators, then the reversal and sale-copy steps, and also drives statement publishing
 * through Receipt and ReceiptPublish.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Charts;
using J3Main.BaseClasses;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// PosSaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosSaleFindWindow : Window
    {
        /// <summary>
        /// Runs one reversal per open receive row and returns false at the first failure. Rows
        /// handled in earlier passes stay saved. _bCancel_flag is passed on, so the copy is either
        /// a cancel (both rows flagged) or a return (rows paired by ret_pair_nidx).
        /// </summary>
        bool RecvMinus(bool _bCancel_flag = false)
        {
            //기본 쿼리
            string strSql = "";
            //UseTaxRefundYn
            if(GVar.ConfigDB.AddonTaxRefund && (J3Main.Properties.Settings.Default.POS_Van == 3)) //하나
            {
                // Both configurations build the same query. Only M_iReceiveType picks the key:
                // dealidx when it is 0, nidx otherwise. The amount >= 0 and cancel_flag = 0
                // filters skip rows already reversed or cancelled.
                if (M_iReceiveType == 0)
                {
                    strSql = "select * from receive as a where a.dealidx = " + ResultMasterIdx.ToString();
                    strSql += " and amount >= 0 ";
                    strSql += " and cancel_flag = 0";
                }
                else
                {
                    strSql = "select * from receive as a where a.nidx = " + ResultMasterIdx.ToString();
                    strSql += " and amount >= 0 ";
                    strSql += " and cancel_flag = 0";
                }
            }
            else
            {
                if (M_iReceiveType == 0)
                {
                    strSql = "select * from receive as a where a.dealidx = " + ResultMasterIdx.ToString();
                    strSql += " and amount >= 0 ";
                    strSql += " and cancel_flag = 0";
                }
                else
                {
                    strSql = "select * from receive as a where a.nidx = " + ResultMasterIdx.ToString();
                    strSql += " and amount >= 0 ";
                    strSql += " and cancel_flag = 0";
                }
            }
            bool bRet;
            // A null table or an empty one ends the call with false, so a master with no open
            // payment cannot be reversed.
            DataTable dtTable = GVar.Db.GetDataTable(strSql, true, false);
            if (dtTable == null)
                return false;
            if (dtTable.Rows.Count == 0)
                return false;

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                // bRet is reset for each row. It only turns false when a terminal dialog is shown
                // and fails; rows that need no terminal call keep it true.
                bRet = true;
                bool bTaxRefund_Compelte_Flag = false;  //텍스리펀 완료판별

                DataRow dr = dtTable.Rows[i];
                // Reports the original row's nidx with stage 2 when the monitoring setting is "1"
                // (its default). RecvMinusMst later reports the new row with stage 4.
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    ModPosProc.Proc_Updatekey(Convert.ToInt32(dr["nidx"]), 2);
                // 기존에 받은입금내역에 대해서 마이너스 데이타를 RecvPayTable에 넣어놓는다.
                if (!RecvMinusAssign(Convert.ToInt32(dr["nidx"]), _bCancel_flag))
                    return false;

                // 2024.09.11 텍스리펀 try-catch 구문 1차 적용
                // 2024.09.27 텍스리펀 과세/면세(일반/단독 신고건만) 구분 추가
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    #region 텍스리펀 구간 (1) 있으면 여권다이얼로그 출력
                    // Only the first row's refund_type is checked. The value "1" requires the
                    // passport dialog before anything else happens for this row.
                    m_dtTaxRefund = CancelTaxRefund(Convert.ToInt32(dr["nidx"]));
                    if (m_dtTaxRefund != null && m_dtTaxRefund.Rows.Count > 0 && m_dtTaxRefund.Rows[0]["refund_type"].ToString().Equals("1"))
                    {
                        ZALRORIA.TaxRefund.CheckPassPortDialog dialog = new ZALRORIA.TaxRefund.CheckPassPortDialog("");
                        Window owner = Window.GetWindow(this);
                        if (owner != null) dialog.Owner = owner;
                        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        dialog.ShowInTaskbar = false;

                        // Any result other than true (cancel or close) ends the run before any
                        // terminal call or save for this row. The passport fields are filled only
                        // on true.
                        bool? dialogResult = dialog.ShowDialog();
                        if (dialogResult == true)
                        {
                            m_sPassPortNumber = dialog.m_sPassPortNumber;
                            m_sPassPortName = dialog.m_sName;
                            m_sPassPortCountry = dialog.m_sCountry;
                        }
                        else
                            return false;
                    }
                   
                    #endregion
                }

                #region 카드변동
                // Empty remarks mean no terminal cancel is attempted. Only a card row (dealtype 1)
                // with input_type 61 is refused and must be cancelled in the program named in the
                // message.
                if (dr["remarks"].ToString() == "")
                {
                    // 카드결제건인데
                    if (Convert.ToInt32(dr["input_type"]) == 61 && Convert.ToInt32(dr["dealtype"]) == 1)
                    {
                        MsgBox.ShowExclamation("천년경영3s에서 결제한 경우에는 천년경영3s에서 취소해주시길 바랍니다.", "");
                        return false;
                    }

                    bRet = true;
                }
                else
                {
                    bool bVanOk = false;
                    // Cash rows (dealtype 0 or 2) open the cash-cancel dialog only when
                    // approvaltype is non-zero. With approvaltype 0 the row is reversed with no
                    // terminal call and bRet stays true.
                    if (Convert.ToInt32(dr["dealtype"]) == 0 ||
                        Convert.ToInt32(dr["dealtype"]) == 2)
                    {
                        if (Convert.ToInt32(dr["approvaltype"]) != 0)
                        {
                            bRet = bVanOk = VanCommunication(PosCashPayWindow.CashPayType.CASH, PosVanCommonWindow.VanRequestType.CASH_CANCEL);
                        }
                    }
                    //그외  카드
                    else if (Convert.ToInt32(dr["dealtype"]) == 1)
                    {
                        // 카드결제건인데
                        if (Convert.ToInt32(dr["input_type"]) == 61)
                        {
                            // The same input_type 61 refusal applies to card rows that do carry
                            // remarks.
                            MsgBox.ShowExclamation("천년경영3s에서 결제한 경우에는 천년경영3s에서 취소해주시길 바랍니다.", "");
                            return false;
                        }

                        // approvaltype 4 chooses between two cancel kinds by an exact match on
                        // submemo. approvaltype 5 chooses by the card code read from remarks. Any
                        // other approvaltype on a card row makes no terminal call.
                        if (Convert.ToInt32(dr["approvaltype"]) == 4)
                        {
                            //받은게 머니면 그런건지 체크
                            PosVanCommonWindow.VanRequestType reqType;
                            if (dr["submemo"].Equals("카카오Pay (머니)") || dr["submemo"].Equals("카카오Pay (카드)"))
                            {
                                reqType = PosVanCommonWindow.VanRequestType.KAKAO_CANCEL;
                            }
                            else
                            {
                                reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                            }
                            bRet = bVanOk = VanCommunication(PosCashPayWindow.CashPayType.CARD, reqType);
                        }
                        else if (Convert.ToInt32(dr["approvaltype"]) == 5)
                        {
                            // CARD_CANCEL is the default. It stays in place for every POS_Van
                            // value other than 10 to 13, and whenever the code matches no list.
                            PosVanCommonWindow.VanRequestType reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                            //KK1/KK2일때 간편결제 2차개발이 도는 중이면 환불사항 확인하기 [간편결제 취소]
                            if (J3Main.Properties.Settings.Default.POS_Van == 10 || J3Main.Properties.Settings.Default.POS_Van == 11)
                            {
                                // The code from remarks is reduced to its digits before the
                                // comparison. For example, "C-801" becomes "801", which is in the
                                // list, so SIMPLEPAY_CANCEL is chosen.
                                string sCardCode = FindCardType(dr["remarks"].ToString());
                                sCardCode = System.Text.RegularExpressions.Regex.Replace(sCardCode, @"\D", "");

                                if (sCardCode.Equals("801") || sCardCode.Equals("811") || sCardCode.Equals("821") ||
                                    sCardCode.Equals("831") || sCardCode.Equals("851") || sCardCode.Equals("861") ||
                                    sCardCode.Equals("881") || sCardCode.Equals("891"))
                                {
                                    reqType = PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL;
                                }
                                else
                                {
                                    reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                                }
                            }
                            //StandGo
                            else if (J3Main.Properties.Settings.Default.POS_Van == 12 || J3Main.Properties.Settings.Default.POS_Van == 13)
                            {
                                // For POS_Van 12 and 13 the code is compared as returned, without
                                // the digit filter. A match also stores the code in
                                // ModVan.m_SimplePayCancelType.
                                string sCardCode = FindCardType(dr["remarks"].ToString());

                                //StandGo-Plus
                                if(J3Main.Properties.Settings.Default.POS_Van == 12)
                                {
                                    // Value 12 accepts eight codes.
                                    if (sCardCode.Equals("KKO") || sCardCode.Equals("SGP") || sCardCode.Equals("ZRP") ||
                                            sCardCode.Equals("ALP") || sCardCode.Equals("WEP") || sCardCode.Equals("LPY") ||
                                            sCardCode.Equals("APP") || sCardCode.Equals("EMQ"))
                                    {
                                        // 20250317 간편결제 취소분류코드 담아서 던짐
                                        ModVan.m_SimplePayCancelType = sCardCode;
                                        reqType = PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL;
                                    }
                                    else
                                    {
                                        reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                                    }
                                }

                                //StandGo_Card+
                                if (J3Main.Properties.Settings.Default.POS_Van == 13)
                                {
                                    // Value 13 accepts fifteen codes: the eight from value 12 plus
                                    // seven more.
                                    if (sCardCode.Equals("KKO") || sCardCode.Equals("SGP") || sCardCode.Equals("ZRP") ||
                                            sCardCode.Equals("ALP") || sCardCode.Equals("WEP") || sCardCode.Equals("LPY") ||
                                            sCardCode.Equals("APP") || sCardCode.Equals("EMQ") || sCardCode.Equals("NVP") ||
                                            sCardCode.Equals("HNQ") || sCardCode.Equals("SPY") || sCardCode.Equals("TSP") ||
                                            sCardCode.Equals("SSP") || sCardCode.Equals("BGQ") || sCardCode.Equals("PYC"))
                                    {
                                        // 20250317 간편결제 취소분류코드 담아서 던짐
                                        ModVan.m_SimplePayCancelType = sCardCode;
                                        reqType = PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL;
                                    }
                                    else
                                    {
                                        reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                                    }
                                }
                            }
                            else
                            {
                                reqType = PosVanCommonWindow.VanRequestType.CARD_CANCEL;
                            }
                            // The dialog works on m_dtTable_M_Receipt, the negative row built by
                            // RecvMinusAssign, so it must run after that call.
                            bRet = bVanOk = VanCommunication(PosCashPayWindow.CashPayType.CARD, reqType);
                        }
                    }
                    // After a terminal call returns true, the approval number it reports replaces
                    // the remarks on the negative row that is about to be saved. When no terminal
                    // call was made, the remarks are left as copied.
                    if (bVanOk == true)
                    {
                        //원본 승인번호 넣기
                        m_dtTable_M_Receipt.Rows[0]["remarks"] = ModVan.m_dbRowVanOut["agreeno"];
                    }

                    // 통신 후 승인번호 갱신
                    dr.AcceptChanges();
                }
                #endregion
                // A failed or abandoned terminal dialog stops here, before the tax refund cancel
                // and before the negative row is written.
                if (!bRet)
                    return false;

                // The tax refund cancel runs only after the payment cancel has succeeded. That is
                // why its failure message tells the user to check the terminal history.
                if (GVar.ConfigDB.AddonTaxRefund && m_dtTaxRefund != null && m_dtTaxRefund.Rows.Count > 0)
                {
                    try
                    {
                        // An exception clears m_ListTaxRefundReturnData and leaves the flag false,
                        // so the error box below is shown and the row is not saved.
                        bTaxRefund_Compelte_Flag = SendTaxRefund_KICC_Cancel(Convert.ToInt32(dr["nidx"]));
                    }
                    catch (Exception ex)
                    {
                        m_ListTaxRefundReturnData.Clear();
                        MsgBox.ShowError("텍스리펀 T2 취소 통신 중 오류가 발생했습니다.\n" + ex.Message, "텍스리펀 취소 오류");
                    }
                    // Returning here means the card or cash receipt may already be cancelled while
                    // no negative receive row exists for it.
                    if (!bTaxRefund_Compelte_Flag)
                    {
                        MsgBox.ShowError("텍스리펀 취소가 완료되지 않았습니다.\n카드/현금영수증 취소가 먼저 처리되었을 수 있으니 VAN 내역을 확인해 주세요.", "결제/환급 상태 확인 필요");
                        return false;
                    }
                }

                // 결제수단에 대한 마이너스 데이타를 Receive에 넣어놓는다.
                if (!RecvMinusMst(Convert.ToInt32(dr["nidx"]), _bCancel_flag))
                    return false;

                // Runs after the insert, so the copy handed to the background work carries the
                // saved nidx.
                PosAfter_Mutil();
                // 2024.09.11 텍스리펀 try-catch 구문 1차 적용
                // 2024.09.24 텍스리펀 영수증출력, 실패 구분 2차 적용
                //영수증출력
                if (GVar.ConfigDB.AddonTaxRefund & bTaxRefund_Compelte_Flag)
                {
                    try
                    {
                        // Finds a negative tax refund record linked to the new receive row through
                        // taxRefund_Key. Only then is the cancel receipt printed for m_iNewRcode.
                        string sCancelReceiptSql = "SELECT t.midx FROM receive AS r"
                                                 + " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx"
                                                 + " WHERE r.nidx = " + m_iNewRcode.ToString()
                                                 + " AND t.recv_tot_price < 0";
                        DataTable dtReceiptTRData = GVar.Db.GetDataTable(sCancelReceiptSql, true);
                        if (m_iNewRcode > 0 && (dtReceiptTRData != null && dtReceiptTRData.Rows.Count > 0))
                        {
                            J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(0, 6, Owner, 0, false, -1, 0, true, 0, null, m_iNewRcode);
                        }
                        else
                        {
                            MsgBox.ShowError("텍스리펀 T2 취소는 성공했지만 취소 입금내역과 연결된 환급자료를 찾을 수 없어 영수증을 출력하지 못했습니다.\n취소 입금번호: " + m_iNewRcode.ToString(), "텍스리펀 출력 오류");
                        }
                    }
                    catch (Exception rex)
                    {
                        MsgBox.ShowError("텍스리펀 취소는 완료되었으나 취소영수증 출력에 실패했습니다.\n" + rex.Message, "텍스리펀 출력 오류");
                    }
                }
                // 카드 반납액을 신용카드 메뉴에서 관리하기 위해 카드내역에 카드메뉴키 코드가 필요함.
                if (Convert.ToInt32(dr["dealtype"]) == 1)
                {
                    // For card rows a card receivable record is added for the new row. Amount and
                    // fee are the original values negated, for example 50000 and 1000 become
                    // -50000 and -1000.
                    J3Main.DbObject.RecvPayTable dbRecvPay = new J3Main.DbObject.RecvPayTable(GVar.Db);
                    dbRecvPay.AutoCRCardRecvAddNew(m_iNewRcode, (DateTime)dr["expiredate"], -(Double)dr["amount"], -(Double)dr["fee"], (String)dr["subcode"], "");
                }
            }

            // Reached only when every row has been reversed.
            return true;
        }

        /// <summary>
        /// Does nothing when m_iPayType is 0. Otherwise it queues a ModPosCashPayMutilThread on the
        /// thread pool and returns without waiting on its event. It passes a Copy of
        /// m_dtTable_M_Receipt, so the next row's RecvMinusAssign, which replaces that table, does
        /// not change the queued data.
        /// </summary>
        private void PosAfter_Mutil()
        {
            if (m_iPayType == 0) return;
            DataTable dt;
            ManualResetEvent[] doneEvents = new ManualResetEvent[1];
            ModPosCashPayMutilThread[] caller = new ModPosCashPayMutilThread[1];
            doneEvents[0] = new ManualResetEvent(false);
            dt = m_dtTable_M_Receipt.Copy();
            ModPosCashPayMutilThread cp = new ModPosCashPayMutilThread(0, dt, doneEvents[0], -1, -1, false, -1, "", false, false, BizMode.SALE);
            caller[0] = cp;
            ThreadPool.QueueUserWorkItem(new WaitCallback(cp.ThreadPoolCallback), 0);
        }

        // 기존 받아놨던 입금내역에 대해서 역으로 마이너스 데이타를 넣어둔다.
        bool RecvMinusAssign(int _iNidx, bool _bCancel_flag)
        {
            // 기존입금내역에서 마이너스 데이타를 넣을 입금內 마스터 정보를 마이너스형태로 세팅하자.
            m_dtTable_M_Receipt = null;
            // Builds a one-row table in m_dtTable_M_Receipt for original receive row _iNidx. Each
            // money field is negated, for example amount 10000 becomes -10000. Returns false when
            // the schema query fails or the original row is not found exactly once.
            string strQuery;
            DataTable dtTable;
            double dVatr = 0;
            string strAllot = "";


            // Computed columns come from the original row. For example, oldtot with amount 9000,
            // dc 500 and usepoint 500 is 10000. cur_arrear is the customer's arrear minus
            // receivables, and cur_recvbl is the reverse.
            strQuery = " select ";
            strQuery += " m.nidx, m.dealdate, ";
            strQuery += " m.ocode, m.ccode, c.comp_alias, c.comp_name, ";
            strQuery += " m.amount, m.total, m.dc, m.dealtype, ";
            strQuery += " m.fee, m.subcode, m.submemo, ";
            strQuery += " m.expiredate, m.charge_code, ";
            strQuery += " e3.name as charge_name, m.remarks, ";
            strQuery += " m.dealidx, m.input_type, ";
            strQuery += " m.billnote_code, bi.code as billnote_name, ";
            strQuery += " m.card_code, cc.name as card_name, ";
            strQuery += " m.bankbook_code, bb.name as bank_name, ";
            strQuery += " m.`savepoint`, ";
            strQuery += " m.usepoint, ";
            strQuery += " m.amount + m.dc + m.usepoint as oldtot, ";
            strQuery += " m.usepoint - m.`savepoint` as oldpoint,";
            strQuery += " m.gcode, ct.const_name as const_name,";
            strQuery += " m.accountbook_code,";
            strQuery += " m.data_creator, e2.name as data_creator_name, ";
            strQuery += " m.data_updater, e3.name as data_updater_name, ";
            strQuery += " m.data_updated, m.data_created,";
            strQuery += " c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl,";
            // vat and allot start as constant placeholders; they are filled later from the
            // original remarks.
            strQuery += " m.ret_pair_nidx, m.approvaltype, 0 as vat, '00' as allot,";
            strQuery += " m.changemoney, m.userstype";
            strQuery += " , m.dealdate AS orgindealdate";
            //UseTaxRefundYn
            if(GVar.ConfigDB.AddonTaxRefund)
            {
                // taxRefund is selected only when the add-on is enabled, and it is filled below
                // under the same condition.
                strQuery += ", m.taxRefund";
            }
            strQuery += " from receive m ";
            strQuery += " inner join customers c on m.ccode = c.code ";
            strQuery += " left join employees e1 on m.data_updater = e1.code ";
            strQuery += " left join employees e2 on m.data_creator = e2.code ";
            strQuery += " left join employees e3 on m.charge_code = e3.code ";
            strQuery += " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            strQuery += " LEFT JOIN credit_card cc on m.card_code = cc.nidx ";
            strQuery += " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx ";
            strQuery += " LEFT JOIN constrt ct ON m.gcode = ct.code ";
            // The nidx = -1 filter serves to fetch the column layout. The single row comes from
            // GetNewRow, and later steps read it as Rows[0].
            strQuery += " where m.nidx = -1 ";

            // 무조건 마스터는 하나만 존재한다.

            if (m_dtTable_M_Receipt != null)
                m_dtTable_M_Receipt.Dispose();
            m_dtTable_M_Receipt = GVar.Db.GetDataTable(strQuery, true, false);
            if (m_dtTable_M_Receipt == null)
                return false;

            // 기존 매출자료를 가져오는데 무조건 하나만 가져온다.
            strQuery = "select *, dealdate AS orgindealdate from receive where nidx = " + _iNidx.ToString();
            dtTable = GVar.Db.GetDataTable(strQuery, true, false);
            if (dtTable == null)
                return false;
            // A missing or duplicated nidx stops the reversal before any row is built.
            if (dtTable.Rows.Count != 1)
                return false;
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                DataRow dr = dtTable.Rows[i];
                DataRow dr1;
                dr1 = m_dbReceipt.GetNewRow(m_dtTable_M_Receipt);

                dr1["ocode"] = dr["ocode"];
                // The reversal is dated today. orgindealdate keeps the original date.
                dr1["dealdate"] = System.DateTime.Today;
                dr1["orgindealdate"] = dr["orgindealdate"];
                dr1["ccode"] = dr["ccode"];
                dr1["dealtype"] = dr["dealtype"];
                dr1["amount"] = (double)dr["amount"] * -1;
                dr1["dc"] = (double)dr["dc"] * -1;
                dr1["total"] = (double)dr["total"] * -1;
                dr1["fee"] = (double)dr["fee"] * -1;
                dr1["savepoint"] = (double)dr["savepoint"] * -1;
                dr1["usepoint"] = (double)dr["usepoint"] * -1;
                dr1["changemoney"] = (double)dr["changemoney"] * -1;
                dr1["subcode"] = dr["subcode"];
                dr1["submemo"] = dr["submemo"];
                dr1["bankbook_code"] = dr["bankbook_code"];
                dr1["card_code"] = dr["card_code"];
                dr1["expiredate"] = dr["expiredate"];
                dr1["charge_code"] = dr["charge_code"];
                dr1["remarks"] = dr["remarks"];
                // For a sale (type 0), a cancel points dealidx at the master being cancelled,
                // while a return points it at the first row of m_dtTable_M_SaleMst, which must
                // already hold the new master. Other types get no dealidx.
                if (M_iReceiveType == 0)
                {
                    if (_bCancel_flag)
                        dr1["dealidx"] = ResultMasterIdx;
                    else
                        dr1["dealidx"] = (int)m_dtTable_M_SaleMst.Rows[0]["midx"];
                }
                else
                    dr1["dealidx"] = DBNull.Value;

                // The receivable balance is computed with the negated total, for example
                // Get_cur(ccode, -10000).
                dr1["cur_recvbl"] = Get_cur(dr1["ccode"].ToString(), (double)dr["total"] * -1);
                dr1["gcode"] = dr["gcode"];
                dr1["input_type"] = DataInputPath.POS;
                // A return stores the original nidx as ret_pair_nidx. RecvMinusMst then writes the
                // new nidx back on the original, so the pair points both ways. A cancel stores 0
                // and relies on cancel_flag instead.
                if (_bCancel_flag)
                    dr1["ret_pair_nidx"] = 0;
                else
                    dr1["ret_pair_nidx"] = _iNidx;


                // VAT and allot are read from the original remarks. VAT is stored negated, allot
                // as read.
                GetApprovalData(dr["remarks"].ToString(), out dVatr, out strAllot);
                dr1["vat"] = dVatr * -1;
                dr1["allot"] = strAllot;

                dr1["approvaltype"] = dr["approvaltype"];

                dr1["data_creator"] = GVar.LoginUser.UserCode;
                dr1["data_updater"] = GVar.LoginUser.UserCode;
                //UseTaxRefundYn
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    dr1["taxRefund"] = (double)dr["taxRefund"] * -1;
                }
                dr1.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Saves the negative row and returns false only if that insert fails. The later updates
        /// run without checking their results. m_iNewRcode is set here for the receipt print and
        /// card record in RecvMinus.
        /// </summary>
        bool RecvMinusMst(int _iNidx, bool _bCancel_flag)
        {
            if (m_dbReceipt.InsertRow_Biz(m_dtTable_M_Receipt.Rows[0], true, BizMode.SALE) == false)
                return false;

            string strQuery;
            // The nidx is read back from the row after InsertRow_Biz.
            int nNidx = Convert.ToInt32(m_dtTable_M_Receipt.Rows[0]["nidx"]);

            m_iNewRcode = nNidx;

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                ModPosProc.Proc_Updatekey(nNidx, 4);

            // The original is marked 1 and the copy 2. Because RecvMinus selects only cancel_flag
            // = 0, neither row is picked up again.
            if (_bCancel_flag)
            {
                //원 데이타와 복사 데이타를 모두 취소완료로 바꾼다.
                strQuery = "update receive set cancel_flag = 1 where nidx = " + _iNidx.ToString();
                GVar.Db.ExecuteNonQuery(strQuery);
                strQuery = "update receive set cancel_flag = 2 where nidx = " + nNidx.ToString();
                GVar.Db.ExecuteNonQuery(strQuery);
            }
            else
            {
                // 리턴받은 예측 입금데이타를 리턴관계 키를 기록해놓는다.
                strQuery = "update receive set ret_pair_nidx = " + nNidx.ToString() + " where nidx = " + _iNidx.ToString();
                // Links the original to its reversal. This value is what MinusMisuValidate and
                // MinusAllValidate test to refuse a second reversal.
                GVar.Db.ExecuteNonQuery(strQuery);
            }

            // 취소 처리처럼 복합번호 처리를 해야 한다.
            if (_bCancel_flag)
                ComplexNumCreate(_iNidx, nNidx);

            // 마감키 업데이트
            if (m_iPayType == 0)
            {
                // The close key update and the account entries are written only when m_iPayType is
                // 0. Other pay types go through PosAfter_Mutil instead.
                m_dbReceipt.PosCloseKeyUpdate(nNidx, null);
            }

            // 마스터 기록 이후 이어서 전개리스트도 작성
            if (m_iPayType == 0)
            {
                //입금기록
                m_dbReceipt.SetAccount(GVar.Db, m_dtTable_M_Receipt, BizMode.SALE, SaveMode.ADDNEW, -1, false, false);
            }

            //텍스리펀 Insert다
            if (GVar.ConfigDB.AddonTaxRefund && m_dtTaxRefund != null && m_dtTaxRefund.Rows.Count > 0 && m_ListTaxRefundReturnData.Count == 11)
                InsertTaxRefundData(nNidx);

            return true;
        }


        /// <summary>
        /// Computes a deal number from the new negative row and writes the same number to the
        /// original and to the copy, so the two share one number.
        /// </summary>
        private void ComplexNumCreate(int iNidx, int iNewKey)
        {
            string _strDealnum = string.Empty;

            _strDealnum = m_dbReceipt.GetDealNum(GVar.Db, m_dtTable_M_Receipt.Rows[0], BizMode.SALE);

            m_dbReceipt.UpdateDealNum(GVar.Db, iNidx, BizMode.SALE, _strDealnum);
            m_dbReceipt.UpdateDealNum(GVar.Db, iNewKey, BizMode.SALE, _strDealnum);
        }

        /// <summary>
        /// Opens the terminal dialog modally on the negative row. m_bMisuSave is false only for
        /// M_iReceiveType 0. Returns true only when the dialog ends with DialogResult true; a close
        /// or cancel yields false.
        /// </summary>
        private bool VanCommunication(PosCashPayWindow.CashPayType _PayType, PosVanCommonWindow.VanRequestType _VanType)
        {
            PosVanCommonWindow fcw = new PosVanCommonWindow(_PayType);
            fcw.Owner = this;
            fcw.m_dtTable = m_dtTable_M_Receipt;
            if (M_iReceiveType == 0)
                fcw.m_bMisuSave = false;
            else
                fcw.m_bMisuSave = true;

            fcw.ResultMasterIdx = ResultMasterIdx; ;
            fcw.m_iCcode = -1;

            fcw.m_VanType = _VanType;

            if (fcw.ShowDialog() != true) return false;

            return true;
        }


        /// <summary>
        /// Checks the grid's focused row before a cancel and stores its midx and receivetype in
        /// ResultMasterIdx and M_iReceiveType. Those fields are set even when a later check fails.
        /// It refuses type 0, a negative total, an empty m_dtTable_receipt, a date on or before the
        /// last closing date, and a master whose receive row already has a non-zero ret_pair_nidx.
        /// </summary>
        private bool MinusMisuValidate()
        {
            string strTemp;
            double vDecTemp;
            string vDateTemp;
            // 선택돠지 않았으면 리턴시키자.
            int index = dataview.FocusedRowHandle;
            if (index < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            DataRowView drvTemp = dataGrid1.GetRow(index) as DataRowView;
            if (drvTemp == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            ResultMasterIdx = (int)drvTemp.Row["midx"];
            M_iReceiveType = int.Parse(drvTemp.Row["receivetype"].ToString());
            vDecTemp = (double)drvTemp.Row["tot_amt"];

            vDateTemp = drvTemp.Row["dealdate"].ToString();

            // 0이면 미수금입금, 1이면 판매
            if (M_iReceiveType == 0)	// 미수금입금
            {
                MessageBox.Show("미수금 입금내역만 취소 처리를 할 수 있습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (vDecTemp < 0)
            {
                MessageBox.Show("마이너스건은 [취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //입금액이 있는 건에 대해서만 선택하게 한다.
            if (m_dtTable_receipt == null || m_dtTable_receipt.Rows.Count == 0)
            {
                MessageBox.Show("입금액이 없는 건은 [취소] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 작업월이 마감된 월보다 과거이면 입력,변경,삭제 모두 불가능! 또한 이는 InputDate가 아닌 전표의 DealDate로 체크해야 한다.
            //선택한 전표가 마감날짜보다 전인지 체크하여 마감내역이 있을경우 전표 업무 제한
            if (DateTime.Compare(DateTime.Parse(vDateTemp), GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n처리를 위해선 [마감해제]를 해야 합니다.", Properties.Resources.Str01055);
                return false;
            }

            // 이미 취소 처리된 건에 대해서는 택도없다.
            strTemp = "select * from receive where nidx = " + ResultMasterIdx.ToString();
            strTemp += " and ret_pair_nidx <> 0";

            if (GVar.Db.GetDataTable(strTemp, true, false).Rows.Count > 0)
            {
                MessageBox.Show("이미 취소된 건입니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same focused-row checks for a return. This one refuses type 1 and looks for earlier
        /// reversals by dealidx, so any paired receive row under the master blocks the return.
        /// </summary>
        private bool MinusAllValidate()
        {
            string strTemp;
            double vDecTemp;
            // 선택돠지 않았으면 리턴시키자.
            int index = dataview.FocusedRowHandle;
            if (index < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            DataRowView drvTemp = dataGrid1.GetRow(index) as DataRowView;
            if (drvTemp == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }
            ResultMasterIdx = (int)drvTemp.Row["midx"];
            M_iReceiveType = int.Parse(drvTemp.Row["receivetype"].ToString());
            vDecTemp = (double)drvTemp.Row["tot_amt"];

            drvTemp.Row["dealdate"].ToString();

            // 0이면 미수금입금, 1이면 판매
            if (M_iReceiveType == 1)	// 판매
            {
                MessageBox.Show("미수금 입금은 [반품] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }
            if (vDecTemp < 0)
            {
                MessageBox.Show("마이너스건은 [반품] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            //입금액이 있는 건에 대해서만 선택하게 한다.
            if (m_dtTable_receipt == null || m_dtTable_receipt.Rows.Count == 0)
            {
                MessageBox.Show("입금액이 없는 건은 [반품] 처리를 할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // 이미 취소 처리된 건에 대해서는 택도없다.
            strTemp = "select * from receive where dealidx = " + ResultMasterIdx.ToString();
            strTemp += " and ret_pair_nidx <> 0";

            if (GVar.Db.GetDataTable(strTemp, true, false).Rows.Count > 0)
            {
                MessageBox.Show("이미 반품된 건입니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the checkbox state as a "True"/"False" string and re-runs the search by raising
        /// the query button's click.
        /// </summary>
        private void chkMisuReceive_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkMisuReceive", chkMisuReceive.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void chkNoReceipt_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkNoReceipt", chkNoReceipt.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// While the combo is being set up, RemovedItems is empty, so nothing is saved and no query
        /// runs. Later changes store the index and re-run the search.
        /// </summary>
        private void CmbInClusion3S_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 화면이 구성되기 전에는 선택이 되질 않게 하자.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("CmbInClusion3S", CmbInClusion3S.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

      

        /// <summary>
        /// Shows the wait cursor while ReSale runs synchronously.
        /// </summary>
        private void btnReSale_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            ReSale();
            this.Cursor = Cursors.Arrow;
        }

        // 반품후 재등록
        private void ReSale()
        {
            // The validator also sets ResultMasterIdx and M_iReceiveType, which MinusSale,
            // MinusReceive and the copy step below use.
            if (!MinusAllValidate()) return;


            // 등록 여부를 물어보것다.
            if (MsgBox.ShowYesNo("정말 선택한 판매건에 대해 [반품후 재등록]을 하시겠습니까?\n\n※ [반품후 재등록]이란 일부반품, 교환등의 업무에 사용되는\n기능입니다.", Properties.Resources.Str02762) == MessageBoxResult.No)
                return;

            // 일단 마이너스 기록 !!!
            // 상점건도 반품이 진행 될 수 있도록 함수 안에 처리
            if (!MinusSale())
            {
                // Each failure path closes the monitoring session, when it is enabled, before
                // returning.
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    ModPosProc.Proc_End();
                return;
            }
            if (!MinusReceive())
            {
                if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                    ModPosProc.Proc_End();
                return;
            }

            // The statement is published only when the user setting is true. Receipt must run
            // first, because ReceiptPublish reads m_dtTableReceipt.
            if (Convert.ToBoolean(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_거래명세표발행", false.ToString())) == true)
            {
                //거래명세표 발행
                Receipt();
                ReceiptPublish();
            }

            //세금계산서
            if (GVar.ConfigDB.GetValue("POS_SAVE_TAX", false.ToString()) == true.ToString() && GVar.ConfigDB.OptEtaxOnlyYn == false && m_dtTable_receipt.Rows.Count == 1)
            {
                // A tax document is saved only when the setting is "True", e-tax-only mode is off,
                // exactly one receipt row exists, and its dealtype is 0 or 1. It is skipped when
                // GetMinusMasterIdx yields -1.
                if (Convert.ToInt32(m_dtTable_receipt.Rows[0]["dealtype"]) == 0 || Convert.ToInt32(m_dtTable_receipt.Rows[0]["dealtype"]) == 1)
                {
                    int midx = GetMinusMasterIdx();
                    if (midx != -1)
                    {
                        DbObject.SaleTaxTable dbsaletax = new DbObject.SaleTaxTable(GVar.Db);
                        dbsaletax.PosSaveTax(GVar.Db, midx, true);
                    }
                }
            }

            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
                ModPosProc.Proc_End();

            // 매출복사하기
            if (ResultMasterIdx == -1)
            {
                MessageBox.Show("반품은 성공하였으나 복사할 매출자료를\n\n가져오지 못하였습니다.", Properties.Resources.Str01055);
                return;
            }
            // ResultMasterIdx now holds the copied sale's master index. The caller reads it after
            // DialogResult true closes this window with returnType RESALE.
            ResultMasterIdx = SaleCopy_New(ResultMasterIdx);

            // 매출복사에 실패하면 복사하는데 실패했다는 메시지를 남겨놓아야 한다.
            if (ResultMasterIdx == -1)
            {
                MessageBox.Show("반품은 성공하였으나 매출복사는 실패하였습니다.", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Arrow;

            returnType = PosFindSlipReturnType.RESALE;
            DialogResult = true;
        }


        /// <summary>
        /// Loads the current user's unpublished statement rows for the new sale master and the
        /// customer in m_dtTable's first row into m_dtTableReceipt, disposing the old table first.
        /// It always returns true.
        /// </summary>
        private bool Receipt()
        {
            int midx = Convert.ToInt32(m_dtTable_M_SaleMst.Rows[0]["midx"]);
            int intCCode = Convert.ToInt32(m_dtTable.Rows[0]["ccode"].ToString());
            string strQuery = "";

            string strWhere = "";
            strWhere += string.Format(" AND a.midx = {0}", midx);
            strWhere += string.Format(" AND a.ccode = {0}", intCCode);
            strWhere += string.Format(" AND b.data_creator = {0}", GVar.LoginUser.UserCode);
            strWhere += " AND a.receipt_yn = 0";


            // The office filter is skipped when AddonUniqueSilver is on.
            if (GVar.ConfigDB.AddonUniqueSilver == false)
                strWhere += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);

            // Removes the leading " AND". For example, " AND a.midx = 5 AND a.ccode = 3" becomes "
            // a.midx = 5 AND a.ccode = 3" after WHERE.
            if (strWhere != string.Empty)
                strWhere = " WHERE " + strWhere.Substring(4);

            strQuery = GetSelectSql(strWhere);

            strQuery += " ORDER BY";
            strQuery += " a.dealnum, a.midx";
            strQuery += ", a.seq";

            if (this.m_dtTableReceipt != null)
                this.m_dtTableReceipt.Dispose();

            m_dtTableReceipt = GVar.Db.GetDataTable(strQuery);

            return true;
        }

        /// <summary>
        /// Marks each distinct sale master in m_dtTableReceipt as published. It then stamps a
        /// receive deal number for rows that have no master, matched by mkey. The first update that
        /// affects zero rows shows an error, closes the progress dialog and returns false; earlier
        /// updates stay applied.
        /// </summary>
        private bool ReceiptPublish()
        {
            string strTable = "sale_m";
            string strReTable = "receive";

            List<int> mIdxList = new List<int>();
            List<string> dealDateList = new List<string>();
            List<int> ccodeList = new List<int>();
            List<DateTime> datacreatedList = new List<DateTime>();

            List<int> gcodeList = new List<int>();
            List<string> mkeyList = new List<string>();

            foreach (DataRow dr in m_dtTableReceipt.Rows)
            {
                // Rows whose midx converts to 0 are collected by mkey for the second pass. The
                // others are kept once per midx, in first-seen order.
                int mIdx = GMod.ConvertToInt(dr["midx"].ToString());
                if (mIdx == 0)
                {
                    mkeyList.Add(dr["mkey"].ToString());
                    continue;
                }

                if (mIdxList.Contains(mIdx) == false)
                {
                    mIdxList.Add(mIdx);
                    dealDateList.Add(String.Format("{0:yyyy-MM-dd}", dr["dealdate"]));
                    ccodeList.Add(Convert.ToInt32(dr["ccode"]));
                    datacreatedList.Add(Convert.ToDateTime(dr["data_created"]));

                    if (GVar.ConfigDB.AddonProjectManage)
                        gcodeList.Add(Convert.ToInt32(dr["gcode"]));
                }
            }

                // The progress dialog and both update passes run once, after all rows have been
                // read.
                MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog(); // timeout 0은 무제한
                // The progress bar's range is the number of distinct masters; it steps once per
                // sale_m update.
                dlg.Show(Owner, Properties.Resources.Str05337, mIdxList.Count);

                for (int i = 0; i < mIdxList.Count; i++)
                {
                    string strQry_Recpt = string.Empty;
                    // Sets receipt_yn, the database's current time and the current user on each
                    // master in turn.
                    strQry_Recpt = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}",
                        strTable, mIdxList[i], GVar.LoginUser.UserCode);

                    //해당 T 거래처납부데이터를 업데이트
                    if (GVar.Db.ExecuteNonQuery(strQry_Recpt) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05338);
                        dlg.Close();
                        return false;
                    }

                    dlg.Increase();

                }

                string strmkeyIn = string.Empty;

                if (mkeyList.Count > 0)
                {
                    foreach (string mkeyS in mkeyList)
                    {
                        strmkeyIn += mkeyS + ",";
                    }

                    // Joins the keys and drops the trailing comma. For example, "7" and "9" give
                    // "7,9," and then "7,9".
                    strmkeyIn = strmkeyIn.Substring(0, strmkeyIn.Length - 1);
                }

                if (strmkeyIn != string.Empty)
                {
                    // Looks the keys up in m_dtTable, not in m_dtTableReceipt. Only rows with midx
                    // 0 or null are taken.
                    foreach (DataRow drMkey in m_dtTable.Select("(midx = 0 or midx is null) AND mkey in ( " + strmkeyIn + ")"))
                    {
                        string strQry_Recpt = string.Empty;
                        string strDealno3 = AssignDealNum_recv(drMkey);

                        // Gives the new deal number to every receive row of that customer and
                        // office that has no deal number and no dealidx or dealidx2.
                        strQry_Recpt = "UPDATE " + strReTable + " SET dealnum_recv = '" + strDealno3 + "'";
                        strQry_Recpt += string.Format(" WHERE ccode = {0}", drMkey["ccode"].ToString());
                        strQry_Recpt += string.Format(" AND ocode = {0}", drMkey["ocode"].ToString());
                        strQry_Recpt += " AND dealnum_recv is null";
                        strQry_Recpt += " AND (dealidx = 0 or dealidx is null)";
                        strQry_Recpt += " AND (dealidx2 = 0 or dealidx2 is null)";

                        if (GVar.Db.ExecuteNonQuery(strQry_Recpt) <= 0)
                        {
                            MsgBox.ShowError(Properties.Resources.Str05338);
                            dlg.Close();
                            return false;
                        }
                    }
                }

                dlg.Close();

            return true;
        }
    }
}
