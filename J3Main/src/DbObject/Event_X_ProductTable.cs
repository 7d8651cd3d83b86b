/*
 * Maintains event_x_product, which links an event nidx to a product pcode with a price; the caller
 * supplies both keys. When the AddonAllalor setting is on, a second price column, price_no, is
 * also written. The column list and the value list are switched by that same flag so their counts
 * match. Updates take the product's previous pcode as a separate argument, because the row's pcode
 * may itself be the value being changed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using MjLib.DB;
using System.Windows;
using MjLib;
using System.Security;

namespace J3Main.DbObject
{
    class Event_X_ProductTable : TableBase
    {
        private const string TABLE_NAME = "event_x_product";
        private const string CODE_FIELD1 = "nidx";
        private const string CODE_FIELD2 = "pcode";

        public Event_X_ProductTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {

        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Both keys come from the row, so nothing has to be read back after the insert.
            sSql = "INSERT INTO " + TABLE_NAME + " (nidx, pcode, price";

            // This check and the matching one before the values must agree, or the INSERT would
            // list more columns than values.
            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql = sSql + " , price_no";
            }
            sSql = sSql + " , data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbValues, _dtRow["price"]);
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendN(sbValues, _dtRow["price_no"]);
            }
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            DateTime curTime = DateTime.Now;
            _dtRow["data_created"] = curTime;
            _dtRow["data_updated"] = curTime;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = "UPDATE " + TABLE_NAME + " SET ";

            // pcode is in the SET list, so an update can move the link to a different product.
            m_db.UpdateAppendN(sbValues, _dtRow, CODE_FIELD2);
            m_db.UpdateAppendN(sbValues, _dtRow, "price");
            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "price_no");
            }

            // The WHERE uses _iPcode, the pcode before the edit. For example, changing product 100
            // to 200 gives SET pcode=200 ... WHERE nidx=n and pcode=100.
            sbValues.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _iPcode);

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public bool UpdateRow_Allalor_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            // Works like UpdateRow_New, except that a price of -1 leaves that column unchanged.
            // price_no is handled whatever the AddonAllalor setting is.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = "UPDATE " + TABLE_NAME + " SET ";

            m_db.UpdateAppendN(sbValues, _dtRow, CODE_FIELD2);

            // The test compares text, so only a value that prints exactly as -1 is skipped. For
            // example, price -1 with price_no 5000 updates only price_no.
            if (_dtRow["price"].ToString() != "-1")
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "price");
            }

            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            // The row must have a price_no column here, because the DataRow indexer throws for an
            // unknown column name.
            if (_dtRow["price_no"].ToString() != "-1")
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "price_no");
            }

            sbValues.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _iPcode);

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool DeleteRow(string _nidx, string _pcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_nidx, _pcode))
                return false;

            // Deletes by both keys; if no row is affected, the failure message is shown.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _nidx, KeyField2, _pcode) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Only pcode is required; price and price_no are not checked.
            if (!IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow))
                return false;

            return true;
        }

        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (!base.IsValidDelete(_nidx, _pcode))
                return false;


            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
