/*
 * Stores and validates rows of playauto20_custmap, each of which links a shop site code and
 * account id to a ccode and a pt_kcode. Each instance inserts, updates and deletes rows with SQL
 * built by the m_db append helpers. Before writing, it runs IsValidInput or IsValidDelete unless
 * the caller says validation is already done. Static helpers join playauto20_key and playauto_code
 * to build combo box SQL and to look up a ccode, site code or site id, most of them limited to the
 * logged-in user's office. DataFind connects a shop find window to BaseClasses.IFindBox, and
 * GetName keeps a code-to-name dictionary in MemoryCache for ten minutes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjLib.DB;

namespace J3Main.DbObject
{
   
    /// <summary>
    /// 백오피스 사이트
    /// </summary>
    class PlayAuto20SiteTable : TableBase

    {
        #region 상수
        private const string TABLE_NAME = "playauto20_custmap";
        private const string CODE_FIELD = "code";
        #endregion

        #region 생성자
        public PlayAuto20SiteTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {}

        #endregion

        #region private 함수

        /// <summary>
        /// Key 저장
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool InsertKey(DataRow _dtRow)
        {
            string sSql;

            StringBuilder sbFields = new StringBuilder();
            // The key column is left out of this list, so the database assigns it. The nine append
            // calls below must follow this exact column order, or values land in the wrong
            // columns.
            sSql = "INSERT INTO playauto20_custmap (pt_kcode, map_type, map_key, ccode, site_code, site_id, order_name, order_tel, order_htel) VALUES (";
            m_db.InsertAppendN(sbFields, _dtRow["pt_kcode"]);
            m_db.InsertAppendN(sbFields, _dtRow["map_type"]);
            m_db.InsertAppendA(sbFields, _dtRow["map_key"]);
            m_db.InsertAppendN(sbFields, _dtRow["ccode"]);
            m_db.InsertAppendA(sbFields, _dtRow["site_code"]);
            m_db.InsertAppendA(sbFields, _dtRow["site_id"]);
            m_db.InsertAppendA(sbFields, _dtRow["order_name"]);
            m_db.InsertAppendA(sbFields, _dtRow["order_tel"]);
            m_db.InsertAppendA(sbFields, _dtRow["order_htel"]);
            sbFields.Append(")");
            sSql += sbFields.ToString();

            // If no row is inserted, the method returns before reading any generated id, so the
            // DataRow keeps its previous key.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // 생성 키 변경
            int iNewKeyCode = m_db.GetLastInsertID();
            // GetLastInsertID returns the id generated by the insert above, and it is written back
            // so the caller's row carries its stored key.
            _dtRow[KeyField] = iNewKeyCode;

            // AcceptChanges marks the row as unchanged, so the key written above and the inserted
            // values no longer count as pending edits.
            _dtRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// SQL 문자열 값의 특수문자를 이스케이프한다.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            // A null becomes an empty string, so a caller that wraps the result in quotes produces
            // the literal ''.
            if (_value == null)
                return "";
            // Backslashes are doubled and single quotes are doubled, so it's becomes it''s and a\b
            // becomes a\\b.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region 기본 함수 재정의

        /// <summary>
        /// 입력 직전 처리(_isCheckedValidity가 false일 경우에만 기본 유효성 체크 수행함)
        /// </summary>
        /// <param name="_dtRow">테이블 DataRow</param>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true skips validation entirely, so the caller must already have run
            // IsValidInput with SaveMode.ADDNEW.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW,_dtRow))
                return false;


            // The insert's outcome is the method's result; the row only gets its new key when this
            // returns true.
            if (!InsertKey(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// 수정 직전 처리(_isCheckedValidity가 false일 경우에만 기본 유효성 체크 수행함)
        /// </summary>
        /// <param name="_dtRow">테이블 DataRow</param>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation runs in EDIT mode, which skips the add-only key uniqueness check in
            // IsValidInput.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT,_dtRow))
                return false;

            string sSql;

            StringBuilder sbFields = new StringBuilder();
            sSql = "UPDATE playauto20_custmap SET ";
            // Only ccode, site_code and site_id are written. pt_kcode, the map fields and the
            // order contact fields keep their stored values.
            m_db.UpdateAppendN(sbFields, _dtRow, "ccode");
            m_db.UpdateAppendA(sbFields, _dtRow, "site_code");
            m_db.UpdateAppendA(sbFields, _dtRow, "site_id");
            // The key value is placed into the WHERE clause unquoted, exactly as the DataRow holds
            // it.
            sbFields.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sSql += sbFields.ToString();

            // Zero affected rows, for example when the key no longer exists, is reported as
            // failure.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 자료를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // If no row is deleted, a message box is shown before returning false, so this path
            // needs a UI thread.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
        #endregion

        #region 입력값 처리
        #region IsValidInput  입력값의 유효성을 체크한다.
        /// <summary>
        /// 입력데이타 체크
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // IValidator 및 속성을 통한 공통 체크
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // 사이트 코드
            if (!IsValidCaseMaxLength("site_code","site_code",_dtRow,10))
                return false;

            // 계정
            if (!IsValidCaseMaxLength("site_id", "site_id", _dtRow, 200))
                return false;

            // Before this point, site_code is limited to 10 characters and site_id to 200. Key
            // uniqueness is checked only when adding a row that already has a key; a DBNull key is
            // left for the database to assign.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if ((_dtRow[KeyField] != DBNull.Value))
                {
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow))
                        return false;
                }               
            }
            return true;
        }
        #endregion
        #region IsValidDelte 삭제가능여부를 체크한다.
        /**
        * @brief 삭제가능여부를 체크한다.
        * @param  _code        코드
        * @return true 가입력가능함, false 에러발생
        * 
        * <pre>
        * 
        * </pre>
        */
        public override bool IsValidDelete(string _code)
        {
            // Nothing is added beyond the base deletion check.
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }
        #endregion
        #region GetNewRow : 새자료 생성
        /**
        * @brief 새자료 생성
        * @return 새 DataRow
        * @date 2013-01-10
        * 
        * <pre>
        * </pre>
        */
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Delegates unchanged to the base class.
            return base.GetNewRow(_dtTable);
        }
        #endregion
        #endregion
        #region 조회,검색용
        #region GetFillComboBoxData Public static : 콤보박스의 자료를 위한 SQL를 구한다.

        /// <summary>
        /// The value is "site_code,site_id" and the text is "[code name] site_id". For example,
        /// site A1, account shop01 and code name X give value "A1,shop01" and text "[X] shop01".
        /// Only rows whose site code exists in playauto_code category 1 and whose pt_kcode has a
        /// matching key row are listed.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string strSQL = String.Empty;
            Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = (new Modules.FillComboBoxUtil.FillComboBoxData());
            strSQL = "";
            strSQL = "SELECT CONCAT(a.site_code, ',', a.site_id) as code, CONCAT('[', b.name, '] ', a.site_id) AS name";
            strSQL += " FROM playauto20_custmap AS a";
            strSQL += " INNER JOIN playauto_code AS b on a.site_code=b.code ";
            strSQL += " INNER JOIN playauto20_key AS c on a.pt_kcode=c.code ";
            strSQL += " WHERE b.cate_code = '1' ";

            // When AddonMarsaYn is off, the list is limited to keys of the logged-in office; when
            // it is on, all offices are listed.
            if (!GVar.ConfigDB.AddonMarsaYn)
                strSQL += " AND c.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            strSQL += " ORDER BY a.code";

            // The SELECT aliases its value column as code, which matches CODE_FIELD used as
            // ValueField.
            fillComboBoxData.FullSql = strSQL;
            fillComboBoxData.ValueField = CODE_FIELD;
            fillComboBoxData.DisplayField = "name";
            return fillComboBoxData;
        }

        /// <summary>
        /// Lists the code and name of every playauto_code row in the given category, ordered by
        /// code.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string strSQL = String.Empty;
            Modules.FillComboBoxUtil.FillComboBoxData fillComboBoxData = (new Modules.FillComboBoxUtil.FillComboBoxData());
            strSQL = "";
            strSQL = "SELECT a.code, a.name AS name";
            strSQL += " FROM playauto_code AS a";
            strSQL += " WHERE a.cate_code = " + _iCateCode.ToString();

            strSQL += " ORDER BY a.code";

            fillComboBoxData.FullSql = strSQL;
            fillComboBoxData.ValueField = CODE_FIELD;
            fillComboBoxData.DisplayField = "name";
            return fillComboBoxData;
        }

        /// <summary>
        /// Returns the ccode mapped to the site and account for the logged-in office. If there is
        /// no result table or no match, it returns an empty string; if there are several matches,
        /// it uses the first row returned.
        /// </summary>
        public static string GetPlayAutoCcode(string _sShopCode, string _sSiteId)
        {

            string strSQL = " SELECT a.ccode ";
            strSQL += " FROM playauto20_custmap AS a ";
            strSQL += string.Format(" INNER JOIN playauto20_key AS b ON a.pt_kcode = b.code AND b.ocode = '{0}'", GVar.LoginUser.OfficeCode);
            strSQL += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";
            strSQL += "   AND a.site_id = '" + EscapeSql(_sSiteId) + "'";

            DataTable dt = GVar.Db.GetDataTable(strSQL);
            if ((dt == null))
            {
                return "";
            }
            else if (dt.Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return dt.Rows[0]["ccode"].ToString();
            }
        }

        /// <summary>
        /// The WHERE clause fixes site_code to the argument, so the result is the stored site code
        /// of the first mapping for this office, or an empty string if there is none.
        /// </summary>
        public static string GetPlayAutoSiteCode(string _sShopCode)
        {

            string strSQL = " SELECT a.site_code, a.site_id, b.code, b.api_key ";
            strSQL += " FROM playauto20_custmap AS a ";
            strSQL += string.Format(" INNER JOIN playauto20_key AS b ON a.pt_kcode = b.code AND b.ocode = '{0}'", GVar.LoginUser.OfficeCode);
            strSQL += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";

            DataTable dt = GVar.Db.GetDataTable(strSQL);
            if ((dt == null))
            {
                return "";
            }
            else if (dt.Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return dt.Rows[0]["site_code"].ToString();
            }
        }

        /// <summary>
        /// Unlike the lookups above, this has no office filter, and an empty argument lists every
        /// row.
        /// </summary>
        public static string[,] GetAllPlayAutoSiteInfo(string _ssite_code="")
        {
            string strSQL;
            string[,] rResults = new string[0, 0];

            strSQL = " SELECT a.site_code, a.site_id ";
            strSQL += " FROM playauto20_custmap AS a ";
            if (_ssite_code != "")
            {
                strSQL += " WHERE a.site_code = '" + EscapeSql(_ssite_code) + "'";
            }

            DataTable dt = GVar.Db.GetDataTable(strSQL);
            if ((dt == null))
            {
                return rResults;
            }
            else if (dt.Rows.Count == 0)
            {
                return rResults;
            }
            else
            {
                // Index 0 holds site codes and index 1 holds site ids, one column per row. Three
                // rows give a [2,3] array; no rows give a 0x0 array.
                rResults = new string[2, dt.Rows.Count];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    rResults[0, i] = dt.Rows[i]["site_code"].ToString();
                    rResults[1, i] = dt.Rows[i]["site_id"].ToString();
                }
                
                return rResults;
            }
        }

        /// <summary>
        /// Same query as GetPlayAutoSiteCode, but returns the first row's site_id.
        /// </summary>
        public static string GetPlayAutoSiteId(string _sShopCode)
        {

            string strSQL = " SELECT a.site_code, a.site_id, b.code, b.api_key ";
            strSQL += " FROM playauto20_custmap AS a ";
            strSQL += string.Format(" INNER JOIN playauto20_key AS b ON a.pt_kcode = b.code AND b.ocode = '{0}'", GVar.LoginUser.OfficeCode);
            strSQL += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";

            DataTable dt = GVar.Db.GetDataTable(strSQL);
            if ((dt == null))
            {
                return "";
            }
            else if (dt.Rows.Count == 0)
            {
                return "";
            }
            else
            {
                return dt.Rows[0]["site_id"].ToString();
            }
        }

        // 콤보박스 인덱스 값을 가져오기
        public static int GetIndexComboBoxData(string _Code)
        {
            // The MySQL user variable numbers category 1 codes from 1 in code order. With codes
            // 10, 20 and 30, "20" returns 2, and an unknown code returns 0.
            string strSQL = String.Empty;
            strSQL = "SET @rownum:=0;";
            strSQL += " SELECT @rownum:=@rownum+1 AS idx, code, name FROM playauto_code";
            strSQL += " where cate_code = '1' ";
            strSQL += " ORDER BY code";

            DataTable dt = GVar.Db.GetDataTable(strSQL);

            foreach (DataRow dr in dt.Rows)
            {
                if (dr[CODE_FIELD].ToString() == _Code)
                {
                    return int.Parse(dr["idx"].ToString());
                }
            }
            return 0;
        }

        // 그리드 콤보박스 텍스트 값 가져오기
        public static string GetTextComboBoxData(string _Code)
        {
            // Returns the name of the category 2 code that equals _Code, or an empty string if
            // there is none.
            string strSQL = String.Empty;

            strSQL = "";
            strSQL = " SELECT code, name FROM playauto_code";
            strSQL += " where cate_code = '2' ";
            strSQL += "   and code ='" + EscapeSql(_Code) + "'";
            strSQL += " ORDER BY code";

            DataTable dt = GVar.Db.GetDataTable(strSQL);

            if ((dt == null) || dt.Rows.Count == 0)
            {
                return "";
            }
            return dt.Rows[0]["name"].ToString();
        }
        #endregion

        #endregion
        #region class DataFind
        /// <summary>
        /// SetFindedData reads site_code and site_name from the selected row, and GetNameByCode
        /// resolves a category 1 code name.
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                return (new PlayAutoShopFindWindow(_parms));
            }
            public BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return (new PlayAutoShopFindWindow.Params(""));
            }
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow["site_code"].ToString();
                _name = _dtRow["site_name"].ToString();
            }
            public string GetNameByCode(string _code, Database _db)
            {
                // The code is passed as a parameter; a null scalar becomes an empty string.
                object sValue = _db.ExecuteScalarObject("SELECT name FROM playauto_code WHERE cate_code = '1' AND code = @code", new System.Data.Common.DbParameter[] { _db.CreateDbParameter("@code", _code) });
                return (sValue == null) ? "" : sValue.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Caches every code-to-comp_name pair under one MemoryCache key with a ten-minute absolute
        /// expiry. _code must parse as an int, because Int32.Parse throws otherwise.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sSql;
            string sName = string.Empty;

            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;

            Dictionary<int, string> sCodes;

            sCodes = cache["OfficesTable.Names"] as Dictionary<int, string>;

            // On a cache miss, the whole table is loaded at once rather than only the requested
            // code.
            if (sCodes == null)
            {
                sSql = String.Format("SELECT code, comp_name FROM {0}", TABLE_NAME);

                System.Data.DataTable dtTable = GVar.Db.GetDataTable(sSql);

                sCodes = new Dictionary<int, string>();
                foreach (System.Data.DataRow dr in dtTable.Rows)
                {
                    // The cast needs the code column to come back as an int, and Add throws if a
                    // code repeats.
                    sCodes.Add((int)dr[CODE_FIELD], dr["comp_name"].ToString());
                }

                System.Runtime.Caching.CacheItemPolicy cacheItemPolicy = new System.Runtime.Caching.CacheItemPolicy();
                cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                // MemoryCache.Add leaves an existing entry in place, so a concurrent load does not
                // overwrite the other.
                cache.Add("OfficesTable.Names", sCodes, cacheItemPolicy);
                // If the code is missing, TryGetValue sets sName to null, so this path returns
                // null rather than an empty string.
                sCodes.TryGetValue(Int32.Parse(_code), out sName);
            }
            else
            {
                if (sCodes.TryGetValue(Int32.Parse(_code), out sName))
                {
                    return sName;
                }
                else
                {
                    // A code missing from a cached dictionary is read individually. If it is
                    // found, it is added to the same dictionary, and Set restarts the ten-minute
                    // expiry.
                    sSql = String.Format("select comp_name from {0} where code = {1}", TABLE_NAME, _code);

                    object sValue = _db.ExecuteScalarObject(sSql);

                    if (sValue != null)
                    {
                        sName = sValue.ToString();
                        sCodes.Add(Int32.Parse(_code), sName);
                        System.Runtime.Caching.CacheItemPolicy cacheItemPolicy = new System.Runtime.Caching.CacheItemPolicy();
                        cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("OfficesTable.Names", sCodes, cacheItemPolicy);
                    }
                }
            }
            // Returns the name, or null or empty when the code was not found.
            return sName;
        }
    }
}
