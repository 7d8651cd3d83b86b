/*
 * Handles the authority_user_group table (user permission groups) on top of TableBase. InsertRow
 * and UpdateRow first run IsValidInput, unless the caller says validation is already done, and
 * then build SQL text and run it. The authority_limit_yn column is written only when
 * GVar.ConfigDB.AddonWeblink is set. DeleteRow first removes the group's rows in authority_set and
 * then the group row itself. Codes 0 to 3 cannot be deleted, and code 0 cannot be edited. Static
 * helpers return a group's name and a combo box descriptor.
 */
using System;
using System.Data;
using System.Text;
using MjLib;
using MjLib.DB;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 권한 - 사용자그룹 Table입니다.
    /// </summary>
    class AuthorityUserGroupTable : TableBase
    {
        private const string TABLE_NAME = "authority_user_group";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Valid group codes run from 1 to 9999. CODE_MAX caps generated codes, and both bounds
        /// limit a code the user enters on a new row.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        /// <summary>
        /// Database 객체를 이용하여 클래스를 초기화는 생성자를 생성합니다.
        /// </summary>
        /// <param name="_db">Database 객체입니다.</param>
        public AuthorityUserGroupTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        /// <summary>
        /// 해당 Row정보를 Table에 Insert 하는 메서드입니다.
        /// </summary>
        /// <param name="_dtRow">저장할 DataRow 정보 입니다.</param>
        /// <param name="_isCheckedValidity">저장유효성 검사를 패스합니다.</param>
        /// <returns>Insert 성공여부입니다.</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // GetNewCode is given CODE_MAX as its ceiling. A result of zero or less means no code
            // could be assigned, so nothing is inserted.
            int newCode = GetNewCode(_dtRow, CODE_MAX);
            if (newCode <= 0) return false;

            StringBuilder sbFieldValue = new StringBuilder();
            String sqlCode = String.Empty;


            sqlCode =
                @"INSERT INTO authority_user_group (code, name, remarks, data_created, data_creator, data_updater";

            // The column list and the value list must add authority_limit_yn under the same flag,
            // or the column count would not match the value count.
            if (GVar.ConfigDB.AddonWeblink)
            {
                sqlCode += @" , authority_limit_yn";
            }

            // The value list is built separately in sbFieldValue and appended after this opening
            // parenthesis.
            sqlCode += @" ) VALUES (";  

            m_db.InsertAppendN(sbFieldValue, newCode);
            m_db.InsertAppendA(sbFieldValue, _dtRow["name"]);
            m_db.InsertAppendA(sbFieldValue, _dtRow["remarks"]);
            // data_created gets the text "NOW()" rather than a timestamp taken from the client.
            m_db.InsertAppendN(sbFieldValue, "NOW()");
            m_db.InsertAppendN(sbFieldValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbFieldValue, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.InsertAppendN(sbFieldValue, _dtRow["authority_limit_yn"]);
            }

            sbFieldValue.Append(")");

            sqlCode += sbFieldValue.ToString(); 

            // If zero rows are affected, or the call reports an error value, the insert counts as
            // failed.
            if (m_db.ExecuteNonQuery(sqlCode) <= 0) return false;
            
            return true;
        }

        /// <summary>
        /// 해당 Row정보를 Table에 Update 하는 메서드입니다.
        /// </summary>
        /// <param name="_dtRow">수정할 DataRow 정보 입니다.</param>
        /// <param name="_isCheckedValidity">저장유효성 검사를 패스합니다.</param>
        /// <returns>Update 성공여부입니다.</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that have already run IsValidInput can pass true to avoid running it twice.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            StringBuilder sbFieldValue = new StringBuilder();
            String sqlCode = String.Empty;

            sqlCode =
                @"UPDATE authority_user_group SET ";

            m_db.UpdateAppendA(sbFieldValue, _dtRow, "name");
            m_db.UpdateAppendA(sbFieldValue, _dtRow, "remarks");
            m_db.UpdateAppendN(sbFieldValue, _dtRow, "data_updater");

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.UpdateAppendN(sbFieldValue, _dtRow, "authority_limit_yn");
            }

            // The WHERE clause goes into the same builder right after the SET items. It matches on
            // the base table's KeyField, taking the value from the row itself.
            sbFieldValue.AppendFormat(" WHERE {0} = {1} ", KeyField, _dtRow[KeyField]);

            sqlCode += sbFieldValue.ToString();

            if (m_db.ExecuteNonQuery(sqlCode) <= 0) return false;

            return true;
        }

        /// <summary>
        /// Table에 저장된 DataRow 정보를 삭제하는 메서드입니다.
        /// </summary>
        /// <param name="_code">삭제할 DataRow의 키 필드 값입니다.</param>
        /// <param name="_isCheckedValidity">저장유효성 검사를 패스합니다.</param>
        /// <returns>삭제 성공여부 입니다.</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            // Permission settings in authority_set are tied to a group through auth_group_code.
            // They are deleted first, and their count is ignored, so a group with no settings
            // still goes on to the group delete.
            m_db.ExecuteDeleteN("authority_set", "auth_group_code", _code);

            // Only a failure to remove the group row itself shows a message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 사용자그룹 Row정보의 유효성을 검사하는 메서드입니다.
        /// </summary>
        /// <param name="_saveMode">저장모드 종류입니다. 신규저장인지 수정저장인지 구분합니다.</param>
        /// <param name="_dtRow">사용자그룹 저장정보가 담긴 Row입니다.</param>
        /// <returns>유효성 검사 결과입니다.</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base class checks run first, and any failure there ends validation.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00772, "name", _dtRow))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00772, "name", _dtRow, 50))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }

            // The name must be unique among groups.
            if (!IsValidCaseUniq(Properties.Resources.Str00772, "name", _dtRow, false, true, _saveMode))
            {
                return false;
            }

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A code is checked only when one was entered. A row left with a null code gets
                // one from GetNewCode in InsertRow.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                    {
                        return false;
                    }

                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                    {
                        return false;
                    }
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Group 0 is default data and cannot be edited. Instead of showing a message, this
                // records the reason in the LastInvalid fields for the caller to read.
                if(_dtRow[KeyField].ToString().Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 사용자그룹 삭제 가능 여부를 검사하는 메서드입니다.
        /// </summary>
        /// <param name="_code">삭제할 키 필드값입니다.</param>
        /// <returns>유효성 검사 결과입니다.</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;
   
            // Codes 0 to 3 are protected from deletion. Codes 1 and 2 are the groups that
            // Authority.IsAdmin and Authority.IsOfficeAdmin recognise, which is why they get the
            // admin message.
            if (_code.Equals("0"))
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DONT_DEL_DEF_DATA, Properties.Resources.Str03758);
                return false;
            }
            else if (_code.Equals("1") || _code.Equals("2"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str03763, Properties.Resources.Str03758);  //관리자권한은 삭제할 수 없습니다. 
                return false;
            }
            else if (_code.Equals("3"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str03764, Properties.Resources.Str03758);  //해당 권한은 삭제할 수 없습니다. 
                return false;
            }

            return true;
        }

        /// <summary>
        /// 새롭게 생성된 Row입니다.
        /// </summary>
        /// <param name="_dtTable">Row가 생성될 Table입니다.</param>
        /// <returns>새롭게 생성된 Row정보입니다.</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rowInfo = base.GetNewRow(_dtTable);

            return rowInfo;
        }

        /// <summary>
        /// Database에서 사용자그룹 이름을 반환합니다.
        /// </summary>
        /// <param name="_code">사용자그룹코드입니다.</param>
        /// <param name="_db">Database 클래스 객체입니다.</param>
        /// <returns>사용자그룹이름 입니다.</returns>
        public static string GetName(string _code, Database _db)
        {
            int code;
            // A code that is not numeric returns an empty string without querying. Parsing to int
            // also means only a number reaches the SQL text. For example, "12" gives "WHERE code =
            // 12".
            if (!int.TryParse(_code, out code)) return string.Empty;

            string sqlCode = String.Format(@"SELECT name FROM {0} WHERE code = {1}", TABLE_NAME, code);
            return _db.ExecuteScalar(sqlCode);
        }

        #region "[ComboBox]"

        /// <summary>
        /// ComboBox FillData 정보를 조회합니다.
        /// </summary>
        /// <param name="_where">Filter 조건입니다.</param>
        /// <returns>ComboBox FillData 정보입니다.</returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _where = "")
        {
            // Unlike AuthorityCategoryTable, the table name is used as it is, and the filter comes
            // from the caller, empty by default.
            FillComboBoxUtil.FillComboBoxData fillComboBoxData = new FillComboBoxUtil.FillComboBoxData
            {
                TableName = TABLE_NAME,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = @"CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD,
                SqlWhere = _where
            };

            return fillComboBoxData;
        }

        #endregion
    }
}
