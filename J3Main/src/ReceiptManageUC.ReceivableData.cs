/*
 * Works out the balance figures and print-line counts for the trade statements this control
 * prints, and handles its grid, combo box, check box and product-finder events. GetReceivableData
 * fills a TotalInfo's BeforeRecvbl and Recvbl from CustomersTable balance lookups plus SQL sums
 * over receive, deal and payment tables, chosen by m_receiptOptions flags. CalPrintProductCount
 * adds extra printed lines to a product count from the same options. Grid handlers keep rows that
 * share a midx selected together, guarded by m_bSelectionChanged, and open editors on
 * double-click. DataMoveMaster inserts a master row and returns its midx, which DataMoveDetail
 * needs to insert the copied detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;

namespace J3Main
{
    public partial class ReceiptManageUC : MdiChildCommon
    {
        /// <summary>
        /// 전잔액 조회
        /// </summary>
        /// <param name="_totalInfo"></param>
        /// <param name="_ccode"></param>
        /// <param name="_midx"></param>
        /// <param name="_dealdateFrom"></param>
        /// <param name="_dealdateTo"></param>
        /// <param name="_data_created"></param>
        /// <param name="_dealnum"></param>
        /// <param name="_bProject"></param>
        /// <param name="_gcode"></param>
        private void GetReceivableData(TotalInfo _totalInfo, int _ccode, int _midx, string _dealdateFrom, string _dealdateTo, 
					DateTime _data_created, string _dealnum, bool _bProject = false, int _gcode = 0, BizMode _bizMode = BizMode.SALE, bool bDealRecv = false)
		{
			// _Receive1 holds the customer balance taken from CustomersTable; _Receive2 first
			// holds deposits, and later the same-day sales minus same-day payments in the
			// previous-business-day branch.
			double _Receive1 = 0d;
			double _Receive2 = 0d;

            string strSql = string.Empty;

			// When _midx is negative neither branch runs and _Receive2 stays 0.
			if (_midx > 0)
			{
				//그 전일 입금을 빼야한다.
				if (DateTime.Parse(dtpDate.Text1) < DateTime.Parse(_dealdateFrom))
				{
					// Sums deposits not tied to a deal (dealidx2 = 0) from the screen's start date
					// up to the day before the deal date. For a start date three days before the
					// deal date, this covers those three earlier days. The date text is the first
					// ten characters of the DateTime's default string form.
					strSql = string.Format("SELECT SUM(r.total) as sumtotal FROM receive AS r WHERE r.ccode = {0} AND r.dealdate BETWEEN '{1}' AND '{2}' AND dealidx2 = 0", _ccode, dtpDate.Text1, Convert.ToDateTime(_dealdateFrom).AddDays(-1).ToString().Substring(0, 10));
                    // The scalar is fetched once to test for an empty result and again to convert
                    // it; an empty result leaves _Receive2 at 0.
                    if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(strSql)))
                        _Receive2 = Convert.ToDouble(GVar.Db.ExecuteScalar(strSql));
				}
			}
			else if (_midx == 0)
			{
				// For _midx 0, only deposits dated on the deal date itself are summed.
				strSql = string.Format("SELECT SUM(r.total) as sumtotal FROM receive AS r WHERE r.ccode = {0} AND r.dealdate = '{1}' AND dealidx2 = 0", _ccode, Convert.ToDateTime(_dealdateFrom).ToString().Substring(0,10));
                if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(strSql)))
                    _Receive2 = Convert.ToDouble(GVar.Db.ExecuteScalar(strSql));
			}

            //외상 매출금~ 이번에 출력할 내역이 포함된 외상매출금입니다. (미리 읽어옴)
            if (m_receiptOptions.IsShowLastReceivable)
			{
				//대출금
				string strAutoCostOffset = "True";

				// strAutoCostOffset defaults to "True"; it is read from the customer's
				// autocostoffset_yn column only for type 1, BOTH mode and one of the listed
				// database users. Any value other than "True" turns the offset off below.
				if (m_receiptOptions.AutoCostOffsetType == 1)
				{
					if ((_bizMode == BizMode.BOTH))
					{
						if (GVar.Db.DbUser.Contains("customer01") || GVar.Db.DbUser.Contains("customer02") || GVar.Db.DbUser.Contains("customer03"))
						{
							strSql = string.Format(string.Format("SELECT autocostoffset_yn FROM customers WHERE code = {0}", _ccode));
							strAutoCostOffset = GVar.Db.ExecuteScalar(strSql);
						}
					}
				}

				//대출금 적용
				if(_bizMode.Equals(BizMode.BOTH) && m_receiptOptions.IsAutoCostOffset && strAutoCostOffset.Equals("True"))
                {
                    // Type 0 uses the balance overload that takes no date; any other type asks for
                    // the balance as of _dealdateTo, sale balance minus buy balance. For example,
                    // sale 500,000 and buy 200,000 give _Receive1 = 300,000.
                    if (m_receiptOptions.PrintlastReceivbleType == 0)
                    {
                        _Receive1 = CustomersTable.GetCurnBalance(_ccode, _bizMode);
                    }
                    else
                    {
                        _Receive1 = CustomersTable.GetCurnBalance(GVar.Db, _ccode, BizMode.SALE,
                            Convert.ToDateTime(_dealdateTo), _bProject, _gcode) -
                            CustomersTable.GetCurnBalance(GVar.Db, _ccode, BizMode.BUY,
                            Convert.ToDateTime(_dealdateTo), _bProject, _gcode);
                    }
                }
                else
                {
                    if (m_receiptOptions.PrintlastReceivbleType == 0)
                    {
                        _Receive1 = CustomersTable.GetCurnBalance(_ccode, BizMode.SALE);
                    }
                    else
                    {
                        _Receive1 = CustomersTable.GetCurnBalance(GVar.Db, _ccode, BizMode.SALE,
                            Convert.ToDateTime(_dealdateTo), _bProject, _gcode);
                    }
                }


			    // Total of the statement being printed, supply amount plus VAT.
			    double oTotalSum1 = _totalInfo.Amount + _totalInfo.Vat;

                //미수금/미지급금
                if (m_receiptOptions.IsReceivableType == 0)
				{
					//인수금이 있기 때문에 미수금 + 금일입금액
					_totalInfo.BeforeRecvbl = _Receive1 - oTotalSum1 + _totalInfo.ReceiveTotal;
					// Type 0 takes this statement out of the balance and adds back today's
					// receipt. With _Receive1 1,000,000, amount 90,000, VAT 9,000 and ReceiveTotal
					// 50,000, BeforeRecvbl = 1,000,000 - 99,000 + 50,000 = 951,000 and Recvbl =
					// 1,000,000.
					_totalInfo.Recvbl = _Receive1;
                }
				else if (m_receiptOptions.IsReceivableType == 1)
				{
					//전일미수금
					_totalInfo.BeforeRecvbl = _Receive1 - oTotalSum1;
					// Type 1 subtracts only the statement total, so the same numbers give
					// BeforeRecvbl 901,000.
					_totalInfo.Recvbl = _Receive1;
                }
				else
				{
					// Type 2 adds the sum of m_table2 totals over the screen's date range to the
					// before-balance.
					double _PeriodAmount = 0d;

					//전일잔고
					string _FieldName = "total";
					string _sSql = string.Empty;

					_sSql = string.Format("SELECT SUM(a.{0}) AS {0} ", _FieldName);
					_sSql += string.Format(" FROM {0} AS a ", m_table2);
					// The date text boxes' strings are inserted as they are; a format specifier
					// such as yyyy-MM-dd does not change a string argument.
					_sSql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' AND a.ccode = {2}", dtpDate.Text1.ToString(), dtpDate.Text2.ToString(), _ccode);

					// In project mode the sum is limited to the project's gcode.
					if (_bProject)
						_sSql += string.Format(" AND a.gcode = {0}", _gcode);

					DataRow _datarow = GVar.Db.GetDataRow(_sSql);

					// A missing row or a NULL sum, when no rows match, leaves _PeriodAmount at 0.
					if (_datarow != null && !_datarow.IsNull(_FieldName))
					{
						_PeriodAmount = Convert.ToDouble(_datarow[_FieldName]);
					}

					_totalInfo.BeforeRecvbl = _Receive1 - oTotalSum1;
					_totalInfo.BeforeRecvbl = _totalInfo.BeforeRecvbl + _PeriodAmount;
					_totalInfo.Recvbl = _Receive1;
				}
			}
            else
            {
				// Branch for the previous-business-day balance: the balance is taken before this
				// statement, and statements and payments made earlier the same day are then added.
				string strDate = string.Empty;
                string _TempDateFrom = string.Empty;

                // For deal receipts the balance is taken on the deal date; otherwise it is taken
                // as of the previous day, so the deal date's own trades are counted separately
                // below.
                if (bDealRecv)
                {
					_TempDateFrom = _dealdateFrom;
                }
                else
                {
                    _TempDateFrom = Convert.ToDateTime(_dealdateFrom).AddDays(-1).ToString("yyyy-MM-dd");
                }

                _Receive1 = CustomersTable.GetCurnBalance(GVar.Db, _ccode, m_bizMode, Convert.ToDateTime(_TempDateFrom), _bProject, _gcode, !bDealRecv);

				//대출금
				string strAutoCostOffset = "True";
				if (m_receiptOptions.AutoCostOffsetType == 1)
				{
					if ((_bizMode == BizMode.BOTH))
					{
						if (GVar.Db.DbUser.Contains("customer01") || GVar.Db.DbUser.Contains("customer02") || GVar.Db.DbUser.Contains("customer03"))
						{
							strSql = string.Format(string.Format("SELECT autocostoffset_yn FROM customers WHERE code = {0}", _ccode));
							strAutoCostOffset = GVar.Db.ExecuteScalar(strSql);
						}
					}
				}

				//대출금 적용
				if (_bizMode.Equals(BizMode.BOTH) && m_receiptOptions.IsAutoCostOffset && strAutoCostOffset.Equals("True"))
				{
					// The buy balance is taken as of _dealdateFrom itself, not the shifted
					// _TempDateFrom used for the sale side.
					_Receive1 -= CustomersTable.GetCurnBalance(GVar.Db, _ccode, BizMode.BUY, Convert.ToDateTime(_dealdateFrom), _bProject, _gcode);
				}

				// This is the only place where the deposit sum from the top of the method reaches
				// the result, because _Receive2 is reassigned further down.
				if (m_receiptOptions.IsPrintReceive)
				{
					if(chkPrnDeposit.IsChecked == true)
						_Receive1 += _Receive2;
				}

				strDate = Convert.ToDateTime(_dealdateFrom).ToString("yyyy-MM-dd");

				double _Receive2L = 0;
				// _Receive2L sums tot_amt of detail lines from the same customer's statements
				// dated on the deal date whose dealnum sorts before this one, which means the
				// statements issued earlier that day. dealnum is compared as a string.
				string _FieldName = "sale_tot"; //tot_Amt로 해야하는게 정석이지만, list로 들어가서 위험함.
				string _sSql = string.Empty;

				if (!bDealRecv)
				{
					_sSql = string.Format("SELECT SUM(a.tot_amt) AS {0} ", _FieldName);
					_sSql += string.Format(" FROM {0} AS a ", m_table1D);
					_sSql += string.Format(" INNER JOIN {0} AS b ON b.midx = a.midx ", m_table1M);
					_sSql += string.Format(" WHERE b.dealnum < '{0}' AND b.dealdate = '{1:yyyy-MM-dd}'", _dealnum, Convert.ToDateTime(_dealdateFrom).ToString("yyyy-MM-dd"));
					_sSql += string.Format(" AND b.ccode = {0}", _ccode);

					// The project filter applies to the detail's gcode.
					if (_bProject)
						_sSql += string.Format(" AND a.gcode = {0}", _gcode);

					DataRow _datarow2 = GVar.Db.GetDataRow(_sSql);

					if (_datarow2 != null && !_datarow2.IsNull(_FieldName))
					{
						_Receive2L = Convert.ToDouble(_datarow2[_FieldName]);
					}
				}

				double _Receive2T = 0;
                string _sTmpAmt = string.Empty;
				// Looks up the comma list of payment nidx values stored for this midx in
				// m_NidxList; if no entry matches, _sTmpAmt stays empty and the exclusion below is
				// skipped.
				if (m_NidxList.Count > 0)
				{
					for (int i = 0; i < m_NidxList.Count; i++)
					{
						KeyValuePair<int, string> item = m_NidxList[i];

						if (item.Key == _midx)
						{
							item = m_NidxList[i];
                            _sTmpAmt = item.Value;
							break;
						}
					}
				}

				// "total" is also the field used by the type-2 query further down.
				_FieldName = "total";

				if (!bDealRecv)
				{
					_sSql = "";
					//VAT포함되어있음
					_sSql = string.Format("SELECT SUM(a.{0}) AS {0} FROM (", _FieldName);
					_sSql += string.Format("SELECT SUM(a.{0}) AS {0} ", _FieldName);
					_sSql += string.Format(" FROM {0} AS a ", m_table2);
					_sSql += string.Format(" WHERE a.data_created < '{0:yyyy-MM-dd HH:mm:ss}' AND a.dealdate = '{1:yyyy-MM-dd}' AND a.ccode = {2} AND (a.dealidx = 0 OR a.dealidx IS NULL)", _data_created, strDate, _ccode);

					// When receipts are not to be contained in the balance, this statement's own
					// payments are kept out of the earlier-payments sum.
					if (!m_receiptOptions.IsReceivableContainReceive)
					{
						if(_sTmpAmt != "")
							_sSql += string.Format(" AND a.nidx NOT IN ({0})", _sTmpAmt);
					}

					if (_bProject)
						_sSql += string.Format(" AND a.gcode = {0}", _gcode);

					_sSql += " UNION ALL";

					_sSql += string.Format(" SELECT SUM(a.{0}) AS {0} ", _FieldName);
					_sSql += string.Format(" FROM {0} AS a ", m_table2);
					_sSql += " INNER JOIN (";
					_sSql += string.Format("SELECT a.midx ");
					_sSql += string.Format(" FROM {0} AS a ", m_table1M);
					_sSql += string.Format(" INNER JOIN {0} AS b ON b.midx = a.midx ", m_table1D);
					_sSql += string.Format(" WHERE a.data_created < '{0:yyyy-MM-dd HH:mm:ss}' AND a.dealdate = '{1:yyyy-MM-dd}' AND a.ccode = {2} ", _data_created, strDate, _ccode);

					if (_bProject)
						_sSql += string.Format(" AND b.gcode = {0}", _gcode);

					// Joining the masters to their details gives one row per detail line; grouping
					// by midx keeps one row per deal, so a deal's payments are not counted once
					// for each line.
					_sSql += " GROUP BY a.midx";
					_sSql += ") AS b ON (a.dealidx = b.midx)";
					_sSql += ") AS a";

					DataRow _datarow2T = GVar.Db.GetDataRow(_sSql);

					if (_datarow2T != null && !_datarow2T.IsNull(_FieldName))
					{
						_Receive2T = Convert.ToDouble(_datarow2T[_FieldName]);
					}
				}

				// With this option, payments made earlier the same day are not subtracted.
				if (m_receiptOptions.IsPrintReceiveToday)
					_Receive2T = 0;

				// Net same-day amount before this statement, for example earlier sales 300,000
				// minus earlier payments 100,000 = 200,000. For deal receipts both queries are
				// skipped, so the value is 0.
				_Receive2 = _Receive2L - _Receive2T;

				//미수금/미지급금
				/*
						IsShowLastReceivable	bool	true - 오늘출력한 미수금 잔액
									false - 전영업일 미수금 잔액
						IsReceivableType	int	0 = 미수금
									1 = 전일미수금(??원+???원)
									2 = 전일잔고(??원)
						IsReceivableContainReceive	bool	true - 입금액을 제외하고 출력
									false - 입금액을 포함하고 출력
									*/
				double oTotalSum = _totalInfo.Amount + _totalInfo.Vat;

                // Type 0 with _Receive1 1,000,000, _Receive2 200,000, statement 99,000 and receipt
                // 50,000 gives BeforeRecvbl 1,200,000 and Recvbl 1,200,000 + 99,000 - 50,000 =
                // 1,249,000.
                if (m_receiptOptions.IsReceivableType == 0)
				{
					if (!bDealRecv)
					{
						//금잔액 = 전잔액 + 당일거래 + 이번에출력표 - 입금액
						_totalInfo.BeforeRecvbl = _Receive1 + _Receive2;
						_totalInfo.Recvbl = _totalInfo.BeforeRecvbl + oTotalSum - _totalInfo.ReceiveTotal;
					}
					else
					{
						// For deal receipts the statement total is not added; only the receipt is
						// subtracted from the balance.
						_totalInfo.BeforeRecvbl = _Receive1;
						_totalInfo.Recvbl = _totalInfo.BeforeRecvbl - _totalInfo.ReceiveTotal;
					}
				}
				else if (m_receiptOptions.IsReceivableType == 1)
				{
					if (!bDealRecv)
					{
						// Type 1 moves the receipt into the before-balance. The numbers above give
						// 1,150,000, while Recvbl is still 1,249,000.
						_totalInfo.BeforeRecvbl = _Receive1 + _Receive2 - _totalInfo.ReceiveTotal;
						//금잔액 = 전잔액 + 금일거래 + 이번에출력표 - 입금액
						_totalInfo.Recvbl = _totalInfo.BeforeRecvbl + oTotalSum;
					}
					else
					{
						_totalInfo.BeforeRecvbl = _Receive1;
						_totalInfo.Recvbl = _totalInfo.BeforeRecvbl - _totalInfo.ReceiveTotal;
					}
				}
				else
				{
					// Type 2 sums the customer's m_table2 totals over the screen's date range;
					// _FieldName is still "total" here.
					double _Amount = 0d;
					_sSql = string.Format("SELECT SUM(a.{0}) AS {0} ", _FieldName);
					_sSql += string.Format(" FROM {0} AS a ", m_table2);
					_sSql += string.Format(" WHERE a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' AND a.ccode = {2}", dtpDate.Text1.ToString(), dtpDate.Text2.ToString(), _ccode);

					if (_bProject)
						_sSql += string.Format(" AND a.gcode = {0}", _gcode);

					DataRow _datarow3 = GVar.Db.GetDataRow(_sSql);

					if (_datarow3 != null && !_datarow3.IsNull(_FieldName))
					{
						_Amount = Convert.ToDouble(_datarow3[_FieldName]);
					}

					if (!bDealRecv)
					{
						if (m_receiptOptions.IsReceivableContainReceive)
						{
							//인수금이 있는 경우 전잔액+매출액이 현재잔액이 됨
							_totalInfo.Recvbl = _Receive1 + _Receive2 + oTotalSum - _totalInfo.ReceiveTotal;
							// The current balance is worked out as in type 0, and the
							// before-balance is rebuilt from it by taking out this statement and
							// adding the period's payments.
							_totalInfo.BeforeRecvbl = _totalInfo.Recvbl - oTotalSum + _Amount;
						}
						else
						{
							_totalInfo.Recvbl = _Receive1 + _Receive2 + oTotalSum - _totalInfo.ReceiveTotal;
							_totalInfo.BeforeRecvbl = _totalInfo.Recvbl - oTotalSum;
						}

					}
					else
					{
						if (m_receiptOptions.IsReceivableContainReceive)
						{
							//인수금이 있는 경우 전잔액+매출액이 현재잔액이 됨
							_totalInfo.Recvbl = _Receive1;
							_totalInfo.BeforeRecvbl = _totalInfo.Recvbl - oTotalSum + _Amount;
						}
						else
						{
							_totalInfo.Recvbl = _Receive1;
							_totalInfo.BeforeRecvbl = _totalInfo.Recvbl - oTotalSum;
						}
					}
				}
            }
        }
        
        /// <summary>
        /// 영수증 출력 인쇄 라인 개수 계산
        /// </summary>
        /// <param name="_productCount">품목수</param>
        /// <param name="_productLineNumber">전표 행 수</param>
        /// <param name="_totalInfo">TotalInfo</param>
        /// <param name="_toInfo">ToInfo</param>
        /// <returns></returns>
        private int CalPrintProductCount(int _productCount, int _productLineNumber, TotalInfo _totalInfo, ToInfo _toInfo)
		{
			// Starts from the product count and adds one line count for each extra block that will
			// be printed. How many lines a block takes depends on the form's line count: 7 adds 1,
			// 15 adds 3, 21 adds 2 and 42 adds 4; other values add nothing in these blocks.
			int result = _productCount;

			// With this add-on the count is returned unchanged, and the DC, quantity-sum and
			// receipt lines below are not added either.
			if (GVar.ConfigDB.AddonToolSmart)
				return result;

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				bool iscarryoverOnOff;
				bool ispaymentmethodOnOff;
				bool isPrintYn;
				bool isPrintYn2;
				iscarryoverOnOff = false;
				ispaymentmethodOnOff = false;
				isPrintYn = false;
				isPrintYn2 = false;
                
                //전일미수금  p1 
                if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
                {
                    iscarryoverOnOff = true;
                }
                //결재방법 1lin...
                if (m_receiptOptions.IsUseNote_Brameza && _toInfo.CustMemo2.Length != 0)
                {
                    ispaymentmethodOnOff = true;
                }

                // Each of the four combinations sets isPrintYn, so the first block is always added
                // in this mode; isPrintYn2 adds the same amount again only when both the notice
                // and the customer memo are present. For a 15-line form with both present, the
                // result grows by 6.
                if ((iscarryoverOnOff == true) && (ispaymentmethodOnOff == true))
                {
                    isPrintYn = true;
                    isPrintYn2 = true;
                }
                else if ((iscarryoverOnOff == true) && (ispaymentmethodOnOff != true))
                {
                    isPrintYn = true;
                }
                else if ((iscarryoverOnOff != true) && (ispaymentmethodOnOff == true))
                {
                    isPrintYn = true;
                }
                else if ((iscarryoverOnOff != true) && (ispaymentmethodOnOff != true))
                {
                    isPrintYn = true;
                }

                // Adds the per-form count once for the first extra block.
                if (isPrintYn == true)
				{
					if (_productLineNumber == 7)
					{
						result++;
					}
					else if (_productLineNumber == 15)
					{
						result++; // 전잔
						result++;
						result++;
					}
					else if (_productLineNumber == 42)
					{
						//결제
						result = result + 4;
					}
					else if (_productLineNumber == 21)
					{
						result++;
						result++;
					}
				}

				// Adds the same per-form count a second time when both the notice and the memo are
				// present.
				if (isPrintYn2 == true)
				{
					if (_productLineNumber == 7)
					{
						result++;
					}
					else if (_productLineNumber == 15)
					{
						result++; // 전잔
						result++;
						result++;
					}
					else if (_productLineNumber == 42)
					{
						//결제
						result = result + 4;
					}
					else if (_productLineNumber == 21)
					{
						result++;
						result++;
					}
				}

			}
			else
			{
				// bExistence makes the notice block and the sum-amount block exclusive. A printed
				// notice on a form with a positive line count blocks the IsSumAmt increment, so a
				// 21-line form gains 2, not 4.
				bool bExistence = false;
				if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
				{
					if (_productLineNumber == 7)
					{
						result++;
					}
					else if (_productLineNumber == 15)
					{
						result++;
						result++;
						result++;
					}
					else if (_productLineNumber == 42)
					{
						result = result + 4;
					}
					else if (_productLineNumber == 21)
					{
						result++;
						result++;
					}

					if (_productLineNumber > 0)
						bExistence = true;
				}


				if (!bExistence && m_receiptOptions.IsSumAmt)
				{
					if (_productLineNumber == 7)
					{
						result++;
					}
					else if (_productLineNumber == 15)
					{
						result++;
						result++;
						result++;
					}
					else if (_productLineNumber == 42)
					{
						result = result + 4;
					}
					else if (_productLineNumber == 21)
					{
						result++;
						result++;
					}
				}
            }
			//잔액차감
			if (m_receiptOptions.IsDcChangeTotal && _totalInfo.Dc != 0)
				result++;

			if (m_receiptOptions.IsPrintQntSum)
				result++;

			//인수금
			if (m_receiptOptions.IsPrintReceive && _totalInfo.ReceiveTotal != 0d)
				result++;

			return result;
		}

        #region dataview_SelectionChanged
        /// <summary>
        /// Negative controller rows are group rows and are ignored. m_bSelectionChanged skips
        /// events raised by GroupAllSelection's own SelectItem/UnselectItem calls. The work is
        /// queued through the dispatcher so it runs after the grid has applied the user's
        /// selection.
        /// </summary>
        private void dataview_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            if (e.ControllerRow < 0) return;
            if (m_bSelectionChanged) return;

            Dispatcher.BeginInvoke(new Action(GroupAllSelection));
        }
        /// <summary>
        /// 그룹생성시 전체선택
        /// </summary>
        private void GroupAllSelection()
        {
            // Copies the focused row's selection state to every row in the same group that has the
            // same midx, so all lines of one statement are selected or cleared together.
            int handle = dataGrid1.View.FocusedRowHandle;
            int groupHandle = dataGrid1.GetParentRowHandle(handle);

            string chkString = dataGrid1.GetCellValue(handle, "midx").ToString();

            // Set before changing selections so the events they raise return early; it is cleared
            // before the receipt count is recalculated.
            m_bSelectionChanged = true;

            bool bChecked = true;
            bool bUnchecked = true;

            for (int i = 0; i < dataGrid1.GetChildRowCount(groupHandle); i++)
            {
                int childhandle = dataGrid1.GetChildRowHandle(groupHandle, i);
                if (chkString == dataGrid1.GetCellValue(childhandle, "midx").ToString())
                {
                    // A selected focused row selects the matching siblings that are not yet
                    // selected; an unselected focused row unselects them.
                    if (dataGrid1.View.IsRowSelected(handle))
                    {
                        if (dataGrid1.View.IsRowSelected(childhandle))
                            continue;

                        dataGrid1.SelectItem(childhandle);
                    }
                    else
                    {
                        if (dataGrid1.View.IsRowSelected(childhandle))
                        {
                            dataGrid1.UnselectItem(childhandle);
                        }

                        if (bUnchecked)
                            bUnchecked = false;
                    }
                }
            }

            if (chkCustomerSearch.IsChecked == true)
            {
                for (int i = 0; i < dataGrid1.GetChildRowCount(groupHandle); i++)
                {
                    int childhandle = dataGrid1.GetChildRowHandle(groupHandle, i);
                    if (dataGrid1.View.IsRowSelected(childhandle))
                    {
                        if (bChecked)
                            bChecked = false;
                    }
                }
            }

            m_bSelectionChanged = false;

            // Recounts the receipts only after the whole group has been brought into line.
            CalcReciptCount();
        }
        #endregion

        #region dataview_RowDoubleClick
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click on a focused data row with a midx opens anything.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            if (dataGrid1.View.FocusedRowHandle < 0) return;

            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            if (drv["midx"].ToString() == "" || drv["midx"].ToString() == null) return;

            //매출전표비고는 따로... - 입력방법 0
            if (e.HitInfo.Column.FieldName == "remarks")
            {
                string strSql = string.Empty;

                //master table information
                strSql = string.Format("SELECT * FROM sale_m WHERE midx={0}", GMod.ConvertToInt(drv["midx"]));
                // The master and detail rows are read by midx and by midx plus seq; without a
                // detail row no dialog opens.
                DataRow dtRowMst = GVar.Db.GetDataRow(strSql);

                //detail table information
                strSql = string.Format("SELECT * FROM sale_d WHERE midx={0} and seq={1}", GMod.ConvertToInt(drv["midx"]), GMod.ConvertToInt(drv["seq"]));
                DataRow dtRowDet = GVar.Db.GetDataRow(strSql);

                if (dtRowDet == null)
                {
                    return;
                }

                SaleDetSaveWindow frmSaleDetRemarks = new SaleDetSaveWindow(m_bizMode, dtRowMst, dtRowDet);
                frmSaleDetRemarks.Owner = this.Owner;
                bool? rtn = frmSaleDetRemarks.ShowDialog();

                // The new remarks are written only to the grid's row when the dialog returns true;
                // the dialog itself is given the database rows.
                if ((bool)rtn == true)
                {
                    drv.Row["remarks"] = frmSaleDetRemarks.sEditRemarks;
                }

                return;
            }

            //기존 전표수정방식 - 0
            string _MainMenuName = string.Empty;

			// The PC setting picks which entry screen opens, "0" meaning SaleSaveUC and anything
			// else SaleSaveUC2. The panel tag is built from the biz mode; in BOTH mode the tag
			// stays empty.
			if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
			{
				if (m_bizMode == BizMode.BUY)
					_MainMenuName = "SaleSaveUC_BUY";
				else if (m_bizMode == BizMode.SALE)
					_MainMenuName = "SaleSaveUC_SALE";

				SaleSaveUC saleSaveUC = null;

				// An already open panel is reused and reloaded with this midx; otherwise a new one
				// is created for it and shown.
				saleSaveUC = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(_MainMenuName, true) as SaleSaveUC;

				if (saleSaveUC == null)
				{
					saleSaveUC = new SaleSaveUC(m_bizMode, int.Parse(drv["midx"].ToString()));

					((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(saleSaveUC);
				}
				else
				{
					saleSaveUC.RefreshDataTable(int.Parse(drv["midx"].ToString()));
				}
			}
			else
			{
				if (m_bizMode == BizMode.BUY)
					_MainMenuName = "SaleSaveUC2_BUY";
				else if (m_bizMode == BizMode.SALE)
					_MainMenuName = "SaleSaveUC2_SALE";

				SaleSaveUC2 saleSaveUC2 = null;

				saleSaveUC2 = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(_MainMenuName, true) as SaleSaveUC2;

				if (saleSaveUC2 == null)
				{
					saleSaveUC2 = new SaleSaveUC2(m_bizMode, int.Parse(drv["midx"].ToString()));

					((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(saleSaveUC2);
				}
				else
				{
					saleSaveUC2.RefreshDataTable(int.Parse(drv["midx"].ToString()));
				}
			}
        }
        #endregion

        #region CmbUserType_SelectionChanged

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection, made while the control loads, so the
            // setting is not saved and no query runs.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("거래명세표_담당자구분", CmbUserType.SelectedIndex.ToString());
            // A requery only runs when an employee filter is set, since the user type only matters
            // then.
            if (this.fbEmployees.Code != string.Empty)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }
        #endregion

        #region cmbOrderBy1_SelectionChanged

        private void cmbOrderBy1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            
            // The sort choice is stored in the form settings before the data is queried again in
            // the new order.
            m_cfgForm.SetValue("거래명세표_정렬구분1", cmbOrderBy1.SelectedIndex.ToString());

            DataQuery();
        }
        #endregion

        #region cmbOrderBy2_SelectionChanged
        private void cmbOrderBy2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("거래명세표_정렬구분2", cmbOrderBy2.SelectedIndex.ToString());

            // For these database users, the third sort option shows an extra cmbOrderBy sort box.
            if (GVar.Db.DbUser == "customer04" || GVar.Db.DbUser == "customer05" || GVar.Db.DbUser == "customer06" )
            {
                if (cmbOrderBy2.SelectedIndex == 2)
                {
                    cmbOrderBy.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    cmbOrderBy.Visibility = System.Windows.Visibility.Collapsed;
                }
            }

            DataQuery();
        }
        #endregion

        #region chkPrnDeposit_Click
        /// <summary>
        /// 인수금출력
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPrnDeposit_Click(object sender, RoutedEventArgs e)
        {
            // A null RoutedEvent means the call did not come from a routed click, so nothing is
            // saved.
            if (e.RoutedEvent == null) return;

            // This check box also decides, in GetReceivableData, whether the deposit sum is added
            // to the balance.
            m_cfgForm.SetValue("거래명세표_입금내역출력", chkPrnDeposit.IsChecked.ToString());

            if (chkPrnDeposit.IsChecked == true)
            {
                // Showing the combined-payment box restores its saved state; hiding it also
                // unchecks it, so a hidden box never applies.
                chkSumCom.Visibility = System.Windows.Visibility.Visible;
                chkSumCom.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("거래명세표_복합결제묶음조회", "False"));
            }
            else
            {
                chkSumCom.Visibility = System.Windows.Visibility.Collapsed;
                chkSumCom.IsChecked = false;
            }

            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        #region fbProduct_GotFocus
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            //상품검색창 종류변경
            if (Convert.ToBoolean(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The finder is switched by comparing the Params object's default string form, its
                // full type name with "+" before a nested class, against the other two finder
                // kinds. Params of the wanted kind are left as they are, so repeated focus does
                // not replace them.
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params("");
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else if (Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" 
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                    || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                    parms.IsMultiQtyView = false;
                    fbProduct.Parms = parms;
                }
            }       
        }
        #endregion

        #region fbProduct_AfterFind
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Clears the grid after a product search so rows from the old product filter are not
            // left on screen.
            this.dataGrid1.ItemsSource = null;
        }
        #endregion

        #region DataMoveMaster - 전표이동용 Master

        private Int32 DataMoveMaster(TableBase _dbMst, System.Data.DataRow _dtRowMst, System.Data.DataRow _insRowMst)
        {
            // Copies the date, customer, ocode and remarks from the source row and marks the row
            // as a moved deal created and updated by the logged-in user.
            _dtRowMst["dealdate"] = _insRowMst["dealdate"];
            _dtRowMst["ccode"] = _insRowMst["ccode"];
            _dtRowMst["ocode"] = _insRowMst["ocode"];
            _dtRowMst["input_type"] = DataInputPath.BASIC_MOVE;
            _dtRowMst["remarks"] = _insRowMst["remarks"];
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;			//data_updater_position_yn 저장 안되서 추가함

            // Validation failure shows the table's own message, or a general input-check message
            // when it has none, and returns -1.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985); //입력값 확인 요망!
                }

                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst))
            {
                return -1;
            }

            // Returns the midx held by the row after InsertRow; callers treat -1 as failure.
            return (Int32)_dtRowMst["midx"];
        }
        #endregion


        #region DataMoveDetail - 전표이동용 Detail

        private bool DataMoveDetail(Int32 _mastIndex, System.Data.DataRow _dtRowMst, TableBase _dbDet, System.Data.DataRow[] _detRows)
        {
            // Empty table with the detail table's schema, used only to create new rows.
            DataTable _dtTable = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            // Only these columns are copied from each source line; midx, seq, input type and user
            // fields are set separately.
            string[] _fields = new string[] { "pcode", "pname", "pnorm",  "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "scode", "charge_code", "gcode", "box_qty", "bowl_qty", "pce_qty", "remarks", "savepoint" };

			#region 거래류세법반영
			//거래류세법반영
			DataTable _dbDetailLog = _dtRowMst.Table.Clone();
            // One-row copy of the master row, used as the master context for the change log
            // written for each line.
            _dbDetailLog.ImportRow(_dtRowMst);
            DataRow _detailRow = _dbDetailLog.Rows[0];
            _detailRow["midx"] = _dtRowMst["midx"];
            _detailRow["dealdate"] = _dtRowMst["dealdate"];
            //종료
            #endregion

            int _seq = 1;

            // Sequence numbers start at 1 in source order. The loop stops and returns false at the
            // first line that fails validation or insertion; lines inserted before it stay
            // inserted.
            for (int j = 0; j < _detRows.Length; j++)
            {
                DataRow _dRow = _dbDet.GetNewRow(_dtTable);

                for (int i = 0; i < _fields.Length; i++)
                {
                    _dRow[_fields[i]] = _detRows[j][_fields[i]];
                }

                _dRow["midx"] = _mastIndex;
                _dRow["seq"] = j + _seq;
                _dRow["input_type"] = DataInputPath.BASIC_MOVE;
                _dRow["data_creator"] = GVar.LoginUser.UserCode;
                _dRow["data_updater"] = GVar.LoginUser.UserCode;

                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dRow))
                {
                    if (_dbDet.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985); //입력값 확인 요망!
                    }

                    return false;
                }

                if (!_dbDet.InsertRow(_dRow, _dtRowMst))
                {
                    return false;
                }

                // The new row's data_updated value is copied back to the source line, which is
                // then passed to the change log.
                _detRows[j]["data_updated"] = _dRow["data_updated"];

				#region 거래류세법반영
					//거래류세법반영
                ((SaleDetTable)_dbDet).WriteUpdatedLog(_detailRow, _detRows[j], (int)_dRow["seq"], DataInputPath.BASIC_RECEIPT_SEP);
				#endregion
			}

            return true;
        }
        #endregion
    }
}
