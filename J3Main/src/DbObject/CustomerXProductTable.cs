/*
 * Links customers to products per business type in customer_x_product, where each row is the
 * ccode, pcode and biztype triple plus creation data. InsertRow validates unless told the row is
 * already checked. It then always runs IsValidInsertCheck, so an existing triple makes it return
 * false before any insert. UpdateRow sets the three key columns on the row matched by the row's
 * key values. DeleteRow removes a row by the three keys.
 */
using System;
using System.Data;
using System.Text;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

namespace J3Main.DbObject
{
    internal class CustomerXProductTable : TableBase
    {
        private const string TABLE_NAME = "customer_x_product";
        private const string CODE_FIELD1 = "ccode";
        private const string CODE_FIELD2 = "pcode";
        private const string CODE_FIELD3 = "biztype";

        public CustomerXProductTable(MjLib.DB.Database _db)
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

            // 거래처상품 중복 체크
            if (IsValidInsertCheck(_dtRow) == false)
            {
                // A duplicate triple ends the insert quietly: no message is shown, and
                // LastInvalidErr is not set on this path.
                return false;
            }

            // Only the keys and creation columns are inserted, so there is no generated id to read
            // back.
            sql = string.Format("INSERT INTO {0} (ccode, pcode, biztype,", TABLE_NAME);
            sql += " data_created, data_creator) VALUES (";

            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(fields, _dtRow[CODE_FIELD3]);

            m_db.InsertAppendN(fields, "NOW()");
            m_db.InsertAppendN(fields, _dtRow["data_creator"]);

            fields.Append(")");

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // data_created is stamped with the client time before AcceptChanges marks the row
            // Unchanged.
            DateTime tm = DateTime.Now;
            _dtRow["data_created"] = tm;

            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    return false;
                }
            }

            string sql;

            StringBuilder fields = new StringBuilder();

            sql = "UPDATE customer_x_product SET ";    // 고객사제품 목록

            m_db.UpdateAppendN(fields, _dtRow, CODE_FIELD1);
            m_db.UpdateAppendA(fields, _dtRow, CODE_FIELD2);
            m_db.UpdateAppendA(fields, _dtRow, CODE_FIELD3);

            // The match uses the row's three key values, and no matching row returns false.
            fields.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5}",
                                    KeyField, _dtRow[KeyField],
                                    KeyField2, _dtRow[KeyField2],
                                    KeyField3, _dtRow[KeyField3]);

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool DeleteRow(DataType_String _pkey1, DataType_String _pkey2, DataType_String _pkey3, bool _isCheckedValidity = false)     //ccode, pcode, biztype
        {
            int ret;

            // Keys are formatted in ccode, pcode, biztype order. A delete of no rows returns false
            // with no message.
            ret = m_db.ExecuteNonQuery("DELETE FROM {0} WHERE ccode={1} AND pcode={2} AND biztype={3}", TableName, _pkey1, _pkey2, _pkey3);    //"customer_x_product"
            if (ret <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // All three keys are required, biztype included.
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00634, CODE_FIELD1, _dtRow)) { return false; }                   // 지점
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str00081, CODE_FIELD2, _dtRow)) { return false; }                   // 제품
            if (!IsValidCaseRequired(J3Main.Properties.Resources.Str01037, CODE_FIELD3, _dtRow)) { return false; }                   // 비지니스유형

            return true;
        }

        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (base.IsValidDelete(_nidx, _pcode) == false) { return false; }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


        /// <summary>
        /// Returns false when a row with the same three keys already exists, and a key that fails
        /// to parse becomes 0 in the query. Example: ccode "12", pcode "345" and biztype "1" give
        /// WHERE a.ccode = 12 AND a.pcode = 345 AND a.biztype = 1.
        /// </summary>
        private bool IsValidInsertCheck(DataRow _dtRow)
        {
            DataTable dt;
            DataType_Integer ccode, pcode, biztype;
            long.TryParse(_dtRow[CODE_FIELD1].ToString(), out ccode);
            long.TryParse(_dtRow[CODE_FIELD2].ToString(), out pcode);
            long.TryParse(_dtRow[CODE_FIELD3].ToString(), out biztype);

            DataType_String sql = string.Empty;
            sql = " SELECT * ";
            sql += $" FROM {TABLE_NAME} AS a ";
            sql += " WHERE a.ccode = " + ccode.ToString();
            sql += " AND a.pcode = " + pcode.ToString();
            sql += " AND a.biztype = " + biztype.ToString();

            dt = GVar.Db.GetDataTable(sql);
            // A null result counts as no duplicate, so the insert goes ahead.
            if (dt != null && dt.Rows.Count > 0)
            {
                return false;
            }

            return true;
        }



    }
}
