using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 포장구분
    /// </summary>
    class ProdPackCategoryTable : TableBase
    {
        #region 상수
        /// <summary>
        /// Packaging categories. Code 0 is a reserved row that cannot be edited or deleted.
        /// </summary>
        private const string TABLE_NAME = "pack_description";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Valid range for codes entered by hand. 0 lies outside it, so the reserved code cannot be
        /// added as new.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;
        #endregion

        #region 생성자
        public ProdPackCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }
        #endregion

        #region 기본 함수 재정의

        /// <summary>
        /// 입력 직전 처리(_isCheckedValidity가 false일 경우에만 기본 유효성 체크 수행함)
        /// </summary>
        /// <param name="_dtRow">테이블 DataRow</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW,_dtRow))
                return false;


            // The code is always generated here, even if the row already holds one. A result of 0
            // or below means no free code up to CODE_MAX, and nothing is inserted.
            int iNewCode = GetNewCode(_dtRow, CODE_MAX, "");
            if (iNewCode <= 0)
                return false;

            StringBuilder sbFields = new StringBuilder();
            string sSql = String.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName);
            m_db.InsertAppendN(sbFields, iNewCode);
            m_db.InsertAppendA(sbFields, _dtRow["name"]);
            m_db.InsertAppendA(sbFields, _dtRow["remarks"]);
            // NOW() goes through the N variant, like the numeric fields, so the database evaluates
            // it instead of storing the text.
            m_db.InsertAppendN(sbFields, "NOW()");
            m_db.InsertAppendN(sbFields, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbFields, _dtRow["data_updater"]);
            sbFields.Append(")");
            sSql += sbFields.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 수정 직전 처리(_isCheckedValidity가 false일 경우에만 기본 유효성 체크 수행함)
        /// </summary>
        /// <param name="_dtRow">테이블 DataRow</param>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT,_dtRow))
                return false;


            StringBuilder sbFields = new StringBuilder();
            string sSql = String.Format("UPDATE {0} SET ", TableName);
            m_db.UpdateAppendA(sbFields, _dtRow, "name");
            m_db.UpdateAppendA(sbFields, _dtRow, "remarks");
            m_db.UpdateAppendN(sbFields, _dtRow, "data_updater");
            // Edits touch only name, remarks and updater. The code and creation data stay as
            // inserted.
            sbFields.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sSql += sbFields.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 자료를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // Shows a message when no row was removed, so callers should not show a second one.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
        #endregion

        #region 입력값 처리
        #region IsValidInput  입력값의 유효성을 체크한다.
        /// <summary>
        /// 입력데이타 체크
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // IValidator 및 속성을 통한 공통 체크
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // 코드 명
            if (!IsValidCaseRequired(Properties.Resources.Str02889, "name", _dtRow))
                return false;
            // Names are limited to 50 characters and remarks to 100.
            if (!IsValidCaseMaxLength("코드명", "name", _dtRow, 50))
                return false;

            // 비고
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            // Names must be unique across the table.
            if (!IsValidCaseUniq("코드명", "name", _dtRow, false,true))
                return false;

            // 신규자료 입력
            if (_saveMode == SaveMode.ADDNEW)
            {
                // 현재 컬럼이 Primary_Key 인지 체크
                if ((_dtRow[KeyField] != DBNull.Value))
                {
                    // 자리 수 체크
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    // 입력값 중복 체크
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false ,false, _saveMode, "",true))
                        return false;
                }

            }
            // 수정
            else if (_saveMode == SaveMode.EDIT)
            {
                //0 값
                if (_dtRow[KeyField].ToString() == "0")
                {
                    // The reserved row 0 is refused on edit, and the error is recorded for the
                    // caller to show.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region IsValidDelte 삭제가능여부를 체크한다.
        /**
        * @brief 삭제가능여부를 체크한다.
        * @param  _code        코드
        * @return true 가입력가능함, false 에러발생
        * 
        * <pre>
        * 
        * </pre>
        */
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // ------------ 중단번호 자료는 항상 유지 (오류 발생 방지용 번호) -----------
            if (_code == "0")
            {
                // Deleting code 0 is refused with a message. The row is kept so references to it
                // stay valid.
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }
        #endregion
        #region GetNewRow : 새자료 생성
        /**
        * @brief 새자료 생성
        * @return 새 DataRow
        * @date 2013-01-10
        * 
        * <pre>
        * </pre>
        */
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion
        #endregion

        #region 조회,검색용
        #region GetFillComboBoxData  Public static : 콤보박스의 자료를 위한 SQL를 구한다.

        /// <summary>
        /// 포장구분 콤보박스의 자료를 위한 SQL를 구한다.
        /// </summary>
        /// <returns>콤보박스 자료 SQL</returns>
        /// <param name="_tableName">테이블명</param>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            // The list text shows the code before the name, for example "[3] Box", and the list is
            // ordered by code.
            return (new Modules.FillComboBoxUtil.FillComboBoxData()
            {
                TableName = _tableName,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            });
        }
        #endregion
        #endregion

        #region class DataFind
        /// <summary>
        /// 자료찾기창에서 선정된 자료를 텍스트박스의 텍스트로 출력하고, 데이타를 Tag로 설정
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            /// <summary>
            /// 자료찾기 창을 열기위한 Window를 리턴
            /// </summary>
            /// <returns>Window</returns>
            /// <param name="_parms">찾기시 사용되는 파라미터 값들. null일 경우 GetFindParmas를 통해서 찾기 파라미터를 가져온다</param>
            ///<remarks>
            ///  <pre>
            ///    _parms는 찾기 추가 파라미터의 변경사항이 있으면 입력값에서 유도된다(null이 아니면, 찾기조건의 변경사항이 있으면 재설정해줌)
            ///  </pre>
            ///</remarks>
            public Window GetFindWindow(object _parms)
            {
                return (new ProdPackCategoryFindWindow(_parms));
            }

            /// <summary>
            /// 찾기 파라미터를 리턴한다. (null 일 경우 처리안함)
            /// </summary>
            /// <returns>찾기 파라미터</returns>
            public BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return (new ProdPackCategoryFindWindow.Params(""));
            }

            /// <summary>
            /// 찾기창에서 찾아진 자료(선정된 자료 DataRow, Code, CodeName)로부터 Code와 Name을 추출
            /// </summary>
            /// <param name="_code">'_dtRow' 로부터 뽑아낸 코드</param>
            /// <param name="_name">'_dtRow' 로부터 뽑아낸 코드명</param>
            /// <param name="_dtRow">찾아진 자료(DataRow, Code, CodeName 형식)</param>
            /// <remarks>
            ///    <pre>
            /// </pre>
            ///</remarks>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // Loads the user's settings for the find window before the selected values are
                // read.
                GMod.GetUserConfig(Type.GetType("J3Main.ProdPackCategoryFindWindow").Name, 1);

                _name = _dtRow["name"].ToString();
                _code = _dtRow[CODE_FIELD].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return GetName(_code, _db);
            }

        }
        #endregion

        /// <summary>
        /// SQL 문자열 값의 특수문자를 이스케이프한다.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null)
                return "";
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Reads the name directly on each call, with no caching. The code is quoted and escaped,
        /// so non-numeric input yields no match instead of an error.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sSql;

            sSql = String.Format("SELECT {0} FROM {1} WHERE {2} = '{3}'", "name",TABLE_NAME, CODE_FIELD, EscapeSql(_code));

            return _db.ExecuteScalar(sSql);
        }
    }
}
