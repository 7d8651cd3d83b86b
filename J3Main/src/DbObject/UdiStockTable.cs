/*
 * Keeps the udi_stock table of UDI-level stock rows through static methods that build SQL text and
 * run it on a Database passed in by the caller. The DBInsertOrUpdate overloads are the entry
 * points: they decide whether a matching row exists, then route to DBInsert, DBUpdate, DBDelete or
 * DBMoveUpdate by in_type and by whether a UDI was given. A row is found by the pcode, ocode and
 * scode columns plus UDI for in_type 0, by the link keys of a slip line for other types, or by
 * midx. With the stock flag set, the midx paths also keep stock_check_udi rows through
 * UdiStockCheckTable and adjust c_qty through DBUpdateJego.
 */
using System;
using System.Linq;
using System.Text;
using MjLib.DB;
using System.Data;
using MjLib;
using System.Windows.Controls;
using System.Windows;

namespace J3Main.DbObject
{
    class UdiStockTable
    {
        /// <summary>
        /// in_type of udi_stock, as DBInsertOrUpdate's comment numbers them ("0 - 입출고, 1 - 제작, 2 - 판매"):
        /// IN_OUT 0 (one row per product/office/store/UDI), PRODUCTION 1 (rows of a slip line, keyed by
        /// midx and seq; purchases insert with 1), AGGREGATESHIP 2 (moved by DBMoveUpdate; stock moves insert with 2).
        /// </summary>
        public static class SP0022Register
        {
            public enum InOut { IN_OUT = 0, PRODUCTION = 1, AGGREGATESHIP = 2 }
        }

        /// <summary>in_type of the rows a slip line enters (SaleDetTable inserts purchases with 1).</summary>
        public enum Udi_Idx { SALE = 1 }

        private static string TABLE_NAME = "udi_stock";

        // 따옴표로 감싸는 SQL 문자열 값 이스케이프
        private static string Esc(string _value)
        {
            // A null value comes back as null, and string concatenation turns null into nothing,
            // so a null key ends up as '' in the query.
            if (_value == null)
                return _value;

            // Backslashes are doubled and single quotes doubled, so a\b'c becomes a\\b''c and
            // stays inside its quotes.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        // iType : 0 - 입출고, 1 - 제작, 2 - 판매
        public static bool DBInsertOrUpdate(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty, string _sKey_m = "", string _sKey_d = "", string _lotno = "", string _manufym = "", string _timelimit = "", string _itemseq = "", double _curqty = 0)
        {
            // ret starts as true, so a path that does nothing, such as a new row with an empty UDI
            // or an AGGREGATESHIP call with no match, still reports success.
            bool ret = true, yn;

            // Insert or Update check
            if (_iType == (int)SP0022Register.InOut.IN_OUT)
            {
                // For in_type 0 the existing row is looked up by the three codes plus UDI; other
                // types are looked up by link keys in the other InsertYn.
                yn = InsertYn(_db, _PCode, _OCode, _SCode, _udi);
            }
            else
            {
                yn = InsertYn(_db, _iType, _sKey_m, _sKey_d, _udi);
            }

            // yn is true when no matching row exists, so an insert is needed.
            if (yn)
            {
                // Case Insert
                if (_udi != "")
                {
                    ret = DBInsert(_db, _iType, _PCode, _OCode, _SCode, _dealdate, _udi, _qty, _sKey_m, _sKey_d, _lotno, _manufym, _timelimit, _itemseq);
                }
            }
            else if (_iType == (int)SP0022Register.InOut.PRODUCTION || _iType == (int)SP0022Register.InOut.IN_OUT)
            {
                // Case UPdate
                if (_udi != "")
                {
                    // An existing row with a UDI is overwritten in full, including both
                    // quantities; an empty UDI turns the same call into a delete.
                    ret = DBUpdate(_db, _iType, _PCode, _OCode, _SCode, _dealdate, _udi, _qty, _sKey_m, _sKey_d, _lotno, _manufym, _timelimit, _itemseq, _curqty);
                }
                else if (_iType == (int)SP0022Register.InOut.IN_OUT)
                {
                    // Case Delete
                    ret = DBDelete(_db, _PCode, _OCode, _SCode);
                }
                else
                {
                    // For PRODUCTION an empty UDI deletes the slip line's rows matched by both
                    // link keys.
                    ret = DBDelete(_db, _iType, _sKey_m, _sKey_d);
                }
            }
            else if (_iType == (int)SP0022Register.InOut.AGGREGATESHIP)
            {
                // For AGGREGATESHIP an existing row is never overwritten; _qty is added to its
                // quantities, so two moves of 3 and 4 give a total of 7.
                ret = DBMoveUpdate(_db, _iType, _PCode, _OCode, _SCode, _dealdate, _udi, _qty, _sKey_m, _sKey_d);
            }

            return ret;
        }

        // InRead : UDI, LOT, 제조년월, 유통기한, 품목일련번호를 동시에 넣는다
        public static bool DBInsertOrUpdate(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty,
                                            int _midx, string _sKey_m = "", string _lotno = "", string _manufym = "", string _timelimit = "", string _itemseq = "", bool _stockYn = false)
        {
            bool ret = true;

            // _midx 0 means a new row; any other value is the midx of the udi_stock row to change
            // or remove.
            if (_midx == 0)
            {
                // 재고실사이면 실사항목으로 들어감
                if (_udi != "")
                {
                    string midx = string.Empty;

                    if (_stockYn)
                    {
                        // The next AUTO_INCREMENT value of stock_check_udi is read before
                        // UdiStockCheckTable.DBInsert runs, and it is stored as link_key_mast of
                        // the new row, which is the column DBDelete later joins on.
                        midx = _db.GetDataRow("SHOW TABLE STATUS like 'stock_check_udi'")["AUTO_INCREMENT"].ToString();
                        // _sKey_m must be numeric text here, or Int32.Parse throws before anything
                        // is inserted.
                        UdiStockCheckTable.DBInsert(_db, _qty, Int32.Parse(_sKey_m));
                    }
                    // Without the stock flag midx stays empty, so the new row gets '' for
                    // link_key_mast and link_key_det.
                    ret = DBInsert(_db, _iType, _PCode, _OCode, _SCode, _dealdate, _udi, _qty, midx, "", _lotno, _manufym, _timelimit, _itemseq);
                }
            }
            else
            {
                // On update the quantity is stored negated, so an entry of 5 is written as -5 to
                // f_qty and c_qty.
                if (_udi != "")
                {
                    // update qty update 할 때는 -를 붙인다
                    ret = DBUpdate(_db, _iType, _PCode, _OCode, _SCode, _dealdate, _udi, _qty * -1, _midx, _lotno, _manufym, _timelimit, _itemseq, 0, "", _stockYn);
                }
                else
                {
                    // An empty UDI removes the row only for IN_OUT; for other types nothing is
                    // changed and true is returned.
                    if (_iType == (int)SP0022Register.InOut.IN_OUT)
                    {
                        ret = DBDelete(_db, _midx, _stockYn);
                    }
                }
            }

            return ret;
        }

        
        /// <summary>
        /// Returns true when COUNT(*) is 0, meaning the caller should insert; Int32.Parse throws if
        /// the scalar is not numeric text.
        /// </summary>
        public static bool InsertYn(Database _db, int _iType, string _sKey_m = "", string _sKey_d = "", string _sUid = "")
        {
            string sq = string.Empty;

            sq = "SELECT COUNT(*) as cnt from udi_stock AS a";
            sq += " WHERE";
            sq += " a.in_type = " + _iType;
            sq += " AND a.link_key_mast = '" + Esc(_sKey_m) + "'";

            // PRODUCTION also matches the detail key, and AGGREGATESHIP matches an empty detail
            // key plus the UDI, which is the same filter DBMoveUpdate uses to find its row.
            if (_iType == (int)SP0022Register.InOut.PRODUCTION)
            {
                sq += " AND a.link_key_det = '" + Esc(_sKey_d) + "'";
            }
            else if (_iType == (int)SP0022Register.InOut.AGGREGATESHIP)
            {
                sq += " AND a.link_key_det = ''";
                sq += " AND a.udi = '" + Esc(_sUid) + "'";
            }

          if (Int32.Parse(_db.ExecuteScalar(sq, true)) == 0)
            {
                return true;
            }

            return false;
        }

                
        /// <summary>
        /// Looks only at in_type 0 rows and needs all three codes and the UDI to match before it
        /// reports that a row exists.
        /// </summary>
        public static bool InsertYn(Database _db, string _PCode, string _OCode, string _SCode, string _udi)
        {
            string sq = string.Empty;

            sq = "SELECT COUNT(*) as cnt from udi_stock AS a";
            sq += " WHERE";
            sq += " a.in_type = 0";
            sq += " AND a.pcode = '" + Esc(_PCode) + "'";
            sq += " AND a.ocode = '" + Esc(_OCode) + "'";
            sq += " AND a.scode = '" + Esc(_SCode) + "'";
            sq += " AND a.udi = '" + Esc(_udi) + "'";

            if (Int32.Parse(_db.ExecuteScalar(sq, true)) == 0)
            {
                return true;
            }

            return false;
        }

        // 신규
        /// <summary>
        /// stock_list DB Insert 처리
        /// </summary>
        /// 
        public static bool DBInsert(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty
                                            , string _sKey_m = "", string _sKey_d = "", string _lotno = "", string _manufym = "", string _timelimit = "", string _itemseq = "")
        {
            // f_qty and c_qty both start at _qty; the fourteen appends must keep the order of the
            // column list.
            StringBuilder sb = new StringBuilder();

            // Set query
            string sq = string.Empty;

            sq = string.Format("INSERT INTO {0} (dealdate, pcode, ocode, scode, udi, f_qty, c_qty, in_type, link_key_mast, link_key_det, lotno, manufym, timelimit, itemseq"
                                    , TABLE_NAME);
            sq += " ) VALUES (";

            _db.InsertAppendA(sb, _dealdate);        // 날짜
            _db.InsertAppendN(sb, _PCode);           // 모제품코드
            _db.InsertAppendN(sb, _OCode);           // 거래처코드
            _db.InsertAppendN(sb, _SCode);           // 소제품코드
            _db.InsertAppendA(sb, _udi);             // udi
            _db.InsertAppendN(sb, _qty);             // 초기수량
            _db.InsertAppendN(sb, _qty);             // 현재수량
            _db.InsertAppendN(sb, _iType);         // In_Type
            _db.InsertAppendA(sb, _sKey_m);        // Linked key 마스터
            _db.InsertAppendA(sb, _sKey_d);        // Linked key 디테일
            _db.InsertAppendA(sb, _lotno);        // LOT
            _db.InsertAppendA(sb, _manufym);        // 제조년월
            _db.InsertAppendA(sb, _timelimit);        // 유통기한
            _db.InsertAppendA(sb, _itemseq);        // 통합품목기준 품목일련번호

            sb.Append(")");
            sq = sq + sb.ToString();

            if (_db.ExecuteNonQuery(sq) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// stock_list DB Update 처리
        /// </summary>
        /// 
        public static bool DBUpdate(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty
                                            , string _sKey_m = "", string _sKey_d = "", string _lotno = "", string _manufym = "", string _timelimit = "", string _itemseq = "", double _curqty = 0, string _Old_udi = "")
        {
            // Every listed column is overwritten, including both quantities set to _qty and
            // cur_qty_created reset to 0, while the link keys keep their stored values.
            StringBuilder sb = new StringBuilder();

            string sqlQuery = string.Empty;

            sqlQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            _db.UpdateAppendA(sb, "dealdate", _dealdate);        // 날짜
            _db.UpdateAppendN(sb, "pcode", _PCode);           // 모제품코드
            _db.UpdateAppendN(sb, "ocode", _OCode);           // 거래처코드
            _db.UpdateAppendN(sb, "scode", _SCode);           // 소제품코드
            _db.UpdateAppendA(sb, "udi", _udi);             // udi
            _db.UpdateAppendN(sb, "f_qty", _qty);             // 초기수량
            _db.UpdateAppendN(sb, "c_qty", _qty);             // 현재수량
            _db.UpdateAppendN(sb, "in_type", _iType);         // In_Type
            _db.UpdateAppendA(sb, "lotno", _lotno);        // LOT
            _db.UpdateAppendA(sb, "manufym", _manufym);        // 제조년월
            _db.UpdateAppendA(sb, "timelimit", _timelimit);        // 유통기한
            _db.UpdateAppendA(sb, "itemseq", _itemseq);        // 통합품목기준 품목일련번호
            _db.UpdateAppendA(sb, "cur_qty_created", 0);

            // UPDATE는 in_type와 link_key_mast로 체크해서 업데이트 해주도록
            // 프린트 출고입고 일때 udi의 상태를 불러오기 때문에, 해당 udi가 업데이트 되어야한다
            // 그래서 udi로 udi_stock에서 제대로 update 되지않았었음
            if (_iType == 0)
            {
                // An in_type 0 row is matched by _Old_udi together with the codes, so a new UDI in
                // _udi replaces the one given in _Old_udi.
                sb.AppendFormat(" WHERE in_type = 0 AND pcode = '{0}' AND ocode = '{1}' AND scode = '{2}' AND udi = '{3}'", Esc(_PCode), Esc(_OCode), Esc(_SCode), Esc(_Old_udi));
            }
            else
            {
                // Other types are matched by both link keys and in_type, so every row of that slip
                // line receives the same values.
                sb.AppendFormat(" WHERE link_key_mast = '{0}' AND link_key_det = '{1}' AND in_type = {2}", Esc(_sKey_m), Esc(_sKey_d), _iType);
            }

            sqlQuery += sb.ToString();

            if (_db.ExecuteNonQuery(sqlQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        // 출고입고 update inRead qty * -1해서 값을 넣어준다
        /// <summary>
        /// stock_list DB Update 처리
        /// </summary>
        /// 
        public static bool DBUpdate(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty
                                            , int _midx, string _lotno = "", string _manufym = "", string _timelimit = "", string _itemseq = "", double _curqty = 0, string _Old_udi = "", bool _stockYn = false)
        {
            StringBuilder sb = new StringBuilder();

            string sqlQuery = string.Empty;
            string sql = string.Empty;

            // With the stock flag the stored f_qty is read first, before it is overwritten, so the
            // change can be passed on to the stock check row and to c_qty.
            if (_stockYn)
            {
                sql = string.Format("SELECT a.link_key_mast, a.f_qty FROM {0} AS a WHERE a.midx = {1}", TABLE_NAME, _midx);

                DataRow dr = _db.GetDataRow(sql);

                // The (double) unboxing requires f_qty to come back as a double. Example: stored
                // -5 and a new _qty of -8 give -5 - (-8) = 3, so UdiStockCheckTable.DBUpdate gets
                // -3 and DBUpdateJego subtracts 3 from c_qty.
                UdiStockCheckTable.DBUpdate(_db, ((double)dr["f_qty"] - _qty) * -1, int.Parse(dr["link_key_mast"].ToString()));

                DBUpdateJego(_db, _midx.ToString(), (double)dr["f_qty"] - _qty);
            }

            sqlQuery = string.Format("UPDATE {0} SET ", TABLE_NAME);

            _db.UpdateAppendA(sb, "dealdate", _dealdate);        // 날짜
            _db.UpdateAppendN(sb, "pcode", _PCode);           // 모제품코드
            _db.UpdateAppendN(sb, "ocode", _OCode);           // 거래처코드
            _db.UpdateAppendN(sb, "scode", _SCode);           // 소제품코드
            _db.UpdateAppendA(sb, "udi", _udi);             // udi
            _db.UpdateAppendN(sb, "f_qty", _qty);             // 초기수량
            _db.UpdateAppendN(sb, "c_qty", _qty);             // 현재수량
            _db.UpdateAppendN(sb, "in_type", _iType);         // In_Type
            _db.UpdateAppendA(sb, "lotno", _lotno);        // LOT
            _db.UpdateAppendA(sb, "manufym", _manufym);        // 제조년월
            _db.UpdateAppendA(sb, "timelimit", _timelimit);        // 유통기한
            _db.UpdateAppendA(sb, "itemseq", _itemseq);        // 통합품목기준 품목일련번호
            _db.UpdateAppendA(sb, "cur_qty_created", 0);

            // Only a row with in_type 3 and this midx is updated; if none matches, the method
            // returns false.
            sb.AppendFormat(" WHERE in_type = 3 AND midx = '{0}'", _midx);

            sqlQuery += sb.ToString();

            if (_db.ExecuteNonQuery(sqlQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// stock_list DB Delete 처리
        /// </summary>
        /// 
        public static bool DBDelete(Database _db, string _PCode, string _OCode, string _SCode)
        {
            // Set query
            string sq = string.Empty;

            // Set sq
            sq = "DELETE FROM " + TABLE_NAME;
            sq += " WHERE";
            sq += " in_type = 0";
            sq += " AND pcode = '" + Esc(_PCode) + "'";
            sq += " AND ocode = '" + Esc(_OCode) + "'";
            sq += " AND scode = '" + Esc(_SCode) + "'";

            // Removes every in_type 0 row for the three codes whatever its UDI, and returns false
            // when nothing was deleted.
            if (_db.ExecuteNonQuerySilent(sq) <= 0)
            {
                return false;
            }

            return true;
        }

        public static bool DBDelete(Database _db, int _iType, string _sKey_m = "", string _sKey_d = "")
        {
            // Set query
            string sq = string.Empty;

            // Set sq
            sq = "DELETE FROM " + TABLE_NAME;
            sq += " WHERE";
            sq += " in_type = " + _iType;
            sq += " AND link_key_mast = '" + Esc(_sKey_m) + "'";

            // Only PRODUCTION narrows by the detail key; other types remove every row that has the
            // master key.
            if (_iType == (int)SP0022Register.InOut.PRODUCTION)
            {
                sq += " AND link_key_det = '" + Esc(_sKey_d) + "'";
            }

            if (_db.ExecuteNonQuerySilent(sq) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// stock_list DB Delete 처리
        /// </summary>
        /// 
        public static bool DBDelete(Database _db, int _Midx, bool _StockYn)
        {
            // Set query
            string sq = string.Empty;

            // With the stock flag the linked stock_check_udi row is found through link_key_mast
            // before the udi_stock row is deleted, since after the delete the join would find
            // nothing.
            if (_StockYn)
            {
                sq = "SELECT a.qty, a.udi_midx, b.link_key_mast FROM stock_check_udi AS a ";
                sq += "INNER JOIN udi_stock AS b ON a.midx = b.link_key_mast";
                sq += string.Format(" WHERE b.midx = {0}", _Midx);

                DataRow dr = _db.GetDataRow(sq);

                UdiStockCheckTable.DBDelete(_db, int.Parse(dr["link_key_mast"].ToString()));

                // The check row's qty is subtracted from c_qty of the row given by its udi_midx,
                // and the (double) unboxing requires qty to come back as a double.
                DBUpdateJego(_db, dr["udi_midx"].ToString(), (double)dr["qty"]);
            }

            // Set sq
            sq = "DELETE FROM " + TABLE_NAME;
            sq += " WHERE";
            sq += " midx = '" + _Midx + "'";

            if (_db.ExecuteNonQuerySilent(sq) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Subtracts _dQty from c_qty of one row without touching f_qty: c_qty 10 with _dQty 3
        /// becomes 7, and a negative _dQty adds instead.
        /// </summary>
        public static bool DBUpdateJego(Database _db, string _sMidx, double _dQty)
        {
            // Set query
            string sq = string.Empty;

            // Set sq
            sq = "UPDATE udi_stock AS a";
            sq += " SET";
            sq += " a.c_qty = a.c_qty - " + _dQty;
            sq += " WHERE";
            sq += " a.midx  = " + _sMidx;

            if (_db.ExecuteNonQuerySilent(sq) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the AGGREGATESHIP row by master key, empty detail key and UDI, returns false if
        /// none exists, and otherwise adds _qty to both quantities, so f_qty 10 and c_qty 7 with
        /// _qty 3 become 13 and 10.
        /// </summary>
        public static bool DBMoveUpdate(Database _db, int _iType, string _PCode, string _OCode, string _SCode, string _dealdate, string _udi, double _qty
                                            , string _sKey_m = "", string _sKey_d = "")
        {
            string sq = string.Empty;
            string iMidx = string.Empty;

            sq = "SELECT a.midx from udi_stock AS a";
            sq += " WHERE";
            sq += " a.in_type = " + _iType;
            sq += " AND a.link_key_mast = '" + Esc(_sKey_m) + "'";
            sq += " AND a.link_key_det = ''";
            sq += " AND a.udi = '" + Esc(_udi) + "'";

            iMidx = _db.ExecuteScalar(sq, true);

            if (iMidx == "")
            {
                return false;
            }

            sq = "UPDATE udi_stock AS a";
            sq += " SET";
            sq += " a.f_qty = a.f_qty + " + _qty;
            sq += " , a.c_qty = a.c_qty + " + _qty;
            sq += " WHERE";
            sq += " a.midx  = " + iMidx;

            if (_db.ExecuteNonQuery(sq) <= 0)
            {
                return false;
            }

            return true;
        }
    }
}
