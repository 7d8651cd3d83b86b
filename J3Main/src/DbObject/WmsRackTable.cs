/*
 * Manages WMS rack records in wms_rack: validation, insert with a generated code, full-row update
 * and guarded delete, plus read helpers for names, combo boxes and the first rack of a storehouse.
 * Rack names are kept in a MemoryCache dictionary under WmsRackTable.Names. GetName fills that
 * dictionary from the table on first use and extends it per lookup, and UpdateRow patches it when
 * a cached name changes; the entry expires 10 minutes after its last Add or Set. First-rack
 * lookups are cached per storehouse for 30 seconds. The nested DataFind class connects the rack
 * find window to GetName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// WMS 랙
    /// </summary>
    class WmsRackTable : TableBase
    {
        /// <summary>
        /// IsValidInput checks a user-supplied code against CODE_MIN and CODE_MAX, and GetNewCode
        /// is capped at CODE_MAX.
        /// </summary>
        const int CODE_MIN = 1;
        const int CODE_MAX = 1000000;
        const string TABLE_NAME = "wms_rack";
        const string CODE_FIELD = "code";

        public int Office_code = -1;
        public WmsRackTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            // 코드 자동 채번 사용
        }

        #region Public

        /// <summary>
        /// InsertRow
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                {
                    return false;
                }
            }

            // All SQL work after validation happens in InsertRacks, whose result is returned as
            // is.
            if (InsertRacks(_dtRow) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// lock_번호 꼬이지 않게 1회성 메서드
        /// </summary>
        private bool InsertRacks(DataRow _dtRow)
        {
            // The new code comes from GetNewCode, bounded by CODE_MAX; a result of zero or less
            // ends the insert before any SQL is built.
            int code = GetNewCode(_dtRow, CODE_MAX);
            if (code <= 0)
            {
                return false;
            }

            string sSql;
            StringBuilder sbValues = new StringBuilder();
            sSql = "INSERT INTO wms_rack (code, scode, name, r_bcode1, r_bcode2, r_bcode3, ";
            sSql += " rack_cate1_code, rack_cate2_code, rack_cate3_code, hidden,";
            sSql += " remarks, data_created, data_creator, data_updater ) VALUES (";

            // Values follow the column list order exactly: code, scode, name, the three barcodes,
            // the three category codes, hidden, remarks, NOW() for data_created, creator and
            // updater.
            m_db.InsertAppendN(sbValues, code);
            m_db.InsertAppendN(sbValues, _dtRow["scode"]);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["r_bcode1"]);
            m_db.InsertAppendA(sbValues, _dtRow["r_bcode2"]);
            m_db.InsertAppendA(sbValues, _dtRow["r_bcode3"]);
            m_db.InsertAppendN(sbValues, _dtRow["rack_cate1_code"]);
            m_db.InsertAppendN(sbValues, _dtRow["rack_cate2_code"]);
            m_db.InsertAppendN(sbValues, _dtRow["rack_cate3_code"]);
            m_db.InsertAppendN(sbValues, _dtRow["hidden"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");
            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// UpdateRow
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    return false;
                }
            }

            string sSql;
            StringBuilder sbValueSql = new StringBuilder();
            // Every editable column is rewritten on each update, including scode and the category
            // codes, while code and data_created are not touched.
            sSql = "UPDATE wms_rack SET ";
            m_db.UpdateAppendA(sbValueSql, _dtRow, "name");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "scode");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "rack_cate1_code");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "rack_cate2_code");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "rack_cate3_code");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "r_bcode1");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "r_bcode2");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "r_bcode3");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "hidden");
            m_db.UpdateAppendA(sbValueSql, _dtRow, "remarks");
            m_db.UpdateAppendN(sbValueSql, _dtRow, "data_updater");
            sbValueSql.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sSql += sbValueSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // 캐시 갱신
            ObjectCache cache = MemoryCache.Default;
            // The shared name cache is only patched here, never created. If GetName has not loaded
            // it, or the rack code is not in it, nothing changes.
            Dictionary<int, string> names = cache["WmsRackTable.Names"] as Dictionary<int, string>;
            if (names != null)
            {
                string value;
                // The key column is unboxed directly as int, so KeyField must hold an Int32 value
                // in the row.
                if (names.TryGetValue((int)_dtRow[KeyField], out value))
                {
                    string newValue = _dtRow["name"].ToString();
                    // Only a changed name is written back; Set replaces the entry and restarts its
                    // 10 minute expiry.
                    if (value != newValue)
                    {
                        names[(int)_dtRow[KeyField]] = newValue;
                        var policy = new CacheItemPolicy();
                        policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("WmsRackTable.Names", names, policy);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 한줄 DeleteRow
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false)
                    return false;
            }

            // Deletes by code after IsValidDelete has confirmed that no listed table still refers
            // to it, unless the caller passed true to skip that check.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region Validity
        /// <summary>
        /// IsValidInput
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // Checks stop at the first failure. Name, storehouse and the three category codes are
            // required; lengths are checked next (name 70, barcodes 50, remarks 100); then the
            // name and every barcode must be unique.
            if (IsValidCaseRequired(Properties.Resources.Str08459, "name", _dtRow) == false)
            {
                return false;
            }

            if (IsValidCaseRequired("창고", "scode", _dtRow) == false)
            {
                return false;
            }

            if (IsValidCaseRequired(Properties.Resources.Str08460, "rack_cate1_code", _dtRow) == false)
            {
                return false;
            }

            if (IsValidCaseRequired(Properties.Resources.Str08461, "rack_cate2_code", _dtRow) == false)
            {
                return false;
            }

            if (IsValidCaseRequired(Properties.Resources.Str08462, "rack_cate3_code", _dtRow) == false)
            {
                return false;
            }
            if (IsValidCaseMaxLength(Properties.Resources.Str08459, "name", _dtRow, 70) == false)
            {
                return false;
            }


            if (IsValidCaseMaxLength(Properties.Resources.Str08448, "r_bcode1", _dtRow, 50) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str08449, "r_bcode2", _dtRow, 50) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str08450, "r_bcode3", _dtRow, 50) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
            {
                return false;
            }

            if (IsValidCaseUniq(Properties.Resources.Str08459, "name", _dtRow, true, true, _saveMode) == false)
            {
                return false;
            }

            // Runs after the name check, so a duplicate name is reported before any barcode
            // conflict.
            if (IsValidCaseUniqBarcode(_dtRow, _saveMode) == false)
            {
                return false;
            }

            if (_saveMode == SaveMode.ADDNEW)
            {
                // A code is only range- and uniqueness-checked when the new row already carries
                // one; a DBNull code is left for GetNewCode.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false)
                    {
                        return false;
                    }

                    if (IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool IsValidCaseUniqBarcode(DataRow _dtRow, SaveMode _saveMode)
        {
            // The two arrays are parallel, so label i belongs to column i. The first barcode that
            // the user does not accept as a duplicate stops the loop.
            string[] keys = new string[] { Properties.Resources.Str08448, Properties.Resources.Str08449, Properties.Resources.Str08450 };
            string[] columns = new string[] { "r_bcode1", "r_bcode2", "r_bcode3" };

            for (int i = 0; i < keys.Length; i++)
            {
                if (IsValidCaseUniq(keys[i].ToString(), columns[i].ToString(), _dtRow, _saveMode) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IsValidUniq
        /// </summary>
        private bool IsValidCaseUniq(string _title, string _field, DataRow _dtRow, SaveMode _saveMode)
        {
            // 변경 없으면 uniq 체크 할필요가 없다.
            if (IsModifiedRowItem(_dtRow, _field) == false)
            {
                // An unchanged field cannot introduce a new duplicate, so no query is run for it.
                return true;
            }

            string fieldValue = _dtRow[_field].ToString();
            // Backslashes and single quotes are doubled before the value goes into the literal;
            // for example, a'b becomes a''b.
            string sqlValue = fieldValue.Replace("\\", "\\\\").Replace("'", "''");
            // A barcode counts as taken if it appears in any of the three barcode columns of any
            // rack, not just in the same column.
            string sqlsub = " ( r_bcode1 = '" + sqlValue + "' OR r_bcode2 = '" + sqlValue + "' OR r_bcode3 = '" + sqlValue + "')";

            string sSql = string.Empty;
            // In EDIT mode the rack's own row is excluded by code, so keeping its own barcode is
            // not a conflict. In ADDNEW mode every rack is searched.
            if (_saveMode == SaveMode.EDIT)
            {
                sSql = string.Format("{0} <> {1}", KeyField, _dtRow[KeyField]);
                sSql += string.Format(" AND {0}", sqlsub);
            }
            if (_saveMode == SaveMode.ADDNEW)
            {
                    sSql += string.Format("{0}", sqlsub);
            }

            // An empty barcode is always accepted, so several racks may leave the same barcode
            // slot blank.
            if (string.IsNullOrEmpty(fieldValue))
            {
                return true;
            }
            if (GVar.Db.IsExistRow(TableName, sSql))
            {
                // A duplicate is not a hard error. The user is asked Yes or No with No as the
                // default, and only Yes lets the value through.
                if (MessageBox.Show(
                                        string.Format(Properties.Resources.Str03913, fieldValue, _title)
                                        , string.Format(Properties.Resources.Str03914, _title)
                                        , MessageBoxButton.YesNo
                                        , MessageBoxImage.Question
                                        , MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            // Reached only when a duplicate exists and the user answered No.
            return false;
        }

        #region
        /// <summary>
        /// Returns true for an empty fieldValue or when no row of table matches sqlWhere; the query
        /// is built from sqlWhere alone.
        /// </summary>
        private bool IsUniq(string table, string fieldName, string fieldValue, string sqlWhere)
        {
            if (string.IsNullOrEmpty(fieldValue))
                return true;

            string sSql = string.Empty;

            if (!string.IsNullOrWhiteSpace(sqlWhere))
                sSql += sqlWhere;

            if (GVar.Db.IsExistRow(table, sSql))
            {
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// IsValidDelete
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
            {
                return false;
            }

            // Code 0 is the default rack and cannot be deleted; this check runs before any
            // reference lookup.
            if (_code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each entry names a table, the column in it that holds a rack code and the label used
            // in the message. stock_move, stock_move_plan and sale_ord_out are listed once for
            // each rack column they carry.
            string[,] parentTableFields = {
                                          {"buy_d", "rcode", Properties.Resources.Str00771}
                                        , {"sale_d", "rcode", Properties.Resources.Str00542}
                                        , {"sale_ord_out", "rcode", "WMS주문불출관리"}
                                        , {"sale_ord_out", "rcode_in", "WMS주문불출관리"}
                                        , {"salehold", "rcode", "POS계산보류"}
                                        , {"stock_begin", "rcode", Properties.Resources.Str03940}
                                        , {"stock_check", "rcode", Properties.Resources.Str03939}
                                        , {"stock_current", "rcode", Properties.Resources.Str03938}
                                        , {"stock_edit", "rcode", Properties.Resources.Str03957}
                                        , {"stock_move", "rcode_i", Properties.Resources.Str03959}
                                        , {"stock_move", "rcode_o", Properties.Resources.Str03959}
                                        , {"stock_move_plan", "rcode_i", Properties.Resources.Str03958}
                                        , {"stock_move_plan", "rcode_o", Properties.Resources.Str03958}
                                        , {"stock_rack_current", "rcode", "랙별재고테이블"} 
                                        , {"wms_rack_case", "rcode", "랙별케이스테이블"}
                    };

            // Deletion is blocked if any listed table still refers to this rack code.
            if (IsOkForeignKeyChecks(_code, parentTableFields, true) == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// GetNewRow
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion

        #region Static
        /// <summary>
        /// GetName
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sSql;
            string name = string.Empty;

            // 첫번째 호출 시 모든 항목을 캐시에 저장
            ObjectCache cache = MemoryCache.Default;
            // The cache holds a code-to-name dictionary shared with UpdateRow; it expires 10
            // minutes after it was last added or set.
            Dictionary<int, string> names = cache["WmsRackTable.Names"] as Dictionary<int, string>;
            // On a cache miss, every rack is read in one query through GVar.Db, not through the
            // _db argument, and the result is stored before the lookup.
            if (names == null)
            {
                // 캐시에 저장된 항목이 없으면 전체 항목 조회
                sSql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                var dt = GVar.Db.GetDataTable(sSql, true);

                // 캐시에 저장.
                names = new Dictionary<int, string>();
                foreach (DataRow row in dt.Rows)
                {
                    // The code column is unboxed as int, so it must come back from the query as
                    // Int32.
                    names.Add((int)row[CODE_FIELD], row["name"].ToString());
                }

                var policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("WmsRackTable.Names", names, policy);

                // 조회
                names.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                // _code must parse as an int. A cached name is returned without touching the
                // database.
                if (names.TryGetValue(int.Parse(_code), out name))
                {
                    return name;
                }

                // A code missing from the cache, such as a rack added after the cache was built,
                // is read on its own through _db and added. The Set then restarts the 10 minute
                // expiry for the whole dictionary.
                sSql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                object _result = _db.ExecuteScalarObject(sSql);
                // When no row matches, nothing is added to the cache.
                if (_result != null)
                {
                    name = _result.ToString();

                    names.Add(int.Parse(_code), name);
                    var policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("WmsRackTable.Names", names, policy);
                }
            }

            return name;
        }

        /// <summary>
        /// GetFillComboBoxData
        /// @note combobox fill with query
        /// @sample 		FillComboBoxUtil.FillComboBoxData _data = WmsRackTable.GetFillComboBoxData();
        /// _data.AddFilter("s.scode", 1);
        /// _dtRow[mStructData.Table.KeyField].ToString() _data.Fill(cbAdd);
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _storehouseCode, string _sOrder = "")
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";


            // The inner query always includes rack 0 and adds every visible rack other than 0,
            // optionally limited to one storehouse. Each entry is shown as [code] name, for
            // example [5] A-01.
            string sSql = "SELECT s.code, s.name FROM";
            sSql += " (SELECT s.code, CONCAT('[', s.code, '] ', s.name) as name FROM wms_rack s";
            sSql += " WHERE";
            sSql += " s.code = 0";
            sSql += " UNION ALL";
            sSql += " SELECT s.code, CONCAT('[', s.code, '] ', s.name) as name FROM wms_rack s";
            sSql += " WHERE";
            sSql += " s.code <> 0";
            sSql += " AND s.hidden = 0";
            // A storehouse code of -1 or less lists visible racks from every storehouse.
            if (_storehouseCode > -1)
            {
                sSql += " AND s.scode = " + _storehouseCode.ToString();
            }
            sSql += " AND s.scode) AS s";

            // _sOrder is appended as raw ORDER BY text; an empty string sorts by the display name.
            if (_sOrder != "")
            {
                sSql += " ORDER BY " + _sOrder;
            }
            else
            {
                sSql += " ORDER BY s.name";
            }




            // FullSql carries the whole query, so TableName, SqlSelect and SqlOrderBy are not set
            // here.
            data.FullSql = sSql;

            return data;
        }
        /// <summary>
        /// GetFirstData
        /// </summary>
        public static int GetFirstData(Database _db, int _iScode, out string _sRackName)
        {
            int iRackCode;
            // Picks the visible rack with the lowest nonzero code in storehouse _iScode, using
            // LIMIT 0, 1.
            string sSql = "SELECT s.code, s.name FROM wms_rack s";
            sSql += " WHERE s.hidden = 0";
            sSql += " AND s.code <> 0";
            sSql += " AND s.scode = " + _iScode.ToString();
            sSql += " ORDER BY s.code ";
            sSql += " LIMIT 0, 1";

            DataTable dtTable = _db.GetDataTable(sSql, true);
            // With no match, the result is code 0 with the Str03961 resource text as the name.
            if (dtTable == null || dtTable.Rows.Count < 1)
            {
                iRackCode = 0;
                _sRackName = Properties.Resources.Str03961;
            }
            else
            {
                iRackCode = (int)dtTable.Rows[0][CODE_FIELD];
                _sRackName = dtTable.Rows[0]["name"].ToString();
            }

            if (dtTable != null)
            {
                // The table is disposed here because only the two extracted values leave the
                // method.
                dtTable.Dispose();
            }

            return iRackCode;
        }


        public static int GetFirstDataInCache(Database _db, int _storehouseCode, out string _storehouseName)
        {
            int Result;

            // There is one cache entry per storehouse code, holding the code and name pair from
            // GetFirstData for 30 seconds. A rack added or hidden within that window is not seen
            // until the entry expires.
            string sCacheKey = string.Format("WmsRackTable.GetFirstDataInCache.{0}", _storehouseCode);
            ObjectCache cache = MemoryCache.Default;
            object _cacheData = cache[sCacheKey];
            if (_cacheData == null)
            {
                Result = GetFirstData(_db, _storehouseCode, out _storehouseName);
                var kvpParam = new KeyValuePair<int, string>(Result, _storehouseName);
                var policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
                cache.Add(sCacheKey, kvpParam, policy);
            }
            else
            {
                // The cached object is the KeyValuePair stored above, so the cast unboxes it back
                // into code and name.
                var kvpParam = (KeyValuePair<int, string>)_cacheData;
                Result = kvpParam.Key;
                _storehouseName = kvpParam.Value;
            }

            return Result;
        }
        /// <summary>
        /// Overload for callers that need only the rack code; the name is discarded.
        /// </summary>
        public static int GetFirstDataInCache(Database _db, int _storehouseCode)
        {
            string sDummy;

            return GetFirstDataInCache(_db, _storehouseCode, out sDummy);
        }

        #endregion

        #region Sturcts
        /// <summary>
        /// Adapter used by the generic find box. It opens WmsRackFindWindow, copies code and name
        /// out of the chosen row, and resolves a code to a name through the cached GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// GetFindWindow
            /// </summary>
            public Window GetFindWindow(object _parms)
            {                
                return new WmsRackFindWindow(_parms);
            }

            /// <summary>
            /// GetFindParams
            /// </summary>
			public FindWindowParamsBase GetFindParams()
            {
                // Starts the find window with an empty string parameter.
                return new WmsRackFindWindow.Params("");
            }

            /// <summary>
            /// SetFidedData
            /// </summary>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// GetNameByCode
            /// </summary>
            public string GetNameByCode(string _code, Database _db)
            {
                return WmsRackTable.GetName(_code, _db);
            }
        }
        #endregion
    }
}
