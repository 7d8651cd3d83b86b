/*
 * Keeps one customer link per (channel_id, person_id) pair in customer_mappings. It offers a
 * lookup by that pair, a management list joined to customer names, an upsert that updates or
 * inserts, and deletion by midx. Upsert first looks the pair up with GetByPersonId and then
 * writes, and InsertRow sends generic inserts through Upsert, so rows added through the base
 * interface are not added a second time for the same pair.
 */
using System;
using System.Data;
using System.Text;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>customer_mappings 테이블</summary>
    class CustomerMappingTable : TableBase
    {
        public const string TABLE_NAME = "customer_mappings";
        public const string CODE_FIELD = "midx";

        public CustomerMappingTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>(channel_id, person_id) 단건 매칭 조회</summary>
        public DataRow GetByPersonId(string channelId, string personId)
        {
            // LIMIT 1 returns just one row even if several rows share the pair.
            string sql = string.Format(
                "SELECT * FROM {0} WHERE channel_id='{1}' AND person_id='{2}' LIMIT 1",
                TABLE_NAME,
                m_db.AddSlashes(channelId),
                m_db.AddSlashes(personId));

            return m_db.GetDataRow(sql);
        }

        /// <summary>
        /// Phase 4e — 매핑 관리 화면 목록 조회 (customers LEFT JOIN으로 거래처명 포함)
        /// <para>searchKeyword: customers.comp_name LIKE (person_id는 내부 식별자라 검색 제외)</para>
        /// </summary>
        public DataTable GetManageList(string searchKeyword)
        {
            StringBuilder sb = new StringBuilder();
            // LEFT JOIN keeps mappings whose customer_code matches no customer, with a NULL
            // customer_name.
            sb.AppendFormat("SELECT cm.*, cu.comp_name AS customer_name FROM {0} cm LEFT JOIN customers cu ON cu.code = cm.customer_code", TABLE_NAME);

            // With a keyword, the WHERE on cu.comp_name also drops mappings with no matching
            // customer, because LIKE on NULL is never true.
            if (!string.IsNullOrWhiteSpace(searchKeyword))
            {
                string keyword = m_db.AddSlashes(searchKeyword);
                sb.AppendFormat(" WHERE cu.comp_name LIKE '%{0}%'", keyword);
            }

            sb.Append(" ORDER BY cm.midx DESC");

            return m_db.GetDataTable(sb.ToString(), true, false);
        }

        /// <summary>
        /// 매핑 Upsert (person_id 기준 중복 방지)
        /// <para>기존 행이 있으면 customer_code만 갱신, 없으면 INSERT.</para>
        /// </summary>
        public bool Upsert(string channelId, string personId, int customerCode, string createdBy)
        {
            // A separate lookup decides between update and insert; the UPDATE changes
            // customer_code on every row for the pair and leaves created_by as it was.
            if (GetByPersonId(channelId, personId) != null)
            {
                string sql = string.Format(
                    "UPDATE {0} SET customer_code={1} WHERE channel_id='{2}' AND person_id='{3}'",
                    TABLE_NAME,
                    customerCode,
                    m_db.AddSlashes(channelId),
                    m_db.AddSlashes(personId));

                return m_db.ExecuteNonQuery(sql) > 0;
            }

            // The insert path is reached only when no row exists for the pair; a null createdBy is
            // stored as an empty string.
            string sqlInsert = string.Format("INSERT INTO {0} (channel_id, person_id, customer_code, created_by, data_created) VALUES (", TABLE_NAME);
            StringBuilder sbInsert = new StringBuilder();
            m_db.InsertAppendA(sbInsert, channelId);
            m_db.InsertAppendA(sbInsert, personId);
            m_db.InsertAppendN(sbInsert, customerCode);
            m_db.InsertAppendA(sbInsert, createdBy ?? "");
            sbInsert.Append(",NOW()");
            sbInsert.Append(")");

            return m_db.ExecuteNonQuery(sqlInsert + sbInsert.ToString()) > 0;
        }

        /// <summary>
        /// Phase 4e — 매핑 단건 삭제 (매핑 관리 화면 '삭제' 버튼). 이미 처리된 세션에는 영향 없음.
        /// </summary>
        public bool DeleteRow(int midx)
        {
            // Returns false when no mapping has this midx.
            string sql = string.Format("DELETE FROM {0} WHERE midx={1}", TABLE_NAME, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        /// <summary>
        /// INSERT 오버라이드 — Upsert(GetByPersonId→UPDATE/INSERT 분기) 재사용.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Convert.ToInt32 throws when customer_code is DBNull, while a DBNull created_by
            // becomes an empty string through ToString.
            return Upsert(_dtRow["channel_id"].ToString(), _dtRow["person_id"].ToString(), Convert.ToInt32(_dtRow["customer_code"]), _dtRow["created_by"].ToString());
        }
    }
}
