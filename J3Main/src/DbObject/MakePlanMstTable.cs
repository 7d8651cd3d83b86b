/*
 * Stores production-plan master rows in makerequest_m through the TableBase helpers and the shared
 * Database object m_db. InsertRow validates the row, numbers it with AssignPlanNum, builds an
 * INSERT one value at a time, then writes the generated key and timestamps back into the DataRow
 * and accepts its changes. UpdateRow saves one named column plus data_updater, choosing a date,
 * numeric or quoted-text append for that column. DeleteEmptyMaster removes a master only when no
 * makerequest_d row shares its midx.
 */
using System;
using System.Windows;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using System.Data;

using MjLib.DB;
using J3Main.Properties;

namespace J3Main.DbObject
{
    /// <summary>
    /// 생산 계획 마스터 테이블
    /// </summary>
    class MakePlanMstTable : TableBase
    {
        public const string TABLE_NAME = "makerequest_m";
        public const string TABLE_DET_NAME = "makerequest_d";
        /// <summary>
        /// Key column handed to the base class; DeleteEmptyMaster also uses midx to link a master
        /// row to its detail rows.
        /// </summary>
        public const string CODE_FIELD = "midx";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db"></param>
        public MakePlanMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        /// <summary>
        /// Gets the next makeseq among rows with the same makedate and ocode, then builds makenum
        /// as yyMMdd date, four-digit sequence and two-digit data_creator. For example, sequence 7
        /// and creator 3 give the six date digits followed by 000703. makedate and ocode must be
        /// non-null, since the casts below throw on DBNull.
        /// </summary>
        private void AssignPlanNum(DataRow _dtRow)
        {
            int seq = 0;
            string prodno = string.Empty;

            DateTime makedate = (DateTime)_dtRow["makedate"];
            int ocode = (int)_dtRow["ocode"];

            // Formatting to yyyy-MM-dd matches every row on the same calendar day, whatever time
            // of day makedate carries.
            string sqlWhere = string.Format("makedate = '{0}'", makedate.ToString("yyyy-MM-dd"));
            sqlWhere += string.Format(" AND ocode = {0}", ocode);

            seq = m_db.GetNextSeq(TABLE_NAME, "makeseq", sqlWhere);

            _dtRow["makeseq"] = seq;
            // D4 and D2 only pad; a sequence above 9999 or a creator above 99 gives more digits
            // and a longer makenum.
            prodno = makedate.ToString("yyMMdd") + seq.ToString("D4") + string.Format("{0:D2}", _dtRow["data_creator"]);

            _dtRow["makenum"] = prodno;
        }


        /// <summary>
        /// 데이터 추가
        /// </summary>
        /// <param name="_dtRow">추가할 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크여부</param>
        /// <returns>성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that have already validated pass true to skip a second round of checks and
            // message boxes.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Must run before the value list is built, because makeseq and makenum are read from
            // the row below.
            AssignPlanNum(_dtRow);

            string sqlAppend;
            StringBuilder sqlValues = new StringBuilder();

            sqlAppend = string.Empty;

            // The column list must stay in the same order as the append calls that follow, one
            // value per column.
            sqlAppend = string.Format(
                "INSERT INTO {0} (" +
                "input_mode, makemode, makedate, makeseq, makenum, ccode, ocode, " +
                "makefrim_yn, make_charge_code, input_type, remarks," +
                "data_created, data_creator,data_updater" +
                ") VALUES (",
                TABLE_NAME
                );


            m_db.InsertAppendN(sqlValues, _dtRow["input_mode"]);
            m_db.InsertAppendN(sqlValues, _dtRow["makemode"]);
            m_db.InsertAppendD(sqlValues, _dtRow["makedate"]);
            m_db.InsertAppendN(sqlValues, _dtRow["makeseq"]);
            m_db.InsertAppendA(sqlValues, _dtRow["makenum"]);

            // A ccode of 0 means none and is inserted as NULL, matching the handling in UpdateRow.
            if (_dtRow["ccode"].ToString() != "0")
            {
                m_db.InsertAppendN(sqlValues, _dtRow["ccode"]);
            }
            else
            {
                m_db.InsertAppendN(sqlValues, null);
            }

            m_db.InsertAppendN(sqlValues, _dtRow["ocode"]);
            m_db.InsertAppendN(sqlValues, _dtRow["makefrim_yn"]);
            m_db.InsertAppendN(sqlValues, _dtRow["make_charge_code"]);
            m_db.InsertAppendN(sqlValues, _dtRow["input_type"]);
            m_db.InsertAppendA(sqlValues, _dtRow["remarks"]);

            // data_created takes the database clock through NOW(), while the row in memory later
            // gets DateTime.Now, so the two values can differ slightly.
            m_db.InsertAppendN(sqlValues, "NOW()");
            m_db.InsertAppendN(sqlValues, _dtRow["data_creator"]);
            m_db.InsertAppendN(sqlValues, _dtRow["data_updater"]);


            sqlValues.Append(")");
            sqlAppend += sqlValues.ToString();

            if (m_db.ExecuteNonQuery(sqlAppend) <= 0)
                return false;

            // The database assigns midx; storing it in KeyField lets later UpdateRow and DeleteRow
            // calls build their WHERE clauses on this row.
            int newCode = m_db.GetLastInsertID();
            _dtRow[KeyField] = newCode;

            DateTime now = DateTime.Now;

            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            // Marks the row unchanged so the saved values become the baseline for later
            // modification checks.
            _dtRow.AcceptChanges();

            return true;
        }


        /// <summary>
        /// 데이터 수정
        /// </summary>
        /// <param name="_dtRow">변경할 데이터</param>
        /// <param name="_fieldName">변경할 필드명</param>
        /// <returns>성공여부</returns>
        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
            // Unlike InsertRow, validation here always runs; there is no flag to skip it.
            if (!IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            string sqlAppend;
            StringBuilder sqlValues = new StringBuilder();

            sqlAppend = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // The column name chooses the appender: reqdate as a date, the listed columns as
            // numbers, data_updated as NOW(), and any other column as quoted text.
            switch (_fieldName)
            {
                case "reqdate":
                    m_db.UpdateAppendD(sqlValues, _dtRow, _fieldName);
                    break;
                case "makemode":
                case "reqseq":
                case "route":
                case "ccode":
                    // When ccode itself is saved with a value of "0", ccode is set to NULL.
                    if (_fieldName != "ccode" || _dtRow["ccode"].ToString() != "0")
                    {
                        m_db.UpdateAppendN(sqlValues, _dtRow, _fieldName);
                    }
                    else
                    {
                        m_db.UpdateAppendN(sqlValues, "ccode", null);
                    }
                    break;
                case "ocode":
                case "charge_code":
                case "input_type":
                case "confirm_yn":
                case "confirm_date":
                case "ord_code":
                    m_db.UpdateAppendN(sqlValues, _dtRow, _fieldName);
                    break;
                case "data_updated":
                    m_db.UpdateAppendN(sqlValues, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendA(sqlValues, _dtRow, _fieldName);
                    break;
            }

            // data_updater is written on every call, so each update sets two columns.
            m_db.UpdateAppendN(sqlValues, _dtRow, "data_updater");

            sqlValues.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sqlAppend += sqlValues.ToString();

            // When no row is affected, the row keeps its pending changes and the caller gets
            // false.
            if (m_db.ExecuteNonQuery(sqlAppend) <= 0)
                return false;


            // When data_updated itself was the target, the database set it through NOW();
            // otherwise local time is mirrored into the row.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 코드로 데이터 삭제
        /// </summary>
        /// <param name="_code">코드</param>
        /// <param name="_isCheckedValidity">유효성 체크여부</param>
        /// <returns>성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Validity checks can be skipped by callers that already ran IsValidDelete.
            if (!_isCheckedValidity && !IsValidDelete(_code))
                return false;

            // A delete that affects no row is reported to the user here as well as returned as
            // false.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);

                return false;
            }

            return true;
        }


        /// <summary>
        /// 입력값 유효성 체크(insert, update 가능여부)
        /// </summary>
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">데이터열</param>
        /// <returns>Valid 여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // makedate and ocode are required because AssignPlanNum casts both; remarks is limited
            // to 100 characters.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str08205, "makedate", _dtRow))
                    return false;

            if (!IsValidCaseRequired(Resources.Str01333, "ocode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength("특이사항", "remarks", _dtRow, 100))
                return false;

            return true;
        }



        /// <summary>
        /// 데이터 삭제가능여부 체크
        /// </summary>
        /// <param name="_code">삭제할 데이터(코드)</param>
        /// <returns>삭제 가능여부</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        /// <summary>
        /// 빈 row 반환
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow rtRow = base.GetNewRow(_dtTable);

            return rtRow;
        }

        public void DeleteEmptyMaster(int _midx)
        {
            // NOT EXISTS limits the delete to a master with no detail rows; the affected count is
            // ignored, so a master that still has details is kept without any notice.
            string sql = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(sql);
        }
    }
}
