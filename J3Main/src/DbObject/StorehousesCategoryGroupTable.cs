/*
 * Manages the rows of the storehouses_category table. InsertRow, UpdateRow and DeleteRow first run
 * IsValidInput or IsValidDelete unless the caller says the row was already checked, then build SQL
 * through the database helpers. DeleteRow first removes the storehouses rows that carry the
 * category code and then removes the category row. GetFillComboBoxData describes a combo box fed
 * by this table. GetGridComboBoxItemsName keeps a static cache of grid combo tables, keyed by
 * query type and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /**********************************************************************************************************
    * @class    : StorehousesCategoryGroupTable
    * @date     : 2016.10.31
    * @brief    : 창고 구분 테이블
    * --------------------------------------------------------
    * @history
    *   1) 2016.10.31 : 신규작성
    **********************************************************************************************************/
    internal class StorehousesCategoryGroupTable : TableBase
    {
        /// <summary>
        /// The table name is used by the constructor and GetFillComboBoxData, and it is compared
        /// against TableName before the dependent storehouses rows are checked or deleted.
        /// </summary>
        private const string TABLE_NAME = "storehouses_category";
        private const string CODE_FIELD = "code";

        /// <summary>
        /// These bounds are enforced only on a code the caller supplies for a new row; CODE_MAX is
        /// also passed to GetNewCode.
        /// </summary>
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;

        public StorehousesCategoryGroupTable(Database _db) : base(_db, StorehousesCategoryGroupTable.TABLE_NAME, StorehousesCategoryGroupTable.CODE_FIELD, true) { }

        /// <summary>
        /// 창고 구분 테이블에 새로운 Row를 추가한다.
        /// </summary>
        public override bool InsertRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 체크
            if (false == _isCheckedValidity && false == IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            // 창고 구분코드를 채번한다.
            int nNewCode = GetNewCode(_dtRow, CODE_MAX, "");
            // A zero or negative result from GetNewCode counts as failure, so no INSERT is
            // attempted.
            if (0 >= nNewCode)
            {
                return false;
            }

            string strQuery;

            StringBuilder insertClause = new StringBuilder();

            // The column list must stay in the same order as the append calls below. The code
            // written is nNewCode, so any code already present in _dtRow is ignored here.
            strQuery = String.Format("INSERT INTO {0} (code, name, remarks, data_created, data_creator, data_updater) VALUES (", this.TableName);
            m_db.InsertAppendN(insertClause, nNewCode);
            m_db.InsertAppendA(insertClause, _dtRow["name"]);
            m_db.InsertAppendA(insertClause, _dtRow["remarks"]);
            m_db.InsertAppendN(insertClause, "NOW()");
            m_db.InsertAppendN(insertClause, _dtRow["data_creator"]);
            m_db.InsertAppendN(insertClause, _dtRow["data_updater"]);
            // This closes the VALUES list that the first line opened.
            insertClause.Append(")");

            // 완성된 Query
            strQuery += insertClause.ToString();
            // The insert succeeds only when the statement reports at least one affected row.
            if (0 >= m_db.ExecuteNonQuery(strQuery))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 창고 구분 테이블을 수정한다.
        /// </summary>
        public override bool UpdateRow(System.Data.DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // 입력값 체크
            if (false == _isCheckedValidity && false == IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string strQuery;

            StringBuilder insertClause = new StringBuilder();
            // Only name, remarks and data_updater are set, so data_created and data_creator keep
            // their stored values. The key is used only in the WHERE clause and is never changed.
            strQuery = String.Format("UPDATE {0} SET ", this.TableName);
            m_db.UpdateAppendA(insertClause, _dtRow, "name");
            m_db.UpdateAppendA(insertClause, _dtRow, "remarks");
            m_db.UpdateAppendN(insertClause, _dtRow, "data_updater");

            // The key is converted to Int64 with the invariant culture, so a row whose code is 12
            // gives " WHERE code=12". A key that is not numeric makes Convert throw before any SQL
            // runs.
            insertClause.AppendFormat(CultureInfo.InvariantCulture, " WHERE {0}={1}", this.KeyField, Convert.ToInt64(_dtRow[this.KeyField], CultureInfo.InvariantCulture));


            // 완성된 Query
            strQuery += insertClause.ToString();

            if (0 >= m_db.ExecuteNonQuery(strQuery))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 창고 구분 테이블 Row를 삭제한다.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // 삭제시 입력값 체크
            if (true != _isCheckedValidity && true != IsValidDelete(_code))
            {
                return false;
            }

            // Storehouses rows that carry this category code are deleted first. The count from
            // that delete is not checked, so a category with no storehouses still goes on to its
            // own delete.
            if( this.TableName.ToString() == StorehousesCategoryGroupTable.TABLE_NAME )
            {
                m_db.ExecuteDeleteN("storehouses", "store_cate_code", _code);
            }

            // If no category row is removed, the user sees MSG_DEL_FAIL and false is returned,
            // even though the storehouses delete above has already run.
            if (0 >= m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code))
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력 상태의 유효성을 체크한다.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            // The checks run in a fixed order: base checks, name required, name at most 50,
            // remarks at most 100, then a unique name. The first check that fails decides the
            // result.
            if (false == base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (false == IsValidCaseRequired(Properties.Resources.Str02889, "name", _dtRow))
            {
                return false;
            }

            if (false == IsValidCaseMaxLength(Properties.Resources.Str02889, "name", _dtRow, 50))
            {
                return false;
            }

            if (false == IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
            {
                return false;
            }

            if (false == IsValidCaseUniq(Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode, "", false, false))
            {
                return false;
            }

            // On ADDNEW a code is checked only when the caller supplied one. For example, 10000
            // fails the 1–9999 range check, while DBNull skips both checks and InsertRow assigns a
            // code.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[this.KeyField] != System.DBNull.Value)
                {
                    if (false == IsValidCaseRange(Properties.Resources.Str00270, this.KeyField, _dtRow, StorehousesCategoryGroupTable.CODE_MIN, StorehousesCategoryGroupTable.CODE_MAX))
                    {
                        return false;
                    }

                    if (false == IsValidCaseUniq(Properties.Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode, "", true, false))
                    {
                        return false;
                    }
                }
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Code "0" is the system default category. It cannot be edited here and cannot be
                // deleted in IsValidDelete. The check compares the key's text form with "0", so it
                // matches whether the key column holds text or an integer.
                if (true == Convert.ToString(_dtRow[this.KeyField]).Equals("0"))
                {
                    // Unlike IsValidDelete, this path shows no message box. It records the error
                    // type, message and field so the caller can report them.
                    LastInvalidErrCode = TableBase.InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = this.KeyField;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 삭제시 유효성을 확인한다.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            // The base rules must pass before the rules of this table are applied.
            if (false == base.IsValidDelete(_code))
            {
                return false;
            }

            // The match is on the exact string, so only "0" is refused here; "00" would not match.
            if (_code == "0")
            {
                MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            // 삭제대상 Table이 다른 Table과 '참조키'(reference key) 관계여부 체크
            if (this.TableName.ToString() == StorehousesCategoryGroupTable.TABLE_NAME)
            {
                // Each entry lists the referencing table, its column that holds the category code and
                // a display label for the message.
                string[,] strcheckTable = { { "storehouses", "store_cate_code", Properties.Resources.Str00984 } };

                // If any listed reference check fails, the delete is refused.
                if (false == IsOkForeignKeyChecks(_code, strcheckTable, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This override only forwards to the base implementation.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 창고 구분 테이블 FillComboBoxData
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // The display text puts the code in brackets before the name, so code 3 named Main
            // shows as "[3] Main", while the stored value is the bare code. Entries are ordered by
            // code.
            return new FillComboBoxUtil.FillComboBoxData()
            {
                TableName = StorehousesCategoryGroupTable.TABLE_NAME,
                ValueField = "code",
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = "code"
            };
        }


        //----------------------------------------------------------------------------------------------
        // 그리드 Cell 처리
        //----------------------------------------------------------------------------------------------
        private static Dictionary<int, DataTable> m_dtGridComboBoxItems = new Dictionary<int, DataTable>();
        /// <summary>
        /// The cache is static and shared by every instance. When this flag is true, the next call
        /// disposes and rebuilds the whole cache.
        /// </summary>
        private static bool m_bComboItemsChanged = false;

        // _type : 조회조건
        public static DataTable GetGridComboBoxItemsName(Database _db, int _type = 0)
        {
            // Only _type 0 has an entry here; any other value indexes past the end of this array.
            string[] tableName = { StorehousesCategoryGroupTable.TABLE_NAME };

            // A query runs only when this type is not cached yet or the changed flag is set.
            if (false == m_dtGridComboBoxItems.ContainsKey(_type) || true == m_bComboItemsChanged)
            {
                if (true == m_bComboItemsChanged)
                {
                    // Every cached table is disposed, not only the requested type, and then the
                    // dictionary is emptied and the flag reset.
                    foreach (DataTable dt in m_dtGridComboBoxItems.Values)
                    {
                        dt?.Dispose();
                    }
                    m_dtGridComboBoxItems.Clear();
                    m_bComboItemsChanged = false;
                }

                StringBuilder sb1 = new StringBuilder();
                sb1.AppendFormat("SELECT code, name FROM {0}", tableName[_type]);
                sb1.Append(" ORDER BY code");

                // The result is stored under _type before it is returned, so later calls reuse it.
                m_dtGridComboBoxItems[_type] = _db.GetDataTable(sb1.ToString(), true, false);
            }

            // Every caller receives the same DataTable instance, which stays valid until the next
            // rebuild disposes it.
            return m_dtGridComboBoxItems[_type];
        }
    }
}
