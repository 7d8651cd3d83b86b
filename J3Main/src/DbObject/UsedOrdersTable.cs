/*
 * Keeps used-orders lists in used_orders, each with a name, a customer ccode, an office ocode, a
 * creation time and an auto-assigned code. GetNewRow presets ocode from the login. IsValidInput
 * requires ccode and name before an insert or update unless the caller has already checked. An
 * insert writes the new code back into the row, an update only renames, and delete removes a list
 * by its numeric code.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjWpfForms;
using MjLib.DB;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// used_orders 테이블 객체
    /// </summary>
    internal class UsedOrdersTable : TableBase
    {
        #region Field Name

        private const string TABLE_NAME = "used_orders";

        private const string CODE_FIELD = "code";
        #endregion
        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public UsedOrdersTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first, and any failure there stops before the field checks.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // The ccode and name fields are required; the name is limited to 20 characters.
            if (!IsValidCaseRequired(Properties.Resources.Str00634, "ccode", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00577, "name", _dtRow))
                return false;

            // The length check runs after the required check, so an empty name is reported as
            // missing rather than as too long.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00577, "name", _dtRow, 20))
                return false;

            // The code is required only for edits, because inserts receive it from the database.
            if (_saveMode == SaveMode.EDIT && !IsValidCaseRequired(Properties.Resources.Str00270,CODE_FIELD, _dtRow))
                return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Leaving ocode empty would detach the list from the office; GetNewRow fills it in
            // from the login.
            string sql = "INSERT INTO used_orders (name, ccode, ocode, data_created) VALUES (";
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // Values are appended in the same order as the column list: name, ccode, ocode, then
            // NOW() for data_created.
            m_db.InsertAppendA(fieldSql, _dtRow["name"]);
            m_db.InsertAppendN(fieldSql, _dtRow["ccode"]);
            m_db.InsertAppendN(fieldSql, _dtRow["ocode"]);
            m_db.InsertAppendN(fieldSql, "NOW()");
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The new code is written back so the same row can be updated or deleted later.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql = "UPDATE used_orders SET ";

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // Only the name can be renamed; the owner and office stay fixed after insert.
            m_db.UpdateAppendA(fieldSql, _dtRow, "name");            
            // The row is chosen by its code, written into the WHERE text.
            fieldSql.AppendFormat(" WHERE {0} = {1}", KeyField, _dtRow[KeyField]);

            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Unlike the other tables, delete does not call IsValidDelete, whatever the flag says.
            long code;
            // Non-numeric text returns false without a query, and only the parsed number is
            // written into the DELETE.
            if (!long.TryParse(_code, out code))
                return false;

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            fieldSql.AppendFormat("DELETE FROM {0} ", TABLE_NAME);
            fieldSql.AppendFormat("WHERE {0} = {1}", KeyField, code);
            string sql = fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Only ocode is preset, so name and ccode still have to be entered before IsValidInput
            // lets the row be inserted.
            DataRow dr = GetNewRow(_dtTable, -1);
            // New lists are tied to the logged-in user's office.
            dr["ocode"] = GVar.LoginUser.OfficeCode;
            return dr;
        }
    }
}
