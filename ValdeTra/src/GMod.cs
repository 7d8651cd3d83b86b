using System;

namespace ValdeTra
{
	/// <summary>
	/// 공통 함수: 값 변환과 수량의 박스/볼/낱개 환산 (J3Main의 GMod와 같은 규칙).
	/// </summary>
	static class GMod
	{
		/// <summary>
		/// Double형식으로 변환. 비었거나 숫자가 아니면 0.
		/// </summary>
		public static double ConvertToDouble(object _value)
		{
			double dblVal = 0;
			if (_value == null || _value.ToString() == string.Empty)
				dblVal = 0;
			else
			{
				if (double.TryParse(_value.ToString(), out dblVal) == false)
					dblVal = 0;
			}
			return dblVal;
		}

		/// <summary>
		/// Int형식으로 변환. "True"는 1, 그 밖에 숫자가 아니면 0.
		/// </summary>
		public static int ConvertToInt(object _value)
		{
			int iVal = 0;
			if (_value == null || _value.ToString() == string.Empty)
				iVal = 0;
			else
			{
				if (int.TryParse(_value.ToString(), out iVal) == false)
				{
					if (_value.ToString() == bool.TrueString)
						iVal = 1;
				}
			}
			return iVal;
		}

		/// <summary>
		/// 낱개수량을 박스/볼/낱개로 나눈다. 예: 27, 박스 12, 볼 5 → 2박스, 0볼, 3낱개.
		/// 포장단위가 0이면 그 단위는 건너뛴다.
		/// </summary>
		/// <param name="_totQty">총 수량</param>
		/// <param name="_boxPackQty">box포장단위 수량</param>
		/// <param name="_bowlPackQty">bowl포장단위 수량</param>
		/// <param name="_boxQty">결과:박스수량</param>
		/// <param name="_bowlQty">결과:볼수량</param>
		/// <param name="_pieceQty">결과:낱개수량</param>
		public static void CalculateQtyToBox(double _totQty, int _boxPackQty, int _bowlPackQty, out double _boxQty, out double _bowlQty, out double _pieceQty)
		{
			long _remainder = (long)_totQty;
			_boxQty = 0;
			_bowlQty = 0;
			if (_boxPackQty != 0)
			{
				_boxQty = Math.DivRem((long)_totQty, _boxPackQty, out _remainder);
			}
			if (_bowlPackQty != 0)
			{
				_bowlQty = Math.DivRem(_remainder, _bowlPackQty, out _remainder);
			}
			//소수 부분은 낱개에 붙인다 (25.5, 박스 12 → 2박스, 1.5낱개)
			_pieceQty = _remainder + (_totQty - Math.Truncate(_totQty));
		}
	}
}
