/*
 * Runs BestPay card payments for the VAN payment window through a REST bridge (VtrRestApi),
 * passing card data between steps in the static BestPos.VtrMsg fields. BestPay_Pay_IC reads cash
 * IC card data through BestPay_GetCashIcData and then sends an approval request. On some failures
 * it hands over to BestPay_PayCredit or to BestPay_TossFrontTotalPayment. BestPay_PayCredit gets a
 * card token and then sends its own approval request. An approval inserts the van-out row and
 * updates the van-in row, most failures delete the van-in row, and setting DialogResult ends the
 * dialog, as the cancel button handler also does.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using System.IO.Ports;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Grid.LookUp;
using DevELabs = DevExpress.Xpf.Editors;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {
        /// <summary>
        /// Identifies the kind of VAN request the window is handling. ETC is -1, so the rest count
        /// up from 0: CARD_APP is 0 and SIMPLEPAY_CANCEL is 9. BestPay_Pay_IC compares m_VanType
        /// with CARD_APP to decide whether the Toss Front fallback applies.
        /// </summary>
        public enum VanRequestType
        {
            ETC = -1,
            CARD_APP,
            CARD_CANCEL,
            CASH_APP,
            CASH_CANCEL,
            KAKAO,
            KAKAO_CANCEL,
            SIMPLEPAY,
            SIMPLEPAY_KAKAO_CHECK,
            SIMPLEPAY_APPROVAL,
            SIMPLEPAY_CANCEL
        };

        /// <summary>
        /// Calls the bridge's GetIcData and, on success, packs the reply into VtrMsg.CashIcSignData
        /// as a fixed 181-character buffer and returns true. On failure it returns false;
        /// _resultCode holds the bridge's numeric result, or int.MinValue when there is none
        /// (exception, non-numeric result, missing or malformed data), and _errorMessage holds the
        /// text. _showError only decides whether that text is also displayed, so callers that fall
        /// back to another payment can stay silent.
        /// </summary>
        private bool BestPay_GetCashIcData(double _total, bool _showError, out int _resultCode, out string _errorMessage)
        {
            _resultCode = 0;
            _errorMessage = "";
            // Cleared first so a failed read never leaves an earlier card's buffer behind.
            J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";

            // Keeps a trade division already chosen by the caller. Otherwise totals above 50000
            // get "00" and the rest get "01", so 60000 gives "00" and exactly 50000 gives "01".
            if (string.IsNullOrWhiteSpace(J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div))
            {
                J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div = _total > 50000 ? "00" : "01";
            }

            // The amount is sent as a whole positive number: -1234.5 becomes 1234.5 and rounds
            // away from zero to "1235".
            JObject reqObj = new JObject
            {
                { "amount", Math.Round(Math.Abs(_total), 0, MidpointRounding.AwayFromZero).ToString("0") },
                { "TranType", J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div }
            };

            J3Main.BaseClasses.BestPos.Api_Response ret;
            try
            {
                // Transport failures arrive as exceptions here and are reported with int.MinValue,
                // which marks a result with no numeric code.
                ret = J3Main.BaseClasses.BestPos.VtrRestApi.Send_RestApi(new J3Main.BaseClasses.BestPos.Api_Request("GetIcData", reqObj.ToString()), "");
            }
            catch (Exception ex)
            {
                _resultCode = int.MinValue;
                _errorMessage = "현금IC 정보 획득 중 통신 오류가 발생하였습니다.\n" + ex.Message;
                if (_showError)
                {
                    showMessage(_errorMessage, 1);
                    MessageBox.Show(_errorMessage);
                }
                return false;
            }

            int resultCode;
            // A missing, non-numeric or nonzero result is a failure. The result is parsed again so
            // a numeric code such as -320 reaches the caller and is looked up in BestPayErrorCode.
            // A non-numeric result becomes int.MinValue, and the bridge's own Message is shown
            // instead.
            if (!int.TryParse(ret.Result, out resultCode) || resultCode != 0)
            {
                _resultCode = int.TryParse(ret.Result, out resultCode) ? resultCode : int.MinValue;
                string resultText = string.IsNullOrWhiteSpace(ret.Result) ? "응답 없음" : ret.Result;
                string resultMessage = _resultCode != int.MinValue ? J3Main.BaseClasses.BestPos.BestPayErrorCode.GetReturnMessage(_resultCode) : ret.Message;
                _errorMessage = string.Format("현금IC 정보 획득 실패\n{0}:{1}", resultText, resultMessage);
                if (_showError)
                {
                    showMessage(_errorMessage, 1);
                    MessageBox.Show(_errorMessage);
                }
                return false;
            }

            JObject resObj;
            // A zero result without a data body still fails, since there is nothing to build the
            // buffer from.
            if (string.IsNullOrWhiteSpace(ret.Data))
            {
                _resultCode = int.MinValue;
                _errorMessage = "현금IC 정보 획득 실패\n응답 데이터가 없습니다.";
                if (_showError)
                {
                    showMessage(_errorMessage, 1);
                    MessageBox.Show(_errorMessage);
                }
                return false;
            }
            try
            {
                resObj = JObject.Parse(ret.Data);
                // Missing fields become empty strings, so the length check below rejects them
                // instead of throwing. CSN and IssueCode are trimmed on both sides, while DecInfo
                // and Tr3 are trimmed only at the end; TrimEnd with an empty array trims
                // whitespace.
                string csn = (resObj["CSN"] == null ? "" : resObj["CSN"].ToString().Trim());
                string issueCode = (resObj["IssueCode"] == null ? "" : resObj["IssueCode"].ToString().Trim());
                string decInfo = (resObj["DecInfo"] == null ? "" : resObj["DecInfo"].ToString().TrimEnd(new char[0]));
                string tr3 = (resObj["Tr3"] == null ? "" : resObj["Tr3"].ToString().TrimEnd(new char[0]));

                // Each field must fit its slot: CSN exactly 16 characters, the issuer code exactly
                // 3, DecInfo 1 to 132 and Tr3 1 to 30. The message reports all four lengths so the
                // bad one can be spotted.
                if (csn.Length != 16 || issueCode.Length != 3 || string.IsNullOrEmpty(decInfo) || decInfo.Length > 132 || string.IsNullOrEmpty(tr3) || tr3.Length > 30)
                {
                    _resultCode = int.MinValue;
                    _errorMessage = string.Format("현금IC 정보 획득 실패\n데이터 길이가 올바르지 않습니다. (CSN:{0}, 기관:{1}, 암호화:{2}, TR3:{3})", csn.Length, issueCode.Length, decInfo.Length, tr3.Length);
                    if (_showError)
                    {
                        showMessage(_errorMessage, 1);
                        MessageBox.Show(_errorMessage);
                    }
                    return false;
                }

                // signbuffer = CSN16 + 기관코드3 + 암호화문자132 + TR3 30.
                J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = csn.PadRight(16, ' ') + issueCode.PadRight(3, ' ') + decInfo.PadRight(132, ' ') + tr3.PadRight(30, ' ');
                // After the check above, padding yields 181 characters; for example, a
                // 100-character DecInfo gains 32 spaces. This guard still clears the buffer on a
                // mismatch, so no buffer of another length is left set.
                if (J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData.Length != 181)
                {
                    _resultCode = int.MinValue;
                    _errorMessage = "현금IC 정보 획득 실패\nsignbuffer 길이가 올바르지 않습니다.";
                    if (_showError)
                    {
                        showMessage(_errorMessage, 1);
                        MessageBox.Show(_errorMessage);
                    }
                    J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";
                    return false;
                }

                // Card logging is turned on by the POS_카드결제로그남김 user setting. Only the last four
                // CSN characters and the field lengths are written, not the card data.
                // Substring(12, 4) cannot overrun because CSN was checked to be 16 characters.
                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
                {
                    WriteLog(string.Format("현금IC 정보 획득 성공: TranType={0}, CSN=************{1}, IssueCode={2}, DecInfoLen={3}, Tr3Len={4}, SignLen={5}",
                        J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div,
                        csn.Substring(12, 4),
                        issueCode,
                        decInfo.Length,
                        tr3.Length,
                        J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData.Length));
                }

                return true;
            }
            catch (Exception ex)
            {
                // Malformed JSON lands here. The buffer is cleared again because the exception may
                // come after it was built, for example from the logging step.
                _resultCode = int.MinValue;
                _errorMessage = "현금IC 정보 응답 파싱 오류가 발생하였습니다.\n" + ex.Message;
                if (_showError)
                {
                    showMessage(_errorMessage, 1);
                    MessageBox.Show(_errorMessage);
                }
                J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";
                return false;
            }
        }

        /// <summary>
        /// Runs a cash IC payment: reads the card data, sends the approval request built by
        /// ModVan.MakeTextLayOut, and records the result. With m_iVanType 11, _isContinu lets a
        /// failed cash IC attempt continue as a credit card payment through BestPay_PayCredit. With
        /// m_iVanType 11 and a CARD_APP request, _tossIntegratedFallback sends a -660 read failure
        /// to BestPay_TossFrontTotalPayment instead.
        /// </summary>
        private void BestPay_Pay_IC(Double _total, bool _isContinu = false, bool _tossIntegratedFallback = false)
        {
            JObject reqObj = new JObject();
            JObject resObj = new JObject();
            JObject optObj = new JObject();
            J3Main.BaseClasses.BestPos.Api_Response ret;
            string requestString = "";
            string resultString = "";
            string respCode = "";
            string msg1 = "";
            string msg2 = "";
            string atcm = "";
            // Marks the shared message as cash IC. It is reset to 0 before the Toss Front
            // hand-over, and BestPay_PayCredit sets it to 2.
            J3Main.BaseClasses.BestPos.VtrMsg.m_sICType = 1; // 현금IC

            // Same rule as in BestPay_GetCashIcData; setting it here first means both use one
            // value.
            if (string.IsNullOrWhiteSpace(J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div))
            {
                J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div = _total > 50000 ? "00" : "01";
            }
            int resultCode;
            string resultMessage;
            // The read displays its own errors only when no fallback applies. When m_iVanType is
            // 11 and either _isContinu is set or a Toss Front CARD_APP fallback is allowed, this
            // method decides what to show once it has the result code.
            bool icDataRead = BestPay_GetCashIcData(_total, !((_isContinu && m_iVanType == 11) || (_tossIntegratedFallback && m_iVanType == 11 && m_VanType == VanRequestType.CARD_APP)), out resultCode, out resultMessage);
            if (!icDataRead && _tossIntegratedFallback && m_iVanType == 11 && m_VanType == VanRequestType.CARD_APP)
            {
                // Only -660 from the read switches to the Toss Front integrated payment. The cash
                // IC state in VtrMsg (buffer, trade division, key-in, token and IC type) is
                // cleared first, so the card payment starts with nothing left over from this
                // attempt.
                if (resultCode == -660)
                {
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
                    {
                        WriteLog("토스프론트 현금IC GetIcData -660 -> 통합 신용결제 전환 (승인 전문 전송 전)");
                    }
                    J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_keyin = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_Token = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.m_sICType = 0;
                    showMessage("현금IC 정보 획득 실패(-660), 신용카드 결제로 전환", 1);
                    MessageBox.Show("현금IC 정보를 확인하지 못해 신용카드 결제로 전환합니다.\n단말기 안내에 따라 카드를 다시 사용해 주세요.");
                    BestPay_TossFrontTotalPayment(_total, false, null, "");
                    return;
                }

                // Any other read failure in the Toss Front case cancels the payment by deleting
                // the pending van-in row. A -320 result, treated as user cancel, gets only the
                // status line; other errors also get a message box.
                DbDeleteVanIn();
                if (resultCode == -320)
                {
                    showMessage("사용자 취소", 1);
                }
                else
                {
                    showMessage(resultMessage, 1);
                    MessageBox.Show(resultMessage);
                }
                DialogResult = false;
                return;
            }

            // Outside the Toss Front case, _isContinu with m_iVanType 11 retries as credit after
            // clearing the cash IC fields for any failure except -320. Otherwise the payment is
            // dropped. Because the read already displayed its error when _showError was true, the
            // else branch adds a message box only for -320 in the silent case.
            if (!icDataRead)
            {
                if (_isContinu && m_iVanType == 11 && resultCode != -320)
                {
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
                    {
                        WriteLog("현금IC 정보 획득 실패 -> 신용카드 결제로 전환: " + (resultMessage ?? "").Replace("\r", " ").Replace("\n", " "));
                    }
                    J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_keyin = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_Token = "";
                    showMessage("현금IC 결제 실패로 신용카드 결제로 전환", 1);
                    BestPay_PayCredit(_total, true);
                }
                else
                {
                    DbDeleteVanIn();
                    if (_isContinu && m_iVanType == 11 && resultCode == -320)
                    {
                        showMessage("사용자 취소", 1);
                        MessageBox.Show("사용자 취소");
                    }
                    DialogResult = false;
                }
                return;
            }

            // An empty request means the layout could not be built, so nothing is sent and the
            // pending van-in row is removed.
            requestString = J3Main.BaseClasses.ModVan.MakeTextLayOut();
            if (string.IsNullOrWhiteSpace(requestString))
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                DbDeleteVanIn();
                DialogResult = false;
                return;
            }
            // Before logging, the request is parsed and signbuffer.bufferdata is replaced by its
            // length, so a 181-character buffer is logged as [MASKED:181].
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
            {
                string requestLogString = requestString;
                try
                {
                    JObject requestLogObj = JObject.Parse(requestString);
                    JObject signLogObj = requestLogObj["signbuffer"] as JObject;
                    if (signLogObj != null) signLogObj["bufferdata"] = string.Format("[MASKED:{0}]", (J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData ?? "").Length);
                    requestLogString = requestLogObj.ToString();
                }
                catch
                {
                    // 전문 원본 로그 마스킹 실패는 로그 기능 장애로 보고 승인 자체를 막지 않는다.
                }
                WriteLog("IN:" + requestLogString);
            }
            // ApprovalServerSec sends the approval request. Only a zero result with a parsable
            // body goes on to the response-code checks below.
            ret = J3Main.BaseClasses.BestPos.VtrRestApi.Send_RestApi(new J3Main.BaseClasses.BestPos.Api_Request("ApprovalServerSec", requestString), "");
            showMessage("요청전문전송", 1);

            resultString = (ret.Result == null ? "" : ret.Result.ToString().Trim());
            // Parsing again turns a numeric result into its BestPayErrorCode text; otherwise the
            // bridge Message is used. A non-numeric result leaves resultCode at 0 after TryParse,
            // so it never matches -660 and ends the payment.
            if (!int.TryParse(resultString, out resultCode) || resultCode != 0)
            {
                string resultText = int.TryParse(resultString, out resultCode) ? J3Main.BaseClasses.BestPos.BestPayErrorCode.GetReturnMessage(resultCode) : ret.Message;
                string faildMsg = string.Format("요청전문 송신 실패(승인요구에러)\n{0}:{1}", string.IsNullOrWhiteSpace(resultString) ? "응답 없음" : resultString, resultText);
                // With _isContinu and m_iVanType 11, -660 at the approval step retries as a credit
                // payment after clearing the cash IC fields, as a failed read does.
                if (_isContinu && m_iVanType == 11 && resultCode == -660)
                {
                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
                    {
                        WriteLog("현금IC 승인요구 -660 발생 -> 신용카드 결제로 전환");
                    }
                    J3Main.BaseClasses.BestPos.VtrMsg.CashIcSignData = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.Simple_trade_div = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_keyin = "";
                    J3Main.BaseClasses.BestPos.VtrMsg.S_Token = "";
                    showMessage("현금IC 결제 실패로 신용카드 결제로 전환", 1);
                    BestPay_PayCredit(_total, true);
                    return;
                }
                DbDeleteVanIn();
                showMessage(faildMsg, 1);
                MessageBox.Show(faildMsg);
                DialogResult = false;
                return;
            }

            // A success result without a body, or with a body that is not valid JSON, counts as a
            // failed payment, and the van-in row is deleted.
            if (string.IsNullOrWhiteSpace(ret.Data))
            {
                string emptyRecvFaildMsg = "응답전문 수신 실패\n응답 데이터가 없습니다.";
                DbDeleteVanIn();
                showMessage(emptyRecvFaildMsg, 1);
                MessageBox.Show(emptyRecvFaildMsg);
                DialogResult = false;
                return;
            }

            try
            {
                resObj = JObject.Parse(ret.Data);
            }
            catch (Exception ex)
            {
                string parseFaildMsg = "응답전문 파싱 오류가 발생하였습니다.\n" + ex.Message;
                DbDeleteVanIn();
                showMessage(parseFaildMsg, 1);
                MessageBox.Show(parseFaildMsg);
                DialogResult = false;
                return;
            }

            showMessage("응답전문 수신 완료", 1);

            if (resultCode == 0)
            {
                // Missing fields stay empty strings, so an absent Resp_code falls into the
                // non-approval branches.
                if (resObj["Resp_code"] != null)
                    respCode = resObj["Resp_code"].ToString().TrimEnd(new char[0]);
                if (resObj["Msg1"] != null)
                    msg1 = resObj["Msg1"].ToString().TrimEnd(new char[0]);
                if (resObj["Msg2"] != null)
                    msg2 = resObj["Msg2"].ToString().TrimEnd(new char[0]);

                // The TC and UV response codes are rejected even with _isContinu. Among the other
                // codes, only "00", "000" and "0000" count as approved.
                if (!respCode.Equals("TC") && !respCode.Equals("UV"))
                {
                    if (respCode.Equals("00") || respCode.Equals("000") || respCode.Trim().Equals("0000"))
                    {
                        // The response is stored through SetTextRecvData_Json with the "IC" kind.
                        // Only if that succeeds is the van-out row inserted and the van-in row
                        // updated, in that order, and the dialog closed as paid.
                        if (J3Main.BaseClasses.ModVan.SetTextRecvData_Json(resObj, "IC"))
                        {
                            DbInsertVanOut();
                            DbUpdateVanIn();
                            showMessage("결제 완료", 1);
                            DialogResult = true;
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage(string.Format("{0} {1}", msg1, msg2), 1);
                            MessageBox.Show(string.Format("{0} {1}", msg1, msg2));
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        // With _isContinu, any other response code retries as a credit payment,
                        // whatever m_iVanType is.
                        if (_isContinu)
                        {
                            BestPay_PayCredit(_total, _isContinu);
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage(string.Format("{0} {1}", msg1, msg2), 1);
                            MessageBox.Show(string.Format("{0} {1}", msg1, msg2));
                            DialogResult = false;
                        }
                    }
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage(string.Format("{0} {1}", msg1, msg2), 1);
                    MessageBox.Show(string.Format("{0} {1}", msg1, msg2));
                    DialogResult = false;
                }
            }
        }

        /// <summary>
        /// Runs a credit card payment in two bridge calls. VTR_APP_GetCreditToken reads the card
        /// and returns a token, which is kept in VtrMsg.S_keyin and S_Token; then ApprovalServerSec
        /// sends the request built by ModVan.MakeTextLayOut. With _isCardCheck and a token already
        /// in S_Token, the first call is skipped and that token is reused. _isContinu only adds a
        /// status line saying this follows a failed cash IC attempt.
        /// </summary>
        private void BestPay_PayCredit(Double _total, bool _isContinu = false, bool _isCardCheck = false)
        {
            string amount = "";
            string termDiv = "";
            string termId = "";
            string serialNo = "";
            string certifyNo = "";
            string vanIndex = "";

            JObject reqObj = new JObject();
            JObject resObj = new JObject();
            JObject optObj = new JObject();

            J3Main.BaseClasses.BestPos.Api_Response ret;

            string requestString = "";
            string resultString = "";

            string respDiv = "";
            string keyin = "";
            string FallbackDiv = "";
            string VtLength = "";
            string VtData = "";

            string respCode = "";
            string msg1 = "";
            string msg2 = "";
            string atcm = "";

            if (_isContinu)
            {
                showMessage("현금IC결제 실패로 인해 신용카드로 재결제 시도", 1);
            }

            // Marks the shared message as a card payment, replacing the cash IC value 1 set by
            // BestPay_Pay_IC.
            J3Main.BaseClasses.BestPos.VtrMsg.m_sICType = 2; // 카드

            // A card check with no stored token has nothing to reuse, so it reads the card
            // instead.
            if (_isCardCheck && string.IsNullOrEmpty(J3Main.BaseClasses.BestPos.VtrMsg.S_Token))
            {
                _isCardCheck = false;
            }

            if (!_isCardCheck)
            {
                termDiv = "P";
                termId = "";
                serialNo = "";
                certifyNo = J3Main.BaseClasses.BestPos.VtrMsg.m_Certify_no;
                vanIndex = "0";
                // The total is sent as it stands, not rounded as in the cash IC read, so 15000
                // goes as "15000".
                amount = _total.ToString();

                reqObj.Add("Term_div", termDiv);
                reqObj.Add("Term_id", termId);
                reqObj.Add("Trade_serial_no", serialNo);
                reqObj.Add("m_Certify_no", certifyNo);
                reqObj.Add("Van_index", vanIndex);
                reqObj.Add("Amount", amount);

                ret = J3Main.BaseClasses.BestPos.VtrRestApi.Send_RestApi(new J3Main.BaseClasses.BestPos.Api_Request("VTR_APP_GetCreditToken", reqObj.ToString()), "");

                resultString = ret.Result.ToString().Trim();
                resObj = string.IsNullOrWhiteSpace(ret.Data) ? new JObject() : JObject.Parse(ret.Data);

                // On a zero result, the key-in flag and the Vt_data token are trimmed and stored
                // in VtrMsg.S_keyin and S_Token for the approval step.
                if (int.Parse(resultString) == 0)
                {
                    if (resObj["Resp_div"] != null)
                        respDiv = resObj["Resp_div"].ToString();
                    if (resObj["Keyin"] != null)
                        keyin = resObj["Keyin"].ToString();
                    if (resObj["Fallback_div"] != null)
                        FallbackDiv = resObj["Fallback_div"].ToString();
                    if (resObj["Vt_length"] != null)
                        VtLength = resObj["Vt_length"].ToString();
                    if (resObj["Vt_data"] != null)
                        VtData = resObj["Vt_data"].ToString();
                    if (resObj["Msg1"] != null)
                        msg1 = resObj["Msg1"].ToString();
                    if (resObj["Msg2"] != null)
                        msg2 = resObj["Msg2"].ToString();

                    J3Main.BaseClasses.BestPos.VtrMsg.S_keyin = keyin.ToString().Trim();
                    J3Main.BaseClasses.BestPos.VtrMsg.S_Token = VtData.ToString().Trim();
                }
                else
                {
                    // -320 is treated as the user cancelling at the terminal. Any other nonzero
                    // result ends the payment with a general approval error.
                    if (int.Parse(resultString) == -320) // 사용자 취소
                    {
                        DbDeleteVanIn();
                        showMessage("사용자 취소", 1);
                        MessageBox.Show("사용자 취소");
                        DialogResult = false;
                        return;
                    }
                    else
                    {
                        DbDeleteVanIn();
                        showMessage("요청전문 송신 실패(승인요구에러)", 1);
                        MessageBox.Show("승인요구에러");
                        DialogResult = false;
                        return;
                    }
                }
            }

            // Cleared so messages from the token step do not appear in approval failure messages.
            msg1 = "";
            msg2 = "";

            requestString = J3Main.BaseClasses.ModVan.MakeTextLayOut();
            if (requestString == "") //van결제요청전문 생성 이상하면
            {
                MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }
            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드결제로그남김", "False") == "True")
            {
                WriteLog("IN:" + requestString);
            }

            ret = J3Main.BaseClasses.BestPos.VtrRestApi.Send_RestApi(new J3Main.BaseClasses.BestPos.Api_Request("ApprovalServerSec", requestString), "");
            showMessage("요청전문전송", 1);

            // A missing result becomes an empty string, which fails TryParse below and counts as a
            // failed approval.
            resultString = (ret.Result == null ? "" : ret.Result.ToString().Trim());

            resObj = string.IsNullOrWhiteSpace(ret.Data) ? new JObject() : JObject.Parse(ret.Data);

            showMessage("응답전문 수신 완료", 1);

            int approvalCode;
            // Approval needs a zero result and a Resp_code of "00", "000" or "0000". Unlike the
            // cash IC path, there is no TC/UV check and no retry here, and the response is stored
            // with an empty kind instead of "IC".
            if (int.TryParse(resultString, out approvalCode) && approvalCode == 0)
            {
                if (resObj["Resp_code"] != null)
                    respCode = resObj["Resp_code"].ToString().TrimEnd(new char[0]);
                if (resObj["Msg1"] != null)
                    msg1 = resObj["Msg1"].ToString().TrimEnd(new char[0]);
                if (resObj["Msg2"] != null)
                    msg2 = resObj["Msg2"].ToString().TrimEnd(new char[0]);

                if (respCode.Equals("00") || respCode.Equals("000") || respCode.Trim().Equals("0000"))
                {
                    if (J3Main.BaseClasses.ModVan.SetTextRecvData_Json(resObj, ""))
                    {
                        // The success order matches the cash IC path: store the response, insert
                        // the van-out row, update the van-in row, then close as paid.
                        DbInsertVanOut();
                        DbUpdateVanIn();
                        showMessage("결제 완료", 1);
                        DialogResult = true;
                    }
                    else
                    {
                        DbDeleteVanIn();
                        showMessage("요청전문 송신 실패(승인요구에러)", 1);
                        MessageBox.Show("승인요구에러");
                        DialogResult = false;
                        return;
                    }
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage(string.Format("{0} {1}", msg1, msg2), 1);
                    MessageBox.Show(string.Format("{0} {1}", msg1, msg2));
                    DialogResult = false;
                }
            }
            else
            {
                DbDeleteVanIn();
                showMessage(string.Format("{0} {1}", msg1, msg2), 1);
                MessageBox.Show(string.Format("{0} {1}", msg1, msg2));
                DialogResult = false;
            }
        }
        /// <summary>
        /// Cancels the payment dialog, but is refused while m_EnableCancel is false. Otherwise it
        /// deletes the pending van-in row unless m_isVanInOutDeleted shows it is already gone, and
        /// for m_iVanType 2 it shuts the terminal down through ModKicc_Dongle. Past the guard, the
        /// finally block sets DialogResult to false even when cleanup throws, so the dialog closes
        /// as not paid.
        /// </summary>
        private void btnCancel2_Click(object sender, RoutedEventArgs e)
        {
            // 전문요청 중에는 취소를 방지한다
            if (!m_EnableCancel)
            {
                showMessage("결제처리 중 취소불가", 1);
                return;
            }

            try
            {
                if (!m_isVanInOutDeleted)
                {
                    DbDeleteVanIn();
                }
                showMessage("취소", 1);

                // The terminal command is sent with a 4096-byte buffer before KUnLoad is called.
                // Both calls sit inside the try, so a failure shows 취소오류 instead of escaping the
                // handler.
                if(m_iVanType == 2)
                {
                    // Way 단말기 종료
                    byte[] ReqBuf = new byte[4096];
                    J3Main.BaseClasses.ModKicc_Dongle.KReqCmd(253, 0, 0, "TM", ReqBuf);
                    J3Main.BaseClasses.ModKicc_Dongle.KUnLoad();
                }
            }
            catch
            {
                showMessage("취소오류", 1);
            }
            finally
            {
                DialogResult = false;
            }
        }
    }
}
