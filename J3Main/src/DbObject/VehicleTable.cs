/*
 * Maintains the vehicle table, where each row has a numeric code, a vehicle type, a number, a
 * distance and a hidden flag. InsertRow, UpdateRow and DeleteRow build SQL from a DataRow after
 * running IsValidInput or IsValidDelete. Code 0 is kept as a fixed row that cannot be edited or
 * deleted. GetName looks up a vehicle's number by code, and the nested DataFind class plugs that
 * lookup and VehicleFindWindow into the shared find-box interface.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
	internal class VehicleTable : TableBase
    {
		private const string TABLE_NAME = "vehicle";
		private const string CODE_FIELD = "code";
		private const int CODE_MIN = 1;
		private const int CODE_MAX = 9999;

		public VehicleTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
		{
		}

		/// <summary>
		/// 자료추가
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
			}

			//code
			int iCode = this.GetNewCode(_dtRow, CODE_MAX);
			if (iCode <= 0) return false;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();
			// The stored code comes from iCode, not from the row, and it is not copied back into
			// the row afterwards.
			string sSql = string.Format("INSERT INTO {0} (code, vehicle_type, number, distance, hidden) VALUES (", base.TableName);
			m_db.InsertAppendN(builder, iCode);
			m_db.InsertAppendA(builder, _dtRow["vehicle_type"]);
			m_db.InsertAppendA(builder, _dtRow["number"]);
			m_db.InsertAppendN(builder, _dtRow["distance"]);
			m_db.InsertAppendA(builder, _dtRow["hidden"]);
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
				if (this.IsValidInput(SaveMode.EDIT, _dtRow) == false) return false;
			}

			StringBuilder builder = new StringBuilder();
			string sSql = string.Format("UPDATE {0} SET ", base.TableName);
			m_db.UpdateAppendA(builder, _dtRow, "vehicle_type");
			m_db.UpdateAppendA(builder, _dtRow, "number");
			m_db.UpdateAppendN(builder, _dtRow, "distance");
			m_db.UpdateAppendN(builder, _dtRow, "hidden");

			// The row's code selects the record, and only the four data columns are rewritten.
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

			// Success also shows a message, so the user sees one both when the delete fails and
			// when it succeeds.
			MessageBox.Show("삭제되었습니다.");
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

			// 차량번호
			if (base.IsValidCaseRequired(Properties.Resources.Str00273, "number", _dtRow) == false) return false;
			// 차량종류 50자 체크
			if (this.IsValidCaseMaxLength(Properties.Resources.Str00273, "vehicle_type", _dtRow, 50) == false)
			{
				return false;
			}
			// 100 글자 체크
			if (this.IsValidCaseMaxLength(Properties.Resources.Str00126, "number", _dtRow, 100) == false)
			{
				return false;
			}
			// 중복체크
			if (this.IsValidCaseUniq(Properties.Resources.Str00273, "number", _dtRow, false, true, _saveMode) == false)
			{
				return false;
			}
			// By this point the number is known to be present, at most 100 characters and unique,
			// and vehicle_type is at most 50 characters. A new row that carries a code must then
			// lie in 1 to 9999 and be unused, so 0 or 10000 is refused.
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
				// This compares the key's text form against "0", so it matches whether the key
				// column holds a string or an integer.
				if (Convert.ToString(_dtRow[KeyField]) == "0")
				{
					// The error is left in the Last* fields for the caller to report, since this
					// method shows no message itself.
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

		public static string GetName(string _code, Database _db)
		{
			// A quote in the code is doubled by EscapeSql before the code is placed between quotes
			// as text.
			string sSql = string.Format("select number from {0} where code = '{1}'", TABLE_NAME, EscapeSql(_code));
			return _db.ExecuteScalar(sSql);
		}

		private static string EscapeSql(string _value)
		{
			if (_value == null) return string.Empty;
			return _value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// 콤보박스용 목록
		/// </summary>
		public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _officeCode)
		{
			FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
			data.DisplayField = "number";
			data.ValueField = CODE_FIELD;

			// Only rows with hidden = 0 are listed, shown as [code] number and ordered by code.
			// For example, code 7 with number 12A appears as [7] 12A.
			string sSql = " SELECT s.code, CONCAT('[', s.code, '] ', s.number) as number FROM vehicle AS s";
			sSql += " WHERE s.hidden = 0 ";
			sSql += " ORDER BY s.code";

			data.FullSql = sSql;

			return data;
		}


		/// <summary>
		/// Lets a generic find box search vehicles. It supplies the window and its default
		/// parameters, pulls the code and number out of the chosen row, and turns a typed code back
		/// into a number through GetName.
		/// </summary>
		internal class DataFind : IFindBox
		{
			public System.Windows.Window GetFindWindow(object _parms)
			{
				return new VehicleFindWindow(_parms);
			}

			public FindWindowParamsBase GetFindParams()
			{
				return new VehicleFindWindow.Params("");
			}

			public void SetFindedData(out string _code, out string _number, DataRow _dtRow)
			{
				_code = _dtRow[CODE_FIELD].ToString();
				_number = _dtRow["number"].ToString();
			}

			public string GetNameByCode(string _code, MjLib.DB.Database _db)
			{
				return VehicleTable.GetName(_code, _db);
			}

		}
	}
}
