/*
 * Stores a per-office internet banking login id and password for the KB BaroERP link in
 * kb_baroerp_office_key. Inserts and updates run the length checks unless _isCheckedValidity is
 * true. After an insert, the generated code is written back into the DataRow and the row is
 * committed; deletes depend only on the inherited reference check.
 */
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호 테이블
    /// </summary>
    class KbBaroErpOfficeKeyTable : TableBase
    {
        // TABLE
        private const string TABLE_NAME = "kb_baroerp_office_key";

        // KEY
        private const string CODE_FIELD = "code";

        // 생성자 (TableName, KeyFieldName, IsIdentityKey)
        public KbBaroErpOfficeKeyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호 추가
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            // The append order must match this column list; code is omitted because the database
            // generates it.
            sQry = "INSERT INTO kb_baroerp_office_key (ocode, bank_login_id, bank_login_pwd) VALUES (";
            m_db.InsertAppendN(sbQry, _dtRow["ocode"]);
            m_db.InsertAppendA(sbQry, _dtRow["bank_login_id"]);
            m_db.InsertAppendA(sbQry, _dtRow["bank_login_pwd"]);
            sbQry.Append(")");
            sQry += sbQry.ToString();

            // DB insert 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }
            // 자동생성 코드>> 데이터셋에 반영
            int nCode = m_db.GetLastInsertID();
            // The new id is stored in the row, and AcceptChanges marks the row Unchanged so it is
            // not inserted a second time.
            _dtRow[this.KeyField] = nCode;

            // 데이터셋에 DB 반영됨을 알려줌
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호 수정
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 검증처리
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder sbQry = new StringBuilder();

            sQry = "UPDATE kb_baroerp_office_key SET ";

            // All three data columns are rewritten, and the row is located by its generated code
            // without quotes.
            m_db.UpdateAppendN(sbQry, _dtRow, "ocode");
            m_db.UpdateAppendA(sbQry, _dtRow, "bank_login_id");
            m_db.UpdateAppendA(sbQry, _dtRow, "bank_login_pwd");

            sbQry.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
            sQry += sbQry.ToString();

            // DB update 처리
            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                // Returns false when no row was affected.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호 삭제
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 삭제제한 처리
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            // DB 처리
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code) <= 0)
            {
                // A failed delete shows the generic failure message before returning false.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호 입력값 검증처리
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // 기본 필수 체크
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                // Length checks run only after the inherited checks succeed.
                return false;
            }

            // MAX LENGTH 체크
            if (!this.IsValidCaseMaxLength("국민은행 바로ERP 인터넷뱅킹ID", "bank_login_id", _dtRow, 20))
            {
                return false;
            }

            // The limits are 20 characters for the login id and 200 for the password value, and
            // the first failure stops validation.
            if (!this.IsValidCaseMaxLength("국민은행 바로ERP 인터넷뱅킹비밀번호", "bank_login_pwd", _dtRow, 200))
            {
                return false;
            }

            return true;    // OK
        }

        /// <summary>
        /// 국민은행바로ERP 인터넷뱅킹ID&비밀번호  삭제제한 조건처리
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // 기본 참조테이블 검색
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 마스터 레코드 추가
        /// </summary>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // No defaults are added here beyond those of the inherited method.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }
    }
}
