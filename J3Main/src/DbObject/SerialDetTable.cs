/*
 * Writes detail rows of serial_d_new, keyed by midx and seq. InsertRow computes the next seq for
 * the row's midx, stores it in the row, then validates and inserts. UpdateRow rewrites the non-key
 * columns for that midx and seq pair, and DeleteRow removes by both parts.
 */
using MjLib.DB;
using System;
using System.Windows;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    internal class SerialDetTable : TableBase
    {
        private const string TABLE_NAME = "serial_d_new";
        private const string CODE_FIELD1 = "midx", CODE_FIELD2 = "seq";

        public SerialDetTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, pKeyAutoInc: true, _code2Field: CODE_FIELD2, bCode2AutoInc: true)
        {

        }

        /// <summary>
        /// Returns one more than the highest seq under the row's midx, or 1 when there is none; for
        /// example, seqs 1, 2 and 5 give 6. midx is placed into the SQL as its text form.
        /// </summary>
        public int GetMaxCode(DataRow _dtRow)
        {
            string sqlQuery = string.Empty;

            sqlQuery = "SELECT";
            sqlQuery += " IFNULL(MAX(a.seq), 0) + 1 AS maxseq";
            
            sqlQuery += " FROM serial_d_new AS a";
            sqlQuery += " WHERE";
            sqlQuery += " a.midx = " + _dtRow[CODE_FIELD1].ToString();

            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sqlQuery, false));
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();

            // seq is assigned before validation, so validation sees the final key. AcceptChanges
            // runs before the insert, so the row's change state is already cleared whatever the
            // insert's outcome.
            _dtRow[CODE_FIELD2] = GetMaxCode(_dtRow);
            _dtRow.AcceptChanges();

            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;


            // data_updater and data_updated are not written for this table.
            sqlQuery = "INSERT INTO serial_d_new (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES (";

            m_db.InsertAppendN(sbColumns, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbColumns, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbColumns, _dtRow["ocode"]);
            m_db.InsertAppendN(sbColumns, _dtRow["scode"]);
            m_db.InsertAppendN(sbColumns, _dtRow["slip_type"]);
            m_db.InsertAppendN(sbColumns, _dtRow["slip_midx"]);
            m_db.InsertAppendN(sbColumns, _dtRow["slip_seq"]);
            m_db.InsertAppendN(sbColumns, "NOW()");
            m_db.InsertAppendN(sbColumns, _dtRow["data_creator"]);
            sbColumns.Append(")");

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            // Only data_created is refreshed locally after a successful insert.
            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_created"] = nowDateTime;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;


            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();

            sqlQuery = "UPDATE serial_d_new SET ";
            m_db.UpdateAppendN(sbColumns, _dtRow, "ocode");
            m_db.UpdateAppendN(sbColumns, _dtRow, "scode");
            m_db.UpdateAppendN(sbColumns, _dtRow, "slip_type");
            m_db.UpdateAppendN(sbColumns, _dtRow, "slip_midx");
            m_db.UpdateAppendN(sbColumns, _dtRow, "slip_seq");
            // The key columns are not in the SET list, so an update never changes midx or seq.
            sbColumns.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _dtRow[CODE_FIELD2]);

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;
            return true;
        }

        public override bool DeleteRow(string _midx, string _seq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_midx, _seq)) return false;
            // Both key parts must match; when no row is deleted, the failure message is shown.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _midx, KeyField2, _seq) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            return true;
        }

        public override bool IsValidDelete(string _midx, string _seq)
        {
            if (!base.IsValidDelete(_midx, _seq)) return false;
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
