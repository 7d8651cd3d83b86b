/*
 * Manages the mft_process_m master table. Rows are inserted with a database-assigned code and are
 * updated and deleted by that code. Deletion is refused while the detail, job-path or work-order
 * tables still reference the code. Every successful write sets the static m_bComboItemsChanged
 * flag, so the next GetGridComboBoxItems call rebuilds its shared grid combo table. Names are
 * looked up through GetName, which keeps a separate ten-minute MemoryCache dictionary that the
 * write methods do not clear. The FillComboBoxData builders and the nested DataFind class let
 * combo boxes and find windows list and pick processes by code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;
using System.Windows;

using J3Main.Modules;
using MjLib.DB;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    class MakeFtMstTable : TableBase
    {
	    private const string TABLE_NAME = "mft_process_m";
        
        private const string CODE_FIELD1 = "code";

        public MakeFtMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true)
		{
		}

		/// <summary>
		/// Validates unless told not to, inserts without a code column, then copies the id from
		/// GetLastInsertID back into the row's key.
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
            string strSQL;
			StringBuilder sbQuery = new StringBuilder();

			if( _isCheckedValidity == false )
			{
				if( !IsValidInput(SaveMode.ADDNEW, _dtRow) )
					return false;
			}
			
			strSQL = "INSERT INTO " + TableName + " (name, remarks, hidden, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendA(sbQuery, _dtRow["name"]);
			m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
			m_db.InsertAppendN(sbQuery, _dtRow["hidden"]);
			m_db.InsertAppendN(sbQuery, "NOW()");
			m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
			m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
			sbQuery.Append(")");
			strSQL += sbQuery.ToString();

			if ( m_db.ExecuteNonQuery(strSQL) <= 0 )
				return false;

			int iCode = m_db.GetLastInsertID();
			_dtRow[KeyField] = iCode;
			DateTime tm = DateTime.Now;
			_dtRow["data_created"] = tm;
			_dtRow["data_updated"] = tm;			
			_dtRow.AcceptChanges();
			// The combo cache flag is static and shared by every instance, so a write through any
			// instance makes the next GetGridComboBoxItems call query the table again.
			m_bComboItemsChanged = true;

			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
			if ( _isCheckedValidity == false )
			{
				if ( IsValidInput(SaveMode.EDIT, _dtRow) == false )
					return false;
			}
			
			string strSQL;
			StringBuilder sbQuery = new StringBuilder();

			strSQL = string.Format("UPDATE {0} SET ", TableName);
			m_db.UpdateAppendA(sbQuery, _dtRow, "name");
			m_db.UpdateAppendA(sbQuery, _dtRow, "remarks");
			m_db.UpdateAppendN(sbQuery, _dtRow, "hidden");
			m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
			// Only name, remarks, hidden and data_updater are written; code is the WHERE key and
			// never changes.
			sbQuery.AppendFormat(" WHERE {0}={1}", CODE_FIELD1, _dtRow[CODE_FIELD1]);
			strSQL += sbQuery.ToString();

			if ( m_db.ExecuteNonQuery(strSQL) <= 0 )
				return false;
			
			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();
			m_bComboItemsChanged = true;

			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity =false)
		{
			if (_isCheckedValidity == false )
			{
				if ( IsValidDelete(_code) == false )
					return false;
			}

			// Zero or fewer deleted rows shows the delete-failure message and returns false before
			// the cache flag is touched.
			if ( m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0) {
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}
			m_bComboItemsChanged = true;
		
			return true;
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (false == base.IsValidInput(_saveMode, _dtRow))
				return false;
		
			// name is a required column here; the first argument is the label handed to that
			// check.
			if ( IsValidCaseRequired("생산공정명", "name", _dtRow) == false ) return false;


			return true;
		}	

        public override bool IsValidDelete(string _code)
		{
			if (false == base.IsValidDelete(_code))
				return false;

			// Each row lists a referencing table, the column in it that holds this master's code,
			// and a display label. The list is passed with the code being deleted to
			// IsOkForeignKeyChecks, and the delete stops if that call returns false.
			string[,] REF_TABLES = {  {"mft_process_d", "mft_code", "생산공정상세"}
									,  {"makejobpath_m", "mft_code", "생산품작업경로"}
									, {"makeord_d", "mft_code", "작업지시서"}
									};

			if ( false == IsOkForeignKeyChecks(_code, REF_TABLES, true)) 
				return false;

			return true;
		}

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Unlike the detail tables, numeric columns here start at -1 rather than 0, the same code
        /// GetGridComboBoxItems gives its placeholder entry. Strings start empty, and the row is
        /// added to the table at once.
        /// </summary>
        public DataRow GetNewRow_Each(DataTable _dtTable)
        {
            DataRow newdr = _dtTable.NewRow();
            Type[] numTypes = new Type[] { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            Type stringType = typeof(string);

            foreach (DataColumn col in _dtTable.Columns)
            {
                if (numTypes.Contains(col.DataType))
                    newdr[col.ColumnName] = -1;
                else if (col.DataType == stringType)
                    newdr[col.ColumnName] = string.Empty;
            }

            _dtTable.Rows.Add(newdr);

            return newdr;
        }


        /// <summary>
        /// Shared combo source, built on first use; it stays null until the first
        /// GetGridComboBoxItems call.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems = null;
        private static bool m_bComboItemsChanged = false;		
		public static DataTable GetGridComboBoxItems(Database _db, bool _bSel = true)
		{
			// The table is rebuilt when nothing is cached yet or a write has flagged it, and the
			// old table is disposed before the query replaces it. The cached table keeps the _bSel
			// choice of the call that built it, so a later call with a different _bSel gets that
			// same table until the next rebuild.
			if( m_dtGridComboBoxItems == null || m_bComboItemsChanged)
			{
				if(m_bComboItemsChanged)
				{
					if( m_dtGridComboBoxItems != null ) m_dtGridComboBoxItems.Dispose();
					m_bComboItemsChanged = false;
				}

				StringBuilder sb = new StringBuilder();
				if(_bSel)
				{
					// With _bSel, the result starts with a placeholder row whose code is -1. Real
					// rows follow in code order, shown as the name with the code in parentheses,
					// so code 3 named Cut becomes 'Cut (3)'. Hidden rows are included.
					sb.Append("SELECT -1 AS " + CODE_FIELD1 + ", '선택' AS name FROM DUAL");
					sb.Append(" UNION ALL");
				}
				sb.Append(" SELECT " + CODE_FIELD1 + ", CONCAT(name, ' (', " + CODE_FIELD1 + ", ')') AS name");
				sb.Append(" FROM " + TABLE_NAME);
				sb.Append(" ORDER BY " + CODE_FIELD1);

				m_dtGridComboBoxItems = _db.GetDataTable(sb.ToString(), true, false);
			}
			
			return m_dtGridComboBoxItems;
		}

		/// <summary>
		/// Describes a combo that lists only rows with hidden = 0, ordered by code and shown as
		/// '[3] Cut'. The table name passes through GMod.GetTransTable first.
		/// </summary>
		public static FillComboBoxData GetFillComboBoxData()
		{
            return new FillComboBoxData()
			{
				TableName = GMod.GetTransTable(TABLE_NAME),
				ValueField = CODE_FIELD1,
				DisplayField = "name",
				SqlSelect = "CONCAT('[', " + CODE_FIELD1 + ", '] ', name) AS name",
				SqlWhere = "hidden = 0",
				SqlOrderBy = CODE_FIELD1
			};
		}

        /// <summary>
        /// Same as GetFillComboBoxData but also leaves out the row whose code is 1.
        /// </summary>
        public static FillComboBoxData GetFillComboBoxData_Britetia()
        {
            return new FillComboBoxData()
            {
                TableName = GMod.GetTransTable(TABLE_NAME),
                ValueField = CODE_FIELD1,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', " + CODE_FIELD1 + ", '] ', name) AS name",
                SqlWhere = "hidden = 0 AND " + CODE_FIELD1 + " <> 1",
                SqlOrderBy = CODE_FIELD1
            };
        }

        /// <summary>
        /// Find-box adapter: it opens MakeProcessInfoFindWindow, copies code and name out of the
        /// picked row, and resolves a typed code to its name through the cached GetName.
        /// </summary>
        public class DataFind : J3Main.BaseClasses.IFindBox
        {
            public Window GetFindWindow(object _parms)
            {
                return new MakeProcessInfoFindWindow(_parms);
            }

            public J3Main.BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new MakeProcessInfoFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD1].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return MakeFtMstTable.GetName(_code, _db);
            }
        }

        /// <summary>
        /// Returns the process name for a code from a MemoryCache dictionary of all codes and
        /// names, which expires ten minutes after it is stored. _code must parse as an int or
        /// int.Parse throws, and a code that is not found returns null.
        /// </summary>
        public static string GetName(string _code, Database _db)
        {
            string strSQL = string.Empty;
            string strName = string.Empty;

            var cache = System.Runtime.Caching.MemoryCache.Default;
            var cacheData = cache["MakeFtMstTable.Names"] as Dictionary<int, string>;
            // When the cache is empty, the whole table is loaded through GVar.Db rather than _db,
            // and the code column is unboxed as int. A code missing from that fresh load is not
            // queried again.
            if (cacheData == null)
            {
                strSQL = string.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable dt = GVar.Db.GetDataTable(strSQL, true, false);
                cacheData = new Dictionary<int, string>();
                foreach (DataRow row in dt.Rows)
                {
                    cacheData.Add((int)row[CODE_FIELD1], row["name"].ToString());
                }

                var policy = new System.Runtime.Caching.CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("MakeFtMstTable.Names", cacheData, policy);

                cacheData.TryGetValue(int.Parse(_code), out strName);
            }
            else
            {
                // When the dictionary exists but lacks the code, that single row is fetched
                // through _db. If it is found, the name is added to the same dictionary, which is
                // stored again with a new ten-minute expiry.
                if(cacheData.TryGetValue(int.Parse(_code), out strName))
                {
                    return strName;
                }

                // NOTE : 없는 코드는 DB 에서 직접 검색
                strSQL = string.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                object val = _db.ExecuteScalarObject(strSQL);
                if (val != null)
                {
                    strName = val.ToString();
                    /// 캐시 업데이트 
                    cacheData.Add(int.Parse(_code), strName);
                    var policy = new System.Runtime.Caching.CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("MakeFtMstTable.Names", cacheData, policy);
                }
            }

            return strName;
        }
    }
}
