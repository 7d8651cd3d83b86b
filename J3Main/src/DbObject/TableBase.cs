// TableBase: the base of the DbObject table classes (one class a table), written from its callers.
// It holds the database, the table name and its key fields (with whether each is numbered by the
// database), the last validation error, the default row operations the table classes build on,
// the validation helpers they call and the find-window helpers the screens call.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
	public delegate bool IsValidHandler(string _value);

	public class TableBase
	{
		public enum InvalidErrorType
		{
			NONE,
			SYSTEM_DATA,
			BUSINESS_RULE_ERR,
			NOT_MODIFIED,
			FORMAT_ERROR,
			OVER_RANGE,
			REQUIRED,
			MAX_LENGTH,
			DUPLICATED,
			FOREIGN_KEY,
		}

		public enum MoveRowDirection
		{
			UP,
			DOWN,
			DIRECT,
		}

		protected Database m_db;

		public string TableName { get; set; }
		public string KeyField { get; protected set; }
		public string KeyField2 { get; protected set; }
		public string KeyField3 { get; protected set; }

		protected bool m_isKeyAutoInc;
		protected bool m_isKey2AutoInc;
		protected bool m_isKey3AutoInc;

		public InvalidErrorType LastInvalidErrCode { get; set; }
		public string LastInvalidErrMessage { get; set; }
		public string LastInvalidErrField { get; set; }

		/// <summary>
		/// IsValidInput이 검사하지 않을 필드들 (화면이 정한다)
		/// </summary>
		public string[] SkipValidations { get; set; }

		public TableBase()
		{
			TableName = KeyField = KeyField2 = KeyField3 = string.Empty;
			ClearInvalid();
		}

		public TableBase(Database _db) : this()
		{
			m_db = _db;
		}

		public TableBase(Database _db, string _tableName, string _code1Field, bool pKeyAutoInc = false,
			string _code2Field = "", bool bCode2AutoInc = false, string _code3Field = "", bool bCode3AutoInc = false) : this(_db)
		{
			TableName = _tableName;
			KeyField = _code1Field;
			KeyField2 = _code2Field;
			KeyField3 = _code3Field;
			m_isKeyAutoInc = pKeyAutoInc;
			m_isKey2AutoInc = bCode2AutoInc;
			m_isKey3AutoInc = bCode3AutoInc;
		}

		#region 행 만들기
		/// <summary>
		/// 새 Row를 만들어 테이블 끝에 추가한다.
		/// </summary>
		public virtual DataRow GetNewRow(DataTable _dtTable)
		{
			return GetNewRow(_dtTable, -1);
		}

		/// <summary>
		/// 새 Row를 만들어 _insertPos 위치(범위 밖이면 끝)에 추가한다. Besides the key, number columns start at
		/// 0, true/false columns at false and text columns empty, as the screens read them (a new line's seq is 0, its pcode 0); the table classes and
		/// screens set back to NULL the fields a new line leaves open (SaleDetTable's tax fields, the slip
		/// screens' quantities and prices). Where the DataTable's primary key ends in a number column (seq alone, or
		/// midx and seq, whose midx the screen copies from the neighbour afterwards) and another unsaved line already
		/// holds 0 there (행삽입 above the trailing entry line), the new line takes one below the smallest: unsaved
		/// lines keep keys below 1, the save numbers them anew, and the screens' DeleteDetail drops a key below 0 locally.
		/// </summary>
		public virtual DataRow GetNewRow(DataTable _dtTable, int _insertPos)
		{
			DataRow dtRow = _dtTable.NewRow();
			foreach (DataColumn column in _dtTable.Columns)
			{
				if (column.AutoIncrement || column.ReadOnly || column.Expression.Length > 0 || column.ColumnName == KeyField) continue;
				if (column.DataType == typeof(string))
					dtRow[column] = string.Empty;
				else if (column.DataType == typeof(bool))
					dtRow[column] = false;
				else if (column.DataType.IsPrimitive && column.DataType != typeof(char) || column.DataType == typeof(decimal))
					dtRow[column] = Convert.ChangeType(0, column.DataType);
			}
			DataColumn[] pk = _dtTable.PrimaryKey;
			DataColumn seq = pk.Length == 0 ? null : pk[pk.Length - 1];
			if (seq != null && seq.DataType != typeof(string) && seq.DataType != typeof(bool) && dtRow[seq] != DBNull.Value && _dtTable.Select("[" + seq.ColumnName + "] = " + dtRow[seq]).Length > 0)
				dtRow[seq] = Convert.ChangeType(GetKeyBelowAll(_dtTable, seq.ColumnName), seq.DataType);
			if (_insertPos < 0 || _insertPos >= _dtTable.Rows.Count)
				_dtTable.Rows.Add(dtRow);
			else
				_dtTable.Rows.InsertAt(dtRow, _insertPos);
			return dtRow;
		}

		/// <summary>
		/// 저장되지 않은 행의 번호 키: _column의 가장 작은 값과 0보다 하나 작은 값 (행이 하나 이상 있을 때)
		/// </summary>
		public static long GetKeyBelowAll(DataTable _dtTable, string _column)
		{
			return Math.Min(0L, Convert.ToInt64(_dtTable.Compute("MIN([" + _column + "])", string.Empty))) - 1;
		}
		#endregion

		#region 저장 / 삭제 (테이블 클래스가 재정의)
		/// <summary>
		/// Row의 값 중 테이블에 있는 컬럼을 INSERT 한다. DB가 번호를 매기는 키는 넣은 뒤 Row에 돌려준다.
		/// </summary>
		public virtual bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

			List<string> fields = new List<string>();
			List<DbParameter> parms = new List<DbParameter>();
			foreach (DataColumn col in TableColumns(_dtRow))
			{
				if (_dtRow[col.ColumnName] == DBNull.Value && IsAutoIncField(col.ColumnName)) continue;
				fields.Add("`" + col.ColumnName + "`");
				parms.Add(m_db.CreateDbParameter("@p" + parms.Count, _dtRow[col.ColumnName]));
			}

			string[] names = new string[parms.Count];
			for (int i = 0; i < names.Length; i++) names[i] = parms[i].ParameterName;
			string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", TableName, string.Join(", ", fields), string.Join(", ", names));
			if (m_db.ExecuteNonQuery(sql, parms.ToArray()) <= 0) return false;

			foreach (string field in new string[] { KeyField, KeyField2, KeyField3 })
			{
				if (IsAutoIncField(field) && _dtRow.Table.Columns.Contains(field) && _dtRow[field] == DBNull.Value)
					_dtRow[field] = m_db.GetLastInsertID();
			}
			return true;
		}

		public virtual bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
		{
			return InsertRow(_dtRow, _isCheckedValidity);
		}

		public virtual bool InsertTable(DataTable _dtTable, object _parm, bool _isCheckedValidity = false)
		{
			foreach (DataRow dtRow in _dtTable.Rows)
			{
				if (dtRow.RowState == DataRowState.Deleted) continue;
				if (!InsertRow(dtRow, _parm, _isCheckedValidity)) return false;
			}
			return true;
		}

		/// <summary>
		/// Row의 값 중 테이블에 있는 키 외 컬럼을 키 조건으로 UPDATE 한다.
		/// </summary>
		public virtual bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

			List<string> sets = new List<string>();
			List<DbParameter> parms = new List<DbParameter>();
			List<string> keys = new List<string>();
			foreach (DataColumn col in TableColumns(_dtRow))
			{
				if (IsKeyField(col.ColumnName)) continue;
				sets.Add(string.Format("`{0}` = @p{1}", col.ColumnName, parms.Count));
				parms.Add(m_db.CreateDbParameter("@p" + parms.Count, _dtRow[col.ColumnName]));
			}
			foreach (string field in new string[] { KeyField, KeyField2, KeyField3 })
			{
				if (string.IsNullOrEmpty(field)) continue;
				keys.Add(string.Format("`{0}` = @p{1}", field, parms.Count));
				parms.Add(m_db.CreateDbParameter("@p" + parms.Count, _dtRow[field]));
			}
			if (sets.Count == 0 || keys.Count == 0) return false;

			string sql = string.Format("UPDATE {0} SET {1} WHERE {2}", TableName, string.Join(", ", sets), string.Join(" AND ", keys));
			return m_db.ExecuteNonQuery(sql, parms.ToArray()) > 0;
		}

		public virtual bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
		{
			return UpdateRow(_dtRow, _isCheckedValidity);
		}

		public virtual bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_code)) return false;
			return m_db.ExecuteDeleteN(TableName, KeyField, _code) > 0;
		}

		public virtual bool DeleteRow(string _code1, string _code2, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_code1, _code2)) return false;
			return m_db.ExecuteDeleteN(TableName, KeyField, _code1, KeyField2, _code2) > 0;
		}

		public virtual bool DeleteRow(string _code1, string _code2, string _code3, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_code1, _code2, _code3)) return false;
			return m_db.ExecuteDeleteN(TableName, KeyField, _code1, KeyField2, _code2, KeyField3, _code3) > 0;
		}
		#endregion

		#region 유효성 검사
		/// <summary>
		/// 공통 검사: 수정할 Row에는 키 값이 있어야 한다. 테이블 클래스는 이 위에 자기 규칙을 더한다.
		/// </summary>
		public virtual bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			ClearInvalid();
			if (_saveMode != SaveMode.EDIT) return true;

			foreach (string field in new string[] { KeyField, KeyField2, KeyField3 })
			{
				if (string.IsNullOrEmpty(field) || !_dtRow.Table.Columns.Contains(field)) continue;
				if (IsEmptyValue(_dtRow[field]))
					return SetInvalid(InvalidErrorType.SYSTEM_DATA, field, field);
			}
			return true;
		}

		/// <summary>
		/// 공통 검사: 삭제할 키 값이 있어야 한다.
		/// </summary>
		public virtual bool IsValidDelete(string _code)
		{
			ClearInvalid();
			if (string.IsNullOrEmpty(_code))
				return SetInvalid(InvalidErrorType.SYSTEM_DATA, KeyField, KeyField);
			return true;
		}

		public virtual bool IsValidDelete(string _code1, string _code2)
		{
			if (!IsValidDelete(_code1)) return false;
			if (string.IsNullOrEmpty(_code2))
				return SetInvalid(InvalidErrorType.SYSTEM_DATA, KeyField2, KeyField2);
			return true;
		}

		public virtual bool IsValidDelete(string _code1, string _code2, string _code3)
		{
			if (!IsValidDelete(_code1, _code2)) return false;
			if (string.IsNullOrEmpty(_code3))
				return SetInvalid(InvalidErrorType.SYSTEM_DATA, KeyField3, KeyField3);
			return true;
		}

		/// <summary>
		/// 필수 입력: 값이 없으면 실패 (메시지는 항목명)
		/// </summary>
		private static readonly string[] ChosenCodeFields = { "ccode", "pcode", "ocode", "scode", "ccode_in", "pcode_in", "ocode_in", "scode_in" };

		protected bool IsValidCaseRequired(string _caption, string _field, DataRow _dtRow)
		{
			// The customer, product, office and storehouse codes start at 0 in a new row (GetNewRow) for the user
			// to choose: there 0 is no code chosen. Other codes (category, department, rack) have a real row 0.
			object value = _dtRow[_field];
			if (IsEmptyValue(value) || (Array.IndexOf(ChosenCodeFields, _field) >= 0 && !(value is string) && Convert.ToString(value) == "0"))
				return SetInvalid(InvalidErrorType.REQUIRED, _field, _caption);
			return true;
		}

		/// <summary>
		/// 최대 길이(글자 수) 검사
		/// </summary>
		public bool IsValidCaseMaxLength(string _caption, string _field, DataRow _dtRow, int _maxLength)
		{
			if (Convert.ToString(_dtRow[_field]).Length > _maxLength)
				return SetInvalid(InvalidErrorType.MAX_LENGTH, _field, _caption + " (" + _maxLength + ")");
			return true;
		}

		/// <summary>
		/// 값의 범위 검사 (값이 없으면 통과)
		/// </summary>
		protected bool IsValidCaseRange(string _caption, string _field, DataRow _dtRow, double _min, double _max)
		{
			if (IsEmptyValue(_dtRow[_field])) return true;

			double value;
			object raw = _dtRow[_field];
			if (raw is bool) raw = (bool)raw ? 1 : 0;
			if (!double.TryParse(Convert.ToString(raw), out value) || value < _min || value > _max)
				return SetInvalid(InvalidErrorType.OVER_RANGE, _field, string.Format("{0} ({1} ~ {2})", _caption, _min, _max));
			return true;
		}

		/// <summary>
		/// 형식 검사 (_isAllowEmpty: 값이 없으면 통과; 생략하면 통과, CustomerContactTable/ProjectTable의 이메일처럼)
		/// </summary>
		protected bool IsValidFormat(IsValidHandler _validator, string _caption, string _field, DataRow _dtRow, bool _isAllowEmpty = true)
		{
			string value = Convert.ToString(_dtRow[_field]);
			if (_isAllowEmpty && value.Trim() == string.Empty) return true;
			if (!_validator(value))
				return SetInvalid(InvalidErrorType.FORMAT_ERROR, _field, _caption);
			return true;
		}

		/// <summary>
		/// 중복 검사.
		/// _isAskContinue: 중복이면 계속할지 묻고 예이면 통과, _isSkipEmpty: 값이 없으면 검사하지 않음,
		/// _saveMode EDIT: 자기 Row(키)는 제외 (모드를 주지 않으면(NONE) Row에 키가 있을 때, 곧 저장된 자료일 때 제외),
		/// _sqlWhere: 추가 조건, _isNumeric: 값을 숫자로 비교,
		/// _isExcludeHidden: 숨김(hidden) 자료는 제외.
		/// </summary>
		protected bool IsValidCaseUniq(string _caption, string _field, DataRow _dtRow, bool _isAskContinue = false, bool _isSkipEmpty = false,
			SaveMode _saveMode = SaveMode.NONE, string _sqlWhere = "", bool _isNumeric = false, bool _isExcludeHidden = false)
		{
			object value = _dtRow[_field];
			if (IsEmptyValue(value))
			{
				if (_isSkipEmpty) return true;
			}

			StringBuilder where = new StringBuilder();
			if (_isNumeric)
			{
				decimal number;
				decimal.TryParse(Convert.ToString(value), out number);
				where.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "`{0}` = {1}", _field, number);
			}
			else
				where.AppendFormat("`{0}` = '{1}'", _field, m_db.AddSlashes(Convert.ToString(value)));
			bool isSavedRow = _saveMode == SaveMode.NONE && !IsKeyField(_field) && !string.IsNullOrEmpty(KeyField)
				&& _dtRow.Table.Columns.Contains(KeyField) && !IsEmptyValue(_dtRow[KeyField]);
			if (_saveMode == SaveMode.EDIT || isSavedRow)
			{
				foreach (string key in new string[] { KeyField, KeyField2, KeyField3 })
				{
					if (string.IsNullOrEmpty(key) || key == _field) continue;
					where.AppendFormat(" AND NOT (`{0}` <=> '{1}')", key, m_db.AddSlashes(Convert.ToString(_dtRow[key])));
				}
			}
			if (!string.IsNullOrEmpty(_sqlWhere)) where.Append(" AND " + _sqlWhere);
			if (_isExcludeHidden) where.Append(" AND hidden = 0");

			if (!m_db.IsExistRow(TableName, where.ToString())) return true;

			SetInvalid(InvalidErrorType.DUPLICATED, _field, _caption + " : " + Convert.ToString(value));
			if (_isAskContinue && AskContinue(LastInvalidErrMessage, _caption))
			{
				ClearInvalid();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 삭제 전 참조 검사. _childTables: { 테이블, 필드, 항목 문구 }.
		/// 참조가 있으면 _isBlock이면 거부하고, 아니면 계속할지 묻는다.
		/// </summary>
		protected bool IsOkForeignKeyChecks(string _code, string[,] _childTables, bool _isBlock = false)
		{
			for (int i = 0; i < _childTables.GetLength(0); i++)
			{
				string where = string.Format("`{0}` = '{1}'", _childTables[i, 1], m_db.AddSlashes(_code));
				if (!ForeignKeyOk(_childTables[i, 0], where, _childTables[i, 2], _isBlock)) return false;
			}
			return true;
		}

		/// <summary>
		/// 구분값이 있는 참조 검사. _childTables: { 테이블, 구분 필드, 코드 필드, 항목 문구 }.
		/// </summary>
		protected bool IsOkForeignKeyChecks(string _type, string _code, string[,] _childTables, bool _isBlock = false)
		{
			for (int i = 0; i < _childTables.GetLength(0); i++)
			{
				string where = string.Format("`{0}` = '{1}' AND `{2}` = '{3}'", _childTables[i, 1], m_db.AddSlashes(_type), _childTables[i, 2], m_db.AddSlashes(_code));
				if (!ForeignKeyOk(_childTables[i, 0], where, _childTables[i, 3], _isBlock)) return false;
			}
			return true;
		}

		/// <summary>
		/// 세 키 참조 검사. _childTables: { 테이블, 필드1, 필드2, 필드3, 항목 문구 }.
		/// </summary>
		protected bool IsOkForeignKeyChecks(string _key1, string _key2, string _key3, string[,] _childTables, bool _isBlock = false)
		{
			for (int i = 0; i < _childTables.GetLength(0); i++)
			{
				string where = string.Format("`{0}` = '{1}' AND `{2}` = '{3}' AND `{4}` = '{5}'", _childTables[i, 1], m_db.AddSlashes(_key1),
					_childTables[i, 2], m_db.AddSlashes(_key2), _childTables[i, 3], m_db.AddSlashes(_key3));
				if (!ForeignKeyOk(_childTables[i, 0], where, _childTables[i, 4], _isBlock)) return false;
			}
			return true;
		}

		private bool ForeignKeyOk(string _table, string _where, string _caption, bool _isBlock)
		{
			if (!m_db.IsExistRow(_table, _where)) return true;

			SetInvalid(InvalidErrorType.FOREIGN_KEY, _table, _caption);
			if (_isBlock)
			{
				MsgBox.ShowInformation(_caption, TableName);
				return false;
			}
			if (AskContinue(_caption, TableName))
			{
				ClearInvalid();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 계속할지 묻는다 (예: true)
		/// </summary>
		private static bool AskContinue(string _message, string _caption)
		{
			return MsgBox.ShowYesNo(_message, _caption, false) == MessageBoxResult.Yes;
		}
		#endregion

		#region 번호 매기기
		/// <summary>
		/// 새 코드: Row에 코드가 있으면 그 값, 없으면 (최대값+1). _maxCode를 넘으면 0. Row에 기록한다.
		/// </summary>
		protected int GetNewCode(DataRow _dtRow, long _maxCode, string _sqlWhere = "")
		{
			int code;
			if (IsEmptyValue(_dtRow[KeyField]))
				code = m_db.GetNextSeq(TableName, KeyField, _sqlWhere);
			else
				int.TryParse(Convert.ToString(_dtRow[KeyField]), out code);

			if (code <= 0 || code > _maxCode)
			{
				SetInvalid(InvalidErrorType.OVER_RANGE, KeyField, KeyField + " (" + _maxCode + ")");
				return 0;
			}
			_dtRow[KeyField] = code;
			return code;
		}

		/// <summary>
		/// 상세 일련번호: Row에 자리(_seqField, 기본 KeyField2)가 정해져 있으면(중간 삽입) 그 값, 아니면 같은
		/// 묶음(_groupField, 기본 KeyField) 안의 최대값+1
		/// </summary>
		protected int GetNewDtlSeq(DataRow _dtRow, string _groupField = "", string _seqField = "")
		{
			string seqField = string.IsNullOrEmpty(_seqField) ? KeyField2 : _seqField;
			if (ToInt(_dtRow[seqField]) > 0) return ToInt(_dtRow[seqField]);

			return m_db.GetNextSeq(TableName, seqField, KeyWhere(_dtRow, string.IsNullOrEmpty(_groupField) ? KeyField : _groupField));
		}

		/// <summary>
		/// 하위 상세 일련번호(KeyField3): 같은 KeyField, KeyField2 안에서 GetNewDtlSeq와 같이
		/// </summary>
		protected int GetNewDtlSeq_Key3(DataRow _dtRow, string _seqField = "", string _sqlWhere = "", string _sqlWhere2 = "")
		{
			string seqField = string.IsNullOrEmpty(_seqField) ? KeyField3 : _seqField;
			if (IsMidInsertedRow_Key3(_dtRow)) return ToInt(_dtRow[seqField]);

			string where = KeyWhere(_dtRow, KeyField, KeyField2);
			if (!string.IsNullOrEmpty(_sqlWhere)) where += " AND " + _sqlWhere;
			if (!string.IsNullOrEmpty(_sqlWhere2)) where += " AND " + _sqlWhere2;
			return m_db.GetNextSeq(TableName, seqField, where);
		}

		protected int GetNewSubDtlSeq(DataRow _dtRow)
		{
			return GetNewDtlSeq_Key3(_dtRow);
		}

		/// <summary>
		/// 그리드 중간에 끼워 넣어 자리(KeyField2)가 이미 정해진 새 Row인지 (a new line's 0 is no position)
		/// </summary>
		protected bool IsMidInsertedRow(DataRow _dtRow)
		{
			return ToInt(_dtRow[KeyField2]) > 0;
		}

		protected bool IsMidInsertedRow_Key3(DataRow _dtRow)
		{
			return ToInt(_dtRow[KeyField3]) > 0;
		}

		/// <summary>
		/// 중간 삽입: 같은 마스터 안에서 _newSeq 이후의 KeyField2를 _step만큼 밀어 자리를 만든다.
		/// </summary>
		protected bool InsertMidRow(int _newSeq, DataRow _dtRow, int _step = 1)
		{
			string sql = string.Format("UPDATE {0} SET `{1}` = `{1}` + {2} WHERE {3} AND `{1}` >= {4} ORDER BY `{1}` DESC",
				TableName, KeyField2, _step, KeyWhere(_dtRow, KeyField), _newSeq);
			return m_db.ExecuteNonQuery(sql) >= 0;
		}

		protected bool InsertMidRow_Key3(int _newSeq, DataRow _dtRow, int _step = 1)
		{
			string sql = string.Format("UPDATE {0} SET `{1}` = `{1}` + {2} WHERE {3} AND `{1}` >= {4} ORDER BY `{1}` DESC",
				TableName, KeyField3, _step, KeyWhere(_dtRow, KeyField, KeyField2), _newSeq);
			return m_db.ExecuteNonQuery(sql) >= 0;
		}
		#endregion

		#region 조회
		/// <summary>
		/// 이 테이블의 빈 DataTable (컬럼만)
		/// </summary>
		public DataTable GetEmptyDataTable()
		{
			return m_db.GetEmptyDataTable(TableName);
		}

		/// <summary>
		/// 키로 이 테이블의 Row들을 읽는다.
		/// </summary>
		public DataTable GetDataTable(string _key1, string _key2 = null, string _key3 = null)
		{
			StringBuilder where = new StringBuilder();
			string[] fields = { KeyField, KeyField2, KeyField3 };
			string[] values = { _key1, _key2, _key3 };
			for (int i = 0; i < fields.Length; i++)
			{
				if (values[i] == null || string.IsNullOrEmpty(fields[i])) continue;
				if (where.Length > 0) where.Append(" AND ");
				where.AppendFormat("`{0}` = '{1}'", fields[i], m_db.AddSlashes(values[i]));
			}
			return m_db.GetDataTable(string.Format("SELECT * FROM {0} WHERE {1}", TableName, where), true);
		}

		/// <summary>
		/// 키로 이 테이블의 Row 하나를 읽는다 (없으면 null).
		/// </summary>
		public DataRow GetDataRow(string _key1, string _key2 = null, string _key3 = null)
		{
			DataTable table = GetDataTable(_key1, _key2, _key3);
			return (table == null || table.Rows.Count == 0) ? null : table.Rows[0];
		}
		#endregion

		#region 공용 (static)
		/// <summary>
		/// 값이 다를 때만 넣는다 (같으면 RowState를 바꾸지 않음).
		/// </summary>
		/// <returns>값을 바꿨는지</returns>
		public static bool ChangedAssign(DataRow _dtRow, string _field, object _value)
		{
			object value = _value ?? DBNull.Value;
			if (_dtRow[_field].Equals(value)) return false;
			_dtRow[_field] = value;
			return true;
		}

		/// <summary>
		/// 찾기창을 띄워 고른 Row를 돌려준다 (취소면 null).
		/// </summary>
		internal static DataRow ShowFindWindow(IFindBox _findBox, FindWindowParamsBase _params, Window _owner)
		{
			Window wnd = _findBox.GetFindWindow(_params);
			wnd.Owner = _owner;
			if (wnd.ShowDialog() != true) return null;
			return ((IFindWindow)wnd).GetResultRow();
		}

		/// <summary>
		/// 여러 건 선택 찾기창: 고른 Row들을 돌려준다 (취소면 null).
		/// </summary>
		internal static DataTable ShowMuitiFindWindow(IFindBox _findBox, FindWindowParamsBase _params, Window _owner)
		{
			_params.IsAllowMultiSelect = true;
			Window wnd = _findBox.GetFindWindow(_params);
			wnd.Owner = _owner;
			if (wnd.ShowDialog() != true) return null;
			return ((IFindWindow)wnd).GetResultTable();
		}

		/// <summary>
		/// 약식 찾기창(여러 건): _isModeless면 창을 띄워 두고 바로 돌아온다 (고른 Row들은 창이 화면에 넘긴다).
		/// </summary>
		internal static DataTable ShowMuitiFindWindow_Quick(IFindBox _findBox, FindWindowParamsBase _params, Window _owner, out bool _isCancel, bool _isModeless = false)
		{
			_params.IsAllowMultiSelect = true;
			Window wnd = _findBox.GetFindWindow(_params);
			wnd.Owner = _owner;
			_isCancel = false;
			if (_isModeless)
			{
				wnd.Show();
				return null;
			}
			_isCancel = wnd.ShowDialog() != true;
			return _isCancel ? null : ((IFindWindow)wnd).GetResultTable();
		}

		/// <summary>
		/// 지울 행: 선택한 행들, 없으면 현재 행을 선택한다 (_isSelected: 여기서 선택했는지).
		/// _isKeyCheck면 _keyField가 빈(저장 전) 행은 빼낸다. 지울 행이 없으면 false.
		/// </summary>
		public static bool SelectRowsToDelete(MjWpfControls.MjDataGrid _grid, DataTable _dtTable, out bool _isSelected, bool _isKeyCheck = false, string _keyField = "")
		{
			_isSelected = false;
			if (_grid.SelectedItems == null || _grid.SelectedItems.Count == 0)
			{
				int handle = _grid.View.FocusedRowHandle;
				if (!_grid.IsValidRowHandle(handle)) return false;
				_grid.SelectItem(handle);
				_isSelected = true;
			}

			if (_isKeyCheck)
			{
				foreach (int handle in _grid.GetSelectedRowHandles())
				{
					DataRow row = _grid.GetDataRow(handle);
					if (row != null && (row.IsNull(_keyField) || row[_keyField].ToString() == string.Empty))
						_grid.UnselectItem(handle);
				}
			}
			return _grid.SelectedItems.Count > 0;
		}

		/// <summary>
		/// 저장되지 않은(추가만 된) 빈 행들을 지운다. 끝의 입력용 빈 행은 남긴다.
		/// </summary>
		public void DeleteAllEmptyRows(DataTable _dtTable)
		{
			for (int i = _dtTable.Rows.Count - 2; i >= 0; i--)
			{
				if (_dtTable.Rows[i].RowState == DataRowState.Added)
					_dtTable.Rows.RemoveAt(i);
			}
		}

		/// <summary>
		/// 포커스가 있는 행과 선택한 행 중 저장되지 않은 빈 행을 지운다 (끝의 입력용 빈 행은 포커스가 있을 때만).
		/// </summary>
		public void DeleteSelectedEmptyRows(DataTable _dtTable, MjWpfControls.MjDataGrid _grid)
		{
			List<DataRow> rows = new List<DataRow> { _grid.GetDataRow(_grid.View.FocusedRowHandle) };
			foreach (DataRow row in _grid.GetSelectedRowHandles().Select(_grid.GetDataRow))
				if (row != _dtTable.Rows[_dtTable.Rows.Count - 1])
					rows.Add(row);
			foreach (DataRow row in rows)
				if (row != null && row.RowState == DataRowState.Added)
					_dtTable.Rows.Remove(row);
		}

		/// <summary>
		/// 선택에서 저장되지 않은 빈 행(Added)을 뺀다.
		/// </summary>
		public void UnSelectEmptyRows(DataTable _dtTable, MjWpfControls.MjDataGrid _grid)
		{
			foreach (int handle in _grid.GetSelectedRowHandles())
			{
				DataRow row = _grid.GetDataRow(handle);
				if (row != null && row.RowState == DataRowState.Added)
					_grid.UnselectItem(handle);
			}
		}

		/// <summary>
		/// 맨 끝(입력용 빈 행)을 뺀 행 중 저장되지 않은 빈 행(Added)이 있는가.
		/// </summary>
		public bool IsExistEmptyRow(DataTable _dtTable)
		{
			for (int i = 0; i < _dtTable.Rows.Count - 1; i++)
			{
				if (_dtTable.Rows[i].RowState == DataRowState.Added) return true;
			}
			return false;
		}

		/// <summary>
		/// 포커스 행 앞에 새 행을 넣을 목록 위치: 포커스 행이 자료 행이면 그 목록 위치, 아니면 -1.
		/// </summary>
		public int GetListIndexValidInsertRow(DataTable _dtTable, MjWpfControls.MjDataGrid _grid, int _focusedRowHandle)
		{
			if (!_grid.IsValidRowHandle(_focusedRowHandle)) return -1;
			int index = _grid.GetListIndexByRowHandle(_focusedRowHandle);
			return (index >= 0 && index < _dtTable.Rows.Count) ? index : -1;
		}

		/// <summary>
		/// 세 키 테이블(부속 상세)의 새 행: GetNewRow(표, 위치)와 같다.
		/// </summary>
		public virtual DataRow GetNewRow_Key3(DataTable _dtTable, int _insertPos)
		{
			return GetNewRow(_dtTable, _insertPos);
		}

		/// <summary>
		/// 선택 행을 지워도 되는가: 선택된 저장 행이 있어야 하고, 전표(_masterIndex)가 저장되어 있어야 하며,
		/// 선택된 저장 행이 모두 그 전표(KeyField)의 행이어야 한다. _scope 1은 여러 전표가 한 표에 있는
		/// 화면(SaleSaveUC2): 선택 중 그 전표의 행만 본다.
		/// </summary>
		public bool IsValidDeleteSelectedRows(MjWpfControls.MjDataGrid _grid, int _masterIndex, short _scope = 0)
		{
			if (_masterIndex <= 0) return false;
			List<DataRow> rows = _grid.GetSelectedRowHandles().Select(h => _grid.GetDataRow(h))
				.Where(r => r != null && r.RowState != DataRowState.Added && r.RowState != DataRowState.Deleted).ToList();
			if (rows.Count == 0)
			{
				MsgBox.ShowInformation(Properties.Resources.MSG_DEL_SELECT);
				return false;
			}
			foreach (DataRow row in rows)
			{
				if (!row.Table.Columns.Contains(KeyField)) continue;
				bool same = Convert.ToString(row[KeyField]) == _masterIndex.ToString();
				if (!same && _scope == 0) return false;
			}
			return true;
		}

		/// <summary>
		/// 포커스가 있는 행 앞에 빈 행을 넣고(_addNewRow(위치)) 그 행의 첫 탭 컬럼으로 간다.
		/// </summary>
		public bool InsertEmptyRow(DataTable _dtTable, MjWpfControls.MjDataGrid _grid, Func<int, DataRow> _addNewRow, MjWpfControls.MjDataGrid.IsTabStopColumnDelegate _isTabStop)
		{
			int handle = _grid.View.FocusedRowHandle;
			DataRow row = _addNewRow(_grid.IsValidRowHandle(handle) ? handle : -1);
			if (row == null) return false;

			_grid.View.FocusedRowHandle = _dtTable.Rows.IndexOf(row);
			_grid.CurrentColumn = _grid.GetFirstTabColumn(_isTabStop);
			return true;
		}

		/// <summary>
		/// 목록 위치 _listIndex에 빈 행을 넣고(_addNewRow(위치)) 그 행의 첫 탭 컬럼으로 간다 (위치는 호출한 쪽이
		/// GetListIndexValidInsertRow로 정한 것).
		/// </summary>
		public bool InsertEmptyRow(int _listIndex, MjWpfControls.MjDataGrid _grid, Func<int, DataRow> _addNewRow, MjWpfControls.MjDataGrid.IsTabStopColumnDelegate _isTabStop)
		{
			DataRow row = _addNewRow(_listIndex);
			if (row == null) return false;

			_grid.View.FocusedRowHandle = _grid.GetRowHandleByListIndex(row.Table.Rows.IndexOf(row));
			_grid.CurrentColumn = _grid.GetFirstTabColumn(_isTabStop);
			return true;
		}

		/// <summary>
		/// 값을 컬럼 형식으로 바꿀 수 있는지 (빈 값은 됨)
		/// </summary>
		public static bool IsValidDataType(DataColumn _column, object _value)
		{
			if (_value == null || _value == DBNull.Value || _value.ToString() == string.Empty) return true;
			try
			{
				Convert.ChangeType(_value, _column.DataType);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// 이미지 데이터(없으면 지움)를 Image에 보인다.
		/// </summary>
		public static void BlobToImage(byte[] _data, System.Windows.Controls.Image _image)
		{
			_image.Source = BlobToBitmap(_data);
		}

		public static void BlobToImageBrush(byte[] _data, System.Windows.Media.ImageBrush _brush)
		{
			_brush.ImageSource = BlobToBitmap(_data);
		}

		private static System.Windows.Media.Imaging.BitmapImage BlobToBitmap(byte[] _data)
		{
			if (_data == null || _data.Length == 0) return null;
			var bitmap = new System.Windows.Media.Imaging.BitmapImage();
			bitmap.BeginInit();
			bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
			bitmap.StreamSource = new System.IO.MemoryStream(_data);
			bitmap.EndInit();
			return bitmap;
		}

		/// <summary>
		/// 이미지 파일을 골라 그 내용을 돌려준다 (_fileType: 확장자, 예 png). 취소 또는 _maxBytes를 넘으면 null.
		/// </summary>
		public static byte[] OpenImageFileDialog(out string _fileType, string _title, string _filter, int _maxBytes)
		{
			_fileType = string.Empty;
			var dlg = new Microsoft.Win32.OpenFileDialog { Title = _title, Filter = _filter };
			if (dlg.ShowDialog() != true) return null;

			byte[] data = System.IO.File.ReadAllBytes(dlg.FileName);
			if (data.Length > _maxBytes)
			{
				MsgBox.ShowExclamation(string.Format("{0:#,0} byte > {1:#,0} byte", data.Length, _maxBytes), _title);
				return null;
			}
			_fileType = System.IO.Path.GetExtension(dlg.FileName).TrimStart('.').ToLower();
			return data;
		}

		protected static string SqlText(string _value)
		{
			return (_value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
		}
		#endregion

		#region 행 이동 (상세 시트의 위/아래/지정 위치 이동)
		/// <summary>
		/// 선택된 행(없으면 포커스 행)을 _dir로 옮길 수 있는지 보고, 옮긴 뒤 첫 선택 행이 설 목록 위치를
		/// _destRowIndex로 돌려준다. 저장된 행(키가 있고 바뀐 것이 없는 행)만 옮긴다.
		/// DIRECT는 옮길 행 번호를 묻는다.
		/// </summary>
		public bool IsValidMoveRows(DataTable _dtTable, MjWpfControls.MjDataGrid _grid, MoveRowDirection _moveDir, out int _destRowIndex)
		{
			_destRowIndex = -1;
			List<DataRow> saved = MovableRows(_dtTable);
			if (saved.Count < _dtTable.Rows.Count && _dtTable.Rows.Cast<DataRow>().Any(r => r.RowState == DataRowState.Modified || r.RowState == DataRowState.Deleted))
			{
				MsgBox.ShowInformation("저장하지 않은 행이 있습니다. 저장한 뒤 옮기세요.");
				return false;
			}
			List<int> sel = SelectedMovableIndexes(saved, _grid);
			if (sel.Count == 0)
			{
				MsgBox.ShowInformation("옮길 행을 선택하세요.");
				return false;
			}
			int first = sel[0], last = sel[sel.Count - 1];
			switch (_moveDir)
			{
				case MoveRowDirection.UP:
					if (first == 0) return false;
					_destRowIndex = first - 1;
					break;
				case MoveRowDirection.DOWN:
					if (last >= saved.Count - 1) return false;
					_destRowIndex = first + 1;
					break;
				default:
					double? pos = MjWpfForms.InputBox.ShowNumeric(Window.GetWindow(_grid), string.Format("옮길 위치 (1 ~ {0})", saved.Count - sel.Count + 1), first + 1, "행 이동");
					if (pos == null) return false;
					_destRowIndex = Math.Max(0, Math.Min((int)pos.Value - 1, saved.Count - sel.Count));
					if (_destRowIndex == first) return false;
					break;
			}
			return true;
		}

		/// <summary>IsValidMoveRows (the other screens' spelling).</summary>
		public bool IsValidMoveRows2(DataTable _dtTable, MjWpfControls.MjDataGrid _grid, MoveRowDirection _moveDir, out int _destRowIndex)
		{
			return IsValidMoveRows(_dtTable, _grid, _moveDir, out _destRowIndex);
		}

		/// <summary>
		/// 선택된 행들을 한 묶음으로 _destRowIndex 위치에 옮긴다: 저장된 행들의 순번(KeyField2) 값들을 새 순서대로
		/// 다시 매겨 DB에 쓰고(한 트랜잭션; 겹치지 않게 음수로 거쳐 간다), DataTable의 행 내용도 그 순서로 바꾼 뒤
		/// 옮긴 행들을 다시 선택한다.
		/// </summary>
		protected bool MoveRowsBase(DataTable _dtTable, MjWpfControls.MjDataGrid _grid, MoveRowDirection _moveDir, int _destRowIndex)
		{
			if (string.IsNullOrEmpty(KeyField2)) return false;
			List<DataRow> saved = MovableRows(_dtTable);
			List<int> sel = SelectedMovableIndexes(saved, _grid);
			if (sel.Count == 0) return false;

			List<DataRow> moving = sel.Select(i => saved[i]).ToList();
			List<DataRow> order = saved.Where(r => !moving.Contains(r)).ToList();
			int dest = Math.Max(0, Math.Min(_destRowIndex, order.Count));
			order.InsertRange(dest, moving);

			List<int> seqs = saved.Select(r => Convert.ToInt32(r[KeyField2])).OrderBy(v => v).ToList();
			DbTransaction trans = m_db.BeginTransaction();
			if (trans == null) return false;
			try
			{
				for (int i = 0; i < order.Count; i++)
				{
					int oldSeq = Convert.ToInt32(order[i][KeyField2]);
					if (oldSeq == seqs[i]) continue;
					string sql = string.Format("UPDATE {0} SET `{1}` = {2} WHERE {3} AND `{1}` = {4}", TableName, KeyField2, -seqs[i], KeyWhere(order[i], KeyField), oldSeq);
					if (m_db.ExecuteNonQuery(sql, trans) < 0) { trans.Rollback(); return false; }
				}
				string flip = string.Format("UPDATE {0} SET `{1}` = -`{1}` WHERE {2} AND `{1}` < 0", TableName, KeyField2, KeyWhere(saved[0], KeyField));
				if (m_db.ExecuteNonQuery(flip, trans) < 0) { trans.Rollback(); return false; }
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				throw;
			}

			List<object[]> values = order.Select(r => r.ItemArray).ToList();
			int seqOrdinal = _dtTable.Columns[KeyField2].Ordinal;
			for (int i = 0; i < saved.Count; i++)
			{
				values[i][seqOrdinal] = seqs[i];
				foreach (DataColumn col in _dtTable.Columns)
				{
					if (col.ReadOnly || !string.IsNullOrEmpty(col.Expression)) continue;
					saved[i][col] = values[i][col.Ordinal];
				}
				saved[i].AcceptChanges();
			}

			_grid.RefreshData();
			_grid.BeginSelection();
			_grid.UnselectAll();
			for (int i = dest; i < dest + moving.Count; i++)
				_grid.SelectItem(_grid.GetRowHandleByListIndex(_dtTable.Rows.IndexOf(saved[i])));
			_grid.EndSelection();
			_grid.View.FocusedRowHandle = _grid.GetRowHandleByListIndex(_dtTable.Rows.IndexOf(saved[dest]));
			return true;
		}

		/// <summary>
		/// 이동 전 공통 검사 (방향 없이): 선택된 저장 행이 있고, 저장하지 않은 변경이 없어야 한다.
		/// </summary>
		public bool IsValidMoveRows1(DataTable _dtTable, MjWpfControls.MjDataGrid _grid)
		{
			if (_dtTable.Rows.Cast<DataRow>().Any(r => r.RowState == DataRowState.Modified || r.RowState == DataRowState.Deleted))
			{
				MsgBox.ShowInformation("저장하지 않은 행이 있습니다. 저장한 뒤 옮기세요.");
				return false;
			}
			if (SelectedMovableIndexes(MovableRows(_dtTable), _grid).Count == 0)
			{
				MsgBox.ShowInformation("옮길 행을 선택하세요.");
				return false;
			}
			return true;
		}

		/// <summary>저장된 행: 키(KeyField2)가 있고 바뀐 것이 없는 행, 표의 순서대로.</summary>
		private List<DataRow> MovableRows(DataTable _dtTable)
		{
			return _dtTable.Rows.Cast<DataRow>()
				.Where(r => r.RowState == DataRowState.Unchanged && !string.IsNullOrEmpty(KeyField2) && _dtTable.Columns.Contains(KeyField2) && r[KeyField2] != DBNull.Value)
				.ToList();
		}

		/// <summary>선택된 행(없으면 포커스 행) 중 저장된 행의 위치(saved 안), 오름차순.</summary>
		private static List<int> SelectedMovableIndexes(List<DataRow> _saved, MjWpfControls.MjDataGrid _grid)
		{
			int[] handles = _grid.GetSelectedRowHandles();
			if (handles == null || handles.Length == 0) handles = new[] { _grid.View.FocusedRowHandle };
			return handles.Select(h => _grid.GetDataRow(h)).Where(r => r != null).Select(r => _saved.IndexOf(r)).Where(i => i >= 0).Distinct().OrderBy(i => i).ToList();
		}
		#endregion

		#region 검사·파일 도우미 (테이블 클래스가 부른다)
		/// <summary>
		/// 필드가 바뀌었는가: 새 Row(Added/Detached)는 늘 참, 수정 Row는 원래 값과 다를 때 참.
		/// 중복 검사처럼 바뀐 값만 다시 볼 때 쓴다.
		/// </summary>
		protected static bool IsModifiedRowItem(DataRow _dtRow, string _field)
		{
			switch (_dtRow.RowState)
			{
				case DataRowState.Added:
				case DataRowState.Detached:
					return true;
				case DataRowState.Modified:
					return !Equals(_dtRow[_field, DataRowVersion.Original], _dtRow[_field, DataRowVersion.Current]);
				default:
					return false;
			}
		}

		/// <summary>
		/// 숨김 전 참조 검사: _checkList { 테이블, 필드, 항목 문구 } 중 이 코드를 쓰는 자료가 있으면
		/// 숨길 수 없다고 알리고 false (삭제 전 검사의 막는 형태와 같다).
		/// </summary>
		protected bool IsOkHiddenChecks(string _code, string[,] _checkList)
		{
			return IsOkForeignKeyChecks(_code, _checkList, true);
		}

		/// <summary>
		/// 종사업장번호: 비어 있거나 숫자 4자리.
		/// </summary>
		protected bool IsValidFormatSubCompSn(string _caption, string _field, DataRow _dtRow)
		{
			string value = Convert.ToString(_dtRow[_field]).Trim();
			if (value == string.Empty) return true;
			if (value.Length != 4 || !value.All(char.IsDigit))
				return SetInvalid(InvalidErrorType.FORMAT_ERROR, _field, _caption);
			return true;
		}

		/// <summary>
		/// 행사·예약 일자: 값이 있어야 하고 날짜로 읽혀야 한다.
		/// </summary>
		protected bool IsValidCaseEventPriceDate(string _caption, string _field, string _value)
		{
			DateTime date;
			if (string.IsNullOrWhiteSpace(_value))
				return SetInvalid(InvalidErrorType.REQUIRED, _field, _caption);
			if (!DateTime.TryParse(_value, out date))
				return SetInvalid(InvalidErrorType.FORMAT_ERROR, _field, _caption);
			return true;
		}

		/// <summary>
		/// DB에 blob으로 둔 파일(도장·워터마크 이미지 등)을 받아 둘 이 PC의 경로:
		/// %LocalAppData%\J3Main\Download\{DB}\{테이블}_{필드}_{키}.{형식}
		/// </summary>
		protected static string GetDownloadFileFullPath(string _fileType, string _dbName, string _table, string _field, string _key)
		{
			string dir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "J3Main", "Download", _dbName ?? string.Empty);
			string ext = string.IsNullOrEmpty(_fileType) ? string.Empty : "." + _fileType.TrimStart('.');
			return System.IO.Path.Combine(dir, string.Format("{0}_{1}_{2}{3}", _table, _field, _key, ext));
		}

		/// <summary>
		/// 받아 둔 파일이 _updated 시각의 것인가 (파일이 있고 수정 시각이 같다).
		/// </summary>
		protected static bool IsLastUpdatedFile(string _filePath, DateTime _updated)
		{
			return System.IO.File.Exists(_filePath) && System.IO.File.GetLastWriteTime(_filePath) == _updated;
		}

		/// <summary>
		/// blob을 파일로 쓴다 (이미 _updated 시각의 파일이면 그대로 둔다). 파일 수정 시각을 _updated로 맞춰
		/// 다음에 IsLastUpdatedFile로 다시 받지 않게 한다. 쓰지 못하면 false.
		/// </summary>
		protected static bool GetFileFromBlob(byte[] _data, string _filePath, DateTime _updated)
		{
			if (_data == null) return false;
			try
			{
				if (IsLastUpdatedFile(_filePath, _updated)) return true;
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_filePath));
				System.IO.File.WriteAllBytes(_filePath, _data);
				System.IO.File.SetLastWriteTime(_filePath, _updated);
				return true;
			}
			catch (System.IO.IOException) { return false; }
			catch (UnauthorizedAccessException) { return false; }
		}
		#endregion

		#region 내부
		protected bool IsSkipValidation(string _field)
		{
			return SkipValidations != null && Array.IndexOf(SkipValidations, _field) >= 0;
		}

		protected void ClearInvalid()
		{
			LastInvalidErrCode = InvalidErrorType.NONE;
			LastInvalidErrMessage = string.Empty;
			LastInvalidErrField = string.Empty;
		}

		private bool SetInvalid(InvalidErrorType _code, string _field, string _message)
		{
			LastInvalidErrCode = _code;
			LastInvalidErrField = _field;
			LastInvalidErrMessage = _message;
			return false;
		}

		private string KeyWhere(DataRow _dtRow, params string[] _fields)
		{
			StringBuilder where = new StringBuilder();
			foreach (string field in _fields)
			{
				if (where.Length > 0) where.Append(" AND ");
				where.AppendFormat("`{0}` = '{1}'", field, m_db.AddSlashes(Convert.ToString(_dtRow[field])));
			}
			return where.ToString();
		}

		private static int ToInt(object _value)
		{
			int value;
			int.TryParse(Convert.ToString(_value), out value);
			return value;
		}

		private static bool IsEmptyValue(object _value)
		{
			return _value == null || _value == DBNull.Value || Convert.ToString(_value).Trim() == string.Empty;
		}

		private bool IsKeyField(string _field)
		{
			return _field == KeyField || _field == KeyField2 || _field == KeyField3;
		}

		private bool IsAutoIncField(string _field)
		{
			return (_field == KeyField && m_isKeyAutoInc) || (_field == KeyField2 && m_isKey2AutoInc) || (_field == KeyField3 && m_isKey3AutoInc);
		}

		/// <summary>
		/// Row의 컬럼 중 DB 테이블에 있는 것
		/// </summary>
		private IEnumerable<DataColumn> TableColumns(DataRow _dtRow)
		{
			DataTable schema = m_db.GetEmptyDataTable(TableName);
			foreach (DataColumn col in _dtRow.Table.Columns)
			{
				if (schema != null && schema.Columns.Contains(col.ColumnName))
					yield return col;
			}
		}
		#endregion
	}
}
