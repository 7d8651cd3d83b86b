/*
 * Saves and deletes rows of han_event_x_office, whose key is the pair of columns nidx and ocode.
 * InsertRow validates the row unless told it is already checked. It then always queries for an
 * existing row with the same pair and refuses a duplicate before writing. After a successful
 * insert it copies a creation time into the DataRow and accepts the row's changes. DeleteRow runs
 * the base delete checks and removes the row matching both key values.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    class HanEvent_X_OfficeTable : TableBase
    {
        private const string TABLE_NAME = "han_event_x_office";
        private const string CODE_FIELD1 = "nidx";
        private const string CODE_FIELD2 = "ocode";


        /// <summary>
        /// Both columns are passed to the base class as keys, so KeyField is nidx and KeyField2 is
        /// ocode.
        /// </summary>
        public HanEvent_X_OfficeTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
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

            // The duplicate-pair check runs even when _isCheckedValidity is true. It also returns
            // false when either key does not parse as a number.
            if (IsValidInsertCheck(_dtRow) == false)
            {
                return false;
            }

            // Columns nidx, ocode, data_created and data_creator. The values appended below follow
            // this same order.
            string strSql = "INSERT INTO " + TABLE_NAME + " (" + CODE_FIELD1 + ", " + CODE_FIELD2;

            strSql = strSql + ", data_created, data_creator) VALUES (";

            // Both keys go through the numeric appender.
            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            strParams.Append(")");

            strSql += strParams.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // The local data_created uses the client clock, while the stored value comes from the
            // server's NOW(), so the two can differ. AcceptChanges then sets the row state to
            // Unchanged.
            DateTime modifyTime = DateTime.Now;
            _dtRow["data_created"] = modifyTime;
            _dtRow.AcceptChanges();

            return true;
        }


        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }


        public override bool DeleteRow(string _nidx, string _ocode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_nidx, _ocode) == false)
            {
                return false;
            }

            // The delete matches both nidx and ocode, so only that one pairing is removed.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _nidx, this.KeyField2, _ocode) <= 0)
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
            // After the base checks, only ocode is required here; nidx is not checked.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            //* 가맹점코드 : 필수입력 체크
            if (base.IsValidCaseRequired("가맹점코드", CODE_FIELD2, _dtRow) == false) return false;

            return true;
        }


        /// <summary>
        /// The second parameter holds the ocode value even though it is named _pcode.
        /// </summary>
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



        /// <summary>
        /// 가맹행사 가맹점지정_삽입중복체크
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <returns></returns>
        private bool IsValidInsertCheck(DataRow _dtRow)
        {
            string strSql = string.Empty;

            long lNidx;
            long lOcode;
            // Both keys must parse as long. For example, nidx "5" and ocode "12" give WHERE a.nidx
            // = 5 AND a.ocode = 12.
            if (long.TryParse(_dtRow[CODE_FIELD1].ToString(), out lNidx) == false || long.TryParse(_dtRow[CODE_FIELD2].ToString(), out lOcode) == false)
            {
                return false;
            }

            strSql = " SELECT * ";
            strSql = strSql + " FROM han_event_x_office AS a ";
            strSql = strSql + " WHERE a.nidx = " + lNidx.ToString();
            strSql = strSql + " AND a.ocode = " + lOcode.ToString();
            
            // This query runs through the global GVar.Db connection, not the instance's m_db.
            System.Data.DataTable dtList = GVar.Db.GetDataTable(strSql, true, false);

            // Any matching row means the pair already exists, so the insert is refused. A null
            // result counts as no duplicate.
            if (dtList != null && dtList.Rows.Count > 0)
            {
                return false;
            }

            return true;
        }

    }
}
