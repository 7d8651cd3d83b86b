/*
 * Saves rows of the account_yearly_mc table, keyed by year, ocode and account_code, by building
 * INSERT, UPDATE and DELETE statements as text and running them on the shared Database from
 * TableBase. InsertRow and UpdateRow first run IsValidInput unless the caller says validation
 * already passed. On success they stamp the DataRow's timestamps with the local clock and accept
 * its changes. UpdateRow finds the stored row by the original account code, so an edit of that key
 * column still reaches the right record. DeleteRow removes one row, while DeleteYear clears a
 * whole year for one ocode.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjLib.DB;

namespace J3Main.DbObject
{
    // 연도별계정명칭코드
    class AccountYearlyMcTable : TableBase
    {
        #region 변수
        private const string TABLE_NAME = "account_yearly_mc";

        private const string PKEY1 = "yyyy";
        private const string PKEY2 = "ocode";
        private const string PKEY3 = "account_code";
        #endregion

        #region 생성자
        /// <summary>
        /// The three key columns go to TableBase in order, each followed by its flag: true for yyyy
        /// and ocode, false for account_code.
        /// </summary>
        public AccountYearlyMcTable(Database _db)
            : base(_db, TABLE_NAME, PKEY1, true, PKEY2, true, PKEY3, false)
        {
        }
        #endregion 생성자

        #region 공개 메서드
        /// <summary>
        /// Pass _isCheckedValidity as true only when IsValidInput with ADDNEW already passed for
        /// this row; otherwise a failed check returns false before any SQL runs. With AcceptChanges
        /// false, the row keeps its Added state after a successful insert, and the caller must
        /// accept it.
        /// </summary>
        public bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false, bool AcceptChanges = true)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // InsertRow
            string sql;
            StringBuilder body = new StringBuilder();

            // The column order must match the order of the append calls below; data_updated is not
            // written by this statement.
            sql = "INSERT INTO account_yearly_mc (yyyy, ocode, account_code, amt, data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(body, _dtRow[PKEY1]);
            m_db.InsertAppendN(body, _dtRow[PKEY2]);
            m_db.InsertAppendA(body, _dtRow[PKEY3]);
            m_db.InsertAppendN(body, _dtRow["amt"]);
            m_db.InsertAppendN(body, "NOW()");
            m_db.InsertAppendN(body, _dtRow["data_creator"]);
            m_db.InsertAppendN(body, _dtRow["data_updater"]);

            body.Append(")");

            sql += body.ToString();

            // Zero affected rows counts as failure, and the row's timestamps and state are left as
            // they were.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // Both timestamps come from the local clock rather than the server, so they can differ
            // slightly from what the database stored.
            DateTime now = System.DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;

            if (AcceptChanges)
            {
                _dtRow.AcceptChanges();
            }

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            string aryParamValue;
            // A Modified row's Original version holds the account code still stored, and the WHERE
            // clause needs it because account_code is also in the SET list. For example, editing
            // 1010 to 1020 writes account_code=1020 WHERE account_code='1010'. In any other row
            // state the current value is used.
            if (_dtRow.RowState == DataRowState.Modified)
            {
                aryParamValue = _dtRow[KeyField3, DataRowVersion.Original].ToString();
            }
            else
            {
                aryParamValue = _dtRow[KeyField3].ToString();
            }

            string sql;
            StringBuilder body = new StringBuilder();

            sql = "UPDATE account_yearly_mc SET ";

            // yyyy and ocode are not in the SET list, so they can't be changed here; the WHERE
            // clause uses their current values unquoted.
            m_db.UpdateAppendA(body, _dtRow, PKEY3);
            m_db.UpdateAppendN(body, _dtRow, "amt");
            m_db.UpdateAppendN(body, _dtRow, "data_updater");

            body.AppendFormat(" WHERE yyyy={0} AND ocode={1} AND account_code='{2}'",
                _dtRow[KeyField], _dtRow[KeyField2], m_db.AddSlashes(aryParamValue));

            sql += body.ToString();

            // Unlike InsertRow, a successful update always accepts the row's changes.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            _dtRow["data_updated"] = System.DateTime.Now;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Delete
        /// </summary>
        public override bool DeleteRow(string _pkey1, string _pkey2, string _pkey3, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_pkey1, _pkey2, _pkey3))
                {
                    return false;
                }
            }

            // All three keys are quoted as strings, and null keys are sent as empty strings.
            int v = m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy='{1}' AND ocode='{2}' AND account_code='{3}'", TableName,
                m_db.AddSlashes(_pkey1 ?? ""), m_db.AddSlashes(_pkey2 ?? ""), m_db.AddSlashes(_pkey3 ?? ""));
            // When nothing was deleted, the user sees the delete-failure message box and false is
            // returned.
            if (v <= 0) 
            { 
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); 
                return false; 
            }

            return true;
        }

        /// <summary>
        /// Removes every account row for the given year and ocode, with no validation and no
        /// message, and returns the affected-row count, which is 0 when nothing matched.
        /// </summary>
        public int DeleteYear(int _year, int _ocode)
        {
            int v = m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy={1} AND ocode={2}", TableName, _year, _ocode);
            return v;
        }

        #endregion 공개 메서드

        #region 오버라이딩
        /// <summary>
        /// Runs the base checks first, then requires year, ocode and account code in that order;
        /// the first missing value ends the check with false.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (!IsValidCaseRequired(Properties.Resources.Str06640, PKEY1, _dtRow))//"년도", 
            {
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str01333, PKEY2, _dtRow))//"사업자번호", 
            {
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str00742, PKEY3, _dtRow))//"계정코드", 
            {
                return false;
            }

            if (_saveMode != SaveMode.ADDNEW)
            {
            }

            return true;
        }

        /// <summary>
        /// Deletion is never refused here, so DeleteRow's validation step always passes.
        /// </summary>
        public override bool IsValidDelete(string _pkey1, string _pkey2, string _pkey3)
        {
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion
    }
}
