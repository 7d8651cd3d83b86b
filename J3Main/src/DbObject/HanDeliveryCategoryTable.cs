/*
 * Validates and saves rows of the han_delivery_category table, and keeps a cached copy of its
 * code/name list for grid combo boxes. InsertRow, UpdateRow and DeleteRow each run the matching
 * validity check unless the caller says it already did. Each then builds its SQL through the m_db
 * append helpers and runs it. After a successful write, each sets the static m_bComboItemsChanged
 * flag. GetGridComboBoxItemsName reads that flag to drop and reload its static cached DataTable,
 * so a write through any instance makes the next combo lookup query the table again. Code 0 is
 * treated as the default row: validation refuses both editing and deleting it.
 */
using System;
using System.Linq;
using System.Text;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// Han 배송코드 테이블 이벤트 처리
    /// </summary>
    class HanDeliveryCategoryTable : TableBase
    {

        private const string TABLE_NAME = "han_delivery_category";
        private const string CODE_FIELD = "code";

        // 유효성 체크
        private const int CODE_MIN = 1;
        /// <summary>
        /// Allowed range for the code column. CODE_MAX is also passed to GetNewCode as the upper
        /// bound when a new code is generated.
        /// </summary>
        private const int CODE_MAX = 999999;

        /// <summary>
        /// Static cache shared by every instance and every caller of GetGridComboBoxItemsName. It
        /// is built on first use and rebuilt after any write.
        /// </summary>
        private static System.Data.DataTable m_dtGridComboBoxItems;
        /// <summary>
        /// Set by each successful insert, update or delete. Cleared when the cache is rebuilt.
        /// </summary>
        private static bool m_bComboItemsChanged;


        public HanDeliveryCategoryTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #region Override Functions

        /// <summary>
        /// 신규 행 생성 및 저장
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool InsertRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation is skipped only when the caller passes _isCheckedValidity as true.
            // Otherwise a failed ADDNEW check stops the insert before a code is generated.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            //신규입력 코드 생성
            int iNewCode = this.GetNewCode(_dtRow, HanDeliveryCategoryTable.CODE_MAX, "");
            // A non-positive code from GetNewCode means no usable code was produced, so nothing is
            // written.
            if (iNewCode <= 0)
            {
                return false;
            }

            StringBuilder strParams = new StringBuilder();
            // The column order here must match the order of the six values appended below: code,
            // name, remarks, data_created, data_creator, data_updater.
            string strSql = string.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", this.TableName);

            m_db.InsertAppendN(strParams, iNewCode);
            m_db.InsertAppendA(strParams, _dtRow["name"]);
            m_db.InsertAppendA(strParams, _dtRow["remarks"]);
            // NOW() goes through the N appender, the same one used for numeric values, while name
            // and remarks use the A appender. The created time therefore comes from the database
            // server.
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            m_db.InsertAppendN(strParams, _dtRow["data_updater"]);
            strParams.Append(")");

            strSql += strParams.ToString();

            // Zero affected rows counts as failure. In that case the combo cache flag is left
            // unchanged.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            else
            {
                // Marks the shared combo cache stale so the new name appears on the next lookup.
                m_bComboItemsChanged = true;
            }

            return true;
        }

        /// <summary>
        /// 기존 행 수정 처리
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_isCheckedValidity"></param>
        /// <returns></returns>
        public override bool UpdateRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // EDIT validation also rejects the default code 0.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            StringBuilder strParams = new StringBuilder();
            string strSql = string.Format("UPDATE {0} SET ", this.TableName);

            // Only name, remarks and data_updater are written. The code and the creation fields
            // are never changed by an update.
            m_db.UpdateAppendA(strParams, _dtRow, "name");
            m_db.UpdateAppendA(strParams, _dtRow, "remarks");
            m_db.UpdateAppendN(strParams, _dtRow, "data_updater");
            long lKey;
            // The key must parse as a long before any SQL runs. For example, a key of "12" gives
            // WHERE code=12, while a non-numeric key returns false with nothing executed.
            if (long.TryParse(_dtRow[this.KeyField].ToString(), out lKey) == false)
            {
                return false;
            }
            strParams.AppendFormat(" WHERE {0}={1}", this.KeyField, lKey);

            strSql += strParams.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            else
            {
                m_bComboItemsChanged = true;
            }

            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // IsValidDelete shows its own message boxes for the default code and the foreign-key
            // checks. This method only shows the failure message for the delete itself.
            if (_isCheckedValidity == false && IsValidDelete(_code) == false)
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            m_bComboItemsChanged = true;

            return true;
        }

        #endregion // Override Functions


        #region Validity Check Functions

        /// <summary>
        /// 입력값 유효성 체크
        /// </summary>
        /// <param name="_saveMode"></param>
        /// <param name="_dtRow"></param>
        /// <returns>[성공] true, [실패] false</returns>
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            // Base checks run first. The first failing check returns false, and later checks are
            // not run.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // The name is required, limited to 50 characters, and must be unique. Remarks are
            // limited to 100 characters.
            if (base.IsValidCaseRequired("배송코드명", "name", _dtRow) == false) return false;   //필수체크
            if (base.IsValidCaseMaxLength("배송코드명", "name", _dtRow, 50) == false) return false;  //길이체크

            if (base.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;  //길이체크

            if (base.IsValidCaseUniq("배송코드명", "name", _dtRow, false, true, _saveMode) == false) return false;  //유니크 체크

            // On ADDNEW, the code is range- and uniqueness-checked only when the row already holds
            // one. When it is DBNull, InsertRow generates the code instead.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[this.KeyField] != System.DBNull.Value)
                {
                    //코드
                    if (base.IsValidCaseRange(Properties.Resources.Str00270, this.KeyField, _dtRow, HanDeliveryCategoryTable.CODE_MIN, HanDeliveryCategoryTable.CODE_MAX) == false) return false;  //범위체크
                    if (base.IsValidCaseUniq(Properties.Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode, "", true, false) == false) return false;  //유니크 체크
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // The key is compared as text, so only a value whose string form is exactly "0" is
                // blocked. The LastInvalidErr fields are set so the caller can report why the edit
                // was refused.
                if (_dtRow[this.KeyField].ToString().Equals("0"))
                {
                    this.LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    this.LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    this.LastInvalidErrField = this.KeyField;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 삭제시 유효성 체크
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // The base delete checks run before the default-code and reference checks.
            if (base.IsValidDelete(_code) == false)
            {
                return false;
            }

            //0번이 디폴트 코드이므로 이 코드는 삭제할 수 없다.
            if (_code == "0")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // Each row gives a referencing table, its column and a resource label. Here the delete
            // is refused while any customers.han_delivery_code still holds this code.
            string[,] arrUseCases = new string[,]
            {
                {"customers", "han_delivery_code", Properties.Resources.Str00705}
            };

            if (base.IsOkForeignKeyChecks(_code, arrUseCases, true) == false)
            {
                return false;
            }

            return true;
        }

        #endregion // Validity Check Functions


        #region etc

        /// <summary>
        /// Adds nothing to the base row; kept as an override point.
        /// </summary>
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            System.Data.DataRow dtNewRow = base.GetNewRow(_dtTable);

            return dtNewRow;
        }


        #endregion // etc


        #region ComboBox

        /// <summary>
        /// 콤보박스 채우기에 필요한 정보를 반환
        /// </summary>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // Builds the source for a standard combo box: the value is code, and the display text
            // is "[code] name". For example, code 3 named X shows as "[3] X". Items are ordered by
            // code.
            string strSqlList = string.Empty;

            Modules.FillComboBoxUtil.FillComboBoxData sFillComboBoxData = new Modules.FillComboBoxUtil.FillComboBoxData();

            //정보 가져오기
            strSqlList = "SELECT a.code, CONCAT('[', a.code, '] ', a.name) AS name";
            strSqlList = strSqlList + " FROM han_delivery_category AS a";
            strSqlList = strSqlList + " ORDER BY a.code";

            sFillComboBoxData.FullSql = strSqlList;
            sFillComboBoxData.ValueField = "code";
            sFillComboBoxData.DisplayField = "name";

            return sFillComboBoxData;
        }

        /// <summary>
        /// Grid의 ComboBox Item에 필요한 데이터 반환
        /// </summary>
        /// <param name="_db"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetGridComboBoxItemsName(Database _db)
        {
            // Queries only when there is no cache yet or a write has marked it stale. Otherwise
            // the same DataTable instance is returned again.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged == true)
            {
                if (m_bComboItemsChanged == true)
                {
                    if (m_dtGridComboBoxItems != null)
                    {
                        // The old table is disposed before it is replaced. Callers should not hold
                        // a returned table across a write, because the next call disposes it.
                        m_dtGridComboBoxItems.Dispose();
                    }

                    // The flag is cleared before the reload query runs.
                    m_bComboItemsChanged = false;
                }

                StringBuilder strSql = new StringBuilder();
                strSql.Append("SELECT code, name FROM han_delivery_category");
                strSql.Append(" ORDER BY code");
                // Unlike GetFillComboBoxData, this returns the plain name without the bracketed
                // code prefix.
                m_dtGridComboBoxItems = _db.GetDataTable(strSql.ToString(), true, false);
            }

            return m_dtGridComboBoxItems;
        }

        #endregion // ComboBox

    }
}
