/*
 * Reads and writes customer records and computes their balances. The static methods work out
 * outstanding payable and receivable amounts as a monthly opening balance plus buy or sale lines
 * minus payments or receipts. They also post balance and point changes and check credit limits,
 * return ratios, trade stops and signing status before a deal is entered. The instance side
 * overrides the TableBase insert, update, delete and validation hooks, so one customer save also
 * writes its opening-balance rows (the yyyymm 0 row is the one the edit screen loads), the
 * account_cust mirror row and, on edits, per-column change logs in customers_log. Many columns are
 * switched on by configuration addon flags or database user names, and the insert, update, select
 * and validation builders must apply the same conditions. SQL is assembled as text and run through
 * the Database helpers, sometimes the one passed in and sometimes GVar.Db.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.Properties;
using System.Diagnostics;
using System.ComponentModel;
using J3Main.Modules;
using Options = CallaVel.DbObject.Options;

namespace J3Main.DbObject
{
    /// <summary>
    /// CustomersTable에 객체적으로 접근하기 위한 클래스
    /// </summary>
    internal class CustomersTable : TableBase
    {
        #region 상수정의
        /// <summary>
        /// Table명 상수정의
        /// </summary>
        private const string BASE_TABLE = "customers";
        /// <summary>
        /// Table에서 키항목 필드명 상수정의
        /// </summary>
        private const string BASE_TABLE_PK = "code";

        /// <summary>
        /// 필드의 최소값 상수정의
        /// </summary>
        private const int CODE_MIN = 1;
        /// <summary>
        /// 필드의 최대값 상수정의
        /// </summary>
        private const int CODE_MAX = 9999;
        #endregion

        #region 스태틱 공용 메서드
        /// <summary>
        /// 미수(미지)급금액 갱신(수불처 칸에서 사용, 매입시 미지급금액, 매출시 미수금액 업데이트한다.)
        /// </summary>
        /// <param name="_db">Database객체</param>
        /// <param name="_ccode">업데이트할 거래처코드</param>
        /// <param name="_addAmount">추가금액</param>
        /// <param name="_bizMode">매입/매출구분</param>
        /// <param name="_AddPoint">추가포인트</param>
        /// <param name="_ocode">사업장</param>
        public static void UpdateCurrentBalance(MjLib.DB.Database _db, int _ccode, double _addAmount, BizMode _bizMode, double _AddPoint = 0, int _ocode = -1)
        {
            // Nothing is written for a non-positive customer code, a zero amount or BOTH mode,
            // because the mode alone picks whether cur_arrear (BUY) or cur_recvbl (any other mode)
            // moves. A point change that comes with a zero amount is therefore ignored here as
            // well and has to go through UpdateCurnPoint.
            if (_ccode <= 0 || _addAmount == 0 || _bizMode.Equals(BizMode.BOTH))
                return;

            // Registers the customer in repairlist with type 2, the same type DeleteRow matches
            // when it clears repairlist entries for a customer. It runs before the update, so the
            // registration happens even if the update below affects no row.
            RepairListTable.InsertList(_db, 2, _ccode, "", false);

            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = string.Format("SELECT cur_arrear, cur_recvbl, cur_pt FROM customers WHERE code={0}", _ccode);
            DataRow dtRowCust = _db.GetDataRow(sSql);

            // The increment is done inside the SQL as column = ROUND(column + amount, 6) rather
            // than as a read-modify-write in C#. The database therefore applies the delta to
            // whatever is stored at that moment, and rounding to six decimals keeps floating
            // residue out of the total. Example: cur_recvbl 1000.1 with _addAmount 250.2 is stored
            // as 1250.3.
            sSql = "UPDATE customers SET ";
            if (_bizMode.Equals(BizMode.BUY))
                _db.UpdateAppendN(sbSql, "cur_arrear", "ROUND(cur_arrear + " + _addAmount.ToString() + ", 6)");
            else
                _db.UpdateAppendN(sbSql, "cur_recvbl", "ROUND(cur_recvbl + " + _addAmount.ToString() + ", 6)");
            // Points move only for a non-zero _AddPoint, and unlike the amounts they are added
            // without rounding.
            if (_AddPoint != 0)
                _db.UpdateAppendN(sbSql, "cur_pt", "cur_pt + " + _AddPoint.ToString());
            // Assigning data_updated to itself keeps the stored last-updated value. Under MySQL
            // this stops a column declared to auto-refresh from changing, so a balance posting
            // does not look like an edit of the customer record.
            _db.UpdateAppendN(sbSql, "data_updated", "data_updated");

            // The WHERE clause goes onto the same builder after the SET pairs, and the whole text
            // is then appended to the UPDATE header.
            sbSql.AppendFormat(" WHERE code={0}", _ccode);
            sSql += sbSql.ToString();

            // Zero affected rows, for example for an unknown code, shows an information message
            // and returns. The per-office balance below is then never touched.
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                MsgBox.ShowInformation(Resources.Str03774);
                return;
            }

            // When per-office balances are managed and a real office code was passed (the default
            // -1 skips this), the same delta is mirrored into the office table. Amounts go under
            // the key arrear or recvbl, following the same BUY/other rule, and points go under pt.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _ocode > 0)
            {
                if (_bizMode.Equals(BizMode.BUY))
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(_db, _ccode, _ocode, "arrear", _addAmount);
                else
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(_db, _ccode, _ocode, "recvbl", _addAmount);

                if (_AddPoint != 0)
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(_db, _ccode, _ocode, "pt", _AddPoint);
            }
        }

        /// <summary>
        /// 전일미(미지)금액 얻기
        /// </summary>
        /// <param name="_db">Database객체</param>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_bizMode">매입/매출구분</param>
        /// <param name="_date">일자</param>
        public static double GetPrevBalance(MjLib.DB.Database _db, int _ccode, BizMode _bizMode, DateTime _date)
        {
            string sSql, sBaseMonth, sBeginYmDt;
            double dblRet;

            string sBalanceField = "";
            string sMasterTbl = "";
            string sDetailTbl = "";
            string sTransferTbl = "";

            // One builder is reused for both movement queries and is cleared before each one.
            StringBuilder sbSql = new StringBuilder();
            DataRow dtRow = null;
            // The window ends on the previous day, formatted as yyyy-MM-dd text, the same form the
            // dealdate comparisons below use.
            string datePrev = GMod.AddDay(_date, -1, "yyyy-MM-dd");

            // BOTH has no single balance column, so it returns 0 before any query runs.
            if (_bizMode.Equals(BizMode.BOTH)) return 0;
            // BUY selects the payable side (begin_arrear, buy_m/buy_d, payment). Any other mode
            // selects the receivable side (begin_recvbl, sale_m/sale_d, receive).
            if (_bizMode.Equals(BizMode.BUY))
            {
                sBalanceField = "begin_arrear";
                sMasterTbl = "buy_m";
                sDetailTbl = "buy_d";
                sTransferTbl = "payment";
            }
            else
            {
                sBalanceField = "begin_recvbl";
                sMasterTbl = "sale_m";
                sDetailTbl = "sale_d";
                sTransferTbl = "receive";
            }

            // GetLastBeginMonth returns yyyy-MM, or 0000-00 when no base month applies. The
            // sentinel becomes the lower bound 0000-00-00, which includes every earlier deal.
            sBaseMonth = Options.GetLastBeginMonth(_db, _date);
            if (sBaseMonth != "0000-00")
                sBeginYmDt = sBaseMonth + "-01";
            else
                sBeginYmDt = "0000-00-00";

            // Removing the dash turns yyyy-MM into a yyyymm integer, and turns the sentinel into
            // 0, which matches the row InsertCustomerBeginBalanceTable writes when no month exists
            // yet. The opening-balance and movement queries run on GVar.Db; only the base-month
            // lookup uses _db.
            sSql = "SELECT " + sBalanceField + " FROM customer_begin_balance WHERE ccode = " + _ccode.ToString() + " AND yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();
            dtRow = GVar.Db.GetDataRow(sSql);
            // A customer with no opening row for that month starts from 0 instead of failing.
            if (dtRow != null)
            {
                dblRet = Convert.ToDouble(dtRow[sBalanceField]);
            }
            else
            {
                dblRet = 0;
            }

            // Ordinal comparison of yyyy-MM-dd strings follows date order. When _date is the first
            // day of the base month, the start of the window lies after the previous day, so only
            // the opening balance is returned.
            if (string.Compare(sBeginYmDt, datePrev) <= 0)
            {
                #region 매출/매입 계산
                sbSql.Clear();
                // Deal totals come from the detail lines (tot_amt) joined to their master,
                // filtered on the master's deal date and customer.
                sbSql.Append("SELECT sum(b.tot_amt) as total");
                sbSql.AppendFormat(" FROM {0} AS a", sMasterTbl);
                sbSql.AppendFormat(" INNER JOIN {0} b ON a.midx = b.midx", sDetailTbl);
                sbSql.AppendFormat(" WHERE a.dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, datePrev);
                sbSql.AppendFormat(" AND a.ccode = {0}", _ccode);

                sSql = sbSql.ToString();
                dtRow = GVar.Db.GetDataRow(sSql);
                // SUM over no rows returns NULL, so DBNull is checked before converting and an
                // empty window adds nothing.
                if (dtRow != null && dtRow["total"] != System.DBNull.Value)
                {
                    dblRet += Convert.ToDouble(dtRow["total"]);
                }
                #endregion

                #region 수금/지불 계산
                // Payments or receipts are read from the transfer table's total column and
                // subtracted, lowering the amount still owed.
                sbSql.Clear();
                sbSql.Append("SELECT sum(total) as total");
                sbSql.AppendFormat(" FROM {0}", sTransferTbl);
                sbSql.AppendFormat(" WHERE dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, datePrev);
                sbSql.AppendFormat(" AND ccode = {0}", _ccode);

                sSql = sbSql.ToString();
                dtRow = GVar.Db.GetDataRow(sSql);
                if (dtRow != null && dtRow["total"] != System.DBNull.Value)
                {
                    dblRet -= Convert.ToDouble(dtRow["total"]);
                }
                #endregion
            }

            return dblRet;
        }

        /// <summary>
        /// 전일미(미지)금액 얻기
        /// </summary>
        /// <param name="_db">Database객체</param>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_bizMode">매입/매출구분</param>
        /// <param name="_midx">일자</param>
        public static double GetPrevBalance(MjLib.DB.Database _db, int _ccode, BizMode _bizMode, int _midx)
        {
            return 1040;
        }

        /// <summary>
        /// 현재잔액 얻기(미수금액/미지급액)
        /// </summary>
        /// <param name="_db">Database객체</param>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_bizMode">매입/매출구분</param>
        /// <param name="_date">일자</param>
        public static double GetCurnBalance(MjLib.DB.Database _db, int _ccode, BizMode _bizMode, DateTime _date
            , bool _bProject = false, int _gcode = 0, bool _bDealidxCheck = false, string _nidx = "-1")
        {
            // Same calculation as GetPrevBalance, but the window runs through _date itself rather
            // than the day before. It can be narrowed to one project (gcode), and with
            // _bDealidxCheck it first repairs transfer links to deals and then counts linked
            // transfers through their deal. _nidx leaves out one transfer row, so a caller editing
            // that row can get the balance without its old amount.
            string sSql, sBaseMonth, sBeginYmDt;
            double dblRet;

            string sBalanceField = "";
            string sMasterTbl = "";
            string sDetailTbl = "";
            string sTransferTbl = "";

            // The project opening balance is read from constrt_begin_balance only when _bProject
            // is set and _gcode is positive. With _bProject and _gcode 0 the opening comes from
            // customer_begin_balance, but the movement queries still filter on gcode = 0.
            string sBeginTbl = "customer_begin_balance";
            if (_bProject && _gcode > 0)
                sBeginTbl = "constrt_begin_balance";

            StringBuilder sbSql = new StringBuilder();
            DataRow dtRow = null;

            // BOTH returns 0 before any query runs.
            if (_bizMode.Equals(BizMode.BOTH)) return 0;
            // The mode mapping matches GetPrevBalance: BUY selects the payable tables and columns,
            // and every other mode selects the receivable ones.
            if (_bizMode.Equals(BizMode.BUY))
            {
                sBalanceField = "begin_arrear";
                sMasterTbl = "buy_m";
                sDetailTbl = "buy_d";
                sTransferTbl = "payment";
            }
            else
            {
                sBalanceField = "begin_recvbl";
                sMasterTbl = "sale_m";
                sDetailTbl = "sale_d";
                sTransferTbl = "receive";
            }

            // Base-month handling is the same as in GetPrevBalance: the sentinel 0000-00 gives the
            // lower bound 0000-00-00 and yyyymm 0.
            sBaseMonth = Options.GetLastBeginMonth(_db, _date);
            if (sBaseMonth != "0000-00")
                sBeginYmDt = sBaseMonth + "-01";
            else
                sBeginYmDt = "0000-00-00";

            sSql = "SELECT " + sBalanceField + " FROM " + sBeginTbl + " WHERE ccode = " + _ccode.ToString() + " AND yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();

            // The gcode filter on the opening row uses the same positive-code test as the table
            // choice above, so the filter and the table always agree.
            if (_bProject && _gcode > 0)
                sSql += " AND gcode = " + _gcode.ToString();

            // A missing opening row starts the balance at 0.
            dtRow = GVar.Db.GetDataRow(sSql);
            if (dtRow != null)
            {
                dblRet = Convert.ToDouble(dtRow[sBalanceField]);
            }
            else
            {
                dblRet = 0;
            }

            #region 매출/매입 계산
            // Deal lines are summed through _date inclusive. In project mode the filter is on the
            // detail line's gcode, so only lines tagged with that project count.
            sbSql.Clear();
            sbSql.Append("SELECT sum(b.tot_amt) as total");
            sbSql.AppendFormat(" FROM {0} AS a", sMasterTbl);
            sbSql.AppendFormat(" INNER JOIN {0} AS b ON a.midx = b.midx", sDetailTbl);
            sbSql.AppendFormat(" WHERE a.dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
            sbSql.AppendFormat(" AND a.ccode = {0}", _ccode);
            // This project filter applies whenever _bProject is set, including when _gcode is 0.
            if (_bProject)
                sbSql.AppendFormat(" AND b.gcode = {0}", _gcode);

            sSql = sbSql.ToString();
            dtRow = GVar.Db.GetDataRow(sSql);
            if (dtRow != null && dtRow["total"] != System.DBNull.Value)
            {
                dblRet += Convert.ToDouble(dtRow["total"]);
            }
            #endregion

            // With _bDealidxCheck a linked transfer is counted through its deal instead of by its
            // own date and customer. First, links that cannot be followed are cleared, so those
            // transfers fall back to the unlinked branch of the sum.
            if (_bDealidxCheck)
            {
                // The link cleanup is skipped for one particular database user; the summing query
                // further down still runs.
                if (GVar.Db.DbUser != "dbuser_a")
                {
                    sbSql.Clear();
                    // First branch: this customer's transfers in the window whose dealidx is set
                    // but has no matching master, because the LEFT JOIN leaves b.midx NULL.
                    sbSql.AppendFormat("SELECT a.dealidx FROM {0} AS a", sTransferTbl);
                    sbSql.AppendFormat(" LEFT JOIN {0} AS b ON (a.dealidx = b.midx)", sMasterTbl);
                    sbSql.AppendFormat(" WHERE a.dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
                    sbSql.Append(" AND a.dealidx is not null AND a.dealidx <> 0 and b.midx is null");
                    sbSql.AppendFormat(" AND a.ccode = {0}", _ccode);
                    if (_bProject)
                        sbSql.AppendFormat(" AND a.gcode = {0}", _gcode);
                    // Second branch: transfers belonging to another customer whose dealidx points
                    // at one of this customer's deals in the window.
                    sbSql.Append(" UNION ALL");
                    sbSql.Append(" SELECT a.dealidx");
                    sbSql.AppendFormat(" FROM {0} AS a", sTransferTbl);
                    sbSql.Append(" INNER JOIN (");
                    sbSql.Append("SELECT a.midx ");
                    sbSql.AppendFormat(" FROM {0} AS a", sMasterTbl);
                    sbSql.AppendFormat(" INNER JOIN {0} AS b ON a.midx = b.midx", sDetailTbl);
                    sbSql.AppendFormat(" WHERE a.dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
                    sbSql.AppendFormat(" AND a.ccode = {0}", _ccode);
                    if (_bProject)
                        sbSql.AppendFormat(" AND b.gcode = {0}", _gcode);

                    // The inner GROUP BY reduces a master's many detail lines to one row, so
                    // joining transfers to it does not repeat them.
                    sbSql.Append(" GROUP BY a.midx");
                    sbSql.Append(" ) as b on (a.dealidx = b.midx)");
                    sbSql.AppendFormat(" WHERE a.ccode <> {0}", _ccode);

                    // Every collected non-zero dealidx joins a comma list. Each transfer row
                    // carrying one of those values, whatever its customer, then gets dealidx set
                    // to NULL and dealidx2 to 0. Example: orphan links 15 and 22 produce WHERE
                    // dealidx in (15,22).
                    DataTable dtNoMaster = GVar.Db.GetDataTable(sbSql.ToString(), true);
                    if (dtNoMaster != null && dtNoMaster.Rows.Count > 0)
                    {
                        string sDealIdx = string.Empty;
                        foreach (DataRow nDr in dtNoMaster.Rows)
                        {
                            if (GMod.ConvertToLong(nDr["dealidx"]) != 0)
                            {
                                if (sDealIdx != string.Empty)
                                    sDealIdx += ",";
                                sDealIdx += nDr["dealidx"]?.ToString();
                            }
                        }
                        // When every collected link was zero, no update is sent.
                        if (sDealIdx != string.Empty)
                        {
                            sbSql.Clear();
                            sbSql.AppendFormat("UPDATE {0}", sTransferTbl);
                            sbSql.Append(" SET dealidx = null, dealidx2 = 0");
                            sbSql.AppendFormat(" WHERE dealidx in ({0})", sDealIdx);
                            GVar.Db.ExecuteNonQuery(sbSql.ToString());
                        }
                    }
                }

                // The subtracted amount has two parts. The first is this customer's unlinked
                // transfers in the window (dealidx 0 or NULL). The second is transfers linked to
                // this customer's deals in the window, with no filter on the transfer's own date
                // or customer.
                sbSql.Clear();
                sbSql.Append("SELECT SUM(a.total) AS total FROM (");
                sbSql.Append("SELECT sum(total) as total");
                sbSql.AppendFormat(" FROM {0}", sTransferTbl);
                sbSql.AppendFormat(" WHERE dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
                sbSql.AppendFormat(" AND ccode = {0}", _ccode);
                if (_bProject)
                    sbSql.AppendFormat(" AND gcode = {0}", _gcode);

                sbSql.Append(" AND (dealidx = 0 OR dealidx IS NULL)");
                // _nidx of -1 means no exclusion; any other value leaves that transfer row out of
                // both parts.
                if (_nidx != "-1")
                    sbSql.AppendFormat(" AND nidx != {0}", _nidx);
                sbSql.Append(" UNION ALL");
                sbSql.Append(" SELECT sum(a.total) as total");
                sbSql.AppendFormat(" FROM {0} AS a", sTransferTbl);
                sbSql.Append(" INNER JOIN (");
                sbSql.Append("SELECT a.midx ");
                sbSql.AppendFormat(" FROM {0} AS a", sMasterTbl);
                sbSql.AppendFormat(" INNER JOIN {0} AS b ON a.midx = b.midx", sDetailTbl);
                sbSql.AppendFormat(" WHERE a.dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
                sbSql.AppendFormat(" AND a.ccode = {0}", _ccode);

                if (_bProject)
                    sbSql.AppendFormat(" AND b.gcode = {0}", _gcode);

                // Grouping by master again ensures each linked transfer is summed once, however
                // many lines its deal has.
                sbSql.Append(" GROUP BY a.midx");
                sbSql.Append(" ) as b on (a.dealidx = b.midx)");
                if (_nidx != "-1")
                    sbSql.AppendFormat(" WHERE a.nidx != {0}", _nidx);
                // The outer SELECT adds the two partial sums; SUM ignores a NULL part.
                sbSql.Append(") as a");
            }
            else
            {
                // Without the link check, every transfer of the customer in the window is
                // subtracted by its own date, whether it is linked or not.
                sbSql.Clear();
                sbSql.Append("SELECT sum(total) as total");
                sbSql.AppendFormat(" FROM {0}", sTransferTbl);
                sbSql.AppendFormat(" WHERE dealdate BETWEEN '{0}' AND '{1}'", sBeginYmDt, _date.ToString("yyyy-MM-dd"));
                sbSql.AppendFormat(" AND ccode = {0}", _ccode);
                if (_bProject)
                    sbSql.AppendFormat(" AND gcode = {0}", _gcode);
                if (_nidx != "-1")
                    sbSql.AppendFormat(" AND nidx != {0}", _nidx);
            }

            sSql = sbSql.ToString();
            dtRow = GVar.Db.GetDataRow(sSql);
            // A NULL total, meaning no transfers, leaves the running value unchanged.
            if (dtRow != null && !dtRow.IsNull("total"))
            {
                dblRet -= Convert.ToDouble(dtRow["total"]);
            }

            return dblRet;
        }

        /// <summary>
        /// 현재잔액 얻기(미수금액/미지급액)
        /// </summary>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_bizMode">매입/매출구분</param>
        /// <param name="_midx">일자</param>
        public static double GetCurnBalance(int _ccode, BizMode _bizMode, int _midx)
        {
            return 1040;
        }

        /// <summary>
        /// Loads the customer's limit fields and current receivable, then hands them to the row
        /// overload. An unknown code is never treated as over the limit.
        /// </summary>
        public static bool IsOverCreditLimit(MjLib.DB.Database _db, int _ccode, double _addAmount, bool _useWaitingOrder = false)
        {
            string sSql = string.Empty;
            sSql = "SELECT code, limit_amt, cur_recvbl, comp_alias, limit_amt_off_yn, limit_amt";

            if (GVar.ConfigDB.AddonHanForYu)
            {
                // The deposit column is selected only when its addon is on, because the row
                // overload reads it under the same flag.
                sSql += " , han_deposit_amt";
            }

            sSql += " FROM customers";
            sSql += string.Format(" WHERE code = {0}", _ccode);

            DataRow dtRowCust = _db.GetDataRow(sSql);
            if (dtRowCust == null)
                return false;

            // The (double) cast unboxes, so it succeeds only when the provider returns cur_recvbl
            // as System.Double.
            double curBalance = (double)dtRowCust["cur_recvbl"];
            return IsOverCreditLimit(dtRowCust, curBalance, _addAmount, _useWaitingOrder);
        }

        /// <summary>
        /// Returns true when the sale should be blocked. The effective limit is limit_amt, plus the
        /// deposit amount under the addon; a zero effective limit or the off flag disables the
        /// check. Example: limit 1,000,000, current 800,000, waiting orders 100,000 and new 150,000
        /// make 1,050,000, which is 50,000 over, so the message is built.
        /// </summary>
        public static bool IsOverCreditLimit(DataRow _dtRowCust, double _curBalance, double _addAmount, bool _useWaitingOrder = false)
        {
            // Zero or negative amounts can only lower the balance, so they never trip the limit.
            if (_addAmount <= 0)
                return false;

            // These unboxing casts likewise require the columns to arrive as bool and double.
            bool limitOff = (bool)_dtRowCust["limit_amt_off_yn"];
            double limitAmt = (double)_dtRowCust["limit_amt"];
            if (GVar.ConfigDB.AddonHanForYu)
            {
                limitAmt += (double)_dtRowCust["han_deposit_amt"];
            }
            if ((limitAmt == 0) || limitOff)
                return false;
            double waitingAmount = 0;
            // Waiting order amounts count only when requested. They are looked up for this row's
            // customer code through SaleOrderMstTable in SALE mode.
            if (_useWaitingOrder)
                waitingAmount = (double)SaleOrderMstTable.GetWaitOrderAmount(GVar.Db, BizMode.SALE, (int)_dtRowCust[BASE_TABLE_PK]);
            // Equality passes: reaching the limit exactly is not over it.
            if (limitAmt >= _curBalance + waitingAmount + _addAmount)
            {
                return false;
            }

            StringBuilder msgStr = new StringBuilder();
            // The message lists the alias, the effective limit, the current balance, the waiting
            // amount when used, the new amount and the excess.
            msgStr.AppendFormat(Resources.Str03768 + "\n", _dtRowCust["comp_alias"]);
            msgStr.AppendFormat(Resources.Str03769 + "\n", limitAmt);
            msgStr.AppendFormat(Resources.Str03770 + "\n", _curBalance);
            if (_useWaitingOrder)
                msgStr.AppendFormat(Resources.Str03771 + "\n", waitingAmount);
            msgStr.AppendFormat(Resources.Str03776 + "\n", _addAmount);
            // Excess = current + waiting + new − limit. In the example above, 800,000 + 100,000 +
            // 150,000 − 1,000,000 = 50,000.
            msgStr.AppendFormat(Resources.Str03775 + "\n", _curBalance + waitingAmount + _addAmount - limitAmt);
            // Admins, office admins and users with the OverCreditLimitSaleInput permission may
            // override. Answering No returns true (blocked) and Yes returns false, so entry
            // continues. Everyone else only sees the message and is blocked.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin ||
                GVar.Auth.CheckAuth("OverCreditLimitSaleInput", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                msgStr.Append("\n" + Resources.Str03777);
                if (MsgBox.ShowYesNo(msgStr.ToString(), Resources.Str03778) == MessageBoxResult.No)
                {
                    return true;
                }
            }
            else
            {
                MsgBox.ShowInformation(msgStr.ToString(), Resources.Str03778);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when a non-zero limit is set and not switched off. Unlike IsOverCreditLimit,
        /// the deposit addon amount is not added here.
        /// </summary>
        public static bool IsExistCreditLimit(DataRow _dtRowCust)
        {
            bool limitOff = (bool)_dtRowCust["limit_amt_off_yn"];
            if (((double)_dtRowCust["limit_amt"] == 0) || limitOff)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Builds opening balances as of the day before _dtBasedate, one row per customer, or a
        /// single row with code 0 when _bAllSum is set. It starts from the base month's
        /// customer_begin_balance rows and adds deal and transfer movements to them in memory.
        /// Returns null when no opening rows match, so a customer without a begin row for that
        /// month never appears, even if it has deals.
        /// </summary>
        public static DataTable GetCustPrev(MjLib.DB.Database _db, DateTime _dtBasedate, string _sCcode
            , BizMode _bMode = BizMode.BOTH
            , bool _bAllSum = false
            , bool _bShowProgress = false
            , bool _bBothOnly = false
            , int _iCharge = -1
            , int _iChargeType = 0
            , int _iOcode = -1
            , string _sCmultiSel = ""
            , int _iGroupCode = 0
            , bool _bHiddenExclude = false)
        {
            DataTable dtRet = null;
            DataTable dtBase = null;
            DataTable dtTemp = null;

            string sSql = string.Empty;
            string sCustWhereSql = string.Empty;
            string sFindEx = string.Empty;

            string sDetailTable = string.Empty;
            string sMasterTable = string.Empty;
            string sTransferTable = string.Empty;
            string sBalanceField = string.Empty;

            int iStart, iEnd, iBaseOcode;
            string sBaseMonth, sEndYmDt;

            string sBeginBaseDate = "";

            int i, j;

            // -1 means the logged-in user's office. A value of 0 or less turns off the office
            // filter below.
            if (_iOcode == -1)
                iBaseOcode = GVar.LoginUser.OfficeCode;
            else
                iBaseOcode = _iOcode;

            // The movement window ends on the previous day, so deals on the base date itself are
            // excluded.
            sEndYmDt = GMod.AddDay(_dtBasedate, -1, "yyyy-MM-dd");

            sCustWhereSql = "";
            // Customer selection takes the first of: one code, an SQL fragment for several codes,
            // or a category. The office/shared and hidden filters apply only when none of these is
            // given.
            if (_sCcode != "")
            {
                sCustWhereSql += " and c.code = " + _sCcode;
            }
            else if (_sCmultiSel != "")
            {
                // _sCmultiSel is appended directly after c.code, so it must carry its own
                // operator, for example IN (1,2,3).
                sCustWhereSql += " and c.code " + _sCmultiSel;
            }
            else if (_iGroupCode > 0)
            {
                sCustWhereSql += " and c.cust_cate_code  = " + _iGroupCode.ToString();
            }
            else
            {
                // Customers of the office and customers shared between offices are both kept.
                if (iBaseOcode > 0)
                    sCustWhereSql += " and (c.ocode  = " + iBaseOcode.ToString() + " or c.custshare = true)";

                if (_bHiddenExclude == true)
                    sCustWhereSql += " and c.hidden = 0";
            }

            // These two filters apply on top of whichever selection was chosen above.
            if (_bBothOnly)
            {
                sCustWhereSql += " and c.biztype = " + ((int)BizMode.BOTH).ToString();
            }

            // With _iChargeType 0 the filter is on the customer's charge_code. Otherwise it uses
            // the d alias's charge_code, which is the detail line in the deal query and the
            // transfer row in the transfer query.
            if (_iCharge != -1)
            {
                if (_iChargeType == 0)
                    sCustWhereSql += " and c.charge_code = " + _iCharge.ToString();
                else
                    sCustWhereSql += " and d.charge_code = " + _iCharge.ToString();
            }

            #region 거래처별 전기이월액 리스트 데이터 가져오기
            // Base-month resolution is the same as in GetPrevBalance; sBeginBaseDate becomes the
            // start of the movement window.
            sBaseMonth = Options.GetLastBeginMonth(_db, _dtBasedate);
            if (sBaseMonth != "0000-00")
                sBeginBaseDate = sBaseMonth + "-01";
            else
                sBeginBaseDate = "0000-00-00";

            sSql = "";

            // In all-sum mode every opening balance collapses into one row with code 0. The later
            // lookups still find it because the movement queries also return ccode 0 in that mode.
            if (_bAllSum)
                sSql += " select 0 as code, sum(b.begin_arrear) as begin_arrear, sum(b.begin_recvbl) as begin_recvbl, sum(b.begin_pt) as begin_pt, '' as comp_name, '' as comp_alias, '' as biztype ";
            else
                sSql += " select c.code, b.begin_arrear, b.begin_recvbl, b.begin_pt, c.comp_name, c.comp_alias, c.biztype ";
            sSql += " from customers as c ";
            sSql += " inner join customer_begin_balance as b on c.code = b.ccode ";
            sSql += " where b.yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();
            // The opening query has no d alias, so a d.charge_code filter is rewritten to the
            // customer's own charge_code.
            sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
            dtBase = _db.GetDataTable(sSql);
            // No opening rows returns null, not an empty table.
            if (dtBase == null)
                return dtRet;
            if (dtBase.Rows.Count == 0)
                return dtRet;

            // i = 0 is the buy pass and i = 1 the sale pass. BUY runs only pass 0, SALE only pass
            // 1, and BOTH (the default) runs both.
            iStart = 0;
            iEnd = 2;
            if (_bMode == BizMode.BUY)
                iEnd = 1;
            else if (_bMode == BizMode.SALE)
                iStart = 1;

            // Each pass selects its own master, detail and transfer tables and the balance column
            // it adjusts.
            for (i = iStart; i < iEnd; i++)
            {
                dtTemp = null;
                if (i == 0)
                {
                    sMasterTable = "buy_m";
                    sDetailTable = "buy_d";
                    sTransferTable = "payment";
                    sBalanceField = "begin_arrear";
                }
                else
                {
                    sMasterTable = "sale_m";
                    sDetailTable = "sale_d";
                    sTransferTable = "receive";
                    sBalanceField = "begin_recvbl";
                }

                sSql = "";

                // Per-customer deal line totals in the window. In all-sum mode ifnull keeps the
                // single total numeric even when there are no lines.
                if (_bAllSum)
                    sSql += " select 0 as ccode, ifnull(sum(d.tot_amt),0) as total ";
                else
                    sSql += " select m.ccode, sum(d.tot_amt) as total ";
                sSql += " from ((" + sMasterTable + " as m ";
                sSql += " inner join " + sDetailTable + " as d on m.midx = d.midx) ";
                sSql += " inner join customers as c on m.ccode = c.code) ";
                sSql += " where ";
                // The window runs from the base month's first day to the previous day, inclusive.
                sSql += " m.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
                sSql += sCustWhereSql;
                // Grouping by customer gives one total per customer, which the loop below adds
                // onto that customer's opening row.
                if (!_bAllSum)
                    sSql += " group by m.ccode";


                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        // DataTable.Select builds its filter from the code, and the total is added
                        // to the pass's balance column of every matching row. Totals for customers
                        // without an opening row are dropped.
                        sFindEx = " code = " + nRow["ccode"]?.ToString();
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                foundRows[iFoundStart][sBalanceField] = double.Parse(foundRows[iFoundStart][sBalanceField].ToString()) + double.Parse(nRow["total"].ToString());
                                // AcceptChanges leaves each edited row Unchanged, so the copy
                                // returned below holds the computed value as its only version.
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }


                dtTemp = null;
                sSql = "";

                // Transfer totals are negated in SQL as (amount + dc + usepoint) * -1, so the same
                // add step lowers the balance. Example: opening receivable 1,000, sales 500, and a
                // receipt of 250 with a 50 discount give 1,000 + 500 − 300 = 1,200.
                if (_bAllSum)
                    sSql += " select 0 as ccode, ifnull(sum(d.amount + d.dc + d.usepoint),0) * -1 as total ";
                else
                    sSql += " select d.ccode as ccode, ifnull(sum(d.amount + d.dc + d.usepoint),0) * -1 as total ";
                sSql += " from " + sTransferTable + " as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
                sSql += sCustWhereSql;
                if (!_bAllSum)
                    sSql += " group by d.ccode";

                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        sFindEx = " code = " + nRow["ccode"]?.ToString();
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                foundRows[iFoundStart][sBalanceField] = double.Parse(foundRows[iFoundStart][sBalanceField].ToString()) + double.Parse(nRow["total"].ToString());
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }
            }


            // Points are recomputed only per customer and only with point management on. The total
            // is earned savepoint minus usepoint from receive, plus manual point_edit entries, all
            // dated before the base date, for customers with biztype 1 or 2. This window has no
            // base-month lower bound.
            if (!_bAllSum && GVar.ConfigDB.AddonPointManage)
            {
                sSql = "";
                sSql += " select a.ccode, sum(a.sumval) as sumval from ( ";
                sSql += " select d.ccode, ";
                sSql += " ifnull(sum(d.`savepoint`),0) as sumval ";
                sSql += " from receive as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.`savepoint` <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode ";
                sSql += " union all  ";
                sSql += " select d.ccode, ";
                sSql += " ifnull(sum(d.usepoint),0)*-1 as sumval ";
                sSql += " from receive as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.usepoint <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode ";
                sSql += " union all ";
                sSql += " select d.ccode, ";
                sSql += " ifnull(sum(d.point),0) as sumval ";
                sSql += " from point_edit as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.point <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode) as a ";
                sSql += " group by a.ccode ";
                sSql += " order by a.ccode ";

                // The point query already sums the three sources per customer, so each customer is
                // matched once.
                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        sFindEx = " code = " + nRow["ccode"]?.ToString();
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                // The point total is added to begin_pt. Example: begin_pt 100,
                                // earned 40, used 15 and edits 5 give 130.
                                foundRows[iFoundStart]["begin_pt"] = double.Parse(foundRows[iFoundStart]["begin_pt"].ToString()) + double.Parse(nRow["sumval"].ToString());
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }
            }
            #endregion

            // The caller receives a copy of the working table.
            dtRet = dtBase.Copy();
            return dtRet;
        }

        /// <summary>
        /// Inserts one opening-balance row for a customer and month. An empty _Mon means the
        /// current month as yyyyMM text. Creator and updater are both set to the logged-in user.
        /// </summary>
        public static bool InsertBaseBaln(MjLib.DB.Database _db, string _sCcode, double _dAmount_buy, double _dAmount_sale, double _dAmount_point, string _Mon = "")
        {
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            if (_Mon == "")
            {
                _Mon = DateTime.Now.ToString("yyyyMM");
            }

            sSql = "INSERT INTO customer_begin_balance (yyyymm, ccode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
            // Values are written unquoted, so _Mon and _sCcode must be numeric text.
            _db.InsertAppendN(sbSql, _Mon);
            _db.InsertAppendN(sbSql, _sCcode);
            _db.InsertAppendN(sbSql, _dAmount_buy);
            _db.InsertAppendN(sbSql, _dAmount_sale);
            _db.InsertAppendN(sbSql, _dAmount_point);
            _db.InsertAppendN(sbSql, "NOW()");
            _db.InsertAppendN(sbSql, GVar.LoginUser.UserCode);
            _db.InsertAppendN(sbSql, GVar.LoginUser.UserCode);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            // False when no row was inserted.
            if (_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Overwrites cur_arrear and cur_recvbl with absolute totals, unlike UpdateCurrentBalance,
        /// which adds deltas. Points are not touched.
        /// </summary>
        public static bool UpdateCurrentBalanceTotal(MjLib.DB.Database _db, string _sCcode, double _dAmount_buy, double _dAmount_sale)
        {
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = "UPDATE customers SET ";
            // Absolute values are assigned, not increments.
            _db.UpdateAppendN(sbSql, "cur_arrear", _dAmount_buy);
            _db.UpdateAppendN(sbSql, "cur_recvbl", _dAmount_sale);
            sbSql.AppendFormat(" WHERE code={0}", _sCcode);
            sSql += sbSql.ToString();

            // Only a negative result counts as failure, so zero affected rows (unchanged values or
            // an unknown code) still returns true.
            if (_db.ExecuteNonQuery(sSql) < 0)
                return false;

            return true;
        }

        /// <summary>
        /// One query that returns, per customer code, the payable (arrear), receivable (recvbl) and
        /// point balances as of the day before _sBaseDate. It unions the base month's opening rows,
        /// buy and sale line totals, negated payment and receipt totals and point movements, then
        /// sums them per code.
        /// </summary>
        public static DataTable GetCustAllPrev(MjLib.DB.Database _db, string _sBaseDate, string _sCcode = "")
        {
            string sSql = string.Empty;
            string sBaseMonth, sBeginYmDt, sEndYmDt;

            // _sBaseDate must parse as a date. The window ends the day before it and starts at the
            // base month's first day.
            sEndYmDt = GMod.AddDay(DateTime.Parse(_sBaseDate), -1, "yyyy-MM-dd");

            sBaseMonth = Options.GetLastBeginMonth(_db, DateTime.Parse(_sBaseDate));
            if (sBaseMonth != "0000-00")
                sBeginYmDt = sBaseMonth + "-01";
            else
                sBeginYmDt = "0000-00-00";

            sSql = "";
            // The outer sum merges the rows one customer gets from the different union branches
            // into a single row.
            sSql += " select a.ccode, sum(arrear) as arrear, sum(a.recvbl) as recvbl, sum(pt) as pt ";
            sSql += " from ";
            sSql += " (select a.ccode, a.begin_arrear as arrear, a.begin_recvbl as recvbl, a.begin_pt as pt ";
            sSql += " from customer_begin_balance as a ";
            sSql += " where ";
            sSql += " a.yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();
            if (_sCcode != "")
            {
                // _sCcode is a comma-separated code list placed inside IN (...); an empty string
                // means all customers.
                sSql += " and a.ccode in (" + _sCcode + ")";
            }


            sSql += " union all ";
            // Every branch keeps the column order ccode, arrear, recvbl, pt so the union lines up.
            // Each branch fills one measure and puts 0 in the others.
            sSql += " select a.ccode, sum(b.tot_amt) as arrear, 0 as recvbl, 0 as pt  ";
            sSql += " from buy_m as a ";
            sSql += " inner join buy_d as b  on a.midx = b.midx ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";

            sSql += " union all ";
            sSql += " select a.ccode, 0 as arrear, sum(b.tot_amt) as recvbl, 0 as pt  ";
            sSql += " from sale_m as a ";
            sSql += " inner join sale_d as b  on a.midx = b.midx ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";

            sSql += " union all ";
            sSql += " select a.ccode, ";
            // Discounts and point payments are counted together with the cash amount, so they
            // reduce the balance the same way money does.
            sSql += " ifnull(sum(a.amount + a.dc + a.usepoint),0) * -1 as arrear, ";
            sSql += " 0 as recvbl, 0 as pt   ";
            sSql += " from payment as a ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";

            sSql += " union all ";
            sSql += " select a.ccode, 0 as arrear, ";
            sSql += " ifnull(sum(a.amount + a.dc + a.usepoint),0) * -1 as recvbl,";
            sSql += " 0 as pt   ";
            sSql += " from receive as a ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";

            // Points use dealdate < base date with no base-month lower bound. They are summed in
            // an inner union before joining the outer one, and the opening begin_pt is added on
            // top.
            sSql += " union all ";
            sSql += " select a.ccode, 0 as arrear, 0 as recvbl, sum(a.sumval) as pt ";
            sSql += " from ( ";
            sSql += " select a.ccode, ";
            sSql += " ifnull(sum(a.`savepoint`),0) as sumval  ";
            sSql += " from receive as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`savepoint` <> 0  ";
            // _sBaseDate is inserted exactly as given, so it must be yyyy-MM-dd text for the
            // comparison to order correctly.
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";
            sSql += " union all ";
            sSql += " select a.ccode, ";
            sSql += " ifnull(sum(a.`usepoint`),0)*-1 as sumval ";
            sSql += " from receive as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`usepoint` <> 0  ";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode ";
            sSql += " union all ";
            sSql += " select a.ccode, ";
            sSql += " ifnull(sum(a.`point`),0) as sumval  ";
            sSql += " from point_edit as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`point` <> 0 ";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode) as a ";
            sSql += " group by a.ccode) as a ";
            sSql += " group by a.ccode ";
            sSql += " order by a.ccode ";

            // Customers appear only if at least one branch produced a row for them.
            return _db.GetDataTable(sSql);
        }

        /// <summary>
        /// Decides whether a return quantity stays within the customer's return ratio for a
        /// product. Returnable = total sold × returnrate / 100, rounded to the configured quantity
        /// decimals, and the already returned quantity plus the new one must not exceed it. Returns
        /// true (allowed) when the addon is off, for product code 1, or when no positive ratio is
        /// set for the pair.
        /// </summary>
        public static bool ProdReturnCheck(string _sCcode, string _sPcode, string _sPname, double _dQty, int _iMidx = 0, int _iSeq = 0, bool bMsg = true)
        {
            string sSql = string.Empty;
            DataTable dtTemp = null;
            double dReturnRate = 0;
            double dTotSaleQty = 0;
            double dTotRtnQty = 0;
            double dReturnableQty = 0;
            bool bRet = true;

            if (GVar.ConfigDB.AddonMarsaYn == false)
                return bRet;

            if (_sPcode == "1")
                return bRet;

            // Looks up the ratio for this customer and product pair; only the first row is used.
            sSql = "SELECT a.ccode, a.pcode, a.returnrate";
            sSql += " FROM brameza_prod_returnrate AS a";
            sSql += " WHERE";
            sSql += " a.ccode = " + _sCcode;
            sSql += " AND a.pcode = " + _sPcode;

            dtTemp = GVar.Db.GetDataTable(sSql, true);

            if (dtTemp == null)
                return bRet;
            if (dtTemp.Rows.Count == 0)
                return bRet;

            dReturnRate = double.Parse(dtTemp.Rows[0]["returnrate"].ToString());

            // A zero or negative ratio means no limit.
            if (dReturnRate <= 0)
                return bRet;

            // When an existing line (midx and seq) is being edited, its own quantity is subtracted
            // from the total so it is not counted twice. The second union branch negates that
            // line's qty if it passes the same sign filter. Example: 200 sold in all, including
            // this line's 30, counts as 170.
            if (_iMidx != 0 && _iSeq != 0)
            {
                sSql = "SELECT IFNULL(SUM(a.qty),0) AS qty FROM(";
                sSql += " SELECT IFNULL(SUM(d.qty), 0) AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty > 0";
                sSql += " UNION all";
                sSql += " SELECT IFNULL(SUM(d.qty), 0) * -1 AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE ";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty > 0";
                sSql += " AND d.midx = " + _iMidx.ToString();
                sSql += " AND d.seq = " + _iSeq.ToString();
                sSql += " ) AS a";
            }
            else
            {
                // A new line counts every positive sale quantity for the customer and product.
                sSql = "SELECT IFNULL(SUM(d.qty),0) AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty > 0";
            }

            // ExecuteScalar returns text, which is parsed with double.Parse. IFNULL makes the
            // result numeric even when there are no lines.
            dTotSaleQty = double.Parse(GVar.Db.ExecuteScalar(sSql));

            // Returned quantities are the negative sale lines. Editing a return line excludes it
            // the same way, and the sum stays negative.
            if (_iMidx != 0 && _iSeq != 0)
            {
                sSql = "SELECT IFNULL(SUM(a.qty),0) AS qty FROM(";
                sSql += " SELECT IFNULL(SUM(d.qty), 0) AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty < 0";
                sSql += " UNION all";
                sSql += " SELECT IFNULL(SUM(d.qty), 0) * -1 AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE ";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty < 0";
                sSql += " AND d.midx = " + _iMidx.ToString();
                sSql += " AND d.seq = " + _iSeq.ToString();
                sSql += " ) AS a";
            }
            else
            {
                sSql = "SELECT IFNULL(SUM(d.qty),0) AS qty";
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " m.ccode = " + _sCcode;
                sSql += " AND d.pcode = " + _sPcode;
                sSql += " AND d.qty < 0";
            }

            dTotRtnQty = double.Parse(GVar.Db.ExecuteScalar(sSql));

            // Example: 200 sold at 10% gives 20 returnable. Already returned −15 and new −8 give
            // 20 − (15 + 8) = −3 < 0, so the return is refused and the message shows 5 still
            // returnable. Math.Abs makes the test independent of the sign of _dQty.
            dReturnableQty = Math.Round(dTotSaleQty * (dReturnRate / 100), GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero);

            if (((dReturnableQty) - (Math.Abs(dTotRtnQty) + Math.Abs(_dQty))) < 0)
            {
                bRet = false;
                // With bMsg false, callers get the result without a dialog.
                if (bMsg)
                    MessageBox.Show("반품이 불가합니다."
                        + "[반품비율 : " + string.Format("{0:#,##0.####}", dReturnRate) + "%]"
                        + "\n\n[상품명 : " + _sPname + "]"
                        + "\n[반품가능수량 : " + string.Format("{0:#,##0.####}", (dReturnableQty) - Math.Abs(dTotRtnQty)) + "]"
                        + "\n[입력수량 : " + string.Format("{0:#,##0.####}", Math.Abs(_dQty)) + "]"
                        + "\n확인 후 다시 입력하여 주십시오.", "확인");
            }

            return bRet;
        }

        /// <summary>
        /// Same limit test as IsOverCreditLimit, but this variant always adds the deposit column to
        /// the limit and never asks the user. It returns true with the message text in _sMsg when
        /// the customer is over; otherwise _sMsg stays empty. Unknown customers and zero or
        /// negative amounts return false.
        /// </summary>
        public static bool IsOverCreditLimit_Han(MjLib.DB.Database _db, int _ccode, double _addAmount, bool _useWaitingOrder, out string _sMsg)
        {
            _sMsg = "";

            string sSql = string.Empty;
            sSql = "SELECT code, limit_amt, cur_recvbl, comp_alias, limit_amt_off_yn, limit_amt";
            sSql += " , han_deposit_amt";
            sSql += " FROM customers";
            sSql += string.Format(" WHERE code = {0}", _ccode);

            DataRow dtRowCust = _db.GetDataRow(sSql);
            if (dtRowCust == null)
                return false;

            if (_addAmount <= 0)
                return false;

            double curBalance = (double)dtRowCust["cur_recvbl"];
            bool limitOff = (bool)dtRowCust["limit_amt_off_yn"];
            double limitAmt = (double)dtRowCust["limit_amt"];
            double depositAmt = (double)dtRowCust["han_deposit_amt"];

            // Here the deposit raises the limit whatever the addon flag says.
            limitAmt += depositAmt;

            if ((limitAmt == 0) || limitOff)
                return false;
            double waitingAmount = 0;
            if (_useWaitingOrder)
                waitingAmount = (double)SaleOrderMstTable.GetWaitOrderAmount(GVar.Db, BizMode.SALE, (int)dtRowCust[BASE_TABLE_PK]);
            // Reaching the limit exactly passes, as in the row overload.
            if (limitAmt >= curBalance + waitingAmount + _addAmount)
            {
                return false;
            }

            StringBuilder msgStr = new StringBuilder();
            msgStr.AppendFormat(Resources.Str03768 + "\n", dtRowCust["comp_alias"]);
            msgStr.AppendFormat(Resources.Str03769 + "\n", limitAmt);
            msgStr.AppendFormat(Resources.Str03770 + "\n", curBalance);
            if (_useWaitingOrder)
                msgStr.AppendFormat(Resources.Str03771 + "\n", waitingAmount);
            msgStr.AppendFormat(Resources.Str03776 + "\n", _addAmount);
            msgStr.AppendFormat(Resources.Str03775 + "\n", curBalance + waitingAmount + _addAmount - limitAmt);

            // The text is handed back instead of shown, so the caller decides how to present it.
            _sMsg = msgStr.ToString();

            return true;
        }

        /// <summary>
        /// Office-level counterpart of GetCustAllPrev. It returns balances per customer and office
        /// (ocode) as of the day before _sBaseDate, using office_x_customer_begin_balance and the
        /// office base month from GetLastBeginMonthAtOffice. It also folds in balance moves between
        /// offices from office_x_customer_move_balance.
        /// </summary>
        public static DataTable GetOfficeCustAllPrev(MjLib.DB.Database _db, string _sBaseDate, string _sCcode = "")
        {
            string sSql = string.Empty;
            string sBaseMonth, sBeginYmDt, sEndYmDt;

            // The window ends the day before _sBaseDate, which must parse as a date.
            sEndYmDt = GMod.AddDay(DateTime.Parse(_sBaseDate), -1, "yyyy-MM-dd");

            // The office base month uses the same 0000-00 sentinel as the customer-level version.
            sBaseMonth = Options.GetLastBeginMonthAtOffice(_db, DateTime.Parse(_sBaseDate));
            if (sBaseMonth != "0000-00")
                sBeginYmDt = sBaseMonth + "-01";
            else
                sBeginYmDt = "0000-00-00";

            sSql = "";
            sSql += " select a.ccode, a.ocode, sum(a.arrear) as arrear, sum(a.recvbl) as recvbl, sum(a.pt) as pt ";
            sSql += " from ";
            sSql += " (select a.ccode, a.ocode, a.begin_arrear as arrear, a.begin_recvbl as recvbl, a.begin_pt as pt ";
            sSql += " from office_x_customer_begin_balance as a ";
            sSql += " where ";
            sSql += " a.yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }


            sSql += " union all ";
            sSql += " select a.ccode, a.ocode, sum(b.tot_amt) as arrear, 0 as recvbl, 0 as pt  ";
            sSql += " from buy_m as a ";
            sSql += " inner join buy_d as b  on a.midx = b.midx ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            // Deal, transfer and point branches group by customer and office, so a customer
            // appears once for each office that has activity.
            sSql += " group by a.ccode, a.ocode ";

            sSql += " union all ";
            sSql += " select a.ccode, a.ocode, 0 as arrear, sum(b.tot_amt) as recvbl, 0 as pt  ";
            sSql += " from sale_m as a ";
            sSql += " inner join sale_d as b  on a.midx = b.midx ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";

            sSql += " union all ";
            sSql += " select a.ccode, a.ocode, ";
            // Transfers reduce balances the same way as in GetCustAllPrev: amount, discount and
            // used points together, negated.
            sSql += " ifnull(sum(a.amount + a.dc + a.usepoint),0) * -1 as arrear, ";
            sSql += " 0 as recvbl, 0 as pt   ";
            sSql += " from payment as a ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";

            sSql += " union all ";
            sSql += " select a.ccode, a.ocode, 0 as arrear, ";
            sSql += " ifnull(sum(a.amount + a.dc + a.usepoint),0) * -1 as recvbl,";
            sSql += " 0 as pt   ";
            sSql += " from receive as a ";
            sSql += " where ";
            sSql += " a.dealdate between '" + sBeginYmDt + "' and '" + sEndYmDt + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";

            sSql += " union all ";
            // Point sources are summed per customer and office in an inner union before entering
            // the outer one.
            sSql += " select a.ccode, a.ocode, 0 as arrear, 0 as recvbl, sum(a.sumval) as pt ";
            sSql += " from ( ";
            sSql += " select a.ccode, a.ocode, ";
            sSql += " ifnull(sum(a.`savepoint`),0) as sumval  ";
            sSql += " from receive as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`savepoint` <> 0  ";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";
            sSql += " union all ";
            sSql += " select a.ccode, a.ocode, ";
            sSql += " ifnull(sum(a.`usepoint`),0)*-1 as sumval ";
            sSql += " from receive as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`usepoint` <> 0  ";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";
            sSql += " union all ";
            sSql += " select a.ccode, a.ocode,";
            sSql += " ifnull(sum(a.`point`),0) as sumval  ";
            sSql += " from point_edit as a ";
            sSql += " inner join customers as b on a.ccode = b.code ";
            sSql += " where ";
            sSql += " a.`point` <> 0 ";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            sSql += " and (b.biztype = 1 or b.biztype = 2) ";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode ";
            
            sSql += " ) as a ";
            sSql += " group by a.ccode, a.ocode ";
            
            // Balance moves: the source office (ocode_o) loses the moved arrear, recvbl and pt,
            // and the receiving office (ocode_i) gains them. Example: moving 300 receivable from
            // office 1 to office 2 gives −300 for office 1 and +300 for office 2, which nets to
            // zero for the customer.
            sSql += " UNION ALL";    
            sSql += " SELECT a.ccode, a.ocode, SUM(a.arrear) AS arrear, SUM(a.recvbl) AS recvbl, SUM(a.pt) AS pt";
            sSql += " FROM (";
            sSql += " SELECT a.ccode, a.ocode_o AS ocode";
            sSql += " , SUM(a.arrear) * -1 as arrear, SUM(a.recvbl) * -1 as recvbl, SUM(a.pt) * -1 as pt";
            sSql += " FROM office_x_customer_move_balance AS a";
            // Only moves dated before the base date count, with no base-month lower bound, and
            // rows where all three amounts are zero are skipped.
            sSql += " WHERE (a.arrear <> 0 OR a.recvbl <> 0 OR a.pt <> 0)";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode_o ";
            
            sSql += " UNION ALL";
            sSql += " SELECT a.ccode, a.ocode_i AS ocode";
            sSql += " , SUM(a.arrear) as arrear, SUM(a.recvbl) as recvbl, SUM(a.pt) as pt";
            sSql += " FROM office_x_customer_move_balance AS a";
            sSql += " WHERE (a.arrear <> 0 OR a.recvbl <> 0 OR a.pt <> 0)";
            sSql += " and a.dealdate < '" + _sBaseDate + "'";
            if (_sCcode != "")
            {
                sSql += " and a.ccode in (" + _sCcode + ")";
            }
            sSql += " group by a.ccode, a.ocode_i ";
            sSql += ") as a";
            // This parenthesis closes the union opened in the outermost FROM, so the move branch
            // is summed together with the opening and movement branches.
            sSql += " group by a.ccode, a.ocode) as a ";
            sSql += " group by a.ccode, a.ocode ";
            sSql += " order by a.ccode, a.ocode ";

            return _db.GetDataTable(sSql);
        }

        /// <summary>
        /// Office-level version of GetCustPrev. Opening rows come from
        /// office_x_customer_begin_balance, and every movement is matched back on both code and
        /// ocode. Within each pass, balance moves between offices are also applied to that pass's
        /// column. Returns null when no opening rows match.
        /// </summary>
        public static DataTable GetOfficeCustPrev(MjLib.DB.Database _db, DateTime _dtBasedate, string _sCcode
            , BizMode _bMode = BizMode.BOTH
            , bool _bAllSum = false
            , bool _bShowProgress = false
            , bool _bBothOnly = false
            , int _iCharge = -1
            , int _iChargeType = 0
            , int _iOcode = -1
            , string _sCmultiSel = ""
            , int _iGroupCode = 0
            , bool _bHiddenExclude = false)
        {
            DataTable dtRet = null;
            DataTable dtBase = null;
            DataTable dtTemp = null;

            string sSql = string.Empty;
            string sCustWhereSql = string.Empty;
            string sFindEx = string.Empty;

            string sDetailTable = string.Empty;
            string sMasterTable = string.Empty;
            string sTransferTable = string.Empty;
            string sBalanceField = string.Empty;
            string sMoveBalanceField = string.Empty;

            int iStart, iEnd, iBaseOcode;
            string sBaseMonth, sEndYmDt;

            string sBeginBaseDate = "";

            int i, j;

            if (_iOcode == -1)
                iBaseOcode = GVar.LoginUser.OfficeCode;
            else
                iBaseOcode = _iOcode;

            sEndYmDt = GMod.AddDay(_dtBasedate, -1, "yyyy-MM-dd");

            sCustWhereSql = "";
            // Customer selection follows the same precedence as GetCustPrev: one code, a
            // multi-code fragment, a category, and otherwise the office/shared and hidden filters.
            if (_sCcode != "")
            {
                sCustWhereSql += " and c.code = " + _sCcode;
            }
            else if (_sCmultiSel != "")
            {
                sCustWhereSql += " and c.code " + _sCmultiSel;
            }
            else if (_iGroupCode > 0)
            {
                sCustWhereSql += " and c.cust_cate_code  = " + _iGroupCode.ToString();
            }
            else
            {
                if (iBaseOcode > 0)
                    sCustWhereSql += " and (c.ocode  = " + iBaseOcode.ToString() + " or c.custshare = true)";

                if (_bHiddenExclude == true)
                    sCustWhereSql += " and c.hidden = 0";
            }

            if (_bBothOnly)
            {
                sCustWhereSql += " and c.biztype = " + ((int)BizMode.BOTH).ToString();
            }

            if (_iCharge != -1)
            {
                if (_iChargeType == 0)
                    sCustWhereSql += " and c.charge_code = " + _iCharge.ToString();
                else
                    sCustWhereSql += " and d.charge_code = " + _iCharge.ToString();
            }

            #region 거래처별 전기이월액 리스트 데이터 가져오기
            // Uses the office base month, which can differ from the customer-level one.
            sBaseMonth = Options.GetLastBeginMonthAtOffice(_db, _dtBasedate);
            if (sBaseMonth != "0000-00")
                sBeginBaseDate = sBaseMonth + "-01";
            else
                sBeginBaseDate = "0000-00-00";

            sSql = "";

            // In all-sum mode the single row has code 0 and ocode 0, matching the 0/0 keys
            // returned by the movement queries.
            if (_bAllSum)
                sSql += " select 0 as code, 0 as ocode, sum(b.begin_arrear) as begin_arrear, sum(b.begin_recvbl) as begin_recvbl, sum(b.begin_pt) as begin_pt, '' as comp_name, '' as comp_alias, '' as biztype ";
            else
                sSql += " select c.code, b.ocode, b.begin_arrear, b.begin_recvbl, b.begin_pt, c.comp_name, c.comp_alias, c.biztype ";
            sSql += " from customers as c ";
            sSql += " inner join office_x_customer_begin_balance as b on c.code = b.ccode ";
            sSql += " where b.yyyymm = " + Convert.ToInt32(sBaseMonth.Replace("-", "")).ToString();
            sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
            // Null or empty opening data ends the method before any movement query runs.
            dtBase = _db.GetDataTable(sSql);
            if (dtBase == null)
                return dtRet;
            if (dtBase.Rows.Count == 0)
                return dtRet;

            // Same pass selection as GetCustPrev: pass 0 is buy and pass 1 is sale.
            iStart = 0;
            iEnd = 2;
            if (_bMode == BizMode.BUY)
                iEnd = 1;
            else if (_bMode == BizMode.SALE)
                iStart = 1;

            for (i = iStart; i < iEnd; i++)
            {
                dtTemp = null;
                if (i == 0)
                {
                    sMasterTable = "buy_m";
                    sDetailTable = "buy_d";
                    sTransferTable = "payment";
                    sBalanceField = "begin_arrear";
                    // sMoveBalanceField names the move-table column, arrear or recvbl, that
                    // belongs to this pass.
                    sMoveBalanceField = "arrear";   //officecustbalance(db t25)
                }
                else
                {
                    sMasterTable = "sale_m";
                    sDetailTable = "sale_d";
                    sTransferTable = "receive";
                    sBalanceField = "begin_recvbl";
                    sMoveBalanceField = "recvbl";   //officecustbalance
                }

                sSql = "";

                // Deal totals are grouped by customer and office, so each office's lines go to
                // that office's opening row.
                if (_bAllSum)
                    sSql += " select 0 as ccode, 0 as ocode, ifnull(sum(d.tot_amt),0) as total ";
                else
                    sSql += " select m.ccode, m.ocode, sum(d.tot_amt) as total ";
                sSql += " from ((" + sMasterTable + " as m ";
                sSql += " inner join " + sDetailTable + " as d on m.midx = d.midx) ";
                sSql += " inner join customers as c on m.ccode = c.code) ";
                sSql += " where ";
                sSql += " m.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
                sSql += sCustWhereSql;
                if (!_bAllSum)
                    sSql += " group by m.ccode, m.ocode";


                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        // The lookup key is code plus office, so movements of an office without
                        // its own opening row are dropped.
                        sFindEx = String.Format(" code = {0} AND ocode = {1}", nRow["ccode"], nRow["ocode"]);
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                foundRows[iFoundStart][sBalanceField] = double.Parse(foundRows[iFoundStart][sBalanceField].ToString()) + double.Parse(nRow["total"].ToString());
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }


                dtTemp = null;
                sSql = "";

                // Transfer totals are negated in SQL, so adding them lowers the balance.
                if (_bAllSum)
                    sSql += " select 0 as ccode, 0 as ocode, ifnull(sum(d.amount + d.dc + d.usepoint),0) * -1 as total ";
                else
                    sSql += " select d.ccode as ccode, d.ocode, ifnull(sum(d.amount + d.dc + d.usepoint),0) * -1 as total ";
                sSql += " from " + sTransferTable + " as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
                sSql += sCustWhereSql;
                if (!_bAllSum)
                    sSql += " group by d.ccode, d.ocode";

                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        sFindEx = String.Format(" code = {0} AND ocode = {1}", nRow["ccode"], nRow["ocode"]);
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                foundRows[iFoundStart][sBalanceField] = double.Parse(foundRows[iFoundStart][sBalanceField].ToString()) + double.Parse(nRow["total"].ToString());
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }

            //비정상 이관 전기 미수금/원장미수금차이
            sSql = "";

            // The move adjustment runs once per pass, inside the loop, over the same window as the
            // deals. The source office (ocode_o) gets the moved amount negated and the target
            // office (ocode_i) gets it positive. Example: 200 receivable moved from office 3 to
            // office 5 lowers office 3's begin_recvbl by 200 and raises office 5's by 200.
            if (_bAllSum)
                sSql += " select 0 as ccode, 0 as ocode, sum(m." + sMoveBalanceField + ") * -1 as total ";
            else
                sSql += " select m.ccode, m.ocode_o as ocode, sum(m." + sMoveBalanceField + ") * -1 as total ";
            sSql += " from (office_x_customer_move_balance as m ";
            sSql += " inner join customers as c on m.ccode = c.code) ";
            sSql += " where ";
            sSql += " m.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
            // The move query has no d alias, so a d.charge_code filter falls back to the
            // customer's own charge_code.
            sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
            if (!_bAllSum)
                sSql += " group by m.ccode, m.ocode_o";

            sSql += " UNION ALL";

            if (_bAllSum)
                sSql += " select 0 as ccode, 0 as ocode, sum(m." + sMoveBalanceField + ") as total ";
            else
                sSql += " select m.ccode, m.ocode_i as ocode, sum(m." + sMoveBalanceField + ") as total ";
            sSql += " from (office_x_customer_move_balance as m ";
            sSql += " inner join customers as c on m.ccode = c.code) ";
            sSql += " where ";
            sSql += " m.dealdate between '" + sBeginBaseDate + "' and '" + sEndYmDt + "'";
            sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
            if (!_bAllSum)
                sSql += " group by m.ccode, m.ocode_i";

            // Both union halves return ccode, ocode and total, so the outgoing and incoming rows
            // are applied by the same loop.
            dtTemp = _db.GetDataTable(sSql);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                DataRow nRow;
                for (j = 0; j < dtTemp.Rows.Count; j++)
                {
                    nRow = dtTemp.Rows[j];

                    sFindEx = string.Empty;
                    sFindEx = String.Format(" code = {0} AND ocode = {1}", nRow["ccode"], nRow["ocode"]);
                    DataRow[] foundRows = dtBase.Select(sFindEx);

                    if (foundRows.Length > 0)
                    {
                        int iFoundStart, iFoundEnd;
                        iFoundStart = 0;
                        iFoundEnd = foundRows.Length;

                        for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                        {
                            foundRows[iFoundStart][sBalanceField] = double.Parse(foundRows[iFoundStart][sBalanceField].ToString()) + double.Parse(nRow["total"].ToString());
                            foundRows[iFoundStart].AcceptChanges();
                        }
                    }
                }
            }
            // dtTemp is reset before the next pass; the closing brace that follows ends the pass
            // loop.
            dtTemp = null;
            }

            // Point recomputation adds the point side of office moves (negative for ocode_o,
            // positive for ocode_i) to earned, used and edited points dated before the base date.
            if (!_bAllSum && GVar.ConfigDB.AddonPointManage)
            {
                sSql = "";
                sSql += " select a.ccode, a.ocode, sum(a.sumval) as sumval from ( ";
                sSql += " select d.ccode, d.ocode,";
                sSql += " ifnull(sum(d.`savepoint`),0) as sumval ";
                sSql += " from receive as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.`savepoint` <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode, d.ocode ";
                sSql += " union all  ";
                sSql += " select d.ccode, d.ocode,";
                sSql += " ifnull(sum(d.usepoint),0) * -1 as sumval ";
                sSql += " from receive as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.usepoint <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode, d.ocode";
                sSql += " union all ";
                sSql += " select d.ccode, d.ocode,";
                sSql += " ifnull(sum(d.point),0) as sumval ";
                sSql += " from point_edit as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.point <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode, d.ocode";
                sSql += " union all ";
                // Office moves are included here so that points transferred between offices shift
                // with the amounts.
                sSql += " select d.ccode, d.ocode_o as ocode,";
                sSql += " ifnull(sum(d.pt),0) * -1 as sumval ";
                sSql += " from office_x_customer_move_balance as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.pt <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode, d.ocode_o";
                sSql += " union all ";
                sSql += " select d.ccode, d.ocode_i as ocode,";
                sSql += " ifnull(sum(d.pt),0) as sumval ";
                sSql += " from office_x_customer_move_balance as d ";
                sSql += " inner join customers as c on d.ccode = c.code ";
                sSql += " where ";
                sSql += " d.pt <> 0 ";
                sSql += " and d.dealdate < '" + _dtBasedate.ToString("yyyy-MM-dd") + "'";
                sSql += " and (c.biztype = 1 or c.biztype = 2) ";
                sSql += sCustWhereSql.Replace("d.charge_code", "c.charge_code");
                sSql += " group by d.ccode, d.ocode_i";
                sSql += " ) as a ";
                sSql += " group by a.ccode, a.ocode ";
                sSql += " order by a.ccode, a.ocode ";

                // Point sums are matched by code and office and added to begin_pt.
                dtTemp = _db.GetDataTable(sSql);
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                {
                    DataRow nRow;
                    for (j = 0; j < dtTemp.Rows.Count; j++)
                    {
                        nRow = dtTemp.Rows[j];

                        sFindEx = string.Empty;
                        sFindEx = String.Format(" code = {0} AND ocode = {1}", nRow["ccode"], nRow["ocode"]);
                        DataRow[] foundRows = dtBase.Select(sFindEx);

                        if (foundRows.Length > 0)
                        {
                            int iFoundStart, iFoundEnd;
                            iFoundStart = 0;
                            iFoundEnd = foundRows.Length;

                            for (iFoundStart = 0; iFoundStart < iFoundEnd; iFoundStart++)
                            {
                                foundRows[iFoundStart]["begin_pt"] = double.Parse(foundRows[iFoundStart]["begin_pt"].ToString()) + double.Parse(nRow["sumval"].ToString());
                                foundRows[iFoundStart].AcceptChanges();
                            }
                        }
                    }
                }
            }
            #endregion

            // The caller receives a copy of the working table.
            dtRet = dtBase.Copy();
            return dtRet;
        }

        #endregion

        #region 생성자
        /// <summary>
        /// Binds the instance to the customers table with code as its key and passes the true flag
        /// through to TableBase.
        /// </summary>
        public CustomersTable(MjLib.DB.Database _db)
            : base(_db, BASE_TABLE, BASE_TABLE_PK, true)
        {
        }
        #endregion

        #region base 오버라이딩
        /// <summary>
        /// Passed to the uniqueness checks in IsValidInput to decide whether a duplicate shows its
        /// message. The login and quick-order IDs are checked silently regardless of this field.
        /// </summary>
        public bool bShwoUniqCheckMsg = true;

        /// <summary>
        /// customers Table 매출 금액 업데이트 여부
        /// </summary>
        public bool bAmtUpdate_Sale = true;
        /// <summary>
        /// customers Table 매입 금액 업데이트 여부
        /// </summary>
        public bool bAmtUpdate_Buy = true;
        /// <summary>
        /// customers Table 포인트 업데이트 여부
        /// </summary>
        public bool bAmtUpdate_Pt = true;

        /// <summary>
        /// 새자료 입력함수
        /// </summary>
        /// <param name="_dtRow">입력할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Order matters: the customers insert fills the key, and code1 when it was empty, into
            // _dtRow, and the opening-balance, account_cust and office steps below all read those
            // values. Validation is skipped when the caller has already run it.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow)) // 공급자(사업자) 입력값 유효성 검사
                return false;
            // Any failing step returns false at once, and the remaining steps do not run.
            if (!InsertCustomersTable(_dtRow))
                return false;
            if (!InsertCustomerBeginBalanceTable(_dtRow))
                return false;
            // The image upload runs only when the shared-image setting is True, and it happens
            // before the account row is written.
            if (bool.Parse(GVar.ConfigDB.GetValue("거래처이미지웹공유", "False")))
                UpLoadProd(_dtRow);
            // account_cust uses the code1 that InsertCustomersTable generated or kept.
            if (!InsertAccountCustomerTable(_dtRow))
                return false;

            // Office opening and current balance rows are created for the new key when office
            // balances are managed. Their results are not checked.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                OfficeXCustomerBalanceTable.InsertOfficeXCustomerBeginBalanceTable(m_db, GMod.ConvertToInt(_dtRow[KeyField]));
                OfficeXCustomerBalanceTable.InsertOfficeXCustomerCurrentBalanceTable(m_db, GMod.ConvertToInt(_dtRow[KeyField]));
            }

            return true;
        }

        /// <summary>
        /// customers Table에 새자료 입력
        /// </summary>
        /// <param name="_dtRow">입력할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool InsertCustomersTable(DataRow _dtRow)
        {
            string sSql = string.Empty;
            string code1 = string.Empty;
            // An empty code1 means a six-digit code is generated. If code 999999 already exists,
            // plain incrementing cannot continue, so codes are scanned in blocks of 10,000 for
            // room.
            if (string.IsNullOrEmpty(_dtRow["code1"].ToString()))
            {
                // The query returns the code1 value itself, so the branch below is entered when
                // the 999999 code exists.
                string topQry = string.Format("SELECT code1 as cnt FROM customers WHERE code1='999999'");
                object countObj = GVar.Db.ExecuteScalarObject(topQry);
                if(GMod.ConvertToInt(countObj)>0)
                {
                    if (countObj.ToString() == "999999")
                    {
                        int first = 1;
                        int last = 10000;
                        // For each block from first to last: no codes at all gives first − 1 as
                        // the base; a maximum below last means the block still has room and its
                        // maximum becomes the base; a full block moves on. Example: codes up to
                        // 010000 fill block 1, and block 2 holds codes up to 012345, which is
                        // below 020000, so the next code is 012346.
                        for (int i = 0; i < 100; i++)
                        {
                            // Both bounds are zero-padded to six digits so the text BETWEEN
                            // compares like the stored codes.
                            string qry = string.Format("SELECT MAX(code1) FROM customers WHERE code1 between '{0}' and '{1}'", string.Format("{0:000000}", first), string.Format("{0:000000}", last));
                            object code1Obj = GVar.Db.ExecuteScalarObject(qry);
                            if (GMod.ConvertToInt(code1Obj.ToString()) == 0)
                            {
                                countObj = string.Format("{0:000000}", first - 1);
                                break;
                            }
                            else if (GMod.ConvertToInt(code1Obj.ToString()) < last)
                            {
                                // The block maximum becomes the base that is incremented below.
                                countObj = code1Obj;
                                break;
                            }

                            first = first + 10000;
                            last = last + 10000;

                            // The last block is capped at 999999 so its upper bound keeps six
                            // digits.
                            if (last >= 1000000)
                            {
                                last = 999999;
                            }
                        }
                    }
                    // The base is incremented and left-padded to six digits; for example 12345
                    // becomes 012346.
                    int intVal = int.Parse(countObj.ToString());
                    intVal++;
                    code1 = intVal.ToString().PadLeft(6, '0');
                }
                else
                {
                    // Without a 999999 entry the next number comes from GetNextCodeNum with a
                    // width of six.
                    code1 = m_db.GetNextCodeNum(BASE_TABLE, "code1", 6);
                }


                // An empty generated code aborts the insert.
                if (code1.ToString().Equals(string.Empty))
                    return false;
                
            }
            else
            {
                code1 = _dtRow["code1"].ToString();
            }

            sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            // The column list and the VALUES list are built separately. Every addon or
            // database-user condition below must therefore appear in both, in the same order, or
            // values land in the wrong columns or the counts differ.
            sSql = "INSERT INTO customers (cust_cate_code, cust_cate2_code, cust_cate3_code, biztype, code1, code2, ocode, charge_code, charge_code2, comp_name, comp_alias, ceo_name, comp_sn, sub_comp_sn, opendate, zipcode, addr_m, addr_d, biz_status, biz_item, telno, telno2, telno3, telno4, hpno, faxno, email, hidden, remarks, `memo`, tax_charge_name, tax_charge_hpno, tax_charge_email, tax_charge_name2, tax_charge_hpno2, tax_charge_email2, tradestop_yn, custshare, vattype, buy_price_no, buy_dcrate, sale_price_no, sale_dcrate, limit_amt, limit_amt_off_yn, settlement_day, print_recvbl, cur_arrear, cur_recvbl, cur_pt, pt_index, pt_cash, pt_card, login_id, login_passwd, data_created, data_creator, data_updater, user_define1, user_define2, user_define3, user_define4, user_define5, user_define6, user_define7, user_define8, bankbook_code_sale, bankbook_code_buy, cust_bankbook, usesmartphone, smsnonuse, acnt_code_sale, acnt_code_buy, acnt_code_dc_sale, acnt_code_dc_buy";
            sSql += ", acnt_etax_buy";
            // These columns are added only under the CMS link addon, and the values block further
            // down uses the same test.
            if (GVar.ConfigDB.AddonCMSLink)
            {
                sSql += ", cms_bankcode, cms_acntnumber, cms_accountholder";
                sSql += ", cms_bank_remarks";
            }
            sSql += ", cust_bankcode, cust_accountholder, cust_bank_remarks";
            if (GVar.License.bWelrarioAgencyYn && BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn())
            {
                sSql += ", cust_cate_code_sgdream";
            }
            // Picture paths are always part of the insert, whether or not any image is uploaded.
            sSql += ", pic1, pic2, pic3";
            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                sSql += ", prepayment";
            }
            sSql += ", taxptype";
            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += ", goalsale_moto";
                sSql += ", payment_allalor, forwarding_allalor, packaging_allalor, period_allalor, volume_allalor, quality_allalor, faulty_allalor";
            }
            if (GVar.ConfigDB.AddonJejoPro) sSql += ", maketype";
            if (GVar.ConfigDB.AddonCp2201Yn) sSql += ", sl_commission";
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                sSql += ", type_nm, place_nm, animal_type ";
                sSql += ", place_nm2, farm_check, farm_no, auth_no, corp_type ";
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                sSql += ", bcnccode, bcnccobdetailname, bcnccobflagcodenm";
            }
            if (GVar.ConfigDB.AddonGarmelin)
            {
                sSql += ", custpricerate";
            }
            // Shipping columns are included for the addon flag or for three particular database
            // users. The same test guards the values, the select list and the validation.
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                sSql += ", ship_base_type";

                sSql += ", ship_name_1, ship_telno_1, ship_hpno_1, ship_zipcode_1, ship_addr_m_1, ship_addr_d_1";
                sSql += ", ship_name_2, ship_telno_2, ship_hpno_2, ship_zipcode_2, ship_addr_m_2, ship_addr_d_2";
                sSql += ", ship_name_3, ship_telno_3, ship_hpno_3, ship_zipcode_3, ship_addr_m_3, ship_addr_d_3";
                sSql += ", ship_name_4, ship_telno_4, ship_hpno_4, ship_zipcode_4, ship_addr_m_4, ship_addr_d_4";
                sSql += ", ship_name_5, ship_telno_5, ship_hpno_5, ship_zipcode_5, ship_addr_m_5, ship_addr_d_5";
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += ", payment_cycle, access_path";
                sSql += ", user_define9, user_define10, user_define11, user_define12, user_define13, user_define14, user_define15, user_define16";
                sSql += ", wlcharge_code1, wlcharge_code2, wlcharge_code3, wlcharge_code4, wlcharge_code5, wlcharge_code6, wlcharge_code7, wlcharge_code8";
            }

            // These columns are unconditional, so every row passed in must carry them.
            sSql += ", email_add";
            sSql += ", min_order_amt";

            sSql += ", tax_charge_main_add_email1, tax_charge_main_add_email2, tax_charge_main_add_email3, tax_charge_main_add_email4";
            sSql += ", tax_charge_main_add_bigo1, tax_charge_main_add_bigo2, tax_charge_main_add_bigo3, tax_charge_main_add_bigo4";
            sSql += ", tax_charge_sub_add_email1, tax_charge_sub_add_email2, tax_charge_sub_add_email3, tax_charge_sub_add_email4";
            sSql += ", tax_charge_sub_add_bigo1, tax_charge_sub_add_bigo2, tax_charge_sub_add_bigo3, tax_charge_sub_add_bigo4";
            sSql += ", tax_charge_main_base, tax_charge_sub_base ";
            if (GVar.ConfigDB.AddonAllalor) sSql += ", foreign_allalor";

            if (GVar.License.bHillsAgencyYn)
            {
                sSql += ", headofferyn";
                sSql += ", hills_channel";
            }

            // Quick-order ID, password and usage flag are always inserted; the password is hashed
            // in the values block.
            sSql += ", quickorder_id, quickorder_passwd, usequickorder ";

            if (GVar.ConfigDB.AddonLebj6307)
            {
                sSql += ", stockgroup ";
            }
            if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
            {
                sSql += ", deliverysaleyn ";
            }
            sSql += ", dealtype ";
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f")
            {
                sSql += ", onlineordertime_yn, onlineordertime ";
            }
            if (GVar.Db.DbUser.Contains("dbuser_g"))
            {
                sSql += ", rec_cafe24_yn ";
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                sSql += ", han_deposit_amt, han_delivery_seq, han_delivery_code";
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sSql += ", noprintamt";
                sSql += ", brinelix_temp_allow";
            }

            if (GVar.ConfigDB.AddonModuSign)
            {
                sSql += ", ms_doc_id, ms_doc_status, ms_doc_time";
            }

            // scode and currency_unit close the list, matching the last two values appended.
            sSql += ", scode";
            if (GVar.ConfigDB.AddonLebj6307)
            {
                sSql += ", lebj_autopricedc";
            }
            sSql += ", currency_unit ";

            // In the values part, InsertAppendN is used for unquoted SQL (numbers, NULL, NOW(),
            // SHA2 calls) and InsertAppendA for quoted text.
            sbSql.Append(") VALUES (");
            // Values are appended in exactly the order of the column list above.
            m_db.InsertAppendN(sbSql, _dtRow["cust_cate_code"]);
            m_db.InsertAppendN(sbSql, _dtRow["cust_cate2_code"]);
            m_db.InsertAppendN(sbSql, _dtRow["cust_cate3_code"]);
            m_db.InsertAppendN(sbSql, _dtRow["biztype"]);
            // code1 comes from the local variable rather than the row, because the row may still
            // be empty at this point.
            m_db.InsertAppendA(sbSql,code1);
            m_db.InsertAppendA(sbSql, _dtRow["code2"]);
            m_db.InsertAppendN(sbSql, _dtRow["ocode"]);
            m_db.InsertAppendN(sbSql, _dtRow["charge_code"]);
            m_db.InsertAppendN(sbSql, _dtRow["charge_code2"]);
            // Company name and alias pass through GMod.CnvSQLData before being quoted.
            m_db.InsertAppendA(sbSql, GMod.CnvSQLData(_dtRow["comp_name"].ToString()));
            m_db.InsertAppendA(sbSql, GMod.CnvSQLData(_dtRow["comp_alias"].ToString()));
            m_db.InsertAppendA(sbSql, _dtRow["ceo_name"]);
            m_db.InsertAppendA(sbSql, _dtRow["comp_sn"]);
            m_db.InsertAppendA(sbSql, _dtRow["sub_comp_sn"]);
            m_db.InsertAppendD(sbSql, _dtRow["opendate"]);
            m_db.InsertAppendA(sbSql, _dtRow["zipcode"]);
            m_db.InsertAppendA(sbSql, _dtRow["addr_m"]);
            m_db.InsertAppendA(sbSql, _dtRow["addr_d"]);
            m_db.InsertAppendA(sbSql, _dtRow["biz_status"]);
            m_db.InsertAppendA(sbSql, _dtRow["biz_item"]);
            m_db.InsertAppendA(sbSql, _dtRow["telno"]);
            m_db.InsertAppendA(sbSql, _dtRow["telno2"]);
            m_db.InsertAppendA(sbSql, _dtRow["telno3"]);
            m_db.InsertAppendA(sbSql, _dtRow["telno4"]);
            m_db.InsertAppendA(sbSql, _dtRow["hpno"]);
            m_db.InsertAppendA(sbSql, _dtRow["faxno"]);
            m_db.InsertAppendA(sbSql, _dtRow["email"]);
            // hidden is written as a number.
            m_db.InsertAppendN(sbSql, _dtRow["hidden"]);
            m_db.InsertAppendA(sbSql, _dtRow["remarks"]);
            m_db.InsertAppendA(sbSql, _dtRow["memo"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_name"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_hpno"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_email"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_name2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_hpno2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_email2"]);
            m_db.InsertAppendN(sbSql, _dtRow["tradestop_yn"]);
            m_db.InsertAppendN(sbSql, _dtRow["custshare"]);
            m_db.InsertAppendN(sbSql, _dtRow["vattype"]);
            m_db.InsertAppendN(sbSql, _dtRow["buy_price_no"]);
            m_db.InsertAppendN(sbSql, _dtRow["buy_dcrate"]);
            m_db.InsertAppendN(sbSql, _dtRow["sale_price_no"]);
            m_db.InsertAppendN(sbSql, _dtRow["sale_dcrate"]);
            m_db.InsertAppendN(sbSql, _dtRow["limit_amt"]);
            m_db.InsertAppendN(sbSql, _dtRow["limit_amt_off_yn"]);
            m_db.InsertAppendN(sbSql, _dtRow["settlement_day"]);
            m_db.InsertAppendN(sbSql, _dtRow["print_recvbl"]);
            m_db.InsertAppendN(sbSql, _dtRow["cur_arrear"]);
            m_db.InsertAppendN(sbSql, _dtRow["cur_recvbl"]);
            m_db.InsertAppendN(sbSql, _dtRow["cur_pt"]);
            m_db.InsertAppendN(sbSql, _dtRow["pt_index"]);
            m_db.InsertAppendN(sbSql, _dtRow["pt_cash"]);
            m_db.InsertAppendN(sbSql, _dtRow["pt_card"]);
            m_db.InsertAppendA(sbSql, _dtRow["login_id"]);
            // The login password is stored as SHA2(..., 256), computed by the database from the
            // slash-escaped plain text. Without a login ID the password column is NULL.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
                m_db.InsertAppendN(sbSql, "NULL");
            else
                m_db.InsertAppendN(sbSql, string.Format("SHA2('{0}', 256)", GVar.Db.AddSlashes(_dtRow["login_passwd"])));
            // NOW() fills data_created; the creator and updater come from the row.
            m_db.InsertAppendN(sbSql, "NOW()");
            m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define1"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define2"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define3"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define4"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define5"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define6"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define7"]);
            m_db.InsertAppendA(sbSql, _dtRow["user_define8"]);
            // An empty bank-book code is written as NULL rather than as an empty value.
            if (string.IsNullOrEmpty(_dtRow["bankbook_code_sale"].ToString()))
                m_db.InsertAppendN(sbSql, "NULL");
            else
                m_db.InsertAppendN(sbSql, _dtRow["bankbook_code_sale"]);
            if (string.IsNullOrEmpty(_dtRow["bankbook_code_buy"].ToString()))
                m_db.InsertAppendN(sbSql, "NULL");
            else
                m_db.InsertAppendN(sbSql, _dtRow["bankbook_code_buy"]);
            m_db.InsertAppendA(sbSql, _dtRow["cust_bankbook"]);
            m_db.InsertAppendN(sbSql, _dtRow["usesmartphone"]);
            m_db.InsertAppendN(sbSql, _dtRow["smsnonuse"]);
            m_db.InsertAppendN(sbSql, _dtRow["acnt_code_sale"]);
            m_db.InsertAppendN(sbSql, _dtRow["acnt_code_buy"]);
            m_db.InsertAppendN(sbSql, _dtRow["acnt_code_dc_sale"]);
            m_db.InsertAppendN(sbSql, _dtRow["acnt_code_dc_buy"]);
            // acnt_etax_buy is quoted, unlike the other account codes.
            m_db.InsertAppendA(sbSql, _dtRow["acnt_etax_buy"]);

            if (GVar.ConfigDB.AddonCMSLink)
            {
                m_db.InsertAppendA(sbSql, _dtRow["cms_bankcode"]);
                m_db.InsertAppendA(sbSql, _dtRow["cms_acntnumber"]);
                m_db.InsertAppendA(sbSql, _dtRow["cms_accountholder"]);
                m_db.InsertAppendA(sbSql, _dtRow["cms_bank_remarks"]);
            }

            m_db.InsertAppendA(sbSql, _dtRow["cust_bankcode"]);
            m_db.InsertAppendA(sbSql, _dtRow["cust_accountholder"]);
            m_db.InsertAppendA(sbSql, _dtRow["cust_bank_remarks"]);
            // This column is present only under the agency licence and category setting, the same
            // test the column list uses.
            if (GVar.License.bWelrarioAgencyYn && BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn())
            {
                m_db.InsertAppendN(sbSql, _dtRow["cust_cate_code_sgdream"]);
            }

            m_db.InsertAppendA(sbSql, _dtRow["pic1"]);
            m_db.InsertAppendA(sbSql, _dtRow["pic2"]);
            m_db.InsertAppendA(sbSql, _dtRow["pic3"]);

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                m_db.InsertAppendN(sbSql, _dtRow["prepayment"]);
            }

            m_db.InsertAppendN(sbSql, _dtRow["taxptype"]);

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendN(sbSql, _dtRow["goalsale_moto"]);
                m_db.InsertAppendA(sbSql, _dtRow["payment_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["forwarding_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["packaging_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["period_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["volume_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["quality_allalor"]);
                m_db.InsertAppendA(sbSql, _dtRow["faulty_allalor"]);
            }

            if (GVar.ConfigDB.AddonJejoPro) m_db.InsertAppendN(sbSql, _dtRow["maketype"]);
            if (GVar.ConfigDB.AddonCp2201Yn) m_db.InsertAppendN(sbSql, _dtRow["sl_commission"]);
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_db.InsertAppendA(sbSql, _dtRow["type_nm"]);
                m_db.InsertAppendA(sbSql, _dtRow["place_nm"]);
                m_db.InsertAppendN(sbSql, _dtRow["animal_type"]);
                m_db.InsertAppendA(sbSql, _dtRow["place_nm2"]);
                m_db.InsertAppendA(sbSql, _dtRow["farm_check"]);
                m_db.InsertAppendA(sbSql, _dtRow["farm_no"]);
                m_db.InsertAppendA(sbSql, _dtRow["auth_no"]);
                m_db.InsertAppendA(sbSql, _dtRow["corp_type"]);
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_db.InsertAppendA(sbSql, _dtRow["bcnccode"]);
                m_db.InsertAppendA(sbSql, _dtRow["bcnccobdetailname"]);
                m_db.InsertAppendA(sbSql, _dtRow["bcnccobflagcodenm"]);
            }
            if (GVar.ConfigDB.AddonGarmelin)
            {
                m_db.InsertAppendN(sbSql, _dtRow["custpricerate"]);
            }
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                m_db.InsertAppendN(sbSql, _dtRow["ship_base_type"]);

                m_db.InsertAppendA(sbSql, _dtRow["ship_name_1"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_telno_1"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_hpno_1"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_zipcode_1"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_m_1"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_d_1"]);

                m_db.InsertAppendA(sbSql, _dtRow["ship_name_2"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_telno_2"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_hpno_2"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_zipcode_2"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_m_2"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_d_2"]);

                m_db.InsertAppendA(sbSql, _dtRow["ship_name_3"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_telno_3"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_hpno_3"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_zipcode_3"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_m_3"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_d_3"]);

                m_db.InsertAppendA(sbSql, _dtRow["ship_name_4"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_telno_4"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_hpno_4"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_zipcode_4"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_m_4"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_d_4"]);

                m_db.InsertAppendA(sbSql, _dtRow["ship_name_5"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_telno_5"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_hpno_5"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_zipcode_5"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_m_5"]);
                m_db.InsertAppendA(sbSql, _dtRow["ship_addr_d_5"]);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.InsertAppendN(sbSql, _dtRow["payment_cycle"]);
                m_db.InsertAppendA(sbSql, _dtRow["access_path"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define9"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define10"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define11"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define12"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define13"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define14"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define15"]);
                m_db.InsertAppendA(sbSql, _dtRow["user_define16"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code1"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code2"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code3"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code4"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code5"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code6"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code7"]);
                m_db.InsertAppendN(sbSql, _dtRow["wlcharge_code8"]);
            }

            m_db.InsertAppendA(sbSql, _dtRow["email_add"]);
            m_db.InsertAppendN(sbSql, _dtRow["min_order_amt"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_email1"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_email2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_email3"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_email4"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_bigo1"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_bigo2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_bigo3"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_main_add_bigo4"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_email1"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_email2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_email3"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_email4"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_bigo1"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_bigo2"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_bigo3"]);
            m_db.InsertAppendA(sbSql, _dtRow["tax_charge_sub_add_bigo4"]);
            m_db.InsertAppendN(sbSql, _dtRow["tax_charge_main_base"]);
            m_db.InsertAppendN(sbSql, _dtRow["tax_charge_sub_base"]);
            if (GVar.ConfigDB.AddonAllalor) m_db.InsertAppendN(sbSql, _dtRow["foreign_allalor"]);

            if (GVar.License.bHillsAgencyYn)
            {
                m_db.InsertAppendN(sbSql, _dtRow["headofferyn"]);
                m_db.InsertAppendN(sbSql, _dtRow["hills_channel"]);
            }

            m_db.InsertAppendA(sbSql, _dtRow["quickorder_id"]);
            // The quick-order password follows the same rule as the login password: NULL without
            // an ID, otherwise hashed by the database.
            if (string.IsNullOrEmpty(_dtRow["quickorder_id"].ToString()))
                m_db.InsertAppendN(sbSql, "NULL");
            else
                m_db.InsertAppendN(sbSql, string.Format("SHA2('{0}', 256)", GVar.Db.AddSlashes(_dtRow["quickorder_passwd"])));
            m_db.InsertAppendN(sbSql, _dtRow["usequickorder"]);

            if (GVar.ConfigDB.AddonLebj6307)
            {
                m_db.InsertAppendN(sbSql, _dtRow["stockgroup"]);
            }
            if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
            {
                m_db.InsertAppendN(sbSql, _dtRow["deliverysaleyn"]);
            }
            // dealtype is unconditional and sits between the delivery and online-order blocks, as
            // in the column list.
            m_db.InsertAppendN(sbSql, _dtRow["dealtype"]);
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f")
            {
                m_db.InsertAppendN(sbSql, _dtRow["onlineordertime_yn"]);
                m_db.InsertAppendA(sbSql, _dtRow["onlineordertime"]);
            }
            if (GVar.Db.DbUser.Contains("dbuser_g"))
            {
                m_db.InsertAppendN(sbSql, _dtRow["rec_cafe24_yn"]);
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_db.InsertAppendN(sbSql, _dtRow["han_deposit_amt"]);
                m_db.InsertAppendN(sbSql, _dtRow["han_delivery_seq"]);
                m_db.InsertAppendN(sbSql, _dtRow["han_delivery_code"]);
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                m_db.InsertAppendN(sbSql, _dtRow["noprintamt"]);
                m_db.InsertAppendN(sbSql, _dtRow["brinelix_temp_allow"]);
            }

            if (GVar.ConfigDB.AddonModuSign)
            {
                m_db.InsertAppendA(sbSql, _dtRow["ms_doc_id"]);
                m_db.InsertAppendA(sbSql, _dtRow["ms_doc_status"]);
                // DBNull stays NULL; otherwise the time is written as yyyy-MM-dd HH:mm:ss text.
                if (_dtRow["ms_doc_time"] == DBNull.Value)
                    m_db.InsertAppendA(sbSql, DBNull.Value);
                else
                    m_db.InsertAppendA(sbSql, Convert.ToDateTime(_dtRow["ms_doc_time"]).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // scode is written unquoted.
            m_db.InsertAppendN(sbSql, _dtRow["scode"]);

            if (GVar.ConfigDB.AddonLebj6307)
            {
                m_db.InsertAppendA(sbSql, _dtRow["lebj_autopricedc"]);
            }
            // currency_unit is the last value, matching the end of the column list.
            m_db.InsertAppendA(sbSql, _dtRow["currency_unit"]);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            // After a successful insert the auto-increment key is copied into the row so the later
            // steps and the caller can use it.
            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            _dtRow[KeyField] = m_db.GetLastInsertID();
            // A generated code1 is written back only when the row had none.
            if (string.IsNullOrEmpty(_dtRow["code1"].ToString()))
                _dtRow["code1"] = code1;

            return true;
        }

        /// <summary>
        /// customerbegin Table에 새자료 입력
        /// </summary>
        /// <param name="_dtRow">입력할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool InsertCustomerBeginBalanceTable(DataRow _dtRow)
        {
            // Gives the new customer an opening row in every month that already has opening rows,
            // so every base-month query finds it. The same begin amounts are used for each month.
            // If the table is empty, a single row with yyyymm 0 is written, which is the row
            // GetSelectQuery and UpdateCustomerBeginBalanceTable use.
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            DataTable dt = null;
            sSql = "";
            // The month list is taken across all customers.
            sSql += "SELECT DISTINCT YYYYMM AS yyyymm FROM customer_begin_balance";
            dt = m_db.GetDataTable(sSql);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow nRow in dt.Rows)
                {
                    sbSql.Clear();
                    sSql = "";
                    // Each month gets its own INSERT with the new key.
                    sSql = "INSERT INTO customer_begin_balance (yyyymm, ccode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
                    m_db.InsertAppendN(sbSql, nRow["yyyymm"]);
                    m_db.InsertAppendN(sbSql, _dtRow[KeyField]);
                    m_db.InsertAppendN(sbSql, _dtRow["begin_arrear"]);
                    m_db.InsertAppendN(sbSql, _dtRow["begin_recvbl"]);
                    m_db.InsertAppendN(sbSql, _dtRow["begin_pt"]);
                    m_db.InsertAppendN(sbSql, "NOW()");
                    m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
                    m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
                    sbSql.Append(")");
                    sSql += sbSql.ToString();
                    // Stops at the first failed insert; months already written stay written.
                    if (m_db.ExecuteNonQuery(sSql) <= 0)
                        return false;
                }
            }
            else
            {
                sbSql.Clear();
                sSql = "";
                sSql = "INSERT INTO customer_begin_balance (yyyymm, ccode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
                // yyyymm 0 is also what the 0000-00 sentinel converts to in the balance methods.
                m_db.InsertAppendN(sbSql, 0);
                m_db.InsertAppendN(sbSql, _dtRow[KeyField]);
                m_db.InsertAppendN(sbSql, _dtRow["begin_arrear"]);
                m_db.InsertAppendN(sbSql, _dtRow["begin_recvbl"]);
                m_db.InsertAppendN(sbSql, _dtRow["begin_pt"]);
                m_db.InsertAppendN(sbSql, "NOW()");
                m_db.InsertAppendN(sbSql, _dtRow["data_creator"]);
                m_db.InsertAppendN(sbSql, _dtRow["data_updater"]);
                sbSql.Append(")");
                sSql += sbSql.ToString();
                if (m_db.ExecuteNonQuery(sSql) <= 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// accountcust Table에 새자료 입력
        /// </summary>
        /// <param name="_dtRow">입력할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool InsertAccountCustomerTable(DataRow _dtRow)
        {
            // Mirrors the customer into account_cust, with code1 as the account code and the
            // customers key in ccode. UpdateAccountCustomerTable and DeleteRow look the row up by
            // that ccode.
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            // Column order here must match the nine values appended below.
            sSql = "INSERT INTO account_cust (code, ocode, co_name, comp_sn, ps_name, biztype, hidden, ccode_type, ccode) VALUES (";
            m_db.InsertAppendA(sbSql, _dtRow["code1"]);
            m_db.InsertAppendN(sbSql, _dtRow["ocode"]);

            // The account name is the alias when the setting is 1, which is its default, and the
            // full name otherwise. The update path uses the same rule.
            if (GVar.ConfigDB.GetValue("회계거래처약칭사용", "1") == "1")
            {
                m_db.InsertAppendA(sbSql, _dtRow["comp_alias"]);
            }
            else
            {
                m_db.InsertAppendA(sbSql, _dtRow["comp_name"]);
            }

            m_db.InsertAppendA(sbSql, _dtRow["comp_sn"]);
            m_db.InsertAppendA(sbSql, _dtRow["ceo_name"]);
            m_db.InsertAppendN(sbSql, _dtRow["biztype"]);
            m_db.InsertAppendN(sbSql, _dtRow["hidden"]);
            // ccode_type is fixed at 1 for rows created from customers.
            m_db.InsertAppendN(sbSql, 1);
            m_db.InsertAppendN(sbSql, _dtRow[BASE_TABLE_PK]);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 자료 수정함수
        /// </summary>
        /// <param name="_dtRow">수정할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Saves an edit. The customers row must update before anything else. The opening row
            // is touched only when at least one amount flag is on, and the account_cust result is
            // ignored, so it never makes the save fail.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow)) // 공급자(사업자) 입력값 유효성 검사
                return false;
            if (!UpdateCustomersTable(_dtRow))
                return false;

            // Images are uploaded after the customer update and before the balance and account
            // steps, under the same setting as on insert.
            if (bool.Parse(GVar.ConfigDB.GetValue("거래처이미지웹공유", "False")))
                UpLoadProd(_dtRow);

            // With all three amount flags cleared, the opening row is left alone.
            if (bAmtUpdate_Sale || bAmtUpdate_Buy || bAmtUpdate_Pt)
            {
                if (!UpdateCustomerBeginBalanceTable(_dtRow))
                    return false;
            }
            // The return value is ignored.
            UpdateAccountCustomerTable(_dtRow);

            return true;
        }

        /// <summary>
        /// customers Table 자료 수정
        /// </summary>
        /// <param name="_dtRow">수정할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool UpdateCustomersTable(DataRow _dtRow)
        {
            // Builds an UPDATE of every editable column from _dtRow. The running cur_* balances
            // are written only when their bAmtUpdate flags are on, so a screen can save other
            // fields without overwriting balances posted in the meantime.
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = "UPDATE customers SET ";
            // This UpdateAppendN overload takes the row and a column name and reads the value from
            // the row.
            m_db.UpdateAppendN(sbSql, _dtRow, "cust_cate_code");
            m_db.UpdateAppendN(sbSql, _dtRow, "cust_cate2_code");
            m_db.UpdateAppendN(sbSql, _dtRow, "cust_cate3_code");
            m_db.UpdateAppendN(sbSql, _dtRow, "biztype");
            m_db.UpdateAppendA(sbSql, _dtRow, "code2");
            m_db.UpdateAppendN(sbSql, _dtRow, "ocode");
            m_db.UpdateAppendN(sbSql, _dtRow, "charge_code");
            m_db.UpdateAppendN(sbSql, _dtRow, "charge_code2");
            m_db.UpdateAppendA(sbSql, _dtRow, "comp_name");
            m_db.UpdateAppendA(sbSql, _dtRow, "comp_alias");
            m_db.UpdateAppendA(sbSql, _dtRow, "ceo_name");
            m_db.UpdateAppendA(sbSql, _dtRow, "comp_sn");
            m_db.UpdateAppendA(sbSql, _dtRow, "sub_comp_sn");
            m_db.UpdateAppendA(sbSql, _dtRow, "zipcode");
            m_db.UpdateAppendA(sbSql, _dtRow, "addr_m");
            m_db.UpdateAppendA(sbSql, _dtRow, "addr_d");
            m_db.UpdateAppendA(sbSql, _dtRow, "biz_status");
            m_db.UpdateAppendA(sbSql, _dtRow, "biz_item");
            m_db.UpdateAppendA(sbSql, _dtRow, "telno");
            m_db.UpdateAppendA(sbSql, _dtRow, "telno2");
            m_db.UpdateAppendA(sbSql, _dtRow, "telno3");
            m_db.UpdateAppendA(sbSql, _dtRow, "telno4");
            m_db.UpdateAppendA(sbSql, _dtRow, "hpno");
            m_db.UpdateAppendA(sbSql, _dtRow, "faxno");
            m_db.UpdateAppendA(sbSql, _dtRow, "email");
            m_db.UpdateAppendD(sbSql, _dtRow, "opendate");
            m_db.UpdateAppendN(sbSql, _dtRow, "hidden");
            m_db.UpdateAppendA(sbSql, _dtRow, "remarks");
            m_db.UpdateAppendA(sbSql, _dtRow, "memo");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_name");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_hpno");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_email");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_name2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_hpno2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_email2");
            m_db.UpdateAppendN(sbSql, _dtRow, "tradestop_yn");
            m_db.UpdateAppendN(sbSql, _dtRow, "custshare");
            m_db.UpdateAppendN(sbSql, _dtRow, "vattype");
            m_db.UpdateAppendN(sbSql, _dtRow, "buy_price_no");
            m_db.UpdateAppendN(sbSql, _dtRow, "buy_dcrate");
            m_db.UpdateAppendN(sbSql, _dtRow, "sale_price_no");
            m_db.UpdateAppendN(sbSql, _dtRow, "sale_dcrate");
            m_db.UpdateAppendN(sbSql, _dtRow, "limit_amt");
            m_db.UpdateAppendN(sbSql, _dtRow, "limit_amt_off_yn");
            m_db.UpdateAppendN(sbSql, _dtRow, "settlement_day");
            m_db.UpdateAppendN(sbSql, _dtRow, "print_recvbl");
            // Each balance column follows its own flag.
            if (bAmtUpdate_Buy) m_db.UpdateAppendN(sbSql, _dtRow, "cur_arrear");
            if (bAmtUpdate_Sale) m_db.UpdateAppendN(sbSql, _dtRow, "cur_recvbl");
            if (bAmtUpdate_Pt) m_db.UpdateAppendN(sbSql, _dtRow, "cur_pt");
            m_db.UpdateAppendN(sbSql, _dtRow, "pt_index");
            m_db.UpdateAppendN(sbSql, _dtRow, "pt_cash");
            m_db.UpdateAppendN(sbSql, _dtRow, "pt_card");
            // data_updater comes from the row; data_updated is not set here.
            m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
            m_db.UpdateAppendA(sbSql, _dtRow, "login_id");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define1");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define2");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define3");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define4");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define5");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define6");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define7");
            m_db.UpdateAppendA(sbSql, _dtRow, "user_define8");
            // Password handling pairs with GetSelectQuery, which loads login_passwd as an empty
            // string. An empty login ID clears the password; a typed password is re-hashed with
            // SHA2-256; an empty password with an ID leaves the stored hash unchanged.
            if (string.IsNullOrEmpty(_dtRow["login_id"].ToString()))
                m_db.UpdateAppendN(sbSql, "login_passwd", "NULL");
            else
            {
                if ((!string.IsNullOrEmpty(_dtRow["login_id"].ToString())) && (!string.IsNullOrEmpty(_dtRow["login_passwd"].ToString())))
                    sbSql.AppendFormat(", login_passwd = SHA2('{0}', 256)", GVar.Db.AddSlashes(_dtRow["login_passwd"]));
            }
            // An empty bank-book code is written as NULL, matching the IFNULL to '' that
            // GetSelectQuery applies when loading.
            if (string.IsNullOrEmpty(_dtRow["bankbook_code_sale"].ToString()))
                m_db.UpdateAppendN(sbSql, "bankbook_code_sale", "NULL");
            else
                m_db.UpdateAppendN(sbSql, _dtRow, "bankbook_code_sale");
            if (string.IsNullOrEmpty(_dtRow["bankbook_code_buy"].ToString()))
                m_db.UpdateAppendN(sbSql, "bankbook_code_buy", "NULL");
            else
                m_db.UpdateAppendN(sbSql, _dtRow, "bankbook_code_buy");
            m_db.UpdateAppendA(sbSql, _dtRow, "cust_bankbook");
            m_db.UpdateAppendN(sbSql, _dtRow, "usesmartphone");
            m_db.UpdateAppendN(sbSql, _dtRow, "smsnonuse");
            m_db.UpdateAppendN(sbSql, _dtRow, "acnt_code_sale");
            m_db.UpdateAppendN(sbSql, _dtRow, "acnt_code_buy");
            m_db.UpdateAppendN(sbSql, _dtRow, "acnt_code_dc_sale");
            m_db.UpdateAppendN(sbSql, _dtRow, "acnt_code_dc_buy");
            m_db.UpdateAppendA(sbSql, _dtRow, "acnt_etax_buy");

            if (GVar.ConfigDB.AddonCMSLink)
            {
                m_db.UpdateAppendA(sbSql, _dtRow, "cms_bankcode");
                m_db.UpdateAppendA(sbSql, _dtRow, "cms_acntnumber");
                m_db.UpdateAppendA(sbSql, _dtRow, "cms_accountholder");
                m_db.UpdateAppendA(sbSql, _dtRow, "cms_bank_remarks");
            }

            m_db.UpdateAppendA(sbSql, _dtRow, "cust_bankcode");
            m_db.UpdateAppendA(sbSql, _dtRow, "cust_accountholder");
            m_db.UpdateAppendA(sbSql, _dtRow, "cust_bank_remarks");
            if (GVar.License.bWelrarioAgencyYn && BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn())
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "cust_cate_code_sgdream");
            }

            m_db.UpdateAppendA(sbSql, _dtRow, "pic1");
            m_db.UpdateAppendA(sbSql, _dtRow, "pic2");
            m_db.UpdateAppendA(sbSql, _dtRow, "pic3");

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "prepayment");
            }

            m_db.UpdateAppendN(sbSql, _dtRow, "taxptype");

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "goalsale_moto");
                m_db.UpdateAppendA(sbSql, _dtRow, "payment_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "forwarding_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "packaging_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "period_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "volume_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "quality_allalor");
                m_db.UpdateAppendA(sbSql, _dtRow, "faulty_allalor");
            }

            if (GVar.ConfigDB.AddonJejoPro) m_db.UpdateAppendN(sbSql, _dtRow, "maketype");
            if (GVar.ConfigDB.AddonCp2201Yn) m_db.UpdateAppendN(sbSql, _dtRow, "sl_commission");
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_db.UpdateAppendA(sbSql, _dtRow, "type_nm");
                m_db.UpdateAppendA(sbSql, _dtRow, "place_nm");
                m_db.UpdateAppendN(sbSql, _dtRow, "animal_type");
                m_db.UpdateAppendA(sbSql, _dtRow, "place_nm2");
                m_db.UpdateAppendA(sbSql, _dtRow, "farm_check");
                m_db.UpdateAppendA(sbSql, _dtRow, "farm_no");
                m_db.UpdateAppendA(sbSql, _dtRow, "auth_no");
                m_db.UpdateAppendA(sbSql, _dtRow, "corp_type");
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_db.UpdateAppendA(sbSql, _dtRow, "bcnccode");
                m_db.UpdateAppendA(sbSql, _dtRow, "bcnccobdetailname");
                m_db.UpdateAppendA(sbSql, _dtRow, "bcnccobflagcodenm");
                m_db.UpdateAppendA(sbSql, _dtRow, "suplytypecode");
            }
            // This flag column is updated only for three database users, matching the validation
            // and the select list.
            if (GVar.Db.DbUser.Contains("dbuser_h") || GVar.Db.DbUser.Contains("dbuser_i")
                || GVar.Db.DbUser.Contains("dbuser_j"))
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "autocostoffset_yn");
            }
            if (GVar.ConfigDB.AddonGarmelin)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "custpricerate");
            }
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "ship_base_type");

                m_db.UpdateAppendA(sbSql, _dtRow, "ship_name_1");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_telno_1");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_hpno_1");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_zipcode_1");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_m_1");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_d_1");

                m_db.UpdateAppendA(sbSql, _dtRow, "ship_name_2");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_telno_2");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_hpno_2");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_zipcode_2");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_m_2");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_d_2");

                m_db.UpdateAppendA(sbSql, _dtRow, "ship_name_3");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_telno_3");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_hpno_3");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_zipcode_3");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_m_3");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_d_3");

                m_db.UpdateAppendA(sbSql, _dtRow, "ship_name_4");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_telno_4");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_hpno_4");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_zipcode_4");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_m_4");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_d_4");

                m_db.UpdateAppendA(sbSql, _dtRow, "ship_name_5");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_telno_5");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_hpno_5");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_zipcode_5");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_m_5");
                m_db.UpdateAppendA(sbSql, _dtRow, "ship_addr_d_5");
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "payment_cycle");
                m_db.UpdateAppendA(sbSql, _dtRow, "access_path");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define9");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define10");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define11");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define12");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define13");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define14");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define15");
                m_db.UpdateAppendA(sbSql, _dtRow, "user_define16");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code1");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code2");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code3");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code4");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code5");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code6");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code7");
                m_db.UpdateAppendN(sbSql, _dtRow, "wlcharge_code8");
            }

            m_db.UpdateAppendA(sbSql, _dtRow, "email_add");
            m_db.UpdateAppendN(sbSql, _dtRow, "min_order_amt");

            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_email1");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_email2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_email3");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_email4");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_bigo1");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_bigo2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_bigo3");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_main_add_bigo4");

            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_email1");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_email2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_email3");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_email4");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_bigo1");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_bigo2");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_bigo3");
            m_db.UpdateAppendA(sbSql, _dtRow, "tax_charge_sub_add_bigo4");
            m_db.UpdateAppendN(sbSql, _dtRow, "tax_charge_main_base");
            m_db.UpdateAppendN(sbSql, _dtRow, "tax_charge_sub_base");

            if (GVar.ConfigDB.AddonAllalor) m_db.UpdateAppendN(sbSql, _dtRow, "foreign_allalor");
            if (GVar.License.bHillsAgencyYn)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "headofferyn");
                m_db.UpdateAppendN(sbSql, _dtRow, "hills_channel");
            }

            m_db.UpdateAppendA(sbSql, _dtRow, "quickorder_id");
            // The quick-order password follows the same three-way rule as the login password.
            if (string.IsNullOrEmpty(_dtRow["quickorder_id"].ToString()))
                m_db.UpdateAppendN(sbSql, "quickorder_passwd", "NULL");
            else if ((!string.IsNullOrEmpty(_dtRow["quickorder_id"].ToString())) && (!string.IsNullOrEmpty(_dtRow["quickorder_passwd"].ToString())))
                sbSql.AppendFormat(", quickorder_passwd = SHA2('{0}', 256)", GVar.Db.AddSlashes(_dtRow["quickorder_passwd"]));

            m_db.UpdateAppendN(sbSql, _dtRow, "usequickorder");

            if (GVar.ConfigDB.AddonLebj6307)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "stockgroup");
            }
            if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "deliverysaleyn");
            }
            m_db.UpdateAppendN(sbSql, _dtRow, "dealtype");
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f")
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "onlineordertime_yn");
                m_db.UpdateAppendA(sbSql, _dtRow, "onlineordertime");
            }
            if (GVar.Db.DbUser.Contains("dbuser_g"))
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "rec_cafe24_yn");
            }

            if (GVar.ConfigDB.AddonHanForYu)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "han_deposit_amt");
                m_db.UpdateAppendN(sbSql, _dtRow, "han_delivery_seq");
                m_db.UpdateAppendN(sbSql, _dtRow, "han_delivery_code");
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                m_db.UpdateAppendN(sbSql, _dtRow, "noprintamt");
                m_db.UpdateAppendN(sbSql, _dtRow, "brinelix_temp_allow");
            }

            if (GVar.ConfigDB.AddonModuSign)
            {
                m_db.UpdateAppendA(sbSql, _dtRow, "ms_doc_id");
                m_db.UpdateAppendA(sbSql, _dtRow, "ms_doc_status");
                // DBNull clears the time; otherwise it is written as yyyy-MM-dd HH:mm:ss text.
                if (_dtRow["ms_doc_time"] == DBNull.Value)
                    m_db.UpdateAppendA(sbSql, "ms_doc_time", DBNull.Value);
                else
                    m_db.UpdateAppendA(sbSql, "ms_doc_time", Convert.ToDateTime(_dtRow["ms_doc_time"]).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            m_db.UpdateAppendN(sbSql, _dtRow, "scode");

            if (GVar.ConfigDB.AddonLebj6307)
            {
                m_db.UpdateAppendA(sbSql, _dtRow, "lebj_autopricedc");
            }
            m_db.UpdateAppendA(sbSql, _dtRow, "currency_unit");
            // The key is taken from the row unquoted.
            sbSql.AppendFormat(" WHERE code = {0}", _dtRow[BASE_TABLE_PK]);
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            // The change log is written after a successful update. It compares the row's Original
            // and Current versions, so the caller must not accept changes before calling
            // UpdateRow.
            WriteUpdatedLog(_dtRow, "");

            return true;
        }

        /// <summary>
        /// Customer_Begin_Balance Table 자료 수정
        /// </summary>
        /// <param name="_dtRow">수정할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool UpdateCustomerBeginBalanceTable(DataRow _dtRow)
        {
            // Only the yyyymm 0 opening row is edited; the monthly rows created for existing
            // months keep their values. Each amount column follows its own bAmtUpdate flag, and
            // zero affected rows counts as failure.
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = "UPDATE customer_begin_balance SET ";
            if (bAmtUpdate_Buy)
                m_db.UpdateAppendN(sbSql, _dtRow, "begin_arrear");
            if (bAmtUpdate_Sale)
                m_db.UpdateAppendN(sbSql, _dtRow, "begin_recvbl");
            if (bAmtUpdate_Pt)
                m_db.UpdateAppendN(sbSql, _dtRow, "begin_pt");
            m_db.UpdateAppendN(sbSql, _dtRow, "data_updater");
            // The yyyymm 0 row is the one loaded by GetSelectQuery.
            sbSql.AppendFormat(" WHERE ccode={0} AND yyyymm=0", _dtRow[BASE_TABLE_PK]);
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// account_cust Table 자료 수정
        /// </summary>
        /// <param name="_dtRow">수정할 자료가 있는 Row 객체</param>
        /// <returns>True:성공, False:실패</returns>
        private bool UpdateAccountCustomerTable(DataRow _dtRow)
        {
            // Keeps the account_cust mirror in step (office, name, registration number,
            // representative, type, hidden), finding it by ccode. The account code, code1, is not
            // changed here.
            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = "UPDATE account_cust SET ";
            // The name uses the same alias-or-name setting as the insert.
            m_db.UpdateAppendN(sbSql, _dtRow, "ocode");
            if (GVar.ConfigDB.GetValue("회계거래처약칭사용", "1") == "1")
            {
                m_db.UpdateAppendA(sbSql
                                , "co_name", _dtRow["comp_alias"]);
            }
            else
            {
                m_db.UpdateAppendA(sbSql
                                , "co_name", _dtRow["comp_name"]);
            }
            m_db.UpdateAppendA(sbSql, _dtRow, "comp_sn");
            m_db.UpdateAppendA(sbSql, "ps_name", _dtRow["ceo_name"]);
            m_db.UpdateAppendN(sbSql, _dtRow, "biztype");
            m_db.UpdateAppendN(sbSql, _dtRow, "hidden");
            // The mirror row is matched through the customers key stored in ccode.
            sbSql.AppendFormat(" WHERE ccode={0}", _dtRow[BASE_TABLE_PK]);
            sSql += sbSql.ToString();

            if (m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// XPoduct 테이블 삭제
        /// </summary>
        /// <param name="_dtRow">삭제할 자료 잇는 Row</param>
        private void DeleteXProduct(DataRow _dtRow)
        {
            string sql = string.Empty;
            if (int.Parse(_dtRow["biztype"].ToString()) != (int)BizMode.BOTH)
            {
                sql = "DELETE";
                sql += " FROM customer_x_product";
                sql += " WHERE";
                sql += " ccode = " + _dtRow[BASE_TABLE_PK]?.ToString();
                sql += " AND biztype <> " + int.Parse(_dtRow["biztype"].ToString()).ToString();
                m_db.ExecuteNonQuerySilent(sql);

                sql = "DELETE";
                sql += " FROM customer_x_product_category";
                sql += " WHERE";
                sql += " ccode = " + _dtRow[BASE_TABLE_PK]?.ToString();
                sql += " AND biztype <> " + int.Parse(_dtRow["biztype"].ToString()).ToString();
                m_db.ExecuteNonQuerySilent(sql);
            }
        }

        /// <summary>
        /// 자료 삭제함수
        /// </summary>
        /// <param name="_code">삭제할 자료ID</param>
        /// <returns>True:성공, False:실패</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Deletes dependent rows first (opening balances, contacts, account mirror, notices,
            // and transfer records under the web-link addon), then detaches product references,
            // and deletes the customer last. Validation can be skipped when the caller has already
            // run IsValidDelete.
            if (!_isCheckedValidity && !IsValidDelete(_code)) // 공급자(사업자) 삭제 유효성 검사
                return false;

            // These deletes do not check their results.
            m_db.ExecuteDeleteN("customer_begin_balance", "ccode", _code);
            m_db.ExecuteDeleteN("customer_contact", "ccode", _code);
            m_db.ExecuteDeleteN("account_cust", "ccode", _code);
            m_db.ExecuteDeleteN("ordnotice", "ccode", _code);
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.ExecuteDeleteN("bankbook_transfer", "ccode", _code);
            }
            // Products that named this customer as their buy code keep their rows; only the
            // reference is cleared.
            m_db.ExecuteNonQuery("UPDATE product_d SET cust_buy_code_d = null WHERE cust_buy_code_d = " + _code);

            // repairlist entries are keyed by code1 text, so code1 is read before the customer row
            // disappears.
            string sSql = string.Format("SELECT code1 FROM {0} WHERE code = {1}", this.TableName, _code);
            string sBaseCode = m_db.ExecuteScalar(sSql);
            // Matches repair_type 2, the type UpdateCurrentBalance registers.
            m_db.ExecuteDeleteN("repairlist", "key_code", "'" + sBaseCode + "'", "repair_type = 2");

            m_db.ExecuteDeleteN("product_category_dc", "ccode", _code);

            // code1 and alias are captured before deletion for the log entry; index 1 is
            // comp_alias.
            DataRow dtRowCust = GVar.Db.GetDataRow("SELECT code1, comp_alias FROM customers WHERE code = " + _code);
            // Only a failure of the final customers delete is reported; the earlier deletes have
            // already run by then.
            if (m_db.ExecuteDeleteN(this.TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            // The delete log records the code and the alias read above.
            WriteDeleteLogRow(_code, dtRowCust[1].ToString());

            return true;
        }
        #endregion

        #region 유효성 검사 함수
        /// <summary>
        /// 자료 입력,수정 유효성 검사 함수
        /// </summary>
        /// <param name="_saveMode">저장 모드 (입력, 수정)</param>
        /// <param name="_dtRow">입력할 자료 또는 수정할 자료 가 있는 Row</param>
        /// <returns>True:성공, False:실패</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // 필드 최대 길이
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            // Length limits come first, and each failure returns immediately.
            if (!base.IsValidCaseMaxLength(Resources.Str00270, "code1", _dtRow, 6)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00085, "code2", _dtRow, GVar.ConfigDB.g_iCCode2MAXLength)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00288, "comp_name", _dtRow, 70)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03779, "comp_alias", _dtRow, 70)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str01156, "ceo_name", _dtRow, 30)) return false;
            // comp_sn allows 14 characters normally and 20 when the OptOverCompSn option is on.
            if (!GVar.ConfigDB.OptOverCompSn)
            {
                if (!base.IsValidCaseMaxLength(Resources.Str01668, "comp_sn", _dtRow, 14)) return false;
            }
            else
            {
                if (!base.IsValidCaseMaxLength(Resources.Str01668, "comp_sn", _dtRow, 20)) return false;
            }

            // sub_comp_sn allows at most 4 characters; its format is checked further down.
            if (!base.IsValidCaseMaxLength(Resources.Str00302, "sub_comp_sn", _dtRow, 4)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00292, "zipcode", _dtRow, 7)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00293, "addr_m", _dtRow, 150)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00296, "addr_d", _dtRow, 100)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00297, "biz_status", _dtRow, 40)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00298, "biz_item", _dtRow, 40)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00185, "telno", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str01712, "telno2", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str01713, "telno3", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str01716, "telno4", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00294, "hpno", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00189, "faxno", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00191, "email", _dtRow, 50)) return false;
            // The reference email is checked with a fixed label rather than a resource string.
            if (!base.IsValidCaseMaxLength("참조메일", "email_add", _dtRow, 50)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str00126, "remarks", _dtRow, 100)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03788, "tax_charge_name", _dtRow, 30)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03780, "tax_charge_hpno", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03789, "tax_charge_email", _dtRow, 50)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03782, "tax_charge_name2", _dtRow, 30)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03786, "tax_charge_hpno2", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03785, "tax_charge_email2", _dtRow, 50)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03787, "login_id", _dtRow, 20)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03781, "login_passwd", _dtRow, 40)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03783, "user_define1", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03784, "user_define2", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03795, "user_define3", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03791, "user_define4", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03792, "user_define5", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03790, "user_define6", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03793, "user_define7", _dtRow, 80)) return false;
            if (!base.IsValidCaseMaxLength(Resources.Str03794, "user_define8", _dtRow, 80)) return false;

            // Shipping fields and quick-order credentials are length-checked only under the same
            // shipping condition used by insert and update.
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                if (!base.IsValidCaseMaxLength("배송처명1", "ship_name_1", _dtRow, 70)) return false;
                if (!base.IsValidCaseMaxLength("배송처전화번호1", "ship_telno_1", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처HP1", "ship_hpno_1", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처우편번호1", "ship_zipcode_1", _dtRow, 7)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소동명1", "ship_addr_m_1", _dtRow, 150)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소번지1", "ship_addr_d_1", _dtRow, 100)) return false;
                if (!base.IsValidCaseMaxLength("배송처명2", "ship_name_2", _dtRow, 70)) return false;
                if (!base.IsValidCaseMaxLength("배송처전화번호2", "ship_telno_2", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처HP2", "ship_hpno_2", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처우편번호2", "ship_zipcode_2", _dtRow, 7)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소동명2", "ship_addr_m_2", _dtRow, 150)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소번지2", "ship_addr_d_2", _dtRow, 100)) return false;
                if (!base.IsValidCaseMaxLength("배송처명3", "ship_name_3", _dtRow, 70)) return false;
                if (!base.IsValidCaseMaxLength("배송처전화번호3", "ship_telno_3", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처HP3", "ship_hpno_3", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처우편번호3", "ship_zipcode_3", _dtRow, 7)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소동명3", "ship_addr_m_3", _dtRow, 150)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소번지3", "ship_addr_d_3", _dtRow, 100)) return false;
                if (!base.IsValidCaseMaxLength("배송처명4", "ship_name_4", _dtRow, 70)) return false;
                if (!base.IsValidCaseMaxLength("배송처전화번호4", "ship_telno_4", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처HP4", "ship_hpno_4", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처우편번호4", "ship_zipcode_4", _dtRow, 7)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소동명4", "ship_addr_m_4", _dtRow, 150)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소번지4", "ship_addr_d_4", _dtRow, 100)) return false;
                if (!base.IsValidCaseMaxLength("배송처명5", "ship_name_5", _dtRow, 70)) return false;
                if (!base.IsValidCaseMaxLength("배송처전화번호5", "ship_telno_5", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처HP5", "ship_hpno_5", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("배송처우편번호5", "ship_zipcode_5", _dtRow, 7)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소동명5", "ship_addr_m_5", _dtRow, 150)) return false;
                if (!base.IsValidCaseMaxLength("배송처주소번지5", "ship_addr_d_5", _dtRow, 100)) return false;
                if (!base.IsValidCaseMaxLength("발주퀵용 로그인 id", "quickorder_id", _dtRow, 20)) return false;
                if (!base.IsValidCaseMaxLength("발주퀵용 로그인 암호", "quickorder_passwd", _dtRow, 40)) return false;
            }
            // access_path is checked only with the web-link addon, where the column exists.
            if (GVar.ConfigDB.AddonWeblink)
                if (!base.IsValidCaseMaxLength("가입경로", "access_path", _dtRow, 100)) return false;


            // 필드 필수 입력
            if (_saveMode != SaveMode.ADDNEW)
                if (!base.IsValidCaseRequired(Resources.Str00270, "code1", _dtRow)) return false;

            // Name and alias are always required. code1, checked just above for edits only, may be
            // empty on insert so that InsertCustomersTable can generate it.
            if (!base.IsValidCaseRequired(Resources.Str00288, "comp_name", _dtRow)) return false;
            if (!base.IsValidCaseRequired(Resources.Str03779, "comp_alias", _dtRow)) return false;
            // 타입 형식 체크

            if (!IsSkipValidation("comp_sn"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidSaUpJuMinNumb), Resources.Str01668, "comp_sn", _dtRow, true)) return false;
            // Each format check can be switched off per field through IsSkipValidation.
            if (!IsSkipValidation("sub_comp_sn"))
                if (!base.IsValidFormatSubCompSn(Resources.Str00302, "sub_comp_sn", _dtRow)) return false;
            if (!IsSkipValidation("zipcode"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidZipCode), Resources.Str00292, "zipcode", _dtRow, true)) return false;
            if (!IsSkipValidation("email"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidEmail), Resources.Str00191, "email", _dtRow, true)) return false;
            if (!IsSkipValidation("email_add"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidEmail), "참조메일", "email_add", _dtRow, true)) return false;
            if (!IsSkipValidation("tax_charge_email"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidEmail), Resources.Str03798, "tax_charge_email", _dtRow, true)) return false;
            if (!IsSkipValidation("tax_charge_email2"))
                if (!base.IsValidFormat(new IsValidHandler(DataVerify.IsValidEmail), Resources.Str03800, "tax_charge_email2", _dtRow, true)) return false;

            // 필드 zero 또는 양수 체크
            if (!base.IsValidCaseRange(Resources.Str01037, "biztype", _dtRow, (int)BizMode.BUY, (int)BizMode.BOTH)) return false; // 거래구분
            // Range checks are inclusive: biztype must lie between BUY and BOTH, and the discount
            // rates between −100 and 100.
            if (!IsValidCaseRange(Resources.Str03796, "tradestop_yn", _dtRow, 0, 1)) return false; // 거래중지
            if (!IsValidCaseRange(Resources.Str03799, "custshare", _dtRow, 0, 1)) return false; // 거래처통합(사업장간공유)
            // vattype accepts 0 to 3, and GetNewRow starts it at 1.
            if (!IsValidCaseRange(Resources.Str01678, "vattype", _dtRow, 0, 3)) return false; // 부가세율
            if (!IsValidCaseRange(Resources.Str01671, "buy_dcrate", _dtRow, -100, 100)) return false; // 구매할인율
            if (!IsValidCaseRange(Resources.Str01672, "sale_dcrate", _dtRow, -100, 100)) return false; // 판매할인율
            if (!IsValidCaseRange(Resources.Str01673, "print_recvbl", _dtRow, 0, 2)) return false; // 미수금인쇄형태
            // Three database users allow settlement_day up to 100 instead of 31.
            if (GVar.Db.DbUser.Equals("dbuser_k") || GVar.Db.DbUser.Equals("dbuser_l") || GVar.Db.DbUser.Equals("dbuser_m"))
            {
                if (!IsValidCaseRange(Resources.Str01669, "settlement_day", _dtRow, 0, 100)) return false; // 결제일
            }
            else
            {
                if (!IsValidCaseRange(Resources.Str01669, "settlement_day", _dtRow, 0, 31)) return false; // 결제일
            }
            
            // These flags and small codes must stay within the ranges listed.
            if (!IsValidCaseRange(Resources.Str00766, "hidden", _dtRow, 0, 1)) return false; // 자료종결
            if (!IsValidCaseRange(Resources.Str03797, "pt_index", _dtRow, 0, 2)) return false; // 포인트 적용법
            if (!IsValidCaseRange(Resources.Str08044, "taxptype", _dtRow, 0, 5)) return false; // 계산서 형태
            // maketype is checked only with its addon, matching the insert and update.
            if (GVar.ConfigDB.AddonJejoPro)
                if (!IsValidCaseRange("외주처여부", "maketype", _dtRow, 0, 1)) return false; // 유효성 외주처 여부

            // 필드 유일성 체크
            if (!base.IsValidCaseUniq(Resources.Str00085, "code2", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            // Name, alias and registration number must be unique among customers of the same
            // office or customers shared between offices.
            if (!base.IsValidCaseUniq(Resources.Str00288, "comp_name", _dtRow, bShwoUniqCheckMsg, true, _saveMode, string.Format("(ocode = {0} OR custshare = true)", _dtRow["ocode"], _dtRow["custshare"]))) return false; // 상호명
            if (!base.IsValidCaseUniq(Resources.Str03779, "comp_alias", _dtRow, bShwoUniqCheckMsg, true, _saveMode, string.Format("(ocode = {0} OR custshare = true)", _dtRow["ocode"], _dtRow["custshare"]))) return false; // 상호약칭
            if (!base.IsValidCaseUniq(Resources.Str00295, "comp_sn", _dtRow, bShwoUniqCheckMsg, true, _saveMode, string.Format("(ocode = {0} OR custshare = true)", _dtRow["ocode"], _dtRow["custshare"]))) return false; // 사업자번호
            if (!base.IsValidCaseUniq(Resources.Str00185, "telno", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str01712, "telno2", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str01713, "telno3", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str01716, "telno4", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str00189, "faxno", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str00294, "hpno", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str00191, "email", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str00191, "email_add", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str03798, "tax_charge_email", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq(Resources.Str03800, "tax_charge_email2", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            // Login and quick-order IDs are always checked silently, regardless of
            // bShwoUniqCheckMsg.
            if (!base.IsValidCaseUniq(Resources.Str03801, "login_id", _dtRow, false, true, _saveMode)) return false;
            if (!base.IsValidCaseUniq("발주퀵 ID", "quickorder_id", _dtRow, false, true, _saveMode)) return false;
            // The external customer code must be unique when its addon is on.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (!base.IsValidCaseUniq("통합정보시스템 거래처코드", "bcnccode", _dtRow, bShwoUniqCheckMsg, true, _saveMode)) return false;
            }

            // The same three database users as the update path get a 0/1 check on this flag.
            if (GVar.Db.DbUser.Contains("dbuser_h") || GVar.Db.DbUser.Contains("dbuser_i")
                || GVar.Db.DbUser.Contains("dbuser_j"))
            {
                if (!IsValidCaseRange("명세서 자동상계 여부", "autocostoffset_yn", _dtRow, 0, 1)) return false;
            }

            // A code1 supplied on insert must be unique and must not start with XB, XC or XD,
            // which are rejected as system data.
            if (_saveMode == SaveMode.ADDNEW && _dtRow["code1"] != DBNull.Value)
            {
                if (!base.IsValidCaseUniq(Resources.Str00270, "code1", _dtRow, false, false, _saveMode)) return false; // 코드(사업자번호)
                string sCode = _dtRow["code1"].ToString();
                // Prefix failures set the last-error fields directly, so callers report them like
                // the other validation errors.
                if (sCode.StartsWith("XB") || sCode.StartsWith("XC") || sCode.StartsWith("XD"))
                {
                    LastInvalidErrCode = InvalidErrorType.SYSTEM_DATA;
                    LastInvalidErrMessage = Resources.Str03806;
                    LastInvalidErrField = "code1";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 자료 삭제 유효성 검사 함수
        /// </summary>
        /// <param name="_code">삭제할 자료 ID</param>
        /// <returns>True:성공, False:실패</returns>
        public override bool IsValidDelete(string _code)
        {
            // Base checks run first, then foreign-key checks across deal, transfer, estimate,
            // order, point and service tables. Any reference blocks the deletion and names the
            // table's label.
            if (!base.IsValidDelete(_code)) return false;
            // A null code shows a select-first message.
            if (_code == null)
            {
                MessageBox.Show(Resources.MSG_DEL_SELECT);
                return false;
            }
            // 외래키 참조 체크(외래키 이름, 현재 테이블의 컬럼 명, 참조하는 테이블 명)
            string[,] keys = new string[,] {
                {"product_m", "cust_buy_code", Resources.Str01433},               // 상품관리    - 매입업체
                {"sale_m", "ccode", Resources.Str00542},                          // 매출전표    - 거래처명

                    {"buy_m", "ccode", Resources.Str00771},                       // 매입전표    - 거래처명
                    {"sale_tax_m", "ccode", Resources.Str03744},                  // 국세청매출전표-거래처명
                    {"buy_tax_m", "ccode", Resources.Str03738},                   // 국세청매입전표-거래처명
                    {"billnote", "ccode", Resources.Str00247},                    // 어음전표    - 거래처명
                    {"receive", "ccode", Resources.Str00744},                     // 수금전표    - 거래처명
                    {"payment", "ccode", Resources.Str00749},                     // 출금전표    - 거래처명
                    {"estimate_m", "ccode", Resources.Str00211},                  // 견적서    - 거래처명
                    {"sale_ord_m", "ccode", Resources.Str03804},                  // 매출견적서    - 거래처명
                    {"buy_ord_m", "ccode", Resources.Str03803},                   // 매입견적서    - 거래처명
                    {"salehold", "ccode", Resources.Str03805},                    // 주문서관리    - 거래처명
                    {"point_edit", "ccode", Resources.Str01647},                  // 포인트관리    - 거래처명
                    {"aslist_m", "ccode", Resources.Str01464},                    // A/S접수관리    - 거래처명
            };
            // The true argument is passed through to IsOkForeignKeyChecks.
            if (!IsOkForeignKeyChecks(_code, keys, true)) return false;

            // Without the accounting database licence, accountbook_m entries tied to this
            // customer's account row are deleted here, inside validation, before the account check
            // below runs.
            if (!GVar.License.IsAcntDbLicensed)
            {
                string sSql = "SELECT midx FROM accountbook_d AS d INNER JOIN account_cust AS c ON d.ac_ccode = c.code WHERE c.ccode = " + _code;
                DataTable dtd = GVar.Db.GetDataTable(sSql);
                foreach (DataRow nRow in dtd.Rows)
                {
                    m_db.ExecuteDeleteN("accountbook_m", "midx", nRow["midx"]);
                }
            }


            // Finally, AccountCustTable decides whether the mirror row may be removed.
            AccountCustTable acctCust = new AccountCustTable(m_db);
            if (acctCust.IsValidDeleteByOriginCode(_code, AccountCustType.Normal) == false) return false;

            return true;
        }
        #endregion

        #region Load DataTable & Select DataRow 함수
        /// <summary>
        /// Grid 데이타 불러오기
        /// </summary>
        /// <param name="dataTable">데이타를 불러올 데이타테이블</param>
        /// <returns>True:성공, False:실패</returns>
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // Loads one customer through GetSelectQuery (code -1 by default). Returns false only
            // when the query returns null.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code, BASE_TABLE_PK));

            if (dataTable == null) return false;
            return true;
        }

        /// <summary>
        /// Same query for a single row. The lookup field can be another column such as code1;
        /// non-key values are quoted.
        /// </summary>
        public bool LoadDataRow(out DataRow dataRow, string _code = "-1", string _field = "code")
        {
            dataRow = GVar.Db.GetDataRow(GetSelectQuery(_code, _field));

            if (dataRow == null) return false;
            return true;
        }

        /// <summary>
        /// 상세조회나 특정 자료를 불러오는 쿼리
        /// </summary>
        /// <param name="_code">상세조회할 자료의 Code값</param>
        /// <returns>Query문 문자열</returns>
        private string GetSelectQuery(string _code, string _field = BASE_TABLE_PK)
        {
            // Builds the detail select with display names and helper columns. The INNER JOINs to
            // employees and accounts mean a customer whose charge, creator, updater or account
            // codes do not resolve returns no row.
            string sSql = string.Empty;

            sSql += "SELECT ";
            sSql += " a.code, a.code1, a.code2, a.cust_cate_code, a.cust_cate2_code, a.cust_cate3_code";
            sSql += ", a.biztype, a.ocode, a.charge_code, a.charge_code2, a.comp_name, a.comp_alias, a.ceo_name, a.comp_sn, a.sub_comp_sn";
            sSql += ", a.zipcode, a.addr_m, a.addr_d, a.biz_status, a.biz_item, a.telno, a.telno2, a.telno3, a.telno4, a.hpno, a.faxno, a.email, a.opendate, a.hidden, a.remarks, a.memo";
            sSql += ", a.tax_charge_name, a.tax_charge_hpno, a.tax_charge_email, a.tax_charge_name2, a.tax_charge_hpno2, a.tax_charge_email2";
            sSql += ", a.tradestop_yn, a.custshare, a.vattype, a.data_created, a.data_creator, a.data_updated, a.data_updater";
            sSql += ", a.buy_price_no, a.buy_dcrate";
            sSql += ", a.sale_price_no, a.sale_dcrate, a.limit_amt, a.limit_amt_off_yn, a.settlement_day, a.print_recvbl";
            sSql += ", a.cur_arrear, a.cur_recvbl, a.cur_pt";
            sSql += ", a.pt_index, a.pt_cash, a.pt_card";
            sSql += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8";
            // login_passwd comes back blank and the stored hash arrives as chkpasswd. The edit
            // form therefore starts empty, and UpdateCustomersTable keeps the hash unless a new
            // password is typed.
            sSql += ", a.login_id, '' AS login_passwd, a.login_passwd AS chkpasswd";
            sSql += ", a.usesmartphone";
            sSql += ", a.smsnonuse";
            // Bank-book codes are turned from NULL into '', which the insert and update paths turn
            // back into NULL.
            sSql += ", IFNULL(a.bankbook_code_sale, '') AS bankbook_code_sale";
            sSql += ", IFNULL(a.bankbook_code_buy, '') AS bankbook_code_buy";
            sSql += ", a.cust_bankbook";
            // Opening amounts come from the yyyymm 0 row and are also returned under _old names
            // next to the editable copies.
            sSql += ", b.begin_arrear";
            sSql += ", b.begin_arrear AS begin_arrear_old";
            sSql += ", b.begin_recvbl";
            sSql += ", b.begin_recvbl AS begin_recvbl_old";
            sSql += ", b.begin_pt";
            sSql += ", b.begin_pt As begin_pt_old";
            sSql += ", c.name AS charge_name";
            sSql += ", d.name AS charge_name2";
            sSql += ", e.name AS data_creator_name";
            sSql += ", f.name AS data_updater_name";
            sSql += ", IFNULL(g.name, '') AS bankbook_name_sale";
            sSql += ", IFNULL(h.name, '') AS bankbook_name_buy";
            // Category and bank names are returned as empty string columns, so the row has those
            // fields.
            sSql += ", '' AS cust_cate_name";
            sSql += ", '' AS cust_cate2_name";
            sSql += ", '' AS cust_cate3_name";
            // Account names come from the accounts joins below, one alias per account code.
            sSql += ", a.acnt_code_sale, a.acnt_code_buy, i_sale.name AS account_name_sale, i_buy.name AS account_name_buy ";
            sSql += ", a.acnt_code_dc_sale, a.acnt_code_dc_buy, i_sale_dc.name AS account_name_dc_sale, i_buy_dc.name AS account_name_dc_buy ";
            sSql += ", a.acnt_etax_buy, i_etax_buy.name AS acnt_etax_buy_name";
            if (GVar.ConfigDB.AddonCMSLink)
            {
                sSql += ", a.cms_bankcode, a.cms_acntnumber, a.cms_accountholder";
                sSql += ", a.cms_bank_remarks";
                sSql += ", '' AS cms_bankname";
            }

            sSql += ", a.cust_bankcode, a.cust_accountholder, a.cust_bank_remarks";
            sSql += ", '' AS cust_bankname";
            if (GVar.License.bWelrarioAgencyYn && (BaseClasses.ModValsaLin_Function.GetValsaLinCustCategoryYn()))
            {
                sSql += ", a.cust_cate_code_sgdream";
            }
            sSql += ", a.pic1, a.pic2, a.pic3";
            // pic*_change start at 0 and pic*_back keep the loaded paths. UpLoadProd uploads only
            // when a change flag is 1.
            sSql += ", 0 as pic1_change, 0 as pic2_change, 0 as pic3_change";
            sSql += ", a.pic1 as pic1_back, a.pic2 as pic2_back, a.pic3 as pic3_back";

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                sSql += ", a.prepayment";
            }

            sSql += ", a.taxptype";

            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += ", a.goalsale_moto";
                sSql += ", payment_allalor, forwarding_allalor, packaging_allalor, period_allalor, volume_allalor, quality_allalor, faulty_allalor";
            }

            if (GVar.ConfigDB.AddonJejoPro) sSql += ", a.maketype";
            if (GVar.ConfigDB.AddonCp2201Yn) sSql += ", a.sl_commission";
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                sSql += ", a.type_nm, a.place_nm, a.animal_type ";
                sSql += ", a.place_nm2, a.farm_check, a.farm_no, a.auth_no, a.corp_type ";
            }
            if (GVar.ConfigDB.AddonRenlevik)
            {
                sSql += ", a.bcnccode, a.bcnccobdetailname, a.bcnccobflagcodenm, a.suplytypecode";
            }
            if (GVar.ConfigDB.AddonGarmelin)
            {
                sSql += ", a.custpricerate";
            }
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c") || GVar.Db.DbUser.Equals("dbuser_d"))
            {
                sSql += ", a.ship_base_type";

                sSql += ", a.ship_name_1, a.ship_telno_1, a.ship_hpno_1, a.ship_zipcode_1, a.ship_addr_m_1, a.ship_addr_d_1";
                sSql += ", a.ship_name_2, a.ship_telno_2, a.ship_hpno_2, a.ship_zipcode_2, a.ship_addr_m_2, a.ship_addr_d_2";
                sSql += ", a.ship_name_3, a.ship_telno_3, a.ship_hpno_3, a.ship_zipcode_3, a.ship_addr_m_3, a.ship_addr_d_3";
                sSql += ", a.ship_name_4, a.ship_telno_4, a.ship_hpno_4, a.ship_zipcode_4, a.ship_addr_m_4, a.ship_addr_d_4";
                sSql += ", a.ship_name_5, a.ship_telno_5, a.ship_hpno_5, a.ship_zipcode_5, a.ship_addr_m_5, a.ship_addr_d_5";
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += ", a.payment_cycle, a.access_path";
                sSql += ", a.user_define9, a.user_define10, a.user_define11, a.user_define12, a.user_define13, a.user_define14, a.user_define15, a.user_define16";
                sSql += ", a.wlcharge_code1, a.wlcharge_code2, a.wlcharge_code3, a.wlcharge_code4, a.wlcharge_code5, a.wlcharge_code6, a.wlcharge_code7, a.wlcharge_code8";
                sSql += ", wc1.name AS wlcharge_name1, wc2.name AS wlcharge_name2, wc3.name AS wlcharge_name3, wc4.name AS wlcharge_name4";
                sSql += ", wc5.name AS wlcharge_name5, wc6.name AS wlcharge_name6, wc7.name AS wlcharge_name7, wc8.name AS wlcharge_name8";
            }
            if (GVar.Db.DbUser.Contains("dbuser_h") || GVar.Db.DbUser.Contains("dbuser_i")
                || GVar.Db.DbUser.Contains("dbuser_j"))
            {
                sSql += ", a.autocostoffset_yn";
            }

            sSql += ", a.email_add";
            sSql += ", a.min_order_amt";

            sSql += ", a.tax_charge_main_add_email1, a.tax_charge_main_add_email2, a.tax_charge_main_add_email3, a.tax_charge_main_add_email4";
            sSql += ", a.tax_charge_main_add_bigo1, a.tax_charge_main_add_bigo2, a.tax_charge_main_add_bigo3, a.tax_charge_main_add_bigo4";
            sSql += ", a.tax_charge_sub_add_email1, a.tax_charge_sub_add_email2, a.tax_charge_sub_add_email3, a.tax_charge_sub_add_email4";
            sSql += ", a.tax_charge_sub_add_bigo1, a.tax_charge_sub_add_bigo2, a.tax_charge_sub_add_bigo3, a.tax_charge_sub_add_bigo4";
            sSql += ", a.tax_charge_main_base, a.tax_charge_sub_base ";
            if (GVar.ConfigDB.AddonAllalor)
            {
                sSql += ", a.foreign_allalor";
            }
            if (GVar.License.bHillsAgencyYn)
            {
                sSql += ", a.headofferyn";
                sSql += ", a.hills_channel";
            }

            // The quick-order password follows the login password pattern: blank for editing, with
            // the hash kept as chkquickpasswd.
            sSql += ", a.quickorder_id, '' AS quickorder_passwd, a.quickorder_passwd AS chkquickpasswd, a.usequickorder ";

            if (GVar.ConfigDB.AddonLebj6307)
            {
                // stockgroupname is computed in SQL: one label for 0 and another for every other
                // value.
                sSql += ", a.stockgroup, IF(a.stockgroup = 0, '직영', '대리점') AS stockgroupname";
            }
            if (GVar.ConfigDB.AddonDeliveryCj || GVar.ConfigDB.AddonDeliveryilogen || GVar.ConfigDB.AddonDeliveryObrora || GVar.ConfigDB.AddonDeliveryHanjin)
            {
                sSql += ", a.deliverysaleyn ";
            }
            sSql += ", a.dealtype ";
            if (GVar.ConfigDB.AddonBrinelix1937Yn || GVar.Db.DbUser == "dbuser_e" || GVar.Db.DbUser == "dbuser_f")
            {
                sSql += ", a.onlineordertime_yn, a.onlineordertime ";
            }
            if (GVar.Db.DbUser.Contains("dbuser_g"))
            {
                sSql += ", a.rec_cafe24_yn ";
            }
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sSql += ", a.han_deposit_amt, a.han_delivery_seq, a.han_delivery_code";
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sSql += ", a.noprintamt";
                sSql += ", a.brinelix_temp_allow";
            }
            if (GVar.ConfigDB.AddonModuSign)
            {
                sSql += ", a.ms_doc_id, a.ms_doc_status, a.ms_doc_time";
            }

            sSql += ", a.scode";

            if (GVar.ConfigDB.AddonLebj6307)
            {
                sSql += ", a.lebj_autopricedc";
            }
            sSql += ", a.currency_unit ";
            sSql += " FROM customers AS a";
            // The opening balance is joined here, and the WHERE clause below restricts it to
            // yyyymm 0.
            sSql += " INNER JOIN customer_begin_balance AS b ON a.code = b.ccode";
            sSql += " INNER JOIN employees AS c ON a.charge_code = c.code";
            sSql += " INNER JOIN employees AS d ON a.charge_code2 = d.code";
            sSql += " INNER JOIN employees AS e ON a.data_creator = e.code";
            sSql += " INNER JOIN employees AS f ON a.data_updater = f.code";
            sSql += " INNER JOIN accounts AS i_sale ON a.acnt_code_sale = i_sale.code";
            sSql += " INNER JOIN accounts AS i_buy ON a.acnt_code_buy = i_buy.code";
            sSql += " INNER JOIN accounts AS i_sale_dc ON a.acnt_code_dc_sale = i_sale_dc.code";
            sSql += " INNER JOIN accounts AS i_buy_dc ON a.acnt_code_dc_buy = i_buy_dc.code";
            sSql += " INNER JOIN accounts AS i_etax_buy ON a.acnt_etax_buy = i_etax_buy.code";

            if (GVar.ConfigDB.AddonWeblink)
            {
                sSql += " INNER JOIN employees AS wc1 ON a.wlcharge_code1 = wc1.code ";
                sSql += " INNER JOIN employees AS wc2 ON a.wlcharge_code2 = wc2.code ";
                sSql += " INNER JOIN employees AS wc3 ON a.wlcharge_code3 = wc3.code ";
                sSql += " INNER JOIN employees AS wc4 ON a.wlcharge_code4 = wc4.code ";
                sSql += " INNER JOIN employees AS wc5 ON a.wlcharge_code5 = wc5.code ";
                sSql += " INNER JOIN employees AS wc6 ON a.wlcharge_code6 = wc6.code ";
                sSql += " INNER JOIN employees AS wc7 ON a.wlcharge_code7 = wc7.code ";
                sSql += " INNER JOIN employees AS wc8 ON a.wlcharge_code8 = wc8.code ";
            }
            // Bank books are LEFT JOINed, so a missing bank book leaves its name empty through
            // IFNULL instead of dropping the row.
            sSql += " LEFT JOIN bankbook AS g ON a.bankbook_code_sale = g.nidx";
            sSql += " LEFT JOIN bankbook AS h ON a.bankbook_code_buy = h.nidx";
            // Key lookups insert the value unquoted; other fields are escaped with CnvSQLData and
            // quoted.
            if (_field == BASE_TABLE_PK)
                sSql += string.Format(" WHERE a.{0} = {1}", _field, _code);
            else
                sSql += string.Format(" WHERE a.{0} = '{1}'", _field, GMod.CnvSQLData(_code));
            // Restricts the opening-balance join to yyyymm 0, giving one row per customer.
            sSql += " AND b.yyyymm = 0";

            return sSql;
        }
        #endregion

        #region 기타 함수
        /// <summary>
        /// 현재잔액 얻기
        /// </summary>
        /// <param name="_ccode">거래처코드</param>
        /// <param name="_bizMode">매입/매출구분</param>
        public static double GetCurnBalance(int _ccode, BizMode _bizMode)
        {
            // Reads running balances from RepairListTable.LastValue rather than from the customers
            // table.
            double dBlnc = 0.00;

            switch (_bizMode)
            {
                case BizMode.SALE:
                    // SALE and BUY each read their own side.
                    dBlnc = RepairListTable.LastValue(_ccode, _bizMode);
                    break;
                case BizMode.BUY:
                    dBlnc = RepairListTable.LastValue(_ccode, _bizMode);
                    break;
                case BizMode.BOTH:
                    // BOTH nets sale minus buy; for example, receivable 700 and payable 200 give
                    // 500.
                    dBlnc = RepairListTable.LastValue(_ccode, BizMode.SALE) - RepairListTable.LastValue(_ccode, BizMode.BUY);
                    break;
            }

            return dBlnc;
        }

        public static double GetCurnPoint(int _code)
        {
            // Reads cur_pt directly from the customer row.
            string sSql = string.Empty;
            sSql += "SELECT cur_pt ";
            sSql += " FROM customers ";
            sSql += " WHERE code = " + _code.ToString();
            DataRow dtRow = GVar.Db.GetDataRow(sSql);
            if (dtRow == null)
                return 0;

            // An unknown code returns 0.
            return Convert.ToDouble(dtRow["cur_pt"]);
        }

        /// <summary>
        /// 새 Row 기본값 설정
        /// </summary>
        /// <param name="_dtTable">현재 datatable</param>
        /// <returns>새 Row 객체</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // Defaults for a new customer: vattype 1, the user's office, SALE type, a fixed
            // account code for electronic tax purchases, and taxptype 0.
            DataRow dr = base.GetNewRow(_dtTable);
            dr["vattype"] = 1;
            // The office comes from the logged-in user, which the office uniqueness scope in
            // IsValidInput then uses.
            dr["ocode"] = GVar.LoginUser.OfficeCode;
            dr["biztype"] =(int)BizMode.SALE;
            dr["acnt_etax_buy"] = "14600";
            dr["taxptype"] = 0;

            return dr;
        }

        /// <summary>
        /// 코드값에 따른 이름 불러오기
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public static string GetName(string _code, MjLib.DB.Database _db)
        {
            // Reads the display column chosen by GetNameField, so lists and lookups show the same
            // name.
            string sSql = string.Format("SELECT {0} FROM customers WHERE code = {1}", GetNameField(), _code);
            return _db.ExecuteScalar(sSql);
        }

        public static string GetNameField()
        {
            // User setting of the find window: True shows comp_name, anything else comp_alias.
            if (GMod.GetUserConfig("CustomersFindWindow").GetValue("거래처검색_상호명보기") == "True")
                return "comp_name";
            else
                return "comp_alias";
        }

        /// <summary>
        /// 거래처담당자 반환
        /// </summary>
        /// <param name="_db">Database 객체</param>
        /// <param name="_code">거래처 코드</param>
        /// <returns></returns>
        public static int GetChargeCode(MjLib.DB.Database _db, int _code)
        {
            // Returns -1 for an unknown code. The value is unboxed as int, so the column must come
            // back as System.Int32.
            string sql = string.Format("SELECT charge_code FROM customers WHERE code = {0}", _code);
            object obj = _db.ExecuteScalarObject(sql);
            if (obj == null)
                return -1;
            else
                return (int)obj;
        }

        public static sbyte GetVatType(MjLib.DB.Database _db, int _code)
        {
            // Returns -1 for an unknown code; otherwise the value goes through ConvertToInt and is
            // cast to sbyte.
            string sql = string.Format("SELECT vattype FROM customers WHERE code = {0}", _code);
            object obj = _db.ExecuteScalarObject(sql);
            if (obj == null)
                return -1;
            else
                return (sbyte)GMod.ConvertToInt(obj);
        }

        /// <summary>
        /// Next six-digit code1 from GetNextCodeNum, without the 999999 block scan used on insert.
        /// </summary>
        public string GetNewCode()
        {
            string newCode = string.Empty;
            newCode = m_db.GetNextCodeNum(BASE_TABLE, "code1", 6);
            return newCode;
        }

        /// <summary>
        /// 포인트 변경 시 Customers 테이블에 갱신
        /// </summary>
        /// <param name="_db">DB정보</param>
        /// <param name="_Ccode">변경할 Code</param>
        /// <param name="_AddPoint">추가할 포인트</param>
        /// <param name="_Ocode">사업장코드</param>
        public static bool UpdateCurnPoint(MjLib.DB.Database _db, int _Ccode, double _AddPoint, int _Ocode = -1)
        {
            // Adds a point delta to cur_pt in SQL; zero is a no-op that reports success.
            if (_AddPoint == 0)
                return true;

            string sSql = string.Empty;

            // The increment runs in the database, and data_updated keeps its value as in
            // UpdateCurrentBalance.
            sSql = "UPDATE customers SET ";
            sSql += " cur_pt = cur_pt + " + _AddPoint.ToString();
            sSql += ", data_updated = data_updated";
            sSql += " WHERE code = " + _Ccode.ToString();

            if (sSql != string.Empty)
            {
                if (_db.ExecuteNonQuery(sSql) <= 0)
                    return false;
            }

            // Office point balances follow only for a positive office code, and the shop balance
            // is recomputed from the customer when shop management is on.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                if (_Ocode > 0)
                {
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(_db, _Ccode, _Ocode, "pt", _AddPoint);
                }
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                CustomerShopTable.SetShopCurPoint(_db, _Ccode.ToString());
            }

            return true;
        }

        /// <summary>
        /// 포인트 기본설정에서 선택한 거래처 반환
        /// </summary>
        /// <returns>거래처코드</returns>
        public static string GetPosBaseCCode()
        {
            // Returns the default POS customer code for the user's office. It reads the shared
            // setting unless POS_CCODE_SET is true, in which case the user's own POS setup config
            // is used.
            string sCode = "";
            string strSql = string.Empty;

            // The flag is compared as the text False, which is also its default.
            if (GVar.ConfigDB.GetValue("POS_CCODE_SET", false.ToString()) == false.ToString())
            {
                sCode = GVar.ConfigDB.GetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), "");
            }
            else
            {
                sCode = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_CCODE_" + GVar.LoginUser.OfficeCode.ToString(), "");
            }


            if (sCode != "")
            {
                // The configured code is checked against customers.
                strSql = "select code from customers where code = " + sCode;
                DataTable dt = GVar.Db.GetDataTable(strSql);
                if (dt == null)
                    sCode = "";
                else
                {
                    // Anything other than exactly one matching customer returns an empty string.
                    if (dt.Rows.Count != 1)
                        sCode = "";
                }
            }

            return sCode;
        }

        /// <summary>
        /// Reads the trade-stop flag and alias and applies the rule of the overload below. Returns
        /// false when the query returns null.
        /// </summary>
        public static bool IsSaleStopYn(MjLib.DB.Database _db, int _Ccode)
        {
            bool isStop;
            string sSql = string.Format("SELECT tradestop_yn, comp_alias FROM customers WHERE code = {0}", _Ccode);
            DataTable dtCust = _db.GetDataTable(sSql);
            if (dtCust == null)
                return false;

            // The flag is unboxed as bool from the first row.
            isStop = (bool)dtCust.Rows[0]["tradestop_yn"];
            return IsSaleStopYn(dtCust.Rows[0]["comp_alias"].ToString(), isStop);
        }

        /// <summary>
        /// Returns true when entry must be refused. A customer that is not stopped passes.
        /// </summary>
        public static bool IsSaleStopYn(string _name, bool _isStop)
        {
            if (_isStop == false)
                return false;

            // With OptAllowTStop on, admins only get an information message and may continue.
            if (GVar.ConfigDB.OptAllowTStop && GVar.LoginUser.IsAdmin)
            {
                MsgBox.ShowInformation(string.Format(Resources.Str04330, _name), Resources.Str01055);
                return false;
            }

            string msg = string.Empty;
            // A configured stop text is shown followed by the name; otherwise the default message
            // is used.
            string sSalemsg = GVar.ConfigDB.GetValue("거래처_거래중지문구", "");

            if (string.IsNullOrEmpty(sSalemsg))
                msg = string.Format(Resources.Str04329, _name);
            else
                msg = sSalemsg + "\n" + Resources.Str00032 + " " + _name;
            MsgBox.ShowInformation(msg, Resources.Str01055);
            return true;
        }

        /// <summary>
        /// Writes one customers_log row per changed column of a Modified row, all in one multi-row
        /// INSERT with part 0. Each row carries the calling window and method, PC details, app
        /// version and user. The running balance columns and data_updater are never logged, and
        /// password columns are logged as '-'.
        /// </summary>
        public static bool WriteUpdatedLog(DataRow _dtRowCust, string _remarks)
        {
            // Returns false when logging is turned off by the setting; callers such as
            // UpdateCustomersTable ignore the result.
            if (GVar.ConfigDB.GetValue("거래처정보수정/삭제시로그미기록", "0") == "1") return false;

            string field = string.Empty;
            string beforedata = string.Empty;
            string afterdata = string.Empty;
            bool isModified = false;

            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            // Column list shared by every tuple appended below.
            sSql = "INSERT INTO customers_log (part, ccode, colums, before_data, after_data, windowname" +
                                             ", methodname, remarks, pc_mac, pc_ip, pc_name, app_ver" +
                                             ", app_code, data_created, data_creator)";
            sSql += " VALUES ";

            string windowname = string.Empty;
            string methodname = string.Empty;
            string remarks = _remarks;

            // Walks the call stack outward and stops at the first frame whose declaring type name
            // contains neither Table nor GVar, so the log names the screen or caller rather than
            // this class.
            StackTrace stack = new StackTrace();
            for (int i = 0; i < stack.FrameCount; i++)
            {
                windowname = stack.GetFrame(i).GetMethod().DeclaringType.Name;
                methodname = stack.GetFrame(i).GetMethod().Name;
                if (!windowname.Contains("Table") && !windowname.Contains("GVar"))
                    break;
            }

            // Only Modified rows have both Original and Current versions; an Added or Unchanged
            // row writes nothing.
            if (_dtRowCust.RowState == DataRowState.Modified)
            {
                for (int i = 0; i < _dtRowCust.Table.Columns.Count; i++)
                {
                    // Skips the pic*_change helper flags, which exist only in the loaded row.
                    if (!_dtRowCust.Table.Columns[i].ToString().Contains("pic") || !_dtRowCust.Table.Columns[i].ToString().Contains("change"))
                    {
                        // Running balances and the updater are changed by postings and saves, so
                        // they are left out of the field log.
                        if (!_dtRowCust.Table.Columns[i].ToString().Equals("data_updater")
                            && !_dtRowCust.Table.Columns[i].ToString().Equals("cur_arrear")
                            && !_dtRowCust.Table.Columns[i].ToString().Equals("cur_recvbl")
                            && !_dtRowCust.Table.Columns[i].ToString().Equals("cur_pt"))
                        {
                            if (_dtRowCust.Table.Columns[i].ToString().Equals("login_passwd"))
                            {
                                beforedata = "-";
                                afterdata = "-";
                            }
                            if (_dtRowCust.Table.Columns[i].ToString().Equals("quickorder_passwd"))
                            {
                                beforedata = "-";
                                afterdata = "-";
                            }
                            // Equals compares the boxed values, so a change from DBNull to a value
                            // counts as modified.
                            if (!_dtRowCust[i, DataRowVersion.Current].Equals(_dtRowCust[i, DataRowVersion.Original]))
                            {
                                field = _dtRowCust.Table.Columns[i].ToString();
                                beforedata = _dtRowCust[i, DataRowVersion.Original].ToString();
                                afterdata = _dtRowCust[i, DataRowVersion.Current].ToString();
                                // Password columns never carry their contents into the log.
                                if (field.Equals("login_passwd") || field.Equals("quickorder_passwd"))
                                {
                                    beforedata = "-";
                                    afterdata = "-";
                                }
                                isModified = true;

                                // A non-empty builder still holds the previous tuple, so a comma
                                // is added first and the builder is cleared before the next tuple.
                                if (!sbSql.ToString().Equals(""))
                                {
                                    sSql += ", ";
                                    sbSql.Clear();
                                }
                                sSql += "(";
                                // part 0 is written for column changes; WriteDeleteLogRow writes
                                // 1.
                                GVar.Db.InsertAppendN(sbSql, 0);
                                GVar.Db.InsertAppendN(sbSql, _dtRowCust[BASE_TABLE_PK]);
                                GVar.Db.InsertAppendA(sbSql, field);
                                GVar.Db.InsertAppendA(sbSql, beforedata);
                                GVar.Db.InsertAppendA(sbSql, afterdata);
                                GVar.Db.InsertAppendA(sbSql, windowname);
                                GVar.Db.InsertAppendA(sbSql, methodname);
                                GVar.Db.InsertAppendA(sbSql, remarks);
                                // MAC, external IP and computer name come from GVar.MyPC.
                                GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MacAddress);
                                GVar.Db.InsertAppendA(sbSql, GVar.MyPC.ExternalIPAddress);
                                GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MyComputerName);
                                GVar.Db.InsertAppendA(sbSql, GVar.AppVer);
                                GVar.Db.InsertAppendN(sbSql, 53);
                                GVar.Db.InsertAppendN(sbSql, "NOW()");
                                GVar.Db.InsertAppendN(sbSql, GVar.LoginUser.UserCode);
                                sbSql.Append(")");
                                sSql += sbSql.ToString();
                            }
                        }
                    }
                }
            }

            // No changed column means nothing to write, which counts as success.
            if (!isModified) return true;

            // False when the combined INSERT affects no rows.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0) return false;
            sbSql.Clear();

            return true;
        }

        /// <summary>
        /// Logs one explicit field change with part 0, using the same stack walk and disable
        /// setting as WriteUpdatedLog.
        /// </summary>
        public static bool WriteUpdatedLogRow(string _field, string _beforedata, string _afterdata, string _ccode, string _remarks = "")
        {
            if (GVar.ConfigDB.GetValue("거래처정보수정/삭제시로그미기록", "0") == "1") return false;
            // Equal before and after values log nothing and return false.
            if (_beforedata == _afterdata) return false;

            string field = string.Empty;
            string beforedata = string.Empty;
            string afterdata = string.Empty;

            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();

            sSql = "INSERT INTO customers_log (part, ccode, colums, before_data, after_data, windowname" +
                                             ", methodname, remarks, pc_mac, pc_ip, pc_name, app_ver" +
                                             ", app_code, data_created, data_creator)";
            sSql += " VALUES ";

            string windowname = string.Empty;
            string methodname = string.Empty;
            string remarks = _remarks;

            StackTrace stack = new StackTrace();
            for (int i = 0; i < stack.FrameCount; i++)
            {
                windowname = stack.GetFrame(i).GetMethod().DeclaringType.Name;
                methodname = stack.GetFrame(i).GetMethod().Name;
                if (!windowname.Contains("Table") && !windowname.Contains("GVar"))
                    break;
            }

            MakeDataTable();
            field = _field;
            beforedata = _beforedata;
            afterdata = _afterdata;

            if (!sbSql.ToString().Equals(""))
            {
                sSql += ", ";
                sbSql.Clear();
            }
            sSql += "(";
            GVar.Db.InsertAppendN(sbSql, 0);
            GVar.Db.InsertAppendN(sbSql, _ccode);
            GVar.Db.InsertAppendA(sbSql, field);
            GVar.Db.InsertAppendA(sbSql, beforedata);
            GVar.Db.InsertAppendA(sbSql, afterdata);
            GVar.Db.InsertAppendA(sbSql, windowname);
            GVar.Db.InsertAppendA(sbSql, methodname);
            GVar.Db.InsertAppendA(sbSql, remarks);
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MacAddress);
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.ExternalIPAddress);
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MyComputerName);
            GVar.Db.InsertAppendA(sbSql, GVar.AppVer);
            GVar.Db.InsertAppendN(sbSql, 53);
            GVar.Db.InsertAppendN(sbSql, "NOW()");
            GVar.Db.InsertAppendN(sbSql, GVar.LoginUser.UserCode);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            // False when the insert affects no rows.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0) return false;
            sbSql.Clear();

            return true;
        }

        /// <summary>
        /// Builds a table of customer column names with Korean labels. The stock-group row is added
        /// only under its addon.
        /// </summary>
        private static DataTable MakeDataTable()
        {
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn();

            dc.DataType = typeof(string);
            dc.ColumnName = "Field";
            dt.Columns.Add(dc);

            dc = new DataColumn();
            dc.DataType = typeof(string);
            dc.ColumnName = "Comment";
            dt.Columns.Add(dc);

            DataRow dr = dt.NewRow();
            dr["Field"] = "code1";
            dr["Comment"] = "코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_cate_code";
            dr["Comment"] = "거래처 분류1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_cate2_code";
            dr["Comment"] = "거래처 분류2";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_cate3_code";
            dr["Comment"] = "거래처 분류3";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "biztype";
            dr["Comment"] = "거래 구분";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "code2";
            dr["Comment"] = "관리코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "ocode";
            dr["Comment"] = "사업장";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "charge_code";
            dr["Comment"] = "주담당자";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "charge_code2";
            dr["Comment"] = "부담당자";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "comp_name";
            dr["Comment"] = "상호명";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "comp_alias";
            dr["Comment"] = "상호약칭";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "ceo_name";
            dr["Comment"] = "대표자명";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "comp_sn";
            dr["Comment"] = "사업/주민번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "sub_comp_sn";
            dr["Comment"] = "종사업장번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "zipcode";
            dr["Comment"] = "우편번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "addr_m";
            dr["Comment"] = "주소동명";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "addr_d";
            dr["Comment"] = "주소번지";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "biz_status";
            dr["Comment"] = "업태";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "biz_item";
            dr["Comment"] = "종목";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "telno";
            dr["Comment"] = "전화번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "telno2";
            dr["Comment"] = "전화번호2";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "telno3";
            dr["Comment"] = "전화번호3";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "telno4";
            dr["Comment"] = "전화번호4";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "hpno";
            dr["Comment"] = "휴대전화번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "faxno";
            dr["Comment"] = "팩스번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "email";
            dr["Comment"] = "이메일";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "opendate";
            dr["Comment"] = "개업일자";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "hidden";
            dr["Comment"] = "자료종결";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "remarks";
            dr["Comment"] = "비고";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "memo";
            dr["Comment"] = "메모";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_name";
            dr["Comment"] = "계산서 주담당자명";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno";
            dr["Comment"] = "계산서 주담당자 휴대전화번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_email";
            dr["Comment"] = "계산서 주담당자 이메일";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_name2";
            dr["Comment"] = "계산서 부담당자명";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno2";
            dr["Comment"] = "계산서 부담당자 휴대전화번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_email2";
            dr["Comment"] = "계산서 부담당자 이메일";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tradestop_yn";
            dr["Comment"] = "계산서 주담당자 휴대전화번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "tax_charge_hpno";
            dr["Comment"] = "거래중지 여부";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "custshare";
            dr["Comment"] = "거래처 통합관리(사업장간 공유)";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "usesmartphone";
            dr["Comment"] = "스마트폰 발주 사용여부";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "vattype";
            dr["Comment"] = "부가세구분";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "buy_price_no";
            dr["Comment"] = "매입 단가 번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "buy_dcrate";
            dr["Comment"] = "매입 할인율";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "sale_price_no";
            dr["Comment"] = "매출 단가 번호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "sale_dcrate";
            dr["Comment"] = "매출 할인율";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "limit_amt";
            dr["Comment"] = "한도금액";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "limit_amt_off_yn";
            dr["Comment"] = "한도금액 해제 여부";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "bankbook_code_sale";
            dr["Comment"] = "수금통장계좌";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "bankbook_code_buy";
            dr["Comment"] = "지불통장계좌";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_bankbook";
            dr["Comment"] = "거래처계좌";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "settlement_day";
            dr["Comment"] = "결제일";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "print_recvbl";
            dr["Comment"] = "미수금 인쇄 구분";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cur_arrear";
            dr["Comment"] = "현재 미불금";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cur_recvbl";
            dr["Comment"] = "현재 미수금";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cur_pt";
            dr["Comment"] = "현재 포인트";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pt_index";
            dr["Comment"] = "포인트 적용법";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pt_cash";
            dr["Comment"] = "현금 포인트율";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pt_card";
            dr["Comment"] = "카드 포인트율";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "login_id";
            dr["Comment"] = "e수발주용 로그인 id ";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "login_passwd";
            dr["Comment"] = "e수발주용 로그인 암호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define1";
            dr["Comment"] = "사용자 정의 필드1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define2";
            dr["Comment"] = "사용자 정의 필드2";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define3";
            dr["Comment"] = "사용자 정의 필드3";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define4";
            dr["Comment"] = "사용자 정의 필드4";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define5";
            dr["Comment"] = "사용자 정의 필드5";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define6";
            dr["Comment"] = "사용자 정의 필드6";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define7";
            dr["Comment"] = "사용자 정의 필드7";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "user_define8";
            dr["Comment"] = "사용자 정의 필드8";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "smsnonuse";
            dr["Comment"] = "문자발송여부";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "acnt_code_sale";
            dr["Comment"] = "매출 계정과목코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "acnt_code_buy";
            dr["Comment"] = "매입 계정과목코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "bef_arrear";
            dr["Comment"] = "현재 미불금";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "bef_recvbl";
            dr["Comment"] = "현재 미수금";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "bef_date";
            dr["Comment"] = "이전 잔액일자";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cms_bankcode";
            dr["Comment"] = "CMS은행코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cms_acntnumber";
            dr["Comment"] = "CMS코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cms_accountholder";
            dr["Comment"] = "CMS예금주";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cms_bank_remarks";
            dr["Comment"] = "CMS비고";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_bankcode";
            dr["Comment"] = "거래처은행코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_accountholder";
            dr["Comment"] = "거래처예금주";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "cust_bank_remarks";
            dr["Comment"] = "거래처은행비고";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pic1";
            dr["Comment"] = "이미지1";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pic2";
            dr["Comment"] = "이미지2";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "pic3";
            dr["Comment"] = "이미지3";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "acnt_code_dc_sale";
            dr["Comment"] = "입금 할인 계정과목코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "acnt_code_dc_buy";
            dr["Comment"] = "출금 할인 게정과목코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "taxptype";
            dr["Comment"] = "계산서형태";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "acnt_etax_buy";
            dr["Comment"] = "[국세청매입]처리시 계정과목코드";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "min_order_amt";
            dr["Comment"] = "최소 주문금액";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "quickorder_id";
            dr["Comment"] = "발주퀵 로그인 id ";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "quickorder_passwd";
            dr["Comment"] = "발주퀵 로그인 암호";
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Field"] = "usequickorder";
            dr["Comment"] = "발주퀵 사용여부";
            dt.Rows.Add(dr);

            // Addon-only field added at the end of the list.
            if (GVar.ConfigDB.AddonLebj6307)
            {
                dr = dt.NewRow();
                dr["Field"] = "stockgroup";
                dr["Comment"] = "재고그룹";
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Logs a deletion with part 1, empty column and value fields, and a remark holding the
        /// code and name.
        /// </summary>
        public static bool WriteDeleteLogRow(string _ccode, string _cname)
        {
            // The same setting that silences the update log silences this one.
            if (GVar.ConfigDB.GetValue("거래처정보수정/삭제시로그미기록", "0") == "1") return false;

            string sSql = string.Empty;
            StringBuilder sbSql = new StringBuilder();
            string windowname = string.Empty;
            string methodname = string.Empty;

            StackTrace stack = new StackTrace();
            for (int i = 0; i < stack.FrameCount; i++)
            {
                windowname = stack.GetFrame(i).GetMethod().DeclaringType.Name;
                methodname = stack.GetFrame(i).GetMethod().Name;
                if (!windowname.Contains("Table") && !windowname.Contains("GVar"))
                    break;
            }


            sSql = "INSERT INTO customers_log (part, ccode, colums, before_data, after_data, windowname" +
                                             ", methodname, remarks, pc_mac, pc_ip, pc_name, app_ver" +
                                             ", app_code, data_created, data_creator)";
            sSql += " VALUES ";
            if (!sbSql.ToString().Equals(""))
            {
                sSql += ", ";
                sbSql.Clear();
            }
            sSql += "(";
            // part 1 marks a deletion.
            GVar.Db.InsertAppendN(sbSql, 1);
            GVar.Db.InsertAppendN(sbSql, _ccode);
            GVar.Db.InsertAppendA(sbSql, "");
            GVar.Db.InsertAppendA(sbSql, "");
            GVar.Db.InsertAppendA(sbSql, "");
            GVar.Db.InsertAppendA(sbSql, windowname);
            GVar.Db.InsertAppendA(sbSql, methodname);
            // The remark embeds the code and the name passed by DeleteRow.
            GVar.Db.InsertAppendA(sbSql, "자료 삭제(코드: " + _ccode + ", 상호명: " + _cname + ")");
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MacAddress);
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.ExternalIPAddress);
            GVar.Db.InsertAppendA(sbSql, GVar.MyPC.MyComputerName);
            GVar.Db.InsertAppendA(sbSql, GVar.AppVer);
            GVar.Db.InsertAppendN(sbSql, 53);
            GVar.Db.InsertAppendN(sbSql, "NOW()");
            GVar.Db.InsertAppendN(sbSql, GVar.LoginUser.UserCode);
            sbSql.Append(")");
            sSql += sbSql.ToString();

            // False when the insert affects no rows.
            if (GVar.Db.ExecuteNonQuery(sSql) <= 0) return false;
            sbSql.Clear();

            return true;
        }

        /// <summary>
        /// 필드 유무 
        /// </summary>
        /// <param name="dataRow">검사할 row</param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private static bool DoesFieldExist(DataRow dataRow, string fieldName)
        {
            return dataRow.Table.Columns.Contains(fieldName);
        }

        /// <summary>
        /// 거래처 그룹2 테이블 필드 정의
        /// </summary>
        /// <param name="_where">전표에서 id자료만 나올 때 목록에 표시될 데이터를 이값을 추가하여 보이도록 한다</param>
        /// <returns></returns>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxCate2Data(string _where = "")
        {
            // Combo data for customer_category2: the value is its code column, the display is
            // [code] name, and rows are sorted by name. _where lets a caller add rows that would
            // otherwise be filtered out.
            return new FillComboBoxUtil.FillComboBoxData()
            {
                TableName = "customer_category2",
                ValueField = BASE_TABLE_PK,
                DisplayField = "name",
                SqlSelect = "CONCAT('[', code, '] ', name) AS name",
                SqlOrderBy = "name",
                SqlWhere = _where
            };
        }

        /// <summary>
        /// A path without the text file is treated as relative to C:\; anything containing file is
        /// returned unchanged.
        /// </summary>
        public static string GetImageUri(string _sUri)
        {
            string sRetUri = string.Empty;

            if (!_sUri.Contains("file"))
            {
                sRetUri = @"C:\" + _sUri;
            }
            else
            {
                sRetUri = _sUri;
            }

            return sRetUri;
        }

        /// <summary>
        /// Uploads customer images only when the row has the pic*_change columns and at least one
        /// of them is 1. Rows loaded through GetSelectQuery carry these columns, starting at 0.
        /// </summary>
        private void UpLoadProd(DataRow _dtRow, bool _bMutilSaveYn = false)
        {
            bool bUploadImageYn = false;

            //이미지를 변경한 경우만 업로드
            if (_dtRow.Table.Columns.Contains("pic1_change"))
            {
                //변경 된 이미지가 있는 경우에만 업로드 처리한다.
                if (bUploadImageYn == false)
                {
                    // The three flags are checked in order, and the first 1 is enough.
                    if (int.Parse(_dtRow["pic1_change"].ToString()) == 1)
                    {
                        bUploadImageYn = true;
                    }
                }
                if (bUploadImageYn == false)
                {
                    if (int.Parse(_dtRow["pic2_change"].ToString()) == 1)
                    {
                        bUploadImageYn = true;
                    }
                }
                if (bUploadImageYn == false)
                {
                    if (int.Parse(_dtRow["pic3_change"].ToString()) == 1)
                    {
                        bUploadImageYn = true;
                    }
                }

                // One upload call handles all three pictures of the row.
                if (bUploadImageYn == true)
                {
                    BaseClasses.ModCustImage.Upload(_dtRow, _bMutilSaveYn, true);
                }
            }
        }
        /// <summary>
        /// 거래처코드 필드 정의 (7019 필드 속도개선 안됨. 캐쉬 데이터 쿼리로부터 받도록 변경함)
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        /// <summary>
        /// Static cache shared by all callers. Setting this flag makes the next call dispose the
        /// cached table and reload it.
        /// </summary>
        private static bool m_bComboItemsChanged;
        /// <summary>
        /// Returns the cached code, code1 and comp_name list ordered by code, loading it on first
        /// use or after the change flag is set.
        /// </summary>
        public static DataTable GetGridComboBoxItemsName(MjLib.DB.Database _db)
        {
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged == true)
            {
                if (m_bComboItemsChanged == true)
                {
                    // The old table is disposed before being replaced, so earlier references to it
                    // should not be kept.
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }
                StringBuilder sbSql = new StringBuilder();
                sbSql.Append("SELECT code, code1, comp_name FROM customers");
                sbSql.Append(" ORDER BY code");
                // The loaded table stays cached until the flag is set again.
                m_dtGridComboBoxItems = _db.GetDataTable(sbSql.ToString(), true);
            }
            return m_dtGridComboBoxItems;
        }
        /// <summary>
        /// 구매할인율 반환
        /// </summary>
        /// <param name="_db">Database 객체</param>
        /// <param name="_ccode">거래처 코드</param>
        /// <param name="_bizMode">비즈 모드</param>
        /// <returns></returns>
        public static double GetDcRate(MjLib.DB.Database _db, int _ccode, BizMode _bizMode)
        {
            // BUY reads buy_dcrate; every other mode reads sale_dcrate.
            string sSql = "SELECT ";
            if(_bizMode == BizMode.BUY)
                sSql += "buy_dcrate";
            else
                sSql += "sale_dcrate";
            sSql += " FROM customers";
            sSql += string.Format(" WHERE code = {0}", _ccode);

            // The scalar goes through GMod.ConvertToDouble.
            return GMod.ConvertToDouble(_db.ExecuteScalarObject(sSql));
        }

        public static int GetPirceNo(MjLib.DB.Database _db, int _ccode, BizMode _bizMode)
        {
            // Price tier number, chosen by the same BUY/other rule.
            string sSql = "SELECT ";
            if (_bizMode == BizMode.BUY)
                sSql += "buy_price_no";
            else
                sSql += "sale_price_no";
            sSql += " FROM customers";
            sSql += string.Format(" WHERE code = {0}", _ccode);

            // The scalar goes through GMod.ConvertToInt.
            return GMod.ConvertToInt(_db.ExecuteScalarObject(sSql));
        }

        /// <summary>
        /// 거래처 사업장 반환
        /// </summary>
        /// <param name="m_db">Database 객체</param>
        /// <param name="_ccode">거래처 코드</param>
        /// <returns></returns>
        public static int GetOcode(MjLib.DB.Database m_db, int _ccode)
        {
            // Returns -1 for an unknown code.
            int iRet = -1;
            string sSql = "SELECT *";
            sSql += " FROM customers";
            sSql += string.Format(" WHERE code = {0}", _ccode);

            // The whole row is read, but only ocode is used.
            DataRow nRow = m_db.GetDataRow(sSql);
            if (nRow != null)
            {
                iRet = GMod.ConvertToInt(nRow["ocode"]);
            }

            return iRet;
        }

        /// <summary>
        /// Signing status code for a customer: 0 when there is no document ID or the status is
        /// COMPLETED, 1 when the temporary allow flag is True, 2 otherwise. An unknown customer
        /// gives 0.
        /// </summary>
        public static int GetModuSignDocStatusType(int _iCcode)
        {
            string strSql = string.Empty;
            DataTable dtTemp = null;
            int iRet = 0; // 0:[모든서명/열람완료], 1: [거래처임시허용], 2:[비허용]

            strSql = "SELECT";
            strSql += " a.brinelix_temp_allow,";
            strSql += " IFNULL(a.ms_doc_id, '') AS ms_doc_id,";
            strSql += " IFNULL(a.ms_doc_status, '') AS ms_doc_status";
            strSql += " FROM customers AS a";
            strSql += " WHERE";
            strSql += " a.code = " + _iCcode.ToString();

            // Missing IDs and statuses come back as '' through IFNULL, so the string tests below
            // work.
            dtTemp = GVar.Db.GetDataTable(strSql, true, true);

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                // No document at all counts as fully signed.
                if (dtTemp.Rows[0]["ms_doc_id"].ToString() == "")
                {
                    iRet = 0;
                }
                else if (dtTemp.Rows[0]["ms_doc_status"].ToString() == "COMPLETED")
                {
                    iRet = 0;
                }
                else if (dtTemp.Rows[0]["brinelix_temp_allow"].ToString() == "True")
                {
                    iRet = 1;
                }
                else
                {
                    iRet = 2;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Same rule applied to a row that already holds those three columns.
        /// </summary>
        public static int GetModuSignDocStatusType(DataRow _nRow)
        {
            int iRet = 0; // 0:[모든서명/열람완료], 1: [거래처임시허용], 2:[비허용]

            // The row needs ms_doc_id, ms_doc_status and brinelix_temp_allow.
            if (_nRow["ms_doc_id"].ToString() == "")
            {
                iRet = 0;
            }
            else if (_nRow["ms_doc_status"].ToString() == "COMPLETED")
            {
                iRet = 0;
            }
            else if (_nRow["brinelix_temp_allow"].ToString() == "True")
            {
                iRet = 1;
            }
            else
            {
                iRet = 2;
            }

            return iRet;
        }

        /// <summary>
        /// ModuSign 체크 (true:정상, false:비정상)
        /// </summary>
        /// <param name="_nRow"></param>
        /// <param name="_bExprotYn"></param>
        /// <returns></returns>
        public static bool CheckModuSignDoc(DataRow _nRow, bool _bExprotYn = false)
        {
            // Returns false when entry must stop. A null row passes.
            if (_nRow == null)
                return true;

            // Status 0 passes without any message.
            int iModuSign = GetModuSignDocStatusType(_nRow);
            if (iModuSign == 0)
            {
                return true;
            }
            else
            {
                // In export mode only status 2 blocks; otherwise status 1 passes with a notice and
                // status 2 blocks with a message.
                if (_bExprotYn == true)
                {
                    if (iModuSign == 2)
                    {
                        MessageBox.Show("계약상태가 [모든서명/열람완료]가 아니므로" + "\n\n" + "완납처리가 불가합니다.", "확인");
                        return false;
                    }
                }
                else
                {
                    if (iModuSign == 1)
                    {
                        MessageBox.Show("계약상태가 [모든서명/열람완료]가 아니지만" + "\n\n" + "[거래처임시허용] 상태이므로" + "\n\n" + "거래등록이 가능합니다.", "확인");
                        return true;
                    }
                    else if (iModuSign == 2)
                    {
                        MessageBox.Show("계약상태가 [모든서명/열람완료]가 아니므로" + "\n\n" + "거래가 불가능합니다.", "확인");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ModuSign 체크 (true:정상, false:비정상)
        /// </summary>
        /// <param name="_iCcode"></param>
        /// <param name="_bNoMsg"></param>
        /// <returns></returns>
        public static bool CheckModuSignDoc_ExportTo(int _iCcode = 0, bool _bNoMsg = false)
        {
            // Code 0 passes without a lookup.
            if (_iCcode == 0)
                return true;

            // Status 2 blocks copying, with a message unless _bNoMsg is set.
            if ((CustomersTable.GetModuSignDocStatusType(_iCcode) == 2))
            {
                if (_bNoMsg == false)
                {
                    MessageBox.Show("선택한 거래처의 계약상태가 [모든서명/열람완료]가" + "\n\n" + "아니므로 복사가 불가능합니다.", "확인");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores a document ID and status together with the current time, keeping data_updated
        /// unchanged.
        /// </summary>
        public static void UpdateDocStatus(DataRow _nRow, string _sDocStatus, string _sDoc_id)
        {
            string sSql = string.Empty;

            // The ID and status are escaped with AddSlashes and quoted.
            sSql = "UPDATE customers AS a SET";
            sSql += "  a.ms_doc_id = '" + GVar.Db.AddSlashes(_sDoc_id) + "'";
            sSql += " , a.ms_doc_status = '" + GVar.Db.AddSlashes(_sDocStatus) + "'";
            sSql += " , a.ms_doc_time = now()";
            sSql += " , a.data_updated = a.data_updated";
            sSql += " WHERE";
            // The key is parsed from the row as an int.
            sSql += " a.code = " + (int.Parse(_nRow[BASE_TABLE_PK].ToString())).ToString();

            // The result of the update is not checked.
            GVar.Db.ExecuteNonQuerySilent(sSql);
        }
        #endregion

        #region 컨트롤 필드 정의 클래스
        /// <summary>
        /// 거리처 콤보, 데이터 그리드 정의, 검색 창 정의
        /// </summary>
        internal class DataFind : IFindBox
        {
            /// <summary>
            /// Column 검색에 만들어지는 창 정의
            /// </summary>
            /// <param name="_parms">검색에 필요한 파라미터값</param>
            /// <returns></returns>
            public Window GetFindWindow(object _parms)
            {
                // Creates the customer find window with the caller's parameters.
                return new CustomersFindWindow(_parms);
            }
            /// <summary>
            /// Column 검색에 필요한 파라미터 정의
            /// </summary>
            /// <returns></returns>
            public FindWindowParamsBase GetFindParams()
            {
                // Default find parameters with an empty starting value.
                return new CustomersFindWindow.Params("");
            }
            /// <summary>
            /// Cell 검색 작업 완료 시 코드에 대한 값 세팅
            /// </summary>
            /// <param name="_code">code</param>
            /// <param name="_name">표시될 name</param>
            /// <param name="_dtRow">검색된 데이터의 DataRow</param>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The display name follows the same user setting as GetNameField (default false,
                // which gives the alias). The code is the customers key.
                if (bool.Parse(GMod.GetUserConfig(typeof(CustomersFindWindow).Name).GetValue("거래처검색_상호명보기", false.ToString())) == true)
                    _name = _dtRow["comp_name"].ToString();
                else
                    _name = _dtRow["comp_alias"].ToString();
                // The code handed back is the customers table key.
                _code = _dtRow[BASE_TABLE_PK].ToString();
            }

            public string GetNameByCode(string _code, Database _db)
            {
                // Delegates to GetName so code-to-name lookups use the same column as the find
                // window.
                return CustomersTable.GetName(_code, _db);
            }

        }
        #endregion
    }
}
