/*
 * Keeps one key row per office in the amaranth10_key table and builds INSERT, UPDATE and DELETE
 * statements from a DataRow through the shared Database helper. InsertRow and UpdateRow first run
 * the base class's validation for the matching SaveMode, unless the caller passes true to say it
 * is already done. Each operation reports success only when the database says at least one row was
 * affected. An insert also marks the DataRow as unchanged, and an update does not.
 */
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjWpfForms;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// amaranth10_key 테이블 객체
    /// </summary>
    internal class Amaranth10KeyTable : TableBase
    {
        #region Field Name

        private const string TABLE_NAME = "amaranth10_key";
        
        /// <summary>
        /// Each office has one key row, keyed by ocode.
        /// </summary>
        private const string CODE_FIELD = "ocode";
        
        #endregion

        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public Amaranth10KeyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        private bool InsertKey(DataRow _dtRow)
        {
            string sql;
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();

            // The helper calls below each add one value to the VALUES list, so their order must
            // follow this column list exactly: adding a column means adding it here and adding a
            // matching call in the same position.
            sql = "INSERT INTO amaranth10_key (ocode, cocd, auth_type, domain, callername, groupseq, token, hash, login_id, login_pw) VALUES (";
            // ocode is written explicitly rather than generated, so it must be set before insert.
            m_db.InsertAppendN(fieldSql, _dtRow[CODE_FIELD]);
            m_db.InsertAppendA(fieldSql, _dtRow["cocd"]);
            m_db.InsertAppendN(fieldSql, _dtRow["auth_type"]);
            m_db.InsertAppendA(fieldSql, _dtRow["domain"]);
            m_db.InsertAppendA(fieldSql, _dtRow["callername"]);
            m_db.InsertAppendA(fieldSql, _dtRow["groupseq"]);
            m_db.InsertAppendA(fieldSql, _dtRow["token"]);
            m_db.InsertAppendA(fieldSql, _dtRow["hash"]);
            m_db.InsertAppendA(fieldSql, _dtRow["login_id"]);
            m_db.InsertAppendA(fieldSql, _dtRow["login_pw"]);
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            // When no row is written, the method returns before AcceptChanges, so the DataRow
            // keeps its Added state and can be saved again.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // AcceptChanges runs only after a successful insert and sets the row's RowState to
            // Unchanged, so a later save of the same DataTable does not see it as a new row.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            if (!InsertKey(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// Unlike InsertRow, this leaves the DataRow's RowState unchanged after a successful
        /// update.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql;
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();
            sql = "UPDATE amaranth10_key SET ";
            // Each UpdateAppend call takes the row and a column name and adds one assignment to
            // the SET list. ocode is not among them, so the key itself is never changed by an
            // update.
            m_db.UpdateAppendA(fieldSql, _dtRow, "cocd");
            m_db.UpdateAppendN(fieldSql, _dtRow, "auth_type");
            m_db.UpdateAppendA(fieldSql, _dtRow, "domain");
            m_db.UpdateAppendA(fieldSql, _dtRow, "callername");
            m_db.UpdateAppendA(fieldSql, _dtRow, "groupseq");
            m_db.UpdateAppendA(fieldSql, _dtRow, "token");
            m_db.UpdateAppendA(fieldSql, _dtRow, "hash");
            m_db.UpdateAppendA(fieldSql, _dtRow, "login_id");
            m_db.UpdateAppendA(fieldSql, _dtRow, "login_pw");

            // The WHERE clause uses the logged-in office rather than the row's own ocode, so only
            // the current office's keys change.
            fieldSql.AppendFormat(" WHERE ocode={0}", GVar.LoginUser.OfficeCode);
                 
            sql += fieldSql.ToString();

            // If the logged-in office has no key row yet, zero rows are affected and the method
            // returns false, so callers must insert first.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // The key is passed through as given, without integer parsing, unlike the other
            // tables.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // The failure message is shown here, so callers only need to handle the false
                // result.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This adds no check beyond the base class, so only the base rules decide whether a delete
        /// goes ahead.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
