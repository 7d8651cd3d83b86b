/*
 * Keeps master rows of makeord_belnenor_m in step with a DataRow. An insert writes the row and
 * copies the generated key back into it. An edit saves one named column at a time, and a delete
 * removes a row by its key after the inherited delete check. Insert and edit both run IsValidInput
 * first, which adds required-field and length rules to the base checks, and both end with
 * AcceptChanges so the row no longer reads as pending. DeleteEmptyMaster is a separate cleanup
 * that drops a master only when makeord_belnenor_d holds nothing under its midx.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using MjLib.DB;

using System.Windows;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class MakeOrdBelnenorMstTable : TableBase
	{
        /// <summary>
        /// 테이블명
        /// </summary>
        public const string TABLE_NAME = "makeord_belnenor_m";
        /// <summary>
        /// Detail table checked by DeleteEmptyMaster; its rows are matched to a master through
        /// midx.
        /// </summary>
        public const string TABLE_DET_NAME = "makeord_belnenor_d";
        public const string CODE_FIELD = "midx";

        private BelnenorMakeType m_MakeType;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB 연결 객체</param>
        public MakeOrdBelnenorMstTable(Database _db, BelnenorMakeType _MakeType)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            m_MakeType = _MakeType;
        }

        /// <summary>
        /// 데이터를 등록한다.
        /// </summary>
        /// <param name="_dtRow">데이터 Row</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
			// Callers that have already validated pass true to skip a second pass; a failed check
			// returns false before any SQL is built.
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
				return false;
            
            string strSqlCmd;
			var sb = new StringBuilder();

            strSqlCmd = string.Format("INSERT INTO {0} (dealdate, dlvdate, ccode, ocode, remarks, ord_code, " +
                                      "belnenor_type, data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

			// Values are appended in the order of the column list above, ten values for ten
			// columns: dates and remarks go through InsertAppendA, codes through InsertAppendN.
			m_db.InsertAppendA(sb, _dtRow["dealdate"]);
			m_db.InsertAppendA(sb, _dtRow["dlvdate"]);
			m_db.InsertAppendN(sb, _dtRow["ccode"]);
			m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, _dtRow["ord_code"]);
            m_db.InsertAppendN(sb, _dtRow["belnenor_type"]);

			// data_created is passed as NOW() rather than taken from the row.
			m_db.InsertAppendN(sb, "NOW()");
			m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
			sb.Append(")");

            strSqlCmd += sb.ToString();
            
			if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
				return false;

			// DB에 Insert된 KEY를 Read한다.
			int nKeyCode = m_db.GetLastInsertID();
			// The key is read right after the INSERT, so it belongs to this row, and is stored so
			// later edits and deletes can address the row by KeyField.
			_dtRow[KeyField] = nKeyCode;

			// 테이블 기술 구조에 의해 DataRow에 최근변경사항을 Update해준다
			DateTime nowDateTime = DateTime.Now;
			// These local timestamps come from the client clock and can differ slightly from the
			// NOW() value stored by the database.
			_dtRow["data_created"] = nowDateTime;
			_dtRow["data_updated"] = nowDateTime;
			// Accepting makes the saved values the row's original version, so the row is no longer
			// treated as a pending insert.
			_dtRow.AcceptChanges();

			return true;        }

        /// <summary>
        /// 데이터를 변경한다.
        /// </summary>
        /// <param name="_dtRow">데이터 Row</param>
        /// <param name="_fieldName">변경 Field 명</param>
        /// <returns></returns>
        public bool UpdateRow(DataRow _dtRow, string _fieldName)
        {
			if (!IsValidInput(SaveMode.EDIT, _dtRow))
				return false;

			string strSqlCmd;
			var sb = new StringBuilder();

            strSqlCmd = string.Format("UPDATE {0} SET ", TABLE_NAME);

			// Only the named column is written: the two dates through UpdateAppendD, ccode through
			// UpdateAppendN, data_updated as NOW(), and any other name through UpdateAppendA.
			switch (_fieldName)
			{
				case "dealdate":
					m_db.UpdateAppendD(sb, _dtRow, _fieldName);
					break;
				case "dlvdate":
					m_db.UpdateAppendD(sb, _dtRow, _fieldName);
					break;
				case "ccode":
					m_db.UpdateAppendN(sb, _dtRow, _fieldName);
					break;
				case "data_updated":
					m_db.UpdateAppendN(sb, "data_updated", "NOW()");
					break;
				default:
					m_db.UpdateAppendA(sb, _dtRow, _fieldName);
					break;
			}

			// data_updater is written on every edit, whichever column was named.
			m_db.UpdateAppendN(sb, _dtRow, "data_updater");
			sb.AppendFormat(" WHERE {0}={1}",
					KeyField, _dtRow[KeyField]);
			strSqlCmd += sb.ToString();

			// Zero affected rows, for example a key no longer in the table, returns false and
			// leaves the row's changes pending.
			if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
				return false;

			// When data_updated itself was the target, the local value is left as the caller set
			// it.
			if (_fieldName != "data_updated")
				_dtRow["data_updated"] = DateTime.Now;

			_dtRow.AcceptChanges();

			return true;
        }

        /// <summary>
        /// 데이터를 삭제한다.
        /// </summary>
        /// <param name="_code">Master Code</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
			if (!_isCheckedValidity && !IsValidDelete(_code))
				return false;

			if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
			{
				// The failure is shown to the user here, so callers only need to act on the false
				// result.
				MessageBox.Show(Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
        }

        /// <summary>
        /// 유효성 검증
        /// </summary>
        /// <param name="_dtRow">검증할 데이터 Row</param>
        /// <param name="_saveMode">저장 모드</param>
        /// <returns>bool</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Base rules run first, and each following check returns false at the first failing
            // field, so at most one problem is caught per call.
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str08272, "dealdate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str01333, "ocode", _dtRow))
                return false;

            if (!IsValidCaseRequired(Resources.Str00705, "ccode", _dtRow))
                return false;

            // remarks is held to a maximum length of 100.
            if (!IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100))
                   return false;

			if (_saveMode != SaveMode.ADDNEW)
			{ 
			}

			return true;
        }

        /// <summary>
        /// 삭제 유효성 검증
        /// </summary>
        /// <param name="_code">Master Code</param>
        /// <returns>bool</returns>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
                return false;

            return true;
        }

        /// <summary>
        /// 빈 Data Row 를 얻는다.
        /// </summary>
        /// <param name="_dtTable">DataTable</param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
			return base.GetNewRow(_dtTable);
        }

        
        /// <summary>
        /// Deletes master _midx only when no makeord_belnenor_d row carries the same midx. When
        /// details exist, or the master is already gone, the statement changes nothing, and its
        /// result is not checked.
        /// </summary>
        public void DeleteEmptyMaster(int _midx)
        {
            string strSql;

            strSql = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)",
                TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(strSql);
        }
    }

}
