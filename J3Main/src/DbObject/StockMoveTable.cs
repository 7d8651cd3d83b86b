/*
 * Saves, loads and logs stock moves, each a quantity of one product taken out of a source office
 * and storehouse and put into a destination office and storehouse, and keeps the current-stock
 * counts in step. InsertRow, UpdateRow and DeleteRow build SQL strings and run them through m_db.
 * After a successful insert or update they post the quantity to StockCurrentTable: negated at the
 * out side (ocode_o/scode_o) and positive at the in side (ocode_i/scode_i). Flags on GVar.ConfigDB
 * decide which extra columns are written and which side tables are kept in step: udi links,
 * expriation stock and lot stock. The allocation routines for those side tables consume c_qty from
 * matching stock rows in a fixed order. UpdateRow logs and reads the stored row before its UPDATE
 * runs, because every stock correction compares the new values with that earlier copy.
 */
using System;
using System.Text;
using System.Data;

using MjLib;
using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    ///     이동 주문에 대한 테이블(stock_move) 쿼리문
    /// </summary>
    class StockMoveTable : TableBase
    {
        /// <summary>
        /// Table name and key column handed to the base constructor; nidx is the key every WHERE
        /// clause and side-table link (their midx) uses.
        /// </summary>
        private const string TABLE_NAME = "stock_move";
        private const string CODE_FIELD = "nidx";

        public bool IsSkipLog { get; set; }

        /// <summary>
        /// Target of both INSERTs written by WriteLog.
        /// </summary>
        readonly string LOG_TABLE_NAME = "stock_move_log";

        /// <summary>
        /// Passed to StockCurrentTable.UpdateQty only by InsertRow; the corrections in UpdateRow
        /// pass false at that position instead.
        /// </summary>
        public bool _isStockAlertOff = true;

        public StockMoveTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            this.IsSkipLog = false;
        }



        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// 삭제쿼리를 실행합니다.
        /// </summary>
        /// <param name="_code">(테이블의 기본키)코드</param>
        /// <param name="_isCheckedValidity">대한 유효성(foreign key) 체크 여부 (true: 체크 , false: 체크하지 않음)</param>
        /// <returns>정상적으로 처리됐을경우에는 true , 실패했을경우에는 false</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // The side-table cleanups run before the DELETE because the expriation and lot
            // branches re-read the stock_move row by nidx, and that read finds nothing once the
            // row is gone.
            string query = string.Empty;
            //기본값 false
            //true : 유효성 체크 , false : 체크 하지 않
            if (GVar.ConfigDB.AddonRenlevik && !GVar.ConfigDB.OptUdiNoStock)
            {
                // DeleteProduct_Udi gives each linked quantity back to its udi stock row and
                // removes this move's stock_move_udi rows; it returns quietly when there are none.
                DeleteProduct_Udi(m_db, _code);
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                DataTable dtOld = null;

                // The full row is loaded so DeleteMoveExpriation gets every column; nothing is
                // done unless exactly one row matches the code.
                dtOld = GVar.Db.GetDataTable("SELECT * FROM stock_move AS a WHERE a.nidx = " + _code, true, false);
                if (dtOld != null && dtOld.Rows.Count == 1)
                {
                    ExpriationStockTable.DeleteMoveExpriation(m_db, dtOld.Rows[0]);
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                DataTable dtOld = null;

                // Loaded again for the lot branch, with the same rule of acting only when one row
                // matches.
                dtOld = GVar.Db.GetDataTable("SELECT * FROM stock_move AS a WHERE a.nidx = " + _code, true, false);
                if (dtOld != null && dtOld.Rows.Count == 1)
                {
                    MjLotStockTable.DeleteMoveLotCode(m_db, dtOld.Rows[0]);
                }
            }

            // query is still empty here, so this yields the single DELETE statement.
            query += " DELETE FROM stock_move WHERE nidx = " + _code;
            // A count of zero, for example a code with no matching row, makes the method return
            // false; the box-pack reset below is then skipped.
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                // Detaches box-pack list rows from the deleted move by setting their state back to
                // 0 and clearing stock_nidx.
                query = "UPDATE makeboxpacklist AS a";
                query += " SET";
                query += " a.boxpackbox_state = 0";
                query += " , a.stock_nidx = null";
                query += " WHERE";
                query += " a.stock_nidx = " + _code;
                // The result is not checked, so a failure here does not change the true returned
                // below.
                GVar.Db.ExecuteNonQuerySilent(query);  // st-load에서 ListIDx가 없으면 오류가 나서 걍 Silent로 호출하게 함.
            }

            return true;
        }

        /// <summary>
        /// INSERT 쿼리문을 실행합니다.
        /// </summary>
        /// <param name="_dtRow">자료가 담긴 row</param>
        /// <param name="_isCheckedValidity">대한 유효성(foreign key) 체크 여부 (true: 체크 , false: 체크하지 않음)</param>
        /// <returns>정상적으로 처리됐을경우에는 true , 실패했을경우에는 false</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // query holds the column list and the dealdate value, and sb collects the remaining
            // values. The nth column in the header must line up with the nth value appended, so
            // every add-on flag that adds columns below also appends its values at the same
            // position and in the same order.
            StringBuilder sb = new StringBuilder();
            string query = string.Empty;

            query = string.Format("INSERT INTO {0}(dealdate, ocode_o, ocode_i, scode_o, scode_i, pcode, qty_box, qty_bowl, qty_ea, qty, price, remarks, data_created, data_creator, data_updater", TABLE_NAME);
            if (GVar.ConfigDB.AddonJejoPro)
            {
                query += ", movetype";
            }
            if (GVar.ConfigDB.AddonWms)
            {
                query += ", rcode_o, rcode_i";
                query += ", rccode_o, rccode_i";
            }
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                query += ", dcs_lot_no";
                // ref_makemidx is written only when the row's table has that column; the same test
                // guards the value further down so the column and value counts stay equal.
                if (_dtRow.Table.Columns.Contains("ref_makemidx"))
                {
                    query += ", ref_makemidx";
                }
            }
            query += ") VALUES (";
            // dealdate is formatted as a quoted yyyy-MM-dd literal directly into query, and the
            // trailing ", " lets the values appended from sb follow it.
            query += " '" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "', ";
            m_db.InsertAppendN(sb, _dtRow["ocode_o"]);
            m_db.InsertAppendN(sb, _dtRow["ocode_i"]);
            m_db.InsertAppendN(sb, _dtRow["scode_o"]);
            m_db.InsertAppendN(sb, _dtRow["scode_i"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendN(sb, _dtRow["qty_box"]);
            m_db.InsertAppendN(sb, _dtRow["qty_bowl"]);
            m_db.InsertAppendN(sb, _dtRow["qty_ea"]);
            m_db.InsertAppendN(sb, _dtRow["qty"]);
            m_db.InsertAppendN(sb, _dtRow["price"]);
            // remarks goes through InsertAppendA, as does dcs_lot_no; the numeric columns and the
            // NOW() expression use InsertAppendN.
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            if (GVar.ConfigDB.AddonJejoPro)
            {
                m_db.InsertAppendN(sb, _dtRow["movetype"]);
            }

            if (GVar.ConfigDB.AddonWms)
            {
                m_db.InsertAppendN(sb, _dtRow["rcode_o"]);
                m_db.InsertAppendN(sb, _dtRow["rcode_i"]);
                m_db.InsertAppendN(sb, _dtRow["rccode_o"]);
                m_db.InsertAppendN(sb, _dtRow["rccode_i"]);
            }

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                m_db.InsertAppendA(sb, _dtRow["dcs_lot_no"]);
                if (_dtRow.Table.Columns.Contains("ref_makemidx"))
                {
                    m_db.InsertAppendN(sb, _dtRow["ref_makemidx"]);
                }
            }

            // Closes the VALUES list; without it the statement would be left open.
            sb.Append(")");
            query += sb.ToString();

            //쿼리 실행 실패했을경우
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            //Insert한 행(row)의 코드번호를 증가시켜서 새로운 코드번호를 생성
            int newCode = GVar.Db.GetLastInsertID();
            // The new key is written back into the caller's row; the udi, expriation and lot
            // routines below need it, both for their IsExistRow check on nidx and as midx for
            // their link rows.
            _dtRow[KeyField] = newCode;

            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            // The timestamps are filled locally instead of re-reading the database, and
            // AcceptChanges marks the row as unchanged so it reads as saved.
            _dtRow.AcceptChanges();

            // These columns must hold numbers: int.Parse and double.Parse throw on an empty or
            // DBNull value. Because the INSERT has already run by this point, the new row stays in
            // the table if parsing fails.
            int pcode = int.Parse(_dtRow["pcode"].ToString());
            double qty = double.Parse(_dtRow["qty"].ToString());
            int scode_i = int.Parse(_dtRow["scode_i"].ToString());
            int scode_o = int.Parse(_dtRow["scode_o"].ToString());
            int ocode_i = int.Parse(_dtRow["ocode_i"].ToString());
            int ocode_o = int.Parse(_dtRow["ocode_o"].ToString());
            if (GVar.ConfigDB.AddonWms)
            {
                int rcode_i = -1;
                int rcode_o = -1;
                int rccode_i = -1;
                int rccode_o = -1;

                rcode_i = int.Parse(_dtRow["rcode_i"].ToString());
                rcode_o = int.Parse(_dtRow["rcode_o"].ToString());
                rccode_i = int.Parse(_dtRow["rccode_i"].ToString());
                rccode_o = int.Parse(_dtRow["rccode_o"].ToString());
                // Example: qty 5 lowers stock at the source office, storehouse, rack and rack case
                // by 5 and raises it at the destination by 5.
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, _isStockAlertOff, false, rcode_o, rccode_o);
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, _isStockAlertOff, false, rcode_i, rccode_i);
            }
            else
            {
                // Without the rack add-on, -1 is passed for both the rack code and the rack-case
                // code.
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, _isStockAlertOff, false, -1, -1);
                StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, _isStockAlertOff, false, -1, -1);
            }
            // Passes type 4, the product code and the deal date to RepairListTable.InsertList for
            // both insert and update.
            RepairListTable.InsertList(m_db, 4, pcode, ((DateTime)_dtRow["dealdate"]).ToString("yyyy-MM-dd"), false);
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // With OptUdiEasy, the udi allocation runs without naming a udi. Otherwise it runs
                // only when mdeqsuply carries text, and that text is passed as the udi to match.
                // OptUdiNoStock blocks both branches.
                if (GVar.ConfigDB.OptUdiEasy && !GVar.ConfigDB.OptUdiNoStock)
                {
                    InsertProduct_Udi(m_db, _dtRow);

                }
                else if (!_dtRow["mdeqsuply"].ToString().Equals("") && !GVar.ConfigDB.OptUdiNoStock)
                {
                    InsertProduct_Udi(m_db, _dtRow, _dtRow["mdeqsuply"].ToString());
                }
            }
            if (GVar.ConfigDB.AddonExpriation)
            {
                InsertProduct_Expriation(m_db, _dtRow);
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                InsertProduct_Lotcode(m_db, _dtRow);
            }

            return true;
        }

        /// <summary>
        /// UPDATE 쿼리문을 실행합니다.
        /// </summary>
        /// <param name="_dtRow">자료가 담긴 row</param>
        /// <param name="_isCheckedValidity">대한 유효성(foreign key) 체크 여부 (true: 체크 , false: 체크하지 않음)</param>
        /// <returns>정상적으로 처리됐을경우에는 true , 실패했을경우에는 false</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // The order of steps matters. WriteLog must see the stored row before it changes, and
            // dtOld must be read before the UPDATE, because every stock correction after the
            // UPDATE compares the new values against dtOld.
            StringBuilder sb = new StringBuilder();
            string query = string.Empty;

            // With mode 0 and no manual flag, WriteLog copies the stored row into the log and then
            // writes a second log row holding the new values.
            WriteLog(_dtRow, 0, int.Parse(_dtRow[CODE_FIELD].ToString()), false);
            DataRow dtOld = m_db.GetDataRow(TABLE_NAME, CODE_FIELD, _dtRow[CODE_FIELD].ToString(), true); // 변경되기전에 이전 테이블을 참조 

            query = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(sb, "dealdate", "'" + string.Format("{0:yyyy-MM-dd}", _dtRow["dealdate"]) + "'");
            m_db.UpdateAppendN(sb, "ocode_o", _dtRow["ocode_o"]);
            m_db.UpdateAppendN(sb, "ocode_i", _dtRow["ocode_i"]);
            m_db.UpdateAppendN(sb, "scode_o", _dtRow["scode_o"]);
            m_db.UpdateAppendN(sb, "scode_i", _dtRow["scode_i"]);
            m_db.UpdateAppendN(sb, "pcode", _dtRow["pcode"]);
            m_db.UpdateAppendN(sb, "qty_box", _dtRow["qty_box"]);
            m_db.UpdateAppendN(sb, "qty_bowl", _dtRow["qty_bowl"]);
            m_db.UpdateAppendN(sb, "qty_ea", _dtRow["qty_ea"]);
            m_db.UpdateAppendN(sb, "qty", _dtRow["qty"]);
            m_db.UpdateAppendN(sb, "price", _dtRow["price"]);
            // Backslashes and single quotes are doubled so the text stays inside its quoted
            // literal; for example, it's becomes 'it''s'.
            m_db.UpdateAppendN(sb, "remarks", "'" + _dtRow["remarks"]?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'");
            m_db.UpdateAppendN(sb, "data_updater", _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonJejoPro)
            {
                m_db.UpdateAppendN(sb, "movetype", _dtRow["movetype"]);
            }

            if (GVar.ConfigDB.AddonWms)
            {
                m_db.UpdateAppendN(sb, "rcode_o", _dtRow["rcode_o"]);
                m_db.UpdateAppendN(sb, "rcode_i", _dtRow["rcode_i"]);
                m_db.UpdateAppendN(sb, "rccode_o", _dtRow["rccode_o"]);
                m_db.UpdateAppendN(sb, "rccode_i", _dtRow["rccode_i"]);
            }

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                m_db.UpdateAppendA(sb, "dcs_lot_no", _dtRow["dcs_lot_no"]);
            }

            // The WHERE clause goes into the same builder as the SET list, so it comes last in the
            // statement.
            sb.AppendFormat(" WHERE nidx={0}", _dtRow[CODE_FIELD]);  // <= WHERE조건

            query += sb.ToString();

            //쿼리 실행 실패했을경우
            if (m_db.ExecuteNonQuery(query) <= 0)
            {
                return false;
            }

            // Only the local timestamp is set here; unlike InsertRow, the row is not accepted.
            _dtRow["data_updated"] = DateTime.Now;

            //이동번호 변경 후 제품코드 변경 했을 경우 처리
            int pcode = int.Parse(_dtRow["pcode"].ToString());
            double qty = double.Parse(_dtRow["qty"].ToString());
            int scode_i = int.Parse(_dtRow["scode_i"].ToString());
            int scode_o = int.Parse(_dtRow["scode_o"].ToString());
            int ocode_i = int.Parse(_dtRow["ocode_i"].ToString());
            int ocode_o = int.Parse(_dtRow["ocode_o"].ToString());
            // Holds new qty minus old qty. Only the quantity branch below uses it.
            double dValue = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                // These flags stop finer corrections from running twice. Once an earlier branch
                // has moved the whole quantity using the new rack and rack-case codes, bResult1
                // skips the rack checks, bResult2 skips the rack-case checks, and bResult3 skips
                // the in-storehouse check.
                Boolean bResult1 = true;
                Boolean bResult2 = true;
                Boolean bResult3 = true;
                int rcode_i = -1;
                int rcode_o = -1;
                int rccode_i = -1;
                int rccode_o = -1;

                rcode_i = int.Parse(_dtRow["rcode_i"].ToString());
                rcode_o = int.Parse(_dtRow["rcode_o"].ToString());
                rccode_i = int.Parse(_dtRow["rccode_i"].ToString());
                rccode_o = int.Parse(_dtRow["rccode_o"].ToString());
                // The quantity difference is posted on the old product at the new codes. Example:
                // old qty 10, new qty 7 gives dValue -3, so the out side gains 3 back and the in
                // side loses 3.
                if (double.Parse(dtOld["qty"].ToString()) != qty)
                {
                    dValue = qty - double.Parse(dtOld["qty"].ToString());
                    if (dValue != 0)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), dValue * -1, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                        StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), dValue, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                        bResult1 = false;
                        bResult2 = false;
                    }
                }
                // A product change first reverses the full new qty on the old product at both
                // ends, then applies it to the new product; this uses the new qty, so the step above
                // posts any quantity difference on the old product.
                if (int.Parse(dtOld["pcode"].ToString()) != pcode)
                {
                    // Example: the product changes from A to B with qty 4. A gets +4 at the out
                    // side and -4 at the in side, then B gets -4 at the out side and +4 at the in
                    // side.
                    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), qty, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), qty * -1, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                    bResult1 = false;
                    bResult2 = false;
                }
                // The quantity is given back to the old source storehouse and taken from the new
                // one; both calls use the current ocode_o and rack codes.
                if (int.Parse(dtOld["scode_o"].ToString()) != scode_o)
                {
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, int.Parse(dtOld["scode_o"].ToString()), ocode_o, false, false, rcode_o, rccode_o);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                    bResult1 = false;
                    bResult2 = false;
                }
                if (int.Parse(dtOld["ocode_i"].ToString()) != ocode_i)
                {
                    // The quantity is removed from the old receiving storehouse and office using
                    // the old rack codes, and added at the new location. This also covers any
                    // change of scode_i, so bResult3 is cleared to skip the next block.
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, int.Parse(dtOld["scode_i"].ToString()), int.Parse(dtOld["ocode_i"].ToString()), false, false, int.Parse(dtOld["rcode_i"].ToString()), int.Parse(dtOld["rccode_i"].ToString()));
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                    bResult1 = false;
                    bResult2 = false;
                    bResult3 = false;
                }
                if (bResult3 && int.Parse(dtOld["scode_i"].ToString()) != scode_i)
                {
                    // Runs only when the receiving office is unchanged but the storehouse changed;
                    // the old storehouse is used together with the old rack and rack-case codes.
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, int.Parse(dtOld["scode_i"].ToString()), ocode_i, false, false, int.Parse(dtOld["rcode_i"].ToString()), int.Parse(dtOld["rccode_i"].ToString()));
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                    bResult1 = false;
                    bResult2 = false;
                }
                // Rack-only moves: this runs only when none of the branches above moved the
                // quantity. The quantity goes back to the old rack and rack case and is then taken
                // from, or placed on, the new ones.
                if (bResult1)
                {
                    if (int.Parse(dtOld["rcode_o"].ToString()) != rcode_o)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_o, ocode_o, false, false, int.Parse(dtOld["rcode_o"].ToString()), int.Parse(dtOld["rccode_o"].ToString()));
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                        bResult2 = false;
                    }
                    if (int.Parse(dtOld["rcode_i"].ToString()) != rcode_i)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_i, ocode_i, false, false, int.Parse(dtOld["rcode_i"].ToString()), int.Parse(dtOld["rccode_i"].ToString()));
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                        bResult2 = false;
                    }
                }
                // Rack-case-only moves: this runs only when no rack or broader change was posted.
                // The current rack is kept and only the case code differs.
                if (bResult2)
                {
                    if (int.Parse(dtOld["rccode_o"].ToString()) != rccode_o)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_o, ocode_o, false, false, rcode_o, int.Parse(dtOld["rccode_o"].ToString()));
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, rcode_o, rccode_o);
                    }
                    if (int.Parse(dtOld["rccode_i"].ToString()) != rccode_i)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_i, ocode_i, false, false, rcode_i, int.Parse(dtOld["rccode_i"].ToString()));
                        StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, rcode_i, rccode_i);
                    }
                }
            }
            else
            {
                // Without the rack addon the same correction order is used; as there, a receiving
                // office change moves the whole incoming side off its old storehouse and office.
                if (double.Parse(dtOld["qty"].ToString()) != qty)
                {
                    dValue = qty - double.Parse(dtOld["qty"].ToString());
                    if (dValue != 0)
                    {
                        StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), dValue * -1, scode_o, ocode_o, false, false, -1, -1);
                        StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), dValue, scode_i, ocode_i, false, false, -1, -1);
                    }
                }
                if (int.Parse(dtOld["pcode"].ToString()) != pcode)
                {
                    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), qty, scode_o, ocode_o, false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(dtOld["pcode"].ToString()), qty * -1, scode_i, ocode_i, false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, -1, -1);
                }
                if (int.Parse(dtOld["scode_o"].ToString()) != scode_o)
                {
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, int.Parse(dtOld["scode_o"].ToString()), ocode_o, false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, scode_o, ocode_o, false, false, -1, -1);
                }
                // The equality test on ocode_i does the job of bResult3 above, so an office change
                // is handled once, by the next block.
                if (int.Parse(dtOld["ocode_i"].ToString()) == ocode_i && int.Parse(dtOld["scode_i"].ToString()) != scode_i)
                {
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, int.Parse(dtOld["scode_i"].ToString()), ocode_i, false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, -1, -1);
                }
                if (int.Parse(dtOld["ocode_i"].ToString()) != ocode_i)
                {
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty * -1, int.Parse(dtOld["scode_i"].ToString()), int.Parse(dtOld["ocode_i"].ToString()), false, false, -1, -1);
                    StockCurrentTable.UpdateQty(GVar.Db, pcode, qty, scode_i, ocode_i, false, false, -1, -1);
                }
            }
            RepairListTable.InsertList(m_db, 4, pcode, ((DateTime)_dtRow["dealdate"]).ToString("yyyy-MM-dd"), false);

            // In the update path, OptUdiEasy allocates whether or not OptUdiNoStock is set. It
            // uses mdeqsuply as the udi when that holds text, and no udi otherwise. The later
            // branch also requires OptUdiNoStock to be off.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                if (GVar.ConfigDB.OptUdiEasy)
                {
                    if (_dtRow["mdeqsuply"].ToString().Equals(""))
                    {
                        InsertProduct_Udi(m_db, _dtRow);

                    }
                    else if (!_dtRow["mdeqsuply"].ToString().Equals(""))
                    {
                        InsertProduct_Udi(m_db, _dtRow, _dtRow["mdeqsuply"].ToString());
                    }
                }
                else if (!GVar.ConfigDB.OptUdiNoStock && !_dtRow["mdeqsuply"].ToString().Equals(""))
                {
                    InsertProduct_Udi(m_db, _dtRow, _dtRow["mdeqsuply"].ToString());
                }
            }
            // Each allocator first removes its existing mapping for this move, so rerunning it
            // after an edit does not consume stock twice.
            if (GVar.ConfigDB.AddonExpriation)
            {
                InsertProduct_Expriation(m_db, _dtRow);
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                InsertProduct_Lotcode(m_db, _dtRow);
            }

            return true;
        }

        /// <summary>
        /// DataTable을 불러옵니다.
        /// </summary>
        /// <param name="dataTable">불러온 데이터가 담길 참조형 DataTable 객체</param>
        /// <param name="_code">(테이블의 기본키)코드</param>
        /// <returns>정상적으로 처리됐을경우에는 true , 실패했을경우에는 false</returns>
        public bool LoadDataTable(out DataTable dataTable, string _code = "-1")
        {
            // Returns false only when GetDataTable returns null; a table with no rows still counts
            // as success.
            dataTable = GVar.Db.GetDataTable(GetSelectQuery(_code), true, false);

            if (dataTable == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every join is an INNER JOIN. A move is therefore returned only when its product detail
        /// for the source office, product master, both storehouses, both offices, the creating
        /// employee and the product category all exist, and, with the rack add-on, all four rack
        /// and rack-case rows exist too.
        /// </summary>
        string GetSelectQuery(string _code)
        {
            string sSql = string.Empty;

            //20130717 고유번호 추가
            sSql = "SELECT s.dealdate, s.scode_o, ho.name AS sname_o, s.scode_i, hi.name AS sname_i";
            sSql += ", s.dealnum";
            sSql += ", p.code as pcode, p.code1 as pcode1, p.code2 as pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.packqty, s.nidx, p.code2";
            sSql += ", s.qty_box, s.qty_bowl, s.qty_ea, s.qty, s.price, s.remarks";
            sSql += ", s.ocode_o, s.ocode_i, fo.comp_name AS oname_o, fi.comp_name AS oname_i";
            sSql += ", u.name AS uname, s.data_creator, s.data_updater, d.saleprice";
            sSql += ", s.data_created, s.data_updated";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " , s.rcode_o, s.rcode_i, ro.name as rname_o, ri.name as rname_i";
                sSql += " , s.rccode_o, s.rccode_i, rco.name as rcname_o, rci.name as rcname_i";
            }

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // The placeholder columns give UpdateRow and InsertRow a mdeqsuply value (empty)
                // and a movetype value (0) to read from loaded rows.
                sSql += ", '' AS mdeqsuply";
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                sSql += ", 0 AS movetype";
            }

            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                sSql += ", s.dcs_lot_no";
            }

            sSql += " FROM " + TABLE_NAME + " AS s";
            // product_d is matched on the source office (ocode_o); d.saleprice comes from that
            // row.
            sSql += " INNER JOIN product_d AS d ON (s.pcode = d.pcode AND s.ocode_o = d.ocode AND d.pcode > 1 "; //20140731
            sSql += ")";
            sSql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.code > 1)";
            sSql += " INNER JOIN storehouses AS ho ON (s.scode_o = ho.code)";
            sSql += " INNER JOIN storehouses AS hi ON (s.scode_i = hi.code)";
            sSql += " INNER JOIN offices AS fo ON (s.ocode_o = fo.code)";
            sSql += " INNER JOIN offices AS fi ON (s.ocode_i = fi.code)";
            sSql += " INNER JOIN employees AS u ON (u.code = s.data_creator)";
            sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " INNER JOIN wms_rack AS ro ON (s.rcode_o = ro.code)";
                sSql += " INNER JOIN wms_rack AS ri ON (s.rcode_i = ri.code)";
                sSql += " INNER JOIN wms_rack_case AS rco ON (s.rccode_o = rco.code)";
                sSql += " INNER JOIN wms_rack_case AS rci ON (s.rccode_i = rci.code)";
            }
            // _code is placed into the statement as given.
            sSql += " WHERE s.nidx = " + string.Format("{0}", _code);
            return sSql;
        }

        /// <summary>
        /// Links the move's quantity to udi stock rows at the source office and storehouse that
        /// still have c_qty. The stock rows are consumed in order of in_type, dealdate and midx,
        /// and each portion taken is written as a stock_move_udi row. The method returns false when
        /// the move row is missing or qty is zero or less, and true when no stock rows are found.
        /// </summary>
        public bool InsertProduct_Udi(Database _db, DataRow _nRow, string _udi = "")
        {
            string query = string.Empty;
            string _sUdiOut = string.Empty;
            if (!_db.IsExistRow(TABLE_NAME, "nidx = " + _nRow[CODE_FIELD].ToString()))
            {
                return false;
            }

            // Existing links are undone first, so calling this again from UpdateRow starts from
            // the full stock.
            if (_db.IsExistRow("stock_move_udi", "midx = " + _nRow[CODE_FIELD].ToString()))
            {
                DeleteProduct_Udi(_db, _nRow[CODE_FIELD].ToString());
            }

            if (double.Parse(_nRow["qty"].ToString()) <= 0)
            {
                return false;
            }
            _sUdiOut = _udi;
            // Only the text before the first '외' is kept. The udi filter below is applied only
            // when the input had no '외' and is not empty, because only then does _sUdiOut still
            // equal _udi.
            if (_udi.Contains("외"))
            {
                _udi = _udi.Split('외')[0];
            }
            query = "SELECT * FROM udi_stock AS a";
            query += " WHERE";
            query += " a.pcode = " + _nRow["pcode"].ToString();
            query += " AND a.ocode = " + _nRow["ocode_o"].ToString();
            query += " AND a.scode = " + _nRow["scode_o"].ToString();
            query += " AND a.c_qty > 0";
            if (!_udi.Equals("") && _sUdiOut.Equals(_udi))
            {
                query += " AND a.udi = '" + _udi.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }

            query += " ORDER BY a.in_type, a.dealdate, a.midx";

            DataTable dtUdi = _db.GetDataTable(query, true, false);
            if (dtUdi == null || dtUdi.Rows.Count == 0)
            {
                return true;
            }

            // The direct (double) cast requires qty, and c_qty below, to be stored as double; a
            // boxed value of another type throws.
            double nQty = (double)_nRow["qty"];
            double nWorkQty = 0;
            string _findudis = string.Empty;
            _findudis = " c_qty > 0";
            // The rows are filtered again and sorted with pcode first; since all rows share one
            // pcode, the effective order matches the SQL ORDER BY.
            DataRow[] arrDataRow = dtUdi.Select(_findudis, "pcode, in_type, dealdate, midx");
            if (arrDataRow.Length == 0)
            {
                return false;
            }

            nWorkQty = 0;
            // Example: qty 7 against rows with c_qty 5 and 4. The first row gives 5, leaving 2;
            // the second gives 2 and the loop stops. Each portion is deducted through
            // DBUpdateJego, and if the detail insert then fails, the same amount is added back.
            for (int idx = 0; idx < arrDataRow.Length; idx++)
            {
                nWorkQty = (double)arrDataRow[idx]["c_qty"];
                if (nQty <= nWorkQty)
                {
                    nWorkQty = nQty;
                }
                if (UdiStockTable.DBUpdateJego(_db, arrDataRow[idx]["midx"].ToString(), nWorkQty))
                {
                    if (!InsertProduct_Udi_Det(_db, _nRow, arrDataRow[idx], nWorkQty, ""))
                    {
                        UdiStockTable.DBUpdateJego(_db, arrDataRow[idx]["midx"].ToString(), -1 * nWorkQty);
                    }
                }
                // The local c_qty is reduced and nQty decreases whether or not the database steps
                // succeeded.
                arrDataRow[idx]["c_qty"] = (double)arrDataRow[idx]["c_qty"] - nWorkQty;
                dtUdi.AcceptChanges();
                nQty = nQty - nWorkQty;  //소비기한관리 출고시 잔량보다 출고량이 많아서 음수값 발생 수정

                if (nQty == 0)
                {
                    break;
                }
            }
            // When stock ran out before qty was covered, the user is asked. No removes every link
            // made for this move; Yes stores the remainder as one detail row with no udi_midx and
            // the trimmed udi text.
            if (nQty > 0)
            {
                if (MjLib.MsgBox.ShowYesNo(nQty.ToString() + " 건이 매입자료와 연결되지 않았습니다. 등록하시겠습니까?") == System.Windows.MessageBoxResult.No)
                {
                    DeleteProduct_Udi(_db, _nRow[CODE_FIELD].ToString());
                }
                else if (nQty > 0)
                {
                    InsertProduct_Udi_Det(_db, _nRow, null, nQty, _udi);
                }
            }
            return true;
        }
        /// <summary>
        /// Writes one stock_move_udi row numbered by the next udi_seq within this move, then
        /// records the same quantity as incoming udi stock at the destination office and storehouse
        /// through DBInsertOrUpdate with type 2. If that second step fails, the move's
        /// stock_move_udi rows are deleted and false is returned.
        /// </summary>
        private bool InsertProduct_Udi_Det(Database _db, DataRow _nRow, DataRow _nRow_Udi, double _dQty, string _sUdi = "")
        {
            string query = string.Empty;
            int udi_seq = 0;
            string udi = string.Empty;

            if (_nRow_Udi != null)
            {
                udi = _nRow_Udi["udi"].ToString();
            }
            else
            {
                udi = _sUdi;
            }

            udi_seq = _db.GetNextSeq("stock_move_udi", "udi_seq", " midx = " + _nRow[CODE_FIELD].ToString());
            var sb = new StringBuilder();
            query = string.Format("INSERT INTO {0} (midx, pcode, udi_seq, qty, udi_midx, data_created) VALUES (", "stock_move_udi");
            _db.InsertAppendN(sb, _nRow[CODE_FIELD].ToString());
            _db.InsertAppendN(sb, _nRow["pcode"].ToString());
            _db.InsertAppendN(sb, udi_seq);
            _db.InsertAppendN(sb, _dQty);

            if (_nRow_Udi == null)
            {
                // A null udi_midx marks a portion that is not tied to any purchase-side udi row.
                _db.InsertAppendN(sb, null);
            }
            else
            {
                _db.InsertAppendN(sb, _nRow_Udi["midx"].ToString());
            }
            _db.InsertAppendN(sb, "NOW()");
            sb.Append(")");
            query += sb.ToString();
            sb.Clear();

            if (_db.ExecuteNonQuerySilent(query) <= 0)
            {
                return false;
            }

            if (!UdiStockTable.DBInsertOrUpdate(_db, 2, _nRow["pcode"].ToString(), _nRow["ocode_i"].ToString()
                , _nRow["scode_i"].ToString(), Convert.ToDateTime(_nRow["dealdate"]).ToString("yyyy-MM-dd"), udi, _dQty, _nRow[CODE_FIELD].ToString(), udi_seq.ToString()))
            {
                query = "DELETE FROM stock_move_udi where midx = " + _nRow[CODE_FIELD].ToString();
                _db.ExecuteNonQuerySilent(query);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reverses every link of move _sMidx. For each detail row, the quantity goes back to the
        /// udi stock row it came from, and the incoming entry written under type 2 is removed.
        /// After that, the detail rows themselves are deleted.
        /// </summary>
        public void DeleteProduct_Udi(Database _db, string _sMidx)
        {
            string query = string.Empty;
            DataTable dtUdi = null;

            query = "SELECT a.midx, a.udi_midx, a.qty FROM stock_move_udi AS a";
            query += " WHERE";
            query += " a.midx = " + _sMidx;
            query += " ORDER BY udi_seq";
            dtUdi = _db.GetDataTable(query, true, false);
            if (dtUdi == null)
            {
                return;
            }
            if (dtUdi.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow nRow in dtUdi.Rows)
            {
                UdiStockTable.DBUpdateJego(_db, nRow["udi_midx"].ToString(), -1 * (double)nRow["qty"]);
                UdiStockTable.DBDelete(_db, 2, nRow["midx"].ToString(), "");
            }
            query = "DELETE FROM " + "stock_move_udi";
            query += " WHERE";
            query += " midx = " + _sMidx;
            _db.ExecuteNonQuerySilent(query);
        }
        /// <summary>
        /// 소비기한 관리에서 출고자료를 매핑합니다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool InsertProduct_Expriation(Database _db, DataRow _nRow)
        {
            // The existing mapping is cleared even when automatic allocation is off. The setting
            // 소비기한_자동출고 defaults to "0", and in that case the method returns true right after the
            // clearing.
            string query = string.Empty;
            if (!_db.IsExistRow(TABLE_NAME, "nidx = " + _nRow[CODE_FIELD].ToString()))
            {
                return false;
            }

            if (_db.IsExistRow("stock_move_expriation", "midx = " + _nRow[CODE_FIELD].ToString()))
            {
                ExpriationStockTable.DeleteMoveExpriation(_db, _nRow);
                _nRow.AcceptChanges();
            }

            if (GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "0")
            {
                return true;
            }

            if (double.Parse(_nRow["qty"].ToString()) <= 0)
            {
                return false;
            }

            double nQty = (double)_nRow["qty"];
            double nWorkQty = 0;

            query = "SELECT a.* FROM expriation_stock AS a";
            query += " WHERE";
            query += " a.pcode = " + _nRow["pcode"].ToString();
            query += " AND a.ocode = " + _nRow["ocode_o"].ToString();
            query += " AND a.scode = " + _nRow["scode_o"].ToString();
            // With the rack add-on, only stock on the move's source rack and rack case is
            // eligible.
            if (GVar.ConfigDB.AddonWms)
            {
                query += " AND a.rcode = " + _nRow["rcode_o"].ToString();
                query += " AND a.rccode = " + _nRow["rccode_o"].ToString();
            }
            query += " AND a.c_qty > 0";

            query += " ORDER BY a.expriation_date DESC, a.in_type, a.midx";

            DataTable dtExpriation = _db.GetDataTable(query, true, false);
            if (dtExpriation != null && dtExpriation.Rows.Count > 0)
            {

                string _findexpria;
                _findexpria = " c_qty > 0";
                // The loop uses this in-memory order, earliest expriation_date first, not the DESC
                // order of the SQL.
                DataRow[] arrExpriation = dtExpriation.Select(_findexpria, "pcode, expriation_date ASC, midx");
                if (arrExpriation.Length == 0)
                {
                    return false;
                }
                nWorkQty = 0;
                // Allocation works as in InsertProduct_Udi: each row gives up to its c_qty until
                // qty is covered. Any remainder is left unmapped, with no prompt.
                for (int idx = 0; idx < arrExpriation.Length; idx++)
                {
                    string expriDate = arrExpriation[idx]["expriation_date"].ToString();
                    nWorkQty = (double)arrExpriation[idx]["c_qty"];
                    if (nQty <= nWorkQty)
                    {
                        nWorkQty = nQty;
                    }
                    if (ExpriationStockTable.DBUpdateJego(_db, arrExpriation[idx]["midx"].ToString(), nWorkQty))
                    {
                        if (!ExpriationStockTable.InsertMoveProduct(_db, _nRow, arrExpriation[idx], nWorkQty))
                        {
                            ExpriationStockTable.DBUpdateJego(_db, arrExpriation[idx]["midx"].ToString(), -1 * nWorkQty);
                        }
                    }
                    arrExpriation[idx]["c_qty"] = (double)arrExpriation[idx]["c_qty"] - nWorkQty;
                    dtExpriation.AcceptChanges();
                    nQty = nQty - nWorkQty;  //소비기한관리 출고시 잔량보다 출고량이 많아서 음수값 발생 수정

                    if (nQty == 0)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 로트 관리에서 출고자료를 매핑합니다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool InsertProduct_Lotcode(Database _db, DataRow _nRow)
        {
            // The same flow as InsertProduct_Expriation, but for lot stock, controlled by the
            // setting 로트번호_자동출고. The rows are consumed in ascending lot_code order.
            string query = string.Empty;
            if (!_db.IsExistRow(TABLE_NAME, "nidx = " + _nRow[CODE_FIELD].ToString()))
            {
                return false;
            }

            if (_db.IsExistRow("stock_move_mj_lot", "midx = " + _nRow[CODE_FIELD].ToString()))
            {
                MjLotStockTable.DeleteMoveLotCode(_db, _nRow);
                _nRow.AcceptChanges();
            }

            if (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "0")
            {
                return true;
            }

            if (double.Parse(_nRow["qty"].ToString()) <= 0)
            {
                return false;
            }

            double nQty = (double)_nRow["qty"];
            double nWorkQty = 0;

            query = "SELECT a.* FROM mj_lot_stock AS a";
            query += " WHERE";
            query += " a.pcode = " + _nRow["pcode"].ToString();
            query += " AND a.ocode = " + _nRow["ocode_o"].ToString();
            query += " AND a.scode = " + _nRow["scode_o"].ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                query += " AND a.rcode = " + _nRow["rcode_o"].ToString();
                query += " AND a.rccode = " + _nRow["rccode_o"].ToString();
            }
            query += " AND a.c_qty > 0";
            query += " ORDER BY a.lot_code DESC, a.in_type, a.midx";

            DataTable dtExpriation = _db.GetDataTable(query, true, false);
            if (dtExpriation != null && dtExpriation.Rows.Count > 0)
            {

                string _findexpria;
                _findexpria = " c_qty > 0";
                // Ascending lot_code order here decides which lots are used first, whatever the
                // SQL ORDER BY says.
                DataRow[] arrExpriation = dtExpriation.Select(_findexpria, "pcode, lot_code ASC, midx");
                if (arrExpriation.Length == 0)
                {
                    return false;
                }
                nWorkQty = 0;
                for (int idx = 0; idx < arrExpriation.Length; idx++)
                {
                    string lot_code = arrExpriation[idx]["lot_code"].ToString();
                    nWorkQty = (double)arrExpriation[idx]["c_qty"];
                    if (nQty <= nWorkQty)
                    {
                        nWorkQty = nQty;
                    }
                    if (MjLotStockTable.DBUpdateJego(_db, arrExpriation[idx]["midx"].ToString(), nWorkQty))
                    {
                        if (!MjLotStockTable.InsertMoveProduct(_db, _nRow, arrExpriation[idx], nWorkQty))
                        {
                            MjLotStockTable.DBUpdateJego(_db, arrExpriation[idx]["midx"].ToString(), -1 * nWorkQty);
                        }
                    }
                    arrExpriation[idx]["c_qty"] = (double)arrExpriation[idx]["c_qty"] - nWorkQty;
                    dtExpriation.AcceptChanges();
                    nQty = nQty - nWorkQty;  //소비기한관리 출고시 잔량보다 출고량이 많아서 음수값 발생 수정

                    if (nQty == 0)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 지정된 데이터로 출고자료 저장할수 있는지 체크
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_bShowMsg"></param>
        /// <returns></returns>
        public bool IsCanStockMove(DataRow _dtRow, bool _bShowMsg = true)
        {
            // With OptStockCurrentOutDontMove off, every move is allowed.
            if (!GVar.ConfigDB.OptStockCurrentOutDontMove)
            {
                return true;
            }

            int iOcode = GMod.ConvertToInt(_dtRow["ocode_o"]);
            int iScode = GMod.ConvertToInt(_dtRow["scode_o"]);
            int iPcode = GMod.ConvertToInt(_dtRow["pcode"]);
            double dMoveQty = GMod.ConvertToDouble(_dtRow["qty"]);

            // 수정일 때, 원재고에서 차감되어 있으므로, 재고가 0이면, 기존 수량만큼만을 증가 시키는 로직 추가함.
            if (GMod.ConvertToInt(_dtRow[CODE_FIELD]) > 0)
            {
                // When editing a saved move with the same source office, storehouse and product,
                // the stock already reflects the old quantity, so only the increase is checked.
                // Example: 2 on hand, old qty 5, new qty 6 gives a checked quantity of 1, and 2 -
                // 1 = 1 passes. If any of the three changes, the full new qty is checked.
                DataRow dtOld = m_db.GetDataRow(TABLE_NAME, "nidx", _dtRow[CODE_FIELD].ToString(), true); // 변경되기전에 이전 테이블을 참조
                int oldOCode = GMod.ConvertToInt(dtOld["ocode_o"]);
                int oldIOcode = GMod.ConvertToInt(dtOld["scode_o"]);
                int oldIpcode = GMod.ConvertToInt(dtOld["pcode"]);
                double oldQty = GMod.ConvertToDouble(dtOld["qty"]);

                if (iOcode == oldOCode && iScode == oldIOcode && iPcode == oldIpcode)
                {
                    dMoveQty -= oldQty;
                }
            }

            return IsCanStockMove(iOcode, iScode, iPcode, dMoveQty, _bShowMsg);
        }

        /// <summary>
        /// 지정된 데이터로 출고자료 저장할수 있는지 체크
        /// </summary>
        /// <param name="_iOcode"></param>
        /// <param name="_iScode"></param>
        /// <param name="_iPcode"></param>
        /// <param name="_dMoveQty"></param>
        /// <param name="_bShowMsg"></param>
        /// <returns></returns>
        public static bool IsCanStockMove(int _iOcode, int _iScode, int _iPcode, double _dMoveQty, bool _bShowMsg = true)
        {
            if (!GVar.ConfigDB.OptStockCurrentOutDontMove)
            {
                return true;
            }

            // Fails only when the result would be negative. Example: with 3 on hand, a move of 3
            // leaves 0 and passes, while a move of 4 gives -1 and fails.
            if (StockCurrentTable.GetQty(GVar.Db, _iPcode, _iOcode, _iScode) - _dMoveQty < 0)
            {
                if (_bShowMsg)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str14115);
                }

                return false;
            }

            return true;
        }


        /// <summary>
        ///     재고 이동 Log 기록
        /// </summary>
        /// <param name="_nRow">Log처리할 Row</param>
        /// <param name="_iMode">Log처리 MODE (0:U_C, 1:U, 2:Del)</param>
        /// <param name="_iNidx">_iMode가 2일 때 Parameter로 넘겨준 Nidx를 사용</param>
        /// <returns></returns>
        public bool WriteLog(System.Data.DataRow _nRow, int _iMode = 0, int _iNidx = -1, bool _ManualUpate = false)
        {
            string query; // 서버에서 보여질 IP조회 쿼리문자열
            // The log rows depend on the mode. In mode 2, one INSERT...SELECT copies the stored
            // row with part 2. In mode 0, that copy gets part 0 and a second row with the new
            // values gets part 1. A non-manual mode 1 writes parts 1 and 2. A manual mode 0 stops
            // after the copy; a manual mode 1 skips the copy and writes only the new-values row
            // with part 1.
            Int32 iNidx, iLnidx;
            string myIP = string.Empty;
            string myMac = string.Empty;
            string myPC = string.Empty;
            if (_iMode != 2)
            {
                // Rows that use midx instead of nidx as their key are accepted here.
                if (!_nRow.Table.Columns.Contains(CODE_FIELD) && (_nRow.Table.Columns.Contains("midx")))
                {
                    iNidx = Int32.Parse(_nRow["midx"].ToString());
                }
                else
                {
                    iNidx = Int32.Parse(_nRow[CODE_FIELD].ToString());
                }
            }
            else
            {
                iNidx = _iNidx;
            }

            // A missing stored row shows Str03950 and returns false before anything is logged.
            DataRow drOld = GVar.Db.GetDataRow("SELECT * FROM " + TABLE_NAME + " WHERE " + CODE_FIELD + " = " + iNidx.ToString());
            if (drOld == null || drOld[CODE_FIELD].ToString() == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str03950, Properties.Resources.Str01055);
                return false;
            }

            myPC = GVar.MyPC.MyComputerName;
            myMac = GVar.MyPC.MacAddress;

            query = string.Empty;
            query = "SELECT `HOST` FROM `information_schema`.`PROCESSLIST` WHERE ID = CONNECTION_ID()";
            // Together with the MAC address and computer name, this is stored with every log row.
            myIP = MyPC.GetExternalIPAddress();

            if (_iMode != 1 || !_ManualUpate)
            {
                query = string.Empty;
                query = "INSERT INTO " + LOG_TABLE_NAME;
                query += " (part, nidx, ";  // logno는 Identity라서 생성 시 자동 부여됨.
                query += " dealdate, dealnum, ocode_o, ocode_i, scode_o, scode_i,";
                query += " pcode, qty_box, qty_ea, qty_bowl, qty, price, remarks, ";
                query += " pc_mac, pc_ip, pc_name, app_ver, app_code,  ";
                query += " data_created, data_creator, slip_data_created, slip_data_creator) ";
                query += " SELECT ";
                query += _iMode.ToString() + ", ";
                query += " nidx, dealdate, dealnum, ocode_o, ocode_i, scode_o, scode_i "; // dealnum 가져옴.
                query += ", pcode, qty_box, qty_ea, qty_bowl, qty, price, remarks";
                query += ", '" + myMac + "'";
                query += ", '" + myIP + "'";
                query += ", '" + myPC + "'";
                query += ", '" + GVar.AppVer + "'";
                query += ", 53";
                query += ", now() ";
                query += ", " + GVar.LoginUser.UserCode.ToString();
                query += ", data_created AS slip_data_created"; // 수정일경우 업데이트 처리
                query += ", data_creator AS slip_data_creator";
                query += " FROM " + TABLE_NAME;
                query += " where ";
                query += " nidx = " + iNidx.ToString();

                if (GVar.Db.ExecuteNonQuery(query) <= 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03951, Properties.Resources.Str01055);
                    return false;
                }
            }
            if (_iMode == 2)
            {
                return true;
            }

            if (_iMode == 0)
            {
                if (_ManualUpate)
                {
                    return true;
                }
            }

            if (_iMode == 1)
            {
                if (_ManualUpate)
                {
                    _iMode = 0;
                }
            }


            // The second row reuses the id of the last insert on this connection as its logno. In
            // mode 0 and non-manual mode 1 that is the copy just written, so both rows share one
            // logno.
            iLnidx = GVar.Db.GetLastInsertID();
            query = string.Empty;
            query = "INSERT INTO " + LOG_TABLE_NAME;
            query += " (logno, part, nidx, ";
            query += " dealdate, dealnum, ocode_o, ocode_i, scode_o, scode_i,";
            query += " pcode, qty_box, qty_ea, qty_bowl, qty, price, remarks, ";
            query += " pc_mac, pc_ip, pc_name, app_ver, app_code,  ";
            query += " data_created, data_creator, slip_data_created, slip_data_creator) VALUES (";
            query += iLnidx.ToString();
            query += ", " + (_iMode + 1).ToString();
            query += ", " + iNidx.ToString();

            // An empty dealdate, or one equal to DateTime.MinValue, is logged as ''.
            if (_nRow["dealdate"].ToString() != string.Empty)
            {
                string spDt = "";
                DateTime dt = Convert.ToDateTime(_nRow["dealdate"].ToString());
                if (dt != DateTime.MinValue) spDt = dt.ToString("yyyy-MM-dd");
                query += ", '" + spDt + "'";
            }
            else
            {
                query += ", ''";
            }
            if (_nRow.Table.Columns.Contains("dealnum"))    // 실시간 입고등록 시 Dealnum 없음 -> update 시 에러 -> 따라서 컬럼 있는지 체크하는 분기문 추가
            {
                query += ", '" + _nRow["dealnum"]?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            else
            {
                query += ", ''";
            }
            // Each value comes from the new row when it has the column and from the stored row
            // otherwise. A null result appends nothing after the comma.
            query += ", " + GetValueRows(_nRow, drOld, "ocode_o")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "ocode_i")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "scode_o")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "scode_i")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "pcode")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "qty_box")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "qty_ea")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "qty_bowl")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "qty")?.ToString();
            query += ", " + GetValueRows(_nRow, drOld, "price")?.ToString();
            query += ", '" + GetValueRows(_nRow, drOld, "remarks")?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            query += ", '" + myMac + "'";
            query += ", '" + myIP + "'";
            query += ", '" + myPC + "'";
            query += ", '" + GVar.AppVer + "'";
            query += ", 53";
            query += ", now() ";
            query += ", " + GVar.LoginUser.UserCode.ToString();
            // The direct cast requires data_created to be a DateTime in whichever row supplies it;
            // DBNull would throw here.
            query += ", '" + ((DateTime)GetValueRows(_nRow, drOld, "data_created")).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            query += ", '" + GetValueRows(_nRow, drOld, "data_creator").ToString() + "'";
            query += " )";

            if (GVar.Db.ExecuteNonQuery(query) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str03951, Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A column present in newRow wins even when its value is DBNull. oldRow is used only when
        /// newRow lacks the column, and null is returned when neither row has it. Example: a row
        /// without price takes the stored price.
        /// </summary>
        public static object GetValueRows(DataRow newRow, DataRow oldRow, string columnName)
        {
            if (newRow != null && newRow.Table.Columns.Contains(columnName))
            {
                return newRow[columnName];
            }
            if (oldRow != null && oldRow.Table.Columns.Contains(columnName))
            {
                return oldRow[columnName];
            }
            return null;
        }
    }
}
