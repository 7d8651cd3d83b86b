/*
 * Tracks attempts to register an order for a chat session in order_registrations. InsertRow always
 * stores a new record as Pending. UpdateSuccess later moves it to Success with the sale order key
 * and registrant, and UpdateFailed moves it to Failed with an error message. Records are numbered
 * per session by ord_m_seq, and GetMaxOrdMSeq reports the highest number used so far.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using MjLib.DB;

namespace J3Main.DbObject
{
    class OrderRegistrationTable : TableBase
    {
        public const string TABLE_NAME = "order_registrations";
        public const string CODE_FIELD = "midx";

        public OrderRegistrationTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Returns every record of the session in ord_m_seq order, whatever its status.
        /// </summary>
        public DataTable GetListBySession(int sessionMidx)
        {
            string sql = string.Format(
                "SELECT * FROM {0} WHERE session_midx={1} ORDER BY ord_m_seq",
                TABLE_NAME, sessionMidx);
            return m_db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Returns one Success record; with several and no ORDER BY, the database decides which one
        /// comes back.
        /// </summary>
        public DataRow GetSuccessBySession(int sessionMidx)
        {
            string sql = string.Format(
                "SELECT * FROM {0} WHERE session_midx={1} AND status={2} LIMIT 1",
                TABLE_NAME, sessionMidx, (int)ChatRegistrationStatus.Success);
            return m_db.GetDataRow(sql);
        }

        /// <summary>
        /// Returns 0 when the session has no records or the maximum can't be read as an int; for
        /// stored sequences 1 and 2 it returns 2.
        /// </summary>
        public int GetMaxOrdMSeq(int sessionMidx)
        {
            string where = string.Format("session_midx = {0}", sessionMidx);
            object val = m_db.GetMaxData(TABLE_NAME, "ord_m_seq", where, false);
            if (val == null || val == DBNull.Value) return 0;
            int result;
            if (!int.TryParse(val.ToString(), out result)) return 0;
            return result;
        }

        /// <summary>행 기반 등록 정보 추가 (대기 상태로 저장).</summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // status is always written as Pending, whatever the row holds; sale_ord_m_key,
            // registered_by and registered_at are left for UpdateSuccess.
            string sql = string.Format(
                "INSERT INTO {0} (session_midx, ord_m_seq, delivery_date, status, register_type, data_created) VALUES (",
                TABLE_NAME);
            StringBuilder body = new StringBuilder();
            m_db.InsertAppendN(body, _dtRow["session_midx"]);
            m_db.InsertAppendN(body, _dtRow["ord_m_seq"]);
            // A DBNull or empty delivery date is stored as NULL; the literal carries its own comma
            // because it follows earlier values.
            if (_dtRow["delivery_date"] == DBNull.Value || _dtRow["delivery_date"].ToString() == "")
                body.Append(",NULL");
            else
                m_db.InsertAppendD(body, _dtRow["delivery_date"]);
            m_db.InsertAppendN(body, (int)ChatRegistrationStatus.Pending);
            m_db.InsertAppendN(body, _dtRow["register_type"]);
            body.Append(",NOW()");
            body.Append(")");
            return m_db.ExecuteNonQuery(sql + body.ToString()) > 0;
        }

        public bool UpdateSuccess(int midx, int saleOrdMKey, int registeredBy)
        {
            // Sets Success, the sale order key, the registrant and the server time from NOW() in
            // one statement.
            string sql = string.Format(
                "UPDATE {0} SET status={1}, sale_ord_m_key={2}, registered_by={3}, registered_at=NOW() WHERE midx={4}",
                TABLE_NAME, (int)ChatRegistrationStatus.Success, saleOrdMKey, registeredBy, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        public bool Delete(int midx)
        {
            string sql = string.Format(
                "DELETE FROM {0} WHERE midx={1}", TABLE_NAME, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        public bool UpdateFailed(int midx, string errorMessage)
        {
            // A null message is stored as an empty string, and the text is escaped with AddSlashes
            // before it goes inside quotes.
            string sql = string.Format(
                "UPDATE {0} SET status={1}, error_message='{2}' WHERE midx={3}",
                TABLE_NAME, (int)ChatRegistrationStatus.Failed, m_db.AddSlashes(errorMessage ?? ""), midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }
    }
}
