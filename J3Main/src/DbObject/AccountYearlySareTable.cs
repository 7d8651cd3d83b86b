/*
 * Keeps yearly amounts per office as a master/detail pair: one account_yearly_sare_m row per year
 * and ocode, and numbered account_yearly_sare_d rows under it keyed by midx and seq. InsertRow
 * creates the master on demand when given midx -1 and returns the new midx through its ref
 * parameter, so later detail rows for the same year can reuse it. GetMidx finds an existing master
 * the same way, and DeleteYear uses it to remove a whole year. The summing queries read these
 * details, and GetNetIncome totals ledger lines from the accountbook tables, optionally excluding
 * the entry that GetAcntMidxEarnings finds.
 */
using MjLib.DB;
using System.Data;
using System.Text;

namespace J3Main.DbObject
{
    class AccountYearlySareTable : TableBase
    {
        private const string TABLE_NAME = "account_yearly_sare_d";
        private const string PKEY1 = "midx";
        private const string PKEY2 = "seq";

        /// <summary>
        /// Registers the detail table with a two-column key, midx plus seq, for the base class.
        /// </summary>
        public AccountYearlySareTable(Database _db) : base(_db, TABLE_NAME, PKEY1, true, PKEY2, true)
        {
        }

        /// <summary>
        /// A _midx of -1 means no master exists yet; one is inserted first and _midx is replaced by
        /// its new id before the detail insert. If the master insert succeeds but the detail insert
        /// fails, the caller's _midx has already changed.
        /// </summary>
        public bool InsertRow(ref int _midx, int _year, int _ocode, DataRow _dtRow)
        {
            string sql;
            StringBuilder sbValues = new StringBuilder();

            if (_midx == -1)
            {
                sql = "INSERT INTO account_yearly_sare_m (yyyy, ocode, dealdate) VALUES (";
                GVar.Db.InsertAppendN(sbValues, _year);
                GVar.Db.InsertAppendN(sbValues, _ocode);
                // The master's dealdate is month 2, day 25 of the year after _year.
                GVar.Db.InsertAppendD(sbValues, new System.DateTime(_year + 1, 2, 25));
                sbValues.Append(")");
                sql += sbValues.ToString();
                if (m_db.ExecuteNonQuery(sql) <= 0)
                    return false;

                // The new master id is read right after its insert. The builder is cleared so the
                // detail VALUES list starts empty rather than after the master's values.
                _midx = m_db.GetLastInsertID();
                sbValues.Clear();
            }

            sql = "INSERT INTO account_yearly_sare_d (midx, seq, amt, data_created, data_creator, data_updater) VALUES (";
            GVar.Db.InsertAppendN(sbValues, _midx);
            // seq and amt come from the caller's row, so the row must already carry its seq.
            GVar.Db.InsertAppendN(sbValues, _dtRow[PKEY2]);
            GVar.Db.InsertAppendN(sbValues, _dtRow["amt"]);
            GVar.Db.InsertAppendN(sbValues, "NOW()");
            // The login user code fills both the creator and updater columns on insert.
            GVar.Db.InsertAppendN(sbValues, GVar.LoginUser.UserCode);
            GVar.Db.InsertAppendN(sbValues, GVar.LoginUser.UserCode);
            sbValues.Append(")");
            sql += sbValues.ToString();
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The row is marked unchanged only after the detail insert succeeds; on failure it
            // keeps its pending changes.
            _dtRow.AcceptChanges();
            return true;
        }

        public bool UpdateRow(int _midx, DataRow _dtRow)
        {
            string sql;
            StringBuilder sbValues = new StringBuilder();

            sql = "UPDATE account_yearly_sare_d SET ";

            // Only amt and data_updater are written. The row is located by the passed midx
            // together with the row's own seq.
            GVar.Db.UpdateAppendN(sbValues, _dtRow, "amt");
            GVar.Db.UpdateAppendN(sbValues, "data_updater", GVar.LoginUser.UserCode);

            sbValues.AppendFormat(" WHERE midx = {0} AND seq = {1}", _midx, _dtRow[PKEY2]);
            sql += sbValues.ToString();

            // A statement that matches no midx/seq pair affects zero rows and is reported as
            // failure.
            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            _dtRow.AcceptChanges();
            return true;
        }

        public bool DeleteRow(int _midx, int _seq)
        {
            string sql = "DELETE FROM account_yearly_sare_d" +
                         string.Format(" WHERE midx = {0} AND seq = {1}", _midx, _seq);

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns -1 when no master exists for the year and office, the same sentinel InsertRow
        /// takes to create one.
        /// </summary>
        public int GetMidx(int _year, int _ocode)
        {
            string sql = "SELECT midx FROM account_yearly_sare_m" +
                         string.Format(" WHERE yyyy = {0} AND ocode = {1}", _year, _ocode);

            object data = m_db.ExecuteScalarObject(sql);
            if (data == null || data == System.DBNull.Value)
                return -1;

            return (int)data;
        }

        /// <summary>
        /// Detail rows are deleted before their master. Only the detail count is returned, so a
        /// master with no details is still removed but the result is 0. The result is also 0 when
        /// no master exists.
        /// </summary>
        public int DeleteYear(int _year, int _ocode)
        {
            int midx = GetMidx(_year, _ocode);
            if (midx == -1)
                return 0;

            int nRet = m_db.ExecuteNonQuery(string.Format("DELETE FROM account_yearly_sare_d WHERE midx = {0}", midx));
            m_db.ExecuteNonQuery(string.Format("DELETE FROM account_yearly_sare_m WHERE midx = {0}", midx));
            return nRet;
        }

        public double GetBeforeRetainedEarnings(int _year, int _ocode)
        {
            StringBuilder sbQry = new StringBuilder();
            sbQry.Append("SELECT SUM(d.amt) FROM account_yearly_sare_m m");
            sbQry.Append(" INNER JOIN account_yearly_sare_d d ON m.midx = d.midx");
            sbQry.AppendFormat(" WHERE m.yyyy = {0}", _year);
            sbQry.AppendFormat(" AND m.ocode = {0}", _ocode);
            // Only detail rows with seq below 3000 are summed.
            sbQry.Append(" AND d.seq < 3000");

            object data = m_db.ExecuteScalarObject(sbQry.ToString());
            if (data == null || data == System.DBNull.Value)
                return 0;

            return (double)data;
        }

        public double GetAfterRetainedEarnings(int _year, int _ocode)
        {
            StringBuilder sbQry = new StringBuilder();
            // Rows with seq under 3000 add their amt and the rest subtract it. For example, seq
            // 1000 with amt 500 and seq 3000 with amt 200 give 300.
            sbQry.Append("SELECT SUM(IF(d.seq<3000, d.amt, d.amt*-1)) FROM account_yearly_sare_m m");
            sbQry.Append(" INNER JOIN account_yearly_sare_d d ON m.midx = d.midx");
            sbQry.AppendFormat(" WHERE m.yyyy = {0}", _year);
            sbQry.AppendFormat(" AND m.ocode = {0}", _ocode);

            object data = m_db.ExecuteScalarObject(sbQry.ToString());
            if (data == null || data == System.DBNull.Value)
                return 0;

            return (double)data;
        }

        public int GetAcntMidxEarnings(int _year, int _ocode)
        {
            // The month key is formed by appending 12 to the year, so _year 2023 gives yyyymm
            // 202312.
            string sql = "SELECT m.accountbook_code FROM account_earnings_m m" +
                         string.Format(" WHERE m.yyyymm = {0}12 AND m.ocode = {1}", _year, _ocode);

            object data = m_db.ExecuteScalarObject(sql);
            if (data == null || data == System.DBNull.Value)
                return -1;

            // The accountbook_code found here is compared with accountbook_m.midx in GetNetIncome.
            return (int)data;
        }

        /// <summary>
        /// Passing -1 makes the method look the excluded entry up itself. If that lookup also
        /// returns -1, no entry is excluded.
        /// </summary>
        public double GetNetIncome(int _year, int _ocode, int _acntMidEarnings)
        {
            int nAcntMidEarnings = _acntMidEarnings;

            if (nAcntMidEarnings == -1)
                nAcntMidEarnings = GetAcntMidxEarnings(_year, _ocode);

            StringBuilder sbQry = new StringBuilder();
            // Sums credits minus debits over ledger lines dated within _year whose account
            // cate_code starts with 4. Both ends of the year are inclusive.
            sbQry.Append("SELECT SUM(d.cr_amt) - SUM(d.dr_amt)");
            sbQry.Append(" FROM accountbook_m m");
            sbQry.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sbQry.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sbQry.AppendFormat(" WHERE m.dealdate BETWEEN '{0}-01-01' AND '{0}-12-31'",
                _year);
            sbQry.AppendFormat(" AND m.ocode = {0}", _ocode);
            sbQry.Append(" AND a.cate_code LIKE '4%'");
            // This keeps the entry found by GetAcntMidxEarnings out of the total.
            if (nAcntMidEarnings != -1)
                sbQry.AppendFormat(" AND m.midx <> {0}", nAcntMidEarnings);

            object data = m_db.ExecuteScalarObject(sbQry.ToString());
            if (data == null || data == System.DBNull.Value)
                return 0;

            return (double)data;
        }
    }
}
