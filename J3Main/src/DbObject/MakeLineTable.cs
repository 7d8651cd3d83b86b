/*
 * Handles makeline_m rows through the base table class: validated insert, update and delete, a
 * cached code-to-name lookup, and helpers for combo boxes and the find window. Insert leaves the
 * code to the database. It reads the code back with GetLastInsertID and writes it, with
 * timestamps, into the caller's row, then accepts the row's changes. The record with code 0 is
 * default data: IsValidInput refuses to edit it and IsValidDelete refuses to delete it. GetName
 * keeps names in MemoryCache for ten minutes under its own key.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Caching;
using System.Windows;
using MjLib.DB;
using J3Main.BaseClasses;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
	/// <summary>
	/// makeline_m 테이블을 관리하는 클래스
	/// </summary>
    class MakeLineTable : TableBase
    {
        const string TABLE_NAME = "makeline_m";
        const string CODE_FIELD = "code";
        const int CODE_MIN = 1;
        const int CODE_MAX = 9999;

        public int Office_code = -1;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB연결용 Database클래스 인스턴스</param>
        public MakeLineTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD)
        {
        }

        /// <summary>
        /// 테이블에 데이터를 입력하는 Insert문을 실행한다.
        /// </summary>
        /// <param name="_dtRow">입력할 데이터가 들어있는 DataRow.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string strSql;
            StringBuilder sb = new StringBuilder();

            // The statement has no code column. ocode comes from the logged-in user, not from the
            // row, so any ocode in the row is ignored.
            strSql = string.Format("INSERT INTO {0} (ocode, name, sname, hidden, remarks, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);
            m_db.InsertAppendN(sb, GVar.LoginUser.OfficeCode);
            m_db.InsertAppendA(sb, _dtRow["name"]);
            m_db.InsertAppendA(sb, _dtRow["sname"]);
            m_db.InsertAppendN(sb, _dtRow["hidden"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            strSql += sb.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // The generated key is copied into the row, and both timestamps get the client's
            // DateTime.Now rather than the database NOW() used in the statement. AcceptChanges
            // then marks the row unchanged, so its edits are not treated as pending.
            int newKeyValue = m_db.GetLastInsertID();
            _dtRow[KeyField] = newKeyValue;
            DateTime curr = DateTime.Now;
            _dtRow["data_created"] = curr;
            _dtRow["data_updated"] = curr;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 테이블에 데이터를 수정하는 Update문을 실행한다.
        /// </summary>
        /// <param name="_dtRow">수정할 데이터가 들어있는 DataRow.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            StringBuilder sb = new StringBuilder();
            string strSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only name, sname, hidden, remarks and data_updater are written. ocode is set only on
            // insert and cannot change here.
            m_db.UpdateAppendA(sb, _dtRow, "name");
            m_db.UpdateAppendA(sb, _dtRow, "sname");
            m_db.UpdateAppendN(sb, _dtRow, "hidden");
            m_db.UpdateAppendA(sb, _dtRow, "remarks");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // The key comes from the row, so the row must keep the code of the edited record.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            strSql += sb.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 해당키에 데이터를 지우는 Delete문을 실행한다.
        /// </summary>
        /// <param name="_code">지울 데이터의 코드.</param>
        /// <param name="_isCheckedValidity">DB cls에서 검토완료 여부</param>
        /// <returns>성공여부를 true or false로 반환.</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 입력 데이터가 유효한지 검토한다.
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            // Only makeline_m is touched, and zero deleted rows shows the delete-failure message.
            if (m_db.ExecuteDeleteN(TABLE_NAME, KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력하려는 데이터가 유효한지 체크한다. 데이터 유효성 검토를 통과하지 못하면 에러 정보를 기록하고 false를 반환한다.
        /// </summary>
        /// <param name="_saveMode">editenum SaveMode : ADDMODE, EDITMODE.</param>
        /// <param name="_dtRow">검토할 데이터가 들어있는 DataRow.</param>
        /// <returns>유효성 검토 통과여부(pass=true).</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            #region 필드별 체크
            // 공백 불가능한 필드 체킹
            if (!IsValidCaseRequired("라인명", "name", _dtRow))
            {
                return false;
            }
            // 최대 허용길이 체크
            if (!IsValidCaseMaxLength("라인명", "name", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("라인명(약칭)", "sname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("비고", "remarks", _dtRow, 100))
            {
                return false;
            }
            // 유일해야 하는 필드 체킹
            if (!IsValidCaseUniq("라인명", "name", _dtRow, false, true, _saveMode))
            {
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
                    // A code is checked only when a new row carries one. It must lie in 1..9999
                    // and be unused, with extra arguments passed to IsValidCaseUniq. A DBNull key
                    // is left for the database to generate.
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX))
                    {
                        return false;
                    }
                    // 유일해야 하는 필드 체킹
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true, false))
                    {
                        return false;
                    }
                }


            }  // 수정 일때
            else if (_saveMode == SaveMode.EDIT)
            {
                // Editing the default record is refused by filling the LastInvalidErr fields
                // directly: SYSTEM_DATA as the code, the default-data message, and the key as the
                // failing field. Callers read the reason from these fields just as they do for the
                // helper checks.
                if (_dtRow[KeyField].ToString().Equals("0"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 삭제하려는 데이터가 유효한지 체크한다. 기본 데이터는 삭제할 수 없으며 에러메세지를 MessageBox에 출력한다.
        /// </summary>
        /// <param name="_code">삭제할 코드</param>
        /// <returns>유효성 pass=true</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            // The comparison is on the exact string, so only the text "0" is caught. Refusal is
            // shown in a MessageBox rather than recorded in the LastInvalidErr fields.
            if (_code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            return true;
        }

        #region base 메서드
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow newRow = base.GetNewRow(_dtTable);

            return newRow;
        }
        #endregion

        /// <summary>
        /// Uses the same cache pattern as the employee lookup, under the key "MakeLineTable.Names".
        /// A full load happens on a cache miss, a single-row query on a code miss, and each stored
        /// name renews the ten-minute expiry. An unknown code returns null, and a non-numeric one
        /// throws from int.Parse.
        /// </summary>
        public static string GetName(string _code, MjLib.DB.Database _db)
        {
            String strSql;
            String sName = String.Empty;

            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> _dic = cache["MakeLineTable.Names"] as Dictionary<int, string>;

            if (_dic == null)
            {
                // 캐쉬에 정보가 없다. 처음 검색되는 순간이거나 갱신해야 할 시점
                strSql = String.Format("SELECT code, name FROM {0}", TABLE_NAME);
                DataTable dtTable = GVar.Db.GetDataTable(strSql);
                _dic = new Dictionary<int, string>();

                foreach (DataRow irow in dtTable.Rows)
                {
                    _dic.Add((int)irow[CODE_FIELD], irow["name"].ToString());
                }

                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("MakeLineTable.Names", _dic, policy);

                _dic.TryGetValue(int.Parse(_code), out sName);
            }
            else
            {
                // 캐쉬에 정보가 있음
                if (_dic.TryGetValue(int.Parse(_code), out sName))
                {
                    return sName;
                }

                strSql = String.Format("select name from {0} where code = {1}", TABLE_NAME, _code);
                object objRst = _db.ExecuteScalarObject(strSql);

                if (objRst != null)
                {
                    sName = objRst.ToString();

                    // 캐쉬에 추가
                    _dic.Add(int.Parse(_code), sName);

                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("MakeLineTable.Names", _dic, policy);
                }
            }

            return sName;
        }

        public static FillComboBoxData GetFillComboBoxData()
        {
            // Describes the combo query in parts for FillComboBoxUtil. Values are codes and the
            // display is "[code] name", for example code 3 named X gives "[3] X", ordered by code.
            FillComboBoxData fillComboBoxData = new FillComboBoxData
            {
                TableName = TABLE_NAME, 
                ValueField = CODE_FIELD, 
                DisplayField = "name", 
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = CODE_FIELD
            };
            return fillComboBoxData;
        }

        /// <summary>
        /// Connects makeline_m to the IFindBox interface. It opens MakeLineInfoFindWindow with an
        /// empty parameter string, takes code and name from the chosen row, and resolves names
        /// through the cached GetName.
        /// </summary>
        internal class DataFind : IFindBox
        {
            #region IFindCode 멤버

            public Window GetFindWindow(object _parms)
            {
                return new MakeLineInfoFindWindow(_parms);
            }

            public FindWindowParamsBase GetFindParams()
            {
                return new MakeLineInfoFindWindow.Params("");
            }

            /// <summary>
            /// Both values are returned as text, and a DBNull field becomes an empty string.
            /// </summary>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                _code = _dtRow[CODE_FIELD].ToString();
                _name = _dtRow["name"].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                return MakeLineTable.GetName(_code, _db);
            }

            #endregion
        }
    }
}
