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
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// 생산 불량분류 테이블 관련 클래스입니다.
    /// </summary>
    /// <category>DB 관련</category>
    /// <team>HM2</team>
    class ProdPoorCategoryGroupTable : TableBase
    {
        /// <summary>
        /// 생산 불량분류 테이블명입니다.
        /// </summary>
        const string TABLE_NAME = "prod_poor_category";

        /// <summary>
        /// 키 필드명입니다.
        /// </summary>
        const string CODE_FIELD = "code";

        const int CODE_MIN = 1; //최소 코드
        const int CODE_MAX = 9999; //최대 코드

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        /// <param name="_db"></param>
        public ProdPoorCategoryGroupTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true){}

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

            if (IsValidCaseRequired(J3Main.Properties.Resources.Str02889, "name", _dtRow) == false) return false;
            if (IsValidCaseMaxLength("불량명", "name", _dtRow, 50) == false) return false;
            if (IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;
            if (IsValidCaseUniq(J3Main.Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode, "") == false) return false;

            // A code typed by the user must lie in 1..9999 and be unused; an empty code is left to
            // GetNewCode at insert time.
            if (_saveMode == SaveMode.ADDNEW)
            {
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
                if (_dtRow[KeyField].ToString().Equals("0") == true)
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

            // Code "0" is the default defect category and can never be deleted.
            if (_code == "0")
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Deletion is refused while production result defect rows still use this code.
            string[,] arrChildDB = //자식 테이블명, 자식 필드명, 자식정보
	        	{ 
                    {"prod_result_poor", "poor_code", "생산실적"},
	        	};
            if (IsOkForeignKeyChecks(_code, arrChildDB, true) == false) return false;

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
        /// 불량분류 콤보박스에 바인딩할 데이터를 반환합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>HM2</team>
        /// <param name="_tableName">불량분류 테이블명</param>
        /// <returns>불량분류 콤보박스에 바인딩할 데이터</returns>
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
        /// <summary>
        /// 불량분류 코드로 불량분류 이름을 반환합니다.
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_db"></param>
        /// <returns></returns>
        public static string GetName(string _code, Database _db)
        {
            int iCode;
            // A code that does not parse as an integer returns an empty name without querying;
            // parsing also keeps the code numeric in the SQL.
            if (int.TryParse(_code, out iCode) == false) return string.Empty;

            string sSql = string.Format("SELECT {0} FROM prod_poor_category WHERE code = {1}", "name", iCode);

            return _db.ExecuteScalar(sSql, false);
        }

        /// <summary>
        /// 외부에서 불량분류 데이터를 찾을 때 사용하는 클래스입니다.
        /// </summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// IFindBox 멤버
            /// </summary>
            /// <param name="_parms"></param>
            /// <returns></returns>
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new ProdPoorCategoryFindWindow(_parms);
            }

            /// <summary>
            /// IFindBox 멤버
            /// </summary>
            /// <returns></returns>
            public FindWindowParamsBase GetFindParams()
            {
                return new ProdPoorCategoryFindWindow.Params("");
            }

            /// <summary>
            /// IFindBox 멤버
            /// </summary>
            /// <returns></returns>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {

                // Code and name are taken from the row passed in by the find window.
                _name = _dtRow["name"].ToString();
                _code = _dtRow[CODE_FIELD].ToString();
            }

            /// <summary>
            /// IFindBox 멤버
            /// </summary>
            /// <returns></returns>
            public string GetNameByCode(string _code, Database _db)
            {
                return ProdPoorCategoryGroupTable.GetName(_code, _db);
            }
        }
    }
}
