/*
 * Adjusts a customer's running balances and points in the customers table. Each change is one
 * UPDATE that adds a delta to the stored value inside SQL, so nothing is read back and rewritten.
 * UpdateCurrentBalance first records the customer in the repair list, then picks the column from
 * BizMode and can also add points in the same statement. UpdateCurnPoint adds points only and
 * reports whether a row changed. The constructor binds the base class to "customers", keyed by
 * "code".
 */
using System;
using System.Text;
using System.Data;
using MjLib.DB;

namespace ValdeTra
{
    class CustomersTable : TableBase
    {
        #region Constants
        private const string BASE_TABLE = "customers";
		private const string BASE_TABLE_PK = "code";
		private const int CODE_MIN = 1;
		private const int CODE_MAX = 9999;
		#endregion

		public static void UpdateCurrentBalance(Database _db, int _ccode, double _addAmount, BizMode _bizMode, double _AddPoint = 0)
		{
			//========================
			// 현재미수,현재미지급 업데이트
			//========================
			if (_ccode <= 0 || _addAmount == 0 || _bizMode.Equals(TableBase.BizMode.BOTH))// 거래처코드가 없거나 추가하는 양이 0이면 실행안함
				return;

			//거래처 리스트 저장
			RepairListTable.InsertList(_db, (int)RepairListTable.CurListTypes.CUST, _ccode, "", false);

			//정보 가져오기
			string sSql = string.Empty;
			StringBuilder sbValue = new StringBuilder();
			sSql = string.Format("SELECT cur_arrear, cur_recvbl, cur_pt FROM customers WHERE code={0}", _ccode);
			_db.GetDataRow(sSql);

			//정보 입력
			sSql = "UPDATE customers SET ";
			// BUY changes cur_arrear and every other mode that passes the guard changes
			// cur_recvbl. A negative amount lowers the balance. For example, cur_arrear 100.5 with
			// _addAmount -20.25 becomes ROUND(80.25, 6) = 80.25.
			if (_bizMode.Equals(TableBase.BizMode.BUY))
			{
				_db.UpdateAppendN(sbValue, "cur_arrear", "ROUND(cur_arrear + " + _addAmount.ToString() + ", 6)");
			}
			else
			{
				_db.UpdateAppendN(sbValue, "cur_recvbl", "ROUND(cur_recvbl + " + _addAmount.ToString() + ", 6)");
			}

			// Points are only added when nonzero, so the default of 0 leaves cur_pt out of the
			// statement.
			if (_AddPoint != 0)
			{
				_db.UpdateAppendN(sbValue, "cur_pt", "cur_pt + " + _AddPoint.ToString());
			}

			// Setting data_updated to itself names the column with its current value, so this
			// statement writes no new value there.
			_db.UpdateAppendN(sbValue,"data_updated", "data_updated");

			sbValue.AppendFormat(" WHERE code={0}", _ccode);
			sSql += sbValue.ToString();
			_db.ExecuteNonQuerySilent(sSql);
		}
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_db"></param>
		public CustomersTable(Database _db)
			: base(_db, BASE_TABLE, BASE_TABLE_PK, true)
		{
		}

		#endregion

		public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
		{
			return true;
		}

		public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
		{
			return true;
		}

        public static bool UpdateCurnPoint(Database _db, int _Ccode, double _AddPoint)
        {
            // A zero delta counts as success and sends no query.
            if (_AddPoint == 0)
            {
                return true;
            }

            string sSql = string.Empty;
            sSql = "UPDATE customers SET "
                 + " cur_pt = cur_pt + " + _AddPoint.ToString()
                 + ", data_updated = data_updated"



                 + " where code = " + _Ccode.ToString();
            if (sSql != string.Empty)
            {
                // An affected count of zero or less, as for a code that matches no customer, is
                // reported as false.
                if (_db.ExecuteNonQuerySilent(sSql) <= 0)
                {
                    //업데이트 실패
                    return false;
                }
            }

            return true;
        }
    }
}
