/*
 * Builds and runs SQL text for the callhistory table from DataRow values. InsertRow writes a new
 * call, UpdateRow stamps a start or end time and may replace mynumber, and DeleteRow removes one
 * call by its text key. Each write first calls IsValidInput or IsValidDelete unless the caller
 * passes _isCheckedValidity as true, which lets a caller that has already validated skip the
 * second check. Text values and keys go through the A-style append helpers, directly or via
 * SqlLiteral, while numbers and the NOW() expression use the N-style helpers.
 */
using DevExpress.XtraEditors;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;
namespace J3Main.DbObject
{
    /// <summary>
    /// Phone call log keyed by uniqid, which the caller supplies as text rather than the database
    /// generating it.
    /// </summary>
    class CallHistoryTable : TableBase
    {
        private const string TABLE_NAME = "callhistory";
        private const string CODE_FIELD = "uniqid";
        public CallHistoryTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string DmlStat;
            System.Text.StringBuilder VValue = new System.Text.StringBuilder();

            // The column list and the append calls below must stay in the same order, because each
            // value is placed by position. uniqid is read from the row, so the caller must fill it
            // before inserting.
            DmlStat = "INSERT INTO callhistory (uniqid, ccode, calltype, callnumber, mynumber, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendA(VValue, _dtRow[CODE_FIELD]);
            m_db.InsertAppendN(VValue, _dtRow["ccode"]);
            m_db.InsertAppendN(VValue, _dtRow["calltype"]);
            m_db.InsertAppendA(VValue, _dtRow["callnumber"]);
            m_db.InsertAppendA(VValue, _dtRow["mynumber"]);
            // data_created takes the database's NOW() rather than a row value. The call start and
            // end columns are not written here; UpdateRow sets them later.
            m_db.InsertAppendN(VValue, "NOW()");
            m_db.InsertAppendN(VValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(VValue, _dtRow["data_updater"]);
            VValue.Append(")");
            DmlStat += VValue.ToString();

            // Zero affected rows counts as failure just like an error result, so true means at
            // least one row was inserted.
            if (m_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            return true;
        }
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;


            string DmlStat;
            System.Text.StringBuilder SetColumns = new System.Text.StringBuilder();

            // Exactly one of the two timestamp columns is set per call, so marking both the start
            // and the end of a call takes two UpdateRow calls, with StrEnd flipped between them.
            DmlStat = "UPDATE callhistory SET ";
            // StrEnd is cast directly to bool, so it must hold a boolean value; true stamps the
            // call start time and false stamps the end time.
            if((bool)_dtRow["StrEnd"])
                m_db.UpdateAppendN(SetColumns, "callstrdate", "NOW()");
            else
                m_db.UpdateAppendN(SetColumns, "callenddate", "NOW()");
            // mynumber is only replaced for calls whose calltype is 0 and only when it differs; an
            // empty value leaves the stored number untouched.
            if (_dtRow["mynumber"].ToString() != string.Empty)
                SetColumns.AppendFormat(", mynumber = case when calltype=0 and mynumber <> {0} then {0} else mynumber end ", SqlLiteral(m_db, _dtRow["mynumber"].ToString()));
            m_db.UpdateAppendN(SetColumns, _dtRow, "data_updater");

            // The key is quoted as a literal because uniqid is text.
            SetColumns.AppendFormat(" WHERE {0}={1}", KeyField, SqlLiteral(m_db, _dtRow[KeyField].ToString()));
            DmlStat += SetColumns.ToString();

            // A uniqid that matches no row makes this return false, and no message box is shown
            // here, unlike in DeleteRow.
            if (m_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            return true;
        }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // The code is quoted through SqlLiteral because the key is text. A failed or zero-row
            // delete shows the delete-failure message before returning false.
            if (m_db.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1}={2}", TableName, KeyField, SqlLiteral(m_db, _code))) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // insert...
            }
            else
            {
                // edit...
            }

            return true;
        }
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
        public static string GetName(string _code, Database _db)
        {
            // A null code becomes an empty literal so the statement can still be built, and the
            // result is whatever string ExecuteScalar gives back.
            string strSQL = string.Format("SELECT name FROM {0} WHERE code = {1}", TABLE_NAME, SqlLiteral(_db, _code ?? string.Empty));
            return _db.ExecuteScalar(strSQL, false);
        }
        /// <summary>
        /// Formats one value the way an inserted text value is written, by appending it to an empty
        /// builder, so WHERE clauses use the same quoting as InsertRow.
        /// </summary>
        private static string SqlLiteral(Database _db, object _value)
        {
            System.Text.StringBuilder literal = new System.Text.StringBuilder();
            _db.InsertAppendA(literal, _value);
            return literal.ToString();
        }
    }
}
