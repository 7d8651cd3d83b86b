/*
 * Saves, edits and deletes brameza_invoice rows, each holding a delivery_type and an
 * invoice_barcode, from a DataRow. Every write first runs IsValidInput or IsValidDelete unless the
 * caller says validation already ran. It then builds SQL from the row's columns with the Database
 * append helpers. After an insert, the generated key and local timestamps are written back into
 * the row and it is marked unchanged.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;
using System;
using System.Data;
using System.Runtime.Caching;
using System.Text;

namespace J3Main.DbObject
{
    class BramezaInvoiceTable : TableBase
    {
        public const string BASE_TABLE = "brameza_invoice";
        public const string BASE_TABLE_PK = "code";
        /// <summary>
        /// The key column is code, and the base class gets it together with the table name.
        /// </summary>
        public BramezaInvoiceTable(Database _db) : base(_db, BASE_TABLE, BASE_TABLE_PK, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing _isCheckedValidity true skips validation for callers that have already run
            // it.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;


            string sql = string.Empty;
            StringBuilder sbValues = new StringBuilder();

            
            sql = string.Format
            (
                "INSERT INTO {0} (delivery_type, invoice_barcode, deleteyn, data_created, data_creator, data_updater) VALUES (",
                BASE_TABLE
            );

           m_db.InsertAppendA(sbValues, _dtRow["delivery_type"]);
           m_db.InsertAppendA(sbValues, _dtRow["invoice_barcode"]);
           // deleteyn, data_creator and data_updater are read from the row, so the caller must
           // fill them before saving.
           m_db.InsertAppendN(sbValues, _dtRow["deleteyn"]);
           m_db.InsertAppendN(sbValues, "NOW()");
           m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
           m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");
            sql += sbValues.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // insert 성공했으면 방금 insert한 idx를 취득하여 dtRow에 셋팅.
            int newIdx = m_db.GetLastInsertID();
            // The key that the database generated is copied into the row so later updates and
            // deletes can find it.
            _dtRow[KeyField] = newIdx;

            // Both timestamps are set from the local clock, not from the server's NOW() used in
            // the insert.
            System.DateTime now = System.DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql = string.Empty;
            StringBuilder sbValues = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", BASE_TABLE);

            m_db.UpdateAppendA(sbValues, _dtRow, "delivery_type");
            m_db.UpdateAppendA(sbValues, _dtRow, "invoice_barcode");
            m_db.UpdateAppendN(sbValues, _dtRow, "deleteyn");
            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            // The WHERE clause takes the code straight from the row, so the row must hold the key
            // from an earlier insert or load.
            sbValues.AppendFormat(" WHERE {0}={1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);
            sql += sbValues.ToString();

            // Unlike the insert, a successful update leaves the row's change state as it was.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // A delete that removes no row shows a message box and returns false.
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

            // Both text columns are capped at 225 characters, and the barcode is also required.
            // Length is checked before presence.
            if (!IsValidCaseMaxLength("택배사", "delivery_type", _dtRow, 225))
                return false;
            if (!IsValidCaseMaxLength("송장번호", "invoice_barcode", _dtRow, 225))
                return false;
            if (!IsValidCaseRequired("송장번호", "invoice_barcode", _dtRow))
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;
            // A null code is rejected with a selection prompt after the base checks have run.
            if(_code == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
