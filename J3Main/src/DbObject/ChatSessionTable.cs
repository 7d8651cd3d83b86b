/*
 * Reads chat_sessions and moves sessions through an order-review workflow. It lists and counts
 * sessions for the review screen, reads one session and the one before it for re-analysis, stores
 * AI results, remaps customers, builds report tables, and changes status only where a WHERE clause
 * on the current status allows it. Each method builds SQL text and runs it on the m_db connection
 * inherited from TableBase, then returns a DataTable, one DataRow or an affected-row count.
 * Registration runs in a fixed order: TryClaimForRegistration moves a 50/60 session to 65, and the
 * caller then finishes with SetRegistered or restores the returned status with RevertStatus.
 * RevertFromRegistered can later move a 70 back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using J3Main.BaseClasses;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>chat_sessions 테이블 + 주문 판정/검토 워크플로 쿼리</summary>
    class ChatSessionTable : TableBase
    {
        /// <summary>
        /// Formatted straight into the SQL of most methods below, so changing it retargets them;
        /// GetReviewList, GetStatusCounts, UpdateCustomerMappingByPersonId and the report queries
        /// spell chat_sessions literally and would not follow.
        /// </summary>
        public const string TABLE_NAME = "chat_sessions";
        public const string CODE_FIELD = "midx";

        public ChatSessionTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Phase 4d — 검토 화면 목록 조회 (상태/기간/파일/검색 필터, 최근순)
        /// <para>statusFilter: 단일 상태값 또는 null(전체). onlyWithFile: has_file_yn=1 만.</para>
        /// <para>searchCondition: 거래처명 검색어(isSqlCondition=false) 또는 원본 SQL 조건식(isSqlCondition=true).</para>
        /// </summary>
        public DataTable GetReviewList(int ocode, DateTime dateFrom, DateTime dateTo,
            int? statusFilter, bool onlyWithFile,
            string searchCondition, bool isSqlCondition = false)
        {
            // last_message_at and comp_name are each selected twice, under last_msg_at and
            // customer_name as well, so either column name can be bound; cust_code1 and both name
            // columns are NULL when no customer matches customer_link_code.
            string sql = @"SELECT cs.midx, cs.chat_id, cs.channel_id, cs.customer_person_id, cs.customer_link_code";
            sql += @"     , cu.code1 AS cust_code1";
            sql += @"     , cs.customer_map_status, cs.first_message_at, cs.last_message_at";
            sql += @"     , cs.last_message_at AS last_msg_at";
            sql += @"     , cs.message_count, cs.user_message_count";
            sql += @"     , cs.has_file_yn AS has_file";
            sql += @"     , cs.status, cs.category, cs.confidence, cs.summary";
            sql += @"     , cu.comp_name AS customer_name";
            sql += @"     , cu.comp_name";
            // Turns the numeric status into a display label inside the query, so a code outside
            // this list, for example 35, shows the unknown label; GetReportSessionList repeats the
            // same mapping, and both must change together when a status is added.
            sql += @"     , CASE cs.status";
            sql += @"         WHEN 10 THEN '수집중'";
            sql += @"         WHEN 20 THEN '분석대기'";
            sql += @"         WHEN 30 THEN '분석중'";
            sql += @"         WHEN 40 THEN '주문아님'";
            sql += @"         WHEN 50 THEN '주문판정'";
            sql += @"         WHEN 60 THEN '검토필요'";
            sql += @"         WHEN 65 THEN '등록중'";
            sql += @"         WHEN 70 THEN '등록완료'";
            sql += @"         WHEN 80 THEN '검토제외'";
            sql += @"         WHEN 90 THEN '처리실패'";
            sql += @"         ELSE '알수없음' END AS status_name";
            // Returns the map status a second time as text, next to the numeric
            // customer_map_status column.
            sql += @"     , CAST(cs.customer_map_status AS CHAR) AS cust_map_status_str";
            // The correlated count skips lines marked deleted, so a session with three lines, one
            // of them with deleted_yn = 1, shows 2.
            sql += @"     , (SELECT COUNT(*) FROM session_order_lines sol WHERE sol.session_midx = cs.midx AND sol.deleted_yn = 0) AS line_count";
            sql += @"  FROM chat_sessions cs";
            // LEFT JOIN keeps sessions that have no linked customer in the list.
            sql += @"  LEFT JOIN customers cu ON cu.code = cs.customer_link_code";
            sql += @" WHERE cs.ocode = " + ocode.ToString();
            // The lower bound keeps dateFrom's time of day, but the upper bound drops dateTo's
            // time and uses 23:59:59, so the whole last day is included: a dateTo at 10:30 still
            // matches a message at 18:00 on that day.
            sql += @"   AND cs.last_message_at BETWEEN '" + dateFrom.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
            sql += @"                               AND '" + dateTo.ToString("yyyy-MM-dd") + @" 23:59:59'";

            // With a null filter every status is listed, including 10 (collecting), which
            // GetStatusCounts leaves out.
            if (statusFilter != null)
                sql += @"   AND cs.status = " + statusFilter.Value.ToString();

            if (onlyWithFile)
                sql += @"   AND cs.has_file_yn = 1";

            // A whitespace-only search counts as no search at all.
            if (!string.IsNullOrWhiteSpace(searchCondition))
            {
                // A raw condition is wrapped in parentheses so that an OR inside it stays within
                // this clause and cannot bypass the ocode and date filters. A plain term is
                // escaped with AddSlashes and matched anywhere in the customer name, which leaves
                // out sessions with no mapped customer.
                if (isSqlCondition)
                    sql += @"   AND (" + searchCondition + @")";
                else
                    sql += @"   AND cu.comp_name LIKE '%" + m_db.AddSlashes(searchCondition) + @"%'";
            }

            // Newest conversation activity comes first.
            sql += @" ORDER BY cs.last_message_at DESC";

            return m_db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// 리스트 상단 상태 카운트바 전용 집계 — 날짜 및 거래처명 필터를 그대로 적용하고
        /// 수집중(20 미만)을 제외한 상태별 건수만 반환한다. 상태 필터는 적용하지 않아
        /// 사용자가 현재 필터에서 다른 상태로 이동하지 않고 규모를 파악할 수 있도록 한다.
        /// </summary>
        /// <param name="searchCondition">거래처명 검색어(isSqlCondition=false) 또는 원본 SQL 조건식(isSqlCondition=true).</param>
        public DataTable GetStatusCounts(int ocode, DateTime dateFrom, DateTime dateTo,
            string searchCondition = "", bool isSqlCondition = false)
        {
            // Gives one row per status that has sessions; a status with none is missing rather
            // than zero, so the caller has to default absent statuses to 0.
            string sql = @"SELECT cs.status, COUNT(*) AS cnt";
            sql += @"  FROM chat_sessions cs";
            sql += @"  LEFT JOIN customers cu ON cu.code = cs.customer_link_code";
            sql += @" WHERE cs.ocode = " + ocode.ToString();
            sql += @"   AND cs.last_message_at BETWEEN '" + dateFrom.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
            sql += @"                               AND '" + dateTo.ToString("yyyy-MM-dd") + @" 23:59:59'";
            // Uses the same date window and search clause as GetReviewList so the counts match the
            // list, but it has no has-file filter, so with onlyWithFile on the list can hold fewer
            // rows than the bar adds up to.
            sql += @"   AND cs.status >= 20";

            if (!string.IsNullOrWhiteSpace(searchCondition))
            {
                if (isSqlCondition)
                    sql += @"   AND (" + searchCondition + @")";
                else
                    sql += @"   AND cu.comp_name LIKE '%" + m_db.AddSlashes(searchCondition) + @"%'";
            }

            sql += @" GROUP BY cs.status";

            return m_db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// 상태바 '신규' 배지 전용 — since 이후 신규 감지(data_created 기준) 세션을 상태별로 집계.
        /// <para>반환: 상태값 → 건수 (건수 0 인 상태는 제외).</para>
        /// </summary>
        public Dictionary<int, int> GetNewSessionCountsByStatus(int ocode, DateTime since)
        {
            // Counts by data_created, which InsertRow stamps with NOW(), not by message time, so a
            // session counts as new from the moment its row was created even if messages keep
            // arriving.
            string sql = @"SELECT status, COUNT(*) AS cnt";
            sql += @"  FROM chat_sessions";
            sql += @" WHERE ocode = " + ocode.ToString();
            // The comparison is strict, so a session created at exactly `since` is not counted;
            // `since` is formatted to whole seconds.
            sql += @"   AND data_created > '" + since.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
            sql += @" GROUP BY status";

            Dictionary<int, int> dic = new Dictionary<int, int>();
            // A null result leaves the dictionary empty, so callers always get a dictionary and
            // must treat a missing key as zero.
            DataTable dt = m_db.GetDataTable(sql, true, false);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    int status = Convert.ToInt32(dr["status"]);
                    int cnt = Convert.ToInt32(dr["cnt"]);
                    // GROUP BY makes each status appear once, so the indexer never overwrites a
                    // value.
                    if (cnt > 0) dic[status] = cnt;
                }
            }
            return dic;
        }

        /// <summary>세션 단건 전체 컬럼 조회 (상세 패널/재분석용)</summary>
        public DataRow GetRow(int midx)
        {
            // Returns every column, including the AI fields written by UpdateAiResult, for the one
            // session with this midx.
            string sql = string.Format("SELECT * FROM {0} WHERE midx = {1}", TABLE_NAME, midx);
            return m_db.GetDataRow(sql);
        }

        /// <summary>
        /// Phase 4d — 같은 채널·사람의 직전 세션 조회 (재분석 시 AI 문맥 보강용)
        /// <para>현재 세션 midx 보다 작은 것 중 가장 최근(midx 최대) 1건.</para>
        /// <para>직전 세션 last_message_at 이 (현재 first_message_at - 1일) 보다
        /// 이전이면 null 반환 → 호출 측은 prevText 를 비운 채 AI 호출.</para>
        /// </summary>
        public DataRow GetPrevSession(string channelId, string customerPersonId, int currentMidx, DateTime firstMessageAt)
        {
            // A smaller midx is taken to mean an earlier session, and the highest such one wins.
            // Worked case: if the current session's first message is at 09:00, a previous session
            // whose last message was at 08:00 the day before falls outside the window, and nothing
            // is returned.
            string sql = string.Format(
                "SELECT * FROM {0} WHERE channel_id = '{1}' AND customer_person_id = '{2}' AND midx < {3} AND last_message_at > '{4}' ORDER BY midx DESC LIMIT 1",
                TABLE_NAME,
                m_db.AddSlashes(channelId),
                m_db.AddSlashes(customerPersonId),
                currentMidx,
                firstMessageAt.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));

            return m_db.GetDataRow(sql);
        }

        /// <summary>
        /// 동일 (channel_id, person_id) 의 미완료 세션 일괄 매핑 갱신.
        /// <para>거래처 매핑 등록 후 해당 채널의 이 담당자 미완료 세션을 자동 복구한다.</para>
        /// <para>안전 가드: status IN (50, 60) = 미완료만 갱신. 이미 처리된 세션(40, 70, 90, 80)은 변경 안 함.</para>
        /// </summary>
        public int UpdateCustomerMappingByPersonId(string channelId, string personId,
            int customerLinkCode)
        {
            // Sets the link code and ManualMapped on every matching session and returns the number
            // changed; it returns 0 when this person has no session in OrderDetected or
            // ReviewRequired.
            string sql = @"UPDATE chat_sessions";
            sql += @" SET customer_link_code = " + customerLinkCode.ToString();
            sql += @"   , customer_map_status = " + ((int)ChatMapStatus.ManualMapped).ToString();
            sql += @" WHERE channel_id = '" + m_db.AddSlashes(channelId) + @"'";
            sql += @"   AND customer_person_id = '" + m_db.AddSlashes(personId) + @"'";
            sql += string.Format("   AND status IN ({0},{1})", (int)ChatSessionStatus.OrderDetected, (int)ChatSessionStatus.ReviewRequired);
            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Phase 4e — 거래처 수동 매핑 (검토 화면에서 customers 매칭)
        /// <para>상태 방어: status IN (50 주문판정, 60 검토필요) 일 때만 갱신한다.
        /// 이미 등록완료(70) 등 다른 상태는 덮어쓰지 않는다.</para>
        /// <para>customer_map_status = 3 (수동매핑)</para>
        /// </summary>
        public int UpdateCustomerMapping(int midx, int customerLinkCode)
        {
            // Returns 0 when midx does not exist or the session is outside the two editable
            // statuses, so the count tells a refused update from an applied one.
            string sql = string.Format(
                "UPDATE {0} SET customer_link_code={1}, customer_map_status={2} WHERE midx={3} AND status IN ({4},{5})",
                TABLE_NAME,
                customerLinkCode,
                (int)ChatMapStatus.ManualMapped,
                midx,
                (int)ChatSessionStatus.OrderDetected,
                (int)ChatSessionStatus.ReviewRequired);

            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>Phase 4e — 검토 제외 처리 (주문아님/주문판정/검토필요 → 검토제외)</summary>
        public int SetExcluded(int midx)
        {
            // Excluded is not in the allowed list, so a second call on the same session returns 0;
            // a session at Registering (65) or Registered (70) cannot be excluded.
            string sql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2} AND status IN ({3},{4},{5})",
                TABLE_NAME,
                (int)ChatSessionStatus.Excluded,
                midx,
                (int)ChatSessionStatus.NotOrder,
                (int)ChatSessionStatus.OrderDetected,
                (int)ChatSessionStatus.ReviewRequired);

            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Phase 4f — 검토 제외 → 검토 필요 되돌리기 (실수 복구용)
        /// <para>검토제외(80) 또는 주문아님(40) → 검토필요(60). 라인·등록 이력은 보존.</para>
        /// </summary>
        public int SetReviewRequired(int midx)
        {
            // Reverses SetExcluded and also reopens NotOrder sessions; only the status column
            // changes, and 0 is returned when the session is in any other status.
            string sql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2} AND status IN ({3},{4})",
                TABLE_NAME,
                (int)ChatSessionStatus.ReviewRequired,
                midx,
                (int)ChatSessionStatus.NotOrder,
                (int)ChatSessionStatus.Excluded);

            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 등록 세션 상태를 '등록중(65)'으로 원자적 선점.
        /// <para>갱신 쿼리의 WHERE 조건(status IN 50,60)으로 직렬화하여 동시 등록 차단.</para>
        /// </summary>
        /// <returns>이전 상태값(50 또는 60). 선점 실패(이미 선점됨/허용 외 상태)이면 -1.</returns>
        public int TryClaimForRegistration(int midx)
        {
            // This read only captures which of the two statuses the row had, so the caller can
            // restore it later; the claim itself is the UPDATE below.
            string selectSql = string.Format(
                "SELECT status FROM {0} WHERE midx={1} AND status IN ({2},{3})",
                TABLE_NAME, midx, (int)ChatSessionStatus.OrderDetected, (int)ChatSessionStatus.ReviewRequired);

            DataRow dr = m_db.GetDataRow(selectSql);
            // A missing session or one in any other status stops here with -1 before anything is
            // written.
            if (dr == null) return -1;

            int prevStatus = GMod.ConvertToInt(dr["status"]);

            // Repeats the status guard, so if another caller moved the row to 65 after the read,
            // this UPDATE matches nothing and affected is 0.
            string updateSql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2} AND status IN ({3},{4})",
                TABLE_NAME, (int)ChatSessionStatus.Registering, midx,
                (int)ChatSessionStatus.OrderDetected, (int)ChatSessionStatus.ReviewRequired);

            int affected = m_db.ExecuteNonQuery(updateSql);
            if (affected <= 0) return -1;

            // On success the caller owns the session at Registering and must finish with
            // SetRegistered, or with RevertStatus(midx, prevStatus) if registration fails;
            // otherwise it stays at 65, which no other guarded transition in this class accepts.
            return prevStatus;
        }

        /// <summary>등록 완료: 상태를 '등록완료(70)'으로 전이</summary>
        public bool SetRegistered(int midx)
        {
            // Has no status condition, so it moves the row to Registered from whatever status it
            // is in; the shown sequence expects TryClaimForRegistration to have claimed the row
            // first. Returns false only when midx matches no row.
            string sql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2}",
                TABLE_NAME,
                (int)ChatSessionStatus.Registered,
                midx);

            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>등록 실패 롤백: 상태를 원래 값(50 또는 60)으로 되돌림</summary>
        public bool RevertStatus(int midx, int prevStatus)
        {
            // Writes prevStatus exactly as given, without checking the current status, so it
            // should receive the value TryClaimForRegistration returned (50 or 60); a stored -1
            // would show as the unknown label.
            string sql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2}",
                TABLE_NAME,
                prevStatus,
                midx);

            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// 등록완료(70) → 이전 분류로 되돌리기 (이력 일괄 취소용).
        /// <para>status=70 상태인 세션만 targetStatus 로 복원한다 (데이터 보호 WHERE 조건).</para>
        /// </summary>
        /// <returns>영향받은 행 수 (0이면 대상 없음 또는 이미 다른 상태)</returns>
        public int RevertFromRegistered(int midx, int targetStatus)
        {
            // Only the session status changes here; the registration keys on the session's lines
            // are reset separately by SessionOrderLineTable.ClearRegistrationKeysBySession.
            string sql = string.Format(
                "UPDATE {0} SET status={1} WHERE midx={2} AND status={3}",
                TABLE_NAME,
                targetStatus,
                midx,
                (int)ChatSessionStatus.Registered);

            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Phase 10f — 재분석 AI 결과를 세션 행에 갱신.
        /// <para>category/confidence/summary/status/토큰·고객매핑/error 등 주요 필드를 일괄 업데이트한다.</para>
        /// </summary>
        public int UpdateAiResult(
            int midx,
            int newStatus,
            int? category,
            decimal? confidence,
            string summary,
            string aiResponse,
            string modelName,
            int inputTokens,
            int outputTokens,
            int? customerLinkCode,
            int customerMapStatus,
            string errorMessage)
        {
            // Builds one UPDATE that overwrites every AI-owned column on each call, so nothing
            // from an earlier analysis survives: a null category or confidence becomes SQL NULL
            // instead of keeping the old value.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET status={1}", TABLE_NAME, newStatus);

            if (category.HasValue)
                sb.AppendFormat(", category={0}", category.Value);
            else
                sb.Append(", category=NULL");

            // Stored with four decimals, for example 0.87654 becomes 0.8765.
            if (confidence.HasValue)
                sb.AppendFormat(", confidence={0}", confidence.Value.ToString("F4"));
            else
                sb.Append(", confidence=NULL");

            // A null summary, response or model name is stored as an empty string, not as NULL,
            // unlike the nullable numeric columns.
            sb.AppendFormat(", summary='{0}'", m_db.AddSlashes(summary ?? ""));
            sb.AppendFormat(", ai_response='{0}'", m_db.AddSlashes(aiResponse ?? ""));
            sb.AppendFormat(", model_name='{0}'", m_db.AddSlashes(modelName ?? ""));
            sb.AppendFormat(", input_tokens={0}", inputTokens);
            sb.AppendFormat(", output_tokens={0}", outputTokens);

            // A null link code clears any earlier customer link, and customerMapStatus is always
            // written next to it.
            if (customerLinkCode.HasValue)
                sb.AppendFormat(", customer_link_code={0}", customerLinkCode.Value);
            else
                sb.Append(", customer_link_code=NULL");

            sb.AppendFormat(", customer_map_status={0}", customerMapStatus);

            // Null and empty messages both write NULL, so a successful re-analysis clears an error
            // left by an earlier run.
            if (!string.IsNullOrEmpty(errorMessage))
                sb.AppendFormat(", error_message='{0}'", m_db.AddSlashes(errorMessage));
            else
                sb.Append(", error_message=NULL");

            // analyzed_at takes the database server's clock, not the client's.
            sb.Append(", analyzed_at=NOW()");
            sb.AppendFormat(" WHERE midx={0}", midx);

            // Returns 0 when midx matches no row.
            return m_db.ExecuteNonQuery(sb.ToString());
        }

        // ═══════════════════ Phase 9-2c: 주문 접수 처리 현황 보고서 ═══════════════════

        /// <summary>주문 접수 처리 현황 보고서 - 기준 1:일자별</summary>
        /// <returns>
        /// cs.last_message_at 기준 날짜별 집계 (reg_date, total_cnt, registered_cnt, auto_cnt,
        /// manual_cnt, order_detected_cnt, review_required_cnt, notorder_cnt, excluded_cnt, failed_cnt)
        /// </returns>
        public DataTable GetReportByDate(int ocode, DateTime dateFrom, DateTime dateTo)
        {
            // Same inclusive window as the list queries: dateFrom keeps its time, and dateTo is
            // extended to the end of its day.
            string sDateFrom = dateFrom.ToString("yyyy-MM-dd HH:mm:ss");
            string sDateTo = dateTo.ToString("yyyy-MM-dd") + " 23:59:59";

            // Groups by the calendar day of the session's last message, not by registration day;
            // days without sessions are absent from the result.
            string sSql = "SELECT DATE(cs.last_message_at) AS reg_date";
            sSql += "     , COUNT(*) AS total_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 70 THEN 1 ELSE 0 END) AS registered_cnt";
            // register_type comes from the oreg subquery, which keeps one row per session by
            // taking MIN over active (status = 1) registrations, so the join cannot duplicate a
            // session and COUNT(*) stays one per session; a session with type 1 and type 2
            // registrations gets MIN = 1 and counts as auto.
            sSql += "     , SUM(CASE WHEN cs.status = 70 AND oreg.register_type = 1 THEN 1 ELSE 0 END) AS auto_cnt";
            // A registered session with no status = 1 registration has a NULL register_type, which
            // fails both = 1 and <> 1, so registered_cnt can be larger than auto_cnt + manual_cnt.
            sSql += "     , SUM(CASE WHEN cs.status = 70 AND oreg.register_type <> 1 THEN 1 ELSE 0 END) AS manual_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 50 THEN 1 ELSE 0 END) AS order_detected_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 60 THEN 1 ELSE 0 END) AS review_required_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 40 THEN 1 ELSE 0 END) AS notorder_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 80 THEN 1 ELSE 0 END) AS excluded_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 90 THEN 1 ELSE 0 END) AS failed_cnt";
            sSql += "  FROM chat_sessions cs";
            sSql += "  LEFT JOIN (SELECT session_midx, MIN(register_type) AS register_type";
            sSql += "               FROM order_registrations WHERE status = 1 GROUP BY session_midx) oreg";
            sSql += "          ON oreg.session_midx = cs.midx";
            sSql += " WHERE cs.ocode = " + ocode.ToString();
            sSql += "   AND cs.last_message_at BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            sSql += " GROUP BY DATE(cs.last_message_at)";
            sSql += " ORDER BY reg_date";

            return m_db.GetDataTable(sSql, true, false);
        }

        /// <summary>주문 접수 처리 현황 보고서 - 기준 2:거래처별</summary>
        /// <returns>
        /// customers LEFT JOIN. cust_code("") / cust_name("(거래처 미매핑)") / session_cnt /
        /// registered_cnt / auto_cnt / manual_cnt / total_amt (registered = status=70)
        /// </returns>
        public DataTable GetReportByCustomer(int ocode, DateTime dateFrom, DateTime dateTo, int custCode = 0)
        {
            string sDateFrom = dateFrom.ToString("yyyy-MM-dd HH:mm:ss");
            string sDateTo = dateTo.ToString("yyyy-MM-dd") + " 23:59:59";

            // Unmapped sessions get an empty code and a placeholder name instead of NULLs.
            string sSql = "SELECT COALESCE(cu.code1, '') AS cust_code";
            sSql += "     , COALESCE(cu.comp_name, '(거래처 미매핑)') AS cust_name";
            sSql += "     , COUNT(*) AS session_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 70 THEN 1 ELSE 0 END) AS registered_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 70 AND oreg.register_type = 1 THEN 1 ELSE 0 END) AS auto_cnt";
            sSql += "     , SUM(CASE WHEN cs.status = 70 AND oreg.register_type <> 1 THEN 1 ELSE 0 END) AS manual_cnt";
            // Each session's amount is summed in the amts subquery first and then added up per
            // customer group; COALESCE turns groups with no active registration into 0.
            sSql += "     , COALESCE(SUM(amts.ord_total), 0) AS total_amt";
            sSql += "  FROM chat_sessions cs";
            sSql += "  LEFT JOIN customers cu ON cu.code = cs.customer_link_code";
            sSql += "  LEFT JOIN (SELECT session_midx, MIN(register_type) AS register_type";
            sSql += "               FROM order_registrations WHERE status = 1 GROUP BY session_midx) oreg";
            sSql += "          ON oreg.session_midx = cs.midx";
            // Adds up tot_amt over the sale_ord_d rows joined to each active registration's
            // sale_ord_m, then groups by session so the outer join again adds at most one row per
            // session.
            sSql += "  LEFT JOIN (SELECT or2.session_midx, SUM(d.tot_amt) AS ord_total";
            sSql += "               FROM order_registrations or2";
            sSql += "               JOIN sale_ord_m m  ON m.midx  = or2.sale_ord_m_key";
            sSql += "               JOIN sale_ord_d d  ON d.midx  = m.midx";
            sSql += "              WHERE or2.status = 1 GROUP BY or2.session_midx) amts";
            sSql += "          ON amts.session_midx = cs.midx";
            sSql += " WHERE cs.ocode = " + ocode.ToString();
            sSql += "   AND cs.last_message_at BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            // custCode 0 or below means all customers.
            if (custCode > 0)
                sSql += "   AND cs.customer_link_code = " + custCode.ToString();
            // Grouping by cu.code puts every session without a matching customer into a single
            // group, shown with the empty code and the unmapped label.
            sSql += " GROUP BY cu.code, cu.code1, cu.comp_name";
            // Customers with the most registered sessions come first; ties are ordered by total
            // sessions.
            sSql += " ORDER BY registered_cnt DESC, session_cnt DESC";

            return m_db.GetDataTable(sSql, true, false);
        }

        /// <summary>세션 상세 내역 조회 - 거래처/기간/상태 필터 적용 (보고서 세션 목록 조회 버튼 전용)</summary>
        /// <param name="statusFilter">특정 상태값만 조회 (null 이면 전체)</param>
        public DataTable GetReportSessionList(int ocode, DateTime dateFrom, DateTime dateTo,
            int custCode = 0, int? statusFilter = null)
        {
            string sDateFrom = dateFrom.ToString("yyyy-MM-dd HH:mm:ss");
            string sDateTo = dateTo.ToString("yyyy-MM-dd") + " 23:59:59";

            string sSql = "SELECT cs.midx";
            sSql += "     , cs.last_message_at";
            sSql += "     , COALESCE(cu.code1, '') AS cust_code";
            sSql += "     , COALESCE(cu.comp_name, '(미매핑)') AS cust_name";
            sSql += "     , cs.message_count";
            // Confidence becomes a percentage with one decimal, for example 0.8734 gives 87.3; a
            // NULL confidence shows 0.
            sSql += "     , COALESCE(ROUND(cs.confidence * 100, 1), 0) AS confidence_pct";
            sSql += "     , COALESCE(cs.summary, '') AS summary";
            sSql += "     , cs.status";
            // Same status-to-label mapping as GetReviewList; keep the two lists in step.
            sSql += "     , CASE cs.status";
            sSql += "         WHEN 10 THEN '수집중'";
            sSql += "         WHEN 20 THEN '분석대기'";
            sSql += "         WHEN 30 THEN '분석중'";
            sSql += "         WHEN 40 THEN '주문아님'";
            sSql += "         WHEN 50 THEN '주문판정'";
            sSql += "         WHEN 60 THEN '검토필요'";
            sSql += "         WHEN 65 THEN '등록중'";
            sSql += "         WHEN 70 THEN '등록완료'";
            sSql += "         WHEN 80 THEN '검토제외'";
            sSql += "         WHEN 90 THEN '처리실패'";
            sSql += "         ELSE '알수없음' END AS status_name";
            sSql += "  FROM chat_sessions cs";
            sSql += "  LEFT JOIN customers cu ON cu.code = cs.customer_link_code";
            sSql += " WHERE cs.ocode = " + ocode.ToString();
            sSql += "   AND cs.last_message_at BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (custCode > 0)
                sSql += "   AND cs.customer_link_code = " + custCode.ToString();
            // A null filter lists every status, including 10, which GetStatusCounts leaves out.
            if (statusFilter != null)
                sSql += "   AND cs.status = " + statusFilter.Value.ToString();
            sSql += " ORDER BY cs.last_message_at DESC";

            return m_db.GetDataTable(sSql, true, false);
        }

        /// <summary>등록완료 제품 상세 내역 조회</summary>
        /// <returns>주문등록일자(DATE), 구분(자동/수동), 거래처코드/명, 배송일,
        /// 주문번호(sale_ord_m.midx), 순번, 제품코드/명/규격, 단위, 수량, 단가, 공급가, 부가세, 합계</returns>
        public DataTable GetReportRegisteredList(int ocode, DateTime dateFrom, DateTime dateTo, int custCode = 0)
        {
            string sDateFrom = dateFrom.ToString("yyyy-MM-dd HH:mm:ss");
            string sDateTo = dateTo.ToString("yyyy-MM-dd") + " 23:59:59";

            // Returns one row per order detail line, not per session: a registration whose order
            // has three detail rows gives three rows. The date shown is the registration day, but
            // the filter window still applies to the session's last_message_at.
            string sSql = "SELECT DATE(oreg.registered_at) AS reg_date";
            sSql += "     , CASE oreg.register_type WHEN 1 THEN '자동' ELSE '수동' END AS reg_type";
            sSql += "     , COALESCE(cu.code1, '') AS cust_code";
            sSql += "     , COALESCE(cu.comp_name, '(미매핑)') AS cust_name";
            sSql += "     , m.deliverydate, m.midx AS ord_midx";
            sSql += "     , d.seq, d.pcode, d.pname, d.pnorm";
            sSql += "     , d.unit_det AS unit, d.qty, d.price, d.sup_amt, d.vat, d.tot_amt";
            sSql += "  FROM chat_sessions cs";
            // Inner joins drop sessions without an active registration, and registrations whose
            // order header is missing.
            sSql += "  JOIN order_registrations oreg ON oreg.session_midx = cs.midx AND oreg.status = 1";
            sSql += "  JOIN sale_ord_m m ON m.midx = oreg.sale_ord_m_key";
            sSql += "  JOIN sale_ord_d d ON d.midx = m.midx";
            sSql += "  LEFT JOIN customers cu ON cu.code = cs.customer_link_code";
            sSql += " WHERE cs.ocode = " + ocode.ToString();
            sSql += "   AND cs.last_message_at BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
            if (custCode > 0)
                sSql += "   AND cs.customer_link_code = " + custCode.ToString();
            // Newest registrations first, then detail lines in order within each order.
            sSql += " ORDER BY oreg.registered_at DESC, m.midx, d.seq";

            return m_db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// 세션 행 INSERT 오버라이드 — <see cref="TABLE_NAME"/> 상수로 컬럼을 명시해 조립한다.
        /// <para>analyzed_at 등 나머지 컬럼은 신규 행 기본값(NULL)에 맡기고 생략.</para>
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The column list and the appends below must keep the same order and count; any value
            // added to one must be added to the other at the same position.
            string sql = string.Format("INSERT INTO {0} (ocode, channel_id, chat_id, customer_person_id, first_message_at, last_message_at, message_count, user_message_count, has_file_yn, status, data_created) VALUES (", TABLE_NAME);

            StringBuilder sb = new StringBuilder();
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendA(sb, _dtRow["channel_id"]);
            m_db.InsertAppendA(sb, _dtRow["chat_id"]);
            m_db.InsertAppendA(sb, _dtRow["customer_person_id"]);
            m_db.InsertAppendA(sb, _dtRow["first_message_at"]);
            m_db.InsertAppendA(sb, _dtRow["last_message_at"]);
            m_db.InsertAppendN(sb, _dtRow["message_count"]);
            m_db.InsertAppendN(sb, _dtRow["user_message_count"]);
            m_db.InsertAppendN(sb, _dtRow["has_file_yn"]);
            m_db.InsertAppendN(sb, _dtRow["status"]);
            // data_created is set on the server here, and GetNewSessionCountsByStatus later
            // compares against it to find new sessions.
            sb.Append(",NOW()");
            sb.Append(")");

            sql += sb.ToString();

            // Returns true when the insert reports at least one affected row.
            return m_db.ExecuteNonQuery(sql) > 0;
        }
    }
}
