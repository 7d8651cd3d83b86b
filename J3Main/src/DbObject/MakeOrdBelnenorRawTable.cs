/*
 * Stores the lowest level of a three-part key (midx, seq, wseq) and keeps lot stock, line price
 * and current stock in step with every change. Insert and edit write the row first.
 * InsertProduct_Lot then clears and re-draws lot usage for the line's product, CalePriceUpdate
 * recomputes the price from that usage plus the product's buy price, and current stock is moved by
 * the quantity. An edit also copies quantity and price onto linked makelist_d rows. A delete reads
 * the saved line, removes its lot usage and the row, then returns the quantity to current stock.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

using MjLib.DB;

using System.Windows;
using J3Main.Properties;

namespace J3Main.DbObject
{
    class MakeOrdBelnenorRawTable : TableBase
	{
        /// <summary>
        /// 테이블명
        /// </summary>
        public const string MST_TABLE_NAME = "makeord_belnenor_d";
        /// <summary>
        /// A row is identified by midx, seq and wseq together; the base constructor receives them
        /// as first, second and third key.
        /// </summary>
        public const string TABLE_NAME = "makeord_belnenor_w";
        private const string MAST_CODE = "midx";
        private const string MAST_SEQ = "seq";
        private const string DET_SEQ = "wseq";

        private BelnenorMakeType m_MakeType;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB 연결 객체</param>
        public MakeOrdBelnenorRawTable(Database _db, BelnenorMakeType _MakeType)
            : base(_db, TABLE_NAME, MAST_CODE, true, MAST_SEQ, true, DET_SEQ, true)
        {
            m_MakeType = _MakeType;
        }
        
        

        /// <summary>
        /// 데이터를 등록한다.
        /// </summary>
        /// <param name="_dtRow">데이터 Row</param>
        /// <param name="_parm">기타전달객체</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // A caller that already validated passes true; otherwise a failed check returns false
            // before any sequence is taken.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // The middle-level check is made before the new wseq is requested. When it is true,
            // InsertMidRow_Key3 runs with that wseq before this table's own INSERT.
            bool isMidInserted = IsMidInsertedRow_Key3(_dtRow);
            int nNewSeq = GetNewDtlSeq_Key3(_dtRow, "", "", "");

            // A sequence of zero or less ends the insert before anything is written.
            if (nNewSeq <= 0)
                return false;

            if (isMidInserted)
                InsertMidRow_Key3(nNewSeq, _dtRow, 1);

            string strSqlCmd;
            var sb = new StringBuilder();

            strSqlCmd = String.Format("INSERT INTO {0} (midx, seq, wseq, pcode, ocode, scode, qty, price, make_type, remarks, " +
                                        "data_created, data_creator,data_updater) VALUES (", TABLE_NAME);


            // Thirteen values follow the thirteen-column list in order; wseq comes from nNewSeq,
            // not from the row.
            m_db.InsertAppendN(sb, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(sb, _dtRow[MAST_SEQ]);
            m_db.InsertAppendN(sb, nNewSeq);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["scode"]);
            m_db.InsertAppendN(sb, _dtRow["qty"]);
            m_db.InsertAppendN(sb, _dtRow["price"]);
            m_db.InsertAppendN(sb, _dtRow["make_type"]);
            m_db.InsertAppendA(sb, _dtRow["remarks"]);
            
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");

            strSqlCmd += sb.ToString();

            if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
                return false;

            
            // The new wseq is stored in the row before the follow-up steps, which find this line
            // by midx, seq and wseq.
            _dtRow[KeyField3] = nNewSeq;

            DateTime nowDateTime = DateTime.Now;
            _dtRow["data_created"] = nowDateTime;
            _dtRow["data_updated"] = nowDateTime;
            // Accepting here makes the inserted values the row's original version, which UpdateRow
            // later reads as the old product codes and quantity.
            _dtRow.AcceptChanges();
            
            // Order matters: lot usage is drawn first, CalePriceUpdate then prices the line from
            // makeord_belnenor_lot, and current stock is reduced last. None of their results
            // change the return value.
            InsertProduct_Lot(m_db, _dtRow);
            CalePriceUpdate(m_db, _dtRow);
            
            InsertRowAfter(_dtRow);

            return true;
        }


        /// <summary>
        /// Recomputes the unit price of one line. Quantity covered by lots is valued at the sale_d
        /// price of each lot's source, and the rest at the summed product_d buy price for pcode and
        /// ocode. The weighted result is rounded to OptPriceDecNum places. Example: qty 10, lots
        /// cover 4 worth 400 in total, buy price 50, giving (50 × 6 + 400) / 10 = 70.
        /// </summary>
        private void CalePriceUpdate(Database _db, DataRow _nRow)
        {
            string strSql = string.Empty;
            DataTable dt = null;

            double dFormQty = 0d;
            double dFormLotQty = 0d;
            double dOutLotQty = 0d;
            double dOutQty = 0d;
            double dOutPrice = 0d;

            dFormQty = double.Parse(_nRow["qty"].ToString());
            // A zero quantity leaves the stored price as it is and avoids the divisions below.
            if (dFormQty == 0) return;

            // Sums quantity and quantity × sale_d price over this line's lot usage. The query
            // reaches sale_d through makeord_belnenor_lot, lot_stock (lot_midx) and
            // link_key_mast/link_key_det, and IFNULL turns no matches into zeros.
            strSql = "SELECT";
            strSql += " IFNULL(SUM(b.qty),0) AS qty,";
            strSql += " IFNULL(SUM(b.qty * a.price),0) AS price FROM sale_d AS a";
            strSql += " INNER JOIN";
            strSql += " (";
            strSql += " SELECT b.qty, a.link_key_mast, a.link_key_det";
            strSql += " FROM lot_stock AS a";
            strSql += " INNER JOIN (SELECT a.qty, a.lot_midx FROM makeord_belnenor_lot AS a";
            strSql += " WHERE";
            strSql += " a.midx = " + int.Parse(_nRow[MAST_CODE].ToString()).ToString();
            strSql += " AND a.seq = " + int.Parse(_nRow[MAST_SEQ].ToString()).ToString();
            strSql += " AND a.wseq = " + int.Parse(_nRow[DET_SEQ].ToString()).ToString();
            strSql += " ) AS b ON a.midx = b.lot_midx) AS b ON a.midx = b.link_key_mast AND a.seq = b.link_key_det";

            dt = _db.GetDataTable(strSql, true, true);
            // Any result other than exactly one row leaves both totals at zero, so the whole
            // quantity is priced at the buy price.
            if (dt != null && dt.Rows.Count == 1)
            {
                dOutPrice = double.Parse(dt.Rows[0]["price"].ToString());
                dOutLotQty = double.Parse(dt.Rows[0]["qty"].ToString());
            }

            // Quantity not covered by lots: 10 ordered with 4 from lots leaves 6.
            dFormLotQty = dFormQty - dOutLotQty;

            if (dFormLotQty == 0)
            {
                // 납품건으로 인하여 출고단가가 높은 수량이 100%로 클 경우 패스효과.
                if (dOutLotQty == 0)
                    return;

                // A fully covered line takes the plain average, for example 400 over 4 units gives
                // 100.
                dOutPrice = Math.Round(dOutPrice / dOutLotQty, GVar.ConfigDB.OptPriceDecNum);
            }
            else
            {
                // 생산품 매입가와 출고사용단가를 합산.
                strSql = "SELECT IFNULL(SUM(a.buyprice),0) AS buyprice FROM product_d AS a";
                strSql += " WHERE";
                strSql += " a.pcode = " + int.Parse(_nRow["pcode"].ToString()).ToString();
                strSql += " AND a.ocode = " + int.Parse(_nRow["ocode"].ToString()).ToString();

                // The scalar text is parsed as the buy price. With no lots, qty 10 and buy price
                // 50 give (500 + 0) / 10 = 50.
                dOutPrice = Math.Round(((double.Parse(_db.ExecuteScalar(strSql, true)) * dFormLotQty) + dOutPrice) / dFormQty, GVar.ConfigDB.OptPriceDecNum);
            }

            strSql = "UPDATE makeord_belnenor_w AS a";
            strSql += " SET";
            strSql += " a.price = " + dOutPrice.ToString();
            // Assigning data_updated to itself keeps the stored update time for this price-only
            // change.
            strSql += " , a.data_updated = a.data_updated";
            strSql += " WHERE";
            strSql += " a.midx = " + int.Parse(_nRow[MAST_CODE].ToString()).ToString();
            strSql += " AND a.seq = " + int.Parse(_nRow[MAST_SEQ].ToString()).ToString();
            strSql += " AND a.wseq = " + int.Parse(_nRow[DET_SEQ].ToString()).ToString();
            _db.ExecuteNonQuerySilent(strSql);

            // Both callers have already run AcceptChanges, so setting the price here leaves the
            // row Modified with the recomputed price as its current value.
            _nRow["price"] = dOutPrice;
        }

        
        /// <summary>
        /// Re-draws lot stock for one line. Earlier usage under midx, seq and wseq is deleted, then
        /// the line quantity is taken from lot_stock rows with the same pcode, ocode and scode that
        /// still hold c_qty. Returns false when the line is not stored, the product has lot_yn 0,
        /// or the quantity is not positive. Otherwise it returns true, even if the lots run out
        /// before the quantity is covered.
        /// </summary>
        private bool InsertProduct_Lot(Database _db, DataRow _nRow)
        {
            string strSql = string.Empty;

            string strPCode = string.Empty;
            string strOCode = string.Empty;
            string strSCode = string.Empty;

            double dFormLotQty;
            double dTotInQty;
            System.Data.DataTable dt;

            // 생산공정 입고 LOT 재고 삭제.
            if (!_db.IsExistRow(TABLE_NAME,
                    "midx = " + _nRow[MAST_CODE].ToString() +
                    " AND seq = " + _nRow[MAST_SEQ].ToString() +
                    " AND wseq = " + _nRow[DET_SEQ].ToString()))
            {
                return false;
            }

            // Old usage is removed before the lot flag and quantity checks, so a line that no
            // longer qualifies ends with no lot usage at all.
            if (_db.IsExistRow("makeord_belnenor_lot",
                    "midx = " + _nRow[MAST_CODE].ToString() +
                    " AND seq = " + _nRow[MAST_SEQ].ToString() +
                    " AND wseq = " + _nRow[DET_SEQ].ToString()))
            {
                LotStockTable.DeleteMakeLot(_db, _nRow[MAST_CODE].ToString(), _nRow[MAST_SEQ].ToString(), _nRow[DET_SEQ].ToString(), "");
            }

            // If the row's table has no lot_yn column, the codes and lot flag come from the stored
            // line joined to product_m; otherwise the row's own values are used.
            if (_nRow.Table.Columns.IndexOf("lot_yn") == -1)
            {
                strSql = "SELECT";
                strSql += " s.pcode, s.ocode, s.scode, p.lot_yn";
                strSql += " FROM makeord_belnenor_w AS s";
                strSql += " INNER JOIN product_m AS p ON s.pcode = p.code";
                strSql += " WHERE";
                strSql += " s.midx = " + _nRow[MAST_CODE].ToString();
                strSql += " AND s.seq = " + _nRow[MAST_SEQ].ToString();
                strSql += " AND s.wseq = " + _nRow[DET_SEQ].ToString();

                var dr = _db.GetDataRow(strSql);
                if (dr == null)
                    return false;

                if (Convert.ToSByte(dr["lot_yn"]) == 0)
                    return false;

                strPCode = dr["pcode"].ToString();
                strOCode = dr["ocode"].ToString();
                strSCode = dr["scode"].ToString();
            }
            else
            {
                if (Convert.ToSByte(_nRow["lot_yn"]) == 0)
                    return false;

                strPCode = _nRow["pcode"].ToString();
                strOCode = _nRow["ocode"].ToString();
                strSCode = _nRow["scode"].ToString();
            }

            // This text-based check runs first; the cast below then requires qty to hold a double.
            if (double.Parse(_nRow["qty"].ToString()) <= 0d)
                return false;

            dFormLotQty = (double)_nRow["qty"];
            dTotInQty = 0d;

            strSql = "SELECT a.* FROM lot_stock AS a";
            strSql += " WHERE";
            strSql += " a.pcode = " + strPCode;
            strSql += " AND a.ocode = " + strOCode;
            strSql += " AND a.scode = " + strSCode;
            strSql += " AND a.c_qty > 0";
            strSql += " ORDER BY a.lot_num_real DESC, a.in_type, a.midx";

            dt = _db.GetDataTable(strSql, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                string strCondition = string.Empty;

                strCondition += " c_qty > 0";

                // The in-memory copy is re-sorted by pcode, ascending lot_num_real and midx, and
                // this order, not the SQL ORDER BY, decides which lots are used first.
                System.Data.DataRow[] rows = dt.Select(strCondition, "pcode, lot_num_real ASC, midx");

                if (rows.Length == 0)
                    return false;

                dTotInQty = 0d;

                for (int j = 0; j < rows.Length; j++)
                {
                    string strLotNum = rows[j]["lot_num_real"].ToString();

                    // Each lot gives the smaller of its c_qty and what is still needed. Example:
                    // needing 7 from lots holding 5 and 4 takes 5, then 2, and the loop stops at
                    // zero.
                    dTotInQty = (double)rows[j]["c_qty"];

                    if (dFormLotQty <= dTotInQty)
                        dTotInQty = dFormLotQty;

                    // Stock is first reduced on the lot's midx. If recording the usage then fails,
                    // the same amount is added back.
                    if (LotStockTable.DBUpdateJego(_db, rows[j][MAST_CODE].ToString(), dTotInQty))
                    {
                        if (!LotStockTable.InsertMakeProduct(_db, _nRow, rows[j], dTotInQty))
                        {
                            // 상품DB 등록실패시 롤백처리.
                            LotStockTable.DBUpdateJego(_db, rows[j][MAST_CODE].ToString(), (-1) * dTotInQty);
                        }
                    }

                    // The local count and the remaining need drop by the drawn amount even when
                    // the calls above returned false.
                    rows[j]["c_qty"] = (double)rows[j]["c_qty"] - dTotInQty;
                    dt.AcceptChanges();
                    dFormLotQty -= dTotInQty;

                    if (dFormLotQty == 0)
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the inserted quantity out of current stock for the row's pcode, scode and ocode;
        /// the casts need int codes and a double quantity.
        /// </summary>
        private void InsertRowAfter(DataRow dtrow)
        {
            // 상품QTY 수불 table current 갱신
            int pcode = (int)dtrow["pcode"];
            int scode = (int)dtrow["scode"];
            int ocode = (int)dtrow["ocode"];
            double qty = (double)dtrow["qty"];
            StockCurrentTable.UpdateQty(m_db, pcode, qty * -1, scode, ocode);
        }

        /// <summary>
        /// 데이터를 변경한다.
        /// </summary>
        /// <param name="_dtRow">데이터 Row</param>
        /// <param name="_parm">기타전달객체</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // A caller that already validated passes true to skip this check.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            // The old codes and quantity come from the row's original version, set by the last
            // load or AcceptChanges. They must be read before the AcceptChanges below replaces
            // them.
            int pcodeOld = (int)_dtRow["pcode", DataRowVersion.Original];
            int scodeOld = (int)_dtRow["scode", DataRowVersion.Original];
            int ocodeOld = (int)_dtRow["ocode", DataRowVersion.Original];
            double qtyOld = (double)_dtRow["qty", DataRowVersion.Original];

            string strSqlCmd;
            var sb = new StringBuilder();

            strSqlCmd = String.Format("UPDATE {0} SET ", TABLE_NAME);

            m_db.UpdateAppendN(sb, _dtRow, "pcode");
            m_db.UpdateAppendN(sb, _dtRow, "ocode");
            m_db.UpdateAppendN(sb, _dtRow, "scode");
            m_db.UpdateAppendN(sb, _dtRow, "qty");
            m_db.UpdateAppendN(sb, _dtRow, "price");
            m_db.UpdateAppendN(sb, _dtRow, "make_type");
            m_db.UpdateAppendA(sb, _dtRow, "remarks");
            
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            // All three keys limit the UPDATE to a single line.
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3} AND {4}={5}",
                    KeyField, _dtRow[KeyField],
                    KeyField2, _dtRow[KeyField2],
                    KeyField3, _dtRow[KeyField3]);
            strSqlCmd += sb.ToString();

            

            // A failed UPDATE returns false with the row still pending. AcceptChanges runs only
            // after the old values were captured and the save succeeded.
            if (m_db.ExecuteNonQuery(strSqlCmd) <= 0)
                return false;

            _dtRow["data_updated"] = DateTime.Now;

            _dtRow.AcceptChanges();

            // 생산LOT 기록 갱신.
            InsertProduct_Lot(m_db, _dtRow);

            // The price is recomputed after lot usage is rebuilt, replacing the price just saved
            // by the UPDATE above with the weighted figure.
            CalePriceUpdate(m_db, _dtRow);


            // 상품QTY 수불 table current 갱신 ======================================
            int pcodeNew = (int)_dtRow["pcode"];
            int scodeNew = (int)_dtRow["scode"];
            int ocodeNew = (int)_dtRow["ocode"];
            double qtyNew = (double)_dtRow["qty"];

            // With the same pcode, scode and ocode, only the difference moves stock: qty 10 to 13
            // gives -3. Otherwise the old 10 goes back under the old codes and the new 13 comes
            // off the new ones.
            double gapQty = qtyNew - qtyOld;
            if (pcodeNew == pcodeOld && scodeNew == scodeOld && ocodeNew == ocodeOld)
                StockCurrentTable.UpdateQty(m_db, pcodeNew, gapQty * (-1), scodeNew, ocodeNew);
            else
            {
                // 이전상품 수량 롤백.
                StockCurrentTable.UpdateQty(m_db, pcodeOld, qtyOld, scodeOld, ocodeOld);

                // 수정상품 수량 갱신.
                StockCurrentTable.UpdateQty(m_db, pcodeNew, qtyNew * -1, scodeNew, ocodeNew);
            }

            // 생산지시 상품코드 & 수량 등록.
            strSqlCmd = string.Format("UPDATE makeord_belnenor_w AS w");
            // makelist_d rows tied to this line through makelist_m (makeord_midx, makeord_seq) and
            // makeord_wseq get the new quantity, the recomputed price and the updater. If no rows
            // are linked, nothing changes, and the result is not checked.
            strSqlCmd += " INNER JOIN makelist_m AS m ON w.midx = m.makeord_midx AND w.seq = m.makeord_seq";
            strSqlCmd += " INNER JOIN makelist_d AS d ON m.midx = d.midx AND w.wseq = d.makeord_wseq";
            strSqlCmd += " SET d.qty=" + GMod.ConvertToDouble(_dtRow["qty"]) +
                         " , d.price=" + GMod.ConvertToDouble(_dtRow["price"]) +
                         " , d.data_updater=" + GMod.ConvertToInt(_dtRow["data_updater"]) +
                         string.Format(" WHERE w.midx={0} AND w.seq={1} AND w.wseq={2}",
                                        _dtRow[KeyField], _dtRow[KeyField2], _dtRow[KeyField3]);
            m_db.ExecuteNonQuerySilent(strSqlCmd);
            //=======================================================================

            return true;
        }

        /// <summary>
        /// 데이터를 삭제한다.
        /// </summary>
        /// <param name="_mastCode">Master Code</param>
        /// <param name="_isCheckedValidity">유효성 검증결과</param>
        /// <returns>bool</returns>
        public override bool DeleteRow(string _mastCode, string _mastSeq, string _detSeq, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _mastSeq, _detSeq))
                return false;

            // The saved line is read first so its quantity can be returned to current stock.
            DataTable dtOld = m_db.GetDataTable("SELECT pcode, scode, ocode, qty FROM " + TABLE_NAME + " WHERE midx = @midx AND seq = @seq AND wseq = @wseq",
                new System.Data.Common.DbParameter[] { m_db.CreateDbParameter("@midx", _mastCode), m_db.CreateDbParameter("@seq", _mastSeq), m_db.CreateDbParameter("@wseq", _detSeq) });
            // drOld is null when the line is not found; in that case current stock is left alone
            // after the delete.
            DataRow drOld = (dtOld == null || dtOld.Rows.Count == 0) ? null : dtOld.Rows[0];

            // lot 사용이력 및 수불 history 삭제.
            LotStockTable.DeleteMakeLot(m_db, _mastCode, _mastSeq, _detSeq, "");

            // Lot usage has already been removed by this point, so a failed row delete returns
            // false with that usage gone.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _mastSeq, KeyField3, _detSeq) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            // The saved quantity is added back under the saved codes, reversing the subtraction
            // made on insert or edit.
            if (drOld != null)
                StockCurrentTable.UpdateQty(m_db, Convert.ToInt32(drOld["pcode"]), Convert.ToDouble(drOld["qty"]),
                    Convert.ToInt32(drOld["scode"]), Convert.ToInt32(drOld["ocode"]));

            return true;
        }

        /// <summary>
        /// 유효성 검증
        /// </summary>
        /// <param name="_dtRow">검증할 데이터 Row</param>
        /// <param name="_saveMode">저장 모드</param>
        /// <returns>bool</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Beyond the base rules, only the remarks length is checked, with a limit of 100.
            if (!IsValidCaseMaxLength("비고", "remarks", _dtRow, 100))
                return false;

            if (_saveMode != SaveMode.ADDNEW)
            {
            }

            return true;
        }

        /// <summary>
        /// 삭제 유효성 검증
        /// </summary>
        /// <param name="_mastCode">Master Code</param>
        /// <returns>bool</returns>
        public override bool IsValidDelete(string _mastCode, string _detCode, string _wdetCode)
        {
            // Adds no rule beyond the base check on the three keys.
            if (!base.IsValidDelete(_mastCode, _detCode, _wdetCode))
                return false;
            
            return true;
        }

        /// <summary>
        /// 빈 Data Row 를 얻는다.
        /// </summary>
        /// <param name="_dtTable">DataTable</param>
        /// <returns></returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
			return base.GetNewRow(_dtTable);
        }
    }

}
