/*
 * Manages related-product links in shop_prod_rel, each one a pcode pointing to a rel_pcode with a
 * seq order, keyed by both codes. Single-row insert, update and delete go through validation that
 * requires pcode, rel_pcode and seq, or both codes for delete. Mutil_Insert inserts a table's rows
 * one by one and stops at the first failure. Mutil_Update replaces a product's links: it deletes
 * every row for the pcode of the first row, then inserts the table's rows again.
 */
namespace J3Main.DbObject
{
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using J3Main.Properties;
    using MjLib.DB;

    /// <summary>
    /// 관련 상품 정보 테이블
    /// </summary>
    class ShopProdRelTable : TableBase
    {
        // 테이블명
        private const string TABLE_NAME = "shop_prod_rel";

        // 리얼키1
        private const string CODE_FIELD1 = "pcode";

        // 리얼키2
        private const string CODE_FIELD2 = "rel_pcode";

        /// <summary>
        /// Both pcode and rel_pcode are passed to TableBase as the two keys.
        /// </summary>
        public ShopProdRelTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }

        #region 입력 값 검증(IsValidInput)
        /// <summary>
        /// The checks run in order, base, pcode, rel_pcode, then seq, and the first one to fail
        /// returns false.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // 상품코드(pcode) 검사
            if (this.IsValidCaseRequired(Resources.Str01433, CODE_FIELD1, _dtRow) == false)
            {
                return false;
            }

            // 관련상품코드(rel_pcode) 검사
            if (this.IsValidCaseRequired(Resources.Str14249, CODE_FIELD2, _dtRow) == false)
            {
                return false;
            }

            // 우선순위(seq) 검사
            if (this.IsValidCaseRequired(Resources.Str00117, "seq", _dtRow) == false)
            {
                return false;
            }

            return true;
        }
        #endregion 입력 값 검증(IsValidInput)

        #region InsertRow - 한 행 저장 및 반환

        /// <summary>
        /// 한 행 저장
        /// </summary>
        /// <param name="_dtRow">저장할 행</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            StringBuilder sbValue = new StringBuilder();

            // TableName comes from TableBase; the three values are appended below in column order.
            string sQuery = "INSERT INTO " + TableName + " (pcode, rel_pcode, seq";
            sQuery += ") VALUES (";

            // pcode
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD1]);

            // rel_pcode
            m_db.InsertAppendN(sbValue, _dtRow[CODE_FIELD2]);

            // seq
            m_db.InsertAppendN(sbValue, _dtRow["seq"]);

            // Closes the VALUES parenthesis opened in sQuery.
            sbValue.Append(")");

            sQuery += sbValue.ToString();

            // The row gets no AcceptChanges or timestamps on success.
            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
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
            if (_isCheckedValidity == false && this.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            // Only seq is set; both codes identify the row. To change pcode or rel_pcode, delete
            // the row and insert a new one.
            StringBuilder sbSet = new StringBuilder();

            string sQuery = "UPDATE " + TableName + " SET ";

            // seq
            m_db.UpdateAppendN(sbSet, _dtRow, "seq");

            // WHERE절: pcode AND rel_pcode
            sbSet.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, _dtRow[this.KeyField], this.KeyField2, _dtRow[this.KeyField2]);

            sQuery += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion UpdateRow - 한 행 수정 및 반환

        #region 업무용 검증(Is_Valid)

        /// <summary>
        /// 키 삭제 검증
        /// </summary>
        /// <param name="_mastCode">PK1: pcode</param>
        /// <param name="_detCode">PK2: rel_pcode</param>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // After the base check, both codes must be non-empty.
            if (base.IsValidDelete(_mastCode, _detCode) == false)
            {
                return false;
            }

            // 코드1 검증
            if (string.IsNullOrEmpty(_mastCode))
            {
                return false;
            }

            // 코드2 검증
            if (string.IsNullOrEmpty(_detCode))
            {
                return false;
            }

            return true;
        }
        #endregion 업무용 검증(Is_Valid)

        #region DeleteRow - 한 행 삭제 및 반환

        /// <summary>
        /// 한 행 삭제
        /// </summary>
        /// <param name="_mastCode">마스터 코드(PK1)</param>
        /// <param name="_detSeq">상세코드(PK2)</param>
        /// <param name="_isCheckedValidity">입력값 검증 여부</param>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            // Passing _isCheckedValidity = true skips IsValidDelete.
            if (_isCheckedValidity == false && IsValidDelete(_mastCode, _detSeq) == false)
            {
                return false;
            }

            // On failure a MessageBox with MSG_DEL_FAIL is shown before returning false, so this
            // path expects a UI thread.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion DeleteRow - 한 행 삭제 및 반환

        public bool Mutil_Insert(DataTable _dtTable)
        {
            // InsertRow runs with its default false, so each row is validated. Rows after the
            // first failure are not attempted.
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];
                if (this.InsertRow(dr) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public bool Mutil_Update(DataTable _dtTable)
        {
            // The cast unboxes an int directly, so the pcode column must hold int values.
            int iPcode = (int)_dtTable.Rows[0][CODE_FIELD1];

            // The result is not checked. The delete runs before the inserts so that reinserting
            // the same pairs meets no old rows; it covers only this one pcode.
            this.Mutil_Delete(iPcode);

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];
                // Returns at the first failed insert, leaving the remaining rows unsaved.
                if (this.InsertRow(dr) == false)
                {
                    return false;
                }
            }

            return true;
        }
        #region GetNewRow - 새 행 반환(필수 필드 초기화)

        /// <summary>
        /// 새 행 반환
        /// </summary>
        /// <param name="_dtTable">상세정보 폼 데이터 테이블</param>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
        #endregion GetNewRow - 새 행 반환(필수 필드 초기화)

        public void Mutil_Delete(int _iPcode)
        {
            string sQuery = string.Empty;
            // Removes every link of the product, whatever its rel_pcode; the affected count is not
            // used.
            sQuery = string.Format("DELETE FROM {0} WHERE pcode = {1} ", TABLE_NAME, _iPcode);
            m_db.ExecuteNonQuery(sQuery);
        }
    }
}
