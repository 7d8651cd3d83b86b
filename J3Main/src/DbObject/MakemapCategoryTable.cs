using static J3Main.Modules.FillComboBoxUtil;
using MjLib.DB;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// MAKEMAP_CATEGORY 테이블 정보 관리를 위한 클래스
    /// </summary>
    class MakemapCategoryTable : TableBase
    {
        const string TABLE_NAME = "makemap_category";
        const string CODE_FIELD = "code";
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;

        /// <summary>
        /// 생성자, 테이블에 대한 기본적인 정보 설정
        /// </summary>
        /// <param name="_db">DB Object</param>
        public MakemapCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        #region InsertRow => DataRow 정보를 기반으로 한 자료의 입력

        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 입력
        /// </summary>
        /// <param name="_dtRow">입력 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)//insert를 수행하기 전에 수행해야 하는 절차를 준수한다.
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))//유요성 위반 시
                {
                    return false;//종료
                }
            }
            
            //DB에 저장
            int nCode = GetNewCode(_dtRow, CODE_MAX);//새로운 코드번호 가져온다
            if (nCode <= 0) return false;//만약 오류가 있으면 종료

            StringBuilder sbColums = new StringBuilder();


            string sql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName);
            // The generated nCode is stored in place of any code typed on the row, and the DataRow
            // is left holding the old value.
            m_db.InsertAppendN(sbColums, nCode);
            m_db.InsertAppendA(sbColums, _dtRow["name"]);
            m_db.InsertAppendA(sbColums, _dtRow["remarks"]);
            m_db.InsertAppendN(sbColums, "NOW()");
            m_db.InsertAppendN(sbColums, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColums, _dtRow["data_updater"]);
            sbColums.Append(")");

            // Unlike the work order tables, this insert does not call AcceptChanges, so the
            // caller's row is still marked as changed.
            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;

            return true;
        }
        #endregion

        #region UpdateRow => DataRow 정보를 기반으로 한 자료의 수정

        /// <summary>
        /// DataRow 정보를 기반으로 한 자료의 수정
        /// </summary>
        /// <param name="_dtRow">수정 요청하는 DataRow</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>정상적으로 입력했으면 true, 아니면 false</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)//update를 수행하기 전에 수행해야 하는 절차를 준수한다
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청하면
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))//만약 유효성 점검에 실패했으면
                {
                    return false;//종료
                }
            }
            //DB에 저장
            StringBuilder sbColums = new StringBuilder();

            string sql = string.Format("UPDATE {0} SET ", TableName);
            m_db.UpdateAppendA(sbColums, _dtRow, "name");
            m_db.UpdateAppendA(sbColums, _dtRow, "remarks");
            m_db.UpdateAppendN(sbColums, _dtRow, "data_updater");
            sbColums.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);


            sql += sbColums.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;






            return true;
        }
        #endregion

        #region DeleteRow => 입력한 코드에 해당하는 자료 삭제

        /// <summary>
        /// 입력한 코드에 해당하는 자료 삭제
        /// </summary>
        /// <param name="_code">삭제 요청하는 코드</param>
        /// <param name="_isCheckedValidity">유효성 점검을 했는지 여부. 유효성 점검 했으면 true, 안했으면 false. false이면 내부적으로 유효성 점검 진행</param>
        /// <returns>자료 삭제되었으면 true, 실패하면 false</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)//유효성 검사 시행 요청
            {
                if (!IsValidDelete(_code)) //유요성 위반 시
                {
                    return false;//종료
                }
            }


            //실제 삭제하기
            //DB에 삭제 요청한다
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)//삭제 실패 시
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;//종료
            }


            return true;//정상 종료
        }
        #endregion


        #region IsValid ~ => 유효성 점검

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)//입력 자료 유혀성 점검
        {
            if (!base.IsValidInput(_saveMode, _dtRow))//기본 유효성 점검 후 문제 있으면)
            {
                return false;
            }

            if (!IsValidCaseRequired(Properties.Resources.Str02889, "name", _dtRow))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str02889, "name", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;
            // Names have to be unique within the table. In edit mode the row is passed with its
            // save mode, so the uniqueness check can account for the record being edited.
            if (!IsValidCaseUniq(Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode)) return false;


            if (_saveMode == SaveMode.ADDNEW)///저장모드가 추가면
            {
                // A user-supplied code is optional. If it is given, it must lie between 1 and 9999
                // and must not already be taken.
                if (_dtRow[KeyField] != System.DBNull.Value)///'코드' 값 있으면
                {
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true)) return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)///저장모드가 수정이면
            {
                // Code 0 is the system default category and cannot be edited. The key value is
                // compared as text, so it matches whether it is stored as a number or a string.
                if (_dtRow[KeyField].ToString() == "0")///code 값이 시스템 관리 중이면
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }


            return true;
        }//IsValidInput

        public override bool IsValidDelete(string _code)//지울 수 있는지 여부를 점검함
        {
            if (!base.IsValidDelete(_code))//기본 유효성 점검 후 문제 있으면
            {
                return false;
            }


            // The default category (code 0) can never be deleted.
            if (_code == "0")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }


            // A delete is refused while makemap_m rows still point to this code through
            // makemap_cate_code.
            string[,] checkTable = new string[,] { { "makemap_m", "makemap_cate_code", Properties.Resources.Str08130} };
            if (!IsOkForeignKeyChecks(_code, checkTable, true))
                return false;



            return true;
        }//IsValidDelete
        #endregion


        #region ~ GetNewRow => 새로운 행 받기
        public override DataRow GetNewRow(DataTable _dtTable)//새로운 행 받기
        {
            return base.GetNewRow(_dtTable);//기본 클래스의 함수 쓰도록 한다
        }//GetNewRow

        #endregion




        #region GetFillComboBoxData => 콤보박스 채울 때 사용하는 FilComboBoxData 객체 받기
        /// <summary>
        /// 콤보박스 채울 때 사용하는 FilComboBoxData 객체 받기
        /// </summary>
        /// <param name="_tableName">테이블 이름</param>
        /// <returns>FilComboBoxData 객체 반환</returns>
        public static FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            // Entries are shown as "[code] name". For example, code 3 with the name Cut displays
            // as "[3] Cut".
            return new FillComboBoxData
            {
                TableName = _tableName, ValueField = CODE_FIELD, DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name", SqlOrderBy = CODE_FIELD
            };
        }
        #endregion

    }//class MakemapCategoryTable
}
