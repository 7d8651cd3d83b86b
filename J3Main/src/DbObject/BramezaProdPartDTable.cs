/*
 * Stores rows of brameza_prod_part_d, each keyed by the three columns code, seq and pcode and
 * holding a quantity. InsertRow validates unless told the row is already checked, sends every
 * value including the three caller-supplied keys, then stamps the DataRow locally and accepts its
 * changes. UpdateRow_New rewrites pcode and qty for a row found by its old pcode. DeleteRow
 * removes one row by all three keys after validation. IsValidInput and IsValidDelete add nothing
 * beyond the base checks.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

namespace J3Main.DbObject
{
    internal class BramezaProdPartDTable : TableBase
    {
        private const string TABLE_NAME = "brameza_prod_part_d";
        private const string CODE_FIELD1 = "code";
        private const string CODE_FIELD2 = "seq";
        private const string CODE_FIELD3 = "pcode";

        public BramezaProdPartDTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            DataType_String sql;

            StringBuilder fields = new StringBuilder();

            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }

            // All three keys come from the row, so no generated id is read back afterwards.
            sql = "INSERT INTO brameza_prod_part_d (code, seq, pcode, qty, data_created, data_creator, data_updater) VALUES (";

            // Every value, qty included, goes through InsertAppendN, in the same order as the
            // column list.
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD3]);

            m_db.InsertAppendN(fields, _dtRow["qty"]);

            m_db.InsertAppendN(fields, "NOW()");
            m_db.InsertAppendN(fields, _dtRow["data_creator"]);
            m_db.InsertAppendN(fields, _dtRow["data_updater"]);

            fields.Append(")");

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            DateTime tm = DateTime.Now;
            _dtRow["data_created"] = tm;
            _dtRow["data_updated"] = tm;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// pcode is part of the key and can itself change, so the stored row is located by _iPcode,
        /// its old pcode, while SET writes the new pcode from the row. Example: moving code 7, seq
        /// 2 from pcode 10 to 12 is called with _iPcode 10 and a row pcode of 12. That gives SET
        /// pcode=12, ... WHERE code=7 and seq=2 and pcode=10.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    return false;
                }
            }

            DataType_String sql;

            StringBuilder fields = new StringBuilder();

            sql = "UPDATE brameza_prod_part_d SET ";

            m_db.UpdateAppendN(fields, _dtRow, CODE_FIELD3);
            m_db.UpdateAppendN(fields, _dtRow, "qty");
            m_db.UpdateAppendN(fields, _dtRow, "data_updater");

            fields.AppendFormat(" WHERE {0}={1} and {2}={3} and {4}={5}",
                                    CODE_FIELD1, _dtRow[CODE_FIELD1],
                                    CODE_FIELD2, _dtRow[CODE_FIELD2],
                                    CODE_FIELD3, _iPcode );

            sql += fields.ToString();

            // No matching row, for example a wrong _iPcode, returns false and leaves the DataRow's
            // state as it was.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // Only data_updated is stamped locally, with the client clock, before AcceptChanges
            // clears the pending edit.
            _dtRow["data_updated"] = DateTime.Now;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        public override bool DeleteRow(DataType_String _midx, DataType_String _seq, DataType_String _pcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_midx, _seq, _pcode) == false)
                {
                    return false;
                }
            }

            // The parameters pair with KeyField, KeyField2 and KeyField3 in order, so callers pass
            // code, seq and pcode. A delete that removes no row shows the failure message.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _midx, KeyField2 , _seq, KeyField3, _pcode) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false) { return false; }            

            return true;
        }

        public override bool IsValidDelete(string _midx, string _seq, string _pcode)
        {
            if (base.IsValidDelete(_midx, _seq, _pcode) == false) { return false; }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

    }
}
