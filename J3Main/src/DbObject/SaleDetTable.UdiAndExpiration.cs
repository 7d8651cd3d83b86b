/*
 * Books stock allocations for sale and buy detail lines and undoes them. One set of methods ties a
 * line's quantity to per-UDI stock rows in udi_stock and records the result in sale_d_udi. Another
 * ties it to expiration lots in expriation_stock through ExpriationStockTable. Both walk the stock
 * rows in a fixed order, take from each row until the quantity is covered, and write one
 * allocation row per stock row used. Each allocation first checks that the detail line already
 * exists in TABLE_NAME and clears earlier allocations of the line, so a save can run again without
 * double booking. The GVar.ConfigDB flags, m_bizMode and the shared database handles decide which
 * paths run.
 */
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// 전표 상세 테이블 관련 유틸
    /// </summary>
    partial class SaleDetTable : TableBase
    {
        /// <summary>
        /// [제품별UDI]+[제품별UDI재고] : 출고전표 상세정보 새로 입력하며, 재고 정보 등록
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_midx"></param>
        /// <param name="_seq"></param>
        /// <param name="_iPcode"></param>
        /// <param name="_dQty"></param>
        /// <param name="_scode"></param>
        /// <param name="_ocode"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private bool InsertProduct_Udi_Set(Database _db, int _midx, int _seq, int _iPcode, double _dQty, int _scode, int _ocode, DataRow _nRow)
        {
            // Returns false when the detail line is missing, when the user cancels the shortfall
            // prompt, or when no stock row survives the filter. It returns true when the product
            // has no UDI-DI, so callers can call it for every product. A true result does not mean
            // the whole quantity was linked to stock.
            string sQry = string.Empty;
            string sUdi = string.Empty;
            double dQty = 0;
            string sDBcheckQty = string.Empty;
            MessageBoxResult mboxResult = MessageBoxResult.Yes;

            {
                // The allocation rows refer to midx/seq, so the detail line must be saved before
                // this is called.
                if (!_db.IsExistRow(TABLE_NAME, "midx = " + _midx + " AND seq = " + _seq))
                {
                    return false;
                }
            }

            {
                // A product whose udi_di is empty needs no UDI tracking, and the method ends
                // without touching any table.
                if (!_db.IsExistRow("product_m", "code = " + _iPcode + " AND udi_di != ''"))
                {
                    return true;
                }
            }

            {
                // Zero or negative quantities allocate nothing and return before any existing
                // allocation is deleted.
                if (_dQty <= 0)
                {
                    return true;
                };

                // The shortfall check runs only when OptUdiNoStock is off.
                if (!GVar.ConfigDB.OptUdiNoStock)
                {
                    // Available means the remaining c_qty of every matching stock row plus what
                    // this same line already holds, because those holdings are released at the
                    // delete step below. Example: request 10, remaining 6, already held 3, so
                    // available is 9, dQty is 1 and the prompt reports 1.
                    sQry = "SELECT SUM(IFNULL(a.c_qty, 0)) + SUM(IFNULL(b.qty, 0)) AS qty FROM udi_stock AS a";
                    sQry += " LEFT JOIN sale_d_udi AS b ON a.midx = b.udi_midx";
                    sQry += " AND b.midx = " + _midx + " AND b.seq = " + _seq;
                    sQry += " WHERE";
                    sQry += " a.pcode = " + _iPcode;
                    sQry += " AND a.ocode = " + _ocode;
                    sQry += " AND a.scode = " + _scode;
                    sQry += " GROUP BY a.pcode";
                    sDBcheckQty = _db.ExecuteScalar(sQry, false);
                    // An empty scalar means no stock row matched, so the whole request counts as
                    // unlinked.
                    if (sDBcheckQty != "")
                    {
                        dQty = _dQty - Convert.ToDouble(sDBcheckQty);                        
                    }
                    else
                    {
                        dQty = _dQty;
                    }
                    // mboxResult starts as Yes, so without a shortfall the later No branch can't
                    // trigger. Cancel returns false before any data changes. Yes and No both go on
                    // to allocate.
                    if (dQty > 0)
                    {
                        mboxResult = MsgBox.ShowYesNoCancel(dQty + " 건이 매입자료와 연결되지 않았습니다. 등록하시겠습니까?");
                    }
                    if (mboxResult == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }
            }           

            double dExcelConvertQty = 0;

            
            // 같은 출고에서 제품별UDI 재고 데이터를 수정할 경우, 기존 정보 삭제후 재등록
            {
                // Keys come from _nRow rather than _midx/_seq. Deleting restores the stock these
                // rows held, which is why the availability query above counts them as free.
                if (_db.IsExistRow("sale_d_udi", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString() + " AND pcode = " + _iPcode))
                {
                    DeleteProduct_Udi(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), _iPcode.ToString(), false);
                }
            }


            if (_dQty <= 0)
            {
                return true;
            }

            double dQty_ReCalc = _dQty;

            // Rows with remaining stock are taken oldest deal date first, then by in_type and
            // midx, so the earliest stock is consumed first.
            sQry = "SELECT * FROM udi_stock AS a";
            sQry += " WHERE";
            sQry += " a.pcode = " + _iPcode;
            sQry += " AND a.ocode = " + _ocode;
            sQry += " AND a.scode = " + _scode;
            sQry += " AND a.c_qty > 0";
            sQry += " ORDER BY a.dealdate, a.in_type, a.midx";
            DataTable dt = _db.GetDataTable(sQry, true, false);

            // 단가 SET
            DataRow NewdtSrcRow;
            {
                // The unit price is looked up per product and ocode in product_d. The detail row
                // is copied into a new detached row, and only the copy gets this price and pcode.
                // That leaves _nRow unchanged while InsertProduct_Udi_Det reads the copy.
                sQry = string.Format(@"SELECT d.saleprice FROM product_m a INNER JOIN product_d as d on a.code = d.pcode WHERE a.code = {0} AND d.ocode = {1}",
                                      _iPcode, _ocode);
                NewdtSrcRow = _nRow.Table.NewRow();
                NewdtSrcRow.ItemArray = _nRow.ItemArray;
                NewdtSrcRow["price"] = _db.ExecuteScalar(sQry, false);
                NewdtSrcRow["pcode"] = _iPcode;
            }

            

            if (dt != null && dt.Rows.Count > 0)
            {
                string sSort = string.Empty;
                sSort = " c_qty > 0";

                // The sort starts with pcode, but every row has the same pcode, so the order
                // follows the SQL ORDER BY.
                DataRow[] rows = dt.Select(sSort, "pcode, dealdate, in_type, midx");
                if (rows.Length == 0)
                {
                    return false;
                }

                dExcelConvertQty = 0;

                // Each pass takes the smaller of the remaining request and the row's c_qty.
                // Example: request 7 against rows holding 5 and 4 takes 5, then 2, and stops. A
                // positive DBUpdateJego amount consumes stock. The negative call below gives it
                // back when the allocation row can't be written.
                for (int i = 0; i < rows.Length; i++)
                {
                    // The last UDI visited is kept so that an uncovered remainder can be booked
                    // under it after the loop.
                    sUdi = rows[i]["udi"].ToString();
                    dExcelConvertQty = (double)rows[i]["c_qty"];
                    if (dQty_ReCalc <= dExcelConvertQty)
                    {
                        dExcelConvertQty = dQty_ReCalc;
                    }
                    //제품별 UDI 재고 재계산
                    if (UdiStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), dExcelConvertQty))
                    {
                        // 제품별 UDI 입출내역 등록
                        if (!InsertProduct_Udi_Det(_db, NewdtSrcRow, rows[i], dExcelConvertQty, true))
                        {
                            UdiStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), -1 * dExcelConvertQty);
                        }
                    }
                    // The local c_qty and the remaining request drop whether or not the database
                    // calls succeeded. The next pass and the remainder booking work from these
                    // local values.
                    rows[i]["c_qty"] = (double)rows[i]["c_qty"] - dExcelConvertQty;
                    dt.AcceptChanges();
                    dQty_ReCalc -= dExcelConvertQty;
                    // The loop stops only when the request is met exactly. Otherwise it runs
                    // through all rows and leaves the uncovered part in dQty_ReCalc.
                    if (dQty_ReCalc == 0)
                    {
                        break;
                    }
                }                
            }

            // The uncovered part is written as one row with no udi_midx, so later deletes skip it
            // when giving stock back. It is written only if at least one stock row was visited.
            // Example: request 10 against 6 in stock gives the linked rows for 6 plus one unlinked
            // row of 4.
            if (dQty_ReCalc > 0 && sUdi != "")
            {
                InsertProduct_Udi_Det(_db, NewdtSrcRow, null, dQty_ReCalc, false, sUdi);
            }
        
            // The user chose No at the earlier prompt, so when stock fell short every UDI row of
            // this product on this line is removed again and its stock restored.
            if (dQty_ReCalc > 0 && !GVar.ConfigDB.OptUdiNoStock && mboxResult == MessageBoxResult.No)
            {
                DeleteProduct_Udi(_db, _midx.ToString(), _seq.ToString(), _iPcode.ToString(), false);
            }
            return true;
        }

        private bool InsertProduct_Udi_Det(Database _db, DataRow _nRow, DataRow _nRow_Udi, double _dQty, bool _bJegoYn, string _sUdi = "")
        {
            // Writes one sale_d_udi row for the line in _nRow. With _bJegoYn true, the UDI and
            // udi_midx come from the stock row _nRow_Udi. Otherwise the given _sUdi is written and
            // udi_midx is left out, so it stays null. The delete methods read that null as 0. The
            // result is false when the insert affects no row.
            string sQry = string.Empty;
            int iUdSeq = 0;

            // udi_seq is numbered within midx/seq, so each allocation row of a line gets its own
            // sequence.
            iUdSeq = _db.GetNextSeq("sale_d_udi", "udi_seq", " midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString(), -1);

            StringBuilder sbValues = new StringBuilder();

            sQry = "INSERT INTO sale_d_udi (midx, seq, pcode, udi_seq, qty, udi";
            if (_bJegoYn)
            {
                sQry += " , udi_midx";
            }
            sQry += ", suplycontstdmt, suplyflagcode, suplytypecode, bcnccode, isdiffdvyfg, dvyfgplacebcnccode, suplydate, suplyqty, indvdlzsuplyqty, suplyuntpc, suplyamt, remark";
            sQry += " , data_created";
            sQry += " ) VALUES( ";
            _db.InsertAppendN(sbValues, _nRow[MAST_CODE].ToString());
            _db.InsertAppendN(sbValues, _nRow[DET_SEQ].ToString());
            _db.InsertAppendN(sbValues, _nRow["pcode"].ToString());
            _db.InsertAppendN(sbValues, iUdSeq);
            _db.InsertAppendN(sbValues, _dQty);
            if (_bJegoYn)
            {
                _db.InsertAppendA(sbValues, _nRow_Udi["udi"].ToString());
                _db.InsertAppendN(sbValues, _nRow_Udi[MAST_CODE].ToString());
            }
            else
            {
                _db.InsertAppendA(sbValues, _sUdi);
            }
            // With the dashes removed, a yyyy-MM-dd deal date becomes yyyyMM here and yyyyMMdd for
            // suplydate. Substring throws if fewer than eight characters remain.
            _db.InsertAppendA(sbValues, _nRow["dealdate"].ToString().Replace("-", "").Substring(0, 6));
            _db.InsertAppendA(sbValues, _nRow["suplyflagcode"]);
            _db.InsertAppendA(sbValues, _nRow["suplytypecode"]);
            _db.InsertAppendA(sbValues, _nRow["bcnccode"]);
            _db.InsertAppendA(sbValues, _nRow["isdiffdvyfg"]);
            _db.InsertAppendA(sbValues, _nRow["dvyfgplacebcnccode"]);
            _db.InsertAppendA(sbValues, _nRow["dealdate"].ToString().Replace("-", "").Substring(0, 8));
            _db.InsertAppendN(sbValues, _dQty);
            _db.InsertAppendN(sbValues, _nRow["indvdlzsuplyqty"]);
            _db.InsertAppendN(sbValues, _nRow["price"]);
            _db.InsertAppendN(sbValues, Convert.ToDouble(_nRow["price"].ToString()) * _dQty);
            _db.InsertAppendA(sbValues, _nRow["remarks"]);
            _db.InsertAppendN(sbValues, "NOW()");
            sbValues.Append(")");

            sQry += sbValues.ToString();
            sbValues.Clear();

            // A false result makes InsertProduct_Udi_Set give the consumed stock back.
            if (_db.ExecuteNonQuerySilent(sQry) <= 0)
            {
                return false;
            }

            return true;
        }        

        /// <summary>
        /// [제품별UDI]+[제품별UDI재고] : 삭제
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <param name="_sReturn"></param>
        public void DeleteProduct_Udi(Database _db, string _sMidx, string _sSeq, bool _sReturn = false)
        {
            // Gives stock back for every UDI row of the line, across all products, and then
            // deletes those rows. When _sReturn is true the rows are kept and only the stock is
            // restored, which is how ReturnProduct_Udi uses it. With no rows, or a null table,
            // nothing happens.
            string sQry = string.Empty;
            DataTable dt = null;

            // IFNULL turns a missing udi_midx into 0. Unlinked remainder rows therefore read as
            // "0" and are skipped when stock is given back.
            sQry = "SELECT IFNULL(a.udi_midx, 0) AS udi_midx, a.qty FROM sale_d_udi AS a";
            sQry += " WHERE";
            sQry += " a.midx = " + _sMidx;
            sQry += " AND a.seq = " + _sSeq;
            sQry += " ORDER BY udi_seq";
            dt = _db.GetDataTable(sQry, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (!row["udi_midx"].ToString().Equals("0"))
                    {
                        // A negative amount reverses the consumption done at allocation time. qty
                        // must unbox as double, or the cast throws.
                        UdiStockTable.DBUpdateJego(_db, row["udi_midx"].ToString(), -1 * (double)row["qty"]);
                    }
                }
            }

            if (!_sReturn)
            {
                sQry = "DELETE FROM sale_d_udi";
                sQry += " WHERE";
                sQry += " midx = " + _sMidx;
                sQry += " AND seq = " + _sSeq;
                _db.ExecuteNonQuerySilent(sQry);
            }
        }

        /// <summary>
        /// [제품별UDI]+[제품별UDI재고] : 출고전표 상세정보 삭제시 제품별UDI출고전표 상세정보 삭제, 재고 원복처리
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <param name="_sPcode"></param>
        /// <param name="_sReturn"></param>
        public void DeleteProduct_Udi(Database _db, string _sMidx, string _sSeq, string _sPcode, bool _sReturn = false)
        {
            // Same as the three-argument overload, but limited to one product of the line.
            // InsertProduct_Udi_Set uses it to release only that product's rows before
            // reallocating.
            string sQry = string.Empty;
            DataTable dt = null;

            sQry = "SELECT IFNULL(a.udi_midx, 0) AS udi_midx, a.qty FROM sale_d_udi AS a";
            sQry += " WHERE";
            sQry += " a.midx = " + _sMidx;
            sQry += " AND a.seq = " + _sSeq;
            sQry += " AND a.pcode = " + _sPcode;
            sQry += " ORDER BY udi_seq";
            dt = _db.GetDataTable(sQry, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {                    
                    if (!row["udi_midx"].ToString().Equals("0"))
                    {
                        UdiStockTable.DBUpdateJego(_db, row["udi_midx"].ToString(), -1 * (double)row["qty"]);
                    }
                }
            }

            if (!_sReturn)
            {
                sQry = "DELETE FROM sale_d_udi";
                sQry += " WHERE";
                sQry += " midx = " + _sMidx;
                sQry += " AND seq = " + _sSeq;
                sQry += " AND pcode = " + _sPcode;
                _db.ExecuteNonQuerySilent(sQry);
            }
        }

        private bool ReturnProduct_Udi(Database _db, DataRow _nRow, int _ocode)
        {         
            // Copies each UDI row of the original line (origin_midx/origin_seq) onto this return
            // line with negated quantities. It then gives the original rows' stock back while
            // keeping those rows. If an insert fails it returns false at once, so rows already
            // copied stay and no stock is restored.
            string sQry = string.Empty;
            int iUdSeq = 0;
            StringBuilder sbValues = new StringBuilder();

            {
                sQry = "SELECT * FROM sale_d_udi WHERE";
                sQry += " midx = " + _nRow["origin_midx"].ToString() + " AND seq = " + _nRow["origin_seq"].ToString();
                DataTable dt = _db.GetDataTable(sQry, true, false);

                foreach (DataRow row in dt.Rows)
                {
                    // The next udi_seq is fetched inside the loop, so every copied row gets the
                    // following number for this line.
                    iUdSeq = _db.GetNextSeq("sale_d_udi", "udi_seq", " midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString(), -1);
                
                    sQry = "INSERT INTO sale_d_udi (midx, seq, pcode, udi_seq, qty, udi";
                    sQry += " , udi_midx";
                    sQry += ", suplycontstdmt, suplyflagcode, suplytypecode, bcnccode, isdiffdvyfg, dvyfgplacebcnccode, suplydate, suplyqty, indvdlzsuplyqty, suplyuntpc, suplyamt, remark";
                    sQry += " , data_created";
                    sQry += " ) VALUES( ";
                    _db.InsertAppendN(sbValues, _nRow[MAST_CODE].ToString());
                    _db.InsertAppendN(sbValues, _nRow[DET_SEQ].ToString());
                    _db.InsertAppendN(sbValues, row["pcode"].ToString());
                    _db.InsertAppendN(sbValues, iUdSeq);
                    // The quantity is negated as text, so a stored 3 becomes -3 in both qty and
                    // suplyqty.
                    _db.InsertAppendN(sbValues, "-" + row["qty"].ToString());
                    _db.InsertAppendA(sbValues, row["udi"].ToString());
                    _db.InsertAppendN(sbValues, row["udi_midx"].ToString());
                    _db.InsertAppendA(sbValues, _nRow["dealdate"].ToString().Replace("-", "").Substring(0, 6));
                    // suplyflagcode is written as the fixed value 2 instead of being copied from
                    // the original row.
                    _db.InsertAppendA(sbValues, 2);
                    _db.InsertAppendA(sbValues, row["suplytypecode"]);
                    _db.InsertAppendA(sbValues, row["bcnccode"]);
                    // A boolean column reads as "True" or "False", and the upper-case compare maps
                    // it to "1" or "0".
                    if (row["isdiffdvyfg"].ToString().ToUpper().Equals("TRUE"))
                    {
                        _db.InsertAppendA(sbValues, "1");
                    }
                    else
                    {
                        _db.InsertAppendA(sbValues, "0");
                    }
                    _db.InsertAppendA(sbValues, row["dvyfgplacebcnccode"]);
                    _db.InsertAppendA(sbValues, _nRow["dealdate"].ToString().Replace("-", "").Substring(0, 8));
                    _db.InsertAppendN(sbValues, "-" + row["qty"].ToString());
                    _db.InsertAppendN(sbValues, row["indvdlzsuplyqty"]);
                    _db.InsertAppendN(sbValues, row["suplyuntpc"]);
                    _db.InsertAppendN(sbValues, row["suplyamt"]);
                    _db.InsertAppendA(sbValues, row["remark"]);
                    _db.InsertAppendN(sbValues, "NOW()");
                    sbValues.Append(")");

                    sQry += sbValues.ToString();
                    sbValues.Clear();

                    if (_db.ExecuteNonQuerySilent(sQry) <= 0)
                    {
                        return false;
                    }
                }
            }
           
            // 출하량 원복 처리
            DeleteProduct_Udi(_db, _nRow["origin_midx"].ToString(), _nRow["origin_seq"].ToString(), true);
            
            return true;
        }

        /// <summary>
        /// [제품별UDI]+[제품별UDI재고] : 출고량과 비교될 수 있는 재고량인지 확인
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iMidx"></param>
        /// <param name="_iSeq"></param>
        public static bool CheckStock_Udi(Database _db, int _iMidx = -1, int _iSeq = -1)
        {
            #region SELECT
            
            // Finds the udi_stock row whose link keys match the given midx/seq and reads f_qty
            // minus c_qty. It returns false when that difference is "0" or when no row matches.
            // Example: f_qty 10 and c_qty 7 give "3" and true. f_qty 10 and c_qty 10 give "0" and
            // false.
            string sQry = string.Empty;
            string sCurQty = string.Empty;
            StringBuilder sbValues = new StringBuilder();

            sQry = "SELECT f_qty - c_qty AS cur_qty FROM udi_stock ";
            sbValues.Clear();
            sbValues.AppendFormat(" WHERE {0}={1} AND {2}={3}", "link_key_mast", _iMidx, "link_key_det", _iSeq);
            sQry += sbValues.ToString();

            sCurQty = _db.ExecuteScalar(sQry, false);

            if (sCurQty.Equals("0") || sCurQty.Equals(""))
            {
                return false;
            }

            #endregion

            return true;
        }

        private bool InsertProduct_Expriation(Database _db, DataRow _nRow)
        {
            // Does nothing and reports success unless the expiration addon is on. On later paths
            // it returns false when the line is missing, the product isn't expiration-tracked, or
            // the quantity to allocate isn't positive.
            if (!GVar.ConfigDB.AddonExpriation) return true;
            string sQry = string.Empty;
            double dQty_ReCalc = 0;
            string sPcode = string.Empty;
            string sOcode = string.Empty;
            string sScode = string.Empty;
            string sRcode = string.Empty;
            string sRccode = string.Empty;

            if (!_db.IsExistRow(TABLE_NAME, "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                return false;

            // Buy and sale allocations are stored in separate tables, chosen by m_bizMode.
            string sTable = m_bizMode == BizMode.BUY ? "buy_d_expriation" : "sale_d_expriation";

            // Earlier allocations of the line are cleared before the auto-out check. Saving with
            // the option off therefore still removes old allocations.
            if (m_bizMode == BizMode.BUY)
            {
                if (_db.IsExistRow("buy_d_expriation", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                {
                    ExpriationStockTable.DeleteBuyExpriation(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString());
                }
            }
            else
            {
                if (_db.IsExistRow("sale_d_expriation", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                {
                    ExpriationStockTable.DeleteSaleExpriation(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString());
                }
            }

            string sOriginMidx;
            string sOriginSeq;
            bool bBuyReturn = IsBuyReturnRow(_nRow, out sOriginMidx, out sOriginSeq);

            // Sale lines and ordinary buy lines allocate only when the auto-out option is not "0".
            // Buy returns always allocate.
            if (!bBuyReturn && GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "0")
            {
                return true;
            }


            // When the row carries no expriation_yn column, the keys and the flag are read from
            // the master, detail and product tables. Otherwise the row's own values are used.
            if (_nRow.Table.Columns.IndexOf("expriation_yn") == -1)
            {
                sQry = "SELECT";
                sQry += " d.pcode, s.ocode, d.scode, p.expriation_yn";
                if (GVar.ConfigDB.AddonWms)
                {
                    sQry += " , d.rcode, d.rccode";
                }
                sQry += " FROM " + MST_TABLE_NAME + " AS s";
                sQry += " INNER JOIN " + TABLE_NAME + " AS d ON s.midx = d.midx";
                sQry += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sQry += " WHERE";
                sQry += " d.midx = " + _nRow[MAST_CODE].ToString();
                sQry += " AND d.seq = " + _nRow[DET_SEQ].ToString();
                DataRow row = _db.GetDataRow(sQry);

                if (row == null)
                {
                    return false;
                }

                // expriation_yn 0 means the product is not tracked by lot, so nothing is
                // allocated.
                if (Convert.ToSByte(row["expriation_yn"]) == 0)
                {
                    return false;
                }

                sPcode = row["pcode"].ToString();
                sOcode = row["ocode"].ToString();
                sScode = row["scode"].ToString();
                if (GVar.ConfigDB.AddonWms)
                {
                    sRcode = row["rcode"].ToString();
                    sRccode = row["rccode"].ToString();
                }
            }
            else
            {
                if (Convert.ToSByte(_nRow["expriation_yn"]) == 0)
                {
                    return false;
                }

                sPcode = _nRow["pcode"].ToString();
                sOcode = _nRow["ocode"].ToString();
                sScode = _nRow["scode"].ToString();
                
                if (GVar.ConfigDB.AddonWms)
                {
                    sRcode = _nRow["rcode"].ToString();
                    sRccode = _nRow["rccode"].ToString();
                }
            }

            // In BUY mode the sign is flipped, so only negative buy quantities (returns) lead to
            // allocation. Example: -5 becomes 5 and is allocated, while 5 becomes -5 and the
            // method returns false.
            dQty_ReCalc = double.Parse(_nRow["qty"].ToString());

            if (m_bizMode == BizMode.BUY)
            {
                dQty_ReCalc = -1 * dQty_ReCalc;
            }

            if (dQty_ReCalc <= 0)
            {
                return false;
            }

            double dQty_Insert;

            // The query sorts by latest expiration first, but the Select below sorts by earliest
            // expiration. That second order decides which lots are consumed.
            sQry = "SELECT a.* FROM expriation_stock AS a";
            sQry += " WHERE";
            sQry += " a.pcode = " + sPcode;
            sQry += " AND a.ocode = " + sOcode;
            sQry += " AND a.scode = " + sScode;
            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " AND a.rcode = " + sRcode;
                sQry += " AND a.rccode = " + sRccode;
            }
            
            sQry += " AND a.c_qty > 0";
            sQry += " ORDER BY a.expriation_date DESC, a.in_type, a.midx";
            DataTable dt = _db.GetDataTable(sQry, true, false);

            if (dt != null && dt.Rows.Count > 0)
            {
                string sSort = string.Empty;
                sSort = " c_qty > 0";

                DataRow[] rows = dt.Select(sSort, "pcode, expriation_date ASC, midx");
                if (rows.Length == 0)
                {
                    return false;
                }

                // For a buy return that points at an original line, that line's lot is taken
                // first.
                if (bBuyReturn && sOriginSeq != "")
                {
                    MoveBuyOriginLotFirst(_db, rows, sOriginMidx, sOriginSeq);
                }

                dQty_Insert = 0;

                // Same take-the-smaller loop as the UDI allocation. Any remainder beyond all lots
                // is not recorded.
                for (int i = 0; i < rows.Length; i++)
                {
                    dQty_Insert = (double)rows[i]["c_qty"];
                    if (dQty_ReCalc <= dQty_Insert)
                    {
                        dQty_Insert = dQty_ReCalc;
                    }
                    if (ExpriationStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), dQty_Insert))
                    {
                        if (!ExpriationStockTable.InsertSaleProduct(_db, _nRow, rows[i], dQty_Insert, sTable))
                        {
                            ExpriationStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), -1 * dQty_Insert);
                        }
                    }
                    rows[i]["c_qty"] = (double)rows[i]["c_qty"] - dQty_Insert;
                    dt.AcceptChanges();                    
                    dQty_ReCalc -= dQty_Insert;
                    if (dQty_ReCalc == 0)
                    {
                        break;
                    }
                }
            }
            // Also reached when no lot has stock, so true does not mean the quantity was covered.
            return true;
        }

        private bool IsBuyReturnRow(DataRow _nRow, out string _sOriginMidx, out string _sOriginSeq)
        {
            // The out values are cleared first. origin_midx may still be filled when a later check
            // fails.
            _sOriginMidx = string.Empty;
            _sOriginSeq = string.Empty;

            if (m_bizMode != BizMode.BUY)
                return false;
            // Rows without origin_midx or slip_type columns can't be returns.
            if (!_nRow.Table.Columns.Contains("origin_midx") || !_nRow.Table.Columns.Contains("slip_type"))
                return false;

            _sOriginMidx = _nRow["origin_midx"].ToString();
            int iOriginMidx;
            // Only a positive integer origin_midx counts as a link to an original line.
            if (!int.TryParse(_sOriginMidx, out iOriginMidx) || iOriginMidx <= 0)
                return false;

            SaleType type = (SaleType)GMod.ConvertToInt(_nRow["slip_type"]);
            if (type != SaleType.Return && type != SaleType.Discard)
                return false;

            // origin_seq is optional. When it is empty, InsertProduct_Expriation skips moving the
            // original lot to the front.
            if (_nRow.Table.Columns.Contains("origin_seq"))
                _sOriginSeq = _nRow["origin_seq"].ToString();

            return true;
        }

        private void MoveBuyOriginLotFirst(Database _db, DataRow[] _rows, string _sOriginMidx, string _sOriginSeq)
        {
            // Reads the lot that the original detail line was booked against. If that lot is among
            // the candidate rows at a position after the first, it is moved to the front and the
            // rows before it shift back one place. Example: [A,B,C,D] with C as the target becomes
            // [C,A,B,D]. Only the array changes, not the DataTable.
            string sOriginLotMidx = _db.ExecuteScalar("SELECT expriation_midx FROM " + TABLE_NAME +
                " WHERE midx = " + _sOriginMidx + " AND seq = " + _sOriginSeq, false);
            int iTargetIndex = -1;

            if (!string.IsNullOrEmpty(sOriginLotMidx))
            {
                for (int i = 0; i < _rows.Length; i++)
                {
                    if (_rows[i][MAST_CODE].ToString() == sOriginLotMidx)
                    {
                        iTargetIndex = i;
                        break;
                    }
                }
            }

            // Index 0 is already first, and -1 means the lot was not found. In both cases the
            // order stays as it is.
            if (iTargetIndex > 0)
            {
                DataRow nTarget = _rows[iTargetIndex];
                for (int i = iTargetIndex; i > 0; i--)
                {
                    _rows[i] = _rows[i - 1];
                }
                _rows[0] = nTarget;
            }
        }

        private bool InsertProduct_Expriation_SetProd(Database _db, int _midx, int _seq, int _iPcode, double _dQty, int _scode, int _ocode, int _rcode = -1, int _rccode = -1)
        {
            // Lot allocation for a component of a set product, using explicit keys instead of a
            // detail row. It always writes to sale_d_expriation and has no buy-return handling. It
            // does not clear earlier allocations of the line. With WMS on, rcode/rccode default to
            // -1 when not given.
            if (!GVar.ConfigDB.AddonExpriation) return true;
            if (GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "0")
            {
                return true;
            }

            string sQry = string.Empty;
            double dQty_ReCalc = 0;

            if (!_db.IsExistRow(TABLE_NAME, "midx = " + _midx + " AND seq = " + _seq))
                return false;

            if (_dQty <= 0)
                return false;

            dQty_ReCalc = _dQty;

            sQry = "SELECT a.* FROM expriation_stock AS a";
            sQry += " WHERE";
            sQry += " a.pcode = " + _iPcode;
            sQry += " AND a.ocode = " + _ocode;
            sQry += " AND a.scode = " + _scode;
            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " AND a.rcode = " + _rcode;
                sQry += " AND a.rccode = " + _rccode;
            }            

            sQry += " AND a.c_qty > 0";
            sQry += " ORDER BY a.expriation_date DESC, a.in_type, a.midx";
            DataTable dt = _db.GetDataTable(sQry, true, false);

            double dQty_Insert = 0;

            if (dt != null && dt.Rows.Count > 0)
            {
                string sSort = string.Empty;
                sSort = " c_qty > 0";

                DataRow[] rows = dt.Select(sSort, "pcode, expriation_date ASC, midx");
                if (rows.Length == 0)
                {
                    return false;
                }

                // Same take-the-smaller loop as InsertProduct_Expriation. Lots are taken earliest
                // expiration first, and any remainder is not recorded.
                for (int i = 0; i < rows.Length; i++)
                {
                    dQty_Insert = (double)rows[i]["c_qty"];
                    if (dQty_ReCalc <= dQty_Insert)
                    {
                        dQty_Insert = dQty_ReCalc;
                    }
                    if (ExpriationStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), dQty_Insert))
                    {
                        if (!ExpriationStockTable.InsertSaleProduct(_db, _midx, _seq, _iPcode, rows[i], dQty_Insert, "sale_d_expriation"))
                        {
                            ExpriationStockTable.DBUpdateJego(_db, rows[i][MAST_CODE].ToString(), -1 * dQty_Insert);
                        }
                    }
                    rows[i]["c_qty"] = (double)rows[i]["c_qty"] - dQty_Insert;
                    dt.AcceptChanges();
                    dQty_ReCalc -= dQty_Insert;
                    if (dQty_ReCalc == 0)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        private void SetExpriationReturn(DataRow _nRow)
        {
            // For a return line, creates an incoming lot record (in_type 4) for each lot-linked
            // expiration row of the original line and the same product. The return row itself is
            // the source. Without origin_midx nothing happens. Unlike the allocation methods, this
            // one uses m_db instead of a passed connection.
            if (!GVar.ConfigDB.AddonExpriation) return;

            DataTable dt = null;
            string sQry = string.Empty;
            string sOriginMidx = string.Empty;
            string sOriginSeq = string.Empty;
            string sPcode = string.Empty;                        

            sOriginMidx = _nRow["origin_midx"].ToString();
            sOriginSeq = _nRow["origin_seq"].ToString();
            sPcode = _nRow["pcode"].ToString();

            if (sOriginMidx == "") return;

            sQry = "SELECT a.midx, a.seq, a.pcode, a.expriation_date, a.qty FROM sale_d_expriation AS a";
            sQry += " WHERE";
            sQry += " a.midx = " + sOriginMidx;
            sQry += " AND a.seq = " + sOriginSeq;
            sQry += " AND a.pcode = " + sPcode;
            // Rows without expriation_midx were never taken from a lot, so they don't produce a
            // return record.
            sQry += " AND a.expriation_midx IS NOT NULL";
            sQry += " ORDER BY a.expriation_seq";
            dt = m_db.GetDataTable(sQry, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }
            else
            {
                foreach (DataRow row in dt.Rows)
                {
                    ExpriationStockTable.DBInsert(m_db, 4, _nRow, row); // in_type 4: 반품입고 (the return overload of DBInsert)
                }
            }
        }

        private void SetExpriationSetReturn(int _iMidx, int _iSeq)
        {
            // Same as SetExpriationReturn, but it first loads the return line from
            // sale_m/sale_d/product_m by midx/seq. It then copies every product of the original
            // line without filtering by pcode. The loaded row, including rcode/rccode when WMS is
            // on, is the source for each record.
            if (!GVar.ConfigDB.AddonExpriation) return;

            DataTable dt = null;
            DataTable dt2 = null;
            string sQry = string.Empty;
            string sOriginMidx = string.Empty;
            string sOriginSeq = string.Empty;

            sQry = "SELECT";
            sQry += " d.origin_midx, d.origin_seq, d.midx, d.seq, s.dealdate, d.pcode, s.ocode, d.scode, p.expriation_yn";
            if (GVar.ConfigDB.AddonWms)
            {
                sQry += ", d.rcode, d.rccode";
            }
            sQry += " FROM sale_m AS s";
            sQry += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            sQry += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sQry += " WHERE";
            sQry += " d.midx = " + _iMidx.ToString();
            sQry += " AND d.seq = " + _iSeq.ToString();
            dt = m_db.GetDataTable(sQry, true, false);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            sOriginMidx = dt.Rows[0]["origin_midx"].ToString();
            sOriginSeq = dt.Rows[0]["origin_seq"].ToString();                        
            
            if (sOriginMidx == "") return;

            sQry = "SELECT a.midx, a.seq, a.pcode, a.expriation_date, a.qty FROM sale_d_expriation AS a";
            sQry += " WHERE";
            sQry += " a.midx = " + sOriginMidx;
            sQry += " AND a.seq = " + sOriginSeq;
            sQry += " AND a.expriation_midx IS NOT NULL";
            sQry += " ORDER BY a.expriation_seq";
            dt2 = m_db.GetDataTable(sQry, true, false);

            

            if (dt2 == null)
            {
                return;
            }

            if (dt2.Rows.Count == 0)
            {
                return;
            }
            else
            {
                foreach (DataRow row in dt2.Rows)
                {
                    ExpriationStockTable.DBInsert(m_db, 4, dt.Rows[0], row); // in_type 4: 반품입고 (the return overload of DBInsert)
                }
            }
        }

        /// <summary>
        /// seq_line 값을 현재 최소값보다 1 작게 설정 (맨 위로 이동)
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public bool DetUpdateUp(DataRow _nRow)
        {
            int iNextSeq = 0;
            string sQry = string.Empty;

            sQry = "SELECT IFNULL(MIN(a.seq_line) - 1 , 0) AS maxline FROM " + TABLE_NAME + " AS a";
            sQry += " WHERE";
            sQry += " a.midx = " + _nRow[MAST_CODE].ToString();
            iNextSeq = int.Parse(GVar.Db.ExecuteScalar(sQry, true));

            sQry = "UPDATE " + TABLE_NAME + " AS a SET";
            sQry += " a.seq_line = " + iNextSeq.ToString();
            // Assigning data_updated its own value keeps the row's update timestamp as it was when
            // only the order changes.
            sQry += " , a.data_updated = a.data_updated";
            sQry += " WHERE";
            sQry += " a.midx = " + _nRow[MAST_CODE].ToString();
            sQry += " AND a.seq = " + _nRow[DET_SEQ].ToString();
            
            // Only a negative result counts as failure, so zero affected rows still returns true.
            if (GVar.Db.ExecuteNonQuery(sQry) < 0)
            {
                return false;
            }
            return true;
        }
        private void DelAllalor_OrderSubDet(string _mastCode, string _detSeq)
        {
            // Looks up buy_ord_sd rows whose destination is this detail line and deletes only the
            // first one found, through a BUY-mode SaleOrderSubDetTable. Other matches stay.
            string sQry = string.Empty;
            DataTable dt = null;
            sQry = "SELECT a.midx, a.seq, a.subseq FROM buy_ord_sd AS a";
            sQry += " WHERE";
            sQry += " a.dest_midx = " + _mastCode;
            sQry += " AND a.dest_seq = " + _detSeq;
            dt = GVar.Db.GetDataTable(sQry, true, true);

            if (dt == null) return;
            if (dt.Rows.Count > 0)
            {
                new SaleOrderSubDetTable(GVar.Db, BizMode.BUY).DeleteRow(dt.Rows[0][MAST_CODE].ToString()
                    , dt.Rows[0][DET_SEQ].ToString(), dt.Rows[0]["subseq"].ToString(), false);
            }
        }        

        private void AssignLotNum(DataRow _dtMstRow, DataRow _dtRow)
        {
            // Only runs with the Belnenor addon. The next lot_seq is one above the highest lot_seq
            // among detail rows whose master has the same deal date and ocode. The current row
            // counts only if it is already saved.
            if (!GVar.ConfigDB.AddonBelnenor) return;

            string sQry = string.Empty;
            int iLotSeq = 0;
            string sLotNum = string.Empty;

            // dealdate must be a DateTime and ocode an int, or the casts throw.
            DateTime dtDealDate = (DateTime)_dtMstRow["dealdate"];
            int iOcode = (int)_dtMstRow["ocode"];

            sQry = "SELECT IFNULL(MAX(b.lot_seq), 0) + 1 AS lot_seq";
            sQry += " FROM " + MST_TABLE_NAME + " AS a";
            sQry += " INNER JOIN " + TABLE_NAME + " AS b ON a.midx = b.midx";
            sQry += " WHERE";
            sQry += " a.dealdate = '" + dtDealDate.ToString("yyyy-MM-dd") + "'";
            sQry += " AND a.ocode = " + iOcode.ToString();
            iLotSeq = GMod.ConvertToInt(m_db.ExecuteScalar(sQry, true));

            _dtRow["lot_seq"] = iLotSeq;
            // The lot number is the deal date as yyMMdd, a dash and the sequence padded to four
            // digits, for example yyMMdd-0007 for sequence 7. lot_num and lot_num_real get the
            // same value.
            sLotNum = dtDealDate.ToString("yyMMdd") + "-" + iLotSeq.ToString("D4");
            _dtRow["lot_num"] = sLotNum;
            _dtRow["lot_num_real"] = sLotNum;
        }
    }
}
