using System;
using System.Linq;
using System.Windows;
using System.Data;
using System.Threading;

using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using MjLib;
using J3Main.Properties;


namespace J3Main.BaseClasses
{
    /// <summary>
    /// Works out cost of goods for a comma-separated list of product codes over
    /// m_dtStartDate..m_dtEndDate for the login office. It can also carry customer balances or
    /// opening stock into a new period. The mode comes from m_iCalcType. Each instance opens its
    /// own database connection, so one instance is meant to run per thread-pool work item.
    /// </summary>
    public partial class ModProdCalcMutilThread
    {
        /// <summary>
        /// Backing field for m_bSuccYn. ThreadPoolCallback sets it once per run, to Calculate's
        /// result or to false after an exception, and only then signals the done event, so a thread
        /// that waits on that event reads the final value. A caller that calls Calculate directly
        /// leaves this field alone and must use the return value instead.
        /// </summary>
        private bool _bSuccYn;
        public bool m_bSuccYn { get { return _bSuccYn; } }
        /// <summary>
        /// Period key for the carry-forward jobs. Transfer_Stock_Mast writes it as the yyyymm value
        /// of every stock_begin row it inserts, and Transfer_Misu_Mast passes it to each balance
        /// insert. The costing modes never read it. It starts empty, and the constructor replaces
        /// it with _sTemp, which also defaults to empty.
        /// </summary>
        private string m_sTemp = string.Empty;
        /// <summary>
        /// Comma-separated product codes. In every mode but 2, Calculate replaces it with its
        /// parsed, canonical form. From then on every costing and opening-stock query splices it
        /// into IN lists, including the product_set subquery that brings in child products of
        /// listed sets. In mode 2 it reaches the customer balance lookups unchanged.
        /// </summary>
        private string m_sPcode;
        /// <summary>
        /// First day of the period. Queries format it as yyyy-MM-dd, so any time of day is dropped.
        /// GMod.AddDay(-1) on it gives the last day before the period, which is the cut-off for
        /// receipts being netted and for earlier issues.
        /// </summary>
        private DateTime m_dtStartDate;
        /// <summary>
        /// Last day of the period, included in every BETWEEN that uses it. Receipt queries use it
        /// as an upper bound only when m_bDealdateYn is set; otherwise receipts after it are read
        /// as well.
        /// </summary>
        private DateTime m_dtEndDate;
        /// <summary>
        /// Chooses the purchase unit price in GetInDataTable. False divides the line total less vat
        /// by the quantity; true divides the gross total. Only purchase receipts (part 1) are
        /// affected, including components of purchased sets.
        /// </summary>
        private bool m_bAddVat;
        /// <summary>
        /// Job selector read by Calculate: 0 first-in-first-out, 1 moving average, 2 customer
        /// balances, 3 opening stock. GetInDataTable also checks it, because the buy-price-for-zero
        /// rule reaches purchase rows only when this is 0 and m_bCostBuyPrice is set.
        /// </summary>
        private int m_iCalcType;
        /// <summary>
        /// Connection owned by this instance. DB_Open opens it and DB_Close closes it. Every query
        /// in this class goes through it, except the DbUser check in ProdCalc_FiFo and the
        /// StockMoveTable built in the constructor, which use the shared GVar.Db. With one object
        /// per instance, several instances can run their passes in parallel without sharing a
        /// connection.
        /// </summary>
        private Database m_db = new DbMySQL();

        /// <summary>
        /// Copy of the in-period issue list taken by ProdCalc_MoveAvg. SetMovePriceColumns adds a
        /// calctype column to it, so the live issue table that the costing loop walks keeps its
        /// original columns.
        /// </summary>
        private DataTable m_dTOutTable_Back = null;
        /// <summary>
        /// Copy of the receipt layers taken before pre-period issues are netted off.
        /// GetBeforeMovePrice reads full receipt quantities and prices from it. It sets calctype to
        /// 1 on each receipt once that receipt is in the average, so no receipt is counted twice
        /// within a pass.
        /// </summary>
        private DataTable m_dTInTable_Back = null;
        /// <summary>
        /// Issues from the opening month up to the day before the start, as returned by
        /// GetOutDataTable_Day. ProdCalc_MoveAvg replays each row through GetBeforeMovePrice so the
        /// ledger reaches the start date with the right quantity and value. It is null when there
        /// were no such issues.
        /// </summary>
        private DataTable m_dTOutBeforeTable_Back = null;
        /// <summary>
        /// Moving-average ledger, rebuilt empty by SetMovePriceColumns on every pass. Rows are only
        /// ever appended. For each product and storehouse, the row with the highest seq dated on or
        /// before a given day is the state on that day.
        /// </summary>
        private DataTable m_dTMoveTable_Back = null;
        /// <summary>
        /// Opening-stock rows for the new period. Transfer_Stock_Mast seeds it with one zero row
        /// per office, product and storehouse, and ReturnTableCreate then adds the remaining layers
        /// and shortfalls. Each row becomes one stock_begin insert.
        /// </summary>
        private DataTable m_dTStock = null;
        /// <summary>
        /// Shortfall rows collected by TempTableCreate, per office, product and storehouse. It
        /// starts as a copy of the seeded m_dTStock, so it has the same columns and already holds a
        /// zero row for each seeded combination.
        /// </summary>
        private DataTable m_dTStock_Temp = null;
        /// <summary>
        /// Last seq given to a ledger row. ProdCalc_MoveAvg resets it to 0 each pass, together with
        /// the ledger. GetBeforeMovePrice increments it before every row it adds, so within a pass
        /// seq starts at 1 and only grows, and sorting by seq descending finds the newest row.
        /// </summary>
        private int m_iMoveSeq = 0;


        /// <summary>
        /// Event supplied by the caller. ThreadPoolCallback sets it exactly once per run, from its
        /// finally block.
        /// </summary>
        private ManualResetEvent _doneEvent;

        private StockMoveTable m_dbMove;
        /// <summary>
        /// Constructor option read only by GetInDataTable, and only in first-in-first-out mode. In
        /// moving-average mode, and in Transfer_Stock_Det, it changes nothing.
        /// </summary>
        private bool m_bCostBuyPrice = false;
        /// <summary>
        /// This field is static, so every instance shares it and the most recently constructed
        /// instance sets it for all. It decides whether receipt queries stop at m_dtEndDate or stay
        /// open-ended.
        /// </summary>
        private static bool m_bDealdateYn;
        /// <summary>
        /// Only stores the settings; no query runs and no connection opens until Calculate. The
        /// code list is checked later, so a bad list gives a false result from Calculate, not an
        /// exception here. _sTemp defaults to empty, and both flags default to false.
        /// </summary>
        public ModProdCalcMutilThread(
            string _sPcode,
            DateTime _dtStartDate,
            DateTime _dtEndDate,
            bool _bAddVat,
            int _iCalcType,
            ManualResetEvent doneEvent,
            string _sTemp = "",
            bool _bCostBuyPrice = false,
            bool _bdealdateYn = false)
        {
            m_sPcode = _sPcode;
            m_dtStartDate = _dtStartDate;
            m_dtEndDate = _dtEndDate;
            m_bAddVat = _bAddVat;
            m_iCalcType = _iCalcType;
            m_sTemp = _sTemp;
            _doneEvent = doneEvent;
            m_bCostBuyPrice = _bCostBuyPrice;
            m_bDealdateYn = _bdealdateYn;
            // Built on the shared GVar.Db, not on m_db, so creating it does not need this
            // instance's connection to be open.
            m_dbMove = new StockMoveTable(GVar.Db);

        }

        /// <summary>
        /// Thread-pool entry point. The result is stored in m_bSuccYn before the done event is set,
        /// so a waiter can read it once signalled.
        /// </summary>
        public void ThreadPoolCallback(Object threadContext)
        {
            try
            {
                // Unboxes the thread index passed by the pool. A context that is not a boxed int
                // throws here; the catch below turns that into a false result, and the finally
                // still signals the event. The index is not used after this line.
                int threadIndex = (int)threadContext;
                // Calculate does all of the work on this pool thread, including opening and
                // closing m_db, so nothing here touches a connection owned by another thread.
                _bSuccYn = Calculate();
            }
            catch (Exception _e)
            {
                _bSuccYn = false;
                // Any exception in the job ends the run as a failure, for example a failed
                // double.Parse on a query value or an error raised by the database layer.
                // GMod.ExceptionCommon reports it.
                GMod.ExceptionCommon(_e);
            }
            finally
            {
                // Set in finally so a waiter is released whether Calculate returned or threw.
                // Without it, a thread waiting on this event would block for good after an
                // exception.
                _doneEvent.Set();
            }
        }

        /// <summary>
        /// m_iCalcType selects the job: 0 is first-in-first-out costing, 1 is moving average, 2
        /// carries customer balances, 3 carries opening stock. Any other value returns false
        /// without doing any work.
        /// </summary>
        public bool Calculate()
        {
            // Stays false when m_iCalcType matches none of the four branches below, so an unknown
            // mode still opens and closes the connection but reports failure.
            bool _bResult = false;
            // In mode 2, m_sPcode is passed through to the customer-balance lookups as is. In
            // every other mode it is spliced into SQL IN lists, so it must be reduced to plain
            // numbers first.
            if (m_iCalcType != 2)
            {
                string _sCodes;
                // A list that fails parsing ends the job before any connection opens, so nothing
                // is read or written for a bad list.
                if (TryNormalizeCodeList(m_sPcode, out _sCodes) == false) return false;
                // From here on the canonical list replaces the caller's text. Example: " 12, 007"
                // was stored as given and is now "12,7" in every later query.
                m_sPcode = _sCodes;
            }
            // DB_Close runs after every job, whatever the result. Only a failed open skips it.
            if (DB_Open() == false) return false;
            // Exactly one job runs per call, and its own success flag becomes the result.
            if (m_iCalcType == 0)
                _bResult = ProdCalc_FiFo();
            else if (m_iCalcType == 1)
                _bResult = ProdCalc_MoveAvg();
            else if (m_iCalcType == 2)
                _bResult = Transfer_Misu_Mast();
            else if (m_iCalcType == 3)
                _bResult = Transfer_Stock_Mast();

            DB_Close(); 

            return _bResult;
        }

        /// <summary>
        /// Parses every comma-separated entry as a long and writes it back in canonical form. The
        /// result then holds only digits, minus signs and commas. Example: " 12, 007" becomes
        /// "12,7". A null or empty list, an empty entry (as in "1,,2") or any non-numeric entry
        /// makes the whole list fail.
        /// </summary>
        private static bool TryNormalizeCodeList(string _sList, out string _sResult)
        {
            // Cleared first because an out parameter must be assigned on every path, including the
            // early false returns below.
            _sResult = string.Empty;
            if (string.IsNullOrEmpty(_sList)) return false;
            // Split keeps empty pieces, so "1,,2" or a trailing comma yields an empty entry, and
            // that entry fails the parse below.
            string[] _arrCodes = _sList.Split(',');
            for (int i = 0; i < _arrCodes.Length; i++)
            {
                long _lCode;
                // long.TryParse with default styles accepts a leading sign and surrounding white
                // space but rejects decimals, letters and values outside the long range. The first
                // entry that fails rejects the whole list.
                if (long.TryParse(_arrCodes[i].Trim(), out _lCode) == false) return false;
                // Writing the parsed value back drops leading zeros and a plus sign, so "+007" is
                // stored as "7". The array is reused to hold the cleaned entries in their original
                // order.
                _arrCodes[i] = _lCode.ToString();
            }
            // Joined without spaces, so the result can be spliced into an IN list as it is.
            _sResult = string.Join(",", _arrCodes);
            return true;
        }

        /// <summary>
        /// When the setting is empty, a built-in encrypted value is used instead. Either way the
        /// stored value is decrypted with GVar.CRYPT_KEY before use.
        /// </summary>
        private bool DB_Open()
        {
            // Read from the application settings. The value is still encrypted at this point and
            // is decrypted below.
            string _sPasswd = J3Main.Properties.Settings.Default.DB_PASSWD;
            if (_sPasswd == string.Empty)
                _sPasswd = "<ENCRYPTED_DB_PASSWORD>";
            _sPasswd = Crypto.DecryptAES128(_sPasswd, GVar.CRYPT_KEY);

            // Connects as the registered ID with "_cal" appended. A command timeout of 0 removes
            // the time limit, since the cost queries can run long. "allow user variables" lets
            // statements use @variables.
            if (m_db.OpenDB(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID + "_cal", _sPasswd, ";allow user variables=true;CharSet=utf8;default command timeout=0;") == false)
                return false;

            return true;
        }

        /// <summary>
        /// Errors while closing are swallowed, so a failed close never changes the job result.
        /// </summary>
        private void DB_Close()
        {
            try
            {
                m_db.CloseDB(true);
            }
            catch
            {
                ;
            }
            finally
            {
            }
        }


        /// <summary>
        /// First-in-first-out costing. Receipts are taken from the opening month onward and reduced
        /// by everything issued before the start date. Each in-period issue is then costed against
        /// the oldest remaining receipts and written back to its own table. The whole pass repeats
        /// (at most 4 times) while a production master price changes, because that price is itself
        /// a receipt for later issues.
        /// </summary>
        private bool ProdCalc_FiFo()
        {
            // In this method _sDataTo holds each issue row's maintype, not a date. _sDataFrom and
            // _sLastMon hold the receipt start date and the yyyymm of the opening stock, and
            // _sDate holds the day before the start.
            string _sDataFrom, _sLastMon, _sDataTo, _sDate, _sMsg, _sQuery, _sPrevPcode, _sPrevScode;
            // _dMisuAmt is the quantity still to cost, _dMisuQty the unit price last used (-1 for
            // none yet), _dInQty the quantity taken from one receipt layer, and _dSumPrice the
            // running cost of the current issue row.
            double _dMisuAmt, _dInQty, _dMisuQty, _dSumPrice, _dPrice = 0;
            // _dTotAmt keeps the issue row's full quantity for the unit-price divisions, because
            // _dMisuAmt is used up while layers are consumed. For set components it is later
            // reused to hold the summed set cost.
            double _dTotAmt;

            // Raised when a changed component price moves a production master's receipt price; it
            // requests another pass.
            bool _bMakelist = false;
            // Starts at -1 so the first pass counts as 0. The loop test _iCount < 3 allows passes
            // 0, 1, 2 and 3: after the pass numbered 3 the test is 3 < 3, which is false, so the
            // loop ends even if a price changed again.
            int _iCount = -1;
            DataTable _dtOutTable = null;
            DataTable _dtInTable = null;
            DataTable _dtOutBeforeTable = null;
            DataTable _dtReturnTable = null;

            // Each pass reads issues and receipts from the database again, so prices written by
            // the previous pass are used, including new production master prices written by
            // UpdateMastPrice.
            do
            {
                _iCount = _iCount + 1;

                // Return rows (qty < 0) lose their cost first. The receipt query then reads their
                // price as 0 and falls back to the buy price until this pass sets a return price
                // again.
                _sQuery = "UPDATE sale_d SET cost_amt = 0";
                // Assigning data_updated to itself keeps its stored value. In MySQL a column given
                // an explicit value is not changed by an automatic on-update timestamp, so
                // clearing costs leaves that column as it was if it has one.
                _sQuery = _sQuery + ",data_updated = data_updated ";
                _sQuery = _sQuery + " WHERE midx in (";
                _sQuery += "SELECT midx FROM sale_m WHERE";
                // Only sale headers dated inside the period and belonging to the login office are
                // included. Sale lines of other offices or dates keep their cost.
                _sQuery = _sQuery + " dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sQuery = _sQuery + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sQuery += ")";
                _sQuery = _sQuery + " AND qty < 0";
                // Limited to the canonical product list. Component costs in sale_d_set are not
                // cleared by this statement; they are overwritten row by row when costed.
                _sQuery = _sQuery + " AND pcode in (" + m_sPcode + ")";

                // The silent variant is used and its result is not checked, so a failure here does
                // not stop the pass.
                m_db.ExecuteNonQuerySilent(_sQuery);

                // A null result means either a query error or no movements at all in the period.
                // Both make the job return false.
                _dtOutTable = GetOutDataTable();
                if (_dtOutTable == null)
                {
                    // Returning here skips any remaining passes. The clearing of return-line costs
                    // above has already been executed against the database by then.
                    return false;
                }

                #region 입고 테이블
                // Receipts run up to the day before the start. Issues in that window are
                // subtracted below, so only stock left at the start can be consumed.
                _sDate = GMod.AddDay(m_dtStartDate, -1, "yyyy-MM-dd");

                //전월재고조회
                _sDataFrom = CallaVel.DbObject.Options.GetLastBeginMonth(m_db, m_dtStartDate);
                // Filled below in yyyymm form, for the stock_begin filter in the receipt and
                // earlier-issue queries.
                _sLastMon = string.Empty;

                // "0000-00" means no opening month exists. The opening-stock filter then becomes
                // yyyymm = 0 and receipts are read from the earliest date.
                if (_sDataFrom == "0000-00")
                {
                    _sLastMon = "0";
                    _sDataFrom = "0000-00-00";
                }
                else
                {
                    // Example: "2023-04" gives yyyymm 202304 and a receipt start date of
                    // 2023-04-01.
                    _sLastMon = _sDataFrom.Replace("-", "");
                    _sDataFrom = _sDataFrom + "-01";
                }

                //입고 테이블을 가져옵니다. 
                _dtInTable = GetInDataTable(_sDataFrom, _sDate, _sLastMon);
                // A failed receipt query ends the job with false. An empty result is still a
                // table, so costing goes on, and issues other than sale returns fall back to the
                // buy price.
                if (_dtInTable == null)
                {
                    return false;
                }
                //==============================반품 전 출고 테이블

                //반품 전 출고 테이블을 가져온다.
                _dtOutBeforeTable = GetOutBeforeDataTable(_sDataFrom, _sDate, _sLastMon);

                //반품 전 출고 테이블이 있으면 반품 전 출고만큼 입고 테이블을 Qty(출고marking 용) 줄인다.
                if (_dtOutBeforeTable != null)
                {
                    // Pre-period issues eat the oldest receipts first. Example: issues totalling
                    // 15 against receipts of 10 and 8 leave 0 and 3.
                    for (int i = 0; i < _dtOutBeforeTable.Rows.Count; i++)
                    {
                        DataRow dRow_Assigned = _dtOutBeforeTable.Rows[i];

                        // The query returns one row per source part, so one product and storehouse
                        // pair can appear several times. Each row nets against what the previous
                        // rows left. Example: sales of 6 then transfers of 4 against layers of 5
                        // and 8 leave 0 and 3.
                        _dMisuAmt = double.Parse(dRow_Assigned["sumqnt"].ToString());
                        _sMsg = string.Empty;
                        _sMsg = "pcode = " + dRow_Assigned ["pcode"].ToString();
                        _sMsg = _sMsg + " and scode = " + dRow_Assigned ["scode"].ToString();
                        // For these two database users, receipts with negative qty are also
                        // matched, so a pre-period issue can be taken against them as well.
                        if(GVar.Db.DbUser.Equals("calcuser01") || GVar.Db.DbUser.Equals("calcuser02"))
                            _sMsg = _sMsg + " and qty <> 0";
                        else
                            _sMsg = _sMsg + " and qty > 0";

                        // Rows are returned in first-in-first-out order: oldest date first and, on
                        // the same date, by part, document and line.
                        DataRow[] NRow3 = _dtInTable.Select (_sMsg, "pcode, scode, dealdate, part, midx, seq");
                        if (NRow3.Length == 0)
                        {
                            // No receipt layer for this pair, so the earlier total has nothing to
                            // consume and is dropped.
                            continue;

                        }
                        else
                        {
                            _dInQty = 0;
                            for (int j = 0; j < NRow3.Length; j++)
                            {
                                // Each step takes the smaller of what is left to net and what the
                                // layer holds, so no layer goes below zero.
                                _dInQty = double.Parse(NRow3[j]["qty"].ToString());
                                if (_dMisuAmt <= _dInQty)
                                    _dInQty = _dMisuAmt;
                                NRow3[j]["qty"] = (double)NRow3[j]["qty"] - _dInQty;
                                _dMisuAmt = _dMisuAmt - _dInQty;
                                // Stops once the total is used up. If every layer runs out first,
                                // the rest of the total is dropped here, and this pass records no
                                // shortfall for it.
                                if (_dMisuAmt == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // All the reduced quantities are committed, so the in-period costing starts from
                // the stock left at the start date.
                _dtInTable.AcceptChanges();
                //==================================

                _dPrice = 0;
                // -1 means no unit price has been found yet for the current product and
                // storehouse. It resets whenever the pair changes.
                _dMisuQty = -1;

                // Holds the current product and storehouse pair, so the price sentinel can be
                // reset when the sorted rows move on to a new pair.
                _sPrevPcode = string.Empty;
                _sPrevScode = string.Empty;
                // Positive sale rows are cleared after the receipt read. Any row not rewritten
                // below is left at 0 instead of keeping an old value.
                _sQuery = "UPDATE sale_d SET cost_amt = 0";
                _sQuery = _sQuery + ",data_updated = data_updated ";
                _sQuery = _sQuery + " WHERE midx in (";
                _sQuery += "SELECT midx FROM sale_m WHERE";
                _sQuery = _sQuery + " dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sQuery = _sQuery + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sQuery += ")";
                _sQuery = _sQuery + " AND qty > 0";
                _sQuery = _sQuery + " AND pcode in (" + m_sPcode + ")";

                // Also silent and unchecked, like the clearing of return lines, so a failure
                // leaves old positive costs on lines that this pass does not rewrite.
                m_db.ExecuteNonQuerySilent(_sQuery);
                #endregion

                #region 정산마크 및 계산하기
                // Rows arrive sorted by product, storehouse, date and type, so each pair's issues
                // are costed in time order against the same receipt rows.
                for (int i = 0; i < _dtOutTable.Rows.Count; i++)
                {
                    DataRow dRow_Assigned = _dtOutTable.Rows[i];

                    // A new pair starts with no known price, so the buy-price fallbacks below
                    // apply until a receipt or original sale supplies one.
                    if (_sPrevPcode != dRow_Assigned ["pcode"].ToString() || _sPrevScode != dRow_Assigned ["scode"].ToString())
                    {
                        _dMisuQty = -1 ;
                        _sPrevPcode = dRow_Assigned ["pcode"].ToString();
                        _sPrevScode = dRow_Assigned ["scode"].ToString();
                    }

                    // Only rows with maintype 1 take the return path below when negative. A
                    // negative quantity of any other type goes through the normal consumption
                    // branch.
                    _dMisuAmt = double.Parse(dRow_Assigned["qty"].ToString());
                    _dTotAmt = _dMisuAmt;

                    // Reset for each row, so every branch below adds only the cost of this row.
                    _dSumPrice = 0;
                    _sDataTo = dRow_Assigned["maintype"].ToString();
                    // Set once any price source has been applied to this row, even one that gives
                    // 0. The buy-price fallback after the switch runs only when this stays false
                    // and the cost is still 0.
                    bool _bInnerCalc = false;

                    // A sale return takes its cost from the original sale rather than from the
                    // receipts. Example: the original sold 5 for a total cost of 60, a unit cost
                    // of 12. Returning all 5 gives exactly -60; returning 2 gives 12 × -2 = -24.
                    if (_dMisuAmt < 0 && _sDataTo == "1")
                    {
                        // setcode is passed as the product to search for. For a set component that
                        // is the parent set's code; for a plain product it equals pcode.
                        _dtReturnTable = GetReturnDataTable(int.Parse(dRow_Assigned["scode"].ToString()), int.Parse(dRow_Assigned["setcode"].ToString()), int.Parse(dRow_Assigned["ccode"].ToString()), Convert.ToDateTime(dRow_Assigned["dealdate"].ToString()).ToString("yyyy-MM-dd"), int.Parse(dRow_Assigned["midx"].ToString()), int.Parse(dRow_Assigned["seq"].ToString()));
                        // No earlier sale found, so the return is priced at the product's buy
                        // price.
                        if (_dtReturnTable == null)
                        {

                            // _dMisuAmt is negative here, so the cost is negative. Example: a buy
                            // price of 8 and a return of 3 give -24.
                            _dMisuQty = double.Parse(dRow_Assigned["bprice"].ToString());
                            _dSumPrice = _dMisuQty * _dMisuAmt;
                            _bInnerCalc = true;
                        }
                        else
                        {
                            double _dMidxQty;
                            double _dMidxTotAmt;
                            bool _bExist;
                            _dMidxQty = 0;
                            _dMidxTotAmt = 0;
                            _bExist = false;

                            // Candidate sales arrive newest first. The first one whose line has a
                            // stored cost row sets the price, and the loop stops there.
                            for (int j = 0; j < _dtReturnTable.Rows.Count; j++)
                            {
                                DataRow NRow2 = _dtReturnTable.Rows[j];

                                DataTable dtFind = null;
                                _sQuery = string.Empty;
                                // For a set sale, the component cost is in sale_d_set. A plain
                                // product's cost is in sale_d.
                                if (dRow_Assigned["setcode"].ToString() != dRow_Assigned["pcode"].ToString())
                                {
                                    // The component row is matched by document, line and the
                                    // component's own code, because one set line holds several
                                    // components.
                                    _sQuery = " select s.cost_amt, s.qty from sale_d_set as s ";
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " s.midx = " + NRow2["midx"]?.ToString();
                                    _sQuery = _sQuery + " and s.seq = " + NRow2["seq"]?.ToString();
                                    _sQuery = _sQuery + " and s.pcode = " + dRow_Assigned["pcode"].ToString();
                                }
                                else
                                {
                                    _sQuery = " select s.cost_amt, s.qty from sale_d as s ";
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " s.midx = " + NRow2["midx"]?.ToString();
                                    _sQuery = _sQuery + " and s.seq = " + NRow2["seq"]?.ToString();
                                }

                                dtFind = m_db.GetDataTable(_sQuery, true, false);

                                if (dtFind.Rows.Count > 0)
                                {
                                    // Only the first cost row returned for the line is used.
                                    _dMidxQty = double.Parse(dtFind.Rows[0]["qty"].ToString());
                                    _dMidxTotAmt = double.Parse(dtFind.Rows[0]["cost_amt"].ToString());
                                    // Unit cost of the original sale, rounded to 2 decimals.
                                    // Example: 100 over 3 gives 33.33, so a partial return of 2
                                    // costs 33.33 × -2 = -66.66.
                                    _dMisuQty = Math.Round(_dMidxTotAmt / _dMidxQty, 2);
                                    // When the whole quantity comes back, the stored total is
                                    // reversed directly. This avoids the rounding of the 2-decimal
                                    // unit price.
                                    if (_dMidxQty == Math.Abs(_dTotAmt))
                                        _dSumPrice = _dMidxTotAmt * -1;
                                    else
                                        _dSumPrice = _dMisuQty * _dTotAmt;
                                    _bInnerCalc = true;
                                    _bExist = true;
                                    // Ends the search at the first candidate that has a cost row;
                                    // older sales are not looked at.
                                    break;
                                }
                                else
                                {

                                    // No cost row for this candidate, so the buy price is used for
                                    // now. The loop then tries the next candidate, which can
                                    // replace it.
                                    if (_bExist == false)
                                    {
                                        // Runs only while no candidate has matched yet, so this
                                        // fallback never replaces a price taken from an original
                                        // sale.
                                        _dMisuQty = double.Parse(dRow_Assigned["bprice"].ToString());
                                        _dSumPrice = _dMisuQty * _dMisuAmt;
                                        _bInnerCalc = true;

                                        continue;
                                    }
                                }
                            }
                        }

                        // The matching return receipt (part 5) takes the price just found. Any
                        // issue consuming that returned stock later in this pass is then costed at
                        // it.
                        _sMsg = string.Empty;
                        _sMsg = "midx = " + dRow_Assigned["midx"]?.ToString();
                        _sMsg = _sMsg + " and seq = " + dRow_Assigned["seq"]?.ToString();
                        _sMsg = _sMsg + " and part = 5";
                        // The return's receipt row has the same midx and seq as the return line,
                        // so the price found here is attached to the stock the return put back.
                        DataRow[] NRow3 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");
                        if (NRow3.Length != 0)
                        {
                            for (int ei = 0; ei < NRow3.Length; ei++)
                            {
                                // Only the first matching row gets the price, because the loop
                                // breaks after one iteration.
                                NRow3[ei]["price"] = _dMisuQty;

                                _dtInTable.AcceptChanges();
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Normal issues consume receipts that still have quantity left, oldest
                        // first.
                        _sMsg = string.Empty;
                        _sMsg = " qty > 0";
                        _sMsg = _sMsg + " and pcode = " + dRow_Assigned["pcode"].ToString();
                        _sMsg = _sMsg + " and scode = " + dRow_Assigned["scode"].ToString();
                        // Sorted oldest first, so the oldest layer with quantity left is used
                        // first. The filter has no date condition, so any layer with quantity left
                        // can be consumed, including receipts dated after the issue.
                        DataRow[] NRow = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");

                        // All stock is used up, so the issue is priced at the latest receipt's
                        // price, or the buy price if the pair has no receipts at all.
                        if (NRow.Length == 0)
                        {
                            _sMsg = string.Empty;
                            _sMsg = "pcode = " + dRow_Assigned["pcode"].ToString();
                            _sMsg = _sMsg + " and scode = " + dRow_Assigned["scode"].ToString();
                            // Newest first; only the first row's price is used, standing in for
                            // the used-up stock.
                            DataRow[] NRow4 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate desc");
                            if (NRow4.Length == 0)
                            {
                                // Transfers and adjustments carry bprice 0 from the issue query,
                                // so this fallback costs them at 0.
                                _dMisuQty = double.Parse(dRow_Assigned["bprice"].ToString());
                            }
                            else
                            {
                                _dMisuQty = double.Parse(NRow4[0]["price"].ToString());
                            }
                            // The whole issue quantity is costed at that single price.
                            _dSumPrice = _dSumPrice + (_dMisuQty * _dMisuAmt);
                        }
                        else
                        {
                            // Example: an issue of 12 against remaining receipts 5 at 10 and 10 at
                            // 11 costs 5×10 + 7×11 = 127 and leaves 3 in the second receipt.
                            _dInQty = 0;
                            for (int j = 0; j < NRow.Length; j++)
                            {
                                // The layer's quantity as it stands after the earlier issues of
                                // this pass.
                                _dInQty = double.Parse(NRow[j]["qty"].ToString());
                                if (_dMisuAmt <= _dInQty)
                                    _dInQty = _dMisuAmt;

                                if (double.Parse(NRow[j]["qty"].ToString()) > 0)
                                {
                                    // Adds the layer's price times the quantity taken from it.
                                    _dSumPrice = _dSumPrice + (double.Parse(NRow[j]["price"].ToString()) * _dInQty);
                                    // Remembered as the last price used. It prices any overflow
                                    // below and carries over to the next issue of the same pair.
                                    _dMisuQty = double.Parse(NRow[j]["price"].ToString());
                                    _bInnerCalc = true;
                                }
                                else
                                {
                                    if (_dMisuQty > 0)
                                        _dSumPrice = _dSumPrice + (_dMisuQty * _dMisuAmt);
                                }
                                // Lowers the layer, so the next issue of this pair starts where
                                // this one stopped.
                                NRow[j]["qty"] = double.Parse(NRow[j]["qty"].ToString()) - _dInQty;
                                _dtInTable.AcceptChanges();
                                // What is still left to cost after this layer.
                                _dMisuAmt = _dMisuAmt - _dInQty;
                                if (_dMisuAmt == 0)
                                {
                                    break;
                                }
                            }
                            // Any quantity beyond what is left is costed at the last price used,
                            // or the buy price if none was found.
                            if (_dMisuAmt > 0)
                            {
                                if (_dMisuQty == -1)
                                    _dMisuQty = double.Parse(dRow_Assigned["bprice"].ToString());
                                // Example: an issue of 8 against a single remaining layer of 5 at
                                // 10 costs 50 in the loop, plus 3 × 10 here, 80 in all.
                                _dSumPrice = _dSumPrice + (_dMisuQty * _dMisuAmt);
                            }
                        }
                    }

                    // Sales (type 1) fall through to the cost write after this switch. Every other
                    // type writes its own table here and moves on to the next row.
                    switch (_sDataTo)
                    {
                        // Sales break out of the switch so the cost can be written to sale_d or
                        // sale_d_set below.
                        case "1":
                            break;
                        case "2":
                            // Transfer unit cost is total cost over quantity, rounded to the
                            // configured price decimals. Example: 127 over 12 with 2 decimals
                            // gives 10.58.
                            _dPrice = Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum);

                            int _logNo = -1;
                            // A "before" log row is written only when the stored price differs.
                            // Its number is then passed to the "after" row below so the two are
                            // linked.
                            StockWriteLog(dRow_Assigned, 0, GMod.ConvertToInt(dRow_Assigned["midx"]), _dPrice, ref _logNo);

                            _sQuery = string.Empty;
                            _sQuery = " update stock_move set";
                            // The rounded unit price replaces the transfer's stored price.
                            _sQuery = _sQuery + " price = " + _dPrice.ToString();
                            _sQuery = _sQuery + " where ";
                            _sQuery = _sQuery + " nidx = " + dRow_Assigned["midx"];
                            // This guard makes the update affect no rows when the price already
                            // matches. The affected-row check below relies on that.
                            _sQuery = _sQuery + " and price <> " + _dPrice.ToString();
                            // The "after" log is written, and the receipt side of this transfer
                            // updated in the receipt table, only when the price really changed.
                            // Later issues in this pass then see the new price.
                            if (m_db.ExecuteNonQuery(_sQuery) > 0)
                            {
                                _sMsg = string.Empty;
                                _sMsg = "midx = " + dRow_Assigned["midx"]?.ToString();
                                _sMsg = _sMsg + " and part = 2";
                                // A transfer's receipt side is listed with part 2 and with midx
                                // set to the transfer's nidx, so this finds the stock that the
                                // transfer brought in.
                                DataRow[] NRow2 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");
                                if (NRow2.Length != 0)
                                {
                                    // Only the first matching row is changed.
                                    NRow2[0]["price"] = _dPrice;
                                    _dtInTable.AcceptChanges();
                                }
                                // Written after the update, so the log holds the new price next to
                                // the earlier copy under the same log number.
                                StockWriteLog(dRow_Assigned, 1, GMod.ConvertToInt(dRow_Assigned["midx"]), _dPrice, ref _logNo);
                            }
                            // Transfers never reach the sale cost write.
                            continue;
                        case "3":
                            _sQuery = string.Empty;
                            _sQuery = " update stock_edit set";
                            // Stock adjustments keep a unit cost, the same total-over-quantity
                            // figure used for transfers.
                            _sQuery = _sQuery + " price =" + Math.Round ( _dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString ();
                            _sQuery = _sQuery + " where ";
                            _sQuery = _sQuery + " nidx = " + dRow_Assigned["midx"];

                            // Executed every time. Unlike a transfer, an adjustment has no change
                            // check and no log.
                            m_db.ExecuteNonQuery(_sQuery);
                            continue;
                        case "4":
                            // With both production add-ons off, production rows are skipped and no
                            // price is written.
                            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
                            {
                                _sQuery = string.Empty;
                                // seq 0 is the production master (output) row. Other seq values
                                // are component rows.
                                if (dRow_Assigned ["seq"].ToString( ) == "0")
                                {
                                    _sQuery = " update makelist_m set";
                                    _sQuery = _sQuery + " price = " + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"].ToString();
                                    // The master row's price becomes the cost of its issued good
                                    // quantity divided by that quantity.
                                    m_db.ExecuteNonQuery(_sQuery);
                                }
                                else
                                {
                                    _sQuery = " update makelist_d set";
                                    _sQuery = _sQuery + " price = " + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                    // data_updated is assigned to itself, so the line's update
                                    // timestamp stays as it was.
                                    _sQuery = _sQuery + " , data_updated = data_updated";
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"].ToString();
                                    _sQuery = _sQuery + " AND seq = " + dRow_Assigned["seq"].ToString();

                                    // A changed component price changes the master unit price. If
                                    // that differs from the master's receipt price, another pass
                                    // is needed so issues of the output are costed again.
                                    if (m_db.ExecuteNonQuery(_sQuery) > 0)
                                    {
                                        // Works out the master price again from all component
                                        // lines, including the one just changed, and writes it to
                                        // makelist_m.
                                        double _dPrice2 = UpdateMastPrice(dRow_Assigned["midx"].ToString());
                                        _sMsg = string.Empty;
                                        _sMsg = "midx = " + dRow_Assigned ["midx"].ToString();
                                        _sMsg = _sMsg + " and seq = 0";
                                        _sMsg = _sMsg + " and part = 4";
                                        DataRow[] NRow2 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");
                                        // Compared as text, so a stored value and a new value that
                                        // print differently count as a change.
                                        if (NRow2.Length > 0 && NRow2[0]["price"].ToString() != _dPrice2.ToString())
                                        {
                                            // Changes the receipt in memory, so later issues of
                                            // the output in this pass use the new price. The flag
                                            // requests a full pass, which reads the price from the
                                            // database again.
                                            NRow2[0]["price"] = _dPrice2;
                                            _bMakelist = true;
                                        }
                                    }
                                }
                            }
                            // Production rows never reach the sale cost write.
                            continue;
                        case "6":
                            if (GVar.ConfigDB.AddonBelnenor == true)
                            {
                                _sQuery = string.Empty;
                                _sQuery = " update makeord_belnenor_w set";
                                _sQuery = _sQuery + " price =" + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                _sQuery = _sQuery + " , data_updated = data_updated";
                                _sQuery = _sQuery + " where ";
                                _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"].ToString();
                                _sQuery = _sQuery + " AND seq = " + dRow_Assigned["seq"].ToString();
                                // Rows of this table are keyed by midx, seq and wseq, all taken
                                // from the issue row.
                                _sQuery = _sQuery + " AND wseq = " + dRow_Assigned["wseq"].ToString();

                                m_db.ExecuteNonQuery(_sQuery);
                            }
                            continue;
                        default:
                            continue;
                    }

                    // An issue that found no receipt price at all is costed at quantity times buy
                    // price.
                    if (_dSumPrice == 0 && _bInnerCalc == false)
                        _dSumPrice = double.Parse(dRow_Assigned["qty"].ToString()) * double.Parse(dRow_Assigned["bprice"].ToString());

                    // A set component's cost is written to sale_d_set. The parent sale line then
                    // receives the sum of all its components.
                    if (dRow_Assigned["pcode"].ToString() != dRow_Assigned["setcode"].ToString())
                    {
                        _sQuery = string.Empty;
                        _sQuery = " update sale_d_set set";
                        // The component's own cost goes into its set row first, so the sum below
                        // includes it.
                        _sQuery = _sQuery + " cost_amt = " + _dSumPrice.ToString();
                        _sQuery = _sQuery + " where ";
                        _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"]?.ToString ();
                        _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();
                        _sQuery = _sQuery + " and pcode = " + dRow_Assigned["pcode"]?.ToString ();

                        m_db.ExecuteNonQuery(_sQuery);

                        _dTotAmt = 0;
                        _sQuery = string.Empty;
                        _sQuery = " SELECT IFNULL(SUM(a.cost_amt),0) as cost_amt";
                        _sQuery = _sQuery + " FROM sale_d_set AS a";
                        _sQuery = _sQuery + " WHERE";
                        _sQuery = _sQuery + " a.midx = " + dRow_Assigned["midx"]?.ToString ();
                        _sQuery = _sQuery + " AND a.seq = " + dRow_Assigned["seq"]?.ToString ();
                        // IFNULL turns an empty sum into 0, so the parse gets a number even when
                        // no component rows exist.
                        _dTotAmt = double.Parse(m_db.ExecuteScalar(_sQuery, false));

                        _sQuery = string.Empty;

                        _sQuery = " update sale_d set";
                        // The parent sale line gets the total of all its components. It is
                        // rewritten each time one of them is costed and holds the full sum after
                        // the last.
                        _sQuery = _sQuery + " cost_amt = " + _dTotAmt.ToString();
                        _sQuery = _sQuery + ",data_updated = data_updated ";
                        _sQuery = _sQuery + " where ";
                        _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"]?.ToString ();
                        _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();
                        m_db.ExecuteNonQuery(_sQuery);
                    }
                    else
                    {
                        _sQuery = string.Empty;

                        _sQuery = " update sale_d set";
                        // A plain product's line takes this row's cost directly.
                        _sQuery = _sQuery + " cost_amt = " + _dSumPrice.ToString();
                        _sQuery = _sQuery + ",data_updated = data_updated ";
                        _sQuery = _sQuery + " where ";
                        _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"]?.ToString ();
                        _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();

                        m_db.ExecuteNonQuery(_sQuery);
                    }
                }

                // Another pass runs only when production add-ons are on and a master price
                // changed. Together with _iCount < 3, this caps the work at 4 passes.
                if (!(GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST) || _bMakelist == false)
                {
                    break;
                }
                // Cleared before the next pass, so only a change found in that pass can request
                // another one.
                _bMakelist = false;

                #endregion
            } while (_iCount < 3);

            return true;
        }

        /// <summary>
        /// Moving-average costing. Pre-period issues are replayed through GetBeforeMovePrice to
        /// bring the running average up to the start date. Each in-period issue is then costed at
        /// the average on its date. The pass repeats on production price changes, as in
        /// ProdCalc_FiFo.
        /// </summary>
        private bool ProdCalc_MoveAvg()
        {
            // _sDataTo again holds maintype, and _sDateTime holds the day before the start.
            string _sDataFrom, _sLastMon, _sDataTo, _sMsg, _sDateTime, _sQuery;
            double _dMisuAmt, _dInQty;
            // Same role as in ProdCalc_FiFo: set when a production master's receipt price changes.
            bool _bMakelist = false;

            double _dTotAmt = 0, _dPrice = 0;
            double _dSumPrice = 0;

            // Same pass counting as ProdCalc_FiFo, so at most four passes run.
            int _iCount = -1;
            do
            {
                _iCount = _iCount + 1;

                // These members carry state between calls of GetBeforeMovePrice, so each pass
                // clears them and restarts the ledger sequence.
                m_dTOutTable_Back = null;
                m_dTInTable_Back = null;
                m_dTOutBeforeTable_Back = null;
                m_dTMoveTable_Back = null;
                m_iMoveSeq = 0;

                // Same clearing of return-line costs as in ProdCalc_FiFo, done before receipts are
                // read.
                _sQuery = "UPDATE sale_d SET cost_amt = 0";
                _sQuery = _sQuery + ",data_updated = data_updated ";
                _sQuery = _sQuery + " WHERE midx in (";
                _sQuery += "SELECT midx FROM sale_m WHERE";
                _sQuery = _sQuery + " dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sQuery = _sQuery + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sQuery += ")";
                _sQuery = _sQuery + " AND qty < 0";
                _sQuery = _sQuery + " AND pcode in (" + m_sPcode + ")";

                m_db.ExecuteNonQuerySilent(_sQuery);

                DataTable _dtOutTable = null;
                DataTable _dtInTable = null;
                DataTable _dtOutBeforeTable = null;

                // No issues in the period, or a failed query, ends the job with false before any
                // positive sale costs are cleared.
                _dtOutTable = GetOutDataTable();
                if (_dtOutTable == null)
                {
                    return false;
                }
                if (_dtOutTable != null)
                {
                    // The ledger later adds a calctype column to this copy, so the live table is
                    // left unchanged.
                    m_dTOutTable_Back = _dtOutTable.Copy();
                }

                #region 입고 테이블
                // The day before the start. Both the receipt netting and the replay of earlier
                // issues stop here.
                _sDateTime = GMod.AddDay(m_dtStartDate, -1, "yyyy-MM-dd");

                //전월재고를 조회합니다.
                _sDataFrom = CallaVel.DbObject.Options.GetLastBeginMonth(m_db, m_dtStartDate);
                _sLastMon = string.Empty;

                if (_sDataFrom == "0000-00")
                {
                    _sLastMon = "0";
                    _sDataFrom = "0000-00-00";
                }
                else
                {
                    _sLastMon = _sDataFrom.Replace("-", "");
                    _sDataFrom = _sDataFrom + "-01";
                }

                //입고 테이블을 가져옵니다. 
                _dtInTable = GetInDataTable(_sDataFrom, _sDateTime, _sLastMon);
                if (_dtInTable == null)
                {
                    return false;
                }
                if (_dtInTable != null)
                {
                    // The copy is taken before pre-period issues are subtracted. The ledger then
                    // folds in full receipt quantities and takes the issues through the replay
                    // below.
                    m_dTInTable_Back = _dtInTable.Copy();
                }

                //반품 전 출고 테이블을 가져온다.
                _dtOutBeforeTable = GetOutBeforeDataTable(_sDataFrom, _sDateTime, _sLastMon);

                //반품 전 출고 테이블이 있으면 반품 전 출고만큼 입고 테이블의 Qty(출고marking 용) 줄인다.
                if (_dtOutBeforeTable != null)
                {
                    // In this method the netted table is read only by the production master lookup
                    // further down. Costs come from the ledger, which works on the copy taken
                    // before netting.
                    for (int i = 0; i < _dtOutBeforeTable.Rows.Count; i++)
                    {
                        DataRow dRow_Assigned = _dtOutBeforeTable.Rows[i];

                        _dMisuAmt = double.Parse(dRow_Assigned["sumqnt"].ToString());
                        _sMsg = string.Empty;
                        _sMsg = "pcode = " + dRow_Assigned ["pcode"].ToString();
                        _sMsg = _sMsg + " and scode = " + dRow_Assigned ["scode"].ToString();
                        _sMsg = _sMsg + " and qty > 0";

                        DataRow[] NRow3 = _dtInTable.Select (_sMsg, "pcode, scode, dealdate, part, midx, seq");
                        if (NRow3.Length == 0)
                        {
                            continue;

                        }
                        else
                        {
                            _dInQty = 0;
                            for (int j = 0; j < NRow3.Length; j++)
                            {
                                _dInQty = double.Parse(NRow3[j]["qty"].ToString());
                                if (_dMisuAmt <= _dInQty)
                                    _dInQty = _dMisuAmt;
                                NRow3[j]["qty"] = (double)NRow3[j]["qty"] - _dInQty;
                                // Committed after each layer here, where ProdCalc_FiFo commits
                                // once after all pairs. Either way the later Select calls see the
                                // reduced quantities.
                                _dtInTable.AcceptChanges();
                                _dMisuAmt = _dMisuAmt - _dInQty;
                                if (_dMisuAmt == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                //==================================

                #endregion

                #region MOVE AVG

                m_dTOutBeforeTable_Back = GetOutDataTable_Day(_sDataFrom, _sDateTime);

                // This must run after both copies and the pre-period issue read, because it adds
                // calctype to each of those tables that exists.
                SetMovePriceColumns();

                // Null when nothing was issued between the opening month and the day before. The
                // ledger then starts with the first call made in the period.
                if (m_dTOutBeforeTable_Back != null)
                {
                    // Rows are sorted by product, storehouse, date and type, so each pair's ledger
                    // moves forward in date order.
                    for (int j = 0; j < m_dTOutBeforeTable_Back.Rows.Count; j++)
                    {
                        DataRow NRow2 = m_dTOutBeforeTable_Back.Rows[j];
                        
                        // The cost returned for pre-period issues is discarded. Only their effect
                        // on the ledger's quantity and value matters.
                        GetBeforeMovePrice(int.Parse(NRow2["pcode"].ToString()), int.Parse(NRow2["scode"].ToString()), Convert.ToDateTime(NRow2["dealdate"].ToString()).ToString("yyyy-MM-dd"), double.Parse(NRow2["qty"].ToString()));
                    }
                }

                #endregion

                _dPrice = 0;
                
                _sQuery = "UPDATE sale_d SET cost_amt = 0";
                _sQuery = _sQuery + ",data_updated = data_updated ";
                _sQuery = _sQuery + " WHERE midx in (";
                _sQuery += "SELECT midx FROM sale_m WHERE";
                _sQuery = _sQuery + " dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sQuery = _sQuery + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sQuery += ")";
                _sQuery = _sQuery + " AND qty > 0";
                _sQuery = _sQuery + " AND pcode in (" + m_sPcode + ")";

                // Positive sale costs are cleared after the replay, just before new costs are
                // written.
                m_db.ExecuteNonQuerySilent(_sQuery);

                _dTotAmt = 0;

                #region 정산마크 및 계산하기
                // Each issue in the period both gets its cost and moves the ledger forward, so
                // later issues of the same pair see the reduced quantity and value.
                for (int i = 0; i < _dtOutTable.Rows.Count; i++)
                {
                    DataRow dRow_Assigned = _dtOutTable.Rows[i];

                    _dMisuAmt = double.Parse(dRow_Assigned["qty"].ToString());
                    // Kept for the unit-price divisions below. Case 1 later reuses it to hold the
                    // set total.
                    _dTotAmt = _dMisuAmt;
                    _dSumPrice = 0;
                    _sDataTo = dRow_Assigned["maintype"].ToString();

                    // The ledger is shared across rows, so each call moves the average forward in
                    // the same order the rows are sorted.
                    double _dInMisuQty = GetBeforeMovePrice(int.Parse(dRow_Assigned["pcode"].ToString()), int.Parse(dRow_Assigned["scode"].ToString()), Convert.ToDateTime(dRow_Assigned["dealdate"].ToString()).ToString("yyyy-MM-dd"), double.Parse(dRow_Assigned["qty"].ToString()));
                    // Cost of this issue at the ledger average; negative for a negative quantity.
                    _dSumPrice += _dInMisuQty;

                    switch (_sDataTo)
                    {
                        // Sales and returns both use the average here. A negative quantity gives a
                        // negative cost without looking up the original sale.
                        case "1":
                            // Set components are written to sale_d_set and summed into the parent
                            // line, as in ProdCalc_FiFo.
                            if (dRow_Assigned["pcode"].ToString() != dRow_Assigned["setcode"].ToString())
                            {
                                _sQuery = string.Empty;
                                _sQuery = " update sale_d_set set";
                                _sQuery = _sQuery + " cost_amt = " + _dSumPrice.ToString();
                                _sQuery = _sQuery + " where ";
                                _sQuery = _sQuery + " midx = " + dRow_Assigned ["midx"];
                                _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();
                                _sQuery = _sQuery + " and pcode = " + dRow_Assigned["pcode"]?.ToString ();
                                m_db.ExecuteNonQuery(_sQuery);

                                _dTotAmt = 0;
                                _sQuery = string.Empty;
                                _sQuery = " SELECT IFNULL(SUM(a.cost_amt),0) as cost_amt";
                                _sQuery = _sQuery + " FROM sale_d_set AS a";
                                _sQuery = _sQuery + " WHERE";
                                _sQuery = _sQuery + " a.midx = " + dRow_Assigned["midx"]?.ToString ();
                                _sQuery = _sQuery + " AND a.seq = " + dRow_Assigned["seq"]?.ToString ();
                                _dTotAmt = double.Parse(m_db.ExecuteScalar(_sQuery, false));

                                _sQuery = string.Empty;
                                _sQuery = " update sale_d set";
                                _sQuery = _sQuery + " cost_amt = " + _dTotAmt.ToString();
                                _sQuery = _sQuery + ",data_updated = data_updated ";
                                _sQuery = _sQuery + " where ";
                                _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"]?.ToString ();
                                _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();
                                m_db.ExecuteNonQuery(_sQuery);
                            }
                            else
                            {
                                _sQuery = string.Empty;
                                _sQuery = " update sale_d set";
                                // A plain product's line takes the ledger cost directly.
                                _sQuery = _sQuery + " cost_amt = " + _dSumPrice.ToString();
                                _sQuery = _sQuery + ",data_updated = data_updated ";
                                _sQuery = _sQuery + " where ";
                                _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"]?.ToString ();
                                _sQuery = _sQuery + " and seq = " + dRow_Assigned["seq"]?.ToString ();
                                m_db.ExecuteNonQuery(_sQuery);
                            }

                            break;
                        case "2":
                            // The stock_move update is built here but runs only after both log
                            // rows are written.
                            _dPrice = Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum);
                            int _logNo = -1;
                            StockWriteLog(dRow_Assigned, 0, GMod.ConvertToInt(dRow_Assigned["midx"]), _dPrice, ref _logNo);

                            _sQuery = string.Empty;
                            _sQuery = " update stock_move set";
                            _sQuery = _sQuery + " price = " + _dPrice.ToString();
                            _sQuery = _sQuery + " where ";
                            _sQuery = _sQuery + " nidx = " + dRow_Assigned["midx"];
                            _sQuery = _sQuery + " and price <> " + _dPrice.ToString();
                            // When the before copy was skipped because the price is unchanged,
                            // _logNo is still -1 and this call writes nothing.
                            StockWriteLog(dRow_Assigned, 1, GMod.ConvertToInt(dRow_Assigned["midx"]), _dPrice, ref _logNo);

                            // The price guard makes this update affect no rows when the price
                            // already matches.
                            m_db.ExecuteNonQuery(_sQuery);
                            break;
                        case "3":
                            _sQuery = string.Empty;
                            _sQuery = " update stock_edit set";
                            _sQuery = _sQuery + " price =" + Math.Round ( _dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString ();
                            _sQuery = _sQuery + " where ";
                            _sQuery = _sQuery + " nidx = " + dRow_Assigned["midx"];

                            // Adjustments are rewritten every time, as in ProdCalc_FiFo.
                            m_db.ExecuteNonQuery(_sQuery);
                            break;
                        case "4":
                            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
                            {
                                _sQuery = string.Empty;
                                if (dRow_Assigned["seq"].ToString() == "0")
                                {
                                    _sQuery = " update makelist_m set";
                                    _sQuery = _sQuery + " price =" + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"];

                                    m_db.ExecuteNonQuery(_sQuery);
                                }
                                else
                                {
                                    _sQuery = " update makelist_d set";
                                    _sQuery = _sQuery + " price =" + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                    _sQuery = _sQuery + " , data_updated = data_updated";
                                    _sQuery = _sQuery + " where ";
                                    _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"].ToString();
                                    _sQuery = _sQuery + " AND seq = " + dRow_Assigned["seq"].ToString();
                                    
                                    // A changed component price triggers the same master
                                    // recalculation and extra pass as in ProdCalc_FiFo.
                                    if (m_db.ExecuteNonQuery(_sQuery) > 0)
                                    {
                                        double _dPrice2 = UpdateMastPrice(dRow_Assigned["midx"].ToString());
                                        _sMsg = string.Empty;
                                        _sMsg = "midx = " + dRow_Assigned["midx"].ToString();
                                        _sMsg = _sMsg + " and seq = 0";
                                        _sMsg = _sMsg + " and part = 4";
                                        // This lookup uses this pass's netted receipt table. Only
                                        // the flag matters here; the new price is read from the
                                        // database on the next pass.
                                        DataRow[] NRow2 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");
                                        if (NRow2.Length > 0 && NRow2[0]["price"].ToString() != _dPrice2.ToString())
                                        {
                                            NRow2[0]["price"] = _dPrice2;
                                            _bMakelist = true;
                                        }
                                    }
                                }
                            }
                            break;
                        case "6":
                            if (GVar.ConfigDB.AddonBelnenor == true)
                            {
                                _sQuery = string.Empty;
                                _sQuery = " update makeord_belnenor_w set";
                                _sQuery = _sQuery + " price =" + Math.Round(_dSumPrice / _dTotAmt, GVar.ConfigDB.OptPriceDecNum).ToString();
                                _sQuery = _sQuery + " , data_updated = data_updated";
                                _sQuery = _sQuery + " where ";
                                _sQuery = _sQuery + " midx = " + dRow_Assigned["midx"];
                                _sQuery = _sQuery + " AND seq = " + dRow_Assigned["seq"]?.ToString ();
                                _sQuery = _sQuery + " AND wseq = " + dRow_Assigned["wseq"].ToString();

                                m_db.ExecuteNonQuery(_sQuery);
                            }
                            break;
                    }
                }
                // Same exit rule as ProdCalc_FiFo: no production add-on, or no master price
                // change, ends the loop.
                if (!(GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST) || _bMakelist == false)
                {
                    break;
                }
                _bMakelist = false;
                #endregion
            } while (_iCount < 3);
            return true;
        }

        /// <summary>
        /// Lists every in-period issue for the listed products and for the components of listed
        /// sets. maintype marks the source table: 1 sale, 2 transfer out, 3 downward adjustment, 4
        /// production, 5 purchase return, 6 the add-on order table. Issues are positive; returns to
        /// stock come in as negative sales.
        /// </summary>
        private DataTable GetOutDataTable()
        {
            DataTable _dtOutTable = null;
            string _sMsg = string.Empty;

            string _sChildProdID = string.Empty;

            _sChildProdID = string.Empty;
            // Subquery text listing the child products of any listed set. It is placed inside the
            // second half of the union, not run on its own.
            _sChildProdID = "SELECT a.child_pcode";
            _sChildProdID = _sChildProdID + " FROM product_set AS a";
            _sChildProdID = _sChildProdID + " WHERE";
            // This subquery adds the child products of any listed parent, so components sold
            // inside sets are costed too.
            _sChildProdID = _sChildProdID + " a.parent_pcode IN (" + m_sPcode + ")";
            _sChildProdID = _sChildProdID + " GROUP BY a.child_pcode";

            _sMsg = string.Empty;

            // Every branch must give these eleven columns in this order, because UNION ALL matches
            // columns by position and the result takes its column names from the first branch.
            _sMsg = " SELECT a.maintype, a.pcode, a.scode, a.qty, a.midx, a.dealdate, a.bprice, a.seq, a.ccode, a.setcode, a.wseq FROM";
            _sMsg = _sMsg + " ( ";

            _sMsg = _sMsg + " SELECT";
            // Plain products only (set_yn 0). setcode repeats pcode, which is how later code tells
            // a plain line from a set component, and wseq is 0 outside the add-on table.
            _sMsg = _sMsg + " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((sale_m as s ";
            _sMsg = _sMsg + " INNER JOIN sale_d as d on s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            // The inner join to the office's product row supplies buyprice. A product with no such
            // row for the login office is left out of the list.
            _sMsg = _sMsg + " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            // BETWEEN includes both ends, so issues on the first and last day are costed.
            _sMsg = _sMsg + " s.dealdate between '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND d.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            // Sale lines with slip_type 11 are left out of every sale branch here and in the
            // receipt and earlier-issue readers.
            _sMsg = _sMsg + " AND d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " UNION ALL";

            // Transfers out of the login office, keyed by the sending storehouse and office.
            // bprice is 0, so any buy-price fallback costs them at 0.
            _sMsg = _sMsg + " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_move AS s";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND s.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            // Adjustments with negative qty are decreases, so negating them makes them positive
            // issues.
            _sMsg = _sMsg + " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_edit AS s ";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            // Only downward adjustments. Upward ones are receipts in GetInDataTable.
            _sMsg = _sMsg + " AND s.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sMsg = _sMsg + " UNION ALL";

                // In makemode 1 the master row is the issue, with its good quantity (qty - badqty)
                // negated.
                _sMsg = _sMsg + " SELECT 4 AS maintype, s.pcode as pcode, s.scode as scode, (s.qty - s.badqty) * -1 as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) as ccode, s.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (s.pcode = p.code)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd ON (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND s.qty - s.badqty <> 0 ";
                _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND s.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)1).ToString ();
                _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";

                _sMsg = _sMsg + " UNION ALL";

                // In makemode 0 the component lines are the issues, with their stored quantity.
                _sMsg = _sMsg + " SELECT 4 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN makelist_d AS d ON (s.midx = d.midx)";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)0).ToString();
                _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sMsg = _sMsg + " UNION ALL";

                // Rows of the add-on order table, which also carry wseq so the cost can be written
                // back to the exact row.
                _sMsg = _sMsg + " SELECT 6 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, d.wseq as wseq";
                _sMsg = _sMsg + " FROM sale_ord_m AS s";
                _sMsg = _sMsg + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            }

            _sMsg = _sMsg + " UNION ALL";
            // Purchase returns have negative qty, and negating them turns them into positive
            // issues.
            _sMsg = _sMsg + " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            // Only negative purchase lines, which the select above turns into positive quantities.
            _sMsg = _sMsg + " AND d.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            // Components of purchased sets (set_yn 2) sent back to the supplier, one row per
            // component with its own seq. setcode holds the parent's code.
            _sMsg = _sMsg + " SELECT 5 AS maintype, t.pcode, d.scode, t.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, t.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM ((((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND t.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";

            _sMsg = _sMsg + " UNION ALL";
            _sMsg = _sMsg + " SELECT ";
            // Components sold inside sets: pcode is the component and setcode the parent line's
            // product. The alias qnt has no effect, since union columns take the first branch's
            // names.
            _sMsg = _sMsg + " 1 as maintype,  t.pcode as pcode, d.scode, t.qty as qnt, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM ((((sale_m AS s ";
            _sMsg = _sMsg + " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sMsg = _sMsg + " INNER JOIN product_m as m on m.code = t.pcode) ";
            _sMsg = _sMsg + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate between '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " and t.qty <> 0  ";
            _sMsg = _sMsg + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " and d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT";
            // From here the same kinds of issue repeat for child products of listed sets, using
            // the subquery in place of the list.
            _sMsg = _sMsg + " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((sale_m as s ";
            _sMsg = _sMsg + " INNER JOIN sale_d as d on s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate between '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND d.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            _sMsg = _sMsg + " AND d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_move AS s";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND s.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_edit AS s ";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND s.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT 4 AS maintype, s.pcode as pcode, s.scode as scode, (s.qty - s.badqty) * -1 as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) as ccode, s.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND s.qty - s.badqty <> 0 ";
                _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND s.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)1).ToString ();
                _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT 4 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN makelist_d AS d ON (s.midx = d.midx)";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)0).ToString();
                _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT 6 AS maintype, d.pcode as pcode, d.scode as scode, d.qty as qty, s.midx as midx, s.dealdate, pd.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) as ccode, d.pcode as setcode, d.wseq as wseq";
                _sMsg = _sMsg + " FROM sale_ord_m AS s";
                _sMsg = _sMsg + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                _sMsg = _sMsg + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)";
                _sMsg = _sMsg + " INNER JOIN product_d as pd on (p.code = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            }

            _sMsg = _sMsg + " UNION ALL";
            _sMsg = _sMsg + " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + m_dtStartDate.ToString("yyyy-MM-dd") + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sMsg = _sMsg + " AND d.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";

            // Closes the union, so grouping and ordering apply to the combined rows.
            _sMsg = _sMsg + " ) AS a";
            // Grouping on every column merges identical rows that come from both the direct list
            // and the child list, so an issue is never costed twice.
            _sMsg = _sMsg + " GROUP BY a.maintype, a.pcode, a.scode, a.qty, a.midx, a.dealdate, a.bprice, a.seq, a.ccode, a.setcode, a.wseq";
            // The 1 is the first column, maintype, so rows on the same day are ordered by type
            // before document number and line.
            _sMsg = _sMsg + " ORDER BY a.pcode, a.scode, a.dealdate, 1, a.midx, a.seq";

            try
            {
                // A query error is reported and turned into null, the same as an empty result.
                _dtOutTable = m_db.GetDataTable(_sMsg, true);
            }
            catch (Exception _e)
            {
                GMod.ExceptionCommon(_e);
                return null;
            }

            // An empty result is returned as null, the same as a failed query.
            if (_dtOutTable.Rows.Count == 0)
            {
                return null;
            }
            return _dtOutTable;
        }

        /// <summary>
        /// Lists every receipt from _sDataFrom onward for the listed products and their set
        /// components, one row per receipt layer. part marks the source: 0 opening stock, 1
        /// purchase, 2 transfer in, 3 upward adjustment, 4 production, 5 sale return. _iOcode -1
        /// means the login office. The order pcode, scode, dealdate, part, midx, seq is the order
        /// in which first-in-first-out consumes layers.
        /// </summary>
        private DataTable GetInDataTable(string _sDataFrom, string _sDataTo, string _sLastMon, int _iOcode = -1)
        {
            DataTable _dtInTable = null;
            string _sQuery = string.Empty;
            // Local copy of the rule choice made just below.
            bool _bCostBuyPrice = false;
            // The buy-price-for-zero rule is applied to purchases too only in first-in-first-out
            // mode with that option on. In every other case a zero purchase price is kept as is.
            if (m_iCalcType == 0 && m_bCostBuyPrice == true)
            {
                _bCostBuyPrice = true;
            }

            string _sChildProdID = string.Empty;

            // Same child-product subquery as in the issue readers. It drives the second half of
            // the union.
            _sChildProdID = string.Empty;
            _sChildProdID = "SELECT a.child_pcode";
            _sChildProdID = _sChildProdID + " FROM product_set AS a";
            _sChildProdID = _sChildProdID + " WHERE";
            _sChildProdID = _sChildProdID + " a.parent_pcode IN (" + m_sPcode + ")";
            _sChildProdID = _sChildProdID + " GROUP BY a.child_pcode";

            _sQuery = string.Empty;
            // Eight columns per layer. The costing code reads qty and price, and the return,
            // transfer and production paths find layers by midx, seq and part.
            _sQuery = " SELECT a.part, a.pcode, a.scode, a.qty, a.price, a.dealdate, a.midx, a.seq FROM ";
            _sQuery = _sQuery + " (";
            // The inner union is wrapped in a derived table, so one price expression and one join
            // to product_d for buyprice cover every part.
            _sQuery = _sQuery + " select m.part, m.pcode, m.scode, m.qty, ";

            if (_bCostBuyPrice == false)
            {
                // A zero price on anything but a purchase falls back to the office's buy price.
                _sQuery = _sQuery + " if(m.part <> 1 AND m.price = 0, pd.buyprice, m.price) AS price, ";
            }
            else
            {
                // In this case purchases with a zero price also take the buy price.
                _sQuery = _sQuery + " if(m.price = 0, pd.buyprice, m.price) AS price, ";
            }
            _sQuery = _sQuery + " m.dealdate, m.midx, m.seq ";
            _sQuery = _sQuery + " from ";
            _sQuery = _sQuery + " (select ";
            // Opening stock of the listed products at the chosen office.
            _sQuery = _sQuery + " 0 as part, s.pcode, s.scode, s.qty, s.price, ";
            // Opening stock gets a fixed early date so it sorts ahead of every dated receipt.
            _sQuery = _sQuery + " date_format('1000-01-01','%Y-%m-%d') as dealdate,";
            _sQuery = _sQuery + " s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " from stock_begin as s";
            _sQuery = _sQuery + " inner join product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " where";
            // With no opening month this becomes yyyymm = 0.
            _sQuery = _sQuery + " s.yyyymm = " + _sLastMon;

            // -1 picks the login office. Transfer_Stock_Det passes each office in turn.
            if (_iOcode == -1)
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();

            _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";

            // Negative opening stock is not a receipt. GetOutBeforeDataTable counts it as an issue
            // instead.
            _sQuery = _sQuery + " and s.qty >= 0";
            _sQuery = _sQuery + " union all";
            _sQuery = _sQuery + " select ";
            // Purchases of plain products.
            _sQuery = _sQuery + " 1 as part, d.pcode, d.scode, d.qty ";

            if (m_bAddVat == false)
            {
                // The purchase unit price is taken net of VAT unless m_bAddVat is set. Example:
                // tot_amt 11000, vat 1000, qty 10 gives 1000, or 1100 with VAT.
                _sQuery = _sQuery + " ,((d.tot_amt - d.vat)/d.qty) as price ";
            }
            else
            {
                _sQuery = _sQuery + " ,(d.tot_amt/d.qty) as price ";
            }
            _sQuery = _sQuery + " ,s.dealdate, s.midx as midx, d.seq as seq";
            _sQuery = _sQuery + " from (((buy_m as s";
            _sQuery = _sQuery + " inner join buy_d as d on s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            // This product_d join uses the login office even when _iOcode names another office, so
            // a purchase row also needs a product row for the login office.
            _sQuery = _sQuery + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            _sQuery = _sQuery + " where";

            if (_iOcode == -1)
            {
                // With m_bDealdateYn set, receipts stop at the end date; otherwise receipts after
                // the period are read too.
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";

                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            }
            // Only positive purchase lines are receipts. Negative ones are issues in the issue
            // readers.
            _sQuery = _sQuery + " and d.qty > 0";
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " select ";
            // Components of purchased sets, each priced as the line total over the component
            // quantity. Example: total 1200, vat 200 and a component quantity of 10 give 100 net,
            // or 120 with VAT.
            _sQuery = _sQuery + " 1 as part, t.pcode, d.scode, t.qty ";
            if (m_bAddVat == false)
            {
                _sQuery = _sQuery + " ,((d.tot_amt - d.vat)/t.qty) as price ";
            }
            else
            {
                _sQuery = _sQuery + " ,(d.tot_amt/t.qty) as price ";
            }
            _sQuery = _sQuery + " ,s.dealdate, s.midx as midx, t.seq as seq";
            _sQuery = _sQuery + " from ((((buy_m as s";
            _sQuery = _sQuery + " inner join buy_d as d on s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sQuery = _sQuery + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            _sQuery = _sQuery + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            _sQuery = _sQuery + " where";

            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";

                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " and t.qty > 0";
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " UNION ALL";

            // Transfers into the chosen office, keyed by the receiving storehouse. They carry the
            // price stored on the transfer, which the costing passes rewrite.
            _sQuery = _sQuery + " SELECT 2 AS part, s.pcode, s.scode_i AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " FROM stock_move AS s";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            if (_iOcode == -1)
            {
                _sQuery = _sQuery + " WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode_i = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                _sQuery = _sQuery + " WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode_i = " + _iOcode.ToString();
            }
            // Transfers get the end-date bound as a separate condition instead of a BETWEEN.
            if (m_bDealdateYn == true)
                _sQuery = _sQuery + " AND s.dealdate <= '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
            _sQuery = _sQuery + " AND s.qty <> 0 ";
            _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " UNION ALL";

            // Upward adjustments at their stored price.
            _sQuery = _sQuery + " SELECT 3 AS part, s.pcode, s.scode AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " FROM stock_edit AS s";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " AND s.qty > 0 ";
            _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sQuery = _sQuery + " UNION ALL";
                // In makemode 1, positive component lines are receipts.
                _sQuery = _sQuery + " SELECT 4 AS part, d.pcode as pcode, d.scode as scode, d.qty as qty,";
                _sQuery = _sQuery + " d.price, s.dealdate, s.midx as midx, d.seq as seq";
                _sQuery = _sQuery + " FROM ((makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN makelist_d AS d ON (s.midx = d.midx))";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code))";

                if (_iOcode == -1)
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                }
                _sQuery = _sQuery + " and d.qty > 0";
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)1).ToString ();
                _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";

                _sQuery = _sQuery + " UNION ALL";

                // In makemode 0 the master row's good quantity is the receipt, at the master price
                // kept by UpdateMastPrice.
                _sQuery = _sQuery + " SELECT 4 AS part, s.pcode as pcode, s.scode as scode, s.qty - s.badqty as qty,";
                _sQuery = _sQuery + " s.price, s.dealdate, s.midx as midx, 0 as seq";
                _sQuery = _sQuery + " FROM (makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code))";
                if (_iOcode == -1)
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
                }
                _sQuery = _sQuery + " and s.qty - s.badqty > 0";
                _sQuery = _sQuery + " and s.ocode = " + (_iOcode == -1 ? GVar.LoginUser.OfficeCode.ToString() : _iOcode.ToString());
                _sQuery = _sQuery + " and s.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)0).ToString();
                _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";
            }

            _sQuery = _sQuery + " UNION ALL";

            // A return's unit price is its stored cost over quantity. Cost is zeroed before this
            // read, so it falls back to the buy price.
            _sQuery = _sQuery + " SELECT 5 AS part, d.pcode, d.scode, d.qty * -1 as qty,(d.cost_amt / d.qty) as price, s.dealdate, s.midx as midx, d.seq as seq";
            _sQuery = _sQuery + " FROM ((sale_m AS s";
            _sQuery = _sQuery + " INNER JOIN sale_d AS d ON s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            }
            // Only negative sale lines. Dividing a negative cost by the negative quantity gives a
            // positive price. Example: cost -60 over qty -5 gives 12 for 5 units.
            _sQuery = _sQuery + " AND d.qty < 0 ";
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            // Same slip_type exclusion as the sale issue branches.
            _sQuery = _sQuery + " and d.slip_type <> " + 11.ToString();
            _sQuery = _sQuery + " UNION ALL";
			
            _sQuery = _sQuery + " SELECT ";
            // Set-component returns start at price 0, so the outer select replaces it with the buy
            // price.
            _sQuery = _sQuery + " 5 as part,  t.pcode as pcode, d.scode, t.qty * -1 as qnt, 0 as price, s.dealdate, s.midx as midx, t.seq as seq ";
            _sQuery = _sQuery + " FROM (((sale_m AS s ";
            _sQuery = _sQuery + " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            _sQuery = _sQuery + " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sQuery = _sQuery + " INNER JOIN product_m as p on p.code = t.pcode) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " AND t.qty < 0 ";
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " AND d.slip_type <> " + 11.ToString();
            // Ends the derived table for the first half.
            _sQuery += " ) as m";

            // Joins each layer to the office's product row for the buy price. Layers without such
            // a row are dropped.
            if (_iOcode == -1)
                _sQuery = _sQuery + " inner join product_d as pd on (m.pcode = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            else
                _sQuery = _sQuery + " inner join product_d as pd on (m.pcode = pd.pcode and pd.ocode = " + _iOcode.ToString() + ")";

            // Second half: the same receipt kinds for child products of listed sets, wrapped the
            // same way.
            _sQuery = _sQuery + " union all";

            // The child-product half always uses the buy-price-for-zero rule that excludes
            // purchases.
            _sQuery = _sQuery + " select m.part, m.pcode, m.scode, m.qty, ";
            _sQuery = _sQuery + " if(m.part <> 1 AND m.price = 0, pd.buyprice, m.price) AS price, ";
            _sQuery = _sQuery + " m.dealdate, m.midx, m.seq ";
            _sQuery = _sQuery + " from ";
            _sQuery = _sQuery + " (select ";
            _sQuery = _sQuery + " 0 as part, s.pcode, s.scode, s.qty, s.price, ";
            _sQuery = _sQuery + " date_format('1000-01-01','%Y-%m-%d') as dealdate,";
            _sQuery = _sQuery + " s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " from stock_begin as s";
            _sQuery = _sQuery + " inner join product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " where";
            _sQuery = _sQuery + " s.yyyymm = " + _sLastMon;
            if (_iOcode == -1)
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();

            _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " and s.qty >= 0";
            _sQuery = _sQuery + " union all";
            _sQuery = _sQuery + " select ";
            _sQuery = _sQuery + " 1 as part, d.pcode, d.scode, d.qty ";
            if (m_bAddVat == false)
            {
                _sQuery = _sQuery + " ,((d.tot_amt - d.vat)/d.qty) as price ";
            }
            else
            {
                _sQuery = _sQuery + " ,(d.tot_amt/d.qty) as price ";
            }
            _sQuery = _sQuery + " ,s.dealdate, s.midx as midx, d.seq as seq";
            _sQuery = _sQuery + " from (((buy_m as s";
            _sQuery = _sQuery + " inner join buy_d as d on s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sQuery = _sQuery + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            _sQuery = _sQuery + " where";

            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + " s.dealdate  >= '" + _sDataFrom + "'";

                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " and d.qty > 0";
            _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 2 AS part, s.pcode, s.scode_i AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " FROM stock_move AS s";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode_i = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";

                _sQuery = _sQuery + " AND s.ocode_i = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " AND s.qty <> 0 ";
            _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 3 AS part, s.pcode, s.scode AS scode, s.qty AS qty, s.price as price, s.dealdate, s.nidx as midx, 0 as seq";
            _sQuery = _sQuery + " FROM stock_edit AS s";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " AND s.qty > 0 ";
            _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sQuery = _sQuery + " UNION ALL";
                _sQuery = _sQuery + " SELECT 4 AS part, d.pcode as pcode, d.scode as scode, d.qty as qty,";
                _sQuery = _sQuery + " d.price, s.dealdate, s.midx as midx, d.seq as seq";
                _sQuery = _sQuery + " FROM ((makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN makelist_d AS d ON (s.midx = d.midx))";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0))";

                if (_iOcode == -1)
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                }
                _sQuery = _sQuery + " and d.qty > 0";
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)1).ToString ();
                _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";

                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 4 AS part, s.pcode as pcode, s.scode as scode, s.qty - s.badqty as qty,";
                _sQuery = _sQuery + " s.price, s.dealdate, s.midx as midx, 0 as seq";
                _sQuery = _sQuery + " FROM (makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0))";
                if (_iOcode == -1)
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
                else
                {
                    if (m_bDealdateYn == true)
                        _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                    else
                        _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                    _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
                }
                _sQuery = _sQuery + " and s.qty - s.badqty > 0";
                _sQuery = _sQuery + " and s.ocode = " + (_iOcode == -1 ? GVar.LoginUser.OfficeCode.ToString() : _iOcode.ToString());
                _sQuery = _sQuery + " and s.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)0).ToString();
                _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
            }

            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 5 AS part, d.pcode, d.scode, d.qty * -1 as qty,(d.cost_amt / d.qty) as price, s.dealdate, s.midx as midx, d.seq as seq";
            _sQuery = _sQuery + " FROM ((sale_m AS s";
            _sQuery = _sQuery + " INNER JOIN sale_d AS d ON s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)) ";
            if (_iOcode == -1)
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                if (m_bDealdateYn == true)
                    _sQuery = _sQuery + "WHERE s.dealdate between '" + _sDataFrom + "' AND '" + m_dtEndDate.ToString("yyyy-MM-dd") + "'";
                else
                    _sQuery = _sQuery + "WHERE s.dealdate  >= '" + _sDataFrom + "'";
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            }
            _sQuery = _sQuery + " AND d.qty < 0 ";
            _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " and d.slip_type <> " + 11.ToString();
            _sQuery += " ) as m";

            if (_iOcode == -1)
                _sQuery = _sQuery + " inner join product_d as pd on (m.pcode = pd.pcode and pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            else
                _sQuery = _sQuery + " inner join product_d as pd on (m.pcode = pd.pcode and pd.ocode = " + _iOcode.ToString() + ")";

            _sQuery = _sQuery + " ) AS a";
            // Grouping on every column merges duplicate rows that come from both halves of the
            // union.
            _sQuery = _sQuery + " GROUP BY a.part, a.pcode, a.scode, a.qty, a.price, a.dealdate, a.midx, a.seq";

            // This is the first-in-first-out order. On one date, opening stock sorts before
            // purchases, then transfers, adjustments, production and returns, and within a part by
            // document and line.
            _sQuery = _sQuery + " ORDER BY a.pcode, a.scode, a.dealdate, a.part, a.midx, a.seq";

            try
            {
                // An empty result comes back as an empty table, not null. Only a failed query
                // gives null.
                _dtInTable = m_db.GetDataTable(_sQuery, true);
            }
            catch (Exception _e)
            {
                GMod.ExceptionCommon(_e);
                return null;
            }
            return _dtInTable;
        }

        /// <summary>
        /// Totals, per product and storehouse, everything issued between the opening month and the
        /// day before the start. These totals are subtracted from the oldest receipts. Negative
        /// opening stock is turned into a positive issue here. Empty results come back as null.
        /// </summary>
        private DataTable GetOutBeforeDataTable(string _sDataFrom, string _sDataTo, string _sLastMon = "0", int _iOcode = -1)
        {
            DataTable _dtOutBeforeTable = null;
            string _sQuery = string.Empty;

            string _sChildProdID = string.Empty;

            _sChildProdID = string.Empty;
            _sChildProdID = "SELECT a.child_pcode";
            _sChildProdID = _sChildProdID + " FROM product_set AS a";
            _sChildProdID = _sChildProdID + " WHERE";
            _sChildProdID = _sChildProdID + " a.parent_pcode IN (" + m_sPcode + ")";
            _sChildProdID = _sChildProdID + " GROUP BY a.child_pcode";

            _sQuery = string.Empty;
            // One row per part, product and storehouse. sumqnt is the quantity to net off the
            // oldest receipts.
            _sQuery = " SELECT a.part, a.pcode, a.scode, a.sumqnt FROM ";
            _sQuery = _sQuery + " (";

            _sQuery = _sQuery + " select 0 as part, pcode, scode,";
            // Example: opening stock of -4 becomes an issue of 4.
            _sQuery = _sQuery + " ifnull(sum(qty) ,0) * -1 as sumqnt ";
            _sQuery = _sQuery + " from stock_begin ";
            _sQuery = _sQuery + " where ";
            _sQuery = _sQuery + " yyyymm = " + _sLastMon;
            if (_iOcode == -1)
                _sQuery = _sQuery + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and ocode = " + _iOcode.ToString();

            // Only negative opening stock counts here; GetInDataTable takes the rest as receipts.
            _sQuery = _sQuery + " and qty < 0 ";
            _sQuery = _sQuery + " AND pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " group by pcode, scode ";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " select";
            // Positive sale lines only. Earlier returns are receipts in GetInDataTable.
            _sQuery = _sQuery + " 1 as part, d.pcode, d.scode, ";
            _sQuery = _sQuery + " ifnull(sum(d.qty) ,0) as sumqnt ";
            _sQuery = _sQuery + " from (((sale_m as s";
            _sQuery = _sQuery + " inner join sale_d as d on s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sQuery = _sQuery + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sQuery = _sQuery + " where";
            // The window runs from the receipt start date to the given end date, both included.
            _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " and d.qty > 0";
            if (_iOcode == -1)
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " and d.slip_type <> " + 11.ToString();
            _sQuery = _sQuery + " group by d.pcode, d.scode";
            _sQuery = _sQuery + " UNION ALL";

            // Transfers out of the office, keyed by the sending storehouse.
            _sQuery = _sQuery + " SELECT 2 AS part, s.pcode, s.scode_o as scode, ";
            _sQuery = _sQuery + " IFNULL(sum(s.qty),0) as sumqnt ";
            _sQuery = _sQuery + " from stock_move AS s ";
            _sQuery = _sQuery + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " WHERE";
            _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND s.qty <> 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode_o = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " GROUP BY s.pcode, s.scode_o";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 3 AS part, s.pcode, s.scode as scode, ";
            // Downward adjustments, negated to positive totals.
            _sQuery = _sQuery + " IFNULL(sum(s.qty * -1),0) as sumqnt";
            _sQuery = _sQuery + " FROM stock_edit AS s";
            _sQuery = _sQuery + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " WHERE";
            _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND s.qty < 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " GROUP BY s.pcode, s.scode";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 4 AS part, s.pcode as pcode, s.scode as scode,";
                // The good quantity is negated, the same sign that the issue list gives a makemode
                // 1 master row.
                _sQuery = _sQuery + " IFNULL(SUM(s.qty - s.badqty) * -1,0) AS sumqnt ";
                _sQuery = _sQuery + " FROM makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and s.qty - s.badqty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and s.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)1).ToString ();
                _sQuery = _sQuery + " AND s.pcode in (" + m_sPcode + ")";
                _sQuery = _sQuery + " GROUP BY s.pcode, s.scode";

                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 4 AS part, d.pcode as pcode, d.scode as scode,";
                // Component lines of makemode 0 production.
                _sQuery = _sQuery + " IFNULL(SUM(d.qty),0) AS sumqnt ";
                _sQuery = _sQuery + " FROM makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN makelist_d AS d ON (s.midx = d.midx)";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and d.qty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)0).ToString();
                _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 6 AS part, d.pcode as pcode, d.scode as scode,";
                _sQuery = _sQuery + " IFNULL(SUM(d.qty),0) AS sumqnt ";
                _sQuery = _sQuery + " FROM sale_ord_m AS s";
                _sQuery = _sQuery + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and d.qty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
                _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";
            }

            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 5 AS part, d.pcode, d.scode, ";
            // Purchase returns, negated to positive totals.
            _sQuery = _sQuery + " IFNULL(SUM(d.qty) * -1,0) AS sumqnt ";
            _sQuery = _sQuery + " FROM ((buy_m AS s";
            _sQuery = _sQuery + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code AND p.set_yn = 0)) ";
            _sQuery = _sQuery + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND d.qty < 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";

            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 5 AS part, t.pcode, d.scode, ";
            // Components of returned set purchases, negated to positive totals.
            _sQuery = _sQuery + " IFNULL(SUM(t.qty) * -1,0) AS sumqnt ";
            _sQuery = _sQuery + " FROM (((buy_m AS s";
            _sQuery = _sQuery + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code AND p.set_yn = 2)) ";
            _sQuery = _sQuery + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND t.qty < 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND d.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";

            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT ";
            _sQuery = _sQuery + " 1 as part,  t.pcode as pcode, d.scode, ";
            // Components sold inside sets. Here the component code itself must be in the list, not
            // the parent's.
            _sQuery = _sQuery + " ifnull(sum(t.qty),0) as sumqnt ";
            _sQuery = _sQuery + " FROM ((sale_m AS s ";
            _sQuery = _sQuery + " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            _sQuery = _sQuery + " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sQuery = _sQuery + " where";
            _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " and t.qty > 0";
            if (_iOcode == -1)
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND t.pcode in (" + m_sPcode + ")";
            _sQuery = _sQuery + " AND d.slip_type <> " + 11.ToString();
            _sQuery = _sQuery + " group by t.pcode, d.scode";
            _sQuery = _sQuery + " UNION ALL";

            // Second half: the same totals for child products of listed sets.
            _sQuery = _sQuery + " select 0 as part, pcode, scode,";
            _sQuery = _sQuery + " ifnull(sum(qty) ,0) * -1 as sumqnt ";
            _sQuery = _sQuery + " from stock_begin ";
            _sQuery = _sQuery + " where ";
            _sQuery = _sQuery + " yyyymm = " + _sLastMon;
            if (_iOcode == -1)
                _sQuery = _sQuery + " and ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " and qty < 0 ";
            _sQuery = _sQuery + " AND pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " group by pcode, scode ";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " select";
            _sQuery = _sQuery + " 1 as part, d.pcode, d.scode, ";
            _sQuery = _sQuery + " ifnull(sum(d.qty) ,0) as sumqnt ";
            _sQuery = _sQuery + " from (((sale_m as s";
            _sQuery = _sQuery + " inner join sale_d as d on s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sQuery = _sQuery + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sQuery = _sQuery + " where";
            _sQuery = _sQuery + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " and d.qty > 0";
            if (_iOcode == -1)
                _sQuery = _sQuery + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " and s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " AND d.slip_type <> " + 11.ToString();
            _sQuery = _sQuery + " group by d.pcode, d.scode";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 2 AS part, s.pcode, s.scode_o as scode, ";
            _sQuery = _sQuery + " IFNULL(sum(s.qty),0) as sumqnt ";
            _sQuery = _sQuery + " from stock_move AS s ";
            _sQuery = _sQuery + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " WHERE";
            _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND s.qty <> 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode_o = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " GROUP BY s.pcode, s.scode_o";
            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 3 AS part, s.pcode, s.scode as scode, ";
            _sQuery = _sQuery + " IFNULL(sum(s.qty * -1),0) as sumqnt";
            _sQuery = _sQuery + " FROM stock_edit AS s";
            _sQuery = _sQuery + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sQuery = _sQuery + " WHERE";
            _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND s.qty < 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " GROUP BY s.pcode, s.scode";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 4 AS part, s.pcode as pcode, s.scode as scode,";
                _sQuery = _sQuery + " IFNULL(SUM(s.qty - s.badqty) * -1,0) AS sumqnt ";
                _sQuery = _sQuery + " FROM makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (s.pcode = p.code and p.set_yn = 0)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and s.qty - s.badqty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and s.pcode <> 1";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)1).ToString ();
                _sQuery = _sQuery + " AND s.pcode in (" + _sChildProdID + ")";
                _sQuery = _sQuery + " GROUP BY s.pcode, s.scode";

                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 4 AS part, d.pcode as pcode, d.scode as scode,";
                _sQuery = _sQuery + " IFNULL(SUM(d.qty),0) AS sumqnt ";
                _sQuery = _sQuery + " FROM makelist_m AS s";
                _sQuery = _sQuery + " INNER JOIN makelist_d AS d ON (s.midx = d.midx)";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and d.qty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
                _sQuery = _sQuery + " AND s.makemode = " + ((int)0).ToString();
                _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sQuery = _sQuery + " UNION ALL";

                _sQuery = _sQuery + " SELECT 6 AS part, d.pcode as pcode, d.scode as scode,";
                _sQuery = _sQuery + " IFNULL(SUM(d.qty),0) AS sumqnt ";
                _sQuery = _sQuery + " FROM sale_ord_m AS s";
                _sQuery = _sQuery + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx)";
                _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code and p.set_yn = 0)";
                _sQuery = _sQuery + " WHERE";
                _sQuery = _sQuery + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sQuery = _sQuery + " and d.qty > 0";
                if (_iOcode == -1)
                    _sQuery = _sQuery + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                else
                    _sQuery = _sQuery + " AND d.ocode = " + _iOcode.ToString();
                _sQuery = _sQuery + " and d.pcode <> 1";
                _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
                _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";
            }

            _sQuery = _sQuery + " UNION ALL";

            _sQuery = _sQuery + " SELECT 5 AS part, d.pcode, d.scode, ";
            _sQuery = _sQuery + " IFNULL(SUM(d.qty) * -1,0) AS sumqnt ";
            _sQuery = _sQuery + " FROM ((buy_m AS s";
            _sQuery = _sQuery + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sQuery = _sQuery + " INNER JOIN product_m AS p ON (d.pcode = p.code AND p.set_yn = 0)) ";
            _sQuery = _sQuery + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sQuery = _sQuery + " AND d.qty < 0 ";
            if (_iOcode == -1)
                _sQuery = _sQuery + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            else
                _sQuery = _sQuery + " AND s.ocode = " + _iOcode.ToString();
            _sQuery = _sQuery + " AND d.pcode in (" + _sChildProdID + ")";
            _sQuery = _sQuery + " GROUP BY d.pcode, d.scode";
            _sQuery = _sQuery + " ) as a";
            // Grouping on sumqnt as well merges only branches that give the same total for the
            // same part, product and storehouse.
            _sQuery = _sQuery + " GROUP BY a.part, a.pcode, a.scode, a.sumqnt";
            // Ordered by product, then the third column (scode), then the first (part).
            _sQuery = _sQuery + " ORDER BY a.pcode, 3, 1";

            try
            {
                _dtOutBeforeTable = m_db.GetDataTable(_sQuery, true);
            }
            catch (Exception _e)
            {
                GMod.ExceptionCommon(_e);
                return null;
            }

            if (_dtOutBeforeTable.Rows.Count == 0)
            {
                return null;
            }
            return _dtOutBeforeTable;
        }

        /// <summary>
        /// Same issue list as GetOutDataTable, but for the given date range. It is used to replay
        /// pre-period issues into the moving-average ledger.
        /// </summary>
        private DataTable GetOutDataTable_Day(string _sDataFrom, string _sDataTo)
        {
            DataTable _dtOutTable = null;
            string _sMsg = string.Empty;

            string _sChildProdID = string.Empty;

            _sChildProdID = string.Empty;
            // Same child subquery as GetOutDataTable.
            _sChildProdID = "SELECT a.child_pcode";
            _sChildProdID = _sChildProdID + " FROM product_set AS a";
            _sChildProdID = _sChildProdID + " WHERE";
            _sChildProdID = _sChildProdID + " a.parent_pcode IN (" + m_sPcode + ")";
            _sChildProdID = _sChildProdID + " GROUP BY a.child_pcode";

            _sMsg = string.Empty;
            _sMsg = "SELECT a.maintype, a.pcode, a.scode, a.qty, a.midx, a.dealdate, a.bprice, a.seq, a.ccode, a.setcode, a.wseq FROM ";
            _sMsg = _sMsg + " (";
            _sMsg = _sMsg + " SELECT";
            _sMsg = _sMsg + " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((sale_m as s ";
            _sMsg = _sMsg + " INNER JOIN sale_d as d on s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            // The date range comes from the arguments instead of the period fields.
            _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND d.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " AND d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_move AS s";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND s.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_edit AS s ";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND s.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                // Here the master row's good quantity keeps its stored sign; GetOutDataTable
                // negates it.
                _sMsg = _sMsg + " 4 as maintype, s.pcode, s.scode, s.qty - s.badqty, s.midx, s.dealdate, p.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) AS ccode, s.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM ((makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (s.pcode = m.code))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND (s.qty - s.badqty) <> 0 ";
                _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND s.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)1).ToString ();
                _sMsg = _sMsg + " AND s.pcode in (" + m_sPcode + ")";

                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                // midx is taken from the component line, which the join makes equal to the
                // master's.
                _sMsg = _sMsg + " 4 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM (((makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN makelist_d AS d ON (s.midx = d.midx))";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)0).ToString();
                _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                _sMsg = _sMsg + " 6 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, d.wseq as wseq";
                _sMsg = _sMsg + " FROM (((sale_ord_m AS s";
                _sMsg = _sMsg + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx))";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            }
            _sMsg = _sMsg + " UNION ALL";
            _sMsg = _sMsg + " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND d.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 5 AS maintype, t.pcode, d.scode, t.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, t.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM ((((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN buy_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 2)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND t.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";

            _sMsg = _sMsg + " UNION ALL";
            _sMsg = _sMsg + " SELECT ";
            _sMsg = _sMsg + " 1 as maintype,  t.pcode as pcode, d.scode, t.qty as qnt, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM ((((sale_m AS s ";
            _sMsg = _sMsg + " INNER JOIN sale_d AS d ON s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq)) ";
            _sMsg = _sMsg + " INNER JOIN product_m as m on m.code = t.pcode) ";
            _sMsg = _sMsg + " inner join product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " and t.qty <> 0  ";
            _sMsg = _sMsg + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " and d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + m_sPcode + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT";
            _sMsg = _sMsg + " 1 as maintype, d.pcode, d.scode, d.qty, s.midx, s.dealdate, p.buyprice as bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((sale_m as s ";
            _sMsg = _sMsg + " INNER JOIN sale_d as d on s.midx = d.midx) ";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d as p on (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND d.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            _sMsg = _sMsg + " AND d.slip_type <> " + 11.ToString();
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 2 AS maintype, s.pcode, s.scode_o as scode, s.qty as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_move AS s";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND s.qty <> 0 ";
            _sMsg = _sMsg + " AND s.ocode_o = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";
            _sMsg = _sMsg + " UNION ALL";

            _sMsg = _sMsg + " SELECT 3 AS maintype, s.pcode, s.scode as scode, s.qty * -1  as qty, s.nidx as midx, s.dealdate, 0 as bprice, 0 as seq, 0 as ccode, s.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM stock_edit AS s ";
            _sMsg = _sMsg + " INNER JOIN product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            _sMsg = _sMsg + " WHERE ";
            _sMsg = _sMsg + " s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND s.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";

            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                _sMsg = _sMsg + " 4 as maintype, s.pcode, s.scode, s.qty - s.badqty, s.midx, s.dealdate, p.buyprice as bprice, 0 as seq, IFNULL(s.ccode,0) AS ccode, s.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM ((makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (s.pcode = m.code))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND (s.qty - s.badqty) <> 0 ";
                _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND s.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)1).ToString ();
                _sMsg = _sMsg + " AND s.pcode in (" + _sChildProdID + ")";

                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                _sMsg = _sMsg + " 4 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, 0 as wseq";
                _sMsg = _sMsg + " FROM (((makelist_m AS s";
                _sMsg = _sMsg + " INNER JOIN makelist_d AS d ON (s.midx = d.midx))";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND s.makemode = " + ((int)0).ToString();
                _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            }

            if (GVar.ConfigDB.AddonBelnenor == true)
            {
                _sMsg = _sMsg + " UNION ALL";

                _sMsg = _sMsg + " SELECT";
                _sMsg = _sMsg + " 6 as maintype, d.pcode, d.scode, d.qty, d.midx, s.dealdate, p.buyprice as bprice, d.seq as seq, IFNULL(s.ccode,0) AS ccode, d.pcode as setcode, d.wseq as wseq";
                _sMsg = _sMsg + " FROM (((sale_ord_m AS s";
                _sMsg = _sMsg + " INNER JOIN makeord_belnenor_w AS d ON (s.midx = d.midx))";
                _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0))";
                _sMsg = _sMsg + " INNER JOIN product_d as p ON (m.code = p.pcode and p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                _sMsg = _sMsg + " WHERE ";
                _sMsg = _sMsg + " s.dealdate between '" + _sDataFrom + "' AND '" + _sDataTo + "'";
                _sMsg = _sMsg + " AND d.qty <> 0 ";
                _sMsg = _sMsg + " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                _sMsg = _sMsg + " AND d.pcode <> 1";
                _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            }

            _sMsg = _sMsg + " UNION ALL";
            _sMsg = _sMsg + " SELECT 5 AS maintype, d.pcode, d.scode, d.qty * -1 as qty, s.midx, s.dealdate, p.buyprice AS bprice, d.seq, s.ccode, d.pcode as setcode, 0 as wseq";
            _sMsg = _sMsg + " FROM (((buy_m AS s";
            _sMsg = _sMsg + " INNER JOIN buy_d AS d ON s.midx = d.midx)";
            _sMsg = _sMsg + " INNER JOIN product_m AS m ON (d.pcode = m.code AND m.set_yn = 0)) ";
            _sMsg = _sMsg + " INNER JOIN product_d AS p ON (m.code = p.pcode AND p.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            _sMsg = _sMsg + " WHERE s.dealdate BETWEEN '" + _sDataFrom + "' AND '" + _sDataTo + "'";
            _sMsg = _sMsg + " AND d.qty < 0 ";
            _sMsg = _sMsg + " AND s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sMsg = _sMsg + " AND d.pcode in (" + _sChildProdID + ")";
            _sMsg = _sMsg + " ) AS a";
            _sMsg = _sMsg + " GROUP BY a.maintype, a.pcode, a.scode, a.qty, a.midx, a.dealdate, a.bprice, a.seq, a.ccode, a.setcode, a.wseq";
            // Same order as GetOutDataTable, so the replay runs pair by pair in date order.
            _sMsg = _sMsg + " ORDER BY a.pcode, a.scode, a.dealdate, 1, a.midx, a.seq";

            try
            {
                _dtOutTable = m_db.GetDataTable(_sMsg, true);
            }
            catch (Exception _e)
            {
                GMod.ExceptionCommon(_e);
                return null;
            }

            // Empty means there is nothing to replay.
            if (_dtOutTable.Rows.Count == 0)
            {
                return null;
            }
            return _dtOutTable;
        }

        /// <summary>
        /// Finds the sale that a return row came from. The line's recorded origin midx/seq is tried
        /// first, limited to the same storehouse. If that gives nothing, it searches the customer's
        /// earlier positive sales of the product in the same storehouse, newest first. Returns null
        /// when nothing matches or on error. The loop runs at most twice.
        /// </summary>
        private DataTable GetReturnDataTable(int _scode, int _pcode, int _ccode, string _dealdate, int _midx, int _seq)
        {
            DataTable _dtRows = null;
            DataTable _dtRow = null;
            string _sQuery = string.Empty;
            // True while the recorded-origin query is the one being tried.
            bool _bOrg = false;

            _sQuery = string.Empty;
            _sQuery = "";
            // Reads the return line's recorded origin. A zero in either field counts as no origin.
            _sQuery = " select a.origin_midx, a.origin_seq from sale_d as a ";
            _sQuery = _sQuery + " where  ";
            _sQuery = _sQuery + " a.midx = " + _midx.ToString();
            _sQuery = _sQuery + " and a.seq = " + _seq.ToString();
            _sQuery = _sQuery + " and a.origin_midx <> 0 ";
            _sQuery = _sQuery + " and a.origin_seq <> 0 ";
            _dtRow = m_db.GetDataTable(_sQuery, true);

            while (true)
            {
                if (_dtRow != null)
                {
                    // Exactly one origin row means the return records its original sale.
                    if (_dtRow.Rows.Count == 1)
                    {
                        _bOrg = true;
                        _sQuery = "";
                        _sQuery = " select s.midx, d.seq as seq from sale_m as s";
                        _sQuery = _sQuery + " inner join sale_d as d on s.midx = d.midx";
                        _sQuery = _sQuery + " where";
                        _sQuery = _sQuery + " s.midx = " + _dtRow.Rows[0]["origin_midx"].ToString();
                        _sQuery = _sQuery + " and d.seq = " + _dtRow.Rows[0]["origin_seq"].ToString();
                        // The original line must be in the same storehouse as the return.
                        _sQuery = _sQuery + " and d.scode = " + _scode.ToString();
                        _sQuery = _sQuery + " order by s.midx desc";
                    }
                    else
                    {
                        _sQuery = "";
                        // Fallback: one row per earlier sale document, giving the highest line
                        // number in it that has the product.
                        _sQuery = " select s.midx, max(d.seq) as seq from sale_m as s";
                        _sQuery = _sQuery + " inner join sale_d as d on s.midx = d.midx";
                        _sQuery = _sQuery + " where";
                        // Limited to the login office and to the return's storehouse, product and
                        // customer.
                        _sQuery = _sQuery + " s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                        _sQuery = _sQuery + " and d.scode = " + _scode.ToString();
                        _sQuery = _sQuery + " and d.pcode = " + _pcode.ToString();
                        _sQuery = _sQuery + " and s.ccode = " + _ccode.ToString();
                        // Only strictly earlier dates, so a sale on the return's own day is not
                        // considered.
                        _sQuery = _sQuery + " and s.dealdate < '" + _dealdate + "'";
                        _sQuery = _sQuery + " and d.qty > 0";
                        _sQuery = _sQuery + " group by s.midx";
                        _sQuery = _sQuery + " order by s.midx desc";
                    }
                }
                else
                {
                    // No origin table was read, so only the customer-history search is possible.
                    _sQuery = "";
                    _sQuery = " select s.midx, max(d.seq) as seq from sale_m as s";
                    _sQuery = _sQuery + " inner join sale_d as d on s.midx = d.midx";
                    _sQuery = _sQuery + " where";
                    _sQuery = _sQuery + " s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    _sQuery = _sQuery + " and d.scode = " + _scode.ToString();
                    _sQuery = _sQuery + " and d.pcode = " + _pcode.ToString();
                    _sQuery = _sQuery + " and s.ccode = " + _ccode.ToString();
                    _sQuery = _sQuery + " and s.dealdate < '" + _dealdate + "'";
                    _sQuery = _sQuery + " and d.qty > 0";
                    _sQuery = _sQuery + " group by s.midx";
                    _sQuery = _sQuery + " order by s.midx desc";
                }

                try
                {
                    // A query error is reported and returns null at once.
                    _dtRows = m_db.GetDataTable(_sQuery, true);
                }
                catch (Exception _e)
                {
                    GMod.ExceptionCommon(_e);
                    return null;
                }

                if (_dtRows.Rows.Count == 0)
                {
                    // The recorded origin gave no row, so the loop runs once more with the
                    // customer-history search.
                    if (_bOrg == true)
                    {
                        // Clearing _dtRow sends the next iteration to the customer-history query.
                        _bOrg = false;
                        _dtRow = null;
                        _dtRows = null;
                    }
                    else
                    {
                        _dtRows = null;
                        // Neither search found anything.
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Either null or a table with at least one row.
            return _dtRows;
        }

        /// <summary>
        /// Keeps a running moving-average ledger in m_dTMoveTable_Back, one row per event, tagged
        /// by pcode and scode. For each pair, the row with the highest seq holds the current
        /// quantity (qty), the stock value (jegoprice) and the unit average (avgprice). Before the
        /// issue is applied, it folds in every receipt up to _datadate that has not been folded in
        /// yet. It returns the cost of issuing _qty at the resulting average. Example: 10 on hand
        /// worth 50 (average 5.00), then a receipt of 10 at 7 gives 20 worth 120 (average 6.00).
        /// Issuing 4 then costs 24 and leaves 16 worth 96 (average 6.00).
        /// </summary>
        private double GetBeforeMovePrice(int _pcode, int _scode, string _datadate, double _qty)
        {
            string _sMsg = string.Empty;
            double _InQty = 0;
            double _InAmt = 0;
            double _Price = 0;
            double _MisuQty = 0;
            double _lastQty = 0;
            double _lastAvgPrice = 0;
            double _lastJegoPrice = 0;
            // _sumMisu collects the cost returned to the caller.
            double _sumMisu = 0;

            _sMsg = string.Empty;
            // Receipt selection: positive layers of this pair dated on or before _datadate.
            _sMsg = " qty > 0";
            _sMsg = _sMsg + " and pcode = " + _pcode.ToString();
            _sMsg = _sMsg + " and scode = " + _scode.ToString();
            _sMsg = _sMsg + " and dealdate <= '" + _datadate + "'";
            // calctype 0 marks receipts not yet in the ledger. Each one is set to 1 once folded
            // in, so repeated calls for the same pair never count a receipt twice.
            _sMsg = _sMsg + " and calctype = 0";
            // Sale-return receipts (part 5) are left out of the average.
            _sMsg = _sMsg + " and part <> 5";

            // m_dTInTable_Back is the copy taken before pre-period issues were subtracted, so
            // receipt quantities here are the full amounts.
            DataRow[] dRowIn = m_dTInTable_Back.Select(_sMsg, "pcode, scode, dealdate, part");

            // No new receipts, so the issue is taken from the last ledger row for this pair at the
            // current average.
            if (dRowIn.Length == 0)
            {
                // An empty ledger gives a cost of 0.
                if (m_dTMoveTable_Back.Rows.Count == 0)
                {
                    return _sumMisu;
                }

                _sMsg = string.Empty;
                _sMsg = " pcode = " + _pcode.ToString();
                _sMsg = _sMsg + " and scode = " + _scode.ToString();
                _sMsg = _sMsg + " and dealdate <= '" + _datadate + "'";

                // The newest ledger row for the pair dated on or before _datadate holds the
                // current state.
                DataRow[] bRowIn = m_dTMoveTable_Back.Select(_sMsg, "seq desc");
                if (bRowIn.Length == 0)
                {
                    return _sumMisu;
                }

                // Quantity on hand before this issue.
                _lastQty = double.Parse(bRowIn[0]["qty"].ToString());

                // With nothing on hand, the issue costs 0 and no ledger row is added.
                if (_lastQty <= 0)
                {
                    return 0;
                }

                _lastAvgPrice = double.Parse(bRowIn[0]["avgprice"].ToString());
                _lastJegoPrice = double.Parse(bRowIn[0]["jegoprice"].ToString());

                _InQty = _qty;
                _Price = double.Parse(bRowIn[0]["avgprice"].ToString());
                // Value taken out at the current average, for the full issue quantity.
                _InAmt = _InQty * _Price;

                // The cost counts only up to the quantity on hand, but the new ledger row
                // subtracts the full _qty. Example: 3 on hand at 10 and an issue of 5 gives a cost
                // of 30 and a row with qty -2.
                if (_lastQty >= _InQty)
                {
                    _sumMisu = _sumMisu + (_Price * _InQty);
                }
                else if (_lastQty < _InQty)
                {
                    _sumMisu = _sumMisu + (_Price * _lastQty);
                }
                // Example: 3 on hand worth 30 and an issue of 5 at an average of 10 leave -2 worth
                // -20. That remainder still averages 10.
                _MisuQty = _lastQty - _InQty;
                double _minusPrice = _lastJegoPrice - _InAmt;

                double _fixPrice = 0;

                // A zero remaining quantity would divide by zero, so the average is set to 0
                // instead.
                if (_MisuQty != 0)
                {
                    // Remaining value over remaining quantity, rounded to 2 places.
                    _fixPrice = Math.Round(_minusPrice / _MisuQty, 2);
                }
                else
                {
                    _fixPrice = 0;
                }

                // Each ledger row takes the next m_iMoveSeq. Lookups sort by seq descending, so
                // the newest row for a pair always wins.
                DataRow nRow = m_dTMoveTable_Back.NewRow();
                m_iMoveSeq = m_iMoveSeq + 1;
                nRow["seq"] = m_iMoveSeq;
                nRow["dealdate"] = _datadate;
                nRow["pcode"] = _pcode;
                nRow["scode"] = _scode;
                nRow["qty"] = _MisuQty;
                nRow["jegoprice"] = _minusPrice;
                nRow["avgprice"] = _fixPrice;
                m_dTMoveTable_Back.Rows.Add(nRow);
            }

            // Receipts come sorted by date, so they are folded into the average in time order.
            for (int j = 0; j < dRowIn.Length; j++)
            {
                if ((int)dRowIn[j]["calctype"] == 0)
                {
                    // The first receipt in an empty ledger starts it directly at its own price and
                    // quantity.
                    if (m_dTMoveTable_Back.Rows.Count == 0)
                    {
                        // The first receipt gives the ledger its quantity and value, with the
                        // average equal to its price. Example: 4 at 2.5 gives a value of 10.
                        DataRow NRow3 = m_dTMoveTable_Back.NewRow();
                        m_iMoveSeq = m_iMoveSeq + 1;
                        NRow3["seq"] = m_iMoveSeq;
                        NRow3["dealdate"] = dRowIn[j]["dealdate"].ToString();
                        NRow3["pcode"] = (int)dRowIn[j]["pcode"];
                        NRow3["scode"] = (int)dRowIn[j]["scode"];
                        NRow3["qty"] = (double)dRowIn[j]["qty"];
                        NRow3["jegoprice"] = (double)dRowIn[j]["price"] * (double)dRowIn[j]["qty"];
                        NRow3["avgprice"] = (double)dRowIn[j]["price"];
                        m_dTMoveTable_Back.Rows.Add(NRow3);
                        // Marked so the next call does not add this receipt again.
                        dRowIn[j]["calctype"] = 1;
                        // Commits the calctype change on the backup receipt table.
                        m_dTInTable_Back.AcceptChanges();
                        // With only one receipt, the issue is applied right after it. With more,
                        // it is applied in the branch below once the last receipt is folded in.
                        if (dRowIn.Length == 1)
                        {
                            _sMsg = string.Empty;
                            _sMsg = " pcode = " + _pcode.ToString();
                            _sMsg = _sMsg + " and scode = " + _scode.ToString();
                            _sMsg = _sMsg + " and dealdate <= '" + _datadate + "'";

                            // Finds the row just added, since it has the highest seq.
                            DataRow[] NRow2 = m_dTMoveTable_Back.Select(_sMsg, "seq desc");
                            _lastQty = double.Parse(NRow2[0]["qty"].ToString());
                            _lastAvgPrice = double.Parse(NRow2[0]["avgprice"].ToString());
                            _lastJegoPrice = double.Parse(NRow2[0]["jegoprice"].ToString());

                            _InQty = _qty;
                            _Price = double.Parse(NRow2[0]["avgprice"].ToString());
                            _InAmt = _InQty * _Price;

                            // On this path the full issue is costed at the average, with no cap at
                            // the quantity on hand. Example: one receipt of 3 at 10 and an issue
                            // of 5 cost 50 and leave -2 worth -20.
                            _sumMisu = _sumMisu + _InAmt;

                            _MisuQty = _lastQty - _InQty;
                            double _minusPrice = _lastJegoPrice - _InAmt;

                            double _fixPrice = 0;

                            if (_MisuQty != 0)
                            {
                                _fixPrice = Math.Round(_minusPrice / _MisuQty, 2);
                            }
                            else
                            {
                                _fixPrice = 0;
                            }

                            DataRow nRow = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq = m_iMoveSeq + 1;
                            nRow["seq"] = m_iMoveSeq;
                            nRow["dealdate"] = _datadate;
                            nRow["pcode"] = _pcode;
                            nRow["scode"] = _scode;
                            nRow["qty"] = _MisuQty;
                            nRow["jegoprice"] = _minusPrice;
                            nRow["avgprice"] = _fixPrice;
                            m_dTMoveTable_Back.Rows.Add(nRow);
                        }
                    }
                    else
                    {
                        _sMsg = string.Empty;
                        _sMsg = " pcode = " + _pcode.ToString();
                        _sMsg = _sMsg + " and scode = " + _scode.ToString();
                        _sMsg = _sMsg + " and dealdate <= '" + _datadate + "'";

                        // The ledger is not empty, but it may still have no rows for this pair.
                        DataRow[] NRow2 = m_dTMoveTable_Back.Select(_sMsg, "seq desc");

                        // No earlier ledger row for this pair, so this receipt starts the pair's
                        // ledger.
                        if (NRow2.Length == 0)
                        {
                            DataRow NRow3 = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq = m_iMoveSeq + 1;
                            NRow3["seq"] = m_iMoveSeq;
                            NRow3["dealdate"] = dRowIn[j]["dealdate"].ToString();
                            NRow3["pcode"] = (int)dRowIn[j]["pcode"];
                            NRow3["scode"] = (int)dRowIn[j]["scode"];
                            NRow3["qty"] = (double)dRowIn[j]["qty"];
                            NRow3["jegoprice"] = (double)dRowIn[j]["price"] * (double)dRowIn[j]["qty"];
                            NRow3["avgprice"] = (double)dRowIn[j]["price"];
                            m_dTMoveTable_Back.Rows.Add(NRow3);
                            dRowIn[j]["calctype"] = 1;
                            m_dTInTable_Back.AcceptChanges();
                            if (dRowIn.Length == 1)
                            {
                                _sMsg = string.Empty;
                                _sMsg = " pcode = " + _pcode.ToString();
                                _sMsg = _sMsg + " and scode = " + _scode.ToString();
                                _sMsg = _sMsg + " and dealdate <= '" + _datadate + "'";
                                
                                DataRow[] NRow4 = m_dTMoveTable_Back.Select(_sMsg, "seq desc");
                                _lastQty = double.Parse(NRow4[0]["qty"].ToString());
                                _lastAvgPrice = double.Parse(NRow4[0]["avgprice"].ToString());
                                _lastJegoPrice = double.Parse(NRow4[0]["jegoprice"].ToString());

                                _InQty = _qty;
                                _Price = double.Parse(NRow4[0]["avgprice"].ToString());
                                _InAmt = _InQty * _Price;

                                _sumMisu = _sumMisu + _InAmt;

                                _MisuQty = _lastQty - _InQty;
                                double _minusPrice = _lastJegoPrice - _InAmt;

                                double _fixPrice = 0;

                                if (_MisuQty != 0)
                                {
                                    _fixPrice = Math.Round(_minusPrice / _MisuQty, 2);
                                }
                                else
                                {
                                    _fixPrice = 0;
                                }

                                DataRow nRow = m_dTMoveTable_Back.NewRow();
                                m_iMoveSeq = m_iMoveSeq + 1;
                                nRow["seq"] = m_iMoveSeq;
                                nRow["dealdate"] = _datadate;
                                nRow["pcode"] = _pcode;
                                nRow["scode"] = _scode;
                                nRow["qty"] = _MisuQty;
                                nRow["jegoprice"] = _minusPrice;
                                nRow["avgprice"] = _fixPrice;
                                m_dTMoveTable_Back.Rows.Add(nRow);
                            }
                        }
                        else
                        {
                            _lastQty = double.Parse(NRow2[0]["qty"].ToString());
                            _lastAvgPrice = double.Parse(NRow2[0]["avgprice"].ToString());
                            _lastJegoPrice = double.Parse(NRow2[0]["jegoprice"].ToString());

                            // The receipt's full quantity and price, taken from the copy made
                            // before netting.
                            _InQty = double.Parse(dRowIn[j]["qty"].ToString());
                            _Price = double.Parse(dRowIn[j]["price"].ToString());
                            _InAmt = _InQty * _Price;

                            // A later receipt adds its quantity and value to the running totals.
                            // The average is value over quantity, rounded to 2 places. Example: 10
                            // worth 50 plus 5 at 8 gives 15 worth 90, average 6.00.
                            _MisuQty = _lastQty + _InQty;
                            double _minusPrice = _lastJegoPrice + _InAmt;

                            double _fixPrice = 0;

                            if (_MisuQty != 0)
                            {
                                _fixPrice = Math.Round(_minusPrice / _MisuQty, 2);
                            }
                            else
                            {
                                _fixPrice = 0;
                            }

                            DataRow NRow3 = m_dTMoveTable_Back.NewRow();
                            m_iMoveSeq = m_iMoveSeq + 1;
                            NRow3["seq"] = m_iMoveSeq;
                            NRow3["dealdate"] = dRowIn[j]["dealdate"].ToString();
                            NRow3["pcode"] = (int)dRowIn[j]["pcode"];
                            NRow3["scode"] = (int)dRowIn[j]["scode"];
                            NRow3["qty"] = _MisuQty;
                            NRow3["jegoprice"] = _minusPrice;
                            NRow3["avgprice"] = _fixPrice;
                            m_dTMoveTable_Back.Rows.Add(NRow3);
                            dRowIn[j]["calctype"] = 1;
                            m_dTInTable_Back.AcceptChanges();
                            // Keeps the totals just written, so the issue step below needs no
                            // further lookup.
                            _lastQty = _MisuQty;
                            _lastAvgPrice = _fixPrice;
                            _lastJegoPrice = _minusPrice;
                            // After the last receipt is folded in, the issue is applied at the new
                            // average.
                            if (dRowIn.Length - 1 == j)
                            {
                                _InQty = _qty;
                                // The issue is priced at the average that includes every receipt
                                // up to its date. Example: 15 worth 90 at 6.00 and an issue of 5
                                // cost 30, leaving 10 worth 60.
                                _Price = _lastAvgPrice;
                                _InAmt = _InQty * _Price;

                                _sumMisu = _sumMisu + _InAmt;

                                _MisuQty = _lastQty - _InQty;
                                _minusPrice = _lastJegoPrice - _InAmt;

                                if (_MisuQty != 0)
                                {
                                    _fixPrice = Math.Round(_minusPrice / _MisuQty, 2);
                                }
                                else
                                {
                                    _fixPrice = 0;
                                }

                                DataRow nRow = m_dTMoveTable_Back.NewRow();
                                m_iMoveSeq = m_iMoveSeq + 1;
                                nRow["seq"] = m_iMoveSeq;
                                nRow["dealdate"] = _datadate;
                                nRow["pcode"] = _pcode;
                                nRow["scode"] = _scode;
                                nRow["qty"] = _MisuQty;
                                nRow["jegoprice"] = _minusPrice;
                                nRow["avgprice"] = _fixPrice;
                                m_dTMoveTable_Back.Rows.Add(nRow);
                            }
                        }
                    }
                }
            }
            // 0 when the pair had neither new receipts nor stock on hand.
            return _sumMisu;
        }

        /// <summary>
        /// Builds the empty ledger and adds a calctype column, default 0, to each backup table that
        /// exists. GetBeforeMovePrice filters on that column.
        /// </summary>
        private void SetMovePriceColumns()
        {
            // A new ledger each time; rows from an earlier pass go with the old table.
            m_dTMoveTable_Back = new DataTable();
            // These columns match what GetBeforeMovePrice writes: seq orders the rows, qty and
            // jegoprice are running totals, and avgprice is their rounded ratio.
            m_dTMoveTable_Back.Columns.Add("seq", typeof(int));
            m_dTMoveTable_Back.Columns.Add("dealdate", typeof(string));
            m_dTMoveTable_Back.Columns.Add("pcode", typeof(int));
            m_dTMoveTable_Back.Columns.Add("scode", typeof(int));
            m_dTMoveTable_Back.Columns.Add("qty", typeof(Double));
            m_dTMoveTable_Back.Columns.Add("jegoprice", typeof(Double));
            m_dTMoveTable_Back.Columns.Add("avgprice", typeof(Double));

            if (m_dTOutTable_Back != null)
            {
                DataColumn _dcCalcType = new DataColumn("calctype", typeof(int));
                _dcCalcType.DefaultValue = 0;
                m_dTOutTable_Back.Columns.Add(_dcCalcType);
            }
            if (m_dTInTable_Back != null)
            {
                DataColumn _dcCalcType = new DataColumn("calctype", typeof(int));
                _dcCalcType.DefaultValue = 0;
                m_dTInTable_Back.Columns.Add(_dcCalcType);
            }
            if (m_dTOutBeforeTable_Back != null)
            {
                DataColumn _dcCalcType = new DataColumn("calctype", typeof(int));
                _dcCalcType.DefaultValue = 0;
                m_dTOutBeforeTable_Back.Columns.Add(_dcCalcType);
            }
        }

        /// <summary>
        /// Writes each customer's carried balance into m_sTemp. When office balance management is
        /// on, each office-customer balance is written as well.
        /// </summary>
        private bool Transfer_Misu_Mast()
        {
            DataTable _dtCustLst = null;
            DataTable _dtOfficeCustLst = null;
            // Balances as of the start date for the customers named by m_sPcode. Copy gives this
            // method a table of its own.
            _dtCustLst = J3Main.DbObject.CustomersTable.GetCustAllPrev(m_db, m_dtStartDate.ToString("yyyy-MM-dd"), m_sPcode).Copy();
            // Office-level balances are read only when that setting is on.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
            {
                _dtOfficeCustLst = J3Main.DbObject.CustomersTable.GetOfficeCustAllPrev(m_db, m_dtStartDate.ToString("yyyy-MM-dd"), m_sPcode).Copy();
            }

            for (int i = 0; i < _dtCustLst.Rows.Count; i++)
            {
                DataRow NRow = _dtCustLst.Rows[i];
                // One base balance insert per customer, with its arrear, recvbl and pt values and
                // m_sTemp as the period key. Insert results are not checked.
                J3Main.DbObject.CustomersTable.InsertBaseBaln(m_db, NRow["ccode"].ToString(), double.Parse(NRow["arrear"].ToString()), double.Parse(NRow["recvbl"].ToString()), double.Parse(NRow["pt"].ToString()), m_sTemp);
            }

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _dtOfficeCustLst != null)
            {
                for (int i = 0; i < _dtOfficeCustLst.Rows.Count; i++)
                {
                    DataRow NRow = _dtOfficeCustLst.Rows[i];
                    // The same insert for each office and customer pair, reading values through
                    // the GMod conversion helpers instead of double.Parse.
                    OfficeXCustomerBalanceTable.InsertBaseBaln(m_db, GMod.ConvertToInt(NRow["ccode"]), GMod.ConvertToInt(NRow["ocode"]), GMod.ConvertToDouble(NRow["arrear"]), GMod.ConvertToDouble(NRow["recvbl"]), GMod.ConvertToDouble(NRow["pt"]), m_sTemp);
                }
            }
            // Returns true once all inserts have been issued.
            return true;
        }

        /// <summary>
        /// Builds opening stock for the new period m_sTemp. Rows are seeded for every office,
        /// listed product and storehouse, so pairs with no stock still get a row at quantity 0.
        /// Each office's remaining receipt layers are then merged in, and one stock_begin row is
        /// inserted per row.
        /// </summary>
        private bool Transfer_Stock_Mast()
        {
            string _sMsg = string.Empty;
            DataTable _dtOffices = null;

            string _sDate = GMod.AddDay(m_dtStartDate, -1, "yyyy-MM-dd");
            // midx and seq are included so the seeded rows have the same columns as the rows
            // ReturnTableCreate adds.
            _sMsg = " select a.code as ocode, b.code as pcode, c.code as scode, 0 as midx, 0 as seq ";
            // There is no join condition, so every office, product and storehouse combination gets
            // a row.
            _sMsg = _sMsg + " from offices as a, product_m as b, storehouses as c ";
            _sMsg = _sMsg + " where";
            // Listed products only, leaving out code 1 and set products.
            _sMsg = _sMsg + " b.code in (" + m_sPcode + ")";
            _sMsg = _sMsg + " and b.code <> 1";
            _sMsg = _sMsg + " and b.set_yn = 0";
            // Grouping removes duplicate combinations.
            _sMsg = _sMsg + " group by a.code, b.code, c.code ";
            _sMsg = _sMsg + " order by a.code, b.code, c.code ";

            m_dTStock = m_db.GetDataTable(_sMsg, true);
            if (m_dTStock != null)
            {
                // qty and price start at 0 on every seeded row.
                DataColumn _dCol3 = new DataColumn("qty", typeof(double));
                _dCol3.DefaultValue = 0;
                m_dTStock.Columns.Add(_dCol3);
                DataColumn _dCol4 = new DataColumn("price", typeof(double));
                _dCol4.DefaultValue = 0;
                m_dTStock.Columns.Add(_dCol4);
            }

            // The copy shares columns with m_dTStock and collects the negative stock found while
            // offices are processed.
            m_dTStock_Temp = m_dTStock.Copy();

            // Each distinct office code is processed in turn.
            _sMsg = " select code from offices group by code";
            _dtOffices = m_db.GetDataTable(_sMsg, true);

            for (int i = 0; i < _dtOffices.Rows.Count; i++)
            {
                DataRow dRow_Temp = _dtOffices.Rows[i];
                // Adds this office's remaining layers and shortfalls to m_dTStock. A false return
                // is not checked.
                Transfer_Stock_Det(int.Parse(dRow_Temp["code"].ToString()));
            }

            // Every row is inserted, including seeded rows that stayed at quantity 0.
            if (m_dTStock.Rows.Count > 0)
            {
                for (int i = 0; i < m_dTStock.Rows.Count; i++)
                {
                    DataRow NRow = m_dTStock.Rows[i];
                    _sMsg = "";
                    _sMsg = "INSERT INTO stock_begin (yyyymm, pcode, ocode, scode, qty, price,";
                    _sMsg = _sMsg + "data_created, data_creator,data_updater) VALUES (";
                    // m_sTemp is quoted as the yyyymm value.
                    _sMsg = _sMsg + " '" + m_sTemp + "'";
                    _sMsg = _sMsg + ", " + int.Parse(NRow["pcode"].ToString());
                    _sMsg = _sMsg + ", " + int.Parse(NRow["ocode"].ToString());
                    _sMsg = _sMsg + ", " + int.Parse(NRow["scode"].ToString());
                    // The price goes in as a number, so layers at different prices become separate
                    // opening rows.
                    _sMsg = _sMsg + ", " + double.Parse(NRow["qty"].ToString());
                    _sMsg = _sMsg + ", " + double.Parse(NRow["price"].ToString());
                    _sMsg = _sMsg + ", NOW()";
                    // The login user is written as both creator and updater.
                    _sMsg = _sMsg + ", " + GVar.LoginUser.UserCode.ToString();
                    _sMsg = _sMsg + ", " + GVar.LoginUser.UserCode.ToString();
                    _sMsg = _sMsg + " )";

                    // Each insert runs on its own, and its result is not checked.
                    m_db.ExecuteNonQuery(_sMsg);
                }
            }
            return true;
        }

        /// <summary>
        /// Works out, for one office, which receipt layers are left on the day before the start,
        /// after first-in-first-out against earlier issues. Here _sDataFrom holds the yyyymm and
        /// _sLastMon the first day, and they are passed in that order.
        /// </summary>
        private bool Transfer_Stock_Det(int _iOcode)
        {
            string _sMsg = string.Empty;
            string _sDataFrom = string.Empty;

            string _sDataTo = m_dtStartDate.ToString("yyyy-MM-dd");
            // Receipts and issues are both cut off at the day before the new period starts.
            string _sDateBefore = GMod.AddDay(m_dtStartDate, -1, "yyyy-MM-dd");
            DataTable _dtInTable = null;
            DataTable _dtOutBeforeTable = null;

            // Opening month of the previous carry, in "yyyy-MM" form, or "0000-00" when there is
            // none.
            string _sLastMon = CallaVel.DbObject.Options.GetLastBeginMonth(m_db, m_dtStartDate);
            _sDataFrom = string.Empty;

            if (_sLastMon != "0000-00")
            {
                // _sDataFrom becomes the yyyymm digits and _sLastMon the first day of that month.
                _sDataFrom = _sLastMon.Replace("-", "");
                _sLastMon = _sLastMon + "-01";
            }
            else
            {
                // No opening month: yyyymm 0 and the earliest date.
                _sDataFrom = "0";
                _sLastMon = "0000-00-00";
            }

            // Arguments go in as receipt start date, cut-off, yyyymm and office, matching
            // GetInDataTable's parameter order.
            _dtInTable = GetInDataTable(_sLastMon, _sDateBefore, _sDataFrom, _iOcode);
            if (_dtInTable == null)
            {
                return false;
            }
            // GetInDataTable has no upper bound at the cut-off, so later receipts are deleted
            // here. Opening stock, dated far earlier, always stays.
            foreach (DataRow _dRowLate in _dtInTable.Select("dealdate > '" + _sDateBefore + "'"))
                _dRowLate.Delete();
            // Commits the deletions, so later Select calls no longer return those rows.
            _dtInTable.AcceptChanges();
            // Issues from the opening month to the cut-off, for this office only.
            _dtOutBeforeTable = GetOutBeforeDataTable(_sLastMon, _sDateBefore, _sDataFrom, _iOcode);

            if (_dtOutBeforeTable != null)
            {
                double _iMisuQty;
                for (int i = 0; i < _dtOutBeforeTable.Rows.Count; i++)
                {
                    DataRow dRow_Assigned = _dtOutBeforeTable.Rows[i];

                    // Total to net for this part, product and storehouse.
                    _iMisuQty = double.Parse(dRow_Assigned["sumqnt"].ToString());
                    _sMsg = "pcode = " + dRow_Assigned["pcode"].ToString();
                    _sMsg = _sMsg + " and scode = " + dRow_Assigned["scode"].ToString();
                    _sMsg = _sMsg + " and qty > 0";

                    // Oldest layer first, as in the costing netting.
                    DataRow[] NRow3 = _dtInTable.Select(_sMsg, "pcode, scode, dealdate, part, midx, seq");
                    if (NRow3.Length != 0)
                    {
                        double _dInQty = 0;
                        for (int j = 0; j < NRow3.Length; j++)
                        {
                            _dInQty = double.Parse(NRow3[j]["qty"].ToString());
                            if (_iMisuQty <= _dInQty)
                                _dInQty = _iMisuQty;
                            NRow3[j]["qty"] = (double)NRow3[j]["qty"] - _dInQty;
                            _iMisuQty = _iMisuQty - _dInQty;
                            if (_iMisuQty == 0)
                            {
                                break;
                            }
                        }
                    }
                    // Issues beyond all receipts leave negative stock, which is recorded at price
                    // 0.
                    if (_iMisuQty > 0)
                    {
                        TempTableCreate(_iOcode, dRow_Assigned["pcode"].ToString(), dRow_Assigned["scode"].ToString(), _iMisuQty);
                    }
                }
            }
            // Commits the netted quantities before the layers are copied out.
            _dtInTable.AcceptChanges();

            // Moves this office's remaining layers and shortfalls into m_dTStock.
            ReturnTableCreate(_dtInTable, _iOcode);

            return true;
        }

        /// <summary>
        /// Records a stock shortfall as a negative quantity. It is added to any existing temp rows
        /// for the same product, storehouse and office, or stored as a new row.
        /// </summary>
        private void TempTableCreate(int _iOcode, string _sPcode, string _sScode, double _Qty)
        {
            bool _bExist = false;
            string _sMsg = string.Empty;

            // An empty temp table cannot hold a match, so a new row is added.
            if (m_dTStock_Temp.Rows.Count == 0)
            {
                _bExist = true;
            }
            else
            {
                _sMsg = string.Empty;
                _sMsg = "pcode = " + _sPcode;
                _sMsg = _sMsg + " and scode = " + _sScode;
                _sMsg = _sMsg + " and ocode = " + _iOcode.ToString();

                // Rows for the same product, storehouse and office, including the seeded row at
                // quantity 0 when one exists.
                DataRow[] NRow3 = m_dTStock_Temp.Select(_sMsg);
                if (NRow3.Length != 0)
                {
                    _bExist = false;
                    for (int j = 0; j < NRow3.Length; j++)
                    {
                        // Adds the shortfall as a negative amount. Example: a row at 0 with a
                        // shortfall of 3 becomes -3, and a further shortfall of 2 makes it -5.
                        NRow3[j]["qty"] = (double.Parse(NRow3[j]["qty"].ToString()) + (_Qty * -1));
                        NRow3[j].AcceptChanges();
                    }
                }
                else
                {
                    _bExist = true;
                }
            }

            if (_bExist == true)
            {
                // New shortfall row at price 0; midx and seq are not set.
                DataRow NRow = m_dTStock_Temp.NewRow();
                NRow["pcode"] = _sPcode;
                NRow["ocode"] = _iOcode;
                NRow["scode"] = _sScode;
                NRow["qty"] = (_Qty * -1);
                NRow["price"] = 0;
                m_dTStock_Temp.Rows.Add(NRow);
            }
        }

        /// <summary>
        /// Adds each remaining layer to m_dTStock. Layers of the same product, storehouse, office
        /// and price are merged. Example: 3 left at 10 and 2 left at 10 become one row of 5 at 10.
        /// The temp shortfall rows are then merged in the same way.
        /// </summary>
        private void ReturnTableCreate(DataTable _dtInTable, int _iOcode)
        {
            string _sMsg = string.Empty;
            _sMsg = string.Empty;
            // Layers that were used up exactly are skipped.
            _sMsg = "qty <> 0";

            // Only layers with quantity left are carried, in document order.
            DataRow[] NRow3 = _dtInTable.Select(_sMsg, " midx, seq ");

            if (NRow3.Length != 0)
            {
                for (int j = 0; j < NRow3.Length; j++)
                {
                    _sMsg = string.Empty;
                    _sMsg = "pcode = " + NRow3[j]["pcode"].ToString();
                    _sMsg = _sMsg + " and scode = " + NRow3[j]["scode"]?.ToString();
                    _sMsg = _sMsg + " and ocode = " + _iOcode.ToString();
                    // Price is part of the match, so only layers at the same price merge. Seeded
                    // rows have price 0, so they take in only zero-priced layers.
                    _sMsg = _sMsg + " and price = " + double.Parse(NRow3[j]["price"].ToString());

                    DataRow[] dRow = m_dTStock.Select(_sMsg);
                    if (dRow.Length != 0)
                    {
                        // Adds the layer's remaining quantity to the matching row.
                        dRow[0]["qty"] = (double.Parse(dRow[0]["qty"].ToString()) + double.Parse(NRow3[j]["qty"].ToString()));
                        dRow[0].AcceptChanges();
                    }
                    else
                    {
                        // A new price, or no seeded row, gives a new row that keeps the layer's
                        // midx and seq.
                        DataRow dRow2 = m_dTStock.NewRow();
                        dRow2["pcode"] = NRow3[j]["pcode"];
                        dRow2["ocode"] = _iOcode;
                        dRow2["scode"] = NRow3[j]["scode"];
                        dRow2["qty"] = NRow3[j]["qty"];
                        dRow2["price"] = NRow3[j]["price"];
                        dRow2["midx"] = NRow3[j]["midx"];
                        dRow2["seq"] = NRow3[j]["seq"];
                        m_dTStock.Rows.Add(dRow2);
                    }
                }
            }

            if (m_dTStock_Temp.Rows.Count > 0)
            {
                for (int j = 0; j < m_dTStock_Temp.Rows.Count; j++)
                {
                    DataRow dRow = m_dTStock_Temp.Rows[j];
                    // m_dTStock_Temp holds rows for every office, including the seeded copies, so
                    // only this office's rows are merged here.
                    if (dRow["ocode"].ToString() != _iOcode.ToString()) continue;

                    _sMsg = string.Empty;
                    _sMsg = "pcode = " + dRow["pcode"].ToString();
                    _sMsg = _sMsg + " and scode = " + dRow["scode"]?.ToString();
                    _sMsg = _sMsg + " and ocode = " + _iOcode.ToString();
                    // Shortfalls have price 0, so they merge into the seeded zero-price row when
                    // one exists. Example: a seeded row at 0 plus a shortfall of -3 ends at -3.
                    _sMsg = _sMsg + " and price = " + double.Parse(dRow["price"].ToString());

                    DataRow[] NRow4 = m_dTStock.Select(_sMsg);
                    if (NRow4.Length != 0)
                    {
                        NRow4[0]["qty"] = (double.Parse(NRow4[0]["qty"].ToString()) + double.Parse(dRow["qty"].ToString()));
                        NRow4[0].AcceptChanges();
                    }
                    else
                    {
                        DataRow dRow2 = m_dTStock.NewRow();
                        dRow2["pcode"] = dRow["pcode"];
                        dRow2["ocode"] = _iOcode;
                        dRow2["scode"] = dRow["scode"];
                        dRow2["qty"] = dRow["qty"];
                        dRow2["price"] = dRow["price"];
                        dRow2["midx"] = dRow["midx"];
                        dRow2["seq"] = dRow["seq"];
                        m_dTStock.Rows.Add(dRow2);
                    }
                }
            }
            // Commits the merged table before the next office or the insert loop reads it.
            m_dTStock.AcceptChanges();
        }

        /// <summary>
        /// Sets the production master's unit price to the total component value over the good
        /// quantity. Example: components 2×50 + 4×25 = 200 with qty 10 and badqty 2 gives 25.
        /// Returns 0 when the sum comes back empty. If the quantity lookup is empty, it divides by
        /// 1.
        /// </summary>
        private double UpdateMastPrice(string _sMidx)
        {
            string _sMsg = string.Empty;
            string _sTemp = string.Empty;
            string _sTemp2 = string.Empty;

            // Sum of quantity times price over every component line of the master.
            _sMsg = "SELECT SUM(a.qty * a.price) AS total from makelist_d AS a WHERE a.midx = " + _sMidx;
            _sTemp = m_db.ExecuteScalar(_sMsg, true);
            // An empty scalar result skips the update and returns 0.
            if (_sTemp != "")
            {
                _sMsg = "UPDATE makelist_m AS a SET";
                // The division runs in SQL against the row's own qty and badqty, and the C# result
                // below repeats it.
                _sMsg = _sMsg + " a.price = (" + double.Parse(_sTemp).ToString() + " / (a.qty - a.badqty))";
                _sMsg = _sMsg + " WHERE";
                _sMsg = _sMsg + " a.midx = " + _sMidx;

                // Executed silently; the result is not checked.
                m_db.ExecuteNonQuerySilent(_sMsg);
                _sMsg = "SELECT a.qty - a.badqty AS qty FROM makelist_m AS a WHERE a.midx = " + _sMidx;
                _sTemp2 = m_db.ExecuteScalar(_sMsg, true);

                if (_sTemp2 == "") _sTemp2 = "1";

                // The same value the update wrote. Example: 300 over a good quantity of 12 gives
                // 25.
                return double.Parse(_sTemp) / double.Parse(_sTemp2);
            }
            return 0;
        }

        /// <summary>
        /// Copies the current stock_move row into stock_move_log. Mode 0 is the "before" copy: it
        /// is skipped when the price is unchanged and returns the new log number through _logno.
        /// Any other mode is the "after" copy: it reuses that log number and is skipped when no
        /// before copy was written (_logno -1).
        /// </summary>
        public bool StockWriteLog(DataRow _nRow, int _iMode, int _iNidx, double _price, ref int _logno)
        {
            int _iNid;
            // Machine details written into each log row: the external IP, the MAC address and the
            // computer name.
            string _s1 = MyPC.GetExternalIPAddress();
            string _s2 = GVar.MyPC.MacAddress;
            string _s3 = GVar.MyPC.MyComputerName;

            // Rows from the cost queries carry the id as midx, while stock_move rows carry nidx.
            if (!_nRow.Table.Columns.Contains("nidx") && _nRow.Table.Columns.Contains("midx"))
                _iNid = int.Parse(_nRow["midx"].ToString());
            else
                _iNid = int.Parse(_nRow["nidx"].ToString());

            // Reads the transfer's current row. For the before copy, its price is the one about to
            // be replaced.
            string _sMsg = "SELECT * FROM stock_move WHERE nidx = " + _iNid.ToString();
            DataRow _oRow = m_db.GetDataRow(_sMsg);
            // A missing transfer writes nothing and leaves _logno unchanged.
            if (_oRow == null) return false;
            if (_oRow["nidx"].ToString() == "") return false;

            // Mode 0 runs before the update, so comparing with the stored price shows whether the
            // update will change it.
            if (_iMode == 0 && GMod.ConvertToDouble(_oRow["price"].ToString()) == _price)
            {
                return false;
            }
            else if (_iMode == 1 && _logno == -1)
            {
                return false;
            }


            // Target column list; its order must match the select list built next.
            string _sFields = "part, nidx, dealdate, dealnum, ocode_o, ocode_i, scode_o, scode_i, pcode, qty_box, qty_ea, qty_bowl, qty, price, remarks, " +
                " pc_mac, pc_ip, pc_name, app_ver, app_code, " +
                " data_created, data_creator, slip_data_created, slip_data_creator ";
            // The leading {0} is outside the inner Format calls, so it survives them and is filled
            // with the mode later, going into the part column. The MAC address, IP and computer
            // name go to pc_mac, pc_ip and pc_name in that order.
            string _sFields2 = "{0}, nidx, dealdate, dealnum, ocode_o, ocode_i, scode_o, scode_i, pcode, qty_box, qty_ea, qty_bowl, qty, price, remarks," +
                                string.Format(" '{0}', '{1}', '{2}', '{3}', {4},", _s2, _s1, _s3, GVar.AppVer, (int)ProgramCode.MAIN_CS) +
                                string.Format(" now(), {0}, data_created AS slip_data_created, data_creator AS slip_data_creator", GVar.LoginUser.UserCode);

            string _sQuery;
            if (_iMode == 0)
            {
                // INSERT ... SELECT copies the row server-side. The part column takes the mode,
                // and the machine, app and user fields are added.
                _sQuery = "INSERT INTO stock_move_log (" + _sFields + ") SELECT " + string.Format(_sFields2, 0) + " " + string.Format("FROM stock_move WHERE nidx = {0}", _iNid);

                // If no row is inserted, a message box is shown and false is returned. _logno
                // stays at -1, so the after copy is skipped.
                if (m_db.ExecuteNonQuery(_sQuery) <= 0)
                {
                    MessageBox.Show(Resources.Str03951, Resources.Str01055);
                    return false;
                }
                else
                {
                    // The new log row's id, handed back through _logno for the after copy.
                    _logno = m_db.GetLastInsertID();
                    return true;
                }
            }
            else
            {
                // The after copy writes that number into logno, so both log rows carry it.
                _sQuery = "INSERT INTO stock_move_log (logno, " + _sFields + ") " +
                           string.Format("SELECT {0}, {1} ", _logno, string.Format(_sFields2, _iMode)) +
                           string.Format("FROM stock_move WHERE nidx = {0}", _iNid);

                if (m_db.ExecuteNonQuery(_sQuery) <= 0)
                {
                    MessageBox.Show(Resources.Str03951, Resources.Str01055);
                    return false;
                }
                else
                {
                    return true;
                }

            }
        }
    }
}
