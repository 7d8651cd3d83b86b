/*
 * Reads and writes the equip table and supplies equipment lists to the rest of the application.
 * Insert and update build SQL text through the m_db append helpers, after IsValidInput unless the
 * caller says the row was already validated. Delete runs IsValidDelete first, which refuses code 0
 * and any code still referenced by the listed production tables. A successful insert or update
 * sets the static m_bComboItemsChanged flag, and the next GetGridComboBoxItems call then reloads
 * its cached table. GetName keeps a code-to-name dictionary in MemoryCache that expires ten
 * minutes after it was last stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Text;
using System.Runtime.Caching;
using MjLib.DB;
using J3Main;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 설비 테이블 사용자 함수 정의
    /// </summary>
    class EquipTable : TableBase
    {
        #region 상수

        /// <summary>
        /// Table name and key column handed to the base class; the static members below use
        /// TABLE_NAME and CODE_FIELD directly because they have no instance.
        /// </summary>
        private const string TABLE_NAME = "equip";              // 코드값이 유니크한 테이블명
        private const string CODE_FIELD = "equip_code";            // 코드 필드

        /// <summary>
        /// Range for equip_code: CODE_MAX is the upper bound given to GetNewCode, and both values
        /// bound the range check on edit in IsValidInput.
        /// </summary>
        public const int CODE_MIN = 1;
        public const int CODE_MAX = 9999;

        #endregion

        #region 테이블 정의
        /*

          테이블 이름 : equip
          설명 : 설비 테이블

         */
        /*
        CREATE TABLE `equip` (
  `equip_code` int(10) NOT NULL DEFAULT '0' COMMENT '설비코드',
  `equip_code2` int(10) DEFAULT NULL COMMENT '설비코드2',
  `equip_name` varchar(30) NOT NULL DEFAULT '' COMMENT '설비명',
  `equip_cate_code` varchar(11) DEFAULT NULL COMMENT '설비분류',
  `rout_code` varchar(10) DEFAULT NULL COMMENT '공정코드',
  `equip_gbn` varchar(14) DEFAULT NULL COMMENT '설비구분',
  `equip_type` varchar(7) DEFAULT NULL COMMENT '설비타입',
  `buy_dt` date DEFAULT NULL COMMENT '구입일자',
  `disuse_dt` date DEFAULT NULL COMMENT '폐기일자',
  `equip_no` varchar(20) DEFAULT NULL COMMENT '제조번호',
  `equip_man` varchar(100) DEFAULT NULL COMMENT '설비관리자',
  `remark` char(50) DEFAULT NULL COMMENT '비고',
  `data_created` datetime DEFAULT NULL COMMENT '생성날짜',
  `data_creater` int(10) DEFAULT NULL COMMENT '생성자',
  `data_updated` datetime DEFAULT NULL COMMENT '업데이트날짜',
  `data_updater` int(10) DEFAULT NULL COMMENT '업데이트자'
) 
         */

        #endregion

        #region 멤버 변수

        private static DataTable m_dtGridComboBoxItems = null;          // 캐시 데이터
        /// <summary>
        /// Set after every successful insert or update; GetGridComboBoxItems disposes its cached
        /// table, clears this flag and queries again. It is static, so a change made through any
        /// instance marks the shared cache stale.
        /// </summary>
        private static bool m_bComboItemsChanged = false;
        #endregion

        #region 생성자

        /// <summary>
        /// Registers the table, its key field and a flag with TableBase; the key-based helpers such
        /// as KeyField and TableName come from here.
        /// </summary>
        public EquipTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            
        }
        #endregion

        #region 데이터 테이블에 행 삽입

        /// <summary>
        /// 행 삽입
        /// </summary>
        /// <param name="_dtRow">삽입할 정보를 가진 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true so the uniqueness and length queries
            // are not run twice.
            if (_isCheckedValidity == false)        // 유효성 체크를 안했다면 체크 후 진행한다
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
                return false;

            }

            // 코드 설비 세팅
            int code = GetNewCode(_dtRow, CODE_MAX, "");
            // A code below 1 means GetNewCode could not supply one under CODE_MAX, so nothing is
            // written.
            if (code < 1)
                return false;


            // 설비코드2 세팅
            string equipcode2 = string.Empty;
            // A DBNull value also gives an empty string here, so both a null and a blank
            // equip_code2 get a generated value.
            if (_dtRow["equip_code2"].ToString() == string.Empty)
            {
                // An empty result means no next number was produced; the insert is abandoned
                // before any SQL runs.
                equipcode2 = m_db.GetNextCodeNum(TABLE_NAME, "equip_code2", 6, "");
                if (equipcode2.ToString().Equals(string.Empty))
                    return false;

            }
            else
            {
                equipcode2 = _dtRow["equip_code2"].ToString();
            }



            // SQL 정의
            string sql = string.Empty;
            StringBuilder values = new StringBuilder();



            // The column order here must match the order of the append calls below, 15 columns
            // against 15 values. data_updated is not listed, so a new row leaves it at the column
            // default.
            sql = "insert into equip(equip_code, equip_code2  , equip_name  ,equip_cate_code , rout_code    , equip_gbn   , equip_type                 , buy_dt      , disuse_dt   , equip_no    , equip_man                  , remark      , data_created , data_creater , data_updater) values (";

            // Each helper appends one value, with its separator, to the values builder; the suffix
            // decides how the value is written.
            m_db.InsertAppendN(values, code);                           // equip_code
            m_db.InsertAppendA(values, equipcode2);                          // equip_code2
            m_db.InsertAppendA(values, _dtRow["equip_name"]);           // equip_name
            m_db.InsertAppendA(values, _dtRow["equip_cate_code"]);      // equip_cate_code
            m_db.InsertAppendN(values, _dtRow["rout_code"]);            // rout_code
            m_db.InsertAppendA(values, _dtRow["equip_gbn"]);            // equip_gbn
            m_db.InsertAppendA(values, _dtRow["equip_type"]);           // equip_type
            m_db.InsertAppendD(values, _dtRow["buy_dt"]);               // buy_dt
            m_db.InsertAppendD(values, _dtRow["disuse_dt"]);            // disuse_dt
            m_db.InsertAppendA(values, _dtRow["equip_no"]);             // equip_no
            m_db.InsertAppendA(values, _dtRow["equip_man"]);            // equip_man
            m_db.InsertAppendA(values, _dtRow["remark"]);               // remark


            // data_created receives the text NOW() through the same helper used for numeric
            // columns, rather than a client-side timestamp.
            m_db.InsertAppendN(values, "NOW()");                  // data_created    
            m_db.InsertAppendN(values, _dtRow["data_creater"]);
            m_db.InsertAppendN(values, _dtRow["data_updater"]);

            // Closes the VALUES list; the builder holds only values, so it is joined onto the
            // column list next.
            values.Append(")");

            sql += values.ToString();

            // Zero affected rows counts as failure, and the cache flag is left untouched.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
           
            // Marks the grid combo list stale so the new equipment appears on its next read.
            m_bComboItemsChanged = true;
            return true;        // 성공
        }

        /// <summary>
        /// 행 업데이트
        /// </summary>
        /// <param name="_dtRow">변경할 정보를 가진 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false) // 유효성 체크를 안했다면 체크 후 진행한다
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                    return false;
            }

            // SQL 정의
            string sql = string.Empty;

            StringBuilder updates = new StringBuilder();



            sql = "UPDATE equip SET ";

            // equip_type is in the update list, so edits to it are saved. equip_code2 is not: it is
            // set on insert only (the save window assigns and checks it for a new row only).
            m_db.UpdateAppendA(updates, _dtRow, "equip_name");
            m_db.UpdateAppendA(updates, _dtRow, "equip_type");
            m_db.UpdateAppendA(updates, _dtRow, "rout_code");
            m_db.UpdateAppendA(updates, _dtRow, "equip_gbn");
            m_db.UpdateAppendA(updates, _dtRow, "equip_cate_code");
            m_db.UpdateAppendD(updates, _dtRow, "buy_dt");
            m_db.UpdateAppendD(updates, _dtRow, "disuse_dt");
            m_db.UpdateAppendA(updates, _dtRow, "equip_no");
            m_db.UpdateAppendA(updates, _dtRow, "equip_man");
            m_db.UpdateAppendA(updates, _dtRow, "remark");

            // data_updated is not set in this statement; only the updater id is written.
            m_db.UpdateAppendN(updates, _dtRow, "data_updater");

            // The key value is escaped and quoted as text, so a code such as 12 becomes WHERE
            // equip_code = '12'.
            updates.AppendFormat(" WHERE equip_code = '{0}'", EscapeSql(_dtRow[CODE_FIELD].ToString()));

            sql += updates.ToString();


            // As with insert, zero affected rows is failure and the cache flag is not set.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            return false;

            m_bComboItemsChanged = true;
            return true;        // 성공
        }

        /// <summary>
        /// 행 삭제
        /// </summary>
        /// <param name="_code">조건에 해당 할 때 삭제할 행</param>
        /// <param name="_isCheckedValidity">데이터 유효성 체크를 했는지 여부, 미리 했다면 체크하지 않는다</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Skipping this also skips the code 0 guard and the foreign-key checks in
            // IsValidDelete.
            if (_isCheckedValidity == false) // 유효성 체크를 안했다면 체크 후 진행한다
            {
                if (IsValidDelete(_code) == false)
                    return false;

            }





            // Uses the base-class table and key names; a failure shows the delete-failed message
            // before returning false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }


            return true;           // 성공
        }
        #endregion

        #region 데이터 조건 체크

        /// <summary>
        /// 데이터 Validate
        /// </summary>
        /// <param name="_saveMode">저장모드</param>
        /// <param name="_dtRow">검사할 행</param>
        /// <returns>통과여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base checks run first; after that each check below stops at the first failure, so at
            // most one problem is reported per call. For example, a 31-character equip_name fails
            // at the length check and never reaches the uniqueness query.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;



            if (IsValidCaseMaxLength("설비명", "equip_name", _dtRow, 30) == false)
                return false;

            if (IsValidCaseMaxLength("설비분류", "equip_cate_code", _dtRow, 11) == false)
                return false;

            if (IsValidCaseMaxLength("공정코드", "rout_code", _dtRow, 20) == false)
                return false;

            if (IsValidCaseMaxLength("설비구분", "equip_gbn", _dtRow, 14) == false)
                return false;

            if (IsValidCaseMaxLength("설비타입", "equip_type", _dtRow, 7) == false)
                return false;

            if (IsValidCaseMaxLength("구입일자", "buy_dt", _dtRow, 150) == false)
                return false;

            if (IsValidCaseMaxLength("폐기일자", "disuse_dt", _dtRow, 100) == false)
                return false;

            if (IsValidCaseMaxLength("제조번호", "equip_no", _dtRow, 20) == false)
                return false;

            if (IsValidCaseMaxLength("설비관리자", "equip_man", _dtRow, 100) == false)
                return false;

            if (IsValidCaseMaxLength("비고", "remark", _dtRow, 50) == false)
                return false;

            // Duplicate names are rejected before the required checks; an empty name would reach
            // this uniqueness query before being reported as missing.
            if (IsValidCaseUniq("설비명", "equip_name", _dtRow, false, true, _saveMode, "", false, false) == false)
                return false;

            
            if (IsValidCaseRequired("설비명", "equip_name", _dtRow) == false)
                return false;

            if (IsValidCaseRequired("공정코드", "rout_code", _dtRow) == false)
                return false;


            // Only on edit and only when the row has a key: a code of 10000 fails the range check
            // against 1..9999, and the second check rejects a code already used by another row.
            if (_saveMode == SaveMode.EDIT && _dtRow[KeyField] != DBNull.Value)
            {
                if (IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false)
                    return false;



                if (IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false) == false)
                    return false;

            }

          

            return true;
        }

        /// <summary>
        /// 데이터 등록시 콤보 상자에서 검사하고 걸러낸다,<br></br>
        /// db에서 쓰는 데이터인지 검사 한다.
        /// </summary>
        /// <param name="_code">설비코드값</param>
        /// <returns></returns>
        public bool DataRegisterCheck(string _code)
        {
            // Each call counts rows where data_creater or data_updater equals _code; checks stop
            // at the first hit, which shows its title in a message.
            if (DataRegisterErrorMessage(CODE_FIELD, "설비코드", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_name", "설비명", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_cate_code", "설비분류", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("rout_code", "공정명", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_gbn", "설비구분", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_type", "설비타입", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("buy_dt", "구입일자", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("disuse_dt", "폐기일자", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_no", "제조번호", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("equip_man", "설비담당자", _code) == false)
            { return false; }

            if (DataRegisterErrorMessage("remark", "비고", _code) == false)
            { return false; }





            return true;
        }

        /// <summary>
        /// The first argument is passed to GetRowCount as the table to count in, and the built
        /// clause is its condition.
        /// </summary>
        private bool DataRegisterErrorMessage(string _tableName, string _title, string _code, bool _bCreator = true, bool _bUpdater = true)
        {
            string sql = string.Empty;
            sql = "";


            // Default clause matches either column. With _bCreator false only data_updater is
            // tested; with _bUpdater false only data_creater; if both are false the second
            // assignment wins and only data_creater is tested.
            sql = string.Format(" data_creater = '{0}' OR data_updater = '{0}'", EscapeSql(_code));

            if (_bCreator != true)
            { sql = string.Format(" data_updater = '{0}'", EscapeSql(_code)); }

            if (_bUpdater != true)
            { sql = string.Format(" data_creater = '{0}'", EscapeSql(_code)); }

            // Any matching row, even one, blocks the caller and shows Str03872 filled with the
            // title.
            if (GVar.Db.GetRowCount(_tableName, sql, false) > 0)
            {
                MessageBox.Show(string.Format(J3Main.Properties.Resources.Str03872, _title));
                return false;
            }

            return true;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="_value">문자열 값</param>
        /// <returns>이스케이프된 문자열</returns>
        private static string EscapeSql(string _value)
        {
            // A null value becomes an empty string, so the quoted SQL literal is '' rather than an
            // exception.
            if (_value == null)
                return string.Empty;
            // Backslashes are doubled and single quotes doubled: a'b\c becomes a''b\\c, keeping
            // the value inside its quotes.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region IsValidCase... 함수 재정의

        /// <summary>
        /// 삭제할 행의 유효성을 체크합니다.
        /// </summary>
        /// <param name="_code">삭제할 행의 설비코드</param>
        /// <returns>통과여부</returns>
        public override bool IsValidDelete(string _code)
        {
            // Base checks first, then code 0 is refused with the default-data message;
            // GetFillComboBoxData_New always lists code 0.
            if (base.IsValidDelete(_code) == false)
                return false;



            if (_code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }


            // Each row names a table, the column holding the equipment code, and the label used in
            // the message; add a row here when another table refers to equip_code.
            string[,] checkForeignKeys = new string[,] 
            {
                { "prodplan_mmdd", CODE_FIELD, "생산계획테이블" },
                { "prod_order", CODE_FIELD, "작업지시테이블" },
                { "prod_result", CODE_FIELD, "설비분류테이블" }                     //추가될 시, 여기에 넣어줄것!
            };

            // The true argument is passed through to IsOkForeignKeyChecks; a failed check stops
            // the delete.
            if (IsOkForeignKeyChecks(_code, checkForeignKeys, true) == false)
                return false;




            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            return true;
        }

        #endregion



        #region 유저 함수

        /// <summary>
        /// 데이터 테이블 만들기
        /// </summary>
        /// <param name="dataTable">설비 테이블</param>
        /// <param name="_code">조건 검색</param>
        /// <returns></returns>
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // The default -1 lies outside CODE_MIN..CODE_MAX. A null table from the query is
            // reported as false, and the out parameter is then null.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code), true);
            if (dataTable == null)
                return false;
            return true;
        }

        /// <summary>
        /// 설비 테이블 SELECT 문 가져오기
        /// </summary>
        /// <param name="_code">조건 검색</param>
        /// <returns></returns>
        string GetSelectQuery(string _code)
        {
            // All four joins are INNER, so a row is returned only if rout_code matches
            // mft_process_m and equip_man, data_creater and data_updater each match an employees
            // code. The name columns give the grid display text next to the stored codes.
            return
                " SELECT a.equip_code                                        " +
                "       ,a.equip_code2                                       " +
                "       ,a.equip_name                                        " +
                "       ,a.equip_cate_code                                   " +
                "       ,a.rout_code                                         " +
                "       ,a.equip_gbn                                         " +
                "       ,a.equip_type                                        " +
                "       ,a.buy_dt                                            " +
                "       ,a.disuse_dt                                         " +
                "       ,a.equip_no                                          " +
                "       ,e.name AS equip_man_name                            " +
                "       ,a.equip_man AS equip_man                            " +
                "       ,a.remark,b.name AS rout_name                        " +
                "       ,a.data_created                                      " +
                "       ,a.data_creater                                      " +
                "       ,f.name as data_creater_name                         " +
                "       ,a.data_updated                                      " +
                "       ,a.data_updater                                      " +
                "       ,g.name as data_updater_name                         " +
                "       FROM equip AS a                                      " +
                "       INNER JOIN mft_process_m b ON a.rout_code = b.code   " +
                "       INNER JOIN employees e ON a.equip_man = e.code       " +
                "       INNER JOIN employees f ON a.data_creater = f.code    " +
                "       INNER JOIN employees g ON a.data_updater = g.code    " +

                " where a.equip_code ='" + EscapeSql(_code) + "' ";
        }
        #endregion

        #region 매핑 함수

        /// <summary>
        /// 새로 추가할 때 그리드에 보여줄 데이터
        /// </summary>
        /// <param name="_dtTable">데이터 테이블</param>
        /// <returns>데이터 로우</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // equip_man is preset to 0 so a new row starts with a value rather than DBNull.
            DataRow ret = base.GetNewRow(_dtTable);

            ret["equip_man"] = 0;

            return ret;
        }
        /// <summary>
        /// 코드로 설비명 가져오기
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_db"></param>
        /// <returns></returns>
        public static string GetName(string _code, Database _db)
        {
            string sql;
            string name = string.Empty;

            //그리드용 이름 가져오기
            ObjectCache cache = MemoryCache.Default;
            // All callers share this cache entry; it holds every code-to-name pair keyed by int,
            // read from the default MemoryCache.
            Dictionary<int, string> equipNames = cache["EquipTable.Names"] as Dictionary<int, string>;

            // The entry is missing on first use or after its ten-minute absolute expiry; the whole
            // table is then read through GVar.Db rather than _db.
            if (equipNames == null)  //새로 생성!
            {
                sql = string.Format("SELECT equip_code AS code, equip_name AS name FROM {0}", TABLE_NAME);
                DataTable dt = GVar.Db.GetDataTable(sql);

                //패치
                equipNames = new Dictionary<int, string>();
                foreach (DataRow drow in dt.Rows)
                {
                    // equip_code is cast directly to int, and Add throws if the same code appears
                    // twice in the result.
                    equipNames.Add((int)drow["code"], drow["name"].ToString());
                }

                //캐시
                CacheItemPolicy cachePolicy = new CacheItemPolicy();
                // Expiry is absolute, so the dictionary is rebuilt ten minutes after it was stored
                // however often it is read.
                cachePolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("EquipTable.Names", equipNames, cachePolicy);

                // int.Parse throws for a non-numeric code. When the code is not found, TryGetValue
                // sets name to null, so the method returns null rather than the empty string.
                equipNames.TryGetValue(int.Parse(_code), out name);
            }
            else  //정보가 있으면, 출력, 없으면 새로 세팅(MariaDB 사용한다, I/O 최소화할것)
            {
                // A cached code returns at once. A miss triggers a single-row query, covering
                // equipment added after the dictionary was built.
                if (equipNames.TryGetValue(int.Parse(_code), out name))
                {
                    // 정보 존재!
                    return name;
                }
                else
                {
                    // 정보 없음.(많이 드문 경우 -> 최근에 추가, 수정한 설비)
                    sql = string.Format("select equip_name from {0} where equip_code = {1}", TABLE_NAME, int.Parse(_code));
                    // This query uses the _db parameter, unlike the full load above; a null result
                    // leaves name null from TryGetValue.
                    object obj = _db.ExecuteScalarObject(sql);
                    if (obj != null)
                    {
                        name = obj.ToString();
                        // Adds to the dictionary instance already in the cache; Set then stores it
                        // again, restarting the ten-minute expiry.
                        equipNames.Add(int.Parse(_code), name);
                        CacheItemPolicy cachePolicy = new CacheItemPolicy();
                        cachePolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("EquipTable.Names", equipNames, cachePolicy);
                    }
                }
            }

            return name;
        }
        #endregion
        #region 그리드 콤보 박스 아이템 가져오기

        /// <summary>
        /// 그리드의 콤보박스 아이템을 가져옵니다.
        /// </summary>
        /// <remarks>캐시를 이용해 호출할 때마다 DB에서 불러오는 작업을 줄입니다</remarks>
        /// <returns>code와 name으로 이루어진 테이블</returns>
        public static DataTable GetGridComboBoxItems(Database _db)
        {
            // Reloads on first use or after an insert or update set the flag; otherwise the same
            // static table is returned to every caller.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged == true)
            {
                if (m_bComboItemsChanged == true)
                {
                    // The old table is disposed before it is replaced, so callers should not keep
                    // a reference across a reload.
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                
                    m_bComboItemsChanged = false;
                }

                StringBuilder sql = new StringBuilder();

                // Display text is name then code, so equipment named Press with code 12 shows as
                // Press (12); rows come back in code order, disposed equipment included.
                sql.Append("SELECT equip_code, CONCAT(equip_name, ' (', equip_code, ')') AS name FROM equip");
                sql.Append(" ORDER BY equip_code");
                m_dtGridComboBoxItems = _db.GetDataTable(sql.ToString());
            }

            return m_dtGridComboBoxItems;
        }

        #endregion

        #region 찾기창
        /// <summary>
        /// Adapter for the shared find window: opens EquipFindWindow, reads code and name from the
        /// chosen row, and resolves names through the cached GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {

            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new EquipFindWindow(_parms);
            }

            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                // Starts the find window with an empty string parameter.
                return new EquipFindWindow.Params("");
            }


            public void SetFindedData(out string _code, out string _name, System.Data.DataRow _dtRow)
            {

                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["equip_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Goes through the MemoryCache lookup, so a null comes back for an unknown code.
                return EquipTable.GetName(_code, _db);
            }


        }
        #endregion

        #region 더블 콤보박스
        /// <summary>
        /// Lists only equipment with no disposal date, labelled like [12] Press and ordered by
        /// code; the table name passes through GMod.GetTransTable.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            return new Modules.FillComboBoxUtil.FillComboBoxData()
            {
                TableName = GMod.GetTransTable(TABLE_NAME),
                ValueField = CODE_FIELD,
                DisplayField = "name",

                SqlSelect = "CONCAT('[', equip_code, '] ', equip_name) AS name",
                SqlWhere = " disuse_dt is null ",

                SqlOrderBy = "equip_code "
            };
        }
        #endregion

        #region 제품별 설비 콤보박스
        /// <summary>
        /// Product-filtered list: in add mode with a product code, the product's equipment from
        /// product_equip plus the code 0 row; otherwise, or when the product has no entries, every
        /// equipment row.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_New(bool _bSaveModeAdd = false, int _iPcode = -1)
        {
            Modules.FillComboBoxUtil.FillComboBoxData _ret = new Modules.FillComboBoxUtil.FillComboBoxData();

            string _strSql = string.Empty;
            if (_bSaveModeAdd == true && _iPcode != -1)
            {
                _strSql = "SELECT COUNT(*) AS cnt FROM product_equip AS a WHERE a.pcode = " + _iPcode.ToString();
                // The count comes back as text and is parsed; zero or more rows decide which query
                // is used.
                if (int.Parse(GVar.Db.ExecuteScalar(_strSql)) > 0)
                {
                    // The UNION ALL puts the code 0 row first in the set, then the product's
                    // equipment; the outer query orders by equip_code2. Labels here have no space
                    // after the bracket, as in [A001]Press.
                    _strSql = "SELECT a.code, a.name, a.equip_code2 FROM(";
                    _strSql += " SELECT a.equip_code AS code, CONCAT('[', a.equip_code2, ']', a.equip_name) AS name, a.equip_code2";
                    _strSql += " FROM equip AS a";
                    _strSql += " WHERE";
                    _strSql += " a.equip_code = 0";
                    _strSql += " UNION ALL";
                    _strSql += " SELECT a.equip_code AS code, CONCAT('[', a.equip_code2, ']', a.equip_name) AS name, a.equip_code2";
                    _strSql += " FROM equip AS a";
                    _strSql += " INNER JOIN product_equip AS b ON a.equip_code = b.equip_code";
                    _strSql += " WHERE";
                    _strSql += " b.pcode = " + _iPcode.ToString();
                    _strSql += " ) AS a";
                    _strSql += " ORDER BY a.equip_code2";
                }
                else
                {
                    // Clearing the text makes the block below build the unfiltered list.
                    _strSql = "";
                }
            }

            // Also reached when _bSaveModeAdd is false or _iPcode is -1, so edit mode always sees
            // all equipment.
            if (_strSql == string.Empty)
            {
                _strSql = "SELECT a.equip_code AS code , CONCAT('[', a.equip_code2, ']', a.equip_name) as name";
                _strSql += " FROM equip AS a";
                _strSql += " ORDER BY a.equip_code2";
            }
                

            // A full statement is supplied here, unlike GetFillComboBoxData, which fills the
            // separate table, select, where and order parts.
            _ret.FullSql = _strSql;
            _ret.ValueField = "code";
            _ret.DisplayField = "name";
            return _ret;
        }
        #endregion
    }
}
