/*
 * Writes rows of makeordlist_w, keyed by the triple midx, seq and pcode, and keeps the in-memory
 * DataRow in step after each successful statement. InsertRow and UpdateRow_New store an ord_ccode
 * of "0" as NULL, set the row's timestamps locally and call AcceptChanges so the row reads as
 * unchanged. Edits go through UpdateRow_New, which takes the old pcode separately because pcode
 * itself is rewritten. GetNewRow_Each builds a row with zero and empty-string defaults and adds it
 * to the table at once.
 */
using MjLib.DB;
using System;
using System.Windows;
using System.Data;
using System.Text;
using System.Linq;

namespace J3Main.DbObject
{
    internal class MakeOrdListWetTable : TableBase
    {
        private const string TABLE_NAME = "makeordlist_w";
        private const string CODE_FIELD1 = "midx", CODE_FIELD2 = "seq", CODE_FIELD3 = "pcode";

        public MakeOrdListWetTable(Database _db) 
            : base(_db, TABLE_NAME, CODE_FIELD1, pKeyAutoInc: true, _code2Field: CODE_FIELD2, bCode2AutoInc: true, _code3Field: CODE_FIELD3, bCode3AutoInc: true)
        {

        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;
            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();
            // All three key parts come from the row as given; none is generated here.
            sqlQuery = "INSERT INTO makeordlist_w (midx, seq, pcode, ord_ccode, qty, makeyn, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sbColumns, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbColumns, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbColumns, _dtRow[CODE_FIELD3]);

            // A zero ord_ccode, compared as text, is written as SQL NULL instead of 0.
            if(_dtRow["ord_ccode"].ToString()!="0")
            {
                m_db.InsertAppendN(sbColumns, _dtRow["ord_ccode"]);
            }
            else
            {
                m_db.InsertAppendN(sbColumns, null);
            }
                
            m_db.InsertAppendN(sbColumns, _dtRow["qty"]);
            m_db.InsertAppendN(sbColumns, _dtRow["makeyn"]);
            m_db.InsertAppendN(sbColumns, "NOW()");
            m_db.InsertAppendN(sbColumns, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColumns, _dtRow["data_updater"]);
            sbColumns.Append(")");

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            // Timestamps come from the client clock, not from the database's NOW().
            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_created"] = nowDateTime;
            _dtRow["data_updated"] = nowDateTime;
            // Marks the row unchanged so it is no longer seen as a pending insert.
            _dtRow.AcceptChanges();

            return true;
        }
        /// <summary>
        /// _iPcode is the pcode the row had before editing. For example, changing pcode 10 to 12
        /// emits SET pcode=12 with WHERE pcode=10, so the original row is still found.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;
            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();
            sqlQuery = "UPDATE makeordlist_w SET ";
            if(_dtRow["ord_ccode"].ToString()!="0")
            {
                m_db.UpdateAppendN(sbColumns, _dtRow, "ord_ccode");
            }
            else
            {
                // The zero ord_ccode rule from InsertRow also applies on update.
                m_db.UpdateAppendN(sbColumns, "ord_ccode", null);
            }
            m_db.UpdateAppendN(sbColumns, _dtRow, CODE_FIELD3);
            m_db.UpdateAppendN(sbColumns, _dtRow, "qty");
            m_db.UpdateAppendN(sbColumns, _dtRow, "makeyn");
            m_db.UpdateAppendN(sbColumns, _dtRow, "data_updater");
            sbColumns.AppendFormat(" WHERE {0}={1} and {2}={3} and {4}={5}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _dtRow[CODE_FIELD2], CODE_FIELD3, _iPcode);

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {


            return true;
        }

        public override bool DeleteRow(string _midx, string _seq, string _pcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_midx, _seq, _pcode)) return false;
            // All three key parts must match; when nothing is deleted, a message is shown and
            // false is returned.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _midx, KeyField2, _seq, KeyField3, _pcode) <= 0)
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

        public override bool IsValidDelete(string _midx, string _seq, string _pcode)
        {
            if (!base.IsValidDelete(_midx, _seq, _pcode)) return false;
            
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        public DataRow GetNewRow_Each(DataTable _dtTable)
        {
            DataRow newRow = _dtTable.NewRow();
            // bool and double columns also get 0 alongside the integer types; decimal, DateTime
            // and any other types keep the column's default value.
            var intTypes = new Type[] { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            var strType = typeof(string);
            foreach (DataColumn column in _dtTable.Columns)
            {
                if (intTypes.Contains(column.DataType))
                {
                    newRow[column.ColumnName] = 0;
                }
                else if (column.DataType == strType)
                {
                    newRow[column.ColumnName] = string.Empty;
                }
            }
            // Unlike NewRow alone, the row is added to the table here, so it is already in Rows
            // when returned.
            _dtTable.Rows.Add(newRow);
            return newRow;
        }
    }
}
