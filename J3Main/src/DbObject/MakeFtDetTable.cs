/*
 * Saves detail rows of mft_process_d. Each row is keyed by the parent mft_code plus a per-parent
 * code, and InsertRow numbers that code itself through GetMaxCode. Each write method runs
 * IsValidInput or IsValidDelete unless the caller passes true to say it already did. It then
 * builds the SQL with the m_db append helpers, and after a successful statement it stamps
 * timestamps into the DataRow and calls AcceptChanges. GetNewRow_Each builds a blank row whose
 * numeric columns start at zero and whose string columns start empty.
 */
using System;
using System.Linq;
using System.Text;

using System.Data;
using System.Windows;

using J3Main.Modules;
using MjLib.DB;

namespace J3Main.DbObject
{
    class MakeFtDetTable : TableBase
    {
	    private const string TABLE_NAME = "mft_process_d";
        
        private const string CODE_FIELD1 = "mft_code";
		private const string CODE_FIELD2 = "code";		// 상세코드
		
        /// <summary>
        /// Registers both key columns with TableBase; DeleteRow reads them back as KeyField and
        /// KeyField2.
        /// </summary>
        public MakeFtDetTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
		{
		}

        /// <summary>
        /// Returns the next detail code under the row's mft_code: one more than the largest
        /// existing code, or 1 when the parent has no details yet. For example, codes 1, 2 and 5
        /// under mft_code 7 give 6. The query runs on GVar.Db, not on this instance's m_db.
        /// </summary>
        public int GetMaxCode(DataRow _dtRow)
        {
            string strSQL = string.Empty;

            strSQL = "SELECT";
            strSQL += " IFNULL(MAX(a.code), 0) + 1 AS maxnum";
            strSQL += " FROM mft_process_d AS a";
            strSQL += " WHERE";
            strSQL += " a.mft_code = " + _dtRow[CODE_FIELD1].ToString();

            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(strSQL, false));
        }

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
            string strSQL;
			StringBuilder sbQuery = new StringBuilder();

            // The code is assigned and accepted before validation runs, so the row keeps the new
            // code even if IsValidInput then rejects it or the insert fails.
            _dtRow[CODE_FIELD2] = GetMaxCode(_dtRow);
            _dtRow.AcceptChanges();

			if( _isCheckedValidity == false )
			{
				if( !IsValidInput(SaveMode.ADDNEW, _dtRow) )
					return false;
			}

			// data_created takes the server's NOW(), and data_updated is not in the column list.
			strSQL = "INSERT INTO " + TableName + " (mft_code, code, name, remarks, hidden, out_yn, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sbQuery, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbQuery, _dtRow[CODE_FIELD2]);
			m_db.InsertAppendA(sbQuery, _dtRow["name"]);
			m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, _dtRow["hidden"]);
            m_db.InsertAppendN(sbQuery, _dtRow["out_yn"]);
            m_db.InsertAppendN(sbQuery, "NOW()");
			m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
			m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
			sbQuery.Append(")");
			strSQL += sbQuery.ToString();

			if (m_db.ExecuteNonQuery(strSQL) <= 0)
				return false;

			// The row's timestamps come from the client clock, so they can differ slightly from
			// the NOW() value stored in the database.
			DateTime tm = DateTime.Now;
			_dtRow["data_created"] = tm;
			_dtRow["data_updated"] = tm;
			_dtRow.AcceptChanges();
			
			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
			if( _isCheckedValidity == false )
			{
				if( IsValidInput(SaveMode.EDIT, _dtRow) == false )
					return false;
			}

			string strSQL;
			StringBuilder sbQuery = new StringBuilder();

			strSQL = string.Format("UPDATE {0} SET ", TableName);
			m_db.UpdateAppendA(sbQuery, _dtRow, "name");
			m_db.UpdateAppendA(sbQuery, _dtRow, "remarks");
            m_db.UpdateAppendN(sbQuery, _dtRow, "hidden");
            m_db.UpdateAppendN(sbQuery, _dtRow, "out_yn");
			m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
			// The key columns appear only in the WHERE clause, so an update never moves a row to
			// another mft_code or code.
			sbQuery.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _dtRow[CODE_FIELD2]);

			strSQL += sbQuery.ToString();

			if (m_db.ExecuteNonQuery(strSQL) <= 0)
				return false;

			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			return true;
		}

        public override bool DeleteRow(string _mftcode, string _code, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false )
			{
				if( IsValidDelete(_mftcode, _code) == false )
					return false;
			}

			// A result of zero or less means no row was deleted; the user sees the delete-failure
			// message and false is returned.
			if ( m_db.ExecuteDeleteN(TableName, KeyField, _mftcode, KeyField2, _code) <= 0) {
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}
		
			return true;
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (false == base.IsValidInput(_saveMode, _dtRow))
				return false;
		
            if (IsValidCaseRequired(Properties.Resources.Str08123, "name", _dtRow) == false) return false;

			return true;
		}	

        public override bool IsValidDelete(string _mftcode, string _code)
		{
			if (false == base.IsValidDelete(_mftcode, _code))
				return false;

			return true;
		}

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Columns of the listed numeric types, bool included, start at 0 and string columns start
        /// empty; other types such as DateTime or decimal keep the table's default. The row is
        /// added to the table before it is returned, so it is already in the Added state.
        /// </summary>
        public DataRow GetNewRow_Each(DataTable _dtTable)
        {
            DataRow newdr = _dtTable.NewRow();
            Type[] numTypes = new Type[] { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            Type stringType = typeof(string);

            foreach (DataColumn col in _dtTable.Columns)
            {
                if (numTypes.Contains(col.DataType))
                    newdr[col.ColumnName] = 0;
                else if (col.DataType == stringType)
                    newdr[col.ColumnName] = string.Empty;
            }

            _dtTable.Rows.Add(newdr);

            return newdr;
        }


    }
}
