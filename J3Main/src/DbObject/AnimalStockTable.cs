/*
 * Records and tracks livestock traceability entries in the animal_stock table, along with the
 * per-slip allocation rows in sale_d_animal and stock_move_animal that draw quantity from them.
 * Each animal_stock row keeps f_qty, the quantity first received, and c_qty, the quantity still
 * unallocated; inserts set both to the same value. Allocating to a sale or move line lowers c_qty
 * through DBUpdateJego, and deleting an allocation raises it again. The validity checks treat
 * f_qty != c_qty as "already partly shipped" and block edits. in_type tells the entry's origin (1
 * and 3 from slip lines, 2 from stock moves, 4 from returns), and link_key_mast/link_key_det point
 * back to the source slip.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using static J3Main.Modules.FillComboBoxUtil;
using MjLib;
using MjLib.DB;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace J3Main.DbObject
{
    /// <summary>
    /// Stateless helper; every method takes the Database to run on and builds SQL text that it
    /// executes immediately, so callers control any surrounding transaction.
    /// </summary>
    class AnimalStockTable
    {
        /// <summary>in_type of the rows a slip line enters (SaleDetTable: DBInsertMain(db, 1, row)).</summary>
        public enum Animal_Idx { SALE = 1 }

        #region 변수선언
        /// <summary>
        /// Table every animal_stock query and insert targets; DBUpdateJego and
        /// DBCheckSaleReturnFunctionYn spell the same name out in their SQL instead of using this
        /// field.
        /// </summary>
        private static string TABLE_NAME = "animal_stock";
        /// <summary>
        /// Key column read from caller rows. In animal_stock rows it is the entry's own id; in slip
        /// rows passed to DBInsert or InsertSaleProduct it is the slip's master key.
        /// </summary>
        private const string CODE_FIELD = "midx";
        #endregion

        /// <summary>
        /// Wraps a value in single quotes, doubling backslashes and single quotes so the text stays
        /// one literal, e.g. O'Neil becomes 'O''Neil'. A null value is treated as empty text.
        /// </summary>
        private static string ToSqlLiteral(string _sValue)
        {
            return "'" + (_sValue ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        #region 축산물이력 관련
        /// <summary>
        /// 새로운 DataRow 가져오기
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public static DataRow GetNewRow_Each(DataTable _dtTable)
        {
            // -1 means "append to the table", so the returned row is already part of
            // _dtTable.Rows.
            return GetNewRow(_dtTable, -1);
        }

        /// <summary>
        /// 새로운 DataRow 가져오기
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        private static DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            return GetNewRow_Base(_dtTable, _insertPos);
        }

        /// <summary>
        /// 새로운 DataRow 가져오기
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        private static DataRow GetNewRow_Base(DataTable _dtTable, int _insertPos)
        {
            // Builds a blank row so the grid never shows DBNull in numeric or text cells.
            DataRow rowReturn = _dtTable.NewRow();

            // Boolean and Double are grouped with the integer types and also get 0. Types missing
            // from this list, such as DateTime or Decimal, keep DBNull.
            Type[] intTypes = new Type[] { typeof(Int64), typeof(Int32), typeof(Int16), typeof(SByte), typeof(Boolean), typeof(Double), typeof(Byte) };
            Type stringType = typeof(String);

            foreach (DataColumn col in _dtTable.Columns)
            {
                if (intTypes.Contains(col.DataType))
                {
                    rowReturn[col.ColumnName] = 0;
                }
                else if (col.DataType == stringType)
                {
                    rowReturn[col.ColumnName] = string.Empty;
                }
            }

            // -1 marks the row as not yet saved. The table must have a midx column, or this
            // assignment throws.
            rowReturn[CODE_FIELD] = -1;


            // Any other position returns a detached row, leaving the caller to place it.
            if (_insertPos == -1)
            {
                _dtTable.Rows.Add(rowReturn);
            }
            return rowReturn;
        }

        /// <summary>
        /// 동물 이력 저장 (마스터)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool DBInsertMain(Database _db, int _iType, DataRow _nRow)
        {
            // Rows with no animal number are skipped and reported as success, so callers can send
            // every slip line through here without filtering first.
            bool missingYn = true;
            if (_nRow["animal_no"].ToString() != string.Empty)
            {
                missingYn = DBInsert(_db, _iType, _nRow);
            }
            return missingYn;
        }

        /// <summary>
        /// 동물 이력 저장
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool DBInsert(Database _db, int _iType, DataRow _nRow)
        {
            // Becomes true when the row lacks dealdate, in which case dealdate and ocode come from
            // buy_m instead of from the row.
            var missingYn = false;
            DataRow nRowProp = null;
            StringBuilder sb = new StringBuilder();
            string sSql = string.Empty;

            if (_nRow.Table.Columns.IndexOf("dealdate") == -1)
            {
                missingYn = true;
                // Looks up the buy master by the row's midx. If no buy_m row matches, nRowProp
                // stays null and the later reads from it throw.
                nRowProp = _db.GetDataRow("SELECT ocode, dealdate FROM buy_m WHERE midx = " + _nRow[CODE_FIELD].ToString());
            }

            // Column list and VALUES must stay in step: type 3 adds no link keys, type 1 adds
            // link_key_mast and link_key_det, and every other type adds only link_key_mast.
            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, ocode, pcode, scode";
            sSql += ", animal_no, f_qty, c_qty, in_type";
            if (_iType != 3)
            {
                sSql += " , link_key_mast";

                if (_iType == 1)
                    sSql += ", link_key_det";
            }
           
            sSql += " ) VALUES (";
            if (missingYn)
            {
                _db.InsertAppendA(sb, nRowProp["dealdate"]);
                _db.InsertAppendN(sb, nRowProp["ocode"]);
            }
            else
            {
                _db.InsertAppendA(sb, _nRow["dealdate"]);
                _db.InsertAppendN(sb, _nRow["ocode"]);
            }
            _db.InsertAppendN(sb, _nRow["pcode"]);
            _db.InsertAppendN(sb, _nRow["scode"]);
            _db.InsertAppendA(sb, _nRow["animal_no"]);
            // Type 3 rows carry their quantity in f_qty, and other rows carry it in qty. Either
            // way the same number fills f_qty and c_qty, so a new entry starts fully available.
            if (_iType == 3)
            {
                _db.InsertAppendN(sb, _nRow["f_qty"]);
                _db.InsertAppendN(sb, _nRow["f_qty"]);
            }
            else
            {
                _db.InsertAppendN(sb, _nRow["qty"]);
                _db.InsertAppendN(sb, _nRow["qty"]);
            }
            _db.InsertAppendN(sb, _iType);
            if (_iType != 3)
            {
                _db.InsertAppendA(sb, _nRow[CODE_FIELD]);
                if (_iType == 1)
                    _db.InsertAppendA(sb, _nRow["seq"]);
            }
            sb.Append(")");

            sSql += sb.ToString();

            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // Id of the animal_stock row just inserted, used below to link the caller's row.
            int iKey = _db.GetLastInsertID();
            if (_iType == 3)
            {
                // For type 3 the caller's row is the animal_stock row itself, so it takes the new
                // id and the stored quantities. AcceptChanges clears its modified state so the
                // grid does not treat it as pending.
                _nRow[CODE_FIELD] = iKey;
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }
            if (_iType == 1)
            {
                // For type 1 the new id and the animal number are written back onto the buy_d
                // detail line (midx, seq). The row's animal_midx is set only if that update
                // succeeds, but the method returns true in both cases.
                if (UpdateBuyorStockMoveSink(_db, _iType, iKey, int.Parse(_nRow[CODE_FIELD].ToString()), int.Parse(_nRow["seq"].ToString()), _nRow["animal_no"].ToString()))
                {
                    _nRow["animal_midx"] = iKey;
                    _nRow.AcceptChanges();
                }
            }
            return true;
        }

        /// <summary>
        /// Overload that combines a slip row with a separate animal row. dealdate, ocode, scode,
        /// the WMS codes and the link keys come from _nRow, while pcode, animal_no and qty come
        /// from _nRowR.
        /// </summary>
        public static bool DBInsert(Database _db, int _iType, DataRow _nRow, DataRow _nRowR)
        {
            StringBuilder sb = new StringBuilder();
            string sSql = string.Empty;

            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, pcode, ocode, scode";
            // rcode and rccode are added to the column list and to the values under the same
            // AddonWms flag, which keeps the two lists the same length.
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += ", rcode, rccode";
            }
            sSql += ", animal_no, f_qty, c_qty, in_type";
            sSql += ", link_key_mast";
            sSql += ", link_key_det";
            sSql += " ) VALUES (";
            _db.InsertAppendA(sb, _nRow["dealdate"]);
            _db.InsertAppendN(sb, _nRowR["pcode"]);
            _db.InsertAppendN(sb, _nRow["ocode"]);
            _db.InsertAppendN(sb, _nRow["scode"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.InsertAppendN(sb, _nRow["rcode"]);
                _db.InsertAppendN(sb, _nRow["rccode"]);
            }
            _db.InsertAppendA(sb, _nRowR["animal_no"]);
            _db.InsertAppendN(sb, _nRowR["qty"]);
            _db.InsertAppendN(sb, _nRowR["qty"]);
            _db.InsertAppendN(sb, _iType);
            _db.InsertAppendA(sb, _nRow[CODE_FIELD]);
            _db.InsertAppendA(sb, _nRow["seq"]);
            sb.Append(")");
            sSql += sb.ToString();
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 매입/재고이동 상세 테이블에 축산물이력 번호 관련 내역 업데이트
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_iKey"></param>
        /// <param name="_imidx"></param>
        /// <param name="_iseq"></param>
        /// <param name="_animal_no"></param>
        /// <param name="_bizMode"></param>
        /// <returns></returns>
        private static bool UpdateBuyorStockMoveSink(Database _db, int _iType, int _iKey, int _imidx, int _iseq = -1, string _animal_no = "", BizMode _bizMode = BizMode.BUY)
        {
            // Writes an animal_stock id back onto the source document so the document line can
            // find its traceability entry.
            string sSql = string.Empty;

            // Type 1 updates a buy_d or sale_d line keyed by midx and seq, depending on _bizMode,
            // and also stores the animal number. Type 2 updates only animal_midx on a stock_move
            // row keyed by nidx.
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
                sSql += " a.animal_no = " + ToSqlLiteral(_animal_no);
                sSql += ", a.animal_midx = " + _iKey.ToString();
                sSql += " WHERE";
                sSql += " a.midx = " + _imidx.ToString();
                sSql += " AND a.seq =  " + _iseq.ToString();
            }
            else if (_iType == 2)
            {
                sSql = "UPDATE stock_move  AS a SET";
                sSql += " a.animal_midx = " + _iKey.ToString();
                sSql += " WHERE";
                sSql += " a.nidx = " + _imidx.ToString();
            }
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the animal_stock row linked from a document line through its animal_midx, limited
        /// to entries of the given in_type. Returns false and leaves _nRow_R null when there is no
        /// link or no match.
        /// </summary>
        public static bool GetaniStockRow(Database _db, int _iType, DataRow _nRow, out DataRow _nRow_R)
        {
            string sSql = string.Empty;
            DataTable dtData = null;
            _nRow_R = null;

            // DBNull reads as empty text here, so a line that was never linked returns false
            // without running a query.
            if (_nRow["animal_midx"].ToString() == "")
            {
                return false;
            }

            sSql = "SELECT a.* FROM " + TABLE_NAME + " AS a";
            sSql += " WHERE";
            sSql += " a.in_type = " + _iType.ToString();
            sSql += " AND a.midx = " + _nRow["animal_midx"].ToString();

            dtData = _db.GetDataTable(sSql, true, false);

            if (dtData == null)
            {
                return false;
            }
            if (dtData.Rows.Count == 0)
            {
                return false;
            }

            _nRow_R = dtData.Rows[0];
            return true;
        }


        /// <summary>
        /// 축산물이력 번호 테이블 항목내용 업데이트
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRowNew"></param>
        /// <param name="_nRowOld"></param>
        /// <returns></returns>
        public static bool DBUpdateMain(Database _db, int _iType, DataRow _nRowNew, DataRow _nRowOld)
        {
            // An entry whose c_qty already differs from f_qty has been partly allocated. It is
            // left unchanged and success is reported, so the allocations are not cut off from
            // their source. Both columns must hold boxed doubles for these casts to work.
            if ((double)_nRowOld["f_qty"] != (double)_nRowOld["c_qty"])
            {
                return true;
            }

            StringBuilder sb = new StringBuilder();
            string sSql = string.Empty;
            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);
            _db.UpdateAppendA(sb, "dealdate", _nRowNew["dealdate"]);
            _db.UpdateAppendN(sb, "pcode", _nRowNew["pcode"]);
            _db.UpdateAppendN(sb, "ocode", _nRowNew["ocode"]);
            _db.UpdateAppendN(sb, "scode", _nRowNew["scode"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.UpdateAppendN(sb, "rcode", _nRowNew["rcode"]);
                _db.UpdateAppendN(sb, "rccode", _nRowNew["rccode"]);
            }
            _db.UpdateAppendA(sb, "animal_no", _nRowNew["animal_no"]);
            // The new qty resets both f_qty and c_qty. This only happens when nothing has been
            // allocated, which the check above guarantees, so no allocation is lost.
            _db.UpdateAppendN(sb, "f_qty", _nRowNew["qty"]);
            _db.UpdateAppendN(sb, "c_qty", _nRowNew["qty"]);
            _db.UpdateAppendN(sb, "in_type", _iType);
            sb.AppendFormat(" WHERE midx = '{0}'", _nRowOld[CODE_FIELD].ToString());
            sSql += sb.ToString();
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates a single column of an animal_stock row picked by _sField. Only animal_no and
        /// f_qty are handled.
        /// </summary>
        public static bool DBUpdateField(Database _db, int _iType, DataRow _nRow, string _sField)
        {
            StringBuilder sb = new StringBuilder();
            string sSql = string.Empty;
            sSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            switch (_sField)
            {
                case "animal_no":
                    _db.UpdateAppendA(sb, "animal_no", _nRow["animal_no"]);
                    break;
                case "f_qty":
                    _db.UpdateAppendN(sb, "f_qty", _nRow["f_qty"]);
                    // Changing the received quantity also resets the remaining quantity to match
                    // it, for example f_qty 12 gives c_qty 12.
                    _db.UpdateAppendN(sb, "c_qty", _nRow["f_qty"]);
                    break;
                default:
                    break;
            }
            sb.AppendFormat(" WHERE midx = '{0}'", _nRow[CODE_FIELD].ToString());
            sSql += sb.ToString();
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }

            // Mirrors the reset into the in-memory row and accepts it, so the row agrees with the
            // database.
            if(_sField == "f_qty")
            {
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// 축산물이력 삭제(마스터)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        public static bool DBDeleteMain(Database _db, int _iMidx)
        {
            // Removes one animal_stock entry by its own id. The silent executor is used, and
            // returns false when no row was deleted.
            string sSql = string.Empty;
            sSql = "DELETE FROM " + TABLE_NAME;
            sSql += " WHERE";
            sSql += " midx = " + _iMidx.ToString();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 매출/재고이동에 대한 수정, 삭제 유효성 체크
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sKey"></param>
        /// <param name="_bFunctionYn"></param>
        /// <returns></returns>
        public static bool DBCheckUpdateOrDeleteYn(Database _db, int _iType, out string _sMsg, string _sKey,  bool _bFunctionYn = false)
        {
            // Decides whether the sale or move linked to _sKey may still be edited or deleted. An
            // empty key or no matching entry means nothing is linked, and the answer is yes.
            string sSql = string.Empty;
            DataTable dtData = null;
            _sMsg = string.Empty;

            if (_sKey == "")
            {
                return true;
            }

            sSql = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";
            sSql += " WHERE";
            sSql += " a.in_type = " + _iType.ToString();

            // Move entries (type 2) are found through link_key_mast. Other types treat _sKey as
            // the entry's own midx.
            if (_iType == 2)
            {
                sSql += " AND a.link_key_mast = " + ToSqlLiteral(_sKey);
            }
            else
            {
                sSql += " AND a.midx = " + ToSqlLiteral(_sKey);
            }


            dtData = _db.GetDataTable(sSql, true, false);

            if (dtData == null)
            {
                return true;
            }
            if (dtData.Rows.Count == 0)
            {
                return true;
            }

            // With _bFunctionYn set, the mere existence of a linked entry blocks the edit, and no
            // message is given.
            if (!_bFunctionYn)
            {
                DataRow nRow = dtData.Rows[0];
                // Only the first matching row is checked. For example, f_qty 10 and c_qty 7 means
                // 3 units have already been allocated, so the edit is refused with a message.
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
        /// 매입/재고이동에 대한 수정, 삭제 유효성 체크
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_iMidx"></param>
        /// <param name="_iSeq"></param>
        /// <param name="_bFunctionYn"></param>
        /// <returns></returns>
        public static bool DBCheckUpdateOrDeleteYn(Database _db, int _iType, out string _sMsg, int _iMidx = -1, int _iSeq = -1, bool _bFunctionYn = false)
        {
            // Integer-key version of the check above. -1 is the default and means "no document",
            // which is always allowed.
            string sSql = string.Empty;
            DataTable dtData = null;
            _sMsg = string.Empty;

            if (_iMidx == -1)
            {
                return true;
            }

            sSql = "SELECT a.midx, a.f_qty, a.c_qty FROM " + TABLE_NAME + " AS a";
            sSql += " WHERE";
            sSql += " a.in_type = " + _iType.ToString();

            // Both branches match link_key_mast on _iMidx. Types other than 2 also require
            // link_key_det to equal _iSeq, which narrows the match to one detail line.
            if (_iType == 2)
            {
                sSql += " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
            }
            else
            {
                sSql += " AND a.link_key_mast = '" + _iMidx.ToString() + "'";
                sSql += " AND a.link_key_det = '" + _iSeq.ToString() + "'";
            }


            dtData = _db.GetDataTable(sSql, true, false);

            if (dtData == null)
            {
                return true;
            }
            if (dtData.Rows.Count == 0)
            {
                return true;
            }

            if (!_bFunctionYn)
            {
                // Unlike the string overload, this checks every matching entry, and any partly
                // allocated one blocks the edit.
                foreach (DataRow nRow in dtData.Rows)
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
        /// 매입/재고이동 축산물이력번호 일괄삭제
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_sKey"></param>
        /// <returns></returns>
        public static bool DBDeleteMidxKey(Database _db, int _iType, string _sKey)
        {
            // Deletes every animal_stock entry of one in_type tied to a document. An empty key
            // deletes nothing and returns true.
            string sSql = string.Empty;

            if (_sKey == "")
            {
                return true;
            }

            sSql = "DELETE FROM " + TABLE_NAME;
            sSql += " WHERE";
            sSql += " in_type = " + _iType.ToString();

            // Same key rule as the string validity check: type 2 matches link_key_mast, and other
            // types match midx.
            if (_iType == 2)
            {
                sSql += " AND link_key_mast = " + ToSqlLiteral(_sKey);
            }
            else
            {
                sSql += " AND midx = " + ToSqlLiteral(_sKey);
            }

            // Returns false when no row matched, so callers cannot tell "nothing to delete" apart
            // from a failure.
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the return entries (in_type 4) created for one sale detail line, identified by
        /// midx and seq.
        /// </summary>
        public static bool DBDeleteReturn(Database _db, string _sMidx, string _sSeq)
        {
            string sSql = string.Empty;
           
            sSql = "DELETE FROM " + TABLE_NAME;
            sSql += " WHERE";
            sSql += " in_type = 4";
            sSql += " AND link_key_mast = " + ToSqlLiteral(_sMidx);
            sSql += " AND link_key_det = " + ToSqlLiteral(_sSeq);

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// 매출에 대한 완제품 축산물이력번호 출고 유무 
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <returns></returns>
        public static bool DBCheckSaleFunctionYn(Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            // Returns false with a message while any sale_d_animal allocation exists for the given
            // sale line, and true when the count is zero or the sale key is empty.
            string sSql = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }

            sSql = "SELECT COUNT(*) AS cnt FROM sale_d_animal AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + ToSqlLiteral(_sMidx);
            sSql += " AND a.seq = " + ToSqlLiteral(_sSeq);

            // ExecuteScalar hands back the count as text, which is parsed before the comparison.
            if (double.Parse(_db.ExecuteScalar(sSql, false)) == 0)
            {
                return true;
            }

            _sMsg = "[축산물이력] 출고내역이 있습니다.";
            return false;
        }

        /// <summary>
        /// Removes traceability allocations from a sale line and returns their quantities to stock.
        /// When _saniSeq is given, only that one allocation is removed.
        /// </summary>
        public static bool DeleteSaleAnimal(Database _db, string _sMidx, string _sSeq, string _saniSeq = "")
        {
            string sSql = string.Empty;
            DataTable dtData = null;

            sSql = "SELECT a.animal_midx, a.qty FROM sale_d_animal AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + ToSqlLiteral(_sMidx);
            sSql += " AND a.seq = " + ToSqlLiteral(_sSeq);
            if (_saniSeq != "")
            {
                sSql += " AND a.animal_seq = " + ToSqlLiteral(_saniSeq);
            }
            sSql += " ORDER BY a.animal_no DESC, a.animal_seq DESC";
            dtData = _db.GetDataTable(sSql, true, false);

            // Returns false when nothing matches, so the delete below runs only after the
            // quantities have been restored.
            if (dtData == null)
                return false;
            if (dtData.Rows.Count == 0)
                return false;

            foreach (DataRow nRow in dtData.Rows)
            {
                // Manual allocations from InsertSaleOrMoveManual have no animal_midx and are not
                // tied to any stock entry, so they are deleted without changing stock.
                if (nRow["animal_midx"].ToString() != "")
                {
                    // The quantity is passed as a negative number, so DBUpdateJego adds it back:
                    // c_qty 5 with qty 3 becomes 5 - (-3) = 8. The qty column must hold a boxed
                    // double for this cast.
                    DBUpdateJego(_db, nRow["animal_midx"].ToString(), -1 * (double)nRow["qty"]);
                }
            }

            sSql = "DELETE FROM sale_d_animal";
            sSql += " WHERE";
            sSql += " midx = " + ToSqlLiteral(_sMidx);
            sSql += " AND seq = " + ToSqlLiteral(_sSeq);
            if (_saniSeq != "")
            {
                sSql += " AND animal_seq = " + ToSqlLiteral(_saniSeq);
            }
            // Any count of zero or more counts as success.
            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lowers the remaining quantity of one animal_stock entry by _dQty. A positive value
        /// allocates stock and a negative value returns it. The method does not check that c_qty
        /// stays within 0..f_qty.
        /// </summary>
        public static bool DBUpdateJego(Database _db, string _sMidx, double _dQty)
        {
            string sSql = string.Empty;

            sSql = "UPDATE animal_stock AS a";
            sSql += " SET";
            sSql += " a.c_qty = a.c_qty - " + _dQty.ToString();
            sSql += " WHERE";
            sSql += " a.midx  = " + ToSqlLiteral(_sMidx);
            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Records that _dQty of the animal entry _nRow_ani is allocated to a sale detail line
        /// (midx, seq of _nRow). c_qty is not changed here. DeleteSaleAnimal later restores it
        /// using the qty and animal_midx stored in this row.
        /// </summary>
        public static bool InsertSaleProduct(Database _db, DataRow _nRow, DataRow _nRow_ani, double _dQty)
        {
            string sSql = string.Empty;
            int iAniSeq = 0;
            // animal_seq is numbered separately within each sale line, so two allocations on the
            // same line get distinct sequence numbers.
            iAniSeq = _db.GetNextSeq("sale_d_animal", "animal_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString());

            StringBuilder sb = new StringBuilder(); ;

            sSql = "INSERT INTO sale_d_animal (midx, seq, pcode, animal_seq, animal_no, qty, animal_midx";
            sSql += " , data_created";
            sSql += " ) VALUES( ";
            _db.InsertAppendN(sb, _nRow[CODE_FIELD].ToString());
            _db.InsertAppendN(sb, _nRow["seq"].ToString());
            _db.InsertAppendN(sb, _nRow["pcode"].ToString());
            _db.InsertAppendN(sb, iAniSeq);
            _db.InsertAppendA(sb, _nRow_ani["animal_no"]);
            _db.InsertAppendN(sb, _dQty);
            // The animal entry's own midx goes into animal_midx, which is the link
            // DeleteSaleAnimal follows to restore c_qty.
            _db.InsertAppendN(sb, _nRow_ani[CODE_FIELD].ToString());
            _db.InsertAppendN(sb, "NOW()");
            sb.Append(")");
            sSql += sb.ToString();
            sb.Clear();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same insert as the overload above, with the sale line's midx, seq and product code
        /// passed in directly instead of read from a row.
        /// </summary>
        public static bool InsertSaleProduct(Database _db, int _midx, int _seq, int _iPcode, DataRow _nRow_ani, double _dQty)
        {
            string sSql = string.Empty;
            int iAniSeq = 0;
            iAniSeq = _db.GetNextSeq("sale_d_animal", "animal_seq", " midx = " + _midx.ToString() + " AND seq = " + _seq.ToString());

            StringBuilder sb = new StringBuilder(); ;

            sSql = "INSERT INTO sale_d_animal (midx, seq, pcode, animal_seq, animal_no, qty, animal_midx";
            sSql += " , data_created";
            sSql += " ) VALUES( ";
            _db.InsertAppendN(sb, _midx.ToString());
            _db.InsertAppendN(sb, _seq.ToString());
            _db.InsertAppendN(sb, _iPcode.ToString());
            _db.InsertAppendN(sb, iAniSeq);
            _db.InsertAppendA(sb, _nRow_ani["animal_no"]);
            _db.InsertAppendN(sb, _dQty);
            _db.InsertAppendN(sb, _nRow_ani[CODE_FIELD].ToString());
            _db.InsertAppendN(sb, "NOW()");
            sb.Append(")");
            sSql += sb.ToString();
            sb.Clear();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }
            return true;
        }
      

        /// <summary>
        /// Undoes every traceability allocation on a stock move row, keyed by its nidx. For each
        /// allocation it returns the quantity to the source entry and removes the destination
        /// entries created by DBInsertMove.
        /// </summary>
        public static void DeleteMoveAnimal(Database _db, DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtData = null;

            sSql = "SELECT a.midx, a.animal_midx, a.qty FROM stock_move_animal AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + _nRow["nidx"].ToString();
            sSql += " ORDER BY a.animal_no DESC, a.animal_seq DESC";
            dtData = _db.GetDataTable(sSql, true, false);

            if (dtData == null)
                return;
            if (dtData.Rows.Count == 0)
                return;

            foreach (DataRow nRow in dtData.Rows)
            {

                // There is no empty check on animal_midx here, unlike the single-allocation
                // overload.
                DBUpdateJego(_db, nRow["animal_midx"].ToString(), -1 * (double)nRow["qty"]);
                // Deletes all in_type 2 entries linked to this move. After the first pass of the
                // loop the later calls match nothing.
                DBDeleteMidxKey(_db, 2, _nRow["nidx"].ToString());
            }

            sSql = "DELETE FROM stock_move_animal";
            sSql += " WHERE";
            sSql += " midx = " + _nRow["nidx"].ToString();
            // The outcome of this final delete is not reported to the caller.
            _db.ExecuteNonQuerySilent(sSql);
        }
        /// <summary>
        /// Undoes one allocation (midx, animal_seq) of a stock move and removes only the matching
        /// destination entry.
        /// </summary>
        public static bool DeleteMoveAnimal(Database _db, string _sMidx, string _saniSeq)
        {
            string sSql = string.Empty;
            DataTable dtData = null;

            sSql = "SELECT a.midx, a.animal_midx, a.qty, a.animal_no FROM stock_move_animal AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + ToSqlLiteral(_sMidx);
            sSql += " AND a.animal_seq = " + ToSqlLiteral(_saniSeq);
            sSql += " ORDER BY a.animal_no DESC, a.animal_seq DESC";

            
            dtData = _db.GetDataTable(sSql, true, false);

            if (dtData == null)
                return false;
            if (dtData.Rows.Count == 0)
                return false;

            foreach (DataRow nRow in dtData.Rows)
            {
                if (nRow["animal_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, nRow["animal_midx"].ToString(), -1 * (double)nRow["qty"]);
                    // Finds the destination entry by move key, animal number and quantity, because
                    // DBInsertMove stores the allocation's quantity as f_qty. LIMIT 1 removes just
                    // one entry when several are identical. The values are bound as parameters.
                    _db.ExecuteNonQuery("DELETE FROM " + TABLE_NAME + " WHERE in_type = 2 AND link_key_mast = @midx AND animal_no = @animal_no AND f_qty = @qty LIMIT 1",
                        new System.Data.Common.DbParameter[] { _db.CreateDbParameter("@midx", _sMidx), _db.CreateDbParameter("@animal_no", nRow["animal_no"]), _db.CreateDbParameter("@qty", nRow["qty"]) });
                }
            }

            sSql = "DELETE FROM stock_move_animal";
            sSql += " WHERE";
            sSql += " midx = " + ToSqlLiteral(_sMidx);
            sSql += " AND animal_seq = " + ToSqlLiteral(_saniSeq);
            if (_db.ExecuteNonQuerySilent(sSql) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allocates _dQty of an animal entry to a stock move in two steps: it records the
        /// allocation, then creates the matching in_type 2 entry at the destination.
        /// </summary>
        public static bool InsertMoveProduct(Database _db, DataRow _nRow, DataRow _nRow_ani, double _dQty)
        {
            string sSql = string.Empty;
            int iAniSeq = 0;
            // Within a move, animal_seq is numbered by nidx alone, because move allocations have
            // no line seq.
            iAniSeq = _db.GetNextSeq("stock_move_animal", "animal_seq", " midx = " + _nRow["nidx"].ToString());

            StringBuilder sb = new StringBuilder(); ;

            sSql = "INSERT INTO stock_move_animal (midx, pcode, animal_seq, animal_no, qty, animal_midx";
            sSql += " , data_created";
            sSql += " ) VALUES( ";
            _db.InsertAppendN(sb, _nRow["nidx"].ToString());
            _db.InsertAppendN(sb, _nRow["pcode"].ToString());
            _db.InsertAppendN(sb, iAniSeq);
            _db.InsertAppendA(sb, _nRow_ani["animal_no"]);
            _db.InsertAppendN(sb, _dQty);
            _db.InsertAppendN(sb, _nRow_ani[CODE_FIELD].ToString());
            _db.InsertAppendN(sb, "NOW()");
            sb.Append(")");
            sSql += sb.ToString();
            sb.Clear();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            // If the destination entry cannot be created, the allocation just inserted is deleted
            // again so the two tables do not drift apart. That cleanup's own result is not
            // checked.
            if (!DBInsertMove(_db, _nRow, _nRow_ani, _dQty))
            {
                sSql = "DELETE FROM stock_move_animal where midx = " + _nRow["nidx"].ToString() + " AND animal_seq = " + iAniSeq.ToString();
                _db.ExecuteNonQuerySilent(sSql);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the receiving side of a move: an in_type 2 entry at the move's inbound location
        /// (the _i columns), starting fully available, with link_key_mast set to the move's nidx
        /// and no link_key_det.
        /// </summary>
        public static bool DBInsertMove(Database _db, DataRow _nRow, DataRow _nRow_ani, double _dQty)
        {
            StringBuilder sb = new StringBuilder();
            string sSql = string.Empty;

            sSql = "INSERT INTO " + TABLE_NAME + " (dealdate, pcode, ocode, scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += ", rcode, rccode";
            }
            sSql += ", animal_no, f_qty, c_qty, in_type, link_key_mast";
            sSql += " ) VALUES (";
            _db.InsertAppendA(sb, _nRow["dealdate"]);
            _db.InsertAppendN(sb, _nRow["pcode"]);
            _db.InsertAppendN(sb, _nRow["ocode_i"]);
            _db.InsertAppendN(sb, _nRow["scode_i"]);
            if (GVar.ConfigDB.AddonWms)
            {
                _db.InsertAppendN(sb, _nRow["rcode_i"]);
                _db.InsertAppendN(sb, _nRow["rccode_i"]);
            }
            _db.InsertAppendA(sb, _nRow_ani["animal_no"]);
            _db.InsertAppendN(sb, _dQty);
            _db.InsertAppendN(sb, _dQty);
            _db.InsertAppendN(sb, 2);
            _db.InsertAppendA(sb, _nRow["nidx"]);
            sb.Append(")");
            sSql += sb.ToString();
            if (_db.ExecuteNonQuery(sSql) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 반품에 대한 수정, 삭제 유효성 체크
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <returns></returns>
        public static bool DBCheckSaleReturnFunctionYn(Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            // Returns false with a message while return entries (in_type 4) exist for the given
            // sale line, and true when there are none or the sale key is empty.
            string sSql = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }


            sSql = "SELECT COUNT(*) FROM animal_stock AS a";
            sSql += " WHERE";
          
            sSql += " a.in_type = 4";
            sSql += " AND a.link_key_mast = " + ToSqlLiteral(_sMidx);
            sSql += " AND a.link_key_det = " + ToSqlLiteral(_sSeq);
           
            if (double.Parse(_db.ExecuteScalar(sSql, false)) == 0)
            {
                return true;
            }

            _sMsg = "[축산물이력] 입고내역이 있습니다.";
            return false;
        }

        /// <summary>
        /// 축산물이력 수기 처리(재고이동/매출)
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_iType"></param>
        /// <returns></returns>
        public static bool InsertSaleOrMoveManual(Database _db, DataRow _nRow, int _iType)
        {
            // Records an animal number typed in by hand against a sale line (_iType 1) or a stock
            // move (any other value). The row is not linked to an animal_stock entry, so stock
            // quantities are not touched.
            string sSql = string.Empty;
            int iAniSeq = 0;

            // Sale allocations are numbered within midx and seq, and move allocations within midx
            // alone. For moves this reads midx from the row, while InsertMoveProduct reads nidx.
            if (_iType == 1)
            {
                iAniSeq = _db.GetNextSeq("sale_d_animal", "animal_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString());
            }
            else
            {
                iAniSeq = _db.GetNextSeq("stock_move_animal", "animal_seq", " midx = " + _nRow[CODE_FIELD].ToString());
            }

            StringBuilder sb = new StringBuilder(); ;

            if (_iType == 1)
            {
                sSql = "INSERT INTO sale_d_animal (midx, seq, pcode, animal_seq, animal_no, qty";
                sSql += " , data_created";
                sSql += " ) VALUES( ";
                _db.InsertAppendN(sb, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(sb, _nRow["seq"].ToString());
                _db.InsertAppendN(sb, _nRow["pcode"].ToString());
                _db.InsertAppendN(sb, iAniSeq);
                _db.InsertAppendA(sb, _nRow["animal_no"]);
                _db.InsertAppendN(sb, _nRow["qty"]);
                _db.InsertAppendN(sb, "NOW()");
            }
            else
            {
                sSql = "INSERT INTO stock_move_animal (midx, pcode, animal_seq, animal_no, qty";
                sSql += " , data_created";
                sSql += " ) VALUES( ";
                _db.InsertAppendN(sb, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(sb, _nRow["pcode"].ToString());
                _db.InsertAppendN(sb, iAniSeq);
                _db.InsertAppendA(sb, _nRow["animal_no"]);
                _db.InsertAppendN(sb, _nRow["qty"]);
                _db.InsertAppendN(sb, "NOW()");
            }

            sb.Append(")");
            sSql += sb.ToString();
            sb.Clear();

            if (_db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            // The assigned sequence is written back and accepted, so the grid row can later be
            // matched to this allocation.
            _nRow["animal_seq"] = iAniSeq;
            _nRow.AcceptChanges();

            return true;
        }



        /// <summary>
        /// 축산물이력 제품별 지정 이력번호
        /// </summary>
        /// <param name="_iPcode"></param>
        /// <returns></returns>
        public static FillComboBoxData GetFillComboBoxData(int _iPcode, string _sOrder = "")
        {
            // Only fills in the query for the product's component list, with each child shown as
            // "[code1] name" and sorted by child_seq. Nothing is executed here.
            FillComboBoxData nData = new FillComboBoxData();
            nData.ValueField = "code";
            nData.DisplayField = "name";

            string sSql = "SELECT";
            sSql += " p.code, CONCAT('[', p.code1, '] ', p.name) as name";
            sSql += " FROM product_set AS a";
            sSql += " INNER JOIN  product_m AS p ON a.child_pcode = p.code";
            sSql += " WHERE";
            sSql += " a.parent_pcode = " + _iPcode.ToString();
            sSql += " ORDER BY a.child_seq";

            nData.FullSql = sSql;

            return nData;
        }
        #endregion
    }
}
