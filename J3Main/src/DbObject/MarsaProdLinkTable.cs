/*
 * Keeps a two-way link table between product codes, storing every pair as two rows, (a,b) and
 * (b,a), so a lookup on either column finds the partner. InsertRow validates the row and then
 * calls InsertCross1 and InsertCross2 in turn. UpdateRow_New removes the old pair in both
 * directions before writing the new one, and DeleteRow removes both directions. Every statement
 * runs through the inherited m_db handle.
 */
using System.Data;
using System.Text;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject {
	/// <summary>
	/// 상품교차 - Table정보
	/// </summary>
	class MarsaProdLinkTable : TableBase {
		const string TABLE_NAME = "marsa_prod_link";
        /// <summary>
        /// 상품교차 코드를 구분하는 Table이 다른 경우 Field를 구분하여 사용해주세요.
        /// </summary>
		const string CODE_FIELD1 = "pcode_a";
        const string CODE_FIELD2 = "pcode_b";

        #region other controls
        
        #endregion

		public MarsaProdLinkTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true) {
		}
		
		#region Override
		/// <summary>
		/// 행(Row) 추가
		/// </summary>
		/// <param name="_dtRow">추가할 행(Row) 데이터 Table</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // Both directions are written. The method stops at the first insert that reports no
            // affected rows, so InsertCross2 is not attempted when InsertCross1 fails.
            if (!InsertCross1(_dtRow)) return false;
            if (!InsertCross2(_dtRow)) return false;

			return true;
		}

        /// <summary>
        /// Writes the row as given, pcode_a then pcode_b, and sets the DataRow to Unchanged once at
        /// least one row is affected.
        /// </summary>
        private bool InsertCross1(DataRow _dtRow) {
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sSql = "INSERT INTO marsa_prod_link (pcode_a, pcode_b) VALUES (";

            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);

            sb.Append(")");

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Writes the mirror row, with the two values swapped. Example: a row with pcode_a 10 and
        /// pcode_b 20 is stored here as (20,10).
        /// </summary>
        private bool InsertCross2(DataRow _dtRow) {
            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            sSql = "INSERT INTO marsa_prod_link (pcode_a, pcode_b) VALUES (";

            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD1]);

            sb.Append(")");

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0) return false;

            _dtRow.AcceptChanges();

            return true;
        }


        /// <summary>
        /// 행(Row) 수정
        /// </summary>
        /// <param name="_dtRow">수정할 행(Row) 데이터 Table</param>
        /// <returns>성공여부(true/false)</returns>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            // int.Parse throws FormatException when either code is empty or not an integer.
            // _iPcode is the partner code the link had before the edit.
            int iPcode_a = int.Parse(_dtRow[CODE_FIELD1].ToString());
            int iPcode_b = int.Parse(_dtRow[CODE_FIELD2].ToString());
            // Example: changing link 10↔20 to 10↔30 passes pcode_a 10, pcode_b 30 and _iPcode 20.
            // The deletes remove (10,20) and (20,10), and the inserts add (10,30) and (30,10).
            // Delete results are not checked, so the inserts run even when no old pair existed.
            int iPcode_c = _iPcode;

            //원본 Row Cross row 제거
            m_db.ExecuteDeleteN(TableName, KeyField, iPcode_a, KeyField2, iPcode_c);
            m_db.ExecuteDeleteN(TableName, KeyField, iPcode_c, KeyField2, iPcode_a);

            //수정된 Row Cross 추가
            if (!InsertCross1(_dtRow)) return false;
            if (!InsertCross2(_dtRow)) return false;

            return true;
        }
        
		/// <summary>
		/// 행(Row) 삭제
		/// </summary>
		/// <param name="_pcode_a">상품코드</param>
        /// <param name="_pcode_b">상품코드</param>
		/// <returns>성공여부(true/false)</returns>
        public override bool DeleteRow(string _pcode_a, string _pcode_b, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_pcode_a, _pcode_b)) return false;

            // Deletes (a,b) and then (b,a). The second delete runs only if the first removed a
            // row, and either miss shows the delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _pcode_a, KeyField2, _pcode_b) <= 0) {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _pcode_b, KeyField2, _pcode_a) <= 0) {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

			return true;
		}
		
		/// <summary>
		/// 입력값 검증
		/// </summary>
		/// <param name="_saveMode">등록/수정</param>
		/// <param name="_dtRow">입력한 행(Row) 데이터 Table</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // Beyond the base checks, pcode_b must be filled, reported under the Str00081 resource
            // label.
            if (!IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow)) return false;

            return true;
		}
		
		/// <summary>
		/// 행(Row) 삭제 전 삭제 유효성 검사
		/// </summary>
        /// <param name="_pcode_a">상품코드</param>
        /// <param name="_pcode_b">상품코드</param>
		/// <returns>성공여부(true/false)</returns>
		public override bool IsValidDelete(string _pcode_a, string _pcode_b) {
            if (!base.IsValidDelete(_pcode_a, _pcode_b)) return false;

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
    }
}
