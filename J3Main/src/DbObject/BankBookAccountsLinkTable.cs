using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
	class BankBookAccountsLinkTable : TableBase
	{
		#region Field
		const string TABLE_NAME = "link";
		const string CODE_FIELD = "midx";
		public const int CODE_MAX = 999999999;
		#endregion

		#region Constructor

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="_db">데이터베이스</param>
		public BankBookAccountsLinkTable(Database _db)
			: base(_db, BankBookAccountsLinkTable.TABLE_NAME, CODE_FIELD, true)
		{
		}

		#endregion

		#region Base Abstract Method

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
				{
					return false;
				}
			}

			string sql = "";
			StringBuilder sbParam = new StringBuilder();

			// The table name is written out literally here rather than taken from TABLE_NAME, so a
			// rename must change both.
			sql = "INSERT INTO link (gubun, linkccode, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendA(sbParam, _dtRow["gubun"]);        
			m_db.InsertAppendN(sbParam, _dtRow["linkccode"]);	      
			m_db.InsertAppendN(sbParam, "NOW()");                     // data_created
			m_db.InsertAppendN(sbParam, _dtRow["data_creator"]);		// data_creator
			m_db.InsertAppendN(sbParam, _dtRow["data_updater"]);		// data_updater
			sbParam.Append(")");
			sql += sbParam.ToString();

			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			// midx comes from the database's last insert id. This must run right after the insert
			// on the same connection.
			int insertID = m_db.GetLastInsertID();
			_dtRow[KeyField] = insertID;

			DateTime dt = DateTime.Now;
			_dtRow["data_created"] = dt;
			_dtRow["data_updated"] = dt;
			_dtRow.AcceptChanges();

			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!IsValidInput(SaveMode.EDIT, _dtRow))
				{
					return false;
				}
			}
			string sql = "";
			StringBuilder sbParam = new StringBuilder();

			sql = "UPDATE link SET ";
			m_db.UpdateAppendA(sbParam, _dtRow, "gubun");        
			m_db.UpdateAppendA(sbParam, _dtRow, "linkccode"); 
			m_db.UpdateAppendN(sbParam, _dtRow, "data_updater");
			// The key is quoted in the WHERE clause, unlike the unquoted keys in the other tables.
			sbParam.AppendFormat(" WHERE {0}='{1}'", KeyField, _dtRow[KeyField]);
			sql += sbParam.ToString();
			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}
			_dtRow["data_updated"] = DateTime.Now;
			_dtRow.AcceptChanges();

			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!IsValidDelete(_code))
				{
					return false;
				}
			}

			// 1) 데이터 삭제
			if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
			{
				MessageBox.Show(Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
		}

		/// <summary>
		/// gubun is required first, then limited to 50 characters. linkccode is only checked for
		/// presence.
		/// </summary>
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}
			// '의뢰인/수취인'  
			if (!IsValidCaseRequired("의뢰인/수취인", "gubun", _dtRow))
			{
				return false;
			}
			// '거래처'  
			if (!IsValidCaseRequired("거래처", "linkccode", _dtRow))
			{
				return false;
			}
			// '의뢰인/수취인'
			if (!IsValidCaseMaxLength("의뢰인/수취인", "gubun", _dtRow, 50))
			{
				return false;
			}

			return true;
		}

		public override bool IsValidDelete(string _code)
		{
			if (!base.IsValidDelete(_code))
			{
				return false;
			}

			return true;
		}

		public override DataRow GetNewRow(DataTable _dtTable)
		{
			return base.GetNewRow(_dtTable);
		}

		#endregion

		// Method
		public static string GetName(string _code, Database _db)
		{
			// The lookup reads code and name from cashbook_accounts, escaping the code the same
			// way as the price list.
			string strSql = string.Format("SELECT name FROM {0} WHERE code = '{1}'", "cashbook_accounts", (_code ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''"));
			return _db.ExecuteScalar(strSql, false);
		}

		public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()	// 일반
		{
			return new FillComboBoxUtil.FillComboBoxData()
			{
				TableName = TABLE_NAME,
				ValueField = CODE_FIELD,
				DisplayField = "name",
				SqlOrderBy = CODE_FIELD,
			};
		}

		/// <summary>
		/// Lists accounts from cashbook_accounts whose section equals the numeric value of
		/// _BizMode, sorted by name. ValueField is code, which the SQL selects.
		/// </summary>
		public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataWithParam(BizMode _BizMode)	// _BizMode에 따른 (수입/지출 구분별) 계정과목 콤보박스 리스트	
		{
			FillComboBoxUtil.FillComboBoxData fcbData = new FillComboBoxUtil.FillComboBoxData()
			{
				ValueField = "code",
				DisplayField = "name",
			};

			// Sql문 작성
			string strSql = string.Empty;
			strSql = string.Format("select code, name from cashbook_accounts");
			strSql += " WHERE `section` = " + ((int)_BizMode).ToString();
			strSql += " ORDER BY name";

			fcbData.FullSql = strSql;

			return fcbData;
		}
		#region DataFind : 데이터 검색 클래스

		/// <summary>
		/// 팝업창 데이터를 찾는 클래스(계정과목[지불구분별])
		/// </summary>
		internal class DataFind : IFindBox
		{
			/// <summary>
			/// 데이터 검색을 위한 팝업창 반환
			/// </summary>
			/// <param name="_parms">팝업에 전달되는 파라미터</param>
			/// <returns>검색 데이터 팝업창</returns>
			public Window GetFindWindow(object _parms)
			{
				return new CashBookAccountsFindWindow(_parms);
			}

			/// <summary>
			/// 데이터 검색을 위한 팝업창 파라미터 생성
			/// </summary>
			/// <returns>팝업창 파라미터</returns>
			public FindWindowParamsBase GetFindParams()
			{
				return new CashBookAccountsFindWindow.Params("");
			}

			/// <summary>
			/// 검색 데이터 정보 설정
			/// </summary>
			/// <param name="_code">코드</param>
			/// <param name="_name">명칭</param>
			/// <param name="_dtRow">검색 데이터 열</param>
			public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
			{
				// The popup row must contain code and name columns.
				_code = _dtRow["code"].ToString();
				_name = _dtRow["name"].ToString();
			}

			/// <summary>
			/// 코드로 명칭을 구함
			/// </summary>
			/// <param name="_code">코드</param>
			/// <param name="_db">DB 객체</param>
			/// <returns>명칭</returns>
			public string GetNameByCode(string _code, Database _db)
			{
				return GetName(_code, _db);
			}
		}
		#endregion
	}
}
