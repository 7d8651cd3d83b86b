/*
 * Saves makejobpath_m header rows, which get their midx from the database and are unique per
 * makemode, mft_code and pcode. The creator and updater always come from GVar.LoginUser, not from
 * the row. Deleting a header goes through DeleteRow. Its makejobpath_d lines are removed only by a
 * separate DeleteDetRow call, which DeleteRow does not make.
 */
using System.Linq;
using System.Text;

using System.Data;
using System.Windows;

using J3Main.Modules;
using MjLib.DB;


namespace J3Main.DbObject
{
    class MakeJobPathMstTable : TableBase
    {
        private const string TABLE_NAME = "makejobpath_m";
        
        private const string CODE_FIELD1 = "midx";

        public MakeJobPathMstTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true)
		{
		}

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
            string strSQL;
			StringBuilder sbQuery = new StringBuilder();

            if (_isCheckedValidity == false)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            // Refuses the insert, returning false with no message, when a header with the same
            // makemode, mft_code and pcode already exists.
            if (m_db.GetRowCount(TABLE_NAME, "makemode = " + _dtRow["makemode"] + " AND mft_code = " + _dtRow["mft_code"] + " AND pcode = " + _dtRow["pcode"], false) > 0)
                return false;

            strSQL = "INSERT INTO " + TableName + " (makemode, mft_code, pcode, remarks, data_created, data_creator, data_updater) VALUES (";                   
			m_db.InsertAppendN(sbQuery, _dtRow["makemode"]);
			m_db.InsertAppendN(sbQuery, _dtRow["mft_code"]);
            m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
			m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, "NOW()");
			// data_creator and data_updater are both set to the logged-in user's code, whatever
			// the row holds.
			m_db.InsertAppendN(sbQuery, GVar.LoginUser.UserCode);
			m_db.InsertAppendN(sbQuery, GVar.LoginUser.UserCode);
			sbQuery.Append(")");
			strSQL += sbQuery.ToString();

			if ( m_db.ExecuteNonQuery(strSQL) <= 0 )
				return false;

            // Writes the generated midx back into the row so the caller can key detail rows to it.
            int iCode = m_db.GetLastInsertID();
            _dtRow[CODE_FIELD1] = iCode;
            _dtRow.AcceptChanges();

			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
			if ( _isCheckedValidity == false )
			{
				if ( IsValidInput(SaveMode.EDIT, _dtRow) == false )
					return false;
			}

			string strSQL;
			StringBuilder sbQuery = new StringBuilder();

            // makemode and pcode are not in the SET list, so an update cannot change the
            // combination that insert checks for duplicates. The row's timestamp columns are left
            // as they were.
            strSQL = "UPDATE " + TableName + " SET ";
			m_db.UpdateAppendN(sbQuery, _dtRow, "mft_code");
			m_db.UpdateAppendA(sbQuery, _dtRow, "remarks");
			m_db.UpdateAppendN(sbQuery, "data_updater", GVar.LoginUser.UserCode);
			sbQuery.AppendFormat(" WHERE {0}={1}", CODE_FIELD1, _dtRow[CODE_FIELD1]);
			strSQL += sbQuery.ToString();

			if ( m_db.ExecuteNonQuery(strSQL) <= 0 )
				return false;

			_dtRow.AcceptChanges();

			return true;
		}

        /// <summary>
        /// Deletes every makejobpath_d line for this row's midx through GVar.Db and skips the
        /// DELETE when the count is zero. The delete's result is not checked, and nothing is
        /// returned.
        /// </summary>
        public void DeleteDetRow(DataRow _dtRow)
        {
            string strSQL = string.Empty;

            if (GVar.Db.GetRowCount("makejobpath_d", "midx = " + _dtRow[CODE_FIELD1].ToString(), true) > 0)
            {
                strSQL = "DELETE FROM makejobpath_d WHERE midx = " + _dtRow[CODE_FIELD1].ToString();
                GVar.Db.ExecuteNonQuerySilent(strSQL);
            }
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false )
			{
				if (IsValidDelete(_code) == false)
					return false;
			}

			if ( m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0) {
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}
		
			return true;
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

			return true;
		}	

        public override bool IsValidDelete(string _code)
		{
			if (false == base.IsValidDelete(_code))
				return false;

			return true;
		}

         public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
    }
}
