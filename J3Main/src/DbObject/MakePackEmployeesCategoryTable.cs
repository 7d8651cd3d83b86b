/*
 * Maintains the makepack_employees_category table of packer names. Each row has a numeric code,
 * remarks and creator/updater columns. InsertRow asks GetNewCode for a code, bounded by CODE_MAX,
 * and inserts it with NOW() as the creation time. UpdateRow changes only name, remarks and
 * data_updater. Code 0 is a default row that IsValidInput refuses to edit and IsValidDelete
 * refuses to delete. The combo box data lists every row as "[code] name".
 */
using System;
using System.Linq;
using System.Text;
using MjLib;
using MjLib.DB;
using System.Windows;
using System.Data;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    internal class MakePackEmployeesCategoryTable : TableBase
    {
        const string TABLE_NAME = "makepack_employees_category";
        const string CODE_FIELD = "code";    //순번
        /// <summary>
        /// A code typed in for a new row must fall within CODE_MIN to CODE_MAX. CODE_MAX is also
        /// passed to GetNewCode.
        /// </summary>
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;
        // TableBase 클래스가 가지고 있는 생성자를 사용합니다.
        public MakePackEmployeesCategoryTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }


        #region 입력/수정/조회

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) { return false; }


            // A result of zero or less means no code was obtained, and the insert stops before any
            // SQL runs.
            int ID = GetNewCode(_dtRow, CODE_MAX, string.Empty);

            if (ID <= 0)
            {
                return false;
            }

            // Values are appended in the column order code, name, remarks, data_created,
            // data_creator, data_updater, with "NOW()" given for data_created.
            StringBuilder strV = new StringBuilder();               // 입력 데이터 (Data값을 모아두기 위한 것)

            // makepack_employees_category 테이블 insert (Query문 작성)
            string strQry = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);


            // 쿼리에 들어갈 순번.
            m_db.InsertAppendN(strV, ID);

            // 쿼리에 들어갈 포장자명.
            m_db.InsertAppendA(strV, _dtRow["name"]);
            // 쿼리에 들어갈 비고.
            m_db.InsertAppendA(strV, _dtRow["remarks"]);
            // 등록일시.
            m_db.InsertAppendN(strV, "NOW()");
            // 등록자.
            m_db.InsertAppendN(strV, _dtRow["data_creator"]);
            // 수정자.
            m_db.InsertAppendN(strV, _dtRow["data_updater"]);

            strV.Append(")");
            strQry += strV.ToString();

            // Zero affected rows returns false.
            if (m_db.ExecuteNonQuery(strQry) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// code, data_created and data_creator are not in the SET list, so an edit keeps the
        /// original code and creation record.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false) { return false; }

            StringBuilder strF = new StringBuilder();               // 입력 필드 (Field명을 모아두기 위한 것)

            string strQry = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // 쿼리에 들어갈 포장자명.
            m_db.UpdateAppendA(strF, _dtRow, "name");
            // 쿼리에 들어갈 비고.
            m_db.UpdateAppendA(strF, _dtRow, "remarks");
            // 수정자.
            m_db.UpdateAppendN(strF, _dtRow, "data_updater");

            // The key is written unquoted, so a row with code 12 ends the statement with "=12".
            strF.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            strQry += strF.ToString();

            if (m_db.ExecuteNonQuery(strQry) <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_code) == false) { return false; }

            //데이터 삭제 쿼리
            if (m_db.ExecuteDeleteN(TABLE_NAME, KeyField, _code) <= 0)
            {
                // Shows the failure message itself, so callers only receive false.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region 검증

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The first failing check ends validation, so name problems are found before any code
            // problem.
            if (base.IsValidInput(_saveMode, _dtRow) == false) { return false; }

            // name 필수 입력 체크
            if (IsValidCaseRequired("포장자명", "name", _dtRow) == false) { return false; }
            // name가 50글자를 넘는지 체크
            if (IsValidCaseMaxLength("포장자명", "name", _dtRow, 50) == false) { return false; }
            //remmarks가 100글자를 넘는지 체크
            if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) { return false; }
            // 포장자명 중복방지.
            if (IsValidCaseUniq("포장자명", "name", _dtRow, false, true, _saveMode, "", false, false) == false) { return false; }


            // Only a code typed in for a new row is checked: it must lie in 1 to 9999 and must not
            // already exist. A row with no code skips both checks and gets its code from
            // GetNewCode.
            if (_saveMode == SaveMode.ADDNEW)
            {
                // 순번 값이 입력되어 있다면.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    // 순번에 대한 값에서 1 ~ 최대 순번까지 값을 작성하고 있는지 검증.
                    if (IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false) { return false; }
                    // 순번이 중복되지 않게 유니크 검증.
                    if (IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false) == false) { return false; }
                }
            }
            else if (_saveMode == SaveMode.EDIT && Convert.ToString(_dtRow[KeyField]) == "0")
            {
                // Editing code 0 fails through the LastInvalidErr fields rather than a message
                // box, leaving the caller to show it. The test compares text, so only a key that
                // formats as "0" matches.
                LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                LastInvalidErrField = KeyField;

                return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false) { return false; }
            // Deleting code "0" is refused with a message box, once the base checks have passed.
            if (_code == "0")
            {
                //기본값은 수정, 삭제 불가능.
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }
        #endregion

        #region 조회

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion

        #region 콤보박스
        /// <summary>
        /// Supplies table, select and order parts rather than full SQL, with no filter, so every
        /// row is listed in code order. Code 5 with name A displays "[5] A".
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxUtil.FillComboBoxData datFillData = new FillComboBoxUtil.FillComboBoxData();

            datFillData.TableName = TABLE_NAME;
            datFillData.ValueField = CODE_FIELD;
            datFillData.DisplayField = "name";
            datFillData.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
            datFillData.SqlOrderBy = CODE_FIELD;

            return datFillData;
        }
        #endregion
    }
}
