/*
 * Saves production-list detail rows (makelist_d, keyed by midx and seq) and keeps the related
 * stock, the master price, the repair history and, optionally, lot stock in step with each save.
 * InsertRow, UpdateRow and DeleteRow each write the row first and then apply the net quantity (qty
 * minus recyleqty) to StockCurrentTable. In BomMode.D that quantity is subtracted on insert and
 * added back on delete; in other modes the signs are reversed. Each save then calls
 * UpdateMastPrice and logs the item to RepairListTable with the master's dealdate. When the lot
 * add-on is on, InsertProduct_Lotcode_Mes takes quantity from the matching lot stock rows, and
 * DeleteRow reverses those amounts.
 */
using System;
using System.Data;
using MjLib;
using MjLib.DB;
using System.Text;
using System.Windows.Forms; 

namespace ValdeTra
{
    class MakeListDetTable : TableBase
    {
        #region Constant
        public const string MST_TABLE_NAME = "makelist_m";
        public const string TABLE_NAME = "makelist_d";
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";
        #endregion

        #region Instance Variables

        /// <summary>
        /// Chooses the stock sign and whether UpdateMastPrice does anything at all; it is only
        /// updated by the constructor.
        /// </summary>
        private BomMode m_BomMode = BomMode.D; // BOM 모드
        /// <summary>
        /// When true, UpdateRow leaves the price column out of its UPDATE, so the stored price is
        /// kept whatever the row now holds.
        /// </summary>
        public bool m_bRealCalcYn; // 실원가계산 사용여부.

        #endregion

        #region 생성자
        public MakeListDetTable(Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAME, MAST_CODE, true, DET_SEQ, true)
        {
            m_BomMode = _bomMode;
        }
        #endregion

        #region 외부 함수
        /// <summary>
        /// Thin public wrappers so callers can reach the protected base sequence and mid-insert
        /// helpers; _InsertMidRow passes 1 as the third argument.
        /// </summary>
        public Int32 _GetNewCode(DataRow _dtRow)
        { return base.GetNewDtlSeq(_dtRow, "", ""); }
        public Boolean _IsMidInsertedRow(DataRow _dtRow)
        { return base.IsMidInsertedRow(_dtRow); } // 중간삽입 여부 확인
        public Boolean _InsertMidRow(int _newCode, DataRow _dtRow)
        { return base.InsertMidRow(_newCode, _dtRow, 1); } // 중간삽입
        #endregion

        #region 재고 업데이트(미사용) - 전 int end key type
        /// <summary>
        /// Builds a SQL fragment for the stock change of one row instead of executing it, and also
        /// refreshes the master price. The D-mode sign rule matches InsertRowAfter.
        /// </summary>
        public string _Stock_Update(DataRow _dtRow, bool _isUpdate, bool _bSetYN = false, string _sColPrice = "price")
        {
            string updateString = string.Empty;
            Int32 pCode = (Int32)_dtRow["pcode"];
            Int32 sCode = (Int32)_dtRow["scode"];
            Int32 oCode = (Int32)_dtRow["ocode"];
            var qty = (Double)_dtRow["qty"];
            var badQty = (Double)_dtRow["badqty"];
            var recyleqty = (Double)_dtRow["recyleqty"];
            var dQty = (Double)0;

            // Recycled quantity is excluded from the stock movement; badqty is read but plays no
            // part. Example: qty 5 and recyleqty 2 give 3.
            dQty = qty - recyleqty;
            if (m_BomMode == BomMode.D)
                updateString = UpdateQty(m_db, pCode, dQty * -1, sCode, oCode, _isUpdate);
            else
                updateString = UpdateQty(m_db, pCode, dQty, sCode, oCode, _isUpdate);

            //-- MAKELIST_M에 총금액 갱신
            this.UpdateMastPrice((Int32)_dtRow[MakeListDetTable.MAST_CODE],_sColPrice);

            return updateString;
        }
        /// <summary>
        /// Returns a fragment of a larger statement: with _isUpdate it is a CASE branch keyed on
        /// pcode, ocode and scode; otherwise it is a VALUES tuple of pcode, ocode, scode and the
        /// quantity, ending in "),". It also logs the item to RepairListTable with kind 1 before
        /// building the fragment.
        /// </summary>
        private string UpdateQty(Database _db, int _pcode, double _addQty, Int32 _scode, Int32 _ocode, bool _isUpdate, bool _isStockAlertOff = false, bool _bAfterYn = false)
        {
            // A zero change or product code 1 produces an empty string and skips the repair-list
            // entry.
            if (_addQty == 0) return "";

            if (_pcode == 1) return "";


            RepairListTable.InsertList(_db,  1, _pcode, "", false);

            var updateString = new System.Text.StringBuilder();
            updateString.Clear();

            // ROUND(..., 5) keeps repeated floating-point additions from piling up tiny errors in
            // qty.
            if (_isUpdate)
                updateString.Append(" WHEN pcode = " + _pcode + " AND ocode = " + _ocode.ToString() + " AND scode = " + _scode.ToString() +" THEN ROUND((qty + " + _addQty + "), 5)"); // round-off errors
            else if (!_isUpdate)
            {
                updateString.Clear();
                updateString.Append("(" + _pcode.ToString());
                _db.InsertAppendN(updateString, _ocode);
                _db.InsertAppendN(updateString, _scode);
                _db.InsertAppendN(updateString, _addQty);
                updateString.Append("),");
            }

            return updateString.ToString();
        }
        #endregion

        #region 입력
        /// <summary>
        /// Order matters: validate, get a new seq, open a gap if this is a mid insert, run the
        /// INSERT, and only then touch stock, master price, repair history and lots. Any false
        /// return before the INSERT leaves the database untouched, but a failure after it still
        /// leaves the row written.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm = null, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // 입력 자료 유효성 확인
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            // _parm may carry the master row so the dealdate lookup below can be skipped; any
            // non-DataRow value is treated as absent.
            DataRow mRow = _parm as DataRow;

            // 행 유효성 확인
            bool isMidInsert = IsMidInsertedRow(_dtRow); // 중간삽입 여부 확인
            // A seq of zero or less means no key could be assigned, and the insert is abandoned
            // before any SQL runs.
            Int32 newCode = GetNewDtlSeq(_dtRow); // 새로운 상세키
            if (newCode <= 0)
                return false;

            //-- 중간 행 삽입
            if (isMidInsert)
                InsertMidRow(newCode, _dtRow);

            //-- 행 입력
            string query;
            // Column order in the INSERT list must match the order of the InsertAppendN calls
            // below, one value per column.
            var updateString = new StringBuilder();
            query = string.Format("INSERT INTO {0} ( midx, seq, pcode, ocode, scode, unitqty, qty, badqty, recyleqty, price, data_created, data_creator,data_updater) VALUES (", TABLE_NAME);
            m_db.InsertAppendN(updateString, _dtRow[MakeListDetTable.MAST_CODE]);
            m_db.InsertAppendN(updateString, newCode);
            m_db.InsertAppendN(updateString, _dtRow["pcode"]);
            m_db.InsertAppendN(updateString, _dtRow["ocode"]);
            m_db.InsertAppendN(updateString, _dtRow["scode"]);
            m_db.InsertAppendN(updateString, _dtRow["unitqty"]);
            m_db.InsertAppendN(updateString, _dtRow["qty"]);
            m_db.InsertAppendN(updateString, _dtRow["badqty"]);
            m_db.InsertAppendN(updateString, _dtRow["recyleqty"]);
            m_db.InsertAppendN(updateString, _dtRow["price"]);
            m_db.InsertAppendN(updateString, "NOW()");
            m_db.InsertAppendN(updateString, _dtRow["data_creator"]);
            m_db.InsertAppendN(updateString, _dtRow["data_updater"]);
            updateString.Append(")");
            query = query + updateString.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuerySilent(query) <= 0)
                return false;

            // 새로운 코드 정리 및 정상 코드 반환
            _dtRow[KeyField2] = newCode;
            // The local clock is written back as the created and updated times, while the database
            // used NOW(), so the two can differ slightly.
            DateTime curTime = DateTime.Now;
            _dtRow["data_created"] = curTime;
            _dtRow["data_updated"] = curTime;
            // AcceptChanges makes the saved values the row's Original version, which UpdateRow
            // later reads to compute the stock difference.
            _dtRow.AcceptChanges();

            // 재고 현황
            this.InsertRowAfter(_dtRow);

            // 정비 이력등록 
            if (mRow == null)
            {
                // The master row is read only for dealdate, which dates the repair-history entry.
                query = "SELECT dealdate FROM makelist_m WHERE midx = " + _dtRow[MAST_CODE].ToString();
                mRow = m_db.GetDataRow(query);
            }
            if (mRow != null)
            {
                RepairListTable.InsertList(m_db, 4, (Int32)_dtRow["pcode"], ((DateTime)mRow["dealdate"]).ToString("yyyy-MM-dd"), false);
            }

            // Program.G_AddonLotManage : Lot 관리 애드온 사용시
            if (Program.G_AddonLotManage)
                InsertProduct_Lotcode_Mes(m_db, _dtRow); 
            return true;
        }
        /// <summary>
        /// Applies the whole net quantity of a newly inserted row to stock. Example in D mode: qty
        /// 5 and recyleqty 2 lower stock for that pcode/scode/ocode by 3.
        /// </summary>
        private void InsertRowAfter(DataRow dtrow)
        {
            // 재고 현황
            Int32 pcode = (Int32)dtrow["pcode"];
            Int32 scode = (Int32)dtrow["scode"];
            Int32 ocode = (Int32)dtrow["ocode"];
            var qty = (Double)dtrow["qty"];
            var badQty = (Double)dtrow["badqty"];
            var recyleqty = (Double)dtrow["recyleqty"];
            var dQty = (Double)0;

            dQty = qty - recyleqty;
            ProductTable.GetSetYn((Int32)dtrow["pcode"]);
            if (m_BomMode == BomMode.D)
                StockCurrentTable.UpdateQty(m_db, pcode, dQty * -1, scode, ocode, false);
            else
                StockCurrentTable.UpdateQty(m_db, pcode, dQty, scode, ocode, false);

            //-- MAKELIST_M에 총금액 갱신
            this.UpdateMastPrice((Int32)dtrow[MakeListDetTable.MAST_CODE]);
        }
        #endregion

        #region 변경
        /// <summary>
        /// Reads the Original values before AcceptChanges replaces them, since the stock change
        /// depends on the difference between the old and new values. The row must therefore still
        /// carry its pre-edit Original version when it is passed in.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // 입력 자료 유효성 확인
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            // 기존 코드 정리
            Int32 opcode = (Int32)_dtRow["pcode", DataRowVersion.Original];
            Int32 oscode = (Int32)_dtRow["scode", DataRowVersion.Original];
            Int32 oocode = (Int32)_dtRow["ocode", DataRowVersion.Original];
            var oqty = (Double)_dtRow["qty", DataRowVersion.Original];
            var obadqty = (Double)_dtRow["badqty", DataRowVersion.Original];
            var orecyleqty = (Double)_dtRow["recyleqty", DataRowVersion.Original];

            // As in InsertRow, a supplied master DataRow spares the dealdate query.
            DataRow mRow = _parm as DataRow;

            //-- 행 변경
            string query;
            var updateString = new StringBuilder();
            query = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(updateString, _dtRow, "pcode");
            m_db.UpdateAppendN(updateString, _dtRow, "ocode");
            m_db.UpdateAppendN(updateString, _dtRow, "scode");
            m_db.UpdateAppendN(updateString, _dtRow, "unitqty");
            m_db.UpdateAppendN(updateString, _dtRow, "qty");
            m_db.UpdateAppendN(updateString, _dtRow, "badqty");
            m_db.UpdateAppendN(updateString, _dtRow, "recyleqty");
            if (!m_bRealCalcYn)
            { m_db.UpdateAppendN(updateString, _dtRow, "price"); }
            m_db.UpdateAppendN(updateString, _dtRow, "data_updater");
            updateString.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);
            // The WHERE clause uses KeyField and KeyField2 (midx and seq), so exactly one detail
            // row is targeted.
            query = query + updateString.ToString();

            // 입력 실행
            if (m_db.ExecuteNonQuerySilent(query) <= 0)
                return false;

            // 새로운 코드 정리 및 정상 코드 반환
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            // 재고 현황
            Int32 pcode = (Int32)_dtRow["pcode"];
            Int32 scode = (Int32)_dtRow["scode"];
            Int32 ocode = (Int32)_dtRow["ocode"];
            var qty = (Double)_dtRow["qty"];
            var badQty = (Double)_dtRow["badqty"];
            var recyleqty = (Double)_dtRow["recyleqty"];
            // Example of the same-item path in D mode: the old row has qty 5 and recyleqty 2 (3),
            // the new row has qty 7 and recyleqty 1 (6), so dQty is 3 and stock drops by a further
            // 3.
            var dQty = (Double)0;

            //-- 신 - 구
            dQty = (qty - recyleqty) - (oqty - orecyleqty);

            //-- BOM 자료와 동일한 품목이면
            if ((pcode == opcode) && (scode == oscode) && (ocode == oocode))
            {
                // The same-item path is taken only when pcode, scode and ocode are all unchanged;
                // a change in any one of them goes to the else branch.
                if (m_BomMode == BomMode.D)
                    StockCurrentTable.UpdateQty(m_db, pcode, dQty * -1, scode, ocode, false);
                else
                    StockCurrentTable.UpdateQty(m_db, pcode, dQty, scode, ocode, false);
            }
            //-- 품목이 변경되었으면 ( 이전품목수량:증가 + 이후품목수량:감소 )
            else
            {
                // When the item key changes, the old quantity is reversed in full and the new
                // quantity applied in full. Like the same-item path, this path subtracts
                // recyleqty from qty.
                if (m_BomMode == BomMode.D)
                {
                    //-- 변경전 품목 수량 원복
                    StockCurrentTable.UpdateQty(m_db, opcode, oqty - orecyleqty, oscode, oocode, false);
                    //-- 변경후 품목 수량 차감
                    StockCurrentTable.UpdateQty(m_db, pcode, (qty - recyleqty) * -1, scode, ocode, false);
                }
                else
                {
                    //-- 변경전 품목 수량 원복
                    StockCurrentTable.UpdateQty(m_db, opcode, (oqty - orecyleqty) * -1, oscode, oocode, false);
                    //-- 변경후 품목 수량 차감
                    StockCurrentTable.UpdateQty(m_db, pcode, qty - recyleqty, scode, ocode, false);
                }
            }

            //-- MAKELIST_M에 총금액 갱신
            this.UpdateMastPrice((Int32)_dtRow[KeyField]);

            // 정비 이력등록 
            if (mRow == null)
            {
                query = "SELECT dealdate FROM makelist_m WHERE midx = " + _dtRow[KeyField].ToString();
                mRow = m_db.GetDataRow(query);
            }
            if (mRow != null)
            {
                RepairListTable.InsertList(m_db,  4, pcode, ((DateTime)mRow["dealdate"]).ToString("yyyy-MM-dd"), false);
            }

            // Program.G_AddonLotManage : Lot 관리 애드온 사용시
            if (Program.G_AddonLotManage)
                InsertProduct_Lotcode_Mes(m_db, _dtRow); 
            return true;
        }
        #endregion

        #region 삭제
        /// <summary>
        /// The old row is read before validation and deletion, because once the row is deleted its
        /// quantity and key can no longer be queried for the stock reversal. The ordering is lot
        /// reversal, then delete, then stock, master price and history.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            string query = string.Empty;
            Int32 pcode = -1;
            Int32 scode = -1;
            Int32 ocode = -1;
            Double qty = 0;
            Double recylqty = 0;
            Double rQty = 0;
            DataTable OldDt = null;

            // The join to makelist_m also brings back dealdate for the repair-history entry at the
            // end.
            query = "SELECT a.pcode, a.ocode, a.scode, a.qty, a.badqty, a.recyleqty, b.dealdate";
            query += " FROM makelist_d AS a";
            query += " INNER JOIN makelist_m as b on a.midx = b.midx";
            query += " WHERE";
            query += " a.midx = " + _mastCode;
            query += " AND a.seq = " + _detSeq;
            OldDt = GVar.Db.GetDataTable(query, true, true);
            if (OldDt.Rows.Count > 0)
            {
                pcode = (Int32)OldDt.Rows[0]["pcode"];
                scode = (Int32)OldDt.Rows[0]["scode"];
                ocode = (Int32)OldDt.Rows[0]["ocode"];
                qty = (Double)OldDt.Rows[0]["qty"];
                var badQty = (Double)OldDt.Rows[0]["badqty"];
                recylqty = (Double)OldDt.Rows[0]["recyleqty"];
                // If no row matched, pcode stays -1 and rQty stays 0, which makes the stock step
                // below skip itself.
                rQty = qty - recylqty;
            }

            //-- 삭제 유효성 확인
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            //-- Lot코드 재고 감소  (lot_code + S_order)
            if (Program.G_AddonLotManage)
            {
                // Each lot amount recorded for this detail is passed to DBUpdateJego negated, the
                // opposite sign to the one InsertProduct_Lotcode_Mes used when it took stock.
                query = " SELECT mj_lot_midx, lot_code, qty";
                query += " FROM makelist_d_mj_lot";
                query += " WHERE midx =" + _mastCode;
                query += " AND seq =" + _detSeq;

                foreach (DataRow dr in GVar.Db.GetDataTable(query, true, true).Rows)
                { MjLotStockTable.DBUpdateJego(GVar.Db, dr["mj_lot_midx"].ToString(), -1 * Convert.ToDouble(dr["qty"])); }
            }

            //-- 행 삭제
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
                return false;

            //-- 재고 현황
            if (pcode != -1 && rQty != 0) {
                // The signs are the reverse of InsertRowAfter, so the delete undoes the insert: in
                // D mode the net quantity is added back.
                if (m_BomMode == BomMode.D)
                    StockCurrentTable.UpdateQty(m_db, pcode, rQty, scode, ocode, false);
                else
                    StockCurrentTable.UpdateQty(m_db, pcode, rQty * -1, scode, ocode, false);
                }				

            //-- MAKELIST_M에 총금액 갱신
            this.UpdateMastPrice(int.Parse(_mastCode));

            // 정비 이력등록                                                                                   
            RepairListTable.InsertList(m_db,  4, pcode, ((DateTime)OldDt.Rows[0]["dealdate"]).ToString("yyyy-MM-dd"), false);

            return true;
        }
        #endregion

        #region 마스터 합계 금액 갱신 - mj_local_D\Include\TablesGUI\Table_Makelist_d.cs 참조

        /// <summary>
        /// Recomputes the master unit price as the detail cost divided by the master's good output.
        /// Example: details (4-0)*100 and (2-1)*50 sum to 450; a master with qty 10 and badqty 1
        /// gets 450/9 = 50. In any mode other than D no SQL runs.
        /// </summary>
        public void UpdateMastPrice(Int32 _iMidx, string _sColPrice = "price")
        {
            string query = string.Empty;
            string ocodes = string.Empty;

            //-- 상세 단가 및 금액을 합산하여 마스터에 입력함.
            if (m_BomMode == BomMode.D)
            {
                query = "UPDATE makelist_m AS a";
                query += string.Format(" SET a.price = ((SELECT SUM((b.qty - b.recyleqty) * b.price) FROM makelist_d AS b WHERE b.midx = {0}) / (a.qty - a.badqty))", _iMidx);
                query = query + " WHERE a.midx = " + _iMidx.ToString();
                GVar.Db.ExecuteNonQuerySilent(query);
            }
        }

        #endregion

        #region 입력 자료 유효성 확인 - mj_local_D\Include\TablesGUI\Table_Bom.cs 참조
        public override bool IsValidInput(SaveMode _saveMode, System.Data.DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;
            return true;
        }
        #endregion

        #region 삭제 유효성 확인 - mj_local_D\Include\TablesGUI\Table_Bom.cs 참조
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            if (!base.IsValidDelete(_mastCode))
                return false;
            return true;
        }
        #endregion

        #region 새줄 반환 - mj_local_D\Include\TablesGUI\Table_Bom.cs 참조
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion


        #region [Addon Lot관리] '제품LotCode' 설정 : MJ LotCode Line 
        /// <summary>
        /// Allocates this detail's quantity to lot stock rows for the same pcode, ocode and scode
        /// (plus rcode and rccode with WMS) whose lot_code equals the row's bom_lotcode. It returns
        /// false when the detail row is not in the database, the product does not use lots, or qty
        /// is not positive. Otherwise it returns true, even when the matching lots cover only part
        /// of the quantity or none.
        /// </summary>
        public bool InsertProduct_Lotcode_Mes(Database _db, DataRow _nRow)
        {
            // With the add-on off this is a no-op that reports success.
            if (!Program.G_AddonLotManage) { return true; }

            string sSQL = string.Empty;
            string sPcode = string.Empty;
            string sOcode = string.Empty;
            string sScode = string.Empty;
            string sRcode = string.Empty;
            string sRccode = string.Empty;

            if (_db.IsExistRow(MakeListDetTable.TABLE_NAME, "midx = " + _nRow[MakeListDetTable.MAST_CODE].ToString() + " AND " + "seq = " + _nRow[MakeListDetTable.DET_SEQ].ToString()) == false) return false;

            // Existing lot allocations for this midx/seq are removed first, so that calling this
            // again from UpdateRow replaces the earlier allocation instead of adding to it.
            if (_db.IsExistRow("makelist_d_mj_lot", "midx = " + _nRow[MakeListDetTable.MAST_CODE].ToString() + " AND " + "seq = " + _nRow[MakeListDetTable.DET_SEQ].ToString()))
            { MjLotStockTable.DeleteMakeLotCode(_db, _nRow[MakeListDetTable.MAST_CODE].ToString(), _nRow[MakeListDetTable.DET_SEQ].ToString(), ""); } //-- 용도('LOT')에 따라 판매재고 만큼 감소

            // makelist_d 테이블에 'mj_lot_yn' 컬럼이 존재하지 않으면,
            #region 상품조회
            if (_nRow.Table.Columns.IndexOf("mj_lot_yn") == -1)
            {
                // Used when the row has no mj_lot_yn column: the flag and keys come from
                // makelist_m, makelist_d and product_m for this midx/seq, and ocode comes from the
                // master.
                sSQL = "SELECT";
                sSQL += " d.pcode, s.ocode, d.scode, p.mj_lot_yn";
                if (Program.G_AddonWms) { sSQL += " , d.rcode, d.rccode"; }
                sSQL += " FROM makelist_m AS s";
                sSQL += " INNER JOIN makelist_d AS d ON s.midx = d.midx";
                sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sSQL += " WHERE";
                sSQL += " d.midx = " + _nRow[MakeListDetTable.MAST_CODE].ToString();
                sSQL += " AND d.seq = " + _nRow[MakeListDetTable.DET_SEQ].ToString();
                DataRow drProduct = _db.GetDataRow(sSQL);

                if (drProduct == null)
                { return false; }

                if (Convert.ToSByte(drProduct["mj_lot_yn"]) == 0) //-- Lot 사용안함
                {
                    return false;
                }

                sPcode = drProduct["pcode"].ToString();
                sOcode = drProduct["ocode"].ToString();
                sScode = drProduct["scode"].ToString();

                if (Program.G_AddonWms)
                {
                    sRcode = drProduct["rcode"].ToString();
                    sRccode = drProduct["rccode"].ToString();
                }
            }
            else
            {
                // The row itself carries mj_lot_yn, so the grid values are used and no query is
                // run.
                if (Convert.ToSByte(_nRow["mj_lot_yn"]) == 0)
                {
                    return false;
                }

                sPcode = _nRow["pcode"].ToString();
                sOcode = _nRow["ocode"].ToString();
                sScode = _nRow["scode"].ToString();
                if (Program.G_AddonWms)
                {
                    sRcode = _nRow["rcode"].ToString();
                    sRccode = _nRow["rccode"].ToString();
                }
            }
            #endregion

            #region 판매수량이 0초과일때
            // 판매수량이 0초과일때
            if (double.Parse(_nRow["qty"].ToString()) <= 0)
            { return false; }
            #endregion

            #region Lot코드, 현재재고, 생산수량
            // The direct cast requires the qty column to hold a double; the check above already
            // ruled out values of zero or less.
            double dQty = (double)_nRow["qty"]; //-- 수량
            double d_MJ_LOT_JEGO = 0;

            #region // 선입선출 법칙에 따라 lot_code의 오름차순 정렬로 체크 
            sSQL = "SELECT a.* FROM mj_lot_stock AS a";
            sSQL += " WHERE";
            sSQL += " a.pcode = " + sPcode;

            sSQL += " AND a.ocode = " + sOcode;
            sSQL += " AND a.scode = " + sScode;

            if (Program.G_AddonWms)
            {
                sSQL += " AND a.rcode = " + sRcode;
                sSQL += " AND a.rccode = " + sRccode;
            }
            sSQL += " AND a.c_qty > 0";
            // Backslashes are doubled and single quotes doubled before the value is put inside the
            // quoted literal.
            sSQL += " AND a.lot_code  = '" + _nRow["bom_lotcode"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            sSQL += " ORDER BY a.lot_code DESC, a.in_type, a.midx";
            #endregion
            #endregion

            #region 입고수량과 Lot재고 비교
            DataTable dtLotStock = _db.GetDataTable(sSQL, true, true);

            if (dtLotStock != null && dtLotStock.Rows.Count > 0)
            {
                string sFind = string.Empty;
                sFind = " c_qty > 0";

                // This Select sort decides the consumption order, not the SQL ORDER BY. Because
                // pcode and lot_code are fixed by the query, rows end up ordered by midx.
                DataRow[] dr_chk_rows = dtLotStock.Select(sFind, "pcode, lot_code ASC, midx");

                if (dr_chk_rows.Length == 0)
                { return false; }
                d_MJ_LOT_JEGO = 0;

                for (int i = 0; i < dr_chk_rows.Length; i++)
                {
                    string sLotCode = dr_chk_rows[i]["lot_code"].ToString();
                    d_MJ_LOT_JEGO = (double)dr_chk_rows[i]["c_qty"];

                    // Takes the smaller of what is left and what the lot holds. Example: qty 10
                    // against lots with c_qty 6 and 8 takes 6, then 4.
                    if (dQty <= d_MJ_LOT_JEGO) { d_MJ_LOT_JEGO = dQty; }

                    // If recording the allocation fails, the same amount is passed to DBUpdateJego
                    // negated, which reverses the stock change made just before.
                    if (MjLotStockTable.DBUpdateJego(_db, dr_chk_rows[i][MakeListDetTable.MAST_CODE].ToString(), d_MJ_LOT_JEGO))
                    {
                        if (!MjLotStockTable.InsertSaleProduct(_db, _nRow, dr_chk_rows[i], d_MJ_LOT_JEGO, "makelist_d_mj_lot"))
                        { MjLotStockTable.DBUpdateJego(_db, dr_chk_rows[i][MakeListDetTable.MAST_CODE].ToString(), -1 * d_MJ_LOT_JEGO); }
                    }
                    // Only the local copy's c_qty is reduced, and this happens even when the
                    // database update failed.
                    dr_chk_rows[i]["c_qty"] = (double)dr_chk_rows[i]["c_qty"] - d_MJ_LOT_JEGO;
                    dtLotStock.AcceptChanges();

                    dQty = dQty - d_MJ_LOT_JEGO;
                    // The exact comparison with 0 works because the last step subtracts the
                    // remaining amount itself.
                    if (dQty == 0) { break; }
                }
            }
            #endregion

            return true;
        }
        #endregion

    }
}
