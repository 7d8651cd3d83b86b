/*
 * Maintains rack-case rows in wms_rack_case: validation, inserts with a code from GetNewCode,
 * updates, deletes, and static lookups for names, combo-box SQL and the first visible case of a
 * rack. Name lookups share one MemoryCache entry, a code-to-name dictionary under
 * WmsRackCaseTable.Names with a ten-minute absolute expiry. GetName fills that entry and UpdateRow
 * patches it after a rename. The first case of each rack is cached separately for thirty seconds,
 * and the nested DataFind class connects the table to the find-window framework by returning names
 * through GetName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using System.Windows;


using J3Main.Modules;
using J3Main.Properties;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// 랙 관리 테이블
    /// </summary>
    class WmsRackCaseTable : TableBase
    {
        /// <summary>
        /// CODE_MIN and CODE_MAX bound a user-supplied code in IsValidInput, and CODE_MAX also caps
        /// the code generated by GetNewCode.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 1000000;
        private const string TABLE_NAME = "wms_rack_case";
        private const string CODE_FIELD = "code";

        public int Office_code = -1;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="_db">db</param>
        public WmsRackCaseTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// 데이터 추가
        /// </summary>
        /// <param name="_dtRow">추가할 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크여부</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation can be skipped by callers that already ran IsValidInput themselves.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            if (!InsertRackCases(_dtRow))
                return false;

            return true;
        }


        /// <summary>
        /// Generates a code no larger than CODE_MAX; a result of zero or less aborts before any SQL
        /// is sent. The values are appended in the same order as the column list.
        /// </summary>
        private bool InsertRackCases(DataRow _dtRow)
        {
            int newCode = GetNewCode(_dtRow, CODE_MAX);

            if (newCode <= 0)
                return false;

            string sDataAppend;

            StringBuilder sqlValues = new StringBuilder();

            sDataAppend = "INSERT INTO wms_rack_case (code, rcode, name, rc_bcode, hidden, remarks," +
                                                    " data_created, data_creator, data_updater ) VALUES (";

            m_db.InsertAppendN(sqlValues, newCode);
            m_db.InsertAppendN(sqlValues, _dtRow["rcode"]);
            m_db.InsertAppendA(sqlValues, _dtRow["name"]);
            m_db.InsertAppendA(sqlValues, _dtRow["rc_bcode"]);
            m_db.InsertAppendN(sqlValues, _dtRow["hidden"]);
            m_db.InsertAppendA(sqlValues, _dtRow["remarks"]);

            m_db.InsertAppendN(sqlValues, "NOW()");
            m_db.InsertAppendN(sqlValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sqlValues, _dtRow["data_updater"]);


            sqlValues.Append(")");
            sDataAppend += sqlValues.ToString();

            if (m_db.ExecuteNonQuery(sDataAppend) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 데이터 수정
        /// </summary>
        /// <param name="_dtRow">변경할 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크여부</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sqlAppend;
            StringBuilder sqlValues = new StringBuilder();

            sqlAppend = "UPDATE wms_rack_case SET ";

            // Every editable column is rewritten on each update, whichever of them actually
            // changed.
            m_db.UpdateAppendA(sqlValues, _dtRow, "name");
            m_db.UpdateAppendN(sqlValues, _dtRow, "rcode");
            m_db.UpdateAppendA(sqlValues, _dtRow, "rc_bcode");
            m_db.UpdateAppendN(sqlValues, _dtRow, "hidden");
            m_db.UpdateAppendA(sqlValues, _dtRow, "remarks");

            m_db.UpdateAppendN(sqlValues, _dtRow, "data_updater");



            sqlValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sqlAppend += sqlValues.ToString();
            int iRunAffectedRows = m_db.ExecuteNonQuery(sqlAppend);
            // On failure the name cache is left untouched.
            if (iRunAffectedRows <= 0)
            {
                return false;
            }

            // update name at memory cache accordingly
            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;
            // The cache is patched only when the dictionary exists and already holds this code; a
            // missing code is fetched from the database by GetName when it is next requested.
            Dictionary<int, string> names = cache["WmsRackCaseTable.Names"] as Dictionary<int, string>;

            string name;

            if (names != null && names.TryGetValue((int)_dtRow[KeyField], out name))
            {
                string newName = _dtRow["name"].ToString();

                if (name != newName)
                {
                    names[(int)_dtRow[KeyField]] = newName;

                    System.Runtime.Caching.CacheItemPolicy policy =
                        new System.Runtime.Caching.CacheItemPolicy();

                    // Each rename sets the entry again with a fresh ten-minute expiry, so renames
                    // extend the cached dictionary's lifetime.
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                    cache.Set("WmsRackCaseTable.Names", names, policy);
                }
            }

            return true;
        }


        /// <summary>
        /// 코드로 데이터 삭제
        /// </summary>
        /// <param name="_code">코드</param>
        /// <param name="_isCheckedValidity">유효성 체크여부</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Validity checks are skipped when the caller has already run IsValidDelete.
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }


        /// <summary>
        /// 입력값 유효성 체크(insert, update 가능여부)
        /// </summary>
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">데이터열</param>
        /// <returns>Valid 여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks run in a fixed order and stop at the first failure: base checks, required
            // name and rack, length limits, name uniqueness, barcode uniqueness, and finally the
            // code checks.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired("랙케이스명", "name", _dtRow))
                return false;

            if (!IsValidCaseRequired("랙", "rcode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str08459, "name", _dtRow, 70))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str08448, "rc_bcode", _dtRow, 50))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseUniq(Resources.Str08459, "name", _dtRow, true, true, _saveMode))
                return false;

            if (!IsValidCaseUniqBarcode(_dtRow, _saveMode))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                // Range and uniqueness checks apply only to a code the user entered; a DBNull code
                // is left to GetNewCode during the insert.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    // 코드 중복 체크
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                        return false;
                }
            }

            return true;
        }
        /// <summary>
        /// 입력값 유효성 체크(insert, update 가능여부)
        /// </summary>
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">데이터열</param>
        /// <returns>Valid 여부</returns>
        public bool IsValidInput(SaveMode _saveMode, DataRow _dtRow, bool _isJumpYesNo)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired("랙케이스명", "name", _dtRow))
                return false;

            if (!IsValidCaseRequired("랙", "rcode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str08459, "name", _dtRow, 70))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str08448, "rc_bcode", _dtRow, 50))
                return false;

            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidCaseUniq(Resources.Str08459, "name", _dtRow, true, true, _saveMode, "", false, _isJumpYesNo))
                return false;

            if (!IsValidCaseUniqBarcode(_dtRow, _saveMode))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    // 코드 중복 체크
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Walks parallel title and field arrays, which currently hold a single pair, and stops at
        /// the first value that fails the uniqueness check.
        /// </summary>
        private bool IsValidCaseUniqBarcode(DataRow _dtRow, SaveMode _saveMode)
        {
            string[] titles = new string[] { "바코드" };
            string[] fields = new string[] { "rc_bcode" };

            for (int i = 0; i < titles.Length; i++)
            {
                if (!IsValidCaseUniq(titles[i].ToString(), fields[i].ToString(), _dtRow, _saveMode))
                    return false;
            }

            return true;
        }




        /// <summary>
        /// An unmodified field passes without a query. Otherwise, if another row already holds the
        /// barcode, the user is asked with a Yes/No box that defaults to No, and answering Yes
        /// accepts the duplicate.
        /// </summary>
        private bool IsValidCaseUniq(string _title, string _field, DataRow _dtRow, SaveMode _saveMode)
        {
            if (!IsModifiedRowItem(_dtRow, _field))
                return true;

            string data = _dtRow[_field].ToString();
            // Backslashes are doubled first, then single quotes, so a value like a'b\c becomes
            // a''b\\c inside the quoted literal.
            string escapedData = data.Replace("\\", "\\\\").Replace("'", "''");

            string sFldCondition = " " + "rc_bcode" + " = '" + escapedData + "'";

            string condition = string.Empty;


            if (_saveMode == SaveMode.EDIT)
            {
                // When editing, the row's own key is excluded so a row is not reported as clashing
                // with its stored value.
                condition = string.Format("{0} <> {1}", KeyField, _dtRow[KeyField]);

                condition += string.Format(" AND {0}", sFldCondition);
            }
            if (_saveMode == SaveMode.ADDNEW)
            {
                condition += string.Format("{0}", sFldCondition);
            }

            // Blank barcodes are accepted without a query, so any number of rows can leave
            // rc_bcode empty.
            if (string.IsNullOrEmpty(data))
                return true;

            if (GVar.Db.IsExistRow(TableName, condition))
            {
                if (MessageBox.Show(String.Format(Resources.Str03913, data, _title),
                                    String.Format(Resources.Str03914, _title),
                                    MessageBoxButton.YesNo,
                                    MessageBoxImage.Question,
                                    MessageBoxResult.No) == MessageBoxResult.Yes)
                    return true;
            }
            else
                return true;

            return false;


        }

        private bool IsUniq(string table, string fieldName, string fieldValue, string sqlWhere)
        {
            // An empty fieldValue counts as unique without a query; otherwise the result is unique
            // only when no row of table matches sqlWhere, which the caller must build in full.
            if (string.IsNullOrEmpty(fieldValue)) return true;

            string condition = string.Empty;
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                condition += sqlWhere;
            }
            if (GVar.Db.IsExistRow(table, condition))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 삭제가능여부 체크
        /// </summary>
        /// <param name="_code">삭제할 데이터(코드)</param>
        /// <returns>삭제 가능여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // Code 0 is a default row: GetFillComboBoxData always lists it, and GetFirstData never
            // returns it.
            if (_code == "0")    // 0번 데이터는 삭제 불가
            {
                MessageBox.Show(Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 빈 row 반환
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rtRow = base.GetNewRow(_dtTable);

            return rtRow;
        }


        #region 각자 테이블에 대한 선언부 & 이름 및 코드값 가져오기

        /// <summary>
        /// 이름 가져오기
        /// </summary>
        /// <param name="_code">코드</param>
        /// <returns>이름</returns>
        public static string GetName(string _code, Database _db)
        {
            string sql;
            string value = string.Empty;

            //**************************** 문자로 캐싱하기 *********************************
            System.Runtime.Caching.ObjectCache memoryCache = System.Runtime.Caching.MemoryCache.Default;

            Dictionary<int, string> typeCodes = memoryCache["WmsRackCaseTable.Names"] as Dictionary<int, string>;
            if (typeCodes == null)
            {
                sql = String.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable acctCode = GVar.Db.GetDataTable(sql, true);

                typeCodes = new Dictionary<int, string>();

                foreach (DataRow row in acctCode.Rows)
                {
                    typeCodes.Add((int)row[CODE_FIELD], row["name"].ToString());
                }

                System.Runtime.Caching.CacheItemPolicy policy =
                    new System.Runtime.Caching.CacheItemPolicy();

                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                // Add leaves an existing entry in place, so if the key was filled in the meantime,
                // this freshly built dictionary serves only the current call.
                memoryCache.Add("WmsRackCaseTable.Names", typeCodes, policy);

                typeCodes.TryGetValue(int.Parse(_code), out value);
            }
            else
            {
                if (typeCodes.TryGetValue(int.Parse(_code), out value))
                {
                    return value;
                }
                else
                {
                    // Picks up a rack case added after the dictionary was built; a found name is
                    // added and the entry is set again with a new ten-minute expiry.
                    sql = String.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                    object tempObj = _db.ExecuteScalarObject(sql);
                    if (tempObj != null)
                    {
                        value = tempObj.ToString();
                        typeCodes.Add(int.Parse(_code), value);

                        System.Runtime.Caching.CacheItemPolicy policy =
                            new System.Runtime.Caching.CacheItemPolicy();

                        policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                        memoryCache.Set("WmsRackCaseTable.Names", typeCodes, policy);
                    }
                }

            }

            
            //*************************************************************
            return value;
        }

        /// <summary>
        /// 필터값 가져오기
        /// </summary>
        /// <param name="_rackCode">랙 코드</param>
        /// <returns>콤보박스 데이터</returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _rackCode, string _sOrder = "")
        {
            FillComboBoxUtil.FillComboBoxData rt = new FillComboBoxUtil.FillComboBoxData
            {
                ValueField = CODE_FIELD,
                DisplayField = "name"
            };

            string sql = "SELECT s.code, s.name FROM";
            sql += " (SELECT s.code, CONCAT('[', s.code, '] ', s.name) as name FROM wms_rack_case s";
            sql += " WHERE";
            sql += " s.code = 0";
            sql += " UNION ALL";
            sql += " SELECT s.code, CONCAT('[', s.code, '] ', s.name) as name FROM wms_rack_case s";
            sql += " WHERE";
            sql += " s.code <> 0";
            sql += " AND s.hidden = 0";
            sql += " AND s.rcode = " + _rackCode.ToString();
            sql += " AND s.rcode) AS s";

            if (_sOrder != "")
            {
                sql += " ORDER BY " + _sOrder;
            }
            else
            {
                // The default sort uses the bracketed display text, so it is textual: "[10] x"
                // sorts before "[2] y".
                sql += " ORDER BY s.name";
            }

            rt.FullSql = sql;

            return rt;
        }

        /// <summary>
        /// Returns the lowest-coded visible, non-default case of the rack. If the rack has none, it
        /// returns 0 and the Resources.Str03961 text as the name.
        /// </summary>
        public static int GetFirstData(Database _db, int _iRcode, out string _sRackCaseName)
        {
            int rt = 0;
            string sql = "SELECT s.code, s.name FROM wms_rack_case s";
            sql += " WHERE s.hidden = 0";
            sql += " AND s.code <> 0";
            sql += " AND s.rcode = " + _iRcode.ToString();
            sql += " ORDER BY s.code ";
            sql += " LIMIT 0, 1";

            DataTable dt = _db.GetDataTable(sql, true);

            if (dt == null || dt.Rows.Count < 1)
            {
                rt = 0;
                _sRackCaseName = Resources.Str03961;
            }
            else
            {
                rt = (int)dt.Rows[0][CODE_FIELD];
                _sRackCaseName = dt.Rows[0]["name"].ToString();
            }

            if (dt != null) dt.Dispose();

            return rt;
        }

        /// <summary>
        /// The cache key includes the rack code, so each rack has its own entry. A miss calls
        /// GetFirstData and caches the pair for thirty seconds, including a 0 result, so a case
        /// added to an empty rack can take up to thirty seconds to appear.
        /// </summary>
        public static int GetFirstDataInCache(Database _db, int _rackCode, out string _rackcaseName)
        {
            int rt = 0;
            KeyValuePair<int, string> kvp;

            string cacheKey = string.Format("WmsRackCaseTable.GetFirstDataInCache.{0}", _rackCode);
            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;
            object obj = cache[cacheKey];
            
            if (obj == null)
            {

                rt = GetFirstData(_db, _rackCode, out _rackcaseName);

                kvp = new KeyValuePair<int, string>(rt, _rackcaseName);

                System.Runtime.Caching.CacheItemPolicy policy = new System.Runtime.Caching.CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
                cache.Add(cacheKey, kvp, policy);
            }
            else 
            {
                // The entry holds a KeyValuePair, which is unboxed back into the code and the
                // name.
                kvp = (KeyValuePair<int, string>)obj;
                rt = kvp.Key;
                _rackcaseName = kvp.Value;
            }

            return rt;
        }

        /// <summary>
        /// Convenience overload for callers that only need the code; the name is discarded.
        /// </summary>
        public static int GetFirstDataInCache(Database _db, int _rackCode)
        {
            string name;
            return GetFirstDataInCache(_db, _rackCode, out name);            
        }


        /// <summary>
        /// 검색에 사용하는 내부 클래스
        /// </summary>
        /// <remarks>
        /// 다른곳에서는 TableName, CodeField 속성에만 접근하도록 구현</remarks>
        public class DataFind : J3Main.BaseClasses.IFindBox
        {
            /// <summary>
            /// 검색 윈도우 가져오기
            /// </summary>
            /// <param name="_parms">파라메터값(SecharParams 객체)</param>
            /// <returns>검색 윈도우 클래스</returns>
            public Window GetFindWindow(object _parms)
            {
                // Opens the rack-case search window, passing the caller's parameters through
                // unchanged.
                return new WmsRackCaseFindWindow(_parms);
            }

            /// <summary>
            /// 검색 파라메터값 가져오기
            /// </summary>
            /// <returns>검색 파라메터 클래스</returns>
            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                // Returns default search parameters built from an empty string.
                return new WmsRackCaseFindWindow.Params("");
            }

            /// <summary>
            /// 코드, 이름값 가져오기(detail에 코드 입력, 돋보기 버튼 클릭시 사용함)
            /// </summary>
            /// <param name="_code">코드</param>
            /// <param name="_name">이름</param>
            /// <param name="_dtRow">데이터열</param>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // Reads the code and name from the row the user picked in the search window.
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// 코드로 이름값 가져오기(실시간 조회, 포커스아웃시 사용함)
            /// </summary>
            /// <param name="_code">코드</param>
            /// <returns>이름</returns>
            public string GetNameByCode(string _code, Database _db)
            {
                // Delegates to GetName, so the lookup uses the shared name cache and its database
                // fallback.
                return WmsRackCaseTable.GetName(_code, _db);
            }
        }

        #endregion

    }
}
