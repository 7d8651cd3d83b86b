using System;
using System.Data.Common;
using MjLib.DB;

namespace ValdeTra
{
	/// <summary>
	/// 현재고(stock_current): 제품/사업장/창고(WMS면 랙까지)별 수량.
	/// </summary>
	class StockCurrentTable
	{
		/// <summary>
		/// 재고 수량에 _addQty를 더한다. 행이 없으면 새로 만든다. WMS 옵션이고 랙(rcode)이 있으면
		/// 랙 단위 행, 아니면 제품/사업장/창고 행. 0이거나 제품코드 1이면 하지 않는다.
		/// 재고 알림(_isStockAlertOff, _bAfterYn)과 세트 상위품목(_parentPcode)은 J3Main의 것으로, 여기서는 쓰지 않는다.
		/// </summary>
		public static void UpdateQty(Database _db, int _pcode, double _addQty, int _scode, int _ocode, bool _isStockAlertOff = false, bool _bAfterYn = false, int _rcode = -1, int _rccode = -1, int _parentPcode = -1)
		{
			if (_addQty == 0 || _pcode == 1)
			{
				return;
			}

			RepairListTable.InsertList(_db, 1, _pcode, "", false);

			bool isRack = Program.G_AddonWms && _rcode != -1;
			Func<DbParameter[]> prm = () => new DbParameter[]
			{
				_db.CreateDbParameter("@pcode", _pcode), _db.CreateDbParameter("@ocode", _ocode), _db.CreateDbParameter("@scode", _scode),
				_db.CreateDbParameter("@rcode", _rcode), _db.CreateDbParameter("@rccode", _rccode), _db.CreateDbParameter("@qty", _addQty)
			};

			// ROUND: 소수 더하기의 찌꺼기(0.30000000000000004 등)를 남기지 않는다
			string sql = "UPDATE stock_current SET qty = ROUND(qty + @qty, 5) WHERE pcode = @pcode AND ocode = @ocode AND scode = @scode";
			if (isRack)
			{
				sql += " AND rcode = @rcode AND rccode = @rccode";
			}
			if (_db.ExecuteNonQuery(sql, prm()) != 0)
			{
				return;
			}

			if (isRack)
			{
				sql = "INSERT INTO stock_current (pcode, ocode, scode, rcode, rccode, qty) VALUES (@pcode, @ocode, @scode, @rcode, @rccode, ROUND(@qty, 5))";
			}
			else
			{
				sql = "INSERT INTO stock_current (pcode, ocode, scode, qty) VALUES (@pcode, @ocode, @scode, ROUND(@qty, 5))";
			}
			_db.ExecuteNonQuery(sql, prm());
		}
	}
}
