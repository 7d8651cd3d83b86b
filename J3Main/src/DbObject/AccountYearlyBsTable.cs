/*
 * Saves and removes rows of account_yearly_bs, which is keyed by year, ocode and account_code and
 * holds a debit and a credit amount. The statements are built as SQL text from a DataRow and run
 * through the shared database object. InsertRow and UpdateRow first pass the row through
 * IsValidInput, unless the caller says it is already checked. After a successful write they stamp
 * the time columns and call AcceptChanges, so the row matches what was stored. DeleteRow refuses
 * while account_yearly_cust still has rows for the same three keys, but DeleteYear clears a whole
 * year for one ocode with no checks.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using J3Main.DbObject;

namespace J3Main.DbObject
{
	internal class AccountYearlyBsTable : TableBase
	{
		private const string TABLE_NAME = "account_yearly_bs";
		private const string PKEY1 = "yyyy";
		private const string PKEY2 = "ocode";
		private const string PKEY3 = "account_code";
		
		/// <summary>
		/// The three key column names are handed to TableBase, and UpdateRow later reads them back
		/// through KeyField, KeyField2 and KeyField3.
		/// </summary>
		public AccountYearlyBsTable(MjLib.DB.Database _db)
			:base(_db, TABLE_NAME, PKEY1, true, PKEY2, true, PKEY3, false)
		{
		}

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Passing true skips validation, for callers that already ran IsValidInput; otherwise
			// a failed check returns false before any SQL runs.
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
			{
				return false;
			}

			string sql;

			// insert data
			StringBuilder valList = new StringBuilder();
			// The order of the append calls must match this column list. data_created gets the
			// text NOW() so the database sets it, and data_updated is not inserted.
			sql = "INSERT INTO account_yearly_bs (yyyy, ocode, account_code, dr_amt, cr_amt, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendN(valList, _dtRow[PKEY1]);
			m_db.InsertAppendN(valList, _dtRow[PKEY2]);
			m_db.InsertAppendA(valList, _dtRow[PKEY3]);
			m_db.InsertAppendN(valList, _dtRow["dr_amt"]);
			m_db.InsertAppendN(valList, _dtRow["cr_amt"]);
			m_db.InsertAppendN(valList, "NOW()");
			m_db.InsertAppendN(valList, _dtRow["data_creator"]);
			m_db.InsertAppendN(valList, _dtRow["data_updater"]);
            
            valList.Append(")");
			sql += valList.ToString();

			// A result of zero or fewer affected rows counts as failure and leaves the row's
			// pending changes in place.
			if (m_db.ExecuteNonQuery(sql) <= 0) 
			{
				return false;
			}

			// 생성/수정일을 화면에 표시하기 위해.
			DateTime now = DateTime.Now;
			// These are local clock times set only for display, so they can differ slightly from
			// the value NOW() stored.
			_dtRow["data_created"] = now;
			_dtRow["data_updated"] = now;

			_dtRow.AcceptChanges();
			return true;
		}
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
			{
				return false;
			}

			string keyValue;
			// When account_code was edited, the WHERE clause must use the original code to find
			// the stored row. For example, editing 11100 to 11200 updates the row where
			// account_code='11100' and sets it to 11200; yyyy and ocode always use their current
			// values.
			if (_dtRow.RowState == DataRowState.Modified)
			{
				keyValue = _dtRow[KeyField3, DataRowVersion.Original].ToString();
			}
			else
			{
				keyValue = _dtRow[KeyField3].ToString();
			}

			string sql;
			// update data
			StringBuilder updateValue = new StringBuilder();
			sql = "UPDATE account_yearly_bs SET "; //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, PKEY3);
			m_db.UpdateAppendN(updateValue, _dtRow, "dr_amt");
			m_db.UpdateAppendN(updateValue, _dtRow, "cr_amt");
			m_db.UpdateAppendN(updateValue, _dtRow, "data_updater");

			updateValue.AppendFormat(" WHERE yyyy={0} AND ocode={1} AND account_code='{2}'", _dtRow[KeyField], _dtRow[KeyField2], m_db.AddSlashes(keyValue));
			sql += updateValue.ToString();

			if (m_db.ExecuteNonQuery(sql) <= 0) 
			{
				return false;
			}

			// 변경된 날짜를 표시하기위해.
			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			return true;
		}
		public override bool DeleteRow(string _pkey1, string _pkey2, string _pkey3, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_pkey1, _pkey2, _pkey3))
			{
				return false;
			}

			if (m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy='{1}' AND ocode='{2}' AND account_code='{3}'",
				TableName, m_db.AddSlashes(_pkey1), m_db.AddSlashes(_pkey2), m_db.AddSlashes(_pkey3)) <= 0) 
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the affected row count, which is zero when nothing matched, and skips
		/// IsValidDelete.
		/// </summary>
		public int DeleteYear(int _year, int _ocode)
		{
			return m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy={1} AND ocode={2}", TableName, _year, _ocode);
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}
			// 년월 
			if (!IsValidCaseRequired(Properties.Resources.Str06640, PKEY1, _dtRow))
			{
				return false;
			}
			// 본부코드
			if (!IsValidCaseRequired(Properties.Resources.Str01333, PKEY2, _dtRow))
			{
				return false;
			}
			// 계정코드 
			if (!IsValidCaseRequired(Properties.Resources.Str00742, PKEY3, _dtRow))
			{
				return false;
			}

			if (_saveMode == SaveMode.ADDNEW)
			{
				// nothing
			}
			else if (_saveMode == SaveMode.EDIT)
			{
			}

			return true;
		}
		public override bool IsValidDelete(string _pkey1, string _pkey2, string _pkey3)
		{
			if (!base.IsValidDelete(_pkey1, _pkey2, _pkey3))
			{
				return false;
			}

			// 자신과 연결된 마스터테이블을 확인한다.
			string[,] taTableInfos = new string[,]
			{
				{"account_yearly_cust", PKEY1, PKEY2, PKEY3, Properties.Resources.Str01216},	//account_yearly_cust	거래처별 계정년도잔액
			};
			// Deletion is blocked while account_yearly_cust has rows matching yyyy, ocode and
			// account_code.
			if (!IsOkForeignKeyChecks(_pkey1, _pkey2, _pkey3, taTableInfos))
			{
				return false;
			}

			return true;
		}

		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dr = base.GetNewRow(_dtTable);

			// New rows start with null amounts rather than zero.
			dr["dr_amt"] = DBNull.Value;
			dr["cr_amt"] = DBNull.Value;

			return dr;
		}
	}
}
