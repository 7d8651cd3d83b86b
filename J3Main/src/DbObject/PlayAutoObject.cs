/*
 * Defines four TableBase subclasses that build SQL text and run it through the shared Database
 * object: one each for playauto_cust, customer_link, product_e_customer and product_pricecom.
 * PlayAutoSiteTable also offers static lookups over playauto_cust, playauto_code and playauto_key
 * for combo boxes and site searches, a name cache held in MemoryCache.Default, and a nested
 * DataFind used by a find window. The multi-row tables save a batch by deleting the stored rows
 * for a key and inserting the batch again. ProductExceptTable records its changes through a
 * ProductTable instance's before, after and log tables and the static ProductTable.remarks, and
 * clears all of them after each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Runtime.Caching;

using MjLib.DB;
using static J3Main.Modules.FillComboBoxUtil;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using MjWpfForms;

namespace J3Main.DbObject
{
    /// <summary>
    /// Single-key table over playauto_cust. The database assigns the code on insert, and InsertKey
    /// copies that value back into the DataRow.
    /// </summary>
    class PlayAutoSiteTable : TableBase
    {
        private const string TABLE_NAME = "playauto_cust";
        private const string CODE_FIELD = "code";

        public PlayAutoSiteTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #region 부모함수 재정의

        /// <summary>
        /// Inserts ccode, site_code and site_id, then reads the generated id. Writing it into
        /// KeyField and calling AcceptChanges leaves the row Unchanged and carrying its real key,
        /// so a later save of the same row sends no second insert.
        /// </summary>
        private bool InsertKey(DataRow _dtRow)
        {
            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "INSERT INTO " + TABLE_NAME + " (ccode, site_code, site_id) VALUES (";
            m_db.InsertAppendN(valueDir, _dtRow["ccode"]);
            m_db.InsertAppendA(valueDir, _dtRow["site_code"]);
            m_db.InsertAppendA(valueDir, _dtRow["site_id"]);
            valueDir.Append(")");
            sql += valueDir.ToString();

            // If zero rows are affected, no id is read and the row keeps its old key and Added
            // state.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            int iUseKey = m_db.GetLastInsertID();
            _dtRow[KeyField] = iUseKey;
            _dtRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Callers that have already run IsValidInput pass true to skip a second validation pass.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            if (!InsertKey(_dtRow))
                return false;
            return true;
        }

        /// <summary>
        /// Every editable column is written back whether it changed or not. The WHERE clause takes
        /// the key straight from the row without quotes, so KeyField must hold a numeric value.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            string sql;
            StringBuilder valueDir = new StringBuilder();


            sql = "UPDATE " + TABLE_NAME + " SET ";
            m_db.UpdateAppendN(valueDir, _dtRow, "ccode");
            m_db.UpdateAppendA(valueDir, _dtRow, "site_code");
            m_db.UpdateAppendA(valueDir, _dtRow, "site_id");

            valueDir.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += valueDir.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// A failed delete shows MSG_DEL_FAIL here, so callers only need to react to the false
        /// result.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)  // overided
        {
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code))
                    return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Base rules run first. site_code is then limited to 10 characters and site_id to 200. The
        /// uniqueness check runs only on ADDNEW and only when a key is already present; a new row
        /// whose key is still DBNull, waiting for the generated id, skips it.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {

            if (!base.IsValidInput(_saveMode, _dtRow))  // base 체크
                return false;

            // 공백 체크
            if (!IsValidCaseMaxLength("site_code", "site_code", _dtRow, 10))
                return false;

            // 공백 체크
            if (!IsValidCaseMaxLength("site_id", "site_id", _dtRow, 200))
                return false;

            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[KeyField] != DBNull.Value)
                    if (!IsValidCaseUniq(Resources.Str00270, KeyField, _dtRow))
                        return false;
            }
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))  // base 체크
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);
            return dtRow;
        }

        #region 공통 함수

        /// <summary>
        /// Doubles each backslash and each single quote before the text goes inside a quoted SQL
        /// literal, so O'Neil becomes O''Neil. A null input returns null, and C# string
        /// concatenation turns that into an empty literal ''.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null)
                return null;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// The value column joins the two parts with a comma: site_code A1 and site_id shop give
        /// "A1,shop", shown as "[A1's code name] shop". Only cust rows whose code has cate_code '1'
        /// appear, because of the inner join.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData()
        {
            string sql = string.Empty;

            FillComboBoxData data = new FillComboBoxData();
            
            sql = "";
            sql = "SELECT CONCAT(a.site_code, ',', a.site_id) as code, CONCAT('[', b.name, '] ', a.site_id) AS name";
            sql += " FROM playauto_cust AS a";
            sql += " INNER JOIN playauto_code AS b on a.site_code=b.code ";
            sql += " WHERE b.cate_code = '1' ";
            sql += " ORDER BY a.code";


            data.FullSql = sql;
            // CODE_FIELD is "code", which matches the alias of the concatenated column in the
            // SELECT above.
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";

            return data;
        }

        /// <summary>
        /// The category is an int, so it is appended without quotes and needs no escaping.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData_Code(int _iCateCode)
        {
            string sql = string.Empty;

            FillComboBoxData data = new FillComboBoxData();

            sql = "";
            sql = "SELECT a.code, a.name AS name";
            sql += " FROM playauto_code AS a";
            sql += " WHERE a.cate_code = " + _iCateCode;
            sql += " ORDER BY a.code";


            data.FullSql = sql;
            data.ValueField = CODE_FIELD;
            data.DisplayField = "name";

            return data;
        }

        /// <summary>
        /// The join condition refers only to b. A cust row therefore appears once for each
        /// playauto_key row of the logged-in user's office, and no row comes back if that office
        /// has no key. Only the first row's ccode is read. A null table and an empty result both
        /// give "".
        /// </summary>
        public static string GetPlayAutoCcode(string _sShopCode, string _sSiteId)
        {
            string sql = "";
            sql = " SELECT a.ccode ";
            sql += " FROM playauto_cust AS a ";
            sql += " INNER JOIN playauto_key AS b ON b.ocode = '" + GVar.LoginUser.OfficeCode + "'";
            sql += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";
            sql += "   AND a.site_id = '" + EscapeSql(_sSiteId) + "'";

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if (dtTable == null)
                return "";

            if (dtTable.Rows.Count == 0)
                return "";

            return dtTable.Rows[0]["ccode"].ToString();
        }


        /// <summary>
        /// Uses the same office-key join as GetPlayAutoCcode. The result equals the input when a
        /// matching site exists for an office with a key, and is "" otherwise.
        /// </summary>
        public static string GetPlayAutoSiteCode(string _sShopCode)
        {
            string sql = "";
            sql = " SELECT a.site_code, a.site_id, b.code, b.api_key ";
            sql += " FROM playauto_cust AS a ";
            sql += " INNER JOIN playauto_key AS b ON b.ocode = '" + GVar.LoginUser.OfficeCode + "'";
            sql += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if (dtTable == null)
                return "";

            if (dtTable.Rows.Count == 0)
                return "";

            return dtTable.Rows[0]["site_code"].ToString();
        }

        /// <summary>
        /// The result is a 2×N array: row 0 holds site_code and row 1 holds site_id, one column per
        /// record. Three records give sa[2,3]. An empty filter returns every site, and no data
        /// gives a 0×0 array.
        /// </summary>
        public static String[,] GetAllPlayAutoSiteInfo(string _ssite_code = "")
        {
            string sql;
            string[,] sa = new string[0, 0];

            sql = " SELECT a.site_code, a.site_id ";
            sql += " FROM playauto_cust AS a ";

            if (_ssite_code != "")
            {
                sql += " WHERE a.site_code = '" + EscapeSql(_ssite_code) + "'";
            }

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if (dtTable == null)
                return sa;

            if (dtTable.Rows.Count == 0)
                return sa;


            sa = new string[2, dtTable.Rows.Count];

            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                sa[0, i] = dtTable.Rows[i]["site_code"].ToString();
                sa[1, i] = dtTable.Rows[i]["site_id"].ToString();
            }

            return sa;
        }

        /// <summary>
        /// Same query as GetPlayAutoSiteCode, but returns the first row's site_id.
        /// </summary>
        public static string GetPlayAutoSiteId(string _sShopCode)
        {
            string sql = "";
            sql = " SELECT a.site_code, a.site_id, b.code, b.api_key ";
            sql += " FROM playauto_cust AS a ";
            sql += " INNER JOIN playauto_key AS b ON b.ocode = '" + GVar.LoginUser.OfficeCode + "'";
            sql += " WHERE a.site_code = '" + EscapeSql(_sShopCode) + "'";

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if (dtTable == null)
                return "";

            if (dtTable.Rows.Count == 0)
                return "";

            return dtTable.Rows[0]["site_id"].ToString();
        }

        /// <summary>
        /// The batch first resets the MySQL user variable, so idx counts from 1 in code order
        /// within cate_code '1'. With codes A, B, C in that order, "B" returns 2. An unknown code
        /// returns 0.
        /// </summary>
        public static int GetIndexComboBoxData(string _Code)
        {
            string sql = string.Empty;

            sql = "SET @rownum:=0;";
            sql += " SELECT @rownum:=@rownum+1 AS idx, code, name FROM playauto_code";
            sql += " where cate_code = '1' ";
            sql += " ORDER BY code";


            DataTable dtTable = GVar.Db.GetDataTable(sql);

            foreach (DataRow iRow in dtTable.Rows)
            {
                if (iRow[CODE_FIELD].ToString() == _Code)
                    return int.Parse(iRow["idx"].ToString());
            }
            return 0;
        }

        /// <summary>
        /// Looks up the display name of a cate_code '2' entry by code. Returns "" when nothing
        /// matches.
        /// </summary>
        public static string GetTextComboBoxData(string _Code)
        {
            string sql = string.Empty;

            sql = "";
            sql = " SELECT code, name FROM playauto_code";
            sql += " where cate_code = '2' ";
            sql += "   and code ='" + EscapeSql(_Code) + "'";
            sql += " ORDER BY code";

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            if (dtTable == null || dtTable.Rows.Count == 0)
                return "";
            else
                return dtTable.Rows[0]["name"].ToString();;
        }

        /// <summary>
        /// Holds a code-to-comp_name dictionary in MemoryCache.Default under "OfficesTable.Names",
        /// so every caller using that key shares the same dictionary. The first call loads the
        /// whole table and caches it for 10 minutes. A code missing from a cached dictionary is
        /// queried alone, added, and the entry is stored again with a new 10-minute expiry. _code
        /// must parse as an int.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string name = string.Empty;

            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> Offices = cache["OfficesTable.Names"] as Dictionary<int, string>;

            if (Offices == null)
            {
                string sqlLG = string.Format("SELECT code, comp_name FROM {0}", TABLE_NAME);
                DataTable dt = GVar.Db.GetDataTable(sqlLG);

                Offices = new Dictionary<int, string>();
                // The code column must hold boxed ints, since the cast does not convert other
                // numeric types.
                foreach (DataRow dr in dt.Rows)
                {
                    Offices.Add((int)dr[CODE_FIELD], dr["comp_name"].ToString());
                }

                CacheItemPolicy cacheItemPolicy = new CacheItemPolicy();
                cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);

                cache.Add("OfficesTable.Names", Offices, cacheItemPolicy);
                // TryGetValue sets name to null when the code is absent, so this path returns null
                // rather than "" for an unknown code.
                Offices.TryGetValue(int.Parse(_code), out name);
            }
            else
            {
                // A missed lookup also leaves name null, and it stays null if the scalar query
                // below returns nothing.
                if (Offices.TryGetValue(int.Parse(_code), out name)) // 캐쉬 ok
                    return name;
                else // 캐쉬 ng
                {
                    string strSQL = string.Format("select comp_name from {0} where code = {1}", TABLE_NAME, _code);
                    object objSQL = _db.ExecuteScalarObject(strSQL);
                    if (objSQL != null)
                    {
                        name = objSQL.ToString();
                        Offices.Add(int.Parse(_code), name);

                        CacheItemPolicy cacheItemPolicy = new CacheItemPolicy();
                        cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                        cache.Set("OfficesTable.Names", Offices, cacheItemPolicy);
                    }
                }
            }

            return name;
        }
        #endregion

        #region DataFind class
        /// <summary>
        /// Connects the generic find box to PlayAutoShopFindWindow. A picked row gives its
        /// site_code as the code and its site_name as the name, and a typed code is resolved
        /// against cate_code '1' names.
        /// </summary>
        internal class DataFind : IFindBox
        {
            #region IFindBox 멤버

            public Window GetFindWindow(object _parms)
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
                // Passes the code as a parameter, so it needs no EscapeSql. A missing row gives
                // "".
                object sValue = _db.ExecuteScalarObject("SELECT name FROM playauto_code WHERE cate_code = '1' AND code = @code", new System.Data.Common.DbParameter[] { _db.CreateDbParameter("@code", _code) });
                return (sValue == null) ? "" : sValue.ToString();
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// customer_link rows are keyed by ccode plus a per-customer seq.
    /// </summary>
    class CustomerLinkTable : TableBase
    {
        private const string TABLE_NAME = "customer_link";
        private const string CODE_FIELD1 = "ccode";
        private const string CODE_FIELD2 = "seq";

        public CustomerLinkTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }

        #region 부모함수 재정의
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;

            if (!Each_Insert(_dtRow))
                return false;

            return true;
        }


        /// <summary>
        /// GetNewDtlSeq supplies the next seq for the row's ccode, and a value of zero or less
        /// stops the method before any SQL runs.
        /// </summary>
        private bool Each_Insert(DataRow _dtRow)
        {
            int iSeq = 0;
            iSeq = GetNewDtlSeq(_dtRow); ;
            if (iSeq <= 0)
                return false;

            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "INSERT INTO " + TABLE_NAME + " (ccode, seq, link_nm, link_url, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(valueDir, iSeq);
            m_db.InsertAppendA(valueDir, _dtRow["link_nm"]);
            m_db.InsertAppendA(valueDir, _dtRow["link_url"]);
            m_db.InsertAppendN(valueDir, "NOW()");
            m_db.InsertAppendN(valueDir, _dtRow["data_creator"]);
            m_db.InsertAppendN(valueDir, _dtRow["data_updater"]);
            valueDir.Append(")");
            sql += valueDir.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // Stores the seq that was used back into the row and marks it Unchanged, so the row
            // now carries the key that Each_Update and Each_Delete use.
            _dtRow[CODE_FIELD2] = iSeq;
            _dtRow.AcceptChanges();
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;

            if (!Each_Update(_dtRow))
                return false;

            return true;
        }


        /// <summary>
        /// Only link_nm, link_url and data_updater change. ccode and seq serve as the WHERE key and
        /// are never rewritten.
        /// </summary>
        private bool Each_Update(DataRow _dtRow)
        {
            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "UPDATE " + TABLE_NAME + " SET ";

            m_db.UpdateAppendA(valueDir, _dtRow, "link_nm");
            m_db.UpdateAppendA(valueDir, _dtRow, "link_url");
            m_db.UpdateAppendN(valueDir, _dtRow, "data_updater");

            valueDir.AppendFormat(" WHERE {0} = {1} AND {2} = {3}", CODE_FIELD1, _dtRow[CODE_FIELD1].ToString(), CODE_FIELD2, _dtRow[CODE_FIELD2].ToString());
            sql += valueDir.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;


            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)  // overided
        {
            return true;
        }
        #endregion


        /// <summary>
        /// After the base checks, the link name is limited to 100 characters and the URL to 200.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))  // base 체크
                return false;

            // 공백 체크
            if (!IsValidCaseMaxLength("링크명", "link_nm", _dtRow, 100))
                return false;
            // 공백 체크
            if (!IsValidCaseMaxLength("링크주소", "link_url", _dtRow, 200))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts rows in table order and stops at the first failure. No transaction is opened
        /// here, so rows inserted before the failure stay in the database.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];
                if (!InsertCustLinks(dtRow))
                    return false;
            }
            return true;

        }

        /// <summary>
        /// Differs from Each_Insert in that the new seq is not written back and AcceptChanges is
        /// not called, so the source rows keep their state after the batch.
        /// </summary>
        private bool InsertCustLinks(DataRow _dtRow)
        {
            int iSeq = 0;
            iSeq = GetNewDtlSeq(_dtRow); ;
            if (iSeq <= 0)
                return false;

            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "INSERT INTO " + TABLE_NAME + " (ccode, seq, link_nm, link_url, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(valueDir, iSeq);
            m_db.InsertAppendA(valueDir, _dtRow["link_nm"]);
            m_db.InsertAppendA(valueDir, _dtRow["link_url"]);
            m_db.InsertAppendN(valueDir, "NOW()");
            m_db.InsertAppendN(valueDir, _dtRow["data_creator"]);
            m_db.InsertAppendN(valueDir, _dtRow["data_updater"]);
            valueDir.Append(")");
            sql += valueDir.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);
            return dtRow;
        }
        /// <summary>
        /// Removes every link of one customer. The affected-row count is ignored, so deleting a
        /// customer with no links is not treated as an error.
        /// </summary>
        public void Mutil_Delete(int _iCcode)
        {
            string sql = string.Empty;
            sql = string.Format("DELETE FROM {0} WHERE ccode = {1}", TABLE_NAME, _iCcode);

            m_db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Deletes a single link by ccode and seq and shows MSG_DEL_FAIL when no row is removed.
        /// </summary>
        public bool Each_Delete(DataRow _nRow)
        {
            string sql = string.Empty;
            sql = string.Format("DELETE FROM {0} WHERE ccode = {1} AND seq = {2}", TABLE_NAME, _nRow[CODE_FIELD1].ToString(), _nRow[CODE_FIELD2].ToString());

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

    }



    /// <summary>
    /// Rows are keyed by ocode, pcode and ccode. m_dbObject is built on GVar.Db rather than the
    /// constructor's _db, and serves only to hold the before, after and log tables for change
    /// logging.
    /// </summary>
    class ProductExceptTable : TableBase
    {
        private const string TABLE_NAME = "product_e_customer";
        private const string CODE_FIELD1 = "ocode";
        private const string CODE_FIELD2 = "pcode";
        private const string CODE_FIELD3 = "ccode";

        ProductTable m_dbObject = new ProductTable(GVar.Db);

        public ProductExceptTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
        }


        #region 부모함수 재정의
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)  // overided
        {
            return true;
        }
        #endregion

        /// <summary>
        /// _dtTable must hold at least one row, and all rows must share the first row's pcode and
        /// ocode, because only that pair is used to read the stored state after inserting. The
        /// before table is a Clone of the after table, which copies its columns but no rows, so the
        /// comparison reports every stored row as new.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];

                if (!InsertExcepts(dtRow))
                    return false;
            }

            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TABLE_NAME, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), int.Parse(_dtTable.Rows[0][CODE_FIELD1].ToString()));
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, int.Parse(_dtTable.Rows[0][CODE_FIELD2].ToString()), int.Parse(_dtTable.Rows[0][CODE_FIELD1].ToString()), false, TABLE_NAME);
            }

            // Each difference row becomes one log entry, written with the window name and remarks
            // currently set on ProductTable.
            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow log in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(log, TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            // These fields and the static remarks are shared, so they are reset to keep the next
            // batch from logging stale data.
            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }

        /// <summary>
        /// The key columns must hold boxed ints for the direct casts to work. The stored state is
        /// read before anything is deleted, so the log can compare the old exception set with the
        /// rewritten one.
        /// </summary>
        public bool Mutil_Update(DataTable _dtTable)
        {
            int iPcode = (int)_dtTable.Rows[0][CODE_FIELD2];
            int iOcode = (int)_dtTable.Rows[0][CODE_FIELD1];
            int iCcode = (int)_dtTable.Rows[0][CODE_FIELD3];

            DataTable beforeTable = ProductTable.GetUpdateQueryResult(TableName, iPcode, iOcode);

            // Passing -1 as ccode clears every customer exception for this product and office
            // before the batch is inserted again.
            Mutil_Delete(iPcode, iOcode, -1);
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];

                // Returning here skips logging and leaves earlier deletes and inserts in place.
                if (!InsertExcepts(dtRow))
                    return false;
            }

            m_dbObject.GetAfterTable = ProductTable.GetUpdateQueryResult(TABLE_NAME, iPcode, iOcode);
            if (m_dbObject.GetAfterTable != null && m_dbObject.GetAfterTable.Rows.Count > 0)
            {
                // With nothing stored beforehand, an empty clone is used so all new rows are
                // logged as additions.
                if (beforeTable == null || beforeTable.Rows.Count == 0)
                    m_dbObject.GetBeforeTable = m_dbObject.GetAfterTable.Clone();
                else
                    m_dbObject.GetBeforeTable = beforeTable;

                m_dbObject.GetProductLogTable = ProductTable.CompareBeforeAfter(m_dbObject.GetBeforeTable, m_dbObject.GetAfterTable, iPcode, iOcode, false, TABLE_NAME);
            }

            if (m_dbObject.GetProductLogTable != null && m_dbObject.GetProductLogTable.Rows.Count > 0)
            {
                foreach (DataRow log in m_dbObject.GetProductLogTable.Rows)
                {
                    ProductTable.WriteUpdatedLog(log, TABLE_NAME, ProductTable.window_name, ProductTable.remarks, true);
                }
            }

            m_dbObject.GetBeforeTable = null;
            m_dbObject.GetAfterTable = null;
            m_dbObject.GetProductLogTable = null;
            ProductTable.remarks = string.Empty;

            return true;
        }


        /// <summary>
        /// Columns are listed in pcode, ocode, ccode order, unlike the CODE_FIELD numbering, so
        /// each value is read by field name into its matching position. Returns false when no row
        /// is inserted.
        /// </summary>
        private bool InsertExcepts(DataRow _dtRow)
        {
            bool bRet = true;
            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "INSERT INTO " + TABLE_NAME + " (pcode, ocode, ccode, except_yn, data_created, data_creator) VALUES (";
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD3]);
            m_db.InsertAppendN(valueDir, _dtRow["except_yn"]);
            m_db.InsertAppendN(valueDir, "NOW()");
            m_db.InsertAppendN(valueDir, _dtRow["data_creator"]);
            valueDir.Append(")");
            sql += valueDir.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                bRet = false;

            return bRet;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);
            return dtRow;
        }

        /// <summary>
        /// A ccode of -1 widens the delete to all customers. For example, (5, 2, -1) deletes every
        /// row with pcode 5 and ocode 2, while (5, 2, 9) deletes only ccode 9. The result is not
        /// checked.
        /// </summary>
        public void Mutil_Delete(int _iPcode, int _iOcode, int _iCcode)
        {

            string sql = string.Empty;

            if(_iCcode == -1)
                sql = string.Format("DELETE FROM {0} WHERE pcode = {1} and ocode = {2}", TABLE_NAME, _iPcode, _iOcode);
            else
                sql = string.Format("DELETE FROM {0} WHERE pcode = {1} and ocode = {2} and ccode = {3}", TABLE_NAME, _iPcode, _iOcode, _iCcode);

            m_db.ExecuteNonQuery(sql);
        }

    }

    /// <summary>
    /// product_pricecom rows are keyed by pcode plus a seq that follows the order of the batch.
    /// </summary>
    class ProductPriceComTable : TableBase
    {
        private const string TABLE_NAME = "product_pricecom";
        private const string CODE_FIELD1 = "pcode";
        private const string CODE_FIELD2 = "seq";

        public ProductPriceComTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }


        #region 부모함수 재정의
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)  // overided
        {

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)  // overided
        {
            return true;
        }
        #endregion


        /// <summary>
        /// seq comes from the row position, so the first row gets 1 and the Nth row gets N. It does
        /// not come from the database.
        /// </summary>
        public bool Mutil_Insert(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];

                if (!InsertPriceCom(dtRow, i + 1))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes every comparison row for the first row's pcode and inserts the batch again, so
        /// seq values stay contiguous from 1 even after rows are removed or reordered. A failed
        /// insert returns after the delete has already run.
        /// </summary>
        public bool Mutil_Update(DataTable _dtTable)
        {
            int iPcode = (int)_dtTable.Rows[0][CODE_FIELD1];

            Mutil_Delete(iPcode);
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dtRow = _dtTable.Rows[i];

                if (!InsertPriceCom(dtRow, i + 1))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts one price-comparison row under the seq given by the caller. Returns false when
        /// no row is affected.
        /// </summary>
        private bool InsertPriceCom(DataRow _dtRow, int _iSeq)
        {
            bool bRet;
            string sql;
            StringBuilder valueDir = new StringBuilder();

            sql = "INSERT INTO " + TABLE_NAME + " (pcode, seq, sitename, siteurl, price, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(valueDir, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(valueDir, _iSeq);
            m_db.InsertAppendA(valueDir, _dtRow["sitename"]);
            m_db.InsertAppendA(valueDir, _dtRow["siteurl"]);
            m_db.InsertAppendN(valueDir, _dtRow["price"]);
            m_db.InsertAppendN(valueDir, "NOW()");
            m_db.InsertAppendN(valueDir, _dtRow["data_creator"]);
            m_db.InsertAppendN(valueDir, _dtRow["data_updater"]);
            valueDir.Append(")");
            sql += valueDir.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                bRet = false;
            else
                bRet = true;

            return bRet;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dtRow = base.GetNewRow(_dtTable);
            return dtRow;
        }

        /// <summary>
        /// Removes all comparison rows for one product. The affected-row count is ignored.
        /// </summary>
        public void Mutil_Delete(int _iPcode)
        {

            string sql = string.Empty;

            sql = string.Format("DELETE FROM {0} WHERE pcode = {1}", TABLE_NAME, _iPcode);

            m_db.ExecuteNonQuery(sql);
        }

    }
}
