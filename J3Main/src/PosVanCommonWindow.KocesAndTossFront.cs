/*
 * Runs POS payment requests through two paths: KOCES, over a COM-port dongle or the IC module, and
 * TheBestPay's Toss Front terminal, through BestPos REST calls. Each request reads VAN setup with
 * ModVan.SetVanSetup, prepares the request row with SetVanDB, builds the message with
 * ModVan.MakeTextLayOut, sends it, and passes the reply to ModVan.SetTextRecvData or
 * SetTextRecvData_Json. Success writes DbInsertVanOut then DbUpdateVanIn and sets DialogResult
 * true. For Toss Front, VanRequest_TheBestPay_TossFront routes cash work elsewhere and may run a
 * card check first. BestPay_TossFrontTotalPayment then fills the static BestPos.VtrMsg and ModVan
 * fields that the message build reads, so they must be set before MakeTextLayOut.
 */
using System;
using System.Data;
using System.Text;

using System.Windows;

using MjLib.DB;
using System.Threading;
using System.Globalization;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {
        #region 각VAN사별 결제요청


        private void VanRequest_Koces()
        {
            int nRtn = 0;
            string s_SendMeseage = string.Empty;
            byte[] sRecvBuf = new byte[2048];
            string s_CommandMessage = string.Empty;
            string s_SigPath = string.Empty;

            // If setup cannot be read, the method ends before any request row is prepared, so
            // nothing needs to be deleted.
            if ((ModVan.SetVanSetup(m_VanType) == false))
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                this.DialogResult = false;
                return;
            }

            SetVanDB();

            s_SendMeseage = ModVan.MakeTextLayOut();
            if (s_SendMeseage == "")
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                this.DialogResult = false;
                return;
            }

            // Logging happens only when the stored setting text equals "True", which is what
            // bool.ToString produces. Any other text, including the "False" default, skips it.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드결제로그남김",false.ToString()) == true.ToString())
            {
                WriteLog("IN:" + s_SendMeseage);
            }

            showMessage("KOCES밴 모듈을 초기화 합니다.");
            // The port number comes from the setting with "COM" removed. For example, "COM3" gives
            // 3. Text that is still not numeric after this makes Convert.ToInt32 throw.
            int Port = Convert.ToInt32(Properties.Settings.Default.POS_KcpPort.Replace("COM", ""));
            int baurdrate = int.Parse(Properties.Settings.Default.POS_KcpRate);

            showMessage("통신상태 체크");
            nRtn = ModKoces_Dongle.InitializeCom(Port, baurdrate);

            string msg = "";
            if (nRtn == 1)
                msg = "정상";
            else if (nRtn == 0)
                msg = "연결이 취소되었습니다.\n\n확인 후 다시 연결하여 주십시오";

            // InitializeCom must return 1. Any other value closes the port and ends the request
            // with false, before anything is sent.
            if (nRtn != 1)
            {
                MessageBox.Show(msg);
                ModKoces_Dongle.CloseCom();
                this.DialogResult=false;
                return;
            }

            showMessage("KCP보안단말 연결 성공");

            // Step 1. 요청전문 송신
            showMessage("요청전문전송");

            // A SendTotal result of 0 means the message went out. Any other value deletes the
            // prepared request row and reports a send failure.
            nRtn = ModKoces_Dongle.SendTotal(s_SendMeseage);
            
            if (nRtn == 0)
            {
                int nRes;
                string sAppCode = string.Empty;
                byte[] sResult = new byte[1024];

                // TradeCmdReq fills sResult. returnCmd then shows the status for its code, and any
                // result other than 0 deletes the request row and closes the port.
                nRes = ModKoces_Dongle.TradeCmdReq(sResult);
                if (returnCmd(sResult, nRes) != 0)
                {
                    DbDeleteVanIn();
                    ModKoces_Dongle.CloseCom();
                    this.DialogResult=false;
                    return;
                }
                // The reply buffer is decoded with Encoding.Default and re-encoded with code page
                // 949 before parsing. Zero bytes left in the buffer become part of the string.
                sAppCode = Encoding.Default.GetString(sResult);
                byte[] myByte = Encoding.GetEncoding(949).GetBytes(sAppCode);
                showMessage("요청전문 송신 성공");
                // Only a parsed reply leads to the out-row insert and the in-row update. A
                // rejected parse deletes the in-row instead.
                if (ModVan.SetTextRecvData(myByte))
                {
                    DbInsertVanOut();
                    DbUpdateVanIn();
                    showMessage("응답전문 수신 완료");
                    showMessage("결제 완료");
                    this.DialogResult = true;
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage("응답전문 수신 완료");
                    showMessage("결제 실패");
                    this.DialogResult = false;
                }

            }
            else
            {
                DbDeleteVanIn();
                showMessage("요청전문 송신 실패");
                MessageBox.Show("요청 전문 송신이 실패하였습니다.");
                this.DialogResult=false;
            }//if nRtn == 0
            // The port is closed on both the sent and the not-sent branches. The early returns
            // above close it themselves.
            ModKoces_Dongle.CloseCom();

        }

        /// <summary>
        /// Shows a status message for codes -1 to -13 and returns the code. Codes 0, positive codes
        /// and codes below -13 pass through without a message.
        /// </summary>
        private int returnCmd(byte[] pResBuf, int nRtn)
        {
            if (nRtn == -1)
            {
                showMessage("데이터 없음");
            }
            else if (nRtn == -2)
            {
                showMessage("수신 오류");
            }
            else if (nRtn == -3)
            {
                showMessage("전송 오류");
            }
            else if (nRtn == -4)
            {
                showMessage("ACK 송신 오류");
            }
            else if (nRtn == -5)
            {
                showMessage("EOT 수신 오류");
            }
            else if (nRtn == -6)
            {
                showMessage("정상 취소");
            }
            else if (nRtn == -7)
            {
                showMessage("FallBack");
                // For -7, the command is requested again into the same buffer, and that second
                // call's result is returned. If it returns 0, the caller goes on with the
                // refreshed buffer.
                nRtn = ModKoces_Dongle.TradeCmdReq(pResBuf);
            }
            else if (nRtn == -8)
            {
                showMessage("단말기ID 오류");
            }
            else if (nRtn == -9)
            {
                showMessage("DCC Offer");
            }
            else if (nRtn == -10)
            {
                showMessage("RF 카드 인식");
            }
            else if (nRtn == -11)
            {
                showMessage("NAK 송신 오류");
            }
            else if (nRtn == -12)
            {
                showMessage("Thread 오류");
            }
            else if (nRtn == -13)
            {
                showMessage("Time Out");
            }
            return nRtn;
        }

        /// <summary> 
        /// 우리나라 KOCES 결제요청 :: IC 전용(HYbrid 연결형)
        /// </summary> 
        private void VanRequest_Koces_Ic()
        {
            int nRtn = 0;
            string s_SendMeseage = string.Empty;
            byte[] sRecvBuf = new byte[2048];
            string s_CommandMessage = string.Empty;
            string s_SigPath = string.Empty;

            //VAN 공통변수 읽기
            if ((ModVan.SetVanSetup(m_VanType) == false))
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                this.DialogResult=false;
                return;
            }

            //DB Set
            SetVanDB();

            //VAN요청 파라메타 만들기
            s_SendMeseage = ModVan.MakeTextLayOut();
            if (s_SendMeseage == "")
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                this.DialogResult=false;
                return;
            }

            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드결제로그남김",false.ToString()) == true.ToString())
            {
                WriteLog("IN:" + s_SendMeseage);
            }

            int Port, baurdrate;
            showMessage("KOCES밴 모듈을 초기화 합니다.");
            Port = Convert.ToInt32(Properties.Settings.Default.POS_KcpPort.Replace("COM", ""));
            baurdrate = int.Parse(Properties.Settings.Default.POS_KcpRate);

            showMessage("통신상태 체크");

            showMessage("요청전문전송");

            string req_text = string.Empty;
            byte[] sMsg = new byte[1024];

            string msg= s_SendMeseage;

            // The built message is split on ';' and must hold at least 16 fields. With fewer
            // fields, sp[15] throws IndexOutOfRangeException, and this method does not catch it.
            string[] sp = msg.Split(';');

            nRtn = ModKoces_Dongle.KocesICRequest(sMsg, sp[0],sp[1], sp[2], sp[3], sp[4], sp[5], sp[6], sp[7], sp[8], sp[9], sp[10], sp[11], sp[12], sp[13], sp[14], sp[15]);

            // Here 0 means the request and the reply both completed. Results -1, -2 and -3 get
            // their own messages, and every failure deletes the request row.
            if (nRtn == 0)
            {

                // The reply goes through the same Default-then-949 re-encoding as the serial path
                // before SetTextRecvData parses it.
                req_text = Encoding.Default.GetString(sMsg);

                //KoceICRequest의 리턴값이 0이면 통신 성공한것임
                if (ModVan.SetTextRecvData(Encoding.GetEncoding(949).GetBytes(req_text)))
                {
                    showMessage("요청전문 송신 성공");
                    DbInsertVanOut();
                    DbUpdateVanIn();
                    showMessage("응답전문 수신 완료");
                    showMessage("결제 완료");
                    this.DialogResult = true;
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage("응답전문 수신 완료");
                    showMessage("결제 실패");
                    this.DialogResult = false;
                }

            }
            else
            {
                //ack신호를 보내지 못했다거나 하는 통신과 관련된 오류이며 
                //ack가 정상적으로 보내졌을 경우 통신상 오류는 없지만 거래가 실패된 경우라 판단하시면 됩니다.

                if (nRtn== - 1)
                {

                    DbDeleteVanIn();
                    showMessage("요청전문 송신 실패(승인요구에러)");
                    MessageBox.Show("승인요구에러");
                    this.DialogResult = false;
                }
                else if (nRtn == -2)
                {

                    DbDeleteVanIn();
                    showMessage("요청전문 송신 실패(TimeOut)");
                    MessageBox.Show("TimeOut");
                    this.DialogResult = false;
                }
                else if (nRtn == -3)
                {

                    DbDeleteVanIn();
                    showMessage("요청전문 송신 실패(KocesICPos 미실행)");
                    MessageBox.Show("KocesICPos 미실행");
                    this.DialogResult = false;
                }
                else
                {

                    DbDeleteVanIn();
                    showMessage("요청전문 송신 실패");
                    MessageBox.Show("요청 전문 송신이 실패하였습니다.");
                    this.DialogResult = false;
                }
                
            }//if nRtn == 0 

        }

        /// <summary> 
        /// TheBestPay 토스프론트 전용 요청은 VAN 종류 11에서만 동작한다.
        /// </summary> 
        private void VanRequest_TheBestPay_TossFront()
        {
            // The Toss Front path is allowed only when m_iVanType is 11. Any other type ends with
            // false before setup is read.
            if (m_iVanType != 11)
            {
                MessageBox.Show("토스프론트 전용 결제는 VAN 종류 11에서만 사용할 수 있습니다.");
                this.DialogResult = false;
                return;
            }

            // Cash approvals and cancels, and any cash pay type other than CARD, go to
            // VanRequest_TheBestPay(false) instead of the Toss Front flow.
            if (m_VanType == VanRequestType.CASH_APP ||
                m_VanType == VanRequestType.CASH_CANCEL ||
                m_CashPayType != PosCashPayWindow.CashPayType.CARD)
            {
                VanRequest_TheBestPay(false);
                return;
            }

            string sCashOriginalCardType = "";
            if (m_VanType == VanRequestType.CARD_CANCEL)
            {
                // A card cancel needs the first row's remarks, which are passed to
                // FindOriginalCardTypeForBestPay to find the original message type.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0 || m_dtTable.Rows[0]["remarks"] == DBNull.Value)
                {
                    showMessage("원승인 정보가 없어 결제 취소를 진행할 수 없습니다.");
                    MessageBox.Show("원승인 정보가 없어 결제 취소를 진행할 수 없습니다.");
                    this.DialogResult = false;
                    return;
                }
                string sCashOriginalError;
                sCashOriginalCardType = FindOriginalCardTypeForBestPay(m_dtTable.Rows[0]["remarks"].ToString(), out sCashOriginalError, true);
                if (string.IsNullOrWhiteSpace(sCashOriginalCardType))
                {
                    showMessage("현금IC 원승인 구분 조회 실패: " + sCashOriginalError);
                    MessageBox.Show("원승인 전문 종류를 확인할 수 없습니다.\n" + sCashOriginalError + "\n거래내역의 승인번호와 사업장코드를 확인해 주세요.");
                    this.DialogResult = false;
                    return;
                }
                // An original type starting with "401" is sent to VanRequest_TheBestPay(true). Any
                // other type found, such as "801A", is carried into BestPay_TossFrontTotalPayment
                // as originalMsgType.
                if (sCashOriginalCardType.StartsWith("401", StringComparison.OrdinalIgnoreCase))
                {
                    showMessage("현금IC 원승인 확인(" + sCashOriginalCardType + "), 현금IC 취소(402R)로 진행합니다.");
                    VanRequest_TheBestPay(true);
                    return;
                }
            }

            bool isCancel = m_VanType == VanRequestType.CARD_CANCEL || m_VanType == VanRequestType.SIMPLEPAY_CANCEL;
            // Only card approvals, card cancels, simple-pay requests and simple-pay cancels reach
            // the Toss Front module. Any other request type ends with false.
            if (m_VanType != VanRequestType.CARD_APP &&
                m_VanType != VanRequestType.CARD_CANCEL &&
                m_VanType != VanRequestType.SIMPLEPAY &&
                m_VanType != VanRequestType.SIMPLEPAY_CANCEL)
            {
                MessageBox.Show("토스프론트에서 지원하지 않는 결제 요청입니다.");
                this.DialogResult = false;
                return;
            }

            try
            {
                showMessage("토스프론트 통합결제 모듈을 초기화 합니다.");
                if (ModVan.SetVanSetup(m_VanType) == false)
                {
                    showMessage("토스프론트 VAN 환경설정 확인 실패");
                    MessageBox.Show("VAN사 관련정보를 가져오는 오류가 발생하였습니다.");
                    this.DialogResult = false;
                    return;
                }

                // The Toss Front kind is set on ModVan, and VtrMsg is cleared so that values left
                // by an earlier request are not reused. Both happen before SetVanDB and before any
                // message is built.
                ModVan.m_VanKind = ModVan.VanKind.VK_THE_BEST_PAY_TOSS;
                BaseClasses.BestPos.VtrMsg.ClearData();
                SetVanDB();

                // The amount comes from the price column of ModVan.m_dbRowVanIn after SetVanDB. A
                // DBNull or non-numeric value throws and lands in the catch below.
                double total = Convert.ToDouble(ModVan.m_dbRowVanIn["price"]);

                if (m_VanType == VanRequestType.CARD_APP)
                {
                    bool db;
                    // A setting that cannot be parsed counts as off. With the option off, card
                    // approvals skip the card check and ask for a total token directly.
                    if (!bool.TryParse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_더베스트페이_현금IC사용", false.ToString()), out db))
                        db = false;
                    if (!db)
                    {
                        showMessage("현금IC 미사용: 카드조회 생략, 통합결제 요청");
                        BestPay_TossFrontTotalPayment(total, false);
                    }
                    else
                        BestPay_TossFrontCardCheckPayment(total);
                }
                else
                    BestPay_TossFrontTotalPayment(total, isCancel, null, sCashOriginalCardType);
            }
            catch (Exception ex)
            {
                showMessage("토스프론트 통합결제 초기화 오류: " + ex.Message);
                MessageBox.Show("토스프론트 통합결제 초기화 중 오류가 발생했습니다.\n" + ex.Message);
                this.DialogResult = false;
            }
        }
        /// <summary>
        /// Uses the terminal's card-check reply to pick one path: a QR token, reuse of a
        /// credit-card token, a cash-IC or card choice, or a fresh total-token request. Only the
        /// -821 decline and a cancelled choice delete the request row directly here.
        /// </summary>
        private void BestPay_TossFrontCardCheckPayment(double total)
        {
            showMessage("토스프론트 카드조회(GetCardCheck) 진행 중");
            BaseClasses.BestPos.Api_Response RtnVal;
            try
            {
                string body = ModVan.CheckCardType_BESTPAY();
                RtnVal = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("VTR_APP_GetCardCheck", body), "");
            }
            catch (Exception)
            {
                BestPay_TossFrontFail("카드조회 API 호출 중 오류가 발생했습니다. 단말기 상태를 확인해 주세요.", true);
                return;
            }

            int result;
            bool hasResult = int.TryParse(Convert.ToString(RtnVal.Result), out result);
            // Result -821 is the one failure that offers a retry. Yes requests a fresh total
            // token, and No deletes the request row and ends with false.
            if (hasResult && result == -821)
            {
                showMessage("카드조회 결과 -821: 통합결제 재시도 여부 확인");
                MessageBoxResult retry = MessageBox.Show("카드조회에서 결제수단을 인식하지 못했습니다. (결과=-821)\n기존 토스 통합결제로 다시 진행할까요?\n진행하면 단말기에 카드 또는 QR을 다시 제시해야 할 수 있습니다.",
                    "토스프론트 결제 재시도", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (retry == MessageBoxResult.Yes)
                {
                    showMessage("카드조회 -821, 사용자 확인 후 GetTotalToken으로 재시도");
                    BestPay_TossFrontTotalPayment(total, false);
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage("카드조회 후 통합결제 재시도 취소");
                    this.DialogResult = false;
                }
                return;
            }

            // Any other non-zero result, an unparseable result, or empty data is a failure.
            if (!hasResult || result != 0 || string.IsNullOrWhiteSpace(RtnVal.Data))
            {
                string rawResult = Convert.ToString(RtnVal.Result);
                BestPay_TossFrontFail("카드조회에 실패하거나 사용자가 취소했습니다. (결과=" + rawResult + ")\n단말기와 카드/QR 지원 상태를 확인해 주세요.", true);
                return;
            }

            Newtonsoft.Json.Linq.JObject response;
            try
            {
                response = Newtonsoft.Json.Linq.JObject.Parse(RtnVal.Data);
            }
            catch (Exception)
            {
                BestPay_TossFrontFail("카드조회 응답 형식이 올바르지 않습니다.", true);
                return;
            }
            string resp_div = BestPay_TossField(response, "Resp_div");
            if (!string.IsNullOrEmpty(resp_div))
            {
                int respDivValue;
                // A missing Resp_div is accepted. If present, it must be a non-negative integer.
                if (!int.TryParse(resp_div, out respDivValue) || respDivValue < 0)
                {
                    BestPay_TossFrontFail("카드조회가 거절되었습니다. (응답=" + resp_div + ")", true);
                    return;
                }
            }
            string keyin = BestPay_TossField(response, "Keyin");
            string token = response["Vt_data"] == null ? "" : response["Vt_data"].ToString();
            bool isQr = string.Equals(keyin, "Q", StringComparison.OrdinalIgnoreCase);
            // For QR replies, and for any non-empty token, Vt_length must be from 1 to 16384 and
            // no longer than the token received. For example, a 120-character Vt_data with
            // Vt_length 100 keeps the first 100 characters. A QR reply with no token always fails
            // this check.
            if (isQr || !string.IsNullOrWhiteSpace(token))
            {
                int tokenLength;
                if (!int.TryParse(BestPay_TossField(response, "Vt_length"), out tokenLength) || tokenLength <= 0 || tokenLength > token.Length || tokenLength > 16384)
                {
                    BestPay_TossFrontFail("카드조회 토큰 길이가 올바르지 않습니다.", true);
                    return;
                }
                token = token.Substring(0, tokenLength);
                if (token.IndexOf('\0') >= 0)
                {
                    BestPay_TossFrontFail("카드조회 토큰에 유효하지 않은 종료 문자가 있습니다.", true);
                    return;
                }
            }

            // The QR and credit-token results are built into the same shape as a total-token
            // reply, with Card_type "3" or "1", so the payment step checks them the same way.
            if (isQr)
            {
                showMessage("카드조회 결과: 바코드 결제, 간편결제 전문 생성");
                BestPay_TossFrontTotalPayment(total, false, BestPay_TossFrontBuildCardCheckToken("3", keyin, token));
                return;
            }

            if (!string.IsNullOrWhiteSpace(token))
            {
                showMessage("카드조회 신용카드 토큰 재사용, 101R 승인");
                BestPay_TossFrontTotalPayment(total, false, BestPay_TossFrontBuildCardCheckToken("1", keyin, token));
                return;
            }

            // Unlike the earlier TryParse, this throws on an unparseable setting. Instalment
            // payments (m_IsHalbu) always turn the cash-IC choice off.
            bool isCashIcUse = bool.Parse(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_더베스트페이_현금IC사용", false.ToString()));
            if (m_IsHalbu)
                isCashIcUse = false;

            string supportsCreditKey = BestPay_TossFrontCardFlag(response, "CreditCard_div", "Credit_div");
            string supportsCheckKey = BestPay_TossFrontCardFlag(response, "CheckCard_div", "Check_div");
            string supportsDebitKey = BestPay_TossFrontCardFlag(response, "DebitCard_div", "debit_div");
            string supportsCashIcKey = BestPay_TossFrontCardFlag(response, "CashIcCard_div", "Cashic_div");
            // Each flag is read under two possible field names. Only four combinations are
            // accepted: credit with cash IC, check with cash IC, credit only, and check only. For
            // example, credit "1", check "0", debit "0" and cash IC "1" gives the selectable
            // credit-with-cash-IC case. Any other mix fails.
            bool supportsCardWithCashIc = supportsCreditKey == "1" && supportsCheckKey == "0" && supportsDebitKey == "0" && supportsCashIcKey == "1";
            bool supportsDebitWithCashIc = supportsCreditKey == "0" && supportsCheckKey == "1" && supportsDebitKey == "0" && supportsCashIcKey == "1";
            bool supportsSelectableCardMethod = supportsCardWithCashIc || supportsDebitWithCashIc;
            bool supportsCreditOnly = supportsCreditKey == "1" && supportsCheckKey == "0" && supportsDebitKey == "0" && supportsCashIcKey == "0";
            bool supportsCheckOnly = supportsCreditKey == "0" && supportsCheckKey == "1" && supportsDebitKey == "0" && supportsCashIcKey == "0";
            if (!supportsSelectableCardMethod && !supportsCreditOnly && !supportsCheckOnly)
            {
                BestPay_TossFrontFail("카드조회에서 지원 가능한 결제 종류를 확인하지 못했습니다.", true);
                return;
            }

            // The choice dialog appears only when cash IC is enabled and the card reports a
            // selectable mix. Otherwise, including credit-only and check-only cards, the code
            // falls through to a total-token request.
            if (isCashIcUse && supportsSelectableCardMethod)
            {
                // Amounts above 50000 set "00" and smaller amounts set "01". The reply's title and
                // button labels are stored for the selection.
                BaseClasses.BestPos.VtrMsg.Simple_trade_div = total > 50000 ? "00" : "01";
                m_sBestPaySelectTitle = BestPay_TossField(response, "title");
                m_sBestPaySelectBtn1 = BestPay_TossField(response, "btn1");
                m_sBestPaySelectBtn2 = BestPay_TossField(response, "btn2");

                int selected = BestPay_SelectPayMethod();
                // Choice 1 goes to BestPay_Pay_IC and choice 2 falls through to the total-token
                // request. Any other result deletes the request row and ends with false.
                if (selected == 1)
                {
                    BestPay_Pay_IC(total, false, true);
                    return;
                }
                if (selected != 2)
                {
                    DbDeleteVanIn();
                    showMessage("사용자 거래취소");
                    this.DialogResult = false;
                    return;
                }
            }

            showMessage("카드조회 토큰 없음, 통합결제 토큰 요청");
            BestPay_TossFrontTotalPayment(total, false);
        }
        /// <summary>
        /// The alternate name is read only when the primary field is missing or whitespace, so a
        /// primary value such as "0" wins even if the alternate is "1".
        /// </summary>
        private static string BestPay_TossFrontCardFlag(Newtonsoft.Json.Linq.JObject response, string primary, string alternate)
        {
            string value = BestPay_TossField(response, primary);
            if (string.IsNullOrWhiteSpace(value))
                value = BestPay_TossField(response, alternate);
            return value;
        }
        /// <summary>
        /// Resp_div "0" and Device_type "1" pass the payment step's checks. The empty PinIndex and
        /// Pin would fail only for Card_type "2", and this is built only with "1" or "3".
        /// </summary>
        private static Newtonsoft.Json.Linq.JObject BestPay_TossFrontBuildCardCheckToken(string cardType, string keyin, string token)
        {
            return new Newtonsoft.Json.Linq.JObject()
            {
                ["Resp_div"] = "0",
                ["Card_type"] = cardType,
                ["Device_type"] = "1",
                ["Keyin"] = keyin,
                ["Vt_data"] = token,
                ["PinIndex"] = "",
                ["Pin"] = ""
            };
        }
        private static BaseClasses.BestPos.Api_Response BestPay_TossFrontGetTotalTokenFromApi(double total, bool isCancel)
        {
            // The amount is sent as a positive whole number in invariant culture, so both 15000
            // and -15000 give "15000". Trade_type "2" marks a cancel and "1" an approval.
            var obj = new Newtonsoft.Json.Linq.JObject()
            {
                { "TitleCaption", "" },
                { "Term_div", "P" },
                { "Term_id", "" },
                { "Trade_serial_no", "" },
                { "m_Certify_no", BaseClasses.BestPos.VtrMsg.m_Certify_no ?? "" },
                { "Van_index", "0" },
                { "Amount", Math.Abs(total).ToString("0", System.Globalization.CultureInfo.InvariantCulture) },
                { "Trade_type", isCancel ? "2" : "1" }
            };
            return BaseClasses.BestPos.VtrRestApi.Send_TossFrontTotalToken(obj.ToString(Newtonsoft.Json.Formatting.None));
        }
        /// <summary>
        /// Turns a token, either passed in from the card check or fetched from the API, into one
        /// approval or cancel message, sends it, and saves the reply. The second argument to
        /// BestPay_TossFrontFail is true for every failure before sending and false for those after
        /// the send that cannot confirm the outcome.
        /// </summary>
        private void BestPay_TossFrontTotalPayment(double total, bool isCancel, Newtonsoft.Json.Linq.JObject cardCheckToken = null, string originalMsgType = "")
        {
            // Set just before the approval request is sent. The catch uses it to choose the
            // message and the second argument.
            bool transactionRequestMayHaveReachedVan = false;
            try
            {
                Newtonsoft.Json.Linq.JObject response = cardCheckToken;
                if (response == null)
                {
                    showMessage(isCancel ? "토스프론트 통합결제 취소 토큰 요청(API)" : "토스프론트 통합결제 승인 토큰 요청(API)");
                    BaseClasses.BestPos.Api_Response RtnVal = BestPay_TossFrontGetTotalTokenFromApi(total, isCancel);
                    int nRes;
                    if (!int.TryParse(RtnVal.Result, out nRes) || nRes != 0)
                    {
                        // A numeric non-zero result is mapped through BestPayErrorCode. A
                        // non-numeric result shows the response's own Message.
                        string err = int.TryParse(RtnVal.Result, out nRes) ? BaseClasses.BestPos.BestPayErrorCode.GetReturnMessage(nRes) : RtnVal.Message;
                        BestPay_TossFrontFail("통합결제 토큰 획득 실패" + (string.IsNullOrWhiteSpace(err) ? "" : "\n" + err), true);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(RtnVal.Data))
                    {
                        BestPay_TossFrontFail("통합결제 토큰 응답 데이터가 없습니다.", true);
                        return;
                    }
                    response = Newtonsoft.Json.Linq.JObject.Parse(RtnVal.Data);
                }

                string resp_div = BestPay_TossField(response, "Resp_div");
                string card_type = BestPay_TossField(response, "Card_type");
                string Vt_data = BestPay_TossField(response, "Vt_data");
                string Device_type = BestPay_TossField(response, "Device_type");
                // Only API tokens are trimmed here. Card-check tokens were already trimmed and
                // checked before they were passed in.
                if (cardCheckToken == null)
                {
                    int tokenLength;
                    if (!int.TryParse(BestPay_TossField(response, "Vt_length"), out tokenLength) || tokenLength <= 0 || tokenLength > 16384 || tokenLength > Vt_data.Length)
                    {
                        BestPay_TossFrontFail("통합결제 API 토큰 길이가 올바르지 않습니다.", true);
                        return;
                    }
                    Vt_data = Vt_data.Substring(0, tokenLength);
                    if (Vt_data.IndexOf('\0') >= 0)
                    {
                        BestPay_TossFrontFail("통합결제 API 토큰에 종료 문자가 포함되어 있습니다.", true);
                        return;
                    }
                }

                // A missing Device_type is accepted. Any other value than "1" rejects the reply.
                if (!string.IsNullOrEmpty(Device_type) && Device_type != "1")
                {
                    BestPay_TossFrontFail("토스프론트가 아닌 장치에서 통합결제 응답이 왔습니다. (Device_type=" + Device_type + ")", true);
                    return;
                }

                // Resp_div may be missing, "0" or "1", the token must be non-empty, and Card_type
                // must be "1" to "4". Anything else fails before any VAN message is built.
                if ((!string.IsNullOrEmpty(resp_div) && resp_div != "0" && resp_div != "1") ||
                    string.IsNullOrEmpty(Vt_data) || (card_type != "1" && card_type != "2" && card_type != "3" && card_type != "4"))
                {
                    BestPay_TossFrontFail("토스프론트 결제수단 또는 토큰 응답이 올바르지 않습니다.", true);
                    return;
                }

                // These VtrMsg fields are static, and the message build below reads shared state,
                // so they are filled before MakeTextLayOut.
                BaseClasses.BestPos.VtrMsg.m_sICType = 2;
                BaseClasses.BestPos.VtrMsg.S_keyin = BestPay_TossField(response, "Keyin");
                BaseClasses.BestPos.VtrMsg.S_Token = Vt_data;
                BaseClasses.BestPos.VtrMsg.TossFrontCardType = card_type;
                BaseClasses.BestPos.VtrMsg.TossFrontPinIndex = BestPay_TossField(response, "PinIndex");
                BaseClasses.BestPos.VtrMsg.TossFrontPin = BestPay_TossField(response, "Pin");
                // Card type "2" needs both PinIndex and Pin. Other card types accept them empty.
                if (card_type == "2" && (string.IsNullOrEmpty(BaseClasses.BestPos.VtrMsg.TossFrontPinIndex) || string.IsNullOrEmpty(BaseClasses.BestPos.VtrMsg.TossFrontPin)))
                {
                    BestPay_TossFrontFail("은련결제 PIN 응답이 없습니다.", true);
                    return;
                }
                // Cancelling an original "801A" approval accepts only a QR or barcode token
                // (Card_type "3"). The second check below also requires code 801.
                if (isCancel && string.Equals(originalMsgType, "801A", StringComparison.OrdinalIgnoreCase) && card_type != "3")
                {
                    BestPay_TossFrontFail("원승인은 카카오페이(801A)입니다. 카카오페이 QR/바코드를 제시해 주세요. 취소 전문은 전송하지 않았습니다.", true);
                    return;
                }

                if (card_type == "3")
                {
                    int msgType;
                    // The barcode message type must be a number from 801 to 891 ending in 1, such
                    // as 801, 811 or 891. 822 or 900 fails.
                    if (!int.TryParse(BestPay_TossFrontGetBarcodeMsgType(Vt_data), out msgType) || msgType < 801 || msgType > 891 || msgType % 10 != 1)
                    {
                        BestPay_TossFrontFail("QR/바코드 결제 종류를 확인하지 못했습니다.", true);
                        return;
                    }
                    if (isCancel && string.Equals(originalMsgType, "801A", StringComparison.OrdinalIgnoreCase) && msgType != 801)
                    {
                        BestPay_TossFrontFail("원승인은 카카오페이(801A)인데 다른 간편결제 코드가 조회됐습니다. 취소 전문은 전송하지 않았습니다.", true);
                        return;
                    }
                    // A new 801 approval first sends a check request through the same
                    // ApprovalServerSec call. Its reply must be 803A with Auth_stat "0" and a
                    // Resp_code of "0", "00", "000" or "0000".
                    if (!isCancel && msgType == 801)
                    {
                        showMessage("토스프론트 카카오페이 조회 전문 전송(803R)");
                        ModVan.m_VanRequestType = VanRequestType.SIMPLEPAY_KAKAO_CHECK;
                        string kakaoCheckMsg = ModVan.MakeTextLayOut();
                        if (string.IsNullOrWhiteSpace(kakaoCheckMsg))
                        {
                            BestPay_TossFrontFail("카카오페이 조회 전문 생성에 실패했습니다.", true);
                            return;
                        }
                        BaseClasses.BestPos.Api_Response kakaoCheck = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("ApprovalServerSec", kakaoCheckMsg), "");
                        int kakaoCommResult;
                        if (!int.TryParse(kakaoCheck.Result, out kakaoCommResult) || kakaoCommResult != 0 || string.IsNullOrWhiteSpace(kakaoCheck.Data))
                        {
                            BestPay_TossFrontFail("카카오페이 결제정보 조회(803R)에 실패했습니다. (통신결과=" + kakaoCheck.Result + ")", true);
                            return;
                        }
                        Newtonsoft.Json.Linq.JObject kakaoResult = Newtonsoft.Json.Linq.JObject.Parse(kakaoCheck.Data);
                        string kakaoMsgType = BestPay_TossField(kakaoResult, "Msg_type");
                        string kakaoAuthStat = BestPay_TossField(kakaoResult, "Auth_stat");
                        string kakaoRespCode = BestPay_TossField(kakaoResult, "Resp_code");
                        if (kakaoMsgType != "803A" || kakaoAuthStat != "0" || (kakaoRespCode != "00" && kakaoRespCode != "000" && kakaoRespCode != "0000" && kakaoRespCode != "0"))
                        {
                            string kakaoErr = (BestPay_TossField(kakaoResult, "Msg1") + " " + BestPay_TossField(kakaoResult, "Msg2")).Trim();
                            BestPay_TossFrontFail("카카오페이 결제정보 조회 거절(803A, " + kakaoRespCode + ")" + (string.IsNullOrEmpty(kakaoErr) ? "" : "\n" + kakaoErr), true);
                            return;
                        }
                        string approvalNo = BestPay_TossField(kakaoResult, "Approval_no");
                        string notice1 = BestPay_TossField(kakaoResult, "Notice1");
                        string barcodeNo = BestPay_TossField(kakaoResult, "Barcode_no");
                        if (string.IsNullOrWhiteSpace(approvalNo))
                        {
                            BestPay_TossFrontFail("카카오페이 조회 응답에 승인 연동번호가 없습니다.", true);
                            return;
                        }
                        // When Notice1 is not "M", the reply must carry a barcode number, and it
                        // replaces the terminal token as S_Token for the approval message.
                        if (notice1 != "M" && string.IsNullOrWhiteSpace(barcodeNo))
                        {
                            BestPay_TossFrontFail("카카오페이 카드형 조회 응답에 승인용 바코드가 없습니다.", true);
                            return;
                        }
                        BaseClasses.BestPos.VtrMsg.res_Notice1 = notice1;
                        BaseClasses.BestPos.VtrMsg.res_Approval_no = approvalNo;
                        BaseClasses.BestPos.VtrMsg.res_Barcode_no = barcodeNo;
                        BaseClasses.BestPos.VtrMsg.res_Dc_Amount = BestPay_TossField(kakaoResult, "Dc_Amount");
                        BaseClasses.BestPos.VtrMsg.res_Sub_simple_data1 = BestPay_TossField(kakaoResult, "Sub_simple_data1");
                        if (notice1 != "M")
                            BaseClasses.BestPos.VtrMsg.S_Token = barcodeNo;
                        showMessage("카카오페이 조회 성공(803A), 승인 전문 전송 준비(801R)");
                    }
                    // Approvals send the barcode type plus "R", and cancels send the next number.
                    // For example, 801 gives "801R" for an approval and "802R" for a cancel.
                    BaseClasses.BestPos.VtrMsg.res_Msg_type = ((isCancel ? msgType + 1 : msgType).ToString()) + "R";
                    ModVan.m_VanRequestType = isCancel ? VanRequestType.SIMPLEPAY_CANCEL : VanRequestType.SIMPLEPAY;
                }
                else
                {
                    // Card types "1", "2" and "4" are sent as a plain card approval or cancel.
                    ModVan.m_VanRequestType = isCancel ? VanRequestType.CARD_CANCEL : VanRequestType.CARD_APP;
                }

                string s_SendMessage = ModVan.MakeTextLayOut();
                if (string.IsNullOrWhiteSpace(s_SendMessage))
                {
                    BestPay_TossFrontFail("VAN 요청전문 생성에 실패했습니다.", true);
                    return;
                }

                showMessage("결제 전문 전송 중");
                transactionRequestMayHaveReachedVan = true;
                BaseClasses.BestPos.Api_Response RtnVal2 = BaseClasses.BestPos.VtrRestApi.Send_RestApi(new BaseClasses.BestPos.Api_Request("ApprovalServerSec", s_SendMessage), "");
                int result;
                // From this point a failed reply may follow a request the VAN already processed,
                // so the failure is reported with false.
                if (!int.TryParse(RtnVal2.Result, out result) || result != 0 || string.IsNullOrWhiteSpace(RtnVal2.Data))
                {
                    BestPay_TossFrontFail("결제 승인/취소 응답을 확인할 수 없습니다. 단말기 거래내역을 확인해 주세요.", false);
                    return;
                }
                Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(RtnVal2.Data);
                string auth_stat = BestPay_TossField(data, "Auth_stat");
                string resp_code = BestPay_TossField(data, "Resp_code");
                // Unlike the 803 check above, a bare "0" Resp_code is not accepted here.
                if (auth_stat != "0" || (resp_code != "00" && resp_code != "000" && resp_code != "0000"))
                {
                    string msg = (BestPay_TossField(data, "Msg1") + " " + BestPay_TossField(data, "Msg2")).Trim();
                    BestPay_TossFrontFail("결제 승인/취소가 거절되었습니다." + (string.IsNullOrEmpty(msg) ? "" : "\n" + msg), true);
                    return;
                }
                if (!ModVan.SetTextRecvData_Json(data, ""))
                {
                    BestPay_TossFrontFail("결제는 승인되었지만 응답 저장에 실패했습니다. 재결제 전에 거래내역을 확인해 주세요.", false);
                    return;
                }
                // DbInsertVanOut runs first. If it fails, DbUpdateVanIn is not attempted, because
                // the || stops at the first true.
                if (!DbInsertVanOut() || !DbUpdateVanIn())
                {
                    BestPay_TossFrontFail("승인 후 DB 저장에 실패했습니다. 거래내역을 확인해 주세요.", false);
                    return;
                }
                showMessage(isCancel ? "결제 취소 완료" : "결제 완료");
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // Before the send, the message points to preparation. After the send, it asks the
                // user to check the terminal's history before paying again.
                BestPay_TossFrontFail(transactionRequestMayHaveReachedVan ? "결제 처리 중 오류가 발생했습니다. 재결제 전에 단말기 거래내역을 확인해 주세요.\n" + ex.Message : "통합결제 준비 중 오류가 발생했습니다.\n" + ex.Message, !transactionRequestMayHaveReachedVan);
            }
        }
        /// <summary>
        /// A missing field becomes "", and present values are trimmed, so callers compare only
        /// trimmed text.
        /// </summary>
        private static string BestPay_TossField(Newtonsoft.Json.Linq.JObject obj, string name)
        {
            return obj[name] == null ? "" : obj[name].ToString().Trim();
        }
        #endregion

    }
}
