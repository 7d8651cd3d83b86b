/*
 * Stores and maintains accounting voucher master rows, and provides static helpers that compute
 * balances and insert subtotal rows into ledger tables. InsertRow, UpdateRow and UpdateField
 * follow the same sequence: validate the row unless the caller says it is already checked, build
 * one SQL statement through the m_db append helpers, run it, then copy timestamps into the DataRow
 * and call AcceptChanges. AssignDealNum writes dealseq and dealnum into the row before the INSERT,
 * and before the UPDATE when dealdate changes, so the stored number always belongs to the stored
 * date. Each balance helper adds the previous year's closing figures from a yearly table to the
 * current year's detail sums, joined with UNION ALL. AddMonthlyAccount and AddDailyAccount insert
 * total rows (rowtype 0, 1, 2) into an already sorted DataTable in place, moving their own row
 * index past each row they insert.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using MjLib.DB;
using MjWpfForms;

namespace J3Main.DbObject
{
    /// <summary>
    /// 회계관리마스터 테이블을 관리한다.
    /// </summary>
    internal class AccountBookMstTable : TableBase
    {
        /// <summary>
        /// Master table name. The base class receives this together with CODE_FIELD as the key
        /// column.
        /// </summary>
        private const string TABLE_NAME = "accountbook_m";
        /// <summary>
        /// Detail table whose rows point at a master through the same midx column, so deletes here
        /// can address detail rows with CODE_FIELD.
        /// </summary>
        private const string TABLE_DET_NAME = "accountbook_d";
        /// <summary>
        /// Key column of the master table, also used as the detail table's link column in DeleteRow
        /// and in the renumbering UPDATE.
        /// </summary>
        private const string CODE_FIELD = "midx";

        /// <summary>
        /// AccountBookMstTable 생성자
        /// </summary>
        /// <param name="_db"></param>
        public AccountBookMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {

        }

        #region Table I/U/D

        /// <summary>
        /// Insert single row. Must call IsValidInput first.
        /// </summary>
        /// <param name="_dtRow">Want to save a row</param>
        /// <param name="_isCheckedValidity">Input validity checked</param>
        /// <returns></returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Passing true skips validation, on the assumption that IsValidInput has already
            // passed. A failed check returns false before the deal number is assigned or anything
            // is written.
            if (!_isCheckedValidity &&
                !IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            //회계전표마스터의 회계관리번호를 자동으로 부여한다.
            AssignDealNum(_dtRow);

            #region Query 조립

            string query;
            StringBuilder subQuery = new StringBuilder();
            // The column list and the value list are built separately. The append calls below must
            // supply exactly one value per column, in the same order. data_updated is not written
            // here and is set only on the local row after the insert.
            query = "INSERT INTO accountbook_m (dealdate, dealseq, dealnum, ocode, input_type, remarks, data_created, data_creator, data_updater";
            query += ") VALUES (";

            // The helper suffix differs by column type. dealnum and remarks go through the A
            // variant, and data_created gets the text NOW() through the N variant.
            m_db.InsertAppendD(subQuery, _dtRow["dealdate"]);
            m_db.InsertAppendN(subQuery, _dtRow["dealseq"]);
            m_db.InsertAppendA(subQuery, _dtRow["dealnum"]);
            m_db.InsertAppendN(subQuery, _dtRow["ocode"]);
            m_db.InsertAppendN(subQuery, _dtRow["input_type"]);
            m_db.InsertAppendA(subQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(subQuery, "NOW()");
            m_db.InsertAppendN(subQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(subQuery, _dtRow["data_updater"]);
            // Closes the VALUES list opened in the column string above.
            subQuery.Append(")");

            query += subQuery.ToString();

            #endregion

            // Zero affected rows counts as failure. The row is then not accepted and keeps its
            // pending state, so the caller can retry or discard it.
            if (m_db.ExecuteNonQuery(query) <= 0) return false;

            // The generated key is written back into the key column, so later UpdateRow,
            // UpdateField and DeleteRow calls on this row address the new record.
            int code = m_db.GetLastInsertID();
            _dtRow[KeyField] = code;

            #region AcceptChanges

            // Both local timestamps get the same client time as an approximation of the server's
            // NOW(). AcceptChanges then marks the row unchanged, so later edits are tracked from
            // this saved state.
            DateTime curr = DateTime.Now;
            _dtRow["data_created"] = curr;
            _dtRow["data_updated"] = curr;
            _dtRow.AcceptChanges();

            #endregion

            return true;
        }

        /// <summary>
        /// 회계전표마스터의 회계관리번호를 자동으로 부여한다.
        /// </summary>
        private void AssignDealNum(DataRow _dtRow)
        {
            // Computes the sequence and the readable deal number for the row's current dealdate
            // and ocode, then writes both into the row only. The INSERT or UPDATE that follows
            // stores them.
            int dealseq = 0;
            string dealnum = string.Empty;
            // Direct unboxing requires dealdate to hold a DateTime and ocode an int. A DBNull or
            // any other boxed type throws InvalidCastException.
            DateTime dealdate = (DateTime)_dtRow["dealdate"];
            int ocode = (int)_dtRow["ocode"];

            // The sequence is scoped to one calendar day and one ocode, so each company gets its
            // own numbering on each date.
            string where = string.Format("dealdate = '{0}'", dealdate.ToString("yyyy-MM-dd"));
            where += string.Format(" AND ocode = {0}", ocode);
            dealseq = m_db.GetNextSeq(TABLE_NAME, "dealseq", where, -1);

            _dtRow["dealseq"] = dealseq;
            // The number is yyMMdd, then the sequence padded to four digits, then data_creator
            // padded to two. For example, sequence 7 and creator 3 give the six date digits
            // followed by 000703, twelve characters in total, well inside the 30-character limit
            // checked in IsValidInput.
            dealnum = dealdate.ToString("yyMMdd") + dealseq.ToString("D4")
                + string.Format("{0:D2}", _dtRow["data_creator"]);
            _dtRow["dealnum"] = dealnum;
        }

        /// <summary>
        /// 조회기간에서 회계관리번호가 부여되지 않은 모든 데이터를 업데이트한다.
        /// </summary>
        public void AllUpdatesDealNum(Window _owner, DateTime _fromDate, DateTime _toDate)
        {
            // Selects every master in the date range (both ends inclusive) that still has dealseq
            // 0, meaning it was never numbered.
            string query = "SELECT midx, dealdate, ocode, data_creator FROM accountbook_m";
            query += string.Format(" WHERE dealdate BETWEEN '{0}' AND '{1}'",
                        _fromDate.ToString("yyyy-MM-dd"), _toDate.ToString("yyyy-MM-dd"));
            query += " AND dealseq = 0";
            // The loop below restarts counting when dealdate or ocode changes. It needs rows
            // grouped by that pair; without this order a group split into pieces would restart at
            // 1 and reuse numbers. Sorting by midx numbers each group in key order.
            query += " ORDER BY dealdate, ocode, midx";

            // Rows with no result or an empty result end the method before the progress dialog
            // opens.
            DataTable dtMst = m_db.GetDataTable(query, true, false);
            if (dtMst == null || dtMst.Rows.Count == 0) return;

            // With no owner supplied, the single active window is used. SingleOrDefault yields
            // null when none is active and throws if more than one is.
            if (_owner == null)
                _owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

            ProgressDialog dlgProcess = new ProgressDialog();
            // The dialog's maximum is the row count, and Increase is called once per row.
            dlgProcess.Show(_owner, "회계관리번호 부여중...", dtMst.Rows.Count);

            int dealseq = 0;
            int ocode = 0;
            // Starting from MinValue and 0 makes the first row open a new group, unless that row
            // carries exactly that date and ocode 0.
            DateTime grpDate = DateTime.MinValue;
            foreach (DataRow dr in dtMst.Rows)
            {
                // Example: rows ordered (d1,o1), (d1,o1), (d1,o2), (d2,o1) receive sequences 1, 2,
                // 1, 1. Counting always starts at 1 inside the selected set.
                if (grpDate != (DateTime)dr["dealdate"] || ocode != (int)dr["ocode"])
                {
                    dealseq = 1;
                    grpDate = (DateTime)dr["dealdate"];
                    ocode = (int)dr["ocode"];
                }
                else dealseq++;

                // Uses the same layout as AssignDealNum, so numbers given in bulk match those
                // given on insert.
                string dealnum = grpDate.ToString("yyMMdd") + dealseq.ToString("D4")
                                    + string.Format("{0:D2}", dr["data_creator"]);

                // Assigning data_updated to itself leaves its stored value as it was, so bulk
                // renumbering does not appear as a user edit.
                query = string.Format("UPDATE accountbook_m SET dealseq = {0}, dealnum = '{1}', data_updated = data_updated",
                            dealseq, dealnum);
                query += string.Format(" WHERE midx = {0}", dr[CODE_FIELD]);

                // The affected-row count is ignored. A row that fails to update still advances the
                // dialog and the sequence.
                m_db.ExecuteNonQuery(query);

                dlgProcess.Increase();
            }

            dlgProcess.Close();
        }

        /// <summary>
        /// Update single row. Must call IsValidInput first.
        /// </summary>
        /// <param name="_dtRow">Want to save a row</param>
        /// <param name="_isCheckedValidity">Input validity checked</param>
        /// <returns></returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // EDIT mode validation, skipped when the caller passes true.
            if (!_isCheckedValidity &&
                !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            #region Query 조립

            string query;
            StringBuilder subQuery = new StringBuilder();
            query = "UPDATE accountbook_m SET ";

            // These helpers read each value from the named column of the row. Unlike
            // UpdateField("dealdate"), this path does not recompute dealseq or dealnum when the
            // date changes.
            m_db.UpdateAppendD(subQuery, _dtRow, "dealdate");
            m_db.UpdateAppendN(subQuery, _dtRow, "ocode");
            m_db.UpdateAppendA(subQuery, _dtRow, "remarks");
            m_db.UpdateAppendN(subQuery, _dtRow, "data_updater");

            // Only for the database user that exactly matches this literal (Equals is
            // case-sensitive), transseq is set to the next value for the row's deal date, computed
            // across all ocodes.
            if (GVar.Db.DbUser.Equals("custdb01"))
            {
                int transeq = GetNextTransSeq(m_db, Convert.ToDateTime(_dtRow["dealdate"]));
                m_db.UpdateAppendN(subQuery, "transseq", transeq);
            }

            // The key value is placed into the WHERE clause unquoted, after all SET items.
            subQuery.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            query += subQuery.ToString();

            #endregion

            // No matching row, or no change reported, returns false and leaves the DataRow
            // unaccepted.
            if (m_db.ExecuteNonQuery(query) <= 0) return false;

            #region AcceptChanges

            // Only data_updated is refreshed locally. data_updater already came from the row.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            #endregion

            return true;
        }

        /// <summary>
        /// Update field. Must call IsValidInput first.
        /// </summary>
        /// <param name="_dtRow">Want to save a row</param>
        /// <param name="_fieldName">Field to update</param>
        /// <param name="_isCheckedValidity">Input validity checked</param>
        /// <returns></returns>
        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false)
        {
            // Updates one column plus data_updater. It still validates the whole row in EDIT mode
            // unless the caller says that was already done.
            if (!_isCheckedValidity &&
                !IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            #region Query 조립

            string query;
            StringBuilder subQuery = new StringBuilder();
            query = string.Format("UPDATE {0} SET ", TABLE_NAME);

            switch (_fieldName)
            {
                // A new date moves the voucher into another day's numbering group. AssignDealNum
                // therefore recomputes dealseq and dealnum from the new date before both are added
                // to the same UPDATE.
                case "dealdate":
                    {
                        m_db.UpdateAppendD(subQuery, _dtRow, _fieldName);

                        //회계관리번호도 갱신한다.
                        AssignDealNum(_dtRow);
                        m_db.UpdateAppendN(subQuery, _dtRow, "dealseq");
                        m_db.UpdateAppendA(subQuery, _dtRow, "dealnum");

                        // For these two database users, transseq is reset to 0 when the date
                        // changes. UpdateRow instead assigns the next value.
                        if (GVar.Db.DbUser == "custdb01" || GVar.Db.DbUser == "custdb02")
                        {
                            m_db.UpdateAppendN(subQuery, "transseq", 0);
                        }
                    }
                    break;
                // Writes the server's NOW() instead of the row's value. For this field the local
                // row keeps its old data_updated until it is reloaded.
                case "data_updated":
                    m_db.UpdateAppendN(subQuery, "data_updated", "NOW()");
                    break;

                // Any other column name is written from the row through the A helper, whatever the
                // column's type.
                default:
                    m_db.UpdateAppendA(subQuery, _dtRow, _fieldName);
                    break;
            }
            // Added for every field, so the row must carry the current data_updater.
            m_db.UpdateAppendN(subQuery, _dtRow, "data_updater");

            subQuery.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            query += subQuery.ToString();

            #endregion

            if (m_db.ExecuteNonQuery(query) <= 0) return false;

            #region AcceptChanges

            // The local timestamp is refreshed for every field except data_updated itself, whose
            // new server value is not known here.
            if (_fieldName != "data_updated") _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            #endregion

            return true;
        }

        /// <summary>
        /// Marks a master as touched by a given user without validation or a DataRow: the server
        /// time goes into data_updated and the user into data_updater. It returns false when no
        /// record with that key was affected.
        /// </summary>
        public bool UpdateDataTimeOnly(int _midx, int _updateUser)
        {
            #region Query 조립

            string query;
            StringBuilder subQuery = new StringBuilder();
            query = string.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(subQuery, "data_updated", "NOW()");
            m_db.UpdateAppendN(subQuery, "data_updater", _updateUser);

            subQuery.AppendFormat(" WHERE {0}={1}", KeyField, _midx);
            query += subQuery.ToString();

            #endregion

            if (m_db.ExecuteNonQuery(query) <= 0) return false;

            return true;
        }


        /// <summary>
        /// Note : 
        /// Use only developing for deletion of row in order to resolve simple deletion problem.
        /// Must call IsValidDelete first.
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Details are deleted first and that count is not checked, so a master without details
            // still goes on to its own delete.
            if (!_isCheckedValidity &&
                !IsValidDelete(_code)) return false;

            //연결된 디테일도 모두 지운다.
            m_db.ExecuteDeleteN(TABLE_DET_NAME, CODE_FIELD, _code);

            //마스터 레코드를 지운다.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                // Only the master delete's result decides success. Any details already removed
                // stay removed when this message appears.
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called on Save to check input validity before saving
        /// </summary>
        /// <param name="_saveMode">Whether current form mode is add or edit mode</param>
        /// <param name="_dtRow">A row containing whole inputted data</param>
        /// <returns></returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks run in order and stop at the first failure: base rules, required dealdate,
            // dealnum at most 30 characters, remarks at most 100.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            if (!IsValidCaseRequired(Properties.Resources.Str00702, "dealdate", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str07049, "dealnum", _dtRow, 30))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str00440, "remarks", _dtRow, 100))
                return false;

            return true;
        }

        /// <summary>
        /// Validate whether to be able to delete
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _code)
        {
            // Adds no rule beyond the base class.
            if (!base.IsValidDelete(_code)) return false;

            return true;
        }

        /// <summary>
        /// 신규 레코드를 얻을때 기본값 설정.
        /// Call this method first before inserting whole data.
        /// Set a basic value(default value) to a record.
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public override DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            // Sets no defaults of its own beyond what the base class puts in the new row.
            DataRow dr = base.GetNewRow(_dtTable);

            return dr;
        }

        #endregion

        #region addedn

        /// <summary>
        /// 연결정보가 회계전표 자동생성시에 입력되었던(입력경로) 원장(매출,매입,급여,입출금,세금계산서)의
        /// 회계전표 연결정보를 제거한다.
        /// </summary>
        /// <param name="_acntMidx">회계전표 마스터midx</param>
        /// <param name="_dealdate">회계전표 거래일</param>
        /// <param name="_inputPath">DataInputPath</param>
        /// <returns></returns>
        public int RemoveAcntLink(int _acntMidx, DateTime _dealdate, object _inputPath)
        {
            // Convert.ToInt32 turns a null object into 0. That value is then tested like any other
            // path value.
            int path = Convert.ToInt32(_inputPath);

            // Values not defined in DataInputPath show a message and return -1, which keeps them
            // apart from the 0 returned for paths with no link to clear.
            if (!Enum.IsDefined(typeof(DataInputPath), path))
            {
                MessageBox.Show("자동생성된 회계전표의 연결정보 제거 실패!(" + path.ToString() + ")");
                return -1;
            }
            
            StringBuilder query = new StringBuilder();
            string tblName;

            // Each pair of paths shares one UPDATE shape and differs only in the table. Every
            // branch clears accountbook_code only on rows linked to this voucher master and on the
            // voucher's date.
            switch ((DataInputPath)path)
            {
                case DataInputPath.ACNT_AUTO_BUY:
                case DataInputPath.ACNT_AUTO_SALE:
                    // Purchase and sales masters also reset acnt_stat to 0. Payment, receipt and
                    // tax tables have only the link cleared.
                    tblName = (DataInputPath)path == DataInputPath.ACNT_AUTO_BUY ? "buy_m" : "sale_m";
                    query.AppendFormat("UPDATE {0} SET ", tblName);
                    query.Append("acnt_stat = 0");
                    query.Append(", accountbook_code = NULL");
                    query.Append(", data_updated = data_updated");
                    query.AppendFormat(" WHERE dealdate = '{0}'", _dealdate.ToString("yyyy-MM-dd"));
                    query.AppendFormat(" AND accountbook_code = {0}", _acntMidx);
                    break;

                case DataInputPath.ACNT_AUTO_PAY:
                case DataInputPath.ACNT_AUTO_RECV:
                    tblName = (DataInputPath)path == DataInputPath.ACNT_AUTO_PAY ? "payment" : "receive";
                    query.AppendFormat("UPDATE {0} SET ", tblName);
                    query.Append("accountbook_code = NULL");
                    query.Append(", data_updated = data_updated");
                    query.AppendFormat(" WHERE dealdate = '{0}'", _dealdate.ToString("yyyy-MM-dd"));
                    query.AppendFormat(" AND accountbook_code = {0}", _acntMidx);
                    break;

                case DataInputPath.ACNT_AUTO_TAX_BUY:
                case DataInputPath.ACNT_AUTO_TAX_SALE:
                    tblName = (DataInputPath)path == DataInputPath.ACNT_AUTO_TAX_BUY ? "buy_tax_m" : "sale_tax_m";
                    query.AppendFormat("UPDATE {0} SET ", tblName);
                    query.Append("accountbook_code = NULL");
                    query.Append(", data_updated = data_updated");
                    // Tax invoice tables are matched on writedate rather than dealdate.
                    query.AppendFormat(" WHERE writedate = '{0}'", _dealdate.ToString("yyyy-MM-dd"));
                    query.AppendFormat(" AND accountbook_code = {0}", _acntMidx);
                    break;

                // Defined paths not listed above run no query and return 0, the same as finding no
                // linked rows.
                default:
                    return 0;
            }
            
            // Returns the number of ledger rows whose link was cleared.
            return m_db.ExecuteNonQuery(query.ToString());
        }

        /// <summary>
        /// Delete master record with empty detail
        /// Left join for checking detail table is empty.
        /// </summary>
        /// <param name="_midx">전표 Master key</param>
        /// <returns></returns>
        public int DeleteEmptyMaster(int _midx)
        {
            // Deletes the master only when no detail row references its midx. A result of 0 means
            // either details remain or no such master exists.
            string query = string.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)",
                                            TABLE_NAME, _midx, TABLE_DET_NAME);
            return m_db.ExecuteNonQuery(query);
        }

        /// <summary>
        /// 전표 디테일을 삭제한다.
        /// </summary>
        /// <param name="_midx">전표 Master key</param>
        /// <returns></returns>
        public int DeleteDetails(int _midx)
        {
            //디테일을 모두 지운다.
            string query = string.Format("DELETE FROM {0} WHERE midx = {1}", TABLE_DET_NAME, _midx);

            // Returns how many detail rows were removed. The master row is left untouched.
            return m_db.ExecuteNonQuery(query);
        }

        #endregion

        /// <summary>
        /// SQL 문자열 리터럴에 넣을 값을 이스케이프한다.
        /// </summary>
        private static string ToSqlText(string _value)
        {
            // Null passes through. When used as a format argument it becomes an empty string, so
            // the literal ends up as ''.
            if (_value == null) return null;
            // Prepares a value to sit between single quotes. For example, it's becomes it''s and
            // a\b becomes a\\b.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 해당일자 현금 잔고액을 조회한다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_date">조회일자(이 날짜까지의 잔액)</param>
        /// <param name="_ocode">회사코드</param>
        public static double GetCashBalance(Database _db, DateTime _date, int _ocode)
        {
            // The result is the sum of up to two rows: the previous year's closing debit amount
            // for account 10100, and this year's net debit minus credit for that account up to the
            // given date.
            StringBuilder query = new StringBuilder();
            query.Append("SELECT IFNULL(b.dr_amt, 0) AS balance");
            query.Append(" FROM account_yearly_bs b");
            // The yearly table is keyed by year, so the previous year's row supplies the
            // carried-forward amount.
            query.AppendFormat(" WHERE b.yyyy = {0}", _date.Year - 1);
            query.AppendFormat(" AND b.ocode = {0}", _ocode);
            query.Append(" AND b.account_code = '10100'");
            // UNION ALL keeps both rows even when their values are equal. UNION would merge two
            // identical amounts into one.
            query.Append(" UNION ALL ");
            // The aggregate always yields one row, with 0 when nothing matches. The yearly part
            // may yield no row at all.
            query.Append("SELECT IFNULL(SUM(d.dr_amt), 0) - IFNULL(SUM(d.cr_amt), 0) AS balance");
            query.Append(" FROM accountbook_m m");
            query.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            // In this format only yyyy is replaced and -01-01 is copied as is, giving January 1 of
            // the date's year.
            query.AppendFormat(" WHERE m.dealdate >= '{0:yyyy-01-01}'", _date);
            // Inclusive end. Cash balance counts entries on the date itself, whereas the
            // beginning-balance methods below stop before it.
            query.AppendFormat(" AND m.dealdate <= '{0:yyyy-MM-dd}'", _date);
            query.Append(" AND d.account_code = '10100'");
            query.AppendFormat(" AND m.ocode = {0}", _ocode);

            DataTable dt = _db.GetDataTable(query.ToString(), true, false);
            // A failed query or an empty result both give 0.
            if (dt == null) return 0;
            if (dt.Rows.Count == 0)
            {
                dt.Dispose();
                return 0;
            }

            double balance = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Example: a carried-forward 500 plus a current-year debit of 300 and credit of
                // 120 gives 500 + 180 = 680. The cast requires the balance column to arrive as
                // double.
                balance += (double)dr["balance"];
            }

            dt.Dispose();

            return balance;
        }

        /// <summary>
        /// 계정별 년초 기초잔액 구한다.(회사 전체)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_date">조회일자(이 날짜까지의 잔액)</param>
        /// <param name="_accountCode">계정과목코드</param>
        /// <param name="_ocode">회사코드</param>
        /// <param name="_debit"></param>
        /// <param name="_credit"></param>
        public static double GetAccountBeginningBalance(Database _db, DateTime _date, string _accountCode, int _ocode, out double _debit, out double _credit)
        {
            // Out values are cleared first, so they are defined on every return path, including
            // the early zero returns.
            _debit = 0;
            _credit = 0;

            #region query

            // Sums the previous year's closing debit and credit for one account with this year's
            // detail debits and credits before the given date. It then reads the account's balance
            // side to decide the sign.
            StringBuilder query = new StringBuilder();
            query.Append("SELECT IFNULL(b.dr_amt, 0) AS debit, IFNULL(b.cr_amt, 0) AS credit");
            query.Append(" FROM account_yearly_bs b");
            query.AppendFormat(" WHERE b.yyyy = {0}", _date.Year - 1);
            query.AppendFormat(" AND b.ocode = {0}", _ocode);
            query.AppendFormat(" AND b.account_code = '{0}'", ToSqlText(_accountCode));
            query.Append(" UNION ALL ");
            query.Append("SELECT IFNULL(SUM(d.dr_amt), 0) AS debit, IFNULL(SUM(d.cr_amt), 0) AS credit");
            query.Append(" FROM accountbook_m m");
            query.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            query.AppendFormat(" WHERE m.dealdate >= '{0:yyyy-01-01}'", _date);
            // Exclusive end, so the figure is the balance at the start of the given date.
            query.AppendFormat(" AND m.dealdate < '{0:yyyy-MM-dd}'", _date);
            query.AppendFormat(" AND m.ocode = {0}", _ocode);
            query.AppendFormat(" AND d.account_code = '{0}'", ToSqlText(_accountCode));

            #endregion

            DataTable dt = _db.GetDataTable(query.ToString(), true, false);
            if (dt == null) return 0;
            if (dt.Rows.Count == 0)
            {
                dt.Dispose();
                return 0;
            }

            double balance = 0;
            foreach (DataRow dr in dt.Rows)
            {
                _debit += (double)dr["debit"];
                _credit += (double)dr["credit"];
            }

            dt.Dispose();

            // The balance side comes from the accounts table. The overload below takes it as an
            // argument instead.
            string sql = string.Format("SELECT balance_side FROM accounts WHERE code = '{0}'", ToSqlText(_accountCode));
            object obj = _db.ExecuteScalar(sql, false);
            // Example: debit 1000 and credit 400 give 600 for a debit-side account and -600 for
            // any other.
            if (Convert.ToSByte(obj) == (sbyte)AccountDrCrType.Debit)
                balance = _debit - _credit;
            else
                balance = _credit - _debit;

            return balance;
        }
        
        /// <summary>
        /// 계정과목 년초 기초잔액액
        /// </summary>
        /// <param name="_date">조회일자(이 날짜까지의 잔액)</param>
        /// <param name="_accountCode">계정과목코드</param>
        /// <param name="_ocode">회사코드</param>
        /// <param name="_balanceSide">AccountDrCrType</param>
        /// <param name="_isSumChildAccount">하위과목으로 조회 여부</param>
        /// <param name="_debit"></param>
        /// <param name="_credit"></param>
        public static double GetAccountBeginningBalance(Database _db, DateTime _date, string _accountCode, int _ocode, AccountDrCrType _balanceSide, bool _isSumChildAccount, out double _debit, out double _credit, string[] _accountArray = null)
        {
            // Same result as the overload above, but the caller supplies the balance side and may
            // widen the account filter.
            _debit = 0;
            _credit = 0;

            #region query

            StringBuilder query = new StringBuilder();
            query.Append("SELECT IFNULL(b.dr_amt, 0) AS debit, IFNULL(b.cr_amt, 0) AS credit");
            query.Append(" FROM account_yearly_bs b");
            query.AppendFormat(" WHERE b.yyyy = {0}", _date.Year - 1);
            query.AppendFormat(" AND b.ocode = {0}", _ocode);

            // When child accounts are requested and the code ends in 00 from position 3 onward,
            // every code sharing the first three characters is included. For example, 10300
            // becomes LIKE '103%', while 10310 stays an exact match. Codes shorter than three
            // characters throw.
            if (_isSumChildAccount && _accountCode.Substring(3) == "00")
            {
                // The opening parenthesis here is closed after the optional extra codes, so the OR
                // terms stay inside the account condition and do not bypass the year and ocode
                // filters.
                query.AppendFormat(" AND (b.account_code LIKE '{0}%'", ToSqlText(_accountCode.Substring(0, 3)));
            }
            else
            {
                query.AppendFormat(" AND (b.account_code = '{0}'", ToSqlText(_accountCode));
            }

            // Each extra code is OR-ed onto the account condition, so the result covers the main
            // code or prefix plus these codes.
            if (_accountArray != null && _accountArray.Length > 0)
            {
                for (int i = 0; i < _accountArray.Length; i++)
                {
                    query.AppendFormat(" OR b.account_code = '{0}' ", ToSqlText(_accountArray[i].ToString()));
                }
            }
            // Closes the account condition opened above.
            query.Append(" )");

            // The current-year half repeats the same account filter, so the carried-forward
            // figures and this year's figures cover the same accounts.
            query.Append(" UNION ALL ");
            query.Append("SELECT IFNULL(SUM(d.dr_amt), 0) AS debit, IFNULL(SUM(d.cr_amt), 0) AS credit");
            query.Append(" FROM accountbook_m m");
            query.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            query.AppendFormat(" WHERE m.dealdate >= '{0:yyyy-01-01}'", _date);
            query.AppendFormat(" AND m.dealdate < '{0:yyyy-MM-dd}'", _date);
            query.AppendFormat(" AND m.ocode = {0}", _ocode);

            if (_isSumChildAccount && _accountCode.Substring(3) == "00")
            {
                query.AppendFormat(" AND (d.account_code LIKE '{0}%'", ToSqlText(_accountCode.Substring(0, 3)));
            }
            else
            {
                query.AppendFormat(" AND (d.account_code = '{0}'", ToSqlText(_accountCode));
            }

            if (_accountArray != null && _accountArray.Length > 0)
            {
                for (int i = 0; i < _accountArray.Length; i++)
                {
                    query.AppendFormat(" OR d.account_code = '{0}' ", ToSqlText(_accountArray[i].ToString()));
                }
            }
            query.Append(" )");

            #endregion

            // The yearly half may return several rows when a prefix matches several accounts. The
            // loop sums them all.
            DataTable dt = _db.GetDataTable(query.ToString(), true, false);
            if (dt == null) return 0;
            if (dt.Rows.Count == 0)
            {
                dt.Dispose();
                return 0;
            }

            double balance = 0;
            foreach (DataRow dr in dt.Rows)
            {
                _debit += (double)dr["debit"];
                _credit += (double)dr["credit"];
            }

            dt.Dispose();

            // The sign follows the supplied side only. No lookup is made here.
            if (_balanceSide == AccountDrCrType.Debit)
                balance = _debit - _credit;
            else
                balance = _credit - _debit;

            return balance;
        }

        /// <summary>
        /// 거래처별 년초 기초잔액액
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_date">조회일자(이 날짜까지의 잔액)</param>
        /// <param name="_acntCustomerCode">계정거래처코드</param>
        /// <param name="_accountCode">계정과목코드</param>
        /// <param name="_ocode">회사코드</param>
        /// <param name="_balanceSide">AccountDrCrType</param>
        /// <param name="_isSumChildAccount">하위과목으로 조회 여부</param>
        /// <param name="_debit"></param>
        /// <param name="_credit"></param>
        public static double GetCustomerBeginningBalance(Database _db, DateTime _date, string _acntCustomerCode, string _accountCode, int _ocode, AccountDrCrType _balanceSide, bool _isSumChildAccount, out double _debit, out double _credit)
        {
            // Combines a customer's carried-forward amounts from the yearly customer table with
            // this year's detail lines before the date. An empty account code means all accounts,
            // limited in the second query by category and summary code.
            _debit = 0;
            _credit = 0;

            #region query

            StringBuilder query = new StringBuilder();
            query.Clear();
            // The yearly customer table holds one amount column. Grouping by the account's balance
            // side lets the loop below put debit-side sums into debit and all others into credit.
            query.Append("SELECT a.balance_side, SUM(b.amt) AS sum_amt");
            query.Append(" FROM account_yearly_cust b");
            query.Append(" INNER JOIN accounts a ON b.account_code = a.code");
            query.AppendFormat(" WHERE b.yyyy = {0}", _date.Year - 1);
            query.AppendFormat(" AND b.ocode = {0}", _ocode);
            // Every query here is restricted to this customer code.
            query.AppendFormat(" AND b.ac_ccode = '{0}'", ToSqlText(_acntCustomerCode));

            // An empty account code adds no account filter to the yearly query, so every account
            // of the customer counts there.
            if (_accountCode != string.Empty)
            {
                if (_isSumChildAccount && _accountCode.Substring(3) == "00")
                {
                    query.AppendFormat(" AND b.account_code LIKE '{0}%'", ToSqlText(_accountCode.Substring(0, 3)));
                }
                else
                {
                    query.AppendFormat(" AND b.account_code = '{0}'", ToSqlText(_accountCode));
                }
            }

            // Gives at most one row per balance side.
            query.Append(" GROUP BY a.balance_side");

            #endregion

            // Unlike the account methods, a null or empty result does not return early. The method
            // continues to the current-year query.
            DataTable dt = _db.GetDataTable(query.ToString(), true, false);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Example: debit-side sums of 800 and credit-side sums of 200 start the totals
                    // at debit 800 and credit 200.
                    if (Convert.ToSByte(dr["balance_side"]) == (sbyte)AccountDrCrType.Debit)
                        _debit += (double)dr["sum_amt"];
                    else
                        _credit += (double)dr["sum_amt"];
                }

                dt.Dispose();
            }

            #region query END

            // Reuses the builder for the current-year query.
            query.Clear();
            query.Append("SELECT IFNULL(SUM(d.dr_amt), 0) AS debit, IFNULL(SUM(d.cr_amt), 0) AS credit");
            query.Append(" FROM accountbook_m m");
            query.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");

            // The accounts join is needed only when the category and summary-code filters below
            // apply.
            if (_accountCode == string.Empty)
            {
                query.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            }

            query.AppendFormat(" WHERE m.dealdate >= '{0:yyyy-01-01}'", _date);
            query.AppendFormat(" AND m.dealdate < '{0:yyyy-MM-dd}'", _date);
            query.AppendFormat(" AND m.ocode = {0}", _ocode);
            query.AppendFormat(" AND d.ac_ccode = '{0}'", ToSqlText(_acntCustomerCode));

            if (_accountCode != string.Empty)
            {
                if (_isSumChildAccount && _accountCode.Substring(3) == "00")
                {
                    query.AppendFormat(" AND d.account_code LIKE '{0}%'", ToSqlText(_accountCode.Substring(0, 3)));
                }
                else
                {
                    query.AppendFormat(" AND d.account_code = '{0}'", ToSqlText(_accountCode));
                }
            }
            else
            {
                // These lists limit the all-accounts case to the categories and summary codes
                // named in the comment that follows.
                query.Append(" AND a.cate_code IN ('111', '121', '122', '124', '210', '220')");
                query.Append(" AND a.sum_code NOT IN ('10100', '13500', '25500')");
                //# 111(유동자산), 121(매출채권), 122(미수금), 124(가지급금), 210(유동부채), 220(비유동부채)
                //# 10100(보통예금)
                //# 13500(선급금)
                //# 25500(선수금)
            }

            #endregion

            // Continuing the example, current-year debit 100 and credit 50 bring the totals to 900
            // and 250, so a debit-side result is 650.
            dt = _db.GetDataTable(query.ToString(), true, false);
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    _debit += (double)dr["debit"];
                    _credit += (double)dr["credit"];
                }
                dt.Dispose();
            }

            // Sign is set by the caller's balance side, not by the sides found in the data.
            double balance = 0;
            if (_balanceSide == AccountDrCrType.Debit)
                balance = _debit - _credit;
            else
                balance = _credit - _debit;

            return balance;
        }
        
        /// <summary>
        /// 거래처의 잔액 방향
        /// </summary>
        public static AccountDrCrType GetCustomerBalanceSide(Database _db, string _acntCustomerCode)
        {
            // Debit is the answer when the customer has no yearly rows.
            AccountDrCrType balanceSide = AccountDrCrType.Debit;

            #region query

            StringBuilder query = new StringBuilder();
            // Counts the customer's yearly entries per balance side across all years and
            // companies.
            query.Append("SELECT a.balance_side, COUNT(b.amt)");
            query.Append(" FROM account_yearly_cust b");
            query.Append(" INNER JOIN accounts a ON b.account_code = a.code");
            query.AppendFormat(" WHERE b.ac_ccode = '{0}'", ToSqlText(_acntCustomerCode));
            query.Append(" GROUP BY a.balance_side");
            // Orders by the count column, so the first row is the side with the most entries. The
            // order between equal counts is not defined.
            query.Append(" ORDER BY 2 DESC");

            #endregion

            // Uses the row returned for this query. A null result keeps the Debit default.
            DataRow dr = _db.GetDataRow(query.ToString());
            if (dr == null) return balanceSide;

            // The stored side value is cast straight into the enum.
            balanceSide = (AccountDrCrType)Convert.ToSByte(dr["balance_side"]);

            dr.Table.Dispose();

            return balanceSide;
        }

        /// <summary>
        /// 계정별원장, 거래처계정별원장의 '월계' 행 추가
        /// </summary>
        public static void AddMonthlyAccount(DataTable _dtTable, string _dateField, string[] _sumFields, string _captionField, string _monthlyTotCaption, string _totCaption)
        {
            // The first row is treated as the carried-forward row and is never counted in a month,
            // so a table holding only that row gets no totals.
            if (_dtTable.Rows.Count <= 1) return;

            int i = 0;
            string currMonth = string.Empty;
            double[] monthlyTot = new double[_sumFields.Length];
            double[] grandTot = new double[_sumFields.Length];

            // The first row seeds the running cumulative totals. A null sum field counts as 0.
            DataRow dr = _dtTable.Rows[i];
            for (int s = 0; s < _sumFields.Length; s++)
            {
                grandTot[s] = dr[_sumFields[s]] == DBNull.Value ? 0 : (double)dr[_sumFields[s]];
            }
            i++;

            // Rows are expected to be sorted by date. A month change closes the previous month.
            for (; i < _dtTable.Rows.Count; i++)
            {
                dr = _dtTable.Rows[i];
                // The month key is the first seven characters of the value's text, which holds
                // year and month only when that text begins in the form yyyy-MM.
                string month = dr[_dateField].ToString().Substring(0, 7);
                if (currMonth == string.Empty)
                {
                    currMonth = month;
                }
                else if (currMonth != month)
                {
                    // Both total rows are inserted before the current row, and i moves past them
                    // by reference, so the current row is still at index i and is added to the new
                    // month below. Example: opening, A1, A2, B1 becomes opening, A1, A2, month A,
                    // cumulative, B1.
                    InsertRowMonthlyAccount(_dtTable, _sumFields, _captionField, _monthlyTotCaption, _totCaption, ref i, monthlyTot, grandTot);
                    currMonth = month;
                }

                for (int s = 0; s < _sumFields.Length; s++)
                {
                    monthlyTot[s] += dr[_sumFields[s]] == DBNull.Value ? 0 : (double)dr[_sumFields[s]];
                }
            }

            // After the loop i equals the row count, so the last month's two rows are appended at
            // the end.
            InsertRowMonthlyAccount(_dtTable, _sumFields, _captionField, _monthlyTotCaption, _totCaption, ref i, monthlyTot, grandTot);
        }

        private static void InsertRowMonthlyAccount(DataTable _dtTable, string[] _sumFields, string _captionField, string _monthlyTotCaption, string _totCaption, ref int _idx, double[] _monthlyTot, double[] _grandTot)
        {
            //합계/누계
            for (int s = 0; s < _sumFields.Length; s++)
            {
                // The cumulative total is updated before it is displayed, so the cumulative row
                // includes the month just closed.
                _grandTot[s] += _monthlyTot[s];
            }

            //월합계
            DataRow dr = _dtTable.NewRow();
            // The table must have a rowtype column. Here 1 marks a month total and 2 a cumulative
            // total.
            dr[_captionField] = _monthlyTotCaption;
            dr["rowtype"] = 1;
            for (int s = 0; s < _sumFields.Length; s++)
            {
                if (_monthlyTot[s] != 0)
                {
                    dr[_sumFields[s]] = _monthlyTot[s];
                }
            }
            // Zero sums are left unset, so they show as DBNull. Each insert shifts the data row
            // that sat at this index one place down.
            _dtTable.Rows.InsertAt(dr, _idx++);

            //월누계
            dr = _dtTable.NewRow();
            dr[_captionField] = _totCaption;
            dr["rowtype"] = 2;
            for (int s = 0; s < _sumFields.Length; s++)
            {
                if (_grandTot[s] != 0)
                {
                    dr[_sumFields[s]] = _grandTot[s];
                }
            }
            _dtTable.Rows.InsertAt(dr, _idx++);

            // Only the monthly totals are cleared. The caller's array object is kept, so the next
            // month starts from zero while cumulative totals continue.
            Array.Clear(_monthlyTot, 0, _monthlyTot.Length);
        }

        /// <summary>
        /// 계정별원장, 거래처별원장의 '일계잔액', '월계잔액', '누계잔액' 행 추가
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_dateField">날짜 필드 명칭</param>
        /// <param name="_sumFields">합계 필드 명칭들</param>
        /// <param name="_captionField">디스플레이 항목 필드 명칭</param>
        /// <param name="_dailyTotCaption">"일계" 문자열</param>
        /// <param name="_monthlyTotCaption">"월계" 문자열</param>
        /// <param name="_totCaption">"누계" 문자열</param>
        public static void AddDailyAccount(DataTable _dtTable, string _dateField, string[] _sumFields, string _captionField, string _dailyTotCaption, string _monthlyTotCaption, string _totCaption)
        {
            // Inserts daily (rowtype 0), monthly (1) and cumulative (2) rows into a date-sorted
            // table.
            if (_dtTable.Rows.Count == 0) return;

            // A first row with no date is taken as the carried-forward row. Without one,
            // cumulative totals start at 0.
            bool isBf = _dtTable.Rows[0][_dateField] == DBNull.Value;
            if (isBf && _dtTable.Rows.Count <= 1) return;   //DB tblName 함수에서 전기이월을 넣어주고 있다.

            int i = 0;
            string currDate = string.Empty;
            string currMonth = string.Empty;
            double[] dailyTot = new double[_sumFields.Length];
            double[] monthlyTot = new double[_sumFields.Length];
            double[] grandTot = new double[_sumFields.Length];
            bool atEnd = false;

            // The carried-forward row seeds the cumulative totals and is skipped by the loop.
            if (isBf)   //전기이월
            {
                DataRow dr = _dtTable.Rows[i];
                for (int s = 0; s < _sumFields.Length; s++)
                {
                    grandTot[s] = dr[_sumFields[s]] == DBNull.Value ? 0 : (double)dr[_sumFields[s]];
                }
                i++;
            }
            
            // i is advanced inside the body, because inserted rows and re-read rows need different
            // steps.
            for (; i < _dtTable.Rows.Count; )
            {
                DataRow dr = _dtTable.Rows[i];
                // The day key is the first ten characters and the month key the first seven, taken
                // from the value's text.
                string date = dr[_dateField].ToString().Substring(0, 10);
                string month = dr[_dateField].ToString().Substring(0, 7);
                if (currMonth == string.Empty)
                {
                    currDate = date;
                    currMonth = month;
                }

                // The daily total is written when the date changes, or when the last data row is
                // reached. On the last row of the current day, that row is added to the day first,
                // and the index is moved past it so the total lands after it.
                if (currDate != date || i == _dtTable.Rows.Count - 1)
                {
                    // Only the last row of the current day takes this branch. A last row that
                    // starts a new day is handled on a second pass.
                    if (i == _dtTable.Rows.Count - 1 && currDate == date)
                    {
                        atEnd = true;
                        for (int s = 0; s < _sumFields.Length; s++)
                        {
                            dailyTot[s] += dr[_sumFields[s]] == DBNull.Value ? 0 : (double)dr[_sumFields[s]];
                        }
                        i++;
                    }

                    // The finished day is added into the month before the daily row is written.
                    for (int s = 0; s < _sumFields.Length; s++)
                    {
                        monthlyTot[s] += dailyTot[s];
                    }

                    //합계
                    DataRow drDaily = _dtTable.NewRow();
                    drDaily[_captionField] = _dailyTotCaption;
                    drDaily["rowtype"] = 0;
                    for (int s = 0; s < _sumFields.Length; s++)
                    {
                        if (dailyTot[s] != 0)
                        {
                            drDaily[_sumFields[s]] = dailyTot[s];
                        }
                    }
                    // Placed before the row that started the new day. After i++ that row is again
                    // at index i.
                    _dtTable.Rows.InsertAt(drDaily, i);
                    i++;

                    // The day is cleared only after it has been added into the month.
                    Array.Clear(dailyTot, 0, dailyTot.Length);
                    currDate = date;
                }

                // A new month or the end of the data closes the month. Its rows go after the daily
                // row just written. Example with no carried-forward row: d1, d1, d2 in one month
                // ends as d1, d1, day, d2, day, month, cumulative.
                if (currMonth != month || atEnd)
                {
                    for (int s = 0; s < _sumFields.Length; s++)
                    {
                        grandTot[s] += monthlyTot[s];
                    }

                    //월합계
                    DataRow drTotal = _dtTable.NewRow();
                    drTotal[_captionField] = _monthlyTotCaption;
                    drTotal["rowtype"] = 1;
                    for (int s = 0; s < _sumFields.Length; s++)
                    {
                        if (monthlyTot[s] != 0)
                        {
                            drTotal[_sumFields[s]] = monthlyTot[s];
                        }
                    }
                    _dtTable.Rows.InsertAt(drTotal, i);
                    i++;

                    //누계
                    drTotal = _dtTable.NewRow();
                    drTotal[_captionField] = _totCaption;
                    drTotal["rowtype"] = 2;
                    for (int s = 0; s < _sumFields.Length; s++)
                    {
                        if (grandTot[s] != 0)
                        {
                            drTotal[_sumFields[s]] = grandTot[s];
                        }
                    }
                    _dtTable.Rows.InsertAt(drTotal, i);
                    i++;
                    // At the end the last row has already been counted, so the loop stops before
                    // that row would be added to the day again.
                    if (atEnd) break;

                    // Cleared only when continuing, ready for the month that starts at the current
                    // row.
                    Array.Clear(monthlyTot, 0, monthlyTot.Length);
                    currMonth = month;
                }

                // A last row of a new day is read again, now as the last row of its own day.
                if (i == _dtTable.Rows.Count - 1) continue;

                // A row that did not close a day is added to its day's totals here.
                for (int s = 0; s < _sumFields.Length; s++)
                {
                    dailyTot[s] += dr[_sumFields[s]] == DBNull.Value ? 0 : (double)dr[_sumFields[s]];
                }

                i++;
            }
        }
        /// <summary>
        /// 입력시스템의 금액의 증가,감소       등록.수정.삭제.내역상세에서   
        /// 회계전표연동사용은 year master detail에서 호환사용(매입매출은 조회사용안함)
        /// 합계잔액시산표.현금출금전표.현금입금전표.대체전표 json전송시 사용 
        /// </summary>
        public int GetNextTransSeq(Database _db, DateTime _dealdate)
        {
            // Takes the highest transseq on the deal date across every ocode and adds one. IFNULL
            // makes the first number on an empty date 1. For example, an existing maximum of 4
            // gives 5.
            string query = "SELECT IFNULL(MAX(transseq), 0) + 1 FROM accountbook_m WHERE dealdate = '" + _dealdate.ToString("yyyy-MM-dd") + "'";
            return GMod.ConvertToInt(_db.ExecuteScalar(query, false));
        }
    }
}
