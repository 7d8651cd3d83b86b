/*
 * Manages the product_unit code table, whose rows pair a numeric code with a unit name. Form edits
 * go through InsertRow, UpdateRow and DeleteRow. Each first runs the validation chain (required
 * name, length limits, unique name, code range 1 to 9999) unless told it already passed. Code 0 is
 * treated as a built-in row that can be neither edited nor deleted. The static UnitAdd adds a unit
 * by name through the global database, and GetFillComboBoxData describes the combo-box list.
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
	/// <summary>
	/// 상점용 코드 테이블
	/// </summary>
	internal class ProductUnitTable : TableBase
	{
		private const string TABLE_NAME = "product_unit";
		private const string CODE_FIELD = "code";
		private const int CODE_MIN = 1;
		private const int CODE_MAX = 9999;


		public ProductUnitTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
		{
		}

		//// 입고중 단위가 없는 경우 단위 추가
		public static bool UnitAdd(string sUnit)
		{
			// Only the empty string is rejected here. A name that already exists also returns
			// false, so true means an insert statement was issued for a new unit.
			if (sUnit == string.Empty)
				return false;

			// The same escaped text is used for both the lookup and the insert, so the search
			// compares against exactly what would be stored.
			string sEscUnit = EscapeSql(sUnit);
			string sSql = " SELECT code, name FROM product_unit where name = '" + sEscUnit + "'";
			if (GVar.Db.GetDataTable(sSql, true, false).Rows.Count == 0)
			{
				// The code comes from GetNextSeq on the code column instead of GetNewCode, and no
				// CODE_MAX limit is passed on this path.
				int iSeq = GVar.Db.GetNextSeq(TABLE_NAME, CODE_FIELD);

				sSql = " INSERT INTO product_unit ( code, name, data_created) VALUES (";
				sSql += iSeq.ToString() + ", '" + sEscUnit + "', NOW() )";
				GVar.Db.ExecuteNonQuery(sSql);

				return true;
			}
			return false;
		}

		private static string EscapeSql(string _value)
		{
			if (_value == null) return string.Empty;
			// Backslashes and single quotes are each doubled, so a'b\c becomes a''b\\c inside the
			// quoted literal.
			return _value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// 자료추가
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
			}

			//code
			int iCode = this.GetNewCode(_dtRow, CODE_MAX);
			if (iCode <= 0) return false;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();
			string sSql = string.Format("INSERT INTO {0} (code, name, remarks, use_stop_yn, data_created, data_creator, data_updater) VALUES (", base.TableName);
			m_db.InsertAppendN(builder, iCode);
			m_db.InsertAppendA(builder, _dtRow["name"]);
			m_db.InsertAppendA(builder, _dtRow["remarks"]);
			m_db.InsertAppendN(builder, _dtRow["use_stop_yn"]);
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

			return true;
		}

		/// <summary>
		/// 자료변경
		/// </summary>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
			}

			StringBuilder builder = new StringBuilder();
			string sSql = string.Format("UPDATE {0} SET ", base.TableName);
			m_db.UpdateAppendA(builder, _dtRow, "name");
			m_db.UpdateAppendA(builder, _dtRow, "remarks");
			m_db.UpdateAppendN(builder, _dtRow, "use_stop_yn");
			m_db.UpdateAppendN(builder, _dtRow, "data_updater");
			builder.AppendFormat(" WHERE {0}={1}", base.KeyField, _dtRow[KeyField]);
			sSql += builder.ToString();

			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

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

			// 명칭
			if (this.IsValidCaseRequired(Properties.Resources.Str03923, "name", _dtRow) == false)
				return false;

			// 단위 명칭 50자 체크
			if (this.IsValidCaseMaxLength(Properties.Resources.Str03923, "name", _dtRow, 50) == false)
			{
				return false;
			}

			//// 설명 100 글자 체크
			if (this.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100) == false)
			{
				return false;
			}

			// 단위 중복체크
			if (this.IsValidCaseUniq(Properties.Resources.Str03923, "name", _dtRow, false, true, _saveMode) == false)
			{
				return false;
			}


			// Code checks apply only to new rows that already carry a code. A row left as DBNull
			// gets its code from GetNewCode in InsertRow. For example, code 12000 fails the 1 to
			// 9999 range check.
			if (_saveMode == SaveMode.ADDNEW)
			{
				// 코드 값이 null이 아니면
				if (_dtRow[KeyField] != DBNull.Value)
				{
					// 범위체크
					if (this.IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX) == false) return false;
					// 코드 중복
					if (this.IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode) == false) return false;
				}
			}
			else if (_saveMode == SaveMode.EDIT)
			{
				// As in the vehicle table, the key's text form is compared with "0", so it
				// matches whether the key is held as a string or an integer.
				if (_dtRow[KeyField].ToString().Equals("0"))
				{
					// This method only returns false, so the three Last* fields carry the error
					// kind, message and field to the caller.
					this.LastInvalidErrCode = TableBase.InvalidErrorType.SYSTEM_DATA;
					this.LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
					this.LastInvalidErrField = KeyField;
					return false;
				}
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
			if (base.IsValidDelete(_code) == false)
			{
				return false;
			}

			// Code 0 is blocked on delete as it is on edit. Here the message is shown at once and
			// DeleteRow runs no DELETE.
			if (_code == "0")
			{
				MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
				return false;
			}

			return true;
		}


		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dtRow = base.GetNewRow(_dtTable);

			return dtRow;
		}

		/// <summary>
		/// 콤보박스용 목록
		/// </summary>
		public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
		{
			FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
			data.TableName = TABLE_NAME;
			data.ValueField = CODE_FIELD;
			data.DisplayField = "name";
			// The display text is built in SQL as [code] name, so code 3 named box shows as [3]
			// box. DisplayField points at this alias.
			data.SqlSelect = "CONCAT('[', code, '] ', name) AS name";
			data.SqlOrderBy = CODE_FIELD;
			return data;
		}
	}
}
