/*
 * Manages p_hire_manage rows through the base table class with validated insert, update and
 * delete. Insert gets its code from GetNewCode, capped at CODE_MAX, and writes it explicitly.
 * Delete is refused for code 0 and whenever IsOkForeignKeyChecks rejects the code against
 * p_employees_pmb.hiretype. Only after those checks does DeleteRow remove matching p_employees_pmb
 * rows and then the code itself. The combo-box helper hands FillComboBoxUtil one complete SQL
 * statement instead of parts.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using MjLib.DB;
using J3Main.BaseClasses;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
	/// <summary>
	/// p_hire_manage 테이블을 관리하는 클래스
	/// </summary>
    class PmbHireCodeTable : TableBase
    {
        const string TABLE_NAME = "p_hire_manage";
        const string CODE_FIELD = "code";
		const int CODE_MIN = 1;
		const int CODE_MAX = 9999;
       
		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="_db">DB연결용 Database클래스 인스턴스</param>
		public PmbHireCodeTable(Database _db) : base(_db,TABLE_NAME, CODE_FIELD)
        {
        }

		/// <summary>
		/// 테이블에 데이터를 입력하는 Insert문을 실행한다.
		/// </summary>
		/// <param name="_dtRow">입력할 데이터가 들어있는 DataRow.</param>
		/// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
		/// <returns>성공여부를 true or false로 반환.</returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// 입력 데이터가 유효한지 검토한다.
			if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
			{
				return false;
			}

			// 새로운 코드 가져오기
			int iNewCode = GetNewCode(_dtRow, CODE_MAX);
			// A non-positive code means GetNewCode found none to use, so nothing is inserted.
			if(iNewCode <= 0 )
			{
				return false;
			}

			StringBuilder sb = new StringBuilder();
			// TableName is the base-class value set by the constructor, here p_hire_manage.
			string strSql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName);
			m_db.InsertAppendN(sb, iNewCode);
			m_db.InsertAppendA(sb, _dtRow["name"]);
			m_db.InsertAppendA(sb, _dtRow["remarks"]);
			m_db.InsertAppendN(sb, "NOW()");
			m_db.InsertAppendN(sb, _dtRow["data_creator"]);
			m_db.InsertAppendN(sb, _dtRow["data_updater"]);
			sb.Append(")");
			strSql += sb.ToString();

			if (m_db.ExecuteNonQuery(strSql) <= 0)
			{
				return false;
			}

            return true;
		}

		/// <summary>
		/// 테이블에 데이터를 수정하는 Update문을 실행한다.
		/// </summary>
		/// <param name="_dtRow">수정할 데이터가 들어있는 DataRow.</param>
		/// <param name="_isCheckedValidity">검토완료여부</param>
		/// <returns>성공여부를 true or false로 반환.</returns>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
			{
				return false;
			}

			StringBuilder sb = new StringBuilder();
			string strSql = string.Format("UPDATE {0} SET ", TableName);

			// Only name, remarks and data_updater change. The code and data_created keep their
			// inserted values.
			m_db.UpdateAppendA(sb, _dtRow, "name");
			m_db.UpdateAppendA(sb, _dtRow, "remarks");
			m_db.UpdateAppendN(sb, _dtRow, "data_updater");

			// The key comes from the edited row.
			sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
			strSql += sb.ToString();

			if (m_db.ExecuteNonQuery(strSql) <= 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 해당키에 데이터를 지우는 Delete문을 실행한다.
		/// </summary>
		/// <param name="_code">지울 데이터의 코드.</param>
		/// <param name="_isCheckedValidity">검토완료여부</param>
		/// <returns>성공여부를 true or false로 반환.</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !this.IsValidDelete(_code))
			{
				return false;
			}

			//해당 고용형태를 사용하는 사원 데이터 삭제
			m_db.ExecuteDeleteN("p_employees_pmb", "hiretype", _code);

			// Removing rows from p_employees_pmb first means the hire-type row goes last. A
			// failure there still leaves those rows deleted.
			if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
			{
				MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 입력하려는 데이터가 유효한지 체크한다. 데이터 유효성 검토를 통과하지 못하면 에러 정보를 기록하고 false를 반환한다.
		/// </summary>
		/// <param name="_saveMode">EDITENUM SaveMode : ADDMODE, EDITMODE.</param>
		/// <param name="_dtRow">검토할 데이터가 들어있는 DataRow.</param>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			//exRow 검토
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}

            #region 공백 불가능한 필드 체킹
            if (!IsValidCaseRequired("고용형태명", "name", _dtRow))
            {
                return false;
            } 
            #endregion

            #region 최대 허용길이 체크
            if (!IsValidCaseMaxLength("고용형태명", "name", _dtRow, 50))
            {
                return false;
            }
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            } 
            #endregion

            #region 유일해야 하는 필드 체킹
            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq("고용형태명", "name", _dtRow, false, true, _saveMode))
            {
                return false;
            } 
            #endregion

            #region 추가, 수정 예외
            // 추가 일때
            if (_saveMode == SaveMode.ADDNEW)
            {
                // 키값이 있으면 체크
                if (_dtRow[KeyField] != System.DBNull.Value)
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
            }  // 수정 일때
            else if (_saveMode == SaveMode.EDIT)
            {
                // The default record cannot be edited. The reason is recorded in the
                // LastInvalidErr fields for the caller to show.
                if (_dtRow[KeyField].ToString().Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            } 
            #endregion

            return true;
		}

		/// <summary>
		/// 삭제하려는 데이터가 유효한지 체크한다. 유효하지 않으면 에러메세지를 MessageBox에 출력한다.
		/// </summary>
		/// <param name="_code">검토할 Code string.</param>
		/// <returns>유효성 pass=true</returns>
		public override bool IsValidDelete(string _code)
        {
            #region 기본값 체크
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            // Only the exact text "0" is treated as the default record.
            if (_code == "0")
            {
				System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
				return false;
			}
			#endregion

			/**
			 * 외래키를 사용중인지 검토
			 */
            string[,] checkList = new string[1, 3]{
                            {"p_employees_pmb", "hiretype", "인사관리"}
                           };
            // Each checkList row names a referencing table, its column and display text. Here the
            // single entry ties the code to p_employees_pmb.hiretype. The last argument is passed
            // as true.
            if (!IsOkForeignKeyChecks(_code, checkList, true))
            {
                return false;
            }
			
			return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        #region MakeNewCode static
        /// <summary>
        /// FillComboBoxUtil을 생성하는 Static 메소드
        /// </summary>
        /// <returns></returns>
        public static FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxData fillComboBoxData = new FillComboBoxData();

            string strSql = "";

            // Builds the whole statement itself: the value is the code, the display is "[code]
            // name", for example code 2 named X gives "[2] X", ordered by code.
            strSql = "SELECT a.code as code, CONCAT('[', a.code, '] ', a.name) as name FROM p_hire_manage AS a";

            strSql += " ORDER BY a.code";

            fillComboBoxData.FullSql = strSql;

            fillComboBoxData.ValueField = CODE_FIELD;
            fillComboBoxData.DisplayField = "name";

 
            return fillComboBoxData;
        }
        #endregion
    }
}
