/*
 * Talks to a courier web API for the order screens. It loads an office's credentials and waybill
 * range into static fields, checks addresses, books shipments, reads tracking history, issues
 * waybill numbers and draws labels. GetObroraDeliveryKeySetting has to run first, because apiKey,
 * jobCustCd, StartInvoice and EndInvoice are shared static state that the address, booking,
 * tracking and numbering methods read. Obrora_DeliveryTrans_Ord_Total groups order lines into one
 * booking row per waybill and calls GetReqAddrRfn for each; those rows use the
 * GetObroraSendOrderEmptyTable layout that TransRegBook reads. Requests go through GetJsonCom for
 * POST or GetJsonCom_GET for GET, and GetBaseUrl picks the endpoints from one configuration key.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Printing;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using DevExpress.Xpf.Grid;
using MjLib.DB;
using System.Data;
using J3Main.BaseClasses.Report;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using J3Main.Properties;
using System.Windows.Threading;
using System.Security.Cryptography.X509Certificates;
using MjWpfControls;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Every member is static, so the credentials and number range loaded by
    /// GetObroraDeliveryKeySetting are shared by all callers in the process. Loading another
    /// office's settings replaces the values that every later call uses, and nothing resets them
    /// between calls.
    /// </summary>
    public static class ModObroraDelivery
    {
        /// <summary>
        /// The values are cast to int and passed to GetBaseUrl and GetObroraEmptyTable, which
        /// switch on those ints, so reordering the members changes which endpoint and column layout
        /// each call gets. GetObroraEmptyTable has no case for Addr_Multi, so that value yields a
        /// table with no columns.
        /// </summary>
        public enum ObroraApiType
        {
            Addr_Single,//롯데택배 주소조회
            Addr_Multi,//롯데택배 주소조회 (다른 주소 변경)
            Order,//롯데택배 주문건 접수 
            Delivery_Tracking,//롯데택배 운송장 배송이력
        }

        /// <summary>
        /// Sent as the Authorization header by both request helpers, after a fixed prefix. Only
        /// GetObroraDeliveryKeySetting assigns it, so until that method runs, requests go out with
        /// whatever value the property last held, which starts as null.
        /// </summary>
        public static string apiKey { get; set; }
        /// <summary>
        /// Customer code sent as the id in the single address check and as jobCustCd in every
        /// booking body that TransRegBook sends. Booking rows also carry their own jobCustCd
        /// column, but TransRegBook reads this field instead.
        /// </summary>
        public static string jobCustCd { get; set; }
        /// <summary>
        /// 롯데택배 운송장 시작번호
        /// </summary>
        public static long StartInvoice { get; set; }
        /// <summary>
        /// 롯데택배 운송장 끝번호
        /// </summary>
        public static long EndInvoice { get; set; }

        /// <summary>
        /// 롯데택배 사업장별 연동키 정보 조회
        /// </summary>
        public static bool GetObroraDeliveryKeySetting(out DataTable _dtTable, bool _bMsgYn = false, int _iOcode = -1)
        {
            // iCheck selects which message is shown: 0 for no key row, 1 for an empty customer
            // code, 2 for an empty business number. check records that some test failed, and only
            // with _bMsgYn does it turn the result into false.
            int iCheck = 0;
            bool check = false;

            string sQuery = string.Empty;

            _dtTable = null;

            // The business number has its dashes removed in SQL, so a stored 12-34 comes back as
            // 1234, and a value made only of dashes counts as empty in the check below. The office
            // code is an int, so it is embedded as a plain number.
            sQuery = "SELECT";
            sQuery += " a.ocode, a.jobcustcd, a.api_key, a.strinvoice, a.endinvoice";
            sQuery += ", REPLACE(b.comp_sn, '-', '') AS comp_sn";
            sQuery += " FROM obrora_invoice_key AS a";
            sQuery += " INNER JOIN offices AS b ON a.ocode = b.code";
            sQuery += " WHERE";
            // -1 means "use the logged-in user's office".
            if (_iOcode == -1) {
                sQuery += $" a.ocode = {GVar.LoginUser.OfficeCode}";
            }
            else {
                sQuery += $" a.ocode = {_iOcode}";
            }

            // Only the first returned row is read below. The query has no ORDER BY, so when an
            // office has several key rows, the row that is used depends on the order the database
            // returns them in.
            _dtTable = GVar.Db.GetDataTable(sQuery,true);

            // A null table counts as "not registered", but no message is shown because the method
            // returns here, before the message step.
            if (_dtTable == null) { iCheck = 0; check = true; return false; }

            if (_dtTable.Rows.Count > 0)
            {
                // The static fields are updated before the empty-value checks. Even when the
                // method goes on to report a failure, apiKey, jobCustCd and the range already hold
                // this row's values.
                jobCustCd = _dtTable.Rows[0]["jobcustcd"].ToString();
                apiKey = _dtTable.Rows[0]["api_key"].ToString();
                // These range bounds are what GetNewInvoiceNo, GetRemainingCount and IsRunningLow
                // compare against.
                StartInvoice = GMod.ConvertToLong(_dtTable.Rows[0]["strinvoice"]);
                EndInvoice = GMod.ConvertToLong(_dtTable.Rows[0]["endinvoice"]);

                DataRow row = _dtTable.Rows[0];
                string sCjKey = row["jobcustcd"].ToString();
                string sComSn = row["comp_sn"].ToString();

                // An empty customer code or an empty business number clears the table, so the
                // caller gets no rows back. When both are empty, the business number check runs
                // last and decides which message is shown.
                if (sCjKey == "")
                {
                    iCheck = 1;
                    check = true;
                    _dtTable.Clear();
                }

                if (sComSn == "")
                {
                    iCheck = 2;
                    check = true;
                    _dtTable.Clear();
                }

            }
            else
            {
                // No row means the static fields are left untouched, so they keep whatever an
                // earlier call loaded, possibly for another office.
                iCheck = 0;
                check = true;
            }

            // Without _bMsgYn a failed check is not reported as false. The method returns true
            // with the table emptied, so callers that pass false must check the row count
            // themselves.
            if (_bMsgYn && check)
            {
                // Case 0 is reached here only from the no-row branch, because a null table has
                // already returned. When both values are empty, iCheck ends as 2, because the
                // business number check runs second.
                switch (iCheck)
                {
                    case 0: MessageBox.Show("로그인한 사업장으로 롯데택배 연동정보가\n등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인"); break;
                    case 1: MessageBox.Show("로그인한 사업장의 롯데택배 연동정보 중\n[롯데택배ID]가 공백입니다.\n확인 후 다시 시도하여 주십시오.", "확인"); break;
                    case 2: MessageBox.Show("로그인한 사업장의 \n[사업자등록번호]가 등록되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인"); break;
                }
                return false;
            }

            // True means the query ran and, when _bMsgYn is set, that a row with both values
            // present was found. Without _bMsgYn it can also mean the table was cleared or had no
            // rows.
            return true;
        }

        /// <summary>
        /// 롯데택배 송수하인지 단건
        /// </summary>
        public static DataTable GetReqAddrRfn(string _sCjKey, DataRow _sendRow, DataRow _recvRow)
        {
            JObject jObject = new JObject();
            string baseUrl = string.Empty;
            JObject jSubObject = new JObject();
            JObject jPostParam = new JObject();

            // Each address is sent as the main part plus the detail part, separated by a single
            // space. The same joined strings are stored in the result so the booking can reuse
            // them as they are.
            string _acper = _recvRow["consignee_addr_m"].ToString() + " " + _recvRow["consignee_addr_d"].ToString();
            // The sender's address and zip code come from addr_m, addr_d and zipcode on _sendRow,
            // and the receiver's come from the consignee_ columns on _recvRow. Both rows must
            // belong to tables with those column names, or the indexer throws.
            string _sndper = _sendRow["addr_m"].ToString() + " " + _sendRow["addr_d"].ToString();

            // The customer code comes from the static field set by GetObroraDeliveryKeySetting; the
            // _sCjKey argument is not used.
            jPostParam.Add("id", jobCustCd);
            // The network code is fixed at 00 and both zip_no fields are sent empty, so the
            // service works from area_no, which holds the zip codes taken from the two rows,
            // together with the full address text.
            jPostParam.Add("network", "00");
            jPostParam.Add("area_no", _recvRow["consignee_zipcode"].ToString());
            jPostParam.Add("zip_no", "");
            jPostParam.Add("address", _acper);
            jPostParam.Add("pick_area_no", _sendRow["zipcode"].ToString());
            jPostParam.Add("pick_zip_no", "");
            jPostParam.Add("pick_address", _sndper);

            // The endpoint depends on the server configuration value, which GetBaseUrl reads again
            // on every call.
            baseUrl = GetBaseUrl((int)ObroraApiType.Addr_Single);

            // A null result means the request failed or the body was empty. For failures
            // GetJsonCom has already shown the error text, so this method returns null without
            // showing a second message.
            jObject = GetJsonCom(apiKey, baseUrl, jPostParam, true);
            if (jObject == null) return null;
            // There is no try block here, so a response without a result property throws from
            // ToString instead of returning null. An error result is shown to the user and also
            // turns into null.
            if (jObject["result"].ToString() == "error")
            {
                MessageBox.Show(jObject["message"].ToString(), "확인");

                return null;
            }

            // Copy gives a separate table with the Addr_Single layout, and exactly one row is
            // added to it. A non-null return therefore always has one row, and
            // Obrora_DeliveryTrans_Ord_Total relies on that when it reads Rows[0].
            DataTable rtnTable = GetObroraEmptyTable((int)ObroraApiType.Addr_Single).Copy();

            // Each value is read by name from the response. A missing property gives null and its
            // ToString throws, so the service must return every field listed here for a result
            // table to be built.
            DataRow rtnRow = rtnTable.NewRow();
            rtnRow["result"] = jObject["result"].ToString();
            rtnRow["message"] = jObject["message"].ToString();
            rtnRow["city_gun_gu"] = jObject["city_gun_gu"].ToString();
            rtnRow["dong"] = jObject["dong"].ToString();
            rtnRow["acperAdr"] = _acper;
            rtnRow["snperAdr"] = _sndper;
            rtnRow["area_no"] = jObject["area_no"].ToString();
            rtnRow["zip_no"] = jObject["zip_no"].ToString();
            rtnRow["ship_fare"] = jObject["ship_fare"].ToString();
            rtnRow["air_fare"] = jObject["air_fare"].ToString();
            rtnRow["tml_cd"] = jObject["tml_cd"].ToString();
            rtnRow["tml_nm"] = jObject["tml_nm"].ToString();
            rtnRow["filt_cd"] = jObject["filt_cd"].ToString();
            rtnRow["brnshp_nm"] = jObject["brnshp_nm"].ToString();
            rtnRow["bld_annm"] = jObject["bld_annm"].ToString();
            rtnRow["emp_nm"] = jObject["emp_nm"].ToString();
            rtnRow["lgtd"] = jObject["lgtd"].ToString();
            rtnRow["lttd"] = jObject["zip_no"].ToString();
            rtnRow["dlv_msg"] = jObject["zip_no"].ToString();
            rtnTable.Rows.Add(rtnRow);

            return rtnTable;
        }

        /// <summary>
        /// 롯데택배 송수하인지 복수
        /// </summary>
        public static DataTable GetReqAddrRfn_Multi(string _sCjKey, string _sAddr)
        {
            DataTable rtnTable = null;
            JObject jObject = new JObject();
            string baseUrl = string.Empty;
            JObject jSubObject = new JObject();
            JObject jPostParam = new JObject();

            // Unlike the single check, this request takes the customer code from _sCjKey and nests
            // the fields one level deeper, under DATA.
            jSubObject.Add("id", _sCjKey);
            jSubObject.Add("network", "00");

            JArray dataObj = new JArray();
            JObject jAa = new JObject();
            jAa.Add("ukey", "자료 매칭을 위한 고유키");
            jAa.Add("area_no", "자료 매칭을 위한 고유키");
            jAa.Add("zip_no", _sAddr);
            jAa.Add("address", _sAddr);
            jAa.Add("pick_area_no", _sAddr);
            jAa.Add("pick_zip_no", _sAddr);
            jAa.Add("pick_address", _sAddr);
            dataObj.Add(jAa);

            jSubObject.Add("data", dataObj);

            // The body is one DATA object holding id, network and a data array with a single entry
            // built from _sAddr.
            jPostParam.Add("DATA", jSubObject);

            baseUrl = GetBaseUrl((int)ObroraApiType.Addr_Single);

            jObject = GetJsonCom("APIKEY", baseUrl, jPostParam, true);
            if (jObject == null) return null;
            if (jObject["result"].ToString() == "error")
            {
                MessageBox.Show(jObject["message"].ToString(), "확인");

                return null;
            }

            rtnTable = GetObroraEmptyTable((int)ObroraApiType.Addr_Single).Copy();

            // DATA must be present in the response, or ToArray on null throws. An empty DATA array
            // leaves the returned table with its columns but no rows.
            JToken[] myObj = jObject["DATA"].ToArray();
            if (myObj.Length > 0)
            {

                DataRow rtnRow = rtnTable.NewRow();
                // A single row is reused for every item in the loop, so each item overwrites the
                // previous one.
                foreach (var _rst in myObj)
                {
                    rtnRow["result"] = _rst["result"].ToString();
                    rtnRow["message"] = _rst["message"].ToString();
                    rtnRow["city_gun_gu"] = _rst["city_gun_gu"].ToString();
                    rtnRow["dong"] = _rst["dong"].ToString();
                    rtnRow["area_no"] = _rst["area_no"].ToString();
                    rtnRow["zip_no"] = _rst["zip_no"].ToString();
                    rtnRow["ship_fare"] = _rst["ship_fare"].ToString();
                    rtnRow["air_fare"] = _rst["air_fare"].ToString();
                    rtnRow["tml_cd"] = _rst["tml_cd"].ToString();
                    rtnRow["tml_nm"] = _rst["tml_nm"].ToString();
                    rtnRow["filt_cd"] = _rst["filt_cd"].ToString();
                    rtnRow["brnshp_nm"] = _rst["brnshp_nm"].ToString();
                    rtnRow["bld_annm"] = _rst["bld_annm"].ToString();
                    rtnRow["emp_nm"] = _rst["emp_nm"].ToString();
                    rtnRow["lgtd"] = _rst["lgtd"].ToString();
                    rtnRow["lttd"] = _rst["zip_no"].ToString();
                    rtnRow["dlv_msg"] = _rst["zip_no"].ToString();
                }
                // At most one row is added, and it holds the values of the last DATA item.
                rtnTable.Rows.Add(rtnRow);
            }

            return rtnTable;
        }

        /// <summary>
        /// 롯데택배 보내기 처리
        /// </summary>
        public static bool TransRegBook(DataRow _nRow, out string _sErrMsg, bool _bCancelYn = false)
        {
            // The result stays false unless the service returns a first rtn_list entry whose rtnCd
            // is anything other than E. Each failure path puts a reason in _sErrMsg, except a null
            // response, where GetJsonCom has shown its own message and _sErrMsg stays empty.
            bool _bRtn = false;
            _sErrMsg = string.Empty;

            JObject jObject = new JObject();
            string baseUrl = string.Empty;
            string code = string.Empty;
            JObject jPostParam = new JObject();
            JObject jSubObject = new JObject();

            // The service takes a list under snd_list, but each call sends exactly one order
            // object built from _nRow.
            JArray stdArry = new JArray();
            JObject stdObj = new JObject();

            // This reads the static customer code rather than _nRow's jobCustCd column, so the key
            // settings loaded last decide which customer the booking is sent under.
            stdObj.Add("jobCustCd", jobCustCd);//▶ 필수 - 고객코드
            // Every column read here must exist in _nRow's table, or the indexer throws;
            // GetObroraSendOrderEmptyTable defines all of them. DBNull values are sent as empty
            // strings, because DBNull's ToString returns an empty string.
            stdObj.Add("ustRtgSctCd", _nRow["ustRtgSctCd"].ToString());//▶ 필수 - 통행 유형구분 코드
            stdObj.Add("ordSct", _nRow["ordSct"].ToString());//▶ 필수 - 주문구분 (1,6)
            stdObj.Add("fareSctCd", _nRow["fareSctCd"].ToString());//▶ 필수 - 요금구분코드
            stdObj.Add("orderNo", _nRow["orderNo"].ToString());//처리결과 출력치(orderNo)
            stdObj.Add("invNo", _nRow["invNo"].ToString());//처리결과 출력치(successData.invNo)
            stdObj.Add("orglInvNo", _nRow["orglInvNo"].ToString());//입고일 경우 원 운송장번호 필요
            stdObj.Add("snperNm", _nRow["snperNm"].ToString());//▶ 필수 - 보내는분 성명 (Address:result - snperNm)
            stdObj.Add("snperTel", _nRow["snperTel"].ToString());//보내는분 전화번호
            stdObj.Add("snperCpno", _nRow["snperCpno"].ToString());//▶ 필수 - 보내는분 휴대폰번호 (Address:result - snperCpno)
            stdObj.Add("snperZipcd", _nRow["snperZipcd"].ToString());//▶ 필수 - 보내는분 우편번호 (Address:result - snperZipcd)
            stdObj.Add("snperAdr", _nRow["snperAdr"].ToString());//▶ 필수 - 보내는분 주소 (Address:result - snperAdr)
            stdObj.Add("acperNm", _nRow["acperNm"].ToString());//▶ 필수 - 받는분 성명 (Address:result - acperNm)
            stdObj.Add("acperTel", _nRow["acperTel"].ToString());//받는분 전화번호
            stdObj.Add("acperCpno", _nRow["acperCpno"].ToString());//▶ 필수 - 받는분 휴대폰번호 (Address:result - acperCpno)
            stdObj.Add("acperZipcd", _nRow["acperZipcd"].ToString());//▶ 필수 - 받는분 우편번호 (Address:result - acperZipcd)
            stdObj.Add("acperAdr", _nRow["acperAdr"].ToString());//▶ 필수 - 받는분 주소 (Address:result - acperAdr)
            stdObj.Add("boxTypCd", _nRow["boxTypCd"].ToString());//▶ 필수 - 박스유형코드(기본/기타)
            stdObj.Add("sumFare", _nRow["sumFare"].ToString());//운임 (착불일 경우 생략가능)
            stdObj.Add("gdsNm", _nRow["gdsNm"].ToString());//▶ 필수 - 상품명
            stdObj.Add("dlvMsgCont", _nRow["dlvMsgCont"].ToString());//배송메시지
            stdObj.Add("cusMsgCont", _nRow["cusMsgCont"].ToString());//고객 메모
            stdObj.Add("pickReqYmd", _nRow["pickReqYmd"].ToString());//▶ 필수 - 집하 요청일자(8자리 yyyyMMdd)
            stdObj.Add("bdpkSctCd", _nRow["bdpkSctCd"].ToString());//필수 아님 - 묶음포장여부(신규묶음의 경우 Y other : 일반(N))
            stdObj.Add("bdpkKey", _nRow["bdpkKey"].ToString());//필수 아님(Y는 집하+순번, N은 운송장)
            stdObj.Add("bdpkRpnSeq", _nRow["bdpkRpnSeq"].ToString());//필수 아님 - 묶음순번

            stdArry.Add(stdObj);
            jPostParam.Add("snd_list", stdArry);

            baseUrl = GetBaseUrl((int)ObroraApiType.Order);

            // The POST goes to the order endpoint with the loaded apiKey. Every field of the row
            // is sent as a JSON string, numbers included.
            jObject = GetJsonCom(apiKey, baseUrl, jPostParam, true);
            if (jObject == null) return _bRtn;

            // The null-conditional operators keep a missing rtn_list or an empty array from
            // throwing; a missing entry simply gives null.
            var olRtn = jObject["rtn_list"]?[0]?["rtnCd"];

            if (olRtn != null)
            {
                // Only the first rtn_list entry is inspected, and only the code E counts as an
                // error. Any other code, an empty string included, is treated as a successful
                // booking.
                if (olRtn.ToString() == "E")
                {
                    _sErrMsg = "에러:" + jObject["rtn_list"]?[0]?["rtnMsg"].ToString();
                    return _bRtn;
                }
                else
                {
                    _bRtn = true;
                }
            }
            else
            {
                // A response with no first rtn_list entry, or with no rtnCd in it, ends up here;
                // an empty rtn_list array is one example.
                _sErrMsg = "에러: 롯데택배 주문접수 결과를 받지못했습니다.";
                return _bRtn;
            }

            return _bRtn;
        }

        /// <summary>
        /// 롯데 운송장 배송이력. 
        /// </summary>
        /// <param name="_sJobCustId">고객코드 - 표준 Use</param>
        /// <param name="_sInvoiceNo">운송장번호</param>
        /// <param name="_sOrderNo">주문번호</param>
        public static bool GetReqOneGdsTrc(string _sJobCustId, string _sInvoiceNo, string _sOrderNo, out DataTable _dtTable)
        {
            // The table can still be null on success. When the tracking array is missing or empty,
            // the method returns true without creating one, so callers must check for null as well
            // as the return value.
            _dtTable = null;
            try
            {
                JObject jObject = new JObject();
                string baseUrl = string.Empty;
                string param = string.Empty;

                // The query string is built without escaping, so the waybill number and customer
                // code are sent exactly as given.
                param = string.Format("invNo={0}&jobCustCd={1}", _sInvoiceNo, _sJobCustId);

                baseUrl = GetBaseUrl((int)ObroraApiType.Delivery_Tracking);

                // Passing null for the JObject makes GetJsonCom_GET use the prebuilt string as the
                // query.
                jObject = GetJsonCom_GET(apiKey, baseUrl, null, param, true);

                if (jObject == null) return false;

                // A response without a result property throws from ToString here, and the catch
                // below turns that into false.
                if (jObject["result"].ToString() == "error")
                {
                    MessageBox.Show(jObject["message"].ToString(), "확인");
                    return false;
                }

                var resultValue = jObject["result"];
                if (resultValue == null) return false;

                // Sender, receiver and summary values are copied onto every tracking row, so each
                // row stands on its own.
                var user = jObject["user"] as JObject;//송수하인접수
                // When result is not an array, or is an empty array, this is null, and the summary
                // columns such as invNo and cdNm stay DBNull on every row.
                var result = (jObject["result"] as JArray)?.FirstOrDefault(); //배송이력

                // Each element of tracking becomes one row. The per-event columns from godsStatCd
                // onwards are read from that element, and the rest are repeated from the top
                // level.
                JToken recvResult = (jObject["tracking"] as JArray);//배달완료

                if (recvResult != null && recvResult.Count() > 0)
                {
                    _dtTable = GetObroraEmptyTable((int)ObroraApiType.Delivery_Tracking).Copy();

                    foreach (var _recv in recvResult)
                    {
                        // A column whose property is missing from the response is never assigned,
                        // so it stays DBNull rather than holding an empty string.
                        DataRow row = _dtTable.NewRow();

                        if (jObject["code"] != null)
                        {
                            row["code"] = jObject["code"].ToString();
                        }
                        if (jObject["message"] != null)
                        {
                            row["message"] = jObject["message"].ToString();
                        }
                        // user is read on every row without a null check. A response without a
                        // user object throws, and the catch below turns that into false.
                        if (user["itemNm"] != null)
                        {
                            row["itemNm"] = user["itemNm"].ToString();
                        }
                        if (user["nm1"] != null)
                        {
                            row["nm1"] = user["nm1"].ToString();
                        }
                        if (user["tel1"] != null)
                        {
                            row["tel1"] = user["tel1"].ToString();
                        }
                        if (user["ad1"] != null)
                        {
                            row["ad1"] = user["ad1"].ToString();
                        }

                        if (user["nm2"] != null)
                        {
                            row["nm2"] = user["nm2"].ToString();
                        }
                        if (user["tel2"] != null)
                        {
                            row["tel2"] = user["tel2"].ToString();
                        }
                        if (user["ad2"] != null)
                        {
                            row["ad2"] = user["ad2"].ToString();
                        }

                        if (result != null)
                        {
                            if (result["invNo"] != null)
                            {
                                row["invNo"] = result["invNo"].ToString();
                            }
                            if (result["pickBrnshpCd"] != null)
                            {
                                row["pickBrnshpCd"] = result["pickBrnshpCd"].ToString();
                            }
                            if (result["pickBrnshpNmFull"] != null)
                            {
                                row["pickBrnshpNmFull"] = result["pickBrnshpNmFull"].ToString();
                            }
                            if (result["dlvBrnshpCd"] != null)
                            {
                                row["dlvBrnshpCd"] = result["dlvBrnshpCd"].ToString();
                            }
                            if (result["dlvBrnshpNmFull"] != null)
                            {
                                row["dlvBrnshpNmFull"] = result["dlvBrnshpNmFull"].ToString();
                            }
                            if (result["cdNm"] != null)
                            {
                                row["cdNm"] = result["cdNm"].ToString();
                            }
                        }

                        if (_recv["godsStatCd"] != null)
                        {
                            row["godsStatCd"] = _recv["godsStatCd"].ToString();
                        }
                        if (_recv["godsStatNm"] != null)
                        {
                            row["godsStatNm"] = _recv["godsStatNm"].ToString();
                        }
                        if (_recv["scanYmd"] != null)
                        {
                            row["scanYmd"] = _recv["scanYmd"].ToString();
                        }
                        if (_recv["scanTme"] != null)
                        {
                            row["scanTme"] = _recv["scanTme"].ToString();
                        }
                        if (_recv["brnshpCd"] != null)
                        {
                            row["brnshpCd"] = _recv["brnshpCd"].ToString();
                        }
                        if (_recv["brnshpNm"] != null)
                        {
                            row["brnshpNm"] = _recv["brnshpNm"].ToString();
                        }
                        if (_recv["brnshpTel"] != null)
                        {
                            row["brnshpTel"] = _recv["brnshpTel"].ToString();
                        }
                        if (_recv["ptnBrnshpCd"] != null)
                        {
                            row["ptnBrnshpCd"] = _recv["ptnBrnshpCd"].ToString();
                        }

                        if (_recv["ptnBrnshpNm"] != null)
                        {
                            row["ptnBrnshpNm"] = _recv["ptnBrnshpNm"].ToString();
                        }
                        if (_recv["ptnBrnshpTel"] != null)
                        {
                            row["ptnBrnshpTel"] = _recv["ptnBrnshpTel"].ToString();
                        }
                        if (_recv["empNo"] != null)
                        {
                            row["empNo"] = _recv["empNo"].ToString();
                        }
                        if (_recv["empNm"] != null)
                        {
                            row["empNm"] = _recv["empNm"].ToString();
                        }
                        if (_recv["empTel"] != null)
                        {
                            row["empTel"] = _recv["empTel"].ToString();
                        }
                        if (_recv["status"] != null)
                        {
                            row["status"] = _recv["status"].ToString();
                        }

                        _dtTable.Rows.Add(row);
                    }
                }
            }
            catch (Exception)
            {
                // _dtTable was assigned before the loop. An exception part way through therefore
                // returns false while the out table still holds the rows added so far.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Multi-waybill tracking. Parameters are sent as an escaped query string.
        /// </summary>
        public static bool GetReqOneGdsTrc_Multi(string _sJobCustId, string _sInvoiceNo, string _sOrderNo, out DataTable _dtTable)
        {
            _dtTable = null;
            try
            {
                JObject jObject = new JObject();
                string baseUrl = string.Empty;
                JObject jPostParam = new JObject();

                // These three properties become the query string, and GetJsonCom_GET escapes each
                // name and value. An invoice number with a space, such as 12 34, is sent as
                // 12%2034.
                jPostParam.Add("jobCustCd", _sJobCustId);//▶ 필수 - 고객코드
                jPostParam.Add("invNo", _sInvoiceNo);//운송장번호 필수
                jPostParam.Add("ordNo", _sOrderNo);//주문번호 필수

                baseUrl = GetBaseUrl((int)ObroraApiType.Delivery_Tracking);

                // The empty string is ignored, because a non-null JObject takes priority in
                // GetJsonCom_GET.
                jObject = GetJsonCom_GET(apiKey, baseUrl, jPostParam, "", true);

                if (jObject == null) return false;

                if (jObject["result"].ToString() == "error")
                {
                    MessageBox.Show(jObject["message"].ToString(), "확인");
                    return false;
                }

                var resultValue = jObject["DATA"];
                if (resultValue == null) return false;

                // ToArray on an object yields its properties, while on an array it yields the
                // elements. That is why the two branches below read the items differently.
                JToken[] myObj = jObject["DATA"].ToArray();
                if (myObj.Length > 0)
                {
                    // The table built here uses the tracking layout. In the "0" configuration, each
                    // property under DATA is written into the column with the same name, so every
                    // property name must match one of those columns or the row assignment throws.
                    _dtTable = GetObroraEmptyTable((int)ObroraApiType.Delivery_Tracking).Copy();

                    // The same configuration key that selects the development server also selects
                    // how the response is shaped: "0" gives a single object, anything else gives a
                    // list of items.
                    if (GVar.ConfigDB.GetValue("롯데택배연동서버", "0") == "0")
                    {
                        DataRow row = _dtTable.NewRow();
                        foreach (var _rst in myObj)
                        {
                            // For a DATA object holding invNo set to 123, the property's Path is
                            // DATA.invNo. The replace leaves invNo as the column name, and First
                            // gives the value 123. All properties fill one row.
                            row[_rst.Path.ToString().Replace("DATA.", "")] = _rst.First.ToString();
                        }
                        _dtTable.Rows.Add(row);
                    }
                    else
                    {
                        // Here DATA is treated as a list. Each element becomes its own row, with
                        // the same per-field null checks that the single tracking method uses.
                        foreach (var _rst in myObj)
                        {
                            DataRow row = _dtTable.NewRow();
                            if (_rst["code"] != null)
                            {
                                row["code"] = _rst["code"].ToString();
                            }
                            if (_rst["message"] != null)
                            {
                                row["message"] = _rst["message"].ToString();
                            }
                            if (_rst["itemNm"] != null)
                            {
                                row["itemNm"] = _rst["itemNm"].ToString();
                            }
                            if (_rst["nm1"] != null)
                            {
                                row["nm1"] = _rst["nm1"].ToString();
                            }
                            if (_rst["tel1"] != null)
                            {
                                row["tel1"] = _rst["tel1"].ToString();
                            }
                            if (_rst["ad1"] != null)
                            {
                                row["ad1"] = _rst["ad1"].ToString();
                            }

                            if (_rst["nm2"] != null)
                            {
                                row["nm2"] = _rst["nm2"].ToString();
                            }
                            if (_rst["tel2"] != null)
                            {
                                row["tel2"] = _rst["tel2"].ToString();
                            }
                            if (_rst["ad2"] != null)
                            {
                                row["ad2"] = _rst["ad2"].ToString();
                            }
                            if (_rst["invNo"] != null)
                            {
                                row["invNo"] = _rst["invNo"].ToString();
                            }
                            if (_rst["pickBrnshpCd"] != null)
                            {
                                row["pickBrnshpCd"] = _rst["pickBrnshpCd"].ToString();
                            }
                            if (_rst["pickBrnshpNmFull"] != null)
                            {
                                row["pickBrnshpNmFull"] = _rst["pickBrnshpNmFull"].ToString();
                            }
                            if (_rst["dlvBrnshpCd"] != null)
                            {
                                row["dlvBrnshpCd"] = _rst["dlvBrnshpCd"].ToString();
                            }
                            if (_rst["dlvBrnshpNmFull"] != null)
                            {
                                row["dlvBrnshpNmFull"] = _rst["dlvBrnshpNmFull"].ToString();
                            }
                            if (_rst["cdNm"] != null)
                            {
                                row["cdNm"] = _rst["cdNm"].ToString();
                            }
                            if (_rst["godsStatCd"] != null)
                            {
                                row["godsStatCd"] = _rst["godsStatCd"].ToString();
                            }
                            if (_rst["godsStatNm"] != null)
                            {
                                row["godsStatNm"] = _rst["godsStatNm"].ToString();
                            }
                            if (_rst["scanYmd"] != null)
                            {
                                row["scanYmd"] = _rst["scanYmd"].ToString();
                            }
                            if (_rst["scanTme"] != null)
                            {
                                row["scanTme"] = _rst["scanTme"].ToString();
                            }
                            if (_rst["brnshpCd"] != null)
                            {
                                row["brnshpCd"] = _rst["brnshpCd"].ToString();
                            }
                            if (_rst["brnshpNm"] != null)
                            {
                                row["brnshpNm"] = _rst["brnshpNm"].ToString();
                            }
                            if (_rst["brnshpTel"] != null)
                            {
                                row["brnshpTel"] = _rst["brnshpTel"].ToString();
                            }
                            if (_rst["ptnBrnshpCd"] != null)
                            {
                                row["ptnBrnshpCd"] = _rst["ptnBrnshpCd"].ToString();
                            }

                            if (_rst["ptnBrnshpNm"] != null)
                            {
                                row["ptnBrnshpNm"] = _rst["ptnBrnshpNm"].ToString();
                            }
                            if (_rst["ptnBrnshpTel"] != null)
                            {
                                row["ptnBrnshpTel"] = _rst["ptnBrnshpTel"].ToString();
                            }
                            if (_rst["empNo"] != null)
                            {
                                row["empNo"] = _rst["empNo"].ToString();
                            }
                            if (_rst["empNm"] != null)
                            {
                                row["empNm"] = _rst["empNm"].ToString();
                            }
                            if (_rst["empTel"] != null)
                            {
                                row["empTel"] = _rst["empTel"].ToString();
                            }
                            if (_rst["status"] != null)
                            {
                                row["status"] = _rst["status"].ToString();
                            }

                            _dtTable.Rows.Add(row);
                        }
                    }


                }
            }
            catch (Exception)
            {
                // As in the single method, an exception after the table is created returns false,
                // and the rows already added stay in _dtTable.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 롯데택배 빈 테이블 생성.
        /// </summary>
        private static DataTable GetObroraEmptyTable(int isType)
        {
            // Every column is a string, so numeric values from the service are stored as text.
            // Callers work on a Copy of the result, which is a separate table with the same
            // columns.
            DataTable _dtTable = new DataTable();

            switch (isType)
            {
                // Both address methods fill this layout. It includes ukey, but the single check
                // never sets it, so there it stays DBNull.
                case (int)ObroraApiType.Addr_Single://주소검색
                    _dtTable.Columns.Add(new DataColumn("result", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("message", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ukey", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("city_gun_gu", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("dong", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("snperAdr", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("acperAdr", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("area_no", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("zip_no", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ship_fare", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("air_fare", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("tml_cd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("tml_nm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("filt_cd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("brnshp_nm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("bld_annm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("emp_nm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("lgtd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("lttd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("dlv_msg", typeof(string)));

                    break;

                case (int)ObroraApiType.Order://주문접수
                    _dtTable.Columns.Add(new DataColumn("rtnCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("rtnMsg", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ustRtgSctCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ordSct", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("fareSctCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ordNo", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("invNo", typeof(string)));
                    break;

                // Column names match the property names in the tracking response. The
                // configuration-0 branch of GetReqOneGdsTrc_Multi relies on this, because it
                // writes each property into the column of the same name.
                case (int)ObroraApiType.Delivery_Tracking:
                    _dtTable.Columns.Add(new DataColumn("code", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("message", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("itemNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("nm1", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("tel1", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ad1", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("nm2", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("tel2", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ad2", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("invNo", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("pickBrnshpCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("pickBrnshpNmFull", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("dlvBrnshpCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("dlvBrnshpNmFull", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("cdNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("godsStatCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("godsStatNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("scanYmd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("scanTme", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("brnshpCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("brnshpNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("brnshpTel", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ptnBrnshpCd", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ptnBrnshpNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("ptnBrnshpTel", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("empNo", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("empNm", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("empTel", typeof(string)));
                    _dtTable.Columns.Add(new DataColumn("status", typeof(string)));

                    break;
            }

            return _dtTable;
        }

        /// <summary>
        /// 롯데 택배 보내기 처리용 빈테이블 생성.
        /// </summary>
        public static DataTable GetObroraSendOrderEmptyTable()
        {
            // One table carries three kinds of data: the booking fields that TransRegBook sends,
            // the address-check results such as tml_cd, filt_cd, brnshp_nm and emp_nm that label
            // drawing reads, and detail_sno_temp, which links the row back to its order lines.
            // state is the only int column.
            DataTable _dtTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("jobCustCd", typeof(string)),
                    new DataColumn("ustRtgSctCd", typeof(string)),
                    new DataColumn("ordSct", typeof(string)),
                    new DataColumn("fareSctCd", typeof(string)),
                    new DataColumn("orderNo", typeof(string)),
                    new DataColumn("invNo", typeof(string)),
                    new DataColumn("orglInvNo", typeof(string)),
                    new DataColumn("state", typeof(int)),
                    new DataColumn("snperNm", typeof(string)),
                    new DataColumn("snperTel", typeof(string)),
                    new DataColumn("snperCpno", typeof(string)),
                    new DataColumn("snperZipcd", typeof(string)),
                    new DataColumn("snperAdr", typeof(string)),
                    new DataColumn("acperNm", typeof(string)),
                    new DataColumn("acperTel", typeof(string)),
                    new DataColumn("acperCpno", typeof(string)),
                    new DataColumn("acperZipcd", typeof(string)),
                    new DataColumn("acperAdr", typeof(string)),
                    new DataColumn("boxTypCd", typeof(string)),
                    new DataColumn("sumFare", typeof(string)),
                    new DataColumn("gdsNm", typeof(string)),
                    new DataColumn("dlvMsgCont", typeof(string)),
                    new DataColumn("cusMsgCont", typeof(string)),
                    new DataColumn("pickReqYmd", typeof(string)),
                    new DataColumn("bdpkSctCd", typeof(string)),
                    new DataColumn("bdpkKey", typeof(string)),
                    new DataColumn("bdpkRpnSeq", typeof(string)),
                    new DataColumn("result", typeof(string)),
                    new DataColumn("ukey", typeof(string)),
                    new DataColumn("city_gun_gu", typeof(string)),
                    new DataColumn("dong", typeof(string)),
                    new DataColumn("area_no", typeof(string)),
                    new DataColumn("zip_no", typeof(string)),
                    new DataColumn("ship_fare", typeof(string)),
                    new DataColumn("air_fare", typeof(string)),
                    new DataColumn("tml_cd", typeof(string)),
                    new DataColumn("tml_nm", typeof(string)),
                    new DataColumn("filt_cd", typeof(string)),
                    new DataColumn("brnshp_nm", typeof(string)),
                    new DataColumn("bld_annm", typeof(string)),
                    new DataColumn("emp_nm", typeof(string)),
                    new DataColumn("lgtd", typeof(string)),
                    new DataColumn("lttd", typeof(string)),
                    new DataColumn("dlv_msg", typeof(string)),
                    new DataColumn("detail_sno_temp", typeof(string)),
                }
            };

            return _dtTable;
        }

        /// <summary>
        /// A configuration value of "0", which is also the default, points every service at the
        /// development server. Any other value points at production.
        /// </summary>
        private static string GetBaseUrl(int isType)
        {
            // A type with no case leaves the URL empty. Creating a request from it then throws;
            // GetJsonCom reports that in a message box, and GetJsonCom_GET lets it reach its
            // caller.
            string _sBaseUrl = string.Empty;

            bool isRun = true;

            //dev : http://devapigw.llogis.com:10110/api  //개발
            //운영 : http://apigw.llogis.com:10110/api    //운영

            if (GVar.ConfigDB.GetValue("롯데택배연동서버", "0") == "0")
            {
                isRun = true;
            }
            else
            {
                isRun = false;
            }

            // Each enum value maps to one path, which has a development form and a production form
            // that differ only in host.
            switch (isType)
            {
                case (int)ObroraApiType.Addr_Single: //롯데택배 주소조회
                    if (isRun)
                    {
                        _sBaseUrl = "http://devapigw.llogis.com:10110/api/address/newprint-info";
                    }
                    else
                    {
                        _sBaseUrl = "http://apigw.llogis.com:10110/api/address/newprint-info";
                    }
                    break;

                case (int)ObroraApiType.Addr_Multi://롯데택배 주소조회 (다른 주소 변경)
                    if (isRun)
                    {
                        _sBaseUrl = "http://devapigw.llogis.com:10110/api/address/newprint-list";
                    }
                    else
                    {
                        _sBaseUrl = "http://apigw.llogis.com:10110/api/address/newprint-list";
                    }
                    break;

                case (int)ObroraApiType.Order: //롯데택배 주문건 접수
                    if (isRun)
                    {
                        _sBaseUrl = "https://devapigw.llogis.com:10100/api/pid/cus/714a/apiSndOut";
                    }
                    else
                    {
                        _sBaseUrl = "https://apigw.llogis.com:10100/api/pid/cus/714a/apiSndOut";
                    }
                    break;

                case (int)ObroraApiType.Delivery_Tracking: //롯데택배 운송장 배송이력
                    if (isRun)
                    {
                        _sBaseUrl = "https://devapigw.llogis.com:10100/api/pid/cus/806/custmer-view-tracking";
                    }
                    else
                    {
                        _sBaseUrl = "https://apigw.llogis.com:10100/api/pid/cus/806/custmer-view-tracking";
                    }
                    break;
            }

            return _sBaseUrl;
        }

        //본클래스 json .net
        private static JObject GetJsonCom(string _sApiKey, string _sBaseUrl, JObject _jPostParam, bool _bAddHeaderYn = false)
        {
            try
            {
                // The protocol setting is process-wide and is assigned on every call, so it also
                // applies to every other HTTP request the process makes afterwards.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x300 | 0xc00 | 0x3000);

                // HttpWebRequest throws a WebException from GetResponse for error statuses. Those
                // go to the catch and a message box, never through the status check below.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_sBaseUrl);
                request.Method = "POST";
                request.ContentType = "application/json";

                // The header is always added, with the key after a fixed prefix. An empty or null
                // key still sends the prefix on its own.
                request.Headers.Add("Authorization", "IgtAK " + _sApiKey);
                // StreamWriter writes UTF-8 by default, which matches this header.
                request.Headers.Add(HttpRequestHeader.ContentEncoding, "utf-8");

                JObject requestDataObj = new JObject();
                string requestData = _jPostParam.ToString();
                // The using block closes the request stream before GetResponse is called, which
                // HttpWebRequest needs in order to finish sending the body.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(requestData);
                }

                string strResponse = string.Empty;

                using (var httpResponse = (HttpWebResponse)request.GetResponse())
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // A status other than OK leaves the response empty, and an empty response
                    // returns null.
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        strResponse = streamReader.ReadToEnd();
                    }

                    if (strResponse.Equals(string.Empty))
                    {
                        return null;
                    }

                    // JObject.Parse throws on invalid JSON or on a top-level array, and the catch
                    // turns either into a message and null.
                    return JObject.Parse(strResponse);
                }

            }
            catch (Exception e)
            {
                // Every exception, from connecting through to parsing, is shown to the user here,
                // so callers that get null do not show a message of their own.
                MessageBox.Show(e.Message, Properties.Resources.Str01055);
            }

            return null;
        }

        /// <summary>
        /// HTTP GET 방식으로 Json 요청 및 JObject 반환
        /// </summary>
        /// <param name="_sApiKey">API 키</param>
        /// <param name="_sBaseUrl">요청 URL</param>
        /// <param name="_jPostParam">GET 파라미터 (null이면 _sParam 사용)</param>
        /// <param name="_sParam">GET 쿼리 문자열 (예: "key1=val1&key2=val2")</param>
        /// <param name="_bAddHeaderYn">헤더 추가 여부</param>
        /// <returns>JObject</returns>
        private static JObject GetJsonCom_GET(string _sApiKey, string _sBaseUrl, JObject _jPostParam = null, string _sParam = "", bool _bAddHeaderYn = false)
        {
            // The same protocol setting as the POST path is applied, because ServicePointManager
            // settings are process-wide.
            ServicePointManager.SecurityProtocol = (SecurityProtocolType)(0x300 | 0xc00 | 0x3000);

            // 쿼리 문자열 구성
            string queryString = "";
            // A JObject argument takes priority; its properties are escaped and joined with "&".
            // Otherwise _sParam is used exactly as given.
            if (_jPostParam != null)
            {
                // For example, properties a set to x y and b set to 1 give the query a=x%20y&b=1.
                queryString = string.Join("&", _jPostParam.Properties()
                    .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value.ToString())));
            }
            else
            {
                queryString = _sParam;
            }

            // GET URL 구성 (BaseUrl?queryString)
            string fullUrl = _sBaseUrl + "?" + queryString;

            // GET Request 생성
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fullUrl);
            request.Method = "GET";
            request.ContentType = "application/json";

            request.Headers.Add("Authorization", "IgtAK " + _sApiKey);
            request.Headers.Add(HttpRequestHeader.ContentEncoding, "utf-8");

            string responseString = string.Empty;

            // There is no try block here, so network and parsing errors reach the caller. Both
            // tracking methods catch them and return false.
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream))
            {
                responseString = reader.ReadToEnd();
            }

            JObject jsonObject = new JObject();
            // The body is parsed without a status check. Only success statuses get this far,
            // because error statuses throw from GetResponse.
            return JObject.Parse(responseString);
        }

        /// <summary>
        /// Turns order lines into one courier booking row per waybill. The lines are first grouped
        /// into summary rows, then each summary row gets its addresses checked with the address
        /// service and its fare and box type set. _MainTable must be sorted by midx,
        /// invoiceno_det_moto and invoicenum so that lines of the same waybill sit next to each
        /// other. _outTable receives the address result table when a check fails, and the booking
        /// rows on success.
        /// </summary>
        public static bool Obrora_DeliveryTrans_Ord_Total(DataTable _MainTable, DataTable _dtOrderTable, DataRow _dtCjKeyRow, out DataTable _outTable, bool _bSaleYn = false, bool _bCancelYn = false)
        {
            // The Old_ values hold the previous line's keys. Because the input is sorted, a change
            // between one line and the next marks where a new waybill group begins.
            string Old_midx = string.Empty;
            string midx = string.Empty;
            string Old_invoicenum = string.Empty;
            string invoicenum = string.Empty;

            string invoiceno_det_moto = string.Empty;
            string Old_invoiceno_det_moto = string.Empty;

            // goodscnt counts the lines after the first one on the open summary row, and pname
            // holds that row's first item name until the row is flushed.
            int goodscnt = 0;

            DataTable _dtSumTable = null;
            DataTable _dtRecvTable = null;

            string sQuery = string.Empty;

            int i = 0;
            int k = 0;

            // sSno collects the keys of the lines on the open summary row, joined with semicolons.
            // It is written to detail_sno_temp when the row is flushed.
            string sSno = string.Empty;

            string pname = string.Empty;
            _outTable = null;

            // When cancelling, the first row's invoiceno_det_moto must already exist in
            // obrora_invoice. Otherwise the method returns false before anything is built.
            if (_bCancelYn)
            {
                // Only the first line's waybill is checked. With an empty _MainTable, this Rows[0]
                // access throws.
                sQuery = "SELECT * FROM obrora_invoice AS a WHERE a.invNo = '" + _MainTable.Rows[0]["invoiceno_det_moto"].ToString().Replace("'", "''") + "'";

                DataTable dt = GVar.Db.GetDataTable(sQuery);
                // A null table means the query did not run, and an empty one means the waybill is
                // not stored. Both end the method with _outTable null.
                if (dt == null) return false;
                if (dt.Rows.Count == 0) return false;
            }

            // Clone copies only the column layout of _MainTable. The two extra columns hold the
            // collected line keys and the number of lines on each waybill.
            _dtSumTable = _MainTable.Clone();
            _dtSumTable.Columns.Add(new DataColumn("detail_sno_temp", typeof(string)));
            _dtSumTable.Columns.Add(new DataColumn("goodscnt", typeof(int)));

            for (k = 0; k < _MainTable.Rows.Count; k++)
            {
                DataRow nRow = _MainTable.Rows[k];

                midx = nRow["midx"].ToString();
                invoiceno_det_moto = nRow["invoiceno_det_moto"].ToString();
                // A change of midx or invoiceno_det_moto starts a new group. Old_invoicenum is
                // cleared first, so the first line of every group always opens a new summary row.
                if (midx != Old_midx || Old_invoiceno_det_moto != invoiceno_det_moto)
                {
                    Old_invoicenum = string.Empty;
                    // Because Old_invoicenum was just cleared, the comparison below is true for
                    // any non-empty invoicenum. An empty invoicenum equals the cleared value, so
                    // that line opens no row and adds no key.
                    invoicenum = nRow["invoicenum"].ToString();
                    if (invoicenum != Old_invoicenum)
                    {
                        // The keys and item name collected for the previous summary row are
                        // written back before a new row is opened. Nothing is written when sSno is
                        // empty, so in that case pname and goodscnt of that row keep the values
                        // they were given when the row was created.
                        if (sSno != "")
                        {
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["detail_sno_temp"] = sSno;
                            sSno = string.Empty;

                            //운송장별 출력할 품목 표시 마징
                            if (goodscnt > 0)
                            {
                                // goodscnt counts the extra lines beyond the first. With three
                                // lines of item "A", pname becomes "A 외 2건" and goodscnt is stored
                                // as 3.
                                pname = pname + " 외 " + goodscnt.ToString() + "건";
                            }
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["pname"] = pname;
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["goodscnt"] = goodscnt + 1;
                            pname = string.Empty;
                            goodscnt = 0;
                        }

                        // Only the listed columns are copied, so the rest of the cloned layout
                        // stays DBNull. _MainTable must contain all of these columns, plus s_type
                        // and subseq for sales, or freight_term otherwise.
                        DataRow nSumRow = _dtSumTable.NewRow();
                        nSumRow["midx"] = nRow["midx"];
                        nSumRow["seq"] = nRow["seq"];
                        nSumRow["pname"] = nRow["pname"];
                        nSumRow["invoiceno_det_moto"] = nRow["invoiceno_det_moto"];
                        nSumRow["invoicenum"] = nRow["invoicenum"];
                        nSumRow["shipcharge"] = nRow["shipcharge"];
                        nSumRow["consignee_name"] = nRow["consignee_name"];
                        nSumRow["consignee_zipcode"] = nRow["consignee_zipcode"];
                        nSumRow["consignee_addr_m"] = nRow["consignee_addr_m"];
                        nSumRow["consignee_addr_d"] = nRow["consignee_addr_d"];
                        nSumRow["consignee_telno"] = nRow["consignee_telno"];
                        nSumRow["consignee_hpno"] = nRow["consignee_hpno"];
                        nSumRow["transport_msg"] = nRow["transport_msg"];

                        // freight_term is not read for sales, so that column is needed only when
                        // _bSaleYn is false.
                        if (!_bSaleYn)
                        {
                            nSumRow["freight_term"] = nRow["freight_term"];
                        }

                        nSumRow["invoiceno_fareSctCd"] = nRow["invoiceno_fareSctCd"];
                        nSumRow["invoiceno_oxTypCd"] = nRow["invoiceno_oxTypCd"];

                        // In this branch sSno is always set to the first line's key, in the same
                        // form that the later lines of the waybill use.
                        if (GVar.ConfigDB.AddonZalletra563Yn || GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                // A sale line is keyed as "seq:subseq" and any other line as
                                // "seq". Keys for the same waybill are joined with ";", for
                                // example "3:1;4:2".
                                sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                            }
                            else
                            {
                                sSno = nRow["seq"].ToString();
                            }
                        }
                        else if (GVar.Db.DbUser == "lanvotec" || GVar.Db.DbUser == "jalrotor_1")
                        {
                            sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                        }
                        else
                        {
                            sSno = nRow["seq"].ToString();
                        }

                        // pname now holds the first item name and goodscnt is zero. A single-line
                        // waybill therefore keeps its plain item name and gets goodscnt 1 when it
                        // is flushed.
                        pname = nRow["pname"].ToString();

                        if (_bSaleYn)
                        {
                            nSumRow["s_type"] = nRow["s_type"].ToString();
                            nSumRow["subseq"] = nRow["subseq"];
                        }

                        _dtSumTable.Rows.Add(nSumRow);

                        Old_invoicenum = invoicenum;
                    }

                    // The previous keys move forward only when a group changes. Inside a group
                    // they stay fixed, while invoicenum is tracked separately.
                    Old_midx = midx;
                    Old_invoiceno_det_moto = invoiceno_det_moto;
                }
                else
                {
                    // Within the same group, a different invoicenum still starts its own summary
                    // row, so one order can produce several waybills.
                    invoicenum = nRow["invoicenum"].ToString();
                    if (invoicenum != Old_invoicenum)
                    {
                        //운송장별 확정전송키 담기.
                        if (sSno != "")
                        {
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["detail_sno_temp"] = sSno;
                            sSno = string.Empty;

                            //운송장별 출력할 품목 표시 마징
                            if (goodscnt > 0)
                            {
                                pname = pname + " 외 " + goodscnt.ToString() + "건";
                            }
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["pname"] = pname;
                            _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["goodscnt"] = goodscnt + 1;
                            pname = string.Empty;
                            goodscnt = 0;
                        }

                        // This branch fills the same columns as the first-line branch, so a
                        // summary row has the same base values whichever branch opened it.
                        DataRow nSumRow = _dtSumTable.NewRow();
                        nSumRow["midx"] = nRow["midx"];
                        nSumRow["seq"] = nRow["seq"];
                        nSumRow["pname"] = nRow["pname"];
                        nSumRow["invoiceno_det_moto"] = nRow["invoiceno_det_moto"];
                        nSumRow["invoicenum"] = nRow["invoicenum"];
                        nSumRow["shipcharge"] = nRow["shipcharge"];
                        nSumRow["consignee_name"] = nRow["consignee_name"];
                        nSumRow["consignee_zipcode"] = nRow["consignee_zipcode"];
                        nSumRow["consignee_addr_m"] = nRow["consignee_addr_m"];
                        nSumRow["consignee_addr_d"] = nRow["consignee_addr_d"];
                        nSumRow["consignee_telno"] = nRow["consignee_telno"];
                        nSumRow["consignee_hpno"] = nRow["consignee_hpno"];
                        nSumRow["transport_msg"] = nRow["transport_msg"];

                        if (!_bSaleYn)
                        {
                            nSumRow["freight_term"] = nRow["freight_term"];
                        }

                        nSumRow["invoiceno_fareSctCd"] = nRow["invoiceno_fareSctCd"];
                        nSumRow["invoiceno_oxTypCd"] = nRow["invoiceno_oxTypCd"];

                        if (GVar.ConfigDB.AddonZalletra563Yn || GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                // In this branch, s_type and subseq are copied only when an add-on
                                // is on, and ship_base_type only when AddonZalletra563Yn is on.
                                if (GVar.ConfigDB.AddonZalletra563Yn)
                                {
                                    nSumRow["ship_base_type"] = nRow["ship_base_type"];
                                }
                                nSumRow["s_type"] = nRow["s_type"].ToString();
                                nSumRow["subseq"] = nRow["subseq"];
                            }
                        }

                        if (GVar.ConfigDB.AddonZalletra563Yn || GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString();
                                }
                            }
                        }
                        else
                        {
                            // These database users key their lines as "seq:subseq" even when
                            // neither add-on is enabled.
                            if (GVar.Db.DbUser == "lanvotec" || GVar.Db.DbUser == "jalrotor_1")
                            {
                                // For these users, the new row also gets subseq, which the
                                // first-line branch does not copy for them.
                                nSumRow["subseq"] = nRow["subseq"];
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString();
                                }
                            }
                        }

                        // The first line sets the display name. Every later line only increases
                        // the extra-item count.
                        if (pname == "")
                        {
                            pname = nRow["pname"].ToString();
                        }
                        else
                        {
                            goodscnt++;
                        }

                        // Old_invoicenum takes the new number after the row is added, so the next
                        // line with the same number joins this row instead of opening another.
                        _dtSumTable.Rows.Add(nSumRow);

                        Old_invoicenum = invoicenum;
                    }
                    else
                    {
                        // A line with the same invoicenum opens no new row. Its key is simply
                        // appended to the open row's collected keys.
                        if (GVar.ConfigDB.AddonZalletra563Yn || GVar.ConfigDB.AddonSaleInvoiceYn)
                        {
                            if (_bSaleYn)
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString();
                                }
                            }
                        }
                        else
                        {
                            if (GVar.Db.DbUser == "lanvotec" || GVar.Db.DbUser == "jalrotor_1")
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString() + ":" + nRow["subseq"].ToString();
                                }
                            }
                            else
                            {
                                if (sSno == "")
                                {
                                    sSno = nRow["seq"].ToString();
                                }
                                else
                                {
                                    sSno = sSno + ";" + nRow["seq"].ToString();
                                }
                            }
                        }

                        if (pname == "")
                        {
                            pname = nRow["pname"].ToString();
                        }
                        else
                        {
                            goodscnt++;
                        }
                    }
                }
            }

            // An empty _MainTable leaves no summary rows, so the method returns false with
            // _outTable still null.
            if (_dtSumTable == null)
            {
                return false;
            }
            if (_dtSumTable.Rows.Count == 0)
            {
                return false;
            }

            // The last summary row has no following row to trigger its flush, so its keys and item
            // name are written here after the loop.
            if (sSno != "")
            {
                _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["detail_sno_temp"] = sSno;
                sSno = string.Empty;

                //운송장별 출력할 품목 표시 마징
                if (goodscnt > 0)
                {
                    pname = pname + " 외 " + goodscnt.ToString() + "건";
                }
                _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["pname"] = pname;
                _dtSumTable.Rows[_dtSumTable.Rows.Count - 1]["goodscnt"] = goodscnt + 1;
                pname = string.Empty;
                goodscnt = 0;
            }

            // Booking rows use the send layout, so every column that TransRegBook and the label
            // drawing read exists on them.
            _dtRecvTable = GetObroraSendOrderEmptyTable().Copy();

            // Each summary row costs one address request. The first failure returns false and
            // discards the booking rows built so far, because _outTable is filled only at the end
            // or with a failed address result.
            for (i = 0; i < _dtSumTable.Rows.Count; i++)
            {
                DataTable dt = null;
                DataRow nRow = _dtSumTable.Rows[i];

                DataRow nRowRfn = _dtRecvTable.NewRow();

                // DataRow lookups by column name ignore case when no two columns differ only in
                // case, so a row whose column is jobcustcd still answers to jobCustCd.
                nRowRfn["jobCustCd"] = _dtCjKeyRow["jobCustCd"].ToString();
                // Every booking is sent as routing type "01" with order type "1" and a pickup date
                // of today in yyyyMMdd form.
                nRowRfn["ustRtgSctCd"] = "01";
                nRowRfn["ordSct"] = "1";
                nRowRfn["pickReqYmd"] = DateTime.Today.ToString("yyyyMMdd");

                // The order number is the summary row's midx. invNo and orglInvNo are left empty
                // here, and state starts at 0.
                nRowRfn["orderNo"] = nRow["midx"].ToString();
                nRowRfn["invNo"] = "";
                nRowRfn["orglInvNo"] = "";
                nRowRfn["state"] = 0;

                // The sender details always come from the first row of _dtOrderTable. The receiver
                // details come from the current summary row.
                dt = GetReqAddrRfn(_dtCjKeyRow["jobCustCd"].ToString(), _dtOrderTable.Rows[0], nRow);

                // A null table means the request failed or the service answered with an error that
                // has already been shown. The method then returns false with _outTable null.
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        nRowRfn["result"] = dt.Rows[0]["result"].ToString();
                        // Any address result other than "success" stops the whole batch. The
                        // result table is handed back through _outTable so the caller can show it.
                        if (dt.Rows[0]["result"].ToString() == "success")
                        {
                            nRowRfn["snperNm"] = _dtOrderTable.Rows[0]["comp_name"].ToString();
                            // Dashes are stripped from phone numbers, so 02-123-4567 is stored as
                            // 021234567. FormatTelNumber puts the dashes back when the label is
                            // drawn.
                            nRowRfn["snperTel"] = _dtOrderTable.Rows[0]["telno1"].ToString().Replace("-", "");
                            nRowRfn["snperCpno"] = _dtOrderTable.Rows[0]["hpno"].ToString().Replace("-", "");
                            nRowRfn["snperZipcd"] = _dtOrderTable.Rows[0]["zipcode"].ToString();
                            // snperAdr and acperAdr are the joined main and detail addresses that
                            // GetReqAddrRfn stored, not values returned by the service.
                            nRowRfn["snperAdr"] = dt.Rows[0]["snperAdr"].ToString();
                            nRowRfn["dlvMsgCont"] = "";

                            nRowRfn["acperNm"] = nRow["consignee_name"].ToString();
                            nRowRfn["acperTel"] = nRow["consignee_telno"].ToString().Replace("-", "");
                            nRowRfn["acperCpno"] = nRow["consignee_hpno"].ToString().Replace("-", "");
                            // The receiver zip code is taken from the area_no returned by the
                            // address service, not from the zip code stored on the order.
                            nRowRfn["acperZipcd"] = dt.Rows[0]["area_no"].ToString();
                            nRowRfn["acperAdr"] = dt.Rows[0]["acperAdr"].ToString();
                            nRowRfn["cusMsgCont"] = nRow["transport_msg"].ToString();

                            nRowRfn["city_gun_gu"] = dt.Rows[0]["city_gun_gu"].ToString();
                            nRowRfn["dong"] = dt.Rows[0]["dong"].ToString();
                            nRowRfn["area_no"] = dt.Rows[0]["area_no"].ToString();
                            nRowRfn["zip_no"] = dt.Rows[0]["zip_no"].ToString();
                            nRowRfn["ship_fare"] = dt.Rows[0]["ship_fare"].ToString();
                            nRowRfn["air_fare"] = dt.Rows[0]["air_fare"].ToString();
                            nRowRfn["tml_cd"] = dt.Rows[0]["tml_cd"].ToString();
                            nRowRfn["tml_nm"] = dt.Rows[0]["tml_nm"].ToString();
                            nRowRfn["filt_cd"] = dt.Rows[0]["filt_cd"].ToString();
                            nRowRfn["brnshp_nm"] = dt.Rows[0]["brnshp_nm"].ToString();
                            nRowRfn["bld_annm"] = dt.Rows[0]["bld_annm"].ToString();
                            nRowRfn["emp_nm"] = dt.Rows[0]["emp_nm"].ToString();
                            nRowRfn["lgtd"] = dt.Rows[0]["lgtd"].ToString();
                            nRowRfn["lttd"] = dt.Rows[0]["lttd"].ToString();
                            nRowRfn["dlv_msg"] = dt.Rows[0]["dlv_msg"].ToString();
                        }
                        else
                        {
                            _outTable = dt;
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // Values "A" to "F" are passed straight through as the box type. Any other value
                // becomes "A".
                if (nRow["invoiceno_oxTypCd"].ToString() == "A")
                {
                    nRowRfn["boxTypCd"] = "A";
                }
                else if (nRow["invoiceno_oxTypCd"].ToString() == "B")
                {
                    nRowRfn["boxTypCd"] = "B";
                }
                else if (nRow["invoiceno_oxTypCd"].ToString() == "C")
                {
                    nRowRfn["boxTypCd"] = "C";
                }
                else if (nRow["invoiceno_oxTypCd"].ToString() == "D")
                {
                    nRowRfn["boxTypCd"] = "D";
                }
                else if (nRow["invoiceno_oxTypCd"].ToString() == "E")
                {
                    nRowRfn["boxTypCd"] = "E";
                }
                else if (nRow["invoiceno_oxTypCd"].ToString() == "F")
                {
                    nRowRfn["boxTypCd"] = "F";
                }
                else
                {
                    nRowRfn["boxTypCd"] = "A";
                }

                // An empty item name is replaced with a fixed default, so gdsNm is never sent
                // empty.
                if (nRow["pname"].ToString() == "")
                {
                    nRowRfn["gdsNm"] = "상품";
                }
                else
                {
                    nRowRfn["gdsNm"] = nRow["pname"].ToString();
                }

                // "1" maps to fare code "01" and "2" to "02", and both carry the shipping charge.
                // Every other value maps to "03" and no sumFare is set.
                if (nRow["invoiceno_fareSctCd"].ToString() == "1")
                {
                    nRowRfn["fareSctCd"] = "01";	//현불
                    // sumFare is a string column, so the double is stored as its string form; a
                    // shipcharge of 3000 becomes the text 3000.
                    nRowRfn["sumFare"] = GMod.ConvertToDouble(nRow["shipcharge"].ToString());
                }
                else if (nRow["invoiceno_fareSctCd"].ToString() == "2")
                {
                    nRowRfn["fareSctCd"] = "02";    //착불
                    nRowRfn["sumFare"] = GMod.ConvertToDouble(nRow["shipcharge"].ToString());
                }
                else if (nRow["invoiceno_fareSctCd"].ToString() == "3")
                {
                    // No sumFare is set for code 03, so the column stays DBNull and TransRegBook
                    // sends it as an empty string.
                    nRowRfn["fareSctCd"] = "03";    //신용
                }
                else
                {
                    nRowRfn["fareSctCd"] = "03";    //신용
                }

                nRowRfn["bdpkSctCd"] = "N";
                // The bundle key has the form yyyyMMdd_customerCode_uniqueKey, so each booking row
                // gets its own key.
                nRowRfn["bdpkKey"] = nRowRfn["pickReqYmd"]?.ToString() + "_" + nRowRfn["jobCustCd"]?.ToString() + "_" + GMod.Get_Mpck_Key_Uuid();
                // The int 1 is stored as the text 1, because this is a string column.
                nRowRfn["bdpkRpnSeq"] = 1;
                // The collected line keys travel with each booking row so the caller can match the
                // booked waybill back to its order lines.
                nRowRfn["detail_sno_temp"] = nRow["detail_sno_temp"];

                _dtRecvTable.Rows.Add(nRowRfn);
            }

            // The copy is a separate table, so the caller can change it without affecting
            // _dtRecvTable.
            _outTable = _dtRecvTable.Copy();

            return true;
        }

        /// <summary>
        /// Issues the next waybill number for a customer code: take the highest 11-digit base
        /// already stored, add one, and append the base modulo 7 as a twelfth check digit. For
        /// example, a stored maximum of 12345678901 gives a base of 12345678902; 12345678902 % 7 is
        /// 4, so the result is 123456789024. Returns an empty string once the range is used up.
        /// </summary>
        public static string GetNewInvoiceNo(string _jobCustCd)
        {
            // Only the first 11 characters are compared, so the check digit never affects which
            // number is highest. The customer code has its quotes doubled before it is embedded in
            // the query.
            string query = $"SELECT MAX(LEFT(invNo, 11)) AS invNo FROM obrora_invoice WHERE jobCustCd ='{_jobCustCd?.Replace("'", "''")}'";

            // Dashes are removed before the conversion so that a number stored in a dashed form
            // still parses as a number.
            long maxInvoice = GMod.ConvertToLong(GVar.Db.ExecuteScalar(query).Replace("-", "")) + 1;
            // The check digit is always 0 to 6 because it is a remainder of division by 7.
            int Checknum = GMod.ConvertToInt(maxInvoice % 7);
            string SlideInvoiceNum = maxInvoice.ToString() + Checknum.ToString();

            // The range bounds are compared with the full 12-digit value, check digit included, so
            // EndInvoice must be stored in that same 12-digit form.
            if (GMod.ConvertToLong(SlideInvoiceNum) > EndInvoice)
            {
                // An empty string tells the caller that no number was issued.
                MessageBox.Show("운송장 번호 대역이 모두 소진되었습니다.\n택배사에 새로운 운송장 대역을 요청하세요.", "확인");
                return "";
            }
            else
            {
                // When the computed number falls below the assigned range, StartInvoice is
                // returned exactly as stored and no check digit is added. The stored start value
                // must therefore already carry its own check digit.
                if (GMod.ConvertToLong(SlideInvoiceNum) < StartInvoice)
                {
                    maxInvoice = StartInvoice;
                    return maxInvoice.ToString();
                }
                else
                {
                    return SlideInvoiceNum;
                }
            }
        }

        // 사용 가능한 남은 운송장 번호 개수를 계산하는 판별 함수
        public static int GetRemainingCount(long _maxInvoice)
        {
            // Both ends of the range count, so an EndInvoice of 1000 with a _maxInvoice of 991
            // leaves 10. A value past EndInvoice gives 0 instead of a negative count.
            if (_maxInvoice > EndInvoice)
            {
                return 0;
            }
            return (int)(EndInvoice - _maxInvoice + 1);
        }

        // 남은 개수가 기준치 이하인지 확인 (예: 기본 임계치 100개)
        public static bool IsRunningLow(long currentNumber, int threshold = 100)
        {
            // With the default threshold, 100 or fewer remaining counts as low, including 0 once
            // the range is used up.
            long remaining = GetRemainingCount(currentNumber);
            return remaining <= threshold;
        }

        /// <summary>
        /// Renders every waybill row onto preview pages. The page count is the sum of c_count, and
        /// each row repeats its label c_count times, numbered from 1. c_count must be a whole
        /// number, because the sum is parsed with Int32.Parse.
        /// </summary>
        public static void ObroraInvoicePrint(PrintPreviewWindow _wnd, DataTable _dtTable, DataTable _dtProdTable, bool _bSetYn = false)
        {
            string tmpBarcodePath = string.Empty;

            // Label images are written into this folder under the application's base directory.
            // PrintObroraInvoice builds the same path again when it exports them.
            tmpBarcodePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarcodeImages\\");
            try
            {
                // Creating a folder that already exists does not throw. Any other failure is only
                // logged, and exporting the barcode image later will then fail.
                DirectoryInfo diCreate = new DirectoryInfo(tmpBarcodePath);
                diCreate.Create();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            int iTotalCount = 0;
            // With no rows, or with c_count null on every row, the sum is DBNull, its text is
            // empty, and Int32.Parse throws before any page is set up.
            iTotalCount = Int32.Parse(_dtTable.Compute("SUM(c_count)", string.Empty).ToString());

            // The page count is fixed before InitializeDocument, so the number of pages drawn
            // below must match it.
            _wnd.m_PageCount = iTotalCount;
            _wnd.InitializeDocument();

            int iPage = 0;
            int i = 0;
            int k = 0;

            double dCount = 0;

            for (i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow nRow = _dtTable.Rows[i];

                // double.Parse follows the current culture. dCount is also passed on as the total
                // shown after the slash on each label.
                dCount = double.Parse(nRow["c_count"].ToString());

                for (k = 0; k < dCount; k++)
                {
                    // The canvas is cleared before each page is drawn, so nothing from the
                    // previous page carries over.
                    _wnd.pageCanvas.Children.Clear();
                    _wnd.Document.CurrentPageIndex = iPage;

                    Page rec = _wnd.Document.CurrentPage;

                    // k + 1 is the page number within this waybill. It is 1 on the first pass,
                    // which draws the full label, and 2 or more on continuation pages.
                    PrintObroraInvoice(_wnd, nRow, _dtProdTable, k + 1, dCount, _bSetYn);

                    _wnd.DrawPage();

                    iPage++;
                }
            }
        }

        /// <summary>
        /// Draws one label page. Page 1 draws the full waybill, with up to 8 items, or 9 when there
        /// are exactly 9. Later pages draw only the page number and the next 8 items, starting at
        /// (_iCnt − 1) × 8. For example, 20 items on page 3 shows items 16 to 19.
        /// </summary>
        static void PrintObroraInvoice(PrintPreviewWindow _wnd, DataRow _nRow, DataTable _dtProdTable, int _iCnt, double _dTotalCnt, bool _bSetYn = false)
        {
            string sData = string.Empty;
            string barcodePath = string.Empty;

            string barcodePath2 = string.Empty;

            double left_position = 0;
            double up_position = 0;
            double iTemp = 0;

            string sTmpFont = string.Empty;
            Color colorFont = Colors.Black;

            sTmpFont = "HY견고딕";

            // Every position below is offset by the two margins from the application settings.
            left_position += GMod.ConvertToDouble(Properties.Settings.Default.Printer_Invoice_LeftMargin);
            up_position += GMod.ConvertToDouble(Properties.Settings.Default.Printer_Invoice_UpMargin);

            DataRow[] nRows;

            // 변수 선언
            int limit;
            int startIndex;
            int printedCount;
            int i;
            string sFareSctCd;

            if (_iCnt == 1)
            {
                // The waybill number is turned into a one-row table so the barcode report can
                // render it. Quotes are doubled before the number is embedded in the query.
                DataTable dt = GVar.Db.GetDataTable("SELECT 1 as num, '" + _nRow["invno"].ToString().Replace("'", "''") + "' as name_1, '" + _nRow["invno"].ToString().Replace("'", "''") + "' as pce_bcode_1 FROM dual");

                // The same one-row table is exported twice, with a different second argument each
                // time, and the two images are placed in separate barcode areas on the label.
                BarCodePrint_Receipt CR = new BarCodePrint_Receipt(dt, 1);

                barcodePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarcodeImages\\");
                // The sorting-code image is named after filt_cd, so waybills that share a filt_cd
                // overwrite the same file.
                barcodePath = barcodePath + _nRow["filt_cd"].ToString() + "_1.png";

                CR.ExportToImage(barcodePath);

                BarCodePrint_Receipt CR2 = new BarCodePrint_Receipt(dt, 2);

                barcodePath2 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarcodeImages\\");
                // The second image is named after the waybill number. It is placed twice, at the
                // lower left and beside the receiver block.
                barcodePath2 = barcodePath2 + _nRow["invno"].ToString() + "_2.png";

                CR2.ExportToImage(barcodePath2);

                //터미널코드, 터미널명(ST-01 광주 북부)
                sData = _nRow["tml_cd"].ToString() + _nRow["tml_nm"].ToString();
                // The terminal code and name are joined with no separator.
                _wnd.Document.AddBorder(_wnd.Border(left_position + 4, up_position + 3, 45, 7, sData, colorFont, 22,
                TextAlignment.Center, true, false, false, false, true, fontFamily: sTmpFont));

                //지역명(광주시 북구)
                sData = _nRow["city_gun_gu"].ToString() + " " + _nRow["dong"].ToString();
                _wnd.Document.AddBorder(_wnd.Border(left_position + 4, up_position + 11, 45, 6, sData, colorFont, 17,
                    TextAlignment.Center, true, false, false, false, true, fontFamily: sTmpFont));

                _wnd.Document.AddBorder(_wnd.Border(left_position + 51, up_position + 4, 33.5, 13, barcodePath, colorFont, 30,
                    TextAlignment.Center, true, true, false, true, true, sTmpFont, VerticalAlignment.Top, 1, 1));

                //주문번호
                sData = "주문번호 " + _nRow["ordno"].ToString();
                // ordno is read in lower case, but column lookups ignore case, so a row built with
                // orderNo also answers to it.
                _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + 20, 70, 5, sData, colorFont, 12,
                    TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                // The waybill number is embedded in the filter without escaping quotes.
                nRows = _dtProdTable.Select(" invoiceno_det_moto = '" + _nRow["invno"].ToString() + "'", "midx, seq");
                //품목명
                iTemp = 22;
                // Exactly 9 items fit on page 1 without a "more items" line. With any other count,
                // 8 are shown and the rest are summarised below.
                if (nRows.Length == 9)
                {
                    limit = 9;
                }
                else
                {
                    limit = 8;
                }
                if (nRows.Length > 0)
                {
                    // On page 1 _iCnt is 1, so startIndex is always 0 here.
                    startIndex = (_iCnt * limit) - limit;
                    printedCount = 0;

                    for (i = startIndex; i < nRows.Length; i++)
                    {
                        // The quantity format groups thousands and drops trailing zeros, so 1234.5
                        // prints as 1,234.5 and 3 prints as 3.
                        sData = nRows[i]["pname"].ToString() + " " + nRows[i]["pnorm"].ToString() + " *" + string.Format("{0:#,##0.#####}", nRows[i]["qty"]);

                        if (GVar.Db.DbUser == "bralevia" || GVar.Db.DbUser == "welnozo" || GVar.Db.DbUser == "jalrotor_2")
                        {
                            // For these users, the remarks are appended only to the first item.
                            if (i == 0)
                            {
                                sData = sData + " " + nRows[i]["remarks"].ToString();
                            }
                        }

                        // Each item line sits 4 units below the previous one, and the first line
                        // is at 26.
                        iTemp += 4;
                        _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + iTemp, 80, 4.5, sData, colorFont, 12,
                            TextAlignment.Left, true, false, false, false, true, sTmpFont, VerticalAlignment.Top)
                        );

                        printedCount++;

                        if (printedCount == limit) break;

                    }

                    // 미표시 개수 표시
                    int remain = nRows.Length - printedCount;
                    if (remain > 0)
                    {
                        iTemp += 4;
                        sData = string.Format("외 {0}건", remain);

                        _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + iTemp, 80, 4.5, sData, colorFont, 12,
                            TextAlignment.Left, true, false, false, false, true, sTmpFont, VerticalAlignment.Top)
                        );
                    }

                }

                //지정 사용자는 품목 출력 제한
                if (GVar.Db.DbUser != "bralevia" && GVar.Db.DbUser != "welnozo" && GVar.Db.DbUser != "jalrotor_2")
                {
                    //운송장번호
                    sData = "운송장번호 :  " + _nRow["invno"].ToString();
                    // This block, with the waybill number, names, phone, address and fare, is
                    // drawn only for users outside the listed ones.
                    _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + 64, 70, 5, sData, colorFont, 10.5,
                        TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                    //보내는분 일부추가.
                    sData = "보내는분 :  " + _nRow["snperNm"].ToString();
                    _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + 67.5, 70, 5, sData, colorFont, 10.5,
                        TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                    //받는분
                    sData = "받는분 :  " + _nRow["acperNm"].ToString();
                    _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + 71, 50, 5, sData, colorFont, 10.5,
                        TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                    //전화번호
                    string tel = FormatTelNumber(_nRow["acperTel"].ToString() != string.Empty ? _nRow["acperTel"].ToString().ToString() : _nRow["acperCpno"].ToString());
                    sData = tel != string.Empty ? $"☎ {tel}" : "";
                    _wnd.Document.AddBorder(_wnd.Border(left_position + 51, up_position + 71, 60, 5, sData, colorFont, 10.5,
                        TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                    //주소
                    sData = "주 소 : " + _nRow["acperAdr"].ToString();
                    _wnd.Document.AddBorder(_wnd.Border(left_position + 5, up_position + 74.5, 120, 5, sData, colorFont, 10.5,
                        TextAlignment.Left, true, false, false, false, true, fontFamily: sTmpFont));

                    //운임
                    // _nRow["fareSctCd"] 값을 기반으로 분기
                    sFareSctCd = _nRow["fareSctCd"].ToString();

                    switch (sFareSctCd)
                    {
                        case "01":
                            // Only prepaid shows an amount here; a sumFare of 3000 prints as 운 임 :
                            // (현불)3,000.
                            sData = "운 임 : (현불)" + string.Format("{0:#,##0}", GMod.ConvertToDouble(_nRow["sumFare"]));
                            break;

                        case "02":
                            sData = "운 임 : (착불)";
                            break;

                        case "03":
                            sData = "운 임 : (신용)";
                            break;

                        default:
                            sData = "운 임 : (신용)";
                            break;
                    }

                    // _wnd.Document.AddBorder 메서드에 전달
                    _wnd.Document.AddBorder(
                        _wnd.Border(
                            left_position + 5, up_position + 78, 59, 5,
                            sData, colorFont, 10.5,
                            TextAlignment.Left, true, false, false, false, true,
                            fontFamily: sTmpFont));

                }

                //운송장번호 바코드
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 9, up_position + 85, 35, 12, barcodePath2, colorFont, 30,
                        TextAlignment.Center, true, true, false, true, true,
                        sTmpFont, VerticalAlignment.Top, 1, 1));

                //배달 지점명
                sData = _nRow["brnshp_nm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 50, up_position + 83, 35, 10, sData, colorFont, 20,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                //배달 사원명
                sData = _nRow["emp_nm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 50, up_position + 88, 35, 10, sData, colorFont, 15,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                //운송장번호
                sData = _nRow["invno"].ToString().Substring(0, 4) + "-" + _nRow["invno"].ToString().Substring(4, 4) + "-" + _nRow["invno"].ToString().Substring(8, 4);
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 101, up_position + 0.3, 32, 5, sData, colorFont, 13,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));

                // _nRow["fareSctCd"] 값을 기반으로 분기
                sFareSctCd = _nRow["fareSctCd"].ToString();

                switch (sFareSctCd)
                {
                    case "01":
                        // Codes 01 and 02 show the fare with thousand separators, and every other
                        // code shows only the credit mark.
                        sData = "(현)" + string.Format("{0:#,##0}", GMod.ConvertToDouble(_nRow["sumFare"]));
                        break;

                    case "02":
                        sData = "(착)" + string.Format("{0:#,##0}", GMod.ConvertToDouble(_nRow["sumFare"]));
                        break;

                    case "03":
                        sData = "(신)";
                        break;

                    default:
                        sData = "(신)";
                        break;
                }

                // _wnd.Document.AddBorder 메서드에 전달
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 135, up_position + 0.3, 20, 5,
                        sData, colorFont, 13,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                //일자.
                sData = _nRow["pickReqYmd"].ToString().Substring(0, 4) + "/" + _nRow["pickReqYmd"].ToString().Substring(4, 2) + "/" + _nRow["pickReqYmd"].ToString().Substring(6, 2);
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 168, up_position + 0.3, 22, 5, sData, colorFont, 13,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                //받는분

                sData = _nRow["acperNm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 7, 100, 5, sData, colorFont, 15,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));

                // Name, landline and mobile are joined with five spaces between them, and each
                // part is left out when it is empty.
                sData = "";
                if (_nRow["acperNm"].ToString() != string.Empty)
                {
                    sData = sData + _nRow["acperNm"].ToString();
                }
                if (_nRow["acperTel"].ToString() != string.Empty)
                {
                    sData = sData + "     " + FormatTelNumber(_nRow["acperTel"].ToString());
                }
                if (_nRow["acperCpno"].ToString() != string.Empty)
                {
                    sData = sData + "     " + FormatTelNumber(_nRow["acperCpno"].ToString());
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95.5, up_position + 12, 100, 5, sData, colorFont, 13,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));

                sData = _nRow["acperAdr"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95.5, up_position + 16.5, 100, 7, sData, colorFont, 12,
                        TextAlignment.Left, true, false, false, true, true,
                        sTmpFont, VerticalAlignment.Top));

                //보내는분

                sData = "";
                if (_nRow["snperNm"].ToString() != string.Empty)
                {
                    sData = sData + _nRow["snperNm"].ToString();
                }
                // The slash is added in both branches, so it appears even when both phone numbers
                // are empty.
                if (_nRow["snperTel"].ToString() != string.Empty)
                {
                    sData = sData + " / " + FormatTelNumber(_nRow["snperTel"].ToString());
                }
                else
                {
                    sData = sData + " / " + FormatTelNumber(_nRow["snperCpno"].ToString());
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95.5, up_position + 26.5, 50, 5, sData, colorFont, 13,
                        TextAlignment.Left, true, false, false, true, true,
                        sTmpFont, VerticalAlignment.Top));

                //운송장번호

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 145, up_position + 30, 50, 13, barcodePath2, colorFont, 34,
                        TextAlignment.Center, true, true, false, true, true,
                        sTmpFont, VerticalAlignment.Top, 1, 1));

                // The prefix is shown only for routing type 01, which
                // Obrora_DeliveryTrans_Ord_Total sets on every booking row.
                if (_nRow["ustRtgSctCd"].ToString() == "01")
                {
                    sData = "※ 일반출고 ※  ";
                }
                else
                {
                    sData = "";
                }
                sData = sData + _nRow["invno"].ToString().Substring(0, 4) + "-" + _nRow["invno"].ToString().Substring(4, 4) + "-" + _nRow["invno"].ToString().Substring(8, 4);
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 145, up_position + 43, 50, 4, sData, colorFont, 11,
                        TextAlignment.Center, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));
                sData = _nRow["invno"].ToString().Substring(0, 4) + "-" + _nRow["invno"].ToString().Substring(4, 4) + "-" + _nRow["invno"].ToString().Substring(8, 4);
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 101, up_position + 42.5, 30, 5, sData, colorFont, 12,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));

                // _nRow["fareSctCd"] 값을 기반으로 분기
                sFareSctCd = _nRow["fareSctCd"].ToString();

                switch (sFareSctCd)
                {
                    case "01":
                        sData = "(현)" + string.Format("{0:#,##0}", GMod.ConvertToDouble(_nRow["sumFare"]));
                        break;

                    case "02":
                        sData = "(착)" + string.Format("{0:#,##0}", GMod.ConvertToDouble(_nRow["sumFare"]));
                        break;

                    case "03":
                        sData = "(신)";
                        break;

                    default:
                        sData = "(신)";
                        break;
                }

                // _wnd.Document.AddBorder 메서드에 전달
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 47, 25, 8,
                        sData, colorFont, 15,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));


                // _wnd.Document.AddBorder 메서드에 페이지
                sData = _iCnt.ToString() + "/" + _dTotalCnt.ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 120.5, up_position + 47, 20, 8,
                        sData, colorFont, 15,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                // _wnd.Document.AddBorder 메서드에 전달
                sData = _nRow["brnshp_nm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 148, up_position + 48, 20, 8,
                        sData, colorFont, 12,
                        TextAlignment.Center, true, false, false, false, true,
                        fontFamily: sTmpFont));

                sData = _nRow["acperNm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 54.7, 100, 5, sData, colorFont, 13,
                        TextAlignment.Left, true, false, false, false, true,
                        fontFamily: sTmpFont));

                sData = _nRow["acperAdr"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 60, 100, 10, sData, colorFont, 15,
                        TextAlignment.Left, true, false, false, true, true,
                        sTmpFont, VerticalAlignment.Top));

                // Same fallback as above: the landline first, and the mobile number when the
                // landline is empty.
                if (_nRow["acperTel"].ToString() != string.Empty)
                {
                    sData = FormatTelNumber(_nRow["acperTel"].ToString());
                }
                else
                {
                    sData = FormatTelNumber(_nRow["acperCpno"].ToString());
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 164, up_position + 74, 27, 6, sData, colorFont, 12,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));


                // _wnd.Document.AddBorder 메서드에 보내는분
                sData = _nRow["snperNm"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 79.5, 50, 4, sData, colorFont, 11,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));

                sData = "";
                if (_nRow["snperTel"].ToString() != string.Empty)
                {
                    sData = sData + FormatTelNumber(_nRow["snperTel"].ToString());
                }
                else
                {
                    sData = sData + FormatTelNumber(_nRow["snperCpno"].ToString());
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 145, up_position + 79.5, 50, 4, sData, colorFont, 11,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));

                sData = _nRow["snperAdr"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 83.3, 100, 4, sData, colorFont, 11,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));

                //품목명
                if (GVar.Db.DbUser == "bralevia" || GVar.Db.DbUser == "welnozo" || GVar.Db.DbUser == "jalrotor_2")
                {
                    // This line needs at least one item row; with none, nRows[0] throws. Only the
                    // first item and its remarks are shown, and the rest are counted as 외 N건.
                    sData = nRows[0]["pname"].ToString() + "*" + nRows[0]["qty"].ToString();
                    sData = sData + " " + nRows[0]["remarks"].ToString();

                    if (nRows.Length > 1)
                    {
                        sData += string.Format(" 외 {0}건", nRows.Length - 1);
                    }
                }
                else
                {
                    // Everyone else gets all item names joined with "/", with no limit on the
                    // count.
                    sData = string.Join("/", nRows.Select(r => r["pname"].ToString()));
                }

                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 88, 100, 4, sData, colorFont, 11,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));

                //메모
                sData = _nRow["cusMsgCont"].ToString();
                _wnd.Document.AddBorder(
                    _wnd.Border(
                        left_position + 95, up_position + 93, 100, 4, sData, colorFont, 11,
                        TextAlignment.Left, true, false, false, false, true,
                        sTmpFont, VerticalAlignment.Top));
            }
            else
            {


                // Continuation pages draw only the page number and the next block of items.
                sData = _iCnt.ToString() + "/" + _dTotalCnt.ToString();
                _wnd.Document.AddBorder(_wnd.Border(left_position + 110, up_position + 69, 10, 7.5, sData, colorFont, 12,
                        TextAlignment.Left, true, false, false, true, true, fontFamily: sTmpFont));

                nRows = _dtProdTable.Select(" invoiceno_det_moto = '" + _nRow["invno"].ToString() + "'", "midx, seq");
                //품목명
                iTemp = 49.9;
                if (nRows.Length > 0)
                {
                    // Continuation pages hold 8 items each, counted from the first item. Page 1 of
                    // a 9-item waybill already showed item 9, so page 2 repeats nothing only when
                    // there are more than 9 items.
                    startIndex = (_iCnt * 8) - 8;
                    printedCount = 0;

                    for (i = startIndex; i < nRows.Length; i++)
                    {
                        // Continuation lines put pcode2 in brackets and end with the quantity and
                        // 개. For example, code P1, name Apple, an empty pnorm and quantity 3 give
                        // [P1]Apple -3개.
                        sData = "[" + nRows[i]["pcode2"].ToString() + "]" + nRows[i]["pname"].ToString() + " " + nRows[i]["pnorm"].ToString() + "-"
                            + string.Format("{0:#,##0.#####}", nRows[i]["qty"]) + "개";

                        iTemp += 4.1;

                        // This add-on prints the item lines at size 14 instead of 12, using the
                        // same row height.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(left_position + 4, up_position + iTemp, 120, 4.1, sData, colorFont, 14,
                            TextAlignment.Left, true, false, false, false, true, sTmpFont, VerticalAlignment.Top));
                        }
                        else
                        {
                            _wnd.Document.AddBorder(_wnd.Border(left_position + 4, up_position + iTemp, 120, 4.1, sData, colorFont, 12,
                            TextAlignment.Left, true, false, false, false, true, sTmpFont, VerticalAlignment.Top));
                        }
                        printedCount++;
                        // Stopping at 8 lines makes each continuation page end where the next
                        // page's start index begins.
                        if (printedCount == 8) break;
                    }
                }

            }
        }

        /// <summary>
        /// 숫자만 추출한 뒤, 지역번호(02, 01X 등)를 인식해 대시를 삽입합니다.
        /// - 모바일(010, 011 등) 11자리는 3-4-4
        /// - 서울(02) 9자리는 2-3-4
        /// - 나머지 10자리는 3-3-4, 8자리는 4-4
        /// - 그 외는 숫자만 반환
        /// </summary>
        /// <param name="_telno">원본 전화번호</param>
        /// <returns>대시가 삽입된 전화번호</returns>
        private static string FormatTelNumber(string _telno)
        {
            // Null or blank input, and any number that already contains a dash, is returned as
            // given, so stored dashed numbers are never rewritten.
            if (string.IsNullOrWhiteSpace(_telno) || _telno.Contains("-"))
                return _telno;

            // 숫자만 추출
            var raw = Regex.Replace(_telno, @"[^\d]", "");

            // (1) 서울(02) + 7자리(총9)
            if (raw.StartsWith("02"))
            {
                // 9자리 → (02) 3-4
                if (raw.Length == 9)
                {
                    // 021234567 becomes 02-123-4567.
                    return raw.Substring(0, 2) + "-" + raw.Substring(2, 3) + "-" + raw.Substring(5);
                }
            }
            // (2) 모바일(010, 011, 016, 017, 018, 019 등) + 총11자리
            else if (raw.StartsWith("01"))
            {
                // A number starting with 01 that does not have 11 digits, such as 0111234567,
                // matches no pattern and comes back as bare digits.
                if (raw.Length == 11)
                {
                    // 01012345678 becomes 010-1234-5678.
                    return raw.Substring(0, 3) + "-" + raw.Substring(3, 4) + "-" + raw.Substring(7);
                }
            }
            // (3) 그 외 번호
            else
            {
                // 8자리 → 4-4
                if (raw.Length == 8)
                {
                    // 15881234 becomes 1588-1234.
                    return raw.Substring(0, 4) + "-" + raw.Substring(4);
                }
                // 10자리 → (3) 3-3-4
                else if (raw.Length == 10)
                {
                    // 0311234567 becomes 031-123-4567.
                    return raw.Substring(0, 3) + "-" + raw.Substring(3, 3) + "-" + raw.Substring(6);
                }
            }

            // 그 외 → 숫자만 리턴
            return raw;
        }

    }
}
