/*
 * Stores one yearly cost-of-sales line per year, office and account in account_yearly_salecost,
 * holding inventory and purchase movements plus the resulting end inventory and sale cost.
 * InsertRow and UpdateRow validate through IsValidInput unless the caller says it already did.
 * They then write literal SQL and, on success, stamp the DataRow's timestamps locally and call
 * AcceptChanges. The remaining methods are read-side helpers for the cost statement.
 * GetCostDetailsAmount maps a statement column to a ledger account and delegates to
 * SumAccountBook, while the two end-inventory getters read either the yearly balance sheet or the
 * stored row.
 */
using System.Text;
using System.Windows;
using System.Data;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main.DbObject
{
    class AccountYearlySaleCostTable : TableBase
    {
        private const string TABLE_NAME = "account_yearly_salecost";
        private const string PKEY1 = "yyyy";
        private const string PKEY2 = "ocode";
        private const string PKEY3 = "account_code";

        public AccountYearlySaleCostTable(Database _db)
            : base(_db, TABLE_NAME, PKEY1, true, PKEY2, true, PKEY3, false)
        {
        }

        /// <summary>
        /// Doubles backslashes and single quotes so text can sit inside a quoted SQL literal; null
        /// becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(object _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.ToString().Replace("\\", "\\\\").Replace("'", "''");
        }

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (! _isCheckedValidity)
            {
                if (! IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            string sql;

            StringBuilder sb = new StringBuilder();

            // Values are appended in the same order as the 17 listed columns. data_created comes
            // from the database's NOW(), and data_updated is not written by this statement.
            sql = "INSERT INTO account_yearly_salecost (yyyy, ocode, account_code, begin_invn, buy_in, buy_ret, dc, trans_in, trans_out, tariff_ret, losses, losses_ret, end_invn, salecost, data_created, data_creator, data_updater) VALUES (";
            m_db.InsertAppendN(sb, _dtRow[PKEY1]);
            m_db.InsertAppendN(sb, _dtRow[PKEY2]);
            m_db.InsertAppendA(sb, _dtRow[PKEY3]);
            m_db.InsertAppendN(sb, _dtRow["begin_invn"]);
            m_db.InsertAppendN(sb, _dtRow["buy_in"]);
            m_db.InsertAppendN(sb, _dtRow["buy_ret"]);
            m_db.InsertAppendN(sb, _dtRow["dc"]);
            m_db.InsertAppendN(sb, _dtRow["trans_in"]);
            m_db.InsertAppendN(sb, _dtRow["trans_out"]);
            m_db.InsertAppendN(sb, _dtRow["tariff_ret"]);
            m_db.InsertAppendN(sb, _dtRow["losses"]);
            m_db.InsertAppendN(sb, _dtRow["losses_ret"]);
            m_db.InsertAppendN(sb, _dtRow["end_invn"]);
            m_db.InsertAppendN(sb, _dtRow["salecost"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            sql = sql + sb.ToString();

            // Zero affected rows counts as failure, and the DataRow is then left untouched.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // Both timestamps get the local clock so the in-memory row has values without a
            // re-read. AcceptChanges then clears the row's pending-change state.
            System.DateTime now = System.DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (! _isCheckedValidity)
            {
                if (! IsValidInput(SaveMode.EDIT, _dtRow))
                    return false;
            }

            string sql;

            StringBuilder sb = new StringBuilder();

            // Only the amount columns and data_updater are set. The three key columns are never
            // changed here, so a row can only move to another key by being deleted and inserted
            // again.
            sql = "UPDATE account_yearly_salecost SET ";
            m_db.UpdateAppendN(sb, _dtRow, "begin_invn");
            m_db.UpdateAppendN(sb, _dtRow, "buy_in");
            m_db.UpdateAppendN(sb, _dtRow, "buy_ret");
            m_db.UpdateAppendN(sb, _dtRow, "dc");
            m_db.UpdateAppendN(sb, _dtRow, "trans_in");
            m_db.UpdateAppendN(sb, _dtRow, "trans_out");
            m_db.UpdateAppendN(sb, _dtRow, "tariff_ret");
            m_db.UpdateAppendN(sb, _dtRow, "losses");
            m_db.UpdateAppendN(sb, _dtRow, "losses_ret");
            m_db.UpdateAppendN(sb, _dtRow, "end_invn");
            m_db.UpdateAppendN(sb, _dtRow, "salecost");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            // The row is located by the three key fields registered with the base class. Year and
            // office are written unquoted, and the account code is quoted and escaped. For
            // example, 2023, 1, 45100 gives WHERE yyyy=2023 AND ocode=1 AND account_code='45100'.
            sb.AppendFormat(
                " WHERE yyyy={0} AND ocode={1} AND account_code='{2}'",
                _dtRow[KeyField],
                _dtRow[KeyField2],
                EscapeSqlText(_dtRow[KeyField3])
            );
            sql = sql + sb.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            _dtRow["data_updated"] = System.DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        public override bool DeleteRow(string _pkey1, string _pkey2, string _pkey3, bool _isCheckedValidity = false)
        {
            if (! _isCheckedValidity)
            {
                // IsValidDelete in this class accepts every key, so this check never blocks the
                // delete.
                if (! IsValidDelete(_pkey1, _pkey2, _pkey3))
                    return false;
            }

            // A delete that removes no row shows the failure message and returns false.
            if (m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy='{1}' AND ocode='{2}' AND account_code='{3}'", TableName, EscapeSqlText(_pkey1), EscapeSqlText(_pkey2), EscapeSqlText(_pkey3)) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }
            
            return true;
        }

        public int DeleteYear(int _year, int _ocode)
        {
            // Removes every row for one year and office in a single statement, with no validity
            // check and no message. It returns the affected-row count, so 0 means no rows existed
            // for that pair.
            return m_db.ExecuteNonQuery("DELETE FROM {0} WHERE yyyy={1} AND ocode={2}", TableName, _year, _ocode);
        }

        /// <summary>
        /// Checks stop at the first failure, so the user sees one message at a time. All three key
        /// parts are required in both add and edit modes.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // PKEY -> 필수 체크
            if (! base.IsValidInput(_saveMode, _dtRow))
                return false;

            // 년도 -> 필수 체크
            if (!IsValidCaseRequired(Properties.Resources.Str06640, PKEY1, _dtRow)) 
                return false;

            // 오피스코드 -> 필수 체크
            if (!IsValidCaseRequired(Properties.Resources.Str01333, PKEY2, _dtRow))
                return false;

            // 계정코드 -> 필수 체크
            if (!IsValidCaseRequired(Properties.Resources.Str00742, PKEY3, _dtRow))
                return false;

            if (_saveMode != SaveMode.ADDNEW)
            {
            }

            return true;
        }

        public override bool IsValidDelete(string _pkey1, string _pkey2, string _pkey3)
        {
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Only cost accounts 45100 and 45500 are mapped, to summary codes 14600 and 15000
        /// respectively. Any other account returns 0 without a query.
        /// </summary>
        public double GetEndInventoryByYearlyBs(string _accountCode, int _year, int _officeCode)
        {
            string targetSumCode = string.Empty;

/*
45100
기초재고       14600   차변
당기매입액     14700   차변
매입환출액     14800   대변
당기매입할인액 14900   대변
기말제품재고   14600   대변
기말재공품재고 15000   대변
 */
            switch (_accountCode)
            {
                case "45100":
                    targetSumCode = "14600";
                    break;
                case "45500":
                    targetSumCode = "15000";
                    break;
            }
            if (targetSumCode == string.Empty)
            {
                return 0;
            }

            StringBuilder sb = new StringBuilder();
            // Computes the net debit balance of every account whose summary code matches, for one
            // year and office. IFNULL keeps an empty sum at 0; for example, debits 1,000 and
            // credits 400 give 600.
            sb.Append("SELECT IFNULL(SUM(d.dr_amt),0) - IFNULL(SUM(d.cr_amt),0)");
            sb.Append(" FROM account_yearly_bs d");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            sb.AppendFormat(" WHERE d.yyyy = {0}", _year);
            sb.AppendFormat(" AND d.ocode = {0}", _officeCode);
            sb.AppendFormat(" AND a1.sum_code = '{0}'", targetSumCode);

            object obj = m_db.ExecuteScalarObject(sb.ToString());
            if (obj == null || obj == System.DBNull.Value)
                return 0;

            return (double)obj;
        }

        /// <summary>
        /// Builds one SUM query over ledger detail lines joined to their headers, filtered by date
        /// range (inclusive), office and account. With _isBalance it selects two sums, the chosen
        /// side first, and returns first minus second: Debit gives debit minus credit, and Credit
        /// gives credit minus debit. Without _isBalance it sums only the chosen side.
        /// </summary>
        private double SumAccountBook(string _accountCode, AccountDrCrType _drCr, bool _isBalance, System.DateTime _dateFrom, System.DateTime _dateTo, int _officeCode)
        {
            string str_sumColumn;
            if (_isBalance)
                str_sumColumn = _drCr == AccountDrCrType.Debit ? "SUM(d.dr_amt), SUM(d.cr_amt)" : "SUM(d.cr_amt), SUM(d.dr_amt)";
            else
                str_sumColumn = _drCr == AccountDrCrType.Debit ? "SUM(d.dr_amt)" : "SUM(d.cr_amt)";

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT {0}", str_sumColumn);
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", _dateFrom.ToString("yyyy-MM-dd"), _dateTo.ToString("yyyy-MM-dd"));
            sb.AppendFormat(" AND m.ocode = {0}", _officeCode);
            sb.AppendFormat(" AND d.account_code = '{0}'", _accountCode);
            
            if (_isBalance)
            {
                DataRow dr = m_db.GetDataRow(sb.ToString());
                // No returned row yields 0, and null sums inside a returned row go through
                // ConvertDbToDouble.
                if (dr == null)
                {
                    return 0;
                }
                double dr_amt = GMod.ConvertDbToDouble(dr[0]);
                double cr_amt = GMod.ConvertDbToDouble(dr[1]);

                return dr_amt - cr_amt;
            }
            else
            {
                // A null or DBNull sum, as when no lines match, gives 0.
                object obj = m_db.ExecuteScalarObject(sb.ToString());
                if (obj == null || obj == System.DBNull.Value)
                    return 0;
                return (double)obj;
            }
        }

        /// <summary>
        /// Reads the end_invn stored for the year, office and account. The raw scalar, including
        /// the result for a missing row, is passed through ConvertDbToDouble.
        /// </summary>
        public double GetEndInventoryByYearlyIs(string _accountCode, int _year, int _officeCode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT end_invn FROM account_yearly_salecost");
            sb.AppendFormat(" WHERE yyyy = {0}", _year);
            sb.AppendFormat(" AND ocode = {0}", _officeCode);
            sb.AppendFormat(" AND account_code = '{0}'", EscapeSqlText(_accountCode));

            return GMod.ConvertDbToDouble(m_db.ExecuteScalarObject(sb.ToString()));
        }

        /// <summary>
        /// 매출원가명세서의 해당 금액을 가져온다.
        /// </summary>
        public double GetCostDetailsAmount(string _costAccountCode, int _columnIndex, System.DateTime _dateFrom, System.DateTime _dateTo, int _officeCode)
        {
            // These defaults ask for a credit-minus-debit balance over the period. Column 1
            // overrides them to a plain debit total.
            string targetCode = string.Empty;
            AccountDrCrType drCrType = AccountDrCrType.Credit;
            bool isBalance = true;

            // Account 45100 has its own column map, and every other cost account uses the second
            // map. Column numbers without a case, such as 4 or 5, return 0.
            if (_costAccountCode == "45100")
            {
                switch (_columnIndex)
                {
                    case 1: // 기초재고
                        targetCode = "14600";
                        drCrType = AccountDrCrType.Debit;
                        isBalance = false;
                        break;
                    case 2: // 당기매입액-매입액
                        targetCode = "14700";
                        break;
                    // For example, with 45100, column 3 sums account 14800 and returns credits
                    // minus debits: credits 500 and debits 200 give 300.
                    case 3: // 당기매입액-매입환출액
                        targetCode = "14800";
                        break;
                    case 6: // 당기매입액-매입에누리액
                        targetCode = "14900";
                        break;
                    case 10: // 기말재고
                        targetCode = "14600";
                        break;
                    default:
                        return 0;
                }
            }
            else
            {
                switch (_columnIndex)
                {
                    case 1: // 기초재공품재고액
                        targetCode = "15300";
                        drCrType = AccountDrCrType.Debit;
                        isBalance = false;
                        break;
                    case 2: // 당기제품(상품)제조원가
                        targetCode = "15400";
                        break;
                    case 3: // 타계정에서대체액
                        targetCode = "15500";
                        break;
                    case 10: // 기말재공품재고액
                        targetCode = "15300";
                        break;
                    default:
                        return 0;
                }
            }
            if (targetCode == string.Empty)
            {
                return 0;
            }
            // 잔액이라도 차변과 대변 구분값을 입력해야 잔액을 찾는다.

            return SumAccountBook(targetCode, drCrType, isBalance, _dateFrom, _dateTo, _officeCode);
        }
    }
}
