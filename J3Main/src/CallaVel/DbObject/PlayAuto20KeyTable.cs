/*
 * Reads and writes PlayAuto API key records in the playauto20_key table, and supplies lookups over
 * the playauto20_code and customers tables. InsertRow and UpdateRow validate through the base
 * class, then build INSERT or UPDATE text with the Database append helpers; an insert writes the
 * new generated key back into the row. The static members build combo-box queries by cate_code and
 * read single values through GVar.Db. They also resolve a code to a name through a MemoryCache
 * dictionary that GetName fills and refreshes. The nested DataFind class connects a find window to
 * that name lookup.
 */
using CallaVel.BaseClasses;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using CallaVel.Properties;
using System.Runtime.Caching;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace CallaVel.DbObject
{
    class PlayAuto20KeyTable : TableBase
    {
        /// <summary>The table and the office column, for callers that build SQL over it.</summary>
        public const string Name = "playauto20_key";
        public const string ocode = "ocode";

        private const string TABLE_NAME = "playauto20_key";
        private const string CODE_FIELD = "code";                                 //  발주업체번호
 
        /// <summary>
        /// Constructor
        /// </summary>
        public PlayAuto20KeyTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // Doubles backslashes and single quotes for use inside a single-quoted SQL literal, so
            // O'Neil becomes O''Neil; null and DBNull become an empty string.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }

        private bool InsertKey(DataRow _dtRow)
        {
            string sSql;
            StringBuilder sb = new System.Text.StringBuilder();

            sSql = "INSERT INTO playauto20_key (api_key, ocode, mail_id, mail_pw, auth_key, sync_type, token) VALUES (";
            m_db.InsertAppendA(sb, _dtRow["api_key"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendA(sb, _dtRow["mail_id"]);
            m_db.InsertAppendA(sb, _dtRow["mail_pw"]);
            m_db.InsertAppendA(sb, _dtRow["auth_key"]);
            m_db.InsertAppendA(sb, _dtRow["sync_type"]);
            // token is a TEXT column with no default, so a new key gives it empty.
            m_db.InsertAppendA(sb, string.Empty);
            sb.Append(")");

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // The id produced by the insert just run is written into the row's key column, so the
            // caller holds the stored record's code.
            int ID = m_db.GetLastInsertID();

            _dtRow[KeyField] = ID;
            // AcceptChanges marks the row unchanged, so the DataTable does not treat the
            // written-back key as a pending edit.
            _dtRow.AcceptChanges();
            return true;
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // A caller that has already validated the row passes true to skip a second
            // IsValidInput call.
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            if (!InsertKey(_dtRow))
            {
                return false;
            }

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {

            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }
            string sSql;
            StringBuilder sb = new System.Text.StringBuilder();

            sSql = "UPDATE playauto20_key SET ";
            // Every editable column except token is rewritten from the row, so a stored token
            // keeps its value.
            m_db.UpdateAppendA(sb, _dtRow, "API_key");
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendA(sb, _dtRow, "mail_id");
            m_db.UpdateAppendA(sb, _dtRow, "mail_pw");
            m_db.UpdateAppendA(sb, _dtRow, "auth_key");
            m_db.UpdateAppendA(sb, _dtRow, "sync_type");
            // Only the key column limits the update; if no row is affected, the method returns
            // false.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sSql += sb.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidDelete(_code))
                {
                    return false;
                }
            }

            //? 해당 데이터를 지움
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // A delete that affected no row tells the user through a message box as well as
                // returning false.
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }


        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string SQL = string.Empty;

            FillComboBoxUtil.FillComboBoxData FillCombData = new FillComboBoxUtil.FillComboBoxData();

            SQL = "";
            // Lists each customer whose pt_site_code appears as a cate_code 1 code and shows it as
            // "[code] name", for example code S1 named Shop gives "[S1] Shop". Rows are ordered by
            // the customer's own code, not by the site code.
            SQL = "SELECT a.pt_site_code, CONCAT('[', a.pt_site_code, '] ', b.name) AS name";
            SQL += " FROM customers AS a";
            SQL += " INNER JOIN playauto20_code AS b on a.pt_site_code=b.code ";
            SQL += " WHERE b.cate_code = '1' ";
            SQL += " ORDER BY a.code";

            FillCombData.FullSql = SQL;
            // ValueField is pt_site_code, the value column this query selects.
            FillCombData.ValueField = "pt_site_code";
            FillCombData.DisplayField = "name";

            return FillCombData;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string SQL = string.Empty;

            FillComboBoxUtil.FillComboBoxData FillCombData = new FillComboBoxUtil.FillComboBoxData();

            SQL = "";
            SQL = "SELECT a.code, a.name AS name";
            SQL += " FROM playauto20_code AS a";
            // _iCateCode is an int, so it goes into the SQL unquoted and needs no escaping.
            SQL += " WHERE a.cate_code = " + _iCateCode;
            SQL += " ORDER BY a.code";

            FillCombData.FullSql = SQL;
            // CODE_FIELD is "code", the value column this query selects.
            FillCombData.ValueField = CODE_FIELD;
            FillCombData.DisplayField = "name";

            return FillCombData;
        }

        /// <summary>
        /// 원산지
        /// </summary>
        /// <returns></returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn1()
        {
            string SQL = string.Empty;

            FillComboBoxUtil.FillComboBoxData FillCombData = new FillComboBoxUtil.FillComboBoxData();

            SQL = "";
            SQL = "SELECT a.code, a.name AS name";
            SQL += " FROM playauto20_code AS a";
            // Level 4 codes are returned whole; MadeIn2 and MadeIn3 narrow the next levels by a
            // code prefix.
            SQL += " WHERE a.cate_code = '4' ";
            SQL += " ORDER BY a.code";

            FillCombData.FullSql = SQL;
            FillCombData.ValueField = CODE_FIELD;
            FillCombData.DisplayField = "name";

            return FillCombData;
        }
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn2(string _sCode)
        {
            string SQL = string.Empty;

            FillComboBoxUtil.FillComboBoxData FillCombData = new FillComboBoxUtil.FillComboBoxData();

            SQL = "";
            SQL = "SELECT a.code, a.name AS name";
            SQL += " FROM playauto20_code AS a";
            SQL += " WHERE a.cate_code = '5' ";
            // Keeps the cate_code 5 codes whose first character equals _sCode; for example _sCode
            // "A" keeps "A01" and "A02" but not "B01".
            SQL += "  AND LEFT(a.code, 1) = '" + EscapeSql(_sCode) + "' ";
            SQL += " ORDER BY a.code";

            FillCombData.FullSql = SQL;
            FillCombData.ValueField = CODE_FIELD;
            FillCombData.DisplayField = "name";

            return FillCombData;
        }
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn3(string _sCode)
        {
            string SQL = string.Empty;

            FillComboBoxUtil.FillComboBoxData FillCombData = new FillComboBoxUtil.FillComboBoxData();

            SQL = "";
            SQL = "SELECT a.code, a.name AS name";
            SQL += " FROM playauto20_code AS a";
            SQL += " WHERE a.cate_code = '6' ";
            // Here the first three characters of each cate_code 6 code must equal _sCode, so "A01"
            // keeps "A01X" and "A01Y".
            SQL += "  AND LEFT(a.code, 3) = '" + EscapeSql(_sCode) + "' ";
            SQL += " ORDER BY a.code";

            FillCombData.FullSql = SQL;
            FillCombData.ValueField = CODE_FIELD;
            FillCombData.DisplayField = "name";

            return FillCombData;
        }

        /// <summary>
        /// 해당 업체 아이디 불러오기
        /// </summary>
        /// <returns></returns>
        public static string GetPlayAutoSiteId(string _sShopCode)
        {
            string sql = " SELECT a.pt_site_code, a.pt_site_id, b.code, b.api_key ";
            sql += " FROM customers AS a ";
            // The join condition ties b only to the logged-in user's office code, not to a, so
            // each matching customer row is paired with every key row of that office.
            sql += string.Format(" INNER JOIN playauto20_key AS b ON b.ocode = '{0}'", EscapeSql(GVar.LoginUser.OfficeCode));
            sql += " WHERE a.pt_site_code = '" + EscapeSql(_sShopCode) + "'";


            DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            // A null table or no matching customer gives an empty string; otherwise the first
            // row's pt_site_id is returned.
            if (dt == null)
            {
                return "";
            }

            if (dt.Rows.Count == 0)
            {
                return "";
            }

            return dt.Rows[0]["pt_site_id"].ToString();

        }

        public static int GetIndexComboBoxData(string _Code)
        {
            string SQL = string.Empty;

            // The MySQL user variable @rownum numbers the cate_code 1 rows from 1 in code order,
            // so idx is a row's one-based position in that list. The SET and the SELECT go to the
            // server as one batch.
            SQL = "SET @rownum:=0;";
            SQL += " SELECT @rownum:=@rownum+1 AS idx, code, name FROM playauto20_code";
            SQL += " where cate_code = '1' ";
            SQL += " ORDER BY code";

            DataTable dt = GVar.Db.GetDataTable(SQL, true, false);
            foreach (DataRow row in dt.Rows)
            {
                // Returns the idx of the first row whose code equals _Code. A result of 0 means no
                // match, since numbering starts at 1.
                if (row[CODE_FIELD].ToString() == _Code)
                {
                    return int.Parse(row["idx"].ToString());
                }
            }

            return 0;

        }

        public static string GetTextComboBoxData(string _Code)
        {
            string SQL = string.Empty;

            SQL = "";
            SQL = " SELECT code, name FROM playauto20_code";
            SQL += " where cate_code = '2' ";
            SQL += "   and code ='" + EscapeSql(_Code) + "'";
            SQL += " ORDER BY code";

            DataTable dt = GVar.Db.GetDataTable(SQL, true, false);

            // A null table or no cate_code 2 row with that code gives an empty string.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            return dt.Rows[0]["name"].ToString();
        }

        /// <summary>
        /// Office 코드 받아와서 해당 이름 반환
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_db"></param>
        /// <returns></returns>
        public static string GetName(string _code, Database _db)
        {

            string sql;

            string name = string.Empty;
            // Names are held in a Dictionary<int, string> in MemoryCache.Default under
            // "OfficesTable.Names", and the whole dictionary expires 10 minutes after it was last
            // stored.
            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> OfficesDic = cache["OfficesTable.Names"] as Dictionary<int, string>;

            if (OfficesDic == null)
            {
                // On a cache miss, every code and comp_name row is loaded at once through GVar.Db.
                // row[CODE_FIELD] is cast straight to int, so the code column must come back as an
                // int.
                sql = string.Format("SELECT code, comp_name FROM {0}", TABLE_NAME);
                DataTable offices = GVar.Db.GetDataTable(sql, true, false);
                OfficesDic = new Dictionary<int, string>();

                foreach (DataRow row in offices.Rows)
                {
                    OfficesDic.Add((int)(row[CODE_FIELD]), row["comp_name"].ToString());
                }

                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                cache.Add("OfficesTable.Names", OfficesDic, policy);
                // int.Parse throws FormatException when _code is not a whole number; an unknown
                // code leaves name null from TryGetValue.
                OfficesDic.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                // A cached hit returns at once without touching the database.
                if (OfficesDic.TryGetValue(int.Parse(_code), out name))
                {
                    return name;
                }

                // A code missing from the cached dictionary is looked up on its own through _db
                // rather than GVar.Db. On a hit, the name is added and the dictionary is stored
                // again with a fresh 10-minute expiry; on a miss, name keeps the null left by
                // TryGetValue.
                sql = string.Format("select comp_name from {0} where code = {1}", TABLE_NAME, _code);
                object name2 = _db.ExecuteScalarObject(sql);

                if (name2 != null)
                {
                    // Add the new name to the cache
                    name = name2.ToString();
                    OfficesDic.Add(int.Parse(_code), name);

                    // Policy to expire 10 mins from now.
                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("OfficesTable.Names", OfficesDic, policy);
                }
            }

            return name;
        }

        #region DataFind
        /// <summary>
        /// FindBox 기능을 위한 클래스
        /// </summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// Opens the PlayAuto shop find window with the caller's parameters; GetFindParams
            /// supplies default parameters built from an empty string.
            /// </summary>
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new PlayAutoShopFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new PlayAutoShopFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The chosen row's site_code and site_name become the code and name shown in the
                // find box.
                _code = _dtRow["site_code"].ToString();
                _name = _dtRow["site_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Names for typed-in codes come from GetName and its cache.
                return GetName(_code, _db);
            }
        }
        #endregion
    }
}
