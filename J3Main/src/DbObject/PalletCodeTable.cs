/*
 * Maintains pallet rows (numeric code, name, remarks), validating names and code ranges and
 * keeping code 0 from being edited or deleted. New rows get their code from GetNewCode, bounded by
 * CODE_MAX. Names are looked up through a process-wide memory cache that is loaded in full on
 * first use and extended one code at a time. DataFind connects the table to the shared find box,
 * pairing PalletFindWindow with the cached name lookup.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;

namespace J3Main.DbObject
{
    class PalletCodeTable : TableBase
    {
        private const string TABLE_NAME = "pallet";
        private const string CODE_FIELD = "code";
        /// <summary>
        /// Codes supplied on insert must lie in 1–9999, and GetNewCode is bounded by the same
        /// maximum.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;
        public PalletCodeTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true) { }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // A code of zero or less aborts the insert before any SQL runs.
            int newCode = GetNewCode(_dtRow, CODE_MAX);
            if (newCode <= 0)
                return false;

            StringBuilder sbValues = new StringBuilder();
            string sql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", TableName);

            // The code written is the one GetNewCode returned.
            m_db.InsertAppendN(sbValues, newCode);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");
            sql += sbValues.ToString();
            // The row is left without the inserted code and keeps its pending changes after a
            // successful insert.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            StringBuilder sbValues = new StringBuilder();
            string sql = string.Format("UPDATE {0} SET ", TableName);

            m_db.UpdateAppendA(sbValues, _dtRow, "name");
            m_db.UpdateAppendA(sbValues, _dtRow, "remarks");
            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            sbValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
            return true;
        }

        public override bool DeleteRow(string _code,bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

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

            // The name is required, at most 50 characters, and must be unique. Remarks are capped
            // at 100 characters.
            if (!IsValidCaseRequired(Properties.Resources.Str08389, "name", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str08389, "name", _dtRow, 50))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseUniq(Properties.Resources.Str08389, "name", _dtRow, false, true, _saveMode))
                return false;

            // On insert, a code typed into the row must be in 1–9999 and unique. For example, 0 or
            // 10000 fails the range check, so code 0 cannot be added by hand.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != System.DBNull.Value)
                {
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false))
                        return false;
                }
            }
            else if(_saveMode == SaveMode.EDIT)
            {
                // This compares the key's text form against "0", so it matches whether the key
                // column holds a string or an integer.
                if(_dtRow[KeyField].ToString() == "0")
                {
                    // Editing code 0 is refused through the LastInvalidErr fields rather than a
                    // message box, so the caller reports it.
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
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
            // Deleting code "0" is refused with a message box after the base checks pass.
            if(_code == "0")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// The definition uses table, select and order-by parts rather than a full SQL string.
        /// Entries display as "[code] name".
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
            data.TableName = TABLE_NAME;
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";
            data.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
            data.SqlOrderBy = CODE_FIELD;
            return data;
        }

        /// <summary>
        /// Names are cached under one MemoryCache key with a 10-minute absolute expiry. On a cache
        /// miss every pallet name is loaded. On a hit with an unknown code, only that name is
        /// queried and added, and the entry is re-stored with a new 10-minute expiry. A non-numeric
        /// _code makes int.Parse throw a FormatException.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sql;
            string retVal = string.Empty;

            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> dicNames = cache["PalletCodeTable.Names"] as Dictionary<int, string>;
            if (dicNames == null)
            {
                sql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                // The full load uses GVar.Db, while the single-code query below uses the _db
                // argument.
                DataTable dt = GVar.Db.GetDataTable(sql);

                dicNames = new Dictionary<int, string>();
                foreach (DataRow row in dt.Rows)
                {
                    dicNames.Add((int)row[CODE_FIELD], row["name"].ToString());
                }

                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("PalletCodeTable.Names", dicNames, policy);
                // On the load path, a code that is not in the table leaves retVal null, without
                // the single-code query.
                dicNames.TryGetValue(int.Parse(_code), out retVal);
            }
            else
            {
                if (dicNames.TryGetValue(int.Parse(_code), out retVal))
                    return retVal;

                sql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                object obj = _db.ExecuteScalarObject(sql);
                // When no row exists, retVal stays null from the failed TryGetValue and nothing is
                // cached.
                if (obj != null)
                {
                    retVal = obj.ToString();

                    dicNames.Add(int.Parse(_code), retVal);
                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    // Set replaces the cached entry, which restarts its expiry.
                    cache.Set("PalletCodeTable.Names", dicNames, policy);
                }
            }
            return retVal;
        }



        /// <summary>
        /// Plugs pallets into the shared find box. It opens PalletFindWindow with empty default
        /// parameters, copies the chosen row's code and name out, and resolves typed codes through
        /// the cached GetName.
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new PalletFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new PalletFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return GetName(_code, _db);
            }
        }


    }
}
