using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 설비 분류 테이블 관련 클래스입니다.
    /// </summary>
    /// <category>DB 관련</category>
    /// <team>HM2</team>
    class EquipCategoryGroupTable : TableBase
    {
        /// <summary>
        /// 설비 분류 테이블명입니다.
        /// </summary>
        const string TABLE_NAME = "equip_category";

        /// <summary>
        /// 키 필드명입니다.
        /// </summary>
        const string CODE_FIELD = "code";

        //설비 분류도 최대 코드, 최소 코드 권한에 맟줘서 열자
        const int CODE_MIN = 1; //최소 코드
        const int CODE_MAX = 9999; //최대 코드

        /// <summary>
        /// 화면이 Row에 쓰는 컬럼 이름
        /// </summary>
        public static class eColumns
        {
            public const string code = "code";
            public const string data_creator = "data_creator";
            public const string data_updater = "data_updater";
        }

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        /// <param name="_db"></param>
        public EquipCategoryGroupTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true){}

        /// <summary>
        /// 행을 추가합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>입력 성공 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
            }

            //새 코드 번호를 부여합니다.
            int iNewCode = this.GetNewCode(_dtRow, CODE_MAX);

            // A non-positive code means no free code was found up to CODE_MAX, so nothing is
            // inserted.
            if (iNewCode <= 0)
            {
                return false;
            }

            StringBuilder sbValue = new StringBuilder();

            string sSql
                = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", this.TableName);

            m_db.InsertAppendN(sbValue, iNewCode);
            m_db.InsertAppendA(sbValue, _dtRow["name"]);
            m_db.InsertAppendA(sbValue, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_updater"]);

            sbValue.Append(")"); //마지막콤마제거
            sSql += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 행을 변경합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtRow">변경된 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>변경 성공 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
            }

            StringBuilder sbSet = new StringBuilder();
            string sSql = string.Format("UPDATE {0} SET ", this.TableName);

            m_db.UpdateAppendA(sbSet, _dtRow, "name");
            m_db.UpdateAppendA(sbSet, _dtRow, "remarks");
            m_db.UpdateAppendN(sbSet, _dtRow, "data_updater");
            sbSet.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);

            sSql += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 행을 삭제합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_code">삭제할 행의 코드</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>삭제 성공 여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false) return false;
            }

            // Child equipment rows are deleted first, so the category delete below is not blocked
            // by rows still pointing at it.
            if (TableName.ToString() == "equip_category")
            {
                m_db.ExecuteDeleteN("equip", "equip_cate_code", _code);
            }
            else if (TableName.ToString() == "equip_category2")
            {
                m_db.ExecuteDeleteN("equip", "prod_cate_code2", _code);
            }

            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 입력한 값들의 유효성을 체크합니다.
        /// </summary>
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">입력받은 값이 들어있는 테이블 행</param>
        /// <returns>성공여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            //필수 입력값이 모두 입력되었는지 확인합니다.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            //설비 분류 명칭 필수값 함수
            if (IsValidCaseRequired(J3Main.Properties.Resources.Str02889, "name", _dtRow) == false) return false;
            //설비 분류 명칭 최대 길이 함수
            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str02889, "name", _dtRow, 50) == false) return false;
            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;
            //설비 분류 명칭 중복 불가능 함수
            if (IsValidCaseUniq(J3Main.Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode, "") == false) return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A code typed by the user must lie in 1..9999 and be unused; an empty code is
                // left to GetNewCode at insert time.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false) return false;
                    if (IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false) == false) return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Code "0" is the default row and may not be edited; the error is reported through
                // the LastInvalid fields instead of a message box.
                if (Convert.ToString(_dtRow[KeyField]) == "0")
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 행의 삭제를 할 수 있는지 체크합니다
        /// </summary>
        /// <param name="_code">삭제하려는 행의 식별값</param>
        /// <returns>삭제를 할 수 있는지</returns>
        public override bool IsValidDelete(String _code)
        {
            if (base.IsValidDelete(_code) == false)
            {
                return false;
            }

            // Code "0" is the default category and can never be deleted.
            if(_code == "0")
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Deletion is refused while equipment rows still reference this code.
            if (TableName.ToString() == "equip_category")
            {
                string[,] arrChildDB = 
	        	{ 
                    {"equip", "equip_cate_code", "설비"},
	        	};
                if (IsOkForeignKeyChecks(_code, arrChildDB, true) == false) return false;
            }
            else if (TableName.ToString() == "equip_category2")
            {
                string[,] arrChildDB =
                { 
                    {"equip", "equip_cate_code2", J3Main.Properties.Resources.Str01433},
                };
                if (IsOkForeignKeyChecks(_code, arrChildDB, true) == false) return false;
            }

            return true;
        }
        /// <summary>
        /// 신규 행을 만드는 메서드입니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_dtTable">행을 만들 테이블</param>
        /// <returns>생성된 행</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rtn = base.GetNewRow(_dtTable);

            //기본값은 TableBase로
            return rtn;
        }

        /// <summary>
        /// 설비 분류 콤보박스에 바인딩할 데이터를 반환합니다.
        /// </summary>
        /// <param name="_tableName">설비 분류 테이블명</param>
        /// <returns>설비 분류 콤보박스에 바인딩할 데이터</returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            return new FillComboBoxUtil.FillComboBoxData
            {
                TableName = _tableName,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
        }
    }
}
