/*
 * Builds and runs the INSERT, UPDATE and DELETE statements for BOM supplier link rows, keyed by
 * bomtype, pcode and seq, against one of two tables chosen once in the constructor. InsertRow and
 * UpdateRow validate through the base unless the caller says validity was already checked, then
 * write ord_ccode and mft_code. Deletion goes through DeleteRow_Bom with typed key values and
 * shows a message box on failure. IsValidInput and GetNewRow defer to the base, and IsValidDelete
 * approves everything.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// BOM supplier links with a three-part key; the mode selects the table by its position in
    /// TABLE_NAMES, so BomMode values must match that order.
    /// </summary>
    class BomListLinkTable : TableBase
    {
        /// <summary>
        /// A BomMode whose int value is outside 0..1 makes the constructor throw
        /// IndexOutOfRangeException before any SQL is built.
        /// </summary>
        private static string[] TABLE_NAMES = { "bomlist_link", "bomlist_yeo_link" };

        private readonly string TABLE_NAME;
        private const string CODE_FIELD1 = "bomtype";
        private const string CODE_FIELD2 = "pcode";
        private const string CODE_FIELD3 = "seq";

        private BomMode m_BomMode;

        public BomListLinkTable(Database _db, BomMode _BomMode) :
            base(_db, TABLE_NAMES[(int)_BomMode], CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
            m_BomMode = _BomMode;

            // The same array entry the base received is kept here, so the SQL written by InsertRow
            // and UpdateRow names the table chosen for this mode.
            TABLE_NAME = TABLE_NAMES[(int)m_BomMode]; 
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true for _isCheckedValidity skips validation, for callers that already ran
            // IsValidInput on this row.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string sql;
            StringBuilder sbValues = new StringBuilder();

            // The eight column names must stay in the same order as the appends below.
            sql = string.Format("INSERT INTO {0} (bomtype, pcode, seq, ord_ccode, mft_code, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD3]);
            // An ord_ccode of 0 is stored as NULL, the same rule UpdateRow applies.
            if (_dtRow["ord_ccode"].ToString() != "0")
            {
                m_db.InsertAppendN(sbValues, _dtRow["ord_ccode"]);
            }
            else
            {
                m_db.InsertAppendN(sbValues, null);
            }
            m_db.InsertAppendN(sbValues, _dtRow["mft_code"]);
            m_db.InsertAppendN(sbValues, "NOW()");
            // Creator and updater come from the row here, while UpdateRow takes the updater from
            // the logged-in user.
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");
            sql += sbValues.ToString();
            // Zero affected rows counts as failure, unlike DeleteRow_Bom, which only fails on a
            // negative result.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sql;
            StringBuilder sbValues = new StringBuilder();

            // Only ord_ccode, mft_code and data_updater are set; the key columns are never changed
            // by an update.
            sql = "UPDATE " + TABLE_NAME + " SET ";

            if (_dtRow["ord_ccode"].ToString() != "0")
            {
                m_db.UpdateAppendN(sbValues, _dtRow, "ord_ccode");
            }
            else
            {
                m_db.UpdateAppendN(sbValues, "ord_ccode", null);
            }            
            m_db.UpdateAppendN(sbValues, _dtRow, "mft_code");
            m_db.UpdateAppendN(sbValues, "data_updater", GVar.LoginUser.UserCode);

            // The WHERE clause reads the row's current key values and puts them in unquoted, so
            // all three must be numeric, e.g. 1, 100 and 2 give three equality tests joined by
            // and.
            sbValues.AppendFormat(" WHERE {0} = {1} and {2} = {3} and {4} = {5}",
                KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2], KeyField3, _dtRow[KeyField3]);
            sql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// This always reports success without deleting; deletes go through DeleteRow_Bom.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// When _iseq is omitted it is 0, so only the seq 0 link is removed, not every seq for that
        /// product.
        /// </summary>
        public bool DeleteRow_Bom(int _bomtype, string _pcode, int _iseq = 0)
        {
            string sql = string.Empty;

            long pcodeValue;
            // pcode is parsed to a number before being put into the SQL, so non-numeric input
            // stops here with a failure message.
            if (!long.TryParse(_pcode, out pcodeValue))
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            sql = "DELETE FROM " + TableName;
            sql += " WHERE";
            sql = sql + " " + KeyField + " = " + _bomtype;
            sql = sql + " AND " + KeyField2 + " = " + pcodeValue;
            sql = sql + " AND " + KeyField3 + " = " + _iseq;
            // Only a negative result counts as failure; deleting zero rows still returns true.
            if (m_db.ExecuteNonQuery(sql) < 0)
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

            return true;
        }

        /// <summary>
        /// No base check runs here, so every delete request is approved.
        /// </summary>
        public override bool IsValidDelete(string _bomtype, string _pcode, string _pscode)
        {
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


    }
}
