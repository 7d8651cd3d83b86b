/*
 * Keeps a record of review actions taken on a chat session in review_logs. AddLog writes one entry
 * with the action code, the before and after values and the actor, and InsertRow turns a DataRow
 * into an AddLog call. GetListBySession returns the raw entries. GetListBySessionWithDetail turns
 * action codes, some stored values and actor codes into display text through SQL CASE expressions
 * and joins.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using MjLib.DB;

namespace J3Main.DbObject
{
    class ReviewLogTable : TableBase
    {
        public const string TABLE_NAME = "review_logs";
        public const string CODE_FIELD = "midx";

        public ReviewLogTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public DataTable GetListBySession(int sessionMidx)
        {
            // Entries come back in midx order with their stored codes unchanged.
            string sql = string.Format(
                "SELECT * FROM {0} WHERE session_midx={1} ORDER BY midx",
                TABLE_NAME, sessionMidx);
            return m_db.GetDataTable(sql, true, false);
        }

        public DataTable GetListBySessionWithDetail(int sessionMidx)
        {
            // Action codes 1 to 9 map to fixed labels and any other code gets the ELSE label.
            // Action 3 gets the delete label only when after_value equals the delete word tested
            // in the CASE, and the edit label otherwise.
            string sql = "SELECT rl.data_created";
            sql += "     , CASE rl.action";
            sql += "         WHEN 1 THEN '거래처지정'";
            sql += "         WHEN 2 THEN '상품지정'";
            sql += "         WHEN 3 THEN CASE rl.after_value WHEN '삭제' THEN '상품삭제' ELSE '상품수정' END";
            sql += "         WHEN 4 THEN '상품추가'";
            sql += "         WHEN 5 THEN '상품삭제'";
            sql += "         WHEN 6 THEN '검토제외'";
            sql += "         WHEN 7 THEN '주문등록'";
            sql += "         WHEN 8 THEN '등록취소'";
            sql += "         WHEN 9 THEN '수량수정'";
            sql += "         ELSE '기타' END AS action_name";
            sql += "     , CASE rl.action";
            // For action 7 the before value, and for action 8 the after value, replace the codes
            // '50' and '60' with labels and keep other values as stored.
            sql += "         WHEN 7 THEN CASE rl.before_value";
            sql += "                       WHEN '50' THEN '주문판정'";
            sql += "                       WHEN '60' THEN '검토필요'";
            sql += "                       ELSE rl.before_value END";
            sql += "         ELSE rl.before_value END AS before_value";
            sql += "     , CASE rl.action";
            // For action 1, after_value holds a customer code and is shown as the company name, or
            // as the raw value when no customer matches.
            sql += "         WHEN 1 THEN COALESCE(cu.comp_name, rl.after_value)";
            // For action 4, only the text after the last ' / ' is shown: 'A / B / C' becomes 'C',
            // and a value without the separator is shown whole.
            sql += "         WHEN 4 THEN SUBSTRING_INDEX(rl.after_value, ' / ', -1)";
            sql += "         WHEN 8 THEN CASE rl.after_value";
            sql += "                       WHEN '50' THEN '주문판정'";
            sql += "                       WHEN '60' THEN '검토필요'";
            sql += "                       ELSE rl.after_value END";
            sql += "         ELSE rl.after_value END AS after_value";
            // The actor shows as the employee name when one matches the code, otherwise as the raw
            // actor value.
            sql += "     , COALESCE(e.name, rl.actor) AS actor_name";
            sql += "  FROM review_logs rl";
            sql += "  LEFT JOIN employees e ON e.code = rl.actor";
            // The customer join applies only to action 1 rows; CONVERT to UNSIGNED turns
            // after_value into a number so it can be matched against the customer code.
            sql += "  LEFT JOIN customers cu ON rl.action = 1";
            sql += "                        AND cu.code = CONVERT(rl.after_value, UNSIGNED)";
            sql += " WHERE rl.session_midx = " + sessionMidx.ToString();
            sql += " ORDER BY rl.midx";
            return m_db.GetDataTable(sql, true, false);
        }

        public bool AddLog(int sessionMidx, int? lineMidx, ChatReviewAction action, string beforeValue, string afterValue, int actor)
        {
            string sql = string.Format(
                "INSERT INTO {0} (session_midx, line_midx, action, before_value, after_value, actor, data_created) VALUES (",
                TABLE_NAME);
            StringBuilder body = new StringBuilder();
            m_db.InsertAppendN(body, sessionMidx);
            // A null line index is stored as NULL, with its own leading comma because it follows
            // session_midx.
            if (lineMidx.HasValue)
                m_db.InsertAppendN(body, lineMidx.Value);
            else
                body.Append(",NULL");
            m_db.InsertAppendN(body, (int)action);
            // Null before and after values are stored as empty strings.
            m_db.InsertAppendA(body, beforeValue ?? "");
            m_db.InsertAppendA(body, afterValue ?? "");
            m_db.InsertAppendN(body, actor);
            body.Append(",NOW()");
            body.Append(")");
            return m_db.ExecuteNonQuery(sql + body.ToString()) > 0;
        }

        /// <summary>행 기반 INSERT (AddLog 사용).</summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            int? lineMidx = null;
            // A DBNull or empty line_midx becomes null, which AddLog stores as NULL.
            if (_dtRow["line_midx"] != DBNull.Value && _dtRow["line_midx"].ToString() != "")
                lineMidx = Convert.ToInt32(_dtRow["line_midx"]);

            // action is read as an int and cast to ChatReviewAction, and DBNull before and after
            // values become empty strings through ToString.
            return AddLog(
                Convert.ToInt32(_dtRow["session_midx"]),
                lineMidx,
                (ChatReviewAction)Convert.ToInt32(_dtRow["action"]),
                _dtRow["before_value"].ToString(),
                _dtRow["after_value"].ToString(),
                GMod.ConvertToInt(_dtRow["actor"]));
        }
    }
}
