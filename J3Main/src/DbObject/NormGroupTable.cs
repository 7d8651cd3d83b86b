/*
 * Stores the named norm groups in the norm_group table, which has one generated code column as its
 * key. IsValidInput checks group_name and, in EDIT mode, the code. InsertRow, UpdateRow and
 * DeleteRow build their SQL text from the row and run it through the database object passed in.
 * The key the database creates on insert is copied back into the row. GetFillComboBoxdata
 * describes the table as a list of code and group_name values for a combo box.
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
    /// norm_group 테이블 객체
    /// </summary>
    internal class NormGroupTable : TableBase
    {
        #region Field Name

        /// <summary>
        /// The table name is used for DELETE and for the combo-box data, while INSERT and UPDATE
        /// spell the name inline.
        /// </summary>
        private const string TABLE_NAME = "norm_group";

        private const string CODE_FIELD = "code";
        #endregion
        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public NormGroupTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first; then group_name must be present and no longer than 100
            // characters.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str02889, "group_name", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str02889, "group_name", _dtRow, 100))
                return false;

            // The code is only required for EDIT, because the UPDATE locates the row by it; a new
            // row gets its code after the INSERT.
            if (_saveMode == SaveMode.EDIT && !IsValidCaseRequired(Properties.Resources.Str00270,CODE_FIELD, _dtRow))
                return false;

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true for _isCheckedValidity skips the check, for callers that have already
            // validated the row.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string sql = "INSERT INTO norm_group (group_name, data_created, data_creator, data_updater) VALUES (";
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // The values follow the column list in order: group_name, data_created, data_creator,
            // data_updater. The name uses the A append, and the others use the N append.
            m_db.InsertAppendA(fieldSql, _dtRow["group_name"]);
            m_db.InsertAppendN(fieldSql, "NOW()");
            m_db.InsertAppendN(fieldSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(fieldSql, _dtRow["data_updater"]);
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // Copies the generated key into the row so that later edits or deletes of this row can
            // match it.
            _dtRow[KeyField] = m_db.GetLastInsertID();
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql = "UPDATE norm_group SET ";

            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            // Only the name and the updater are written; the creator fields stay as they were
            // inserted.
            m_db.UpdateAppendA(fieldSql, _dtRow, "group_name");
            m_db.UpdateAppendN(fieldSql, _dtRow, "data_updater");
            fieldSql.AppendFormat(" WHERE {0} = {1}", KeyField, _dtRow[KeyField]);

            sql += fieldSql.ToString();

            // Zero affected rows makes this return false, the same as an error.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            long code;
            // Only a value that parses as a long reaches the WHERE clause; any other text returns
            // false without running SQL.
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
            // Calls the two-argument overload with position -1, then stamps the login user as both
            // creator and updater.
            DataRow dr = GetNewRow(_dtTable, -1);
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;
            return dr;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxdata()
        {
            // Passes a table, a value field, a display field and an ordering, so the combo box
            // lists the groups by code rather than by name.
            FillComboBoxUtil.FillComboBoxData psData =
                new FillComboBoxUtil.FillComboBoxData
                {
                    TableName = TABLE_NAME,
                    ValueField = CODE_FIELD,
                    DisplayField = "group_name",
                    SqlOrderBy = CODE_FIELD
                };
            return psData;
        }
    }
}
