/*
 * Writes the detail rows of modusign_list_d, each addressed by the master midx and a seq number
 * that the caller supplies. InsertRow and UpdateRow validate through IsValidInput unless the row
 * is marked as already checked. Both write date columns as yyyy-MM-dd HH:mm:ss text or NULL and
 * call AcceptChanges on success, so the DataRow then reads as unchanged. DeleteRow removes one
 * detail by both keys; the master table class's DeleteEmptyMaster removes the master once no
 * details remain.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using J3Main;

using MjLib.DB;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class ModuSignDetTable : TableBase
    {
        #region __ 변수
        const String TABLE_NAME = "modusign_list_d";
        const String MAST_CODE = "midx";
        const String DET_SEQ = "seq";

        #endregion

        #region __ 콘스트럭터

        /// <summary>
        /// midx comes first and seq second, the order UpdateRow and DeleteRow use through KeyField
        /// and KeyField2.
        /// </summary>
        public ModuSignDetTable(Database _db) : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {

        }

        #endregion

        #region ◈ 입력/수정/삭제/체크 함수
        /// <summary>
        /// Neither key is generated here, so midx and seq must already be set in the row.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, Object _parm, Boolean _isCheckedValidity = false, Boolean _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
            String qry = "";
            StringBuilder sbValues = new StringBuilder();

            qry = String.Format("INSERT INTO {0} (", TABLE_NAME);
            qry += "midx, seq, part_id, part_type, part_name, sign_valid, valid_dttime, sign_method_type, sign_method_value, signed_dttime";

            qry += ") VALUES (";

            m_db.InsertAppendN(sbValues, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sbValues, _dtRow[DET_SEQ]);
            m_db.InsertAppendA(sbValues, _dtRow["part_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["part_type"]);
            m_db.InsertAppendA(sbValues, _dtRow["part_name"]);
            m_db.InsertAppendN(sbValues, _dtRow["sign_valid"]);
            // DBNull is passed through as it is. Any other value goes through Convert.ToDateTime
            // and is formatted to whole seconds, so 2:05:07.8 PM is stored as 14:05:07.
            if (_dtRow["valid_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["valid_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendA(sbValues, _dtRow["sign_method_type"]);
            m_db.InsertAppendA(sbValues, _dtRow["sign_method_value"]);
            // Handled the same way as valid_dttime.
            if (_dtRow["signed_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["signed_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));

            sbValues.Append(")");

            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            // Marks the row unchanged only after the database accepted the insert; on failure the
            // row keeps its pending state.
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Updates every non-key column of one detail. midx and seq appear only in the WHERE clause
        /// and cannot be changed here.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, Object _parm, Boolean _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            String qry = "";

            StringBuilder sbValues = new StringBuilder();

            qry = String.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendA(sbValues, _dtRow, "part_id");
            m_db.UpdateAppendA(sbValues, _dtRow, "part_type");
            m_db.UpdateAppendA(sbValues, _dtRow, "part_name");
            m_db.UpdateAppendN(sbValues, _dtRow, "sign_valid");
            // Uses the UpdateAppendA overload that takes a column name and a value, so the
            // formatted date is written rather than the raw DataRow value.
            if (_dtRow["valid_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "valid_dttime", DBNull.Value );
            else
                m_db.UpdateAppendA(sbValues, "valid_dttime", (Convert.ToDateTime(_dtRow["valid_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.UpdateAppendA(sbValues, _dtRow, "sign_method_type");
            m_db.UpdateAppendA(sbValues, _dtRow, "sign_method_value");
            if (_dtRow["signed_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "signed_dttime", DBNull.Value);
            else
                m_db.UpdateAppendA(sbValues, "signed_dttime", (Convert.ToDateTime(_dtRow["signed_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));

            // Both keys are written unquoted.
            sbValues.AppendFormat(" WHERE {0}={1} AND {2}={3}", this.KeyField, _dtRow[this.KeyField], this.KeyField2, _dtRow[this.KeyField2]);
            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            _dtRow.AcceptChanges();

            return true;

        }

        /// <summary>
        /// Shows the delete-failure message box and returns false when no row matched both keys.
        /// </summary>
        public override bool DeleteRow(String _mastCode, String _detSeq, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_mastCode, _detSeq))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(this.TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }
        #endregion

        #region ◈ 기타 함수

        /// <summary>
        /// Runs the base checks, then the length limits in order, stopping at the first failure:
        /// part_id 100, part_type 30, part_name 100, sign_method_type 20, sign_method_value 50.
        /// Date and numeric columns are not checked here.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!this.IsValidCaseMaxLength("참여자ID", "part_id", _dtRow, 100)) { return false; }
            if (!this.IsValidCaseMaxLength("참여자타입 ", "part_type", _dtRow, 30)) { return false; }
            if (!this.IsValidCaseMaxLength("참여자 이름", "part_name", _dtRow, 100)) { return false; }
            if (!this.IsValidCaseMaxLength("참여수단", "sign_method_type", _dtRow, 20)) { return false; }
            if (!this.IsValidCaseMaxLength("참여수단값", "sign_method_value", _dtRow, 50)) { return false; }



            return true;
        }

        /// <summary>
        /// Always returns true without calling the base check, so validation never refuses a detail
        /// delete.
        /// </summary>
        public override bool IsValidDelete(String _mastCode, String _detCode)  
        {
            return true;
        }
        /// <summary>
        /// Forwards to the two-argument GetNewRow overload with -1.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return this.GetNewRow(_dtTable, -1);
        }


        #endregion



    }
}
