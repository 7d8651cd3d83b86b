/*
 * Records hourly production plans in prodplan_mmdd and mirrors each plan as a row in prod_order.
 * Callers first load the plan into the public fields with Init_day. InsertRow then writes the plan
 * from those fields, using the DataRow only for validation, and ProdOrder creates the matching
 * order whose numeric order_no is derived from the plan time. UpdateRow changes quantity and
 * remark in both tables. Every write sets the shared m_bComboItemsChanged flag so the static
 * equipment combo table reloads on its next request. GetName keeps an equipment-name map in the
 * process-wide MemoryCache for ten minutes.
 */
using CallaVel.BaseClasses;
using CallaVel.Properties;
using MjLib;
using MjLib.DB;
using MjLib.Email;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace CallaVel.DbObject
{
    /// <summary>
    /// Rows are keyed by equip_code, and CODE_FIELD2 (code1) is the item column used alongside it
    /// when matching a plan row.
    /// </summary>
    class ProdPlan_MMDDTable : TableBase
    {
        const string TABLE_NAME = "ProdPlan_MMDD";
        const string CODE_FIELD = "equip_code";
        const string CODE_FIELD2 = "code1";

        #region 멤버 변수. ---------------------------------------
        /// <summary>
        /// These public fields hold the pending plan and are shared by InsertRow, ProdOrder and
        /// UpdateRow on the same instance. They keep their values between calls until Init_day
        /// overwrites them.
        /// </summary>
        public string                       plan_year               = string.Empty;
        public string                       plan_month              = string.Empty;
        public string                       plan_day                = string.Empty;
        public string                       plan_hour               = string.Empty;
        public int                          plan_qty                = 0;  
        public string                       equip_code              = string.Empty;
        public string                       code                    = string.Empty;
        public string                       remark                  = string.Empty;
        #endregion

        public ProdPlan_MMDDTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Only validation reads _dtRow. Every inserted value comes from the fields set by Init_day
        /// and from the logged-in user.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
                        
            string sqlCmd                               = string.Empty;
            StringBuilder sb                            = new StringBuilder();

            // Fourteen columns matched by fourteen appends below. PROD_TIME is written as "0" and
            // day_state as an empty string.
            sqlCmd = " INSERT INTO prodplan_mmdd ";
            sqlCmd += " (PLAN_YEAR, plan_month, plan_day, plan_hour, DAY_QTY, PROD_TIME, CODE1,day_state , USER_ID, remark ";
            sqlCmd += " , DATA_CREATED, data_creator, equip_code, plan_time ) values ( ";

            m_db.InsertAppendA(sb, plan_year);
            m_db.InsertAppendA(sb, plan_month);
            m_db.InsertAppendA(sb, plan_day);
            m_db.InsertAppendA(sb, plan_hour);
            m_db.InsertAppendN(sb, plan_qty);
            m_db.InsertAppendA(sb, "0");
            m_db.InsertAppendN(sb, code);
            m_db.InsertAppendA(sb, "");
            m_db.InsertAppendA(sb, GVar.LoginUser.UserCode);
            m_db.InsertAppendA(sb, remark);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendA(sb, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sb, equip_code);
            // plan_time is the four parts run together. Example: year "1234", month "56", day "78"
            // and hour "90" give "1234567890", the same key ProdOrder searches on.
            m_db.InsertAppendA(sb, (plan_year + plan_month + plan_day + plan_hour));
            sb.Append(")");
            sqlCmd += sb.ToString();
            
            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }

            // Runs only after the plan insert succeeded. ProdOrder reports nothing back, so
            // InsertRow returns true whether or not the order row was created.
            ProdOrder();
            m_bComboItemsChanged = true;

            return true;
        }
        
        /// <summary>
        /// Creates a prod_order row for the current plan fields. The order_no is the largest
        /// existing order_no for the same order_dt plus one; the first order for that time takes
        /// the stored plan_time with "01" appended. Example: plan_time "1234567890" gives
        /// 123456789001 first and 123456789002 next.
        /// </summary>
        public void ProdOrder()
        {
            string order_dt = plan_year + plan_month + plan_day + plan_hour;
            string whereA = string.Empty;
            whereA = " SELECT Max(order_no)AS order_no FROM prod_order  WHERE order_Dt ='" + order_dt + "'";
            DataTable dataTable = GVar.Db.GetDataTable(whereA, true);
            
            // MAX over no rows still returns one row whose value is DBNull, and DBNull converts to
            // an empty string, which selects the first-order branch.
            if (dataTable.Rows[0]["order_no"].ToString() == string.Empty)
            {
                dataTable = null;
                string whereC = string.Empty;
                whereC = " SELECT (plan_time)AS order_no FROM prodplan_mmdd  WHERE  plan_time ='" + order_dt + "'";
                whereC += "   AND day_qty ='" + plan_qty.ToString() + "' AND CODE1 ='" + EscapeSql(code) + "'  AND equip_code ='" + EscapeSql(equip_code) + "' ";
                // Re-reads the plan row just inserted, matching time, quantity, item and
                // equipment. Rows[0] throws if no row matches.
                dataTable = GVar.Db.GetDataTable(whereC, true);
                whereA = dataTable.Rows[0]["order_no"].ToString() + "01";                
            }
            else
            {
                // long.Parse throws if an existing order_no for this time is not purely numeric.
                whereA = (long.Parse(dataTable.Rows[0]["order_no"].ToString()) + 1).ToString();
            }

            string sqlCmd = string.Empty;
            // order_no and order_dt are spliced unquoted, as numbers. rout_code is fixed at 2,
            // order_state at '0' and last_yn at 'n'.
            sqlCmd = "INSERT INTO prod_order "
                + " (order_no, rout_code, equip_code , code , order_dt, order_qty, order_state,  last_yn,remark, data_created, data_creator) "
                + " values (" + whereA + " , 2, '" + EscapeSql(equip_code) + "' , '" + EscapeSql(code) + "'," + order_dt + ", "
                + plan_qty.ToString() + ", '0' , 'n','" + EscapeSql(remark) + "',now() , '" + GVar.LoginUser.UserCode.ToString() + "')    ";
            // The affected-row count is ignored.
            m_db.ExecuteNonQuery(sqlCmd);
        }

        /// <summary>
        /// Returns an empty string for null. Otherwise it doubles backslashes and then single
        /// quotes, so a'b\c becomes a''b\\c, which can sit inside a quoted literal.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            return _value == null ? string.Empty : _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Matches the plan row on the row's year, month, day, hour, code1 and equip_code, and
        /// updates only day_qty and remark.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sqlCmd                               = string.Empty;
            StringBuilder sb                            = new StringBuilder();


            sqlCmd = " UPDATE ProdPlan_MMDD SET ";
            sqlCmd = sqlCmd + " day_qty = '" + EscapeSql(_dtRow["day_qty"].ToString()) + "' , remark = '" + EscapeSql(_dtRow["remark"].ToString()) + "'";
            sqlCmd = sqlCmd + " where plan_year ='" + EscapeSql(_dtRow["plan_year"].ToString()) + "' and plan_month ='" + EscapeSql(_dtRow["plan_month"].ToString()) + "' ";
            sqlCmd = sqlCmd + " and plan_day = '" + EscapeSql(_dtRow["plan_day"].ToString()) + "' and plan_hour  = '" + EscapeSql(_dtRow["plan_hour"].ToString()) + "' and code1 ='" ;
            sqlCmd = sqlCmd + EscapeSql(_dtRow[CODE_FIELD2].ToString()) + "' and equip_code = '" + EscapeSql(_dtRow[CODE_FIELD].ToString()) + "'";
            
            sqlCmd += sb.ToString();

            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }
            
            // Copies the new quantity and remark onto prod_order rows still at order_state 0.
            // Those rows are matched on order_dt built from the instance fields rather than the
            // DataRow, so Init_day must hold the same plan time. The result is not checked.
            string whereA = string.Empty;
            whereA = " UPDATE prod_order ";
            whereA = whereA + " SET order_qty ='" + EscapeSql(_dtRow["day_qty"].ToString()) + "', remark ='" + EscapeSql(_dtRow["remark"].ToString()) + "' ";
            whereA = whereA + " WHERE equip_code = '" + EscapeSql(_dtRow[CODE_FIELD].ToString()) + "' AND CODE ='" + EscapeSql(_dtRow[CODE_FIELD2].ToString()) + "' AND order_dt ='";
            whereA = whereA + EscapeSql(plan_year + plan_month + plan_day + plan_hour) + "' " ;
            whereA += " and order_state = 0 ";
            GVar.Db.ExecuteNonQuery(whereA);

            // Tells GetGridComboBoxItems to reload on its next call.
            m_bComboItemsChanged = true;

            return true;
        }

        public void update_order()
        {
            string whereA = string.Empty;

            
            whereA +=  " SELECT* FROM prod_order       ";
            whereA +=  " order_qty = ''                ";
            whereA +=  " order_dt = ''                 ";
            whereA = whereA + " remark = '" +remark + "'         ";
            whereA +=  " equip_code = ''               ";
            whereA += " UPDATE prod_order SET         ";
            whereA = whereA + " WHERE order_dt = '" + plan_year + plan_month + plan_day + plan_hour +  "' ";
            whereA = whereA + " AND CODE = " + code + "               ";
            whereA = whereA + " AND equip_code = " + equip_code;
            
            
        }

        #region *프로퍼티 메소드.

        /// <summary>
        /// Assigns all fields only when _month is non-empty. A call with just a year, such as
        /// Init_day("1234"), leaves every field, plan_year included, unchanged.
        /// </summary>
        public void Init_day(string _year, string _month = "", string _day = "", string _hour ="" , int _qty = 0 , string _equip = "", string _code = "" , string _remark ="")
        {
            if ( _month != string.Empty )
            {
                plan_year = _year;
                plan_month = _month;
                plan_day = _day;
                plan_hour = _hour;            
                plan_qty = _qty;
                equip_code = _equip;
                code = _code;
                remark =  _remark;
            }
   
        }
        #endregion
        
        #region *Command 관련 메소드.

        /// <summary>
        /// Deletes by the key field given to TableBase, equip_code. The message box reports a
        /// delete that affects no rows.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Adds a 100-character limit on remark to the base checks.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (!IsValidCaseMaxLength("비고", "remark", _dtRow, 100)) { return false; }

            return true;
        }

        /// <summary>
        /// Runs DataRegisterErrorMessage for each name in turn and stops at the first one reporting
        /// rows, so at most one message is shown.
        /// </summary>
        public bool DataRegisterCheck(string _code)
        {
            //Default Name 비교
            if (!DataRegisterErrorMessage("plan_year", "생산계획년도", _code)) { return false; }
            if (!DataRegisterErrorMessage("plan_month", "생산계획월", _code)) { return false; }
            if (!DataRegisterErrorMessage("plan_day", "생산계획일", _code)) { return false; }
            if (!DataRegisterErrorMessage("plan_hour", "생산계획시간", _code)) { return false; }
            if (!DataRegisterErrorMessage("day_qty", "계획수량", _code)) { return false; }
            if (!DataRegisterErrorMessage("prod_time", "생산시간", _code)) { return false; }
            if (!DataRegisterErrorMessage(CODE_FIELD2, "품목", _code)) { return false; }
            if (!DataRegisterErrorMessage("day_state", "상태", _code)) { return false; }
            if (!DataRegisterErrorMessage("user_id", "등록자", _code)) { return false; }
            if (!DataRegisterErrorMessage("remark", "비고", _code)) { return false; }
            return true;
        }

        /// <summary>
        /// Counts rows in the table named by _tableName where data_creator or data_updater equals
        /// _code, which is spliced in unquoted. _bCreator false narrows the filter to data_updater.
        /// _bUpdater false replaces the filter again, so when both are false the last assignment
        /// wins. Any match shows Str03872 with _title and returns false.
        /// </summary>
        private bool DataRegisterErrorMessage(string _tableName, string _title, string _code, bool _bCreator = true, bool _bUpdater = true)
        {
            string whereStr = string.Empty;
            whereStr = string.Format(" data_creator = {0} OR data_updater = {0}", _code);
            if (!_bCreator)
            {
                whereStr = string.Format(" data_updater = {0}", _code);
            }
            if (!_bUpdater)
            {
                whereStr = string.Format(" data_creater = {0}", _code);
            }

            if (GVar.Db.GetRowCount(_tableName, whereStr) > 0)
            {
                MessageBox.Show(string.Format(Resources.Str03872, _title));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: base rules, foreign keys, register check, then the null check. Any
        /// failure stops the delete.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            // The array is empty, so IsOkForeignKeyChecks receives no table pairs to check.
            string[,] fkTables = {
             };

            if (!IsOkForeignKeyChecks(_code, fkTables, true))
            {
                return false;
            }

            if (!DataRegisterCheck(_code))
            {
                return false;
            }

            if (_code == null)
            {
                MessageBox.Show(Resources.MSG_DEL_SELECT);
                return false;
            }

            return true;
        }
        
        //데이터 테이블 제공.
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1", string _year = "", string _month = "", string _day = "", string _hour = "")
        {
            // Every filter parameter is ignored and the whole table is loaded. False comes back
            // only when GetDataTable returns null.
            string whereA = "SELECT * FROM PRODPLAN_MMDD ";
            dataTable = GVar.Db.GetDataTable(whereA);
            if (dataTable == null) { return false; }
            return true;
        }

        /// <summary>
        /// Returns the same unfiltered query whatever arguments are passed.
        /// </summary>
        private string GetSelectQuery(string _code, string _year = "", string _month = "", string _day = "", string _hour = "")
        {
            string sqlCmd = string.Empty;

            sqlCmd = string.Empty;
            sqlCmd = sqlCmd + "SELECT * FROM PRODPLAN_MMDD ";
 

            return sqlCmd;
        }

        #endregion

        #region *그외 상속 메소드.

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dataRow = base.GetNewRow(_dtTable);            
            return dataRow;
        }

        
        #endregion

        #region *이름 출력을 위한 메소드.
        //Cache를 사용합니다.
        //테이블 수정시 코드의 변경이 필요합니다.
        public static string GetName(string _code, Database _db)
        {
            string sqlCmd                   = string.Empty;
            string returnValue              = string.Empty;
            ObjectCache cache               = MemoryCache.Default;
            // The map from equip_code to equip_name is shared process-wide under this key and
            // expires ten minutes after it was last stored.
            Dictionary<int, string> cachedDictionary = cache["ProdPlan_MMDDTable.Names"] as Dictionary<int, string>;

            if (cachedDictionary == null)
            {
                // The first load after expiry reads the whole equip table through GVar.Db. The
                // single-code lookup below uses the _db argument instead.
                sqlCmd = "SELECT equip_code AS code, equip_name AS name FROM equip";
                DataTable dtTable = GVar.Db.GetDataTable(sqlCmd);
                cachedDictionary = new Dictionary<int, string>();

                foreach (DataRow _dataRow in dtTable.Rows)
                {
                    // The (int) cast needs an integer equip_code column. Add throws if the query
                    // returns the same code twice.
                    cachedDictionary.Add((int)_dataRow["code"], _dataRow["name"].ToString());
                }

                CacheItemPolicy cacheItemPolicy = new CacheItemPolicy();
                cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10.0);
                // MemoryCache.Add keeps any entry already stored under the key and does not
                // replace it.
                cache.Add("ProdPlan_MMDDTable.Names", cachedDictionary, cacheItemPolicy);

                // int.Parse throws for a non-numeric _code. A code missing from equip leaves
                // returnValue null, not empty.
                cachedDictionary.TryGetValue(int.Parse(_code), out returnValue);
            }
            else
            {
                // A code not yet in the map is queried alone. If it is found it is added, and Set
                // stores the map again with a fresh ten-minute expiry. If it is not found, null is
                // returned.
                if (!cachedDictionary.TryGetValue(int.Parse(_code), out returnValue))
                {
                    sqlCmd = string.Format("select equip_name from equip where equip_code = {0}", _code);
                    object temp = _db.ExecuteScalarObject(sqlCmd);
                    if (temp != null)
                    {
                        returnValue = temp.ToString();
                        cachedDictionary.Add(int.Parse(_code), returnValue);
                        CacheItemPolicy cacheItemPolicy = new CacheItemPolicy();
                        cacheItemPolicy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10.0);
                        cache.Set("ProdPlan_MMDDTable.Names", cachedDictionary, cacheItemPolicy);
                    }
                }
            }

            return returnValue;
        }
        #endregion

        #region *FindBox 사용하기 위한 클래스.
        /// <summary>
        /// Find-box adapter that opens the equipment search window. It takes the code from
        /// equip_code and the name from equip_name, and resolves names through GetName.
        /// </summary>
        internal class DataFind : J3Main.BaseClasses.IFindBox
        {
            public System.Windows.Window GetFindWindow(object _parms)
            {
                return new EquipFindWindow(_parms);// 설비 찾기를 하면 됨.
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new EquipFindWindow.Params("");
            }

            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["equip_name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return ProdPlan_MMDDTable.GetName(_code, _db);
            }
        }
        #endregion

        #region *그리드에서 사용하기 위한 메소드. ( ComboBox )
        /// <summary>
        /// Static, so every instance and screen shares one combo table.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        /// <summary>
        /// Set by InsertRow and UpdateRow so the next call to GetGridComboBoxItems rebuilds the
        /// table.
        /// </summary>
        private static bool m_bComboItemsChanged;

        /// <summary>
        /// Rebuilds the table when none exists yet or the flag is set; otherwise it returns the
        /// cached instance. Each item's name reads like "Press (3)" for equip_name Press and
        /// equip_code 3.
        /// </summary>
        public static DataTable GetGridComboBoxItems(Database _db)
        {
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
            {
                if (m_bComboItemsChanged)
                {
                    if (m_dtGridComboBoxItems != null)
                    {
                        // The old table is disposed before it is replaced.
                        m_dtGridComboBoxItems.Dispose();

                    }
                    m_bComboItemsChanged = false;
                }

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT equip_code, CONCAT(equip_name, ' (', equip_code, ')') AS name FROM equip");
                sb.Append(" ORDER BY equip_code");
                m_dtGridComboBoxItems = _db.GetDataTable(sb.ToString());
            }

            return m_dtGridComboBoxItems;
        }
        #endregion
    }
}
