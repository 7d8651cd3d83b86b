/*
 * Stores remarks rows for product and customer pairs in customer_x_product_bigo, each row
 * identified by the generated nidx. InsertRow writes pcode, ccode and remarks and copies the new
 * nidx back into the DataRow. UpdateRow rewrites only remarks and updater by nidx, and DeleteRow
 * removes one row by a numeric nidx. IsValidInput limits remarks to 500 characters, and
 * IsValidDelete accepts every code.
 */
using System.Data;
using System.Text;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

namespace J3Main.DbObject
{
    internal class CustomerXProductBigoTable : TableBase
    {
        private const string BASE_TABLE = "customer_x_product_bigo";
        private const string BASE_TABLE_PK = "nidx";

        public CustomerXProductBigoTable(MjLib.DB.Database _db)
            : base(_db, BASE_TABLE, BASE_TABLE_PK, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder fields = new StringBuilder();

            string sql = string.Empty;
            sql = string.Format("INSERT INTO {0} (pcode, ccode, remarks, data_created, data_creator, data_updater) VALUES (", BASE_TABLE);

            m_db.InsertAppendN(fields, _dtRow["pcode"]);
            m_db.InsertAppendN(fields, _dtRow["ccode"]);
            m_db.InsertAppendA(fields, _dtRow["remarks"]);
            m_db.InsertAppendN(fields, "NOW()");
            m_db.InsertAppendN(fields, _dtRow["data_creator"]);
            m_db.InsertAppendN(fields, _dtRow["data_updater"]);

            fields.Append(")");

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // The generated nidx is written into the row's key, so a later UpdateRow can find the
            // row by nidx.
            DataType_Integer LastId = m_db.GetLastInsertID();
            _dtRow[KeyField] = LastId;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder fields = new StringBuilder();

            string sql = string.Empty;
            sql = string.Format("UPDATE {0} SET ", BASE_TABLE);

            m_db.UpdateAppendA(fields, _dtRow, "remarks");
            m_db.UpdateAppendN(fields, _dtRow, "data_updater");

            // The WHERE clause uses the row's nidx, and no match returns false.
            fields.AppendFormat(" WHERE {0} = {1}", BASE_TABLE_PK, _dtRow[BASE_TABLE_PK]);

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool DeleteRow(DataType_String _code, bool _isCheckedValidity = false)
        {
            DataType_Integer nidx;
            // A code that is not a whole number, such as "12a", returns false before any SQL runs.
            // A code of "12" deletes nidx 12.
            if (!long.TryParse(_code, out nidx)) { return false; }

            string sql = string.Format("DELETE FROM {0} WHERE {1} = {2}", BASE_TABLE, BASE_TABLE_PK, nidx);

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dr = base.GetNewRow(_dtTable);

            // New rows start with an empty remarks string rather than DBNull.
            dr["remarks"] = string.Empty;

            return dr;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            // Remarks may hold up to 500 characters, a wider limit than the other remarks checks
            // shown here.
            if (!IsValidCaseMaxLength(J3Main.Properties.Resources.Str00126, "remarks", _dtRow, 500)) { return false; }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            return true;
        }
    }
}
