/*
 * Reads and writes mj_lot_stock, the table of lots, and the link tables sale_d_mj_lot,
 * makelist_d_mj_lot and stock_move_mj_lot. It does this by building SQL text and running it
 * through the Database passed in. A lot row has f_qty, the quantity it was created with, and
 * c_qty, which DBUpdateJego lowers by a positive amount; f_qty != c_qty marks a lot that has been
 * partly shipped, and such a lot is not edited or deleted. Receiving inserts a lot and writes its
 * key back into the source row's mj_lot_midx, while outgoing lines insert link rows that point at
 * a lot's midx. Cancelling reads those links, gives each qty back through DBUpdateJego, then
 * deletes the links.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;

using MjLib;

using MjLib.DB;
using BizMode = ValdeTra.TableBase.BizMode;

namespace ValdeTra
{
  /// <summary>
  /// A class with only static members and no state of its own. Every method works on the Database
  /// and rows handed to it.
  /// </summary>
  internal class MjLotStockTable
  {
        #region __ 유효일자 DB 조정 [PL-6960-25255.xls] __

        /// <summary>
        /// The column name is used in several roles. On mj_lot_stock it is the lot's own key. On
        /// source rows such as buy_d or makelist_m it holds the master key that becomes
        /// link_key_mast.
        /// </summary>
        private const string CODE_FIELD = "midx";

    #endregion

        #region __ NewRow, NewSub __

        /// <summary>
        /// 2014.01.21, 유효일자가 포함된 lot_stock '1 Row가 추가'되는 기능,  (배열에 float 추가 됨)
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <returns></returns>
        public static DataRow GetNewRow_Each(DataTable _dtTable)
        {           
            // Passes -1 as the position. -1 is the only value that makes GetNewRow_Base add the
            // row, so the returned row is already in _dtTable.Rows.
            return GetNewRow(_dtTable, -1);
        }

        /// <summary>
        /// 2014.01.21, 유효일자가 포함된다.  (배열에 float 추가 됨)
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_insertPos"></param>
        /// <returns></returns>
        private static DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {        
            // Forwards unchanged. With any position other than -1 the returned row stays detached
            // from the table.
            return GetNewRow_Base(_dtTable, _insertPos);
        }        

        /// <summary>
        /// 2014.01.21, 유효일자가 포함되는  NEW ROW, (배열에 float 추가 됨)
        /// </summary>
        /// <param name="_dtTable"></param>
        /// <param name="_insertPos"></param>
        /// <returns></returns>
        private static DataRow GetNewRow_Base(DataTable _dtTable, int _insertPos)
        {            
            // NewRow applies column defaults but does not add the row to the table.
            DataRow nRow = _dtTable.NewRow();


            // Columns of these types get 0. Single, Decimal, DateTime and any other unlisted type
            // keep what NewRow gave them, usually DBNull.
            Type[] numTypes = { typeof(Int64), typeof(Int32), typeof(Int16), typeof(sbyte), typeof(bool), typeof(Double), typeof(byte) };
            Type strType = typeof(String);

            foreach (DataColumn dc in _dtTable.Columns)
            {
                if (numTypes.Contains(dc.DataType))
                {
                    nRow[dc.ColumnName] = 0;
                }
                else if (dc.DataType == strType)
                {
                    nRow[dc.ColumnName] = string.Empty;
                }
            }

            // -1 marks a lot that has not been saved yet. For in_type 3, DBInsert replaces it with
            // the key the database assigns. This line throws if the table has no midx column.
            nRow[CODE_FIELD] = -1;

            if (_insertPos == -1)
            {
                _dtTable.Rows.Add(nRow);
            }         

            return nRow;
        }

       

        #endregion

        #region __ 외부 호출 KEY, lot_stock __

        /// <summary>
        /// 함수 목적은 '메인'그리드row에서 수정이 이루어지는 곳에 원래는 DBInsert가 있지만, 
        /// 나중에 입력한 로트번호를 묶음할 키값으로 바로 입력후 키값을 회수해서 REACCEPT해서 UPDATE를 하는 용도로 하고 있다.
        /// PK_NO 는 저장후 구해지는 자동생성값이다.
        /// nRow는 Buy,   [Stock -> _mode=2 만 해당],   Make에서만 쓰는 것으로 예상,,,
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool DBInsertMain(Database _db, int _iType, DataRow _nRow)
        {
            bool bR = true;

            // DBNull and an empty lot code both give an empty string here. Such rows are skipped,
            // and the method reports success without touching the database.
            if (_nRow["lot_code"].ToString() != string.Empty)
            {
                bR = DBInsert(_db, _iType, _nRow);
            }

            return bR;
        }


        /// <summary>
        /// 2014.01.25, DBInsertMain을 대체한다. 테이블 레이아웃변경에 대비,  
        /// 마스터와, 디테일이 혼재한다면 _iType 으로 구분하도록 한다.
        /// 외부에서 DATAROW를 구해서 인수로 넣어야 한다.(파일하나에 여러테이블을 처리하므로 _nRow는 테이블명 건전성 보장 하지 않음)
        ///      1(BUY _nRow:buy_d,     _nRow_Mast:buy_m,       _iType==3 _nRow_Mast는 null)
        ///      2(STOCK - MOVE INSERT _nRow:stock_move,  _nRow_Mast:null)
        ///      5(MAKE _nRow:makelist_d,  _nRow_Mast:makelist_m)
        /// 삽입후 buy_d, stock_move, makelist_d 의 MJ_LOT_MIDX 를 대체해준다.
        /// 
        /// _iType==3 이면, _nRow는 buy_m, 에서 matchflag=2 임
        ///     -- 로트제품이 '해당없음 설정시',     lot_stock 에 넣고, buy_m의 MJ_LOT_MIDX를 {LOT_STOCK의 마지막 KEY} SET 하고 ACCEPT
        ///     -- 로트제품이 '해당없음 설정시' 이외 경우에는 상위에서 알아서 처리됨.
        /// 
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        public static bool DBInsert(Database _db, int _iType, DataRow _nRow)
        {
            bool bMoveNot = false;
            DataRow nRow_Mast = null;            
            StringBuilder addStr = new StringBuilder();

            string sQuery = string.Empty;
            int iLastIndex = -1;

            //* 로트 행이 없는 상황(구매반품처리중)에서, 저장을 위해 로트번호행추가를 사용자가 선택하면, 여기에 들어올수 있다.
            if (_nRow.Table.Columns.IndexOf("dealdate") == -1)
            {
                // Reached when _nRow's table has no dealdate column. dealdate and ocode then come
                // from the master row, which is read by _nRow's midx.
                bMoveNot = true;

                string sMasterTable = "buy_m";
                // Only in_type 5 reads makelist_m. Every other type, including 3, reads buy_m.
                switch (_iType)
                {
                    case 1:
                        sMasterTable = "buy_m";
                        break;
                    case 5:
                        sMasterTable = "makelist_m";
                        break;
                }

                //* mast_idx은 넘어온다. (단, 구매반품의 경우에, 반품 체크를 안하면 envir.envRow 에 설정된 midx가 넘어오는 점에 대비)
                nRow_Mast = _db.GetDataRow(string.Format("SELECT ocode, dealdate FROM {0} WHERE midx = {1}", sMasterTable, _nRow[CODE_FIELD].ToString()));
            }

            // The column list and the values appended below must keep the same order and count,
            // and each optional column here has a matching optional value further down. Example:
            // in_type 1 without WMS gives ten columns, from dealdate to link_key_det, and ten
            // values.
            sQuery = "INSERT INTO " + MjLotStockTable.TABLE_NAME + " (dealdate, ocode, pcode, scode";
            // Program.G_AddonWms adds rcode and rccode. The same flag is tested again when the
            // values are appended, which keeps both lists in step.
            if (Program.G_AddonWms)
            {
                sQuery += ", rcode, rccode";
            }
            sQuery += ", lot_code, f_qty, c_qty, in_type";
            // in_type 3 writes no link keys. in_type 1 writes link_key_mast and link_key_det.
            // Every other type writes link_key_mast only.
            if (_iType != 3)
            {
                sQuery += " , link_key_mast";
                if (_iType == 1)
                {
                    sQuery += ", link_key_det";
                }   
            }

            
            sQuery += " ) VALUES (";

            if (bMoveNot)
            {
                _db.InsertAppendA(addStr, nRow_Mast["dealdate"]);
                _db.InsertAppendN(addStr, nRow_Mast["ocode"]); 
            }
            else
            {
                _db.InsertAppendA(addStr, _nRow["dealdate"]);
                _db.InsertAppendN(addStr, _nRow["ocode"]);                    
            }            
            
            _db.InsertAppendN(addStr, _nRow["pcode"]);
            _db.InsertAppendN(addStr, _nRow["scode"]);            
            if (Program.G_AddonWms)
            {
                _db.InsertAppendN(addStr, _nRow["rcode"]);
                _db.InsertAppendN(addStr, _nRow["rccode"]);
            }
            _db.InsertAppendA(addStr, _nRow["lot_code"]);
            // in_type 3 rows carry their quantity in f_qty; other sources carry it in qty. Either
            // way f_qty and c_qty start equal, which is how this class recognises a lot with
            // nothing shipped.
            if (_iType == 3)
            {
                _db.InsertAppendN(addStr, _nRow["f_qty"]);
                _db.InsertAppendN(addStr, _nRow["f_qty"]);
            }
            else
            {
                _db.InsertAppendN(addStr, _nRow["qty"]);
                _db.InsertAppendN(addStr, _nRow["qty"]);
            }           
            // The caller's _iType is stored as given. Later lookups and deletes filter on in_type,
            // so this value decides which of them can find the lot.
            _db.InsertAppendN(addStr, _iType);
            if (_iType != 3)
            {
                // link_key_mast takes the source row's midx, and for in_type 1 link_key_det takes
                // its seq. DBCheckUpdateOrDeleteYn(int) and DBDeleteReturn match lots by these
                // columns.
                _db.InsertAppendA(addStr, _nRow[CODE_FIELD]);
                if (_iType == 1)
                {
                    _db.InsertAppendA(addStr, _nRow["seq"]);
                }
            }

            addStr.Append(")");

            sQuery += addStr.ToString();
            // If no row is inserted, false is returned and _nRow is left unchanged.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            // This is the key of the lot just inserted. It is written into the source row or the
            // linked detail row below.
            iLastIndex = GVar.Db.GetLastInsertID();

            //1. 재고에도 넣고
            if (_iType == 3)
            {
                // For in_type 3 the buy_m row itself takes the new lot key in its midx column, and
                // c_qty is copied from f_qty. AcceptChanges then leaves the row in the Unchanged
                // state.
                _nRow[CODE_FIELD] = iLastIndex;
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }

            //2. 구매쪽 buy_d update
            if (_iType == 1)
            {
                // Links the buy_d line, matched by midx and seq, to the new lot. The local
                // mj_lot_midx is set only if that update changed a row, but true is returned
                // either way because the lot itself was inserted. int.Parse throws if midx or seq
                // is not numeric text.
                if (UpdateBuyorStockMoveSink(_db, _iType, iLastIndex, int.Parse(_nRow[CODE_FIELD].ToString()), int.Parse(_nRow["seq"].ToString()), BizMode.BUY))
                {
                    _nRow["mj_lot_midx"] = iLastIndex;
                    _nRow.AcceptChanges();
                }
            }

            //3. make list update
            else if (_iType == 5)
            {
                // Make links through makelist_m by midx alone. -1 is passed for seq, which that
                // branch of UpdateBuyorStockMoveSink does not read.
                if (UpdateBuyorStockMoveSink(_db, _iType, iLastIndex, int.Parse(_nRow[CODE_FIELD].ToString()), -1, BizMode.BUY))
                {
                    _nRow["mj_lot_midx"] = iLastIndex;
                    _nRow.AcceptChanges();
                }
            }

            return true;
        }

        /// <summary>
        /// 반품 전용 DBINSERT
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <param name="_nRowR"></param>
        /// <returns></returns>
        public static bool DBInsert(Database _db, int _iType, DataRow _nRow, DataRow _nRowR)
        {
            StringBuilder addStr = new StringBuilder();
            string sQuery = string.Empty;

            // Used for returns. pcode, lot_code and qty come from the lot row _nRowR. dealdate,
            // ocode, scode, the WMS codes and both link keys come from _nRow. The column list puts
            // pcode before ocode, and the values follow that order.
            sQuery = "INSERT INTO " + MjLotStockTable.TABLE_NAME + " (dealdate, pcode, ocode, scode";

            if (Program.G_AddonWms)
            {
                sQuery += ", rcode, rccode";
            }

            sQuery += ", lot_code, f_qty, c_qty, in_type";
            sQuery += ", link_key_mast";
            
            sQuery += ", link_key_det";

            sQuery += " ) VALUES (";            
            _db.InsertAppendA(addStr, _nRow["dealdate"]);           
            _db.InsertAppendN(addStr, _nRowR["pcode"]);            
            _db.InsertAppendN(addStr, _nRow["ocode"]);
            _db.InsertAppendN(addStr, _nRow["scode"]);
            if (Program.G_AddonWms)
            {
                _db.InsertAppendN(addStr, _nRow["rcode"]);
                _db.InsertAppendN(addStr, _nRow["rccode"]);
            }
            _db.InsertAppendA(addStr, _nRowR["lot_code"]);
            // Both quantities start at the returned qty, so the new lot counts as untouched.
            _db.InsertAppendN(addStr, _nRowR["qty"]);
            _db.InsertAppendN(addStr, _nRowR["qty"]);
            // _iType is stored unchanged. DBDeleteReturn and DBCheckSaleReturnFunctionYn look only
            // for in_type 4.
            _db.InsertAppendN(addStr, _iType);
            _db.InsertAppendA(addStr, _nRow[CODE_FIELD]);
            _db.InsertAppendA(addStr, _nRow["seq"]);
            
            addStr.Append(")");
            sQuery += addStr.ToString();
            // Unlike the other DBInsert overload, no key is read back and no source row is
            // changed.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {                
                return false;
            }

            return true;
        }

        /// <summary>
        /// buy_d(sale_d), stock_move 또는 makelist_m의 mj_lot_midx를 갱신한다.
        /// _iType : 1 BUY / 2 stock_move / 5 make
        /// _bizMode: 구매면 buy_d, 그 외에는 sale_d를 갱신한다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_iKey"></param>
        /// <param name="_imidx"></param>
        /// <param name="_iseq"></param>
        /// <param name="_bizMode"></param>
        private static bool UpdateBuyorStockMoveSink(Database _db, int _iType, int _iKey, int _imidx, int _iseq = -1, BizMode _bizMode = BizMode.BUY)
        {
            string sQuery = string.Empty;

            //  BUY = "1",
            if (_iType == 1)
            {
                // For in_type 1, BizMode.BUY picks buy_d and any other mode picks sale_d. Both
                // calls in this class pass BizMode.BUY.
                if (_bizMode == BizMode.BUY)
                {
                     sQuery = "UPDATE buy_d AS a SET";
                }
                else
                {
                    sQuery = "UPDATE sale_d AS a SET";
                }
                // Example: _iKey 120, _imidx 7 and _iseq 2 give "UPDATE buy_d AS a SET
                // a.mj_lot_midx = 120 WHERE a.midx = 7 AND a.seq =  2".
                sQuery = sQuery + " a.mj_lot_midx = " + _iKey;
                sQuery += " WHERE";
                sQuery = sQuery + " a.midx = " + _imidx;
                sQuery = sQuery + " AND a.seq =  " + _iseq;
            }
            //     MOVE = "2",
            else if (_iType == 2)
            {
                // stock_move rows are matched on nidx, not midx, and _iseq takes no part.
                sQuery = "UPDATE stock_move  AS a SET";
                sQuery = sQuery + " a.mj_lot_midx = " + _iKey;
                sQuery += " WHERE";
                sQuery = sQuery + " a.nidx = " + _imidx;
            }
            //MAKE = "5"
            else if (_iType == 5)
            {
                sQuery = "UPDATE makelist_m AS a SET";
                sQuery = sQuery + " a.mj_lot_midx = " + _iKey;
                sQuery += " WHERE";
                sQuery = sQuery + " a.midx = " + _imidx;
            }

            // false when no row matched. In that case DBInsert leaves the caller's mj_lot_midx as
            // it was.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;                
            }

            return true;
        }

        #endregion

        #region __ STOCK_MOVE - LOT_STOCK 관계에서 필요한 LOT 검색 __

        /// <summary>
        /// 2014.01.15, move 2 lot_stock, LOT근원 테이블의 한행을 구한다. _iTYpe == 1:buy_d lot_stock 키로 검색, 2 : stock_move lot_stock 키로 검색
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <param name="_nRow_R"></param>
        /// <returns></returns>
        public static bool GetExpStockRow(Database _db, int _iType, DataRow _nRow, out DataRow _nRow_R)
        {
            string sQuery = string.Empty;
            DataTable dt = null;
            _nRow_R = null;

            // An empty or DBNull mj_lot_midx means the row has no lot yet. _nRow_R stays null, and
            // false is returned before any query runs.
            if (_nRow["mj_lot_midx"].ToString() == "")
            {
                return false;
            }

            sQuery = "SELECT a.* FROM " + MjLotStockTable.TABLE_NAME + " AS a";
            sQuery += " WHERE";
            // Both in_type and midx must match, so a lot key stored under another in_type is not
            // found.
            sQuery = sQuery + " a.in_type = " + _iType;
            sQuery = sQuery + " AND a.midx = " + _nRow["mj_lot_midx"].ToString();
            dt = _db.GetDataTable(sQuery, true, true);
            // A null table and an empty result both give false. When rows come back, only the
            // first is handed out.
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            _nRow_R = dt.Rows[0];
            return true;

        }

        /// <summary>
        /// 2014.01.23, 구매, 수주등에서 LOT번호부분 칼럼 재입력이 일어날 때, 해당 번호의 DBUPDATE가 일어난다.
        /// 출고가 이루어진 로트(f_qty != c_qty)는 수정하지 않는다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRowNew"></param>
        /// <param name="_nRowOld"></param>
        /// <param name="_dealdate"></param>
        /// <returns></returns>
        public static bool DBUpdateMain(Database _db, int _iType, DataRow _nRowNew, DataRow _nRowOld, string _dealdate = "")
        {
            // A lot whose c_qty differs from f_qty has been partly shipped. It is left alone, and
            // true is returned so callers see success. The (double) casts need both columns to
            // hold boxed doubles; anything else throws InvalidCastException. Example: f_qty 10 and
            // c_qty 7 return true with no update.
            if ((double)_nRowOld["f_qty"] != (double)_nRowOld["c_qty"])
            {
                return true; //출고가 이루어 지면 로트테이블은 수정하지 않는다고 보고.
            }

            StringBuilder addStr = new StringBuilder();
            string sQuery = string.Empty;

            sQuery = string.Format("UPDATE {0} SET ", MjLotStockTable.TABLE_NAME);
            // A non-empty _dealdate overrides the dealdate of _nRowNew.
            if (_dealdate == "")
            {
                _db.UpdateAppendA(addStr, "dealdate", _nRowNew["dealdate"]);
            }
            else
            {
                _db.UpdateAppendA(addStr, "dealdate", _dealdate);
            }            
            _db.UpdateAppendN(addStr, "pcode", _nRowNew["pcode"]);                       
            _db.UpdateAppendN(addStr, "ocode", _nRowNew["ocode"]);            
            _db.UpdateAppendN(addStr, "scode", _nRowNew["scode"]);            
            
            if (Program.G_AddonWms)
            {
                _db.UpdateAppendN(addStr, "rcode", _nRowNew["rcode"]);
                _db.UpdateAppendN(addStr, "rccode", _nRowNew["rccode"]);                
            }
            
            
            //lot_code, f_qty, c_qty, in_type
            _db.UpdateAppendA(addStr, "lot_code", _nRowNew["lot_code"]);
            // Both f_qty and c_qty are reset to the new qty. This holds only because the check
            // above ensures nothing was shipped. Example: old 10/10 and new qty 8 give 8/8.
            _db.UpdateAppendN(addStr, "f_qty", _nRowNew["qty"]);
            _db.UpdateAppendN(addStr, "c_qty", _nRowNew["qty"]);            
            _db.UpdateAppendN(addStr, "in_type", _iType);

            // The lot is found by the old row's midx, written as a quoted value. in_type is
            // overwritten with _iType, not used to match.
            addStr.AppendFormat(" WHERE midx = '{0}'", _nRowOld[CODE_FIELD].ToString());

            sQuery += addStr.ToString();
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 2014.01.24, 재고 일부상황에서는 lot_code, f_qty 2개 필드 수정이 필요한 상황이 있어 만들어짐. 결국 MAIN UPDATE와 유사하다. 
        /// c_qty는 f_qty와 동일하게 넣는다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_nRow"></param>
        /// <param name="_sField"></param>
        /// <returns></returns>
        public static bool DBUpdateField(Database _db, int _iType, DataRow _nRow, string _sField)
        {
            StringBuilder addStr = new StringBuilder();
            string sQuery = string.Empty;

            sQuery = string.Format("UPDATE {0} SET ", MjLotStockTable.TABLE_NAME);

            // Only lot_code and f_qty are handled. For f_qty, c_qty is set to the same value, so
            // the lot again reads as untouched.
            switch (_sField)
            {
                case "lot_code":
                        _db.UpdateAppendA(addStr, "lot_code", _nRow["lot_code"]);                        
                        break;
                case "f_qty":
                        _db.UpdateAppendN(addStr, "f_qty", _nRow["f_qty"]);
                        _db.UpdateAppendN(addStr, "c_qty", _nRow["f_qty"]);                        
                        break;
            }

            addStr.AppendFormat(" WHERE midx = '{0}'", _nRow[CODE_FIELD].ToString());

            sQuery += addStr.ToString();
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
            // After a successful f_qty write, the local row copies c_qty and calls AcceptChanges.
            // That also accepts any other pending edits on _nRow.
            if (_sField == "f_qty")
            {
                //c_qty도 바꿔 접수해준다.
                _nRow["c_qty"] = _nRow["f_qty"];
                _nRow.AcceptChanges();
            }

            return true;
  
        }

        /// <summary>
        /// 2014.01.28, 단일 delete, _iMidx 은 lot_stock_midx
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iMidx"></param>
        /// <returns></returns>
        public static bool DBDeleteMain(Database _db, int _iMidx)
        {
            string sQuery = string.Empty;

            sQuery = "DELETE FROM " + MjLotStockTable.TABLE_NAME;
            sQuery += " WHERE";
            // _iMidx is the lot's own key. false means no lot had that key.
            sQuery = sQuery + " midx = " + _iMidx.ToString();
            
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 2014.01.28, 입구 함수들에서 해당 ROW의 수정(_bFunctionYn = false) 가능여부를 조사한다. _bFunctionYn=true 이고 로트행이 있으면 false.
        /// 2014.01.30, LOT_STOCK수정으로 인해 본 함수도 수정되어야 한다.
        /// _iType : 1(입고,buy_d,buy_m) - _sKey : int  / 2(stock_move)  - _sKey : String
        /// false : 금지
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sKey"></param>
        /// <param name="_bFunctionYn"></param>
        /// <returns></returns>
        public static bool DBCheckUpdateOrDeleteYn(Database _db, int _iType, out string _sMsg, string _sKey, bool _bFunctionYn = false)
        {
            string sQuery = string.Empty;
            DataTable dt = null;
            _sMsg = string.Empty;

            // An empty key means there is nothing to check, so the change is allowed.
            if (_sKey == "")
            {
                return true;
            }
            
            sQuery = "SELECT a.midx, a.f_qty, a.c_qty FROM " + MjLotStockTable.TABLE_NAME + " AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.in_type = " + _iType;
            // For in_type 2 the key is compared as a string with link_key_mast. For other types it
            // is matched unquoted against the lot's own midx.
            if (_iType == 2)
            {
                sQuery = sQuery + " AND a.link_key_mast = '" + _sKey + "'";
            }
            else
            {
                sQuery = sQuery + " AND a.midx = " + _sKey;
            }
            
            dt = _db.GetDataTable(sQuery, true, true);
            // A failed query and a missing lot both allow the change.
            if (dt == null)
            {
                return true;
            }
            if (dt.Rows.Count == 0)
            {
                return true;
            }

            // With _bFunctionYn set, finding any lot returns false and leaves _sMsg empty.
            // Otherwise only the first lot returned is compared.
            if (!_bFunctionYn)
            {
                DataRow nRow = dt.Rows[0];
                // Both quantities go through ToString and double.Parse with the current culture. A
                // DBNull quantity gives an empty string, and double.Parse throws FormatException.
                if (double.Parse(nRow["f_qty"].ToString()) != double.Parse(nRow["c_qty"].ToString()))
                {
                    //수정/삭제가 불가합니다. 금지
                    _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                    return false;
                }
            }
            else
            {
                //버튼 활성화용
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 2014.01.30 LOT_STOCK 수정으로, 구문 수정됨.
        /// _iType : 2(stock_move) - link_key_mast = _iMidx
        ///          그 외 - link_key_mast = _iMidx, link_key_det = _iSeq
        /// 로트행 중 하나라도 출고(f_qty != c_qty)되었으면 false : 금지
        /// _bFunctionYn = true 이고 로트행이 있으면 false (버튼 활성화용)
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
            string sQuery = string.Empty;
            DataTable dt = null;
            _sMsg = string.Empty;
            
            // -1 is the default and means no key was given, so the change is allowed.
            if (_iMidx == -1)
            {
                return true;
            }

            sQuery = "SELECT a.midx, a.f_qty, a.c_qty FROM " + MjLotStockTable.TABLE_NAME + " AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.in_type = " + _iType;
            // Both branches compare link_key_mast as a string, and types other than 2 also need
            // link_key_det to match. Example: in_type 1, _iMidx 7 and _iSeq 2 add "AND
            // a.link_key_mast = '7' AND a.link_key_det = '2'".
            if (_iType == 2)
            {
                sQuery = sQuery + " AND a.link_key_mast = '" + _iMidx + "'";
            }
            else
            {
                sQuery = sQuery + " AND a.link_key_mast = '" + _iMidx + "'";
                sQuery = sQuery + " AND a.link_key_det = '" + _iSeq + "'";
               
            }

            dt = _db.GetDataTable(sQuery, true, true);
            if (dt == null)
            {
                return true;
            }
            if (dt.Rows.Count == 0)
            {
                return true;
            }

            if (!_bFunctionYn)
            {
                // Unlike the string overload, every lot found is checked. The first shipped lot
                // stops the loop and sets _sMsg.
                foreach (DataRow nRow in dt.Rows)
                {
                    if (double.Parse(nRow["f_qty"].ToString()) != double.Parse(nRow["c_qty"].ToString()))
                    {
                        //수정/삭제가 불가합니다. 금지
                        _sMsg = "해당 상품은 이미 출고된 내역이 있기때문에\n\n[수정/삭제]가 불가합니다.";
                        return false;
                    }
                }
            }
            else
            {
                //버튼 활성화용
                return false;
            }
            
            return true;

        }

        /// <summary>
        /// 2014.01.30,  {buy_m, buy_d} 또는 {stock_move} 의 LOT_STOCK 행을 DELETE한다.
        /// _iType : 2(stock_move) - _sKey : link_key_mast / 그 외 - _sKey : midx
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iType"></param>
        /// <param name="_sKey">int 또는 String</param>
        /// <returns></returns>
        public static bool DBDeleteMidxKey(Database _db, int _iType, string _sKey)
        {
            string sQuery = string.Empty;

            // An empty key returns true without running a query.
            if (_sKey == "")
            {
                return true;
            }

            sQuery = "DELETE FROM " + MjLotStockTable.TABLE_NAME;
            sQuery += " WHERE";
            sQuery = sQuery + " in_type = " + _iType;

            // Uses the same key rules as DBCheckUpdateOrDeleteYn(string). For in_type 2, matching
            // on link_key_mast deletes every lot that the move created.
            if (_iType == 2)
            {
                sQuery = sQuery + " AND link_key_mast = '" + _sKey + "'";
            }
            else
            {
                sQuery = sQuery + " AND midx = " + _sKey;
            }

            // false when no lot matched. DeleteMoveLotCode(DataRow) calls this once per link row
            // and ignores the result.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
          
            return true;
        }


        /// <summary>
        /// 2014.01.15, 반품(in_type = 4)에서만 사용해야한다.     이 이외는 사용되어서는 안된다.
        /// 2014.01.29, _iType 매개변수가 필요가 없다. _sMidx는 link_key_mast 이고. _sSeq는 link_key_det 이다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <returns></returns>
        public static bool DBDeleteReturn(Database _db, string _sMidx, string _sSeq)
        {
            string sQuery = string.Empty;
            
            sQuery = "DELETE FROM " + MjLotStockTable.TABLE_NAME;
            sQuery += " WHERE";
            // in_type is fixed at 4, so lots of any other type are never deleted here, whatever
            // keys are passed.
            sQuery += " in_type = 4";
            sQuery = sQuery + " AND link_key_mast = '" + _sMidx + "'";
            sQuery = sQuery + " AND link_key_det = '" + _sSeq + "'";

            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
            
            return true;
        }

        #endregion

        #region __ 출고시 로트번호제품 첨부함수 __

        /// <summary>
        /// 출고취소시 유효성체크 
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <returns></returns>
        public static bool DBCheckSaleFunctionYn(Database _db, out string _sMsg, string _sMidx, string _sSeq)
        {
            string sQuery = string.Empty;
            _sMsg = string.Empty;

            // Without a master key there is nothing to check.
            if (_sMidx == "")
            {
                return true;
            }

            sQuery = "SELECT COUNT(*) AS cnt FROM sale_d_mj_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _sMidx;
            sQuery = sQuery + " AND a.seq = " + _sSeq;

            // The text from ExecuteScalar is parsed as a number. Any link row for this midx and
            // seq blocks the change and sets _sMsg.
            if (double.Parse(_db.ExecuteScalar(sQuery, false)) == 0)
            {
                return true;
            }

            //수정/삭제가 불가합니다. 금지
            _sMsg = "[로트번호제품] 출고내역이 있습니다.";
            return false;
        }


        /// <summary>
        /// 수주 취소시 lot 코드에 반입된 재고를 원상복구한다.
        /// _sExpSeq는 lot_code_seq 이다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <param name="_sExpSeq"></param>
        /// <returns></returns>
        public static bool DeleteSaleLotCode(Database _db, string _sMidx, string _sSeq, string _sExpSeq = "")
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            sQuery = "SELECT a.mj_lot_midx, a.qty FROM sale_d_mj_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _sMidx;
            sQuery = sQuery + " AND a.seq = " + _sSeq;
            // With _sExpSeq, only that one lot_code_seq is undone. Without it, every link of the
            // line is undone.
            if (_sExpSeq != "")
            {
                sQuery = sQuery + " AND a.lot_code_seq = " + _sExpSeq;
            }
            sQuery += " ORDER BY a.lot_code DESC, a.lot_code_seq DESC";

            dt = _db.GetDataTable(sQuery, true, true);
            if (dt == null)
            {
                return false;
            }
            // With no link rows, false is returned before the delete runs.
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            foreach (DataRow nRow in dt.Rows)
            {
                if (nRow["mj_lot_midx"].ToString() != "")
                {
                    // The link's qty is passed to DBUpdateJego negated, which adds it back to the
                    // lot's c_qty. Example: qty 3 gives "c_qty = c_qty - -3", so c_qty 5 becomes
                    // 8. Links without mj_lot_midx give nothing back, and the update results are
                    // not checked.
                    DBUpdateJego(_db, nRow["mj_lot_midx"].ToString(), -1 * (double)nRow["qty"]);
                }
              
            }

            sQuery = "DELETE FROM sale_d_mj_lot";
            sQuery += " WHERE";
            sQuery = sQuery + " midx = " + _sMidx;
            sQuery = sQuery + " AND seq = " + _sSeq;
            if (_sExpSeq != "")
            {
                sQuery = sQuery + " AND lot_code_seq = " + _sExpSeq;
            }
            // Only a negative count means failure here. The restore loop has already run, so
            // deleting zero rows still returns true.
            if (_db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }
            
            return true;
        }
        public static bool DeleteMakeLotCode(Database _db, string _sMidx, string _sSeq, string _sExpSeq = "")
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            // Follows the same steps as DeleteSaleLotCode on makelist_d_mj_lot: each linked qty
            // goes back to its lot's c_qty, then the matching links are deleted.
            sQuery = "SELECT a.mj_lot_midx, a.qty FROM makelist_d_mj_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _sMidx;
            sQuery = sQuery + " AND a.seq = " + _sSeq;
            if (_sExpSeq != "")
            {
                sQuery = sQuery + " AND a.lot_code_seq = " + _sExpSeq;
            }
            sQuery += " ORDER BY a.lot_code DESC, a.lot_code_seq DESC";

            dt = _db.GetDataTable(sQuery, true, true);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            foreach (DataRow nRow in dt.Rows)
            {
                if (nRow["mj_lot_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, nRow["mj_lot_midx"].ToString(), -1 * (double)nRow["qty"]);
                }

            }

            sQuery = "DELETE FROM makelist_d_mj_lot";
            sQuery += " WHERE";
            sQuery = sQuery + " midx = " + _sMidx;
            sQuery = sQuery + " AND seq = " + _sSeq;
            if (_sExpSeq != "")
            {
                sQuery = sQuery + " AND lot_code_seq = " + _sExpSeq;
            }
            if (_db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 2014.01.15, 반품,취소 등에 쓰이는 LOT번호별 QTY를 늘리거나 줄이거나..., f_qty의 변화는 없다. c_qty만 변화한다.
        /// _dQty가 -값이면 c_qty가 늘어난다.  _sMidx는 mj_lot_stock 테이블의 midx이다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_dQty"></param>
        /// <returns>업데이트된 행이 없으면 false</returns>
        public static bool DBUpdateJego(Database _db, string _sMidx, double _dQty)
        {
            string sQuery = string.Empty;

            // Names mj_lot_stock literally; it has the same value as TABLE_NAME.
            sQuery = "UPDATE mj_lot_stock AS a";
            sQuery += " SET";
            // Subtracts _dQty from c_qty in the database and leaves f_qty as it is. Positive
            // values take stock out and negative values put it back.
            sQuery = sQuery + " a.c_qty = a.c_qty - " + _dQty;
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx  = " + _sMidx;

            // false when no lot has that midx.
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 단일체크된곳 insert
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_nRow_Exp"></param>
        /// <param name="_dQty"></param>
        /// <param name="_sTable"></param>
        /// <returns></returns>
        public static bool InsertSaleProduct(Database _db, DataRow _nRow, DataRow _nRow_Exp, double _dQty, string _sTable = "sale_d_mj_lot")
        {
            string sQuery = string.Empty;
            Int32 iLotCodeSeq = 0;

            // lot_code_seq is the next number among the rows of _sTable for the same midx and seq,
            // so each line numbers its lots on its own.
            iLotCodeSeq = _db.GetNextSeq(_sTable, "lot_code_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString(), -1);

            #region __ DB INSERT SQL SETTING : sale_d_lot_code __

            StringBuilder addStr = new StringBuilder();

            // Any _sTable passed in must have the same columns as sale_d_mj_lot.
            sQuery = string.Format("INSERT INTO {0} (midx, seq, pcode, lot_code_seq, lot_code, qty, mj_lot_midx", _sTable);            
            
            sQuery += " , data_created";
            
            sQuery += " ) VALUES( ";
            
            _db.InsertAppendN(addStr, _nRow[CODE_FIELD].ToString());
            _db.InsertAppendN(addStr, _nRow["seq"].ToString());
            _db.InsertAppendN(addStr, _nRow["pcode"].ToString());                       
            _db.InsertAppendN(addStr, iLotCodeSeq);
            _db.InsertAppendA(addStr, _nRow_Exp["lot_code"]);
            _db.InsertAppendN(addStr, _dQty);
            // mj_lot_midx stores the chosen lot's midx, which DeleteSaleLotCode later uses to give
            // the quantity back. This method does not change the lot's c_qty.
            _db.InsertAppendN(addStr, _nRow_Exp[CODE_FIELD].ToString());

           
            _db.InsertAppendN(addStr, "NOW()");
            

            addStr.Append(")");

            sQuery += addStr.ToString();
            addStr.Clear();

            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            #endregion

            return true;
        }
                
        /// <summary>
        /// 수주저장, 자재, 생산,  (routine에서,어디에도 쓰고 있지 않는것으로 보임함.(2013.11.14))
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_midx"></param>
        /// <param name="_seq"></param>
        /// <param name="_iPcode"></param>
        /// <param name="_nRow_Exp"></param>
        /// <param name="_dQty"></param>        
        /// <returns></returns>
        public static bool InsertSaleProduct(Database _db, int _midx, int _seq, int _iPcode, DataRow _nRow_Exp, double _dQty)
        {
            string sQuery = string.Empty;
            Int32 iLotCodeSeq = 0;

            // Performs the same insert as the DataRow overload. The keys and pcode are passed as
            // ints, and the table is always sale_d_mj_lot.
            iLotCodeSeq = _db.GetNextSeq("sale_d_mj_lot", "lot_code_seq", " midx = " + _midx.ToString() + " AND seq = " + _seq.ToString(), -1);

            #region __ DB INSERT SQL SETTING : sale_d_lot_code __

            StringBuilder addStr = new StringBuilder();

            sQuery = "INSERT INTO sale_d_mj_lot (midx, seq, pcode, lot_code_seq, lot_code, qty, mj_lot_midx";

            sQuery += " , data_created";

            sQuery += " ) VALUES( ";

            _db.InsertAppendN(addStr, _midx.ToString());
            _db.InsertAppendN(addStr, _seq.ToString());
            _db.InsertAppendN(addStr, _iPcode.ToString());
            _db.InsertAppendN(addStr, iLotCodeSeq);
            _db.InsertAppendA(addStr, _nRow_Exp["lot_code"]);
            _db.InsertAppendN(addStr, _dQty);
            _db.InsertAppendN(addStr, _nRow_Exp[CODE_FIELD].ToString());


            _db.InsertAppendN(addStr, "NOW()");


            addStr.Append(")");

            sQuery += addStr.ToString();
            addStr.Clear();

            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            #endregion

            return true;
        }
        #endregion

        #region __ 이동처리시 로트번호제품 첨부함수 __

        /// <summary>
        /// 자재사용분을 취소시킴과 동시에 Lot_Code또한 제거해서 만료시킨다.
        /// 입출고처리할 때(특수항목적용)도 사용한다.
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        public static void DeleteMoveLotCode(Database _db, DataRow _nRow)
        {
            string sQuery = string.Empty;
            DataTable dt = null;

            sQuery = "SELECT a.midx, a.mj_lot_midx, a.qty FROM stock_move_mj_lot AS a";
            sQuery += " WHERE";
            // The move's nidx serves as the midx of its stock_move_mj_lot rows.
            sQuery = sQuery + " a.midx = " + _nRow["nidx"].ToString();
            sQuery += " ORDER BY a.lot_code DESC, a.lot_code_seq DESC";

            dt = _db.GetDataTable(sQuery, true, true);
            if (dt == null)
            {
                return;
            }
            if (dt.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow nRow in dt.Rows)
            {                
                 // Each link returns its qty to its source lot's c_qty. DBDeleteMidxKey then
                 // removes every in_type 2 lot the move created. Because it runs once per link,
                 // only the first call can find rows.
                 DBUpdateJego(_db, nRow["mj_lot_midx"].ToString(), -1 * (double)nRow["qty"]);
                 DBDeleteMidxKey(_db, 2, _nRow["nidx"].ToString());
            }

            sQuery = "DELETE FROM stock_move_mj_lot";
            sQuery += " WHERE";
            sQuery = sQuery + " midx = " + _nRow["nidx"].ToString();
           
            // The result of this delete is not checked, and the method reports nothing to its
            // caller.
            _db.ExecuteNonQuerySilent(sQuery);
        }






        public static bool DeleteMoveLotCode(Database _db, string _sMidx, string _sExpSeq)
        {

            string sQuery = string.Empty;
            DataTable dt = null;

            sQuery = "SELECT a.midx, a.mj_lot_midx, a.qty, a.lot_code FROM stock_move_mj_lot AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.midx = " + _sMidx;
            // The work is limited to one lot_code_seq of the move.
            sQuery = sQuery + " AND a.lot_code_seq = " + _sExpSeq;
            sQuery += " ORDER BY a.lot_code DESC, a.lot_code_seq DESC";

            dt = _db.GetDataTable(sQuery, true, true);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }

            foreach (DataRow nRow in dt.Rows)
            {
                if (nRow["mj_lot_midx"].ToString() != "")
                {
                    DBUpdateJego(_db, nRow["mj_lot_midx"].ToString(), -1 * (double)nRow["qty"]);
                    // For each link with a lot, the qty goes back to the source lot. Then one
                    // in_type 2 lot with the same lot_code, created by this move, is deleted;
                    // LIMIT 1 leaves any other lots with that code. Apostrophes in the code are
                    // doubled so the value stays inside its quoted literal.
                    _db.ExecuteNonQuerySilent("DELETE FROM " + MjLotStockTable.TABLE_NAME + " WHERE in_type = 2 AND link_key_mast = '" + _sMidx + "' AND lot_code = '" + nRow["lot_code"].ToString().Replace("'", "''") + "' LIMIT 1");
                }   
            }

            sQuery = "DELETE FROM stock_move_mj_lot";
            sQuery += " WHERE";
            sQuery = sQuery + " midx = " + _sMidx;
            sQuery = sQuery + " AND lot_code_seq = " + _sExpSeq;
            // As in DeleteSaleLotCode, deleting zero rows still counts as success.
            if (_db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }
    
            return true;
        }       

        /// <summary>
        /// 재고이동 - 반입, 반출시 로트번호 제품관리 함수
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_nRow_Exp"></param>
        /// <param name="_dQty"></param>
        /// <returns></returns>
        public static bool InsertMoveProduct(Database _db, DataRow _nRow, DataRow _nRow_Exp, double _dQty)
        {
            string sQuery = string.Empty;
            Int32 iLotCodeSeq = 0;

            // lot_code_seq is numbered per move, since the filter is only midx = nidx.
            iLotCodeSeq = _db.GetNextSeq("stock_move_mj_lot", "lot_code_seq", " midx = " + _nRow["nidx"].ToString(), -1);

            #region __ DB INSERT SQL SETTING : stock_move_lot_code __

            StringBuilder addStr = new StringBuilder();

            sQuery = "INSERT INTO stock_move_mj_lot (midx, pcode, lot_code_seq, lot_code, qty, mj_lot_midx";

            sQuery += " , data_created";

            sQuery += " ) VALUES( ";
            
            // The link row's midx is the move's nidx, and its mj_lot_midx is the source lot's
            // midx.
            _db.InsertAppendN(addStr, _nRow["nidx"].ToString());
            _db.InsertAppendN(addStr, _nRow["pcode"].ToString());
            _db.InsertAppendN(addStr, iLotCodeSeq);
            _db.InsertAppendA(addStr, _nRow_Exp["lot_code"]);
            _db.InsertAppendN(addStr, _dQty);
            _db.InsertAppendN(addStr, _nRow_Exp[CODE_FIELD].ToString());

            _db.InsertAppendN(addStr, "NOW()");
            

            addStr.Append(")");

            sQuery += addStr.ToString();
            addStr.Clear();

            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }
            #endregion

            // Once the link exists, DBInsertMove creates the receiving lot. If that fails, the
            // link row is deleted by midx and the same lot_code_seq, so no link is left without
            // its lot. The source lot's c_qty is not changed here.
            if (!DBInsertMove(_db, _nRow, _nRow_Exp, _dQty))
            {
                sQuery = "DELETE FROM stock_move_mj_lot where midx = " + _nRow["nidx"].ToString() + " AND lot_code_seq = " + iLotCodeSeq;
                _db.ExecuteNonQuerySilent(sQuery);
                return false;
            }

            return true;
        }

        /// <summary>
        /// MOVE(stock_move, 재고이동) 추가전용, 기존 함수 SAME
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_nRow_Exp"></param>
        /// <param name="_dQty"></param>
        /// <returns></returns>
        public static bool DBInsertMove(Database _db, DataRow _nRow, DataRow _nRow_Exp, double _dQty)
        {
            StringBuilder addStr = new StringBuilder();
            string sQuery = string.Empty;

            // As in DBInsert, the column list and the appended values must keep the same order and
            // count.
            sQuery = "INSERT INTO " + MjLotStockTable.TABLE_NAME + " (dealdate, pcode, ocode, scode";

            if (Program.G_AddonWms)
            {
                sQuery += ", rcode, rccode";
            }

            sQuery += ", lot_code, f_qty, c_qty, in_type, link_key_mast";


            sQuery += " ) VALUES (";

            _db.InsertAppendA(addStr, _nRow["dealdate"]);
            _db.InsertAppendN(addStr, _nRow["pcode"]);
            // ocode, scode and the WMS codes come from the move row's _i columns. dealdate and
            // pcode come from its plain columns.
            _db.InsertAppendN(addStr, _nRow["ocode_i"]);
            _db.InsertAppendN(addStr, _nRow["scode_i"]);
            if (Program.G_AddonWms)
            {
                _db.InsertAppendN(addStr, _nRow["rcode_i"]);
                _db.InsertAppendN(addStr, _nRow["rccode_i"]);
            }
            _db.InsertAppendA(addStr, _nRow_Exp["lot_code"]);
            // The new lot starts with f_qty and c_qty both equal to _dQty, with in_type 2 and
            // link_key_mast = nidx. Those are the values that DBDeleteMidxKey and
            // DeleteMoveLotCode later match.
            _db.InsertAppendN(addStr, _dQty);
            _db.InsertAppendN(addStr, _dQty);
            _db.InsertAppendN(addStr, 2);
            _db.InsertAppendA(addStr, _nRow["nidx"]);

            addStr.Append(")");

            sQuery += addStr.ToString();
            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// 수주출고 반품시 - 유효일자 [pl-6960-25255xl]
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_sMsg"></param>
        /// <param name="_sMidx"></param>
        /// <param name="_sSeq"></param>
        /// <returns></returns>
        public static bool DBCheckSaleReturnFunctionYn(Database _db, out string _sMsg, string _sMidx, string _sSeq) 
        {
            string sQuery = string.Empty;
            _sMsg = string.Empty;

            if (_sMidx == "")
            {
                return true;
            }

            // Counts in_type 4 lots linked to this sale line, comparing both link keys as strings.
            // Any such lot blocks the change. The table name is written literally, with the same
            // value as TABLE_NAME.
            sQuery = "SELECT COUNT(*) FROM mj_lot_stock AS a";
            sQuery += " WHERE";
            sQuery = sQuery + " a.in_type = 4";
            sQuery = sQuery + " AND a.link_key_mast = '" + _sMidx + "'";  //문자열키이므로 ''를 꼭 붙일 것.
            sQuery = sQuery + " AND a.link_key_det = '" + _sSeq + "'";
            if (double.Parse(_db.ExecuteScalar(sQuery, false)) == 0)
            {
                return true;
            }

            //수정/삭제가 불가합니다. 금지
            _sMsg = "[로트번호제품] 입고내역이 있습니다.";
            return false;
        }



        /// <summary>
        /// 수주, 수주반품, 반입/출고 리스트에서 로트번호 입력시 
        /// 
        /// _iType : 1, sale_d, 그 외 stock_move
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_nRow"></param>
        /// <param name="_iType"></param>
        /// <returns></returns>
        public static bool InsertSaleOrMoveManual(Database _db, DataRow _nRow, int _iType)
        {
            string sQuery = string.Empty;
            Int32 iLotCodeSeq = 0;

            // in_type 1 numbers lot_code_seq per midx and seq in sale_d_mj_lot. Any other value
            // numbers per midx in stock_move_mj_lot. Both read the key from _nRow's midx column.
            if (_iType == 1)
            {
                iLotCodeSeq = _db.GetNextSeq("sale_d_mj_lot", "lot_code_seq", " midx = " + _nRow[CODE_FIELD].ToString() + " AND seq = " + _nRow["seq"].ToString(), -1);
            }
            else
            {
                iLotCodeSeq = _db.GetNextSeq("stock_move_mj_lot", "lot_code_seq", " midx = " + _nRow[CODE_FIELD].ToString(), -1);
            }

            #region __ DB INSERT SQL SETTING : sale_d_lot_code __

            StringBuilder addStr = new StringBuilder();
            if (_iType == 1) 
            {
                // No mj_lot_midx is written, so this link names no lot in mj_lot_stock.
                sQuery = "INSERT INTO sale_d_mj_lot (midx, seq, pcode, lot_code_seq, lot_code, qty";

                sQuery += " , data_created";

                sQuery += " ) VALUES( ";

                _db.InsertAppendN(addStr, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(addStr, _nRow["seq"].ToString());
                _db.InsertAppendN(addStr, _nRow["pcode"].ToString());
                _db.InsertAppendN(addStr, iLotCodeSeq);
                _db.InsertAppendA(addStr, _nRow["lot_code"]);
                _db.InsertAppendN(addStr, _nRow["qty"]);
                _db.InsertAppendN(addStr, "NOW()");
            }
            else
            {
                sQuery = "INSERT INTO stock_move_mj_lot (midx, pcode, lot_code_seq, lot_code, qty";

                sQuery += " , data_created";

                sQuery += " ) VALUES( ";

                _db.InsertAppendN(addStr, _nRow[CODE_FIELD].ToString());
                _db.InsertAppendN(addStr, _nRow["pcode"].ToString());
                _db.InsertAppendN(addStr, iLotCodeSeq);
                _db.InsertAppendA(addStr, _nRow["lot_code"]);
                _db.InsertAppendN(addStr, _nRow["qty"]);
                _db.InsertAppendN(addStr, "NOW()");
            }

            
            

            addStr.Append(")");

            sQuery += addStr.ToString();
            addStr.Clear();

            if (_db.ExecuteNonQuerySilent(sQuery) <= 0)
            {
                return false;
            }

            #endregion
           
            // The number used is written back to the row, and AcceptChanges marks it Unchanged.
            // That also accepts any other pending edits on _nRow.
            _nRow["lot_code_seq"] = iLotCodeSeq;
            _nRow.AcceptChanges();


            return true;
        }


        #region __ 테이블 __

        /// <summary>
        /// A static field, not a const, that most queries read. DBUpdateJego and
        /// DBCheckSaleReturnFunctionYn spell the same name literally, so changing this field does
        /// not reach those two.
        /// </summary>
        private static string TABLE_NAME = "mj_lot_stock";

        //in_type : 5 = 제조(완제품 입고)
        public enum EN_IN_TYPE { CUS_MakeProdExp = 5 }

        #endregion
    }
}
