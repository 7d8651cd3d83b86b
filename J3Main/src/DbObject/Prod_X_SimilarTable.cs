/*
 * Keeps a two-way link between two product codes in marsa_prod_similar by writing every pair as
 * two rows, (a, b) and (b, a). Because of this, a lookup on pcode_a alone finds the link from
 * either side. InsertRow and UpdateRow_New validate first unless the caller says validation
 * already ran, then call InsertCross1 and InsertCross2 in that order. DeleteRow removes both
 * directions. Validation adds a required pcode_b check on top of the base table rules.
 */
using System.Data;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// 상품_대체코드 테이블 조회
    /// </summary>
    class Prod_X_SimilarTable : TableBase
    {
        // 테이블명, 키필드(코드)
        private const string TABLE_NAME = "marsa_prod_similar";
        /// <summary>
        /// The two key columns are handed to the base class, so KeyField and KeyField2 in the
        /// delete calls refer to pcode_a and pcode_b.
        /// </summary>
        private const string CODE_FIELD1 = "pcode_a";
        private const string CODE_FIELD2 = "pcode_b";
             
        #region 생성자 member

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB 인스턴스</param>
        public Prod_X_SimilarTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }

        #endregion

        #region 입력, 수정, 삭제 member

        /// <summary>
        /// 입력
        /// </summary>
        /// <param name="_dtRow">입력 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>입력 성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation is skipped only when the caller passes true, meaning it has already run
            // IsValidInput itself.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // Both directions must be written, and the method stops at the first insert that
            // affects no rows.
            if (!InsertCross1(_dtRow))
            {
                return false;
            }
            if (!InsertCross2(_dtRow))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Writes the forward row: the value of pcode_a goes into pcode_a and the value of pcode_b
        /// into pcode_b.
        /// </summary>
        private bool InsertCross1(DataRow _dtRow)
        {
            //크로스1 record 추가
            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();
            sql = "INSERT INTO " + TABLE_NAME + " (pcode_a, pcode_b) VALUES (";
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);
            sb.Append(")");
            sql += sb.ToString();

            //nonselect query
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;	//입력실패 - false리턴
            }

            // Marks the DataRow unchanged; its current values stay, so InsertCross2 still reads
            // the same two codes afterwards.
            _dtRow.AcceptChanges();
            return true;	//성공시 리턴
        }

        /// <summary>
        /// Writes the mirror row by swapping the values: for a=10 and b=20, this inserts (20, 10)
        /// after InsertCross1 inserted (10, 20).
        /// </summary>
        private bool InsertCross2(DataRow _dtRow)
        {
            //크로스2 record 추가
            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();
            sql = "INSERT INTO " + TABLE_NAME + " (pcode_a, pcode_b) VALUES (";
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sb, _dtRow[CODE_FIELD1]);
            sb.Append(")");
            sql += sb.ToString();

            // nonselect query
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;	//입력실패 - false리턴
            }

            _dtRow.AcceptChanges();
            return true;	//성공시 리턴
        }

        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow">수정 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>수정 성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;	//성공시 리턴
        }
        /// <summary>
        /// Replaces an existing link. _iPcode is the partner code the row was linked to before the
        /// edit, and the current pcode_a and pcode_b of the row give the new link.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            // int.Parse throws when a code is empty or not an integer, so a bad row fails here
            // before either delete runs.
            int iPcode_A = int.Parse(_dtRow[CODE_FIELD1].ToString());
            int.Parse(_dtRow[CODE_FIELD2].ToString());
            int iPcode_B = _iPcode;

            //iPcode_A에대한것 삭제
            m_db.ExecuteDeleteN(TableName, KeyField, iPcode_A, KeyField2, iPcode_B);
            // Removes the old pair in both directions without checking the delete counts, so a
            // missing old row does not stop the new inserts. Example: a=10, old partner 20 and new
            // pcode_b 30 deletes (10,20) and (20,10), then inserts (10,30) and (30,10).
            m_db.ExecuteDeleteN(TableName, KeyField, iPcode_B, KeyField2, iPcode_A);

            // iPcode_A에 OR 추가 // iPcode_B에 KO추가
            if (!InsertCross1(_dtRow))
            {
                return false;
            }
            if (!InsertCross2(_dtRow))
            {
                return false;
            }
            return true;	//성공시 리턴
        }
        

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_pcode_a">상품코드_A</param>
        /// <param name="_pcode_b">상품코드_B</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>삭제 성공여부</returns>
        public override bool DeleteRow(string _pcode_a, string _pcode_b, bool _isCheckedValidity = false)
        {
            // Validation is skipped only when the caller passes true.
            if (!_isCheckedValidity && !IsValidDelete(_pcode_a, _pcode_b))
            {
                return false;
            }

            // The forward row must exist; when nothing is deleted a message is shown and the
            // mirror row is left untouched.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _pcode_a, KeyField2, _pcode_b) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); //삭제실패
                return false;
            }

            // Deletes the mirror row with the keys swapped; both deletes must remove at least one
            // row for the call to succeed.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _pcode_b, KeyField2, _pcode_a) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); //삭제실패
                return false;
            }

            return true;	//성공시 리턴
        }

        #endregion

        #region 부가기능 member

        /// <summary>
        /// 필수항목, 중복체크 등 유효성 체크
        /// </summary>
        /// <param name="_saveMode">입력/수정 판단</param>
        /// <param name="_dtRow">입력 데이터</param>
        /// <returns>유효성 통과여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base rules run first, and any failure there ends validation before the pcode_b
            // check.
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // 상품코드_B
            if (!IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow)) { return false; }

            return true;
        }

        /// <summary>
        /// 삭제유효성 체크
        /// </summary>
        /// <param name="_pcode_a">상품코드_A</param>
        /// <param name="_pcode_b">상품코드_B</param>
        /// <returns>삭제 가능여부</returns>
        public override bool IsValidDelete(string _pcode_a, string _pcode_b)
        {
            if (!base.IsValidDelete(_pcode_a, _pcode_b)) { return false; }

            return true;
        }

        /// <summary>
        /// 신규항목 불러오기(입력폼 초기화)
        /// </summary>
        /// <param name="_dtTable">DataTable</param>
        /// <returns>신규항목 DataRow</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        #endregion
    }
}
