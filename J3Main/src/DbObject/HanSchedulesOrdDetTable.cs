/*
 * Saves, re-points and deletes rows of han_schedules_ord_d, whose key is the pair of columns nidx
 * and pcode. InsertRow validates unless told the row is already checked, inserts both keys with
 * the creator and updater, then stamps the created and updated times in the DataRow. UpdateRow_New
 * changes which pcode a row holds under an nidx. DeleteRow runs the base delete checks and removes
 * by both keys.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// 스케줄 발주함별 상품지정
    /// </summary>
    class HanSchedulesOrdDetTable : TableBase
    {

        private const string TABLE_NAME = "han_schedules_ord_d";
        private const string CODE_FIELD1 = "nidx";
        private const string CODE_FIELD2 = "pcode";


        /// <summary>
        /// Both columns are passed to the base class as keys, so KeyField is nidx and KeyField2 is
        /// pcode.
        /// </summary>
        public HanSchedulesOrdDetTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }


        #region Overrides Functions

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder strParams = new StringBuilder();

            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            // Columns nidx, pcode, data_created, data_creator and data_updater. The values
            // appended below follow this same order.
            string strSql = "INSERT INTO " + TABLE_NAME + " (" + CODE_FIELD1 + ", " + CODE_FIELD2;

            strSql = strSql + " , data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD2]);
            // NOW() goes through the numeric appender, and the stored created time comes from the
            // database server.
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            m_db.InsertAppendN(strParams, _dtRow["data_updater"]);
            strParams.Append(")");

            strSql += strParams.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // One client-side time is written to both data_created and data_updated, so the
            // DataRow shows them equal. AcceptChanges then sets the row state to Unchanged.
            DateTime modifyTime = DateTime.Now;
            _dtRow["data_created"] = modifyTime;
            _dtRow["data_updated"] = modifyTime;
            _dtRow.AcceptChanges();

            return true;
        }


        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }


        /// <summary>
        /// _iPcode is the pcode the row currently has in the table, and the row's pcode column
        /// holds the new value. For example, with nidx 7, row pcode 20 and _iPcode 15, the SQL sets
        /// pcode to 20 where nidx=7 and pcode=15.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            StringBuilder strParams = new StringBuilder();
            string strSql = "UPDATE " + TABLE_NAME + " SET ";

            // Only pcode and data_updater are written. data_updated is set locally, and only after
            // the update succeeds.
            m_db.UpdateAppendN(strParams, _dtRow, CODE_FIELD2);
            m_db.UpdateAppendN(strParams, _dtRow, "data_updater");
            long lNidx;
            // nidx must parse as long. Otherwise nothing is executed and false is returned.
            if (long.TryParse(_dtRow[CODE_FIELD1].ToString(), out lNidx) == false)
            {
                return false;
            }
            strParams.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, lNidx, CODE_FIELD2, _iPcode);

            strSql += strParams.ToString();

            // Zero affected rows counts as failure, for example when no row has that nidx with
            // pcode _iPcode.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            else
            {
                _dtRow["data_updated"] = DateTime.Now;
                _dtRow.AcceptChanges();
            }

            return true;
        }


        public override bool DeleteRow(string _nidx, string _pcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_nidx, _pcode) == false)
            {
                return false;
            }

            // The delete matches both nidx and pcode, so only that one product assignment is
            // removed.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _nidx, this.KeyField2, _pcode) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        #endregion // Overrides Functions


        #region Validity Check Functions

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // After the base checks, only pcode is required here; nidx is not checked.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            //* 상품코드 : 필수입력 체크
            if (base.IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow) == false) return false;

            return true;
        }


        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (base.IsValidDelete(_nidx, _pcode) == false)
            {
                return false;
            }

            return true;
        }


        #endregion // Validity Check Functions


        #region etc

        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            System.Data.DataRow dtNewRow = base.GetNewRow(_dtTable);
            return dtNewRow;
        }


        #endregion // etc

    }
}
