/*
 수량에 관련된 로직 
 필드		in_type	구분	초기화 필수,수사		f_qty	c_QTY	대상테이블				sale_d_expriation	sale_d	비고
 출고지시(매출출고)	2	차감	sale_m.ok_date = '9999-12-12'	-	c_qty	-f_qty	sale_d								
 출고확정(매출출고)	1	차감		최초	c_qty	-f_qty	sale_d_expriation			
 입고확정(반품입고)	4	증감		최초	c_qty	f_qty	sale_d_expriation			
 출고삭제(매출출고) midx	2	증감		f_qty	c_qty	경우수 나눔	sale_d_expriation			sale_d
 출고삭제(매출출고) midx/seq	2	증감		f_qty	c_qty	경우수 나눔	sale_d_expriation			sale_d
 입고확정(매입입고)	1	차감		최초	c_qty	-f_qty	buy_d_expriation			
 입고삭제(매입입고) midx	1	증감		f_qty	c_qty	경우수 나눔	buy_d_expriation			buy_d
 입고삭제(매입입고) midx/seq	1	증감		f_qty	c_qty	경우수 나눔	buy_d_expriation			buy_d
 이동처리(이동전표)	2	증감		f_qty	c_qty	경우수 나눔					
 이동수정(이동전표)	2	증감		f_qty	c_qty	경우수 나눔					
 이동삭제(이동전표)	2	증감		f_qty	c_qty	경우수 나눔					
 생산입고 처리(Pos)	5	차감		최초	c_qty	f_qty	makelist_d_expriation				
 생산입고 수정(Pos)	5	차감		f_qty	c_qty	경우수 나눔					
 생산입고 삭제(Pos)	5	차감		c_qty	(-1 * c_qty)	경우수 나눔					
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;

using MjLib.DB;
using MjWpfForms;

using J3Main.Modules;

namespace J3Main.DbObject
{
    /// <summary>
    /// Keeps expiry-dated stock in the expriation_stock table in step with purchase, sale, return,
    /// move and production slips. Each stock row carries f_qty, the quantity first booked, and
    /// c_qty, what remains; inserts set both to the same figure. Draws on a stock row are recorded
    /// as child rows in sale_d_expriation, buy_d_expriation, makelist_d_expriation or
    /// stock_move_expriation that point at it through expriation_midx, and DBUpdateJego moves its
    /// c_qty. Deleting such child rows first adds their qty back to the referenced stock rows, then
    /// removes them. The check methods refuse edits once f_qty and c_qty differ or child rows
    /// exist.
    /// </summary>
    class ExpriationStockTable
    {
        /// <summary>
        /// Target table for the stock rows; DBUpdateJego spells the same name out literally instead
        /// of using this field, so both must change together.
        /// </summary>
        private static string TABLE_NAME = "expriation_stock";

        /// <summary>
        /// Serves two roles: the key of an expriation_stock row, and on caller rows the slip master
        /// key. In DBInsert for type 1 the caller row's midx is the buy slip key stored in
        /// link_key_mast, while for type 3 it is overwritten with the new stock row's key.
        /// </summary>
        private const string CODE_FIELD = "midx";

        /// <summary>
        /// Child tables that record which stock rows a buy or sale line drew from, one row per
        /// midx, seq and expriation_seq; InsertSaleOrMoveManual writes to BUY_OUT_TABLE for type 6
        /// and to SALE_OUT_TABLE for type 1.
        /// </summary>
        public const string BUY_OUT_TABLE = "buy_d_expriation";
        public const string SALE_OUT_TABLE = "sale_d_expriation";

        /// <summary>
        /// in_type of the rows a slip line (SaleDetTable: buy_d) enters (1 : 구매입고)
        /// </summary>
        public enum Expriation_Idx { SALE = 1 }

        /// <summary>in_type of the expiry stock rows, as DBDeleteMidxKey lists them: 1 구매입고, 2 매출출고, 3 재고이동, 4 반품입고, 5 생산입고.</summary>
        public enum InType { BUY = 1, SALE = 2, MOVE = 3, RETURN = 4, MAKE = 5 }

        #region Main Process

        /// <summary>
        /// Appends a defaulted row to _dtTable and returns it; -1 is the position that makes
        /// GetNewRow_Base attach the row to the table.
        /// </summary>
        public static System.Data.DataRow GetNewRow_Each(System.Data.DataTable _dtTable)
        {
            return GetNewRow(_dtTable, -1);
        }

        /// <summary>
        /// Pass-through to GetNewRow_Base; any position other than -1 yields a detached row that
        /// the caller has to add itself.
        /// </summary>
        private static System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable, int _insertPos)
        {
            System.Data.DataRow NewRow = null;

            NewRow = GetNewRow_Base(_dtTable, _insertPos);

            return NewRow;
        }

        /// <summary>
        /// Assigns 0 to every Int64, int, Int16, sbyte, bool, double and byte column and an empty
        /// string to every string column, leaving other types such as decimal, float and DateTime
        /// as DBNull. It then sets midx to -1; a table without a midx column makes that assignment
        /// throw.
        /// </summary>
        private static System.Data.DataRow GetNewRow_Base(System.Data.DataTable _dtTable, int _insertPos)
        {
            System.Data.DataRow nRow = _dtTable.NewRow();

            Type[] tIntTypes = new[] { typeof(Int64), typeof(int), typeof(Int16), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            Type tStringType = typeof(string);

            foreach (System.Data.DataColumn dc in _dtTable.Columns)
            {
                if (tIntTypes.Contains(dc.DataType))
                {
                    nRow[dc.ColumnName] = 0;
                }
                else if (dc.DataType == tStringType)
                {
                    nRow[dc.ColumnName] = string.Empty;
                }
            }

            // 키 값에 -1 셋팅
            nRow[CODE_FIELD] = -1;

            // out param
            if (_insertPos == -1)
            {
                // With _insertPos -1 the row joins _dtTable.Rows right away, so it is visible in
                // the table before the caller fills in real values; any other position returns it
                // detached.
                _dtTable.Rows.Add(nRow);
            }

            return nRow;
        }

        // 매출출고 처리
        public static bool DBInsertMain(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRow)
        {
            //소비기한여부가  y일경우만 true
            bool bStat = true;
            // An empty or DBNull expriation_date (DBNull.ToString() gives an empty string) skips
            // the insert, and the call still reports success.
            if (_nRow["expriation_date"].ToString() != string.Empty)
            {
                bStat = DBInsert(_db, _iType, _nRow);
            }

            return bStat;
        }

        /// <summary>
        /// Creates one stock row from a slip line and, for types 1, 3 and 5, feeds the new key
        /// back. Type 3 takes its quantity from f_qty and stores the new key in the row's own midx;
        /// types 1 and 5 link the slip through UpdateBuyorStockMoveSink and copy the key into
        /// expriation_midx. Other types, such as 2, only insert. Returns false only when the insert
        /// affects no row; a failed link update still returns true.
        /// </summary>
        public static bool DBInsert(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRow)
        {
            bool bStatus_Ok_Date = false;
            System.Data.DataRow Row_Buy_m = null;
            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();
            string sSql = string.Empty;

            // A caller row without a dealdate column gets dealdate and ocode from the master slip,
            // looked up by the row's midx; type 5 reads makelist_m and every other type falls back
            // to buy_m.
            if (_nRow.Table.Columns.IndexOf("dealdate") == -1)
            {
                bStatus_Ok_Date = true;

                string sMasterTable = "buy_m";
                switch (_iType)
                {
                    case 1:
                        sMasterTable = "buy_m";
                        break;
                    case 5:
                        sMasterTable = "makelist_m";
                        break;
                }

                Row_Buy_m = _db.GetDataRow(string.Format("SELECT ocode, dealdate FROM {0} WHERE midx = {1}", sMasterTable, _nRow[CODE_FIELD].ToString()));
            }

            // Columns and values are built in two parallel passes; each optional column
            // (rcode/rccode under AddonWms, link_key_mast unless type 3, link_key_det only for
            // type 1) must be added under the same condition in both, or values shift into the
            // wrong columns.
            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, ocode, pcode, scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql = sSql + ", rcode, rccode";
            }
            sSql = sSql + ", expriation_date, f_qty, c_qty, in_type";
            if (_iType != 3)
            {
                sSql = sSql + " , link_key_mast";
                if (_iType == 1)
                {
                    sSql = sSql + ", link_key_det";
                }
            }
            sSql = sSql + " ) VALUES (";
            if (bStatus_Ok_Date)
            {
                _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(Row_Buy_m["dealdate"].ToString(), "yyyy-MM-dd"));
                _db.InsertAppendN(_rtnSql, Row_Buy_m["ocode"]);
            }
            else
            {
                _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["dealdate"].ToString(), "yyyy-MM-dd"));
                _db.InsertAppendN(_rtnSql, _nRow["ocode"]);
            }
            _db.InsertAppendN(_rtnSql, _nRow["pcode"]);
            _db.InsertAppendN(_rtnSql, _nRow["scode"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.InsertAppendN(_rtnSql, _nRow["rcode"]);
                _db.InsertAppendN(_rtnSql, _nRow["rccode"]);
            }
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["expriation_date"].ToString(), "yyyy-MM-dd"));
            // Both f_qty and c_qty get the same figure, since a new stock row has nothing drawn
            // yet; type 3 reads it from f_qty, other types from qty. Example: qty 12 gives f_qty
            // 12 and c_qty 12.
            if (_iType == 3)
            {
                _db.InsertAppendN(_rtnSql, _nRow["f_qty"]);
                _db.InsertAppendN(_rtnSql, _nRow["f_qty"]);               // 같읋 값을 확정해서 넣는것이 올바른 방법
            }
            else
            {
                _db.InsertAppendN(_rtnSql, _nRow["qty"]);
                _db.InsertAppendN(_rtnSql, _nRow["qty"]);               // 같읋 값을 확정해서 넣는것이 올바른 방법
            }
            _db.InsertAppendN(_rtnSql, _iType);
            if (_iType != 3)
            {
                // link_key_mast holds the slip's midx and, for type 1, link_key_det its seq; the
                // check and delete methods find stock rows again through these two columns.
                _db.InsertAppendA(_rtnSql, _nRow[CODE_FIELD]);
                if (_iType == 1)
                {
                    _db.InsertAppendA(_rtnSql, _nRow["seq"]);
                }
            }
            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();

            // 추가 
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // Key of the stock row just inserted, read straight after the insert so no other
            // statement runs on _db in between.
            int _iKey = _db.GetLastInsertID();
            if (_iType == 3)
            {
                // For type 3 the caller row now stands for the stock row itself: its midx becomes
                // the new key and c_qty mirrors f_qty, and AcceptChanges marks the row unchanged
                // so these writes do not count as pending edits.
                _nRow[CODE_FIELD] = _iKey;
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }

            if (_iType == 1)
            {
                // buy_m expriation_midx, expriation_seq 업데이트
                if (UpdateBuyorStockMoveSink(_db, _iType, _iKey, int.Parse(_nRow[CODE_FIELD].ToString()), int.Parse(_nRow["seq"].ToString()), BizMode.BUY))
                {
                    // The caller row learns the key only when buy_d accepted it; for example buy
                    // line midx 100, seq 2 receiving stock key 57 ends with buy_d(100,
                    // 2).expriation_midx = 57 and _nRow["expriation_midx"] = 57.
                    _nRow["expriation_midx"] = _iKey;
                    _nRow.AcceptChanges();
                }
            }
            else if (_iType == 5)
            {
                // buy_m expriation_midx, expriation_seq 업데이트
                if (UpdateBuyorStockMoveSink(_db, _iType, _iKey, int.Parse(_nRow[CODE_FIELD].ToString()), -1, BizMode.BUY))
                {
                    // Type 5 passes seq -1, which UpdateBuyorStockMoveSink ignores for that type,
                    // linking makelist_m by midx alone.
                    _nRow["expriation_midx"] = _iKey;
                    _nRow.AcceptChanges();
                }
            }

            return true;
        }

        // 반품입고용
        public static bool DBInsert(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRow, System.Data.DataRow _nRowR)
        {
            // Return-receipt variant: slip context (dealdate, ocode, scode, rcode, rccode, midx,
            // seq) comes from _nRow, while product, expiry date and quantity come from the return
            // line _nRowR. The row gets in_type from _iType and both link keys; unlike the other
            // overload nothing is written back to either row.
            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();
            string sSql = string.Empty;

            // pcode comes before ocode here, unlike the other inserts, and the value order below
            // follows the same sequence.
            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, pcode, ocode, scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql = sSql + ", rcode, rccode";
            }
            sSql = sSql + ", expriation_date, f_qty, c_qty, in_type";
            sSql = sSql + ", link_key_mast";
            sSql = sSql + ", link_key_det";
            sSql = sSql + " ) VALUES (";

            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["dealdate"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _nRowR["pcode"]);
            _db.InsertAppendN(_rtnSql, _nRow["ocode"]);
            _db.InsertAppendN(_rtnSql, _nRow["scode"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.InsertAppendN(_rtnSql, _nRow["rcode"]);
                _db.InsertAppendN(_rtnSql, _nRow["rccode"]);
            }
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRowR["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _nRowR["qty"]);
            _db.InsertAppendN(_rtnSql, _nRowR["qty"]);
            _db.InsertAppendN(_rtnSql, _iType);

            _db.InsertAppendA(_rtnSql, _nRow[CODE_FIELD]);
            _db.InsertAppendA(_rtnSql, _nRow["seq"]);

            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();

            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores a new stock key on the record that produced it: type 1 updates buy_d (or sale_d
        /// when the mode is not BUY) by midx and seq, type 2 updates stock_move by nidx, and type 5
        /// updates makelist_m by midx, ignoring _iseq. Only these three types build a statement.
        /// Returns false when no row matched.
        /// </summary>
        private static bool UpdateBuyorStockMoveSink(MjLib.DB.Database _db, int _iType, int _iKey, int _imidx, int _iseq = -1, BizMode _bizMode = BizMode.BUY)
        {
            string sSql = string.Empty;
            if (_iType == 1)
            {
                if (_bizMode == BizMode.BUY)
                {
                    sSql = "UPDATE buy_d AS a SET";
                }
                else
                {
                    sSql = "UPDATE sale_d AS a SET";
                }
                sSql = sSql + " a.expriation_midx = " + _iKey.ToString();

                sSql = sSql + " WHERE";
                sSql = sSql + " a.midx = " + _imidx.ToString();
                // The default _iseq of -1 lands here as seq = -1, so type 1 callers need to pass
                // the real line seq for the update to find the line.
                sSql = sSql + " AND a.seq =  " + _iseq.ToString();
            }
            else if (_iType == 2)
            {
                sSql = "UPDATE stock_move  AS a SET";
                sSql = sSql + " a.expriation_midx = " + _iKey.ToString();

                sSql = sSql + " WHERE";
                sSql = sSql + " a.nidx = " + _imidx.ToString();
            }
            else if (_iType == 5)
            {
                sSql = "UPDATE makelist_m AS a SET";
                sSql = sSql + " a.expriation_midx = " + _iKey.ToString();

                sSql = sSql + " WHERE";
                sSql = sSql + " a.midx = " + _imidx.ToString();
            }
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the stock row a slip line points at through its expriation_midx, restricted to
        /// in_type _iType. Returns false with _nRow_R null when the line has no key (empty or
        /// DBNull), the query fails or nothing matches; otherwise returns true with the first
        /// matching row.
        /// </summary>
        public static bool GetExpStockRow(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRow, out System.Data.DataRow _nRow_R)
        {
            string sSql = string.Empty;
            System.Data.DataTable _dtTable = null;
            _nRow_R = null;

            if (_nRow["expriation_midx"].ToString() == "")
            {
                return false;
            }

            sSql = "SELECT a.* FROM " + TABLE_NAME + " AS a";
            //상품가용재고 내역 구분			Multi_Row		
            // 1 : 구매입고		
            // 2 : 매출출고		
            // 3 : 재고이동		
            // 4 : 반품입고		
            // 5 : 생산입고		
            sSql = sSql + " WHERE";
            sSql = sSql + " a.in_type = " + _iType.ToString();
            sSql = sSql + " AND a.midx = " + _nRow["expriation_midx"].ToString();

            _dtTable = _db.GetDataTable(sSql, true, false);
            if (_dtTable == null)
            {
                return false;
            }

            if (_dtTable.Rows.Count == 0)
            {
                return false;
            }

            _nRow_R = _dtTable.Rows[0];

            return true;
        }

        /// <summary>
        /// Rewrites a stock row from an edited slip line, but only while nothing has been drawn
        /// from it; when the old row's f_qty and c_qty differ it returns true without writing. Both
        /// quantities are reset to the new qty, which holds only because f_qty equals c_qty.
        /// Example: old 10/10 edited to qty 12 becomes 12/12; old 10/7 is left alone. The casts
        /// need double columns; other column types throw InvalidCastException.
        /// </summary>
        public static bool DBUpdateMain(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRowNew, System.Data.DataRow _nRowOld, string _dealdate = "")
        {
            if ((double)_nRowOld["f_qty"] != (double)_nRowOld["c_qty"])
            {
                return true;
            }

            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();
            string sSql = string.Empty;

            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // A non-empty _dealdate replaces the line's own dealdate on the stock row.
            if (_dealdate == "")
            {
                _db.UpdateAppendA(_rtnSql, "dealdate", GMod.ConvertToDateTimeString(_nRowNew["dealdate"].ToString(), "yyyy-MM-dd"));
            }
            else
            {
                _db.UpdateAppendA(_rtnSql, "dealdate", GMod.ConvertToDateTimeString(_dealdate.ToString(), "yyyy-MM-dd"));
            }
            _db.UpdateAppendN(_rtnSql, "pcode", _nRowNew["pcode"]);
            _db.UpdateAppendN(_rtnSql, "ocode", _nRowNew["ocode"]);
            _db.UpdateAppendN(_rtnSql, "scode", _nRowNew["scode"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.UpdateAppendN(_rtnSql, "rcode", _nRowNew["rcode"]);
                _db.UpdateAppendN(_rtnSql, "rccode", _nRowNew["rccode"]);
            }
            _db.UpdateAppendA(_rtnSql, "expriation_date", GMod.ConvertToDateTimeString(_nRowNew["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.UpdateAppendN(_rtnSql, "f_qty", _nRowNew["qty"]);
            _db.UpdateAppendN(_rtnSql, "c_qty", _nRowNew["qty"]);
            _db.UpdateAppendN(_rtnSql, "in_type", _iType);

            // The key is taken from the old row, so a changed midx on _nRowNew has no effect on
            // which stock row is updated.
            _rtnSql.AppendFormat(" WHERE midx = '{0}'", _nRowOld[CODE_FIELD].ToString());

            sSql += _rtnSql.ToString();

            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Updates a single column of a stock row: the expiry date, or f_qty together with c_qty.
        /// Setting f_qty also resets c_qty to the same value, so any drawn quantity is dropped; the
        /// in-memory row is then mirrored and accepted. Only these two field names add a SET
        /// clause.
        /// </summary>
        public static bool DBUpdateField(MjLib.DB.Database _db, int _iType, System.Data.DataRow _nRow, string _sField)
        {
            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();
            string sSql = string.Empty;

            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            switch (_sField)
            {
                case "expriation_date":
                    _db.UpdateAppendA(_rtnSql, "expriation_date", GMod.ConvertToDateTimeString(_nRow["expriation_date"].ToString(), "yyyy-MM-dd"));
                    break;
                case "f_qty":
                    _db.UpdateAppendN(_rtnSql, "f_qty", _nRow["f_qty"]);
                    _db.UpdateAppendN(_rtnSql, "c_qty", _nRow["f_qty"]);
                    break;
            }

            _rtnSql.AppendFormat(" WHERE midx = '{0}'", _nRow[CODE_FIELD].ToString());

            sSql += _rtnSql.ToString();

            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            if (_sField == "f_qty")
            {
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }

            return true;
        }

        // 매출출고 처리
        public static bool DBDeleteMain(MjLib.DB.Database _db, int _iMidx)
        {
            // Removes one stock row by its key whatever its in_type; returns false when nothing
            // was deleted, for instance when the key is already gone.
            string sSql = string.Empty;

            sSql = "DELETE FROM " + TABLE_NAME;

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + _iMidx.ToString();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether stock rows keyed by _sKey still allow the slip to be edited or deleted.
        /// An empty key, a failed query or no matching row allows it. With _bFunctionYn false only
        /// the first matching row is checked and a gap between f_qty and c_qty refuses with a
        /// message; with _bFunctionYn true any matching row refuses, with no message.
        /// </summary>
        public static bool DBCheckUpdateOrDeleteYn(MjLib.DB.Database _db, int _iType, out string _sMsg, string _sKey, bool _bFunctionYn = false)
        {
            string sSql = string.Empty;
            System.Data.DataTable _dtTable = null;
            _sMsg = string.Empty;

            if (_sKey == "")
            {
                return true;
            }

            sSql = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";

            //상품가용재고 내역 구분			Multi_Row		1 : 구매입고		2 : 매출출고		3 : 재고이동	5 : 생산입고	
            sSql = sSql + " WHERE";
            sSql = sSql + " a.in_type = " + _iType.ToString();
            // in_type 2 rows are looked up by their master link text, every other type by the
            // stock key itself; a non-numeric key becomes NULL, which matches no row and so allows
            // the change.
            if (_iType == 2)//재고이동은 키값이 다름
            {
                sSql = sSql + " AND a.link_key_mast = '" + ToSqlText(_sKey) + "'";
            }
            else
            {
                sSql = sSql + " AND a.midx = " + ToSqlNumber(_sKey);
            }

            _dtTable = _db.GetDataTable(sSql, true, false);
            if (_dtTable == null)
            {
                return true;
            }

            if (_dtTable.Rows.Count == 0)
            {
                return true;
            }

            if (!_bFunctionYn)
            {
                System.Data.DataRow nRow = _dtTable.Rows[0];

                // Both values are parsed from their text before comparing: f_qty 10 and c_qty 10
                // pass, 10 and 8 refuse.
                if (double.Parse(nRow["f_qty"].ToString()) != double.Parse(nRow["c_qty"].ToString()))
                {
                    _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Integer-key overload, chosen when the key is passed as an int: matches by link_key_mast
        /// and, except for in_type 2, link_key_det, and checks every matching row instead of just
        /// the first. A midx of -1 skips the check; the seq default of -1 is compared literally as
        /// '-1'.
        /// </summary>
        public static bool DBCheckUpdateOrDeleteYn(MjLib.DB.Database _db, int _iType, out string _sMsg, int _iMidx = -1, int _iSeq = -1, bool _bFunctionYn = false)
        {
            string sSql = string.Empty;
            System.Data.DataTable _dtTable = null;
            _sMsg = string.Empty;

            if (_iMidx == -1)
            {
                return true;
            }

            sSql = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";

            //상품가용재고 내역 구분			Multi_Row		1 : 구매입고		2 : 매출출고		3 : 재고이동	5 : 생산입고	
            sSql = sSql + " WHERE";
            sSql = sSql + " a.in_type = " + _iType.ToString();
            if (_iType == 2)//재고이동은 키값이 다름
            {
                sSql = sSql + " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
            }
            else
            {
                sSql = sSql + " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
                sSql = sSql + " AND a.link_key_det = '" + _iSeq.ToString() + "'";
            }

            _dtTable = _db.GetDataTable(sSql, true, false);
            if (_dtTable == null)
            {
                return true;
            }

            if (_dtTable.Rows.Count == 0)
            {
                return true;
            }

            if (!_bFunctionYn)
            {
                foreach (System.Data.DataRow nRow in _dtTable.Rows)
                {
                    if (double.Parse(nRow["f_qty"].ToString()) != double.Parse(nRow["c_qty"].ToString()))
                    {
                        _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the stock rows of one slip: in_type 2 rows by link_key_mast, so every row of
        /// that slip goes at once, other types by the stock key. An empty key returns true without
        /// touching the database; otherwise returns false when nothing was deleted.
        /// </summary>
        public static bool DBDeleteMidxKey(MjLib.DB.Database _db, int _iType, string _sKey)
        {
            string sSql = string.Empty;
            if (_sKey == "")
            {
                return true;
            }

            sSql = "DELETE FROM " + TABLE_NAME;

            sSql = sSql + " WHERE";
            sSql = sSql + " in_type = " + _iType.ToString();
            //상품가용재고 내역 구분			Multi_Row		
            // 1 : 구매입고		
            // 2 : 매출출고		
            // 3 : 재고이동		
            // 4 : 반품입고		
            // 5 : 생산입고			
            if (_iType == 2)
            {
                sSql = sSql + " AND link_key_mast = '" + ToSqlText(_sKey) + "'";
            }
            else
            {
                sSql = sSql + " AND midx = " + ToSqlNumber(_sKey);
            }

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the in_type 4 stock rows created for one return line, matched on the
        /// link_key_mast and link_key_det values that the return overload of DBInsert stored.
        /// </summary>
        public static bool DBDeleteReturn(MjLib.DB.Database _db, string _sMidx, string _sSeq)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM " + TABLE_NAME;
            sSql = sSql + " WHERE";
            //상품가용재고 내역 구분			Multi_Row		
            // 1 : 구매입고		
            // 2 : 매출출고		
            // 3 : 재고이동		
            // 4 : 반품입고		
            // 5 : 생산입고		
            sSql = sSql + " in_type = 4";
            sSql = sSql + " AND link_key_mast = '" + ToSqlText(_sMidx) + "'";
            sSql = sSql + " AND link_key_det = '" + ToSqlText(_sSeq) + "'";

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        #endregion Main Process

        #region 삭제 프로세스

        /// <summary>
        /// Allows deleting a sale line only when sale_d_expriation holds no draw rows for its midx
        /// and seq. An empty midx allows it outright; an unparsable seq becomes NULL, the count is
        /// 0 and deletion is allowed.
        /// </summary>
        public static bool DBCheckSaleFunctionYn(MjLib.DB.Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            string sSql = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }

            sSql = "SELECT COUNT(*) AS cnt FROM " + SALE_OUT_TABLE + " AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.seq = " + ToSqlNumber(_sSeq);

            if (double.Parse(_db.ExecuteScalar(sSql, false)) == 0)
            {
                return true;
            }

            _sMsg = "[소비기한제품] 출고내역이 있습니다.";
            return false;
        }

        /// <summary>
        /// Same test against buy_d_expriation, returning the same message text when draw rows
        /// exist.
        /// </summary>
        public static bool DBCheckBuyFunctionYn(MjLib.DB.Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            string sSql = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }

            sSql = "SELECT COUNT(*) AS cnt FROM " + BUY_OUT_TABLE + " AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.seq = " + ToSqlNumber(_sSeq);

            if (double.Parse(_db.ExecuteScalar(sSql, false)) == 0)
            {
                return true;
            }

            _sMsg = "[소비기한제품] 출고내역이 있습니다.";
            return false;
        }
        #region Sale 출고 처리

        // 매출출고 처리
        public static bool DeleteSaleExpriation(MjLib.DB.Database _db, string _sMidx, string _sSeq, string _sExpSeq = "")
        {
            // Undoes the draws recorded for one sale line, or a single draw when _sExpSeq is
            // given. Each recorded qty is added back to its stock row through DBUpdateJego with a
            // negative amount, and only then are the draw rows deleted, because their qty and
            // expriation_midx are what says how much to restore and where. Example: a draw of 3
            // from a stock row at c_qty 5 leaves it at 8.
            string sSql = string.Empty;
            System.Data.DataTable dtTable_Exp = null;

            sSql = "SELECT a.expriation_midx, a.qty FROM " + SALE_OUT_TABLE + " AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND a.expriation_seq = " + ToSqlNumber(_sExpSeq);
            }
            sSql = sSql + " ORDER BY a.expriation_date DESC, a.expriation_seq DESC";

            dtTable_Exp = _db.GetDataTable(sSql, true, false);
            if (dtTable_Exp == null)
            {
                return false;
            }

            // With nothing recorded the method returns false and deletes nothing.
            if (dtTable_Exp.Rows.Count == 0)
            {
                return false;
            }
            foreach (System.Data.DataRow dr in dtTable_Exp.Rows)
            {
                // Rows with no stock key are skipped; DBUpdateJego's result is not checked, so a
                // missing stock row does not stop the delete that follows.
                if (dr["expriation_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, dr["expriation_midx"].ToString(), (-1) * (double)dr["qty"]);
                }
            }

            sSql = "DELETE FROM " + SALE_OUT_TABLE;

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND expriation_seq = " + ToSqlNumber(_sExpSeq);
            }

            // Only a negative result fails; deleting zero rows still returns true.
            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }
            return true;
        }

        public static bool DeleteBuyExpriation(MjLib.DB.Database _db, string _sMidx, string _sSeq, string _sExpSeq = "")
        {
            // Same undo as DeleteSaleExpriation, for a buy line's draws kept in buy_d_expriation.
            string sSql = string.Empty;
            System.Data.DataTable dtTable_Exp = null;

            sSql = "SELECT a.expriation_midx, a.qty FROM " + BUY_OUT_TABLE + " AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND a.expriation_seq = " + ToSqlNumber(_sExpSeq);
            }
            sSql = sSql + " ORDER BY a.expriation_date DESC, a.expriation_seq DESC";

            dtTable_Exp = _db.GetDataTable(sSql, true, false);
            if (dtTable_Exp == null)
            {
                return false;
            }

            if (dtTable_Exp.Rows.Count == 0)
            {
                return false;
            }
            foreach (System.Data.DataRow dr in dtTable_Exp.Rows)
            {
                if (dr["expriation_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, dr["expriation_midx"].ToString(), (-1) * (double)dr["qty"]);
                }
            }

            sSql = "DELETE FROM " + BUY_OUT_TABLE;

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND expriation_seq = " + ToSqlNumber(_sExpSeq);
            }

            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }
            return true;
        }

        // 생산입고 삭제용
        public static bool DeleteMakeExpriation(MjLib.DB.Database _db, string _sMidx, string _sSeq, string _sExpSeq = "")
        {
            // Same undo as DeleteSaleExpriation, for a production line's draws kept in
            // makelist_d_expriation.
            string sSql = string.Empty;
            System.Data.DataTable dtTable_Exp = null;

            sSql = "SELECT a.expriation_midx, a.qty FROM makelist_d_expriation AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND a.expriation_seq = " + ToSqlNumber(_sExpSeq);
            }
            sSql = sSql + " ORDER BY a.expriation_date DESC, a.expriation_seq DESC";

            dtTable_Exp = _db.GetDataTable(sSql, true, false);
            if (dtTable_Exp == null)
            {
                return false;
            }

            if (dtTable_Exp.Rows.Count == 0)
            {
                return false;
            }
            foreach (System.Data.DataRow dr in dtTable_Exp.Rows)
            {
                if (dr["expriation_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, dr["expriation_midx"].ToString(), (-1) * (double)dr["qty"]);
                }
            }

            sSql = "DELETE FROM makelist_d_expriation";

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND seq = " + ToSqlNumber(_sSeq);
            if (_sExpSeq != "")
            {
                sSql = sSql + " AND expriation_seq = " + ToSqlNumber(_sExpSeq);
            }

            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subtracts _dQty from a stock row's c_qty in the database: a positive amount draws stock,
        /// a negative one returns it, e.g. c_qty 8 with _dQty -2 becomes 10. f_qty is untouched, so
        /// any net change makes the check methods refuse later edits. Returns false when no row has
        /// that key.
        /// </summary>
        public static bool DBUpdateJego(MjLib.DB.Database _db, string _sMidx, double _dQty)
        {
            string sSql = string.Empty;
            sSql = "UPDATE expriation_stock AS a";
            sSql = sSql + " SET";
            //상품가용재고 내역 구분			Multi_Row		1 : 구매입고		2 : 매출출고		3 : 재고이동
            sSql = sSql + " a.c_qty = a.c_qty - " + _dQty.ToString();
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx  = " + ToSqlNumber(_sMidx);

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }
        #endregion Sale 출고 처리
        //판매출고 삭제시
        public static bool InsertSaleProduct(MjLib.DB.Database _db, System.Data.DataRow _nRow, System.Data.DataRow _nRow_Exp, double _dQty, string _sTable = "sale_d_expriation")
        {
            // Records that _dQty of stock row _nRow_Exp went to line midx/seq of _nRow, in _sTable
            // (sale_d_expriation unless another table is given). The new expriation_seq continues
            // the line's sequence, and expriation_midx is the stock row's midx, which the
            // Delete*Expriation methods later use to add the qty back. The stock row's c_qty is
            // not changed here.
            string sSql = string.Empty;
            int iExp_seq = 0;

            iExp_seq = _db.GetNextSeq(_sTable, "expriation_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString(), -1);

            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();

            sSql = string.Format("INSERT INTO {0} (midx, seq, pcode, expriation_seq, expriation_date, qty, expriation_midx", _sTable);
            sSql = sSql + " , data_created";
            sSql = sSql + " ) VALUES( ";

            _db.InsertAppendN(_rtnSql, _nRow[CODE_FIELD].ToString());
            _db.InsertAppendN(_rtnSql, _nRow["seq"].ToString());
            _db.InsertAppendN(_rtnSql, _nRow["pcode"].ToString());
            _db.InsertAppendN(_rtnSql, iExp_seq);
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow_Exp["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _dQty);
            _db.InsertAppendN(_rtnSql, _nRow_Exp[CODE_FIELD].ToString());
            _db.InsertAppendN(_rtnSql, "NOW()");

            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();
            _rtnSql.Clear();

            // 추가 
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }
        //반품입고 삭제시
        public static bool InsertSaleProduct(MjLib.DB.Database _db, int _midx, int _seq, int _iPcode, System.Data.DataRow _nRow_Exp, double _dQty, string _sTable = "sale_d_expriation")
        {
            // Same record as the row overload, with the line keys and product code passed directly
            // instead of read from a row.
            string sSql = string.Empty;
            int iExp_seq = 0;

            iExp_seq = _db.GetNextSeq(_sTable, "expriation_seq", " midx = " + _midx.ToString() + " AND seq = " + _seq.ToString(), -1);

            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();

            sSql = "INSERT INTO " + _sTable + " (midx, seq, pcode, expriation_seq, expriation_date, qty, expriation_midx";
            sSql = sSql + " , data_created";
            sSql = sSql + " ) VALUES( ";

            _db.InsertAppendN(_rtnSql, _midx.ToString());
            _db.InsertAppendN(_rtnSql, _seq.ToString());
            _db.InsertAppendN(_rtnSql, _iPcode.ToString());
            _db.InsertAppendN(_rtnSql, iExp_seq);
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow_Exp["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _dQty);
            _db.InsertAppendN(_rtnSql, _nRow_Exp[CODE_FIELD].ToString());
            _db.InsertAppendN(_rtnSql, "NOW()");

            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();
            _rtnSql.Clear();

            // 추가 
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        //재고이동 삭제시
        public static void DeleteMoveExpriation(MjLib.DB.Database _db, System.Data.DataRow _nRow)
        {
            // Undoes every draw of one stock move, identified by _nRow's nidx: each recorded qty
            // goes back to its source stock row, the destination rows (in_type 2, link_key_mast =
            // nidx) are deleted, and finally the stock_move_expriation rows. Failures are not
            // reported to the caller.
            string sSql = string.Empty;
            System.Data.DataTable dtTable_Exp = null;

            sSql = "SELECT a.midx, a.expriation_midx, a.qty FROM stock_move_expriation AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + _nRow["nidx"].ToString();
            sSql = sSql + " ORDER BY a.expriation_date DESC, a.expriation_seq DESC";

            dtTable_Exp = _db.GetDataTable(sSql, true, false); ;
            if (dtTable_Exp == null)
            {
                return;
            }

            if (dtTable_Exp.Rows.Count == 0)
            {
                return;
            }
            // The DBDeleteMidxKey call deletes all destination rows of the move at once, so it
            // removes rows only on the first pass and finds none afterwards. A row without
            // expriation_midx reaches DBUpdateJego as NULL and updates nothing.
            foreach (System.Data.DataRow dr in dtTable_Exp.Rows)
            {
                //재고 원복
                DBUpdateJego(_db, dr["expriation_midx"].ToString(), (-1) * (double)dr["qty"]);
                //이동 원복
                DBDeleteMidxKey(_db, 2, _nRow["nidx"].ToString());
            }
            sSql = "DELETE FROM stock_move_expriation";

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + _nRow["nidx"].ToString();

            _db.ExecuteNonQuerySilent(sSql);
        }
        //재고이동 삭제시
        public static bool DeleteMoveExpriation(MjLib.DB.Database _db, string _sMidx, string _sExpSeq)
        {
            // Undoes one draw of a stock move, chosen by midx and expriation_seq: its qty goes
            // back to the source stock row, one matching destination row is deleted, then the draw
            // row. Returns false when the draw row is not found, and otherwise only when the final
            // delete fails.
            string sSql = string.Empty;
            System.Data.DataTable dtTable_Exp = null;

            sSql = "SELECT a.midx, a.expriation_midx, a.qty, a.expriation_date FROM stock_move_expriation AS a";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND a.expriation_seq = " + ToSqlNumber(_sExpSeq);
            sSql = sSql + " ORDER BY a.expriation_date DESC, a.expriation_seq DESC";

            dtTable_Exp = _db.GetDataTable(sSql, true, false); ;
            if (dtTable_Exp == null)
            {
                return false;
            }

            if (dtTable_Exp.Rows.Count == 0)
            {
                return false;
            }
            foreach (System.Data.DataRow dr in dtTable_Exp.Rows)
            {
                if (dr["expriation_midx"].ToString() != "")
                {
                    //재고 원복
                    DBUpdateJego(_db, dr["expriation_midx"].ToString(), (-1) * (double)dr["qty"]);
                    //이동 원복
                    sSql = "DELETE FROM " + TABLE_NAME + " WHERE in_type = 2 AND link_key_mast = @mast";
                    // The destination row is recognised by move key, expiry date and f_qty equal
                    // to the drawn qty, the same values DBInsertMove stored; LIMIT 1 removes a
                    // single row when several draws of equal size and date exist. Values travel as
                    // parameters here instead of concatenated text.
                    sSql = sSql + " AND expriation_date = @date AND f_qty = @qty LIMIT 1";
                    _db.ExecuteNonQuery(sSql, new System.Data.Common.DbParameter[] { _db.CreateDbParameter("@mast", _sMidx),
                        _db.CreateDbParameter("@date", dr["expriation_date"]), _db.CreateDbParameter("@qty", dr["qty"]) });
                }
            }
            sSql = "DELETE FROM stock_move_expriation";

            sSql = sSql + " WHERE";
            sSql = sSql + " midx = " + ToSqlNumber(_sMidx);
            sSql = sSql + " AND expriation_seq = " + ToSqlNumber(_sExpSeq);

            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }

            return true;
        }
        //재고이동 추가시
        public static bool InsertMoveProduct(MjLib.DB.Database _db, System.Data.DataRow _nRow, System.Data.DataRow _nRow_Exp, double _dQty)
        {
            // Books a move of _dQty from stock row _nRow_Exp: first the draw row in
            // stock_move_expriation, then the destination stock row through DBInsertMove. If the
            // second step fails, the draw row just added is deleted again so the two stay paired.
            // The source row's c_qty is not changed here.
            string sSql = string.Empty;
            int iExp_seq = 0;

            iExp_seq = _db.GetNextSeq("stock_move_expriation", "expriation_seq", " midx = " + _nRow["nidx"].ToString(), -1);

            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();

            sSql = "INSERT INTO stock_move_expriation (midx, pcode, expriation_seq, expriation_date, qty, expriation_midx";
            sSql = sSql + " , data_created";
            sSql = sSql + " ) VALUES( ";

            _db.InsertAppendN(_rtnSql, _nRow["nidx"].ToString());
            _db.InsertAppendN(_rtnSql, _nRow["pcode"].ToString());
            _db.InsertAppendN(_rtnSql, iExp_seq);
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow_Exp["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _dQty);
            _db.InsertAppendN(_rtnSql, _nRow_Exp[CODE_FIELD].ToString());
            _db.InsertAppendN(_rtnSql, "NOW()");

            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();
            _rtnSql.Clear();

            // 추가 
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            if (!DBInsertMove(_db, _nRow, _nRow_Exp, _dQty))
            {
                sSql = "DELETE FROM stock_move_expriation where midx = " + _nRow["nidx"].ToString();
                sSql = sSql + " AND expriation_seq = " + iExp_seq.ToString();
                _db.ExecuteNonQuerySilent(sSql);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Creates the destination stock row of a move with f_qty and c_qty both _dQty, in_type 2
        /// and link_key_mast set to the move's nidx. Location columns come from the _i-suffixed
        /// fields of the move row; DBDeleteMidxKey with type 2 and DeleteMoveExpriation find these
        /// rows again by in_type 2 and link_key_mast.
        /// </summary>
        public static bool DBInsertMove(MjLib.DB.Database _db, System.Data.DataRow _nRow, System.Data.DataRow _nRow_Exp, double _dQty)
        {
            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();
            string sSql = string.Empty;

            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, pcode, ocode, scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql = sSql + ", rcode, rccode";
            }
            sSql = sSql + ", expriation_date, f_qty, c_qty, in_type, link_key_mast";
            sSql = sSql + " ) VALUES (";

            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["dealdate"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _nRow["pcode"]);
            _db.InsertAppendN(_rtnSql, _nRow["ocode_i"]);
            _db.InsertAppendN(_rtnSql, _nRow["scode_i"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.InsertAppendN(_rtnSql, _nRow["rcode_i"]);
                _db.InsertAppendN(_rtnSql, _nRow["rccode_i"]);
            }
            _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow_Exp["expriation_date"].ToString(), "yyyy-MM-dd"));
            _db.InsertAppendN(_rtnSql, _dQty);
            _db.InsertAppendN(_rtnSql, _dQty);
            _db.InsertAppendN(_rtnSql, 2);

            _db.InsertAppendA(_rtnSql, _nRow["nidx"]);

            _rtnSql.Append(")");

            sSql += _rtnSql.ToString();

            // 추가 
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allows changing a sale return line only when no in_type 4 stock row exists for its midx
        /// and seq; an empty midx allows it without a query.
        /// </summary>
        public static bool DBCheckSaleReturnFunctionYn(MjLib.DB.Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            string sSql = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }

            sSql = "SELECT COUNT(*) FROM " + TABLE_NAME + " AS a";
            sSql = sSql + " WHERE";
            //상품가용재고 내역 구분			Multi_Row		
            // 1 : 구매입고		
            // 2 : 매출출고		
            // 3 : 재고이동		
            // 4 : 반품입고		
            // 5 : 생산입고		
            sSql = sSql + " a.in_type = 4";
            sSql = sSql + " AND a.link_key_mast = '" + ToSqlText(_sMidx) + "'";
            sSql = sSql + " AND a.link_key_det = '" + ToSqlText(_sSeq) + "'";

            if (double.Parse(_db.ExecuteScalar(sSql, false)) == 0)
            {
                return true;
            }

            _sMsg = "[소비기한제품] 입고내역이 있습니다.";
            return false;
        }

        #endregion 출하, 재고확정, 반품입고 처리

        #region Common Function

        #region 서브상품 정보 조회 

        // 부모상품 정보 조회
        public static System.Data.DataRow GetProductExpriationRow(MjLib.DB.Database _db, string _sPcode)
        {
            // Returns the product's expriation_yn, expriation_type and expriation_day; an empty
            // code returns null without a query, and a non-numeric one becomes a NULL comparison
            // that matches nothing.
            if (string.IsNullOrEmpty(_sPcode))
            {
                return null;
            }

            string sSql = "SELECT a.expriation_yn, a.expriation_type, a.expriation_day FROM product_m AS a WHERE a.code = " + ToSqlNumber(_sPcode);

            return _db.GetDataRow(sSql);
        }

        #endregion 서브상품 정보 조회

        #region 출고처리
        /// <summary>
        /// 출고지시
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_iType"></param>
        /// <returns></returns>
        public static bool InsertSaleOrMoveManual(MjLib.DB.Database _db, System.Data.DataRow _nRow, int _iType)
        {
            // Records a manually chosen expiry date and qty against a line: type 1 writes to
            // sale_d_expriation and type 6 to buy_d_expriation, each numbered within midx and seq;
            // any other type writes to stock_move_expriation numbered within midx alone. No
            // expriation_midx is inserted, so that column takes whatever the table supplies; the
            // Delete*Expriation methods restore c_qty only for rows where it is non-empty. On
            // success the new expriation_seq is written back to the row and accepted.
            string sSql = string.Empty;
            int iExp_seq = 0;
            // sTable only matters for types 1 and 6; other types use stock_move_expriation below.
            string sTable = _iType == 6 ? BUY_OUT_TABLE : SALE_OUT_TABLE;

            if (_iType == 1 || _iType == 6)
            {
                iExp_seq = _db.GetNextSeq(sTable, "expriation_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString(), -1);
            }
            else
            {
                iExp_seq = _db.GetNextSeq("stock_move_expriation", "expriation_seq", " midx = " + _nRow[CODE_FIELD].ToString(), -1);
            }

            System.Text.StringBuilder _rtnSql = new System.Text.StringBuilder();

            if (_iType == 1 || _iType == 6)
            {
                sSql = "INSERT INTO " + sTable + " (midx, seq, pcode, expriation_seq, expriation_date, qty";
                sSql = sSql + " , data_created";
                sSql = sSql + " ) VALUES( ";

                _db.InsertAppendN(_rtnSql, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(_rtnSql, _nRow["seq"].ToString());
                _db.InsertAppendN(_rtnSql, _nRow["pcode"].ToString());
                _db.InsertAppendN(_rtnSql, iExp_seq);
                _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["expriation_date"].ToString(), "yyyy-MM-dd"));
                _db.InsertAppendN(_rtnSql, _nRow["qty"]);
                _db.InsertAppendN(_rtnSql, "NOW()");
            }
            else
            {
                sSql = "INSERT INTO stock_move_expriation (midx, pcode, expriation_seq, expriation_date, qty";
                sSql = sSql + " , data_created";
                sSql = sSql + " ) VALUES( ";

                _db.InsertAppendN(_rtnSql, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(_rtnSql, _nRow["pcode"].ToString());
                _db.InsertAppendN(_rtnSql, iExp_seq);
                _db.InsertAppendA(_rtnSql, GMod.ConvertToDateTimeString(_nRow["expriation_date"].ToString(), "yyyy-MM-dd"));
                _db.InsertAppendN(_rtnSql, _nRow["qty"]);
                _db.InsertAppendN(_rtnSql, "NOW()");
            }
                _rtnSql.Append(")");

            sSql += _rtnSql.ToString();
            _rtnSql.Clear();

            // 추가 
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            _nRow["expriation_seq"] = iExp_seq;
            _nRow.AcceptChanges();

            return true;
        }
        #endregion 출고처리


        /// <summary>
        /// Builds, without running it, the query for a combo box listing the component products of
        /// set product _iPcode, shown as "[code1] name" and ordered by child_seq; the value field
        /// is the component's code.
        /// </summary>
        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _iPcode, string _sOrder = "")
        {
            FillComboBoxUtil.FillComboBoxData fcData = new FillComboBoxUtil.FillComboBoxData() { ValueField = "code", DisplayField = "name" };
            string sSql = "SELECT";
            sSql = sSql + " p.code, CONCAT('[', p.code1, '] ', p.name) as name";
            sSql = sSql + " FROM product_set AS a";
            sSql = sSql + " INNER JOIN  product_m AS p ON a.child_pcode = p.code";
            sSql = sSql + " WHERE";
            sSql = sSql + " a.parent_pcode = " + _iPcode.ToString();
            sSql = sSql + " ORDER BY a.child_seq";
            fcData.FullSql = sSql;
            return fcData;
        }

        // 숫자 키 값만 SQL에 넣음
        private static string ToSqlNumber(string _sValue)
        {
            // Turns a key string into a bare integer literal or the SQL word NULL: " 42 " becomes
            // 42, while "4a", "" and null become NULL. Because column = NULL matches no row, an
            // unparsable key makes lookups and deletes find nothing instead of producing a broken
            // statement.
            long lValue;
            if (_sValue != null && long.TryParse(_sValue.Trim(), out lValue))
            {
                return lValue.ToString();
            }
            return "NULL";
        }

        // 문자열 값의 따옴표 처리
        private static string ToSqlText(string _sValue)
        {
            // Prepares text for a single-quoted SQL literal by doubling backslashes and single
            // quotes, e.g. a'b\c becomes a''b\\c; null comes back as an empty string.
            if (_sValue == null)
            {
                return string.Empty;
            }
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #endregion Common Function
    }
}
