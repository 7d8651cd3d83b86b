/*
 * Saves production plan board rows to the prodplan_board table through the TableBase helpers. An
 * insert validates the row unless the caller says it was already checked, numbers it with a
 * sequence counted within its date, equipment name and night flag, then writes the new key and
 * sequence back into the caller's row. An update changes only pcode and data_updater on the row
 * with the given midx. A delete removes the row by midx and shows a message when nothing is
 * deleted.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// 생산 계획 테이블 관련 클래스입니다.
    /// </summary>
    /// <category>DB 관련</category>
    /// <team>System2</team>
    class ProdPlanBoardTable : TableBase
    {
        /// <summary>
        /// 생산 계획 보드 테이블명입니다.
        /// </summary>
        const string TABLE_NAME = "prodplan_board";

        /// <summary>
        /// 키 필드명입니다.
        /// </summary>
        const string CODE_FIELD = "midx";

        /// <summary>
        /// 생성자입니다.
        /// </summary>
        /// <param name="_db"></param>
        public ProdPlanBoardTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }
        /// <summary>
        /// 행을 추가합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtRow">추가할 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>입력 성공 여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Callers that already ran IsValidInput pass true to skip a second check. Otherwise a
            // failed check stops the insert before any query runs.
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
            }

            //새 순번.
            string sWhere = string.Format("dealdate = '{0}' AND equip_name = '{1}' AND night_yn = {2}",
                Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd"), GMod.CnvSQLData(_dtRow["equip_name"].ToString(), false), _dtRow["night_yn"]);
            // The sequence is counted separately for each combination of date, equipment name and
            // night_yn value. The date is formatted as yyyy-MM-dd, so the time of day is ignored.
            // For example, two plans for one machine on the night shift of one date get
            // consecutive seq values, while the day shift on that date keeps its own count.
            int iSeq = this.m_db.GetNextSeq(TABLE_NAME, "seq", sWhere);

            //쿼리가 너무 길어져서 fomart에서 stringbuilder로 변경함.
            string sSql;
            StringBuilder sbValue = new StringBuilder();

            sSql = "INSERT INTO prodplan_board (dealdate, equip_name, night_yn, seq, pcode, remarks,";
            sSql += " data_created, data_creator, data_updater) VALUES (";
            // The date is written as yyyy-MM-dd text, the same form used in the sequence filter
            // above.
            m_db.InsertAppendA(sbValue, Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd"));
            m_db.InsertAppendA(sbValue, _dtRow["equip_name"]);
            m_db.InsertAppendN(sbValue, _dtRow["night_yn"]);
            m_db.InsertAppendN(sbValue, iSeq);
            m_db.InsertAppendN(sbValue, _dtRow["pcode"]);
            m_db.InsertAppendA(sbValue, _dtRow["remarks"]);
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbValue, _dtRow["data_creator"]);

            sbValue.Append(")"); //마지막콤마제거
            sSql += sbValue.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            // The generated midx is read only after the INSERT succeeds. It is copied into the row
            // along with the seq that was used, so later update or delete calls on this row can
            // find it by key.
            int iNewCode = m_db.GetLastInsertID();
            _dtRow[this.KeyField] = iNewCode;
            _dtRow["seq"] = iSeq;

            return true;
        }
        /// <summary>
        /// 행을 변경합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_dtRow">변경된 행</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>변경 성공 여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
            }

            string sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            StringBuilder sbSet = new StringBuilder();
            // Only pcode and data_updater change. Date, equipment, shift, seq and remarks keep
            // their inserted values.
            m_db.UpdateAppendN(sbSet, _dtRow, "pcode");
            m_db.UpdateAppendN(sbSet, _dtRow, "data_updater");
            sbSet.AppendFormat(" WHERE {0} = {1}", CODE_FIELD, _dtRow[CODE_FIELD]);

            sSql += sbSet.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 행을 삭제합니다.
        /// </summary>
        /// <category>DB관련</category>
        /// <team>System2</team>
        /// <param name="_code">삭제할 행의 코드</param>
        /// <param name="_isCheckedValidity">유효성 검사를 했는지 여부</param>
        /// <returns>삭제 성공 여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidDelete(_code) == false) return false;
            }

            // A count of zero or less, for example when no row has this midx, is shown to the user
            // as a delete failure and returns false.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _code) <= 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
    }
}
