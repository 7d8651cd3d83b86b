/*
 * Stores scan records in makescan_belnenor_door, one per midx and seq. Each record holds check
 * flags, codes and measured values grouped into cut, bend, assem and heat column sets. InsertRow
 * writes every column from a DataRow whose two keys the caller has already filled, UpdateRow
 * writes one named column, and DeleteRow removes a record by both keys. Insert and edit go through
 * IsValidInput first and finish with AcceptChanges.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;

using System.Windows;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class MakeScanBelnenorDoorTable : TableBase
    {
        /// <summary>
        /// 테이블명
        /// </summary>
        public const string TABLE_NAME = "makescan_belnenor_door";
        /// <summary>
        /// midx and seq together form the key. Neither is generated here, so both must be set in
        /// the row before InsertRow.
        /// </summary>
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB 연결 객체</param>
        public MakeScanBelnenorDoorTable(Database _db)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
        }

        /// <summary>
        /// 데이터를 등록한다.
        /// </summary>
        /// <param name="_dtRow">데이터 Row</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // A caller that already validated passes true to skip this check.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            string strSqlCmd;
            var sb = new StringBuilder();

            // The list names 57 columns. The appends below must keep the same count and order, and
            // only indate, incondition and remarks go through InsertAppendA.
            strSqlCmd = string.Format("INSERT INTO {0} (midx, seq, indate, incondition, remarks, scanresults, cut_check_yn," +
                                      "cut_code, cut_look_f, cut_look_r, cut_look_j, cut_size1_breadth_f, cut_size1_breadth_r, cut_size1_breadth_j," +
                                      "cut_size1_length_f, cut_size1_length_r, cut_size1_length_j, cut_size2_breadth_f, cut_size2_breadth_r," +
                                      "cut_size2_breadth_j, cut_size2_length_f, cut_size2_length_r, cut_size2_length_j, bend_check_yn, bend_code," +
                                      "bend_way_f, bend_way_r, bend_way_j, assem_check_yn, assem_code, assem_look_f, assem_look_r, assem_look_j, " +
                                      "assem_way_f, assem_way_r, assem_way_j, assem_size1_breadth, assem_size1_breadth_j, assem_size1_length," +
                                      "assem_size1_length_j, assem_size1_thickness, assem_size1_thickness_j, assem_size2_breadth, assem_size2_breadth_j," +
                                      "assem_size2_length, assem_size2_length_j, assem_size2_thickness, assem_size2_thickness_j, assem_line, assem_line_j," +
                                      "heat_check_yn, heat_code, heat_look, heat_look_j," +
                                      "data_created, data_creator,data_updater) VALUES (", TABLE_NAME);

            m_db.InsertAppendN(sb, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sb, _dtRow[DET_SEQ]);
            m_db.InsertAppendA(sb, _dtRow["indate"]);
            m_db.InsertAppendA(sb, _dtRow["incondition"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, _dtRow["scanresults"]);

            // 절단
            m_db.InsertAppendN(sb, _dtRow["cut_check_yn"]);
            m_db.InsertAppendN(sb, _dtRow["cut_code"]);
            m_db.InsertAppendN(sb, _dtRow["cut_look_f"]);
            m_db.InsertAppendN(sb, _dtRow["cut_look_r"]);
            m_db.InsertAppendN(sb, _dtRow["cut_look_j"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_breadth_f"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_breadth_r"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_breadth_j"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_length_f"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_length_r"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size1_length_j"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_breadth_f"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_breadth_r"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_breadth_j"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_length_f"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_length_r"]);
            m_db.InsertAppendN(sb, _dtRow["cut_size2_length_j"]);

            // 절곡
            m_db.InsertAppendN(sb, _dtRow["bend_check_yn"]);
            m_db.InsertAppendN(sb, _dtRow["bend_code"]);
            m_db.InsertAppendN(sb, _dtRow["bend_way_f"]);
            m_db.InsertAppendN(sb, _dtRow["bend_way_r"]);
            m_db.InsertAppendN(sb, _dtRow["bend_way_j"]);

            // 조립
            m_db.InsertAppendN(sb, _dtRow["assem_check_yn"]);
            m_db.InsertAppendN(sb, _dtRow["assem_code"]);
            m_db.InsertAppendN(sb, _dtRow["assem_look_f"]);
            m_db.InsertAppendN(sb, _dtRow["assem_look_r"]);
            m_db.InsertAppendN(sb, _dtRow["assem_look_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_way_f"]);
            m_db.InsertAppendN(sb, _dtRow["assem_way_r"]);
            m_db.InsertAppendN(sb, _dtRow["assem_way_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_breadth"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_breadth_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_length"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_length_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_thickness"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size1_thickness_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_breadth"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_breadth_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_length"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_length_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_thickness"]);
            m_db.InsertAppendN(sb, _dtRow["assem_size2_thickness_j"]);
            m_db.InsertAppendN(sb, _dtRow["assem_line"]);
            m_db.InsertAppendN(sb, _dtRow["assem_line_j"]);

            // 열처리
            m_db.InsertAppendN(sb, _dtRow["heat_check_yn"]);
            m_db.InsertAppendN(sb, _dtRow["heat_code"]);
            m_db.InsertAppendN(sb, _dtRow["heat_look"]);
            m_db.InsertAppendN(sb, _dtRow["heat_look_j"]);

            // data_created is written as NOW(), while the creator and updater come from the row.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");

            strSqlCmd += sb.ToString();

            // No key is read back after success, because midx and seq were supplied by the row.
            if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
                return false;

            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_created"] = nowDateTime;
            _dtRow["data_updated"] = nowDateTime;
            // The row is marked unchanged with local timestamps, which can differ slightly from
            // the database's NOW().
            _dtRow.AcceptChanges();

            return true;
        }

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

            // indate goes through UpdateAppendD, incondition and remarks through UpdateAppendA,
            // and data_updated is set to NOW(). Every other name, including all inspection
            // columns, goes through UpdateAppendN.
            switch (_fieldName)
            {
                case "indate":
                    m_db.UpdateAppendD(sb, _dtRow, _fieldName);
                    break;
                case "incondition":
                    m_db.UpdateAppendA(sb, _dtRow, _fieldName);
                    break;
                case "remarks":
                    m_db.UpdateAppendA(sb, _dtRow, _fieldName);
                    break;
                case "data_updated":
                    m_db.UpdateAppendN(sb, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendN(sb, _dtRow, _fieldName);
                    break;
            }

            // data_updater is written on every edit, and both keys restrict the UPDATE to one scan
            // row.
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}",
                    KeyField, _dtRow[KeyField],
                    KeyField2, _dtRow[KeyField2]);
            strSqlCmd += sb.ToString();

            // No matched row returns false and leaves the row's changes pending.
            if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
                return false;

            // The local data_updated is refreshed unless it was itself the target.
            if (_fieldName != "data_updated")
                _dtRow["data_updated"] = DateTime.Now;

            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 데이터를 삭제한다.
        /// </summary>
        /// <param name="_mastCode">Master Code</param>
        /// <param name="_detSeq">Detail Seq</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            // The validity check here is the base overload that takes both keys.
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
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
        /// <param name="_saveMode">저장 모드</param>
        /// <param name="_dtRow">검증할 데이터 Row</param>
        /// <returns>bool</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // incondition and remarks are each held to 100, and the first one that fails ends the
            // check.
            if (!IsValidCaseMaxLength("검사조건", "incondition", _dtRow, 100))
                return false;

            if (!IsValidCaseMaxLength("비고/특기사항", "remarks", _dtRow, 100))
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
            // Adds no rule beyond the base check on the single code.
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
            // Returns the base's new row unchanged; nothing is set here.
            return base.GetNewRow(_dtTable);
        }
    }
}
