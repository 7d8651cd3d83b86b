/*
 * Maintains schedule order boxes in han_schedules_ord_m, keyed by a database-assigned nidx. Each
 * box holds a name, order type, day and time window, release day, closing date, remarks and a
 * manual-order flag. InsertRow validates and passes the row to InsertSchedulesOrd, which writes
 * it, rewrites zero dates and copies the new nidx back. UpdateRow writes the same columns for one
 * nidx. DeleteRow relies on IsValidDelete, which may ask the user when product lines exist, and
 * then deletes the box's han_schedules_ord_d rows before the box itself. Static combo helpers
 * build SQL listing boxes with or without hidden ones.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// 스케줄 발주함
    /// </summary>
    class HanSchedulesOrdMstTable : TableBase
    {
        /// <summary>
        /// Backs the schedule order box master table. nidx is assigned by the database on insert.
        /// </summary>
        private const string TABLE_NAME = "han_schedules_ord_m";
        /// <summary>
        /// Also used as the column name when DeleteRow clears the detail table, so the detail rows
        /// share this key name.
        /// </summary>
        private const string CODE_FIELD = "nidx";

        public HanSchedulesOrdMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }


        #region Overrides Functions

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The validity check is skipped when the caller has already validated the row.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;

            if (this.InsertSchedulesOrd(_dtRow) == false) return false;

            return true;
        }

        

        /// <summary>
        /// The column list and the InsertAppend calls run in the same order. start_day, end_day and
        /// release_day use the N form, while start_time, end_time and closing_date use the A form.
        /// UpdateRow uses the same split, so a column moved between forms must change in both
        /// methods.
        /// </summary>
        private bool InsertSchedulesOrd(DataRow _dtRow)
        {
            StringBuilder strParams = new StringBuilder();

            string strSql = "INSERT INTO han_schedules_ord_m (name, o_type, start_day, end_day, start_time, end_time, release_day, closing_date, remarks, manual_order_yn";
            strSql = strSql + " , data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendA(strParams, _dtRow["name"]);
            m_db.InsertAppendN(strParams, _dtRow["o_type"]);
            m_db.InsertAppendN(strParams, _dtRow["start_day"]);
            m_db.InsertAppendN(strParams, _dtRow["end_day"]);
            m_db.InsertAppendA(strParams, _dtRow["start_time"]);
            m_db.InsertAppendA(strParams, _dtRow["end_time"]);
            m_db.InsertAppendN(strParams, _dtRow["release_day"]);
            m_db.InsertAppendA(strParams, _dtRow["closing_date"]);
            m_db.InsertAppendA(strParams, _dtRow["remarks"]);
            m_db.InsertAppendN(strParams, _dtRow["manual_order_yn"]);
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            m_db.InsertAppendN(strParams, _dtRow["data_updater"]);

            strParams.Append(")");
            strSql += strParams.ToString();

            // Any zero date in the built SQL is rewritten to 1900-01-01. The same substitution
            // runs on update.
            strSql = strSql.Replace("0000-00-00", "1900-01-01");

            // On zero affected rows the method returns before reading the generated key, so the
            // row's nidx is left as it was.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // Copies the generated key back into the row so callers can add detail rows for it.
            int iNewCode = m_db.GetLastInsertID();
            _dtRow[this.KeyField] = iNewCode;

            return true;
        }


        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // When _isCheckedValidity is true, the caller must already have run IsValidInput in
            // EDIT mode, because nothing below checks the required columns.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;


            string strSql = "UPDATE han_schedules_ord_m SET ";
            StringBuilder strParams = new StringBuilder();

            m_db.UpdateAppendA(strParams, _dtRow, "name");
            m_db.UpdateAppendN(strParams, _dtRow, "o_type");
            m_db.UpdateAppendN(strParams, _dtRow, "start_day");
            m_db.UpdateAppendN(strParams, _dtRow, "end_day");
            m_db.UpdateAppendA(strParams, _dtRow, "start_time");
            m_db.UpdateAppendA(strParams, _dtRow, "end_time");
            m_db.UpdateAppendN(strParams, _dtRow, "release_day");
            m_db.UpdateAppendA(strParams, _dtRow, "closing_date");
            m_db.UpdateAppendA(strParams, _dtRow, "remarks");
            m_db.UpdateAppendN(strParams, _dtRow, "manual_order_yn");
            m_db.UpdateAppendN(strParams, _dtRow, "data_updater");
            long lKey;
            // A row without a parsable nidx, for example one never inserted, is refused here and
            // no statement runs.
            if (long.TryParse(_dtRow[this.KeyField].ToString(), out lKey) == false)
            {
                return false;
            }
            strParams.AppendFormat(" WHERE {0}={1}", this.KeyField, lKey);

            strSql += strParams.ToString();
            // Same rewrite as in InsertSchedulesOrd, so a zero closing_date is saved the same way
            // on both paths.
            strSql = strSql.Replace("0000-00-00", "1900-01-01");

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Skipping validation here also skips the yes/no prompt, so the detail rows are removed
        /// without asking.
        /// </summary>
        public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_nidx) == false)
            {
                return false;
            }

            //발주함별 상품지정 데이터 삭제
            m_db.ExecuteDeleteN("han_schedules_ord_d", CODE_FIELD, _nidx);

            //해당 데이터 삭제
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _nidx) <= 0)
            {
                // Only the master delete decides success. The detail delete above is not checked,
                // since a box with no product lines deletes zero rows there.
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Required fields are checked before lengths, and the first failing check ends validation.
        /// o_type, release_day and manual_order_yn get no check here.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            if (base.IsValidCaseRequired("발주함명", "name", _dtRow) == false) return false;
            if (base.IsValidCaseRequired("시작일", "start_day", _dtRow) == false) return false;
            if (base.IsValidCaseRequired("종료일", "end_day", _dtRow) == false) return false;
            if (base.IsValidCaseRequired("시작시각", "start_time", _dtRow) == false) return false;
            if (base.IsValidCaseRequired("마감시각", "end_time", _dtRow) == false) return false;

            if (base.IsValidCaseMaxLength("발주함명", "name", _dtRow, 100) == false) return false;
            if (base.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false) return false;

            // closing_date goes through the same date check used for event periods.
            if (base.IsValidCaseEventPriceDate("예약종결일", "closing_date", _dtRow["closing_date"].ToString()) == false) return false;


            // The name must be unique.
            if (base.IsValidCaseUniq("발주함명", "name", _dtRow, true, true, _saveMode) == false) return false;

            // The nidx uniqueness check runs on insert only when the row already carries a key.
            // EDIT mode has no key checks.
            if (_saveMode == SaveMode.ADDNEW)
            {
                if (_dtRow[this.KeyField] != System.DBNull.Value)
                {
                    if (base.IsValidCaseUniq(Properties.Resources.Str00270, this.KeyField, _dtRow, false, false, _saveMode) == false) return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// True means either no detail rows point at the box or the user confirmed. The detail rows
        /// are removed afterwards by DeleteRow.
        /// </summary>
        public override bool IsValidDelete(string _nidx)
        {
            if (base.IsValidDelete(_nidx) == false)
            {
                return false;
            }

            //Table에서 데이터 참조 체크
            string[,] arrUseCases = new string[,]
            {
                {"han_schedules_ord_d", CODE_FIELD, "스케줄 발주함별 상품지정"}
            };

            if (base.IsOkForeignKeyChecks(_nidx, arrUseCases, false) == false)
            {
                // Linked product rows only trigger a warning. Answering yes proceeds, and
                // DeleteRow removes those rows as well.
                if (MjLib.MsgBox.ShowYesNo("해당 데이터가 스케줄 발주함별 상품 지정에서 사용중입니다.\n\n" + Properties.Resources.Str06745, "발주함 삭제", false) == System.Windows.MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }

        #region etc

        /// <summary>
        /// Returns the base class's new row unchanged.
        /// </summary>
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            DataRow dtNewRow = base.GetNewRow(_dtTable);

            return dtNewRow;
        }

        #endregion // etc

        #region ComboBox

        /// <summary>
        /// 숨김값 데이터는 제외한 콤보박스 채우기에 필요한 정보를 반환
        /// </summary>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // The parameterless form excludes hidden boxes.
            return GetFillComboBoxData(false);
        }

        /// <summary>
        /// 콤보박스 채우기에 필요한 정보를 반환(옵션 - 숨김데이터 포함 여부)
        /// </summary>
        /// <param name="_isIncludeHidden"></param>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(bool _isIncludeHidden)
        {
            Modules.FillComboBoxUtil.FillComboBoxData sFillComboBoxData = new Modules.FillComboBoxUtil.FillComboBoxData();

            // 정보 가져오기
            string strSqlList;

            // Example with hidden rows included: nidx 7 named A with hidden 1 shows as "[7] [삭제]
            // A". A NULL hidden adds no tag, since IF treats NULL = 1 as not true.
            if (_isIncludeHidden == true)
            {
                // Hidden rows are included with a "[삭제]" tag and sorted after visible ones. The
                // display text is "[nidx] name".
                strSqlList = "SELECT a.nidx, CONCAT('[', a.nidx, '] ', IF(a.hidden = 1, '[삭제] ', ''), a.name) AS name";
                strSqlList = strSqlList + " FROM han_schedules_ord_m AS a";
                // ORDER BY hidden places visible rows (0) before hidden ones (1). In MySQL a NULL
                // hidden sorts first.
                strSqlList = strSqlList + " ORDER BY a.hidden, a.nidx";
            }
            else
            {
                // Without hidden rows the same "[nidx] name" text is built with no tag, so nidx 7
                // named A shows as "[7] A".
                strSqlList = "SELECT a.nidx, CONCAT('[', a.nidx, '] ', a.name) AS name";
                strSqlList = strSqlList + " FROM han_schedules_ord_m AS a";
                // A NULL hidden value counts as visible.
                strSqlList = strSqlList + " WHERE (a.hidden = 0 OR a.hidden IS NULL)";
                strSqlList = strSqlList + " ORDER BY a.nidx";
            }

            sFillComboBoxData.FullSql = strSqlList;
            // ValueField is nidx here, matching the unaliased column in both queries.
            sFillComboBoxData.ValueField = "nidx";
            sFillComboBoxData.DisplayField = "name";

             return sFillComboBoxData;

        }

        #endregion // ComboBox

    }
}
