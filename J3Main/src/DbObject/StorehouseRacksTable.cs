/*
 * Manages storehouse_racks rows, whose rack_no key the database generates, and maps rack numbers
 * to rack codes through a shared MemoryCache entry. InsertRow writes back the new rack_no and
 * local timestamps. UpdateRow also patches the cached name when rack_code changes. GetName loads
 * every rack into the cache on first use and falls back to a single lookup for numbers not yet
 * cached. The nested DataFind class uses GetName to resolve a code picked in a find window. Every
 * cache write sets a ten-minute absolute expiry.
 */
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// 렉.
    /// </summary>
    internal class StorehouseRacksTable : TableBase
    {
        private const string TABLE_NAME = "storehouse_racks";
        /// <summary>
        /// GetName and UpdateRow unbox this column as int, so it must hold integers.
        /// </summary>
        private const string CODE_FIELD = "rack_no";

        public StorehouseRacksTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();

            // rack_no is not sent; the database assigns it, and it is read back after the insert.
            sqlQuery = "INSERT INTO storehouse_racks (scode, rack_code, rack_name, hidden, remarks, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sbColumns, _dtRow["scode"]);
            m_db.InsertAppendA(sbColumns, _dtRow["rack_code"]);
            m_db.InsertAppendA(sbColumns, _dtRow["rack_name"]);
            m_db.InsertAppendN(sbColumns, _dtRow["hidden"]);
            m_db.InsertAppendA(sbColumns, _dtRow["remarks"]);
            m_db.InsertAppendN(sbColumns, "NOW()");
            m_db.InsertAppendN(sbColumns, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColumns, _dtRow["data_updater"]);
            sbColumns.Append(")");

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            int iLastID = m_db.GetLastInsertID();
            _dtRow[KeyField] = iLastID;
            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_created"] = nowDateTime;
            _dtRow["data_updated"] = nowDateTime;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            string sqlQuery;
            StringBuilder sbColumns = new StringBuilder();

            sqlQuery = "UPDATE storehouse_racks SET ";
            m_db.UpdateAppendN(sbColumns, _dtRow, "scode");
            m_db.UpdateAppendA(sbColumns, _dtRow, "rack_code");
            m_db.UpdateAppendA(sbColumns, _dtRow, "rack_name");
            m_db.UpdateAppendN(sbColumns, _dtRow, "hidden");
            m_db.UpdateAppendA(sbColumns, _dtRow, "remarks");
            m_db.UpdateAppendN(sbColumns, _dtRow, "data_updater");
            sbColumns.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            // Only an existing cache entry is touched, and only when the rack is already in it and
            // rack_code changed. For example, rack 4 renamed from "A1" to "A2" replaces its entry
            // and restarts the ten-minute expiry. Racks missing from the cache are left for
            // GetName to load.
            ObjectCache cache = MemoryCache.Default;
            var codeToNameMapping = cache["StorehouseRacksTable.Names"] as Dictionary<int, string>;
            if (codeToNameMapping != null)
            {
                string foundName;
                if (codeToNameMapping.TryGetValue((int)_dtRow[KeyField], out foundName))
                {
                    string newName = _dtRow["rack_code"].ToString();
                    if (foundName != newName)
                    {
                        codeToNameMapping[(int)_dtRow[KeyField]] = newName;
                        var cip = new CacheItemPolicy()
                        {
                            AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10)
                        };
                        cache.Set("StorehouseRacksTable.Names", codeToNameMapping, cip);
                    }
                }
            }

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            // rack_code is required and must be unique; rack_name is only limited to 50
            // characters.
            if (!IsValidCaseRequired(Properties.Resources.Str00288, "rack_code", _dtRow)) return false;

            if (!IsValidCaseMaxLength("렉코드", "rack_code", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength("렉명칭", "rack_name", _dtRow, 50)) return false;

            //rack_code 중복체크.
            if (!IsValidCaseUniq("렉코드", "rack_code", _dtRow, true, true, _saveMode)) return false;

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
        /// 렉코드를 반환합니다. 렉번호->렉코드 파악하기 위한 창구역할.
        /// </summary>
        /// <returns></returns>
        public static string GetName(string _code, Database _db)
        {
            string sqlQuery;
            string retName = string.Empty;

            // The cached value is a Dictionary from rack_no to rack_code, shared with UpdateRow.
            // It is modified in place, so every holder of the reference sees each change.
            ObjectCache cache = MemoryCache.Default;
            var dictCodeToName = cache["StorehouseRacksTable.Names"] as Dictionary<int, string>;

            // On a cold cache, every rack is loaded in one query and the whole map is cached; the
            // requested code is then looked up in it.
            if (dictCodeToName == null)
            {
                sqlQuery = string.Format("SELECT {1}, rack_code FROM {0}", TABLE_NAME, CODE_FIELD);
                DataTable dtItems = GVar.Db.GetDataTable(sqlQuery, true, false);
                dictCodeToName = new Dictionary<int, string>();

                foreach (DataRow dr in dtItems.Rows)
                {
                    dictCodeToName.Add((int)dr[CODE_FIELD], dr["rack_code"].ToString());
                }
                CacheItemPolicy cip = new CacheItemPolicy()
                {
                    AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10)
                };
                cache.Add("StorehouseRacksTable.Names", dictCodeToName, cip);

                // int.Parse throws on a non-numeric _code. When the code is absent, TryGetValue
                // sets retName to null, so null rather than an empty string is returned.
                dictCodeToName.TryGetValue(int.Parse(_code), out retName);
            }
            else
            {
                // A hit returns without touching the database or the expiry.
                if (dictCodeToName.TryGetValue(int.Parse(_code), out retName))
                {
                    return retName;
                }

                // A miss in a warm cache queries that single rack. A found code is added and the
                // entry re-set, which restarts its ten-minute expiry. When no rack matches,
                // retName stays null from the failed TryGetValue.
                sqlQuery = string.Format(@"select rack_code from storehouse_racks where rack_no = {0}", _code);
                var resul = _db.ExecuteScalarObject(sqlQuery);
                if (resul != null)
                {
                    retName = resul.ToString();
                    dictCodeToName.Add(int.Parse(_code), retName);
                    CacheItemPolicy cip = new CacheItemPolicy()
                    {
                        AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10)
                    };
                    cache.Set("StorehouseRacksTable.Names", dictCodeToName, cip);
                }
            }

            return retName;
        }

        /// <summary>
        /// 검색창의 콤보박스에 채우기 위한 쿼리옵션을 반환합니다.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(bool _isFillHiddenData = false, int _scode = 0)
        {
            Modules.FillComboBoxUtil.FillComboBoxData fillData = new Modules.FillComboBoxUtil.FillComboBoxData();
            fillData.TableName = TABLE_NAME;
            fillData.ValueField = CODE_FIELD;
            fillData.DisplayField = "rack_code";
            // Entries show as "[rack_no] rack_code", for example "[4] A1".
            fillData.SqlSelect = "CONCAT('[', rack_no, '] ', rack_code) AS rack_code";
            // The scode filter is always applied, using 0 when none is given. For example, scode 3
            // with hidden racks excluded gives "scode = 3 AND hidden = 0".
            fillData.SqlWhere = "scode = " + _scode;
            if (!_isFillHiddenData)
            {
                fillData.SqlWhere += " AND hidden = 0";
            }

            fillData.SqlOrderBy = CODE_FIELD;
            return fillData;
        }




        #region 렉_검색창용 클래스 선언부.
        /// <summary>
        /// 렉_검색창용 클래스입니다.
        /// </summary>
        internal class DataFind : BaseClasses.IFindBox
        {
            #region IFindBox 멤버

            public Window GetFindWindow(object _parms)
            {
                return new OfficesFindWindow(_parms);
            }

            public BaseClasses.FindWindowParamsBase GetFindParams()
            {
                return new OfficesFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // rack_no becomes the code and rack_code the name.
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["rack_code"].ToString();    //GetName()함수의 리턴값과 순서 맞춰야함.
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Lookups go through GetName and so share its cache.
                return StorehouseRacksTable.GetName(_code, _db);
            }

            #endregion
        }
        #endregion
    }
}
