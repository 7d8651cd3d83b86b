/*
 * Writes rows of the customer_limit table by building SQL text and passing it to
 * m_db.ExecuteNonQuery. Each row is keyed by ccode plus a per-customer seq. The public InsertRow
 * and UpdateRow run IsValidInput unless the caller says validation already happened, then hand the
 * row to a private Each_ method. Mutil_Insert walks a whole DataTable through InsertCustLimits and
 * stops at the first failure. Every insert takes its seq from GetNewDtlSeq, so callers never
 * choose it. Deletion works either by ccode alone, covering all of a customer's rows, or by ccode
 * and seq for one row.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using MjLib;
using MjLib.DB;
using J3Main.Properties;

namespace J3Main.DbObject
{
    /// <summary>
    /// Table wrapper for customer_limit; TableBase is given both key fields, each with a true flag.
    /// </summary>
    class CustomerLimitTable : TableBase
    {
        private const String TABLE_NAME = "customer_limit";
        private const String CODE_FIELD1 = "ccode";
        private const String CODE_FIELD2 = "seq";

        /// <summary>
        /// Passes the table name and the ccode and seq key fields to TableBase.
        /// </summary>
        public CustomerLimitTable(Database _db)
            : base(_db, CustomerLimitTable.TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }

        #region input
        /// <summary>
        /// A caller that has already run IsValidInput with SaveMode.ADDNEW can pass true to skip
        /// the repeat check. Either way, false comes back as soon as validation or the insert
        /// fails.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
                { return false; }
            }
            if (!this.Each_Insert(_dtRow))
            {
                return false;
            }
            return true;
        }
        private bool Each_Insert(DataRow _dtRow)
        {
            int _iseq = 0;
            // Any seq already on the row is ignored and replaced by the value from GetNewDtlSeq. A
            // result of zero or below stops the insert before any SQL is built.
            _iseq = GetNewDtlSeq(_dtRow, "", "");
            if (_iseq <= 0)//new dtl seq를 채번하지 못함.                
            {
                return false;
            }

            Boolean bRtn;
            String _sCmd;
            StringBuilder _sbRow = new StringBuilder();
            _sCmd = "INSERT INTO customer_limit (limitdate, ccode, seq, charge_code, remarks, data_created, data_creator, data_updater) VALUES (";
            // limitdate goes straight into the command as a quoted yyyy-MM-dd literal, so any time
            // part of the row value is dropped. The other values go through the m_db append
            // helpers into _sbRow, in the same order as the column list.
            _sCmd += " '" + String.Format("{0:yyyy-MM-dd}", _dtRow["limitdate"]) + "', ";
            m_db.InsertAppendN(_sbRow, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(_sbRow, _iseq);
            m_db.InsertAppendN(_sbRow, _dtRow["charge_code"]);
            m_db.InsertAppendA(_sbRow, _dtRow["remarks"]);
            // data_created receives the text NOW() rather than a value from the row.
            m_db.InsertAppendN(_sbRow, "NOW()");
            m_db.InsertAppendN(_sbRow, _dtRow["data_creator"]);
            m_db.InsertAppendN(_sbRow, _dtRow["data_updater"]);
            // This closing parenthesis ends the VALUES list that was opened in _sCmd.
            _sbRow.Append(")");
            _sCmd = _sCmd + _sbRow.ToString();

            // A result of zero or below counts as failure, and the DataRow is then left untouched.
            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            {
                bRtn = false;
            }
            else
            {
                // The new seq is copied back and the row is marked unchanged only after a
                // successful insert, so the caller's row carries the stored key. For example, if
                // GetNewDtlSeq returned 3, the row's seq becomes 3.
                _dtRow[CODE_FIELD2] = _iseq;
                _dtRow.AcceptChanges();
                bRtn = true;
            }
            return bRtn;
        }
        #endregion

        #region update
        /// <summary>
        /// Same flow as InsertRow, but validation uses SaveMode.EDIT.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
                { return false; }
            }
            if (!this.Each_Update(_dtRow))
            {
                return false;
            }
            return true;
        }
        private bool Each_Update(DataRow _dtRow)
        {
            String _sCmd;
            StringBuilder _sbRow = new StringBuilder();


            _sCmd = "UPDATE customer_limit SET ";
            // limitdate is formatted and quoted the same way as on insert, then handed to
            // UpdateAppendN as a finished value.
            m_db.UpdateAppendN(_sbRow, "limitdate", "'" + String.Format("{0:yyyy-MM-dd}", _dtRow["limitdate"]) + "'");
            m_db.UpdateAppendA(_sbRow, _dtRow, "remarks");
            m_db.UpdateAppendN(_sbRow, _dtRow, "charge_code");
            m_db.UpdateAppendN(_sbRow, _dtRow, "data_updater");
            // The WHERE clause targets exactly one row, using the row's current ccode and seq
            // written as unquoted text.
            _sbRow.AppendFormat(" WHERE {0} = {1} AND {2} = {3}", CODE_FIELD1, _dtRow[CODE_FIELD1].ToString(), CODE_FIELD2, _dtRow[CODE_FIELD2].ToString());
            _sCmd += _sbRow.ToString();

            // False comes back when no row is affected, for example when no row matches that ccode
            // and seq.
            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region delete
        public override bool DeleteRow(String _code, bool _isCheckedValidity = false)
        {
            return true;
        }
        #endregion

        #region IsValidInput
        /// <summary>
        /// Runs the base checks first, then checks remarks against a maximum length of 200. The
        /// first check that fails returns false.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("메모", "remarks", _dtRow, 200))
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Inserts the rows in order through InsertCustLimits and returns false at the first
        /// failure. Rows inserted before that point stay in the table, and no validation runs here.
        /// An empty table returns true.
        /// </summary>
        public Boolean Mutil_Insert(DataTable _dtTable)
        {
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow _dr = _dtTable.Rows[i];
                if (!InsertCustLimits(_dr))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Sends the same statement as Each_Insert, but it neither writes the new seq back to the
        /// DataRow nor accepts the row's changes.
        /// </summary>
        private bool InsertCustLimits(DataRow _dtRow)
        {
            int _iseq = 0;
            _iseq = GetNewDtlSeq(_dtRow, "", "");
            if (_iseq <= 0)//new dtl seq를 채번하지 못함.                
            {
                return false;
            }

            Boolean bRtn;
            String _sCmd;

            StringBuilder _sbRow = new StringBuilder();

            _sCmd = "INSERT INTO customer_limit (limitdate, ccode, seq, charge_code, remarks, data_created, data_creator, data_updater) VALUES (";
            _sCmd += " '" + String.Format("{0:yyyy-MM-dd}", _dtRow["limitdate"]) + "', ";
            m_db.InsertAppendN(_sbRow, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(_sbRow, _iseq);
            m_db.InsertAppendN(_sbRow, _dtRow["charge_code"]);
            m_db.InsertAppendA(_sbRow, _dtRow["remarks"]);
            m_db.InsertAppendN(_sbRow, "NOW()");
            m_db.InsertAppendN(_sbRow, _dtRow["data_creator"]);
            m_db.InsertAppendN(_sbRow, _dtRow["data_updater"]);
            _sbRow.Append(")");
            _sCmd = _sCmd + _sbRow.ToString();

            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            {
                bRtn = false;
            }
            else
            {
                bRtn = true;
            }
            return bRtn;
        }
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Deletes every customer_limit row for the given ccode. The affected-row count is not
        /// checked, so finding no rows goes unreported.
        /// </summary>
        public void Mutil_Delete(int _iCcode)
        {
            String _sCmd = String.Empty;

            _sCmd = String.Format("DELETE FROM {0} WHERE ccode = {1}", TABLE_NAME, _iCcode);


            m_db.ExecuteNonQuery(_sCmd);
        }
        /// <summary>
        /// Deletes one row by its ccode and seq. If nothing is deleted, a message box with
        /// Resources.MSG_DEL_FAIL is shown before returning false.
        /// </summary>
        public bool Each_Delete(DataRow _nRow)
        {
            String _sCmd = String.Empty;

            _sCmd = String.Format("DELETE FROM {0} WHERE ccode = {1} AND seq = {2}", TABLE_NAME, _nRow[CODE_FIELD1].ToString(),
                _nRow[CODE_FIELD2].ToString());

            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }
            return true;
        }
    }
}
