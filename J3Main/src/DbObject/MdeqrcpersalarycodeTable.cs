/*
 * Reads and writes rows of medical_device_price_list keyed by rcpersalarycode, using static
 * methods that take the Database as a parameter. Text key values are passed through EscapeSql
 * before they are placed in quoted SQL literals.
 */
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
	class MdeqrcpersalarycodeTable
	{
		#region FIELD

		private static string TABLE_NAME = "medical_device_price_list";

		#endregion

		#region INSERT

		public static bool InsertRow(Database _db, DataRow _dr)		// New
		{
			StringBuilder sbParam = new StringBuilder();
			string sql = string.Empty;

			sql = string.Format("INSERT INTO {0} (", TABLE_NAME);
			sql += "rcpersalarycode, adtstadd, mxcprc";
			sql += " ) VALUES (";

			_db.InsertAppendA(sbParam, _dr["rcpersalarycode"]);         		//의료코드
			_db.InsertAppendA(sbParam, _dr["adtstadd"]);
			_db.InsertAppendA(sbParam, _dr["mxcprc"]);

			sbParam.Append(")");
			sql += sbParam.ToString();

			if (_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			return true;
		}

		#endregion

		#region UPDATE

		/// <summary>
		/// DB row 업데이트(수정)
		/// </summary>
		/// <param name="_db">DB 객체</param>
		/// <param name="_dr">데이터 열</param>
		/// <returns>업데이트 성공/실패 여부</returns>
		public static bool UpdateRow(Database _db, DataRow _dr)
		{
			StringBuilder sbParam = new StringBuilder();
			string sql = string.Empty;

			sql = string.Format("UPDATE {0} SET ", TABLE_NAME);
			// A column whose value prints as an empty string is left out, so its stored value is
			// kept. DBNull also prints as "", so null values are skipped as well.
			if (!_dr["adtstadd"].ToString().Equals(""))
			{
				_db.UpdateAppendA(sbParam, "adtstadd", _dr["adtstadd"]);
			}
			if (!_dr["mxcprc"].ToString().Equals(""))
			{
				_db.UpdateAppendA(sbParam, "mxcprc", _dr["mxcprc"]);
			}
			if (!_dr["beforeadtstadd"].ToString().Equals(""))
			{
				_db.UpdateAppendA(sbParam, "beforeadtstadd", _dr["beforeadtstadd"]);
			}
			if (!_dr["beforemxcprc"].ToString().Equals(""))
			{
				_db.UpdateAppendA(sbParam, "beforemxcprc", _dr["beforemxcprc"]);
			}
			sbParam.AppendFormat(" WHERE rcpersalarycode = '{0}'", EscapeSql(_dr["rcpersalarycode"].ToString()));			//의료코드 조건으로 수정
			sql += sbParam.ToString();

			if (_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Delete

		public static bool DBDelete(Database _db, string _rcpersalarycode)
		{
			string sql = string.Empty;

			sql = "DELETE FROM " + TABLE_NAME;
			sql += " WHERE";
			sql = sql + " rcpersalarycode = '" + EscapeSql(_rcpersalarycode) + "'";

			// The silent execute is used, and zero affected rows, for example when the code does
			// not exist, returns false.
			if (_db.ExecuteNonQuerySilent(sql) <= 0)
			{
				return false;
			}

			return true;
		}

		private static string EscapeSql(string _value)
		{
			// Doubles each backslash and each single quote, so O'Neil becomes O''Neil and a\b
			// becomes a\\b, keeping the value inside the quoted literal.
			return (_value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
		}

		#endregion

		#region SELECT

		/// <summary>
		/// The default "-1" queries for the code '-1'. Only a null table counts as failure, so an
		/// empty result still returns true.
		/// </summary>
		public static bool LoadDataTable(Database _db, out DataTable dataTable, string _code = "-1")
		{
			dataTable = _db.GetDataTable(GetSelectQuery(_code), true, false);

			if (dataTable == null)
			{
				return false;
			}

			return true;
		}

		private static string GetSelectQuery(string _code)
		{
			string sql = string.Empty;

			sql += string.Empty
					+ " select"
					+ " a.* "
					+ " from "
					+ TABLE_NAME + " as a ";

			sql += string.Format(" WHERE a.rcpersalarycode = '{0}'", EscapeSql(_code));

			return sql;
		}

		public static DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow row = _dtTable.NewRow();

			// Boolean is in this list too, so flag columns also get 0. Columns of types that are
			// in neither list keep the default value from NewRow.
			Type[] numericTypes = new Type[] { typeof(Int64), typeof(Int32), typeof(Int16), typeof(SByte), typeof(Boolean), typeof(Double), typeof(Byte) };
			Type stringType = typeof(String);
			foreach (DataColumn col in _dtTable.Columns)
			{
				if (numericTypes.Contains(col.DataType))
				{
					row[col.ColumnName] = 0;
				}
				else if (col.DataType == stringType)
				{
					row[col.ColumnName] = string.Empty;
				}
			}

			// The key is set back to DBNull after the loop, because the loop has just set it to 0
			// or an empty string; the caller must supply the code before saving.
			row["rcpersalarycode"] = DBNull.Value;

			// The new row is already added to _dtTable when it is returned, so a caller that
			// abandons it must remove it.
			_dtTable.Rows.Add(row);

			return row;
		}

		#endregion
	}
}
