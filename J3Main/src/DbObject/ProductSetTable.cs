/*
 * Writes product set rows, each linking a parent product code to a child product code with a
 * sequence number and quantity. Both code fields are handed to the base class with their flags.
 * Insert and delete validate first unless the caller says this was already done. Insert builds one
 * INSERT from the row's values, and delete removes rows by KeyField and reports failure with a
 * message box.
 */
using System.Data;
using System.Text;
using System.Windows;

using J3Main.Properties;
using J3Main.Modules;

using MjLib.DB;

namespace J3Main.DbObject{
    internal class ProductSetTable : TableBase {
        private const string TABLE_NAME = "product_set";
        private const string CODE_FIELD1 = "child_pcode";
        private const string CODE_FIELD2 = "parent_pcode";
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        public ProductSetTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true) {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            string strQuery;

            StringBuilder query = new StringBuilder();

            // parent_pcode comes first in the column list, so the value for CODE_FIELD2 is
            // appended before CODE_FIELD1, the reverse of the constant numbering.
            strQuery = "INSERT INTO product_set (parent_pcode, child_pcode, child_seq, child_qty, data_created, data_creator, data_updater ) VALUES (";
            m_db.InsertAppendN(query, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(query, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(query, _dtRow["child_seq"]);
            m_db.InsertAppendN(query, _dtRow["child_qty"]);
            m_db.InsertAppendN(query, "NOW()");
            m_db.InsertAppendN(query, _dtRow["data_creator"]);
            m_db.InsertAppendN(query, _dtRow["data_updater"]);
            query.Append(")");
            strQuery += query.ToString();

            // When no row is affected, false is returned without a message, unlike DeleteRow.
            if (m_db.ExecuteNonQuery(strQuery) <= 0) return false;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            // The row is matched on KeyField alone, using the single code given.
            int intAffectRow = m_db.ExecuteDeleteN(TableName, KeyField, _code);
            if (intAffectRow <= 0) {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            // After the base checks pass, the row is accepted only when its name column passes the
            // required check.
            if (!IsValidCaseRequired(Resources.Str00078, "name", _dtRow)) return false;

            return true;
        }

        public override bool IsValidDelete(string _code) {
            if (!base.IsValidDelete(_code)) return false;

            return true;
        }


        /// <summary>
        /// No table-specific defaults are set, so the new row is whatever the base class creates.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable) {
            return base.GetNewRow(_dtTable);
        }
    }
}
