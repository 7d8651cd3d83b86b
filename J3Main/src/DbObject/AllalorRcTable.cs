/*
 * Maps the allalor_return_category table, whose rows hold a numeric code, a name and remarks, onto
 * DataRow-based insert, update, delete and validation on top of TableBase. InsertRow and UpdateRow
 * run IsValidInput unless the caller passes _isCheckedValidity as true, then build SQL text
 * through the m_db append helpers. DeleteRow does the same with IsValidDelete. Code 0 is
 * protected: IsValidInput refuses to edit it and IsValidDelete refuses to delete it. The static
 * GetName keeps a code-to-name dictionary in MemoryCache.Default for ten minutes, and the DataFind
 * find-box adapter reads names through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;

using MjLib.DB;

using J3Main.BaseClasses;

using DataType_Integer = System.Int64;
using DataType_String = System.String;

namespace J3Main.DbObject
{
    internal class AllalorRcTable : TableBase
    {
        private const string TABLE_NAME = "allalor_return_category";
        private const string CODE_FIELD = "code";

        public AllalorRcTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) { return false; }

            // The code column is left out of the column list, so the database assigns it, and the
            // new id is read back after the insert.
            string sql = string.Format("INSERT INTO {0} (name, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);

            StringBuilder fields = new StringBuilder();
            // name and remarks go through InsertAppendA, while NOW() and the two user columns go
            // through InsertAppendN. The values must be appended in the same order as the column
            // list above.
            m_db.InsertAppendA(fields, _dtRow["name"]);
            m_db.InsertAppendA(fields, _dtRow["remarks"]);
            m_db.InsertAppendN(fields, "NOW()");
            m_db.InsertAppendN(fields, _dtRow["data_creator"]);
            m_db.InsertAppendN(fields, _dtRow["data_updater"]);
            // Closes the VALUES list that was opened at the end of sql.
            fields.Append(")");
            sql += fields.ToString();

            // Zero affected rows counts as failure, like an error does, and the DataRow has not
            // been touched yet on this path.
            if (m_db.ExecuteNonQuery(sql) <= 0) { return false; }

            // The id is read right after the insert on the same m_db, so the generated id belongs
            // to this row. It is then written into the DataRow's key column.
            DataType_Integer lastId = m_db.GetLastInsertID();
            _dtRow[KeyField] = lastId;

            // One timestamp fills both data_created and data_updated. It comes from the client
            // clock, while the stored data_created came from the server's NOW().
            DateTime tm = DateTime.Now;
            _dtRow["data_created"] = tm;
            _dtRow["data_updated"] = tm;

            // AcceptChanges marks the row Unchanged, so the key and timestamp set above are not
            // seen as pending edits.
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) { return false; }

            StringBuilder fields = new StringBuilder();

            string sql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only name, remarks and data_updater are written. The row is found by its key value,
            // and a key that matches no row makes the method return false.
            m_db.UpdateAppendA(fields, _dtRow, "name");
            m_db.UpdateAppendA(fields, _dtRow, "remarks");
            m_db.UpdateAppendN(fields, _dtRow, "data_updater");

            fields.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sql += fields.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0) { return false; }

            return true;
        }

        public override bool DeleteRow(DataType_String _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) { return false; }

            // A delete that removes no row shows the failure message before returning false. A
            // validation refusal returns false without this message.
            if (m_db.ExecuteDeleteN(TABLE_NAME, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks run in order and stop at the first failure: the base checks, name required,
            // name up to 100 characters, remarks up to 100 characters, then name uniqueness.
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!IsValidCaseRequired("반품코드명", "name", _dtRow)) { return false; }
            if (!IsValidCaseMaxLength("반품코드명", "name", _dtRow, 100)) { return false; }
            if (!IsValidCaseMaxLength("비고", "remarks", _dtRow, 100)) { return false; }
            if (!IsValidCaseUniq("반품코드명", "name", _dtRow, false, true, _saveMode, "", false, false)) { return false; }

            // On ADDNEW, the key is checked for uniqueness only when the row already carries one.
            // InsertRow never sends the key column itself.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != System.DBNull.Value &&
                    !IsValidCaseUniq(J3Main.Properties.Resources.Str00270, KeyField,
                                     _dtRow, false, false, _saveMode, "", true, false)) { return false; }
            }
            else if (_saveMode == SaveMode.EDIT && _dtRow[KeyField].ToString() == "0")
            {
                // Editing code 0 is refused. The error code, message and field are left in the
                // LastInvalidErr properties for the caller instead of being shown here. ToString()
                // makes a numeric 0 and the text "0" compare equal.
                LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                LastInvalidErrMessage = J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                LastInvalidErrField = KeyField;
                return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) { return false; }

            // code: Validation
            if (_code == "0")
            {
                // Unlike the edit check, the delete refusal for code 0 is shown directly in a
                // message box.
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds no defaults beyond what the base creates.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Looks up a code's name through a dictionary cached under the key AllalorRcTable.Names
        /// and shared by all callers. With no cached dictionary, it loads every code and name,
        /// caches them for ten minutes and answers from that load. With a dictionary present, it
        /// answers from the dictionary and falls back to a single-row query. int.Parse throws
        /// FormatException on a non-numeric code.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sql;
            string rtnVal = string.Empty;

            ObjectCache cache = MemoryCache.Default;

            // The as cast yields null both when nothing was ever cached and after the ten-minute
            // entry expires, and either case sends control to the full reload.
            Dictionary<int, string> Names = cache["AllalorRcTable.Names"] as Dictionary<int, string>;

            if (Names == null)
            {
                sql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable rtDt = GVar.Db.GetDataTable(sql);

                Names = new Dictionary<int, string>();
                foreach (DataRow dr in rtDt.Rows)
                {
                    Names.Add((int)dr[CODE_FIELD], dr["name"].ToString());
                }

                CacheItemPolicy cip = new CacheItemPolicy();
                cip.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("AllalorRcTable.Names", Names, cip);

                // TryGetValue sets rtnVal to null when the code is absent, so an unknown code
                // returns null rather than the empty string it started as. Example: the table
                // holds codes 1 and 2, so GetName("3") loads both, finds nothing and returns null.
                Names.TryGetValue(int.Parse(_code), out rtnVal);
            }
            else
            {
                if (Names.TryGetValue(int.Parse(_code), out rtnVal))
                {
                    return rtnVal;
                }
                else
                {
                    // This is a cache hit that lacks this code, for example a category added after
                    // the dictionary was loaded. One row is fetched by code.
                    sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                    object rtVal = _db.ExecuteScalarObject(sql);
                    // A missing row leaves rtnVal null from the failed TryGetValue, and nothing is
                    // cached, so the next call queries again.
                    if (rtVal != null)
                    {
                        rtnVal = rtVal.ToString();

                        // The cached dictionary object itself is changed, then Set stores it again
                        // with a fresh absolute expiry. Each added code therefore pushes the full
                        // reload another ten minutes out.
                        Names.Add(int.Parse(_code), rtnVal);

                        CacheItemPolicy cip = new CacheItemPolicy();
                        cip.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("AllalorRcTable.Names", Names, cip);
                    }
                }
            }

            return rtnVal;
        }


        //-- Combo

        public static J3Main.Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // The combo shows each entry as "[code] name", so code 5 appears as "[5] " followed by
            // its name. Entries are ordered by code, and the bound value stays the plain code.
            return new J3Main.Modules.FillComboBoxUtil.FillComboBoxData
            {
                TableName = TABLE_NAME,
                ValueField = CODE_FIELD,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
        }


        //-- FindObject

        internal class DataFind : IFindBox
        {
            /// <summary>
            /// DataFind adapts this table to IFindBox. This method opens
            /// AllalorSaleOrdRCateFindWindow with the given parameters.
            /// </summary>
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new AllalorSaleOrdRCateFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                // The default find parameters carry an empty string.
                return new AllalorSaleOrdRCateFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                 // Copies the code and name out of the row picked in the find window.
                 _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Goes through the cached GetName, so a renamed entry can show its old name until
                // the cached dictionary expires.
                return AllalorRcTable.GetName(_code, _db);
            }

        }

    }
}
