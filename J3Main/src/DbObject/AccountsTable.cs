/*
 * Maintains the accounts chart together with a companion accounts_translation table that follows
 * each insert, name change and delete. On insert, a three-character code is turned into a full
 * code from the next free number under that prefix, and a missing sum_code is filled from the
 * first three characters. The is_extra flag separates rows that can be edited and deleted from
 * system rows, which IsValidInput and IsValidDelete reject. Static helpers look up names and
 * balance sides, pad Korean names to a display width, and build the alias and join that switch
 * name lookups to the translation table when the language is not ko-KR. A cached static DataTable
 * holds the code and name pairs used by grid combo boxes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main.DbObject
{
	internal class AccountsTable : TableBase
	{
		private const string TABLE_NAME = "accounts";
		private const string CODE_FIELD = "code";
		
		public AccountsTable(MjLib.DB.Database _db)
			:base(_db, TABLE_NAME, CODE_FIELD, true)
		{
		}

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
			{
				return false;
			}

			string code = _dtRow[CODE_FIELD].ToString();
			// The default sum_code is the first three characters plus "00", so code 45130 gives
			// 45100.
			string sum_code = code.Substring(0, 3) + "00";

			// 코드가 3자리만 입력되었으면 뒤에 5자리 숫자를 붙여준다.
			if (code.Length == 3)
			{
				// GetNextCodeNum is asked for the next code among codes starting with the typed
				// three characters, and is passed 5.
				code = m_db.GetNextCodeNum(TABLE_NAME, CODE_FIELD, 5, string.Format("code LIKE '{0}%'", m_db.AddSlashes(sum_code.Substring(0, 3))));
				// check sum_code
				if (code.Substring(0, 3) != sum_code.Substring(0, 3))
				{
					// The generated code must keep the typed three-character prefix, or the insert
					// is refused with a message.
					MessageBox.Show(Properties.Resources.Str06639);
					return false;
				}

			}
			
			// sum_code가 null이면 default값을 입력해준다.
			if (DBNull.Value == _dtRow["sum_code"])
			{
				// A code ending in "00" is its own sum code. For example, 45100 gets sum_code
				// 45100, while 45130 gets 45100.
				if (code.Substring(3, 2) != "00")
				{
					_dtRow["sum_code"] = sum_code;
				}
				else
				{
					_dtRow["sum_code"] = code;
				}
			}

			string sql;

			// insert data
			StringBuilder valList = new StringBuilder();
			// The local code variable is inserted, which is the generated code when only three
			// characters were typed.
			sql = "INSERT INTO " + TABLE_NAME + " (" + CODE_FIELD + ", name, cate_code, balance_side, remarks, is_extra, sum_code, rel_code, hidden, data_created, data_creator, data_updater) VALUES (";
			m_db.InsertAppendA(valList, code); //no I18N
			m_db.InsertAppendA(valList, _dtRow["name"]); //no I18N
			m_db.InsertAppendA(valList, _dtRow["cate_code"]); //no I18N
			m_db.InsertAppendN(valList, _dtRow["balance_side"]); //no I18N
			m_db.InsertAppendA(valList, _dtRow["remarks"]); //no I18N
			m_db.InsertAppendN(valList, _dtRow["is_extra"]); //no I18N
			m_db.InsertAppendA(valList, _dtRow["sum_code"]); //no I18N
			m_db.InsertAppendA(valList, _dtRow["rel_code"]); //no I18N
			m_db.InsertAppendN(valList, _dtRow["hidden"]); //no I18N
			m_db.InsertAppendN(valList, "NOW()"); //no I18N
			m_db.InsertAppendN(valList, _dtRow["data_creator"]); //no I18N
			m_db.InsertAppendN(valList, _dtRow["data_updater"]); //no I18N
			valList.Append(")"); //no I18N
			sql += valList.ToString();

			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			// 코드가 바껴야 정상적인 코드 번호가 출력이 된다.
			if (_dtRow[CODE_FIELD].ToString() != code)
			{
				// The row takes the generated code so the screen shows the stored value.
				_dtRow[CODE_FIELD] = code;
			}

			// 생성/수정일을 화면에 표시하기 위해.
			DateTime now = DateTime.Now;
			_dtRow["data_created"] = now;
			_dtRow["data_updated"] = now;

			// After AcceptChanges, accounts_translation gets one row with the new code and name
			// for each distinct lang_code already in that table. If that table is empty, no rows
			// are added, and the result is ignored.
			_dtRow.AcceptChanges();

			// Translation table data 입력하기
			m_db.ExecuteNonQuery("INSERT INTO {0}_translation (`lang_code`, `code`, `name`) " + //no I18N
				"SELECT DISTINCT a.lang_code, '{1}', '{2}' " + //no I18N
				"FROM {0}_translation AS a",
								TABLE_NAME, 
								m_db.AddSlashes(code),
								m_db.AddSlashes(_dtRow["name"]));

			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
			{
				return false;
			}

			string sql;

			// update data
			StringBuilder updateValue = new StringBuilder();
			sql = "UPDATE " + TABLE_NAME + " SET "; //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, "name"); //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, "cate_code"); //no I18N
			m_db.UpdateAppendN(updateValue, _dtRow, "balance_side"); //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, "remarks"); //no I18N
			m_db.UpdateAppendA(updateValue, _dtRow, "rel_code"); //no I18N
			m_db.UpdateAppendN(updateValue, _dtRow, "hidden"); //no I18N
			m_db.UpdateAppendN(updateValue, _dtRow, "data_updater"); //no I18N
			// The WHERE clause uses the current code and the code is not in the SET list, so an
			// update cannot change it. is_extra and sum_code are also left out of the update.
			updateValue.AppendFormat(" WHERE {0}='{1}'", KeyField, m_db.AddSlashes(_dtRow[KeyField]));
			sql += updateValue.ToString();

			// After the main update succeeds, the name is copied to every language's row for this
			// code in accounts_translation, and that result is ignored.
			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			// Translation table data 수정하기
			m_db.ExecuteNonQuery(string.Format("UPDATE {0}_translation SET name = '{1}' WHERE code = '{2}'", 
				TABLE_NAME, 
				m_db.AddSlashes(_dtRow["name"]), 
				m_db.AddSlashes(_dtRow[KeyField])));

			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity && !IsValidDelete(_code))
			{
				return false;
			}

			// account_briefs rows for the code are deleted first, and this count is not checked.
			// The translation rows are deleted after the accounts row.
			m_db.ExecuteDeleteA("account_briefs", "account_code", _code);
			if (m_db.ExecuteDeleteA(TableName, KeyField, _code) <= 0)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}

			// Translation table data 삭제하기
			m_db.ExecuteDeleteA(TableName + "_translation", KeyField, _code);

			return true;
		}

		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}
			// The checks run in order and stop at the first failure: the code and name are
			// required, the name is limited to 50 and remarks to 100.
			if (!IsValidCaseRequired(Properties.Resources.Str00270, CODE_FIELD, _dtRow)) //계 정 코 드
			{
				return false;
			}
			if (!IsValidCaseRequired(Properties.Resources.Str00712, "name", _dtRow)) //계 정 명
			{
				return false;
			}
			if (!IsValidCaseMaxLength(Properties.Resources.Str00712, "name", _dtRow, 50)) //계 정 명
			{
				return false;
			}
			if (!IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100)) //비 고
			{
				return false;
			}
			if (_saveMode == SaveMode.ADDNEW)
			{
				// nothing
			}
			else if (_saveMode == SaveMode.EDIT)
			{
				// When editing, a row whose is_extra is false is rejected as system data, and the
				// error code, message and field are recorded for the caller.
				if (!(bool)_dtRow["is_extra"]) 
				{
					LastInvalidErrCode = TableBase.InvalidErrorType.SYSTEM_DATA;
					LastInvalidErrMessage = Properties.Resources.MSG_DONT_EDIT_DEF_DATA;
					LastInvalidErrField = KeyField;
					return false;
				}
			}

			return true;
		}

		public override bool IsValidDelete(string _code)
		{
			if (!base.IsValidDelete(_code))
			{
				return false;
			}
			string sql;

			// 시스템 데이터는 지울 수 없다.

			sql = string.Format("select is_extra from {0} where code = '{1}'", TABLE_NAME, m_db.AddSlashes(_code));
			// The is_extra flag is read from the database rather than the row, and a false value
			// blocks deletion with a message.
			if (!Convert.ToBoolean(m_db.ExecuteScalar(sql, false)))
			{
				MessageBox.Show(Properties.Resources.MSG_DONT_DEL_DEF_DATA);
				return false;
			}

			// 자신과 연결된 마스터테이블을 확인한다.
			string[,] taTableInfos = new string[,]
			{
                {"account_yearly_bs", "account_code", Properties.Resources.Str03814}, 	// account_yearly_bs	계정년도별잔액(대차)
				{"account_yearly_is", "account_code", Properties.Resources.Str03825},	// account_yearly_is	계정년도별잔액(손익)
				{"accountbook_d", "account_code", Properties.Resources.Str00739},		// accountbook_d		전표상세
			};
			// Deletion is also blocked while account_yearly_bs, account_yearly_is or accountbook_d
			// reference the code through account_code.
			if (!IsOkForeignKeyChecks(_code, taTableInfos, true))
			{
				return false;
			}

			return true;
		}

		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow dr = base.GetNewRow(_dtTable);

			// New rows are marked is_extra so they stay editable and deletable.
			dr["is_extra"] = 1;
			dr["rel_code"] = DBNull.Value;

			return dr;
		}

		// Conversion Functions

		// get name with code
		public static string GetName(string _code, MjLib.DB.Database _db)
		{
			string sql;

			// Returns whatever ExecuteScalar gives for a code with no match.
			sql = string.Format("select name from {0} where code = '{1}'", TABLE_NAME, _db.AddSlashes(_code));
			return _db.ExecuteScalar(sql, false);
		}

		public static string GetFitAccountName(string _anctName, int _fitLength)
		{
			// 한글만 처리
			if (Properties.Settings.Default.Language != "ko-KR")
			{
				// Only ko-KR names are reshaped; others are returned unchanged, spaces included.
				return _anctName;
			}

			var anctName = _anctName.Replace(" ", string.Empty);

			var korLen = MjLib.StringUtil.GetKoreanLength(anctName); 
			// Names already at or over the target width, and names of one character or less, come
			// back with spaces removed and no padding.
			if (korLen >= _fitLength || anctName.Length <= 1)
			{
				return anctName;
			}

			// space 넣어 주기
			int validEmptyCount = _fitLength - korLen;
			// The missing width is spread over the gaps between characters in round-robin order.
			// For example, if GetKoreanLength returns 3 for a three-character name and _fitLength
			// is 8, then 5 spaces go into 2 gaps as [3,2], giving the first character, 3 spaces,
			// the second character, 2 spaces, and the third character.
			var emptysPerlen = new int[anctName.Length - 1];

			for (var i = 0; i < validEmptyCount; i++)
			{
				var plusIdx = i % emptysPerlen.Length;
	
				emptysPerlen[plusIdx]++;
			}

			var sb = new StringBuilder();
			for (var i = 0; i < anctName.Length; i++)
			{
				sb.Append(anctName.Substring(i, 1));

				// No padding is added after the last character.
				if (i < emptysPerlen.Length)
				{
					if (emptysPerlen[i] > 0)
					{
						sb.Append(new String(' ', emptysPerlen[i]));
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// 본사영업손익 판매관리비(g190, 76A)의 계정과목인지 확인
		/// </summary>
		public static bool IsSaleCostAccount(string _acntCode)
		{
			//본사영업손익 판매관리비(g190, 76A)
			var saleCostAcntCodes = new string[] {"45100", "45500"};
			// These are the same codes whose edits and deletes in AccountYearlyIsTable clean up
			// account_yearly_salecost.
			return saleCostAcntCodes.Contains(_acntCode);
		}

		public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(string _sSQL)
		{
			return new Modules.FillComboBoxUtil.FillComboBoxData
			{
				FullSql = _sSQL,
				ValueField = CODE_FIELD,
				DisplayField = "name"
			};
		}

		public static AccountDrCrType GetBalanceSide(MjLib.DB.Database _db, string _accountCode)
		{
			// Returns Debit when the code has no row or its balance_side is null. Otherwise the
			// stored number is cast to AccountDrCrType.
			AccountDrCrType retVal = AccountDrCrType.Debit;

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT a.balance_side");
			sql.Append(" FROM accounts a");
			sql.AppendFormat(" WHERE a.code = '{0}'", _db.AddSlashes(_accountCode));

			object vReturn = _db.ExecuteScalarObject(sql.ToString());
			if (vReturn == null || vReturn == DBNull.Value)
			{
				return retVal;
			}
			retVal = (AccountDrCrType)Convert.ToSByte(vReturn);

			return retVal;
		}

		// multi language
		public static string TransTblAlias(string _originTableAlias)
		{
			// For languages other than ko-KR the alias gets a "2" suffix, which names the
			// translation table joined by TransTblJoin.
			if (Properties.Settings.Default.Language == "ko-KR")
			{
				return _originTableAlias;
			}
			else
			{
				return _originTableAlias + "2";
			}
		}

		// multi language
		public static string TransTblJoin(string _originTableName, string _originTableAlias)
		{
			if (Properties.Settings.Default.Language == "ko-KR")
			{
				return string.Empty;
			}
			else
			{
				// For example, ("accounts", "a") with language en-US gives " INNER JOIN
				// accounts_translation a2 ON (a.code = a2.code AND a2.lang_code = 'en-US')".
				// Because this is an inner join, rows without a translation in that language drop
				// out.
				return string.Format(
					" INNER JOIN {0}_translation {1}2 ON ({1}.code = {1}2.code AND {1}2.lang_code = '{2}')",
					_originTableName,
					_originTableAlias,
					Properties.Settings.Default.Language);
			}
		}

		/// <summary>
		/// This table is shared by every caller, and the first call's database object loads it.
		/// </summary>
		private static DataTable m_dtGridComboBoxItems;
		/// <summary>
		/// When this flag is set, the next call disposes the cached table, clears the flag and
		/// reloads.
		/// </summary>
		private static bool m_bComboItemsChanged;
		public static DataTable GetGridComboBoxItemsName(MjLib.DB.Database _db)
		{
			// DataGrid에서 ComboBox Items를 이 함수를 이용하여 DataTable을 받아 사용한다.
			// 다른 테이블 보았을 때 같은 효과이긴 하나 Dispose를 강제하고 있어 나의 경우
			// 이를 강제하지 않고 static membe로 재사용하는 방법을 택.

			if (m_dtGridComboBoxItems == null || m_bComboItemsChanged)
			{
				if (m_bComboItemsChanged)
				{
					if (m_dtGridComboBoxItems != null)
					{
						m_dtGridComboBoxItems.Dispose();
					}
					m_bComboItemsChanged = false;
				}

				StringBuilder sql = new StringBuilder();
				sql.Append("SELECT code, name FROM accounts");
				sql.Append(" ORDER BY code");
				// The table is reloaded as code and name pairs ordered by code.
				m_dtGridComboBoxItems = _db.GetDataTable(sql.ToString(), true, false);
			}

			return m_dtGridComboBoxItems;
		}

		/// <summary>
		/// Links the account find box: it opens AcntFindWindow with empty starting parameters,
		/// reads code and name from the picked row, and resolves names through GetName.
		/// </summary>
		internal class DataFind : IFindBox
		{
			public Window GetFindWindow(object _parms)
			{
				return new AcntFindWindow(_parms);
			}
			public FindWindowParamsBase GetFindParams()
			{
				return new AcntFindWindow.Params("");
			}
			public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
			{
				_code = _dtRow[CODE_FIELD].ToString();
				_name = _dtRow["name"].ToString();
			}
			public string GetNameByCode(string _code, MjLib.DB.Database _db)
			{
				return GetName(_code, _db);
			}
		}
	}
}
