/*
 * Stores the product lines taken from a chat session in session_order_lines, along with the edits
 * made to them. It lists lines with their final product, gives out the next line number, inserts
 * with NULL for blank optional values, saves reviewed final_* values and bulk delivery dates,
 * hard-deletes lines for re-analysis, and records or clears the order keys written at
 * registration. Rows point to their session through session_midx, and
 * ChatSessionTable.GetReviewList counts them per session, skipping lines with deleted_yn = 1.
 */
using System;
using System.Data;
using System.Text;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>session_order_lines 테이블</summary>
    class SessionOrderLineTable : TableBase
    {
        public const string TABLE_NAME = "session_order_lines";
        public const string CODE_FIELD = "midx";

        public SessionOrderLineTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Phase 4d — 세션의 제품 라인 목록 조회 (line_no 오름차순)
        /// <para>deleted_yn=1 포함 전체 조회(삭제 마킹 라인도 포함)</para>
        /// </summary>
        public DataTable GetListBySession(int sessionMidx)
        {
            // The product join uses final_product_link_code, so the shown product is the reviewed
            // choice and is NULL for unmapped lines; the CAST columns repeat the numeric codes as
            // text.
            string sql = string.Format(
                "SELECT sol.*, p.code1 AS product_code1, p.name AS product_name, p.norm AS product_norm, CAST(sol.product_map_status AS CHAR) AS map_status_str, CAST(sol.action AS CHAR) AS action_str, CAST(sol.origin AS CHAR) AS origin_str FROM {0} sol LEFT JOIN product_m p ON p.code = sol.final_product_link_code WHERE sol.session_midx = {1} ORDER BY sol.line_no",
                TABLE_NAME,
                sessionMidx);

            return m_db.GetDataTable(sql, true, false);
        }

        /// <summary>세션의 현재 MAX(line_no) — 새 라인 추가 시 다음 번호 산출용</summary>
        public int GetMaxLineNo(int sessionMidx)
        {
            string where = string.Format("session_midx = {0}", sessionMidx);
            // Only this session's lines are considered.
            object val = m_db.GetMaxData(TABLE_NAME, "line_no", where, false);

            // With no lines this returns 0, so max + 1 gives 1 for the first line; lines numbered
            // 1, 2 and 5 give 5, and the next one becomes 6. A value that does not parse also
            // gives 0.
            if (val == null || val == DBNull.Value) return 0;

            int result;
            if (!int.TryParse(val.ToString(), out result)) return 0;

            return result;
        }

        /// <summary>
        /// 세션의 라인 전체 하드 삭제(물리 삭제).
        /// <para>삭제 마킹(deleted_yn=1)이 아니라 DELETE 쿼리로 제거해 재분석 전 라인 정리에 쓴다.</para>
        /// </summary>
        public bool DeleteBySession(int sessionMidx)
        {
            // Also removes lines marked deleted, and returns true whatever number of rows was
            // removed.
            string sql = string.Format("DELETE FROM {0} WHERE session_midx = {1}", TABLE_NAME, sessionMidx);
            m_db.ExecuteNonQuery(sql);
            return true;
        }

        /// <summary>
        /// 라인 INSERT 오버라이드 — <see cref="TABLE_NAME"/> 상수로 컬럼을 명시해 조립한다.
        /// <para>빈 값은 NULL 로 넣는 null 가드 포함 인라인 SQL 조립.</para>
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sql = string.Format("INSERT INTO {0} (session_midx, line_no, origin, action, ai_product_text, ai_spec_text, ai_quantity, ai_unit, ai_delivery_date, ai_memo, source_message_ids, product_link_code, matched_alias_midx, product_map_status, final_product_link_code, final_quantity, final_unit, final_delivery_date, final_memo, deleted_yn, data_created) VALUES (", TABLE_NAME);

            StringBuilder sb = new StringBuilder();
            m_db.InsertAppendN(sb, _dtRow["session_midx"]);
            m_db.InsertAppendN(sb, _dtRow["line_no"]);
            m_db.InsertAppendN(sb, _dtRow["origin"]);
            m_db.InsertAppendN(sb, _dtRow["action"]);
            m_db.InsertAppendA(sb, _dtRow["ai_product_text"]);
            m_db.InsertAppendA(sb, _dtRow["ai_spec_text"]);
            // Numeric and date columns that are DBNull or an empty string are written as NULL
            // instead of going through the append helper: an ai_quantity of "" becomes NULL, not
            // 0. Text columns always go through InsertAppendA unchanged.
            if (_dtRow["ai_quantity"] == DBNull.Value || _dtRow["ai_quantity"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendN(sb, _dtRow["ai_quantity"]);
            m_db.InsertAppendA(sb, _dtRow["ai_unit"]);
            if (_dtRow["ai_delivery_date"] == DBNull.Value || _dtRow["ai_delivery_date"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendD(sb, _dtRow["ai_delivery_date"]);
            m_db.InsertAppendA(sb, _dtRow["ai_memo"]);
            m_db.InsertAppendA(sb, _dtRow["source_message_ids"]);
            if (_dtRow["product_link_code"] == DBNull.Value || _dtRow["product_link_code"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendN(sb, _dtRow["product_link_code"]);
            if (_dtRow["matched_alias_midx"] == DBNull.Value || _dtRow["matched_alias_midx"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendN(sb, _dtRow["matched_alias_midx"]);
            m_db.InsertAppendN(sb, _dtRow["product_map_status"]);
            if (_dtRow["final_product_link_code"] == DBNull.Value || _dtRow["final_product_link_code"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendN(sb, _dtRow["final_product_link_code"]);
            if (_dtRow["final_quantity"] == DBNull.Value || _dtRow["final_quantity"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendN(sb, _dtRow["final_quantity"]);
            m_db.InsertAppendA(sb, _dtRow["final_unit"]);
            if (_dtRow["final_delivery_date"] == DBNull.Value || _dtRow["final_delivery_date"].ToString() == "") sb.Append(",NULL"); else m_db.InsertAppendD(sb, _dtRow["final_delivery_date"]);
            m_db.InsertAppendA(sb, _dtRow["final_memo"]);
            // A new line always starts with deleted_yn = 0, whatever the DataRow holds.
            m_db.InsertAppendN(sb, 0);
            sb.Append(",NOW()");
            sb.Append(")");

            sql += sb.ToString();

            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// Phase 4e — 검토 화면에서 라인 확정값(final_*) 및 제품 매핑 상태 갱신
        /// <para>finalProductLinkCode null: 매핑해제 시 전달(product_link_code는 참조 이력으로 보존)</para>
        /// </summary>
        public bool UpdateFinalValues(int midx,
            int? finalProductLinkCode,
            decimal? finalQuantity,
            string finalUnit,
            DateTime? finalDeliveryDate,
            string finalMemo,
            int productMapStatus,
            int reviewedBy)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET", TABLE_NAME);

            // A null clears only the final product; product_link_code is not touched.
            if (finalProductLinkCode.HasValue)
                sb.AppendFormat(" final_product_link_code={0},", finalProductLinkCode.Value);
            else
                sb.Append(" final_product_link_code=NULL,");

            // Quantity is written with two decimals, for example 3.456 becomes 3.46.
            if (finalQuantity.HasValue)
                sb.AppendFormat(" final_quantity={0},", finalQuantity.Value.ToString("F2"));
            else
                sb.Append(" final_quantity=NULL,");

            sb.AppendFormat(" final_unit='{0}',", m_db.AddSlashes(finalUnit ?? ""));

            // Only the date part is stored; any time of day is dropped.
            if (finalDeliveryDate.HasValue)
                sb.AppendFormat(" final_delivery_date='{0}',", finalDeliveryDate.Value.ToString("yyyy-MM-dd"));
            else
                sb.Append(" final_delivery_date=NULL,");

            sb.AppendFormat(" final_memo='{0}',", m_db.AddSlashes(finalMemo ?? ""));
            sb.AppendFormat(" product_map_status={0},", productMapStatus);
            // reviewed_by and reviewed_at are stamped on every call, even when no value changed.
            sb.AppendFormat(" reviewed_by={0},", reviewedBy);
            sb.Append(" reviewed_at=NOW()");
            sb.AppendFormat(" WHERE midx={0}", midx);

            // Returns false when midx matches no line.
            return m_db.ExecuteNonQuery(sb.ToString()) > 0;
        }

        /// <summary>
        /// 세션 단위 배송일 일괄 변경 — deleted_yn=0 라인의 final_delivery_date 전체 UPDATE.
        /// <para>제품매핑=제외(90) 라인도 예외 없이 갱신한다.</para>
        /// </summary>
        /// <returns>영향받은 행 수</returns>
        public int UpdateDeliveryDateBulk(int sessionMidx, DateTime deliveryDate)
        {
            // Skips lines marked deleted, drops the time of day, and returns 0 for a session with
            // no live lines.
            string sql = string.Format(
                "UPDATE {0} SET final_delivery_date = '{1}' WHERE session_midx = {2} AND deleted_yn = 0",
                TABLE_NAME,
                deliveryDate.ToString("yyyy-MM-dd"),
                sessionMidx);

            return m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 라인 하드 삭제 (재분석 전용)
        /// <para>사람이 검토 화면에서 추가한 원본 텍스트 없는 행도 제거되므로 호출측에서 재분석 경로로만 사용한다.</para>
        /// </summary>
        public bool HardDelete(int midx)
        {
            string sql = "DELETE FROM session_order_lines";
            sql += " WHERE midx = " + midx.ToString();
            // Returns false when no line has this midx.
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// 등록 후 FK 연결값 기록 — 라인 단건 UPDATE
        /// </summary>
        /// <returns>갱신 성공 여부</returns>
        public bool UpdateRegistrationKeys(int midx, int ordMSeq, int saleOrdDKey)
        {
            // Writes both order keys on one line at once; returns false when midx matches no line.
            string sql = string.Format("UPDATE {0} SET ord_m_seq={1}, sale_ord_d_key={2} WHERE midx={3}", TABLE_NAME, ordMSeq, saleOrdDKey, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// 등록 되돌리기 시 FK 연결값 초기화 (재등록 허용)
        /// </summary>
        public bool ClearRegistrationKeysBySession(int sessionMidx)
        {
            // Resets the keys to 0, not NULL, for every line of the session, including lines
            // marked deleted.
            string sql = string.Format("UPDATE {0} SET ord_m_seq=0, sale_ord_d_key=0 WHERE session_midx={1}", TABLE_NAME, sessionMidx);
            m_db.ExecuteNonQuery(sql);
            return true; // 라인 없는 세션도 정상: 실패(false)와 구분
        }
    }
}
