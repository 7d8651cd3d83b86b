/*
 * Reads and writes message rows in chat_messages. The two list queries return one session's
 * messages in time order, each with a display label for its sender. InsertRow stores a received
 * message without a session. UpdateSessionMidx later attaches the unassigned messages of one chat
 * to a session by time range.
 */
using System;
using System.Data;
using MjLib.DB;

namespace J3Main.DbObject
{
    class ChatMessageTable : TableBase
    {
        public const string TABLE_NAME = "chat_messages";
        public const string CODE_FIELD = "midx";

        public ChatMessageTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// person_type and has_file_yn are cast to CHAR, so the DataTable holds them as strings.
        /// sender_name maps 1 to 고객, 2 to the employee's name (or 상담원 when no employee matches), 3
        /// to 봇, and anything else to 기타.
        /// </summary>
        public DataTable GetListBySession(int sessionMidx)
        {
            // The employees join applies only to type 2 rows and converts the text person_id to a
            // signed number to match e.code. Ordering by midx after message_at fixes the order of
            // messages that share a timestamp.
            string qry = string.Format(
                "SELECT cm.midx, CAST(cm.person_type AS CHAR) AS person_type, cm.person_id, cm.plain_text, " +
                "CAST(cm.has_file_yn AS CHAR) AS has_file_yn, cm.message_at, " +
                "CASE cm.person_type WHEN 1 THEN '고객' WHEN 2 THEN COALESCE(e.name, '상담원') WHEN 3 THEN '봇' ELSE '기타' END AS sender_name " +
                "FROM {0} cm " +
                "LEFT JOIN employees e ON cm.person_type = 2 AND CAST(cm.person_id AS SIGNED) = e.code " +
                "WHERE cm.session_midx = {1} ORDER BY cm.message_at, cm.midx", TABLE_NAME, sessionMidx);
            return m_db.GetDataTable(qry, true, false);
        }

        /// <summary>
        /// Runs the same query as GetListBySession, here for the given earlier session's midx.
        /// </summary>
        public DataTable GetListByPrevSession(int prevSessionMidx)
        {
            string qry = string.Format(
                "SELECT cm.midx, CAST(cm.person_type AS CHAR) AS person_type, cm.person_id, cm.plain_text, " +
                "CAST(cm.has_file_yn AS CHAR) AS has_file_yn, cm.message_at, " +
                "CASE cm.person_type WHEN 1 THEN '고객' WHEN 2 THEN COALESCE(e.name, '상담원') WHEN 3 THEN '봇' ELSE '기타' END AS sender_name " +
                "FROM {0} cm " +
                "LEFT JOIN employees e ON cm.person_type = 2 AND CAST(cm.person_id AS SIGNED) = e.code " +
                "WHERE cm.session_midx = {1} ORDER BY cm.message_at, cm.midx", TABLE_NAME, prevSessionMidx);
            return m_db.GetDataTable(qry, true, false);
        }

        /// <summary>
        /// Assigns sessionMidx to messages of one channel and chat whose message_at lies between
        /// from and to, both ends included, and whose session_midx is still NULL. Messages already
        /// in a session are therefore never moved. Both bounds are formatted to whole seconds, so a
        /// from of 10:00:00.900 becomes 10:00:00. Returns false when no row matched, including when
        /// every match was already assigned.
        /// </summary>
        public bool UpdateSessionMidx(string channelId, string chatId, DateTime from, DateTime to, int sessionMidx)
        {
            string qry = string.Format(
                "UPDATE {0} SET session_midx={1} WHERE channel_id='{2}' AND chat_id='{3}' AND message_at BETWEEN '{4}' AND '{5}' AND session_midx IS NULL",
                TABLE_NAME, sessionMidx, m_db.AddSlashes(channelId), m_db.AddSlashes(chatId),
                from.ToString("yyyy-MM-dd HH:mm:ss"), to.ToString("yyyy-MM-dd HH:mm:ss"));
            return m_db.ExecuteNonQuery(qry) > 0;
        }

        /// <summary>
        /// session_midx is not written here; UpdateSessionMidx fills it later for rows where it is
        /// NULL. received_at comes from NOW(), while message_at is taken from the row as text.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string qry = string.Format(
                "INSERT INTO {0} (channel_id, message_id, chat_id, person_type, person_id, plain_text, has_file_yn, raw_json, source, message_at, received_at) VALUES (",
                TABLE_NAME);

            System.Text.StringBuilder sbValues = new System.Text.StringBuilder();
            m_db.InsertAppendA(sbValues, _dtRow["channel_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["message_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["chat_id"]);
            m_db.InsertAppendN(sbValues, _dtRow["person_type"]);
            m_db.InsertAppendA(sbValues, _dtRow["person_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["plain_text"]);
            m_db.InsertAppendN(sbValues, _dtRow["has_file_yn"]);
            m_db.InsertAppendA(sbValues, _dtRow["raw_json"]);
            m_db.InsertAppendN(sbValues, _dtRow["source"]);
            m_db.InsertAppendA(sbValues, _dtRow["message_at"]);
            sbValues.Append(",NOW()");
            sbValues.Append(")");
            qry += sbValues.ToString();

            return m_db.ExecuteNonQuery(qry) > 0;
        }
    }
}
