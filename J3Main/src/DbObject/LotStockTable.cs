/*
 * Keeps the lot_stock table in step with purchase, production and movement slips. Each lot row has
 * a first quantity f_qty and a current quantity c_qty, which start equal; production use lowers
 * c_qty. DBInsert writes a lot and links its new key back into buy_d or makelist_m.
 * makeord_belnenor_lot rows record how much of which lot a production line took, so DeleteMakeLot
 * and DeleteMakeDetLot can add that quantity back through DBUpdateJego before removing those rows.
 * The check and update methods treat any lot whose c_qty differs from f_qty as already used and
 * leave it unchanged. All SQL is built as text, and EscapeSql is applied to string keys placed
 * inside quotes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib.DB;
using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.Data;

namespace J3Main.DbObject
{
    class LotStockTable
    {
        /// <summary>in_type of the rows a slip line enters (SaleDetTable: DBInsertMain(db, 1, row)).</summary>
        public enum Lot_Idx { SALE = 1 }

        /// <summary>
        /// Key column name. In slip rows it holds the parent slip key; in lot_stock rows it holds
        /// the lot key, depending on the method.
        /// </summary>
        private const string CODE_FIELD = "midx";
        private static string TABLE_NAME = "lot_stock";

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a quoted SQL literal, so
        /// O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Creates a row with default values and appends it to the table, because -1 is the
        /// position at which GetNewRow_Base adds the row.
        /// </summary>
        public static DataRow GetNewRow_Each(DataTable _dtTable)
        {
            return GetNewRow(_dtTable, -1);
        }

        private static DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            return GetNewRow_Base(_dtTable, _insertPos);
        }

        /// <summary>
        /// Numeric and bool columns start at 0 and string columns at empty; columns of other types
        /// stay DBNull. midx is set to -1 to mark a row that is not yet saved, so the table must
        /// have a midx column. Only position -1 adds the row to the table; any other value returns
        /// it detached.
        /// </summary>
        private static DataRow GetNewRow_Base(DataTable _dtTable, int _insertPos)
        {
            DataRow dataRow = _dtTable.NewRow();
            System.Type[] array = new Type[] { typeof(long), typeof(int), typeof(short), typeof(sbyte), typeof(bool), typeof(double), typeof(byte) };
            Type typeFromHandle = typeof(string);
            foreach (DataColumn dataColumn in _dtTable.Columns)
            {
                if (array.Contains(dataColumn.DataType))
                {
                    dataRow[dataColumn.ColumnName] = 0;
                }
                else if (dataColumn.DataType == typeFromHandle)
                {
                    dataRow[dataColumn.ColumnName] = string.Empty;
                }
            }
            dataRow[CODE_FIELD] = -1;
            if (_insertPos == -1)
            {
                _dtTable.Rows.Add(dataRow);
            }
            return dataRow;
        }
        /// <summary>
        /// Wrapper, lot 넘버가 입력된 경우에만 Insert.
        /// </summary>
        public static bool DBInsertMain(Database _db, int _iType, DataRow _nRow)
        {
            // A row without a real lot number is skipped and counted as success, so callers see
            // false only when the insert itself failed.
            bool okFlag = true;

            if (_nRow["lot_num_real"].ToString() != string.Empty)
                okFlag = DBInsert(_db, _iType, _nRow);

            return okFlag;
        }

        /// <summary>
        /// Inserts one lot_stock row from a slip row. _iType is stored as in_type and chooses the
        /// parent table, the quantity rule and the link columns: 1 is a buy line, 5 is production,
        /// and 3 is a row that is itself the lot. Returns false only when the INSERT affects no
        /// rows; a failed back-link still returns true.
        /// </summary>
        public static bool DBInsert(Database _db, int _iType, DataRow _nRow)
        {
            bool lex_okFlag = false;

            DataRow _nRow_P = null;
            StringBuilder tmpValue = new StringBuilder();
            string sqlcmd = string.Empty;

            // 입고
            if (_iType == 1 || _iType == 5)
            {
                // dealdate 존재하지 않으면 Parent 사용..
                if (_nRow.Table.Columns.IndexOf("dealdate") == -1)
                {
                    // lex_okFlag marks that dealdate and ocode come from the parent header row,
                    // fetched by the slip's midx, rather than from the line row, which has no
                    // dealdate column.
                    lex_okFlag = true;
                    if (_iType == 1)
                    {
                        _nRow_P = _db.GetDataRow("SELECT ocode, dealdate FROM buy_m WHERE midx = " + _nRow[CODE_FIELD].ToString());
                    }
                    else if (_iType == 5)
                    {
                        _nRow_P = _db.GetDataRow("SELECT ocode, dealdate FROM makelist_m WHERE midx = " + _nRow[CODE_FIELD].ToString());
                    }
                }
            }

            sqlcmd = "INSERT INTO " + TABLE_NAME;
            sqlcmd += " (dealdate, ocode, pcode, scode";
            sqlcmd += ", lot_num, lot_num_real, f_qty, c_qty, in_type";
            // The column list and the VALUES must stay in the same order. Type 3 has no link keys,
            // type 1 stores midx and seq as link_key_mast and link_key_det, and every other type
            // stores only midx.
            if (_iType != 3)
            {
                sqlcmd += " , link_key_mast";
                if (_iType == 1)
                {
                    sqlcmd += ", link_key_det";
                }
            }
            sqlcmd += " ) VALUES (";
            if (lex_okFlag)
            {
                _db.InsertAppendA(tmpValue, _nRow_P["dealdate"]);
                _db.InsertAppendN(tmpValue, _nRow_P["ocode"]);
            }
            else
            {
                _db.InsertAppendA(tmpValue, _nRow["dealdate"]);
                _db.InsertAppendN(tmpValue, _nRow["ocode"]);
            }

            _db.InsertAppendN(tmpValue, _nRow["pcode"]);
            _db.InsertAppendN(tmpValue, _nRow["scode"]);
            _db.InsertAppendA(tmpValue, _nRow["lot_num"]);
            _db.InsertAppendA(tmpValue, _nRow["lot_num_real"]);
            // f_qty and c_qty get the same value, so a new lot counts as unused until DBUpdateJego
            // lowers c_qty.
            if (_iType == 3)
            {
                _db.InsertAppendN(tmpValue, _nRow["f_qty"]);
                _db.InsertAppendN(tmpValue, _nRow["f_qty"]);
            }
            else if (_iType == 5)
            {
                // Production stores the good quantity only: qty 7 and badqty 2.5 give 4.5, which
                // AwayFromZero rounds to 5. The casts need double columns.
                double dbl_qty = (double)_nRow["qty"];
                double dbl_bqty = (double)_nRow["badqty"];
                double dbl_value = Math.Round(dbl_qty - dbl_bqty, MidpointRounding.AwayFromZero);

                _db.InsertAppendN(tmpValue, dbl_value);
                _db.InsertAppendN(tmpValue, dbl_value);
            }
            else
            {
                _db.InsertAppendN(tmpValue, _nRow["qty"]);
                _db.InsertAppendN(tmpValue, _nRow["qty"]);
            }
            _db.InsertAppendN(tmpValue, _iType);
            if (_iType != 3)
            {
                _db.InsertAppendA(tmpValue, _nRow[CODE_FIELD]);
                if (_iType == 1)
                {
                    _db.InsertAppendA(tmpValue, _nRow["seq"]);
                }
            }
            tmpValue.Append(")");
            sqlcmd += tmpValue.ToString();

            // When the INSERT affects no rows, nothing is linked or written back.
            if (_db.ExecuteNonQuery(sqlcmd) <= 0)
            {
                return false;
            }
            // GetLastInsertID gives the new lot_stock midx, which is used as the lot key below.
            int _iKey = _db.GetLastInsertID();
            // For type 3 the slip row is the lot itself. It takes the new key as its midx and is
            // marked unchanged so it no longer shows as edited.
            if (_iType == 3)
            {
                _nRow[CODE_FIELD] = _iKey;
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }
            // For a purchase, the line's midx and seq locate the buy_d row whose lot_midx gets the
            // new key. The slip row copies lot_midx only when that update matched a row.
            if (_iType == 1) // 구매만.
            {
                if (UpdateBuyorStockMoveSink(_db, _iType, _iKey, int.Parse(_nRow[CODE_FIELD].ToString()), int.Parse(_nRow["seq"].ToString()), BizMode.BUY))
                {
                    _nRow["lot_midx"] = _iKey;
                    _nRow.AcceptChanges();
                }
            }
            else if (_iType == 5)
            {
                // makelist_m.lot_midx를 진행한다.
                if (UpdateBuyorStockMoveSink(_db, _iType, _iKey, int.Parse(_nRow[CODE_FIELD].ToString()), -1, BizMode.BUY))
                {
                    _nRow["lot_midx"] = _iKey;
                    _nRow.AcceptChanges();
                }
            }
            return true;
        }

        /// <summary>
        /// For type 1, writes the lot key into buy_d (or sale_d for other modes) by midx and seq.
        /// For type 5, writes it into makelist_m by midx. Callers in this file always pass BUY.
        /// Returns false when no row changed.
        /// </summary>
        private static bool UpdateBuyorStockMoveSink(Database _db, int _iType, int _iKey, int _imidx, int _iseq = -1, BizMode _bizMode = BizMode.BUY)
        {
            string sqlcmd = string.Empty;
            if (_iType == 1)
            {
                if (_bizMode == BizMode.BUY)
                    sqlcmd = "UPDATE buy_d AS a SET";
                else
                    sqlcmd = "UPDATE sale_d AS a SET";

                sqlcmd += " a.lot_midx = " + _iKey.ToString();
                sqlcmd += " WHERE";
                sqlcmd += " a.midx = " + _imidx.ToString();
                sqlcmd += " AND a.seq =  " + _iseq.ToString();
            }
            else if (_iType == 5)
            {
                sqlcmd = "UPDATE makelist_m AS a SET";
                sqlcmd += " a.lot_midx = " + _iKey.ToString();
                sqlcmd += " WHERE";
                sqlcmd += " a.midx = " + _imidx.ToString();
            }
            if (_db.ExecuteNonQuery(sqlcmd) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the lot_stock row of the given in_type whose midx equals the slip row's lot_midx
        /// and returns the first match. Returns false when the row has no lot number or nothing
        /// matches. The result is the kind of row InsertMakeProduct takes as _nRow_Exp.
        /// </summary>
        public static bool GetExpStockRow(Database _db, int _iType, DataRow _nRow, out DataRow _nRow_R)
        {
            string sqlcmd = string.Empty;
            DataTable dtgubun2 = null;
            _nRow_R = null;
            if (_nRow["lot_num"].ToString() == "")
                return false;

            sqlcmd = "SELECT a.* FROM " + TABLE_NAME + " AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.in_type = " + _iType.ToString();
            sqlcmd += " AND a.midx = " + _nRow["lot_midx"].ToString();

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return false;

            if (dtgubun2.Rows.Count == 0)
                return false;

            _nRow_R = dtgubun2.Rows[0];
            return true;
        }

        public static bool DBUpdateMain(Database _db, int _iType, DataRow _nRowNew, DataRow _nRowOld)
        {
            // A lot whose c_qty differs from f_qty has already been drawn on, so its quantities
            // are left as they are and true is returned. For example, f_qty 10 with c_qty 7 skips
            // the update.
            if (((double)_nRowOld["f_qty"] != (double)_nRowOld["c_qty"]))
                return true;
            else
            {
                StringBuilder tmpValue = new StringBuilder();
                string sqlcmd = string.Empty;
                sqlcmd = string.Format("UPDATE {0} SET ", TABLE_NAME);
                // Type 1 takes qty as it is. Other types use qty minus badqty, rounded as in
                // DBInsert. Both columns are reset to the new amount, so the lot stays unused.
                if (_iType == 1)
                {
                    _db.UpdateAppendN(tmpValue, "f_qty", _nRowNew["qty"]);
                    _db.UpdateAppendN(tmpValue, "c_qty", _nRowNew["qty"]);
                }
                else
                {
                    double dbl_qty = (double)_nRowNew["qty"];
                    double dbl_bqty = (double)_nRowNew["badqty"];
                    double dbl_rqty = (double)_nRowNew["recyleqty"];
                    double dbl_value = Math.Round(dbl_qty - dbl_bqty, MidpointRounding.AwayFromZero);
                    _db.UpdateAppendN(tmpValue, "f_qty", dbl_value);
                    _db.UpdateAppendN(tmpValue, "c_qty", dbl_value);
                }
                _db.UpdateAppendN(tmpValue, "in_type", _iType);

                // The target lot is chosen by the old row's midx, quoted as text.
                tmpValue.AppendFormat(" WHERE midx = '{0}'", _nRowOld[CODE_FIELD].ToString());

                sqlcmd += tmpValue.ToString();

                if (_db.ExecuteNonQuery(sqlcmd) <= 0)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Returns true when the lot for _sKey may be edited or deleted: the key is empty, no lot
        /// is found, or the lot is unused. Type 2 is searched by link_key_mast, other types by lot
        /// midx. With _bFunctionYn set, any existing lot blocks the change. Otherwise only the
        /// first row is tested, and a used lot sets the message saying the item was already shipped
        /// out.
        /// </summary>
        public static bool DBCheckUpdateOrDeleteYn(Database _db, int _iType, out string _sMsg, string _sKey, bool _bFunctionYn = false)
        {
            string sqlcmd = string.Empty;
            DataTable dtgubun2 = null;
            _sMsg = string.Empty;

            if (_sKey == "")
                return true;

            sqlcmd = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.in_type = " + _iType.ToString();
            if (_iType == 2) // 생산 제조정보면 link_key_mast.
                sqlcmd += " AND a.link_key_mast = '" + EscapeSql(_sKey) + "'";
            else
                sqlcmd += " AND a.midx = '" + EscapeSql(_sKey) + "'";

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return true;

            if (dtgubun2.Rows.Count == 0)
                return true;

            if (!_bFunctionYn)
            {
                DataRow dtRow = dtgubun2.Rows[0];
                if (double.Parse(dtRow["f_qty"].ToString()) != double.Parse(dtRow["c_qty"].ToString()))
                {
                    _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                    return false;
                }
            }
            else
                return false;

            return true;
        }

        // 제조용. 보충보정제조.
        public static bool DBCheckUpdateOrDeleteYn(Database _db, int _iType, out string _sMsg, int _iMidx = -1, int _iSeq = -1, bool _bFunctionYn = false)
        {
            string sqlcmd = string.Empty;
            DataTable dtgubun2 = null;
            _sMsg = string.Empty;

            // -1 means there is no slip key, so there is nothing to check. Unlike the string
            // overload, every matching row is tested. Lots of types other than 2 are found by
            // link_key_mast plus link_key_det, the midx and seq that DBInsert stores for purchase
            // lines.
            if (_iMidx == -1)
                return true;

            sqlcmd = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.in_type = " + _iType.ToString();
            if (_iType == 2) // 생산 제조정보면 link_key_mast.
                sqlcmd += " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
            else
            {
                sqlcmd += " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
                sqlcmd += " AND a.link_key_det = '" + _iSeq.ToString() + "'";
            }

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return true;

            if (dtgubun2.Rows.Count == 0)
                return true;

            if (!_bFunctionYn)
            {
                foreach (DataRow dtRow in dtgubun2.Rows)
                {
                    if (double.Parse(dtRow["f_qty"].ToString()) != double.Parse(dtRow["c_qty"].ToString()))
                    {
                        _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                        return false;
                    }
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Deletes lot_stock rows using the same key rule as the string check. Returns false when
        /// no row was removed, which also covers a lot that does not exist.
        /// </summary>
        public static bool DBDeleteMidxKey(Database _db, int _iType, string _sKey)
        {
            string sqlcmd = string.Empty;

            if (_sKey == "")
                return true;

            sqlcmd = "DELETE FROM " + TABLE_NAME;
            sqlcmd += " WHERE";
            sqlcmd += " in_type = " + _iType.ToString();
            if (_iType == 2) // 생산 제조정보면 link_key_mast.
                sqlcmd += " AND link_key_mast = '" + EscapeSql(_sKey) + "'";
            else
                sqlcmd += " AND midx = '" + EscapeSql(_sKey) + "'";
            if (_db.ExecuteNonQuerySilent(sqlcmd) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives back the quantities a production line took from lots and removes its
        /// makeord_belnenor_lot rows, narrowed to one lot_seq when _sExpSeq is given. Returns false
        /// before deleting anything when no rows match; after that, only a negative delete result
        /// counts as failure.
        /// </summary>
        public static bool DeleteMakeLot(Database _db, string _sMidx, string _sSeq, string _sWseq, string _sExpSeq = "")
        {
            JegoDelUpdate(_db, _sMidx, _sSeq, _sWseq);
            string sqlcmd = string.Empty;
            DataTable dtgubun2 = null;

            sqlcmd = "SELECT a.lot_midx, a.qty FROM makeord_belnenor_lot AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.midx = '" + EscapeSql(_sMidx) + "'";
            sqlcmd += " AND a.seq = '" + EscapeSql(_sSeq) + "'";
            sqlcmd += " AND a.wseq = '" + EscapeSql(_sWseq) + "'";
            if (_sExpSeq != "")
            {
                sqlcmd += " AND a.lot_seq = '" + EscapeSql(_sExpSeq) + "'";
            }
            sqlcmd += " ORDER BY a.lot_num_real DESC, a.lot_seq DESC";

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return false;

            if (dtgubun2.Rows.Count == 0)
                return false;

            // Each stored qty is passed negated, so DBUpdateJego adds it back: qty 3 on a lot with
            // c_qty 7 gives 10. Rows without a lot_midx are skipped. This must run before the
            // DELETE below, which removes the rows holding these quantities.
            foreach (DataRow grow in dtgubun2.Rows)
            {
                if (grow["lot_midx"].ToString() != "")
                    DBUpdateJego(_db, grow["lot_midx"].ToString(), ((-1) * (double)grow["qty"]));
            }
            sqlcmd = "DELETE FROM makeord_belnenor_lot";
            sqlcmd += " WHERE";
            sqlcmd += " midx = '" + EscapeSql(_sMidx) + "'";
            sqlcmd += " AND seq = '" + EscapeSql(_sSeq) + "'";
            sqlcmd += " AND wseq = '" + EscapeSql(_sWseq) + "'";
            if (_sExpSeq != "")
            {
                sqlcmd += " AND lot_seq = '" + EscapeSql(_sExpSeq) + "'";
            }
            if (_db.ExecuteNonQuerySilent(sqlcmd) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads pcode, scode, ocode and qty from the first makeord_belnenor_w row for the midx,
        /// seq and wseq key; the casts need int and double columns. Returns early when nothing
        /// matches.
        /// </summary>
        private static void JegoDelUpdate(Database _db, string _sMidx, string _sSeq, string _sWseq)
        {
            string sqlcmd = string.Empty;
            DataTable dtgubun2 = null;

            sqlcmd = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM makeord_belnenor_w AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.midx = '" + EscapeSql(_sMidx) + "'";
            sqlcmd += " AND a.seq = '" + EscapeSql(_sSeq) + "'";
            sqlcmd += " AND a.wseq = '" + EscapeSql(_sWseq) + "'";

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return;

            if (dtgubun2.Rows.Count == 0)
                return;

            int ipcode = (int)dtgubun2.Rows[0]["pcode"];
            int iscode = (int)dtgubun2.Rows[0]["scode"];
            int iocode = (int)dtgubun2.Rows[0]["ocode"];
            double dqty = (double)dtgubun2.Rows[0]["qty"];
        }

        /// <summary>
        /// Undoes every lot use of a production line across all its wseq values. It first restores
        /// each lot's c_qty, then deletes the lot rows one wseq group at a time and calls
        /// JegoDelUpdate for each group. It returns quietly when there are no rows.
        /// </summary>
        public static void DeleteMakeDetLot(Database _db, string _sMidx, string _sSeq)
        {
            string sqlcmd = string.Empty;

            DataTable dtgubun2 = null;

            sqlcmd = "SELECT a.midx, a.seq, a.wseq, a.lot_midx, a.qty FROM makeord_belnenor_lot AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.midx = '" + EscapeSql(_sMidx) + "'";
            sqlcmd += " AND a.seq = '" + EscapeSql(_sSeq) + "'";
            sqlcmd += " ORDER BY a.lot_num_real DESC, a.lot_seq DESC";

            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return;

            if (dtgubun2.Rows.Count == 0)
                return;

            foreach (DataRow grow in dtgubun2.Rows)
            {
                if (grow["lot_midx"].ToString() != "")
                    DBUpdateJego(_db, grow["lot_midx"].ToString(), ((-1) * (double)grow["qty"]));
            }

            dtgubun2 = null;
            // Grouping gives one row per wseq, so each DELETE covers one midx, seq and wseq set.
            // These values come from the database and are placed in the SQL unquoted.
            sqlcmd = "SELECT a.midx, a.seq, a.wseq FROM makeord_belnenor_lot AS a";
            sqlcmd += " WHERE";
            sqlcmd += " a.midx = '" + EscapeSql(_sMidx) + "'";
            sqlcmd += " AND a.seq = '" + EscapeSql(_sSeq) + "'";
            sqlcmd += " GROUP BY a.midx, a.seq, a.wseq";


            dtgubun2 = _db.GetDataTable(sqlcmd);
            if (dtgubun2 == null)
                return;

            if (dtgubun2.Rows.Count == 0)
                return;

            foreach (DataRow grow in dtgubun2.Rows)
            {
                sqlcmd = "DELETE FROM makeord_belnenor_lot";
                sqlcmd += " WHERE";
                sqlcmd += " midx = " + grow[CODE_FIELD].ToString();
                sqlcmd += " AND seq = " + grow["seq"].ToString();
                sqlcmd += " AND wseq = " + grow["wseq"].ToString();

                _db.ExecuteNonQuerySilent(sqlcmd);
                JegoDelUpdate(_db, _sMidx, _sSeq, grow["wseq"].ToString());
            }
        }

        /// <summary>
        /// Subtracts _dQty from the lot's c_qty: positive values consume stock and negative ones
        /// restore it. Returns false when no lot has that midx.
        /// </summary>
        public static bool DBUpdateJego(Database _db, string _sMidx, double _dQty)
        {
            string sqlcmd = string.Empty;

            sqlcmd = "UPDATE lot_stock AS a";
            sqlcmd += " SET";
            sqlcmd += " a.c_qty = a.c_qty - " + _dQty.ToString();
            sqlcmd += " WHERE";
            sqlcmd += " a.midx  = '" + EscapeSql(_sMidx) + "'";
            if (_db.ExecuteNonQuerySilent(sqlcmd) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records that a production line took _dQty from the lot _nRow_Exp. lot_seq is the next
        /// number within the midx, seq and wseq set. lot_midx holds the lot's own midx, which
        /// DeleteMakeLot later uses to give the quantity back. It changes no c_qty itself.
        /// </summary>
        public static bool InsertMakeProduct(Database _db, DataRow _nRow, DataRow _nRow_Exp, double _dQty)
        {
            string sqlcmd = string.Empty;
            int iSeq = 0;

            iSeq = _db.GetNextSeq(
                "makeord_belnenor_lot"
                , "lot_seq"
                , " midx = " + _nRow[CODE_FIELD].ToString()
                + " AND seq = " + _nRow["seq"].ToString() + " AND wseq = " + _nRow["wseq"].ToString()
                , -1);

            StringBuilder tmpValue = new StringBuilder();
            sqlcmd = "INSERT INTO makeord_belnenor_lot (midx, seq, wseq, pcode, lot_seq, lot_num, lot_num_real, qty, lot_midx";
            sqlcmd += " , data_created";
            sqlcmd += " ) VALUES( ";
            _db.InsertAppendN(tmpValue, _nRow[CODE_FIELD].ToString());
            _db.InsertAppendN(tmpValue, _nRow["seq"].ToString());
            _db.InsertAppendN(tmpValue, _nRow["wseq"].ToString());
            _db.InsertAppendN(tmpValue, _nRow["pcode"].ToString());
            _db.InsertAppendN(tmpValue, iSeq);
            _db.InsertAppendA(tmpValue, _nRow_Exp["lot_num"]);
            _db.InsertAppendA(tmpValue, _nRow_Exp["lot_num_real"]);
            _db.InsertAppendN(tmpValue, _dQty);
            _db.InsertAppendN(tmpValue, _nRow_Exp[CODE_FIELD].ToString());
            _db.InsertAppendN(tmpValue, "NOW()");
            tmpValue.Append(")");
            sqlcmd += tmpValue.ToString();
            tmpValue.Clear();
            if (_db.ExecuteNonQuerySilent(sqlcmd) <= 0)
            {
                return false;
            }
            return true;
        }
    }
}
