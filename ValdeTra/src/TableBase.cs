using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using MjLib.DB;

namespace ValdeTra
{
	/// <summary>
	/// BOM 방향: 정(JEONG)은 제품을 만들어 넣고 원료를 빼며, 역(YEO)은 그 반대.
	/// IN(마스터: 제품 입고)과 D(상세: 원료 차감)는 정 방향을 각 테이블 쪽에서 부르는 이름이다.
	/// JEONG/YEO의 값은 BomListTable의 테이블 순서(bomlist, bomlist_yeo)이다.
	/// </summary>
	enum BomMode
	{
		JEONG = 0,
		YEO = 1,
		IN = JEONG,
		D = JEONG
	}

	/// <summary>
	/// 테이블 클래스의 기반: 테이블명과 키(상세 테이블은 2번째 키가 seq), 빈 테이블과 새 행,
	/// 기본 유효성 확인, 키로 삭제, 상세 순번과 중간 삽입.
	/// 테이블마다 저장 함수의 한 가지 형태(단일 키 또는 상세)를 구현하고, 다른 형태는 그리로 넘어간다.
	/// </summary>
	abstract class TableBase
	{
		public enum SaveMode { ADDNEW, EDIT }
		public enum BizMode { BUY, SALE, BOTH }
		public enum DataInputPath { NONE }

		protected Database m_db;
		public string TableName { get; private set; }
		public string KeyField { get; private set; }
		public string KeyField2 { get; private set; }
		public string KeyField3 { get; private set; }
		private bool[] m_isNumKey;

		protected TableBase(Database _db, string _tableName, string _keyField, bool _isNumKey,
			string _keyField2 = null, bool _isNumKey2 = true, string _keyField3 = null, bool _isNumKey3 = true)
		{
			m_db = _db;
			TableName = _tableName;
			KeyField = _keyField;
			KeyField2 = _keyField2;
			KeyField3 = _keyField3;
			m_isNumKey = new[] { _isNumKey, _isNumKey2, _isNumKey3 };
		}

		#region 저장
		public virtual bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return InsertRow(_dtRow, null, _isCheckedValidity, false);
		}

		public virtual bool InsertRow(DataRow _dtRow, object _parm = null, bool _isCheckedValidity = false, bool _isCreatedTime = false)
		{
			return InsertRow(_dtRow, _isCheckedValidity);
		}

		public virtual bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return UpdateRow(_dtRow, null, _isCheckedValidity, DataInputPath.NONE);
		}

		public virtual bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
		{
			return UpdateRow(_dtRow, _isCheckedValidity);
		}

		public virtual bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_code))
				return false;
			return m_db.ExecuteDeleteN(TableName, KeyField, _code) > 0;
		}

		public virtual bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
				return false;
			return m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) > 0;
		}
		#endregion

		#region 유효성
		/// <summary>
		/// 행이 있어야 하고, 수정할 행과 상세 행은 (마스터) 키가 있어야 한다.
		/// </summary>
		public virtual bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (_dtRow == null)
				return false;
			if ((_saveMode == SaveMode.EDIT || KeyField2 != null) && IsEmptyKey(_dtRow[KeyField], 0))
				return false;
			return true;
		}

		public virtual bool IsValidDelete(string _code)
		{
			return !IsEmptyKey(_code, 0);
		}

		public virtual bool IsValidDelete(string _mastCode, string _detCode)
		{
			return !IsEmptyKey(_mastCode, 0) && !IsEmptyKey(_detCode, 1);
		}

		//숫자 키는 0 이하, 문자 키는 빈 값이면 없는 키
		private bool IsEmptyKey(object _value, int _keyIndex)
		{
			if (m_isNumKey[_keyIndex])
				return GMod.ConvertToInt(_value) <= 0;
			return _value == null || _value.ToString() == string.Empty;
		}
		#endregion

		#region 빈 테이블, 새 행
		/// <summary>
		/// 테이블의 열만 있는 빈 DataTable.
		/// </summary>
		public DataTable GetEmptyDataTable()
		{
			return m_db.GetEmptyDataTable(TableName);
		}

		/// <summary>
		/// 새 행을 테이블에 붙여 돌려준다: 숫자(bool 포함)는 0, 문자는 빈 값, 키는 아직 없음(숫자 -1).
		/// 그 밖의 형(DateTime 등)은 DBNull.
		/// </summary>
		public virtual DataRow GetNewRow(DataTable _dtTable)
		{
			Type[] numTypes = { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
			DataRow nRow = _dtTable.NewRow();
			foreach (DataColumn dc in _dtTable.Columns)
			{
				if (numTypes.Contains(dc.DataType))
					nRow[dc] = 0;
				else if (dc.DataType == typeof(string))
					nRow[dc] = string.Empty;
			}

			string[] keys = { KeyField, KeyField2, KeyField3 };
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] != null && _dtTable.Columns.Contains(keys[i]))
					nRow[keys[i]] = m_isNumKey[i] ? (object)(-1) : string.Empty;
			}

			_dtTable.Rows.Add(nRow);
			return nRow;
		}
		#endregion

		#region 상세 순번 (KeyField = 마스터 키, KeyField2 = seq)
		/// <summary>
		/// 저장된 행(seq > 0)보다 앞에 끼워 넣은 행이면 중간삽입.
		/// </summary>
		protected bool IsMidInsertedRow(DataRow _dtRow)
		{
			return NextSavedRow(_dtRow) != null;
		}

		//테이블에서 _dtRow 뒤의 첫 저장된 행
		private DataRow NextSavedRow(DataRow _dtRow)
		{
			DataTable dt = _dtRow.Table;
			for (int i = dt.Rows.IndexOf(_dtRow) + 1; i < dt.Rows.Count; i++)
			{
				DataRow row = dt.Rows[i];
				if (row.RowState != DataRowState.Deleted && GMod.ConvertToInt(row[KeyField2]) > 0)
					return row;
			}
			return null;
		}

		/// <summary>
		/// 새 상세 순번: 중간삽입이면 바로 뒤 저장된 행의 순번(InsertMidRow가 그 행부터 밀어냄),
		/// 아니면 마스터의 마지막 순번 + 1. _mastCode가 비면 행의 마스터 키, _addWhere는 추가 조건.
		/// </summary>
		protected int GetNewDtlSeq(DataRow _dtRow, string _mastCode = "", string _addWhere = "")
		{
			DataRow next = NextSavedRow(_dtRow);
			if (next != null)
				return GMod.ConvertToInt(next[KeyField2]);

			if (_mastCode == "")
				_mastCode = _dtRow[KeyField].ToString();
			string sql = string.Format("SELECT IFNULL(MAX({0}), 0) + 1 FROM {1} WHERE {2} = @mast", KeyField2, TableName, KeyField);
			if (_addWhere != "")
				sql += " AND " + _addWhere;
			return GMod.ConvertToInt(m_db.ExecuteScalarObject(sql, new DbParameter[] { m_db.CreateDbParameter("@mast", _mastCode) }));
		}

		/// <summary>
		/// _newCode 자리를 비우도록 그 순번부터 뒤의 상세 행들을 _step만큼 민다 (DB와 현재 테이블 모두).
		/// </summary>
		protected bool InsertMidRow(int _newCode, DataRow _dtRow, int _step = 1)
		{
			string sql = string.Format("UPDATE {0} SET {1} = {1} + @step WHERE {2} = @mast AND {1} >= @seq ORDER BY {1} DESC", TableName, KeyField2, KeyField);
			DbParameter[] prm = { m_db.CreateDbParameter("@step", _step), m_db.CreateDbParameter("@mast", _dtRow[KeyField].ToString()), m_db.CreateDbParameter("@seq", _newCode) };
			if (m_db.ExecuteNonQuery(sql, prm) < 0)
				return false;

			foreach (DataRow row in _dtRow.Table.Rows)
			{
				if (row != _dtRow && row.RowState != DataRowState.Deleted && GMod.ConvertToInt(row[KeyField2]) >= _newCode)
				{
					row[KeyField2] = GMod.ConvertToInt(row[KeyField2]) + _step;
				}
			}
			return true;
		}
		#endregion
	}
}
