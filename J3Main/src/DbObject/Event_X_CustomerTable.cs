/*
 * Stores links between an event index (nidx) and a customer code (ccode) in the event_x_customer
 * table. The row is keyed by both columns. InsertRow first runs IsValidInput, unless the caller
 * says the row was already checked. It then runs IsValidInsertCheck to refuse a pair that already
 * exists, and only then writes the row. DeleteRow removes a link by both key values, and it shows
 * a message when nothing is deleted.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjWpfForms;
using MjLib.DB;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;

namespace J3Main.DbObject
{
    /// <summary>
    /// event_x_customer 테이블 객체
    /// </summary>
    internal class Event_X_CustomerTable : TableBase
    {
        #region Field Name

        /// <summary>
        /// Table name that goes into the INSERT and the duplicate-check SELECT.
        /// </summary>
        private const string TABLE_NAME = "event_x_customer";

        /// <summary>
        /// Both key columns are handed to the base constructor, so deletes match on the pair.
        /// </summary>
        private const string CODE_FIELD1 = "nidx";
        private const string CODE_FIELD2 = "ccode";
        #endregion
        /***************************************************************
        * 1. 생성자
        ***************************************************************/
        public Event_X_CustomerTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        { }

        /***************************************************************
         * 2. 행단위 편집 메소드
         ***************************************************************/
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            string sql;
            System.Text.StringBuilder fieldSql = new System.Text.StringBuilder();

            // Passing true for _isCheckedValidity skips this check, but not the duplicate check
            // below.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // Refuses the row when either key does not parse as a long or when the pair already
            // exists; this gives no message to the user.
            if (!IsValidInsertCheck (_dtRow))
                return false;

            sql = "INSERT INTO event_x_customer (nidx, ccode, ";
            sql += " data_created, data_creator) VALUES (";
            // The INSERT's column list is fixed, so these four appends must stay in the same order
            // as nidx, ccode, data_created, data_creator.
            m_db.InsertAppendN(fieldSql, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(fieldSql, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(fieldSql, "NOW()");
            m_db.InsertAppendN(fieldSql, _dtRow["data_creator"]);
            fieldSql.Append(")");
            sql += fieldSql.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The database stamps data_created with its own NOW(), while the in-memory row gets
            // the local clock time, so the two values can differ slightly.
            DateTime createDt = DateTime.Now;
            _dtRow["data_created"] = createDt;
            // Accepting changes marks the row as saved, so a later save pass does not treat it as
            // a pending addition.
            _dtRow.AcceptChanges();

            return true;
        }
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }


        public override bool DeleteRow(string _nidx,string _pcode, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_nidx,_pcode))
                return false;

            // A result of zero affected rows counts as failure, the same as an error, and shows
            // the delete-failed message.
            if (m_db.ExecuteDeleteN(TableName, KeyField,_nidx, KeyField2, _pcode) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /***************************************************************
         * 3. 데이터 검증
         ***************************************************************/

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // On top of the base checks, the customer code is required.
            if (!IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow))
                return false;

            return true;
        }


        public override bool IsValidDelete(string _nidx,string _pcode)
        {
            if (!base.IsValidDelete(_nidx,_pcode))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        /***************************************************************
         * 4. 기타 메소드
         ***************************************************************/
        private bool IsValidInsertCheck(DataRow _dtRow)
        {
            long nidx, ccode;
            // Parsing to long means only numeric text is put into the WHERE clause. For example,
            // nidx "12" and ccode "7" give "a.nidx = 12 AND a.ccode = 7".
            if (!long.TryParse(_dtRow[CODE_FIELD1].ToString(), out nidx) || !long.TryParse(_dtRow[CODE_FIELD2].ToString(), out ccode))
                return false;

            string sql = string.Empty;
            sql = " SELECT * ";
            sql += " FROM event_x_customer AS a ";
            sql += " WHERE a.nidx = " + nidx.ToString();
            sql += " AND a.ccode = " + ccode.ToString();

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);

            // A null result counts as no duplicate, so the insert goes ahead.
            if (dt != null && dt.Rows.Count > 0)
                return false;

            return true;
        }
    }
}
