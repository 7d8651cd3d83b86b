/*
 * Connects the local accounting-book tables to a remote accounting web API. It reads per-office
 * credentials, signs each HTTP request, posts journal slips and deletion requests, downloads
 * account, customer, slip and company lists, and keeps the local code-mapping tables. Credentials
 * are read into Amaranth10AuthInfo on first need and reused until Amaranth10AppInfo runs again.
 * Every remote call goes through GetAmaranth10Json or TransAmaranth10Json, which attach headers
 * from GetAuthHeaders and turn the JSON reply into a DataTable with JsonToDataTable. Reasons for
 * send and delete failures pile up in m_dtTable_Err until ShowErrDataTable shows and discards
 * them, so that call belongs after a batch of TransInsert or TransDEL calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Printing;
using System.Net.Sockets;
using System.Net;
using System.Security.Cryptography;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

using MjLib.DB;
using MjLib;


using System.IO;
using MjLib.Email;
using MjWpfForms;
using MjWpfControls;

using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Net.Http;

namespace J3Main.BaseClasses
{ 
    /// <summary>
    /// Holds two pieces of instance state, the cached credentials and the pending error list.
    /// Callers share both by going through Instance.
    /// </summary>
    public class modAmaranth10
    {
        #region : Properties :

        /// <summary>
        /// Null until Amaranth10AppInfo finds a key row. The send and load methods load it on
        /// demand with the logged-in user's office code, and return false or null if it is still
        /// null afterwards.
        /// </summary>
        public Amaranth10Info Amaranth10AuthInfo { get; private set; }
        /// <summary>
        /// Error rows added by SetErrDataTable across any number of send or delete calls. It is
        /// created on first use and set back to null by ShowErrDataTable.
        /// </summary>
        private DataTable m_dtTable_Err;
        /// <summary>Singleton 구현</summary>
        public static modAmaranth10 Instance { get { return instance.Value; } }

        #endregion

        #region : Amaranth10 초기화 함수들(4가지) :

        /// <summary>
        /// Amaranth10 인증정보 셋팅
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ocode">사업장코드</param>
        public void Amaranth10AppInfo(Database _db, int _ocode)
        {
            // Cleared first so that a failed query or an empty result leaves the property null,
            // which is what the callers test after loading.
            Amaranth10AuthInfo = null;
            string strSql = "";
            strSql = "";
            // Reads the connection settings stored for one office. The office code is an int, so
            // it is formatted into the WHERE clause as a plain number.
            strSql = "SELECT cocd                                           \n"
                    + ", auth_type                                           \n"
                    + ", domain                                               \n"
                    + ", callername                                           \n"
                    + ", groupseq                                             \n"
                    + ", token                                             \n"
                    + ", hash                                             \n"
                    + ", login_id                                             \n"
                    + ", login_pw                                             \n"
                    + "  FROM amaranth10_key                                \n"
                    + strSql
                    + string.Format(" WHERE ocode = {0}", _ocode);
            // Only the first row is used; any further rows for the same office are ignored.
            DataTable dt = _db.GetDataTable(strSql, true);
            if (dt == null) return;
            if (dt.Rows.Count < 1) return;

            Amaranth10AuthInfo = new Amaranth10Info();
            Amaranth10AuthInfo.cocd = dt.Rows[0]["cocd"].ToString();
            // auth_type goes through GMod.ConvertToInt while every other column becomes a string.
            // A DBNull column turns into an empty string through ToString.
            Amaranth10AuthInfo.auth_type = GMod.ConvertToInt(dt.Rows[0]["auth_type"]);
            Amaranth10AuthInfo.domain = dt.Rows[0]["domain"].ToString();
            Amaranth10AuthInfo.callerName = dt.Rows[0]["callername"].ToString();
            Amaranth10AuthInfo.groupSeq = dt.Rows[0]["groupseq"].ToString();
            Amaranth10AuthInfo.token = dt.Rows[0]["token"].ToString();
            Amaranth10AuthInfo.hash = dt.Rows[0]["hash"].ToString();
            Amaranth10AuthInfo.login_id = dt.Rows[0]["login_id"].ToString();
            Amaranth10AuthInfo.login_pw = dt.Rows[0]["login_pw"].ToString();
        }
        #endregion

        #region : GetAuthHeaders :

        // Wehago Helper
        /// <summary>
        /// 문서서버 정보
        /// </summary> 
        /// <param name="authToken">인증토큰</param>
        /// <param name="hashKey">해시키</param>
        /// <param name="url">요청url</param>
        /// <param name="callerName">요청부서명</param>
        /// <param name="groupSeq">요청사업자번호</param>
        /// <param name="transactionId">요청별트랜잭션아이디</param>
        /// <param name="timestamp">요청별타임스탬프</param>
        /// <returns></returns>
        private static List<KeyValuePair<string, string>> GetAuthHeaders(string authToken, string hashKey, string url, string callerName = null, string groupSeq = null, string transactionId = null, string timestamp = null)
        {
            // 트랜잭션 아이디 생성
            if (transactionId == null) transactionId = getTransactionId();
            // 타임스탬프 생성
            if (timestamp == null) timestamp = getTimestamp();
            // 문서서버 헤더 생성
            string body = authToken + transactionId + timestamp + url;
            // The signed text is token + transaction id + timestamp + url, joined with no
            // separators. The url is the relative path the caller passed, without any GET query
            // appended later. Example: token "T", id "AB", timestamp "100" and url "/p" sign the
            // string "TAB100/p".
            List<KeyValuePair<string, string>> header = new List<KeyValuePair<string, string>>();
            header.Add(new KeyValuePair<string, string>("transaction-id", transactionId));
            header.Add(new KeyValuePair<string, string>("Authorization", string.Format("Bearer {0}", authToken)));
            // HMAC-SHA256 keyed with the UTF-8 bytes of hashKey, computed over the UTF-8 body and
            // then Base64-encoded. The server can check it only if the transaction-id and
            // timestamp headers carry exactly the values used in the body, which is why each is
            // generated once above and reused here.
            header.Add(new KeyValuePair<string, string>("wehago-sign", Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes(hashKey)).ComputeHash(Encoding.UTF8.GetBytes(body)))));
            header.Add(new KeyValuePair<string, string>("timestamp", timestamp));
            // callerName and groupSeq are added together, and only when callerName is non-empty.
            // groupSeq is added even if it is null or empty.
            if (!string.IsNullOrEmpty(callerName))
            {
                header.Add(new KeyValuePair<string, string>("callerName", callerName));
                header.Add(new KeyValuePair<string, string>("groupSeq", groupSeq));
            }
            // The caller adds each pair to HttpWebRequest.Headers in list order.
            return header;
        }
        #endregion

        #region : ParseJson :

        /// <summary>
        /// JSON 파싱
        /// </summary>
        /// <param name="json">파싱할 json</param>
        /// <returns></returns>
        /// 
        public static DataTable JsonToDataTable(string json)
        {
            // Collects the flattened rows for the array case. The final deserialize also reads it
            // when parsing throws partway, so an exception yields the rows built up to that point,
            // or an empty table.
            JArray jsonarr = new JArray();
            int resultCode;
            string resultMsg;

            // resultData.data에 데이터가 있는 곳만 파싱함 (아마란스 10은)
            try
            {
                // A reply that is not a JSON object makes JObject.Parse throw. The catch below
                // absorbs that, and the method ends by deserializing the still-empty array.
                JObject parsedJson = JObject.Parse(json);
                JToken jt = null;

                // HasValues is false for an empty object, an empty array or a scalar. Such replies
                // take the status-only branch further down.
                if (parsedJson["resultData"] != null && parsedJson["resultData"].HasValues)
                {
                    var jResult = parsedJson["resultData"] as JObject;
                    // The payload is chosen in this order: resultData.data, then resultData.datas,
                    // then resultData itself. An array in resultData is not a JObject, so both
                    // property tests fail and the array itself is used.
                    if (jResult != null && jResult.Property("data") != null)
                    {
                        jt = JToken.Parse(parsedJson["resultData"]["data"].ToString());
                    }
                    else
                    {
                        var jDatas = parsedJson["resultData"] as JObject;
                        if (jDatas != null && jDatas.Property("datas") != null)
                        {
                            jt = JToken.Parse(parsedJson["resultData"]["datas"].ToString());
                        }
                        else
                        {
                            jt = JToken.Parse(parsedJson["resultData"].ToString());
                        }
                    }

                    // A single object is wrapped in brackets and deserialized as a one-row table
                    // with its own property names. Unlike the array path, no resultCode column is
                    // added and nested values are not filtered out here.
                    if (jt is JObject)
                    {
                        return ToObject<DataTable>("[" + jt.ToString() + "]");
                    }

                    // Each object element of an array becomes one row. The top-level resultCode is
                    // copied into every row and only scalar properties are kept, so nested objects
                    // and arrays are dropped. Example: resultCode 0 with [{a:1,b:{c:2}}] gives one
                    // row, resultCode "0" and a 1. If resultCode is missing at the top level, or
                    // an element has its own resultCode property, Add throws and the rows gathered
                    // so far are returned.
                    foreach (var arrItem in jt.Children<JObject>())
                    {
                        JObject jo = new JObject();
                        jo.Add("resultCode", parsedJson["resultCode"].ToString());
                        foreach (JProperty jp in arrItem.Properties())
                        {
                            if (jp.Value is JValue)
                            {
                                jo.Add(jp.Name, jp.Value);
                            }
                        }
                        jsonarr.Add(jo);
                    }
                }
                else
                {
                    // Status-only reply: a fixed four-column table with one row, so callers can
                    // still read resultCode and resultMsg. midx and resultData stay DBNull.
                    DataTable dt = new DataTable
                    {
                        Columns =
                            {
                                "midx",
                                "resultCode",
                                "resultMsg",
                                "resultData"
                            }
                    };

                    // The explicit int cast throws if resultCode is present but not numeric. That
                    // lands in the catch, and the method returns an empty table instead of this
                    // one.
                    resultCode = parsedJson["resultCode"] != null ? (int)parsedJson["resultCode"] : 0;
                    resultMsg = parsedJson["resultMsg"] != null ? (string)parsedJson["resultMsg"] : String.Empty;

                    DataRow row = dt.NewRow();
                    row["midx"] = DBNull.Value;
                    row["resultCode"] = resultCode;
                    row["resultMsg"] = resultMsg;
                    row["resultData"] = DBNull.Value;
                    dt.Rows.Add(row);

                    return dt;
                }

            }
            catch (Exception)
            {
            }

            // Reached after the array loop or after an exception. Deserializing "[]" produces a
            // table with no rows.
            return ToObject<DataTable>(jsonarr.ToString());
        }
        #endregion

        #region : ObjectToDataTable :

        /// <summary>
        /// Builds a table named OutputData with exactly one row, with one column per public
        /// property of data holding that property's value. A null data throws at GetType.
        /// </summary>
        public static DataTable ObjectToDataTable(object data)
        {
            var dt = new DataTable("OutputData");
            // The row is attached before any column exists. Columns added later extend it, so each
            // value is written into Rows[0] as soon as its column appears.
            var row = dt.NewRow();
            dt.Rows.Add(row);

            data.GetType().GetProperties().ToList().ForEach(field =>
            {
                try
                {
                    // An indexer property throws here because no index arguments are passed, and
                    // the empty catch skips it before any column is added.
                    var value = field.GetValue(data, null);

                    // A property type that DataColumn cannot hold, such as Nullable<T>, throws
                    // here and only that property is skipped. If the column is added but the
                    // assignment fails, the column stays with no value.
                    dt.Columns.Add(field.Name, field.PropertyType);
                    dt.Rows[0][field.Name] = field.GetValue(data, null);
                }
                catch
                {

                }
            });

            return dt;
        }

        #endregion

        #region : ToObject :

        /// <summary>
        /// converting to c# class
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        /// 
        public static T ToObject<T>(string value)
        {
            // JsonToDataTable uses this to turn a JSON array string into a DataTable.
            // NullValueHandling.Ignore skips null members during deserialization.
            return JsonConvert.DeserializeObject<T>(value, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }
        #endregion
       
        #region : getTimestamp :

        /// <summary>
        /// 발행 타임스탬프 생성[wehago-sign 생성]
        /// </summary>
        /// <returns></returns>
        private static string getTimestamp()
        {
            // 변경가능한 시간이 아님.
            return string.Format("{0:0.}", Math.Floor((DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds) / 1000));
        }
        #endregion

        #region : getTransactionId :

        /// <summary>
        /// 발행 트랜잭션 아이디 생성
        /// </summary>
        /// <returns></returns>
        private static string getTransactionId()
        {
            Random random = new Random();
            StringBuilder sb = new StringBuilder();
            // Builds 32 characters, one per pass, each the first hex digit of (i + r) * 65536 with
            // r in [0,1). Convert.ToInt32 rounds to the nearest integer. Example: i = 2 and r =
            // 0.25 give 147456, which is 0x24000, so this pass adds "2".
            for (int i = 0; i < 32; i++) sb.Append(Convert.ToInt32((i + random.NextDouble()) * 65536).ToString("X").Substring(0, 1));
            return sb.ToString();
        }
        #endregion


        #region : 회계 전표전송 :

        /// <summary>
        /// 아마란스10 회계전표 전송 - 개별전송
        /// </summary>
        /// <param name="_masterIndex"></param>
        /// <returns></returns>
        public bool TransInsert(int _masterIndex)
        {
            // Every failure path ends as false, including an HttpException thrown by
            // TransAmaranth10Json. A reason is kept only where SetErrDataTable is called;
            // exceptions return false with no recorded message.
            try
            {


                // 마스터키값이 없으면 탈출.
                if (_masterIndex <= 0) return false;

                // Credentials come from the logged-in user's office code, not from the slip's own
                // ocode. The query below joins the key table on the slip's ocode to get groupseq.
                if (Amaranth10AuthInfo == null)
                    Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

                if (Amaranth10AuthInfo == null)
                    return false;

                if (m_dtTable_Err == null) GetErrEmptyTable();



                string strSql = string.Empty;

                double nTotLocalAmt = 0.0;
                double nTemp = 0.0f;

                // Returns one row per detail line of the slip. The inner joins drop lines with no
                // matching account, customer or key row. The left joins keep lines that have no
                // mapping, and on those lines trcd or acctcd reads as an empty string for the
                // checks below.
                strSql = "";
                strSql += " SELECT a.midx, a.dealdate, a.ocode, a.dealseq, ";
                strSql += " a.transseq,";
                strSql += " b.midx, b.seq, b.slip_type, b.account_code, b.ac_ccode, b.dr_amt, b.cr_amt, b.brief_cont," ;
                strSql += " c.name AS account_name, d.co_name, d.ccode, ";
                strSql += " e.trcd, f.acctcd, g.groupseq, g.cocd";
                strSql += " FROM accountbook_m AS a";
                strSql += " INNER JOIN accountbook_d AS b ON a.midx = b.midx";
                strSql += " INNER JOIN accounts AS c ON b.account_code = c.code";
                strSql += " INNER JOIN account_cust AS d ON b.ac_ccode = d.code";
                strSql += " LEFT JOIN amaranth10_cust AS e ON b.ac_ccode = e.ccode";
                strSql += " LEFT JOIN amaranth10_accounts AS f ON b.account_code = f.account_code";
                strSql += " INNER JOIN amaranth10_key AS g ON a.ocode=g.ocode";
                strSql += " WHERE a.midx = " + _masterIndex.ToString();
                DataTable dt = GVar.Db.GetDataTable(strSql, true);
                // Null means the query failed. An empty table passes this check and later fails at
                // dt.Rows[0], which the catch turns into false.
                if (dt == null) return false;

                // ------------------

                JObject jsonData = new JObject();
                JArray jdArr = new JArray();

                string sErrId = string.Empty;

                // Lines are checked in query order. A missing customer mapping stops the whole
                // slip at once, while a missing account mapping or sequence only skips that line,
                // and the other lines are still sent.
                foreach (DataRow dr in dt.Rows)
                {
                     // 더존~아마란스 송부순번이 누락된 경우만 갱신
                    if(GMod.ConvertToInt(dr["transseq"]) == 0)
                    {
                        NewTransSeqUpdate(GVar.Db, GMod.ConvertToInt(dr["midx"]));
                        int nNewTransSeq = GMod.ConvertToInt(GVar.Db.ExecuteScalarObject("SELECT transseq FROM accountbook_m WHERE midx=" + GMod.ConvertToInt(dr["midx"]).ToString()));    // 채번된 순번으로 갱신
                        if (nNewTransSeq > 0)
                        {
                            // Every row in dt belongs to the one requested master, so the filter
                            // reaches all lines of the slip. AcceptChanges keeps those edits out
                            // of the DataTable's pending-change state.
                            DataRow[] drget = dt.Select("midx=" + GMod.ConvertToInt(dr["midx"]).ToString());
                            for (int ii = 0; ii < drget.Length; ii++)
                            {
                                drget[ii]["transseq"] = nNewTransSeq;
                                drget[ii].AcceptChanges();
                            }
                        }
                    }
                    
                    // trcd is empty when the left join found no customer mapping. The message
                    // names the local customer code and name, and returning here means nothing is
                    // posted for this slip.
                    if (dr["trcd"].ToString() == string.Empty)
                    {
                        sErrId = "더존 회계 거래처 연결이 되어있지 않습니다." + Environment.NewLine;
                        sErrId += "거래처[" + dr["ac_ccode"].ToString() + ":" + dr["co_name"].ToString() + "] 매핑처리 후 수동으로 회계전표 전송처리바랍니다.";
                        SetErrDataTable(dr["midx"].ToString(), sErrId);
                        return false;
                    }

                    // The account mapping is missing. The error is recorded but the loop carries
                    // on, so the remaining mapped lines are still posted.
                    if (dr["acctcd"].ToString() == string.Empty)
                    {
                        sErrId = "거래처는 연결되었고 회계계정과목 연결이 되어있지 않습니다." + Environment.NewLine;
                        sErrId += "계정과목[" + dr["account_code"].ToString() + ":" + dr["account_name"].ToString() + "]을 매핑처리 후 수동으로 회계전표 전송처리바랍니다.";
                        SetErrDataTable(dr["midx"].ToString(), sErrId);
                    }
                    else if (GMod.ConvertToInt(dr["transseq"]) <= 0)
                    {
                        sErrId = "회계전표 [더존전송순번] 생성오류!" + Environment.NewLine;
                        sErrId += "회계전표번호: " + dr["midx"].ToString();
                        SetErrDataTable(dr["midx"].ToString(), sErrId);
                    }
                    else
                    {
                        nTemp = 0;

                        // slip_type "3" takes the debit amount and "4" the credit amount, the same
                        // codes GetdrcrFgString labels. Any other type gives 0, and the line is
                        // left out. Example: slip_type "4" with cr_amt 15000 sends acctAm 15000
                        // and drcrFg "4".
                        switch (dr["slip_type"].ToString())
                        {
                            case "3":
                                nTemp = GMod.ConvertToDouble(dr["dr_amt"]);
                                break;
                            case "4":
                                nTemp = GMod.ConvertToDouble(dr["cr_amt"]);
                                break;
                            default:
                                nTemp = 0;
                                break;
                        }

                        // Zero-amount lines are left out of the payload. menuLnSq comes straight
                        // from the local seq column, so an omitted line leaves a gap in the
                        // numbers sent.
                        if (nTemp != 0)
                        {
                            nTotLocalAmt += nTemp;

                            // One remote line: dealdate as yyyyMMdd, slip number from transseq,
                            // line number from seq, plus the mapped account and customer codes.
                            // dr["trCd"] resolves to the trcd column because DataRow column lookup
                            // falls back to a case-insensitive match.
                            JObject jo2 = new JObject();
                            jo2.Add("inDivCd", Amaranth10AuthInfo.cocd);
                            jo2.Add("menuDt", Convert.ToDateTime(dr["dealdate"]).ToString("yyyyMMdd"));
                            jo2.Add("menuSq", Convert.ToInt32(dr["transseq"]));
                            jo2.Add("menuLnSq", Convert.ToInt32(dr["seq"]));
                            jo2.Add("drcrFg", dr["slip_type"].ToString());
                            jo2.Add("acctCd", dr["acctcd"].ToString());
                            jo2.Add("acctAm", nTemp);
                            jo2.Add("supAm", 0);
                            jo2.Add("trCd", dr["trCd"].ToString());
                            jo2.Add("trNm", dr["co_name"].ToString());
                            jo2.Add("isuDoc", "");	// 증빙유형
                            jo2.Add("attrCd", "");	// 귀속유형
                            jo2.Add("rmkDc", dr["brief_cont"].ToString());
                            jo2.Add("docuTy", "");	// 전표출처(문서종류)
                            jdArr.Add(jo2);
                        }
                        
                    }

                }


                // The company code comes from the cached credentials and groupSeq from the first
                // joined row. The request is posted even when jdArr is empty, for example when
                // every line lacked an account mapping.
                jsonData.Add("coCd", Amaranth10AuthInfo.cocd);
                jsonData.Add("groupSeq", dt.Rows[0]["groupseq"].ToString());
                jsonData.Add("data", jdArr);

                DataTable resultTable = null;
                // bResult is true whenever the HTTP call returned 200. The loop below turns it to
                // false when the reply body reports a non-zero result code.
                bool bResult = TransAmaranth10Json(GVar.Db, "POST", "/apiproxy/api11A10", jsonData, out resultTable);

                // The reply's columns depend on JsonToDataTable. A resultMsg column is read first,
                // otherwise an errorMsg column, and a row with neither is ignored. Each failure is
                // recorded against the slip's master index.
                if (resultTable != null && resultTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in resultTable.Rows)
                    {
                        if (dr.Table.Columns.Contains("resultMsg"))
                        {
                            if (dr["resultCode"].ToString() != "0")
                            {
                                SetErrDataTable(dt.Rows[0]["midx"].ToString(), "[생성실패]" + dr["resultMsg"].ToString());
                                bResult = false;
                            }
                        }
                        else if (dr.Table.Columns.Contains("errorMsg"))
                        {
                            if (dr["resultCode"].ToString() != "0")
                            {
                                SetErrDataTable(dt.Rows[0]["midx"].ToString(), "[생성실패]" + dr["errorMsg"].ToString());
                                bResult = false;
                            }
                        }
                    }
                }

                return bResult;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion


        #region : 회계 전표 삭제 :

        /// <summary>
        /// 아마란스10 회계전표 삭제
        /// </summary>
        /// <param name="_midx">전송실패 메시지리스트 매칭키값</param>
        /// <param name="_menuDt">회계전표날짜</param>
        /// <param name="_menuSq">회계전표번호</param>
        /// <returns></returns>
        public bool TransDEL(string _midx, string _menuDt, string _menuSq )
        {
            // Asks the server to delete one posted slip, identified by its date and number. _midx
            // only labels error rows and is not sent.
            try
            {
                // Returns false only when both are empty strings; if just one is empty, the
                // request is still sent.
                if (_menuDt == string.Empty && _menuSq == string.Empty)
                    return false;

                if (Amaranth10AuthInfo == null)
                    Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

                if (Amaranth10AuthInfo == null)
                    return false;

                // ------------------

                JObject jsonData = new JObject();

                // The body carries only the company code, date and number. groupSeq reaches the
                // server only as a header, and only when callerName is set.
                jsonData.Add("coCd", Amaranth10AuthInfo.cocd);
                jsonData.Add("menuDt", _menuDt);
                jsonData.Add("menuSq", _menuSq);

                DataTable resultTable = null;
                bool bResult = TransAmaranth10Json(GVar.Db, "POST", "/apiproxy/api11A17", jsonData, out resultTable);

                // Same reply handling as TransInsert, except that in the errorMsg form failure is
                // read from errorCode rather than resultCode.
                if (resultTable != null && resultTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in resultTable.Rows)
                    {
                        if (dr.Table.Columns.Contains("resultMsg"))
                        {
                            if (dr["resultCode"].ToString() != "0")
                            {
                                SetErrDataTable(_midx, "[삭제실패]" + dr["resultMsg"].ToString());
                                bResult = false;
                            }
                        }
                        else if (dr.Table.Columns.Contains("errorMsg"))
                        {
                            if (dr["errorCode"].ToString() != "0")
                            {
                                SetErrDataTable(_midx, "[삭제실패]" + dr["errorMsg"].ToString());
                                bResult = false;
                            }
                        }
                    }
                }

                return bResult;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion




        #region : 회계 계정과목 호출 :

        /// <summary>
        /// 아마란스 계정과목 요청함수
        /// </summary>
        /// <returns></returns>
        public DataTable LoadDataTable_Account()
        {
            // Any exception, including an HttpException for a failed reply, becomes null. A null
            // result therefore looks the same as missing credentials.
            try
            {
                if (Amaranth10AuthInfo == null)
                    Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

                if (Amaranth10AuthInfo == null)
                    return null;

                // The body is {"coCd": company code}, serialized as indented JSON and posted as
                // UTF-8 by GetAmaranth10Json.
                var parameter = new Dictionary<string, object>
                {
                    { "coCd", Amaranth10AuthInfo.cocd},
                };

                string jsonData = JsonConvert.SerializeObject(parameter, Formatting.Indented);

                // JsonToDataTable flattens the reply, so each returned item becomes a row holding
                // only its scalar fields plus resultCode.
                return GetAmaranth10Json(GVar.Db, "POST", "/apiproxy/api11A02", jsonData);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region : 회계 거래처 호출 :

        /// <summary>
        /// 아마란스 거래처 요청함수
        /// </summary>
        /// <returns></returns>
        public DataTable LoadDataTable_Cust()
        {
            // Same flow as LoadDataTable_Account with a different endpoint. It returns null if
            // credentials are missing or the call throws.
            try
            {

                if (Amaranth10AuthInfo == null)
                    Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

                if (Amaranth10AuthInfo == null)
                    return null;

                var parameter = new Dictionary<string, object>
                {
                    { "coCd", Amaranth10AuthInfo.cocd},
                };

                string jsonData = JsonConvert.SerializeObject(parameter, Formatting.Indented);

                return GetAmaranth10Json(GVar.Db, "POST", "/apiproxy/api16S11", jsonData);

            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region : 회계 전표 리스트 요청 :

        /// <summary>
        /// 아마란스 전표리스트 요청함수
        /// </summary>
        /// <param name="_frDt">시작일자</param>
        /// <param name="_toDt">종료일자</param>
        /// <returns></returns>
        public DataTable LoadDataTable_TransList(string _frDt, string _toDt)
        {
            try
            {
                if (Amaranth10AuthInfo == null)
                    Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);

                if (Amaranth10AuthInfo == null)
                    return null;

                // The dates are passed through as given, with no conversion. viewCount is always
                // sent as 100000.
                var parameter = new Dictionary<string, object>
                {
                    { "coCd", Amaranth10AuthInfo.cocd},
                    { "frDt", _frDt},
                    { "toDt", _toDt},
                    { "viewCount", 100000},
                };

                string jsonData = JsonConvert.SerializeObject(parameter, Formatting.Indented);

                return GetAmaranth10Json(GVar.Db, "POST", "/apiproxy/api11A16", jsonData);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion

        #region : 회계 사업자 정보 호출 :

        /// <summary>
        /// 아마란스 사업자정보 호출
        /// </summary>
        /// <returns></returns>
        public DataTable LoadDataTable_CoCd()
        {
            // Unlike the other loaders, this one does not check credentials itself.
            // GetAmaranth10Json loads them, and if none are found, reading
            // Amaranth10AuthInfo.domain throws and this catch returns null.
            try
            {
                var parameter = new Dictionary<string, object>
                {
                    { "searchText", ""},

                };

                string jsonData = JsonConvert.SerializeObject(parameter, Formatting.Indented);

                return GetAmaranth10Json(GVar.Db, "POST", "/apiproxy/api16S08", jsonData);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion



        #region : GetAmaranth10Json :

        /// <summary>
        /// 아마란스 10.0 데이터 조회 요청함수
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_method"></param>
        /// <param name="_url"></param>
        /// <param name="_parameter"></param>
        /// <returns></returns>
        public DataTable GetAmaranth10Json(Database _db, string _method, string _url, string _parameter)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so each call resets the
            // protocols used by every other HTTPS request in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 |
                                                   SecurityProtocolType.Tls13;
            // Loads credentials if needed but does not test the result. With none, the Uri
            // construction below throws NullReferenceException.
            if (Amaranth10AuthInfo == null)
                Amaranth10AppInfo(_db, GVar.LoginUser.OfficeCode);

            string reUrl = _url;

            // For GET the parameter string is appended after "?" exactly as given, so it must
            // already be in query form. For POST it becomes the body, and any other method sends
            // neither.
            if (_method.ToUpper().Equals("GET") && _parameter != null && _parameter.Length > 0)
                reUrl += "?" + _parameter;

            // The path is resolved against the stored domain. Because the API paths start with
            // "/", they replace any path part of the domain and keep only its scheme, host and
            // port.
            HttpWebRequest request = WebRequest.Create(new Uri(new Uri(Amaranth10AuthInfo.domain), reUrl)) as HttpWebRequest;
            request.Method = _method;
            request.ContentType = "application/json";
            request.Headers.Add(HttpRequestHeader.ContentEncoding, "utf-8");
            // Each call gets a fresh transaction id and timestamp. The signature covers _url only,
            // not the query appended for GET.
            GetAuthHeaders(Amaranth10AuthInfo.token, Amaranth10AuthInfo.hash, _url, Amaranth10AuthInfo.callerName, Amaranth10AuthInfo.groupSeq, null, null).ForEach(header => { request.Headers.Add(header.Key, header.Value); });

            // ContentLength must be set before GetRequestStream is opened. It counts UTF-8 bytes,
            // not characters, so each Korean syllable counts three bytes.
            if (_method.ToUpper().Equals("POST") && _parameter != null && _parameter.Length > 0)
            {
                var encodedItems = Encoding.UTF8.GetBytes(_parameter);
                request.ContentLength = encodedItems.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(encodedItems, 0, encodedItems.Length);
                }
            }

            HttpWebResponse response = null;

            try
            {
                // GetResponse throws WebException for error statuses, so the else branch only sees
                // other statuses that came back without throwing, such as 201.
                response = request.GetResponse() as HttpWebResponse;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string postResponse = null;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        postResponse = reader.ReadToEnd();
                    }
                    response.Close();



                    // The body is read fully as UTF-8 before parsing. An empty body makes
                    // JObject.Parse throw inside JsonToDataTable, which then returns an empty
                    // table.
                    return JsonToDataTable(postResponse);
                }
                else
                {
                    throw new HttpException((int)response.StatusCode, response.StatusDescription);
                }
            }
            catch (WebException wex)
            {
                // When an HTTP response exists, its status code and description are rethrown as
                // HttpException. When there is none, as with connection or timeout failures, the
                // original WebException propagates.
                response = wex.Response as HttpWebResponse;
                if (response == null) throw;
                throw new HttpException((int)response.StatusCode, response.StatusDescription);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion


        #region : TransAmaranth10Json :

        /// <summary>
        /// 아마란스10.0 데이터 변경 송신지함수
        /// </summary>
        /// <returns></returns>
        public bool TransAmaranth10Json(Database _db, string _method, string _url, JObject _jsonData, out DataTable _dt)
        {
            // Builds the request the same way as GetAmaranth10Json, but takes a JObject and
            // reports success apart from the parsed reply, which comes back through _dt.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 |
                                       SecurityProtocolType.Tls13;

            if (Amaranth10AuthInfo == null)
                Amaranth10AppInfo(_db, GVar.LoginUser.OfficeCode);

            // _dt stays null when the reply body is empty, so callers test it before reading rows.
            _dt = null;

            string reUrl = _url;

            // For GET, the formatted JSON text is appended after "?" without encoding. Both
            // callers in this class use POST.
            if (_method.ToUpper().Equals("GET") && _jsonData != null && _jsonData.ToString().Length > 0)
                reUrl += "?" + _jsonData.ToString();

            HttpWebRequest request = WebRequest.Create(new Uri(new Uri(Amaranth10AuthInfo.domain), reUrl)) as HttpWebRequest;
            request.Method = _method;
            request.ContentType = "application/json";
            request.Headers.Add(HttpRequestHeader.ContentEncoding, "utf-8");
            GetAuthHeaders(Amaranth10AuthInfo.token, Amaranth10AuthInfo.hash, _url, Amaranth10AuthInfo.callerName, Amaranth10AuthInfo.groupSeq, null, null).ForEach(header => { request.Headers.Add(header.Key, header.Value); });

            if (_method.ToUpper().Equals("POST") && _jsonData != null && _jsonData.ToString().Length > 0)
            {
                // The body is JObject.ToString(), which Json.NET writes with indentation.
                var encodedItems = Encoding.UTF8.GetBytes(_jsonData.ToString());

                request.ContentLength = encodedItems.Length;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(encodedItems, 0, encodedItems.Length);
                }
            }

            HttpWebResponse response = null;

            try
            {
                response = request.GetResponse() as HttpWebResponse;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    string postResponse = null;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        postResponse = reader.ReadToEnd();
                    }
                    // The body is parsed only if it is non-empty. The method returns true for any
                    // 200 reply, even when the body reports a failure, so callers must inspect
                    // _dt.
                    if (postResponse.Length > 0) _dt = (JsonToDataTable(postResponse));
                    response.Close();

                    return true;
                }
                else
                {
                    throw new HttpException((int)response.StatusCode, response.StatusDescription);
                }
            }
            catch (WebException wex)
            {
                // Same mapping as in GetAmaranth10Json: an HTTP status becomes HttpException, and
                // a failure with no response is rethrown unchanged.
                response = wex.Response as HttpWebResponse;
                if (response == null) throw;
                throw new HttpException((int)response.StatusCode, response.StatusDescription);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region : 계정과목 연동 GET/SET 함수들 :

        /// <summary>
        /// 계정과목 매핑자료 확인
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_ocode"></param>
        /// <param name="_account_code"></param>
        /// <returns></returns>
        public bool AccountSyncCheck(Database _db, int _ocode, string _account_code)
        {
            // True only when a mapping row exists for this office and account code. A failed query
            // (null table) or any exception reads as "not mapped".
            try
            {
                string strSql = string.Empty;
                strSql = "SELECT account_code, acctcd FROM amaranth10_accounts ";
                strSql += string.Format(" WHERE ocode ={0}", _ocode);
                // EscapeSqlValue doubles quotes and backslashes before the value goes between
                // single quotes.
                strSql += "   AND account_code = '" + EscapeSqlValue(_account_code) + "'";
                DataTable dtTemp = _db.GetDataTable(strSql, true);
                if (dtTemp == null) return false;

                if (dtTemp.Rows.Count == 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 더존 매핑자료 적재
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_account_code"></param>
        /// <param name="_acctcd"></param>
        /// <param name="_autoyn"></param>
        /// <returns></returns>
        public bool AccountSyncInsert(Database _db, string _account_code, string _acctcd, int _autoyn)
        {
            // Uses the logged-in user's office rather than a passed office code. The delete's
            // result is ignored, so it works the same whether or not a row existed.
            try
            {

                // 사업장의 동일한 계정과목명 또는 계정과목코드가 있다면 UPDATE 없다면 INSERT 한다. 12.20
                // 동일키값 검증소스 SQL 2012 Merge가능구문 자료없음.
                // 하나만 삭제후 INSERT 함.
                string strSql = " DELETE FROM amaranth10_accounts";
                strSql += string.Format(" WHERE ocode={0}", GVar.LoginUser.OfficeCode);
                strSql += string.Format("   AND account_code='{0}'", EscapeSqlValue(_account_code));
                _db.ExecuteNonQuerySilent(strSql);

                StringBuilder addFieldNumber = new StringBuilder();
                // _autoyn is written as a bare number. The method returns true when the insert
                // reports at least one affected row.
                strSql = string.Format("INSERT INTO {0} (ocode, account_code, acctcd, autoyn) VALUES (", "amaranth10_accounts");
                strSql += GVar.LoginUser.OfficeCode.ToString();
                strSql += ", '" + EscapeSqlValue(_account_code) + "'";
                strSql += ", '" + EscapeSqlValue(_acctcd) + "'";
                strSql += string.Format(", {0}", _autoyn);
                strSql += ")";

                if (_db.ExecuteNonQuery(strSql) <= 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 기존 계정과목 매핑자료 업데이트
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_newRow"></param>
        /// <param name="_account_code"></param>
        /// <returns></returns>
        public bool AccountSyncUpdate(Database _db, DataRow _newRow, string _account_code)
        {
            // The database helper appends to addFieldNumber from _newRow. The WHERE clause then
            // goes into the same builder, and the result is placed after "UPDATE
            // amaranth10_accounts SET ".
            try
            {
                string strSql;
                StringBuilder addFieldNumber = new StringBuilder();
                strSql = string.Format("UPDATE {0} SET ", "amaranth10_accounts");
                _db.UpdateAppendA(addFieldNumber, _newRow, "acctCd");
                _db.UpdateAppendN(addFieldNumber, _newRow, "0");

                addFieldNumber.AppendFormat(
                    " WHERE ocode={0} AND account_code='{1}'", GVar.LoginUser.OfficeCode,
                    EscapeSqlValue(_account_code));
                strSql += addFieldNumber.ToString();

                // Zero affected rows returns false, which includes the case where no mapping
                // matches this office and account code.
                if (_db.ExecuteNonQuery(strSql) <= 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true unless building or running the statement throws. The result of
        /// ExecuteNonQuerySilent is not checked, so deleting a row that does not exist also returns
        /// true.
        /// </summary>
        public bool AccountSyncDel(Database _db, int _ocode, string _account_code)
        {
            try
            {
                string strSql = string.Empty;
                strSql = "DELETE FROM amaranth10_accounts ";
                strSql += string.Format(" WHERE ocode ={0}", _ocode);
                strSql += "   AND account_code = '" + EscapeSqlValue(_account_code) + "'";
                _db.ExecuteNonQuerySilent(strSql);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region : 거래처 연동 GET/SET 함수들 :

        /// <summary>
        /// 거래처 매핑자료 확인
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_ocode"></param>
        /// <param name="_ccode"></param>
        /// <returns></returns>
        public bool CustSyncCheck(Database _db, int _ocode, string _ccode)
        {
            // Same rule as AccountSyncCheck, applied to customer mappings: true only when a row
            // for this office and customer code exists.
            try
            {
                string strSql = string.Empty;
                strSql = "SELECT ccode, trcd FROM amaranth10_cust ";
                strSql += string.Format(" WHERE ocode ={0}", _ocode);
                strSql += "   AND ccode = '" + EscapeSqlValue(_ccode) + "'";
                DataTable dtTemp = _db.GetDataTable(strSql, true);
                if (dtTemp == null) return false;

                if (dtTemp.Rows.Count == 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 더존 매핑자료 적재
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_ccode"></param>
        /// <param name="_trcd"></param>
        /// <param name="_autoyn"></param>
        /// <returns></returns>
        public bool CustSyncInsert(Database _db, string _ccode, string _trcd, int _autoyn)
        {
            // Customer version of AccountSyncInsert: removes any row for the logged-in office and
            // customer code, then inserts the new trcd.
            try
            {
                // 사업장의 동일한 거래처코드가 있다면 UPDATE 없다면 INSERT 한다. 12.20
                // 동일키값 검증소스 SQL 2012 Merge가능구문 자료없음.
                // 하나만 삭제후 INSERT 함.
                string strSql = " DELETE FROM amaranth10_cust";
                strSql += string.Format(" WHERE ocode={0}", GVar.LoginUser.OfficeCode);
                strSql += string.Format("   AND ccode='{0}'", EscapeSqlValue(_ccode));
                _db.ExecuteNonQuerySilent(strSql);

                StringBuilder addFieldNumber = new StringBuilder();
                strSql = string.Format("INSERT INTO {0} (ocode, ccode, trcd, autoyn) VALUES (", "amaranth10_cust");
                strSql += GVar.LoginUser.OfficeCode.ToString();
                strSql += ", '" + EscapeSqlValue(_ccode) + "'";
                strSql += ", '" + EscapeSqlValue(_trcd) + "'";
                strSql += string.Format(", {0}", _autoyn);
                strSql += ")";

                if (_db.ExecuteNonQuery(strSql) <= 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 매핑자료 업데이트
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_newRow"></param>
        /// <param name="_ccode"></param>
        /// <returns></returns>
        public bool CustSyncUpdate(Database _db, DataRow _newRow, string _ccode)
        {
            // Customer version of AccountSyncUpdate, keyed by the logged-in office and ccode. It
            // returns false when no row is affected.
            try
            {
                string strSql;
                StringBuilder addFieldNumber = new StringBuilder();

                strSql = string.Format("UPDATE {0} SET ", "amaranth10_cust");
                _db.UpdateAppendA(addFieldNumber, _newRow, "trcd");
                _db.UpdateAppendN(addFieldNumber, _newRow, "0");
                addFieldNumber.AppendFormat(
                    " WHERE ocode={0} AND ccode='{1}'", GVar.LoginUser.OfficeCode,
                    EscapeSqlValue(_ccode));
                strSql += addFieldNumber.ToString();

                if (_db.ExecuteNonQuery(strSql) <= 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true even when no row matched, as AccountSyncDel does.
        /// </summary>
        public bool CustSyncDel(Database _db, int _ocode, string _ccode)
        {
            try
            {
                string strSql = string.Empty;
                strSql = "DELETE FROM amaranth10_cust ";
                strSql += string.Format(" WHERE ocode ={0}", _ocode);
                strSql += "   AND ccode = '" + EscapeSqlValue(_ccode) + "'";
                _db.ExecuteNonQuerySilent(strSql);

                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region : 오류감지메시지 리턴 :

        /// <summary>
        /// 빈 테이블 리턴
        /// </summary>
        /// <returns></returns>
        public DataTable GetErrEmptyTable()
        {
            // Two string columns: midx ties a message to a slip, or to the caller's key for
            // deletions, and msg holds the text. Each call returns a new table.
            return new DataTable
            {
                Columns =
                    {
                        new DataColumn("midx", typeof(string)),
                        new DataColumn("msg", typeof(string))
                    }
            };
        }

        /// <summary>
        /// 에러메시지 생성
        /// </summary>
        /// <param name="_sMidx"></param>
        /// <param name="_sMsg"></param>
        private void SetErrDataTable(string _sMidx, string _sMsg)
        {
            // Created on first use, so errors from successive calls collect in one table.
            if (m_dtTable_Err == null)
                m_dtTable_Err = GetErrEmptyTable();

            DataRow dr = m_dtTable_Err.NewRow();
            dr["midx"] = _sMidx;
            dr["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(dr);
        }

        /// <summary>
        /// 전표전송 오류 리스트 출력
        /// </summary>
        /// <param name="_owner"></param>
        public void ShowErrDataTable(Window _owner)
        {

            // If nothing has been recorded since the last display, no dialog is shown.
            if (m_dtTable_Err == null)
                return;

            SLinkerErrDialog dialog = new SLinkerErrDialog(11)
            {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = "더존 회계전표 전송오류",
                Owner = _owner,
            };
            dialog.ShowDialog();
            // Cleared only after the modal dialog closes, so the user sees every message first.
            // Setting the field to null lets SetErrDataTable start a new table for the next batch.
            m_dtTable_Err.Clear();
            m_dtTable_Err = null;
        }
        #endregion

        #region : 유틸용 함수들 :

        /// <summary>
        /// 거래처 구분 정보 호출
        /// </summary>
        /// <param name="trFgValue"></param>
        /// <returns></returns>
        public string GetTrFgString(int trFgValue)
        {
            // Maps customer-type codes 1 through 9 to Korean labels for display. Any other value,
            // including 0, gives an empty string.
            switch (trFgValue)
            {
                case 1:
                    return "일반";
                case 2:
                    return "수출";
                case 3:
                    return "주민";
                case 4:
                    return "기타";
                case 5:
                    return "금융기관";
                case 6:
                    return "정기예금";
                case 7:
                    return "정기적금";
                case 8:
                    return "카드사";
                case 9:
                    return "신용카드";
                default:
                    return "";
            }

        }

        /// <summary>
        /// Debit/credit label using the same codes as slip_type in TransInsert: 3 is debit, 4 is
        /// credit, and anything else gives an empty string. The parameter holds a slip type here,
        /// even though its name matches GetTrFgString's.
        /// </summary>
        public string GetdrcrFgString(int trFgValue)
        {
            switch (trFgValue)
            {
                case 3:
                    return "차변";
                case 4:
                    return "대변";
                default:
                    return "";
            }

        }


        /// <summary>
        /// 마스터 키값의 송부순번 갱신처리
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_midx"></param>
        /// <returns></returns>
        public bool NewTransSeqUpdate(Database _db, int _midx)
        {
            // The derived table finds the highest transseq among all masters on the target's deal
            // date, the target included, and the target gets that plus one. Example: other slips
            // that day hold 1, 2 and 5 and the target holds 0, so it becomes 6. The first slip of
            // a day gets 1. IFNULL covers a NULL maximum.
            try
            {
                StringBuilder addFieldNumber = new StringBuilder();
                string strSql = " UPDATE accountbook_m AS a" ;
                strSql += " INNER JOIN (";
                strSql += " SELECT dealdate, MAX(transseq) AS max_seq";
                strSql += " FROM accountbook_m";
                strSql += string.Format(" WHERE dealdate = (SELECT dealdate FROM accountbook_m WHERE midx = {0})", _midx);
                strSql += " GROUP BY dealdate";
                strSql += ") AS b";
                strSql += string.Format(" ON a.midx = {0}", _midx);
                strSql += " SET a.transseq = IFNULL(b.max_seq, 0) + 1";
                strSql += " WHERE a.midx=" + _midx.ToString();

                // False when no row changed, for example when midx does not exist. TransInsert
                // ignores this value and reads transseq back instead.
                if (_db.ExecuteNonQuery(strSql) <= 0)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string _value)
        {
            // Null becomes an empty string. Backslashes are doubled before quotes are: O'Brien
            // becomes O''Brien and a\b becomes a\\b.
            if (_value == null) return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion


        #region : 필드들 :

        /// <summary>
        /// Singleton을 구현한다.
        /// 처음 사용될 때 생성자가 호출된다.
        /// </summary>
        private static readonly Lazy<modAmaranth10> instance = new Lazy<modAmaranth10>(() =>
        {
            // Lazy<T> in its default mode runs this factory once, on the first read of Instance,
            // even when several threads read it at the same time.
            return new modAmaranth10();
        });
        #endregion



        #region : Classes-(Interfaces) :

        /// <summary>
        /// 아마란스 인증 정보
        /// </summary>
        public class Amaranth10Info
        {
            /// <summary>
            /// Filled from one amaranth10_key row by Amaranth10AppInfo. domain is the base URI for
            /// requests, token and hash feed GetAuthHeaders, callerName and groupSeq become
            /// optional headers, and cocd is sent as coCd in request bodies.
            /// </summary>
            public string cocd { get; set; }
            public int auth_type { get; set; }
            public string domain { get; set; }
            public string token { get; set; }
            public string hash { get; set; }
            public string url { get; set; }
            public string callerName { get; set; }
            public string groupSeq { get; set; }
            public string login_id { get; set; }
            public string login_pw { get; set; }
        }

        public class Amaranth10Url
        {
            public string sAPI01 = "/apiproxy/api11A02";
        }



        #endregion  

    }
}
