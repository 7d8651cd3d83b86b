/*
 * Turns one chat session into AI-derived order data. Analyze loads the session's messages, with
 * the oldest 50 messages of its previous session placed first, and turns every non-bot message
 * into a JSON request. It posts the request over HTTP and passes the reply to ParseAndSave.
 * ParseAndSave derives the session status, confidence and memo, maps the customer, replaces the
 * session's order lines with one row per returned item and maps each item to a product by alias or
 * by token search. Analyze returns null on success or an error text; exceptions from the call or
 * from saving are also recorded on the session through SaveFailResult.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MjLib;
using J3Main.DbObject;

namespace J3Main.BaseClasses
{
    /// <summary>AI 서버(HTTP API)를 호출하여 세션 분석을 실행한다.</summary>
    internal class ChatAiCaller
    {
        private const string API_URL = "http://203.0.113.10/api/v1/chat-to-order";
        /// <summary>
        /// 130000 ms is 130 seconds. It becomes HttpWebRequest.Timeout, which bounds
        /// GetRequestStream and GetResponse.
        /// </summary>
        private const int HTTP_TIMEOUT_MS = 130000;

        /// <summary>
        /// Table wrappers over the shared GVar.Db connection, created once per caller. ParseAndSave
        /// writes order lines and session results through them.
        /// </summary>
        private readonly ChatSessionTable m_dbSession;
        private readonly SessionOrderLineTable m_dbOrderLine;

        public ChatAiCaller()
        {
            m_dbSession = new ChatSessionTable(GVar.Db);
            m_dbOrderLine = new SessionOrderLineTable(GVar.Db);
        }

        /// <summary>
        /// 세션 ID로 AI 분석 수행.
        /// 성공 시 null, 실패 시 오류 메시지 반환.
        /// </summary>
        public string Analyze(int sessionMidx)
        {
            DataTable dtMsgs = null;
            DataRow drSession = null;

            try
            {
                // A missing session returns here without SaveFailResult, so nothing is written for
                // it.
                drSession = m_dbSession.GetRow(sessionMidx);
                if (drSession == null) return "세션 정보를 찾을 수 없습니다.";

                // 채팅 메시지 전체 조회 (시간순)
                string sOrderMsg = "SELECT cm.midx, cm.person_type, cm.plain_text, cm.has_file_yn, cm.message_at " +
                                   "FROM chat_messages cm " +
                                   $"WHERE cm.session_midx = {sessionMidx} " +
                                   "ORDER BY cm.message_at, cm.midx";
                // Sorting by time and then midx keeps messages with equal timestamps in a stable
                // order. That order fixes the 0-based indexes the AI later refers to.
                dtMsgs = GVar.Db.GetDataTable(sOrderMsg, true, false);

                // 이전 세션 메시지 병합 (prev_session_midx 체인)
                int nPrevSessionMidx = 0;
                string sPrev = $"SELECT prev_session_midx FROM chat_sessions WHERE midx = {sessionMidx}";
                // Only one previous session is followed. The previous session's own
                // prev_session_midx is never read.
                object objPrev = GVar.Db.ExecuteScalar(sPrev, false);
                if (objPrev != null && objPrev != DBNull.Value)
                    nPrevSessionMidx = GMod.ConvertToInt(objPrev);

                if (nPrevSessionMidx > 0)
                {
                    // Any error in this block leaves dtMsgs holding only the current session's
                    // messages.
                    try
                    {
                        // LIMIT 50 after an ascending sort keeps the oldest 50 messages of the
                        // previous session.
                        string sPrevMsg = "SELECT cm.midx, cm.person_type, cm.plain_text, cm.has_file_yn, cm.message_at " +
                                          "FROM chat_messages cm " +
                                          $"WHERE cm.session_midx = {nPrevSessionMidx} " +
                                          "ORDER BY cm.message_at, cm.midx LIMIT 50";
                        DataTable dtPrevMsgs = GVar.Db.GetDataTable(sPrevMsg, true, false);
                        if (dtPrevMsgs != null && dtPrevMsgs.Rows.Count > 0)
                        {
                            // 이전 세션 메시지를 앞에 붙여 병합
                            DataTable dtMerged = dtMsgs.Clone();
                            // The merged table copies the current table's schema. It imports
                            // previous rows first and current rows after, so previous-session
                            // messages take the lowest indexes.
                            foreach (DataRow drPrev in dtPrevMsgs.Rows)
                                dtMerged.ImportRow(drPrev);
                            if (dtMsgs != null)
                                foreach (DataRow drCurr in dtMsgs.Rows)
                                    dtMerged.ImportRow(drCurr);
                            dtMsgs = dtMerged;
                        }
                    }
                    catch (Exception) { /* 이전 세션 조회 실패 시 무시 */ }
                }
            }
            catch (Exception ex)
            {
                // Read errors return early without SaveFailResult.
                return "메시지 조회 오류: " + ex.Message;
            }

            // ── 요청 JSON 생성 ──
            var jMessages = new JArray();
            // Stays null only if building fails, and that path returns before the map is used.
            int[] arrMidxMap = null;
            try
            {
                var listMidx = new System.Collections.Generic.List<int>();

                if (dtMsgs != null)
                {
                    foreach (DataRow dr in dtMsgs.Rows)
                    {
                        int nPersonType = GMod.ConvertToInt(dr["person_type"]);
                        // Skipped rows never get an index, which keeps listMidx aligned one-to-one
                        // with jMessages.
                        if (nPersonType == 3) continue; // 봇 제외

                        // Any person type other than 1 is labelled agent. A has_file_yn of 1 marks
                        // the message as an image, and its plain_text is still sent, or an empty
                        // string when null.
                        string sSpeaker = nPersonType == 1 ? "customer" : "agent";
                        string sType    = GMod.ConvertToInt(dr["has_file_yn"]) == 1 ? "image" : "text";
                        DateTime dtMsg  = Convert.ToDateTime(dr["message_at"]);
                        // message_at is formatted as ISO 8601 with a fixed +09:00 offset appended,
                        // whatever the machine's time zone. A DBNull value makes
                        // Convert.ToDateTime throw, which ends Analyze with the request JSON
                        // error.
                        string sSentAt  = dtMsg.ToString("yyyy-MM-ddTHH:mm:ss") + "+09:00";
                        string sText    = dr["plain_text"] != DBNull.Value ? dr["plain_text"].ToString() : "";

                        var jMsg = new JObject();
                        jMsg["speaker"]  = sSpeaker;
                        jMsg["type"]     = sType;
                        jMsg["text"]     = sText;
                        jMsg["sent_at"]  = sSentAt;
                        jMessages.Add(jMsg);
                        // listMidx[i] holds the midx of jMessages[i]. For example, messages 101,
                        // 102 (bot) and 103 produce two entries and the map [101, 103], so AI
                        // index 1 means midx 103.
                        listMidx.Add(GMod.ConvertToInt(dr["midx"]));
                    }
                }

                // 메시지 midx 배열을 index → midx 매핑으로 저장 (AI의 source_message_ids 는 0-based 인덱스)
                arrMidxMap = listMidx.ToArray();
            }
            catch (Exception ex)
            {
                return "요청 JSON 생성 오류: " + ex.Message;
            }

            // A session whose messages are all bot messages, or that has none, gets this text
            // without an HTTP call and without SaveFailResult.
            if (jMessages.Count == 0)
                return "분석 가능한 메시지가 없습니다 (봇 메시지만 있거나 메시지가 없음).";

            var jRequest = new JObject();
            jRequest["messages"] = jMessages;
            string sRequestJson = jRequest.ToString(Formatting.None);

            // ── HTTP 호출 ──
            string sResponseJson = null;
            try
            {
                // ContentLength must be the UTF-8 byte count, not the string length, because
                // non-ASCII characters take several bytes each.
                byte[] arrBody = Encoding.UTF8.GetBytes(sRequestJson);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(API_URL);
                req.Method = "POST";
                req.ContentType = "application/json; charset=utf-8";
                req.Timeout = HTTP_TIMEOUT_MS;
                req.ContentLength = arrBody.Length;
                req.Headers["Authorization"] = "Bearer YOUR_API_TOKEN";

                using (Stream stream = req.GetRequestStream())
                    stream.Write(arrBody, 0, arrBody.Length);

                // GetResponse throws WebException for HTTP error statuses as well as network
                // failures, so both land in the first catch.
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (Stream stream = resp.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    sResponseJson = reader.ReadToEnd();
            }
            catch (WebException ex)
            {
                string sErrBody = "";
                // For an HTTP error status, the server's body is read and appended after " | ". A
                // failure to read that body is swallowed so the original error is still reported.
                if (ex.Response != null)
                {
                    try
                    {
                        using (Stream stream = ex.Response.GetResponseStream())
                        using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            sErrBody = reader.ReadToEnd();
                    }
                    catch { }
                }
                // The same text is stored by SaveFailResult and returned to the caller.
                string sErr = "AI 서버 통신 오류: " + ex.Message;
                if (!string.IsNullOrEmpty(sErrBody)) sErr += " | " + sErrBody;

                // 실패 결과 저장
                SaveFailResult(sessionMidx, sErr);
                return sErr;
            }
            catch (Exception ex)
            {
                // Non-WebException failures get a different prefix but are stored the same way.
                string sErr = "AI 호출 오류: " + ex.Message;
                SaveFailResult(sessionMidx, sErr);
                return sErr;
            }

            // ── 응답 파싱 및 저장 ──
            try
            {
                // Exceptions from parsing or database writes are stored as failures. A normal
                // return, including the missing-result text, passes through and is not stored as a
                // failure.
                return ParseAndSave(sessionMidx, sResponseJson, arrMidxMap, drSession);
            }
            catch (Exception ex)
            {
                string sErr = "AI 결과 저장 오류: " + ex.Message;
                SaveFailResult(sessionMidx, sErr);
                return sErr;
            }
        }

        // ─────────────────────────────────────────────────────────────────
        private string ParseAndSave(
            int sessionMidx,
            string responseJson,
            int[] messageIdxMap,
            DataRow drSession)
        {
            // JObject.Parse throws when the body is not a JSON object, and Analyze turns that into
            // a save error.
            var jRoot = JObject.Parse(responseJson);

            // --- usage ---
            int nInputTokens = 0, nOutputTokens = 0;
            string sModelName = "";
            // Absent usage fields leave the token counts at 0 and the model name empty.
            JToken jUsage = jRoot["usage"];
            if (jUsage != null)
            {
                nInputTokens  = jUsage["input_tokens"]  != null ? (int)jUsage["input_tokens"]  : 0;
                nOutputTokens = jUsage["output_tokens"] != null ? (int)jUsage["output_tokens"] : 0;
                sModelName    = jUsage["model"]         != null ? jUsage["model"].ToString()  : "";
            }

            // --- result ---
            JToken jResult = null;
            // Only the first element of documents is read. A missing or empty array returns the
            // missing-result text before anything is deleted or written.
            JArray jDocuments = jRoot["documents"] as JArray;
            if (jDocuments != null && jDocuments.Count > 0)
                jResult = jDocuments[0]["result"];

            if (jResult == null)
                return "AI 응답에 result 필드가 없습니다.";

            string sStatus   = jResult["status"]    != null ? jResult["status"].ToString()  : "";
            // confirmed defaults to false when absent. validation.ok defaults to true when
            // documents[0] has no validation block.
            bool bConfirmed  = jResult["confirmed"] != null ? (bool)jResult["confirmed"]    : false;

            // validation
            bool bValidOk = true;
            JToken jValidation = jDocuments[0]?["validation"];
            if (jValidation != null && jValidation["ok"] != null)
                bValidOk = (bool)jValidation["ok"];

            // --- session update ---
            int? nOrderResultCode = null;
            // ordered gives code 1 and no_order gives code 3; any other status leaves the code
            // null.
            if (sStatus == "ordered") nOrderResultCode = 1;
            else if (sStatus == "no_order") nOrderResultCode = 3;

            // Confidence is 1.0 only when the status is ordered, confirmed and validation is ok.
            // It is 0.7 for any other ordered result and 0.3 for every other status, so ordered
            // and confirmed with validation ok false gives 0.7.
            decimal nAiConf = (sStatus == "ordered" && bConfirmed && bValidOk)
                ? 1.0m
                : (sStatus == "ordered" ? 0.7m : 0.3m);

            // ai_memo: memo 필드 -> 없으면 reason
            string sAiMemo = "";
            // memo wins over reason when both are present. A JSON null counts as absent.
            JToken jMemo   = jResult["memo"];
            JToken jReason = jResult["reason"];
            if (jMemo != null && jMemo.Type != JTokenType.Null)
                sAiMemo = jMemo.ToString();
            else if (jReason != null && jReason.Type != JTokenType.Null)
                sAiMemo = jReason.ToString();

            // 세션 상태
            int nSessionStatus;
            // Follows the same split as confidence: 50 for the 1.0 case, 60 for the remaining
            // ordered results and 40 for everything else.
            if (sStatus == "ordered" && bValidOk && bConfirmed)
                nSessionStatus = 50;
            else if (sStatus == "ordered")
                nSessionStatus = 60;
            else
                nSessionStatus = 40;

            // customer mapping
            int? nCustomerCode = null;
            int nMappingStatus = 0;
            {
                // Both channel_id and customer_person_id must be non-empty. A DBNull column
                // becomes an empty string through ToString and skips the lookup.
                string sChannelId = drSession["channel_id"].ToString();
                string sPersonId  = drSession["customer_person_id"].ToString();
                if (!string.IsNullOrEmpty(sChannelId) && !string.IsNullOrEmpty(sPersonId))
                {
                    // Both values are escaped with AddSlashes before being placed inside quotes.
                    // LIMIT 1 takes the first mapping when several exist.
                    string sMapCustQ = $"SELECT cmap.customer_code FROM customer_mappings cmap " +
                                       $"WHERE cmap.channel_id='{GVar.Db.AddSlashes(sChannelId)}' AND " +
                                       $"cmap.person_id='{GVar.Db.AddSlashes(sPersonId)}' LIMIT 1";
                    // Only a positive integer code counts as mapped, with status 1. No row, null,
                    // a non-numeric value or zero keeps status 0 and a null code.
                    object objCust = GVar.Db.ExecuteScalar(sMapCustQ, false);
                    if (objCust != null && objCust != DBNull.Value)
                    {
                        int nCode;
                        if (int.TryParse(objCust.ToString(), out nCode) && nCode > 0)
                        {
                            nCustomerCode  = nCode;
                            nMappingStatus = 1;
                        }
                    }
                }

            }

            // line_no numbers items from 1 in the order of the items array.
            int nSummarySeq = 1;

            // --- line 저장 (items) ---
            m_dbOrderLine.DeleteBySession(sessionMidx);

            // The session's existing lines were deleted just above, so each run replaces its lines
            // rather than adding to them. A reply with no items leaves the session with no lines.
            JArray jItems = jResult["items"] as JArray;
            if (jItems != null && jItems.Count > 0)
            {
                // ai_summary_memo 구성: items 를 텍스트로 변환 (항목별 구분자: ", ")
                {
                    // Each item becomes name×qty+spec, or name×qty, or just name when qty is
                    // missing; spec appears only together with qty, and a missing name shows as
                    // "?". For example, {apple, 2, kg} and {pear, no qty} give "apple×2kg, pear".
                    var listSummary = new System.Collections.Generic.List<string>();
                    foreach (JToken jSumItem in jItems)
                    {
                        string sSumName = jSumItem["name"] != null && jSumItem["name"].Type != JTokenType.Null
                                          ? jSumItem["name"].ToString() : "?";
                        string sSumQty  = jSumItem["qty"]  != null && jSumItem["qty"].Type  != JTokenType.Null
                                          ? jSumItem["qty"].ToString()  : "";
                        string sSumSpec = jSumItem["spec"] != null && jSumItem["spec"].Type != JTokenType.Null
                                          ? jSumItem["spec"].ToString() : "";
                        if (string.IsNullOrEmpty(sSumQty))
                            listSummary.Add(sSumName);
                        else if (string.IsNullOrEmpty(sSumSpec))
                            listSummary.Add($"{sSumName}×{sSumQty}");
                        else
                            listSummary.Add($"{sSumName}×{sSumQty}{sSumSpec}");
                    }
                    string sItemsSummary = string.Join(", ", listSummary);
                    // The summary is appended after " / ", or it becomes the whole memo when
                    // neither memo nor reason was given.
                    sAiMemo = string.IsNullOrEmpty(sAiMemo) ? sItemsSummary : sAiMemo + " / " + sItemsSummary;
                }

                // The table read after the delete only supplies a schema through Clone.
                // BuildOrderLineSchema is used when that read returns null.
                DataTable dtOrderLine = m_dbOrderLine.GetListBySession(sessionMidx);
                DataTable dtNew = dtOrderLine != null ? dtOrderLine.Clone() : BuildOrderLineSchema();

                foreach (JToken jItem in jItems)
                {
                    // Rows are created from dtNew so their columns match. Each row is passed to
                    // InsertRow inside the loop, so rows inserted before a later exception are not
                    // removed here.
                    DataRow drLine = dtNew.NewRow();

                    drLine["session_midx"] = sessionMidx;
                    drLine["line_no"]      = nSummarySeq++;
                    drLine["origin"]       = 1;
                    drLine["action"]       = 1;
                    // name uses ToString even when it is JSON null, which gives an empty string.
                    // spec, qty and unit store DBNull when absent or null.
                    drLine["ai_product_text"] = jItem["name"] != null ? jItem["name"].ToString() : "";
                    drLine["ai_spec_text"]    = (jItem["spec"] != null && jItem["spec"].Type != JTokenType.Null)
                                                ? jItem["spec"].ToString() : (object)DBNull.Value;
                    if (jItem["qty"] != null && jItem["qty"].Type != JTokenType.Null)
                        drLine["ai_quantity"] = GMod.ConvertToDecimal(jItem["qty"].ToString());
                    else
                        drLine["ai_quantity"] = DBNull.Value;

                    if (jItem["unit"] != null && jItem["unit"].Type != JTokenType.Null)
                        drLine["ai_unit"] = jItem["unit"].ToString();
                    else
                        drLine["ai_unit"] = DBNull.Value;

                    // delivery_date: item-level 우선, 없으면 jResult.delivery
                    drLine["ai_delivery_date"] = ExtractDeliveryDate(jResult["delivery"], jItem);
                    drLine["ai_memo"]           = DBNull.Value;

                    // Indexes are mapped back through messageIdxMap, out-of-range ones are
                    // dropped, and an empty result is stored as DBNull. For example, [0, 2, 9]
                    // with the map [101, 103, 105] gives "101,105".
                    string sSrcStr = BuildSourceMidxStr(jItem["source_message_ids"], messageIdxMap);
                    drLine["source_message_ids"] = string.IsNullOrEmpty(sSrcStr) ? (object)DBNull.Value : sSrcStr;

                    // 상품 매핑
                    int? nProductLinkCode  = null;
                    int? nMatchedAlias     = null;
                    int nProductMapStatus  = 0;
                    // Mapping runs only for a non-empty trimmed name. Otherwise status stays 0 and
                    // both codes stay null.
                    string sAiProdText = drLine["ai_product_text"].ToString().Trim();
                    string sAiSpecText = drLine["ai_spec_text"] != DBNull.Value
                                         ? drLine["ai_spec_text"].ToString().Trim() : "";
                    if (!string.IsNullOrEmpty(sAiProdText))
                    {
                        MapProduct(sAiProdText, sAiSpecText, out nProductLinkCode, out nMatchedAlias,
                                   out nProductMapStatus);
                    }
                    drLine["product_link_code"]  = nProductLinkCode.HasValue ? (object)nProductLinkCode.Value : DBNull.Value;
                    drLine["matched_alias_midx"] = nMatchedAlias.HasValue    ? (object)nMatchedAlias.Value    : DBNull.Value;
                    drLine["product_map_status"] = nProductMapStatus;
                    // The final_* columns start as copies of the AI values, with final_memo null
                    // and deleted_yn 0.
                    drLine["final_product_link_code"] = nProductLinkCode.HasValue
                                                ? (object)nProductLinkCode.Value : DBNull.Value;
                    drLine["final_quantity"]   = drLine["ai_quantity"];
                    drLine["final_unit"]       = drLine["ai_unit"];
                    drLine["final_delivery_date"] = drLine["ai_delivery_date"];
                    drLine["final_memo"]       = DBNull.Value;
                    drLine["deleted_yn"]       = 0;
                    // The creation time is taken in local time.
                    drLine["data_created"]     = DateTime.Now;

                    dtNew.Rows.Add(drLine);

                    m_dbOrderLine.InsertRow(drLine, false);
                }
            }

            // --- 세션 결과 UPDATE ---
            m_dbSession.UpdateAiResult(
                midx:             sessionMidx,
                newStatus:        nSessionStatus,
                category:         nOrderResultCode,
                confidence:       nAiConf,
                summary:          sAiMemo,
                aiResponse:       responseJson,
                modelName:        sModelName,
                inputTokens:      nInputTokens,
                outputTokens:     nOutputTokens,
                customerLinkCode: nCustomerCode,
                customerMapStatus: nMappingStatus,
                errorMessage:     null);

            // Reached only after every line is inserted and the session update succeeds. The raw
            // reply is stored with the result, and null is the success signal Analyze passes on.
            return null; // success
        }

        /// <summary>
        /// Marks the session with status 90 and the error text, and clears category, confidence,
        /// summary, raw response, model and token counts. Any exception from this update is
        /// swallowed so the caller's error text is still returned.
        /// </summary>
        private void SaveFailResult(int sessionMidx, string errorMessage)
        {
            try
            {
                m_dbSession.UpdateAiResult(
                    midx:             sessionMidx,
                    newStatus:        90,
                    category:         null,
                    confidence:       null,
                    summary:          null,
                    aiResponse:       null,
                    modelName:        null,
                    inputTokens:      0,
                    outputTokens:     0,
                    customerLinkCode: null,
                    customerMapStatus: 0,
                    errorMessage:     errorMessage);
            }
            catch { /* 실패 저장 자체도 무시 */ }
        }

        // ─────────────────────────────────────────────────────────────────
        /// <summary>item.delivery_date → jResult.delivery.requested_date 순으로 추출</summary>
        private object ExtractDeliveryDate(JToken jDelivery, JToken jItem)
        {
            // Returns a DateTime or DBNull so the value can go straight into a DataRow. An
            // unparseable item-level date falls through to the result-level delivery. There, a
            // requested_date key that is present, even as JSON null, keeps date from being used.
            // TryParse uses the current culture.
            DateTime dt;
            // item-level 우선
            if (jItem["delivery_date"] != null && jItem["delivery_date"].Type != JTokenType.Null)
            {
                if (DateTime.TryParse(jItem["delivery_date"].ToString(), out dt))
                    return dt;
            }
            // jResult.delivery
            if (jDelivery != null)
            {
                JToken jDates = jDelivery["requested_date"] ?? jDelivery["date"];
                if (jDates != null && jDates.Type != JTokenType.Null)
                {
                    if (DateTime.TryParse(jDates.ToString(), out dt))
                        return dt;
                }
            }
            return DBNull.Value;
        }

        /// <summary>source_message_ids 를 0-based 인덱스 → midx CSV 문자열로 변환</summary>
        private string BuildSourceMidxStr(JToken jSourceIds, int[] messageIdxMap)
        {
            // Anything other than a non-empty array gives an empty string. Each id is cast to int,
            // so a non-numeric id throws and aborts ParseAndSave.
            if (jSourceIds == null || jSourceIds.Type == JTokenType.Null) return "";
            JArray jArr = jSourceIds as JArray;
            if (jArr == null || jArr.Count == 0) return "";

            var strs = new System.Collections.Generic.List<string>();
            foreach (JToken jId in jArr)
            {
                int idx = (int)jId;
                if (messageIdxMap != null && idx >= 0 && idx < messageIdxMap.Length)
                    strs.Add(messageIdxMap[idx].ToString());
            }
            return string.Join(",", strs);
        }

        /// <summary>
        /// 상품명(+스펙)을 상품에 매핑한다.
        /// 1) product_aliases.alias_text 또는 alias_norm 일치 → product_map_status=1
        /// 2) 상품명+스펙 토큰 LIKE 검색 1건 → alias 학습 후 product_map_status=1
        /// 3) 매칭 실패 → product_map_status=2, 조회 오류 → product_map_status=0
        /// </summary>
        private void MapProduct(
            string sProductText,
            string sSpecText,
            out int? nProductLinkCode,
            out int? nMatchedAliasMidx,
            out int  nProductMapStatus)
        {
            // The outputs start as unmapped with status 0, which is also the result when any query
            // throws.
            nProductLinkCode    = null;
            nMatchedAliasMidx   = null;
            nProductMapStatus   = 0;

            try
            {
                // 1) alias 후보 테이블에서 매핑 시도 (alias_text 원문 또는 alias_norm 정규화)
                string sAliasQ = $"SELECT pa.midx, pa.product_code FROM product_aliases pa " +
                                 $"WHERE pa.alias_text = '{GVar.Db.AddSlashes(sProductText)}' AND pa.use_yn = 1 LIMIT 1";
                // An exact alias_text match is tried first. Only when none is found is the text
                // normalized with ChatTextUtil.NormalizeAlias and matched against alias_norm. Both
                // queries require use_yn = 1.
                DataRow drAlias = GVar.Db.GetDataRow(sAliasQ);

                if (drAlias == null)
                {
                    string sNorm = ChatTextUtil.NormalizeAlias(sProductText);
                    sAliasQ = $"SELECT pa.midx, pa.product_code FROM product_aliases pa " +
                              $"WHERE pa.alias_norm = '{GVar.Db.AddSlashes(sNorm)}' AND pa.use_yn = 1 LIMIT 1";
                    drAlias = GVar.Db.GetDataRow(sAliasQ);
                }

                // An alias row with a null midx or product_code falls through to the token search
                // as if no alias had matched.
                if (drAlias != null && drAlias["midx"]        != DBNull.Value
                                    && drAlias["product_code"] != DBNull.Value)
                {
                    nMatchedAliasMidx = GMod.ConvertToInt(drAlias["midx"]);
                    nProductLinkCode  = GMod.ConvertToInt(drAlias["product_code"]);
                    nProductMapStatus = 1;
                    return;
                }

                // 2) 상품명+스펙 토큰 LIKE 검색 — 결과가 정확히 1건일 때만 인정
                int? nMatched = SearchProductByTokens(sProductText, sSpecText);
                // A unique token match is learned as a new alias made of name plus spec, then
                // looked up again by its normalized form to get the alias midx. If that lookup
                // finds nothing, the product code is still used and the alias midx stays null.
                if (nMatched.HasValue)
                {
                    // alias 학습 기록
                    string sFullAlias = string.IsNullOrEmpty(sSpecText) ? sProductText : sProductText + " " + sSpecText;
                    var tblAlias = new ProductAliasTable(GVar.Db);
                    tblAlias.LearnAlias(sFullAlias, nMatched.Value, 0);
                    string sNorm2 = ChatTextUtil.NormalizeAlias(sFullAlias);
                    DataRow drNewAlias = tblAlias.GetByAliasNorm(sNorm2);
                    if (drNewAlias != null && drNewAlias["midx"] != DBNull.Value)
                        nMatchedAliasMidx = GMod.ConvertToInt(drNewAlias["midx"]);
                    nProductLinkCode  = nMatched.Value;
                    nProductMapStatus = 1;
                }
                else
                {
                    // Status 2 means the lookups ran but found neither an alias nor exactly one
                    // product.
                    nProductMapStatus = 2;
                }
            }
            catch { nProductMapStatus = 0; }
        }

        /// <summary>
        /// 상품명과 스펙을 토큰분리하여 product_m.name / norm LIKE 검색.
        /// 결과가 정확히 1건일 때만 code 반환.
        /// </summary>
        private int? SearchProductByTokens(string sProductText, string sSpecText)
        {
            // Every space-separated token must appear somewhere in name plus norm. LIMIT 2 is
            // enough to tell one match from several. For example, "milk 1L" becomes two LIKE
            // conditions joined by AND, and if two products match, the result is null.
            string sCombined = string.IsNullOrEmpty(sSpecText)
                ? sProductText
                : sProductText + " " + sSpecText;
            string[] arrTokens = sCombined.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Text made only of spaces yields no tokens, and no query runs.
            if (arrTokens.Length == 0) return null;

            var sbWhere = new StringBuilder();
            foreach (string tok in arrTokens)
            {
                if (sbWhere.Length > 0) sbWhere.Append(" AND ");
                sbWhere.Append($"CONCAT(pm.name,' ',IFNULL(pm.norm,'')) LIKE '%{GVar.Db.AddSlashes(tok)}%'");
            }

            string sSearchQ = $"SELECT pm.code FROM product_m pm WHERE pm.hidden = 0 AND ({sbWhere}) LIMIT 2";
            DataTable dtFound = GVar.Db.GetDataTable(sSearchQ, true, false);
            if (dtFound == null || dtFound.Rows.Count != 1) return null;

            return GMod.ConvertToInt(dtFound.Rows[0]["code"]);
        }

        /// <summary>
        /// The column names and types match what ParseAndSave assigns, so NewRow works when the
        /// order-line read returns null.
        /// </summary>
        private DataTable BuildOrderLineSchema()
        {
            var dt = new DataTable();
            dt.Columns.Add("session_midx",             typeof(int));
            dt.Columns.Add("line_no",                  typeof(int));
            dt.Columns.Add("origin",                   typeof(int));
            dt.Columns.Add("action",                   typeof(int));
            dt.Columns.Add("ai_product_text",          typeof(string));
            dt.Columns.Add("ai_spec_text",             typeof(string));
            dt.Columns.Add("ai_quantity",              typeof(decimal));
            dt.Columns.Add("ai_unit",                  typeof(string));
            dt.Columns.Add("ai_delivery_date",         typeof(DateTime));
            dt.Columns.Add("ai_memo",                  typeof(string));
            dt.Columns.Add("source_message_ids",       typeof(string));
            dt.Columns.Add("product_link_code",        typeof(int));
            dt.Columns.Add("matched_alias_midx",       typeof(int));
            dt.Columns.Add("product_map_status",       typeof(int));
            dt.Columns.Add("final_product_link_code",  typeof(int));
            dt.Columns.Add("final_quantity",           typeof(decimal));
            dt.Columns.Add("final_unit",               typeof(string));
            dt.Columns.Add("final_delivery_date",      typeof(DateTime));
            dt.Columns.Add("final_memo",               typeof(string));
            dt.Columns.Add("deleted_yn",               typeof(int));
            dt.Columns.Add("data_created",             typeof(DateTime));
            return dt;
        }
    }
}
