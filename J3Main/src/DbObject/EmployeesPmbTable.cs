/*
 * Maps one employees table to insert, update, delete, validation and lookup operations, building
 * SQL text from DataRow columns and running it through a Database instance inherited from
 * TableBase. InsertRow and UpdateRow first call IsValidInput unless the caller says validation is
 * already done, then hash the login password with SHA-256 before writing it. Two static caches are
 * kept: a MemoryCache dictionary of code-to-name pairs used by GetName, and a DataTable of grid
 * combo-box items that is rebuilt after a successful insert or update sets the shared changed
 * flag. LoadDataTable reads one employee together with the names of the employees who created and
 * last updated it.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.Caching;
using System.Collections.Generic;
using System.Windows;
using MjLib.DB;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    /// <summary>
    /// Table class whose key column is the numeric code, allowed from CODE_MIN to CODE_MAX when
    /// supplied on insert; the static members below are shared by every instance.
    /// </summary>
    class EmployeesPmbTable : TableBase
    {
        #region 멤버변수
        /// <summary>
        /// 테이블명
        /// </summary>
        private const string TABLE_NAME = "employees_pmb";
        /// <summary>
        /// 키값. (클래스 생성자에서 생성시 지정해준다.)
        /// </summary>
        private const string CODE_FIELD = "code";

        /// <summary>
        /// 키값 최소
        /// </summary>
        public const int CODE_MIN = 1;

        /// <summary>
        /// 키값 최대
        /// </summary>
        public const int CODE_MAX = 9999;

        /// <summary>
        /// Grid의 Combobox에서 사용하는 캐시용 데이터 테이블.
        /// </summary>
        static DataTable m_dtGridComboBoxItems = null;
        /// <summary>
        /// Grid의 Combobox에서 사용하는 캐시의 변경여부.
        /// </summary>
        static bool m_bComboItemsChanged = false;
        #endregion

        /// <summary>
        /// 생성자.
        /// </summary>
        /// <param name="_db">DB연결용 Database클래스 인스턴스</param>
        public EmployeesPmbTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD)
        {
        }

        #region 메서드
        /// <summary>
        /// 테이블에 데이터를 입력하는 Insert문을 실행.
        /// </summary>
        /// <param name="_dtRow">입력할 데이터가 들어있는 DataRow.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        ///
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력 데이터가 유효한지 검토한다.
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // 새로운 코드 가져오기
            int iNewCode = GetNewCode(_dtRow, CODE_MAX);
            if (iNewCode < 1)
            {
                return false;
            }

            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // The column list has 23 entries and the appends below must follow the same order:
            // code, the row fields, login_passwd, auth_group_code, then NOW() for data_created,
            // data_creator and data_updater.
            sSql = "INSERT INTO employees_pmb (code, name, empl_no, ocode, scode, deptcode, ssn, joindate, leavedate, ";
            sSql += " zipcode, addr_m, addr_d, telno, hpno, hidden, remarks, email, login_id, login_passwd, auth_group_code, ";
            sSql += " data_created, data_creator, data_updater";
            sSql += " ) VALUES (";
            m_db.InsertAppendN(sb, iNewCode);
            m_db.InsertAppendA(sb, _dtRow["name"]);
            m_db.InsertAppendA(sb, _dtRow["empl_no"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["scode"]);
            m_db.InsertAppendN(sb, _dtRow["deptcode"]);
            m_db.InsertAppendA(sb, _dtRow["ssn"]);
            m_db.InsertAppendD(sb, _dtRow["joindate"]);
            m_db.InsertAppendD(sb, _dtRow["leavedate"]);
            m_db.InsertAppendA(sb, _dtRow["zipcode"]);
            m_db.InsertAppendA(sb, _dtRow["addr_m"]);
            m_db.InsertAppendA(sb, _dtRow["addr_d"]);
            m_db.InsertAppendA(sb, _dtRow["telno"]);
            m_db.InsertAppendA(sb, _dtRow["hpno"]);
            m_db.InsertAppendN(sb, _dtRow["hidden"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendA(sb, _dtRow["email"]);
            m_db.InsertAppendA(sb, _dtRow["login_id"]);

            // With no login id the password column is stored as NULL whatever was typed; otherwise
            // the typed password is stored only as its SHA-256 hash, with quotes added here
            // because it goes through the N appender like the literal NULL and NOW() texts.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
            { m_db.InsertAppendN(sb, "NULL"); }
            else{ m_db.InsertAppendN(sb, string.Format("'{0}'", MjLib.Crypto.GetSHA256Hash(_dtRow["login_passwd"].ToString()))); }
            
            m_db.InsertAppendN(sb, _dtRow["auth_group_code"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            // The VALUES part is built separately in sb and appended to the column list only once
            // all 23 values are in place.
            sSql += sb.ToString();

            // Zero affected rows counts as failure, so the combo cache stays unchanged.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // Marks the grid combo items as stale so the next GetGridComboBoxItems call reloads
            // them.
            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// 테이블에 데이터를 수정하는 Update문을 실행.
        /// </summary>
        /// <param name="_dtRow">수정할 데이터가 들어있는 DataRow.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력 데이터가 유효한지 검토한다.
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sSql = string.Empty;
            StringBuilder sb = new StringBuilder();

            // Code, data_created and data_creator are not in the SET list, so an update never
            // changes the key or the creation record.
            sSql = "UPDATE employees_pmb SET ";

            m_db.UpdateAppendA(sb, _dtRow, "name");
            m_db.UpdateAppendA(sb, _dtRow, "empl_no");
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendN(sb, _dtRow, "scode");
            m_db.UpdateAppendN(sb, _dtRow, "deptcode");
            m_db.UpdateAppendA(sb, _dtRow, "ssn");
            m_db.UpdateAppendD(sb, _dtRow, "joindate");
            m_db.UpdateAppendD(sb, _dtRow, "leavedate");
            m_db.UpdateAppendA(sb, _dtRow, "zipcode");
            m_db.UpdateAppendA(sb, _dtRow, "addr_m");
            m_db.UpdateAppendA(sb, _dtRow, "addr_d");
            m_db.UpdateAppendA(sb, _dtRow, "telno");
            m_db.UpdateAppendA(sb, _dtRow, "hpno");
            m_db.UpdateAppendN(sb, _dtRow, "hidden");
            m_db.UpdateAppendA(sb, _dtRow, "remarks");
            m_db.UpdateAppendA(sb, _dtRow, "email");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            m_db.UpdateAppendN(sb, _dtRow, "auth_group_code");
            m_db.UpdateAppendA(sb, _dtRow, "login_id");

            // An empty login id clears the stored password; a non-empty login id with an empty
            // password leaves the stored hash unchanged. Because GetSelectQuery loads login_passwd
            // as an empty string, saving a loaded row without typing a new password keeps the old
            // one.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
            { m_db.UpdateAppendN(sb, "login_passwd", "NULL"); }
            else
            {
                // 아이디와 비밀번호가 있을때
                if (!string.IsNullOrEmpty(_dtRow["login_id"].ToString()) && !string.IsNullOrEmpty(_dtRow["login_passwd"].ToString()))
                {
                    sb.AppendFormat(", login_passwd = '{0}'", MjLib.Crypto.GetSHA256Hash(_dtRow["login_passwd"].ToString()));
                }
            }
            // The row's own code selects the record to update.
            sb.AppendFormat(" WHERE code = {0}", _dtRow[CODE_FIELD]);

            sSql += sb.ToString();

            // Zero affected rows, for example when no employee has this code, makes the update
            // report failure.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            m_bComboItemsChanged = true;
            return true;
        }

        /// <summary>
        /// 해당키에 데이터를 지우는 Delete문을 실행.
        /// </summary>
        /// <param name="_code">지울 사원코드.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 입력 데이터가 유효한지 검토한다.
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            // The code must be numeric because it is formatted into the product_d statement below;
            // for example "12" passes, "abc" shows the delete-failed message.
            int iCode;
            if (!int.TryParse(_code, out iCode))
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //해당 매니저의 일정을 같이 삭제
            m_db.ExecuteDeleteN("schedules", "charge_code", _code);

            //상품매출원가의 원가기준에 연결된 코드제거
            string strSql = String.Format("UPDATE product_d SET sale_charge_code = '' WHERE sale_charge_code = {0}", iCode);
            m_db.ExecuteNonQuery(strSql);

            // Only this final delete decides success; zero affected rows shows the delete-failed
            // message.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력하려는 데이터가 유효한지 체크한다. 데이터 유효성 검토를 통과하지 못하면 에러 정보를 기록하고 false를 반환한다.
        /// </summary>
        /// <param name="_saveMode">EDITENUM SaveMode : ADDMODE, EDITMODE.</param>
        /// <param name="_dtRow">검토할 데이터가 들어있는 DataRow.</param>
        /// <returns>유효성 검토 통과여부(pass=true).</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            #region 기본체크
            //exRow 검토
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            #endregion

            #region 입력가능 문자수 체크
            // Each length check gets the display caption, the column and a maximum character
            // count, for example at most 30 characters for name and 14 for ssn.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00138, "name", _dtRow, 30))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00757, "empl_no", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00769, "ssn", _dtRow, 14))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00292, "zipcode", _dtRow, 7))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00293, "addr_m", _dtRow, 150))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00296, "addr_d", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00185, "telno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00294, "hpno", _dtRow, 20))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00191, "email", _dtRow, 50))
            {
                return false;
            }

            if (!IsValidCaseMaxLength(Properties.Resources.Str00765, "login_id", _dtRow, 20))
            {
                return false;
            }
            if (!IsValidCaseMaxLength(Properties.Resources.Str03815, "login_passwd", _dtRow, 40))
            {
                return false;
            }
            #endregion

            #region 빈값체크
            // 공백 불가능한 필드 체킹
            if (!IsValidCaseRequired(Properties.Resources.Str00753, "name", _dtRow))
            {
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str01333, "ocode", _dtRow))
            {
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str00984, "scode", _dtRow))
            {
                return false;
            }
            if (!IsValidCaseRequired(Properties.Resources.Str01781, "deptcode", _dtRow))
            {
                return false;
            }
            #endregion

            #region 포멧(유효성)체크
            // The ssn format check can be turned off through IsSkipValidation; email and zipcode
            // formats are always checked.
            if (!IsSkipValidation("ssn")
                && !IsValidFormat(MjLib.DataVerify.IsValidJuMinNumb, Properties.Resources.Str00769, "ssn", _dtRow, true))
            {
                return false;
            }
            if (!IsValidFormat(MjLib.DataVerify.IsValidEmail, Properties.Resources.Str00191, "email", _dtRow, true))
            {
                return false;
            }
            if (!IsValidFormat(MjLib.DataVerify.IsValidZipCode, Properties.Resources.Str00292, "zipcode", _dtRow, true))
            {
                return false;
            }
            // Hidden accepts only 0 or 1.
            if (!IsValidCaseRange(Properties.Resources.Str00766, "hidden", _dtRow, 0, 1))
            {
                return false;
            }
            #endregion

            #region 중복체크
            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00757, "empl_no", _dtRow, true, true, _saveMode))
            {
                // Employee number, ssn, email, phone and mobile numbers must not repeat in other
                // employee rows; the save mode is passed so an edited row can be handled
                // differently from a new one.
                return false;
            }

            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00769, "ssn", _dtRow, true, true, _saveMode))
            {
                return false;
            }

            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00191, "email", _dtRow, true, true, _saveMode))
            {
                return false;
            }

            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00185, "telno", _dtRow, true, true, _saveMode))
            {
                return false;
            }

            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00294, "hpno", _dtRow, true, true, _saveMode))
            {
                return false;
            }

            //유일해야하는 필드 체킹
            if (!IsValidCaseUniq(Properties.Resources.Str00765, "login_id", _dtRow, false, true, _saveMode))///로그인 아이디는 저장값이 업을 수 있기 때문에(NULL이나 공백으로 올 수 있다.)
            {
                // login_id passes false as the first flag, unlike the other uniqueness checks,
                // since the login id may be stored as NULL or blank.
                return false;
            }
            #endregion

            #region 예외사항 체크
            // 추가 일때
            if (_saveMode == SaveMode.ADDNEW)
                {
                    // 키값이 있으면 체크
                    if (_dtRow[KeyField] != System.DBNull.Value)
                    {
                        // Only a new row that already carries a code gets these checks: the code
                        // must lie in 1 to 9999 and must not be in use yet. A new row with a null
                        // code is left to GetNewCode in InsertRow.
                        if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                        {
                            return false;
                        }
                        // 유일해야 하는 필드 체킹
                        if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode))
                        {
                            return false;
                        }
                    }
                }
            #endregion 

            return true;
        }

        /// <summary>
        /// 해당사원의 DataRegister 체크
        /// </summary>
        /// <param name="_code">사원코드.</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public bool DataRegisterCheck(string _code)
        {
            return true;
        }

        /// <summary>
        /// 해당사원의 DataRegisterCheck
        /// </summary>
        /// <param name="_tableName">tableName string.</param>
        /// <param name="_title">title string.</param>
        /// <param name="_code">code string.</param>
        /// <param name="_bCreator">bCreator bool.</param>
        /// <param name="_bUpdater">bUpdater bool.</param>
        /// <returns>성공여부를 true or false로 반환.</returns> 
        private bool DataRegisterErrorMessage(string _tableName, string _title, string _code, bool _bCreator = true, bool _bUpdater = true)
        {
            string sWhere = string.Empty;

            int iCode = int.Parse(_code);

            sWhere = "";
            sWhere = string.Format(" data_creator = {0} OR data_updater = {0}", iCode);

            if (!_bCreator)
            {
                sWhere = string.Format(" data_updater = {0}", iCode);
            }

            if (!_bUpdater)
            {
                sWhere = string.Format(" data_creator = {0}", iCode);
            }

            if (GVar.Db.GetRowCount(_tableName, sWhere) > 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str03872, _title));

                return false;
            }

            return true;
        }

        /// <summary>
        /// 삭제하려는 데이터가 유효한지 체크한다. 유효하지 않으면 에러메세지를 MessageBox에 출력한다.
        /// </summary>
        /// <param name="_code">code string.</param>
        /// <returns>유효성 pass=true</returns>
        public override bool IsValidDelete(string _code)
        {
            #region base체크
            // The base checks run first, so the null check below only runs if they pass.
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            #endregion

            #region Data Register 체크
            if (!DataRegisterCheck(_code))
            {
                return false;
            }
            #endregion
            #region 코드 체크, 초기값 체크
            // A null code gets the "select a row to delete" message rather than the generic
            // failure message.
            if (_code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 해당 사원코드의 데이터를 불러온다
        /// </summary>
        /// <returns></returns>
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // A non-numeric code returns false with a null table; the default "-1" parses and
            // builds a query for code -1.
            int iCode;
            if (!int.TryParse(_code, out iCode))
            {
                dataTable = null;
                return false;
            }

            // A null table from the query also counts as failure; a table with no rows still
            // returns true.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code));
            if (dataTable == null)
            {
                return false;
            }

            return true;
        }

        private string GetSelectQuery(string _code)
        {
            string strSql = string.Empty;

            // The select adds display names for the creator and the last updater through
            // self-joins on the same table.
            strSql += " SELECT ";
            strSql += " a.code, a.name, a.empl_no, a.ocode, a.scode, a.deptcode, a.ssn, a.joindate, a.leavedate, a.zipcode, a.addr_m, a.addr_d, a.telno, ";
            strSql += " a.hpno, a.hidden, a.remarks, a.email, a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            strSql += ", a.login_id, a.auth_group_code";
            // The stored hash is never returned as login_passwd: the edit field gets an empty
            // string and the hash comes back separately as chkpasswd, which lets UpdateRow tell an
            // unchanged password from a new one.
            strSql += ", '' AS login_passwd ";
            strSql += ", a.login_passwd AS chkpasswd";
            strSql += ", b.name AS data_creator_name ";
            strSql += ", c.name AS data_updater_name ";
            strSql += " FROM employees_pmb AS a ";
            // LEFT JOINs keep the employee row even when the creator or updater code matches no
            // employee; the name columns are then null.
            strSql += " LEFT JOIN employees_pmb AS b ON a.data_creator = b.code ";
            strSql += " LEFT JOIN employees_pmb AS c ON a.data_updater = c.code ";
            // The code is parsed again here, so a non-numeric code throws; LoadDataTable checks it
            // first.
            strSql += string.Format(" WHERE a.code = {0}", int.Parse(_code));

            return strSql;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // A new row's office and storehouse codes default to those of the logged-in user.
            DataRow newRow = base.GetNewRow(_dtTable);
            newRow["ocode"] = GVar.LoginUser.OfficeCode;
            newRow["scode"] = GVar.LoginUser.StoreHouseCode;
            return newRow;
        }
        #endregion

        #region static 함수
        public static string GetName(string _code, MjLib.DB.Database _db)
        {
            String strSql;
            String sName = String.Empty;

            // Names are cached process-wide under one key; the entry expires 10 minutes after it
            // is written, and the next call then reloads all names.
            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> _dic = cache["EmployeesPmbTable.Names"] as Dictionary<int, string>;

            if (_dic == null)
            {
                // 캐쉬에 정보가 없다. 처음 검색되는 순간이거나 갱신해야 할 시점
                strSql = String.Format("SELECT code, name FROM {0}", TABLE_NAME);
                // On a cache miss every code and name is loaded into a new dictionary; the code
                // column is cast to int, so each code value must be an int.
                DataTable dtTable = GVar.Db.GetDataTable(strSql);
                _dic = new Dictionary<int, string>();

                foreach (DataRow irow in dtTable.Rows)
                {
                    _dic.Add((int)irow[CODE_FIELD], irow["name"].ToString());
                }

                CacheItemPolicy policy = new CacheItemPolicy();
                // Absolute expiration counts from this write, not from the last read.
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("EmployeesPmbTable.Names", _dic, policy);

                // Looks up the requested code in the freshly loaded dictionary; an unknown code
                // leaves sName null.
                _dic.TryGetValue(int.Parse(_code), out sName);
            }
            else
            {
                // 캐쉬에 정보가 있음
                if (_dic.TryGetValue(int.Parse(_code), out sName))
                {
                    return sName;
                }

                // The dictionary exists but lacks this code, so only that employee's name is
                // queried.
                strSql = String.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                object objRst = _db.ExecuteScalarObject(strSql);

                if (objRst != null)
                {
                    sName = objRst.ToString();

                    // 캐쉬에 추가
                    _dic.Add(int.Parse(_code), sName);

                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    // Set re-stores the same dictionary and restarts its 10-minute expiration;
                    // when the query returns nothing the cache is left as it was and null is
                    // returned.
                    cache.Set("EmployeesPmbTable.Names", _dic, policy);
                }
            }
            return sName;
        }

        /// <summary>
        /// 데이터 그리드의 Combobox에서 사용할 아이템 리시트를 얻어온다.
        /// </summary>
        /// <param name="_db"></param>
        /// <returns>테이블</returns>
        public static DataTable GetGridComboBoxItems(MjLib.DB.Database _db)
        {
            // The table is rebuilt when it has not been built yet or after an insert or update
            // marked it stale; the old table is disposed first.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged == true)
            {
                if (m_bComboItemsChanged)
                {
                    if (m_dtGridComboBoxItems != null)
                    {
                        m_dtGridComboBoxItems.Dispose();
                    }
                    m_bComboItemsChanged = false;
                }

                StringBuilder sbQuery = new StringBuilder();

                // Each item shows the name followed by the code in parentheses, for example name X
                // with code 12 becomes "X (12)", ordered by code.
                sbQuery.Append("SELECT code, CONCAT(name, ' (', code, ')') AS name FROM employees_pmb");
                sbQuery.Append(" ORDER BY code");

                m_dtGridComboBoxItems = _db.GetDataTable(sbQuery.ToString());
            }
            // Every caller receives the same cached table instance until the next rebuild.
            return m_dtGridComboBoxItems;
        }
        #endregion
    }
}
