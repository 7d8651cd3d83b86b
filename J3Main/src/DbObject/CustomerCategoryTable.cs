/*
 * Manages rows of the customer_category table and its lookup lists: inserting, updating and
 * deleting categories, validating input before each write, and building combo-box sources for
 * forms and grids. Each successful insert, update or delete sets a static flag that
 * GetGridComboBoxItemsName checks, so the next call drops every cached grid list and reloads from
 * the database. Writes check their row first unless the caller passes _isCheckedValidity as true,
 * so a caller that has already validated skips the second check. Code 0 is treated as default data
 * that can be neither edited nor deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using J3Main.Modules;
using MjLib.DB;
using J3Main.Properties;
using System.Windows;
using System.Text;

namespace J3Main.DbObject
{
    class CustomerCategoryTable : TableBase
    {
        private const string TABLE_NAME = "customer_category";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Codes a user supplies on insert must fall in 1 to 9999; CODE_MAX also caps GetNewCode.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        /// <summary>
        /// Static, so all instances share the cache. It is keyed by category level (0, 1 or 2) and
        /// holds one DataTable per level.
        /// </summary>
        private static Dictionary<int, DataTable> m_dtGridComboBoxItems = new Dictionary<int, DataTable>();
        /// <summary>
        /// A single flag for every level: any write here invalidates all cached levels at once, not
        /// just level 0.
        /// </summary>
        private static bool m_bComboItemsChanged = false;

        public CustomerCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            // A result of zero or less means no code could be produced, and nothing is written.
            int newCode = GetNewCode(_dtRow, CODE_MAX);
            if (newCode <= 0) return false;

            // The new row goes to the end of the display order via the next "sort" value for this
            // table.
            int newSeq = m_db.GetNextSeq(this.TableName, "sort");
            if (newSeq <= 0) return false;

            StringBuilder arg = new StringBuilder();
            StringBuilder sb = new StringBuilder(string.Format("INSERT INTO {0} (code, name, remarks, sort, data_created, data_creator, data_updater) VALUES (", TableName));

            // The values must follow the column list above one for one: seven columns, seven
            // values. NOW() goes through the N variant so it reaches SQL as a function call.
            m_db.InsertAppendN(arg, newCode);
            m_db.InsertAppendA(arg, _dtRow["name"]);
            m_db.InsertAppendA(arg, _dtRow["remarks"]);
            m_db.InsertAppendN(arg, newSeq);
            m_db.InsertAppendN(arg, "NOW()");
            m_db.InsertAppendN(arg, _dtRow["data_creator"]);
            m_db.InsertAppendN(arg, _dtRow["data_updater"]);

            arg.Append(")");

            sb.Append(arg.ToString());

            if (m_db.ExecuteNonQuery(sb.ToString()) <= 0)
                return false;

            m_bComboItemsChanged = true;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;
            }

            StringBuilder arg = new StringBuilder();
            StringBuilder sb = new StringBuilder(string.Format("UPDATE {0} SET ", TableName));

            m_db.UpdateAppendA(arg, _dtRow, "name");
            m_db.UpdateAppendA(arg, _dtRow, "remarks");
            m_db.UpdateAppendN(arg, _dtRow, "sort");
            m_db.UpdateAppendN(arg, _dtRow, "data_updater");

            // The key must parse as a number. Otherwise the method returns false before any SQL
            // runs, so the WHERE clause is only ever built from a numeric value.
            long keyCode;
            if (!long.TryParse(Convert.ToString(_dtRow[KeyField]), out keyCode))
                return false;

            // The code column is never in the SET list, so an update cannot change a category's
            // code.
            arg.AppendFormat(" WHERE {0}={1}", KeyField, keyCode);

            sb.Append(arg.ToString());

            if (m_db.ExecuteNonQuery(sb.ToString()) <= 0)
                return false;

            m_bComboItemsChanged = true;

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                    return false;
            }

            // Runs on customers by cust_cate_code before the category row is removed. Only the
            // second call's row count decides success.
            m_db.ExecuteDeleteN("customers", "cust_cate_code", _code);

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            m_bComboItemsChanged = true;

            return true;
        }

        /// <summary>
        /// Like DeleteRow, but position picks which customers column refers to the code: 0, 1 or 2
        /// map to cust_cate_code, cust_cate2_code or cust_cate3_code.
        /// </summary>
        public bool DeleteRows(string _code, int position, bool _isCheckedValidity = false)
        {
            string fieldName = "";

            switch (position)
            {
                case 0:
                    fieldName = "cust_cate_code";
                    break;
                case 1:
                    fieldName = "cust_cate2_code";
                    break;
                case 2:
                    fieldName = "cust_cate3_code";
                    break;
                default:
                    break;
            }

            if (!_isCheckedValidity)
            {
                if (!IsValidDeleteRow(_code, fieldName))
                    return false;
            }

            m_db.ExecuteDeleteN("customers", fieldName, _code);

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            m_bComboItemsChanged = true;

            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: name is required, name is at most 50
        /// characters, remarks at most 100, and name is unique. Then come the mode-specific checks.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str00273, "name", _dtRow))
                return false;
            
            if (!IsValidCaseMaxLength(Resources.Str00273, "name", _dtRow, 50))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseUniq(Resources.Str00273, "name", _dtRow, false, true, _saveMode))
                return false;
            
            if (_saveMode == SaveMode.ADDNEW)
            {
                // On insert, the code is checked only when the caller supplied one. A null code is
                // left for GetNewCode to fill in.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true))
                        return false;
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Code "0" is the default entry. Editing it fails with a SYSTEM_DATA error,
                // recorded in the LastInvalid fields rather than shown in a message box.
                if (Convert.ToString(_dtRow[KeyField]).Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // The default entry cannot be deleted. A non-zero code still needs the foreign-key
            // check against customers to pass.
            if (_code == "0")
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            string[,] arrCheck = { { "customers", "cust_cate_code", Resources.Str00705 } };

            if (!IsOkForeignKeyChecks(_code, arrCheck, true))
                return false;

            return true;
        }

        /// <summary>
        /// Same rules as IsValidDelete, but the foreign-key check uses the customers column the
        /// caller names.
        /// </summary>
        public bool IsValidDeleteRow(string _code, string fieldName)
        {
            if (!base.IsValidDelete(_code))
                return false;

            if (_code == "0")
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            string[,] arrCheck = { { "customers", fieldName, Resources.Str00705 } };

                if (!IsOkForeignKeyChecks(_code, arrCheck, true))
                    return false;
            
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// The display text puts the code in brackets before the name. For example, code 3 named
        /// "Retail" shows as "[3] Retail". Items are ordered by sort, then code.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _tableName)
        {
            return new FillComboBoxUtil.FillComboBoxData
            {
                TableName = _tableName,
                ValueField = CODE_FIELD,
                DisplayField = "cate_name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS cate_name",
                SqlOrderBy = "sort, code"
            };
        }

        /// <summary>
        /// Supplies a complete query instead of a select list, reading customer_category_valsalin.
        /// A label is appended to the name when hidden is 1. For example, code 5 named "A" with
        /// hidden 0 shows as "[5] A". Items are ordered by code only.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_ValsaLin()
        {
            FillComboBoxUtil.FillComboBoxData res = new FillComboBoxUtil.FillComboBoxData();

            string fullSql = " SELECT a.code, CONCAT('[', a.code, '] ', a.name, a.hidden_name) AS cate_name";
            fullSql += " FROM ";
            fullSql += " (SELECT code, name, CAST(CASE hidden WHEN 1 THEN ' [사용안함]' ELSE '' END AS CHAR) AS hidden_name";
            fullSql += " FROM customer_category_valsalin) AS a";

            res.FullSql = fullSql;
            res.ValueField = CODE_FIELD;
            res.DisplayField = "cate_name";
            res.SqlOrderBy = CODE_FIELD;

            return res;
        }

        /// <summary>
        /// Returns the code/name list for grid drop-downs of category level _type, cached per level
        /// until InsertRow, UpdateRow or DeleteRow marks it stale.
        /// </summary>
        public static DataTable GetGridComboBoxItemsName(Database _db, int _type = 0)
        {
            // _type indexes this array, so it must be 0, 1 or 2.
            string[] arrTableName = { TABLE_NAME, "customer_category2", "customer_category3" };

            if (!m_dtGridComboBoxItems.ContainsKey(_type) || m_bComboItemsChanged)
            {
                // When the flag is set, every cached level is disposed and cleared, not just the
                // one requested. Only the requested level is then reloaded, and the others reload
                // on their next call.
                if (m_bComboItemsChanged)
                {
                    foreach (DataTable dtTemp in m_dtGridComboBoxItems.Values)
                        if (dtTemp != null) dtTemp.Dispose();
                    m_dtGridComboBoxItems.Clear();
                    m_bComboItemsChanged = false;
                }
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat("SELECT {0}, name FROM {1}", CODE_FIELD, arrTableName[_type]);
                sbSql.Append(" ORDER BY sort, code");
                m_dtGridComboBoxItems[_type] = _db.GetDataTable(sbSql.ToString());
            }

            return m_dtGridComboBoxItems[_type];
        }

        /// <summary>
        /// Swaps the sort values of two in-memory rows only. Nothing is written to the database
        /// until the rows are saved through UpdateRow, which includes sort.
        /// </summary>
        public bool SwapSortOrder(DataRow firstRow, DataRow secondRow)
        {
            if (firstRow == null || secondRow == null)
                return false;
            try
            {
                object save = firstRow["sort"];
                firstRow["sort"] = secondRow["sort"];
                secondRow["sort"] = save;
            }
            catch (Exception)
            {
                // An assignment that throws, for example on a missing "sort" column, returns
                // false. If the first assignment succeeded before the throw, firstRow keeps the
                // new value.
                return false;
            }

            return true;
        }
    }
}
