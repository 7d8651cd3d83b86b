using System;
using System.Data.Common;
using MjLib.DB;

namespace ValdeTra
{
	/// <summary>
	/// 결산 수정 목록(repairlist): 다시 계산할 자료(재고, 거래처잔액, 제조 등)의 대기 목록.
	/// </summary>
	class RepairListTable
	{
		/// <summary>
		/// 수정 종류 (1 : 재고, 3 : 거래처잔액, 4 : 제조 - 일자별)
		/// </summary>
		public enum CurListTypes
		{
			CUST = 3,
			MAKE = 4
		}

		/// <summary>
		/// 같은 종류와 키가 아직 처리되지 않았으면(repair_state = 0) 다시 넣지 않는다. 일자가 있으면
		/// 대기중인 목록의 일자를 더 이른 날짜로 당긴다. _bComPulsion이면 생성일을 '1000-01-01 01:01:01'로 표시한다.
		/// </summary>
		/// <returns>새로 넣은 목록의 코드, 없으면 -1</returns>
		public static int InsertList(Database _db, int _iType, int _iKey, string _sDate = "", bool _bComPulsion = false)
		{
			Func<DbParameter[]> prm = () => new DbParameter[]
			{
				_db.CreateDbParameter("@key", _iKey.ToString()), _db.CreateDbParameter("@type", _iType),
				_db.CreateDbParameter("@date", _sDate == "" ? (object)DBNull.Value : _sDate)
			};
			string where = " repair_state = 0 AND repair_type = @type AND key_code = @key";

			if (_sDate != "")
			{
				_db.ExecuteNonQuery("UPDATE repairlist SET cale_date = @date WHERE" + where + " AND (cale_date IS NULL OR cale_date > @date)", prm());
			}

			string sql = "INSERT INTO repairlist (key_code, repair_type, cale_date, data_created)";
			sql += " SELECT @key, @type, @date, " + (_bComPulsion ? "'1000-01-01 01:01:01'" : "NOW()") + " FROM DUAL";
			sql += " WHERE NOT EXISTS (SELECT 1 FROM repairlist WHERE" + where + ")";
			if (_db.ExecuteNonQuery(sql, prm()) > 0)
			{
				return _db.GetLastInsertID();
			}
			return -1;
		}
	}
}
