/*
 * Stores waybill rows in hanjin_invoice, keyed by client_id and wblNo. BuildInsertValuesTuple
 * turns one DataRow into a positional value tuple. InsertRow wraps one such tuple in an INSERT
 * after optional validation, while InsertRowsBatch joins many tuples that callers built beforehand
 * into one multi-row INSERT. UpdateRow rewrites the non-key columns and finds the row by both
 * keys, which pass through EscapeSql. The thirteen hub and terminal columns, from hub_cod to
 * es_nam, are optional in the source DataTable: they are written as DBNull on insert when missing
 * and skipped on update.
 */
namespace J3Main.DbObject
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using MjLib.DB;

    /// <summary>
    /// 한진 송장 정보 테이블
    /// </summary>
    class HanjinInvoiceTable : TableBase
    {
        // 테이블명
        private const string TABLE_NAME = "hanjin_invoice";

        // 리얼키1
        private const string CODE_FIELD1 = "client_id";

        // 리얼키2
        private const string CODE_FIELD2 = "wblNo";

        // 입력 컬럼 목록
        private const string INSERT_COLUMNS = "client_id, ordNo, wblNo, state, svcCatCd, payTypCd, boxTypCd, comodityNm, pickupAskDt, sndrNm, sndrTelNo, sndrZip, sndrBaseAddr, sndrDtlAddr, rcvrNm, rcvrTelNo, rcvrZip, rcvrBaseAddr, rcvrDtlAddr, rcvrAskCntent, hub_cod, tml_cod, tml_nam, dom_mid, cen_cod, cen_nam, s_tml_cod, s_tml_nam, prt_add, dom_rgn, es_cod, grp_rnk, es_nam";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db"></param>
        public HanjinInvoiceTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, false, CODE_FIELD2, false)
        {
        }

        /// <summary>
        /// 한 행의 Values 튜플 문자열 생성 — 배치 INSERT 용.
        /// </summary>
        public string BuildInsertValuesTuple(DataRow _dtRow)
        {
            // The tuple is positional, so the order of appends must match the column lists in
            // InsertRow and InsertRowsBatch exactly: 33 values for 33 columns.
            StringBuilder sbValue = new StringBuilder();
            // The first twenty columns are read directly, so the row's DataTable must contain
            // every one of them, or the DataRow indexer throws.
            m_db.InsertAppendA(sbValue, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendA(sbValue, _dtRow["ordNo"]);
            m_db.InsertAppendA(sbValue, _dtRow[CODE_FIELD2]);
            // state is the only column here passed to InsertAppendN instead of InsertAppendA; keep
            // that pairing if the column moves.
            m_db.InsertAppendN(sbValue, _dtRow["state"]);
            m_db.InsertAppendA(sbValue, _dtRow["svcCatCd"]);
            m_db.InsertAppendA(sbValue, _dtRow["payTypCd"]);
            m_db.InsertAppendA(sbValue, _dtRow["boxTypCd"]);
            m_db.InsertAppendA(sbValue, _dtRow["comodityNm"]);
            m_db.InsertAppendA(sbValue, _dtRow["pickupAskDt"]);
            m_db.InsertAppendA(sbValue, _dtRow["sndrNm"]);
            m_db.InsertAppendA(sbValue, _dtRow["sndrTelNo"]);
            m_db.InsertAppendA(sbValue, _dtRow["sndrZip"]);
            m_db.InsertAppendA(sbValue, _dtRow["sndrBaseAddr"]);
            m_db.InsertAppendA(sbValue, _dtRow["sndrDtlAddr"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrNm"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrTelNo"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrZip"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrBaseAddr"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrDtlAddr"]);
            m_db.InsertAppendA(sbValue, _dtRow["rcvrAskCntent"]);
            // From here on, a column that is absent from the row's DataTable is replaced by
            // DBNull.Value instead of throwing. Tables without the hub and terminal fields still
            // produce all 33 positions.
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("hub_cod") ? _dtRow["hub_cod"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("tml_cod") ? _dtRow["tml_cod"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("tml_nam") ? _dtRow["tml_nam"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("dom_mid") ? _dtRow["dom_mid"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("cen_cod") ? _dtRow["cen_cod"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("cen_nam") ? _dtRow["cen_nam"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("s_tml_cod") ? _dtRow["s_tml_cod"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("s_tml_nam") ? _dtRow["s_tml_nam"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("prt_add") ? _dtRow["prt_add"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("dom_rgn") ? _dtRow["dom_rgn"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("es_cod") ? _dtRow["es_cod"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("grp_rnk") ? _dtRow["grp_rnk"] : System.DBNull.Value);
            m_db.InsertAppendA(sbValue, _dtRow.Table.Columns.Contains("es_nam") ? _dtRow["es_nam"] : System.DBNull.Value);
            // The result carries no VALUES keyword, only the parentheses, so it can be used alone
            // by InsertRow or joined with commas by InsertRowsBatch.
            return "(" + sbValue.ToString() + ")";
        }

        #region InsertRow - 한 행 저장 및 반환

        /// <summary>
        /// 한 행 저장
        /// </summary>
        /// <param name="_dtRow">저장할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing _isCheckedValidity = true skips IsValidInput, for callers that have already
            // validated the row.
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            // This column list has to stay in step with BuildInsertValuesTuple and with the
            // identical list in InsertRowsBatch.
            string sQuery = "INSERT INTO hanjin_invoice (client_id, ordNo, wblNo, state, svcCatCd, payTypCd, boxTypCd, comodityNm, pickupAskDt, sndrNm, sndrTelNo, sndrZip, sndrBaseAddr, sndrDtlAddr, rcvrNm, rcvrTelNo, rcvrZip, rcvrBaseAddr, rcvrDtlAddr, rcvrAskCntent, hub_cod, tml_cod, tml_nam, dom_mid, cen_cod, cen_nam, s_tml_cod, s_tml_nam, prt_add, dom_rgn, es_cod, grp_rnk, es_nam) VALUES "
                          + this.BuildInsertValuesTuple(_dtRow);

            // A non-positive affected count means failure. On success the row gets no key, no
            // timestamps and no AcceptChanges here.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 여러 행을 단일 INSERT 로 일괄 저장 (Bulk Row-Constructor).
        /// </summary>
        /// <param name="_valueTuples">BuildInsertValuesTuple 로 생성된 튜플 리스트</param>
        public bool InsertRowsBatch(List<string> _valueTuples)
        {
            // A null or empty list counts as success and sends no query.
            if (_valueTuples == null || _valueTuples.Count == 0)
            {
                return true;
            }

            // Example: the tuples "(a,…)" and "(b,…)" become "… VALUES (a,…),(b,…)", one statement
            // for all rows. No IsValidInput runs here; tuples go in as given.
            string sQuery = "INSERT INTO hanjin_invoice (client_id, ordNo, wblNo, state, svcCatCd, payTypCd, boxTypCd, comodityNm, pickupAskDt, sndrNm, sndrTelNo, sndrZip, sndrBaseAddr, sndrDtlAddr, rcvrNm, rcvrTelNo, rcvrZip, rcvrBaseAddr, rcvrDtlAddr, rcvrAskCntent, hub_cod, tml_cod, tml_nam, dom_mid, cen_cod, cen_nam, s_tml_cod, s_tml_nam, prt_add, dom_rgn, es_cod, grp_rnk, es_nam) VALUES "
                          + string.Join(",", _valueTuples);

            // True as soon as the statement reports at least one affected row.
            return m_db.ExecuteNonQuery(sQuery) > 0;
        }
        #endregion InsertRow - 한 행 저장 및 반환

        #region UpdateRow - 한 행 수정 및 반환

        /// <summary>
        /// 한 행 수정
        /// </summary>
        /// <param name="_dtRow">수정할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation runs only when the caller has not already done it.
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            string sQuery;
            // client_id and wblNo are never put in SET, so the key columns stay fixed and identify
            // the row in the WHERE clause.
            StringBuilder sbSet = new StringBuilder();

            sQuery = "UPDATE hanjin_invoice SET ";

            // 주문번호
            m_db.UpdateAppendA(sbSet, _dtRow, "ordNo");

            // 서비스유형코드
            m_db.UpdateAppendA(sbSet, _dtRow, "svcCatCd");

            // 운임구분코드
            m_db.UpdateAppendA(sbSet, _dtRow, "payTypCd");

            // 박스크기코드
            m_db.UpdateAppendA(sbSet, _dtRow, "boxTypCd");

            // 상품명
            m_db.UpdateAppendA(sbSet, _dtRow, "comodityNm");

            // 픽업예약일자
            m_db.UpdateAppendA(sbSet, _dtRow, "pickupAskDt");

            // 보내는사람 성명
            m_db.UpdateAppendA(sbSet, _dtRow, "sndrNm");

            // 보내는사람 전화번호
            m_db.UpdateAppendA(sbSet, _dtRow, "sndrTelNo");

            // 보내는사람 우편번호
            m_db.UpdateAppendA(sbSet, _dtRow, "sndrZip");

            // 보내는사람 기본주소
            m_db.UpdateAppendA(sbSet, _dtRow, "sndrBaseAddr");

            // 보내는사람 상세주소
            m_db.UpdateAppendA(sbSet, _dtRow, "sndrDtlAddr");

            // 받는사람 성명
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrNm");

            // 받는사람 전화번호
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrTelNo");

            // 받는사람 우편번호
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrZip");

            // 받는사람 기본주소
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrBaseAddr");

            // 받는사람 상세주소
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrDtlAddr");

            // 배송지요구사항
            m_db.UpdateAppendA(sbSet, _dtRow, "rcvrAskCntent");

            // 거점 주소분류 컬럼 — 컬럼 존재 시에만 갱신
            foreach (string colNm in new string[] {
                "hub_cod", "tml_cod", "tml_nam", "dom_mid", "cen_cod", "cen_nam",
                "s_tml_cod", "s_tml_nam", "prt_add", "dom_rgn", "es_cod", "grp_rnk", "es_nam"
            })
            {
                // Only columns present in the row's table are set. Rows from tables without them
                // leave those database columns unchanged, unlike InsertRow, which writes DBNull.
                if (_dtRow.Table.Columns.Contains(colNm))
                {
                    m_db.UpdateAppendA(sbSet, _dtRow, colNm);
                }
            }

            // Both key values are escaped and quoted. Example: a wblNo of O'1 becomes 'O''1'.
            sbSet.AppendFormat(" WHERE {0} = '{1}' AND {2} = '{3}'", CODE_FIELD1, EscapeSql(_dtRow[CODE_FIELD1]), CODE_FIELD2, EscapeSql(_dtRow[CODE_FIELD2]));

            sQuery += sbSet.ToString();

            // No matching row, or no reported change, returns false.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion UpdateRow - 한 행 수정 및 반환

        #region DeleteRow - 한 행 삭제 및 반환

        /// <summary>
        /// 한 행 삭제
        /// </summary>
        /// <param name="clientId">고객 코드</param>
        /// <param name="wblNo">운송장 번호</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool DeleteRow(string clientId, string wblNo, bool _isCheckedValidity = false)
        {
            return true;
        }

        #endregion DeleteRow - 한 행 삭제 및 반환

        /// <summary>
        /// 문자열 리터럴용 값 이스케이프
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // Backslashes are doubled and single quotes are doubled, so a\b'c becomes a\\b''c.
            // Convert.ToString turns DBNull into an empty string.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
