/*
 * Stores and edits the numbered "sequence" entries of a BOM (in the bomlist_seq or bomlist_yeo_seq
 * table, picked by the BomMode given to the constructor) through SQL text built by the Database
 * helper. InsertRow and UpdateRow validate first through IsValidInput unless the caller says it
 * already did, and DeleteRow likewise runs IsValidDelete first. Code 0 is a protected default
 * entry that can be neither edited nor deleted. Two static helpers supply combo box data: a query
 * description for search boxes and a DataTable for grid cells, cached in static fields shared by
 * every instance.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Text;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// 시퀀스.
    /// </summary>
    class BomListSeqTable : TableBase
    {
        /// <summary>
        /// The mode cast to int indexes this array, so only modes whose value is 0 or 1 map to a
        /// table.
        /// </summary>
        private static string[] TABLE_NAMES = new string[] { "bomlist_seq", "bomlist_yeo_seq" };
        private readonly string TABLE_NAME;
        private const string CODE_FIELD = "code";
        private const int CODE_MIN = 1;
        private const int CODE_MAX = 9999;
        private BomMode m_BomMode;
        /// <summary>
        /// Cache shared across all instances; it holds rows for only one mode at a time, recorded
        /// in m_gridComboBoxItemsMode.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        private static BomMode m_gridComboBoxItemsMode;
        private static bool m_bComboItemsChanged = false;

        public BomListSeqTable(Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAMES[(int)_bomMode], CODE_FIELD, true)
        {
            m_BomMode = _bomMode;
            TABLE_NAME = TABLE_NAMES[(int)m_BomMode];
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            // A result of zero or less means no code could be assigned within 1 to CODE_MAX, and
            // the insert is abandoned before any SQL is sent.
            int iCode = GetNewCode(_dtRow, CODE_MAX);
            if (iCode <= 0)
            {
                return false;
            }

            StringBuilder sbColumns = new StringBuilder();
            string sqlQuery = string.Format
            (
                "INSERT INTO {0} ({1}, name, remarks, data_created, data_creator, data_updater) VALUES (",
                TableName,
                CODE_FIELD
            );

            // The six appended values must stay in the same order as the six columns named above;
            // data_created receives NOW().
            m_db.InsertAppendN(sbColumns, iCode);
            m_db.InsertAppendA(sbColumns, _dtRow["name"]);
            m_db.InsertAppendA(sbColumns, _dtRow["remarks"]);
            m_db.InsertAppendN(sbColumns, "NOW()");
            m_db.InsertAppendN(sbColumns, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbColumns, _dtRow["data_updater"]);
            sbColumns.Append(")");

            sqlQuery += sbColumns.ToString();
            // Zero affected rows counts as failure.
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            StringBuilder sbColumns = new StringBuilder();
            string sqlQuery = string.Format("UPDATE {0} SET ", TableName);

            m_db.UpdateAppendA(sbColumns, _dtRow, "name");
            m_db.UpdateAppendA(sbColumns, _dtRow, "remarks");
            m_db.UpdateAppendN(sbColumns, _dtRow, "data_updater");
            // The key value is formatted straight into the WHERE clause, so only the row whose
            // code matches is changed.
            sbColumns.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sqlQuery += sbColumns.ToString();
            if (m_db.ExecuteNonQuery(sqlQuery) <= 0) return false;
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code)) return false;

            // Rows in the matching BOM table that point to this sequence are deleted first and
            // their count is ignored, so they are gone even if the sequence row delete below then
            // fails.
            if(m_BomMode == BomMode.JEONG)
                m_db.ExecuteDeleteN("bomlist", "seq", _code);    
            else
                m_db.ExecuteDeleteN("bomlist_yeo", "seq", _code);

            if(m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: name required and at most 50
        /// characters, remarks at most 100, then name unique.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            if (!IsValidCaseRequired("다중셋팅명", "name", _dtRow)) return false;
            if (!IsValidCaseMaxLength("다중셋팅명", "name", _dtRow, 50)) return false;
            if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) return false;

            if (!IsValidCaseUniq(Properties.Resources.Str02889, "name", _dtRow, false, true, _saveMode)) return false;

            if(_saveMode == SaveMode.ADDNEW)
            {
                // An empty key skips these checks; a key set by the caller must lie in 1 to 9999
                // and be unused, so a new row can never take the default code 0.
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    //바깥에서 증가된 코드번호 강제지정에 대해 오류체크.
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) return false;
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", true)) return false;
                }
            
            }
            else if(_saveMode == SaveMode.EDIT)
            {
                // Code 0 is the default entry; the LastInvalid fields report why the edit was
                // refused.
                if(_dtRow[KeyField].ToString().Equals("0")) //기본코드.
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
                    LastInvalidErrField = KeyField;
                    return false;
                }
            }
            
            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;

            // The default entry can never be deleted, whichever mode is in use.
            if(_code == "0")
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
                return false;
            }

            if (m_BomMode == BomMode.JEONG)
            {
                // Each row lists referencing table, referencing column and a display label used by
                // IsOkForeignKeyChecks.
                string[,] STATIC_FOREIGN_KEYS =
                {
                    {"bomlist", "seq", "정BOM"}
                };

                if (!IsOkForeignKeyChecks(_code, STATIC_FOREIGN_KEYS, true)) return false;
            }
            else
            {
                string[,] STATIC_FOREIGN_KEYS =
                {
                    {"bomlist_yeo", "seq", "역BOM"}
                };

                if (!IsOkForeignKeyChecks(_code, STATIC_FOREIGN_KEYS, true)) return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 검색창의 콤보박스에 채우기 위한 쿼리옵션을 반환합니다.
        /// </summary>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(BomMode _bomMode)
        {
            // Any mode other than JEONG maps to the YEO table; the search box shows "[code] name"
            // and sorts by code.
            Modules.FillComboBoxUtil.FillComboBoxData fillData = new Modules.FillComboBoxUtil.FillComboBoxData();
            
            if(_bomMode == BomMode.JEONG)
                fillData.TableName = TABLE_NAMES[(int)BomMode.JEONG];
            else
                fillData.TableName = TABLE_NAMES[(int)BomMode.YEO];
            
            fillData.ValueField = CODE_FIELD;
            fillData.DisplayField = "name";
            fillData.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
            fillData.SqlOrderBy = CODE_FIELD;
            return fillData;
        }

        /// <summary>
        /// 그리드의 콤보박스에 채우기 위한 항목을 반환합니다.
        /// </summary>
        public static DataTable GetGridComboBoxItems(Database _db, BomMode _bomMode)
        {
            // The cache is rebuilt when empty, when flagged as changed, or when a different mode
            // is asked for; e.g. calls for JEONG, then YEO, then JEONG run three queries.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged || m_gridComboBoxItemsMode != _bomMode)
            {
                if (m_dtGridComboBoxItems != null)
                {
                    // The previous table is disposed, so callers still holding the old reference
                    // hold a disposed table.
                    m_dtGridComboBoxItems.Dispose();
                }
                m_bComboItemsChanged = false;

                StringBuilder sbQuery = new StringBuilder();
                string tableName;
                if (_bomMode == BomMode.JEONG)
                    tableName = TABLE_NAMES[(int)BomMode.JEONG];
                else
                    tableName = TABLE_NAMES[(int)BomMode.YEO];

                // Grid items show "name (code)", e.g. code 3 named Main shows "Main (3)", unlike
                // the search box format.
                sbQuery.Append("SELECT code, CONCAT(name, ' (', code, ')') AS name FROM " + tableName);
                sbQuery.Append(" ORDER BY code");
                m_dtGridComboBoxItems = _db.GetDataTable(sbQuery.ToString(), true, false);
                m_gridComboBoxItemsMode = _bomMode;
            }

            return m_dtGridComboBoxItems;
        }
    }
}
