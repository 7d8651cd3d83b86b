/*
 * Writes the master rows of modusign_list_m, each holding a doc_id and its status, abort, URL and
 * date fields. Detail rows live in modusign_list_d under the same midx. InsertRow validates and
 * inserts every column except midx, writing the four date columns as formatted text or NULL, then
 * copies the generated midx back into the row and calls AcceptChanges. UpdateRow rewrites the same
 * columns for an existing midx, and DeleteRow removes one master by midx. DeleteEmptyMaster
 * removes a master only when no detail row references it.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using MjLib.DB;
using J3Main;

using J3Main.Properties;

#pragma warning disable CS0108
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS1998
#pragma warning disable CS0414

namespace J3Main.DbObject
{
    class ModuSignMstTable : TableBase
    {
        #region __ 변수
        private const string TABLE_NAME = "modusign_list_m";
        /// <summary>
        /// Used only by DeleteEmptyMaster to count detail rows.
        /// </summary>
        private const string TABLE_DET_NAME = "modusign_list_d";
        private const String CODE_FIELD = "midx";

        public ModuSignMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        #endregion

        #region ◈ 입력/수정/삭제/체크 함수
        /// <summary>
        /// The four date columns abort_dttime, created_dttime, updated_dttime and started_dttime
        /// all follow the same path. DBNull stays NULL; anything else goes through
        /// Convert.ToDateTime and is written as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }
            String qry = "";
            StringBuilder sbValues = new StringBuilder();

            qry = String.Format("INSERT INTO {0}", TABLE_NAME);
            qry += " (doc_id, doc_status, req_email, req_name, cur_sign_seq, abort_status, abort_msg";
            qry += " , abort_dttime, abort_name_id, file_url, trail_url";
            qry += " , created_dttime, updated_dttime, started_dttime ";

            qry += ") VALUES (";


            m_db.InsertAppendA(sbValues, _dtRow["doc_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["doc_status"]);
            m_db.InsertAppendA(sbValues, _dtRow["req_email"]);
            m_db.InsertAppendA(sbValues, _dtRow["req_name"]);
            // cur_sign_seq is the only numeric column in the insert.
            m_db.InsertAppendN(sbValues, _dtRow["cur_sign_seq"]);
            m_db.InsertAppendA(sbValues, _dtRow["abort_status"]);
            m_db.InsertAppendA(sbValues, _dtRow["abort_msg"]);
            if (_dtRow["abort_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["abort_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendA(sbValues, _dtRow["abort_name_id"]);
            m_db.InsertAppendA(sbValues, _dtRow["file_url"]);
            m_db.InsertAppendA(sbValues, _dtRow["trail_url"]);
            if (_dtRow["created_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["created_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            if (_dtRow["updated_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["updated_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            if (_dtRow["started_dttime"] == DBNull.Value)
                m_db.InsertAppendA(sbValues, DBNull.Value);
            else
                m_db.InsertAppendA(sbValues, (Convert.ToDateTime(_dtRow["started_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));


            sbValues.Append(")");

            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }

            // The new midx is read right after the insert, before any other statement on m_db, and
            // written into the row, where callers can use it as the midx of detail rows.
            Int32 code = m_db.GetLastInsertID();
            _dtRow[this.KeyField] = code;

            // Marks the row unchanged only after the key has been stored in it.
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Every non-key column is rewritten, including doc_id, created_dttime and started_dttime.
        /// The row is not passed to AcceptChanges afterwards.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }
            String qry = "";

            StringBuilder sbValues = new StringBuilder();

            qry = "UPDATE " + TABLE_NAME + " SET ";
            m_db.UpdateAppendA(sbValues, _dtRow, "doc_id");
            m_db.UpdateAppendA(sbValues, _dtRow, "doc_status");
            m_db.UpdateAppendA(sbValues, _dtRow, "req_email");
            m_db.UpdateAppendA(sbValues, _dtRow, "req_name");
            m_db.UpdateAppendN(sbValues, _dtRow, "cur_sign_seq");
            m_db.UpdateAppendA(sbValues, _dtRow, "abort_status");
            m_db.UpdateAppendA(sbValues, _dtRow, "abort_msg");
            // Dates use the name-and-value overload so that the formatted text is written instead
            // of the raw DataRow value.
            if (_dtRow["abort_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "abort_dttime", DBNull.Value);
            else
                m_db.UpdateAppendA(sbValues, "abort_dttime", (Convert.ToDateTime(_dtRow["abort_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.UpdateAppendA(sbValues, _dtRow, "abort_name_id");
            m_db.UpdateAppendA(sbValues, _dtRow, "file_url");
            m_db.UpdateAppendA(sbValues, _dtRow, "trail_url");
            if (_dtRow["created_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "created_dttime", DBNull.Value);
            else
                m_db.UpdateAppendA(sbValues, "created_dttime", (Convert.ToDateTime(_dtRow["created_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            if (_dtRow["updated_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "updated_dttime", DBNull.Value);
            else
                m_db.UpdateAppendA(sbValues, "updated_dttime", (Convert.ToDateTime(_dtRow["updated_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));
            if (_dtRow["started_dttime"] == DBNull.Value)
                m_db.UpdateAppendA(sbValues, "started_dttime", DBNull.Value);
            else
                m_db.UpdateAppendA(sbValues, "started_dttime", (Convert.ToDateTime(_dtRow["started_dttime"])).ToString("yyyy-MM-dd HH:mm:ss"));


            // midx is written unquoted.
            sbValues.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);
            qry += sbValues.ToString();

            if (m_db.ExecuteNonQuery(qry) <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This statement removes only the master row and does not touch detail rows with the same
        /// midx.
        /// </summary>
        public override bool DeleteRow(string _code, Boolean _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !this.IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(this.TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        #endregion

        #region ◈ 기타 함수

        /// <summary>
        /// doc_id is the only column required here and may hold at most 50 characters. The other
        /// limits are doc_status 30, req_email 100, req_name 100, abort_status 30, abort_msg 200
        /// and abort_name_id 100. file_url, trail_url and the dates are not checked.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!this.IsValidCaseRequired("문서ID", "doc_id", _dtRow)) { return false; }
            if (!this.IsValidCaseMaxLength("문서ID", "doc_id", _dtRow, 50)) { return false; }
            if (!this.IsValidCaseMaxLength("문서상태", "doc_status", _dtRow, 30)) { return false; }
            if (!this.IsValidCaseMaxLength("문서요청자email", "req_email", _dtRow, 100)) { return false; }
            if (!this.IsValidCaseMaxLength("문서요청자명", "req_name", _dtRow, 100)) { return false; }
            if (!this.IsValidCaseMaxLength("문서중단타입", "abort_status", _dtRow, 30)) { return false; }
            if (!this.IsValidCaseMaxLength("문서중단사유", "abort_msg", _dtRow, 200)) { return false; }
            if (!this.IsValidCaseMaxLength("문서중단참여자ID", "abort_name_id", _dtRow, 100)) { return false; }


            return true;
        }


        /// <summary>
        /// Adds nothing to the base delete check, and GetNewRow below likewise only forwards to the
        /// base.
        /// </summary>
        override public bool IsValidDelete(string _code)  
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }
            return true;
        }
        override public DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }


        #endregion

        /// <summary>
        /// Deletes the master only when GetRowCount finds no detail row with its midx. Example:
        /// midx 12 with two details stays; once both details are deleted, a call removes it. The
        /// delete result is not checked and nothing is returned, so a midx that is already gone
        /// passes without notice.
        /// </summary>
        public void DeleteEmptyMaster(int _midx)
        {
            String qry = "";

            // The filter string is built from the integer, so no quoting is involved.
            if (m_db.GetRowCount(TABLE_DET_NAME, "midx = " + _midx.ToString(), true) == 0)
            {
                qry = String.Format("DELETE FROM {0} WHERE midx = {1} ", TABLE_NAME, _midx);
                m_db.ExecuteNonQuery(qry);
            }
        }



    }
}
