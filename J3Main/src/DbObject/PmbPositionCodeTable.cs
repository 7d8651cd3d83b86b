/*
 * Keeps the p_position_manage table of position codes on top of TableBase, with the same flow as
 * the employee category table. Each write first runs IsValidInput or IsValidDelete unless the
 * caller passes true, then sends a hand-built SQL statement through the shared Database. Code 0 is
 * a protected default row that edits and deletes refuse. The static GetFillComboBoxData only
 * returns query text and field names for a combo box and needs no Database.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib.DB;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class PmbPositionCodeTable : TableBase
    {
        private const string TABLE_NAME = "p_position_manage";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// CODE_MIN and CODE_MAX set the allowed range for a hand-entered code, and CODE_MAX is
        /// also passed to GetNewCode.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        public PmbPositionCodeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }


        /// <summary>
        /// Writes nothing and returns false if validation fails, if GetNewCode yields 0 or less, or
        /// if the INSERT affects no row.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력 체크
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            int iCode = GetNewCode(_dtRow, CODE_MAX);

            if (iCode <= 0)
                return false;

            StringBuilder sbQry = new StringBuilder();
            // The values are appended in the same order as this column list, so adding a column
            // means adding its append at the matching position.
            string sqlQuery = String.Format("INSERT INTO {0} ({1}, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName, CODE_FIELD);

            m_db.InsertAppendN(sbQry, iCode);
            m_db.InsertAppendA(sbQry, _dtRow["name"]);
            m_db.InsertAppendA(sbQry, _dtRow["remarks"]);
            // data_created is set from NOW() in the statement; creator and updater come from the
            // row.
            m_db.InsertAppendN(sbQry, "NOW()");
            m_db.InsertAppendN(sbQry, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQry, _dtRow["data_updater"]);

            sbQry.Append(")");
            sqlQuery += sbQry.ToString();

            if (m_db.ExecuteNonQuery(sqlQuery) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites only name, remarks and data_updater; the code and creation fields are left as
        /// stored, and false means validation failed or no row was affected.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력 체크
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            StringBuilder sbQry = new StringBuilder();
            string sqlQuery = String.Format("UPDATE {0} SET ", TableName);

            m_db.UpdateAppendA(sbQry, _dtRow, "name");
            m_db.UpdateAppendA(sbQry, _dtRow, "remarks");
            m_db.UpdateAppendN(sbQry, _dtRow, "data_updater");

            // The WHERE uses the row's own key, so the code itself can never be changed through
            // this method.
            sbQry.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sqlQuery += sbQry.ToString();

            if (m_db.ExecuteNonQuery(sqlQuery) <= 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Unless told the checks were done, IsValidDelete runs first and stops deletion of code
        /// "0" or of codes still referenced.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 입력 체크
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                {
                    return false;
                }
            }

            //해당 항목 사용하는 테이블을 체크해서 NULL로 변환
            m_db.ExecuteDeleteN("p_employees_pmb", "positiontype", _code);

            // The earlier ExecuteDeleteN on the positiontype column of p_employees_pmb is not
            // checked; the message box and the false result come only from this row's own delete.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Checks stop at the first failure: name required, name at most 50, remarks at most 100,
        /// then name unique, then the code rules for ADDNEW or EDIT.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired("직위명", "name", _dtRow))
                return false;

            if (!IsValidCaseMaxLength("직위명", "name", _dtRow, 50))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseUniq("직위명", "name", _dtRow, false, true, _saveMode, "", false, false))
                return false;

            if (_saveMode == SaveMode.ADDNEW)       // 추가
            {
                if (_dtRow[KeyField] != System.DBNull.Value)      // 자동코드 생성이면 건너 뜀
                {
                    // Example: a typed code of 0 falls below CODE_MIN and fails here, before the
                    // uniqueness query is sent.
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", false, false))
                        return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)      // 변경
            {
                // A DBNull key becomes an empty string under Convert.ToString, so only a key that
                // reads exactly "0" is refused.
                if ((Convert.ToString(_dtRow[KeyField]).Equals("0")) == true)     // 명칭 없음 항목은 변경 못하도록 
                {
                    // Unlike the delete path, which shows a message box, this failure is recorded
                    // in the LastInvalid fields for the caller to report.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // Code "0" is refused with a message box before any foreign key query runs.
            if (_code == "0")
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Test for FK            
            string[,] tblList = new string[,]
            {
                {"p_employees_pmb", "positiontype", "인사관리"},
            };
            // Each row of tblList gives a referencing table, its column and a label; any new table
            // that stores position codes needs its own row.
            if (!IsOkForeignKeyChecks(_code, tblList, true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Just passes the call to TableBase.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            Modules.FillComboBoxUtil.FillComboBoxData data = new Modules.FillComboBoxUtil.FillComboBoxData();

            string sqlQuery = "";

            // Items show as "[code] name", for example "[7] A" for code 7, sorted by code; the
            // table name is written out here, so it must be kept in step with TABLE_NAME.
            sqlQuery = "SELECT a.code as code, CONCAT('[', a.code, '] ', a.name) as name FROM p_position_manage AS a";
            sqlQuery += " ORDER BY a.code";

            data.FullSql = sqlQuery;
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            return data;
        }
    }
}
