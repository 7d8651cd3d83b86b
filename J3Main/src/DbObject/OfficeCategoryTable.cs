/*
 * Manages office_category rows, the categories that the offices table references through
 * office_cate_code. Inserts take a new code from the base GetNewCode with an upper limit of 9999,
 * and updates rewrite name and remarks. Deletes first remove the offices rows carrying the
 * category code, then the category itself. IsValidInput and IsValidDelete add required, length,
 * uniqueness, range and foreign-key checks to the base checks, and reject code 0 for edit and
 * delete. Static helpers look up a name by code and describe the table for combo-box filling.
 */
using System;
using System.Windows;

using MjLib.DB;

using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// 사업장 구분.
    /// </summary>
    class OfficeCategoryTable : TableBase
    {
        #region Constant
        const string TABLE_NAME = "office_category";
        const string CODE_FIELD = "code";
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;
        #endregion Constant

        public OfficeCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        #region Table Method
        public override bool InsertRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            // The code comes from GetNewCode, not from the row; a result of 0 or below aborts
            // before any SQL is sent.
            int nCode = this.GetNewCode(_dtRow, CODE_MAX, "");

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            if (nCode <= 0)
                return false;

            sSql = "INSERT INTO " + OfficeCategoryTable.TABLE_NAME + " (code, name, remarks"
                + ", data_created, data_creator, data_updater) VALUES (";
            this.m_db.InsertAppendN(oSb, nCode);
            this.m_db.InsertAppendA(oSb, _dtRow["name"]);
            this.m_db.InsertAppendA(oSb, _dtRow["remarks"]);
            this.m_db.InsertAppendN(oSb, "NOW()");
            this.m_db.InsertAppendN(oSb, _dtRow["data_creator"]);
            this.m_db.InsertAppendN(oSb, _dtRow["data_updater"]);
            oSb.Append(")");
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;
            return true;
        }
        public override bool UpdateRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            sSql = "UPDATE " + OfficeCategoryTable.TABLE_NAME + " SET ";
            this.m_db.UpdateAppendA(oSb, _dtRow, "name");
            this.m_db.UpdateAppendA(oSb, _dtRow, "remarks");
            this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");
            // KeyField is code, as set in the constructor.
            oSb.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;
            return true;
        }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidDelete(_code))
                    return false;

            // Offices rows with this category code are deleted first, and this call's result is
            // not checked; only the category delete below decides the return value.
            m_db.ExecuteDeleteN("offices", "office_cate_code", _code);
            // 저장할 테이터가 없는 경우만 0을 반환하며, 자료가 없는 경우는 1 갯수 이상을 반환함.
            if (this.m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // name is required, at most 50 characters and unique; remarks is limited to 100
            // characters.
            if (!this.IsValidCaseRequired(J3Main.Properties.Resources.Str00273, "name", _dtRow))
                return false;
            if (!this.IsValidCaseMaxLength(J3Main.Properties.Resources.Str00273, "name", _dtRow, 50))
                return false;

            if (!this.IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!this.IsValidCaseUniq(J3Main.Properties.Resources.Str00273, "name", _dtRow, false, true, _saveMode))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // On insert, a code already present in the row must lie within 1 to 9999 and be
                // unused; a DBNull code skips both checks.
                if (_dtRow[KeyField] != System.DBNull.Value)
                {
                    if (!IsValidCaseRange(J3Main.Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    if (!this.IsValidCaseUniq(J3Main.Properties.Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode))
                        return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                //수정 모드일경우 고정데이터 변경을 방지
                if (Convert.ToString(_dtRow[KeyField]) == "0")
                {
                    // An edit of code 0 fails with the error kind, message and field stored in the
                    // LastInvalid properties; no message box is shown, unlike IsValidDelete.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    this.LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    this.LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // Code 0 cannot be deleted; the user gets a message box.
            if (_code == "0")
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each row lists a referencing table, its column and a display label for the
            // foreign-key check.
            string[,] aRefFK ={ { "offices", "office_cate_code", J3Main.Properties.Resources.Str01333 }
                              };

            //외부키 확인
            if (!this.IsOkForeignKeyChecks(_code, aRefFK, true))
                return false;

            return true;
        }
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion Table Method

        #region Static Method
        public static string GetName(string _code, Database _db)
        {
            int nCode;
            // Non-numeric input returns an empty string without a query, and only the parsed
            // integer goes into the SQL text.
            if (!int.TryParse(_code, out nCode))
                return string.Empty;
            string sSql = string.Format("SELECT name FROM {0} WHERE code = {1}", TABLE_NAME, nCode);
            return _db.ExecuteScalar(sSql);
        }
        public static FillComboBoxData GetFillComboBoxData()
        {
            // Describes the combo source: code as the value, name as the displayed text, ordered
            // by code.
            FillComboBoxData oData = new FillComboBoxData();
            oData.TableName = OfficeCategoryTable.TABLE_NAME;
            oData.ValueField = OfficeCategoryTable.CODE_FIELD;
            oData.DisplayField = "name";
            oData.SqlOrderBy = OfficeCategoryTable.CODE_FIELD;
            return oData;
        }
        #endregion Static Method
    }
}
