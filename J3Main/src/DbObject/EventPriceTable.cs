/*
 * Manages event price records in event_price together with their link rows in event_x_customer and
 * event_x_product. Inserts and updates validate through IsValidInput unless told validation
 * already ran, and they add start and end time columns only under GVar.ConfigDB.AddonAllalor.
 * Before running, they rewrite any zero date text to 1900-01-01. Deletion goes through
 * IsValidDelete, which may get the user's consent when linked rows exist; DeleteRow then removes
 * those link rows before the event. Static helpers look up names, feed combo boxes and list events
 * marked for automatic customer enrollment, and DataFind adapts the table to the find-window
 * interface.
 */
using System;
using System.Text;
using System.Data;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;

using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;
using System.Windows;

namespace J3Main.DbObject
{
	/// <summary>
	/// event price 테이블을 다루는 Object Class for the EventPriceTable
	/// </summary>
	internal class EventPriceTable : TableBase
	{
		#region [MEMBER-VARIABLE]
		private const string TABLE_NAME = "event_price";
		private const string CODE_FIELD = "nidx";

		public int Office_code	= -1;
		#endregion

		#region [CONSTRUCTOR]
		/// <summary>
		/// 생성자
		/// </summary>
		public EventPriceTable(Database _db) : base(_db, "event_price", CODE_FIELD, true)
		{
		}

		#endregion

		#region [CRUD]
		/// <summary>
		/// Insert
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!this.IsValidInput(SaveMode.ADDNEW, _dtRow))
				{
					return false;
				}
			}

			if (!InsertEventPrice(_dtRow))
			{
				return false;

			}

			return true;
		}


		/// <summary>
		/// event price
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		private bool InsertEventPrice(DataRow _dtRow)
		{
			string			sql;
			StringBuilder	insert_sql;

			sql = "INSERT INTO event_price (ocode, name, start_date, end_date, e_base_price, e_type, e_price, remarks, hidden";

			// The same flag guards the time column names here and their values below, so both
			// lists keep the same length.
			if (GVar.ConfigDB.AddonAllalor)
			{
				sql += " , start_time, end_time";
			}

			sql += ", auto_custadd_yn";

			sql += " , data_created, data_creator, data_updater) VALUES (";

			insert_sql = new StringBuilder();

			m_db.InsertAppendN(insert_sql, _dtRow["ocode"]);            
			m_db.InsertAppendA(insert_sql, _dtRow["name"]);
			m_db.InsertAppendD(insert_sql, _dtRow["start_date"]);
			m_db.InsertAppendD(insert_sql, _dtRow["end_date"]);
			m_db.InsertAppendN(insert_sql, _dtRow["e_base_price"]);
			m_db.InsertAppendN(insert_sql, _dtRow["e_type"]);
			m_db.InsertAppendN(insert_sql, _dtRow["e_price"]);
			m_db.InsertAppendA(insert_sql, _dtRow["remarks"]);
			m_db.InsertAppendN(insert_sql, _dtRow["hidden"]);
			if (GVar.ConfigDB.AddonAllalor)
			{
				m_db.InsertAppendA(insert_sql, _dtRow["start_time"]);
				m_db.InsertAppendA(insert_sql, _dtRow["end_time"]);
			}

			m_db.InsertAppendN(insert_sql, _dtRow["auto_custadd_yn"]);  // 신규 손님 자동 이벤트 등록
			m_db.InsertAppendN(insert_sql, "NOW()");					// 입력일자
			m_db.InsertAppendN(insert_sql, _dtRow["data_creator"]);
			m_db.InsertAppendN(insert_sql, _dtRow["data_updater"]);


			insert_sql.Append(")");

			sql += insert_sql.ToString();

			// Every 0000-00-00 in the finished statement, such as a zero start_date or end_date,
			// becomes 1900-01-01 before execution; UpdateRow does the same.
			sql = sql.Replace("0000-00-00", "1900-01-01");


			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}

			//추가 한 값의 키필드 값을 DataRow에 넣어준다.
			int n = m_db.GetLastInsertID();
			_dtRow[this.KeyField] = n;

			// Once a row exists, an EventPrice entry still marked empty in FnPrice.EmptyChecker is
			// switched to non-empty.
			if (FnPrice.EmptyChecker.IsEmpty(FnPrice.EmptyChecker.CheckTables.EventPrice))
			{
				FnPrice.EmptyChecker.SetIsEmptyValue(FnPrice.EmptyChecker.CheckTables.EventPrice, false);
			}

			return true;
		}




		/// <summary>
		/// Modify
		/// </summary>
		/// <param name="_dtRow"></param>
		/// <returns></returns>
		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!this.IsValidInput(SaveMode.EDIT, _dtRow))
				{
					return false;
				}
			}

			string sql;
			StringBuilder	update_sql = new StringBuilder();
			
			sql = "UPDATE event_price SET ";

			// 마지막에 ',' 가 추가가 되기 때문에 Ocode 가 첫번째 항목으로 해 준다.
			m_db.UpdateAppendN(update_sql, _dtRow, "ocode");
			m_db.UpdateAppendA(update_sql, _dtRow, "name");
			m_db.UpdateAppendD(update_sql, _dtRow, "start_date");
			m_db.UpdateAppendD(update_sql, _dtRow, "end_date");
			m_db.UpdateAppendN(update_sql, _dtRow, "e_base_price");
			m_db.UpdateAppendN(update_sql, _dtRow, "e_type");
			m_db.UpdateAppendN(update_sql, _dtRow, "e_price");
			m_db.UpdateAppendA(update_sql, _dtRow, "remarks");

			if (GVar.ConfigDB.AddonAllalor)
			{
				m_db.UpdateAppendA(update_sql, _dtRow, "start_time");
				m_db.UpdateAppendA(update_sql, _dtRow, "end_time");
			}

			m_db.UpdateAppendN(update_sql, _dtRow, "auto_custadd_yn");  // 신규 손님 자동 이벤트 등록;
			m_db.UpdateAppendN(update_sql, _dtRow, "hidden");           // 찾기표시 = 숨기기
			m_db.UpdateAppendN(update_sql, _dtRow, "data_updater");		//수정자 사원코드


			// The row is matched by nidx. Of the audit columns only data_updater is set, so
			// data_created and data_creator keep their insert values.
			update_sql.AppendFormat(" WHERE {0}={1}", this.KeyField, _dtRow[this.KeyField]);

			sql += update_sql.ToString();

			sql = sql.Replace("0000-00-00", "1900-01-01");

			if (m_db.ExecuteNonQuery(sql) <= 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// delete row from event_price table
		/// </summary>
		/// <param name="_nidx"></param>
		/// <returns></returns>
		public override bool DeleteRow(string _nidx, bool _isCheckedValidity = false)
		{
			if (!_isCheckedValidity)
			{
				if (!this.IsValidDelete(_nidx))
				{
					return false;
				}
			}

			// Link rows are removed first and their counts are ignored; only the delete of the
			// event row decides success. If that delete removes nothing, MSG_DEL_FAIL is shown and
			// false is returned.
			m_db.ExecuteDeleteN("event_x_customer", CODE_FIELD, _nidx);     // 이벤트 거래처 테이블 삭제
			m_db.ExecuteDeleteN("event_x_product", CODE_FIELD, _nidx);      // 이벤트 대상상품 테이블 삭제

			//이벤트가격 테이블 삭제
			if (m_db.ExecuteDeleteN(TableName, KeyField, _nidx) <= 0)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
				return false;
			}

			return true;
		}



		#region [OVERRIDE]
		public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
		{
			if (!base.IsValidInput(_saveMode, _dtRow))
			{
				return false;
			}

			// Checks run in order and the first failure stops the save: name required, name and
			// remarks up to 100 characters, both dates through IsValidCaseEventPriceDate, then
			// name uniqueness, then key uniqueness for new rows.
			if (!this.IsValidCaseRequired(Properties.Resources.Str01849, "name", _dtRow))
			{
				return false;
			}
			if (!this.IsValidCaseMaxLength(Properties.Resources.Str03863, "name", _dtRow, 100))
			{
				return false;
			}
			if (!this.IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 100))
			{
				return false;
			}
			if (!this.IsValidCaseEventPriceDate(Properties.Resources.Str01847, "start_date", _dtRow["start_date"].ToString()))
			{
				return false;
			}
			if (!this.IsValidCaseEventPriceDate(Properties.Resources.Str01850, "end_date", _dtRow["end_date"].ToString()))
			{
				return false;
			}
			if (!base.IsValidCaseUniq(Properties.Resources.Str01849, "name", _dtRow, true, true, _saveMode))
			{
				return false;
			}
			if (_saveMode == SaveMode.ADDNEW)
			{
				// A new row may arrive without nidx. The key is checked only when the caller
				// supplied one; otherwise InsertEventPrice takes the generated value from
				// GetLastInsertID.
				if (_dtRow[KeyField] != DBNull.Value)
				{
					if (!base.IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow))
					{
						return false;
					}
				}
			}


			return true;
		}

		public override bool IsValidDelete(string _nidx)
		{
			if (!base.IsValidDelete(_nidx))
			{
				return false;
			}

			string[,] Foreigns = 
			{
				{"event_x_customer",CODE_FIELD, Properties.Resources.Str03864},		// 이벤트 거래처
				{"event_x_product", CODE_FIELD, Properties.Resources.Str03866},		// 이벤트 대상상품
			};

			// If either link table still holds rows for this nidx, the user must confirm. No
			// cancels; Yes lets DeleteRow go on and remove those link rows with the event.
			if (!this.IsOkForeignKeyChecks(_nidx, Foreigns))
			{
				if (MsgBox.ShowYesNo(Properties.Resources.Str06746 + "\n\n" + Properties.Resources.Str06745, Properties.Resources.Str03865) == MessageBoxResult.No)
				{
					return false;
				}
			}

			return true;
		}
		#endregion


		/// <summary>
		/// 새로운 행을 추가한다.
		/// </summary>
		/// <param name="_dtTable"></param>
		/// <returns></returns>
		public override DataRow GetNewRow(DataTable _dtTable)
		{
			DataRow _dtRow = base.GetNewRow(_dtTable);

			// New events belong to the logged-in user's office, the same office
			// GetFillComboBoxData filters on.
			_dtRow["ocode"] = GVar.LoginUser.OfficeCode;

			return _dtRow;
		}
		#endregion

		#region [DATA-CONTROL]
		/// <summary>
		/// nidx로 이벤트 이름을 가져온다.
		/// </summary>
		/// <param name="_nidx"></param>
		/// <param name="_db"></param>
		/// <returns></returns>
		public static string GetName(string _nidx, Database _db)
		{
			long nidx;
			// Non-numeric nidx returns an empty string without querying; otherwise the
			// ExecuteScalar result is returned.
			if (!long.TryParse(_nidx, out nidx))
			{
				return string.Empty;
			}

			string sql = string.Format("select name from {0} where nidx = {1}", TABLE_NAME, nidx);
			return _db.ExecuteScalar(sql, false);
		}

		/// <summary>
		/// SELECT BOX BIND EVENT PRICE
		/// </summary>
		/// <returns></returns>
        public static FillComboBoxData GetFillComboBoxData()
        {
            FillComboBoxData data = new FillComboBoxData()
            {
                DisplayField = "name",
                ValueField = "code",
            };

            //Code, Name
            string sql = " SELECT a.nidx AS code, a.name FROM event_price AS a";
            // nidx is aliased as code to match ValueField. Only events with hidden = 0 in the
            // logged-in office are listed, in nidx order.
            sql += " WHERE";
            sql += " a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sql += " AND a.hidden = 0";
            sql += " ORDER BY a.nidx";

            data.FullSql = sql;
            return data;
        }

		public static bool GetAutoCustomerAddEvent(out DataTable dataTable)
		{
			String sqlQuery = string.Empty;

			// 자동 추가 이벤트 중에서 유효한 이벤트 조회
			sqlQuery = " SELECT a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks ";
			sqlQuery += " FROM event_price AS a ";
			sqlQuery += " LEFT JOIN event_x_customer AS c ON a.nidx = c.nidx ";
			// For example, an event that ended yesterday but has hidden = 0 still passes this
			// test. The next condition drops events whose start and end dates are both 0000-00-00.
			sqlQuery += string.Format(" WHERE (a.end_date >= '{0}' OR a.hidden <> 1) ", DateTime.Today.ToString("yyyy-MM-dd")); // 기간이 오늘 이전이 면서 사용 안함으로 체크되어 있는 이벤트는 제외
			sqlQuery += string.Format(" AND (a.start_date <> '0000-00-00' OR a.end_date <> '0000-00-00')");
			sqlQuery += " AND a.auto_custadd_yn = 1";
			// Grouping on every selected column folds the duplicate rows from the LEFT JOIN to
			// event_x_customer back into one row per event; no joined column is selected.
			sqlQuery += " GROUP BY a.nidx, a.ocode, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price, a.remarks ";

			// Returns true whatever GetDataTable gives back, so callers have to check dataTable
			// for null themselves.
			dataTable = GVar.Db.GetDataTable(sqlQuery, true, false);
			return true;
		}

		#endregion

		#region [IFIND]
		/// <summary>
		/// Find-box adapter: it opens EventPriceFindWindow, takes nidx and name from the chosen
		/// row, and resolves a typed nidx to its name through GetName.
		/// </summary>
		internal class DataFind : IFindBox
		{
			public Window GetFindWindow(object _parms)
			{
				return new EventPriceFindWindow(_parms);
			}

			public FindWindowParamsBase GetFindParams()
			{
				return new EventPriceFindWindow.Params("");
			}

			public void SetFindedData(out string _nidx, out string _name, DataRow _dtRow)
			{
				_nidx = _dtRow[EventPriceTable.CODE_FIELD].ToString();
				_name = _dtRow["name"].ToString();
			}

			public string GetNameByCode(string _nidx, Database _db)
			{
				return EventPriceTable.GetName(_nidx, _db);
			}
		}
		#endregion
	}

}
