// Stand-in for the tax office's HomeTax portal (국세청 홈택스) behind its sign-in (certificate or ID login):
// no sign-in is possible here, so there is never a session; every call answers so and collects nothing.
using System;
using System.Data;

namespace HomeTax
{
	public static class HomeTaxPortal
	{
		public const string NOT_SIGNED_IN = "국세청 홈택스에 로그인되어 있지 않습니다. (홈택스 연결 없음)";

		/// <summary>false: no signed-in session (_msg: why)</summary>
		public static bool SessionCheck(out string _msg)
		{
			_msg = NOT_SIGNED_IN;
			return false;
		}

		/// <summary>
		/// The e-(tax) invoices of _bizType ("01" 매출, "02" 매입) written from _from to _to: one row each, its columns named
		/// as those of sale_h_tax_m / buy_h_tax_m; null when nothing was collected (_msg: why).
		/// </summary>
		public static DataTable CollectList(string _bizType, DateTime _from, DateTime _to, out string _msg)
		{
			_msg = NOT_SIGNED_IN;
			return null;
		}

		/// <summary>
		/// Saves the e-(tax) invoice XML of approval number _appvNo (_taxType as the h_tax_type, _bizType "01"/"02") to _path;
		/// false when nothing was collected (_msg: why).
		/// </summary>
		public static bool CollectDetail(string _appvNo, string _taxType, string _bizType, string _path, out string _msg)
		{
			_msg = NOT_SIGNED_IN;
			return false;
		}
	}
}
