/*
 * Works out unit prices, discounts and supply/VAT splits for purchase and sale lines from database
 * price tables and configuration options. The first GetCustPrice tries price sources in a fixed
 * order and returns the first hit. Sub-lookups return -1 for "no price", and the call ends on the
 * product's own buy or sale price. The source that won is recorded in LastPriceKind, and the
 * discount methods record theirs in LastDcKind. Callers must read these, iMultiPriceNo,
 * LabAutoBigo and ApplyPriceType right after the call that sets them. SaleReCalcPrice chains price
 * lookup, GetAmtVatTot and GetAllDiscount for each detail row, and EmptyChecker caches which
 * pricing tables are empty so lookups can skip queries.
 */
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Windows;

namespace J3Main.DbObject
{
	static class FnPrice
	{
		/// <summary>
		/// Reset to DEFAULT at the start of every GetCustPrice call and overwritten by whichever
		/// source supplied the returned price; SaleReCalcPrice reads it straight after its
		/// GetCustPrice call to choose the price-type code it stores on the row.
		/// </summary>
		public static PriceKind LastPriceKind { get; private set; }
        public static string LastPriceKindName
        {
            get
            {
                // Maps the kind to a resource string for display; any kind without a case here,
                // AUTO included, shows "????".
                switch (LastPriceKind)
                {
                    case PriceKind.DEFAULT: return Properties.Resources.Str01596;
                    case PriceKind.SPECIAL: return Properties.Resources.Str03868;
                    case PriceKind.MULTI: return Properties.Resources.Str03869;
                    case PriceKind.EVENT: return Properties.Resources.Str03871;
                    default: return "????";
                }
            }
        }
		public static DiscountKind LastDcKind { get; private set; }
		public static string LastDcKindName
		{
			get
			{
				// Same idea as LastPriceKindName but for the discount kind; SPECIAL shares its
				// resource string with PriceKind.SPECIAL.
				switch (LastDcKind)
				{
                    case DiscountKind.NONE: return Properties.Resources.Str00039;
                    case DiscountKind.SPECIAL: return Properties.Resources.Str03868;
					case DiscountKind.CUSTOMER_DC: return Properties.Resources.Str01756;
					case DiscountKind.PROD_CLASS_DC: return Properties.Resources.Str01937;
					case DiscountKind.QUALITY_DC: return Properties.Resources.Str03870;
					default: return "????";
				}
			}
		}
		/// <summary>
		/// Set only by the first GetCustPrice overload when the always-show price window option is
		/// on: to the row number the window returned, or to the caller's price number if the window
		/// was cancelled. SaleReCalcPrice uses it as the multi-price number in that mode.
		/// </summary>
		public static int iMultiPriceNo { get; private set; }
		/// <summary>
		/// The remark text built by TornevioGetAutoPrice, such as a box-quantity discount and/or a
		/// deposit discount label.
		/// </summary>
		public static string LabAutoBigo { get; private set; }
		/// <summary>
		/// Copied from ProductTable.DataFind when GetCustPrice consumes a pending applied price; it
		/// is not cleared on the other paths, so it keeps the last consumed value.
		/// </summary>
		public static string ApplyPriceType { get; private set; }

		/// <summary>
		/// Priority chain: auto price (addon, sales only), then a pending applied price, then the
		/// price window if forced, then the event price, then the special price, then the multi
		/// price. Every step except the auto price needs a customer code above 0. A step that
		/// yields -1 passes to the next. When all of them miss, the caller's buy price (BUY) or
		/// sale price (SALE) is returned. Dialogs may open unless _bSilentMode suppresses them in
		/// the event and special lookups.
		/// </summary>
		public static double GetCustPrice(MjLib.DB.Database _db, int _pcode, int _ccode, BizMode _bizMode, int _ocode, DateTime _sdate, int _multiPriceNo,
			double _buyprice, double _saleprice, double _baseprice, bool _bSilentMode = false, bool _isPos = false, bool _isTornevioCalAuto = false)
		{
			double dResult = 0;
			
			// Cleared first so a fall-through to the base price reports DEFAULT. The applied-price
			// and confirmed-window-without-row paths also return while it is still DEFAULT.
			LastPriceKind = PriceKind.DEFAULT;

			// Product codes of 1 or less get price 0; code 1 is treated as a service item
			// throughout this file.
			if (_pcode <= 1)
			{
				return 0;
			}

            // 자동단가계산 대상은 SelectPrice 함수 호출하지 않고 여기서 바로 처리
            if (GVar.ConfigDB.AddonLebj6307 && _bizMode == BizMode.SALE && _isTornevioCalAuto &&
               GVar.License.RegisterID == "lebj6307" && FnPrice.TornevioCalAutoPriceYn(_db, _ccode, _pcode))
            {
                // The remark is cleared before the auto calculation so it only describes this
                // call's discounts; TornevioGetAutoPrice sets or appends to it.
                LabAutoBigo = string.Empty;
                // The auto price is used only when TornevioGetAutoPrice reports that it applied;
                // on false the normal chain runs and overwrites dResult.
                if (FnPrice.TornevioGetAutoPrice(_db, _sdate, _pcode, _ccode, _ocode, out dResult))
                {
                    LastPriceKind = PriceKind.AUTO;
                    return dResult;
                }
            }

            // Every lookup below is tied to a customer; with no customer (code 0 or below) the
            // base buy or sale price is returned directly.
            if (_ccode > 0)
            {
                // -1 means the caller did not supply a price number, so the customer's own buy or
                // sale price number is loaded; a stored value of 0 or less leaves it at -1.
                if (_multiPriceNo == -1)
                {
                    int iCustPrNo = 0;
                    string strFieldNm = (_bizMode == BizMode.BUY) ? "buy_price_no" : "sale_price_no";
                    string strQry = "SELECT " + strFieldNm + " FROM customers WHERE code = " + _ccode;
                    iCustPrNo = (int)_db.ExecuteScalarObject(strQry);
                    if (iCustPrNo > 0)
                    {
                        _multiPriceNo = iCustPrNo;
                    }
                }



                // ApplyPrice works as a one-shot value: it is consumed here and reset to -1 so the
                // next lookup does not reuse it.
                if (ProductTable.DataFind.ApplyPrice != -1)
                {
                    dResult = ProductTable.DataFind.ApplyPrice;
                    ProductTable.DataFind.ApplyPrice = -1;
                    ApplyPriceType = ProductTable.DataFind.ApplyPriceType;

                    return dResult;
                }

                // When this option (stored as "True"/"False" text) is on, every lookup opens the
                // price fluctuation window. A confirmed choice returns the window's price at once,
                // marked MULTI only when a price row number came back. A cancel records the
                // current price number and continues down the chain.
                if (bool.Parse(GVar.ConfigDB.GetValue("단가변동표무조건띄움", false.ToString(), true)))
                {
                    PriceFluctuationWindow dialog = new PriceFluctuationWindow(_bizMode, _pcode, _ccode, 1);
                    dialog.Owner = Application.Current.MainWindow;
                    bool? result = dialog.ShowDialog();

                    if (result == true)
                    {
                        if (dialog.m_iReturnNo != -1)
                        {
                            LastPriceKind = PriceKind.MULTI;
                            iMultiPriceNo = dialog.m_iReturnNo;
                        }

                        return dialog.price;
                    }
                    else
                    {
                        iMultiPriceNo = _multiPriceNo;
                    }
                }



				// The event price comes first among the table-driven sources; it returns -1 for
				// purchases, for no matching event, or when the user declines the confirmation.
				dResult = GetEventPrice(_db, _pcode, _ccode, _ocode, _sdate, _bizMode, _bSilentMode);
				if (dResult != -1)
				{
					LastPriceKind = PriceKind.EVENT;
					return dResult;
				}

				if (GVar.ConfigDB.OptUseSpecialPrice)
				{
					// Raising this global flag to 1 lets GetSpecialPrice show its out-of-period
					// alert in date mode; the second GetCustPrice overload never sets it.
					GVar.ConfigDB.g_iSpPriceTermMsgDC = 1;

					dResult = GetSpecialPrice(_db, _pcode, _ccode, _bizMode, _sdate, _bSilentMode);
					if (dResult != -1)
					{
						LastPriceKind = PriceKind.SPECIAL;
						return dResult;
					}
				}

                // The customer code is compared as text with the POS base customer code; the flag
                // lets GetMultiPrice skip its selection window for that customer according to a
                // separate option.
                bool bIsUnityPosCust = false; // 통합포스 거래처이면 기본단가가 포스전용으로 설정되도록 한다.
                if (_ccode.ToString() == CustomersTable.GetPosBaseCCode()) // 통합포스 거래처
                {
                    bIsUnityPosCust = true;
                }

				// _multiPriceNo may still be -1 here if the customer has no price number;
				// GetMultiPrice then finds no matching row in automatic mode and returns -1.
				dResult = GetMultiPrice(_db, _pcode, _multiPriceNo, _bizMode, _ocode, _buyprice, _saleprice, _baseprice, _isPos, bIsUnityPosCust);
				if (dResult != -1)
				{
					LastPriceKind = PriceKind.MULTI;
					return dResult;
				}
			}

			// Fallback uses the caller-supplied base prices; other modes leave dResult unchanged.
			switch (_bizMode)
			{
				case BizMode.BUY:
					dResult = _buyprice;
					break;
				case BizMode.SALE:
					dResult = _saleprice;
					break;
			}

			return dResult;
		}

		/// <summary>
		/// Lighter variant that takes no price number or base prices: it tries the auto price, then
		/// the special price, then the customer's multi price. The base prices are read from
		/// product_d for the office. It has no event price, applied price or fluctuation window
		/// step, and it does not require a customer code above 0.
		/// </summary>
		public static double GetCustPrice(MjLib.DB.Database _db, int _pcode, int _ccode, BizMode _bizMode, int _ocode, DateTime _sdate, bool _bSilentMode = false, bool _isTornevioCalAuto = false)
		{
			double dResult = 0;

			LastPriceKind = PriceKind.DEFAULT;

			if (_pcode <= 1)
			{
				return 0;
			}

            // 자동단가계산 대상은 SelectPrice 함수 호출하지 않고 여기서 바로 처리
            if (GVar.ConfigDB.AddonLebj6307 && _bizMode == BizMode.SALE && _isTornevioCalAuto &&
                GVar.License.RegisterID == "lebj6307" && FnPrice.TornevioCalAutoPriceYn(_db, _ccode, _pcode))
            {
                LabAutoBigo = string.Empty;
                if (FnPrice.TornevioGetAutoPrice(_db, _sdate, _pcode, _ccode, _ocode, out dResult))
                {
                    LastPriceKind = PriceKind.AUTO;
                    return dResult;
                }
            }



			if (GVar.ConfigDB.OptUseSpecialPrice)
			{
				dResult = GetSpecialPrice(_db, _pcode, _ccode, _bizMode, _sdate, _bSilentMode);
				if (dResult != -1)
				{
					LastPriceKind = PriceKind.SPECIAL;
					return dResult;
				}
			}


			// The customer's stored price number is used as-is, including 0 or negative values,
			// which then match no multi_price row in automatic mode.
			int iCustPrNo = 0;
			string strFieldNm = (_bizMode == BizMode.BUY) ? "buy_price_no" : "sale_price_no";
			string strQry = "SELECT " + strFieldNm + " FROM customers WHERE code = " + _ccode;
			iCustPrNo = (int)_db.ExecuteScalarObject(strQry);

			DataRow rowProdInfo = null;
			double dBuyPrice = 0;
			double dSalePrice = 0;
			double dBasePrice = 0;
			// Prices are per product and office; if no product_d row exists all three stay 0, so
			// the fallback price is 0.
			strQry = "SELECT buyprice, saleprice, baseprice FROM product_d WHERE pcode = " + _pcode + " AND ocode = " + _ocode;
			rowProdInfo = _db.GetDataRow(strQry);
			if (rowProdInfo != null)
			{
				dBuyPrice = (System.Double)rowProdInfo["buyprice"];
				dSalePrice = (System.Double)rowProdInfo["saleprice"];
				dBasePrice = (System.Double)rowProdInfo["baseprice"];
			}

			dResult = GetMultiPrice(_db, _pcode, iCustPrNo, _bizMode, _ocode, dBuyPrice, dSalePrice, dBasePrice);
			if (dResult != -1)
			{
				LastPriceKind = PriceKind.MULTI;
				return dResult;
			}

			switch (_bizMode)
			{
				case BizMode.BUY:
					dResult = dBuyPrice;
					break;
				case BizMode.SALE:
					dResult = dSalePrice;
					break;
			}

			return dResult;
		}

		/// <summary>
		/// 자동단가계산 함수
		/// </summary>
		/// <param name="_db">DB접속 객체</param>
		/// <param name="_sdate">매출일자</param>
		/// <param name="_pcode">상품코드</param>
		/// <param name="_ccode">거래처코드</param>
		/// <param name="_ocode">사업장코드</param>
		/// <param name="_dPrice">금액</param>
		/// <returns>true: 자동단가계산 적용 성공, false: 자동단가계산 적용 실패</returns>
		private static bool TornevioGetAutoPrice(MjLib.DB.Database _db, DateTime _sdate, int _pcode, int _ccode, int _ocode, out double _dPrice)
		{
			// Starts from the product's base price and subtracts up to two independent discounts.
			// The box discount depends on the quantity the customer bought on their latest earlier
			// sale day. The deposit discount is a fixed 500 when the latest receipt is recent
			// enough and the balance is settled. The result is floored at 0. The method returns
			// true only if a discount applied or the base price is 0; on false the caller ignores
			// _dPrice.
			_dPrice = 0;

			bool bResult = false;

			string strQuery = string.Empty;
			double dBasePrice = 0d;
			double dDcPrice = 0d;
			
			double dLastDealQty = 0;
			// Starts outside the deposit window (greater than 0), so the deposit discount cannot
			// apply when either the last sale date or the last receipt date is missing.
			int iDateDiff = 100;

			DataTable dtQuery = null;
			DataRow rowProd = null;
			DataRow rowQuery = null;
			DataRow rowQuery2 = null;
			DataRow rowQuery3 = null;
			DateTime? dtLastSaleDate = null;
			DateTime? dtToday = null;

			// Falls back to the PC clock; replaced below by the database server's NOW() when the
			// product row supplies it.
			DateTime dtMaxSaleDealDate = DateTime.Today;
			DateTime dtToDay = DateTime.Today;

            #region [ 자동할인 변수 ]

			// Each option is parsed with double.Parse; the default "0" disables the box discount
			// (min or max at 0) or the deposit discount (term 0).
			double dMinQty = double.Parse(GVar.ConfigDB.GetValue("자동할인_최소수량", "0")); // 설정(옵션), 자동할인_최소수량
			double dMinQtyPrice = double.Parse(GVar.ConfigDB.GetValue("자동할인_최소수량할인", "0")); // 설정(옵션), 자동할인_최소수량할인
			double dMaxQty = double.Parse(GVar.ConfigDB.GetValue("자동할인_최대수량", "0")); // 설정(옵션), 자동할인_최대수량
			double dMaxQtyPrice = double.Parse(GVar.ConfigDB.GetValue("자동할인_최대수량할인", "0")); // 설정(옵션), 자동할인_최대수량할인
			double dDepositTerm = double.Parse(GVar.ConfigDB.GetValue("자동할인_입금기간", "0")); // 설정(옵션), 자동할인_입금기간

            #endregion

            #region [ 상품 기본단가 가져오기 ]

			// NOW() is taken from the database so the past-date check below follows the server's
			// date rather than the PC's.
			strQuery = "SELECT buyprice, saleprice, baseprice, NOW() AS today FROM product_d";
			strQuery += " WHERE pcode = " + _pcode.ToString();
			strQuery += " AND ocode = " + _ocode.ToString();
			rowProd = _db.GetDataRow(strQuery);
			if (rowProd != null)
			{
				if (rowProd["today"] != DBNull.Value)
				{
					dtToDay = (DateTime)rowProd["today"];
				}

				dBasePrice = (double)rowProd["baseprice"];
			}

			// Dates compare as yyyyMMdd numbers, so only the day counts. A sale dated before the
			// server's today yields a smaller number and returns false, sending back-dated entries
			// through the normal price chain.
			if (long.Parse(_sdate.ToString("yyyyMMdd")) < long.Parse(dtToDay.ToString("yyyyMMdd")))
			{
				return false;
			}

			// A zero base price is accepted as an auto price of 0 with no discount; GetCustPrice
			// then returns 0 marked AUTO.
			if (dBasePrice == 0) // 기본단가 = 0 이면 그대로 입력처리 한다.
			{
				return true;
			}

            #endregion

			// The box discount needs both thresholds set with min strictly below max.
			if (dMinQty > 0 && dMaxQty > 0 && dMinQty < dMaxQty)
			{
                #region [ 거래처, 상품별 매출일자 구하기 ]

				// Finds the latest sale day strictly before the sale date for this customer and
				// office that has non-service lines, so sales entered on the current date do not
				// count.
				strQuery = "SELECT MAX(a.dealdate) AS dealdate";
				strQuery += " FROM sale_m AS a";
				strQuery += " INNER JOIN sale_d AS b ON a.midx = b.midx";
				strQuery += " where";
				strQuery += " a.dealdate < '" + _sdate.ToString("yyyy-MM-dd") + "'";
				strQuery += " AND a.ccode = " + _ccode.ToString();
				strQuery += " AND a.ocode = " + _ocode.ToString();
				strQuery += " AND b.pcode <> 1";

				dtQuery = _db.GetDataTable(strQuery, true, true);
				if (dtQuery != null)
				{
					if (dtQuery.Rows.Count > 0)
					{
						rowQuery = dtQuery.Rows[0];
					}

					if (rowQuery != null && rowQuery["dealdate"] != DBNull.Value)
					{
						dtMaxSaleDealDate = Convert.ToDateTime(rowQuery["dealdate"]);

						// 할인여부 판단하기
						strQuery = "SELECT IFNULL(SUM(b.qty), 0) AS qty";
						// Sums the quantities of every non-service line on that day for the
						// customer and office, across all products, not just this one; IFNULL
						// turns "no lines" into 0.
						strQuery += " FROM sale_m AS a";
						strQuery += " INNER JOIN sale_d AS b ON a.midx = b.midx";
						strQuery += " where";
						strQuery += " a.dealdate = '" + dtMaxSaleDealDate.ToString("yyyy-MM-dd") + "'";
						strQuery += " AND a.ccode = " + _ccode.ToString();
						strQuery += " AND a.ocode = " + _ocode.ToString();
						strQuery += " AND b.pcode <> 1";

						dtQuery = _db.GetDataTable(strQuery, true, true);
						if (dtQuery != null && dtQuery.Rows.Count > 0)
						{
							dLastDealQty = double.Parse(dtQuery.Rows[0]["qty"].ToString());
						}
					}
				}

                #endregion

                // Two tiers: with min 10, max 20, min discount 300 and max discount 500, a
                // last-day total of 15 takes 300 off and 25 takes 500 off. At 5, neither tier
                // applies. The remark gets the threshold formatted with thousands separators
                // followed by the box label.
                if (dLastDealQty >= dMinQty && dLastDealQty < dMaxQty)
				{
					dDcPrice += dMinQtyPrice;
					LabAutoBigo = string.Format("{0:#,##0.#####}", dMinQty) + "박스할인";
					bResult = true;
				}
				else if (dLastDealQty >= dMaxQty)
				{
					dDcPrice += dMaxQtyPrice;
					LabAutoBigo = string.Format("{0:#,##0.#####}", dMaxQty) + "박스할인";
					bResult = true;
				}
			}

			// The deposit discount is evaluated independently of the box discount, and both can
			// add up.
			if (dDepositTerm > 0)
			{
                #region [ 입금일자 차이 가져오기 ]

				strQuery = "SELECT MAX(a.dealdate) AS dealdate";
				strQuery += " FROM sale_m AS a";
				strQuery += " INNER JOIN sale_d AS b ON a.midx = b.midx";
				strQuery += " WHERE";
				strQuery += " a.ccode = " + _ccode.ToString();
				strQuery += " AND a.ocode = " + _ocode.ToString();
				strQuery += " AND a.dealdate < '" + _sdate.ToString("yyyy-MM-dd") + "'";
				strQuery += " AND b.pcode <> 1";

				dtQuery = _db.GetDataTable(strQuery, true, true);
				if (dtQuery != null && dtQuery.Rows.Count > 0)
				{
					rowQuery2 = dtQuery.Rows[0];
				}

				// Latest receipt date for this customer and office with no date limit, so a
				// receipt dated after the sale date still counts.
				strQuery = "SELECT MAX(a.dealdate) AS dealdate";
				strQuery += " FROM receive AS a";
				strQuery += " WHERE";
				strQuery += " a.ccode = " + _ccode.ToString();
				strQuery += " AND a.ocode = " + _ocode.ToString();

				dtQuery = _db.GetDataTable(strQuery, true, true);
				if (dtQuery != null && dtQuery.Rows.Count > 0)
				{
					rowQuery3 = dtQuery.Rows[0];
				}

				if (rowQuery2 != null && rowQuery2["dealdate"] != DBNull.Value)
				{
					dtLastSaleDate = Convert.ToDateTime(rowQuery2["dealdate"]);
				}

				if (rowQuery3 != null && rowQuery3["dealdate"] != DBNull.Value)
				{
					dtToday = Convert.ToDateTime(rowQuery3["dealdate"]);
				}

				if (dtLastSaleDate != null && dtToday != null)
				{
					// Difference in days = last sale day minus last receipt day. A receipt 3 days
					// after the last sale gives -3; a receipt before the last sale gives a
					// positive value.
					iDateDiff = (dtLastSaleDate.Value - dtToday.Value).Days;
				}

                #endregion

                // Qualifies when the receipt falls on or up to term days after the last sale day
                // (term 5 accepts -5 through 0). The balance from bfDateBasedBaln for the sale
                // date must also be 0 or below.
                if (iDateDiff <= 0 && iDateDiff >= (dDepositTerm * -1) && RepairListTable.bfDateBasedBaln(_ccode, BizMode.SALE, _sdate.ToString("yyyy-MM-dd")) <= 0)
				{
					bResult = true;
					dDcPrice += 500;
					// The deposit label stands alone or is joined to an existing box-discount
					// label with "+".
					if (LabAutoBigo == "")
					{
						LabAutoBigo = "입금할인";
					}
					else
					{
						LabAutoBigo += "+입금할인";
					}
				}
			}

			// For example, base 10000 minus box 300 and deposit 500 gives 9200; a discount total
			// at or above the base yields 0.
			_dPrice = dBasePrice - dDcPrice;

			if(_dPrice <= 0)
			{
				_dPrice = 0;
			}

			return bResult;
		}

		/// <summary>
		/// 자동단가계산 함수
		/// 거래처의 자동단가 체크 여부
		/// </summary>
		/// <param name="_db">DB접속 객체</param>
		/// <param name="_ccode">거래처 코드</param>
		/// <param name="_pcode">상품코드</param>
		/// <returns>true: 계산함, false: 계산 안함</returns>
		private static bool TornevioCalAutoPriceYn(MjLib.DB.Database _db, int _ccode, int _pcode)
		{
			// Auto pricing needs the customer's lebj_autopricedc column to parse as 1. Even then,
			// a product whose lebj_autoexclyn text equals "True" is excluded. A missing customer
			// row gives false; a missing product row keeps true.
			string strQuery = string.Empty;
			bool bResult = false;

			strQuery = "SELECT a.lebj_autopricedc";
			strQuery += " FROM customers AS a";
			strQuery += " WHERE";
			strQuery += " a.code = " + _ccode.ToString();

			DataRow rowQuery = _db.GetDataRow(strQuery);
			if (rowQuery != null && int.Parse(rowQuery["lebj_autopricedc"].ToString()) == 1)
			{
				bResult = true;
			}

			if (bResult)
			{
				strQuery = "SELECT a.lebj_autoexclyn";
				strQuery += " FROM product_m AS a";
				strQuery += " WHERE";
				strQuery += " a.code = " + _pcode.ToString();

				DataRow rowQuery2 = _db.GetDataRow(strQuery);
				if (rowQuery2 != null)
				{
					// The column is compared as text against bool.TrueString, so only a value that
					// prints as "True" excludes the product.
					if (rowQuery2["lebj_autoexclyn"].ToString() == true.ToString())
					{
						bResult = false;
					}
				}
			}

			return bResult;
		}

		/// <summary>
		/// 행사 단가 가져오기
		/// </summary>
		/// <param name="_pcode"></param>
		/// <param name="_bizMode"></param>
		/// <param name="_dealDate"></param>
		/// <returns></returns>
		public static double GetEventPrice(MjLib.DB.Database _db, int _pcode, int _ccode, int _ocode, DateTime _sdate, BizMode _bizMode, bool _bSilentMode = false)
		{
			// 매입은 행사가격 사용 안함
			if (_bizMode == BizMode.BUY)
			{
				return -1;
			}

			// With this addon the sale date keeps its day but takes the current clock time, so
			// event windows defined with start and end times are checked against the moment of
			// entry.
			if (GVar.ConfigDB.AddonAllalor)
			{
				DateTime date = DateTime.Now;
				string time = date.ToString("HH:mm:ss");
				_sdate = Convert.ToDateTime(_sdate.ToString("yyyy-MM-dd") + " " + time);
			}

			double dResult = -1;
			// Skips the query when the event table is cached as empty.
			if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.EventPrice)) return dResult;

			DataTable dtEvent = null;
			string strEventName = "";

			string strQry = "";
			// The addon variant also selects the time-of-day columns and the multi-price number
			// with the product's office prices, so each event row can carry its own multi price.
			strQry = "SELECT a.name, a.start_date, a.end_date, c.price ";
			if (GVar.ConfigDB.AddonAllalor)
			{
				strQry += " , a.ocode , a.start_time, a.end_time, c.pcode, c.price_no, pd.buyprice, pd.saleprice, pd.baseprice";
			} 
			strQry += " FROM event_price AS a ";
			strQry += " INNER JOIN event_x_customer AS b ON a.nidx = b.nidx ";
			strQry += " INNER JOIN event_x_product AS c ON a.nidx = c.nidx ";
			if (GVar.ConfigDB.AddonAllalor)
			{
				strQry += " INNER JOIN product_d AS pd ON c.pcode = pd.pcode AND pd.ocode = " + _ocode.ToString();
			}
			strQry += " WHERE ";
			strQry += " a.hidden = 0 ";
			strQry += " AND b.ccode = " + _ccode.ToString();
			strQry += " AND c.pcode = " + _pcode.ToString();
			strQry += " AND a.ocode = " + _ocode.ToString();
			// Matches only visible events linked to both this customer and this product in this
			// office, newest event first.
			strQry += " ORDER BY a.nidx DESC";

			dtEvent = _db.GetDataTable(strQry, true, false);

			if (dtEvent != null && dtEvent.Rows.Count > 0)
			{
				int iEventCnt = 0;

				if (GVar.ConfigDB.AddonAllalor)
				{
                    #region 행사가격에 다중가격 있을경우 행사가격 다중가격 설정 template

					double dMultiPrice = 0;

					// Replaces the event's stored price with the computed multi price where the
					// event row names a price number above 0. AcceptChanges keeps the local table
					// from reporting these edits as changes. GetMultiPrice may open its selection
					// window here in list mode.
					foreach(DataRow drEvent in dtEvent.Rows)
					{
						dMultiPrice = 0;

                        if (int.Parse(drEvent["price_no"].ToString()) > 0)
                        {
                            dMultiPrice = GetMultiPrice(_db, int.Parse(drEvent["pcode"].ToString()), int.Parse(drEvent["price_no"].ToString()), BizMode.SALE, int.Parse(drEvent["ocode"].ToString()),
                                   double.Parse(drEvent["buyprice"].ToString()), double.Parse(drEvent["saleprice"].ToString()), double.Parse(drEvent["baseprice"].ToString()));

                            if (dMultiPrice != -1)
                            {
                                drEvent["price"] = dMultiPrice;
                                drEvent.AcceptChanges();
                            }
                        }
					}

					foreach (DataRow dr in dtEvent.Rows)
					{
						if (_sdate != DateTime.MinValue)
						{
							// Builds the window bounds from the date plus the stored time text
							// with ":00" appended; a missing start or end date makes that side
							// open-ended.
							DateTime dtFirstDate = (dr["start_date"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(((DateTime)(dr["start_date"])).ToString("yyyy-MM-dd") + " " + dr["start_time"].ToString() + ":00");
							DateTime dtLastDate = (dr["end_date"] == DBNull.Value) ? DateTime.MaxValue : Convert.ToDateTime(((DateTime)(dr["end_date"])).ToString("yyyy-MM-dd") + " " + dr["end_time"].ToString() + ":00");

							// Each event whose window contains the sale date counts. With exactly
							// one match, its price and name stay in dResult; a sale date of
							// MinValue matches nothing.
							if (_sdate >= dtFirstDate && _sdate <= dtLastDate)
							{
								dResult = (System.Double)dr["price"];
								strEventName = dr["name"].ToString();
								iEventCnt++;
							}
						}
					}
                    #endregion

					// Two or more matching events are resolved by the user in a list window; a
					// cancel returns -1 so the caller moves on to the next price source.
					if (iEventCnt > 1) // 다중 옵션 팝업
					{
						EventPriceListWindow dialog = new EventPriceListWindow(_bizMode); dialog.m_iCcode = _ccode; dialog.m_iPcode = _pcode; dialog.m_iOcode = _ocode;
						var result = dialog.ShowDialog();

						if (result == true)
						{
							dResult = dialog.ResultValue;
							strEventName = dialog.ResultName;
						}
						else
						{
							dResult = -1;  // 전체 단가 조회는 여기서 -1이 들어가면 밑에서 처리한다.
						}
					}
				}
				else
				{
					#region 행사가격 엔진코어 원본
					foreach (DataRow dr in dtEvent.Rows)
					{
						if (_sdate != DateTime.MinValue)
						{
							// Without the addon, the stored start and end values are compared
							// directly with the sale date, including whatever time part they hold.
							DateTime dtFirstDate = (dr["start_date"] == DBNull.Value) ? DateTime.MinValue : (System.DateTime)(dr["start_date"]);
							DateTime dtLastDate = (dr["end_date"] == DBNull.Value) ? DateTime.MaxValue : (System.DateTime)(dr["end_date"]);

							if (_sdate >= dtFirstDate && _sdate <= dtLastDate)
							{
								dResult = (System.Double)dr["price"];
								strEventName = dr["name"].ToString();
								iEventCnt++;
							}
						}
					}

					if (iEventCnt > 1) // 다중 옵션 팝업
					{
						EventPriceListWindow dialog = new EventPriceListWindow(_bizMode); dialog.m_iCcode = _ccode; dialog.m_iPcode = _pcode; dialog.m_iOcode = _ocode;
						var result = dialog.ShowDialog();

						if (result == true)
						{
							dResult = dialog.ResultValue;
							strEventName = dialog.ResultName;
						}
						else
						{
							dResult = -1;  // 전체 단가 조회는 여기서 -1이 들어가면 밑에서 처리한다.
						}
					}
					#endregion
				}
			}

			// A found price skips confirmation in silent mode or when the PC option is on;
			// otherwise the user must confirm it.
			if (dResult == -1)
			{
				return dResult;
			}

			if (_bSilentMode)
			{
				return dResult;
			}

			if (bool.Parse(GVar.ConfigPC.GetValue("행사단가MSGSKIP", "False")))
			{
				return dResult;
			}

			string skipMsg = Properties.Resources.Str03867 + strEventName + Properties.Resources.Str03892 + "\n\n" + Properties.Resources.Str03891 + string.Format("{0:#,0}", dResult) + Properties.Resources.Str03875 + "\n\n" + Properties.Resources.Str03893;

            var dialog2 = new MsgSkipWinodw(MsgSkipWinodw.SkipType.EVENT_PRICE);
			dialog2.m_SkipMsg = skipMsg;

            // A null dialog result counts as declined, and declining returns -1 so the caller
            // falls through to the special price.
            if (dialog2.ShowDialog() ?? false) return dResult;
            

			return -1;
		}

        /// <summary>
        /// 특별단가 조회하기
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_pcode"></param>
        /// <param name="_ccode"></param>
        /// <param name="_bizMode"></param>
        /// <param name="_sdate"></param>
        /// <param name="_bSilentMode"></param>
        /// <returns></returns>
        public static double GetSpecialPrice(MjLib.DB.Database _db, int _pcode, int _ccode, BizMode _bizMode, DateTime _sdate, bool _bSilentMode = false)
        {
            // Returns the special price for this customer, product and business type, or -1. Only
            // the row returned by GetDataRow is considered, from rows ordered by start date newest
            // first. How it is used depends on OptSpecialPriceType.
            double dResult = -1;
            string strQry = "";
            DataRow rowSp = null;
            if (!GVar.ConfigDB.OptUseSpecialPrice) return dResult;
            if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.SpecialPrice)) return dResult;

            int iOptSpecialPriceType = GVar.ConfigDB.OptSpecialPriceType;

            // The product name and norm are selected only to head the confirmation message.
            strQry = "SELECT a.price, a.start_date, a.end_date , b.name AS pname, b.norm   FROM special_price AS a   INNER JOIN product_m AS b ON a.pcode=b.code  WHERE a.ccode = " + _ccode;
            strQry += "    AND a.pcode = " + _pcode;
            strQry += "    AND a.biztype = " + (int)_bizMode;
            strQry += " ORDER BY a.start_date desc";
            rowSp = _db.GetDataRow(strQry);
            if (rowSp != null)
            {
                switch (iOptSpecialPriceType)
                {
                    // Mode 0 takes the newest special price whatever its date range.
                    case 0: // 가장 최근 특별단가
                        dResult = (double)rowSp["price"];
                        break;
                    case 1: // 단가 선택
                        if (_bSilentMode) break;
                        // Mode 1 opens the fluctuation window for the user to choose a price. It
                        // is skipped in silent mode and when the always-show option is on, because
                        // GetCustPrice already opened that window. A skip or cancel leaves -1.
                        if (bool.Parse(GVar.ConfigDB.GetValue("단가변동표무조건띄움", false.ToString(), true))) break;

                        PriceFluctuationWindow dialog = new PriceFluctuationWindow(_bizMode, _pcode, _ccode, 1);
                        var result = dialog.ShowDialog();

                        if (result == true)
                        {
                            dResult = dialog.price;
                        }
                        break;
                    case 2:
						// Mode 2 uses the price only inside its date range (open ends allowed).
						// Outside it, an alert is shown only when the term-message option is off
						// and GetCustPrice raised the global flag to 1.
						if (_sdate != DateTime.MinValue)
						{
							DateTime dtFirstDate = (rowSp["start_date"] == DBNull.Value) ? DateTime.MinValue : (System.DateTime)(rowSp["start_date"]);
							DateTime dtLastDate = (rowSp["end_date"] == DBNull.Value) ? DateTime.MaxValue : (System.DateTime)(rowSp["end_date"]);

							if (_sdate >= dtFirstDate && _sdate <= dtLastDate)
							{
								dResult = (System.Double)rowSp["price"];
							}
							else if (!GVar.ConfigDB.OptUseSpPriceTermMsgDC && GVar.ConfigDB.g_iSpPriceTermMsgDC == 1)
							{
                                // The alert lists the valid period and the requested sale date.
                                string alertMsg = Properties.Resources.Str03874 + "\n\n" + Properties.Resources.Str03873 + " " + dtFirstDate.ToShortDateString() + " ~ " + dtLastDate.ToShortDateString() + "\n\n" + Properties.Resources.Str03878 + " " + _sdate.ToString();
                                new SpPriceTermAlertWindow(GVar.ConfigDB) { alertMsg = alertMsg }.ShowDialog();
							}
						}
						break;
                }
            }

            // Confirmation is skipped when nothing was found, in silent mode, or when the PC skip
            // option is on.
            if (dResult == -1) return dResult;
            if (_bSilentMode) return dResult;

            if (bool.Parse(GVar.ConfigPC.GetValue("특별단가MSGSKIP", "False"))) return dResult;

            string strTemp = string.Empty;

            if (rowSp != null)
            {
                // The message starts with product name plus norm on its own line, but only when
                // the name is not empty.
                if (rowSp["pname"].ToString() != string.Empty)
                {
                    strTemp += rowSp["pname"].ToString();
                    if (rowSp["norm"].ToString() != string.Empty)
                    {
                        strTemp += rowSp["norm"].ToString();
                    }
                }
                if (strTemp.Length > 0)
                {
                    strTemp += "\n";
                }
            }

            string skipMsg = strTemp + Properties.Resources.Str03879 + "\n\n" + Properties.Resources.Str03877 + string.Format("{0:#,0}", dResult) + Properties.Resources.Str03875 + "\n\n" + Properties.Resources.Str03876;

            var dialog2 = new MsgSkipWinodw(MsgSkipWinodw.SkipType.SPECIAL_PRICE);
            dialog2.m_SkipMsg = skipMsg;

            // Declining or closing the confirmation returns -1, so the caller moves on to the
            // multi price.
            if (dialog2.ShowDialog() ?? false) return dResult;

            return -1;
        }

		/// <summary>
		/// 다중 단가 가져오기
		/// </summary>
		/// <param name="_pcode"></param>
		/// <param name="_multiPriceNo"></param>
		/// <param name="_bizMode"></param>
		/// <returns></returns>
		public static double GetMultiPrice(MjLib.DB.Database _db, int _pcode, int _multiPriceNo, BizMode _bizMode, int _ocode, double _buyprice, double _saleprice, double _baseprice, bool _isPos = false, bool _isPosBaseCust = false)
		{
            // Returns the multi price for a price number, or -1. In list mode (g_iMPriceSelection
            // 1) the user picks from a window; in automatic mode the multi_price row is combined
            // with one of the caller's base prices by its price_type, then rounded to money units.
            double dResult = -1;
            string strQry = "";
            DataRow rowMp = null;

            if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.MultiPrice)) return dResult;

            // POS callers normally skip the list window. When the POS option is 0 ("automatic"),
            // the flag is cleared so the POS caller is treated like any other and may see the
            // list.
            if(_isPos && GVar.ConfigDB.g_iMPriceSelectionOnPos == 0) // 자동일때
            {
                _isPos = false;
            }

            // The same override applies to the POS base customer under its own option.
            if (_isPosBaseCust && GVar.ConfigDB.g_iMPriceSelectionOnPosBaseCust == 0) // 자동일때
            {
                _isPosBaseCust = false;
            }

            if (GVar.ConfigDB.g_iMPriceSelection == 1 && !_isPos && !_isPosBaseCust) // 1:다중가격 목록에서 선택
			{
				#region 다중가격 팝업창 다중가격 다시선택 옵션 사용

				// The chosen row number goes into the global g_iMultiPriceNo, which
				// SaleReCalcPrice later stores with the row's price type; a cancel leaves -1.
				MPriceListWindow dialog = new MPriceListWindow(_bizMode); dialog.m_iPcode = _pcode; dialog.m_iOcode = _ocode;
				dialog.m_iMultiPriceNo = _multiPriceNo; // 다중가격 번호 넘기기
				var result = dialog.ShowDialog();

				if (result == true)
				{
					dResult = dialog.ResultValue; // 다중가격 팝업에서 선택된 금액
					GVar.ConfigDB.g_iMultiPriceNo = dialog.m_iReturnNo; // 다중가격 줄번호 저장
				}
                #endregion
            }
            else // 0:거래처에서 자동으로 불러오기
			{
				#region 다중가격 금액 계산 처리

                // One row per product, price number (seq), business type and office; a missing row
                // returns -1.
                strQry = "SELECT m.price, m.price_type FROM multi_price AS m WHERE m.pcode = " + _pcode + " And m.seq = " + _multiPriceNo + " And m.biztype = " + (int)_bizMode + " And m.ocode = " + _ocode;
                rowMp = _db.GetDataRow(strQry);
                if (rowMp == null)
                {
                    return dResult;
                }

                // The base that relative multi prices build on is set per business type; any base
                // type not listed leaves it at 0.
                MultiPriceBaseType multiPriceBaseType;
                if (_bizMode == BizMode.BUY)
                {
                    multiPriceBaseType = GVar.ConfigDB.BuyMultiPriceBaseType;
                }
                else
                {
                    multiPriceBaseType = GVar.ConfigDB.SaleMultiPriceBaseType;
                }

                double dMpBasePrice = 0d;
                switch (multiPriceBaseType)
                {
                    case MultiPriceBaseType.BuyPrice:
                        dMpBasePrice = _buyprice;
                        break;
                    case MultiPriceBaseType.SalePrice:
                        dMpBasePrice = _saleprice;
                        break;
                    case MultiPriceBaseType.BasePrice:
                        dMpBasePrice = _baseprice;
                        break;
                }

                double dMultiPrice = Convert.ToDouble(rowMp["price"]);

                // price_type 0 is an absolute price, 1 adds the amount to the base, 2 takes that
                // percent of the base. With base 12000, type 2 with 90 gives 10800 and type 1 with
                // -500 gives 11500. Any other type leaves -1.
                switch (Convert.ToSByte(rowMp["price_type"]))
                {
                    case 0:
                        dResult = dMultiPrice;
                        break;
                    case 1:
                        dResult = dMpBasePrice + dMultiPrice;
                        break;
                    case 2:
                        dResult = Math.Round(dMpBasePrice * (dMultiPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        break;
                }


				// Money-unit rounding applies only to the computed types 1 and 2. The unit is
				// 10^(|digit|+1): digit 0 rounds to tens and digit 1 to hundreds. At hundreds,
				// 10840 becomes 10800 (mode 1), 10900 (mode 2) or 10800 (mode 3).
				int optWon;
				int wonRound = 0;
				int wonRoundDigit = 0;
				if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out optWon)) { wonRound = optWon; }
				if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out optWon)) { wonRoundDigit = optWon; }

				if (Convert.ToSByte(rowMp["price_type"]) != 0 && wonRound != 0) //가격표 계산인 경우만, 원단위 옵션이 있을 경우
				{
					double dValue = Math.Pow(10, Math.Abs(wonRoundDigit) + 1);

					switch (wonRound)
					{
						case 1:		// 반올림
							dResult = Math.Round(dResult / dValue, MidpointRounding.AwayFromZero) * dValue;
							break;
						case 2:		// 올림
							dResult = Math.Ceiling(dResult / dValue) * dValue;
							break;
						case 3:		// 내림
							dResult = Math.Floor(dResult / dValue) * dValue;
							break;
					}
				}
				#endregion
			}

            return dResult;
		}
        /// <summary>
        /// Same computation as the automatic branch above, using values the caller already holds,
        /// with no query and no list window; it still returns -1 when multi_price is cached as
        /// empty.
        /// </summary>
        public static double GetMultiPrice(double _multiprice, BizMode _bizMode, int _price_type, double _buyprice, double _saleprice, double _baseprice)
        {
            double dResult = -1;

            if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.MultiPrice)) return dResult;

            double dMpBasePrice = 0d;
            MultiPriceBaseType multiPriceBaseType;
            if (_bizMode == BizMode.BUY)
            {
                multiPriceBaseType = GVar.ConfigDB.BuyMultiPriceBaseType;
            }
            else
            {
                multiPriceBaseType = GVar.ConfigDB.SaleMultiPriceBaseType;
            }
            switch (multiPriceBaseType)
            {
                case MultiPriceBaseType.BuyPrice:
                    dMpBasePrice = _buyprice;
                    break;
                case MultiPriceBaseType.SalePrice:
                    dMpBasePrice = _saleprice;
                    break;
                case MultiPriceBaseType.BasePrice:
                    dMpBasePrice = _baseprice;
                    break;
            }

            switch (_price_type)
            {
                case 0:
                    dResult = _multiprice;
                    break;
                case 1:
                    dResult = dMpBasePrice + _multiprice;
                    break;
                case 2:
                    dResult = Math.Round(dMpBasePrice * (_multiprice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                    break;
            }


            int optWon;
            int wonRound = 0;
            int wonRoundDigit = 0;
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out optWon)) { wonRound = optWon; }
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out optWon)) { wonRoundDigit = optWon; }

            // As above, only computed price types get money-unit rounding; type 0 keeps the stored
            // value exactly.
            if (Convert.ToSByte(_price_type) != 0 && wonRound != 0) //가격표 계산인 경우만, 원단위 옵션이 있을 경우
            {
                double dValue = Math.Pow(10, Math.Abs(wonRoundDigit) + 1);

                switch (wonRound)
                {
                    case 1:		// 반올림
                        dResult = Math.Round(dResult / dValue, MidpointRounding.AwayFromZero) * dValue;
                        break;
                    case 2:		// 올림
                        dResult = Math.Ceiling(dResult / dValue) * dValue;
                        break;
                    case 3:		// 내림
                        dResult = Math.Floor(dResult / dValue) * dValue;
                        break;
                }
            }
            return dResult;
        }
        public static double CalcSupply(double _tot)
		{
			// Splits a tax-inclusive total into its supply amount by dividing by SUPPLY_C. The
			// quotient is first rounded to 5 decimals so float noise does not tip the final
			// rounding. OptTaxRoundType 0 truncates, 1 rounds half away from zero, 2 ceils, and
			// any other value yields 0. With a divisor of 1.1, 10005 gives 9095.45455 and mode 0
			// gives 9095.
			double dResult = 0.0;

			double dVal = Math.Round(_tot / GVar.ConfigDB.SUPPLY_C, 5);

			switch (GVar.ConfigDB.OptTaxRoundType)
			{
				case  0 : dResult = Math.Truncate(dVal); break;
				case  1 : dResult = Math.Round(dVal, MidpointRounding.AwayFromZero); break;
				case  2 : dResult = Math.Ceiling(dVal); break;
			}

			return dResult;
		}

		public static double CalcVatIncluding(double _tot)
		{
			double dResult = 0.0;

			// VAT inside a tax-inclusive total, rounded in the opposite direction to CalcSupply
			// (mode 0 ceils, mode 2 truncates) so the two parts add back to the total. With a
			// divisor of 1.1, 10005 gives 909.54545, mode 0 gives 910, and 9095 + 910 = 10005.
			double dVal = Math.Round(_tot - (_tot / GVar.ConfigDB.SUPPLY_C), 5);

			switch (GVar.ConfigDB.OptTaxRoundType)
			{
				case 0: dResult = Math.Ceiling(dVal); break;
				case 1: dResult = Math.Round(dVal, MidpointRounding.AwayFromZero); break;
				case 2: dResult = Math.Truncate(dVal); break;
			}

			return dResult;
		}

		public static double CalcVatExcluding(double _supply)
		{
			double dResult = 0.0;

			// VAT added on top of a supply amount, rounded in the same direction as CalcSupply for
			// the mode. With VAT_C 0.1, supply 9095 gives 909.5, truncated to 909 in mode 0.
			switch (GVar.ConfigDB.OptTaxRoundType)
			{
				case 0: dResult = Math.Truncate(_supply * GVar.ConfigDB.VAT_C); break;
				case 1: dResult = Math.Round(_supply * GVar.ConfigDB.VAT_C, MidpointRounding.AwayFromZero); break;
				case 2: dResult = Math.Ceiling(_supply * GVar.ConfigDB.VAT_C); break;
			}

			return dResult;
		}

		// 금액,할인,과세유형에 대한 매출가격 계산
		// 금액 = 단가 x 수량
		// 할인 = 특별할인 + 거래처/상품군/상품 할인
		// 금액 - 할인 = 결제금액
		// 거래처유형
		//    - 별도 : 결제금액을 공급가액으로 보고 이로부터 과세금액을 계산
		//    - 포함 : 결제금액 안에 과세금액이 포함되어 있다고 보고 이로부터 공급가액, 과세금액을 계산
		//    - 추가 : 결제금액으로 앞으로 계산한 뒤 할인, 공급가액과 과세금액이 확정되면 이를 이용해 단가 재계산
		public static void GetAmtVatTot(double _amount, TaxType _productTaxType, TaxCalculateType _custTaxCalcType, out double _supl, out double _vat, out double _tot, double _dc = 0, BizMode _bizmode = BizMode.BOTH)
		{
			// Splits an amount into supply, VAT and total per the tax case in the comments above.
			// The units-digit cut option is read per business type, so BOTH never cuts. Only
			// NORMAL_TAX products use the customer's calculation type; any other product tax type
			// is handled like case 0 (no VAT).
			double dSupl = 0d;
			double dVat = 0d;
			double dTot = 0d;

			bool bIgnoreOneWon = false;
			if (_bizmode == BizMode.SALE) bIgnoreOneWon = GVar.ConfigDB.GetValue("매출1원절사", "False") == "True";
			else if (_bizmode == BizMode.BUY) bIgnoreOneWon = GVar.ConfigDB.GetValue("매입1원절사", "False") == "True";

			int taxCalc = 0;
			if (_productTaxType.Equals(TaxType.NORMAL_TAX))
			{
				taxCalc = (int)_custTaxCalcType;
			}

			switch (taxCalc)
			{
				case 0:		//별도
				case 3:		//제로
					dSupl = _amount - _dc;
					dVat = 0;
					if(bIgnoreOneWon)
					{
						// Dropping the units digit by remainder moves toward zero: 12345 becomes
						// 12340, -12345 becomes -12340, and 12345.5 also becomes 12340.
						double mod10 = dSupl % 10;
						if (mod10 != 0) dSupl -= mod10;
					}
					break;

				case 1:		//포함
					// The amount after discount is treated as the gross; CalcSupply takes the
					// supply and VAT is the remainder, so supply + VAT always equals the gross.
					double dInc = _amount - _dc;
                    if (bIgnoreOneWon)
                    {
                        double mod10 = dInc % 10;
                        if (mod10 != 0) dInc -= mod10;
                    }
                    dSupl = CalcSupply(dInc);
					dVat = dInc - dSupl;
					break;

				case 2:		//추가
					// The amount is treated as supply before tax. With OptDcApplyAmtType 1, the
					// discount comes off the supply before VAT: 10000 with discount 1000 and VAT_C
					// 0.1 gives 9000 + 900.
					dSupl = _amount;
					if(GVar.ConfigDB.OptDcApplyAmtType == 1 && _dc != 0) dSupl -= _dc;	//공급가부터 할인율 적용
					dVat = CalcVatExcluding(dSupl);

					// With OptDcApplyAmtType 0, VAT is added first and the discount comes off the
					// gross, which is split again. 10000 + 1000 - 1000 = 10000, and with divisor
					// 1.1 in truncate mode that gives 9090 + 910.
					if (GVar.ConfigDB.OptDcApplyAmtType == 0 && _dc != 0) //합계에서 할인율 적용
					{                        
                        double dAdd = dSupl + dVat - _dc;
                        if (bIgnoreOneWon)
                        {
                            double mod10 = dAdd % 10;
                            if (mod10 != 0) dAdd -= mod10;
                        }

                        dSupl = CalcSupply(dAdd);
						dVat = dAdd - dSupl;
					}
					else if(bIgnoreOneWon) //1원절사의 경우 합계금액으로 공급/세액 처리해야함
					{
						double dAdd = dSupl + dVat;
						double mod10 = dAdd % 10;
						if(mod10 != 0)
						{
							dAdd -= mod10;

							dSupl = CalcSupply(dAdd);
							dVat = dAdd - dSupl;
						}
					}
					break;
			}
            
            // For a fixed set of database users, an extra option rounds supply and VAT separately
            // to tens, and the total is rebuilt from the rounded parts. Supply 9095 and VAT 910 in
            // floor mode give 9090 + 910 = 10000. A mode value other than 0 to 2 leaves that part
            // at 0.
            if (GVar.Db.DbUser == "tkekcom_" || GVar.Db.DbUser == "dalvalia" || GVar.Db.DbUser == "prinelor")
            {
                if(bool.Parse(GVar.ConfigDB.GetValue("원단위금액처리여부", "False")))
                {
                    _supl = 0;
                    _vat = 0;
                    switch (GVar.ConfigDB.OptAmtOneRoundType)
                    {
                        case 0:		// 내림 Math.Truncate
                            _supl = Math.Floor(dSupl / 10) * 10;
                            break;
                        case 1:		// 반올림 Math.Round
                            _supl = (Math.Round(dSupl / 10, MidpointRounding.AwayFromZero)) * 10;
                            break;
                        case 2:		// 올림 Math.Ceiling
                            _supl = Math.Ceiling(dSupl / 10) * 10;
                            break;
                    }

                    switch (GVar.ConfigDB.OptTaxOneRoundType)
                    {
                        case 0:		// 내림 Math.Truncate
                            _vat = Math.Floor(dVat / 10) * 10;
                            break;
                        case 1:		// 반올림 Math.Round
                            _vat = (Math.Round(dVat / 10, MidpointRounding.AwayFromZero)) * 10 ;
                            break;
                        case 2:		// 올림 Math.Ceiling
                            _vat = Math.Ceiling(dVat / 10) * 10;
                            break;
                    }
                    _tot = _supl + _vat;
                    
                }
                else
                {
                    _supl = dSupl;
                    _vat = dVat;
                    _tot = dSupl + dVat;
                }
            }
            else
            {
                _supl = dSupl;
                _vat = dVat;
                _tot = dSupl + dVat;
            }
		}

		/// <summary>
		/// 매출 -> 총액, 수량을 이용해서 단가, 공급가액, 세액 도출
		/// 공급/세액 도출 => 품목별 설정된 과세유형에 의해 결정
		/// (=거래처의 과세유형은 고려하지 않음)
		/// 단가는 수량에 대한 나머지 값이 존재하면 결과값에 영향을 주므로
		/// 과세유형
		/// 
		/// 1. 과세(거래처 추가적용) 경우 
		///		- 총액/1.1
		///	2. 이외
		///		- 총액/수량
		/// 
		/// </summary>
		public static void GetPriceAmtVatByTotal(double _total, double _qty, TaxType _productTaxType, TaxCalculateType _custTaxCalcType, out double _price, out double _supl, out double _vat)
		{
			// Works backwards from a line total and quantity; a zero quantity or total leaves
			// price, supply and VAT at 0.
			_price = 0;
			_supl = 0;
			_vat = 0;

			if (_qty == 0 || _total == 0)
			{
				return;
			}

			// Only a normal-tax product under the adding type strips tax from the unit price, with
			// the fixed divisor 1.1: total 11000 over qty 4 gives 2500. Every other case divides
			// the total straight by the quantity.
			if (_custTaxCalcType == TaxCalculateType.ADD_TAX && _productTaxType == TaxType.NORMAL_TAX)
			{
				_price = (Math.Round(_total / 1.1d / _qty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
			}
			else
			{
				_price = (Math.Round((_total / _qty), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
			}

			int taxCalc = 0;
			if (_productTaxType.Equals(TaxType.NORMAL_TAX))
			{
				taxCalc = (int)_custTaxCalcType;
			}

			// Supply and VAT are split from the total as a gross for any tax case other than 0 and
			// 3, including the adding type, using CalcSupply.
			switch(taxCalc)
			{
				case 0:		//별도
				case 3:		//제로
					_supl = _total;
					_vat = 0;
					break;
				default:
					_supl = CalcSupply(_total);
					_vat = _total - _supl;
					break;
			}
		}


		/// <summary>
		/// 총액 -> 순수매출액, 부가세 도출
		/// 합계액에서 향후 할인은 고려하지 않는다.
		/// 
		/// 1. 공급가액, 세액효과 = 0 (면세, 영세 제품군이면)
		/// 2. 매출가격 과세유형 = 추가  => 총액 = 공급가, 세액 = 1.1을 곱하기 떄문에 우수리발생
		/// 3. 거래처/제품 과세유형 = 일치  => 총액 = 공급가, 세액
		/// 4. 거래처/공급포함, 제품/과세
		///	@param : 공급가액
		///	@return : 세액
		/// </summary>
		/// <param name="_oldAmount"></param>
		/// <param name="_price"></param>
		/// <param name="_vat"></param>
		/// <param name="_qty"></param>
		/// <param name="_dc"></param>
		/// <param name="_productTaxType"></param>
		/// <param name="_custVatType"></param>
		/// <param name="_newPrice"></param>
		/// <param name="_newDc"></param>
		/// <param name="_newVat"></param>
		/// <param name="_newTot"></param>
		/// <returns></returns>
		public static void GetPriceVatTotalByAmount(double _amount, double _oldAmount, double _vat, double _qty, double _price, double _dc, TaxType _productTaxType, TaxCalculateType _custTaxCalcType,
			out double _newPrice, out double _newDc, out double _newVat, out double _newTot)
		{
			// Defaults return the inputs unchanged, with total = old amount + old VAT. This is
			// what comes back when the quantity is 0. An amount of 0 clears every output.
			_newPrice = _price;
			_newDc = _dc;
			_newVat = _vat;
			_newTot = _oldAmount + _vat;

			if (_amount == 0)
			{
				_newPrice = 0;
				_newDc = 0;
				_newVat = 0;
				_newTot = 0;

				return;
			}

			if (_qty == 0)
			{
				return;
			}

			TaxCalculateType cType;

			// Tax-free and zero-rated products override the customer's calculation type.
			switch (_productTaxType)
			{

				case TaxType.FREE_TAX:
					cType = TaxCalculateType.NO_TAX;
					break;
				case TaxType.ZERO_TAX:
					cType = TaxCalculateType.ZERO_TAX;
					break;
				default:
					cType = _custTaxCalcType;
					break;
			}

			

			double dDiff = _amount - _oldAmount;

			// A change of exactly ±1 with existing VAT is absorbed into the VAT so the total stays
			// put. Old 10000 with VAT 1000 edited to 10001 gives VAT 999, while price, discount
			// and the pre-set total (11000) stay as they were.
			if (Math.Abs(dDiff) == 1 && _vat != 0)
			{
				_newVat = _vat - dDiff;
				return;
			}

			if (cType == TaxCalculateType.INCLUDE || cType == TaxCalculateType.ADD_TAX)
			{
				// For the including and adding types, VAT is a tenth of the amount rounded down:
				// 12345 gives 1234. Other types keep the VAT passed in.
				_newVat = Math.Floor(_amount / 10);
			}

			_newTot = _amount + _newVat;

			double dValue;

			// Under the adding type the price is rebuilt from the net amount; otherwise from the
			// total including VAT.
			if (cType == TaxCalculateType.ADD_TAX)
			{
				dValue = _amount;
			}
			else
			{
				dValue = _newTot;
			}

			// A discount at or above the rebuilt value would make the line negative, so it is
			// dropped.
			if (Math.Abs(dValue) <= _dc)
			{	//할인 초과발생
				_newDc = 0;
			}

			if (_newDc != 0)
			{
				dValue += _newDc;
			}

			// The discount is added back before dividing because the price is pre-discount. Under
			// the including type, amount 9000 gives VAT 900 and total 9900, and with discount 1000
			// and qty 2 that is 10900 / 2 = 5450.
			_newPrice = (Math.Round(dValue / _qty, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero));
		}

		/// <summary>
		/// 할인율 
		///  - 거래처할인율, 거래처/상품군 할인율, 거래처/상품별 할인율의 유효한 값
		///  - 외부에서 거래처 할인율(_custDcPct)을 전달하는 경우 해당 할인율을 기본적용한다. (-1경우 포함)
		/// </summary>
		/// <param name="_bizMode"></param>
		/// <param name="_ccode"></param>
		/// <param name="_pcode"></param>
		/// <param name="_custDcPct"></param>
		/// <returns></returns>
		public static double GetBatchDc(MjLib.DB.Database _db, BizMode _bizMode, int _ccode, int _pcode, double _custDcPct=-1)
		{
			// Returns a discount percentage: the customer's rate if not 0, otherwise (sales only)
			// the customer's rate for the product's category, otherwise 0. LastDcKind records
			// which one applied.
			LastDcKind = DiscountKind.NONE;

			if(_pcode == 1)
			{
				return 0;
			}

			// -1 means "not supplied", so the rate is read from the customer's buy or sale column;
			// any other value, 0 included, is used as given.
			if (_custDcPct == -1) //할인율이 전달되지 않았다면 전달
			{
				string qry = string.Format("select {0} from customers where code = {1}", _bizMode == BizMode.BUY ? "buy_dcrate" : "sale_dcrate", _ccode);
				_custDcPct = Convert.ToDouble(_db.ExecuteScalar(qry));
			}

			if (_custDcPct != 0)
			{
				LastDcKind = DiscountKind.CUSTOMER_DC;
				return _custDcPct;
			}

			// Purchases use the customer rate only, never a category rate.
			if (_bizMode == BizMode.BUY)
			{
				return 0;
			}

			double dResult = GetProdClassDcPercent(_db, _ccode, _pcode, -1);
			if (dResult != 0)
			{
				LastDcKind = DiscountKind.PROD_CLASS_DC;
				return dResult;
			}

			return 0;
		}

		private static double GetProdClassDcPercent(MjLib.DB.Database _db, int _ccode, int _pcode, int _pclassCode = -1)
		{
			// With no category code (0 or below) the product's category is looked up in a
			// subquery; callers in this file always pass -1. An empty scalar result means no rate
			// and gives 0.
			if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.ProductCategoryDc)) return 0;

			string qry;

			if (_pclassCode <= 0)
			{
				qry = string.Format("select dc from product_category_dc where ccode = {0} and prod_cate_code = (select prod_cate_code from product_m where code = {1})", _ccode, _pcode);
			}
			else
			{
				qry = string.Format("select dc from product_category_dc where ccode = {0} and prod_cate_code = {1}", _ccode, _pclassCode);
			}
			string strV = _db.ExecuteScalar(qry);
			if (strV != string.Empty)
			{
				return Convert.ToDouble(strV);
			}

			return 0;
		}

		/// <summary>
		/// Gets the special dc amount.
		/// </summary>
		/// <param name="_db">The _db.</param>
		/// <param name="_pcode">The _pcode.</param>
		/// <param name="_ccode">The _ccode.</param>
		/// <param name="_bizMode">The _biz mode.</param>
		/// <param name="_sdate">The _sdate.</param>
		/// <param name="_qty">The _qty.</param>
		/// <param name="_tot">The _tot.</param>
		/// <param name="_dRealSpecialDc">The _d real special dc.</param>
		/// <returns></returns>
		public static double GetSpecialDcAmount(MjLib.DB.Database _db, int _pcode, int _ccode, BizMode _bizMode, DateTime _sdate, double _qty, double _tot, out double _dRealSpecialDc)
		{
			// Returns the special discount as an amount for the whole line and passes the raw
			// table value out through _dRealSpecialDc. That value is 0 whenever no discount
			// applies, including when the user declines. Only the newest row by start date is
			// considered, and only when the sale date falls inside its range.
			double result = 0.0;
			string qry = "";
			DataRow rowSp = null;
			_dRealSpecialDc = 0;

			if (!GVar.ConfigDB.OptUseSpecialDc) return 0;
            if (EmptyChecker.IsEmpty(EmptyChecker.CheckTables.SpecialDc)) return 0;
			if (_pcode == 1) { return 0; } //서비스상품이면 0

			qry = string.Format("SELECT dc, start_date, end_date FROM special_dc WHERE ccode = {0} AND pcode = {1} AND biztype = {2} ORDER BY start_date desc", _ccode, _pcode, (int)_bizMode);
			rowSp = _db.GetDataRow(qry);
			if (rowSp != null && _sdate != DateTime.MinValue)
			{
				DateTime dtFirstDate = (rowSp["start_date"] == DBNull.Value) ? DateTime.MinValue : (System.DateTime)(rowSp["start_date"]);
				DateTime dtLastDate = (rowSp["end_date"] == DBNull.Value) ? DateTime.MaxValue : (System.DateTime)(rowSp["end_date"]);

				if (_sdate >= dtFirstDate && _sdate <= dtLastDate)
				{
					result = (System.Double)rowSp["dc"];
				}
			}

			_dRealSpecialDc = result;
			if (_dRealSpecialDc == 0) return 0;

			string skipMsg;
			// Unless the PC skip option is on, the user must confirm; declining sets both the out
			// value and the return to 0.
			if (!bool.Parse(GVar.ConfigPC.GetValue("특별할인MSGSKIP", "False")))
			{
				skipMsg = Properties.Resources.Str03881 + "\n\n" + Properties.Resources.Str03882 + string.Format("{0:#,0}", _dRealSpecialDc) + Properties.Resources.Str03875 + "\n\n" + Properties.Resources.Str03884 + "\n" + Properties.Resources.Str03885;

                var dialog = new MsgSkipWinodw(MsgSkipWinodw.SkipType.SPECIAL_DC);
				dialog.m_SkipMsg = skipMsg;

                if ( ! (dialog.ShowDialog() ?? false))
                {
                    _dRealSpecialDc = 0;
                    return 0;
                }
			}

			// Input type 0 treats the value as an amount per unit. Other types treat it as a
			// percent, but a value of 100 or more prompts whether to take it as an amount instead.
			// With total 50000, 5 percent gives 2500; amount 300 at qty 4 gives 1200.
			bool spDcPct = true;
			if (GVar.ConfigDB.OptSpecialDcInputType == 0) spDcPct = false;
			else { spDcPct = true; if (result >= 100) { skipMsg = string.Format(Properties.Resources.Str03890 + "\n" + Properties.Resources.Str03883 + "\n\n" + Properties.Resources.Str03880 + "\n" + Properties.Resources.Str03886, result); if (MsgBox.ShowYesNo(skipMsg, Properties.Resources.Str03887, true) == MessageBoxResult.Yes) spDcPct = false; } }

			if (spDcPct) result = Math.Round(_tot * (result / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
			else result = Math.Round(result * _qty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

			//금액할인(특별할인) + (특별할인으로 받는 금액을 10원단위로 절사/반올림/올림)
			if(_bizMode == BizMode.SALE)
			{
				if (GVar.ConfigDB.OptDecStandard == 0) // 할인절사
				{
					result = DiscountRoundUpDown(result);
				}
				else // 마진율보장 = 총액 - 할인액(총액 - 할인액)
				{
					result = _tot - DiscountRoundUpDown(_tot - result);
				}
			}

			LastDcKind = DiscountKind.SPECIAL;
			return result;
		}

		// 할인 원단위 절사 처리
		public static double DiscountRoundUpDown(double _dcAmount)
		{
			// Unparseable options fall back to digit 0 and no rounding. The rounding itself is
			// done by WonRoundUpDown.
			int optWon;
			int wonRoundDigit;
			if (int.TryParse(GVar.ConfigDB.GetValue("할인원단위자리수", "0"), out optWon)) { wonRoundDigit = optWon; }
			else { wonRoundDigit = 0; }

			RoundUpDownMethod wonRound;
			if (int.TryParse(GVar.ConfigDB.GetValue("할인원단위처리", "0"), out optWon)) { wonRound = (RoundUpDownMethod)optWon; }
			else { wonRound = RoundUpDownMethod.NONE; }

			return _dcAmount = WonRoundUpDown(_dcAmount, wonRoundDigit, wonRound);
		}

		// 절사 원단위
		private static double WonRoundUpDown(double _number, int _numDigits, RoundUpDownMethod _updownMethod)
		{
			// The unit is 10^(|digits|+1), so digits 0 and -1 both round to tens. Rounding 2345 at
			// tens gives 234.5, then 235, then 2350.
			if (_updownMethod == RoundUpDownMethod.NONE) return _number;

			double pow;
			pow = Math.Pow(10, Math.Abs(_numDigits) + 1);

			switch (_updownMethod)
			{
				case RoundUpDownMethod.ROUND: return Math.Round(_number / pow, MidpointRounding.AwayFromZero) * pow; // 반올림
				case RoundUpDownMethod.ROUNDUP: return Math.Ceiling(_number / pow) * pow; // 올림
				case RoundUpDownMethod.ROUNDDOWN: return Math.Floor(_number / pow) * pow; // 내림
			}

			return _number;
		}

		// 할인율 원단위
		private static double DcRoundUpDown(double _number, int _decimals)
		{
			// Rounds to decimal places rather than money units. The option defaults to 1, and both
			// NONE and an unparseable value fall back to half-away-from-zero rounding; the up and
			// down modes use MathUtil.
			int optWon; RoundUpDownMethod dcRound;
			if (int.TryParse(GVar.ConfigDB.GetValue("할인소수점처리", "1"), out optWon)) {  dcRound = (RoundUpDownMethod)optWon; } 
			else { dcRound = RoundUpDownMethod.ROUND; }
			if (dcRound == RoundUpDownMethod.NONE) { dcRound = RoundUpDownMethod.ROUND; }

			switch (dcRound)
			{				
				case RoundUpDownMethod.ROUNDUP: return MathUtil.RoundUp(_number, _decimals);  
				case RoundUpDownMethod.ROUNDDOWN: return MathUtil.RoundDown(_number, _decimals);  
				default : return Math.Round(_number, _decimals, MidpointRounding.AwayFromZero); // 반올림
			}
		}

		public static double GetAllDiscount(MjLib.DB.Database _db, BizMode _bizMode, DateTime _sdate, int _ccode, int _pcode, double _custDcPct, double _qty, double _price, bool _isSpecialPrice, double _tot, out bool _isApplyDcToPrice, bool _isMultiPrice = false)
		{
			// The return value has two meanings. Normally it is the discount amount for the line.
			// When a batch discount is applied to the unit price, it is the reduced unit price
			// instead, with _isApplyDcToPrice set true. A special discount takes priority, and the
			// batch discount is tried only when no special discount applied.
			double result = 0.0, dBias;
			_isApplyDcToPrice = false;

			LastDcKind = DiscountKind.NONE;

			if (_pcode == 1) { return 0; } //서비스상품이면 0

			// The raw special discount arrives in result through the out parameter, while dBias
			// holds the computed amount; result == 0 below means no special discount applied.
			dBias = GetSpecialDcAmount(
				_db, _pcode, _ccode, _bizMode, _sdate, _qty, _tot, out result);
            bool? IsFranchise = false;

            // 다중가격&일괄할인 (상품 프랜차이즈 여부 확인)
            if (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("tkekcom"))
            {
                string strBQry = string.Format("SELECT p.franchise FROM product_m AS p WHERE p.code = {0}", _pcode);
                DataRow BRow = GVar.Db.GetDataRow(strBQry);
                if (BRow != null)
                {
                    IsFranchise = Convert.ToBoolean(BRow["franchise"]);
                }
                if (GVar.ConfigDB.OptUseMultiPriceAndBatchDC && IsFranchise == true)
                {
                    GVar.ConfigDB.OptUseMultiPriceAndBatchDC = true;
                }
                else if (GVar.ConfigDB.OptUseMultiPriceAndBatchDC == true && IsFranchise == false)
                {
                    GVar.ConfigDB.OptUseMultiPriceAndBatchDC = true;
                }
                else if (GVar.ConfigDB.OptUseMultiPriceAndBatchDC == false && IsFranchise == true)
                {
                    GVar.ConfigDB.OptUseMultiPriceAndBatchDC = false;
                }
                else if (GVar.ConfigDB.OptUseMultiPriceAndBatchDC == false && IsFranchise == false)
                {
                    GVar.ConfigDB.OptUseMultiPriceAndBatchDC = false;
                }
            }

			// For the listed database users, a multi-priced line gets the batch discount only when
			// the multi-price-and-batch option is on; lines without a multi price use the general
			// rule below.
			if (_isMultiPrice && (GVar.Db.DbUser.Equals("zendatro") || GVar.Db.DbUser.Equals("talbeto") || GVar.Db.DbUser.Equals("telvidor") || GVar.Db.DbUser.Equals("tkekcom")))
			{
                if (result == 0)
                {
                    if (GVar.ConfigDB.OptUseMultiPriceAndBatchDC == true)
                    {
                        double batchDc = GetBatchDc(_db, _bizMode, _ccode, _pcode, _custDcPct);
                        if (batchDc != 0)
                        {
                            if (GVar.ConfigDB.OptUseCustDcToPrice)
                            {
                                _isApplyDcToPrice = true;
                                // For example, price 1234 with 10 percent gives 123.4, which
                                // becomes 123 at 0 price decimals; rounding down at tens then
                                // gives 120 for a sale, and 1234 - 120 = 1114 is returned as the
                                // new price.
                                double baseValue = DcRoundUpDown(_price * (batchDc / 100), GVar.ConfigDB.OptPriceDecNum);
                                if (_bizMode == BizMode.SALE)
                                {
                                    baseValue = DiscountRoundUpDown(baseValue);
                                }
                                _price -= baseValue;
                                return _price;
                            }

                            // Otherwise the batch rate applies to the line total, rounded to
                            // amount decimals and, for sales, to money units.
                            dBias = DcRoundUpDown(_tot * (batchDc / 100), GVar.ConfigDB.OptAmtDecNum);

                            if (_bizMode == BizMode.SALE)
                            {
                                dBias = DiscountRoundUpDown(dBias);
                            }
                        }
                    }
                }
            }
			else if (result == 0)
			{
				// A line priced by special price gets the batch discount only if the
				// special-price-and-batch option allows it.
				if ((_isSpecialPrice == false || 	//특별단가적용은 상품별 할인만 적용한다 Req. 2019-06-19
					GVar.ConfigDB.OptUseSpPriceAndBatchDC))		//특별단가에서 할인적용 체크일때만 할인율 적용
				{
					double result1 = GetBatchDc(_db, _bizMode, _ccode, _pcode, _custDcPct);
					if (result1 != 0)
					{
						if (GVar.ConfigDB.OptUseCustDcToPrice)	//제품 단가(혹은 거래처 단가)에 할인율 적용
						{
							_isApplyDcToPrice = true;
							double baseValue = DcRoundUpDown(_price * (result1 / 100), GVar.ConfigDB.OptPriceDecNum);
							if (_bizMode == BizMode.SALE)
							{
								baseValue = DiscountRoundUpDown(baseValue);
							}
							_price -= baseValue;
							return _price;
						}

						dBias = DcRoundUpDown(_tot * (result1 / 100), GVar.ConfigDB.OptAmtDecNum);

						if (_bizMode == BizMode.SALE)
						{
							dBias = DiscountRoundUpDown(dBias);
						}
					}
				}
			}

			// The addon's pack and quantity discount is added on top for sales, whichever discount
			// path ran before.
			if (GVar.ConfigDB.AddonZalletra563Yn && _bizMode == BizMode.SALE)
			{
				dBias += GetZalletraAddDiscount(_db, _pcode, _qty);
			}
			

			return dBias;
		}

		public static double GetAllDiscountPrice(MjLib.DB.Database _db, BizMode _bizMode, DateTime _sdate, int _ccode, int _pcode, double _custDcPct, double _qty, double _price, bool _isSpecialPrice, double _tot)
		{
			// Returns a unit price in every case: unchanged for service items, when a special
			// discount applies, or when no batch rate exists. The special discount is looked up
			// only to decide whether batch pricing is skipped. Its amount is not subtracted here.
			double result2 = 0.0;

			LastDcKind = DiscountKind.NONE;

			if (_pcode == 1) { return _price; } //서비스상품이면 단가 그대로

			GetSpecialDcAmount(
				_db,
				_pcode,
				_ccode,
				_bizMode,
				_sdate,
				_qty,
				_tot,
				out result2);

			if (result2 == 0)
			{
				if ((_isSpecialPrice == false || 	//특별단가적용은 상품별 할인만 적용한다 Req. 2019-06-19
					GVar.ConfigDB.OptUseSpPriceAndBatchDC))		//특별단가에서 할인적용 체크일때만 할인율 적용
				{
					double result1 = GetBatchDc(_db, _bizMode, _ccode, _pcode, _custDcPct);
					if (result1 != 0)
					{
						// The percentage discount on the unit price is rounded to price decimals;
						// for sales it is then rounded by one of the two standards below.
						double dBias = Math.Round(((_price * (result1 / 100))), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);

						if (_bizMode == BizMode.SALE)
						{
							if (GVar.ConfigDB.OptDecStandard == 0) // 할인절사
							{
								dBias = DiscountRoundUpDown(dBias);
								_price -= dBias;
							}
							else // 마진율보장 = 총액 - 할인액(총액 - 할인액)
							{
								// Margin mode rounds the discounted price itself. For price 1234
								// and discount 123.4, the net 1110.6 rounds down at tens to 1110.
								_price = DiscountRoundUpDown(_price - dBias);
							}
						}

						return _price;
					}
				}
			}

			return _price;
		}

		public static double GetAllDiscount(MjLib.DB.Database _db, BizMode _bizMode, DateTime _sdate, int _ccode, int _pcode, double _custDcPct, double _qty, double _price, bool _isSpecialPrice, double _tot, bool _isApplyPriceType, out bool _isApplyDcToPrice, bool _isMultiPrice = false)
		{
			// Same return contract as the earlier GetAllDiscount, but the batch rule is simpler.
			// Multi-priced lines follow only the multi-price-and-batch option, for any database
			// user, and other lines follow the special-price rule. For sales, both standards apply
			// in the price and amount paths, while purchases subtract the unrounded percentage.
			double result = 0.0, dBias;
			_isApplyDcToPrice = false;

			LastDcKind = DiscountKind.NONE;

			if (_pcode == 1) { return 0; } //서비스상품이면 0

			dBias = GetSpecialDcAmount(_db, _pcode, _ccode, _bizMode, _sdate, _qty, _tot, out result);

			bool bApplyBatchDc;
			if (_isMultiPrice)
			{
				bApplyBatchDc = (result == 0 && GVar.ConfigDB.OptUseMultiPriceAndBatchDC);
			}
			else
			{
				bApplyBatchDc = (result == 0 && (_isSpecialPrice == false || GVar.ConfigDB.OptUseSpPriceAndBatchDC));
			}

			if (bApplyBatchDc)
			{
				double dcRate = GetBatchDc(_db, _bizMode, _ccode, _pcode, _custDcPct);
				if (dcRate != 0)
				{
					if (GVar.ConfigDB.OptUseCustDcToPrice)	//제품 단가(혹은 거래처 단가)에 할인율 적용
					{
						_isApplyDcToPrice = true;
						double priceDc = Math.Round(_price * (dcRate / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
						if (_bizMode == BizMode.SALE)
						{
							if (GVar.ConfigDB.OptDecStandard == 0) // 할인절사
							{
								priceDc = DiscountRoundUpDown(priceDc);
								_price -= priceDc;
							}
							else // 마진율보장
							{
								_price = DiscountRoundUpDown(_price - priceDc);
							}
						}
						else
						{
							_price -= priceDc;
						}
						return _price;
					}

					dBias = Math.Round(_tot * (dcRate / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
					if (_bizMode == BizMode.SALE)
					{
						if (GVar.ConfigDB.OptDecStandard == 0) // 할인절사
						{
							dBias = DiscountRoundUpDown(dBias);
						}
						else // 마진율보장 = 총액 - 할인액(총액 - 할인액)
						{
							// Margin mode derives the discount so that total minus discount lands
							// on a rounded figure.
							dBias = _tot - DiscountRoundUpDown(_tot - dBias);
						}
					}
				}
			}

			if (GVar.ConfigDB.AddonZalletra563Yn && _bizMode == BizMode.SALE)
			{
				dBias += GetZalletraAddDiscount(_db, _pcode, _qty);
			}

			return dBias;
		}

		public static double GetZalletraAddDiscount(MjLib.DB.Database _db, int _pcode, double _qty)
		{
			// Builds an amount discount from the product's pack settings using whole-number
			// division; the quantity is truncated to a whole number first.
			string qry = string.Empty;
			DataTable dtProd = null;

			double d_Pack_D_Price = 0.0d;
			double d_QTY_Price = 0.0d;
			int i_packqty = 0;
			double d_zalletra_pack_price = 0.0d;
			int i_zalletra_qty_base = 0;
			double d_zalletra_qty_price = 0.0d;

			if (_pcode == 1)
			{
				return 0;
			}

			qry = "SELECT a.packqty, a.zalletra_pack_price ";
			qry += " , a.zalletra_qty_base, a.zalletra_qty_price";
			qry += " FROM product_m AS a WHERE a.code = " + _pcode;

			dtProd = _db.GetDataTable(qry, true, true);

			if (dtProd == null) return 0;
			if (dtProd.Rows.Count == 0) return 0;

			i_packqty = Int32.Parse(dtProd.Rows[0]["packqty"].ToString());
			d_zalletra_pack_price = Double.Parse(dtProd.Rows[0]["zalletra_pack_price"].ToString());
			i_zalletra_qty_base = Int32.Parse(dtProd.Rows[0]["zalletra_qty_base"].ToString());
			d_zalletra_qty_price = Double.Parse(dtProd.Rows[0]["zalletra_qty_price"].ToString());

			// Without pack settings, each full group of qty_base units earns qty_price: qty 29,
			// base 3 and price 200 give 9 × 200 = 1800.
			if (i_packqty == 0 || d_zalletra_pack_price == 0)
			{
				d_Pack_D_Price = 0 * d_zalletra_pack_price;
				if (i_zalletra_qty_base > 0)
				{
					d_QTY_Price = (long)Math.DivRem((long)_qty, (long)i_zalletra_qty_base, out long remainder) * d_zalletra_qty_price;
				}
				else
				{
					d_QTY_Price = 0;
				}
			}
			else
			{
				// With pack settings, each full pack earns the pack amount and only the leftover
				// units earn quantity groups. With pack 12, pack price 1000, base 3, price 200 and
				// qty 29: 2 packs = 2000, 5 left = 1 group = 200, total 2200.
				d_Pack_D_Price = (long)Math.DivRem((long)_qty, (long)i_packqty, out long remainder) * d_zalletra_pack_price;
				if (i_zalletra_qty_base > 0 && remainder > 0)
				{
					d_QTY_Price = (long)Math.DivRem((long)remainder, (long)i_zalletra_qty_base, out long overRemainder) * d_zalletra_qty_price;
				}
				else
				{
					d_QTY_Price = 0;
				}
			}

			return d_Pack_D_Price + d_QTY_Price;
		}
		/// <summary>
		/// 사업장, 상품별 행사할인 금액 계산
		/// </summary>
		/// <param name="_db"></param>
		/// <param name="_pcode"></param>
		/// <param name="_qty"></param>
		/// <param name="_sdate"></param>
		/// <param name="_unitPrice"></param>
		/// <returns></returns>
		public static double HanGetEventDc(MjLib.DB.Database _db, int _pcode, int _ocode, double _qty, DateTime _sdate, double _unitPrice, out string _sEventName)
		{
			// Returns an amount for the whole line: a per-unit discount from the first visible
			// event for this office and product whose range covers the sale date, times the
			// quantity. No match returns 0 with an empty name.
			_sEventName = string.Empty;
			double dResult = 0d;
			string qry;
			DataTable dtEvent = null;

			qry = "SELECT";
			qry += " a.name, a.start_date, a.end_date, a.e_type, c.price";
			qry += " FROM han_event_dc AS a";
			qry += " INNER JOIN han_event_x_office AS b ON a.nidx = b.nidx";
			qry += " INNER JOIN han_event_x_product AS c ON a.nidx = c.nidx";
			qry += " WHERE";
			qry += " a.hidden = 0";
			qry += " AND b.ocode = " + _ocode;
			qry += " AND c.pcode = " + _pcode;

			dtEvent = _db.GetDataTable(qry, true, false);
			if (dtEvent != null && dtEvent.Rows.Count > 0)
			{
				int iEventCnt = 0;
				foreach (DataRow drEvent in dtEvent.Rows)
				{
					if (_sdate != DateTime.MinValue)
					{
						DateTime dtFirstDate = (drEvent["start_date"] == DBNull.Value) ? DateTime.MinValue : (System.DateTime)(drEvent["start_date"]);
						DateTime dtLastDate = (drEvent["end_date"] == DBNull.Value) ? DateTime.MaxValue : (System.DateTime)(drEvent["end_date"]);

						if (_sdate >= dtFirstDate && _sdate <= dtLastDate)
						{
							int iEType;
							double dPrice;

							iEType = int.Parse(drEvent["e_type"].ToString());
							dPrice = (System.Double)drEvent["price"];

							// Type 0 stores a sale price and the discount is the gap, never
							// negative: unit 5000 with event price 4200 gives 800, then × qty 3 =
							// 2400. Type 1 is a percent of the unit price, and any other type is
							// an amount per unit.
							if (iEType == 0) // 할인가
							{
								dResult = Math.Max(0, _unitPrice - dPrice);
							}
							else if (iEType == 1) // 할인율
							{
								dResult = ((_unitPrice * dPrice) / 100);
							}
							else // 직접입력
							{
								dResult = dPrice;
							}

							_sEventName = drEvent["name"].ToString();
							iEventCnt++;

							break; // 한 개만 체크 추가
						}
					}
				}
			}

			dResult = dResult * _qty;
			return dResult;
		}

		/// <summary>
		/// 매출가에 마진율 평가용, 
		/// 단가에 따라 퍼센트 인상
		/// 10원 단위로 올림
		/// </summary>
		/// <param name="_price"></param>
		/// <param name="_percent"></param>
		/// <returns></returns>
		public static double GetAddPercentPrice(double _price, double _percent)
		{
			// Raises the price by the percent and rounds up to tens: 1234 at 15 percent gives
			// 1419.1, then 141.91, then 142, then 1420.
			return Math.Ceiling((_price * (1 + (_percent / 100))) / 10) * 10;
		}

        /// <summary>
        /// 단가, 공급가, 부가세, 합계금액 재계산
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_percent"></param>
        /// <param name="_calType" 단가재계산 타입></param>
        /// <param name="_qty"></param>
        /// <param name="_price"></param>
        /// <param name="_productTaxType"></param>
        /// <param name="_custTaxCalcType"></param>
        /// <returns></returns>
        public static bool SaleReCalcPrice(MjLib.DB.Database _db, DataTable _tblDet, DataRow _rowCust, PriceReCalcKind _calcType, int _percent, BizMode _bizMode, int _ocode, DateTime? _dealDate, bool _bSpecialMsgSkipYn = true , bool isEstimate = false)
        {
            // Re-prices every row of a detail table for the given customer and writes back price,
            // supply, VAT, total and, except for estimates, discount. Copy at exactly 100 percent
            // returns early when no customer is selected or when the customer's tax type text
            // matches that of the customer stored on the first row. Always returns true.
            if (_calcType == PriceReCalcKind.COPY && _percent == 100)
            {
                if (_rowCust == null) { return true; } //거래처 미선택 => 재계산이 필요없다.

                if (_rowCust.Table.Columns.Contains("vattype") && _tblDet.Columns.Contains("ccode") && _tblDet.Rows.Count > 0)
                {
                    if (_rowCust["vattype"].ToString() == GVar.Db.ExecuteScalar(string.Format("SELECT vattype FROM customers WHERE code = {0}", _tblDet.Rows[0]["ccode"]), false)) return true; //기존 과세유형과 선택한 거래처의 과세유형이 같으면 재계산이 필요없다.
                }
            }

            int iCode = (int)_rowCust["code"];
            TaxCalculateType custTaxCalcType = (TaxCalculateType)Convert.ToSByte(_rowCust["vattype"]);

            foreach (DataRow rowD in _tblDet.Rows)
            {
                int iPcode = (int)rowD["pcode"];
                double dQty = (double)rowD["qty"];
                double dPrice = (double)rowD["price"];
                double dDc = 0;

                double dBoxPrice = 0;
                double dBowlCnt = 0;
                double dBoxQty = 0;
                double dBowlQty = 0;
                double dPceQty = 0;
                int iPackqty = 0;
                int iBowlpackqty = 0;

                // Estimate tables are read without discount, box-price and slip-type columns; the
                // same flag keeps the discount from being written back.
                if (!isEstimate)
                {
                    dDc = (double)rowD["dc"];
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        dBoxPrice = (double)rowD["box_price"];
                        dBoxQty = (double)rowD["box_qty"];
                        dBowlQty = (double)rowD["bowl_qty"];
                        dPceQty = (double)rowD["pce_qty"];
                        iPackqty = (int)rowD["packqty"];
                        iBowlpackqty = (int)rowD["bowlpackqty"];
                    }
                }

                bool bSpecialPrice = false;
                bool bMultiPrice = false;
                bool bIsEvent = false;

                DateTime dtDealDate;
                // Without a date argument each row is priced for its own deal date.
                if (_dealDate == null || _dealDate.HasValue == false)
                {
                    dtDealDate = (DateTime)rowD["dealdate"];
                }
                else
                {
                    dtDealDate = _dealDate.Value;
                }

                switch (_calcType)
                {
                    case PriceReCalcKind.COPY:
                        // Copy scales both price and discount by the percent, rounding both to
                        // price decimals: 1250 at 80 percent gives 1000. Percentages other than
                        // 100 record price type 9 with a label.
                        dPrice = Math.Round(dPrice * (_percent / 100d),
                                    GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        dDc = Math.Round(dDc * (_percent / 100d),
                                    GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);

                        if (_percent != 100) ProductTable.inputPriceType(rowD, 9, _percent.ToString() + "%로 단가 복사"); // 출고/매출 복사일 때 단가구분목록 > %로 단가 복사
                        break;
                    case PriceReCalcKind.CUSTOMER:
                        double[] dPriceList = ProductTable.GetAllPrices(_db, iPcode, _ocode);
                        // The array from GetAllPrices is passed by position as buy, sale and base
                        // price. LastPriceKind must be read right after this call, since the
                        // discount lookups below reset only LastDcKind.
                        dPrice = FnPrice.GetCustPrice(_db, iPcode, iCode, _bizMode, _ocode, dtDealDate, (int)_rowCust["price_no"]
                                                     , dPriceList[0], dPriceList[1], dPriceList[2]);
                        dDc = 0;
                        bSpecialPrice = (LastPriceKind == PriceKind.SPECIAL);
                        bMultiPrice = (LastPriceKind == PriceKind.MULTI);
                        bIsEvent = (LastPriceKind == PriceKind.EVENT);
                        
                        if (bSpecialPrice) ProductTable.inputPriceType(rowD, 2);
                        else if (bMultiPrice)
                        {
                            // The stored multi-price number comes from the list window's choice in
                            // list mode, from the fluctuation window when it is forced, and
                            // otherwise from the customer's price number.
                            if (GVar.ConfigDB.g_iMPriceSelection == 1) ProductTable.inputPriceType(rowD, 3, "", GVar.ConfigDB.g_iMultiPriceNo, _bizMode);
                            else if (bool.Parse(GVar.ConfigDB.GetValue("단가변동표무조건띄움", false.ToString(), true))) ProductTable.inputPriceType(rowD, 3, "", iMultiPriceNo, _bizMode);
                            else ProductTable.inputPriceType(rowD, 3, "", (int)_rowCust["price_no"], _bizMode);
                        }
                        else if (bIsEvent) ProductTable.inputPriceType(rowD, 4);
                        else ProductTable.inputPriceType(rowD, 1);
                        break;
                    case PriceReCalcKind.BASIC:
                        dPrice = ProductTable.GetPrice(_db, iPcode, _ocode, (int)_bizMode);
                        dDc = 0;
                        ProductTable.inputPriceType(rowD, 1);
                        break;
                }

                TaxType productTaxType = (TaxType)Convert.ToSByte(rowD["tax_type"]);
                double dEditSupl = 0d;
                double dEditVat = 0d;
                double dEditTot = 0d;

                double dAmountTot = 0d;
                int iSlipType = 0;
                bool bCalc = true;

                if (!isEstimate)
                {
                    iSlipType = GMod.ConvertToInt(rowD["slip_type"]);
                }

                // Slip types 20 to 22 are not recalculated; their supply, VAT and total stay 0 and
                // those zeros are still written below.
                if (iSlipType == 20 || iSlipType == 21 || iSlipType == 22)
                {
                    bCalc = false;
                }

                if (bCalc)
                {
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        double dMisoTot = 0;
                        double dMisoTot2 = 0;

                        // In box mode the amount is boxes × box price, plus bowls × bowl pack ×
                        // price, plus pieces × price. At price 500, pack 20, 2 boxes, bowl pack 5,
                        // 1 bowl and 3 pieces: 20000 + 2500 + 1500 = 24000.
                        if (iPackqty > 0) dBoxPrice = Math.Round(dPrice * iPackqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        else dBoxPrice = dPrice;

                        double dTot1 = dBoxQty * dBoxPrice;
                        dMisoTot = iBowlpackqty * dBowlQty * dPrice;
                        dMisoTot2 = dPceQty * dPrice;

                        dAmountTot = Math.Round(dTot1 + dMisoTot + dMisoTot2, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        dAmountTot = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }

                    // The first split uses the current discount (scaled on copy, 0 otherwise); its
                    // total feeds the discount lookup for customer pricing.
                    GetAmtVatTot(dAmountTot, productTaxType, custTaxCalcType, out dEditSupl, out dEditVat, out dEditTot, dDc, _bizMode);

                    if (_calcType == PriceReCalcKind.CUSTOMER)
                    {
                        // If the discount went into the price, the amount is recomputed from the
                        // new price with no discount. Otherwise a nonzero discount amount triggers
                        // a recomputation with that discount.
                        double remain = FnPrice.GetAllDiscount(
                                                 _db, _bizMode, dtDealDate, iCode, iPcode,
                                                 (double)_rowCust["dcrate"], dQty, dPrice, LastPriceKind == PriceKind.SPECIAL, dEditTot, out bool _isApplyDcToPrice, bMultiPrice);

                        if(_isApplyDcToPrice) //단가에 할인율 적용
                        {
                            dPrice = remain;
                            dDc = 0;
                            dAmountTot = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                            GetAmtVatTot(dAmountTot, productTaxType, custTaxCalcType, out dEditSupl, out dEditVat, out dEditTot, dDc, _bizMode);
                        }
                        else
                        {
                            dDc = remain;
                            if (dDc != 0)
                            {
                                dAmountTot = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                                GetAmtVatTot(dAmountTot, productTaxType, custTaxCalcType, out dEditSupl, out dEditVat, out dEditTot, dDc, _bizMode);
                            }
                        }

                    }
                }


                rowD["price"] = dPrice;

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    rowD["box_price"] = dBoxPrice;
                }
                rowD["sup_amt"] = dEditSupl;
                rowD["vat"] = dEditVat;

                if (!isEstimate)
                {
                    rowD["dc"] = dDc;
                }

                rowD["tot_amt"] = dEditTot;

                // With this addon, each row's final price is also offered as the customer's
                // special price.
                if (GVar.ConfigDB.AddonMarsaYn) // 매출가격 복사 시 특별단가로 등록 기능
                {
                    BramezaSpecialPrice(rowD, _rowCust, _bizMode, dtDealDate, dPrice, _bSpecialMsgSkipYn);
                }
            }
            return true;
        }

		/// <summary>
		/// "매출가격 복사 or #% 로 단가 복사" 시 특별단가 등록
		/// </summary>
		private static void BramezaSpecialPrice(DataRow _dtRow, DataRow _rowCust, BizMode _bizMode, DateTime _dealDate, double price, bool _bSpecialMsgSkipYn)
        {
            // Skips registration when special prices are off, or when the restriction option is
            // set and the user is not admin. A PC option also skips rows whose own base price is
            // 0.
            if (!GVar.ConfigDB.OptUseSpecialPrice ||
                (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "1" && GVar.LoginUser.UserID.ToLower() != "admin")) return;

            if (GVar.ConfigPC.GetValue("기본매출가0특별단가생략", "False") == "True" && BramezaGetCurRowBasicPrice(_dtRow, _bizMode) == 0) return;

            if (_bSpecialMsgSkipYn == false)
            {
                // Unless the caller asked to skip messages, the user confirms each row; answering
                // No leaves that row's special price untouched.
                if (MsgBox.ShowYesNo("복사업체의 상품명:(" + _dtRow["pname"]?.ToString() + ")의 특별단가를 변경하시겠습니까?\n단가 : " + string.Format("{0:#,###.#####}", price) + "\n※이 메시지를 숨기고 싶을 경우 화면에서\n[특별단가복사 메세지생략]의 체크를 선택하세요.", Properties.Resources.Str02113, true) == System.Windows.MessageBoxResult.No) return;
            }

            DateTime sDate = _dealDate;                  // 매출일자
            int pCode = (int)_dtRow["pcode"];
            int cCode = (int)_rowCust["code"];

            // The special price is saved under the deal date for this product and customer, in the
            // row's business type.
            SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, pCode, cCode, _bizMode, sDate);
        }
        private static double BramezaGetCurRowBasicPrice(DataRow dtRow, BizMode _bizMode) => (_bizMode == BizMode.SALE) ? (double)dtRow["saleprice"] : (double)dtRow["buyprice"];

        public static double GetRoundedPrice(MjLib.DB.Database _db, double _originPrice, BizMode _bizMode, string _name = "")
        {
            // Rounds a price to money units using the special-price options when called from the
            // special price window, otherwise the general options. Zero stays 0, and a mode
            // outside 1 to 3 leaves the price unchanged. With digit 0 and mode 2, 1234 gives 1240.
            if (_originPrice == 0)
            {
                return 0;
            }

            double returnPrice = _originPrice;      // 반환할 가격.

            int optWon;

            int wonRound = 0;       // 원단위 처리
            int wonRoundDigit = 0;  // 원단위 자리수

            if("ChangeSpecialPriceWindow" == _name)
            {
                if(int.TryParse(GVar.ConfigDB.GetValue("원단위처리_특별단가", "0"), out optWon))
                {
                    wonRound = optWon;
                }

                if(int.TryParse(GVar.ConfigDB.GetValue("원단위자리수_특별단가", "0"), out optWon))
                {
                    wonRoundDigit = optWon;
                }
            }
            else
            {
                if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out optWon))
                {
                    wonRound = optWon;
                }

                if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out optWon))
                {
                    wonRoundDigit = optWon;
                }
            }

                if(wonRound > 0)
                {
                    double dValue = Math.Pow(10, Math.Abs(wonRoundDigit) + 1);

                    switch (wonRound)
                    {
                        case 1:		// 반올림
                            returnPrice = Math.Round(returnPrice / dValue, MidpointRounding.AwayFromZero) * dValue;
                            break;
                        case 2:		// 올림
                            returnPrice = Math.Ceiling(returnPrice / dValue) * dValue;
                            break;
                        case 3:		// 내림
                            returnPrice = Math.Floor(returnPrice / dValue) * dValue;
                            break;
                    }
                }

            return returnPrice;
        }

		public static double CalcAutoRoundType(double _tot)
		{
			double dResult = 0.0;

			// Rounds an amount to a whole number by the tax rounding mode (truncate, round, ceil);
			// any other mode value gives 0.
			switch (GVar.ConfigDB.OptTaxRoundType)
			{
				case 0: dResult = Math.Truncate(_tot); break;
				case 1: dResult = Math.Round(_tot, MidpointRounding.AwayFromZero); break;
				case 2: dResult = Math.Ceiling(_tot); break;
			}

			return dResult;
		}

        public static class EmptyChecker
        {
            public enum CheckTables
            {
                EventPrice = 0,
                SpecialPrice,
                MultiPrice,
                SpecialDc,
                ProductCategoryDc
            }

            /// <summary>
            /// All three arrays are indexed by the CheckTables value, so TableNames must list the
            /// tables in the same order as the enum.
            /// </summary>
            private static readonly int TABLE_COUNT;
            private static string[] TableNames;
            private static bool[] IsEmptyTables;

            private static DateTime[] LastCheckTimes;

            /// <summary>
            /// Every check time starts at MinValue, which Check treats as "never checked" (judged
            /// by index 0) and which makes an empty-flagged table due for a recheck.
            /// </summary>
            static EmptyChecker()
            {
                TableNames = new string[] { "event_price", "special_price", "multi_price", "special_dc", "product_category_dc" };
                TABLE_COUNT = TableNames.Length;

                IsEmptyTables = new bool[TABLE_COUNT];
                LastCheckTimes = new DateTime[TABLE_COUNT];
            }

            /// <summary>
            /// The first call checks all tables; later calls recheck only tables cached as empty. A
            /// table once seen non-empty stays that way until SetIsEmptyValue changes it. All
            /// checks run as one UNION ALL query of EXISTS flags.
            /// </summary>
            public static void Check()
            {
                bool isFirstCheck = (LastCheckTimes[0] == DateTime.MinValue);
                var strBuilder = new System.Text.StringBuilder();
                for (int i = 0; i < TABLE_COUNT; i++)
                {
                    if (isFirstCheck || IsEmptyTables[i])
                    {
                        if (strBuilder.Length == 0)
                        {
                            strBuilder.AppendFormat("SELECT {0} AS id, EXISTS(SELECT 1 FROM {1}) AS is_exist", i, TableNames[i]);
                        }
                        else
                        {
                            strBuilder.AppendFormat(" UNION ALL SELECT {0}, EXISTS(SELECT 1 FROM {1})", i, TableNames[i]);
                        }
                    }
                }
                if (strBuilder.Length == 0) return;

                foreach (DataRow row in GVar.Db.GetDataTable(strBuilder.ToString(), true, false).Rows)
                {
                    var idx = Convert.ToInt32(row[0]);
                    // EXISTS yields 1 or 0, so anything below 1 marks the table empty.
                    IsEmptyTables[idx] = (Convert.ToInt32(row[1]) < 1);
                    LastCheckTimes[idx] = DateTime.Now;
                }
            }

            /// <summary>
            /// Only a table cached as empty is rechecked, and only after 10 minutes. Before any
            /// Check the cache reads false, so lookups query the tables normally.
            /// </summary>
            public static bool IsEmpty(CheckTables _tblId)
            {
                if (IsEmptyTables[(int)_tblId])
                {
                    var timeDiff = DateTime.Now.Subtract(LastCheckTimes[(int)_tblId]);
                    if (timeDiff.TotalMinutes >= 10) Check();
                }
                return IsEmptyTables[(int)_tblId];
            }

            /// <summary>
            /// Lets code that adds or clears rows correct the cache at once and restart the
            /// 10-minute timer.
            /// </summary>
            public static void SetIsEmptyValue(CheckTables _tblId, bool _isEmpty)
            {
                IsEmptyTables[(int)_tblId] = _isEmpty;
                LastCheckTimes[(int)_tblId] = DateTime.Now;
            }
        }
        /// <summary>
        /// Values match the cases of LastDcKindName.
        /// </summary>
        public enum DiscountKind
        {
            NONE = 0,
            SPECIAL = 1,
            CUSTOMER_DC = 2,
            PROD_CLASS_DC = 3,
            QUALITY_DC = 4,
        }
        /// <summary>
        /// AUTO is set only by the auto-pricing path in GetCustPrice.
        /// </summary>
        public enum PriceKind { DEFAULT = 0, SPECIAL = 1, MULTI = 2, EVENT = 3, AUTO = 4 }

        /// <summary>
        /// Chooses the branch in SaleReCalcPrice: scale existing prices, re-price for the customer,
        /// or reset to the product's basic price.
        /// </summary>
        public enum PriceReCalcKind { COPY = 0, CUSTOMER = 1, BASIC = 2 }

    }
}
