/*
 * Keeps a per-customer output product name in customer_x_product_pname, in rows keyed by ccode,
 * gcode and pcode. Every write, delete and lookup pins biztype to BIZTYPE_SALE, so rows of other
 * business types in the same table are never touched. SaveRow looks for the stored sale row and
 * hands off to InsertRow or UpdateRow, each of which validates before building SQL.
 * GetListByCustomer reads back one customer's non-empty names.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

using MjLib.DB;

namespace J3Main.DbObject
{
    internal class CustomerXProductPnameTable : TableBase
    {
        private const string TABLE_NAME = "customer_x_product_pname";
        private const string CODE_FIELD1 = "ccode";
        private const string CODE_FIELD2 = "gcode";
        private const string CODE_FIELD3 = "pcode";

        /// <summary>
        /// This is the fixed biztype value that this class writes and filters on.
        /// </summary>
        private const int BIZTYPE_SALE = 1;

        public CustomerXProductPnameTable(MjLib.DB.Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            DataType_String sql;
            StringBuilder fields;

            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) { return false; }

            // Only data_creator is written on insert, and data_updater is first set by UpdateRow.
            sql = string.Format("INSERT INTO {0} (ccode, gcode, pcode, biztype, out_pname,",
                                TABLE_NAME);
            sql += " data_created, data_creator) VALUES (";

            fields = new StringBuilder();

            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD3]);
            // biztype comes from the constant, not from the row.
            m_db.InsertAppendN(fields, BIZTYPE_SALE);
            m_db.InsertAppendA(fields, _dtRow["out_pname"]);

            m_db.InsertAppendN(fields, "NOW()");
            m_db.InsertAppendN(fields, _dtRow["data_creator"]);

            fields.Append(")");

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0) { return false; }

            // Only data_created is stamped locally before AcceptChanges, since the insert set no
            // updated time.
            _dtRow["data_created"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) { return false; }

            DataType_String sql;
            StringBuilder fields;

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            fields = new StringBuilder();

            m_db.UpdateAppendA(fields, _dtRow, "out_pname");
            // data_updated is set with the server's NOW() inside the statement, not from the row.
            m_db.UpdateAppendN(fields, "data_updated", "NOW()");
            m_db.UpdateAppendN(fields, _dtRow, "data_updater");

            // The row is matched on all three keys plus the sale biztype. Because the keys come
            // only from the row, this update cannot change any of them.
            fields.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5} AND biztype={6}",
                                KeyField, _dtRow[KeyField],
                                KeyField2, _dtRow[KeyField2],
                                KeyField3, _dtRow[KeyField3],
                                BIZTYPE_SALE);

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0) { return false; }

            return true;
        }

        public override bool DeleteRow(DataType_String _pkey1, DataType_String _pkey2, DataType_String _pkey3, bool _isCheckedValidity = false)     //ccode, gcode, pcode
        {
            if (!_isCheckedValidity && !IsValidDelete(_pkey1, _pkey2, _pkey3)) { return false; }

            // Key values are passed in ccode, gcode, pcode order and formatted into the statement
            // together with the sale biztype. Deleting zero rows returns false without a message.
            if (m_db.ExecuteNonQuery("DELETE FROM {0} WHERE ccode={1} AND gcode={2} AND pcode={3} AND biztype={4}", TableName, _pkey1, _pkey2, _pkey3, BIZTYPE_SALE.ToString()) <= 0) { return false; }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // ccode and pcode are required, while gcode is not checked here.
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00634, CODE_FIELD1, _dtRow)) { return false; }                   // 지점
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00081, CODE_FIELD3, _dtRow)) { return false; }                   // 제품

            return true;
        }

        public override bool IsValidDelete(string _ccode, string _gcode, string _pcode)
        {
            if (base.IsValidDelete(_ccode, _gcode, _pcode) == false) { return false; }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


        /// <summary>
        /// Works as an upsert: it inserts when no sale row exists for the three keys, otherwise it
        /// copies out_pname and data_updater onto the stored row and updates that row. Input checks
        /// run in both branches.
        /// </summary>
        public bool SaveRow(DataRow _dtRow)
        {
            // The lookup uses the three keys and the sale biztype.
            DataTable dtCurrent = m_db.GetDataTable(string.Format("SELECT * FROM {0} WHERE ccode = @ccode AND gcode = @gcode AND pcode = @pcode AND biztype = @biztype", TABLE_NAME),
                                                    new DbParameter[] { m_db.CreateDbParameter("@ccode", _dtRow[CODE_FIELD1]),
                                                                        m_db.CreateDbParameter("@gcode", _dtRow[CODE_FIELD2]),
                                                                        m_db.CreateDbParameter("@pcode", _dtRow[CODE_FIELD3]),
                                                                        m_db.CreateDbParameter("@biztype", BIZTYPE_SALE) });
            // A null result and an empty result both lead to an insert.
            if (dtCurrent == null || dtCurrent.Rows.Count == 0) { return InsertRow(_dtRow); }
            else
            {
                // The keys for the update come from the stored row, and only the two copied
                // columns come from the caller's row. On this path, the caller's row is not
                // accepted.
                DataRow dtTarget = dtCurrent.Rows[0];

                dtTarget["out_pname"] = _dtRow["out_pname"];
                dtTarget["data_updater"] = _dtRow["data_updater"];

                return UpdateRow(dtTarget);
            }
        }

        public DataTable GetListByCustomer(int _ccode)
        {
            // _ccode is an int, so only a number is interpolated. The out_pname <> '' test drops
            // empty names and, under SQL comparison rules, also rows whose out_pname is NULL.
            DataType_String sql = " SELECT gcode, pcode, out_pname" +
                                $"  FROM {TABLE_NAME}" +
                                $" WHERE ccode = {_ccode} AND biztype = {BIZTYPE_SALE}" +
                                  " AND out_pname <> ''";
            return m_db.GetDataTable(sql);
        }


    }
}
