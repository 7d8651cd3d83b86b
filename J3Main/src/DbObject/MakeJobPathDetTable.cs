/*
 * Saves rows of makejobpath_d, whose key is the parent midx, a seq number and a pcode. Inserts
 * write the whole key and qty from the row. Edits go through UpdateRow_New, because pcode is part
 * of the key and can itself change, while the UpdateRow override returns true without touching the
 * database. Deletes match the full three-part key, and GetNewRow_Each gives a blank row with
 * zeroed numbers and empty strings.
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
    class MakeJobPathDetTable : TableBase
    {
	    private const string TABLE_NAME = "makejobpath_d";
        
        private const string CODE_FIELD1 = "midx";
        private const string CODE_FIELD2 = "seq";		
        private const string CODE_FIELD3 = "pcode";		

        /// <summary>
        /// Registers the three key columns in order; DeleteRow reads them back as KeyField,
        /// KeyField2 and KeyField3.
        /// </summary>
        public MakeJobPathDetTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
		{
		}

		/// <summary>
		/// The caller supplies every key value, seq included, and nothing is read back from the
		/// database after the insert.
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
            string strSQL;
			StringBuilder sbQuery = new StringBuilder();

			if( _isCheckedValidity == false )
			{
				if( !IsValidInput(SaveMode.ADDNEW, _dtRow) )
					return false;
			}

			strSQL = "INSERT INTO " + TableName + " (midx, seq, pcode, qty, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sbQuery, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(sbQuery, _dtRow[CODE_FIELD2]);
            m_db.InsertAppendN(sbQuery, _dtRow[CODE_FIELD3]);
            m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            m_db.InsertAppendN(sbQuery, "NOW()");
			m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
			m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);
			sbQuery.Append(")");
			strSQL += sbQuery.ToString();

			if (m_db.ExecuteNonQuery(strSQL) <= 0)
				return false;

			DateTime tm = DateTime.Now;
			_dtRow["data_created"] = tm;
			_dtRow["data_updated"] = tm;
			_dtRow.AcceptChanges();
			
			return true;
		}

        /// <summary>
        /// _iPcode is the pcode the row had before editing: SET writes the row's current pcode
        /// while WHERE matches the old one. For example, changing a step from pcode 100 to 200 runs
        /// SET pcode=200 ... WHERE midx=m and seq=s and pcode=100. Passing the new pcode instead
        /// would match no row, so the method would return false.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false)
            {
                if (IsValidInput(SaveMode.EDIT, _dtRow) == false)
                    return false;
            }

            string strSQL;
            StringBuilder sbQuery = new StringBuilder();

            strSQL = string.Format("UPDATE {0} SET ", TableName);
            m_db.UpdateAppendN(sbQuery, _dtRow, CODE_FIELD3);
            m_db.UpdateAppendN(sbQuery, _dtRow, "qty");
            m_db.UpdateAppendN(sbQuery, _dtRow, "data_updater");
            sbQuery.AppendFormat(" WHERE {0}={1} and {2}={3} and {4}={5}", CODE_FIELD1, _dtRow[CODE_FIELD1], CODE_FIELD2, _dtRow[CODE_FIELD2], CODE_FIELD3, _iPcode);

            strSQL += sbQuery.ToString();

            if (m_db.ExecuteNonQuery(strSQL) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Does nothing and reports success, so a caller that saves through UpdateRow leaves the
        /// database unchanged.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity=false)
		{
            return true;
		}

        public override bool DeleteRow(string _midx, string _seq, string _pcode, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false )
			{
                if (IsValidDelete(_midx, _seq, _pcode) == false)
					return false;
			}

			// All three key parts must match; a count of zero or less shows the delete-failure
			// message and returns false.
			if ( m_db.ExecuteDeleteN(TableName, KeyField,_midx, KeyField2, _seq, KeyField3, _pcode) <= 0) {
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}
		
			return true;
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (false == base.IsValidInput(_saveMode, _dtRow))
				return false;
		
			return true;
		}	

        public override bool IsValidDelete(string _midx, string _seq, string _pcode)
		{
			if (false == base.IsValidDelete(_midx, _seq, _pcode))
				return false;

			return true;
		}

         public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

       /// <summary>
       /// Numeric columns, bool included, start at 0 and string columns start empty; other column
       /// types keep the table default. The row is added to _dtTable before it is returned.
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
