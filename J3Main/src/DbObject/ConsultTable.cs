/*
 * Builds and runs SQL for the consult table from DataRow values. InsertRow adds a note, UpdateRow
 * rewrites its memo, DeleteRow removes it by its numeric code, and GetCode finds a code from a
 * customer and a date. Unless _isCheckedValidity is true, each write first runs the matching
 * validity check. The code key is never written on insert; it is read back through GetCode or
 * taken from the row, and it is converted to an int before it is placed unquoted in WHERE clauses.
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
    /// Consultation notes for a customer, one per ccode and condate as looked up by GetCode.
    /// </summary>
    class ConsultTable : TableBase
    {
        private const string TABLE_NAME = "consult";
        private const string CODE_FIELD = "code";
        public ConsultTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string DmlStat;
            System.Text.StringBuilder VValue = new System.Text.StringBuilder();

            // code is absent from the column list, so its value comes from the database. The
            // values below must follow the listed column order, with ccode appended as a number
            // and condate and conmemo appended as text.
            DmlStat = "INSERT INTO consult (ccode, condate, conmemo, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(VValue, _dtRow["ccode"]);
            m_db.InsertAppendA(VValue, _dtRow["condate"]);
            m_db.InsertAppendA(VValue, _dtRow["conmemo"]);
            // The creation time comes from the database clock, not the client.
            m_db.InsertAppendN(VValue, "NOW()");
            m_db.InsertAppendN(VValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(VValue, _dtRow["data_updater"]);
            VValue.Append(")");
            DmlStat += VValue.ToString();

            // A result of zero rows is treated as failure, so true means at least one row was
            // inserted.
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

            DmlStat = "UPDATE consult SET ";

            // Only the memo and updater change on edit; ccode and condate stay as first saved.
            m_db.UpdateAppendA(SetColumns, _dtRow, "conmemo");
            m_db.UpdateAppendN(SetColumns, _dtRow, "data_updater");

            // The key is converted with GMod.ConvertToInt and written without quotes because code
            // is numeric.
            SetColumns.AppendFormat(" WHERE {0}={1}", KeyField, GMod.ConvertToInt(_dtRow[KeyField]));
            DmlStat += SetColumns.ToString();

            if (m_db.ExecuteNonQuery(DmlStat) <= 0)
                return false;

            return true;
        }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // The numeric delete helper takes the code string as it is. A failed or zero-row
            // delete shows the delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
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
            // A null code is turned into an empty literal so the query can still be built.
            string strSQL = string.Format("SELECT name FROM {0} WHERE code = {1}", TABLE_NAME, SqlLiteral(_db, _code ?? string.Empty));
            return _db.ExecuteScalar(strSQL, false);
        }
        /// <summary>
        /// Finds the note code for a customer on a given date; the scalar result is converted to an
        /// int.
        /// </summary>
        public int GetCode(int _ccode, string _date, Database _db)
        {
            // ccode is written as a plain number, while the date goes through SqlLiteral, and a
            // null date becomes an empty literal. The query runs on the _db argument rather than
            // on m_db.
            string strSQL = string.Format("SELECT code FROM {0} WHERE ccode = {1} AND condate={2}", TABLE_NAME, _ccode, SqlLiteral(_db, _date ?? string.Empty));
            return GMod.ConvertToInt(_db.ExecuteScalar(strSQL, false));
        }
        /// <summary>
        /// Wraps InsertAppendA around an empty builder so that a single value gets the same text
        /// formatting as inserted columns.
        /// </summary>
        private static string SqlLiteral(Database _db, object _value)
        {
            System.Text.StringBuilder literal = new System.Text.StringBuilder();
            _db.InsertAppendA(literal, _value);
            return literal.ToString();
        }
    }
}
