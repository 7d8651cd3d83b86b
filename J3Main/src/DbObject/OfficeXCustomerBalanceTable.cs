/*
 * Keeps per-customer, per-office balance rows in two tables, office_x_customer_begin_balance and
 * office_x_customer_current_balance, by building SQL text and running it through the passed
 * Database. The table-level inserters go through the offices table for one customer and insert a
 * row per office. Each office's amounts come from the single matching row of an optional
 * DataTable, or are zeros. CreateOfficeXCustomerBalance instead goes through the customers table
 * for one new office. Current balances change either by overwriting from a DataRow or by adding a
 * delta to one cur_ column, and both paths record the customer through RepairListTable.InsertList
 * after a successful UPDATE.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using MjLib.DB;
using J3Main.DbObject;

namespace J3Main.DbObject
{
    internal class OfficeXCustomerBalanceTable
    {
        /// <summary>
        /// 고객사별로 지점별 초기 미수금금을 데이터테이블에 입력한다.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">고객사 코드</param>
        /// <param name="_officeXCustomerBeginBalanceRow">지점별 초기 미수금 행</param>
        /// <returns>입력성공 여부</returns>
        public static bool InsertOfficeXCustomerBeginBalance(Database _db, int _ccode, DataRow _officeXCustomerBeginBalanceRow)
        {
            // Reads ocode and the three begin_ amounts from the row through GMod conversions and
            // hands them to the typed overload; ccode comes from the argument, so any ccode column
            // in the row is not used.
            return InsertOfficeXCustomerBeginBalance(
                                    _db,
                                    _ccode,
                                    GMod.ConvertToInt(_officeXCustomerBeginBalanceRow["ocode"]),
                                    GMod.ConvertToDouble(_officeXCustomerBeginBalanceRow["begin_arrear"]),
                                    GMod.ConvertToDouble(_officeXCustomerBeginBalanceRow["begin_recvbl"]),
                                    GMod.ConvertToDouble(_officeXCustomerBeginBalanceRow["begin_pt"])
                                    );
        }
        
        /// <summary>
        /// 고객사별로 지점별 초기 미수금금을 데이터테이블에 입력한다.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">고객사 코드</param>
        /// <param name="_ocode">지점 코드</param>
        /// <returns>입력성공 여부</returns>
        public static bool InsertOfficeXCustomerBeginBalance(Database _db, int _ccode, int _ocode, double _begin_arrear, double _begin_recvbl, double _begin_pt)
        {
            // Inserts one begin-balance row per distinct YYYYMM value in customer_begin_balance,
            // all with the same amounts, or a single row with yyyymm 0 when that query gives null
            // or no rows. For example, two returned values give two inserted rows; the method
            // returns false at the first insert that affects no rows, and rows already inserted
            // for earlier values stay in place.
            string sql = string.Empty;
            StringBuilder sbFieldInsert = new StringBuilder();
            DataTable beginBalanceTable = new DataTable();
            sql = @"SELECT DISTINCT YYYYMM AS yyyymm FROM customer_begin_balance";
            beginBalanceTable = _db.GetDataTable(sql, true, false);
            if (beginBalanceTable != null && beginBalanceTable.Rows.Count > 0)
            {
                foreach (DataRow row in beginBalanceTable.Rows)
                {
                    // The builder is shared across iterations, so clearing it keeps the previous
                    // value's fields from being appended to this statement.
                    sbFieldInsert.Clear();
                    // The append calls below must follow this column order exactly, since values
                    // are matched to columns by position.
                    sql = @"INSERT INTO `office_x_customer_begin_balance` (yyyymm, ccode, ocode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
                    _db.InsertAppendN(sbFieldInsert, row["yyyymm"]);
                    _db.InsertAppendN(sbFieldInsert, _ccode);
                    _db.InsertAppendN(sbFieldInsert, _ocode);
                    _db.InsertAppendN(sbFieldInsert, _begin_arrear);
                    _db.InsertAppendN(sbFieldInsert, _begin_recvbl);
                    _db.InsertAppendN(sbFieldInsert, _begin_pt);
                    _db.InsertAppendN(sbFieldInsert, "NOW()");
                    // Both data_creator and data_updater receive GVar.LoginUser.UserCode on
                    // insert.
                    _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
                    _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
                    sbFieldInsert.Append(@")");

                    sql += sbFieldInsert.ToString();

                    if (_db.ExecuteNonQuery(sql) <= 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                sbFieldInsert.Clear();
                sql = @"INSERT INTO office_x_customer_begin_balance (yyyymm, ccode, ocode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
                // Without any month values the row is keyed by yyyymm 0, which is also the only
                // yyyymm that UpdateOfficeXCustomerBeginBalance matches.
                _db.InsertAppendN(sbFieldInsert, 0);
                _db.InsertAppendN(sbFieldInsert, _ccode);
                _db.InsertAppendN(sbFieldInsert, _ocode);
                _db.InsertAppendN(sbFieldInsert, _begin_arrear);
                _db.InsertAppendN(sbFieldInsert, _begin_recvbl);
                _db.InsertAppendN(sbFieldInsert, _begin_pt);
                _db.InsertAppendN(sbFieldInsert, "NOW()");
                _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
                _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
                sbFieldInsert.Append(@")");

                sql += sbFieldInsert.ToString();

                if (_db.ExecuteNonQuery(sql) <= 0)
                {
                    return false;
                }
            }

            // Reached only when every attempted insert affected at least one row.
            return true;
        }

        /// <summary>
        /// Inserts exactly one begin-balance row for the given _yyyymm without consulting
        /// customer_begin_balance; the column list and value order match the other insert, and
        /// false means no row was affected.
        /// </summary>
        public static bool InsertBaseBaln
            (
            Database _db,
            int _ccode, 
            int _ocode, 
            double _begin_arrear, 
            double _begin_recvbl, 
            double _begin_pt,
            string _yyyymm
            )
        {
            string sql = string.Empty;
            StringBuilder sbFieldInsert = new StringBuilder();
            sql = @"INSERT INTO office_x_customer_begin_balance (yyyymm, ccode, ocode, begin_arrear, begin_recvbl, begin_pt, data_created, data_creator, data_updater) VALUES (";
            _db.InsertAppendN(sbFieldInsert, _yyyymm);
            _db.InsertAppendN(sbFieldInsert, _ccode);
            _db.InsertAppendN(sbFieldInsert, _ocode);
            _db.InsertAppendN(sbFieldInsert, _begin_arrear);
            _db.InsertAppendN(sbFieldInsert, _begin_recvbl);
            _db.InsertAppendN(sbFieldInsert, _begin_pt);
            _db.InsertAppendN(sbFieldInsert, "NOW()");
            _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
            _db.InsertAppendN(sbFieldInsert, GVar.LoginUser.UserCode);
            sbFieldInsert.Append(@")");

            sql += sbFieldInsert.ToString();

            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// 고객사별로 지점의 초기 미수금 정보를 데이터테이블에 생성한다.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">고객사 코드</param>
        /// <returns>성공 여부</returns>
        public static bool InsertOfficeXCustomerBeginBalanceTable(Database _db, int _ccode, DataTable _officeXCutomerBeginBalanceTable = null)
        {
            // For each office returned by the offices query, inserts this customer's begin-balance
            // rows. Amounts come from the one row of the optional table whose ocode equals the
            // office's code, or are zeros otherwise. Example: offices 3, 4 and 5 with a table
            // holding ocode 3 and 5 gives office 4 zero amounts. The result is false only when the
            // offices query returns null or no rows; the insert results are not checked, so true
            // does not mean every row was written.
            string sql = string.Empty;
            DataTable officeTable = new DataTable();

            // 모든 지점리스트 조회
            sql = @"SELECT * FROM offices";
            officeTable = _db.GetDataTable(sql, true, false);

            if (officeTable == null || officeTable.Rows.Count == 0)
            {
                return false;
            }
            int officeCode = -1;
            for (int i = 0; i < officeTable.Rows.Count; i++)
            {
                officeCode = GMod.ConvertToInt(officeTable.Rows[i]["code"]);
                if (_officeXCutomerBeginBalanceTable != null)
                {
                    DataRow[] dr = _officeXCutomerBeginBalanceTable.Select(string.Format("ocode = {0}", officeCode));
                    // Exactly one match is required; an ocode that appears twice in the table
                    // gives two matches, and that office also falls back to zeros.
                    if (dr.Length == 1)
                    {
                        InsertOfficeXCustomerBeginBalance(_db, _ccode, dr[0]);
                    }
                    else
                    {
                        InsertOfficeXCustomerBeginBalance(_db, _ccode, officeCode, 0, 0, 0);
                    }
                }
                else
                {
                    InsertOfficeXCustomerBeginBalance(_db, _ccode, officeCode, 0, 0, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// 지점별 초기 미수금을 변경한다.
        /// </summary>
        /// <param name="_db">Database</param>
        public static bool UpdateOfficeXCustomerBeginBalance(Database _db, DataRow _row)
        {
            // Overwrites the three begin_ columns from the row and stamps data_updater, matching
            // the row's ccode and ocode only where yyyymm is 0, so rows inserted with a month
            // value are not changed. Unlike the current-balance update, no RepairListTable entry
            // is recorded.
            StringBuilder sbFieldUpdate = new StringBuilder();
            string sql = string.Empty;

            sql += "UPDATE office_x_customer_begin_balance SET ";
            _db.UpdateAppendN(sbFieldUpdate, _row, "begin_arrear");
            _db.UpdateAppendN(sbFieldUpdate, _row, "begin_recvbl");
            _db.UpdateAppendN(sbFieldUpdate, _row, "begin_pt");
            _db.UpdateAppendN(sbFieldUpdate, "data_updater", GVar.LoginUser.UserCode);
            // The WHERE clause is appended after the SET pairs in the same builder, so it must
            // stay last.
            sbFieldUpdate.AppendFormat(" WHERE ccode={0} AND ocode={1} AND yyyymm=0", _row["ccode"], _row["ocode"]);

            sql += sbFieldUpdate.ToString();

            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 고객사별 지점별 현재 잔금을 데이터테이블에 입력한다.
        /// </summary>
        /// <param name="_db">Database</param>
        public static bool InsertOfficeXCustomerCurrentBalance(Database _db, int _ccode, DataRow _row)
        {
            // Same delegation as the begin-balance overload, reading ocode and the cur_ amounts
            // from the row and taking ccode from the argument.
            return InsertOfficeXCustomerCurrentBalance(
                                    _db,
                                    _ccode,
                                    GMod.ConvertToInt(_row["ocode"]),
                                    GMod.ConvertToDouble(_row["cur_arrear"]),
                                    GMod.ConvertToDouble(_row["cur_recvbl"]),
                                    GMod.ConvertToDouble(_row["cur_pt"]));
        }

        /// <summary>
        /// 고객사별 지점별 현재 잔금을 데이터테이블에 입력한다.
        /// </summary>
        /// <param name="_db">Database</param>
        public static bool InsertOfficeXCustomerCurrentBalance(Database _db, int _ccode, int _ocode, double _cur_arrear, double _cur_recvbl, double _cur_pt)
        {
            // Inserts one current-balance row per ccode and ocode pair; unlike the begin-balance
            // inserts it has no yyyymm and no creator, updater or creation columns.
            string sql = string.Empty;
            StringBuilder sbFieldInsert = new StringBuilder();

            sql += "INSERT INTO office_x_customer_current_balance (ccode, ocode, cur_arrear, cur_recvbl, cur_pt";
            sql += ") VALUES (";
            _db.InsertAppendN(sbFieldInsert, _ccode);
            _db.InsertAppendN(sbFieldInsert, _ocode);
            _db.InsertAppendN(sbFieldInsert, _cur_arrear);
            _db.InsertAppendN(sbFieldInsert, _cur_recvbl);
            _db.InsertAppendN(sbFieldInsert, _cur_pt);
            sbFieldInsert.Append(")");

            sql += sbFieldInsert.ToString();

            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 고객지점별 현재 잔금을 데이터테이블에 생성한다.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ccode">고객사 코드</param>
        /// <returns>성공 여부</returns>
        public static bool InsertOfficeXCustomerCurrentBalanceTable(Database _db, int _ccode, DataTable _officeXCustomerCurrentBalanceTable = null)
        {
            // Mirrors InsertOfficeXCustomerBeginBalanceTable for current balances. It inserts one
            // row per office, with amounts from the single matching ocode row of the optional
            // table or zeros, and returns false only when the offices query yields null or no
            // rows.
            string sql = string.Empty;
            DataTable officeTable = new DataTable();

            // 모든 지점리스트 조회
            sql = @"SELECT * FROM offices";
            officeTable = _db.GetDataTable(sql, true, false);

            if (officeTable == null || officeTable.Rows.Count == 0)
            {
                return false;
            }
            int officeCode = -1;
            for (int i = 0; i < officeTable.Rows.Count; i++)
            {
                officeCode = GMod.ConvertToInt(officeTable.Rows[i]["code"]);
                if (_officeXCustomerCurrentBalanceTable != null)
                {
                    DataRow[] dr = _officeXCustomerCurrentBalanceTable.Select(string.Format("ocode = {0}", officeCode));
                    if (dr.Length == 1)
                    {
                        InsertOfficeXCustomerCurrentBalance(_db, _ccode, dr[0]);
                    }
                    else
                    {
                        InsertOfficeXCustomerCurrentBalance(_db, _ccode, officeCode, 0, 0, 0);
                    }
                }
                else
                {
                    InsertOfficeXCustomerCurrentBalance(_db, _ccode, officeCode, 0, 0, 0);
                }
            }

            return true;
        }

        /// <summary>
        /// 고객사별로 지점의 현재 미수금을 변경한다.
        /// </summary>
        /// <param name="_db">Database</param>
        public static bool UpdateOfficeXCustomerCurrentBalance(Database _db, DataRow _row)
        {
            // Overwrites the three cur_ columns from the row for its ccode and ocode; current rows
            // have no yyyymm, so the pair alone selects them.
            StringBuilder sbFieldUpdate = new StringBuilder();
            string sql = string.Empty;

            sql += "UPDATE office_x_customer_current_balance SET ";
            _db.UpdateAppendN(sbFieldUpdate, _row, "cur_arrear");
            _db.UpdateAppendN(sbFieldUpdate, _row, "cur_recvbl");
            _db.UpdateAppendN(sbFieldUpdate, _row, "cur_pt");
            sbFieldUpdate.AppendFormat(" WHERE ccode={0} AND ocode={1}", _row["ccode"], _row["ocode"]);

            sql += sbFieldUpdate.ToString();

            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // The customer is recorded in RepairListTable with type CustBalance only after the
            // UPDATE reports an affected row.
            RepairListTable.InsertList(_db, (int)RepairListTable.RepairListType.CustBalance, GMod.ConvertToInt(_row["ccode"]), "", false);

            return true;
        }

        /// <summary>
        /// Adds _addValue to the single column named cur_ plus _valType and rounds the sum to 6
        /// decimal places in SQL, so the addition uses the stored value and the caller needs no
        /// prior read. Example: _valType "pt" and _addValue -2.5 give "cur_pt = ROUND((cur_pt +
        /// (-2.5)), 6)"; the parentheses keep a negative delta valid after the plus sign.
        /// </summary>
        public static bool UpdateOfficeXCustomerCurrentBalance(Database _db, int _ccode, int _ocode, string _valType, double _addValue)
        {
            // An empty type, which GetOfficeXCustomerMoveBalanceValueType returns when all three
            // amounts are "0", ends here with false, with no SQL run and no RepairListTable entry.
            if (string.IsNullOrEmpty(_valType))
            {
                return false;
            }
            StringBuilder sbFieldUpdate = new StringBuilder();
            string sql = string.Empty;

            sql += "UPDATE office_x_customer_current_balance SET ";
            sql += string.Format(" cur_{0} = ROUND((cur_{1} + ({2})), 6)", _valType, _valType, _addValue);
            sql += string.Format(" WHERE ccode={0} AND ocode={1}", _ccode, _ocode);

            // When no ccode and ocode row matches, the method returns false and skips the
            // RepairListTable entry.
            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            RepairListTable.InsertList(_db, (int)RepairListTable.RepairListType.CustBalance, _ccode, "", false);

            return true;
        }

        /// <summary>
        /// 지점(조직원)이 추가될 경우 고객사별로 지점의 초기 미수금과 현재 잔금 정보를 데이터테이블에 자동 생성한다.
        /// </summary>
        /// <param name="_db">Database</param>
        /// <param name="_ocode">지점 코드</param>
        public static void CreateOfficeXCustomerBalance(Database _db, int _ocode)
        {
            // Used when an office is added: inserts zero begin and current rows for this ocode
            // under every customer. A null customer query returns silently and an empty one
            // inserts nothing. Insert results are not checked, and each begin insert runs its own
            // YYYYMM query, so the work grows with customers times months.
            string sql = string.Empty;
            DataTable customerTable = new DataTable();

            sql += "SELECT * FROM customers";
            customerTable = _db.GetDataTable(sql, true, false);

            if (customerTable == null)
            {
                return;
            }
            int customerCode = -1;
            for (int i = 0; i < customerTable.Rows.Count; i++)
            {
                customerCode = GMod.ConvertToInt(customerTable.Rows[i]["code"]);
                InsertOfficeXCustomerBeginBalance(_db, customerCode, _ocode, 0, 0, 0);
                InsertOfficeXCustomerCurrentBalance(_db, customerCode, _ocode, 0, 0, 0);
            }
        }

        /// <summary>
        /// 지점의 현재 포인트를 가져온다.
        /// </summary>
        public static double GetCurnPoint(Database _db, int _ccode, int _ocode)
        {
            // Returns cur_pt of the current row for the ccode and ocode pair, or 0 when GetDataRow
            // finds none.
            string sql = @"SELECT cur_pt";
            sql += @" FROM office_x_customer_current_balance";
            sql += string.Format(" WHERE ccode = {0} AND ocode = {1}", _ccode, _ocode);
            DataRow resultRow = _db.GetDataRow(sql);

            if (resultRow == null)
                return 0;

            return Convert.ToDouble(resultRow["cur_pt"]);
        }
    }
}
