/*
 * Maintains the product package type table. It validates rows, builds insert, update and delete
 * statements through the shared Database helper, and supplies combo box data. Each successful
 * insert, update or delete sets a static changed flag shared by every instance, so the next call
 * to GetGridComboBoxItemsName throws away its static cached table and queries again. Code 0 is the
 * default entry: validation refuses to edit or delete it, and the combo box query lists it first.
 * New codes lie between CODE_MIN and CODE_MAX.
 */
using System.Data;
using System.Text;
using System.Windows;

using J3Main.Properties;

using MjLib.DB;

namespace J3Main.DbObject {
    internal class ProductPackageTypeTable : TableBase {
        private const string TABLE_NAME = "product_package_type";
        private const string CODE_FIELD = "code";
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;



        /// <summary>
        /// Code and name list cached across all instances. It is built on first use and rebuilt
        /// after any successful write.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        /// <summary>
        /// Set by InsertRow, UpdateRow and DeleteRow after a successful statement, and cleared when
        /// the cache is rebuilt.
        /// </summary>
        private static bool m_bComboItemsChanged = false;

        public ProductPackageTypeTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true) {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // If GetNewCode returns zero or less, the insert stops before any SQL is run.
            int intNewCode = GetNewCode(_dtRow, CODE_MAX, "");
            if (intNewCode <= 0) return false;

            StringBuilder query = new StringBuilder();
            // The values appended below must keep the same order as this column list. They go into
            // a separate builder that is joined to this prefix after the closing parenthesis.
            string strQuery = string.Format(
                "INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (",
                TableName);
            m_db.InsertAppendN(query, intNewCode);
            m_db.InsertAppendA(query, _dtRow["name"]);
            m_db.InsertAppendA(query, _dtRow["remarks"]);
            m_db.InsertAppendN(query, "NOW()");
            m_db.InsertAppendN(query, _dtRow["data_creator"]);
            m_db.InsertAppendN(query, _dtRow["data_updater"]);
            query.Append(")");
            strQuery += query.ToString();

            if (m_db.ExecuteNonQuery(strQuery) <= 0) return false;
            // The cache is marked stale only when at least one row was affected, so a failed write
            // keeps the cached list.
            m_bComboItemsChanged = true;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            StringBuilder query = new StringBuilder();
            string strQuery = string.Format("UPDATE {0} SET ", TableName);

            m_db.UpdateAppendA(query, _dtRow, "name");
            m_db.UpdateAppendA(query, _dtRow, "remarks");
            m_db.UpdateAppendN(query, _dtRow, "sortorder");
            m_db.UpdateAppendN(query, _dtRow, "data_updater");

            // The key value is written through its ToString text, so only the row with this code
            // is updated.
            query.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            strQuery += query.ToString();

            if (m_db.ExecuteNonQuery(strQuery) <= 0) return false;
            m_bComboItemsChanged = true;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false) {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            int intAffectRow = m_db.ExecuteDeleteN(TableName, KeyField, _code);
            if (intAffectRow <= 0) {
                // A delete that affects no rows shows a message here, while a failed insert or
                // update just returns false.
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            m_bComboItemsChanged = true;

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow) {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            if (!IsValidCaseRequired("상품타입명", "name", _dtRow)) return false;
            if (!IsValidCaseMaxLength("상품타입명", "name", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) return false;
            if (!IsValidCaseUniq("상품타입명", "name", _dtRow, false, true, _saveMode)) return false;

            // On add, the code is checked only when the row supplies one. An empty key is left for
            // InsertRow to fill from GetNewCode. For example, a supplied code of 10000 is outside
            // CODE_MIN..CODE_MAX and is rejected.
            if (_saveMode == SaveMode.ADDNEW) {
                if (_dtRow[KeyField] != System.DBNull.Value) {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) return false;
                }

            } else if (_saveMode == SaveMode.EDIT) {
                // The key is compared by its text as "0", so this catches the default entry
                // whether the row holds its code as a number or a string.
                if (_dtRow[KeyField].ToString().Equals("0")) {
                    // Unlike IsValidDelete, this path shows no message box. The reason is left in
                    // the LastInvalidErr properties for the caller.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }

        public override bool IsValidDelete(string _code) {
            if (!base.IsValidDelete(_code)) return false;

            // This is an exact string comparison, so only the text "0" is refused here.
            if (_code == "0") {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each row names a referencing table, the column in it that holds this code, and a
            // label, here checked against product_m.package_code.
            string[,] FOREIGNS = {
                {"product_m", "package_code", Resources.Str01433},
            };

            if (!IsOkForeignKeyChecks(_code, FOREIGNS)) return false;

            return true;
        }


        public override DataRow GetNewRow(DataTable _dtTable) {
            return base.GetNewRow(_dtTable);
        }

        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData() {
            Modules.FillComboBoxUtil.FillComboBoxData strReturn = new Modules.FillComboBoxUtil.FillComboBoxData();

            // The first half of the UNION selects only the default entry, with torder 0. The
            // second half selects all other codes, with torder 1. For code 3 named Box, the
            // display text is "[3] Box", and real_name keeps the bare name.
            string strSql = "SELECT 0 AS torder, code, sortorder, name as real_name, ";
            strSql += " CONCAT('[', code, '] ', name) AS name ";
            strSql += " FROM product_package_type ";
            strSql += " WHERE code = 0 UNION ALL ";
            strSql += " SELECT 1 AS torder, code, sortorder, name as real_name, ";
            strSql += " CONCAT('[', code, '] ', name) AS name ";
            strSql += " FROM product_package_type ";
            strSql += " WHERE code <> 0 ";
            // Column 1 is torder, so the default entry sorts ahead of every other row no matter
            // what its sortorder is.
            strSql += " ORDER BY 1, sortorder, code ";

            strReturn.FullSql = strSql;
            strReturn.ValueField = CODE_FIELD;
            strReturn.DisplayField = "name";

            return strReturn;
        }

        public static DataTable GetGridComboBoxItemsName(Database _db) {


            // The list is queried when nothing is cached yet or after a write. On a change the old
            // table is disposed and the flag reset before the new query runs.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged) {
                if (m_bComboItemsChanged) {
                    if (m_dtGridComboBoxItems != null) m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }

                StringBuilder query = new StringBuilder();
                query.Append("SELECT code, name FROM product_package_type");
                query.Append(" ORDER BY sortorder, code");

                m_dtGridComboBoxItems = _db.GetDataTable(query.ToString(), true, false);
            }
            return m_dtGridComboBoxItems;
        }

    }
}
