/*
 * Maps the distance_type table (code, name, dist, hidden) onto TableBase's insert, update, delete
 * and validation pipeline. InsertRow validates the row unless told it already was, issues a new
 * code through GetNewCode and then builds an INSERT from m_db's append helpers. UpdateRow rewrites
 * name, dist and hidden for an existing code. Code 0 is treated as the default record, and both
 * editing and deleting it are refused. Static helpers look up a name by code and supply the SQL
 * for a combo box. The nested DataFind class connects the table to a find window through IFindBox.
 */
using System;
using System.Data;
using System.Windows;
using MjLib.DB;
using MjLib;
using System.Text;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 거리 분류 테이블 처리 클래스
    /// </summary>
    class DistanceTypeTable : TableBase
    {
        /// <summary> 테이블명 </summary>
        private const string TABLE_NAME = "distance_type";

        /// <summary> 거리 분류 코드 </summary>
        private const string CODE_FIELD = "code";

        /// <summary> 거리 분류 코드 최소값 </summary>
        private const int CODE_MIN = 1;
        /// <summary> 거리 분류 코드 최대값 </summary>
        private const int CODE_MAX = 9999;


        /// <summary>생성자</summary>
        public DistanceTypeTable(Database _db)
            : base(
            _db,
            TABLE_NAME,
            CODE_FIELD, true
            )
        { }

        /// <summary> 법은 행 추가하기 </summary>
        public override bool InsertRow(DataRow _dtRow,
                                        bool _isCheckedValidity = false)
        {
            // Callers that have already run IsValidInput pass true, so the row is not validated a
            // second time.
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            }

            // GetNewCode gets CODE_MAX as its upper bound. A result of zero or less is treated as
            // "no code available", and the method returns before any SQL is built.
            int code = GetNewCode(_dtRow, CODE_MAX, "");
            if (code <= 0) return false;

            StringBuilder sbCols = new StringBuilder();
            // The values are appended by position, so the order of this column list must match the
            // order of the four append calls below.
            string sql = string.Format("INSERT INTO {0} (code, name, dist, hidden) VALUES (", TableName);

            // The key written is the newly issued code, not whatever _dtRow holds in its code
            // column.
            m_db.InsertAppendN(sbCols, code);
            m_db.InsertAppendA(sbCols, _dtRow["name"]);
            m_db.InsertAppendA(sbCols, _dtRow["dist"]);
            m_db.InsertAppendA(sbCols, _dtRow["hidden"]);
            sbCols.Append(")");
            sql += sbCols.ToString();

            // An INSERT that affects no rows counts as a failure.
            if (m_db.ExecuteNonQuery(sql) <= 0) return false;

            return true;
        }

        /// <summary> 법은 행 수정하기 </summary>
        public override bool UpdateRow(DataRow _dtRow,
                                        bool _isCheckedValidity = false)
        {
            // Same skip rule as InsertRow: true means the caller already validated in EDIT mode.
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow)) return false;
            }

            StringBuilder sbCols = new StringBuilder();
            string sql = string.Format("UPDATE {0} SET ", TableName);

            m_db.UpdateAppendA(sbCols, _dtRow, "name");
            m_db.UpdateAppendA(sbCols, _dtRow, "dist");
            m_db.UpdateAppendN(sbCols, _dtRow, "hidden");

            // The row's current code selects the record. The code itself is never changed by an
            // update.
            sbCols.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbCols.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0) return false;

            return true;
        }

        /// <summary> 법은 행 삭제하기 </summary>
        public override bool DeleteRow(string _code,
                                        bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!this.IsValidDelete(_code)) return false;
            }

            // Deletes by key only. A result of zero rows shows the shared failure message; success
            // shows a fixed confirmation text.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            MessageBox.Show("삭제되었습니다.");

            return true;
        }

        /// <summary> 입력값 유효성 체크 </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first, and the first failing check stops validation.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // name and dist are both required. The length limits that follow are 50 for name and
            // 100 for dist, and name must be unique.
            if (!this.IsValidCaseRequired(J3Main.Properties.Resources.Str00273, "name", _dtRow)) return false;
            if (!this.IsValidCaseRequired(J3Main.Properties.Resources.Str00273, "dist", _dtRow)) return false;
            if (!this.IsValidCaseMaxLength(J3Main.Properties.Resources.Str00273, "name", _dtRow, 50)) return false;
            if (!this.IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "dist", _dtRow, 100)) return false;
            if (!this.IsValidCaseUniq(J3Main.Properties.Resources.Str00273, "name", _dtRow, false, true, _saveMode)) return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // On add, a code the user typed is checked to lie in 1 to 9999 and to be unique.
                // For example, 10000 fails the range check. A code left as DBNull skips both
                // checks and is issued later by GetNewCode in InsertRow.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!this.IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;
                    if (!this.IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) return false;
                }
            }
            else
            {
                // This branch covers every non-ADDNEW mode, but it only acts on EDIT. It rejects
                // code "0" and fills the LastInvalidErr fields so the caller can report why.
                if (_saveMode == SaveMode.EDIT && _dtRow[KeyField].ToString().Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            return true;
        }

        /// <summary> 삭제 유효성 체크 </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;

            // Code "0" is checked only after the base delete checks pass. The refusal is shown
            // here directly, not through the LastInvalidErr fields.
            if (_code == "0")
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// The code is parsed to a long first, so only a numeric value reaches the SQL text.
        /// Non-numeric input returns an empty string without querying.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            long lCode;
            if (!long.TryParse(_code, out lCode))
            {
                return string.Empty;
            }

            string sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, lCode);
            string sGetName = _db.ExecuteScalar(sql, false);

            return sGetName;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();

            data.DisplayField = "name";
            data.ValueField = CODE_FIELD;

            // The display column is built as "[name] dist". For example, name A with dist 5km
            // shows as "[A] 5km". The alias reuses the name "name", so DisplayField picks up the
            // combined text. Hidden rows are left out.
            string sql = " SELECT s.code, CONCAT('[', s.name, '] ', s.dist) as name FROM distance_type AS s";
            sql += " WHERE s.hidden = 0 ";
            sql += " ORDER BY s.code";

            data.FullSql = sql;

            return data;
        }

        /// <summary>
        /// Adapts this table to the find-box interface. It opens DistanceTypeWindow, reads code and
        /// name from the chosen row, and resolves names through GetName.
        /// </summary>
        internal class DataFind : J3Main.BaseClasses.IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new DistanceTypeWindow(_parms);
            }

            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new DistanceTypeWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return DistanceTypeTable.GetName(_code, _db);
            }
        }
    }
}
