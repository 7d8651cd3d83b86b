/*
 * Keeps the storehouses table in step with the screens. It validates rows, builds INSERT, UPDATE
 * and DELETE statements as SQL text, and links each new storehouse to an office through
 * office_x_storehouse. Its static lookups serve storehouse names, combo box queries, and the
 * first, production, cutting or pack storehouse of an office. Two kinds of MemoryCache.Default
 * entries are shared. The first is a code-to-name dictionary under StoreHousesTable.Names, which
 * GetName, WarmupNameCache and UpdateRow read and change. The second is a 30-second per-office
 * first-storehouse entry. Insert validates unless told otherwise, then writes the storehouse row
 * before its office link.
 */
using System;
using System.Data;
using System.Windows;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Caching;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary> 창고테이블 </summary>
    class StoreHousesTable : TableBase
    {
        #region ---------- 상수 ----------

        /// <summary>
        /// Passed to the base class as the table name and reused by the static name queries, while
        /// several other SQL strings spell storehouses out directly, so renaming the table means
        /// changing both.
        /// </summary>
        const string TABLE_NAME = "storehouses";
        const string CODE_FIELD = "code";
        /// <summary>
        /// Inclusive range 1 to 9999 applied to a caller-supplied code in IsValidInput; CODE_MAX is
        /// also handed to GetNewCode.
        /// </summary>
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;
        #endregion

        #region ---------- 변수 ----------
        /// <summary> 브랜치 관련 업무 담당 코드(insert시 현재 오피스로 지정하여 자료 생성) </summary>
        public int Office_code = -1;
        #endregion

        #region ---------- Constructors and Destructor ----------

        // 생성자
        public StoreHousesTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD) { }

        #endregion ---------- Constructors and Destructor ----------


        #region ---------- interface implements ----------

        /// <summary>
        /// 해당 테이블에 자료 입력
        /// </summary>
        /// <param name="_dtRow">입력형식에 맞추어 만들어진 row</param>
        /// <param name="_isCheckedValidity">Validity 체크 여부 --> true면 Valitiy 체크 생략 함을 의미</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true skips validation entirely, so the caller must already have run
            // IsValidInput in ADDNEW mode on this same row.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            //InsertStorehouses를 먼저 한다. --> newCode를 구하기 때문.
            if (!InsertStorehouses(_dtRow))
                return false;
            // The storehouse row is already written when this runs; a false return from the link
            // step does not remove it within this method.
            if (!InsertXOffice(_dtRow))
                return false;

            return true;
        }
        /// <summary>
        /// Builds one INSERT whose column list and value list grow in parallel. Each addon flag
        /// adds both a column name and its matching value, so the two sequences must keep the same
        /// order and the same conditions, or values end up in the wrong columns.
        /// </summary>
        private bool InsertStorehouses(DataRow _dtRow)
        {
            // ★★★ 반드시 insert 시에는 signitures 지정해야 함. ★★★

            int newCode = GetNewCode(_dtRow, CODE_MAX);
            // A code of zero or less from GetNewCode stops the insert before any SQL is built or
            // run.
            if (newCode <= 0)
                return false;

            // Insert
            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = @"INSERT INTO storehouses (code, name, zipcode, addr_m, addr_d, telno, faxno, hpno, hidden, ";
            if (GVar.ConfigDB.AddonJejoPro) //addon
                sSql += " gubun,";      
            if (GVar.ConfigDB.AddonAllalor) //addon
                sSql += " keep,";  
            if (GVar.ConfigDB.AddonBritetiaCST) //addon
                sSql += " prodmakeyn,";
            if (GVar.ConfigDB.AddonStoreGroup) //addon
                sSql += " store_cate_code,";
            sSql +=     @" remarks, data_created, data_creator, data_updater ) VALUES (";

            // The generated code comes first to match the leading code column. Name, address,
            // phone and remarks use InsertAppendA, while hidden and the addon flags use
            // InsertAppendN, the same split UpdateRow uses.
            m_db.InsertAppendN(sbValues, newCode);
            m_db.InsertAppendA(sbValues, _dtRow["name"]);
            m_db.InsertAppendA(sbValues, _dtRow["zipcode"]);
            m_db.InsertAppendA(sbValues, _dtRow["addr_m"]);
            m_db.InsertAppendA(sbValues, _dtRow["addr_d"]);
            m_db.InsertAppendA(sbValues, _dtRow["telno"]);
            m_db.InsertAppendA(sbValues, _dtRow["faxno"]);
            m_db.InsertAppendA(sbValues, _dtRow["hpno"]);
            m_db.InsertAppendN(sbValues, _dtRow["hidden"]);
            if (GVar.ConfigDB.AddonJejoPro) //addon
                m_db.InsertAppendN(sbValues, _dtRow["gubun"]);
            if (GVar.ConfigDB.AddonAllalor) //addon
                m_db.InsertAppendN(sbValues, _dtRow["keep"]);
            if (GVar.ConfigDB.AddonBritetiaCST) //addon
                m_db.InsertAppendN(sbValues, _dtRow["prodmakeyn"]);
            if (GVar.ConfigDB.AddonStoreGroup) //addon
                m_db.InsertAppendN(sbValues, _dtRow["store_cate_code"]);
            m_db.InsertAppendA(sbValues, _dtRow["remarks"]);
            // The creation time is handed over as the NOW() expression text, while data_creator
            // and data_updater are taken from the row.
            m_db.InsertAppendN(sbValues, "NOW()");
            m_db.InsertAppendN(sbValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValues, _dtRow["data_updater"]);

            sbValues.Append(")");

            sSql += sbValues.ToString();

            // Zero or fewer affected rows counts as failure, and InsertRow then skips the office
            // link.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }
        /// <summary>
        /// Office_code overrides the logged-in user's office for one insert when it holds anything
        /// but -1. It is reset to -1 as soon as it is read and before the SQL runs, so the override
        /// is used up even if this insert fails.
        /// </summary>
        private bool InsertXOffice(DataRow _dtRow)
        {
            // ★★★ 반드시 insert 시에는 signitures 지정해야 함. ★★★

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = "INSERT INTO office_x_storehouse (ocode, scode) VALUES (";

            if (Office_code == -1)
                m_db.InsertAppendN(sbValues, GVar.LoginUser.OfficeCode);
            else
            {
                m_db.InsertAppendN(sbValues, Office_code);
                Office_code = -1;
            }

            // Reads the code from the row's code field, not from InsertStorehouses' local newCode,
            // so the row must carry the storehouse code by the time this runs.
            m_db.InsertAppendN(sbValues, _dtRow[CODE_FIELD]);
            sbValues.Append(")");

            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 선택된 ROW의 자료를 DB에서 수정
        /// </summary>
        /// <param name="_dtRow">입력형식에 맞추어 만들어진 row</param>
        /// <param name="_isCheckedValidity">Validity 체크 여부 --> true면생략 함을 의미</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // As in InsertRow, true skips validation, here expected to have been done in EDIT
            // mode.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;
            }

            string sSql;
            StringBuilder sbValues = new StringBuilder();

            sSql = "UPDATE storehouses SET ";

            // The addon columns follow the same flags as the insert. A column whose flag is off is
            // left out of SET and keeps its stored value, and data_created is never rewritten.
            m_db.UpdateAppendA(sbValues, _dtRow, "name");
            m_db.UpdateAppendA(sbValues, _dtRow, "zipcode");
            m_db.UpdateAppendA(sbValues, _dtRow, "addr_m");
            m_db.UpdateAppendA(sbValues, _dtRow, "addr_d");
            m_db.UpdateAppendA(sbValues, _dtRow, "telno");
            m_db.UpdateAppendA(sbValues, _dtRow, "faxno");
            m_db.UpdateAppendA(sbValues, _dtRow, "hpno");
            m_db.UpdateAppendN(sbValues, _dtRow, "hidden");
            if (GVar.ConfigDB.AddonJejoPro) //addon
                m_db.UpdateAppendN(sbValues, _dtRow, "gubun");
            if (GVar.ConfigDB.AddonAllalor) //addon
                m_db.UpdateAppendN(sbValues, _dtRow, "keep");
            if (GVar.ConfigDB.AddonBritetiaCST) //addon
                m_db.UpdateAppendN(sbValues, _dtRow, "prodmakeyn");
            if (GVar.ConfigDB.AddonStoreGroup) //addon
                m_db.UpdateAppendN(sbValues, _dtRow, "store_cate_code");
            m_db.UpdateAppendA(sbValues, _dtRow, "remarks");
            m_db.UpdateAppendN(sbValues, _dtRow, "data_updater");

            // The key value is formatted straight into the WHERE clause, e.g. key 12 gives WHERE
            // code=12.
            sbValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sSql += sbValues.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;


            // 캐시 이름 동기화 (로컬 캐시 사용)
            {
                // Patches the shared name dictionary only when it is loaded and already holds this
                // code. A code absent from it is left for GetName to fetch from the database on
                // its next miss.
                var cache = System.Runtime.Caching.MemoryCache.Default;
                var names = cache["StoreHousesTable.Names"] as Dictionary<int, string>;
                if (names != null)
                {
                    string existing;
                    // The (int) cast requires the key column to hold a boxed int; any other
                    // numeric type throws InvalidCastException here, after the UPDATE has already
                    // succeeded.
                    if (names.TryGetValue((int)_dtRow[KeyField], out existing))
                    {
                        string newName = _dtRow["name"].ToString();
                        if (existing != newName)
                        {
                            // The dictionary is the same object the cache holds, so this
                            // assignment already changes what GetName sees. Set then re-stores it
                            // with a fresh 10-minute absolute expiry.
                            names[(int)_dtRow[KeyField]] = newName;

                            var policy = new CacheItemPolicy();
                            policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                            cache.Set("StoreHousesTable.Names", names, policy);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 해당 테이블에 선택된 ROW의 자료를 DB에서 삭제 
        /// </summary>
        /// <param name="_code">기본키값</param>
        /// <param name="_isCheckedValidity">Validity 체크 여부 --> true면 Valitiy 체크 생략 함을 의미</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // True skips IsValidDelete, including the code-1 guard and all reference checks.
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                    return false;
            }

            // 창고-지점 연결 정보 삭제
            m_db.ExecuteDeleteN("office_x_storehouse", "scode", _code);
            // Link rows and current-stock rows are removed before the storehouse itself, and their
            // counts are ignored, so a storehouse with no links or stock still deletes.
            m_db.ExecuteDeleteN("stock_current", "scode", _code);

            // Only the storehouse delete decides success; zero affected rows shows the
            // delete-failure message. The name dictionary is not touched, so GetName can keep
            // returning the old name until the cached entry expires.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion



        #region ---------- 유효검증 ----------
        /// <summary>
        /// 인서트/수정에서 사용할 유효성 검증
        /// </summary>
        /// <param name="_saveMode">인서트일때 AddNew, 수정일때 Edit</param>
        /// <param name="_dtRow">검증할 row</param>
        /// <returns>체크성공여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Rules run in order and the first failing one ends the check.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00078, "name", _dtRow))
                return false;
            // Length limits: name 70, zipcode 7, addr_m 150, addr_d 100, telno, faxno and hpno 20
            // each, remarks 100. All are checked before the zipcode format and name uniqueness.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00078, "name", _dtRow, 70))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00292, "zipcode", _dtRow, 7))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00293, "addr_m", _dtRow, 150))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00296, "addr_d", _dtRow, 100))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00185, "telno", _dtRow, 20))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00189, "faxno", _dtRow, 20))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00294, "hpno", _dtRow, 20))
                return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
                return false;

            if (!IsValidFormat(DataVerify.IsValidZipCode, Properties.Resources.Str00292, "zipcode", _dtRow, true))
                return false;

            // The name must be unique in both modes; _saveMode is passed through to the base
            // uniqueness check.
            if (!IsValidCaseUniq(Properties.Resources.Str00078, "name", _dtRow, true, true, _saveMode))
                return false;

            {
                string[,] checkList =
                {
                    {"employees"    , "scode"    , Properties.Resources.Str03937} //직원
                };
                // Hiding is refused while employees still reference this storehouse through scode.
                // The check runs only when the hidden value's text is exactly "True", which is
                // what a boxed bool true gives.
                if ((_dtRow["hidden"].ToString() == "True") && (!IsOkHiddenChecks(_dtRow[CODE_FIELD].ToString(), checkList)))
                    return false;
            }

            // Code checks apply only on ADDNEW and only when the row already carries a code. A
            // supplied code must lie in 1..9999 and not exist yet, e.g. 10000 fails the range
            // check. A DBNull code skips both checks, and InsertStorehouses takes its code from
            // GetNewCode in either case.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        return false;

                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                        return false;
                }
            }
            else // Signitures
            {
            }

            return true;
        }


        /// <summary>
        /// 삭제시 사용할 유효성 검증
        /// </summary>
        /// <param name="_code">선택된 코드</param>
        /// <returns>체크성공여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            // 창고 Code 삭제금지
            if (_code == "1")
            {
                // The comparison is on the exact text "1", and no reference checks run for this
                // code.
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            {
                // Each entry gives a table, the column holding a storehouse code, and the label
                // shown to the user. stock_move and stock_move_plan appear twice so that both
                // their scode_o and scode_i columns are checked.
                string[,] checkList =
                {
                    {"buy_d"        , "scode"    , Properties.Resources.Str00771},   //구매
                    {"customers"    , "scode"    , Properties.Resources.Str00705},   //거래처
                    {"employees"    , "scode"    , Properties.Resources.Str03937},   //직원
                    {"sale_d"       , "scode"    , Properties.Resources.Str00542},   //판매
                    {"stock_begin"  , "scode"    , Properties.Resources.Str03940},   //재고초기설정
                    {"stock_check"  , "scode"    , Properties.Resources.Str03939},   //재고실사
                    {"stock_edit"   , "scode"    , Properties.Resources.Str03957},   //재고수정
                    {"stock_move"   , "scode_o"  , Properties.Resources.Str03959},   //창고이동정보
                    {"stock_move"   , "scode_i"  , Properties.Resources.Str03959},   //창고이동정보
                    {"stock_move_plan"   , "scode_o"  , Properties.Resources.Str03958},   //창고이동계획정보
                    {"stock_move_plan"   , "scode_i"  , Properties.Resources.Str03958}   //창고이동계획정보

                };

                if (!IsOkForeignKeyChecks(_code, checkList, true))
                    return false;
            }

            return true;
        }

        #endregion


        #region ---------- IDataSource(Tabledata) Members ----------

        /// <summary>
        /// Returns the base class row unchanged; no storehouse defaults are set here.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        #endregion

        #region ---------- 기타 기능 ----------


        /// <summary>
        /// _code must parse as an int, or int.Parse throws FormatException on every path. A found
        /// name is served from the shared dictionary where possible.
        /// </summary>
        public static string GetName(string _code, Database _db = null)
        {
            string sSql;
            string name = string.Empty;
            var cache = MemoryCache.Default;
            
            var names = cache["StoreHousesTable.Names"] as Dictionary<int, string>;
            // When the dictionary is absent, every storehouse is loaded through GVar.Db and cached
            // for 10 minutes; _db is not used on this path. A null table returns empty and caches
            // nothing, so the next call tries again.
            if (names == null)
            {
                sSql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable dtItem = GVar.Db.GetDataTable(sSql);
                if (dtItem == null)
                    return string.Empty;

                names = new Dictionary<int, string>();
                foreach (DataRow row in dtItem.Rows)
                {
                    // Dictionary.Add throws on a repeated code, while WarmupNameCache skips
                    // repeats instead.
                    names.Add((int)row[CODE_FIELD], row["name"].ToString());
                }

                var policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                // MemoryCache.Add keeps an entry another caller stored in the meantime, so this
                // freshly built dictionary may not be the one cached.
                cache.Add("StoreHousesTable.Names", names, policy);
                // TryGetValue sets name to null on a miss, so a code absent from the table returns
                // null rather than the initial empty string.
                names.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                // 캐시에서 조회
                if (names.TryGetValue(int.Parse(_code), out name))
                    return name;

                //캐시에 없으면 DB에서 조회
                sSql = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                // The single-row lookup covers codes added after the dictionary was built, since
                // inserts do not add to it; _db is used when given, otherwise GVar.Db.
                object obj = (_db ?? GVar.Db).ExecuteScalarObject(sSql);

                if (obj != null)
                {
                    name = obj.ToString();
                    // A hit is added to the shared dictionary, and Set restarts its 10-minute
                    // expiry. A miss leaves name null, as set by the failed TryGetValue, and
                    // caches nothing.
                    names.Add(int.Parse(_code), name);

                    //캐시 갱신
                    var policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("StoreHousesTable.Names", names, policy);
                }
            }
            
            return name;

        }
        #endregion ---------- 기타 기능 ----------


        #region ----- 정적 재고 class -----

        /// <summary>
        /// 창고 콤보박스에서 쓰일 정보
        /// </summary>
        /// <param name="_officeCode">지점 코드</param>
        /// <returns>콤보박스 정보 객체</returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _officeCode, string _sOrder="")
        {
            // Builds only the SQL and field mapping; the query runs elsewhere. The value is code
            // and the text is the bracketed code plus name, e.g. code 3 named Main shows as [3]
            // Main.
            Modules.FillComboBoxUtil.FillComboBoxData fcbData = new Modules.FillComboBoxUtil.FillComboBoxData();
            fcbData.ValueField = CODE_FIELD;
            fcbData.DisplayField = "name";

            string sSql = "SELECT s.code, CONCAT('[', s.code, '] ', s.name) as name FROM storehouses s";
            // An office code of zero or below lists the visible storehouses of all offices; a
            // positive code keeps only those linked to that office.
            if (_officeCode > 0)
            {
                sSql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _officeCode);
            }
            sSql += " WHERE s.hidden = 0";

            // _sOrder replaces the whole ORDER BY expression, so it must use the s alias, e.g.
            // s.name.
            if (_sOrder != "")
            {
                sSql += " ORDER BY " + _sOrder;
            }
            else
            {
                sSql += " ORDER BY s.code";
            }

            fcbData.FullSql = sSql;
            return fcbData;
        }


        /// <summary>
        /// 창고 콤보박스에서 쓰일 정보(다중 지점)
        /// </summary>
        /// <param name="_officeCodes">지점 코드 조건</param>
        /// <returns>콤보박스 정보 객체</returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxMultiData(string _officeCodes, string _sOrder = "")
        {
            Modules.FillComboBoxUtil.FillComboBoxData fcbData = new Modules.FillComboBoxUtil.FillComboBoxData();
            fcbData.ValueField = CODE_FIELD;
            fcbData.DisplayField = "name";

            string sSql = "SELECT distinct s.code, CONCAT('[', s.code, '] ', s.name) as name FROM storehouses s";
            if (!string.IsNullOrEmpty(_officeCodes))
            {
                // _officeCodes is appended right after os.ocode, so it must carry its own
                // operator, e.g. IN (1,2) gives os.ocode IN (1,2). DISTINCT keeps a storehouse
                // linked to two listed offices from appearing twice.
                sSql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode {0})", _officeCodes);
            }
            sSql += " WHERE s.hidden = 0";

            if (_sOrder != "")
            {
                sSql += " ORDER BY " + _sOrder;
            }
            else
            {
                sSql += " ORDER BY s.code";
            }

            fcbData.FullSql = sSql;
            return fcbData;
        }

        /// <summary>
        /// Returns the lowest-coded visible storehouse linked to the office and puts its name in
        /// _storehouseName. With AddonJejoPro and _bMakeYn both true, only rows with gubun 1
        /// qualify; _bMakeYn alone changes nothing.
        /// </summary>
        public static int GetFirstData(Database _db, int _officeCode, out string _storehouseName, bool _bMakeYn = false)
        {
            string sSql = "SELECT s.code, s.name FROM storehouses s";

            sSql += string.Format(" INNER JOIN office_x_storehouse os ON (os.scode = s.code AND os.ocode = {0})", _officeCode);
            sSql += " WHERE s.hidden = 0";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (_bMakeYn)
                {
                    sSql += " AND s.gubun = 1";
                }
            }

            sSql += " ORDER BY s.code ";
            sSql += " LIMIT 0, 1";

            DataTable dt = _db.GetDataTable(sSql);
            int nFisrtCode;
            // No match, or a null table, yields -1 and the Str03961 resource text as the name, so
            // callers must test for -1.
            if (dt == null || dt.Rows.Count < 1)
            {
                nFisrtCode = -1;
                _storehouseName = Properties.Resources.Str03961;
            }
            else
            {
                // The cast expects the code column as a boxed int.
                nFisrtCode = (int)dt.Rows[0][CODE_FIELD];
                _storehouseName = dt.Rows[0]["name"].ToString();
            }

            if (dt != null) dt.Dispose();

            return nFisrtCode;
        }

        // 지점별 첫 번째 창고를 캐시에서 조회 (로컬 캐시 사용)
        public static int GetFirstDataInCache(Database _db, int _officeCode, out string _storehouseName)
        {
            // Memoizes GetFirstData per office for 30 seconds under a key ending in the office
            // code, e.g. office 5 uses StoreHousesTable.GetFirstDataInCache.5. The -1 result is
            // cached too, so a storehouse linked within that window is not seen until the entry
            // expires. _bMakeYn is not passed, so the cached value is always the unfiltered one.
            var cache = System.Runtime.Caching.MemoryCache.Default;
            int nFisrtCode;

            // 지점별 캐시 키
            string cacheKey = string.Format("StoreHousesTable.GetFirstDataInCache.{0}", _officeCode);

            object obj = cache[cacheKey];
            // The stored value is a boxed KeyValuePair and cannot be null, so null here only means
            // no entry.
            if (obj == null)
            {
                nFisrtCode = GetFirstData(_db, _officeCode, out _storehouseName);

                var storeInfo = new KeyValuePair<int, string>(nFisrtCode, _storehouseName);

                var policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
                // Add keeps an entry stored by another caller in the meantime, so this call's
                // result is still returned even if it is not cached.
                cache.Add(cacheKey, storeInfo, policy);
            }
            else
            {
                KeyValuePair<int, string> storeInfo = (KeyValuePair<int, string>)obj;
                nFisrtCode = storeInfo.Key;
                _storehouseName = storeInfo.Value;
            }

            return nFisrtCode;
        }

        /// <summary>
        /// Convenience form for callers that need only the code; -1 still means no storehouse.
        /// </summary>
        public static int GetFirstDataInCache(Database _db, int _officeCode)
        {
            string storehouseName;
            return GetFirstDataInCache(_db, _officeCode, out storehouseName);
        }
        #endregion


        #region ----기타(생산전용)
        /// <summary>
        /// Prefers a storehouse flagged prodmakeyn = 1 and linked to the office. When that scalar
        /// comes back as the empty string, it falls back to the office's lowest linked code.
        /// </summary>
        public static int GetProdMakeStoreCode(Database _db, int _officeCode)
        {
            string sSql = string.Empty;
            string retStr = string.Empty;
            sSql = "SELECT a.code FROM storehouses AS a";
            sSql += " INNER JOIN office_x_storehouse AS b ON a.code = b.scode";
            sSql += " WHERE";
            sSql += " b.ocode = " + _officeCode.ToString();
            sSql += " AND a.prodmakeyn = 1";


            retStr = _db.ExecuteScalar(sSql);

            if (retStr == string.Empty)
            {
                sSql = "SELECT a.code FROM storehouses AS a";
                sSql += " INNER JOIN office_x_storehouse AS b ON a.code = b.scode";
                sSql += " WHERE";
                sSql += " b.ocode = " + _officeCode.ToString();
                sSql += " ORDER BY a.code";
                sSql += " LIMIT 1";
                retStr = _db.ExecuteScalar(sSql);
            }
            // If the fallback scalar is also the empty string, as when the office has no linked
            // storehouse, int.Parse throws FormatException.
            return int.Parse(retStr);
        }


        /// <summary>
        /// Same lookup as GetProdMakeStoreCode but on cst_cuttingyn and with no fallback: an empty
        /// scalar returns -1.
        /// </summary>
        public static int GetCuttingStoreCode(Database _db, int _officeCode)
        {
            string sSql = string.Empty;
            string retStr = string.Empty;
            sSql = "SELECT a.code FROM storehouses AS a";
            sSql += " INNER JOIN office_x_storehouse AS b ON a.code = b.scode";
            sSql += " WHERE";
            sSql += " b.ocode = " + _officeCode.ToString();
            sSql += " AND a.cst_cuttingyn = 1";


            retStr = _db.ExecuteScalar(sSql);

            if (retStr == string.Empty)
            {
                return -1;
            }
            return int.Parse(retStr);
        }


        /// <summary>
        /// Same pattern on cst_packyn; an empty scalar returns -1.
        /// </summary>
        public static int GetPackStoreCode(Database _db, int _officeCode)
        {
            string sSql = string.Empty;
            string retStr = string.Empty;
            sSql = "SELECT a.code FROM storehouses AS a";
            sSql += " INNER JOIN office_x_storehouse AS b ON a.code = b.scode";
            sSql += " WHERE";
            sSql += " b.ocode = " + _officeCode.ToString();
            sSql += " AND a.cst_packyn = 1";


            retStr = _db.ExecuteScalar(sSql);

            if (retStr == string.Empty)
            {
                return -1;
            }
            return int.Parse(retStr);
        }
        #endregion

        /// <summary>
        /// Preloads the shared name dictionary through the given _db. It does nothing when the
        /// dictionary is already cached or the query returns null.
        /// </summary>
        public static void WarmupNameCache(Database _db)
        {
            var cache = System.Runtime.Caching.MemoryCache.Default;

            var names = cache["StoreHousesTable.Names"] as Dictionary<int, string>;
            if (names != null)
                return;

            string sSql = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
            DataTable dtNames = _db.GetDataTable(sSql);
            if (dtNames == null)
                return;

            try
            {
                names = new Dictionary<int, string>();
                foreach (DataRow row in dtNames.Rows)
                {
                    int code = (int)row[CODE_FIELD];
                    // Repeated codes are skipped and the first name wins, so a repeat cannot throw
                    // here.
                    if (!names.ContainsKey(code))
                        names.Add(code, row["name"].ToString());
                }

                var policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                // Set is used because the absence check above and this store are separate steps;
                // an entry stored in between is replaced.
                cache.Set("StoreHousesTable.Names", names, policy);
            }
            finally
            {
                // The table is disposed even if building the dictionary throws.
                dtNames.Dispose();
            }
        }

        /// <summary>
        /// Adapter the generic find box uses: it opens the storehouse find window, reads the code
        /// and name from the chosen row, and resolves names typed as codes.
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                return new StoreHousesFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                // Starts the find window with an empty string parameter.
                return new StoreHousesFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// Passes _db on to GetName, which uses it only for the single-row lookup when the
            /// dictionary is already cached.
            /// </summary>
            public string GetNameByCode(string _code, Database _db)
            {
                return StoreHousesTable.GetName(_code, _db);
            }
        }
    }
}
