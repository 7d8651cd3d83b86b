using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

using MjLib.DB;
using J3Main.Modules;

namespace J3Main.DbObject
{
	/// <summary>
	/// 영수증 고객
	/// </summary>
	internal class ReceiptCustomTable : TableBase
	{
		private const string MAST_TABLE_NAME = "receipt_custom";
		private const string MAST_TABLE_PK = "nidx";

		public ReceiptCustomTable(Database _db) : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK, true)
		{
		}

		/// <summary>
		/// 자료추가
		/// </summary>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// 자료변경
		/// </summary>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// 자료삭제
		/// </summary>
		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			return true;
		}

		/// <summary>
		/// 자료추가
		/// </summary>
		public bool InsertRow_Mast(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (_isCheckedValidity == false)
			{
				if (this.IsValidInput(SaveMode.ADDNEW, _dtRow) == false) return false;
			}


			string sSql = string.Empty;

			// INSERT SQL문 생성
			StringBuilder builder = new StringBuilder();

			// nidx is not in the column list, so the database assigns it and GetLastInsertID reads
			// it back below.
			sSql = string.Format("INSERT INTO {0} ( name, r_type, layout_xml, top_type, bottom_type, data_created, data_creator, data_updater, setting_lock ) VALUES (", MAST_TABLE_NAME);
			m_db.InsertAppendA(builder, _dtRow["name"]);
			m_db.InsertAppendN(builder, _dtRow["r_type"]);
			m_db.InsertAppendA(builder, _dtRow["layout_xml"]);
			m_db.InsertAppendN(builder, _dtRow["top_type"]);
			m_db.InsertAppendN(builder, _dtRow["bottom_type"]);
			m_db.InsertAppendN(builder, "NOW()");
			m_db.InsertAppendN(builder, _dtRow["data_creator"]);
			m_db.InsertAppendN(builder, _dtRow["data_updater"]);
			m_db.InsertAppendN(builder, _dtRow["setting_lock"]);
			builder.Append(")");

			sSql += builder.ToString();

			// INSERT INTO 테이블 실행
			if (m_db.ExecuteNonQuery(sSql) <= 0)
			{
				return false;
			}

			// Only the key is copied back. No timestamps are set and AcceptChanges is not called,
			// so the row's change state is left as it was.
			int n_idx = m_db.GetLastInsertID();
			_dtRow[KeyField] = n_idx;
			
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

			// Field 유효성 확인 - IsValidFieldMaxLength
			if (this.IsValidFieldMaxLength(_dtRow) == false)
				return false;

			// For a supplied key, only uniqueness is checked; no range limit applies to this
			// table.
			if (_saveMode == SaveMode.ADDNEW)
			{
				// 코드 값이 null이 아니면 AutoKey가 아닌지 확인
				if (_dtRow[base.KeyField] != DBNull.Value)
				{
					// 코드 중복
					if (this.IsValidCaseUniq(Properties.Resources.Str00270, base.KeyField, _dtRow, false, false, _saveMode) == false)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 필드값이 적절한지 확인
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool IsValidFieldMaxLength(DataRow _dtRow)
		{
			//명칭
			if (this.IsValidCaseMaxLength(Properties.Resources.Str03922, "name", _dtRow, 30) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 기본자료생성
		/// </summary>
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
			data.TableName = MAST_TABLE_NAME;
			data.ValueField = MAST_TABLE_PK;
			data.DisplayField = "name";
			data.SqlOrderBy = MAST_TABLE_PK;
			return data;
		}


		/// <summary>
		/// 콤보박스용 목록
		/// </summary>
		public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData2()
		{
			FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData();
			// FullSql is set instead of TableName, so the list comes from the union query below.
			data.ValueField = MAST_TABLE_PK;
			data.DisplayField = "name";

			string sSql = "select nidx, name from receipt_custom";
			sSql += " union all ";
			// This adds one fixed row with nidx 0, read from the one-row dual table, so it appears
			// exactly once whatever receipt_custom holds.
			sSql += " select 0 as nidx, '거래명세표' as name from dual ";

			data.FullSql = sSql;
			
			return data;
		}

	}
}
