/*
 * Runs one card, barcode simple-pay or cash-receipt approval or cancellation through the VAN REST
 * bridge and records the outcome for this window. The amount comes from ModVan.m_dbRowVanIn, and
 * m_CashPayType and m_VanType choose the path. Card approvals go to the IC and credit helpers;
 * every other path fills VtrMsg itself, builds the request text with ModVan.MakeTextLayOut and
 * sends it as an "ApprovalServerSec" call through VtrRestApi.Send_RestApi. Token paths first make
 * a separate token call and copy its Keyin and Vt_data into VtrMsg, so that call must finish
 * before MakeTextLayOut runs. An accepted reply leads to DbInsertVanOut, then DbUpdateVanIn, and
 * DialogResult true; a rejected reply leads to DbDeleteVanIn and DialogResult false.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using BCrypt.Net;
using MjLib.DB;
using MjLib;
using J3Main.UserControls;
using System.Net.Sockets;
using System.Printing;
using J3Main.BaseClasses.BestPos;
using static J3Main.BaseClasses.ModVan;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    public partial class PosVanCommonWindow : Window
    {
        /// <summary>
        /// forceCashIcCancel sends a card cancel down the IC route with card type "401A" and skips
        /// the original-approval lookup. The method returns early with DialogResult false when the
        /// lookup fails, when VAN setup fails or when the request text comes back empty. On the
        /// card-approval branch the outcome is left to the IC and credit helpers, except when the
        /// user cancels.
        /// </summary>
        private void VanRequest_TheBestPay(bool forceCashIcCancel = false)
        {
            // Holds the request text returned by ModVan.MakeTextLayOut. On the card-cancel and
            // cash paths an empty string is treated as a build failure.
            string sendData = string.Empty;

            byte[] recvData = new byte[2048];

            string recvString = string.Empty;
            string response = string.Empty;

            // Holds the parsed token reply. On the card-cancel path an empty body becomes an empty
            // object, so every field lookup below returns null and the locals keep their empty
            // defaults.
            JObject responseData = new JObject();
            // Token request body. JObject.Add throws on a repeated key, so it can be filled only
            // once per call. The card-cancel branch and the cash branch that fill it never both
            // run.
            JObject requestData = new JObject();

            // Receive the token reply's Keyin and Vt_data. These are the only token fields passed
            // on to VtrMsg, as S_keyin and S_Token.
            string keyin = "";
            string Vt_data = "";

            string Resp_div = "";
            string Fallback_div = "";
            string Vt_length = "";
            string Msg1 = "";
            string Msg2 = "";

            // Fields of the token request body. Both token paths send the same values: Term_div
            // "P", empty Term_id and serial, VtrMsg.m_Certify_no, Van_index "0" and the absolute
            // amount.
            string Term_div = "";
            string Term_id = "";
            string Trade_serial_no = "";
            string m_Certify_no = "";
            string Van_index = "";
            string Amount = "";

            // Trimmed Result code of the latest call. The two token checks and the cash approval
            // check parse this copy; the other checks parse Result directly.
            string res_value = "";

            // Scanned simple-pay barcode. It comes from the external-scanner dialog or from
            // GetBarcodeData, depending on configuration, and becomes VtrMsg.S_Token.
            string barCodeData = "";
            string barCodeNotice1 = "";

            // Parsed reply of the latest ApprovalServerSec call. It is either handed to
            // ModVan.SetTextRecvData_Json or read field by field.
            JObject recvJsonData = new JObject();

            // Message type that GetMsgType derives from the barcode, such as "801". On approval it
            // decides whether a pre-check runs; on cancel it decides the reply type.
            string msgtype = "";

            // Card type found by the original-approval lookup. It stays empty unless that lookup
            // runs and succeeds; when it is non-empty, the cancel branch uses it instead of
            // FindCardType.
            string cancelCardType = string.Empty;

            // Amount from the van-in row's price. The token paths take its absolute value, so a
            // negative price still sends a positive Amount.
            double amt;

            // The lookup runs only for VAN type 10 card cancels that are not forced IC cancels and
            // whose first row has a non-null remarks value. The checks on m_dtTable come before
            // the row access, so a missing or empty table skips the lookup instead of throwing.
            if (m_iVanType == 10 && !forceCashIcCancel
                && m_CashPayType == PosCashPayWindow.CashPayType.CARD
                && m_VanType == VanRequestType.CARD_CANCEL
                && m_dtTable != null && m_dtTable.Rows.Count > 0
                && m_dtTable.Rows[0]["remarks"] != DBNull.Value)
            {
                var tossOriginalApproval = m_dtTable.Rows[0]["remarks"].ToString().Trim();
                // Remarks of ten characters or fewer after trimming skip the lookup.
                // cancelCardType then stays empty, and the cancel branch falls back to
                // FindCardType.
                if (tossOriginalApproval.Length > 10)
                {
                    // A blank result shows the lookup message and stops the cancel here, before
                    // ModVan.SetVanSetup and SetVanDB run.
                    cancelCardType = FindOriginalCardTypeForBestPay(tossOriginalApproval, out var tossQueryMessage, false);
                    if (string.IsNullOrWhiteSpace(cancelCardType))
                    {
                        showMessage("베스트페이 원승인 조회 실패: " + tossQueryMessage, 1);
                        MessageBox.Show("원승인 전문 종류를 확인할 수 없어 취소를 중단합니다.\n" + tossQueryMessage + "\n거래내역을 확인해 주세요.");
                        DialogResult = false;
                        return;
                    }
                }
            }

            showMessage("더베스트페이밴 모듈을 초기화 합니다.", 1);

            // VAN settings are loaded for m_VanType. A failure returns before VtrMsg is cleared or
            // SetVanDB runs.
            if (ModVan.SetVanSetup(m_VanType) == false)
            {
                MessageBox.Show("Van사 관련정보를 가져오는 오류가 발생하였습니다.");
                DialogResult = false;
                return;
            }

            // Resets the shared message fields so that values from an earlier transaction cannot
            // reach MakeTextLayOut. Every VtrMsg write in this method comes after this call.
            VtrMsg.ClearData();

            //#####################################################
            //승인요구                
            //#####################################################
            SetVanDB();

            amt = 0;
            // The price is read from ModVan.m_dbRowVanIn after SetVanDB. Double.Parse throws if
            // the price text is not numeric.
            amt = Double.Parse(ModVan.m_dbRowVanIn["price"].ToString());

            // Card-style branch: m_VanType selects card approval, card cancel, simple-pay approval
            // or simple-pay cancel. Any other value falls through with no request sent and no
            // DialogResult set.
            if (m_CashPayType == PosCashPayWindow.CashPayType.CARD)
            {
                if (m_VanType == VanRequestType.CARD_APP)
                {
                    var pcWindow = GMod.GetUserConfig("PosSetUpWindow", 1);
                    // The split-pay switch is read from the setup window's config, with "False" as
                    // the default. bool.Parse accepts true or false in any letter case and throws
                    // on any other text.
                    bool useSplitPaySetting = bool.Parse(pcWindow.GetValue("POS_더베스트페이_현금IC사용", false.ToString()));

                    // VAN type 11 always returns from this block, so the installment override and
                    // the split-pay modes below never apply to it. With split pay on, the user's
                    // method choice decides: 1 goes to IC, 2 goes to credit and any other answer
                    // cancels the sale.
                    if (m_iVanType == 11)
                    {
                        if (useSplitPaySetting)
                        {
                            var tossPaySelection = BestPay_SelectPayMethod_TossFront();
                            if (tossPaySelection == 1)
                            {
                                // The threshold is 50000. An amount of 30000 gives "01", 60000
                                // gives "00", and exactly 50000 still gives "01".
                                VtrMsg.Simple_trade_div = amt > 50000 ? "00" : "01";
                                BestPay_Pay_IC(amt, true);
                            }
                            else if (tossPaySelection == 2)
                            {
                                BestPay_PayCredit(amt, false, true);
                            }
                            else
                            {
                                // A user cancel deletes the van-in record, reports the cancel and
                                // closes with DialogResult false.
                                DbDeleteVanIn();
                                showMessage("사용자 거래취소", 1);
                                MessageBox.Show("사용자 거래취소");
                                DialogResult = false;
                            }
                        }
                        else
                        {
                            BestPay_PayCredit(amt, false, true);
                        }
                        return;
                    }

                    // An installment sale turns split pay off. It then goes to BestPay_PayCredit
                    // with last argument false, the same call made when the setting is off.
                    if (m_IsHalbu)
                        useSplitPaySetting = false;

                    if (useSplitPaySetting)
                    {
                        // Split-pay mode from config, default "0". Convert.ToInt32 throws on
                        // non-numeric text. Modes 0, 1 and 2 each have a branch, and any other
                        // value takes the last branch.
                        int splitPayType = Convert.ToInt32(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_더베스트페이_현금IC사용_Type", "0"));
                        // Mode 0: amounts up to 50000 go through the card check and then a method
                        // choice. Larger amounts go straight to credit.
                        if (splitPayType == 0)
                        {
                            if (amt <= 50000)
                            {
                                // A card check result of 1 leads to the method choice, 2 leads to
                                // credit, and any other value cancels the sale.
                                int cardCheckResult = BestPay_CardCheck();
                                if (cardCheckResult == 1)
                                {
                                    int payMethodSelection = BestPay_SelectPayMethod();
                                    if (payMethodSelection == 1)
                                    {
                                        // In this mode IC is reached only at or under 50000, so
                                        // the trade division is fixed at "01" and BestPay_Pay_IC
                                        // is called with the single-argument form.
                                        VtrMsg.Simple_trade_div = "01";
                                        BestPay_Pay_IC(amt);
                                    }
                                    else if (payMethodSelection == 2)
                                    {
                                        BestPay_PayCredit(amt, false, true);
                                    }
                                    else
                                    {
                                        DbDeleteVanIn();
                                        showMessage("사용자 거래취소", 1);
                                        MessageBox.Show("사용자 거래취소");
                                        DialogResult = false;
                                    }
                                }
                                else if (cardCheckResult == 2)
                                {
                                    BestPay_PayCredit(amt, false, true);
                                }
                                else
                                {
                                    DbDeleteVanIn();
                                    showMessage("사용자 취소", 1);
                                    MessageBox.Show("사용자 취소");
                                    DialogResult = false;
                                }
                            }
                            else
                            {
                                // Above 50000 in mode 0, credit is called with last argument
                                // false. This is the only credit call in the split-pay modes that
                                // passes false.
                                BestPay_PayCredit(amt, false, false);
                            }
                        }
                        else if (splitPayType == 1)
                        {
                            // Mode 1: the card check and method choice run at any amount. The
                            // trade division follows the 50000 threshold, so 80000 gives "00".
                            int cardCheckResult = BestPay_CardCheck();
                            if (cardCheckResult == 1)
                            {
                                int payMethodSelection = BestPay_SelectPayMethod();
                                if (payMethodSelection == 1)
                                {
                                    VtrMsg.Simple_trade_div = amt > 50000 ? "00" : "01";
                                    BestPay_Pay_IC(amt, true);
                                }
                                else if (payMethodSelection == 2)
                                {
                                    BestPay_PayCredit(amt, false, true);
                                }
                                else
                                {
                                    DbDeleteVanIn();
                                    showMessage("사용자 거래취소", 1);
                                    MessageBox.Show("사용자 거래취소");
                                    DialogResult = false;
                                }
                            }
                            else if (cardCheckResult == 2)
                            {
                                BestPay_PayCredit(amt, false, true);
                            }
                            else
                            {
                                DbDeleteVanIn();
                                showMessage("사용자 취소", 1);
                                MessageBox.Show("사용자 취소");
                                DialogResult = false;
                            }
                        }
                        else if (splitPayType == 2)
                        {
                            if (amt <= 50000)
                            {
                                // Mode 2: amounts up to 50000 use the card check alone, with no
                                // method choice. Above 50000, credit is called with last argument
                                // true.
                                int cardCheckResult = BestPay_CardCheck();
                                if (cardCheckResult == 1)
                                {
                                    // Simple_trade_div is not set on this route, so it keeps
                                    // whatever value VtrMsg.ClearData left.
                                    BestPay_Pay_IC(amt);
                                }
                                else if (cardCheckResult == 2)
                                {
                                    BestPay_PayCredit(amt, false, true);
                                }
                                else
                                {
                                    DbDeleteVanIn();
                                    showMessage("사용자 취소", 1);
                                    MessageBox.Show("사용자 취소");
                                    DialogResult = false;
                                }
                            }
                            else
                            {
                                BestPay_PayCredit(amt, false, true);
                            }
                        }
                        else
                        {
                            // Any other mode: the card check runs with no method choice. The trade
                            // division is set by the threshold before the result is examined, so
                            // it is set even when the result leads to credit or a cancel.
                            int cardCheckResult = BestPay_CardCheck();
                            if (amt > 50000)
                            {
                                VtrMsg.Simple_trade_div = "00";
                            }
                            else
                            {
                                VtrMsg.Simple_trade_div = "01";
                            }

                            // In this mode a card check result of 1 goes straight to IC, using the
                            // two-argument form.
                            if (cardCheckResult == 1)
                            {
                                BestPay_Pay_IC(amt, true);
                            }
                            else if (cardCheckResult == 2)
                            {
                                BestPay_PayCredit(amt, false, true);
                            }
                            else
                            {
                                DbDeleteVanIn();
                                showMessage("사용자 취소", 1);
                                MessageBox.Show("사용자 취소");
                                DialogResult = false;
                            }
                        }
                    }
                    else
                    {
                        BestPay_PayCredit(amt, false, false);
                    }
                }
                else if (m_VanType == VanRequestType.CARD_CANCEL)
                {
                    // Chooses the card type for the cancel: a forced cancel gives "401A";
                    // otherwise the lookup result is used, and failing that, FindCardType on the
                    // first row's remarks.
                    string cardType = forceCashIcCancel ? "401A" :
                        (!string.IsNullOrWhiteSpace(cancelCardType) ? cancelCardType : FindCardType(m_dtTable.Rows[0]["remarks"].ToString()));

                    // The IC test depends on where the type came from. A lookup result only needs
                    // a "401" prefix in any case, while a forced or FindCardType value must equal
                    // "401a" ignoring case. So "401B" from the lookup gives IC type 1, but "401B"
                    // from FindCardType gives type 2. A forced cancel has an empty cancelCardType,
                    // so its "401A" goes through the second test and gives 1.
                    if (!string.IsNullOrWhiteSpace(cancelCardType)
                        ? cancelCardType.StartsWith("401", StringComparison.OrdinalIgnoreCase)
                        : (cardType != "" && cardType.ToLower().Equals("401a")))
                    {
                        // The branch just below reads this value: 1 takes the IC cancel route, 2
                        // takes the token route.
                        VtrMsg.m_sICType = 1;
                    }
                    else
                    {
                        VtrMsg.m_sICType = 2;
                    }

                    // IC cancel: there is no token call. The request text is built straight from
                    // VtrMsg, and the reply is applied with the "IC" mode of SetTextRecvData_Json.
                    // The return at the end stops the token route below from running.
                    if (VtrMsg.m_sICType == 1)
                    {
                        // An empty request text aborts with DialogResult false.
                        sendData = ModVan.MakeTextLayOut();
                        if (sendData == "")
                        {
                            MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                            DialogResult = false;
                            return;
                        }

                        var genWindowValues = GMod.GetUserConfig("PosSetUpWindow", 1);
                        // Logging is on only when the stored value equals "True" exactly, because
                        // the check compares against bool.ToString text with ordinal string
                        // equality.
                        if (genWindowValues.GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
                        {
                            WriteLog("IN:" + sendData);
                        }

                        // Sent as an ApprovalServerSec call through VtrRestApi.Send_RestApi, which
                        // returns a Result code and a Data body.
                        Api_Request koces_Request = new Api_Request("ApprovalServerSec", sendData);
                        Api_Response koces_Response = VtrRestApi.Send_RestApi(koces_Request);

                        showMessage("요청전문전송", 1);

                        res_value = koces_Response.Result.ToString().Trim();

                        // The reply data is parsed before Result is checked; a reply without data
                        // reads as empty, and only a non-empty non-JSON body throws here. int.Parse
                        // on Result throws if the code is not numeric.
                        recvJsonData = string.IsNullOrWhiteSpace(koces_Response.Data) ? new JObject() : JObject.Parse(koces_Response.Data);

                        showMessage("응답전문 수신 완료", 1);

                        // Result 0 means the call went through. SetTextRecvData_Json must also
                        // accept the reply before anything is written; then DbInsertVanOut runs,
                        // followed by DbUpdateVanIn.
                        if (int.Parse(koces_Response.Result) == 0)
                        {
                            if (ModVan.SetTextRecvData_Json(recvJsonData, "IC") == true)
                            {
                                DbInsertVanOut();
                                DbUpdateVanIn();
                                showMessage("결제 완료", 1);
                                DialogResult = true;
                            }
                            else
                            {
                                // A reply that SetTextRecvData_Json rejects is handled like a
                                // failed call: the van-in record is deleted, the generic error is
                                // shown and DialogResult is false.
                                DbDeleteVanIn();
                                showMessage("요청전문 송신 실패(승인요구에러)", 1);
                                MessageBox.Show("승인요구에러");
                                DialogResult = false;
                            }
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage("요청전문 송신 실패(승인요구에러)", 1);
                            MessageBox.Show("승인요구에러");
                            DialogResult = false;
                        }

                        return;
                    }

                    // Token cancel: a cancel token is fetched first, and its key-in flag and token
                    // are stored in VtrMsg before MakeTextLayOut builds the cancel request.
                    Term_div = "P";
                    Term_id = "";
                    Trade_serial_no = "";
                    m_Certify_no = VtrMsg.m_Certify_no;
                    Van_index = "0";
                    // A cancel price of -15000 is sent as Amount "15000".
                    amt = Math.Abs(amt);
                    Amount = amt.ToString();
                    

                    requestData.Add("Term_div", Term_div);
                    requestData.Add("Term_id", Term_id);
                    requestData.Add("Trade_serial_no", Trade_serial_no);
                    requestData.Add("m_Certify_no", m_Certify_no);
                    requestData.Add("Van_index", Van_index);
                    requestData.Add("Amount", Amount);

                    // The token call goes to the VTR_APP_GetCreditCancelToken endpoint with the
                    // JSON body built above.
                    Api_Response tkData_Response = VtrRestApi.Send_RestApi(new Api_Request("VTR_APP_GetCreditCancelToken", requestData.ToString()));

                    res_value = tkData_Response.Result.ToString().Trim();

                    responseData = string.IsNullOrWhiteSpace(tkData_Response.Data) ? new JObject() : JObject.Parse(tkData_Response.Data);

                    // A non-zero token result deletes the van-in record and stops without sending
                    // a cancel request.
                    if (int.Parse(res_value) == 0)
                    {
                        // Each field is copied only if present. A missing key leaves its local
                        // empty, and an empty Vt_data becomes an empty token.
                        if (responseData["Resp_div"] != null)
                        {
                            Resp_div = responseData["Resp_div"].ToString();
                        }
                        if (responseData["Keyin"] != null)
                        {
                            keyin = responseData["Keyin"].ToString();
                        }
                        if (responseData["Fallback_div"] != null)
                        {
                            Fallback_div = responseData["Fallback_div"].ToString();
                        }
                        if (responseData["Vt_length"] != null)
                        {
                            Vt_length = responseData["Vt_length"].ToString();
                        }
                        if (responseData["Vt_data"] != null)
                        {
                            Vt_data = responseData["Vt_data"].ToString();
                        }
                        if (responseData["Msg1"] != null)
                        {
                            Msg1 = responseData["Msg1"].ToString();
                        }
                        if (responseData["Msg2"] != null)
                        {
                            Msg2 = responseData["Msg2"].ToString();
                        }

                        // Both values are trimmed before MakeTextLayOut builds the request from
                        // them.
                        VtrMsg.S_keyin = keyin.ToString().Trim();
                        VtrMsg.S_Token = Vt_data.ToString().Trim();

                        sendData = ModVan.MakeTextLayOut();
                        if (sendData == "")
                        {
                            MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                            DialogResult = false;
                            return;
                        }

                        var genWindowValues = GMod.GetUserConfig("PosSetUpWindow", 1);
                        if (genWindowValues.GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
                        {
                            WriteLog("IN:" + sendData);
                        }

                        Api_Request koces_Request = new Api_Request("ApprovalServerSec", sendData);
                        Api_Response koces_Response = VtrRestApi.Send_RestApi(koces_Request);

                        showMessage("요청전문전송", 1);

                        res_value = koces_Response.Result.ToString().Trim();

                        recvJsonData = string.IsNullOrWhiteSpace(koces_Response.Data) ? new JObject() : JObject.Parse(koces_Response.Data);

                        showMessage("응답전문 수신 완료", 1);

                        if (int.Parse(koces_Response.Result) == 0)
                        {
                            // The reply is applied with an empty mode string, unlike the "IC" mode
                            // used for the IC cancel.
                            if (ModVan.SetTextRecvData_Json(recvJsonData, "") == true)
                            {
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
                            }
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage("요청전문 송신 실패(승인요구에러)", 1);
                            MessageBox.Show("승인요구에러");
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        DbDeleteVanIn();
                        showMessage("요청전문 송신 실패(승인요구에러)", 1);
                        MessageBox.Show("승인요구에러");
                        DialogResult = false;
                    }
                }
                else if (m_VanType == VanRequestType.SIMPLEPAY)
                {
                    // Simple-pay approval. The barcode source follows the external-scanner
                    // setting, which must equal "True" exactly; otherwise GetBarcodeData reads the
                    // barcode.
                    var pcWindow = GMod.GetUserConfig("PosSetUpWindow", 1);
                    if (pcWindow.GetValue("POS_더베스트페이_간편계산_외부스캐너사용", false.ToString()) == true.ToString())
                    {
                        // Owner = this keeps the scanner dialog tied to this window while it is
                        // shown.
                        var dg = new ZALRORIA.SimplePayReadBarCodeWindow
                        {
                            Owner = this
                        };

                        if (dg.ShowDialog() != true)
                        {
                            barCodeData = "";
                        }

                        barCodeData = dg.m_ReadBarcode;
                    }
                    else
                    {
                        barCodeData = GetBarcodeData();
                    }

                    // A null barcode, or one of exactly four characters, goes to the barcode-read
                    // failure branch at the end, which deletes the van-in record.
                    if (barCodeData != null && barCodeData.Length != 4)
                    {
                        msgtype = GetMsgType(barCodeData);

                        // The scanned barcode is the default token; for type 801 the pre-check
                        // below can replace it.
                        VtrMsg.S_Token = barCodeData;

                        // Type 801 gets a pre-check round trip first. m_VanRequestType is switched
                        // to the check request so that MakeTextLayOut builds that message, and
                        // later switched to approval.
                        if (msgtype.Equals("801"))
                        {
                            ModVan.m_VanRequestType = VanRequestType.SIMPLEPAY_KAKAO_CHECK;
                            sendData = ModVan.MakeTextLayOut();

                            // The check is sent as its own ApprovalServerSec call, before the
                            // approval call.
                            Api_Response check_Response = VtrRestApi.Send_RestApi(new Api_Request("ApprovalServerSec", sendData));

                            res_value = check_Response.Result.ToString().Trim();

                            recvJsonData = string.IsNullOrWhiteSpace(check_Response.Data) ? new JObject() : JObject.Parse(check_Response.Data);

                            // On Result 0, each reply field that is present is copied into
                            // VtrMsg's res_* fields with trailing spaces trimmed. Fields that are
                            // absent keep their earlier values.
                            if (int.Parse(check_Response.Result) == 0)
                            {
                                // The length field is looked up under a key that ends in a space,
                                // so only a key spelled exactly that way is copied.
                                if (recvJsonData["Msg_length "] != null)
                                {
                                    VtrMsg.res_Msg_length = recvJsonData["Msg_length "].ToString().TrimEnd();
                                }
                                if (recvJsonData["Msg_type"] != null)
                                {
                                    VtrMsg.res_Msg_type = recvJsonData["Msg_type"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Msg_ver"] != null)
                                {
                                    VtrMsg.res_Msg_ver = recvJsonData["Msg_ver"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Trade_date"] != null)
                                {
                                    VtrMsg.res_Trade_date = recvJsonData["Trade_date"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Trade_time"] != null)
                                {
                                    VtrMsg.res_Trade_time = recvJsonData["Trade_time"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Term_div"] != null)
                                {
                                    VtrMsg.res_Term_div = recvJsonData["Term_div"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Term_id"] != null)
                                {
                                    VtrMsg.res_Term_id = recvJsonData["Term_id"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Pos_no"] != null)
                                {
                                    VtrMsg.res_Pos_no = recvJsonData["Pos_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Trade_serial_no"] != null)
                                {
                                    VtrMsg.res_Trade_serial_no = recvJsonData["Trade_serial_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Vcode"] != null)
                                {
                                    VtrMsg.res_Vcode = recvJsonData["Vcode"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Auth_stat"] != null)
                                {
                                    VtrMsg.res_Auth_stat = recvJsonData["Auth_stat"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Resp_code"] != null)
                                {
                                    VtrMsg.res_Resp_code = recvJsonData["Resp_code"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Smart_trade_no"] != null)
                                {
                                    VtrMsg.res_Smart_trade_no = recvJsonData["Smart_trade_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Van_trade_no"] != null)
                                {
                                    VtrMsg.res_Van_trade_no = recvJsonData["Van_trade_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Auth_date"] != null)
                                {
                                    VtrMsg.res_Auth_date = recvJsonData["Auth_date"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Auth_time"] != null)
                                {
                                    VtrMsg.res_Auth_time = recvJsonData["Auth_time"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Approval_no"] != null)
                                {
                                    VtrMsg.res_Approval_no = recvJsonData["Approval_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Bill_no"] != null)
                                {
                                    VtrMsg.res_Bill_no = recvJsonData["Bill_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Issue_code"] != null)
                                {
                                    VtrMsg.res_Issue_code = recvJsonData["Issue_code"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Issue_name"] != null)
                                {
                                    VtrMsg.res_Issue_name = recvJsonData["Issue_name"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Acquire_code"] != null)
                                {
                                    VtrMsg.res_Acquire_code = recvJsonData["Acquire_code"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Acquire_name"] != null)
                                {
                                    VtrMsg.res_Acquire_name = recvJsonData["Acquire_name"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Acquire_serial_no"] != null)
                                {
                                    VtrMsg.res_Acquire_serial_no = recvJsonData["Acquire_serial_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Barcode_no"] != null)
                                {
                                    VtrMsg.res_Barcode_no = recvJsonData["Barcode_no"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Req_Amount"] != null)
                                {
                                    VtrMsg.res_Req_Amount = recvJsonData["Req_Amount"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Amount"] != null)
                                {
                                    VtrMsg.res_Amount = recvJsonData["Amount"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Dc_Amount"] != null)
                                {
                                    VtrMsg.res_Dc_Amount = recvJsonData["Dc_Amount"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Membership_Barcode"] != null)
                                {
                                    VtrMsg.res_Membership_Barcode = recvJsonData["Membership_Barcode"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Sub_simple_data1"] != null)
                                {
                                    VtrMsg.res_Sub_simple_data1 = recvJsonData["Sub_simple_data1"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Sub_simple_data2"] != null)
                                {
                                    VtrMsg.res_Sub_simple_data2 = recvJsonData["Sub_simple_data2"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Sub_simple_data3"] != null)
                                {
                                    VtrMsg.res_Sub_simple_data3 = recvJsonData["Sub_simple_data3"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Msg1"] != null)
                                {
                                    VtrMsg.res_Msg1 = recvJsonData["Msg1"].ToString().TrimEnd().TrimEnd();
                                }
                                if (recvJsonData["Msg2"] != null)
                                {
                                    VtrMsg.res_Msg2 = recvJsonData["Msg2"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Notice1"] != null)
                                {
                                    VtrMsg.res_Notice1 = recvJsonData["Notice1"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Notice2"] != null)
                                {
                                    VtrMsg.res_Notice2 = recvJsonData["Notice2"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Hostname"] != null)
                                {
                                    VtrMsg.res_Hostname = recvJsonData["Hostname"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Emv_fld_type"] != null)
                                {
                                    VtrMsg.res_Emv_fld_type = recvJsonData["Emv_fld_type"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Emv_fld_len"] != null)
                                {
                                    VtrMsg.res_Emv_fld_len = recvJsonData["Emv_fld_len"].ToString().TrimEnd();
                                }
                                if (recvJsonData["Emv_fld_val"] != null)
                                {
                                    VtrMsg.res_Emv_fld_val = recvJsonData["Emv_fld_val"].ToString().TrimEnd();
                                }

                                // Any of "0000", "000", "00" or "0" counts as success. If Notice1
                                // is not "M", the token is swapped for the Barcode_no returned by
                                // the check; "M" keeps the scanned barcode. The reply type is then
                                // set to "801R" for the approval message.
                                if (VtrMsg.res_Resp_code.Equals("0000") || VtrMsg.res_Resp_code.Equals("000") || VtrMsg.res_Resp_code.Equals("00") || VtrMsg.res_Resp_code.Equals("0"))
                                {
                                    if (!VtrMsg.res_Notice1.Equals("M"))
                                    {
                                        VtrMsg.S_Token = VtrMsg.res_Barcode_no;
                                    }

                                    msgtype = barCodeNotice1;
                                    VtrMsg.res_Msg_type = "801R";
                                }
                                else
                                {
                                    // A refused check shows the reply's Msg1 and Msg2 joined by a
                                    // space and ends the call.
                                    DbDeleteVanIn();
                                    showMessage((string.Format("{0} {1}", VtrMsg.res_Msg1, VtrMsg.res_Msg2)), 1);
                                    MessageBox.Show(string.Format("{0} {1}", VtrMsg.res_Msg1, VtrMsg.res_Msg2));
                                    DialogResult = false;
                                    return;
                                }
                            }
                            else
                            {
                                // A failed check call ends the call. The log line reports a
                                // barcode read failure, while the message box shows the generic
                                // error.
                                DbDeleteVanIn();
                                showMessage("바코드 리딩 실패", 1);
                                MessageBox.Show("승인요구에러");
                                DialogResult = false;
                                return;
                            }
                        }
                        else
                        {
                            // Other types skip the pre-check and keep the scanned barcode as
                            // token. The reply type is the message type plus "R", so "811" gives
                            // "811R".
                            VtrMsg.S_Token = barCodeData;
                            VtrMsg.res_Msg_type = string.Format("{0}R", msgtype);
                        }

                        // The approval request type is set after any pre-check, so MakeTextLayOut
                        // now builds the approval message with the token chosen above.
                        ModVan.m_VanRequestType = VanRequestType.SIMPLEPAY_APPROVAL;
                        sendData = ModVan.MakeTextLayOut();

                        Api_Response koces_Response = VtrRestApi.Send_RestApi(new Api_Request("ApprovalServerSec", sendData));

                        res_value = koces_Response.Result.ToString().Trim();

                        recvJsonData = string.IsNullOrWhiteSpace(koces_Response.Data) ? new JObject() : JObject.Parse(koces_Response.Data);

                        // Approval needs both Result 0 and an Auth_stat of "0". A missing
                        // Auth_stat counts as refused.
                        if (int.Parse(koces_Response.Result) == 0)
                        {
                            var auth_stat = "";
                            var resMsg1 = "";
                            var resMsg2 = "";

                            if (recvJsonData["Auth_stat"] != null)
                            {
                                auth_stat = recvJsonData["Auth_stat"].ToString().TrimEnd();
                            }

                            if (recvJsonData["Msg1"] != null)
                            {
                                resMsg1 = recvJsonData["Msg1"].ToString().TrimEnd();
                            }

                            if (recvJsonData["Msg2"] != null)
                            {
                                resMsg2 = recvJsonData["Msg2"].ToString().TrimEnd();
                            }

                            if (!string.IsNullOrEmpty(auth_stat) && auth_stat.Equals("0"))
                            {
                                // SetTextRecvData_Json is called with no mode argument here, as on
                                // the cash path.
                                if (ModVan.SetTextRecvData_Json(recvJsonData) == true)
                                {
                                    DbInsertVanOut();
                                    DbUpdateVanIn();
                                    showMessage("결제 완료", 1);
                                    DialogResult = true;
                                }
                                else
                                {
                                    DbDeleteVanIn();
                                    showMessage("결과값 파싱 오류", 1);
                                    MessageBox.Show("결과값 파싱 오류");
                                    DialogResult = false;
                                }
                            }
                            else
                            {
                                // A refusal shows the reply's Msg1 and Msg2 joined by a space, in
                                // both the log line and the message box.
                                DbDeleteVanIn();
                                showMessage(string.Format("{0} {1}", resMsg1, resMsg2), 1);
                                MessageBox.Show(string.Format("{0} {1}", resMsg1, resMsg2));
                                DialogResult = false;
                            }
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage("간편결제 승인 실패", 1);
                            MessageBox.Show("승인요구에러");
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        DbDeleteVanIn();
                        showMessage("바코드 리딩 실패", 1);
                        MessageBox.Show("바코드 리딩 실패");
                        DialogResult = false;
                    }
                }
                else if (m_VanType == VanRequestType.SIMPLEPAY_CANCEL)
                {
                    // Simple-pay cancel reads the barcode the same way as approval, but sends no
                    // pre-check.
                    var pcWindow = GMod.GetUserConfig("PosSetUpWindow", 1);
                    if (pcWindow.GetValue("POS_더베스트페이_간편계산_외부스캐너사용", false.ToString()) == true.ToString())
                    {
                        var dg = new ZALRORIA.SimplePayReadBarCodeWindow
                        {
                            Owner = this
                        };

                        if (dg.ShowDialog() != true)
                        {
                            barCodeData = "";
                        }

                        barCodeData = dg.m_ReadBarcode;
                    }
                    else
                    {
                        barCodeData = GetBarcodeData();
                    }

                    if (barCodeData != null && barCodeData.Length != 4)
                    {
                        msgtype = GetMsgType(barCodeData);

                        VtrMsg.S_Token = barCodeData;

                        // The reply type is the scanned type with its last digit changed from 1 to
                        // 2, plus "R": "801" becomes "802R" and "891" becomes "892R". A type not
                        // in this list leaves res_Msg_type at the value ClearData left.
                        if (msgtype.Equals("801"))
                        {
                            VtrMsg.res_Msg_type = "802R";
                        }
                        else if (msgtype.Equals("811"))
                        {
                            VtrMsg.res_Msg_type = "812R";
                        }
                        else if (msgtype.Equals("821"))
                        {
                            VtrMsg.res_Msg_type = "822R";
                        }
                        else if (msgtype.Equals("831"))
                        {
                            VtrMsg.res_Msg_type = "832R";
                        }
                        else if (msgtype.Equals("851"))
                        {
                            VtrMsg.res_Msg_type = "852R";
                        }
                        else if (msgtype.Equals("861"))
                        {
                            VtrMsg.res_Msg_type = "862R";
                        }
                        else if (msgtype.Equals("881"))
                        {
                            VtrMsg.res_Msg_type = "882R";
                        }
                        else if (msgtype.Equals("891"))
                        {
                            VtrMsg.res_Msg_type = "892R";
                        }

                        // This branch does not change ModVan.m_VanRequestType before building the
                        // cancel request.
                        sendData = ModVan.MakeTextLayOut();

                        Api_Response koces_Response = VtrRestApi.Send_RestApi(new Api_Request("ApprovalServerSec", sendData));

                        res_value = koces_Response.Result.ToString().Trim();

                        recvJsonData = string.IsNullOrWhiteSpace(koces_Response.Data) ? new JObject() : JObject.Parse(koces_Response.Data);

                        if (int.Parse(koces_Response.Result) == 0)
                        {
                            var auth_stat = "";
                            var resMsg1 = "";
                            var resMsg2 = "";

                            if (recvJsonData["Auth_stat"] != null)
                            {
                                auth_stat = recvJsonData["Auth_stat"].ToString().TrimEnd();
                            }

                            if (recvJsonData["Msg1"] != null)
                            {
                                resMsg1 = recvJsonData["Msg1"].ToString().TrimEnd();
                            }

                            if (recvJsonData["Msg2"] != null)
                            {
                                resMsg2 = recvJsonData["Msg2"].ToString().TrimEnd();
                            }

                            // Same Auth_stat rule as approval. Here a refusal logs Msg1 and Msg2,
                            // but the message box shows only the generic error.
                            if (!string.IsNullOrEmpty(auth_stat) && auth_stat.Equals("0"))
                            {
                                if (ModVan.SetTextRecvData_Json(recvJsonData) == true)
                                {
                                    DbInsertVanOut();
                                    DbUpdateVanIn();
                                    showMessage("결제 완료", 1);
                                    DialogResult = true;
                                }
                                else
                                {
                                    DbDeleteVanIn();
                                    showMessage("결과값 파싱 오류", 1);
                                    MessageBox.Show("승인요구에러");
                                    DialogResult = false;
                                }
                            }
                            else
                            {
                                DbDeleteVanIn();
                                showMessage(string.Format("{0} {1}", resMsg1, resMsg2), 1);
                                MessageBox.Show("승인요구에러");
                                DialogResult = false;
                            }
                        }
                        else
                        {
                            DbDeleteVanIn();
                            showMessage("간편결제 승인 실패", 1);
                            MessageBox.Show("승인요구에러");
                            DialogResult = false;
                        }
                    }
                    else
                    {
                        DbDeleteVanIn();
                        showMessage("요청전문 송신 실패(승인요구에러)", 1);
                        MessageBox.Show("승인요구에러");
                        DialogResult = false;
                    }
                }
            }
            //현금 거래
            else if (m_CashPayType == PosCashPayWindow.CashPayType.CASH)
            {
                

                // Cash receipt: the token request body is the same as on the card-cancel path, and
                // the same Keyin and Vt_data copying feeds VtrMsg before the shared approval step
                // below.
                Term_div = "P";
                Term_id = "";
                Trade_serial_no = "";
                m_Certify_no = VtrMsg.m_Certify_no;
                Van_index = "0";
                amt = Math.Abs(amt);
                Amount = amt.ToString();

                Resp_div = "";
                keyin = "";

                requestData.Add("Term_div", Term_div);
                requestData.Add("Term_id", Term_id);
                requestData.Add("Trade_serial_no", Trade_serial_no);
                requestData.Add("m_Certify_no", m_Certify_no);
                requestData.Add("Van_index", Van_index);
                requestData.Add("Amount", Amount);

                // Cash type "3" skips the token call and sets a fixed key-in flag "K" and a fixed
                // token directly.
                if (ModVan.m_dbRowVanIn["cashtype"].ToString().Equals("3"))
                {
                    VtrMsg.S_keyin = "K";
                    VtrMsg.S_Token = "0100001234";

                    showMessage("현금영수증 토큰 확인", 1);
                }
                else
                {
                    Api_Request request;

                    // CASH_APP asks for an approval token; any other m_VanType here asks for a
                    // cancel token.
                    if (m_VanType == VanRequestType.CASH_APP)
                    {
                        request = new Api_Request("VTR_APP_GetCashToken", requestData.ToString());

                        showMessage("현금영수증 승인토큰 요청", 1);
                    }
                    else
                    {
                        request = new Api_Request("VTR_APP_GetCashCancelToken", requestData.ToString());

                        showMessage("현금영수증 취소토큰 요청", 1);
                    }

                    Api_Response tkData_Response = VtrRestApi.Send_RestApi(request);

                    res_value = tkData_Response.Result.ToString().Trim();                    

                    // Unlike the card-cancel token path, Data is parsed only after a zero result
                    // and without the empty-body check, so an empty or non-JSON body throws here.
                    if (int.Parse(res_value) == 0)
                    {
                        responseData = JObject.Parse(tkData_Response.Data);

                        if (responseData["Resp_div"] != null)
                        {
                            Resp_div = responseData["Resp_div"].ToString();
                        }
                        if (responseData["Keyin"] != null)
                        {
                            keyin = responseData["Keyin"].ToString();
                        }
                        if (responseData["Fallback_div"] != null)
                        {
                            Fallback_div = responseData["Fallback_div"].ToString();
                        }
                        if (responseData["Vt_length"] != null)
                        {
                            Vt_length = responseData["Vt_length"].ToString();
                        }
                        if (responseData["Vt_data"] != null)
                        {
                            Vt_data = responseData["Vt_data"].ToString();
                        }
                        if (responseData["Msg1"] != null)
                        {
                            Msg1 = responseData["Msg1"].ToString();
                        }
                        if (responseData["Msg2"] != null)
                        {
                            Msg2 = responseData["Msg2"].ToString();
                        }

                        VtrMsg.S_keyin = keyin.ToString().Trim();
                        VtrMsg.S_Token = Vt_data.ToString().Trim();

                        showMessage("현금영수증 토큰 확인", 1);
                    }
                    else
                    {
                        // A non-zero token result deletes the van-in record and returns before the
                        // approval request is built.
                        DbDeleteVanIn();
                        showMessage("요청전문 송신 실패(승인요구에러)", 1);
                        MessageBox.Show("승인요구에러");
                        DialogResult = false;
                        return;
                    }
                }


                //현금영수증 승인
                sendData = ModVan.MakeTextLayOut();
                // The request text is built from the token values just stored. An empty result
                // aborts with DialogResult false.
                if (sendData == "")
                {
                    MessageBox.Show("VAN사 요청전문 생성시 오류가 발생하였습니다.");
                    DialogResult = false;
                    return;
                }

                // Same logging switch as on the card-cancel paths: it must equal "True" exactly.
                var genWindowValues = GMod.GetUserConfig("PosSetUpWindow", 1);
                if (genWindowValues.GetValue("POS_카드결제로그남김", false.ToString()) == true.ToString())
                {
                    WriteLog("IN:" + sendData);
                }

                // Approval and cancel differ only in the status text shown; both send the same
                // ApprovalServerSec call.
                if (m_VanType == VanRequestType.CASH_APP)
                {
                    showMessage("현금영수증 승인 요청", 1);
                }
                else
                {
                    showMessage("현금영수증 취소 요청", 1);
                }



                // Sent the same way as the card and simple-pay requests.
                Api_Response koces_Response = VtrRestApi.Send_RestApi(new Api_Request("ApprovalServerSec", sendData));

                res_value = koces_Response.Result.ToString().Trim();

                // The approval reply body is parsed before Result is checked; a reply without
                // data reads as empty, and only a non-empty non-JSON body throws here.
                recvJsonData = string.IsNullOrWhiteSpace(koces_Response.Data) ? new JObject() : JObject.Parse(koces_Response.Data);

                // Result 0 plus an accepted reply writes the van-out record and then updates
                // van-in. Anything else deletes van-in, shows the generic error and sets
                // DialogResult false.
                if (int.Parse(res_value) == 0)
                {
                    if (ModVan.SetTextRecvData_Json(recvJsonData) == true)
                    {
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
                    }
                }
                else
                {
                    DbDeleteVanIn();
                    showMessage("요청전문 송신 실패(승인요구에러)", 1);
                    MessageBox.Show("승인요구에러");
                    DialogResult = false;
                }
            }
        }
    }
}
