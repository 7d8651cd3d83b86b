/*
 * Wraps the om_sitekey table in TableBase's insert, update and delete pattern, and adds static
 * lookups on that table and on per-marketplace code dictionary tables. Each instance write runs
 * IsValidInput or IsValidDelete first unless the caller passes true to say the row was already
 * checked. It then builds SQL text through m_db's append helpers and runs it, and an insert writes
 * the generated key back into the row. The static helpers either return FillComboBoxData holding
 * SQL for a combo box filler to run later, or run a query at once through GVar.Db or a passed
 * database. Three methods repeat the same site-type switch that maps to dictionary table names, so
 * they must be kept in step.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using J3Main.Modules;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// Table access for om_sitekey, which holds each office's marketplace keys and store name. It
    /// also reads the per-marketplace code dictionaries used to fill selection boxes.
    /// </summary>
    class OmSiteKeyTable : TableBase
    {
        /// <summary>GetSiteInfo's _iType: 1 ccode, 2 omcode (the open-market site code), 3 store_name.</summary>
        public enum SiteKeyIndex { Ccode = 1, SiteCode = 2, StoreName = 3 }

        /// <summary>
        /// Passed to the base constructor, and used by GetFillComboBoxData_StoreName and
        /// SiteDualChk; the other queries spell the table name out.
        /// </summary>
        private const string TABLE_NAME = "om_sitekey";
        /// <summary>
        /// Used as the key field given to the base, as each combo box ValueField, and as the code
        /// column in dictionary lookups.
        /// </summary>
        private const string CODE_FIELD = "code";

        /// <summary>
        /// Static, so it is shared by all instances. Each call to GetGridComboBoxItems overwrites
        /// it.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        private static bool m_bComboItemsChanged;

        /// <summary>
        /// Registers code as the key field, so KeyField in the insert write-back, the update WHERE
        /// and the delete all refer to it.
        /// </summary>
        public OmSiteKeyTable(MjLib.DB.Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Null becomes an empty string. Backslashes are doubled, then single quotes, so O'Brien
        /// becomes O''Brien and a\b becomes a\\b, ready to sit inside a single-quoted literal. Only
        /// GetDictionaryCode uses it.
        /// </summary>
        private static string EscapeSql(string _sValue)
        {
            if (_sValue == null)
                return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true for _isCheckedValidity skips IsValidInput, for callers that have
            // validated the row already.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string query;

            // Collects the VALUES list; each append must stay in the same order as the column list
            // above it.
            System.Text.StringBuilder sbRow = new System.Text.StringBuilder();

            query = "INSERT INTO om_sitekey (ocode, omcode, key1, key2, key3, ccode, sync_type,";
            query += "store_name, ";
            query += "data_created, data_creator, data_updater, data_updated ";
            query += ") VALUES (";
            m_db.InsertAppendN(sbRow, _dtRow["ocode"]);
            m_db.InsertAppendN(sbRow, _dtRow["omcode"]);
            m_db.InsertAppendA(sbRow, _dtRow["key1"]);
            m_db.InsertAppendA(sbRow, _dtRow["key2"]);
            m_db.InsertAppendA(sbRow, _dtRow["key3"]);
            m_db.InsertAppendN(sbRow, _dtRow["ccode"]);
            m_db.InsertAppendN(sbRow, _dtRow["sync_type"]);
            m_db.InsertAppendA(sbRow, _dtRow["store_name"]);
            // The text NOW() is passed for data_created and data_updated rather than a value from
            // the row; no row value is read for these two columns.
            m_db.InsertAppendN(sbRow, "NOW()");
            m_db.InsertAppendN(sbRow, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbRow, _dtRow["data_updater"]);
            m_db.InsertAppendN(sbRow, "NOW()");
            sbRow.Append(")");
            query = query + sbRow.ToString();
            // Zero or negative affected rows counts as failure, and then no key is read and the
            // row is left unchanged.
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            // Reads the generated code through m_db, the connection that ran the insert.
            int iInsertedKey = m_db.GetLastInsertID();

            // Writes the new key back so the caller's row can be updated or deleted later without
            // reloading.
            _dtRow[KeyField] = iInsertedKey;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Same validation skip as InsertRow, but checked in EDIT mode.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string query;
            query = "UPDATE om_sitekey SET ";

            System.Text.StringBuilder sbRow = new System.Text.StringBuilder();
            // data_created and data_creator are not in the SET list, so an update keeps the values
            // written at insert.
            m_db.UpdateAppendN(sbRow, _dtRow, "ocode");
            m_db.UpdateAppendN(sbRow, _dtRow, "omcode");
            m_db.UpdateAppendA(sbRow, _dtRow, "key1");
            m_db.UpdateAppendA(sbRow, _dtRow, "key2");
            m_db.UpdateAppendA(sbRow, _dtRow, "key3");
            m_db.UpdateAppendN(sbRow, _dtRow, "ccode");
            m_db.UpdateAppendN(sbRow, _dtRow, "sync_type");
            m_db.UpdateAppendA(sbRow, _dtRow, "store_name");
            m_db.UpdateAppendN(sbRow, _dtRow, "data_updater");
            m_db.UpdateAppendN(sbRow, "data_updated", "NOW()");
            // The key is written unquoted from the row, so the row must already hold its key, for
            // example from InsertRow's write-back or from a load.
            sbRow.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            query = query + sbRow.ToString();

            // A key that matches no row affects zero rows and returns false without a message,
            // unlike DeleteRow.
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // A failed delete shows MSG_DEL_FAIL before returning false; a failed validation
            // returns false without that message here.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first, and a failure there stops before the length checks.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;

            // Each key is limited to 200 characters before it is saved.
            if (IsValidCaseMaxLength("key1", "key1", _dtRow, 200) == false)
                return false;

            if (IsValidCaseMaxLength("key2", "key2", _dtRow, 200) == false)
                return false;

            if (IsValidCaseMaxLength("key3", "key3", _dtRow, 200) == false)
                return false;

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            // Adds no rule of its own; the result is whatever the base check decides.
            if (base.IsValidDelete(_code) == false)
                return false;
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Adds no defaults of its own; the new row comes from the base unchanged.
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Site types 2, 4, 5 and 7, and any value outside 0 to 7, leave the table name empty, so
        /// the SQL built here has no table and fails when it runs.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iSiteType, int _iCateCode)
        {
            string query = string.Empty;
            string sTableName = string.Empty;

            // Only site types 0, 1, 3 and 6 name a dictionary table.
            switch (_iSiteType)
            {
                case 0: //옴므
                    sTableName = "om_code_dictionary";
                    break;
                case 1: //네이버
                    sTableName = "naver_code_dictionary";
                    break;
                case 2://g마켓
                    sTableName = "";
                    break;
                case 3://11번가
                    sTableName = "11st_code_dictionary";
                    break;
                case 4://옥션
                    sTableName = "";
                    break;
                case 5://인터파크
                    sTableName = "";
                    break;
                case 6://쿠팡
                    sTableName = "coupang_code_dictionary";
                    break;
                case 7://위메프
                    sTableName = "";
                    break;
            }


            // Only SQL text is built here; the caller's combo box filler runs it later.
            FillComboBoxUtil.FillComboBoxData cb = new FillComboBoxUtil.FillComboBoxData();

            query = "";
            query = "SELECT a.code, a.name";
            query = query + " FROM " + sTableName + " AS a";
            query += " WHERE";
            // For example, site type 0 with category 5 gives "SELECT a.code, a.name FROM
            // om_code_dictionary AS a WHERE a.cate_code = 5 ORDER BY a.line".
            query = query + " a.cate_code = " + _iCateCode.ToString();
            query += " ORDER BY a.line";
            cb.FullSql = query;
            // These match the two selected columns, code and name.
            cb.ValueField = CODE_FIELD;
            cb.DisplayField = "name";
            return cb;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string query = string.Empty;

            FillComboBoxUtil.FillComboBoxData cb = new FillComboBoxUtil.FillComboBoxData();

            query = "";
            // The label shows the code in brackets before the name, for example "[1] name". Only
            // category code 1 is listed.
            query = "SELECT a.code, CONCAT('[', a.code, '] ', a.name) AS name";
            query += " FROM om_category AS a";
            query += " WHERE";
            // The unqualified code refers to a.code, since om_category is the only table in the
            // FROM clause.
            query += " code = 1";
            query += " ORDER BY a.code";
            cb.FullSql = query;
            cb.ValueField = CODE_FIELD;
            cb.DisplayField = "name";
            return cb;
        }

        /// <summary>
        /// Unlike GetFillComboBoxData_Code, this runs the query at once on the passed _db instead
        /// of returning SQL text.
        /// </summary>
        public static DataTable GetGridComboBoxItems(MjLib.DB.Database _db, int _iSiteType, int _iCateCode)
        {
            string sTableName = string.Empty;

            // Same mapping as in GetFillComboBoxData_Code; a change to either switch must be made
            // to all three.
            switch (_iSiteType)
            {
                case 0: //옴므
                    sTableName = "om_code_dictionary";
                    break;
                case 1: //네이버
                    sTableName = "naver_code_dictionary";
                    break;
                case 2://g마켓
                    sTableName = "";
                    break;
                case 3://11번가
                    sTableName = "11st_code_dictionary";
                    break;
                case 4://옥션
                    sTableName = "";
                    break;
                case 5://인터파크
                    sTableName = "";
                    break;
                case 6://쿠팡
                    sTableName = "coupang_code_dictionary";
                    break;
                case 7://위메프
                    sTableName = "";
                    break;
            }


            System.Text.StringBuilder sbQuery = new System.Text.StringBuilder();
            sbQuery.Append("SELECT code, name FROM " + sTableName);
            sbQuery.Append(" WHERE cate_code =" + _iCateCode.ToString());
            sbQuery.Append(" ORDER BY line");
            // The returned table is the same object held in the static field, so a later call
            // replaces what that field refers to.
            m_dtGridComboBoxItems = _db.GetDataTable(sbQuery.ToString());

            return m_dtGridComboBoxItems;
        }

        /// <summary>
        /// Returns an empty string when the key has no row or the query returns null.
        /// </summary>
        public static string GetSiteCcode(int _iSiteKey)
        {
            string query = string.Empty;
            DataTable dt = null;

            query = "";
            // Looks the row up by its own key, om_sitekey.code.
            query = "SELECT a.ccode FROM om_sitekey AS a WHERE a.code = " + _iSiteKey.ToString();
            // Static, so it queries through the shared GVar.Db rather than an instance's m_db.
            dt = GVar.Db.GetDataTable(query);

            if (dt == null)
                return "";
            if (dt.Rows.Count == 0)
                return "";

            // Reads the first row only; a DBNull ccode also turns into an empty string through
            // ToString.
            return dt.Rows[0]["ccode"].ToString();
        }

        /// <summary>
        /// _iType 1 to 3 selects ccode, omcode or store_name. Any other value leaves the column
        /// empty, so the query is invalid.
        /// </summary>
        public static string GetSiteInfo(int _iSiteKey, int _iType)
        {
            string query = string.Empty;

            string tmp = string.Empty;
            DataTable dt = null;

            switch (_iType)
            {
                case 1:
                    tmp = "ccode";
                    break;
                case 2:
                    tmp = "omcode";
                    break;
                case 3:
                    tmp = "store_name";
                    break;
            }

            // For example, key 7 with type 3 gives "SELECT store_name FROM om_sitekey WHERE code =
            // 7".
            query = string.Format("SELECT {0} FROM om_sitekey WHERE code = ", tmp) + _iSiteKey.ToString();

            dt = GVar.Db.GetDataTable(query);

            if (dt == null)
                return "";
            if (dt.Rows.Count == 0)
                return "";

            // The same column name in tmp is used to read the value back out of the result.
            return dt.Rows[0][tmp].ToString();
        }

        /// <summary>
        /// Looks up in both directions: with _bIsCode the name gives the code, otherwise the code
        /// gives the name. Only the first match is returned, and an empty string is returned when
        /// nothing is found.
        /// </summary>
        public static string GetDictionaryCode(int _iSiteType, int _iCateCode, bool _bIsCode, string _sValue)
        {
            string query = string.Empty;
            string rtnVal = string.Empty;

            string sTableName = string.Empty;
            string sCol1 = string.Empty;
            string sCol2 = string.Empty;

            switch (_iSiteType)
            {
                case 0: //옴므
                    sTableName = "om_code_dictionary";
                    break;
                case 1: //네이버
                    sTableName = "naver_code_dictionary";
                    break;
                case 2://g마켓
                    sTableName = "";
                    break;
                case 3://11번가
                    sTableName = "11st_code_dictionary";
                    break;
                case 4://옥션
                    sTableName = "";
                    break;
                case 5://인터파크
                    sTableName = "";
                    break;
                case 6://쿠팡
                    sTableName = "coupang_code_dictionary";
                    break;
                case 7://위메프
                    sTableName = "";
                    break;
            }

            // With true the query selects code where name equals _sValue; with false it selects
            // name where code equals _sValue.
            if (_bIsCode)
            {
                sCol1 = CODE_FIELD;
                sCol2 = "name";
            }
            else
            {
                sCol1 = "name";
                sCol2 = CODE_FIELD;
            }

            query = "SELECT " + sCol1;
            query = query + " FROM " + sTableName + " AS a ";
            query = query + " WHERE a.cate_code = " + _iCateCode.ToString();
            // The value is escaped and single-quoted. For example, site 0, category 2, true and
            // "Red" give "SELECT code FROM om_code_dictionary AS a WHERE a.cate_code = 2 AND
            // a.name = 'Red' ORDER BY a.code".
            query = query + string.Format(" AND a.{0} = '{1}'", sCol2, EscapeSql(_sValue));
            // Sorting on the selected column decides which match counts as first: the lowest code
            // or name.
            query = query + string.Format(" ORDER BY a.{0}", sCol1);
            DataTable dt = GVar.Db.GetDataTable(query);

            if (dt == null)
                return rtnVal;
            if (dt.Rows.Count > 0)
            {
                rtnVal = dt.Rows[0][sCol1].ToString();
            }
            return rtnVal;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_StoreName(int _iSiteKey, int _iOfficeCode)
        {
            string query = string.Empty;

            FillComboBoxUtil.FillComboBoxData cb = new FillComboBoxUtil.FillComboBoxData();

            // The value is the om_sitekey key and the text shown is the store name.
            cb.ValueField = CODE_FIELD;
            cb.DisplayField = "store_name";

            query = string.Format("SELECT code, store_name FROM {0} ", TABLE_NAME);
            // Here _iSiteKey is compared with omcode, the marketplace code, not with the
            // om_sitekey key that GetSiteInfo takes under the same parameter name.
            query += string.Format(" WHERE omcode = {0}", _iSiteKey);
            // Limits the list to the given office, so each office sees only its own stores for the
            // marketplace.
            query += string.Format(" AND ocode = {0}", _iOfficeCode);
            query += " ORDER BY code";

            // Only SQL text is built; nothing is queried here.
            cb.FullSql = query;

            return cb;
        }

        /// <summary>
        /// Returns true only when this office has more than one key row for the marketplace. A
        /// single row, or none, gives false.
        /// </summary>
        public static bool SiteDualChk(int _iSiteKey, int _iOfficeCode)
        {
            bool _bRet = false;
            string query = string.Empty;

            // Uses the same omcode and ocode filter as GetFillComboBoxData_StoreName, so it counts
            // the rows that list would show.
            query = string.Format("SELECT COUNT(*) AS cnt FROM {0} ", TABLE_NAME);
            query += string.Format(" WHERE omcode = {0}", _iSiteKey);
            query += string.Format(" AND ocode = {0}", _iOfficeCode);

            System.Data.DataTable dt = GVar.Db.GetDataTable(query);
            if (dt == null || dt.Rows.Count == 0)
            {
                return _bRet;
            }

            // The count is read back as text and converted through GMod.ConvertToInt.
            int iCnt = GMod.ConvertToInt(dt.Rows[0]["cnt"].ToString());

            // For example, a count of 2 gives true and a count of 1 gives false.
            if (iCnt > 1)
            {
                _bRet = true;
            }

            return _bRet;
        }
    }
}
