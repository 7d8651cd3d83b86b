/*
 * Registers, cancels, tracks and prints courier consignments. It calls a JSON web service and maps
 * each reply onto DataRow and DataTable values. Kdexp_DeliveryTrans_Zalletra_Total turns sale-box
 * rows with no invoice number into one consignment row each, using the schema from
 * GetKdexpDeliveryEmptyTable. TransRegBook_Base sends one such row through GetJsonCom_Base, then
 * writes the returned invoice number, branches, fares and dock names back into that same row. The
 * static branch fields are the only state shared between calls: a successful registration sets
 * them, and the next table build copies the branch code into SendBranch. KdexpInvoicePrint pages
 * through prepared rows and draws a landscape label, or a portrait label built from the table that
 * TransRegBook_Base_Portrait returns.
 */
using J3Main.BaseClasses.Report;
using J3Main.Properties;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using ZXing;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Every member is static, so the branch fields below hold one value for the whole process. A
    /// registration from any caller overwrites them, and every later table build reads them.
    /// </summary>
    public static class ModKdexpDeliveryNew
    {
        /// <summary>
        /// Holds the departure branch code from the latest successful TransRegBook_Base reply that
        /// carried one. Kdexp_DeliveryTrans_Zalletra_Total copies it into SendBranch. Until a
        /// registration has returned a code, it is null.
        /// </summary>
        public static string m_sBranchCode;
        /// <summary>
        /// Departure branch name. It is set in the same place as the code and written into
        /// br_str_nm of each registered row. A reply without a name keeps the previous call's
        /// value.
        /// </summary>
        public static string m_sBranchName;
        public static string m_sBranchZip;
        public static string m_sBranchAddress;
        /// <summary>
        /// Departure branch telephone. It is set from departBranch.telNo and written into
        /// br_str_tel, which both label layouts print next to or under the branch name.
        /// </summary>
        public static string m_sBranchTel;

        /// <summary>
        /// 경동택배접수DB처리 실제접수
        /// </summary>
        /// <param name="_sKdexpKey"></param>
        /// <param name="_nRow"></param>
        /// <param name="_sErrMsg"></param>
        /// <returns></returns>
        public static bool TransRegBook_Base(string _sKdexpKey, DataRow _nRow, out string _sErrMsg)
        {
            // The row's PD_CNT, parsed as an integer. It drives the price loop below and is sent
            // unchanged as "count". A value such as "1.5" makes int.Parse throw before any request
            // is sent.
            int iCountValue         = 0;
            int iPd_price           = 0;

            // Running sum of prod_price over PD_CNT passes. It starts at 0, so a zero or negative
            // count sends a price of 0.
            int _eachPriceTotal = 0;
            // Stays false unless the service answers with the success code and at least one list
            // item reports "Y". Every early return below hands back this false value.
            bool fRtnBool = false;
            _sErrMsg = string.Empty;
            JArray result = new JArray();
            string _sInvoiceNo = string.Empty;
            double _dVertical = 0;

            double _dVerticalTemp = 1;

            //1) 택배등록요청――――――――――――――――――――――――――――――

            JObject results = new JObject();      //result  값을 담을 객체

            // Fixed values sent with every registration. The key names are the service's JSON
            // field names, so renaming a key changes what the service receives.
            results.Add("domeOverType", "D");       //국내/국외여부
            results.Add("isDealItem", "N");         //인계여부

            // Sent as JSON null. The service assigns the invoice number and returns it in
            // content.prodCode, which is then copied into INVC_NO.
            results.Add("prodCode", null);                                  //송장번호
            // orderNo holds midx as text when the row comes from
            // Kdexp_DeliveryTrans_Zalletra_Total, so the service stores the local order key with
            // the consignment.
            results.Add("prodRegNo", _nRow["orderNo"].ToString());          //거래번호
            results.Add("prodName", _nRow["PD_NM"].ToString());             //물품명
            results.Add("prodMemo", _nRow["PD_MEMO"].ToString());           //물품메모
            // Kdexp_DeliveryTrans_Zalletra_Total always fills PD_PACK with the same box text, so
            // rows built there always send the same wrap status.
            results.Add("wrapStatus", _nRow["PD_PACK"].ToString());         //물품포장(박스,비닐류)

            // Only the first listed calculation type is ever sent. The other codes in the trailing
            // note are not used anywhere in this code.
            results.Add("calcType", "0001");        //계산구분[0001 : 사업자계산,0002 : 공시지가,0003 : 실제부피,0004 : 실제체적]

            // double.Parse throws on an empty or non-numeric PD_VOLUME. A volume of exactly zero
            // sends 1 for every side, so the service never receives zero dimensions.
            _dVertical = double.Parse(_nRow["PD_VOLUME"].ToString());
            // Only an exact zero takes this branch. A negative volume falls to the cube-root
            // branch, where Math.Pow with a fractional exponent gives NaN.
            if (_dVertical == 0)
            {
                // These three sides are JSON integers, while the branch below sends doubles such
                // as 1.25. The service receives a different number type depending on the branch.
                results.Add("width", 1);               //가로
                results.Add("vertical", 1);            //세로
                results.Add("height", 1);              //높이
            }
            else
            {
                // Each side is the cube root of PD_VOLUME, cut (not rounded) to two decimals, so
                // the three equal sides give back roughly the sent volume. Example: volume 2 gives
                // a cube root of 1.2599, sent as 1.25 for width, vertical and height.
                _dVerticalTemp = Truncate(Math.Pow(_dVertical, (1.0 / 3.0)), 2);

                // All three sides carry the same truncated value, so the service sees a cube whose
                // volume is at most the stored PD_VOLUME.
                results.Add("width", _dVerticalTemp);               //가로
                results.Add("vertical", _dVerticalTemp);            //세로
                results.Add("height", _dVerticalTemp);              //높이
            }

            // PD_WEIGHT is a double column. Both DataRow ToString and double.Parse use the current
            // culture, so the value survives the round trip, but an empty weight throws here.
            results.Add("weight", double.Parse(_nRow["PD_WEIGHT"].ToString()));              //무게

            // PD_CNT is typed double in GetKdexpDeliveryEmptyTable. Its text form is "1" for the
            // value 1 that the table builder sets, which int.Parse accepts.
            iCountValue = int.Parse(_nRow["PD_CNT"].ToString());
            // The price is prod_price added PD_CNT times, so it equals prod_price × count.
            // Example: count 3 and price 2 give 6. A count of zero or less skips the loop and
            // sends 0.
            for (int i = 0; i < iCountValue; i++)
            {
                // int.Parse throws if prod_price is empty or has decimals. It is parsed only
                // inside the loop, so a zero count never reads it.
                iPd_price = int.Parse(_nRow["prod_price"].ToString());
                // Assigning on the first pass gives the same result as adding to the initial 0.
                // The split does not change the total.
                if (i == 0)
                {
                    _eachPriceTotal = iPd_price;
                }
                else
                {
                    _eachPriceTotal = _eachPriceTotal + iPd_price;
                }
            }

            // Sends the parsed PD_CNT even when it is zero or negative. In that case the price
            // below is 0, because the loop never ran.
            results.Add("count", iCountValue);              //수량
            // prod_price comes from GetProdEachPrice, which already divides by ten thousand and
            // floors. This total is therefore in those units, multiplied by the box count.
            results.Add("price", _eachPriceTotal);          //각부품 가격

            // Both branch codes are left to the service. It picks them and reports them back in
            // departBranch and arrivalBranch, which are read after the reply.
            results.Add("branSndnCode", null);              //발송지점코드
            results.Add("branArvlCode", null);              //도착지점코드

            // The sender number is sent only when AddonZalletra563Yn is set. Which one is sent
            // depends on the same server switch that GetBaseUrl_Base uses, so the sender number
            // and the host always change together.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (GVar.ConfigDB.GetValue("경동택배연동서버", "0") == "0")
                {
                    results.Add("custSndrNo", "C110000006");		//송화인(발송지점코드)
                }
                else
                {
                    results.Add("custSndrNo", "C110001358");		//송화인(발송지점코드)
                }
            }
            else
            {
                results.Add("custSndrNo", null);					//송화인(발송지점코드)
            }

            // Every sender field comes from the SEND_* columns. Kdexp_DeliveryTrans_Zalletra_Total
            // fills those columns from the first row of the order table for every consignment.
            results.Add("custSndrName", _nRow["SEND_NM"].ToString());               //보내는사람

            results.Add("custSndrTelno", _nRow["SEND_TEL1"].ToString());            //전화번호
            results.Add("custSndrEtcTelno", _nRow["SEND_TEL2"].ToString());         //전화번호2

            results.Add("custSndrZip", _nRow["SEND_ZIPCODE"].ToString());           //우편번호
            results.Add("custSndrAddr", _nRow["SEND_ADDR1"].ToString());            //주소1
            results.Add("custSndrDaddr", _nRow["SEND_ADDR2"].ToString());           //주소2

            results.Add("custRcvrName", _nRow["RECV_NM"].ToString());              //받는사람

            results.Add("custRcvrTelno", _nRow["RECV_TEL1"].ToString());           //받는사람전화번호
            // RECV_TEL2 equals RECV_TEL1 for rows built by Kdexp_DeliveryTrans_Zalletra_Total,
            // since both come from the receiver's mobile number.
            results.Add("custRcvrEtcTelno", _nRow["RECV_TEL2"].ToString());		//받는휴대폰전화번호

            results.Add("custRcvrZip", _nRow["RECV_ZIPCODE"].ToString());           //우편번호2
            results.Add("custRcvrAddr", _nRow["RECV_ADDR1"].ToString());            //주소3
            results.Add("custRcvrDaddr", _nRow["RECV_ADDR2"].ToString());           //주소4

            // PD_INSURANCE_PAY is a double column that the builder fills from the text "100".
            // ToString gives "100", which int.Parse accepts. A fractional amount would throw
            // before sending.
            results.Add("etcPay", int.Parse(_nRow["PD_INSURANCE_PAY"].ToString()));                //물품보상보험료
            // Same parse as above. The builder stores 0 here, so rows built by it always send an
            // otherPay of 0.
            results.Add("otherPay", int.Parse(_nRow["PD_SPECIAL_PAY"].ToString()));                //기타사항

            // The default matches the final else branch, so the branch below only ever changes the
            // value to 0002.
            string pterminal = "0001";
            // "현택" maps to 0001 and "착택" maps to 0002. Any other value, including empty, falls
            // back to 0001.
            if (_nRow["DeliveryPayType"].ToString() == "현택")
            {
                pterminal = "0001";
            }
            else if (_nRow["DeliveryPayType"].ToString() == "착택")
            {
                pterminal = "0002";
            }
            else
            {
                pterminal = "0001";
            }
            // payType follows from DeliveryPayType, which Kdexp_DeliveryTrans_Zalletra_Total sets
            // from invoiceno_frt_dv_cd: code 2 gives 0002, and any other code gives 0001.
            results.Add("payType", pterminal);                //거래형태

            // The service takes a list. This method always sends a list of exactly one
            // consignment, built from the single row given.
            JArray o = new JArray();
            o.Add(results);

            JObject jObj = new JObject();           //여러개의 JObject 배열화
            jObj.Add("list", o);

            // Type 1 is the receipts endpoint. The host depends on the server switch in config,
            // which is also used for the sender number above.
            string url = GetBaseUrl_Base(1);
            // The single consignment is sent as {"list":[ ... ]} with PUT. The response is read
            // from the first element only.
            result = GetJsonCom_Base(url, jObj, _sKdexpKey, "PUT", out _sErrMsg);

            // Null comes back on a transport error or exception, with _sErrMsg already set, and
            // also on an empty or non-200 body, where _sErrMsg stays empty.
            if (result == null)
            {
                return fRtnBool;
            }
            // A reply of "[]" lands here. The method returns false with an empty message, and the
            // row is left unchanged.
            if (result.Count == 0)
            {
                return fRtnBool;
            }

            JObject jObjResult = null;
            string _Strtemp = string.Empty;

            // An explicit cast from JToken to JObject throws InvalidCastException if the first
            // element is not an object. This method has no catch, so the exception reaches the
            // caller.
            jObjResult = (JObject)result[0];
            if (jObjResult == null)
            {
                return fRtnBool;
            }

            // A reply without a top-level code gets the fixed unknown-error text. No field of the
            // row is touched.
            if (jObjResult["code"] != null)
            {
                _Strtemp = jObjResult["code"].ToString();
                // Only the exact, case-sensitive success code leads into the item list. Any other
                // code is translated through GetResultMessage in the else branch.
                if (String.Equals(_Strtemp, "API_PRC_S000"))
                {
                    // Every returned item is examined. The result is true if any item reports "Y".
                    // When several items fail, _sErrMsg keeps the message of the last one.
                    foreach (var _item in (JArray)jObjResult["data"]["list"])
                    {
                        // Each item needs a "result" field. Content is read only for items whose
                        // result is exactly "Y". Any other value records that item's message
                        // instead.
                        if (String.Equals(_item["result"].ToString(), "Y"))                                               //1:성공(Y)
                        {
                            fRtnBool = true;

                            // All fields below are read from the item's content object. Each
                            // sub-object and key is checked for null before use, so absent parts
                            // leave the matching row columns as they were.
                            JObject jObjContent = (JObject)_item["content"];

                            // INVC_NO was empty on entry for rows from the builder, which only
                            // picks rows without an invoice number. After this step the row
                            // carries the service-assigned number that the labels print.
                            if (jObjContent["prodCode"] != null)
                            {
                                _nRow["INVC_NO"] = jObjContent["prodCode"].ToString();
                            }

                            // takeDt is written as "yyyy-MM-dd HH:mm:ss". The label printers read
                            // it back with ParseExact in exactly this format, so the two must
                            // change together.
                            _nRow["takeDt"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); 

                            // The departure branch feeds both the shared static fields and this
                            // row. The arrival branch below is written only to the row.
                            JObject jObjdepartBranch = (JObject)jObjContent["departBranch"];
                            if (jObjdepartBranch != null)
                            {
                                if (jObjdepartBranch["code"] != null)
                                {
                                    // The static field is overwritten here. The next call to
                                    // Kdexp_DeliveryTrans_Zalletra_Total puts this code into
                                    // SendBranch for every new row.
                                    m_sBranchCode = jObjdepartBranch["code"].ToString();
                                }
                                if (jObjdepartBranch["name"] != null)
                                {
                                    m_sBranchName = jObjdepartBranch["name"].ToString();
                                }
                                if (jObjdepartBranch["telNo"] != null)
                                {
                                    m_sBranchTel = jObjdepartBranch["telNo"].ToString();
                                }

                                // The branch values come from the static fields. If the response
                                // leaves out a key, the value stored by an earlier call is written
                                // to this row. The same fields later feed SendBranch in
                                // Kdexp_DeliveryTrans_Zalletra_Total.
                                _nRow["br_str_code"] = m_sBranchCode;
                                _nRow["br_str_nm"]   = m_sBranchName;
                                _nRow["br_str_tel"]  = m_sBranchTel;
                                // rank goes into departbranch. Both label layouts print it large
                                // as _sDepartBranch, and TransRegBook_Base_Landscape can fetch it
                                // again later.
                                if (jObjdepartBranch["rank"] != null)
                                {
                                    _nRow["departbranch"] = jObjdepartBranch["rank"].ToString();
                                }
                            }

                            // Arrival branch data goes straight into br_end_code, br_end_nm and
                            // br_end_tel. The landscape label prints the name and telephone in its
                            // right column.
                            JObject jObjarrivalBranch = (JObject)jObjContent["arrivalBranch"];
                            if (jObjarrivalBranch != null)
                            {
                                if (jObjarrivalBranch["code"] != null)
                                {
                                    _nRow["br_end_code"] = jObjarrivalBranch["code"].ToString();
                                }

                                if (jObjarrivalBranch["name"] != null)
                                {
                                    _nRow["br_end_nm"] = jObjarrivalBranch["name"].ToString();
                                }

                                if (jObjarrivalBranch["telNo"] != null)
                                {
                                    _nRow["br_end_tel"] = jObjarrivalBranch["telNo"].ToString();
                                }
                            }

                            // pd_bohum_pay and pd_dosun_pay are double columns. Storing the
                            // returned text converts it, so a non-numeric fare makes the DataRow
                            // assignment throw.
                            JObject jObjfare = (JObject)jObjContent["fare"];
                            if (jObjfare != null)
                            {
                                if (jObjfare["discPay"] != null)
                                {
                                    _nRow["pd_bohum_pay"] = jObjfare["discPay"].ToString();
                                }
                                if (jObjfare["dosunPay"] != null)
                                {
                                    _nRow["pd_dosun_pay"] = jObjfare["dosunPay"].ToString();
                                }
                                // outdelitotalpay is a string column. When it is filled, the
                                // landscape label shows this text in place of the amount computed
                                // from shipcharge and pd_island_pay.
                                if (jObjfare["outDeliTotalPay"] != null)
                                {
                                    _nRow["outdelitotalpay"] = jObjfare["outDeliTotalPay"].ToString();
                                }
                            }

                            // driverForDelivery goes to pd_temp, departureNosun to pd_dock1 and
                            // arrivalNosun to pd_dock2. The landscape label prints all three in
                            // large text.
                            JObject jObjdelivery = (JObject)jObjContent["delivery"];
                            if (jObjdelivery != null)
                            {
                                if (jObjdelivery["driverForDelivery"] != null)
                                {
                                    _nRow["pd_temp"] = jObjdelivery["driverForDelivery"].ToString();
                                }
                                if (jObjdelivery["departureNosun"] != null)
                                {
                                    _nRow["pd_dock1"] = jObjdelivery["departureNosun"].ToString();

                                }
                                if (jObjdelivery["arrivalNosun"] != null)
                                {
                                    _nRow["pd_dock2"] = jObjdelivery["arrivalNosun"].ToString();
                                }

                                // The value is read back from the row, not from the reply. If the
                                // reply had no departureNosun, an earlier pd_dock1 value (or ""
                                // for DBNull) is used.
                                String _sDock1 = string.Empty;
                                _sDock1 = _nRow["pd_dock1"].ToString();
                                // pd_terminal1 holds the first two characters of the departure
                                // dock name. GetDock_Type later reads this value to decide which
                                // terminal bars to draw.
                                if (_sDock1 != "" && _sDock1.Length > 0)
                                {
                                    // Substring(0, 2) needs at least two characters. A
                                    // one-character dock name throws ArgumentOutOfRangeException
                                    // here, after the row has already been partly updated.
                                    _nRow["pd_terminal1"] = _sDock1.Substring(0, 2);
                                }

                            }
                        }
                        else
                        {
                            // A failing item replaces the message of any earlier failing item, but
                            // it does not reset fRtnBool if an earlier item succeeded.
                            _sErrMsg = _item["message"].ToString();
                        }
                    }
                }
                else
                {
                    // Unknown or non-success codes are turned into readable text by
                    // GetResultMessage, and the server message is appended after it.
                    _sErrMsg = GetResultMessage(jObjResult["code"].ToString()) + " " + jObjResult["message"].ToString();
                }
            }
            else
            {
                // No code key means the reply could not be classified. The fixed text is returned
                // with false.
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }
            // True means at least one list item was registered and its data was written into
            // _nRow. False leaves the reason in _sErrMsg, which may be empty for non-200 replies.
            return fRtnBool;
        }
        /// <summary>
        /// Maps a service result code to display text. A null code or any code not listed gives the
        /// generic unknown-code text, so the result is never null.
        /// </summary>
        private static string GetResultMessage(string _iCode)
        {
            // Gets exactly one assignment on every path: a listed code, the default, or the null
            // branch.
            string sMsg = string.Empty;

            if (_iCode != null)
            {
                // The switch uses ordinal, case-sensitive comparison, so a code that differs only
                // in letter case falls to the default text.
                switch (_iCode)
                {
                    // 정상 처리
                    case "API_PRC_S000": sMsg = "서비스가 정상적으로 처리되었습니다."; break;

                    // 요청 오류
                    case "API_REQ_E001": sMsg = "필수값 누락"; break;
                    case "API_REQ_E002": sMsg = "허용 길이 오류"; break;
                    case "API_REQ_E003": sMsg = "최대 길이 초과"; break;
                    case "API_REQ_E004": sMsg = "최소 길이 미달"; break;
                    case "API_REQ_E005": sMsg = "형식 오류"; break;
                    case "API_REQ_E098": sMsg = "XSS or SQL Injection 탐지"; break;
                    case "API_REQ_E099": sMsg = "알 수 없는 파라메터 검증"; break;

                    // 인증 오류
                    case "API_ATH_E001": sMsg = "Http - 허용되지 않은 IP Address"; break;
                    case "API_ATH_E002": sMsg = "Http - 허용되지 않은 Domain"; break;
                    case "API_ATH_E003": sMsg = "Http Headers -Secret Key 누락"; break;
                    case "API_ATH_E004": sMsg = "권한이 없습니다"; break;
                    case "API_ATH_E008": sMsg = "Http - 허용되지 않은 APP 버전입니다"; break;
                    case "API_ATH_E009": sMsg = "인증 실패"; break;

                    // 요청 데이터과련 오류
                    case "API_HAD_E001": sMsg = "필수값이 누락"; break;
                    case "API_SVR_E001": sMsg = "Http Headers - Transaction ID 누락"; break;

                    // 시스템 오류
                    case "API_FIL_E001": sMsg = "서버 연결 오류"; break;
                    case "API_SQL_E001": sMsg = "File 처리 오류"; break;
                    case "API_PRC_E001": sMsg = "DB 사용 오류"; break;

                    // 데이터 오류
                    case "API_PRC_E002": sMsg = "응답 NULL 오류"; break;
                    case "API_PRC_E003": sMsg = "데이터를 찾을 수 없음"; break;
                    case "API_PRC_E004": sMsg = "token 발급 실패"; break;
                    case "API_PRC_E005": sMsg = "이미 등록된 자료"; break;
                    case "API_PRC_E009": sMsg = "처리 중 오류 발생"; break;

                    // 기타 오류
                    case "API_ETC_E001": sMsg = "알 수 없는 오류"; break;

                    // 알수 없는 오류
                    default: sMsg = "알 수 없는 에러 코드"; break;
                }
            }
            else
            {
                // Null takes the same text as an unlisted code, so callers can always concatenate
                // the result.
                sMsg = "알 수 없는 에러 코드";
            }

            // Callers append the service's own message after this text, separated by one space.
            return sMsg;
        }


        /// <summary>
        /// KDEXP 택배 - 송장취소
        /// </summary>
        /// <param name="_sKdexpKey"></param>
        /// <param name="_sInvoiceno"></param>
        /// <param name="_sErrMsg"></param>
        /// <returns></returns>
        public static bool TransRegBook_Base_Cancel(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg)
        {
            // Becomes true only when both the top-level code is success and the top-level result
            // is "Y".
            bool fRtnBool = false;
            _sErrMsg = string.Empty;
            JArray result = new JArray();
            string _sFreightCode = string.Empty;
            string _sShipGubun = string.Empty;

            // The body has the form {"prodCodes":["<invoice>"]}. It cancels exactly one invoice
            // per call.
            JObject jObj = new JObject();           //여러개의 JObject 배열화
            JArray prodCodes = new JArray();
            prodCodes.Add(_sInvoiceno);
            jObj.Add("prodCodes", prodCodes);


            // Type 2 is the cancels endpoint on the same host that the config switch selects for
            // registration.
            string url = GetBaseUrl_Base(2);
            // The cancel request sends the invoice number in a JSON body, even though the method
            // is DELETE.
            result = GetJsonCom_Base(url, jObj, _sKdexpKey, "DELETE", out _sErrMsg);

            // A null reply has _sErrMsg already set by GetJsonCom_Base, or left empty when the
            // status was not 200.
            if (result == null)
            {
                return fRtnBool;
            }
            if (result.Count == 0)
            {
                return fRtnBool;
            }

            // As in registration, a first element that is not an object makes this cast throw.
            // There is no catch in this method.
            JObject jObjResult = (JObject)result[0];
            if (jObjResult == null)
            {
                return fRtnBool;
            }

            if (jObjResult["code"] != null)
            {
                // Unlike registration, cancellation reads result and message from the top-level
                // object, not from a data.list array.
                if (String.Equals(jObjResult["code"].ToString(), "API_PRC_S000"))        //200 : "서비스가 정상적으로 처리되었습니다."
                {
                    // Any result other than "Y" is treated as a refusal, and the service message
                    // is passed back as the error.
                    if (String.Equals(jObjResult["result"].ToString(), "Y"))             //1:성공(Y)
                    {
                        fRtnBool = true;
                    }
                    else
                    {
                        // The message key must be present here, because ToString is called on it
                        // directly.
                        _sErrMsg = jObjResult["message"].ToString();
                    }
                }
                else
                {
                    // Same error text as the other calls: the translated code, a space, then the
                    // service message.
                    _sErrMsg = GetResultMessage(jObjResult["code"].ToString()) + " " + jObjResult["message"].ToString();
                }
            }
            else
            {
                // A missing code gives the same fixed text as the other service calls.
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            // True only for a confirmed cancel. The caller decides what to do with the local
            // record.
            return fRtnBool;
        }



        /// <summary>
        /// Asks for landscape label data for one invoice. When the list has several entries, the
        /// values from the last entry are the ones returned in the out parameters.
        /// </summary>
        public static bool TransRegBook_Base_Landscape(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg, out string _sOutdelitotalpay, out string _sDepartbranch)
        {
            // Set true as soon as the code is success. An empty data.list still returns true, with
            // both out values left as empty strings.
            bool fRtnBool = false;
            _sErrMsg = string.Empty;
            _sOutdelitotalpay = string.Empty;
            _sDepartbranch = string.Empty;
            JArray result = new JArray();
            string _sFreightCode = string.Empty;
            string _sShipGubun = string.Empty;

            // Same single-invoice body as the cancel request, sent by POST to the landscape label
            // endpoint.
            JObject jObj = new JObject();           //여러개의 JObject 배열화
            JArray prodCodes = new JArray();
            prodCodes.Add(_sInvoiceno);
            jObj.Add("prodCodes", prodCodes);


            // Type 3 is the landscape label endpoint.
            string url = GetBaseUrl_Base(3);
            result = GetJsonCom_Base(url, jObj, _sKdexpKey, "POST", out _sErrMsg);

            if (result == null)
            {
                return fRtnBool;
            }
            if (result.Count == 0)
            {
                return fRtnBool;
            }

            JObject jObjResult = (JObject)result[0];
            if (jObjResult == null)
            {
                return fRtnBool;
            }

            if (jObjResult["code"] != null)
            {
                if (String.Equals(jObjResult["code"].ToString(), "API_PRC_S000"))        //200 : "서비스가 정상적으로 처리되었습니다."
                {
                    fRtnBool = true;
                    // data.list must exist and be an array. Otherwise the cast or the indexer
                    // throws, and this method does not catch it.
                    foreach (var item in (JArray)jObjResult["data"]["list"])
                    {

                        // rank is the value that TransRegBook_Base stores in departbranch and the
                        // labels print large.
                        JObject jObjdepartBranch = (JObject)item["departBranch"];
                        if (jObjdepartBranch != null)
                        {
                            if (jObjdepartBranch["rank"] != null)
                            {
                                _sDepartbranch = jObjdepartBranch["rank"].ToString();
                            }
                        }

                        // This reads outTotalPay, while registration stores outDeliTotalPay. The
                        // two come from different keys in the service replies.
                        JObject jObjfare = (JObject)item["fare"];
                        if (jObjfare != null)
                        {
                            if (jObjfare["outTotalPay"] != null)
                            {
                                _sOutdelitotalpay = jObjfare["outTotalPay"].ToString();
                            }
                        }
                    }
                }
                else
                {
                    // Non-success codes leave both out values empty and return false.
                    _sErrMsg = GetResultMessage(jObjResult["code"].ToString()) + " " + jObjResult["message"].ToString();
                }
            }
            else
            {
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            return fRtnBool;
        }

        /// <summary>
        /// Looks up the scan history of one invoice by GET. It returns true only for the success
        /// code plus a top-level result of "Y". A successful reply with an empty list still returns
        /// true, with an empty _sReturnMsg.
        /// </summary>
        public  static bool TransRegBook_Base_Express(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg, out string _sReturnMsg)
        {
            // False on every path except the one where code and result both indicate success.
            bool fRtnBool = false;
            _sErrMsg = string.Empty;
            _sReturnMsg = string.Empty;
            JArray result = new JArray();
            string _sFreightCode = string.Empty;
            string _sShipGubun = string.Empty;
            string sRecvMessage = string.Empty;

            // The invoice number is appended to the path. No body is sent because the parameter
            // object is null.
            string url = GetBaseUrl_Base(4) + _sInvoiceno;
            // GET with a null body. GetJsonCom_Base writes no request stream in that case, but
            // still sets the JSON content type and the key header.
            result = GetJsonCom_Base(url, null, _sKdexpKey, "GET", out _sErrMsg);

            if (result == null)
            {
                return fRtnBool;
            }
            if (result.Count == 0)
            {
                return fRtnBool;
            }

            JObject jObjResult = (JObject)result[0];
            if (jObjResult == null)
            {
                return fRtnBool;
            }


            if (jObjResult["code"] != null)
            {
                if (String.Equals(jObjResult["code"].ToString(), "API_PRC_S000"))        //200 : "서비스가 정상적으로 처리되었습니다."
                {
                    // As with cancellation, success is judged on the top-level result, not per
                    // list item.
                    if (String.Equals(jObjResult["result"].ToString(), "Y"))             //1:성공(Y)
                    {
                        fRtnBool = true;

                        // Each scan event becomes one line of "index type time place". Lines are
                        // joined with newlines in the order the service returns them.
                        foreach (var item in (JArray)jObjResult["data"]["list"])
                        {
                            // Reset on each pass, so each event line is built from that event
                            // alone.
                            sRecvMessage = string.Empty;
                            // scanIdx, scanTypeNm, scanDt and strtPointNm must all be present.
                            // ToString on a missing key throws, and this method has no catch.
                            sRecvMessage = item["scanIdx"].ToString();
                            sRecvMessage = sRecvMessage + " " + item["scanTypeNm"].ToString();
                            sRecvMessage = sRecvMessage + " " + item["scanDt"].ToString();
                            sRecvMessage = sRecvMessage + " " + item["strtPointNm"].ToString();


                            // The first line has no leading newline. Two events give "1 A t p" and
                            // then "\n2 B t p" appended.
                            if (_sReturnMsg == "")
                            {
                                _sReturnMsg = sRecvMessage;
                            }
                            else
                            {
                                _sReturnMsg = _sReturnMsg + "\n" + sRecvMessage;
                            }
                        }
                    }
                    else
                    {
                        // A refused lookup returns the service message and leaves _sReturnMsg
                        // empty.
                        _sErrMsg = jObjResult["message"].ToString();
                    }
                }
                else
                {
                    // An unlisted code becomes the generic unknown-code text, followed by the
                    // service message.
                    _sErrMsg = GetResultMessage(jObjResult["code"].ToString()) + " " + jObjResult["message"].ToString();
                }
            }
            else
            {
                // Fixed text when the reply has no code.
                _sErrMsg = "알수없는 오류가 발생하였습니다.";
            }

            return fRtnBool;
        }


        /// <summary>
        /// KDEXP 택배 - 송장 Portrait 추가
        /// </summary>
        /// <param name="_sKdexpKey"></param>
        /// <param name="_sInvoiceno"></param>
        /// <param name="_sErrMsg"></param>
        /// <returns></returns>
        public static DataTable TransRegBook_Base_Portrait(string _sKdexpKey, string _sInvoiceno, out string _sErrMsg)
        {
            // Stays null on every failure path before the success branch. Callers must check for
            // null before reading rows.
            DataTable _outTable = null;
            _sErrMsg = string.Empty;
            // Everything, including the request, runs inside this try. Any exception ends in the
            // catch, which returns whatever _outTable holds at that moment.
            try
            {
                JArray result = new JArray();
                string _sFreightCode = string.Empty;
                string _sShipGubun = string.Empty;

                // Accepts a comma-separated list with optional quotes. Example: "'A', 'B',,"
                // becomes ["A","B"]. Empty entries are dropped.
                string[] ids = _sInvoiceno.Replace("'", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                .Select(x => x.Trim())
                                .ToArray();



                // The cleaned id list goes in as prodCodes, so one request can ask for the labels
                // of several invoices.
                JObject jObj = new JObject();           //여러개의 JObject 배열화
                JArray prodCodes = new JArray();
                prodCodes.Add(ids);
                jObj.Add("prodCodes", prodCodes);




                // Type 5 is the portrait label endpoint, sent with POST.
                string url = GetBaseUrl_Base(5);
                result = GetJsonCom_Base(url, jObj, _sKdexpKey, "POST", out _sErrMsg);

                // Null here means GetJsonCom_Base failed and already set _sErrMsg, or the reply
                // was empty or not status 200.
                if (result == null)
                {
                    return _outTable;
                }
                if (result.Count == 0)
                {
                    return _outTable;
                }

                JObject jObjResult = (JObject)result[0];
                if (jObjResult == null)
                {
                    return _outTable;
                }

                if (jObjResult["code"] != null)
                {
                    if (String.Equals(jObjResult["code"].ToString(), "API_PRC_S000"))        //200 : "서비스가 정상적으로 처리되었습니다."
                    {
                        // data must be an object and list an array. Otherwise the cast throws and
                        // the catch returns null with the exception text.
                        JArray jObjlist = (JArray)((JObject)jObjResult["data"])["list"];

                        // Rows are built on a copy of the fixed empty schema, so every column read
                        // by PrintKdexpInvoice_Len exists even when the service leaves a field
                        // out.
                        _outTable = GetPortraitEmptyTable().Copy();

                        // One row per list item, in the order the service returns them. The
                        // portrait printer later finds the first row whose code matches the
                        // invoice.
                        foreach (var item in jObjlist)
                        {
                            // Columns that no branch below sets stay DBNull. The printer turns
                            // those into "" through ToString.
                            DataRow _nRow = _outTable.NewRow();


                            // The product block supplies the code that PrintKdexpInvoice_Len
                            // matches against invc_no. If code is missing, that label prints
                            // nothing.
                            JObject jObjproduct = (JObject)item["product"];
                            if (jObjproduct != null)
                            {
                                if (jObjproduct["code"] != null)
                                {
                                    // code is the invoice number the service printed for, and it
                                    // links this row to the registered row being printed.
                                    _nRow["code"] = jObjproduct["code"].ToString();
                                }
                                if (jObjproduct["reserveDay"] != null)
                                {
                                    _nRow["reserveDay"] = jObjproduct["reserveDay"].ToString();
                                }
                                if (jObjproduct["departureDay"] != null)
                                {
                                    _nRow["departureDay"] = jObjproduct["departureDay"].ToString();
                                }
                                if (jObjproduct["count"] != null)
                                {
                                    // int.Parse throws on non-integer text here. The catch then
                                    // returns the table as it stands: null, or partly filled if
                                    // rows were already added.
                                    _nRow["count"] = int.Parse(jObjproduct["count"].ToString());
                                }
                                if (jObjproduct["pay"] != null)
                                {
                                    _nRow["pay"] = jObjproduct["pay"].ToString();
                                }

                                if (jObjproduct["wrap"] != null)
                                {
                                    _nRow["wrap"] = jObjproduct["wrap"].ToString();
                                }
                                if (jObjproduct["memo1"] != null)
                                {
                                    _nRow["memo1"] = jObjproduct["memo1"].ToString();
                                }
                                if (jObjproduct["memo2"] != null)
                                {
                                    _nRow["memo2"] = jObjproduct["memo2"].ToString();
                                }
                                if (jObjproduct["departureNosun"] != null)
                                {
                                    _nRow["departureNosun"] = jObjproduct["departureNosun"].ToString();
                                }
                                if (jObjproduct["arrivalNosun"] != null)
                                {
                                    _nRow["arrivalNosun"] = jObjproduct["arrivalNosun"].ToString();
                                }
                                if (jObjproduct["driverForDelivery"] != null)
                                {
                                    _nRow["driverForDelivery"] = jObjproduct["driverForDelivery"].ToString();
                                }
                            }

                            // Departure and arrival branch name and region feed the portrait
                            // label. The two regions are joined into the "(A-B)" route text there.
                            JObject jObjdepartBranch = (JObject)item["departBranch"];
                            if (jObjdepartBranch != null)
                            {
                                if (jObjdepartBranch["name"] != null)
                                {
                                    _nRow["dep_name"] = jObjdepartBranch["name"].ToString();
                                }
                                if (jObjdepartBranch["region"] != null)
                                {
                                    _nRow["dep_region"] = jObjdepartBranch["region"].ToString();
                                }
                            }  

                            JObject jObjarrivalBranch = (JObject)item["arrivalBranch"];
                            if (jObjarrivalBranch != null)
                            {
                                if (jObjarrivalBranch["name"] != null)
                                {
                                    _nRow["arr_name"] = jObjarrivalBranch["name"].ToString();
                                }
                                if (jObjarrivalBranch["region"] != null)
                                {
                                    _nRow["arr_region"] = jObjarrivalBranch["region"].ToString();
                                }
                            }

                            // All fare values are kept as text. The portrait label joins five of
                            // them into the settlement string without any arithmetic.
                            JObject jObjfare = (JObject)item["fare"];
                            if (jObjfare != null)
                            {
                                if (jObjfare["outDeliPay"] != null)
                                {
                                    _nRow["outDeliPay"] = jObjfare["outDeliPay"].ToString();
                                }
                                if (jObjfare["outEtcPay"] != null)
                                {
                                    _nRow["outEtcPay"] = jObjfare["outEtcPay"].ToString();
                                }
                                if (jObjfare["outOtherPay"] != null)
                                {
                                    _nRow["outOtherPay"] = jObjfare["outOtherPay"].ToString();
                                }
                                if (jObjfare["outDiscPay"] != null)
                                {
                                    _nRow["outDiscPay"] = jObjfare["outDiscPay"].ToString();
                                }
                                if (jObjfare["outDosunPay"] != null)
                                {
                                    _nRow["outDosunPay"] = jObjfare["outDosunPay"].ToString();
                                }
                                if (jObjfare["outTotalPay"] != null)
                                {
                                    _nRow["outTotalPay"] = jObjfare["outTotalPay"].ToString();
                                }
                            }

                            // Sizes are parsed with the invariant culture, so "30.4" reads as 30.4
                            // on any system. Math.Round then uses banker's rounding: 2.5 gives 2
                            // and 3.5 gives 4.
                            JObject jObjvolume = (JObject)item["volume"];
                            if (jObjvolume != null)
                            {
                                if (jObjvolume["width"] != null)
                                {
                                    _nRow["width"] = (int)Math.Round(double.Parse(jObjvolume["width"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                }
                                if (jObjvolume["vertical"] != null)
                                {
                                    _nRow["vertical"] = (int)Math.Round(double.Parse(jObjvolume["vertical"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                }
                                if (jObjvolume["height"] != null)
                                {
                                    _nRow["height"] = (int)Math.Round(double.Parse(jObjvolume["height"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                }
                                if (jObjvolume["weight"] != null)
                                {
                                    _nRow["weight"] = (int)Math.Round(double.Parse(jObjvolume["weight"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                }
                                if (jObjvolume["cbm"] != null)
                                {
                                    // cbm is rounded to a whole number too, so a volume of 0.3 is
                                    // stored as 0 in this int column.
                                    _nRow["cbm"] = (int)Math.Round(double.Parse(jObjvolume["cbm"].ToString(), System.Globalization.CultureInfo.InvariantCulture));
                                }
                            }

                            // Sender details come from the service reply here, while the landscape
                            // label reads sender columns from the row being printed.
                            JObject jObjsender = (JObject)item["sender"];
                            if (jObjsender != null)
                            {
                                if (jObjsender["name"] != null)
                                {
                                    _nRow["s_name"] = jObjsender["name"].ToString();
                                }
                                if (jObjsender["telNo"] != null)
                                {
                                    _nRow["s_telNo"] = jObjsender["telNo"].ToString();
                                }
                                if (jObjsender["etcTelNo"] != null)
                                {
                                    _nRow["s_etcTelNo"] = jObjsender["etcTelNo"].ToString();
                                }
                                if (jObjsender["zipCode"] != null)
                                {
                                    _nRow["s_zipCode"] = jObjsender["zipCode"].ToString();
                                }
                                if (jObjsender["address"] != null)
                                {
                                    _nRow["s_address"] = jObjsender["address"].ToString();
                                }
                                if (jObjsender["addressDetail"] != null)
                                {
                                    _nRow["s_addressDetail"] = jObjsender["addressDetail"].ToString();
                                }
                            }


                            JObject jObjreceiver = (JObject)item["receiver"];
                            if (jObjreceiver != null)
                            {
                                if (jObjreceiver["name"] != null)
                                {
                                    _nRow["r_name"] = jObjreceiver["name"].ToString();
                                }
                                if (jObjreceiver["telNo"] != null)
                                {
                                    _nRow["r_telNo"] = jObjreceiver["telNo"].ToString();
                                }
                                if (jObjreceiver["etcTelNo"] != null)
                                {
                                    _nRow["r_etcTelNo"] = jObjreceiver["etcTelNo"].ToString();
                                }
                                if (jObjreceiver["zipCode"] != null)
                                {
                                    _nRow["r_zipCode"] = jObjreceiver["zipCode"].ToString();
                                }
                                if (jObjreceiver["address"] != null)
                                {
                                    _nRow["r_address"] = jObjreceiver["address"].ToString();
                                }
                                if (jObjreceiver["addressDetail"] != null)
                                {
                                    _nRow["r_addressDetail"] = jObjreceiver["addressDetail"].ToString();
                                }
                            }


                            // logoData is kept as the raw text. KdexpInvoicePrint strips any
                            // prefix, fixes the alphabet and padding, and decodes it once per
                            // print job.
                            JObject jObjcorp = (JObject)item["corp"];
                            if (jObjcorp != null)
                            {
                                if (jObjcorp["url"] != null)
                                {
                                    _nRow["url"] = jObjcorp["url"].ToString();
                                }
                                if (jObjcorp["telNo"] != null)
                                {
                                    _nRow["telNo"] = jObjcorp["telNo"].ToString();
                                }
                                if (jObjcorp["logoData"] != null)
                                {
                                    _nRow["logoData"] = jObjcorp["logoData"].ToString();
                                }
                                if (jObjcorp["displayName"] != null)
                                {
                                    _nRow["displayName"] = jObjcorp["displayName"].ToString();
                                }

                            }

                            // The row is added only after every block has been read. An exception
                            // partway through leaves that row out of the returned table.
                            _outTable.Rows.Add(_nRow);
                        }
                    }
                    else
                    {
                        // A non-success code leaves _outTable null, because the empty table is
                        // only created in the success branch.
                        _sErrMsg = GetResultMessage(jObjResult["code"].ToString()) + " " + jObjResult["message"].ToString();
                    }
                }
                else
                {
                    // A reply without a code returns null with the fixed unknown-error text.
                    _sErrMsg = "알수없는 오류가 발생하였습니다.";
                }
            }
            catch (Exception ex)
            {
                // Any failure returns the current table and puts the exception text in _sErrMsg.
                _sErrMsg = ex.Message;
                // With rows already added, the caller gets a partial table and a non-empty
                // _sErrMsg at the same time.
                return _outTable;
            }

            // On success this is the filled table, with an empty _sErrMsg unless GetJsonCom_Base
            // set one.
            return _outTable;
        }

        /// <summary>
        /// The column names must match the keys used above and in PrintKdexpInvoice_Len. width,
        /// vertical, height and weight are read there with int.Parse, so a DBNull in any of them
        /// makes printing throw.
        /// </summary>
        private static DataTable GetPortraitEmptyTable()
        {
            DataTable outTable = new DataTable
            {
                Columns =
                {
                    new DataColumn("code", typeof(string)),
                    new DataColumn("reserveDay", typeof(string)),
                    new DataColumn("departureDay", typeof(string)),
                    new DataColumn("count", typeof(int)),
                    new DataColumn("pay", typeof(string)),
                    new DataColumn("wrap", typeof(string)),
                    new DataColumn("memo1", typeof(string)),
                    new DataColumn("memo2", typeof(string)),
                    new DataColumn("departureNosun", typeof(string)),
                    new DataColumn("arrivalNosun", typeof(string)),
                    new DataColumn("driverForDelivery", typeof(string)),
                    new DataColumn("dep_name", typeof(string)),
                    new DataColumn("dep_region", typeof(string)),
                    new DataColumn("arr_name", typeof(string)),
                    new DataColumn("arr_region", typeof(string)),
                    new DataColumn("outDeliPay", typeof(string)),
                    new DataColumn("outEtcPay", typeof(string)),
                    new DataColumn("outOtherPay", typeof(string)),
                    new DataColumn("outDiscPay", typeof(string)),
                    new DataColumn("outDosunPay", typeof(string)),
                    new DataColumn("outTotalPay", typeof(string)),
                    new DataColumn("width", typeof(int)),
                    new DataColumn("vertical", typeof(int)),
                    new DataColumn("height", typeof(int)),
                    new DataColumn("weight", typeof(int)),
                    new DataColumn("cbm", typeof(int)),
                    new DataColumn("s_name", typeof(string)),
                    new DataColumn("s_telNo", typeof(string)),
                    new DataColumn("s_etcTelNo", typeof(string)),
                    new DataColumn("s_zipCode", typeof(string)),
                    new DataColumn("s_address", typeof(string)),
                    new DataColumn("s_addressDetail", typeof(string)),
                    new DataColumn("r_name", typeof(string)),
                    new DataColumn("r_telNo", typeof(string)),
                    new DataColumn("r_etcTelNo", typeof(string)),
                    new DataColumn("r_zipCode", typeof(string)),
                    new DataColumn("r_address", typeof(string)),
                    new DataColumn("r_addressDetail", typeof(string)),
                    new DataColumn("url", typeof(string)),
                    new DataColumn("telNo", typeof(string)),
                    new DataColumn("logoData", typeof(string)),
                    new DataColumn("displayName", typeof(string))
                }
            };

            // A new table is built on every call. The caller also takes a Copy, so no two results
            // share a table.
            return outTable;
        }

        /// <summary>
        /// 소수점 자리 절삭 , 6.25 값이 6.24 나오는 현상으로 추가
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        private static double Truncate(double value, int decimalPlaces)
        {
            // Cuts toward zero instead of rounding. Example: 1.2599 with 2 places gives 125.99,
            // truncated to 125, then 1.25. Negative values are cut toward zero too, so -1.259
            // gives -1.25.
            double multiplier = Math.Pow(10, decimalPlaces);
            // Example with 3 places: 2.71828 × 1000 = 2718.28, truncated to 2718, then divided to
            // give 2.718.
            return Math.Truncate(value * multiplier) / multiplier;
        }


        #region Json 통신
        /// <summary>
        /// Type 1 is receipts, 2 is cancels, 3 is the landscape label, 4 is delivery lookup and 5
        /// is the portrait label. Any other value returns an empty string.
        /// </summary>
        static string GetBaseUrl_Base(int isType)
        {
            // Returned unchanged for any type outside 1 to 5. GetJsonCom_Base then fails to create
            // a request and reports the exception text.
            string _rtnUrl = string.Empty;

            // True selects the first host in every case below. It is computed once, so all five
            // endpoints always point to the same host.
            bool _isBool = true;

            // A config value of "0", or a missing value, selects the first host. Anything else
            // selects the second host.
            if (GVar.ConfigDB.GetValue("경동택배연동서버", "0") == "0")
            {
                _isBool = true;
            }
            else
            {
                _isBool = false;
            }

            // Each case differs only in its path. The host is picked by the flag above, so adding
            // an endpoint needs both host variants.
            switch (isType)
            {
                // Registration endpoint, used by TransRegBook_Base with PUT.
                case 1: 

                    if( _isBool )
                    {
                        _rtnUrl = @"http://203.0.113.10:8050/api/v1/express/receipts";       
                    }
                    else
                    {
                        _rtnUrl = @"https://ong-api.kdexp.com:443/api/v1/express/receipts";
                    }
                    
                    break;
                // Cancellation endpoint, used by TransRegBook_Base_Cancel with DELETE.
                case 2:
                    if (_isBool)
                    {
                        _rtnUrl = @"http://203.0.113.10:8050/api/v1/express/cancels";       
                    }
                    else
                    {
                        _rtnUrl = @"https://ong-api.kdexp.com:443/api/v1/express/cancels";   
                    }
                    break;
                // Landscape label endpoint, used by TransRegBook_Base_Landscape with POST.
                case 3:
                    if (_isBool)
                    {
                        _rtnUrl = @"http://203.0.113.10:8050/api/v1/label/print/landscape";  
                    }
                    else
                    {
                        _rtnUrl = @"https://ong-api.kdexp.com:443/api/v1/label/print/landscape";
                    }
                    break;
                // Lookup endpoint. Both variants end with a slash because
                // TransRegBook_Base_Express appends the invoice number directly.
                case 4:
                    if (_isBool)
                    {
                        _rtnUrl = @"http://203.0.113.10:8050/api/v1/express/find/delivery/";     
                    }
                    else
                    {
                        _rtnUrl = @"https://ong-api.kdexp.com:443/api/v1/express/find/delivery/";     
                    }
                    break;
                // Portrait label endpoint, used by TransRegBook_Base_Portrait with POST.
                case 5:
                    if (_isBool)
                    {
                        _rtnUrl = @"http://203.0.113.10:8050/api/v1/label/print/portrait";      //세로인쇄
                    }
                    else
                    {
                        _rtnUrl = @"https://ong-api.kdexp.com:443/api/v1/label/print/portrait";  
                    }
                    break;
                // Unknown types leave the URL empty. WebRequest.Create throws on the empty string,
                // and the caller's catch turns that into _sErrMsg.
                default:
                    break;
            }

            return _rtnUrl;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="_sBaseUrl">Url 정보</param>
        /// <param name="_jPostParam">전달 파라미터</param>
        /// <param name="_sKdexpKey">id</param>
        /// <param name="_sMethod">==PUT, == POST</param>
        /// <param name="_sErrMsg"></param>
        /// <returns></returns>
        static JArray GetJsonCom_Base(string _sBaseUrl, JObject _jPostParam, string _sKdexpKey, string _sMethod, out string _sErrMsg)
        {
            // Cleared first, so it is empty on every return path except the catch.
            _sErrMsg = string.Empty;

            try
            {
                // This setting is process-wide. It affects every later HTTP call the application
                // makes, not just this one.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12
                                        | SecurityProtocolType.Tls13;

                // A malformed or empty URL throws here and is reported through the catch like any
                // other failure.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                // The verb is taken as given: PUT, DELETE, POST or GET, as chosen by each caller.
                request.Method = _sMethod;

                // Set on every request, including GET calls that send no body.
                request.ContentType = "application/json; charset=utf-8";

                request.Accept = "application/json";
                // The customer key travels only in this header. It is the sole credential sent.
                request.Headers.Add("X-AUTH-SECRET-KEY", _sKdexpKey);               //고객사 발급 Key값

                // A body is written only when parameters are given. GET calls pass null and send
                // no body.
                if (_jPostParam != null)
                {
                    // ContentLength must be the UTF-8 byte count, not the character count. Each
                    // Korean character takes three bytes, so a two-character Korean name adds six
                    // bytes.
                    byte[] bytes = Encoding.UTF8.GetBytes(_jPostParam.ToString());
                    request.ContentLength = bytes.Length;

                    // The request stream is closed at the end of this block, before GetResponse.
                    // The body must be fully written by then.
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }

                // Stays empty unless the status is 200, which the check below turns into a null
                // return.
                string responseString = string.Empty;

                // Both the response and the reader are disposed when the block ends, including the
                // early return below.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                {
                    // HttpWebRequest throws on 4xx and 5xx responses, so those reach the catch and
                    // their text lands in _sErrMsg. Any other non-200 status leaves the string
                    // empty and returns null with no message.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        responseString = stream.ReadToEnd();
                    }

                    // An empty 200 body and a non-200 success status both return null here with no
                    // message.
                    if (responseString.Equals(string.Empty))
                    {
                        return null;
                    }

                    JArray jArray;
                    // A single object is wrapped in an array, so callers can always take result[0]
                    // whichever shape the service returns.
                    if (responseString.Trim().StartsWith("["))
                    {
                        // Malformed JSON makes JArray.Parse or JObject.Parse throw. The catch
                        // below then returns null with the parser message.
                        jArray = JArray.Parse(responseString);
                    }
                    else
                    {
                        // If the response is a single JSON object, wrap it in a JArray
                        JObject jObject = JObject.Parse(responseString);
                        // The wrapped object is the only element, so result[0] in the callers is
                        // the whole reply.
                        jArray = new JArray { jObject };
                    }

                    // The array is returned exactly as parsed. Every caller reads only its first
                    // element.
                    return jArray;
                }
            }
            catch (Exception ex)
            {
                // Network errors, HTTP error statuses, bad URLs and JSON parse errors all end here
                // with their exception text.
                _sErrMsg = ex.Message;
            }

            // Reached only after an exception, so a null return with a non-empty _sErrMsg always
            // means an exception occurred.
            return null;
        }
        #endregion

        #region 기존 함수
        /// <summary>
        /// 
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_bMsgYn"></param>
        /// <returns></returns>
        public static bool GetKdexpDeliveryKeySetting(out DataTable _dtTable, bool _bMsgYn = false)
        {
            // Selects the message to show: 0 when no key row exists, 1 when the key is blank.
            int _iValue = 0;
            // Set when either problem is found. The message is shown only if the caller also
            // passed _bMsgYn.
            bool _bValue = false;
            string _sSQL = string.Empty;
            _dtTable = null;
            // Fetches the customer key of the logged-in office. The inner join means an office
            // code with no match in offices finds no key.
            _sSQL = "SELECT";
            _sSQL = _sSQL + " a.ocode, a.custkey";
            _sSQL = _sSQL + " FROM kdexp_invoice_key AS a";
            _sSQL = _sSQL + " INNER JOIN offices AS b ON a.ocode = b.code";
            _sSQL = _sSQL + " WHERE";
            // The office code is inserted straight into the SQL text.
            _sSQL = _sSQL + " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // A null table returns false without any message, even when _bMsgYn is set.
            _dtTable = GVar.Db.GetDataTable(_sSQL, true, false);
            // A null result means the query itself gave no table. The method returns at once,
            // without reaching the message switch.
            if(_dtTable == null)
            {
                _iValue = 0;
                _bValue = true;
                return false;
            }
            else
            {
                // Only the first row's custkey is checked. Any later rows are returned to the
                // caller unchecked.
                if (_dtTable.Rows.Count > 0)
                {
                    if (_dtTable.Rows[0]["custkey"].ToString() == "")
                    {
                        _iValue = 1;
                        _bValue = true;

                        // An empty custkey clears the rows. With _bMsgYn false the method still
                        // returns true, so callers must also check that rows remain.
                        _dtTable.Clear();
                    }
                }
                else
                {
                    // No key row for the office. The table stays empty, and with _bMsgYn false the
                    // method still returns true.
                    _iValue = 0;
                    _bValue = true;
                }
            }

            // With messages on, both problems show a box and return false. With messages off, both
            // fall through to true.
            if (_bMsgYn && _bValue)
            {
                switch (_iValue)
                {
                    case 0:
                        System.Windows.MessageBox.Show("로그인한 사업장으로 경동택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                    case 1:
                        System.Windows.MessageBox.Show("로그인한 사업장의 경동택배 연동정보 중\n[경동택배고객KEY]가 공백입니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                        break;
                }
                // Reached only when a problem was found and messages were requested.
                return false;
            }
            return true;
        }


        /// <summary>
        /// 통합전표 - KDEXP 접수정보 생성
        /// </summary>
        /// <param name="_MainTable"></param>
        /// <param name="_dtOrderTable"></param>
        /// <param name="_dtKdexpKeyRow"></param>
        /// <param name="_outTable"></param>
        /// <param name="_bSaleYn"></param>
        /// <param name="_dtCheckTable"></param>
        /// <returns></returns>
        public static bool Kdexp_DeliveryTrans_Zalletra_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtKdexpKeyRow, out DataTable _outTable, bool _bSaleYn = false, DataTable _dtCheckTable = null)
        {
            // Most of these locals are declared but not read in the body below. Only _iRow,
            // _dtTempTable, _dValue and _vatvalue take part in the result.
            string _sSQL = string.Empty;
            string _sInvoiceno = string.Empty;
            string _sFreightCode = string.Empty;
            string _sShipGubun = string.Empty;
            string _sCustomerCode = string.Empty;  //고객번호
            int _iRow = 0;
            string _sTemp = string.Empty;
            string _sConsigneeAddr = string.Empty;
            DataTable _dtTempTable = null;
            double _dValue = 0;
            // The VAT rate is 10%, so prices that include VAT are divided by 1.1.
            double _vatvalue = 1.0 / 10;

            // Stays null when no eligible row exists, so callers must check the return value
            // before using it.
            _outTable = null;

            // Clone copies only the schema of _MainTable. Two extra columns are added to hold a
            // detail key and the box count.
            _dtTempTable = _MainTable.Clone();
            _dtTempTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));    //detail_sno
            _dtTempTable.Columns.Add(new DataColumn("goodscnt", typeof(int)));

            // _iRow is reused as the loop counter for both passes, and it is reset before each
            // one.
            _iRow = 0;
            //_MainTable 처리
            for (; _iRow < _MainTable.Rows.Count; _iRow++)
            {
                // Each main row stands for one box that might become one consignment.
                DataRow _temprow = _MainTable.Rows[_iRow];
                // Only rows without an invoice number are taken. When a check table is given, rows
                // whose midx already appears in it are skipped too.
                if (_temprow["invoiceno_det_moto"].ToString() == "")
                {
                    // midx is put into the filter expression unquoted, so it is compared as a
                    // number against the check table's midx column.
                    if (_dtCheckTable == null || _dtCheckTable.Select(string.Format("midx = {0}", _temprow["midx"])).Length == 0)
                    {
                        DataRow _nrow = _dtTempTable.NewRow();
                        // midx becomes orderNo, CustomerIndexKey and the key for the price lookup
                        // in the second pass.
                        _nrow["midx"] = _temprow["midx"];
                        _nrow["pname"] = _temprow["pname"];
                        _nrow["pname_invoice"] = _temprow["pname_invoice"];
                        // Every consignment is registered as one box, so PD_CNT is always 1 in the
                        // table this method builds.
                        _nrow["goodscnt"] = 1;
                        _nrow["invoiceno_det_moto"] = _temprow["invoiceno_det_moto"];
                        // shipcharge adds deli_price and add_price. double.Parse throws if either
                        // one is empty.
                        _nrow["shipcharge"] = double.Parse(_temprow["deli_price"].ToString()) + double.Parse(_temprow["add_price"].ToString());
                        _nrow["deli_price"] = _temprow["deli_price"];
                        _nrow["add_price"] = _temprow["add_price"];
                        _nrow["island_price"] = _temprow["island_price"];
                        _nrow["consignee_name"] = _temprow["consignee_name"];
                        _nrow["consignee_zipcode"] = _temprow["consignee_zipcode"];
                        _nrow["consignee_addr_m"] = _temprow["consignee_addr_m"];
                        _nrow["consignee_addr_d"] = _temprow["consignee_addr_d"];
                        _nrow["consignee_telno"] = _temprow["consignee_telno"];
                        _nrow["consignee_hpno"] = _temprow["consignee_hpno"];
                        _nrow["transport_msg"] = _temprow["transport_msg"];
                        // freight_term is copied only outside sale mode, and ship_base_type only
                        // in sale mode. The other column stays DBNull, but both must exist in
                        // _MainTable's schema.
                        if (_bSaleYn == false)
                        {
                            _nrow["freight_term"] = _temprow["freight_term"];
                        }
                        _nrow["invoiceno_frt_dv_cd"] = _temprow["invoiceno_frt_dv_cd"];
                        _nrow["invoiceno_box_type_cd"] = _temprow["invoiceno_box_type_cd"];
                        _sTemp = _temprow["pname"].ToString();

                        if (_bSaleYn == true)
                        {
                            _nrow["ship_base_type"] = _temprow["ship_base_type"];
                        }
                        // These two sums become PD_WEIGHT and PD_VOLUME, which registration sends
                        // as weight and as a cube of equal sides.
                        _nrow["sum_weight_box"] = _temprow["sum_weight_box"];
                        _nrow["sum_volume"] = _temprow["sum_volume"];

                        _dtTempTable.Rows.Add(_nrow);

                    }
                }
            }

            if (_dtTempTable == null)
            {
                return false;
            }

            // Zero eligible rows return false with _outTable null. This happens when every row
            // already has an invoice or is listed in the check table.
            if (_dtTempTable.Rows.Count == 0)
            {
                return false;
            }

            // Every consignment row follows this fixed schema, which TransRegBook_Base reads and
            // writes column by column.
            _outTable = GetKdexpDeliveryEmptyTable().Copy();

            _iRow = 0;
            //_dtTempTable 처리
            for (; _iRow < _dtTempTable.Rows.Count; _iRow++)
            {
                DataRow _dtTempRow = _dtTempTable.Rows[_iRow];

                // One output row per eligible box, in the same order as _MainTable.
                DataRow _kdexpRow = _outTable.NewRow();
                // The sale-box key doubles as the order number sent to the service.
                _kdexpRow["orderNo"] = _dtTempRow["midx"].ToString();   //자사송장 주문서번호 : midx
                // Copies whatever the last successful registration stored. It holds nothing if no
                // registration has succeeded yet in this process.
                _kdexpRow["SendBranch"] = m_sBranchCode;    //발송지점코드
                // Every row gets the key from the single key row given, which is the same key used
                // as the request header.
                _kdexpRow["CUST_KEY"] = _dtKdexpKeyRow["custkey"].ToString();                                         //고객키
                _kdexpRow["CompanyIndex"] = DBNull.Value;
                // Code 1 and any unknown code map to the first pay type, and only code 2 maps to
                // the second. TransRegBook_Base turns these texts into payType 0001 or 0002.
                if (_dtTempRow["invoiceno_frt_dv_cd"].ToString() == "1")
                {
                    _kdexpRow["DeliveryPayType"] = "현택";

                }
                else if (_dtTempRow["invoiceno_frt_dv_cd"].ToString() == "2")
                {
                    _kdexpRow["DeliveryPayType"] = "착택";

                }
                else
                {
                    _kdexpRow["DeliveryPayType"] = "현택";
                }

                //delivery_price가 운임비 (VAT 포함)
                _dValue = GMod.ConvertToDouble(_dtTempRow["deli_price"].ToString());
                // Example: a deli_price of 11000 gives 10000. Math.Round uses banker's rounding,
                // so 4.5 becomes 4 and 5.5 becomes 6.
                _kdexpRow["PD_DELI_PAY"] = Math.Round(_dValue / (1 + (_vatvalue)));

                // Same VAT removal as the delivery price. Example: 5500 becomes 5000.
                _dValue = GMod.ConvertToDouble(_dtTempRow["island_price"].ToString());
                _kdexpRow["PD_ISLAND_PAY"] = Math.Round(_dValue / (1 + (_vatvalue)));     //도서산간비

                // Text stored into double columns is converted on assignment, so these hold 100
                // and 0 as numbers.
                _kdexpRow["PD_INSURANCE_PAY"] = "100";   //물품보상보험료
                _kdexpRow["PD_SPECIAL_PAY"] = "0";       //기타사항

                // An empty pname gives the placeholder name. Otherwise pname_invoice is used, even
                // if pname_invoice is itself empty.
                if (_dtTempRow["pname"].ToString() == "")
                {
                    // Placeholder item name used when the sale item has no name.
                    _kdexpRow["PD_NM"] = "상품";
                }
                else
                {
                    _kdexpRow["PD_NM"] = _dtTempRow["pname_invoice"].ToString();   //            물품명    50
                }
                // Always the same packaging text, which registration sends as wrapStatus.
                _kdexpRow["PD_PACK"] = "박스";           //박스

                // Always 1, so the price sent equals prod_price and the count sent is 1.
                _kdexpRow["PD_CNT"] = _dtTempRow["goodscnt"];         //수량
                // PD_PRICE is never sent. Registration builds the price from prod_price instead.
                _kdexpRow["PD_PRICE"] = DBNull.Value;                    //해당 금액
                _kdexpRow["PD_WEIGHT"] = GMod.ConvertToDouble(_dtTempRow["sum_weight_box"].ToString());    //weight_unit - kg, g
                _kdexpRow["PD_VOLUME"] = GMod.ConvertToDouble(_dtTempRow["sum_volume"].ToString());    //volume_unit CBM(Box)

                // The transport message becomes PD_MEMO, which registration sends as prodMemo.
                _kdexpRow["PD_MEMO"] = _dtTempRow["transport_msg"].ToString();        //요건 및 유의사항 - 255

                // All sender data comes from the first order row. An empty order table throws
                // here.
                _kdexpRow["SEND_NM"] = _dtOrderTable.Rows[0]["comp_name"].ToString();

                // If telno1 is empty, the mobile number is used as the main number.
                if (_dtOrderTable.Rows[0]["telno1"].ToString() != "")
                {
                    // Main sender number, taken from the first order row.
                    _kdexpRow["SEND_TEL1"] = _dtOrderTable.Rows[0]["telno1"].ToString();
                }
                else
                {
                    _kdexpRow["SEND_TEL1"] = _dtOrderTable.Rows[0]["hpno"].ToString();
                }

                // SEND_TEL2 is set only when a mobile number exists. Otherwise it stays DBNull and
                // is sent as "".
                if (_dtOrderTable.Rows[0]["hpno"].ToString() != "")           
                {
                    _kdexpRow["SEND_TEL2"] = _dtOrderTable.Rows[0]["hpno"].ToString();
                }
                if ( _kdexpRow["SEND_TEL2"].ToString() == "" )
                {
                    _kdexpRow["SEND_TEL1"] = _kdexpRow["SEND_TEL1"];
                }

                // Sender address fields also come only from the first order row.
                _kdexpRow["SEND_ZIPCODE"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                _kdexpRow["SEND_ADDR1"] = _dtOrderTable.Rows[0]["addr_m"].ToString();
                _kdexpRow["SEND_ADDR2"] = _dtOrderTable.Rows[0]["addr_d"].ToString();

                // Receiver fields come from the box row itself, so each consignment can have its
                // own receiver.
                _kdexpRow["RECV_NM"] = _dtTempRow["consignee_name"].ToString();

                // The receiver's mobile fills both numbers. If it is empty, the receiver numbers
                // stay DBNull, and ToString gives "".
                if (_dtTempRow["consignee_hpno"].ToString() != "")
                {
                    _kdexpRow["RECV_TEL1"] = _dtTempRow["consignee_hpno"].ToString();
                    _kdexpRow["RECV_TEL2"] = _dtTempRow["consignee_hpno"].ToString();
                }
                if (_kdexpRow["RECV_TEL2"].ToString() == "")
                {
                    _kdexpRow["RECV_TEL2"] = _kdexpRow["RECV_TEL1"];
                }
                
                _kdexpRow["RECV_ZIPCODE"] = _dtTempRow["consignee_zipcode"].ToString();
                _kdexpRow["RECV_ADDR1"] = _dtTempRow["consignee_addr_m"].ToString();
                _kdexpRow["RECV_ADDR2"] = _dtTempRow["consignee_addr_d"].ToString();

                // Same value as orderNo: the local key of the box.
                _kdexpRow["CustomerIndexKey"] = _dtTempRow["midx"].ToString();     //고객사에서 보내는 고유키값

                // Left empty, as the service chooses the arrival branch.
                _kdexpRow["RecvBranch"] = DBNull.Value;   //도착지점코드

                // 0 is the normal state in the schema's note.
                _kdexpRow["state"] = 0;

                // Always "" here, because only rows without an invoice number were taken.
                // TransRegBook_Base fills it in from the reply.
                _kdexpRow["INVC_NO"] = _dtTempRow["invoiceno_det_moto"].ToString();

                if (_bSaleYn == true)
                {
                    _kdexpRow["ship_base_type"] = _dtTempRow["ship_base_type"];
                }

                // int.Parse throws if midx is not an integer.
                _kdexpRow["prod_price"] = GetProdEachPrice(int.Parse(_dtTempRow["midx"].ToString()));

                // Rows are added one by one. An exception in a later row leaves _outTable
                // unassigned, because the out value is only given back on return.
                _outTable.Rows.Add(_kdexpRow);
            }

            // True means at least one consignment row was built. It says nothing about
            // registration, which is a separate call per row.
            return true;
        }


        /// <summary>
        /// Returns the total sale price of the items packed in one box, in units of ten thousand
        /// and rounded down. Any failure gives 0.
        /// </summary>
        private static int GetProdEachPrice(int _iMidx)
        {
            // Returned unchanged when the query yields no table or no rows.
            int _iValue = 0;
            string _sSQL = string.Empty;
            DataTable _dtTable = null;

            // Adds price × qty over the sale lines packed into this box.
            _sSQL = "SELECT SUM(a.price * b.qty) AS price FROM sale_d AS a";
            _sSQL = _sSQL + " INNER JOIN";
            _sSQL = _sSQL + " (";
            _sSQL += " SELECT a.midx_sale, a.seq_sale, a.qty";
            _sSQL = _sSQL + " FROM zalletra_box_space_sale_d AS a";
            _sSQL = _sSQL + " WHERE";
            // _iMidx is an int, so the text put into the query is always a plain number.
            _sSQL = _sSQL + " a.midx = " + _iMidx.ToString();
            _sSQL = _sSQL + " ) AS b ON a.midx = b.midx_sale AND a.seq = b.seq_sale";

            // The result table has one row with a price column, even when nothing matched.
            _dtTable = GVar.Db.GetDataTable(_sSQL, true, true);
            if (_dtTable == null)
            {
                return _iValue;
            }
            else
            {
                // When no sale lines match, SUM gives NULL. ToString of DBNull is "", int.Parse
                // throws, and the catch returns 0.
                if(_dtTable.Rows.Count > 0)
                {
                    try
                    {
                        // A sum with a fractional part also makes int.Parse throw, so prices with
                        // decimals give 0.
                        _iValue = int.Parse(_dtTable.Rows[0]["price"].ToString());
                        //1/10000 = 기준은 만원
                        _iValue = (int)Math.Floor(double.Parse(_iValue.ToString()) / 10000);
                    }
                    catch
                    {
                        // Every parse failure is handled quietly by returning 0.
                        _iValue = 0;
                    }
                }
            }

            // The value feeds prod_price, which registration multiplies by PD_CNT.
            return _iValue;
        }

        /// <summary>
        /// The schema shared by the table builder, registration and the caller. Every key that
        /// TransRegBook_Base reads or writes must exist here, or the DataRow indexer throws.
        /// </summary>
        public static DataTable GetKdexpDeliveryEmptyTable()
        {
            // Several numeric columns are typed double. Text assigned to them is converted at
            // assignment, so a non-numeric value throws there.
            DataTable dt = new DataTable
            {
                Columns =
                {
                    new DataColumn("orderNo", typeof(string)),
                    new DataColumn("detail_sno", typeof(string)),            //1.택배 접수 등록 시 detail_sno에 들어감
                    new DataColumn("SendBranch", typeof(string)),
                    new DataColumn("CUST_KEY", typeof(string)),
                    new DataColumn("CompanyIndex", typeof(string)),
                    new DataColumn("DeliveryPayType", typeof(string)),
                    new DataColumn("PD_DELI_PAY", typeof(double)),
                    new DataColumn("PD_INSURANCE_PAY", typeof(double)),
                    new DataColumn("PD_SPECIAL_PAY", typeof(double)),
                    new DataColumn("PD_ISLAND_PAY", typeof(double)),         //도서산간비 추가
                    new DataColumn("PD_NM", typeof(string)),
                    new DataColumn("PD_PACK", typeof(string)),
                    new DataColumn("PD_CNT", typeof(double)),
                    new DataColumn("PD_PRICE", typeof(string)),
                    new DataColumn("PD_WEIGHT", typeof(double)),
                    new DataColumn("PD_VOLUME", typeof(double)),
                    new DataColumn("PD_MEMO", typeof(string)),
                    new DataColumn("SEND_NM", typeof(string)),
                    new DataColumn("SEND_TEL1", typeof(string)),
                    new DataColumn("SEND_TEL2", typeof(string)),
                    new DataColumn("RECV_NM", typeof(string)),
                    new DataColumn("RECV_TEL1", typeof(string)),
                    new DataColumn("RECV_TEL2", typeof(string)),
                    new DataColumn("CustomerIndexKey", typeof(string)),
                    new DataColumn("RecvBranch", typeof(string)),
                    new DataColumn("SEND_ZIPCODE", typeof(string)),
                    new DataColumn("SEND_ADDR1", typeof(string)),
                    new DataColumn("SEND_ADDR2", typeof(string)),
                    new DataColumn("RECV_ZIPCODE", typeof(string)),
                    new DataColumn("RECV_ADDR1", typeof(string)),
                    new DataColumn("RECV_ADDR2", typeof(string)),
                    new DataColumn("detail_sno_temp", typeof(string)),
                    new DataColumn("INVC_NO", typeof(string)),         //2.송장등록 시 사용 : invc_no

                    new DataColumn("takeDt", typeof(string)),          //입고일시
                    new DataColumn("br_str_code", typeof(string)),     //출발지점코드
                    new DataColumn("br_str_nm", typeof(string)),       //출발지점명
                    new DataColumn("br_str_tel", typeof(string)),      //출발지점전화
                    new DataColumn("br_end_code", typeof(string)),     //도착지점코드
                    new DataColumn("br_end_nm", typeof(string)),       //도착지점명칭
                    new DataColumn("br_end_tel", typeof(string)),      //도착지점전화
                    new DataColumn("pd_dosun_pay", typeof(double)),      //운임비
                    new DataColumn("pd_bohum_pay", typeof(double)),      //운송보상비

                    new DataColumn("pd_dock1", typeof(string)),      //출도착 터미널, 노선 , 출발지도크명
                    new DataColumn("pd_dock2", typeof(string)),      //출도착 터미널, 노선 , 도착지도크명
                    new DataColumn("pd_terminal1", typeof(string)),      //출도착 터미널, 노선
                    new DataColumn("pd_terminal2", typeof(string)),      //출도착 터미널, 노선
                    new DataColumn("pd_temp", typeof(string)),      //임시노선번호
                    new DataColumn("state", typeof(int)),      //0:정상, 1:삭제
                    new DataColumn("ship_base_type", typeof(int)),      //1.착지급 2.선지급 3.계약 착지급 4.계약선지급
                    new DataColumn("s_type", typeof(string)),      //현불 / 착불 / 후취 = 1, 2, 3

                    new DataColumn("prod_price", typeof(int)),
                     new DataColumn("outdelitotalpay", typeof(string)),
                    
                     new DataColumn("departbranch", typeof(string))

                }
            };

            // A fresh table on every call. Kdexp_DeliveryTrans_Zalletra_Total takes a further Copy
            // before filling it.
            return dt;
        }

        /// <summary>
        /// 택배 송장 출력
        /// </summary>
        /// <param name="_wnd"></param>
        /// <param name="_dtTable"></param>
        /// <param name="_dtProdTable"></param>
        /// <param name="_dtRealInvoice"></param>
        public static void KdexpInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, DataTable _dtRealInvoice = null)
        {
            // Holds the barcode folder path, which is created below.
            string _sTemp = string.Empty;
            _sTemp = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            byte[] _ImageBytes = null;
            int _iTotalCount = 0;

            //실제 인쇄
            if (GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "1" && GVar.ConfigDB.GetValue("경동택배연동송장", "0") == "1")
            {
                // The logo is taken from the first row of _dtRealInvoice only, so all pages share
                // it. When both settings are "1", _dtRealInvoice must be non-null and have a row.
                string _sLogoimage = _dtRealInvoice.Rows[0]["logoData"].ToString();

                if (_sLogoimage != "")
                {
                    if (_sLogoimage.Contains(","))
                    {
                        // Removes a data-URI prefix such as "data:image/png;base64,".
                        _sLogoimage = _sLogoimage.Substring(_sLogoimage.IndexOf(",") + 1);
                    }

                    // Line breaks and spaces are removed before decoding, since FromBase64String
                    // does not accept embedded spaces.
                    _sLogoimage = _sLogoimage.Replace("\r", "")
                        .Replace("\n", "")
                        .Replace(" ", "");

                    // Converts base64url characters into standard base64 characters.
                    _sLogoimage = _sLogoimage.Replace('-', '+').Replace('_', '/');

                    // Restores stripped padding. Example: a length of 10 (10 % 4 = 2) gets "==". A
                    // length where the remainder is 1 is not valid base64, and FromBase64String
                    // throws.
                    switch (_sLogoimage.Length % 4)
                    {
                        // Remainder 0 needs no padding. Remainder 1 is left alone and fails in the
                        // decode below.
                        case 2: _sLogoimage += "=="; break;
                        case 3: _sLogoimage += "=";  break;
                            // 4인 경우는 패딩 불필요
                    }

                    // Invalid base64 throws FormatException here. There is no catch around it, so
                    // the print job stops before any page is drawn.
                    _ImageBytes = Convert.FromBase64String(_sLogoimage);
                }
            }

            try
            {
                // Creating a folder that already exists does nothing. A failure is only written to
                // the console, and printing goes on.
                var _di = new DirectoryInfo(_sTemp);
                _di.Create();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // One page per box. The sum of c_count sets the page count. A table with no rows gives
            // an empty sum, and int.Parse throws.
            _iTotalCount = int.Parse(_dtTable.Compute("SUM(c_count)", string.Empty).ToString());

            // The page count must be set before InitializeDocument, which the page loop below
            // depends on.
            _wnd.m_PageCount = _iTotalCount;
            _wnd.InitializeDocument();
            
            int i = 0;
            int iPageIndex = 0;         //출력되는 페이지 순번

            int iCount = 0;             //출력될 인쇄갯수
            double dTotalCnt = 0;

            // Rows are printed in table order. Each row's c_count decides how many consecutive
            // pages it takes.
            for (i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow _nRow = _dtTable.Rows[i];

                // Parsed as double, so "2" prints two pages. Empty text throws here.
                dTotalCnt = double.Parse(_nRow["c_count"].ToString());
                iCount = 0;

                // The count passed on is 1-based. Box 1 prints the full label, and every later box
                // prints the item-list page instead.
                for (iCount = 0; iCount < dTotalCnt; iCount++)
                {
                    // The canvas is cleared for each page, so nothing drawn for one page carries
                    // over to the next.
                    _wnd.pageCanvas.Children.Clear();

                    // Selects the target page before drawing. The index runs across all rows, not
                    // per row.
                    _wnd.Document.CurrentPageIndex = iPageIndex;
                    var pageSettings = _wnd.Document.CurrentPage;

                    // "0" selects the landscape layout. Any other value selects the portrait
                    // layout, which needs _dtRealInvoice.
                    if (GVar.ConfigDB.GetValue("경동택배연동송장", "0") == "0")
                    {
                        PrintKdexpInvoice(_wnd, _nRow, _dtProdTable, (iCount + 1), dTotalCnt);
                    }
                    else
                    {
                        PrintKdexpInvoice_Len(_wnd, _nRow, _dtProdTable, _dtRealInvoice, _ImageBytes, (iCount + 1), dTotalCnt);
                    }

                    // Draws the page that the print method just filled.
                    _wnd.DrawPage();
                    // Example: two rows with c_count 2 and 3 use pages 0 and 1, then 2, 3 and 4.
                    iPageIndex++;
                }
            }
        }

        /// <summary>
        /// Draws one landscape page. The first box gets the full address label, with the sender on
        /// the left and the receiver on the right. Later boxes get the barcode and the item list.
        /// </summary>
        private static void PrintKdexpInvoice(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, int _iCnt, double _dTotalCnt)
        {
            // _sResult and _sResult2 are reused for each text block, so each one is reset before
            // it is built.
            string _sResult = string.Empty;
            string _sResult2 = string.Empty;
            string _sTemp = string.Empty;
            string _sBarCode = string.Empty;
            DataTable dt = null;
            DevExpress.XtraReports.UI.XtraReport xRep = null;
            string _stempStr = string.Empty;
            int _iDockValue = 0;
            double _dLeftMargin = 0;
            double _dUpMargin = 0;
            double _dWidth = 0;
            double _dTotalCount = 0;

            // Extra width, in layout units, for the two supported PrintControl values. Any other
            // value adds nothing.
            if (Settings.Default.PrintControl == 96)
            {
                _dWidth = 7;
            }
            else if (Settings.Default.PrintControl == 100)
            {
                _dWidth = 4;
            }

            // One font name is used for every text block on this label.
            string _sFontName_Light = "HY견고딕";
            System.Windows.Media.Color _Color = System.Windows.Media.Colors.Black;
            // The user margins shift every block's position, and _dWidth widens most blocks.
            _dLeftMargin += GMod.ConvertToDouble(Settings.Default.Printer_Kdexp_LeftMargin);
            _dUpMargin += GMod.ConvertToDouble(Settings.Default.Printer_Kdexp_UpMargin);

            // The barcode report is exported as a 300 dpi PNG and then drawn as an image on the
            // page.
            DevExpress.XtraPrinting.ImageExportOptions op = new DevExpress.XtraPrinting.ImageExportOptions();
            op.Format = System.Drawing.Imaging.ImageFormat.Png;
            op.Resolution = 300;        //300

            //송장번호
            _sTemp = _nRow["invc_no"].ToString();

            // Holds the formatted time text with the charge appended.
            string _stakeDt = string.Empty;

            string _sOutDeliTotalPay = string.Empty;
            string _sDepartBranch = string.Empty;
            // Empty when the registration reply had no outDeliTotalPay, which switches the header
            // to the computed charge.
            _sOutDeliTotalPay = _nRow["outdelitotalpay"].ToString();
            _sDepartBranch = _nRow["departbranch"].ToString();

            // One row whose value is the invoice number, used as the data for the barcode report.
            // Quotes are doubled so the number can sit inside the SQL literal.
            dt = GVar.Db.GetDataTable("SELECT 1 as num, '" + _sTemp.Replace("'", "''") + "' as name_1, '" + _sTemp.Replace("'", "''") + "' as pce_bcode_1 FROM dual", true, false);
            
            // Only the first box of an invoice gets the address label. The method returns at the
            // end of that block, so the item-list part below applies only to the later boxes.
            if (_iCnt == 1)
            {
                // The QR code encodes the invoice number at the highest error-correction level.
                var _writer = new BarcodeWriter();
                _writer.Format = ZXing.BarcodeFormat.QR_CODE;
                _writer.Options = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Width = 300,
                    Height = 300,
                    Margin = 0,
                    ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H,
                };

                // The QR image is drawn in the right column near the top.
                var _QRImage = _writer.Write(_sTemp);

                // Left column, first block. Everything from here down describes the sending side.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 3 + _dUpMargin, 78 + _dWidth, 4, "발송영업소", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // Throws unless takeDt is exactly "yyyy-MM-dd HH:mm:ss", which is the format
                // TransRegBook_Base writes.
                System.DateTime _td = System.DateTime.ParseExact(_nRow["takeDt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                // The format leaves the bracket open on purpose. Example: time 09:05 and total
                // text 4000 give "... (09.05.4000)".
                _stakeDt = _td.ToString("yyyy.MM.dd (HH.mm");
                double _dShipCharge = 0;
                // shipcharge and pd_island_pay must both be numeric in the printed row. Empty text
                // throws here.
                _dShipCharge = double.Parse(_nRow["shipcharge"].ToString()) + double.Parse(_nRow["pd_island_pay"].ToString());
                if (_sOutDeliTotalPay == "")
                {
                    _stakeDt = _stakeDt + "." + FormatCurrency(_dShipCharge) + ")";
                }
                else
                {
                    _stakeDt = _stakeDt + "." + _sOutDeliTotalPay + ")";
                }
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 7 + _dUpMargin, 78 + _dWidth, 5, _stakeDt, _Color, 16, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // Departure branch name and telephone come from the br_str columns written during
                // registration.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 12 + _dUpMargin, 78 + _dWidth, 5, _nRow["br_str_nm"].ToString(), _Color, 16, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 17 + _dUpMargin, 78 + _dWidth, 4, _nRow["br_str_tel"].ToString(), _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                // The sender name is masked to its first and last characters before printing.
                _sResult = _nRow["sndCustNm"].ToString();
                _sResult = MaskString(_sResult);
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 21 + _dUpMargin, 78 + _dWidth, 5, _sResult, _Color, 16, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                // Both numbers, when present, appear masked in parentheses, separated by three
                // spaces.
                if (_nRow["sndTelNo"].ToString() != "")
                {
                    _sResult = "(" + MaskPhoneNumber(_nRow["sndTelNo"].ToString()) + ")";
                }
                if (_nRow["sndHandNo"].ToString() != "")
                {
                    if (_sResult == "")
                    {
                        _sResult = "(" + MaskPhoneNumber(_nRow["sndHandNo"].ToString()) + ")";
                    }
                    else
                    {
                        _sResult = _sResult + "   (" + MaskPhoneNumber(_nRow["sndHandNo"].ToString()) + ")";
                    }
                }
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 26 + _dUpMargin, 78 + _dWidth, 4, _sResult, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                // The zip code in parentheses is put in front of the first address line.
                _sResult = "(" + _nRow["sndZipCd"].ToString() + ")" + _nRow["sndCustAddr1"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 30 + _dUpMargin, 78 + _dWidth, 4, _sResult, _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                _sResult = _nRow["sndCustAddr2"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 34 + _dUpMargin, 78 + _dWidth, 4, _sResult, _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                // The invoice number printed as a plain text line in the sender block.
                _sResult = "S/N " + _nRow["invc_no"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 38 + _dUpMargin, 78 + _dWidth, 5, _sResult, _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // A thin separator line, 0.3 units high, under the sender block.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 44 + _dUpMargin, 78 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));

                // goodsNm is the item name printed for the whole consignment.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 45 + _dUpMargin, 70 + _dWidth, 5, _nRow["goodsNm"].ToString(), _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                _sResult2 = string.Empty;
                // _iCnt is always 1 in this branch, so this reads "총 1 개 1 - 1".
                _sResult2 = "총 " + _iCnt.ToString() + " 개 " + _iCnt.ToString() + " - " + _iCnt.ToString();
                // The freight code in parentheses comes before the box count text.
                _sResult = "(" + _nRow["freightcode"].ToString() + ") " + _sResult2 + " / 박스";
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 50 + _dUpMargin, 78 + _dWidth, 5, _sResult, _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The departure rank from registration, printed at a large size beside the item
                // line.
                _wnd.Document.AddBorder(_wnd.Border(78 + _dLeftMargin, 47 + _dUpMargin, 3 + _dWidth, 8, _sDepartBranch, _Color, 30, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 58 + _dUpMargin, 78 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));

                // The departure dock name, in large text across the lower left.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 55 + _dUpMargin, 78 + _dWidth, 18, _nRow["pd_dock1"].ToString(), _Color, 30, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 1, 2, "0", false, false, false, false, null));

                // The report takes the one-row table above, whose barcode column holds the invoice
                // number.
                xRep = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(dt, 5);

                using (var stream = new System.IO.MemoryStream())
                {
                    xRep.ExportToImage(stream, op);         // convert the report to Image

                    var image = new Bitmap(stream);

                    // The barcode image sits at the bottom left, with the invoice number printed
                    // under it.
                    _wnd.Document.AddBorder(_wnd.Border(10 + _dLeftMargin, 77 + _dUpMargin, 65 + _dWidth, 10, _sBarCode, _Color, 25, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 1, "0", false, false, false, false, image));
                }

                _wnd.Document.AddBorder(_wnd.Border(10 + _dLeftMargin, 87 + _dUpMargin, 65 + _dWidth, 5, _sTemp, _Color, 14, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // Right column, which shows arrival branch and receiver details.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 3 + _dUpMargin, 60 + _dWidth, 4, "도착영업소", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 7 + _dUpMargin, 60 + _dWidth, 5, _nRow["br_end_nm"].ToString(), _Color, 20, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // The delivery driver value from pd_temp, shown large in the top right.
                _wnd.Document.AddBorder(_wnd.Border(135 + _dWidth + _dLeftMargin, 3 + _dUpMargin, 25 + _dWidth, 12, _nRow["pd_temp"].ToString(), _Color, 25, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(149 + _dWidth + _dLeftMargin, 13 + _dUpMargin, 12 + _dWidth, 12, _stempStr, _Color, 20, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, _QRImage));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 12 + _dUpMargin, 75 + _dWidth, 4, _nRow["br_end_tel"].ToString(), _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 16 + _dUpMargin, 75 + _dWidth, 4, "받는고객명", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // The receiver name is masked the same way as the sender name.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 20 + _dUpMargin, 58 + _dWidth, 5, MaskString(_nRow["rcvCustNm"].ToString()), _Color, 16, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                if (_nRow["rcvTelNo"].ToString() != "")
                {
                    _sResult = "(" + MaskPhoneNumber(_nRow["rcvTelNo"].ToString()) + ")";
                }
                if (_nRow["rcvHandNo"].ToString() != "")
                {
                    if (_sResult == "")
                    {
                        _sResult = "(" + MaskPhoneNumber(_nRow["rcvHandNo"].ToString()) + ")";
                    }
                    else
                    {
                        _sResult = _sResult + "   (" + MaskPhoneNumber(_nRow["rcvHandNo"].ToString()) + ")";
                    }
                }
                // Receiver phones use the same masking and spacing as the sender phones.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 25 + _dUpMargin, 75 + _dWidth, 4, _sResult, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _sResult = string.Empty;
                _sResult2 = string.Empty;
                _sResult = "(" + _nRow["rcvZipCd"].ToString() + ")" + _nRow["rcvCustAddr1"].ToString();
                _sResult2 = _nRow["rcvCustAddr2"].ToString();
                // The receiver address spans two wide blocks, with zip and main address first and
                // the detail line second.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 29 + _dUpMargin, 115 + _dWidth, 8, _sResult, _Color, 18, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0.7, 1.2, "0", false, false, false, true, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 37 + _dUpMargin, 115 + _dWidth, 8, _sResult2, _Color, 18, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0.7, 1.2, "0", false, false, false, true, null));

                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 48 + _dUpMargin, 78 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));
                // Free-text remarks from the printed row, placed between two separator lines.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 49 + _dUpMargin, 78 + _dWidth, 8, _nRow["remarks"].ToString(), _Color, 12, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 58 + _dUpMargin, 78 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 55 + _dUpMargin, 78 + _dWidth, 18, _nRow["pd_dock2"].ToString(), _Color, 30, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 1, 2, "0", false, false, false, false, null));

                // Fixed contact texts printed at the bottom right.
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 77 + _dUpMargin, 27 + _dWidth, 4, "고객센터:1899-5368", _Color, 9, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dWidth + _dLeftMargin, 81 + _dUpMargin, 27 + _dWidth, 4, "https://kdexp.com/", _Color, 9, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                //도착 터미널 표시
                _iDockValue = GetDock_Type(_nRow["pd_terminal1"].ToString());

                // Cases 2 to 6 draw two bars that end at 90 and leave a gap that moves lower as
                // the case number rises. Case 1 is one bar from 18 to 90, case 7 one bar from 5.5
                // to 78, and 0 draws nothing.
                switch (_iDockValue)
                {
                    case 1:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 18 + _dUpMargin, 11.5 + _dWidth, 72, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 2:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 10, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 30.5 + _dUpMargin, 11.5 + _dWidth, 59.5, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 3:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 22.5, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 43 + _dUpMargin, 11.5 + _dWidth, 47, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 4:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 35, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 55 + _dUpMargin, 11.5 + _dWidth, 35, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 5:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 47.5, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 68 + _dUpMargin, 11.5 + _dWidth, 22, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 6:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 59.5, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 80 + _dUpMargin, 11.5 + _dWidth, 10, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    case 7:
                        _wnd.Document.AddBorder(_wnd.Border(170 + _dWidth + _dLeftMargin, 5.5 + _dUpMargin, 11.5 + _dWidth, 72.5, "", _Color, 10, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, false, true, false, null));
                        break;
                    default:
                        break;
                }

                // The first box's label ends here. The item-list layout below runs only for later
                // boxes.
                return;
            }

            // Later boxes print a heading, the barcode and one line per packed item, without
            // address details.
            _wnd.Document.AddBorder(_wnd.Border(10 + _dLeftMargin, 7 + _dUpMargin, 65 + _dWidth, 10, "※ 상 품 내 역 ※ ", _Color, 20, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));


            // The same invoice barcode as on the first page, placed at the top right.
            xRep = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(dt, 5);

            using (var stream = new System.IO.MemoryStream())
            {
                xRep.ExportToImage(stream, op);         // convert the report to Image

                var image = new Bitmap(stream);

                _wnd.Document.AddBorder(_wnd.Border(85 + _dLeftMargin, 7 + _dUpMargin, 65 + _dWidth, 10, _sBarCode, _Color, 25, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 1, "0", false, false, false, false, image));
                _wnd.Document.AddBorder(_wnd.Border(85 + _dLeftMargin, 17 + _dUpMargin, 65 + _dWidth, 5, _sTemp, _Color, 14, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // The item list starts 5 units below the invoice text.
                _dTotalCount = 17 + _dUpMargin;
            }

            // First item line, 5 units under the invoice text.
            _dTotalCount += 5;

            // Items are matched to the label by invoice number.
            DataRow[] _dr = _dtProdTable.Select(" invoiceno_det_moto = '" + _nRow["invc_no"].ToString() + "'");
            // No matching items means the page holds only the heading and barcode.
            if (_dr.Length > 0)
            {
                for (int _i = 0; _i < _dr.Length; _i++)
                {
                    // The setting picks the bracketed prefix, load place or product code, so the
                    // chosen column must exist in _dtProdTable.
                    if (GVar.ConfigDB.AddonZalletra563Yn == true)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, _dTotalCount, 170 + _dWidth, 5, "[" + _dr[_i]["loadplace"].ToString() + "]" + _dr[_i]["pname"].ToString() + " (" + _dr[_i]["pnorm"].ToString() + ") : " + _dr[_i]["qty"].ToString() + "개", _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, _dTotalCount, 170 + _dWidth, 5, "[" + _dr[_i]["pcode2"].ToString() + "]" + _dr[_i]["pname"].ToString() + " (" + _dr[_i]["pnorm"].ToString() + ") : " + _dr[_i]["qty"].ToString() + "개", _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    // Each item line moves the next one down by 5 units. Nothing limits how many
                    // lines are drawn on one page.
                    _dTotalCount += 5;
                }
            }
        }


        /// <summary>
        /// https://stackoverflow.com/questions/27174370/converting-bitmapsource-to-bitmap
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap ToGdiBitmap(this System.Windows.Media.Imaging.BitmapSource source)
        {
            // The PNG round trip, and the copy at 1841, give a Bitmap that no longer depends on
            // the closed stream.
            if (source == null)
                return null;

            // Encodes the source to PNG in memory so GDI+ can read it as a normal image stream.
            using (MemoryStream stream = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(stream);
                // Save leaves the position at the end of the stream. Without this rewind, the
                // Bitmap constructor would read nothing.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                // The temporary bitmap is tied to the stream and is disposed when the block ends.
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(stream))
                {
                    // The copy keeps the pixels in its own memory, so the caller can use it after
                    // the stream is disposed.
                    return new System.Drawing.Bitmap(bitmap);
                }
            }
        }

        /// <summary>
        /// Draws one portrait page. Most label data comes from the service row whose code matches
        /// invc_no. takeDt, goodsNm, branch name and telephone, and rank come from the printed row.
        /// </summary>
        private static void PrintKdexpInvoice_Len(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, DataTable _dtRealInvoice, byte[] imageBytes, int _iCnt, double _dTotalCnt)
        {
            string _sResult = string.Empty;
            string _sResult2 = string.Empty;
            string _sTemp = string.Empty;
            DataTable dt = null;
            DevExpress.XtraReports.UI.XtraReport xRep = null;
            string _stempStr = string.Empty;
            string _stempStr2 = string.Empty;
            double _dLeftMargin = 0;
            double _dUpMargin = 0;
            double _dWidth = 0;
            double _dTotalCount = 0;

            // No matching row in the service data means nothing is drawn for this page.
            DataRow[] _dr = _dtRealInvoice.Select(" code = '" + _nRow["invc_no"].ToString() + "'");
            
            // With no matching row, the page stays blank, but the caller still draws it and counts
            // it.
            if (_dr.Length == 0)
            {
                return;
            }

            string _sReserveDay = string.Empty;
            string _sDepartureDay = string.Empty;
            string _sMemo = string.Empty;
            string _sUrl = string.Empty;
            string _sTelno2 = string.Empty;
            string _sDisplayName = string.Empty;

            string _sPay = string.Empty;
            string _sWrap = string.Empty;
            string _sDepartureNosun = string.Empty;
            string _sArrivalNosun = string.Empty;
            string _sDriverForDelivery = string.Empty;

            string _sSize = string.Empty;
            string _sWeight = string.Empty;
            string _sSettlementAMT = string.Empty;
            string _sWayType = string.Empty;
            string _sDepName = string.Empty;
            string _sArrName = string.Empty;

            string _sSenderNm = string.Empty;
            string _sSenderTel = string.Empty;
            string _sSenderTelNo = string.Empty;
            string _sSenderZipCode = string.Empty;
            string _sSenderAddress = string.Empty;
            string _sSenderAddressDetail = string.Empty;

            string _sReciverNm = string.Empty;
            string _sReciverTel = string.Empty;
            string _sReciverTelNo = string.Empty;
            string _sReciverZipCode = string.Empty;
            string _sReciverAddress = string.Empty;
            string _sReciverAddressDetail = string.Empty;

            // Only the first match is used, even when the service table holds several rows with
            // the same code.
            _sReserveDay = _dr[0]["reserveDay"].ToString();
            _sDepartureDay = _dr[0]["departureDay"].ToString();

            // memo1 and memo2 are joined without a separator.
            _sMemo = _dr[0]["memo1"].ToString();
            _sMemo = _sMemo + _dr[0]["memo2"].ToString();
            
            _sUrl = _dr[0]["url"].ToString();
            _sTelno2 = _dr[0]["telNo"].ToString();
            _sDisplayName = _dr[0]["displayName"].ToString();

            _sPay = _dr[0]["pay"].ToString();
            _sWrap = _dr[0]["wrap"].ToString();
            _sDepartureNosun = _dr[0]["departureNosun"].ToString();
            _sArrivalNosun = _dr[0]["arrivalNosun"].ToString();
            _sDriverForDelivery = _dr[0]["driverForDelivery"].ToString();

            // Dimensions are zero-padded to four digits. Example: 30 gives W0030.
            _sSize = "W" + int.Parse(_dr[0]["width"].ToString()).ToString("D4");
            _sSize = _sSize + " * L" + int.Parse(_dr[0]["vertical"].ToString()).ToString("D4");
            _sSize = _sSize + " * H" + int.Parse(_dr[0]["height"].ToString()).ToString("D4");
            // Weight is also written with a W prefix and padded to four digits, so 12 gives W0012.
            _sWeight = "W" + int.Parse(_dr[0]["weight"].ToString()).ToString("D4");
            // The settlement text starts with the delivery fare, and the other fares follow in the
            // fixed order.
            _sSettlementAMT = _dr[0]["outDeliPay"].ToString();
            // The amounts are joined in a fixed order: delivery, dosun, etc, discount, other.
            // Example: "(3000-0-0-0-0)".
            _sSettlementAMT = _sSettlementAMT + "-" + _dr[0]["outDosunPay"].ToString();
            _sSettlementAMT = _sSettlementAMT + "-" + _dr[0]["outEtcPay"].ToString();
            _sSettlementAMT = _sSettlementAMT + "-" + _dr[0]["outDiscPay"].ToString();
            _sSettlementAMT = _sSettlementAMT + "-" + _dr[0]["outOtherPay"].ToString();
            _sSettlementAMT = "(" + _sSettlementAMT + ")";

            // The arrival region is added only when present. Example: "(A-B)" or "(A)".
            _sWayType = _dr[0]["dep_region"].ToString();
            if (_dr[0]["arr_region"].ToString() != "")
            {
                _sWayType = _sWayType + "-" + _dr[0]["arr_region"].ToString();
            }
            _sWayType = " (" + _sWayType + ")";

            // Departure and arrival branch names from the service row. Only the arrival name is
            // printed below.
            _sDepName = _dr[0]["dep_name"].ToString();
            _sArrName = _dr[0]["arr_name"].ToString();

            _sSenderNm = _dr[0]["s_name"].ToString();
            _sSenderTel = _dr[0]["s_telNo"].ToString();
            _sSenderTelNo = _dr[0]["s_etcTelNo"].ToString();
            _sSenderZipCode = _dr[0]["s_zipCode"].ToString();
            _sSenderAddress = _dr[0]["s_address"].ToString();
            _sSenderAddressDetail = _dr[0]["s_addressDetail"].ToString();

            _sReciverNm = _dr[0]["r_name"].ToString();
            _sReciverTel = _dr[0]["r_telNo"].ToString();
            _sReciverTelNo = _dr[0]["r_etcTelNo"].ToString();
            _sReciverZipCode = _dr[0]["r_zipCode"].ToString();
            _sReciverAddress = _dr[0]["r_address"].ToString();
            _sReciverAddressDetail = _dr[0]["r_addressDetail"].ToString();

            // Same widening as the landscape layout, so both layouts respond to the same setting.
            if (Settings.Default.PrintControl == 96)
            {
                _dWidth = 7;
            }
            else if (Settings.Default.PrintControl == 100)
            {
                _dWidth = 4;
            }

            string _sFontName_Light = "HY견고딕";
            System.Windows.Media.Color _Color = System.Windows.Media.Colors.Black;
            _dLeftMargin += GMod.ConvertToDouble(Settings.Default.Printer_Kdexp_LeftMargin);
            _dUpMargin += GMod.ConvertToDouble(Settings.Default.Printer_Kdexp_UpMargin);

            DevExpress.XtraPrinting.ImageExportOptions op = new DevExpress.XtraPrinting.ImageExportOptions();
            op.Format = System.Drawing.Imaging.ImageFormat.Png;
            op.Resolution = 300;        //300

            //송장번호
            _sTemp = _nRow["invc_no"].ToString();

            string _stakeDt = string.Empty;
            string _stakeDt1 = string.Empty;

            string _sOutDeliTotalPay = string.Empty;
            string _sDepartBranch = string.Empty;
            _sOutDeliTotalPay = _nRow["outdelitotalpay"].ToString();
            _sDepartBranch = _nRow["departbranch"].ToString();

            // One-row table for the barcode report, with quotes doubled the same way as in the
            // landscape layout.
            dt = GVar.Db.GetDataTable("SELECT 1 as num, '" + _sTemp.Replace("'", "''") + "' as name_1, '" + _sTemp.Replace("'", "''") + "' as pce_bcode_1 FROM dual", true, false);

            // As in landscape, only the first box gets the full label, and the method returns at
            // the end of this block.
            if (_iCnt == 1)
            {
                var _writer = new BarcodeWriter();
                _writer.Format = ZXing.BarcodeFormat.QR_CODE;
                _writer.Options = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Width = 300,
                    Height = 300,
                    Margin = 0,
                    ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H,
                };

                var _QRImage = _writer.Write(_sTemp);

                // The logo is drawn only when KdexpInvoicePrint decoded one.
                if (imageBytes != null)
                {
                    using (var _ms = new MemoryStream(imageBytes))
                    {
                        var _img = new Bitmap(_ms);

                        _wnd.Document.AddBorder(_wnd.Border(27 + _dLeftMargin, 3 + _dUpMargin, 40 + _dWidth, 6, _sResult, _Color, 25, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, _img));
                    }
                }

                //문자열 변환
                System.DateTime _td = System.DateTime.ParseExact(_nRow["takeDt"].ToString(), "yyyy-MM-dd HH:mm:ss", null);
                // The top line shows the departure day, two spaces, then the carrier display name.
                _stakeDt = _sDepartureDay + "  " + _sDisplayName;
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 12 + _dUpMargin, 50 + _dWidth, 5, _stakeDt, _Color, 16, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The QR code appears twice on the portrait label: here near the top, and again
                // beside the invoice number lower down.
                _wnd.Document.AddBorder(_wnd.Border(80 + _dLeftMargin, 11 + _dUpMargin, 8 + _dWidth, 10, _sResult, _Color, 20, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, _QRImage));

                // The departure route name in large text, then the arrival route name in a taller
                // block below it.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 21 + _dUpMargin, 88 + _dWidth, 8, _sDepartureNosun, _Color, 30, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 1, 1.8, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 32 + _dUpMargin, 130 + _dWidth, 18, _sArrivalNosun, _Color, 28, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0.7, 1.8, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 55 + _dUpMargin, 88 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));

                // The arrival branch name from the service row heads the receiver block.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 57 + _dUpMargin, 88 + _dWidth, 5, _sArrName, _Color, 20, TextAlignment.Left, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 63 + _dUpMargin, 17 + _dWidth, 5, "받는분", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(30 + _dLeftMargin, 63 + _dUpMargin, 61 + _dWidth, 5, _sReciverNm, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 69 + _dUpMargin, 17 + _dWidth, 5, "전화번호", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _stempStr = string.Empty;
                // Both receiver numbers are shown unmasked, joined by " / " when both exist.
                if (_sReciverTel != "")
                {
                    _stempStr = _sReciverTel;
                }
                if (_sReciverTelNo != "")
                {
                    if (_stempStr == "")
                    {
                        _stempStr = _sReciverTelNo;
                    }
                    else
                    {
                        _stempStr = _stempStr + " / " + _sReciverTelNo;
                    }
                }

                _wnd.Document.AddBorder(_wnd.Border(30 + _dLeftMargin, 69 + _dUpMargin, 61 + _dWidth, 5, _stempStr, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The zip code is part of the field label, and the address and its detail share
                // one wrapping block.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 75 + _dUpMargin, 17 + _dWidth, 5, "주소(" + _sReciverZipCode + ")", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _stempStr = string.Empty;
                _stempStr2 = string.Empty;
                _stempStr = _sReciverAddress;
                _stempStr2 = _sReciverAddressDetail;
                // The detail part is added after one space only when it is not empty.
                if (_stempStr2 != "")
                {
                    _stempStr = _stempStr + " " + _stempStr2;
                }
                _wnd.Document.AddBorder(_wnd.Border(30 + _dLeftMargin, 75 + _dUpMargin, 61 + _dWidth, 20, _stempStr, _Color, 15, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, null));


                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 95 + _dUpMargin, 88 + _dWidth, 0.3, "", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", true, true, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 97 + _dUpMargin, 8 + _dWidth, 10, _sResult, _Color, 20, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, _QRImage));
                _wnd.Document.AddBorder(_wnd.Border(20 + _dLeftMargin, 97 + _dUpMargin, 17 + _dWidth, 5, "NO", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _stempStr = string.Empty;
                _stempStr = _nRow["invc_no"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(32 + _dLeftMargin, 97 + _dUpMargin, 28 + _dWidth, 5, _stempStr, _Color, 13, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The delivery driver value in bold, aligned right beside the invoice number.
                _wnd.Document.AddBorder(_wnd.Border(60 + _dLeftMargin, 97 + _dUpMargin, 28 + _dWidth, 16, _sDriverForDelivery, _Color, 18, TextAlignment.Right, true, false, false, false, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, null));

                // The departure rank from registration, printed large at the left.
                _wnd.Document.AddBorder(_wnd.Border(5 + _dLeftMargin, 111 + _dUpMargin, 6 + _dWidth, 10, _sDepartBranch, _Color, 30, TextAlignment.Right, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 1, 1.5, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(20 + _dLeftMargin, 107 + _dUpMargin, 10 + _dWidth, 5, "품명", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(32 + _dLeftMargin, 107 + _dUpMargin, 56 + _dWidth, 10, _nRow["goodsNm"].ToString(), _Color, 15, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(20 + _dLeftMargin, 121 + _dUpMargin, 10 + _dWidth, 5, "포장", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(32 + _dLeftMargin, 121 + _dUpMargin, 56 + _dWidth, 5, _sWrap, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The pay type text, with the joined fare amounts next to it.
                _wnd.Document.AddBorder(_wnd.Border(20 + _dLeftMargin, 128 + _dUpMargin, 10 + _dWidth, 5, _sPay, _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(32 + _dLeftMargin, 128 + _dUpMargin, 56 + _dWidth, 5, _sSettlementAMT, _Color, 12, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 135 + _dUpMargin, 10 + _dWidth, 5, "부피", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // The padded size string, followed by the padded weight on the same line.
                _wnd.Document.AddBorder(_wnd.Border(15 + _dLeftMargin, 135 + _dUpMargin, 40 + _dWidth, 5, _sSize, _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(70 + _dLeftMargin, 135 + _dUpMargin, 10 + _dWidth, 5, "중량", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(80 + _dLeftMargin, 135 + _dUpMargin, 10 + _dWidth, 5, _sWeight, _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 142 + _dUpMargin, 10 + _dWidth, 5, "메모", _Color, 14, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _stempStr = string.Empty;
                _stempStr = _sMemo;
                // The joined memo text wraps in a block 14 units high.
                _wnd.Document.AddBorder(_wnd.Border(15 + _dLeftMargin, 142 + _dUpMargin, 73 + _dWidth, 14, _stempStr, _Color, 14, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 0, "0", false, false, false, false, null));

                xRep = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(dt, 5);

                using (var stream = new System.IO.MemoryStream())
                {
                    xRep.ExportToImage(stream, op);         // convert the report to Image

                    var image = new Bitmap(stream);

                    // The barcode image of the invoice number, near the bottom of the label.
                    _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 158 + _dUpMargin, 55 + _dWidth, 10, _sResult, _Color, 25, TextAlignment.Left, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 1, "0", false, false, false, false, image));
                }

                // The pay type again, large and aligned right beside the barcode.
                _wnd.Document.AddBorder(_wnd.Border(65 + _dLeftMargin, 157 + _dUpMargin, 23 + _dWidth, 26, _sPay, _Color, 20, TextAlignment.Right, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Top, 1.2, 2, "0", false, false, false, false, null));

                _sResult = string.Empty;
                // Departure branch name and telephone come from the printed row, not from the
                // service row.
                _sResult = _nRow["br_str_nm"].ToString() + "  (" + _nRow["br_str_tel"].ToString() + ")";
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 169 + _dUpMargin, 88 + _dWidth, 5, _sResult, _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 174 + _dUpMargin, 17 + _dWidth, 5, "보내는분", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _sResult = string.Empty;
                _sResult = _sSenderNm;
                _wnd.Document.AddBorder(_wnd.Border(30 + _dLeftMargin, 174 + _dUpMargin, 61 + _dWidth, 5, _sResult, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 179 + _dUpMargin, 17 + _dWidth, 5, "전화번호", _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _sResult = string.Empty;
                // Sender numbers are also unmasked, joined by " / " when both exist.
                if (_sSenderTel != "")
                {
                    _sResult = _sSenderTel;
                }
                if (_sSenderTelNo != "")
                {
                    if (_sResult == "")
                    {
                        _sResult = _sSenderTelNo;
                    }
                    else
                    {
                        _sResult = _sResult + " / " + _sSenderTelNo;
                    }
                }

                _wnd.Document.AddBorder(_wnd.Border(30 + _dLeftMargin, 179 + _dUpMargin, 61 + _dWidth, 5, _sResult, _Color, 15, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The print date is always today, whatever the registration date.
                _stakeDt1 = "(라벨 출력일 : " + DateTime.Today.ToString("yyyy.MM.dd") + ") (발송 접수일 : " + _sDepartureDay + ")";
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 185 + _dUpMargin, 88 + _dWidth, 4, _stakeDt1, _Color, 10, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // The address and contact telephone come from the corp block of the service reply.
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 190 + _dUpMargin, 27 + _dWidth, 4, _sUrl, _Color, 12, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(60 + _dLeftMargin, 190 + _dUpMargin, 27 + _dWidth, 4, "고객센터:" + _sTelno2, _Color, 12, TextAlignment.Left, false, false, false, true, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // Pages after the first take the item-list layout below.
                return;
            }

            // Heading for the item-list page, aligned to the narrower portrait width.
            _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 7 + _dUpMargin, 78 + _dWidth, 10, "※ 상 품 내 역 ※ ", _Color, 20, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));


            xRep = new J3Main.BaseClasses.Report.BarCodePrint_Receipt(dt, 5);

            using (var stream = new System.IO.MemoryStream())
            {
                xRep.ExportToImage(stream, op);         // convert the report to Image

                var image = new Bitmap(stream);

                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 18 + _dUpMargin, 78 + _dWidth, 10, _sResult, _Color, 25, TextAlignment.Center, false, true, false, true, true, _sFontName_Light, VerticalAlignment.Top, 0, 1, "0", false, false, false, false, image));
                _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, 28 + _dUpMargin, 78 + _dWidth, 5, _sTemp, _Color, 14, TextAlignment.Center, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // Records where the invoice text ends, so the item lines can be placed below it.
                _dTotalCount = 28 + _dUpMargin;
            }

            // The item list starts 10 units below the invoice text.
            _dTotalCount += 10;

            // Items are matched by invoice number, the same way as in the landscape layout.
            DataRow[] _dr2 = _dtProdTable.Select(" invoiceno_det_moto = '" + _nRow["invc_no"].ToString() + "'");
            if (_dr2.Length > 0)
            {
                for (int _i = 0; _i < _dr2.Length; _i++)
                {
                    // Same prefix choice as the landscape item list: load place or product code.
                    if (GVar.ConfigDB.AddonZalletra563Yn == true)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, _dTotalCount, 170 + _dWidth, 5, "[" + _dr2[_i]["loadplace"].ToString() + "]" + _dr2[_i]["pname"].ToString() + " (" + _dr2[_i]["pnorm"].ToString() + ") : " + _dr2[_i]["qty"].ToString() + "개", _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(3 + _dLeftMargin, _dTotalCount, 170 + _dWidth, 5, "[" + _dr2[_i]["pcode2"].ToString() + "]" + _dr2[_i]["pname"].ToString() + " (" + _dr2[_i]["pnorm"].ToString() + ") : " + _dr2[_i]["qty"].ToString() + "개", _Color, 16, TextAlignment.Left, false, false, false, false, true, _sFontName_Light, VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    // Each item moves the next line down by 5 units, with no page-end check.
                    _dTotalCount += 5;
                }
            }
        }


        /// <summary>
        /// Thousands of won with two decimals. Example: 3500 gives "3.50".
        /// </summary>
        private static string FormatCurrency(double amountInWon)
        {
            // F2 uses the current culture, so the decimal mark can be a comma on some systems.
            return (amountInWon / 1000.0).ToString("F2");
        }

        /// <summary>
        /// Checked in the listed order, so the first name found wins. An empty string or no match
        /// gives 0.
        /// </summary>
        private static int GetDock_Type(string _sDockName)
        {
            // Stays 0 when no name matches, and 0 draws no terminal bar.
            int _iValue = 0;

            // The caller passes a ToString result, so the value is never null here.
            if (_sDockName == "")
            {
                return 0;
            }

            // The checks run in this order. A name holding two of these words takes the earlier
            // one.
            if (_sDockName.Contains("고촌"))
            {
                _iValue = 1;
            }
            else if (_sDockName.Contains("군포"))
            {
                _iValue = 2;
            }
            else if (_sDockName.Contains("화성"))
            {
                _iValue = 3;
            }
            else if (_sDockName.Contains("칠곡"))
            {
                _iValue = 4;
            }
            else if (_sDockName.Contains("양산"))
            {
                _iValue = 5;
            }
            else if (_sDockName.Contains("장성"))
            {
                _iValue = 6;
            }
            else if (_sDockName.Contains("인천"))
            {
                _iValue = 7;
            }

            // The value picks one case of the bar switch in PrintKdexpInvoice.
            return _iValue;
        }
        #endregion


        /// <summary>
        /// Used for sender and receiver names on the landscape label. The length is counted in
        /// UTF-16 code units, so a Korean name masks one character per syllable.
        /// </summary>
        private static string MaskString(string input)
        {
            // 입력이 null이거나 길이가 0인 경우, 원본을 반환합니다.
            if (string.IsNullOrEmpty(input))
                return input;

            // 문자열 길이가 2 이하인 경우 처리
            if (input.Length <= 2)
            {
                // 한 글자인 경우 마스킹만 처리
                if (input.Length == 1)
                    return "*";

                // 두 글자인 경우 첫 글자만 보호
                return input[0].ToString() + "*";
            }

            // 첫 글자와 마지막 글자 추출
            string firstChar = input[0].ToString();
            // Example: "ABCD" gives "A**D".
            string lastChar = input[input.Length - 1].ToString();

            // 마스킹될 부분의 길이 계산
            int maskedLength = input.Length - 2;

            // 마스킹 처리
            string masked = new string('*', maskedLength);

            // 결과 문자열 조합
            return firstChar + masked + lastChar;
        }

        /// <summary>
        /// The search for the second hyphen starts just after the first one. With no hyphen, the
        /// search starts at index 0 and finds nothing. Example: "0101234-5678" has only one hyphen
        /// and comes back unchanged.
        /// </summary>
        private static string MaskPhoneNumber(string phoneNumber)
        {
            // 전화번호가 null이거나 길이가 0인 경우, 원본을 반환합니다.
            if (string.IsNullOrEmpty(phoneNumber))
                return phoneNumber;

            // 특수문자(하이픈) 위치 찾기
            int specialCharIndex = phoneNumber.IndexOf('-', phoneNumber.IndexOf('-') + 1);

            // 두 번째 하이픈이 없는 경우 처리
            if (specialCharIndex == -1 || specialCharIndex == phoneNumber.Length - 1)
                return phoneNumber;

            // 두 번째 하이픈 앞 부분 추출
            string visiblePart = phoneNumber.Substring(0, specialCharIndex + 1);

            // 두 번째 하이픈 뒤 부분은 마스킹
            string hiddenPart = new string('*', phoneNumber.Length - specialCharIndex - 1);

            // Example: "010-1234-5678" gives "010-1234-****". Numbers with fewer than two hyphens,
            // or ending with the second hyphen, come back unchanged.
            return visiblePart + hiddenPart;
        }
    }
}
