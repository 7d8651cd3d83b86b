/*
 * Saves, changes and deletes rows of bankbook_transfer by building SQL text from a DataRow and
 * running it through the shared Database object. Insert and update first run the validation chain
 * unless told it already passed, and report failure when the statement affects no row. After an
 * insert, the generated key and local timestamps are written back into the row, which is then
 * marked unchanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
	internal class BankbookTransferTable : TableBase
	{
		private const string TABLE_NAME = "bankbook_transfer";
		private const string CODE_FIELD = "nidx";

		public BankbookTransferTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
		{
		}

		/// <summary>
		/// 자료추가
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			// Passing true skips validation, so a caller that does this must already have checked
			// the row in ADDNEW mode.
			if (_isCheckedValidity == false)
			{
				if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
			}

			string sSql = string.Empty;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();

			// The twelve columns listed here are matched by the twelve append calls below, in the
			// same order. nidx is left out because its value is read back from the database after
			// the insert.
			sSql = "INSERT INTO bankbook_transfer (ocode, dealdate, ccode, brief, arrear_baln, account_baln, arrear_account_baln, approval_amt, state, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendN(builder, _dtRow["ocode"]);
			m_db.InsertAppendD(builder, _dtRow["dealdate"]);
			m_db.InsertAppendN(builder, _dtRow["ccode"]);
			m_db.InsertAppendA(builder, _dtRow["brief"]);
			// Only the three balance columns are converted to double before they are appended.
			// approval_amt goes in as held, and for a fresh row from GetNewRow that is DBNull.
			m_db.InsertAppendN(builder, GMod.ConvertDbToDouble(_dtRow["arrear_baln"]));
			m_db.InsertAppendN(builder, GMod.ConvertDbToDouble(_dtRow["account_baln"]));
			m_db.InsertAppendN(builder, GMod.ConvertDbToDouble(_dtRow["arrear_account_baln"]));
			m_db.InsertAppendN(builder, _dtRow["approval_amt"]);
			m_db.InsertAppendN(builder, _dtRow["state"]);
			m_db.InsertAppendN(builder, "NOW()");
			m_db.InsertAppendN(builder, _dtRow["data_creator"]);
			m_db.InsertAppendN(builder, _dtRow["data_updater"]);
			builder.Append(")");

			sSql += builder.ToString();

			// INSERT INTO 테이블 실행
			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			// The new key is stored in the row so that a later UpdateRow built from this row
			// targets the record just created.
			int nIdx = m_db.GetLastInsertID();
			_dtRow[KeyField] = nIdx;

			// Both timestamps come from the local clock, not from the stored NOW() value. A single
			// value fills both, so a new row shows created equal to updated.
			DateTime crt = DateTime.Now;
			_dtRow["data_created"] = crt;
			_dtRow["data_updated"] = crt;
			_dtRow.AcceptChanges();

			return true;
		}

		/// <summary>
		/// 자료변경
		/// </summary>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
			}

			string sSql = string.Empty;

			StringBuilder builder = new StringBuilder();
			sSql = "UPDATE bankbook_transfer SET ";
			m_db.UpdateAppendN(builder, _dtRow, "ocode");
			m_db.UpdateAppendD(builder, _dtRow, "dealdate");
			m_db.UpdateAppendN(builder, _dtRow, "ccode");
			m_db.UpdateAppendA(builder, _dtRow, "brief");
			m_db.UpdateAppendN(builder, _dtRow, "arrear_baln");
			m_db.UpdateAppendN(builder, _dtRow, "account_baln");
			m_db.UpdateAppendN(builder, _dtRow, "arrear_account_baln");
			m_db.UpdateAppendN(builder, _dtRow, "approval_amt");
			m_db.UpdateAppendN(builder, _dtRow, "state");
			m_db.UpdateAppendN(builder, _dtRow, "data_updater");
			// The WHERE clause uses the row's own nidx, so the row must hold a key set by
			// InsertRow or loaded from the table. The update leaves data_created and data_creator
			// untouched.
			builder.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

			sSql += builder.ToString();

			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			return true;
		}

		/// <summary>
		/// 자료삭제
		/// </summary>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (this.IsValidDelete(_code) == false)
				{
					return false;
				}
			}

			// DELETE FROM table
			if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
		}

		/// <summary>
		/// 자료가 유효한지 검사
		/// </summary>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			// Base Check
			if (base.IsValidInput(_saveMode, _dtRow) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 자료가 삭제 유효한지 검사한다.
		/// </summary>
		/// <param name="_code"></param>
		/// <returns></returns>
		public override bool IsValidDelete(string _code)
		{
			return true;
		}


		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dtRow = base.GetNewRow(_dtTable);
			dtRow["approval_amt"] = DBNull.Value;
			return dtRow;
		}

	}
}
