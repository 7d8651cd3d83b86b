/*
 * Manages playauto_key rows, each an api_key and an ocode, through the TableBase insert, update
 * and delete hooks. It also supplies lookups into the playauto_code reference table, grouped by
 * cate_code. The combo-box helpers only build a FillComboBoxData holding SQL plus the value and
 * display columns; the other static lookups run their queries on GVar.Db right away. DataFind
 * connects a shop search window to GetName, which keeps a code-to-name dictionary in the
 * process-wide memory cache for ten minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using J3Main.Modules;
using J3Main.BaseClasses;
using MjLib;
using System.Windows;

namespace J3Main.DbObject
{
    class PlayAutoKeyTable : TableBase
    {
        private const string TABLE_NAME = "playauto_key";
        private const string CODE_FIELD = "code";

        public PlayAutoKeyTable(Database _db)
            : base(_db, "playauto_key", "code", true)
        { }

        /// <summary>
        /// Same escaping as the lot table uses: backslashes and single quotes are doubled, and null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Inserts the key row, writes the generated id into the key column and marks the row
        /// unchanged, so later saves treat it as stored.
        /// </summary>
        private bool InsertKey(DataRow _dtRow)
        {
            string sqlcmd;
            StringBuilder tmpValue = new StringBuilder();

            sqlcmd = "INSERT INTO playauto_key (api_key, ocode) VALUES (";
            m_db.InsertAppendA(tmpValue, _dtRow["api_key"]);
            m_db.InsertAppendN(tmpValue, _dtRow["ocode"]);
            tmpValue.Append(")");

            sqlcmd += tmpValue.ToString();

            if (m_db.ExecuteNonQuery(sqlcmd) <= 0)
                return false;

            int iKey = m_db.GetLastInsertID();
            _dtRow[KeyField] = iKey;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Validation is skipped only when the caller says it has already run. A failed check or a
        /// failed insert returns false.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            if (!InsertKey(_dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// Rewrites api_key and ocode of the row whose key matches. Returns false when the check
        /// fails or no row changed.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            string sqlcmd;
            StringBuilder tmpValue = new StringBuilder();

            sqlcmd = "UPDATE playauto_key SET ";
            m_db.UpdateAppendA(tmpValue, _dtRow, "API_key");
            m_db.UpdateAppendN(tmpValue, _dtRow, "ocode");
            tmpValue.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sqlcmd += tmpValue.ToString();

            if (m_db.ExecuteNonQuery(sqlcmd) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// A delete that removes no row shows the delete-failure message before returning false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Lists the shop sites customers carry, joined to cate_code 1 names and shown as "[code]
        /// name". The list is ordered by customer code, so a site appears once for each customer
        /// that has it.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            string sqlcmd = string.Empty;
            FillComboBoxUtil.FillComboBoxData _fcData = new FillComboBoxUtil.FillComboBoxData();

            sqlcmd = "";
            sqlcmd = "SELECT a.pt_site_code, CONCAT('[', a.pt_site_code, '] ', b.name) AS name";

            sqlcmd += " FROM customers AS a";
            sqlcmd += " INNER JOIN playauto_code AS b on a.pt_site_code=b.code ";
            sqlcmd += " WHERE b.cate_code = '1' ";
            sqlcmd += " ORDER BY a.code";

            _fcData.FullSql = sqlcmd;
            _fcData.ValueField = "pt_site_code";
            _fcData.DisplayField = "name";

            return _fcData;
        }


        /// <summary>
        /// Lists every playauto_code entry of one category, with code as the value and name as the
        /// display text.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string sqlcmd = string.Empty;
            FillComboBoxUtil.FillComboBoxData _fcData = new FillComboBoxUtil.FillComboBoxData();

            sqlcmd = "";
            sqlcmd = "SELECT a.code, a.name AS name";

            sqlcmd += " FROM playauto_code AS a";
            sqlcmd += " WHERE a.cate_code = " + _iCateCode.ToString();
            sqlcmd += " ORDER BY a.code";

            _fcData.FullSql = sqlcmd;
            _fcData.ValueField = CODE_FIELD;
            _fcData.DisplayField = "name";

            return _fcData;
        }

        /// <summary>
        /// Top level of a three-step chain: cate_code 4 codes, whose chosen value is passed to
        /// MadeIn2.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn1()
        {
            string sqlcmd = string.Empty;
            FillComboBoxUtil.FillComboBoxData _fcData = new FillComboBoxUtil.FillComboBoxData();

            sqlcmd = "";
            sqlcmd = "SELECT a.code, a.name AS name";
            sqlcmd += " FROM playauto_code AS a";
            sqlcmd += " WHERE a.cate_code = '4' ";
            sqlcmd += " ORDER BY a.code";

            _fcData.FullSql = sqlcmd;
            _fcData.ValueField = CODE_FIELD;
            _fcData.DisplayField = "name";

            return _fcData;
        }

        /// <summary>
        /// Second level: cate_code 5 codes whose first character equals _sCode, so only a
        /// one-character value can match. For example, "1" matches "101" but not "201".
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn2(string _sCode)
        {
            string sqlcmd = string.Empty;
            FillComboBoxUtil.FillComboBoxData _fcData = new FillComboBoxUtil.FillComboBoxData();

            sqlcmd = "";
            sqlcmd = "SELECT a.code, a.name AS name";
            sqlcmd += " FROM playauto_code AS a";
            sqlcmd += " WHERE a.cate_code = '5' ";
            sqlcmd += "  AND LEFT(a.code, 1) = '" + EscapeSql(_sCode) + "' ";
            sqlcmd += " ORDER BY a.code";

            _fcData.FullSql = sqlcmd;
            _fcData.ValueField = CODE_FIELD;
            _fcData.DisplayField = "name";

            return _fcData;
        }

        /// <summary>
        /// Third level: cate_code 6 codes whose first three characters equal _sCode, so the value
        /// chosen in MadeIn2 must be three characters long to match.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData_MadeIn3(string _sCode)
        {
            string sqlcmd = string.Empty;
            FillComboBoxUtil.FillComboBoxData _fcData = new FillComboBoxUtil.FillComboBoxData();

            sqlcmd = "";
            sqlcmd = "SELECT a.code, a.name AS name";
            sqlcmd += " FROM playauto_code AS a";
            sqlcmd += " WHERE a.cate_code = '6' ";
            sqlcmd += "  AND LEFT(a.code, 3) = '" + EscapeSql(_sCode) + "' ";
            sqlcmd += " ORDER BY a.code";

            _fcData.FullSql = sqlcmd;
            _fcData.ValueField = CODE_FIELD;
            _fcData.DisplayField = "name";

            return _fcData;
        }

        /// <summary>
        /// Returns pt_site_id of the first customer with the given site code, or empty. The join
        /// pairs each such customer with every playauto_key row of the logged-in office, so a
        /// customer is found only when that office has a key row.
        /// </summary>
        public static string GetPlayAutoSiteId(string _sShopCode)
        {
            string sqlcmd = " SELECT a.pt_site_code, a.pt_site_id, b.code, b.api_key ";
            sqlcmd += " FROM customers AS a ";
            sqlcmd += string.Format(" INNER JOIN playauto_key AS b ON b.ocode = '{0}'", GVar.LoginUser.OfficeCode); // 법인마다 다름.
            sqlcmd += " WHERE a.pt_site_code = '" + EscapeSql(_sShopCode) + "'";

            DataTable dtgubun = GVar.Db.GetDataTable(sqlcmd);
            if (dtgubun == null)
                return "";

            if (dtgubun.Rows.Count == 0)
                return "";

            return dtgubun.Rows[0]["pt_site_id"].ToString();
        }

        /// <summary>
        /// Numbers the cate_code 1 codes from 1 in code order using a MySQL user variable, which
        /// the SET in the same batch resets on each call, and returns the number of _Code. Codes
        /// "A", "B", "C" give 2 for "B"; the result is 0 when the code is not listed.
        /// </summary>
        public static int GetIndexComboBoxData(string _Code)
        {
            string sqlcmd = string.Empty;
            sqlcmd = "SET @rownum:=0;";
            sqlcmd += " SELECT @rownum:=@rownum+1 AS idx, code, name FROM playauto_code";
            sqlcmd += " where cate_code = '1' ";
            sqlcmd += " ORDER BY code";

            DataTable dtgubun = GVar.Db.GetDataTable(sqlcmd);

            foreach (DataRow grow in dtgubun.Rows)
            {
                if (grow[CODE_FIELD].ToString() == _Code)
                    return int.Parse(grow["idx"].ToString());
            }
            return 0;
        }

        /// <summary>
        /// Returns the name of _Code from category 3 when the config value converts to 0 (its
        /// default is "0"), otherwise from category 2. Returns empty when the code is not found.
        /// </summary>
        public static string GetTextComboBoxData(string _Code)
        {
            string sqlcmd = string.Empty;
            sqlcmd = "";
            sqlcmd = " SELECT code, name FROM playauto_code";
            if (GMod.ConvertToInt(GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0")) == 0)
                sqlcmd += " where cate_code = '3' ";
            else
                sqlcmd += " where cate_code = '2' ";

            sqlcmd += "   and code ='" + EscapeSql(_Code) + "'";
            sqlcmd += " ORDER BY code";

            DataTable dtgubun = GVar.Db.GetDataTable(sqlcmd);

            if (dtgubun == null || dtgubun.Rows.Count == 0)
                return "";
            return dtgubun.Rows[0]["name"].ToString();
        }
        /// <summary>
        /// Find-box adapter: opens the shop search window, takes site_code and site_name from the
        /// chosen row and resolves names through GetName.
        /// </summary>
        public class DataFind : IFindBox
        {
            public Window GetFindWindow(Object _parms)
            {
                return new PlayAutoShopFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new PlayAutoShopFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow["site_code"].ToString();
                _name = _dtRow["site_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return PlayAutoKeyTable.GetName(_code, _db);
            }
        }

        /// <summary>
        /// Looks up comp_name for a numeric code through a dictionary kept in MemoryCache.Default
        /// under "OfficesTable.Names" for ten minutes from when it was stored. int.Parse throws on
        /// a non-numeric code.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string sqlcmd;
            string strName = string.Empty;
            System.Runtime.Caching.ObjectCache cache = System.Runtime.Caching.MemoryCache.Default;
            Dictionary<int, string> oldIds = cache["OfficesTable.Names"] as Dictionary<int, string>;

            // On a cold cache every row is loaded at once. A code missing from that load leaves
            // strName null rather than empty.
            if (oldIds == null)
            {
                sqlcmd = string.Format("SELECT code, comp_name FROM {0}", TABLE_NAME);
                DataTable dtgubun = GVar.Db.GetDataTable(sqlcmd);

                oldIds = new Dictionary<int, string>();
                foreach( DataRow dtRow in dtgubun.Rows)
                {
                    oldIds.Add((int)dtRow[CODE_FIELD], dtRow["comp_name"].ToString());
                }
                System.Runtime.Caching.CacheItemPolicy policy = new System.Runtime.Caching.CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("OfficesTable.Names", oldIds, policy);

                oldIds.TryGetValue(int.Parse(_code), out strName);
            }
            else
            {
                // On a warm cache a missing code is fetched alone and added to the shared
                // dictionary. The entry is then stored again with a fresh ten-minute expiry.
                if (oldIds.TryGetValue(int.Parse(_code), out strName))
                    return strName;

                sqlcmd = string.Format("select comp_name from {0} where code = {1}", TABLE_NAME, _code);
                object obj = _db.ExecuteScalarObject(sqlcmd);

                if (obj != null)
                {
                    strName = obj.ToString();
                    oldIds.Add(int.Parse(_code), strName);
                    System.Runtime.Caching.CacheItemPolicy policy = new System.Runtime.Caching.CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("OfficesTable.Names", oldIds, policy);
                }
            }

            return strName;
        }


    }
}
