/*
 * Manages product aliases in product_aliases, text entries that each point to a product code.
 * Every alias is stored with a normalized form from ChatTextUtil.NormalizeAlias, and lookups and
 * the duplicate check use that form among active rows only (use_yn=1). InsertRow and LearnAlias
 * both refuse an alias whose normalized form is already active, and LearnAlias also refuses an
 * empty one and marks its source as Learned. GetManageList builds a filtered list for management,
 * while UpdateUseYn and UpdateAlias change existing rows by midx.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using MjLib.DB;

namespace J3Main.DbObject
{
    class ProductAliasTable : TableBase
    {
        public const string TABLE_NAME = "product_aliases";
        public const string CODE_FIELD = "midx";

        public ProductAliasTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>alias_norm으로 조회 (활성 데이터만)</summary>
        public DataRow GetByAliasNorm(string aliasNorm)
        {
            // Callers in this class pass the output of NormalizeAlias. A row with use_yn other
            // than 1 is never found, so a disabled alias doesn't block a new one with the same
            // normalized form.
            string sql = string.Format(
                "SELECT * FROM {0} WHERE alias_norm='{1}' AND use_yn=1 LIMIT 1",
                TABLE_NAME, m_db.AddSlashes(aliasNorm));
            return m_db.GetDataRow(sql);
        }

        /// <summary>관리 화면용 목록 (품목 정보 JOIN)</summary>
        public DataTable GetManageList(string searchKeyword, int? sourceFilter, int? useYnFilter)
        {
            StringBuilder sb = new StringBuilder();
            // The LEFT JOIN keeps aliases whose product_code has no product_m row; those come back
            // with null product_name and product_norm.
            sb.AppendFormat(
                "SELECT pa.*, p.name AS product_name, p.norm AS product_norm " +
                "FROM {0} pa " +
                "LEFT JOIN product_m p ON p.code = pa.product_code", TABLE_NAME);

            // hasWhere decides whether each filter opens the clause or joins with AND. For
            // example, no keyword, source 2 and use_yn 0 give the tail " WHERE pa.source=2 AND
            // pa.use_yn=0".
            bool hasWhere = false;

            // A null, empty or whitespace-only keyword adds no filter; otherwise it matches
            // anywhere inside either the alias text or the product name.
            if (!string.IsNullOrWhiteSpace(searchKeyword))
            {
                string kw = m_db.AddSlashes(searchKeyword);
                sb.AppendFormat(" WHERE (pa.alias_text LIKE '%{0}%' OR p.name LIKE '%{0}%')", kw);
                hasWhere = true;
            }
            if (sourceFilter.HasValue)
            {
                sb.AppendFormat(" {0} pa.source={1}", hasWhere ? "AND" : "WHERE", sourceFilter.Value);
                hasWhere = true;
            }
            if (useYnFilter.HasValue)
            {
                sb.AppendFormat(" {0} pa.use_yn={1}", hasWhere ? "AND" : "WHERE", useYnFilter.Value);
            }

            sb.Append(" ORDER BY pa.midx DESC");
            return m_db.GetDataTable(sb.ToString(), true, false);
        }

        /// <summary>행 기반 별칭 추가 (이미 있는 별칭이면 false).</summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The normalized form comes from alias_text and is stored next to it, and an active
            // alias with the same form makes the method return false without inserting. Unlike
            // LearnAlias, an empty normalized form is not refused here.
            string aliasNorm = ChatTextUtil.NormalizeAlias(_dtRow["alias_text"].ToString());
            if (GetByAliasNorm(aliasNorm) != null) return false;

            string sql = string.Format(
                "INSERT INTO {0} (alias_norm, alias_text, product_code, source, use_yn, created_by, data_created) VALUES (",
                TABLE_NAME);
            StringBuilder body = new StringBuilder();
            m_db.InsertAppendA(body, aliasNorm);
            m_db.InsertAppendA(body, _dtRow["alias_text"]);
            m_db.InsertAppendN(body, _dtRow["product_code"]);
            m_db.InsertAppendN(body, _dtRow["source"]);
            // New aliases always start active, whatever the row holds.
            m_db.InsertAppendN(body, 1);
            m_db.InsertAppendN(body, _dtRow["created_by"]);
            body.Append(",NOW()");
            body.Append(")");
            return m_db.ExecuteNonQuery(sql + body.ToString()) > 0;
        }

        /// <summary>학습된 별칭 추가 (빈 별칭이거나 이미 있으면 false).</summary>
        public bool LearnAlias(string aliasText, int productCode, int createdBy)
        {
            // An empty normalized result or an active duplicate returns false before any SQL runs.
            string aliasNorm = ChatTextUtil.NormalizeAlias(aliasText);
            if (String.IsNullOrEmpty(aliasNorm)) return false;
            if (GetByAliasNorm(aliasNorm) != null) return false;

            string sql = string.Format(
                "INSERT INTO {0} (alias_norm, alias_text, product_code, source, use_yn, created_by, data_created) VALUES (",
                TABLE_NAME);
            StringBuilder body = new StringBuilder();
            m_db.InsertAppendA(body, aliasNorm);
            m_db.InsertAppendA(body, aliasText);
            m_db.InsertAppendN(body, productCode);
            m_db.InsertAppendN(body, (int)ChatAliasSource.Learned);
            m_db.InsertAppendN(body, 1);
            m_db.InsertAppendN(body, createdBy);
            body.Append(",NOW()");
            body.Append(")");
            return m_db.ExecuteNonQuery(sql + body.ToString()) > 0;
        }

        public bool UpdateUseYn(int midx, int useYn)
        {
            string sql = string.Format(
                "UPDATE {0} SET use_yn={1} WHERE midx={2}", TABLE_NAME, useYn, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }

        public bool UpdateAlias(int midx, string aliasText, int productCode)
        {
            // alias_norm is recomputed from the new text so the two columns stay in step; no
            // lookup for an active alias with the same form is made here.
            string aliasNorm = ChatTextUtil.NormalizeAlias(aliasText);
            string sql = string.Format(
                "UPDATE {0} SET alias_norm='{1}', alias_text='{2}', product_code={3} WHERE midx={4}",
                TABLE_NAME, m_db.AddSlashes(aliasNorm), m_db.AddSlashes(aliasText), productCode, midx);
            return m_db.ExecuteNonQuery(sql) > 0;
        }
    }
}
