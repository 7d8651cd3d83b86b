/*
 * Stores delivery invoice records, with sender, receiver, fare and routing fields, by building
 * INSERT and UPDATE text from a DataRow whose column names match the table's columns. InsertRow
 * validates the row and hands off to InsertInvoice. UpdateRow rewrites the stored fields for the
 * record matching the row's jobCustCd and invNo. BackInvoice is a static entry point that uses the
 * global GVar.Db handle rather than the instance's m_db. EscapeSql is the shared quoting helper
 * for values placed directly inside WHERE clauses.
 */
using System;
using System.Data;
using System.Text;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject {
	/// <summary>
	/// 송장대장 - Table정보
	/// </summary>
	class ObroraInvoiceTable : TableBase {
        const string TABLE_NAME = "cj_invoice";
        /// <summary>
        /// 송장대장 코드 Table
        /// </summary>
        const string CODE_FIELD1 = "cust_id";
        const string CODE_FIELD2 = "invc_no";

        #region other controls
        
        #endregion
        public ObroraInvoiceTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, false, CODE_FIELD2, false) {
        }
		
		#region Override
		/// <summary>
		/// 행(Row) 추가
		/// </summary>
		/// <param name="_dtRow">추가할 행(Row) 데이터 Table</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
			
			if (!InsertInvoice(_dtRow)) return false;
			
			return true;
		}
		
		/// <summary>
		/// Columns and values are paired by position, 40 of each in the same order, so adding a
		/// field means editing both lists together. Only state and sumFare go through
		/// InsertAppendN. Every other field, including the fares and coordinates, goes through
		/// InsertAppendA.
		/// </summary>
		private bool InsertInvoice(DataRow _dtRow) {
			string sSql;
			StringBuilder sb = new StringBuilder();

			sSql = "INSERT INTO obrora_invoice (jobCustCd, pickReqYmd, ustRtgSctCd, ordSct, fareSctCd, ordNo, invNo, orglInvNo, state";
			sSql += ", snperNm, snperTel, snperCpno, snperZipcd, snperAdr";
			sSql += ", acperNm, acperTel, acperCpno, acperZipcd, acperAdr, cusMsgCont";
			sSql += ", boxTypCd, sumFare";
			sSql += ", city_gun_gu, dong, area_no, zip_no, ship_fare, air_fare, tml_cd, tml_nm";
			sSql += ", filt_cd, brnshp_nm, bld_annm, emp_nm, lgtd, lttd, dlvMsgCont";
			sSql += ", bdpkSctCd, bdpkKey, bdpkRpnSeq";
			sSql += ") VALUES (";

			m_db.InsertAppendA(sb, _dtRow["jobCustCd"]);
			m_db.InsertAppendA(sb, _dtRow["pickReqYmd"]);
			m_db.InsertAppendA(sb, _dtRow["ustRtgSctCd"]);
			m_db.InsertAppendA(sb, _dtRow["ordSct"]);
			m_db.InsertAppendA(sb, _dtRow["fareSctCd"]);
			m_db.InsertAppendA(sb, _dtRow["ordNo"]);
			m_db.InsertAppendA(sb, _dtRow["invNo"]);
			m_db.InsertAppendA(sb, _dtRow["orglInvNo"]);
			m_db.InsertAppendN(sb, _dtRow["state"]);
			m_db.InsertAppendA(sb, _dtRow["snperNm"]);
			m_db.InsertAppendA(sb, _dtRow["snperTel"]);
			m_db.InsertAppendA(sb, _dtRow["snperCpno"]);
			m_db.InsertAppendA(sb, _dtRow["snperZipcd"]);
			m_db.InsertAppendA(sb, _dtRow["snperAdr"]);
			m_db.InsertAppendA(sb, _dtRow["acperNm"]);
			m_db.InsertAppendA(sb, _dtRow["acperTel"]);
			m_db.InsertAppendA(sb, _dtRow["acperCpno"]);
			m_db.InsertAppendA(sb, _dtRow["acperZipcd"]);
			m_db.InsertAppendA(sb, _dtRow["acperAdr"]);
			m_db.InsertAppendA(sb, _dtRow["cusMsgCont"]);
			m_db.InsertAppendA(sb, _dtRow["boxTypCd"]);
			m_db.InsertAppendN(sb, _dtRow["sumFare"]);
			m_db.InsertAppendA(sb, _dtRow["city_gun_gu"]);
			m_db.InsertAppendA(sb, _dtRow["dong"]);
			m_db.InsertAppendA(sb, _dtRow["area_no"]);
			m_db.InsertAppendA(sb, _dtRow["zip_no"]);
			m_db.InsertAppendA(sb, _dtRow["ship_fare"]);
			m_db.InsertAppendA(sb, _dtRow["air_fare"]);
			m_db.InsertAppendA(sb, _dtRow["tml_cd"]);
			m_db.InsertAppendA(sb, _dtRow["tml_nm"]);
			m_db.InsertAppendA(sb, _dtRow["filt_cd"]);
			m_db.InsertAppendA(sb, _dtRow["brnshp_nm"]);
			m_db.InsertAppendA(sb, _dtRow["bld_annm"]);
			m_db.InsertAppendA(sb, _dtRow["emp_nm"]);
			m_db.InsertAppendA(sb, _dtRow["lgtd"]);
			m_db.InsertAppendA(sb, _dtRow["lttd"]);
			m_db.InsertAppendA(sb, _dtRow["dlvMsgCont"]);
			m_db.InsertAppendA(sb, _dtRow["bdpkSctCd"]);
			m_db.InsertAppendA(sb, _dtRow["bdpkKey"]);
			m_db.InsertAppendA(sb, _dtRow["bdpkRpnSeq"]);

			sb.Append(")");
			sSql += sb.ToString();
			
            // Success is any positive affected-row count. The DataRow's RowState is not changed
            // here.
            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;
			return true;
		}
		
		/// <summary>
		/// 행(Row) 수정
		/// </summary>
		/// <param name="_dtRow">수정할 행(Row) 데이터 Table</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

			string sSql;
			StringBuilder sb = new StringBuilder();

			sSql = "UPDATE obrora_invoice SET ";

			// jobCustCd is not in the SET list because it is one half of the WHERE match. invNo is
			// both set and matched on the same row value, so its stored value stays as it is.
			m_db.UpdateAppendA(sb, _dtRow, "pickReqYmd");
			m_db.UpdateAppendA(sb, _dtRow, "ustRtgSctCd");
			m_db.UpdateAppendA(sb, _dtRow, "ordSct");
			m_db.UpdateAppendA(sb, _dtRow, "fareSctCd");
			m_db.UpdateAppendA(sb, _dtRow, "ordNo");
			m_db.UpdateAppendA(sb, _dtRow, "invNo");
			m_db.UpdateAppendA(sb, _dtRow, "orglInvNo");
			m_db.UpdateAppendN(sb, _dtRow, "state");
			m_db.UpdateAppendA(sb, _dtRow, "snperNm");
			m_db.UpdateAppendA(sb, _dtRow, "snperTel");
			m_db.UpdateAppendA(sb, _dtRow, "snperCpno");
			m_db.UpdateAppendA(sb, _dtRow, "snperZipcd");
			m_db.UpdateAppendA(sb, _dtRow, "snperAdr");
			m_db.UpdateAppendA(sb, _dtRow, "acperNm");
			m_db.UpdateAppendA(sb, _dtRow, "acperTel");
			m_db.UpdateAppendA(sb, _dtRow, "acperCpno");
			m_db.UpdateAppendA(sb, _dtRow, "acperZipcd");
			m_db.UpdateAppendA(sb, _dtRow, "acperAdr");
			m_db.UpdateAppendA(sb, _dtRow, "cusMsgCont");
			m_db.UpdateAppendA(sb, _dtRow, "boxTypCd");
			m_db.UpdateAppendN(sb, _dtRow, "sumFare");
			m_db.UpdateAppendA(sb, _dtRow, "city_gun_gu");
			m_db.UpdateAppendA(sb, _dtRow, "dong");
			m_db.UpdateAppendA(sb, _dtRow, "area_no");
			m_db.UpdateAppendA(sb, _dtRow, "zip_no");
			m_db.UpdateAppendA(sb, _dtRow, "ship_fare");
			m_db.UpdateAppendA(sb, _dtRow, "air_fare");
			m_db.UpdateAppendA(sb, _dtRow, "tml_cd");
			m_db.UpdateAppendA(sb, _dtRow, "tml_nm");
			m_db.UpdateAppendA(sb, _dtRow, "filt_cd");
			m_db.UpdateAppendA(sb, _dtRow, "brnshp_nm");
			m_db.UpdateAppendA(sb, _dtRow, "bld_annm");
			m_db.UpdateAppendA(sb, _dtRow, "emp_nm");
			m_db.UpdateAppendA(sb, _dtRow, "lgtd");
			m_db.UpdateAppendA(sb, _dtRow, "lttd");
			m_db.UpdateAppendA(sb, _dtRow, "dlvMsgCont");
			m_db.UpdateAppendA(sb, _dtRow, "bdpkSctCd");
			m_db.UpdateAppendA(sb, _dtRow, "bdpkKey");
			m_db.UpdateAppendA(sb, _dtRow, "bdpkRpnSeq");
            
            // Both key values are quoted and escaped. The row's jobCustCd and invNo are matched
            // against the jobCustCd and invNo columns.
            sb.AppendFormat(" WHERE {0} = '{1}' AND {2} = '{3}'", "jobCustCd", EscapeSql(_dtRow["jobCustCd"].ToString()), "invNo", EscapeSql(_dtRow["invNo"].ToString()));

            sSql += sb.ToString();

            // Returns false when no record matches the row's jobCustCd and invNo.
            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

			return true;
		}
		
		/// <summary>
		/// 행(Row) 삭제
		/// </summary>
		/// <param name="_code">코드값</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
			return true;
		}
		
		/// <summary>
		/// 입력값 검증
		/// </summary>
		/// <param name="_saveMode">등록/수정</param>
		/// <param name="_dtRow">입력한 행(Row) 데이터 Table</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
			// Only the base checks apply, and nothing else is required here.
			if (!base.IsValidInput(_saveMode, _dtRow)) return false;
			
			return true;
		}
		
		/// <summary>
		/// 행(Row) 삭제 전 삭제 유효성 검사
		/// </summary>
		/// <param name="_code">코드값</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool IsValidDelete(string _code) {
			if (!base.IsValidDelete(_code)) return false;
			
			return true;
		}
		
		/// <summary>
		/// 신규 행(Row) 반환
		/// </summary>
		/// <param name="_dtTable">데이터 Table</param>
		/// <returns>새로운 행(Row) 데이터 Table 반환</returns>
		public override DataRow GetNewRow(DataTable _dtTable) {
			DataRow dr = base.GetNewRow(_dtTable);
			
			return dr;
		}
        #endregion

        /// <summary>
        /// 송장번호 복원
        /// </summary>
        public static void BackInvoice(string _invNo) {
            // Example: BackInvoice("A123") sets state to 0 only on rows with invNo A123 whose
            // state is 1, and rows in any other state are left as they are. An empty invNo returns
            // without a query. The affected-row count is ignored.
            if (_invNo == "") return;
            string sSql = "UPDATE obrora_invoice SET";
            sSql += " state = 0";
            sSql += " WHERE";
            sSql += " invNo = '" + EscapeSql(_invNo) + "'";
            sSql += " AND state = 1";
            GVar.Db.ExecuteNonQuery(sSql);
        }

        /// <summary>
        /// Doubles backslashes and then single quotes, so a'b\c becomes a''b\\c inside the quoted
        /// literal. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSql(string _value) {
            if (_value == null) return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
