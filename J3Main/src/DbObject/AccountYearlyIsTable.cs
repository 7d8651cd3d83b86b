/*
 * Saves and removes rows of account_yearly_is, a yearly table with a single amt column and the
 * same three keys as the balance-sheet table. Inserts and updates validate the required keys,
 * write through generated SQL, stamp display times and call AcceptChanges. When a row whose
 * account_code is 45100 or 45500 is deleted, or has its code changed away from one of those
 * values, matching rows in account_yearly_salecost for the same yyyy and ocode are deleted too.
 * IsValidDelete returns true, so deletes are guarded only by the affected row count.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using J3Main.DbObject;

namespace J3Main.DbObject
{
	internal class AccountYearlyIsTable : TableBase
	{
		private const string TABLE_NAME = "account_yearly_is";
		private const string PKEY1 = "yyyy";
		private const string PKEY2 = "ocode";
		private const string PKEY3 = "account_code";
		
		public AccountYearlyIsTable(MjLib.DB.Database _db)
			:base(_db, TABLE_NAME, PKEY1, true, PKEY2, true, PKEY3, false)
		{
		}

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
			{
				return false;
			}

			string sql;

			// insert data
			StringBuilder valList = new StringBuilder();
			// The order of the append calls must match this column list. NOW() fills data_created
			// on the server.
			sql = "INSERT INTO account_yearly_is (yyyy, ocode, account_code, amt, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendN(valList, _dtRow[PKEY1]);
			m_db.InsertAppendN(valList, _dtRow[PKEY2]);
			m_db.InsertAppendA(valList, _dtRow[PKEY3]);
			m_db.InsertAppendN(valList, _dtRow["amt"]);
			m_db.InsertAppendN(valList, "NOW()");
			m_db.InsertAppendN(valList, _dtRow["data_creator"]);
			m_db.InsertAppendN(valList, _dtRow["data_updater"]);
            
            valList.Append(")");
			sql += valList.ToString();

			if (m_db.ExecuteNonQuery(sql) <= 0) 
			{
				return false;
			}

			// 생성/수정일을 화면에 표시하기 위해.
			DateTime now = DateTime.Now;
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
			if (_dtRow.RowState == DataRowState.Modified)
			{
				// The code from before the edit is kept in keyValue. It serves both as the WHERE
				// key and, after the update, to see whether the code moved.
				keyValue = _dtRow[KeyField3, DataRowVersion.Original].ToString();
			}
			else
			{
				keyValue = _dtRow[KeyField3].ToString();
			}

			string sql;
			// update data
			StringBuilder updateValue = new StringBuilder();
			sql = "UPDATE account_yearly_is SET "; //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, PKEY3);
			m_db.UpdateAppendN(updateValue, _dtRow, "amt");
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

			// AcceptChanges has already run, so the row now holds the new code and keyValue still
			// holds the old one. For example, moving a row from 45100 to 46000 deletes the
			// salecost rows for 45100 in that yyyy and ocode, while moving from 46000 to 45100
			// deletes nothing. The result of this delete is not checked.
			if (keyValue != _dtRow[KeyField3].ToString())
			{
				// 본사영업손익 판매관리비(g190, 76A) 계정은 비용불인식 항목(g191, 76A1)이 있습니다. 
				if (keyValue == "45100" || keyValue == "45500")
				{
					// 변경된 account_code에 대한 비용불인식 항목은 지운다.
					m_db.ExecuteNonQuery("DELETE FROM account_yearly_salecost WHERE yyyy={0} AND ocode={1} AND account_code='{2}'",
						_dtRow[KeyField], _dtRow[KeyField2], keyValue);
				}
			}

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

			// 본사영업손익 판매관리비(g190, 76A) 계정은 비용불인식 항목(g191, 76A1)이 있습니다. 
			if (_pkey3 == "45100" || _pkey3 == "45500")
			{
				// 지워진 account_code에 대한 비용불인식 항목은 지운다.
				m_db.ExecuteNonQuery("DELETE FROM account_yearly_salecost WHERE yyyy='{0}' AND ocode='{1}' AND account_code='{2}'",
					m_db.AddSlashes(_pkey1), m_db.AddSlashes(_pkey2), m_db.AddSlashes(_pkey3));
			}

			return true;
		}

		/// <summary>
		/// Returns the affected row count. It leaves account_yearly_salecost untouched.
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
			if (!IsValidCaseRequired(Properties.Resources.Str06640, PKEY1, _dtRow)) //년 월 
			{
				return false;
			}
			if (!IsValidCaseRequired(Properties.Resources.Str01333, PKEY2, _dtRow)) //본 부 코 드
			{
				return false;
			}
			if (!IsValidCaseRequired(Properties.Resources.Str00742, PKEY3, _dtRow)) //계 정 코 드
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
			// Returns true without calling the base check or looking for dependent rows.
			return true;
		}

		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dr = base.GetNewRow(_dtTable);
			return dr;
		}
	}
}
