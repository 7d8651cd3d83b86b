/*
 * Keeps the detail rows of a make list (makelist_d, keyed by midx and seq under a makelist_m
 * master) in the database, and keeps stock, serial, lot and expiration records in step with them.
 * Insert, update and delete write or remove the detail row first, then post its net quantity (qty
 * minus recyleqty) to current stock: in JEONG BOM mode the net is taken out on insert and put back
 * on delete, and in other modes it is added and serials are created. After each change the master
 * price is recomputed (JEONG only) and a GoodsCard entry is added to RepairListTable with the
 * master's deal date. Lot and expiration stock is then allocated, consuming lots by ascending lot
 * code or earliest expiration date. The public flags m_bStockChange, m_bRealCalcYn and
 * m_bAutoExpriation are read on each call, so callers set them before saving.
 */
using System;
using System.Data;
using System.Text;
using MjLib.DB;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using System.Windows;

namespace J3Main.DbObject
{
    /// <summary>
    /// Detail-table access built on TableBase. The underscore-prefixed public methods pass straight
    /// through to the base-class sequence helpers that InsertRow also uses.
    /// </summary>
    internal class MakeListDetTable : TableBase
    {
        public const string MST_TABLE_NAME = "makelist_m";
        public const string TABLE_NAME = "makelist_d";
        /// <summary>
        /// Column names used to read the master key and detail sequence from a DataRow, for example
        /// when creating serials or recomputing the master price.
        /// </summary>
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>
        /// Set once in the constructor. JEONG makes every stock posting the negative of the other
        /// modes, and only JEONG recomputes the master price and auto-allocates expiration stock.
        /// </summary>
        private BomMode m_BomMode;
        /// <summary>
        /// When true, UpdateRow leaves the price column out of the UPDATE, so the stored price is
        /// kept.
        /// </summary>
        public bool m_bRealCalcYn;
        /// <summary>
        /// When false, InsertProduct_Expriation returns true without touching expiration stock.
        /// </summary>
        public bool m_bAutoExpriation;
        /// <summary>
        /// Defaults to true. When false, insert, update and delete skip current-stock posting and
        /// auto expiration allocation, and UpdateRow takes the Belnenor production-order path
        /// instead.
        /// </summary>
        public bool m_bStockChange = true;

        public MakeListDetTable(Database _db, BomMode _bomMode)
            : base(_db, "makelist_d", "midx", true, "seq", true)
        {
            m_BomMode = _bomMode;
        }

        /// <summary>
        /// Public pass-throughs to the base helpers: a new detail seq for the row, whether the row
        /// is placed between existing rows, and the mid-list insert.
        /// </summary>
        public int _GetNewCode(DataRow _dtRow)
        {
            return GetNewDtlSeq(_dtRow);
        }

        public bool _IsMidInsertedRow(DataRow _dtRow)
        {
            return IsMidInsertedRow(_dtRow);
        }

        public bool _InsertMidRow(int _newCode, DataRow _dtRow)
        {
            return InsertMidRow(_newCode, _dtRow);
        }

        /// <summary>
        /// Returns the current-stock change as an SQL fragment built by UpdateQty instead of
        /// running it, so the caller can batch several rows. Serial creation and the master price
        /// update still run immediately. Example: qty 10 and recyleqty 3 give a net of 7, so the
        /// fragment adds -7 in JEONG mode and +7 otherwise.
        /// </summary>
        public string _Stock_Update(DataRow _dtRow, bool _isUpdate, bool _bSetYN = false, string _sColPrice = "price", bool _updateMastPrice = true)
        {
            string sqlres = string.Empty;
            int pCode = (int)_dtRow["pcode"];
            int sCode = (int)_dtRow["scode"];
            int oCode = (int)_dtRow["ocode"];
            double qty = (double)_dtRow["qty"];  //수량
            double badQty = (double)_dtRow["badqty"];  //폐기수량
            double recyleQty = (double)_dtRow["recyleqty"];  //반품수량
            double totalQty = 0;

            totalQty = qty - recyleQty;   //총 수량은 폐기되지않은 제품 + 반품제품 수만큼 다시 재고에 추가해준다.

            if (m_BomMode == BomMode.JEONG)
            {
                sqlres = UpdateQty(m_db, pCode, totalQty * -1, sCode, oCode, _isUpdate);          //제품 수량업데이트
            }
            else
            {
                sqlres = UpdateQty(m_db, pCode, totalQty, sCode, oCode, _isUpdate);          //제품 수량업데이트

                if (GVar.ConfigDB.AddonSerialManager)
                {
                    // Needs both midx and seq already present on the row, because the serial is
                    // linked to that master and detail line.
                    ModSerial.SerialCreate(m_db, pCode, oCode, sCode, totalQty, SerialType.MAKEIN, "", (int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ]);
                }
            }

            // Skipped when the caller recomputes the master price itself, for example once after a
            // batch.
            if (_updateMastPrice)
                UpdateMastPrice((int)_dtRow[MAST_CODE], _sColPrice);

            return sqlres;
        }

        /// <summary>
        /// Builds one fragment for a batched stock statement. It returns an empty string when there
        /// is nothing to post (a zero quantity or pcode 1), so callers can concatenate the results
        /// without a special case.
        /// </summary>
        private string UpdateQty(Database _db, int _pcode, double _addQty, int _scode, int _ocode, bool _isUpdate, bool _isStockAlertOff = false, bool _bAfterYn = false)
        {
            if (_addQty == 0)
                return "";

            if (_pcode == 1)  //대분류는 제외
                return "";

            // Runs as a side effect for every nonzero posting, even though the stock SQL itself is
            // only returned.
            RepairListTable.InsertList(_db, 1, _pcode);

            StringBuilder builder = new StringBuilder();
            builder.Clear();

            if (_isUpdate)
            {
                // Update form is one CASE branch that matches all three keys and adds the
                // quantity, rounded to 5 decimals. Example: pcode 5, ocode 1, scode 2 and addQty
                // -7 give "WHEN pcode = 5 AND ocode = 1 AND scode = 2 THEN ROUND((qty + -7), 5)".
                builder.Append(string.Format(" WHEN pcode = {0} AND ocode = {1} AND scode = {2} THEN ROUND((qty + {3}), 5)", _pcode, _ocode, _scode, _addQty));
            }
            else
            {
                builder.Clear();
                // Insert form is a parenthesised tuple of pcode, ocode, scode and quantity ending
                // in "),", so consecutive fragments join into one VALUES list and the trailing
                // comma is left to the caller.
                builder.Append("(" + _pcode);
                _db.InsertAppendN(builder, _ocode);
                _db.InsertAppendN(builder, _scode);
                _db.InsertAppendN(builder, _addQty);
                builder.Append("),");
            }

            return builder.ToString();
        }

        /// <summary>
        /// _parm may be the master DataRow that supplies dealdate; when it is null, dealdate is
        /// read from makelist_m. Returns false on failed validation, on no new seq or when no row
        /// is written. Stock, lot and expiration work happens only after the INSERT succeeds.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm = null, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
                return false;

            DataRow dateRow = _parm as DataRow;
            // Checked on the incoming row before any seq is taken or any row is written.
            bool bIsMidInsertedRow = IsMidInsertedRow(_dtRow);

            int iSeqCode = GetNewDtlSeq(_dtRow);
            // A seq of zero or less means none could be allocated, so nothing is written.
            if (iSeqCode <= 0)
                return false;

            if (bIsMidInsertedRow)
                InsertMidRow(iSeqCode, _dtRow);

            string sSqlRes;
            StringBuilder builder = new StringBuilder();

            sSqlRes = string.Format("INSERT INTO {0} ( midx, seq, pcode, ocode, scode, unitqty, qty, badqty, recyleqty, price,", TABLE_NAME);
            // The makeord_wseq column is listed only when the AddonBelnenor option is on; the value
            // list below must follow the same condition or column and value counts will differ.
            if (GVar.ConfigDB.AddonBelnenor)
                sSqlRes += " makeord_wseq,";
            sSqlRes += "data_created, data_creator,data_updater) VALUES (";
            // Values are appended in the same order as the column list above, and makeord_wseq
            // follows the same AddonBelnenor condition.
            m_db.InsertAppendN(builder, _dtRow[MAST_CODE]);
            m_db.InsertAppendN(builder, iSeqCode);
            m_db.InsertAppendN(builder, _dtRow["pcode"]);
            m_db.InsertAppendN(builder, _dtRow["ocode"]);
            m_db.InsertAppendN(builder, _dtRow["scode"]);
            m_db.InsertAppendN(builder, _dtRow["unitqty"]);
            m_db.InsertAppendN(builder, _dtRow["qty"]);
            m_db.InsertAppendN(builder, _dtRow["badqty"]);
            m_db.InsertAppendN(builder, _dtRow["recyleqty"]);
            m_db.InsertAppendN(builder, _dtRow["price"]);
            if (GVar.ConfigDB.AddonBelnenor)
                m_db.InsertAppendN(builder, _dtRow["makeord_wseq"]);
            m_db.InsertAppendN(builder, "NOW()");
            m_db.InsertAppendN(builder, _dtRow["data_creator"]);
            m_db.InsertAppendN(builder, _dtRow["data_updater"]);
            builder.Append(")");
            sSqlRes += builder.ToString();

            if (m_db.ExecuteNonQuery(sSqlRes) <= 0)
                return false;

            // Writing the new seq back and accepting changes lets InsertRowAfter (serials read
            // DET_SEQ) and the lot and expiration steps (which look the row up by midx and seq)
            // use the stored key.
            _dtRow[KeyField2] = iSeqCode;
            DateTime time = System.DateTime.Now;
            _dtRow["data_created"] = time;
            _dtRow["data_updated"] = time;
            _dtRow.AcceptChanges();

            // Posts stock only after the detail row exists in the table.
            InsertRowAfter(_dtRow);

            if (dateRow == null)
            {
                // Reads the deal date from the master when the caller did not pass a master row.
                sSqlRes = "SELECT dealdate FROM " + MST_TABLE_NAME + " WHERE midx = " + _dtRow[MAST_CODE].ToString();
                dateRow = m_db.GetDataRow(sSqlRes);
            }

            // The date is formatted as yyyy-MM-dd. No GoodsCard entry is added if the master row
            // is not found.
            if (null != dateRow)
                RepairListTable.InsertList(m_db, (int)RepairListTable.RepairListType.GoodsCard, (int)_dtRow["pcode"], ((DateTime)(dateRow["dealdate"])).ToString("yyyy-MM-dd"));

            if (GVar.ConfigDB.AddonLotManage)
            {
                // Rows whose table has a bom_lotcode column use the MES variant, which draws only
                // from that one lot code.
                if (_dtRow.Table.Columns.IndexOf("bom_lotcode") == -1)
                    InsertProduct_Lotcode(m_db, _dtRow);
                else
                    InsertProduct_Lotcode_Mes(m_db, _dtRow);
            }

            // Runs last because it first checks that the detail row exists in the table.
            InsertProduct_Expriation(m_db, _dtRow);

            return true;
        }

        /// <summary>
        /// Posts a newly inserted row's net quantity to current stock and refreshes the master
        /// price. Example: qty 10 and recyleqty 2 post -8 in JEONG mode, or +8 plus matching
        /// serials otherwise.
        /// </summary>
        private void InsertRowAfter(DataRow dtrow)
        {
            int pCode = (int)dtrow["pcode"];
            int sCode = (int)dtrow["scode"];
            int oCode = (int)dtrow["ocode"];
            double qty = (double)dtrow["qty"];  //수량
            double badQty = (double)dtrow["badqty"];  //폐기수량
            double recyleQty = (double)dtrow["recyleqty"];  //반품수량
            double totalQty = 0;

            totalQty = qty - recyleQty; //총 수량은 폐기되지않은 제품 + 반품제품 수만큼 다시 재고에 추가해준다.

            if (m_bStockChange == true)
            {
                _ = ProductTable.GetSetYn(pCode);

                if (m_BomMode == BomMode.JEONG)
                {
                    StockCurrentTable.UpdateQty(m_db, pCode, totalQty * -1, sCode, oCode);    //제품 수량업데이트
                }
                else
                {
                    StockCurrentTable.UpdateQty(m_db, pCode, totalQty, sCode, oCode);    //제품 수량업데이트

                    if (GVar.ConfigDB.AddonSerialManager)
                    {
                        ModSerial.SerialCreate(m_db, pCode, oCode, sCode, totalQty, SerialType.MAKEIN, "", (int)dtrow[MAST_CODE], (int)dtrow[DET_SEQ]);
                    }
                }
            }

            // Runs even when m_bStockChange is false, so the master price stays in step with the
            // detail rows.
            UpdateMastPrice((int)dtrow[MAST_CODE], "price");
        }

        /// <summary>
        /// _parm has the same meaning as in InsertRow, and it must be a DataRow with belnenor_type,
        /// makeord_midx and makeord_seq when the Belnenor path below is taken. The row must still
        /// hold its Original version when this is called.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
                return false;

            // The original values must be read here: after AcceptChanges further down, the
            // Original version equals the current one and every stock delta would be zero.
            int oldPCode = (int)_dtRow["pcode", DataRowVersion.Original];
            int oldSCode = (int)_dtRow["scode", DataRowVersion.Original];
            int oldOCode = (int)_dtRow["ocode", DataRowVersion.Original];
            double oldQty = (double)_dtRow["qty", DataRowVersion.Original];  //수량
            double oldBadQty = (double)_dtRow["badqty", DataRowVersion.Original];  //폐기수량
            double oldRecyleQty = (double)_dtRow["recyleqty", DataRowVersion.Original];  //반품수량

            DataRow dateRow = _parm as DataRow;

            string sSqlRes;
            StringBuilder builder = new StringBuilder();

            sSqlRes = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(builder, _dtRow, "pcode");
            m_db.UpdateAppendN(builder, _dtRow, "ocode");
            m_db.UpdateAppendN(builder, _dtRow, "scode");
            m_db.UpdateAppendN(builder, _dtRow, "unitqty");
            m_db.UpdateAppendN(builder, _dtRow, "qty");
            m_db.UpdateAppendN(builder, _dtRow, "badqty");
            m_db.UpdateAppendN(builder, _dtRow, "recyleqty");
            if (m_bRealCalcYn == false)
            {
                m_db.UpdateAppendN(builder, _dtRow, "price");
            }
            m_db.UpdateAppendN(builder, _dtRow, "data_updater");
            builder.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRow[KeyField], KeyField2, _dtRow[KeyField2]);
            sSqlRes += builder.ToString();

            // When no row is updated, the method returns before any stock or lot change.
            if (m_db.ExecuteNonQuery(sSqlRes) <= 0)

                return false;

            _dtRow["data_updated"] = System.DateTime.Now;
            _dtRow.AcceptChanges();

            int pCode = (int)_dtRow["pcode"];
            int sCode = (int)_dtRow["scode"];
            int oCode = (int)_dtRow["ocode"];
            double qty = (double)_dtRow["qty"];  //수량
            double badQty = (double)_dtRow["badqty"];  //폐기수량
            double recyleQty = (double)_dtRow["recyleqty"];  //반품수량
            double totalQty = 0;

            // Only the change in net quantity is posted. Example: old qty 10 with recyleqty 2 (net
            // 8), new qty 12 with recyleqty 1 (net 11), gives a delta of 3, posted as -3 in JEONG
            // mode and +3 otherwise.
            totalQty = (qty - recyleQty) - (oldQty - oldRecyleQty); //총 수량은 폐기되지않은 제품 + 반품제품 수만큼 다시 재고에 추가해준다.

            if (m_bStockChange == true)
            {
                // If any key changed, the old quantity is reversed on the old key and the new
                // quantity posted on the new key, both as qty minus recyleqty.
                if (pCode == oldPCode && sCode == oldSCode && oCode == oldOCode)
                {
                    if (m_BomMode == BomMode.JEONG)
                        StockCurrentTable.UpdateQty(m_db, pCode, totalQty * -1, sCode, oCode);    //제품 수량업데이트
                    else
                        StockCurrentTable.UpdateQty(m_db, pCode, totalQty, sCode, oCode);    //제품 수량업데이트
                }
                else if (m_BomMode == BomMode.JEONG)
                {
                    // Example in JEONG mode with old net 8 and new net 11: the old key gets +8
                    // back and the new key loses 11.
                    StockCurrentTable.UpdateQty(m_db, oldPCode, oldQty - oldRecyleQty, oldSCode, oldOCode);    //이전제품 수량업데이트
                    StockCurrentTable.UpdateQty(m_db, pCode, (qty - recyleQty) * -1, sCode, oCode);    //변경된 제품 수량업데이트
                }
                else
                {
                    StockCurrentTable.UpdateQty(m_db, oldPCode, (oldQty - oldRecyleQty) * -1, oldSCode, oldOCode);    //이전제품 수량업데이트
                    StockCurrentTable.UpdateQty(m_db, pCode, qty - recyleQty, sCode, oCode);    //변경된 제품 수량업데이트
                }
            }
            else  //정비료 진행하면서 수량 변경해줘야할 제품이라면
            {
                // With stock changes off, a row linked to a production-order work line
                // (makeord_wseq not 0) has its new qty copied into that order's raw-material row,
                // and the row is saved through the frame or door result screen chosen by
                // belnenor_type.
                if (GVar.ConfigDB.AddonBelnenor)
                {
                    if (GMod.ConvertToInt(_dtRow["makeord_wseq"].ToString()) != 0)
                    {
                        BelnenorMakeType type = (BelnenorMakeType)GMod.ConvertToInt(dateRow["belnenor_type"]);
                        string midx = dateRow["makeord_midx"].ToString();
                        string mseq = dateRow["makeord_seq"].ToString();
                        string makeordwseq = _dtRow["makeord_wseq"].ToString();

                        MakeOrdBelnenorRawTable wRow = new MakeOrdBelnenorRawTable(GVar.Db, type);
                        DataRow wProRow = wRow.GetDataRow(midx, mseq, makeordwseq);

                        wProRow["qty"] = _dtRow["qty"];
                        wProRow["data_updater"] = _dtRow["data_updater"];

                        if (type == BelnenorMakeType.FRAME)
                        {
                            MakeOrdBelnenorResultFrameManageUC wFr = new MakeOrdBelnenorResultFrameManageUC();
                            wFr.UpdateDetail_Raw(wProRow, "", -1);
                        }
                        else
                        {
                            MakeOrdBelnenorResultDoorManageUC wDo = new MakeOrdBelnenorResultDoorManageUC();
                            wDo.UpdateDetail_Raw(wProRow, "", -1);
                        }
                    }
                }
            }
            // Recomputed on every successful update, whether or not stock was posted.
            UpdateMastPrice((int)_dtRow[KeyField], "price");

            if (dateRow == null)
            {
                sSqlRes = "SELECT dealdate FROM " + MST_TABLE_NAME + " WHERE midx = " + _dtRow[KeyField].ToString();
                dateRow = m_db.GetDataRow(sSqlRes);
            }

            if (null != dateRow)
                RepairListTable.InsertList(m_db, (int)RepairListTable.RepairListType.GoodsCard, pCode, ((DateTime)(dateRow["dealdate"])).ToString("yyyy-MM-dd"));

            // Lot allocation is redone on every update, because both lot methods first delete the
            // row's existing allocation.
            if (GVar.ConfigDB.AddonLotManage)
            {
                if (_dtRow.Table.Columns.IndexOf("bom_lotcode") == -1)
                    InsertProduct_Lotcode(m_db, _dtRow);
                else
                    InsertProduct_Lotcode_Mes(m_db, _dtRow);
            }

            // Expiration allocation is redone only when a key or the net quantity changed.
            if (pCode != oldPCode || sCode != oldSCode || oCode != oldOCode || ((qty - recyleQty) != (oldQty - oldRecyleQty)))
                InsertProduct_Expriation(m_db, _dtRow);

            return true;
        }

        /// <summary>
        /// Reads the detail row together with its master deal date before deleting it, because
        /// neither can be read afterwards. Allocated expiration and lot stock is returned before
        /// the delete, and current stock is reversed after it.
        /// </summary>
        public override bool DeleteRow(string _mastCode, string _detSeq, bool _isCheckedValidity = false)
        {
            string sql = string.Empty;
            int pCode = -1;
            int sCode = -1;
            int oCode = -1;
            double qty = 0;
            double totalQty = 0;
            DataTable _dataTable = null;

            sql = "SELECT a.pcode, a.ocode, a.scode, a.qty, a.badqty, a.recyleqty, b.dealdate";
            sql += " FROM makelist_d AS a";
            sql += " INNER JOIN makelist_m as b on a.midx = b.midx";
            sql += " WHERE";
            sql = sql + " a.midx = " + GMod.ConvertToInt(_mastCode);
            sql = sql + " AND a.seq = " + GMod.ConvertToInt(_detSeq);
            _dataTable = GVar.Db.GetDataTable(sql);

            // When no row matches, pCode stays -1 and the stock reversal below is skipped.
            if (_dataTable.Rows.Count > 0)
            {
                pCode = (int)_dataTable.Rows[0]["pcode"];
                sCode = (int)_dataTable.Rows[0]["scode"];
                oCode = (int)_dataTable.Rows[0]["ocode"];
                qty = (double)_dataTable.Rows[0]["qty"];  //수량
                double badQty = (double)_dataTable.Rows[0]["badqty"];  //폐기수량
                double recyleQty = (double)_dataTable.Rows[0]["recyleqty"];  //반품수량
                totalQty = (qty - recyleQty);   //총 수량은 폐기되지않은 제품 + 반품제품 수만큼 다시 재고에 추가해준다.
            }

            // Validation runs after the read, so the values above are already loaded even when the
            // delete is refused.
            if (!_isCheckedValidity && !IsValidDelete(_mastCode, _detSeq))
                return false;

            if (GVar.ConfigDB.AddonExpriation)
            {
                sql = " SELECT expriation_midx, expriation_date, qty";
                sql += " FROM makelist_d_expriation";
                sql = sql + " WHERE midx =" + GMod.ConvertToInt(_mastCode);
                sql = sql + " AND seq =" + GMod.ConvertToInt(_detSeq);
                DataTable dtExpriation = GVar.Db.GetDataTable(sql);
                foreach (DataRow dr in dtExpriation.Rows)
                {
                    // Allocation consumed stock with a positive quantity, so passing the negated
                    // allocated qty puts it back on that expiration lot.
                    _ = ExpriationStockTable.DBUpdateJego(GVar.Db, dr["expriation_midx"].ToString(), -1 * GMod.ConvertToDouble(dr["qty"]));
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                sql = " SELECT mj_lot_midx, lot_code, qty";
                sql += " FROM makelist_d_mj_lot";
                sql = sql + " WHERE midx =" + GMod.ConvertToInt(_mastCode);
                sql = sql + " AND seq =" + GMod.ConvertToInt(_detSeq);
                DataTable dtExpriation = GVar.Db.GetDataTable(sql);
                foreach (DataRow dr in dtExpriation.Rows)
                {
                    // Same reversal for lot stock, one call for each recorded lot allocation.
                    _ = MjLotStockTable.DBUpdateJego(GVar.Db, dr["mj_lot_midx"].ToString(), -1 * GMod.ConvertToDouble(dr["qty"]));
                }
            }

            // If no row is deleted, the user is shown a failure message and no stock is reversed.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _mastCode, KeyField2, _detSeq) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            if (m_bStockChange == true && pCode != -1)
            {
                // The signs are the reverse of InsertRowAfter: JEONG puts the net back, and other
                // modes take it out and remove the line's MAKEIN serials.
                if (totalQty != 0)
                {
                    if (m_BomMode == BomMode.JEONG)
                    {
                        StockCurrentTable.UpdateQty(m_db, pCode, totalQty, sCode, oCode);    //제품 수량업데이트
                    }
                    else
                    {
                        StockCurrentTable.UpdateQty(m_db, pCode, totalQty * -1, sCode, oCode);    //제품 수량업데이트

                        if (GVar.ConfigDB.AddonSerialManager)
                            ModSerial.SerialAllDel_Mast(SerialType.MAKEIN, int.Parse(_mastCode), int.Parse(_detSeq));
                    }
                }
            }

            // The GoodsCard entry uses the deal date read before the delete.
            UpdateMastPrice(int.Parse(_mastCode), "price");
            RepairListTable.InsertList(m_db, (int)RepairListTable.RepairListType.GoodsCard, pCode, ((DateTime)(_dataTable.Rows[0]["dealdate"])).ToString("yyyy-MM-dd"));

            return true;
        }

        /// <summary>
        /// In JEONG mode, sets the master unit price to the net-quantity-weighted detail cost
        /// divided by the master's good quantity; other modes do nothing. Example: details with net
        /// 8 at 100 and net 5 at 40 total 1000, and a master with qty 12 and badqty 2 gives a price
        /// of 100. The statement runs through GVar.Db and its result is not checked.
        /// </summary>
        public void UpdateMastPrice(int _iMidx, string _sColPrice = "price")
        {
            string strSql = string.Empty;
            string strTemp = string.Empty;
            if (m_BomMode == BomMode.JEONG)
            {
                strSql = "UPDATE makelist_m AS a";
                strSql += string.Format(" SET a.price = ((SELECT SUM((b.qty - b.recyleqty) * b.price) FROM makelist_d AS b WHERE b.midx = {0}) / (a.qty - a.badqty))", _iMidx);
                strSql = strSql + " WHERE a.midx = " + _iMidx.ToString();
                GVar.Db.ExecuteNonQuerySilent(strSql);
            }
        }

        /// <summary>
        /// Adds no rule of its own; the base check decides.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            return true;
        }

        /// <summary>
        /// 등록된 정보가 유효한지 체크
        /// </summary>
        /// <param name="_mastCode"></param>
        /// <returns></returns>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            // Only the master code is passed to the base check; the detail seq is not used.
            if (!base.IsValidDelete(_mastCode))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dataRow = base.GetNewRow(_dtTable);

            return dataRow;
        }

        /// <summary>
        /// Allocates a JEONG line's net quantity from expiration stock, earliest expiring first.
        /// Returns true when the feature is off or does not apply, and false when the row, product
        /// flag, quantity or stock rules it out or a record cannot be written.
        /// </summary>
        public bool InsertProduct_Expriation(Database _db, DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonExpriation)
                return true;

            if (m_bAutoExpriation == false)
                return true;

            if (m_BomMode != BomMode.JEONG || m_bStockChange == false)
                return true;

            // Auto-allocation also needs this config value to be something other than "0", which
            // is its default.
            if (GVar.ConfigDB.GetValue("소비기한_자동출고", "0").ToString() == "0")
                return true;

            string midx = _nRow["midx"].ToString();
            string seq = _nRow["seq"].ToString();
            string pcode = _nRow["pcode"].ToString();
            string sql = string.Empty;

            if (!_db.IsExistRow(TABLE_NAME, "midx = " + midx + " AND seq = " + seq))
                return false;

            // 기존 출고내역 삭제
            if (_db.IsExistRow("makelist_d_expriation", "midx = " + midx + " AND seq = " + seq))
                ExpriationStockTable.DeleteMakeExpriation(_db, midx, seq, "");

            int expriationyn = 0;
            // The row's own expriation_yn is used when that column is present and not null;
            // otherwise the product master's value is used, and a missing value counts as 0.
            if (_nRow.Table.Columns.IndexOf("expriation_yn") != -1 && _nRow["expriation_yn"] != DBNull.Value)
                expriationyn = GMod.ConvertToInt(_nRow["expriation_yn"]);
            else
            {
                object obj = _db.ExecuteScalarObject("SELECT expriation_yn FROM product_m WHERE code = " + pcode);
                expriationyn = (obj == null || obj == DBNull.Value) ? 0 : GMod.ConvertToInt(obj);
            }

            if (expriationyn == 0)
                return false;

            // Like stock, only qty minus recyleqty is allocated.
            double remainQty = GMod.ConvertToDouble(_nRow["qty"]) - GMod.ConvertToDouble(_nRow["recyleqty"]);
            if (remainQty <= 0)
                return false;

            sql = "SELECT a.* FROM expriation_stock AS a";
            sql += " WHERE";
            sql = sql + " a.pcode = " + pcode;
            sql = sql + " AND a.ocode = " + _nRow["ocode"].ToString();
            sql = sql + " AND a.scode = " + _nRow["scode"].ToString();
            // Under WMS the search is narrowed to the same rcode and rccode only when the row
            // carries both columns.
            if (GVar.ConfigDB.AddonWms)
            {
                if (_nRow.Table.Columns.IndexOf("rcode") != -1 && _nRow.Table.Columns.IndexOf("rccode") != -1)
                {
                    sql = sql + " AND a.rcode = " + _nRow["rcode"].ToString();
                    sql = sql + " AND a.rccode = " + _nRow["rccode"].ToString();
                }
            }
            sql += " AND a.c_qty > 0";
            // Earliest expiration date is consumed first, then lower midx.
            sql += " ORDER BY a.expriation_date ASC, a.midx";
            DataTable dataTable = _db.GetDataTable(sql);

            if (dataTable == null || dataTable.Rows.Count == 0)
                return false;

            // Each lot gives the smaller of its c_qty and what is still needed. Example: needing 7
            // from lots of 5 and 4 takes 5, then 2, and stops.
            foreach (DataRow dr in dataTable.Rows)
            {
                double useQty = (double)dr["c_qty"];

                if (remainQty <= useQty)
                    useQty = remainQty;

                if (ExpriationStockTable.DBUpdateJego(_db, dr["midx"].ToString(), useQty))
                {
                    if (!ExpriationStockTable.InsertSaleProduct(_db, _nRow, dr, useQty, "makelist_d_expriation"))
                    {
                        // If the allocation record cannot be written, the lot's quantity is
                        // restored and the method stops with false.
                        ExpriationStockTable.DBUpdateJego(_db, dr["midx"].ToString(), -1 * useQty);
                        return false;
                    }
                    // Rounding to 5 decimals keeps fractional quantities from leaving a tiny
                    // remainder that would prevent the loop from ending.
                    remainQty = Math.Round(remainQty - useQty, 5);
                    if (remainQty <= 0)
                        break;
                }
            }
            // Also true when the available stock covered only part of the quantity.
            return true;
        }

        /// <summary>
        /// Allocates a line's full qty (not the net of recyleqty) from lot stock when the product
        /// is lot-managed. The line's existing lot allocation is cleared before the auto-issue
        /// config check, so with auto-issue off the allocation is still removed and the method
        /// returns true.
        /// </summary>
        public bool InsertProduct_Lotcode(Database _db, DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonLotManage)
                return true;

            string sqlWhere = string.Empty;
            string sql = string.Empty;
            string sqlFromMast = string.Empty;
            string sqlFromSlave = string.Empty;
            string sqlResult = string.Empty;

            if (!_db.IsExistRow(TABLE_NAME, "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                return false;

            // 기존 출고내역 삭제
            if (_db.IsExistRow("makelist_d_mj_lot", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                MjLotStockTable.DeleteMakeLotCode(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), "");

            if (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "0")
                return true;

            string pCode = string.Empty;
            string oCode = string.Empty;
            string sCode = string.Empty;
            string rCode = string.Empty;
            string rcCode = string.Empty;

            // When the row has no mj_lot_yn column, the key values and flag are read from the
            // database, and ocode comes from the master row.
            if (_nRow.Table.Columns.IndexOf("mj_lot_yn") == -1)
            {
                sql = "SELECT";
                sql += " d.pcode, s.ocode, d.scode, p.mj_lot_yn";
                if (GVar.ConfigDB.AddonWms)
                    sql += " , d.rcode, d.rccode";
                sql += " FROM makelist_m AS s";
                sql += " INNER JOIN makelist_d AS d ON s.midx = d.midx";
                sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sql += " WHERE";
                sql = sql + " d.midx = " + _nRow[MAST_CODE].ToString();
                sql = sql + " AND d.seq = " + _nRow[DET_SEQ].ToString();

                DataRow dataRow = _db.GetDataRow(sql);

                if (dataRow == null)
                    return false;

                // A lot flag of 0 means the product is not lot-managed, so nothing is allocated.
                if (Convert.ToSByte(dataRow["mj_lot_yn"]) == 0)
                    return false;

                pCode = dataRow["pcode"].ToString();
                oCode = dataRow["ocode"].ToString();
                sCode = dataRow["scode"].ToString();

                if (GVar.ConfigDB.AddonWms)
                {
                    rCode = dataRow["rcode"].ToString();
                    rcCode = dataRow["rccode"].ToString();
                }
            }
            else
            {
                if (Convert.ToSByte(_nRow["mj_lot_yn"]) == 0)
                    return false;

                pCode = _nRow["pcode"].ToString();
                oCode = _nRow["ocode"].ToString();
                sCode = _nRow["scode"].ToString();

                if (GVar.ConfigDB.AddonWms)
                {
                    rCode = _nRow["rcode"].ToString();
                    rcCode = _nRow["rccode"].ToString();
                }
            }

            if (double.Parse(_nRow["qty"].ToString()) <= 0)
                return false;

            double remainQty = (double)_nRow["qty"];  //재료수량
            double useQty = 0;  //작성할 수량

            sql = "SELECT a.* FROM mj_lot_stock AS a";
            sql += " WHERE";
            sql = sql + " a.pcode = " + pCode;
            sql = sql + " AND a.ocode = " + oCode;
            sql = sql + " AND a.scode = " + sCode;
            if (GVar.ConfigDB.AddonWms)
            {
                sql = sql + " AND a.rcode = " + rCode;
                sql = sql + " AND a.rccode = " + rcCode;
            }
            sql += " AND a.c_qty > 0";
            // This order is replaced by the in-memory Select below, which walks the lots by
            // ascending lot_code and then midx.
            sql += " ORDER BY a.lot_code DESC, a.in_type, a.midx";
            DataTable dataTable = _db.GetDataTable(sql);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // c_qty > 0
                sqlWhere = " c_qty > 0";

                DataRow[] listRow = dataTable.Select(sqlWhere, "pcode, lot_code ASC, midx");

                if (listRow.Length == 0)
                    return false;

                useQty = 0;
                // Example: qty 10 with lots of 6 and 7 takes 6 from the first, then 4 from the
                // second, and stops.
                for (int i = 0; i < listRow.Length; i++)
                {
                    string strLotCode = listRow[i]["lot_code"].ToString();
                    useQty = (double)listRow[i]["c_qty"];
                    if (remainQty <= useQty)
                        useQty = remainQty;

                    if (MjLotStockTable.DBUpdateJego(_db, listRow[i]["midx"].ToString(), useQty))
                    {
                        // If the allocation record cannot be written, the lot's quantity is
                        // restored and the loop moves on to the next lot.
                        if (!MjLotStockTable.InsertSaleProduct(_db, _nRow, listRow[i], useQty, "makelist_d_mj_lot"))
                        {
                            MjLotStockTable.DBUpdateJego(_db, listRow[i]["midx"].ToString(), -1 * useQty);
                        }
                    }

                    // Lowers the in-memory c_qty so the cached table matches what was taken.
                    listRow[i]["c_qty"] = (double)listRow[i]["c_qty"] - useQty;
                    dataTable.AcceptChanges();

                    remainQty -= useQty;
                    if (remainQty == 0)
                        break;
                }
            }
            // Returns true even when no lot stock was found.
            return true;
        }

        /// <summary>
        /// Works like InsertProduct_Lotcode, but always runs regardless of the auto-issue config
        /// and draws only from stock whose lot_code equals the row's bom_lotcode.
        /// </summary>
        public bool InsertProduct_Lotcode_Mes(Database _db, DataRow _nRow)
        {
            if (!GVar.ConfigDB.AddonLotManage)
                return true;

            string sqlWhere = string.Empty;
            string sql = string.Empty;
            string sqlFromMast = string.Empty;
            string sqlFromSlave = string.Empty;
            string sqlResult = string.Empty;

            if (!_db.IsExistRow(TABLE_NAME, "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                return false;

            // 기존 출고내역 삭제
            if (_db.IsExistRow("makelist_d_mj_lot", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()))
                MjLotStockTable.DeleteMakeLotCode(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), "");

            string pCode = string.Empty;
            string oCode = string.Empty;
            string sCode = string.Empty;
            string rCode = string.Empty;
            string rcCode = string.Empty;

            if (_nRow.Table.Columns.IndexOf("mj_lot_yn") == -1)
            {
                sql = "SELECT";
                sql += " d.pcode, s.ocode, d.scode, p.mj_lot_yn";
                if (GVar.ConfigDB.AddonWms)
                    sql += " , d.rcode, d.rccode";
                sql += " FROM makelist_m AS s";
                sql += " INNER JOIN makelist_d AS d ON s.midx = d.midx";
                sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sql += " WHERE";
                sql = sql + " d.midx = " + _nRow[MAST_CODE].ToString();
                sql = sql + " AND d.seq = " + _nRow[DET_SEQ].ToString();

                DataRow dataRow = _db.GetDataRow(sql);

                if (dataRow == null)
                    return false;

                if (Convert.ToSByte(dataRow["mj_lot_yn"]) == 0)
                    return false;

                pCode = dataRow["pcode"].ToString();
                oCode = dataRow["ocode"].ToString();
                sCode = dataRow["scode"].ToString();

                if (GVar.ConfigDB.AddonWms)
                {
                    rCode = dataRow["rcode"].ToString();
                    rcCode = dataRow["rccode"].ToString();
                }
            }
            else
            {
                if (Convert.ToSByte(_nRow["mj_lot_yn"]) == 0)
                    return false;

                pCode = _nRow["pcode"].ToString();
                oCode = _nRow["ocode"].ToString();
                sCode = _nRow["scode"].ToString();

                if (GVar.ConfigDB.AddonWms)
                {
                    rCode = _nRow["rcode"].ToString();
                    rcCode = _nRow["rccode"].ToString();
                }
            }

            if (double.Parse(_nRow["qty"].ToString()) <= 0)
                return false;

            double remainQty = (double)_nRow["qty"];  //재료수량
            double useQty = 0;  //작성할 수량

            sql = "SELECT a.* FROM mj_lot_stock AS a";
            sql += " WHERE";
            sql = sql + " a.pcode = " + pCode;
            sql = sql + " AND a.ocode = " + oCode;
            sql = sql + " AND a.scode = " + sCode;
            if (GVar.ConfigDB.AddonWms)
            {
                sql = sql + " AND a.rcode = " + rCode;
                sql = sql + " AND a.rccode = " + rcCode;
            }
            sql += " AND a.c_qty > 0";

            // 로트 추가
            sql = sql + " AND a.lot_code  = '" + _nRow["bom_lotcode"].ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
            sql += " ORDER BY a.lot_code DESC, a.in_type, a.midx";
            DataTable dataTable = _db.GetDataTable(sql);

            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // c_qty > 0
                sqlWhere = " c_qty > 0";

                DataRow[] listRow = dataTable.Select(sqlWhere, "pcode, lot_code ASC, midx");

                if (listRow.Length == 0)
                    return false;

                useQty = 0;
                for (int i = 0; i < listRow.Length; i++)
                {
                    string strLotCode = listRow[i]["lot_code"].ToString();
                    useQty = (double)listRow[i]["c_qty"];
                    if (remainQty <= useQty)
                        useQty = remainQty;

                    // A failed allocation record restores the lot's quantity, and the loop
                    // continues.
                    if (MjLotStockTable.DBUpdateJego(_db, listRow[i]["midx"].ToString(), useQty))
                    {
                        if (!MjLotStockTable.InsertSaleProduct(_db, _nRow, listRow[i], useQty, "makelist_d_mj_lot"))
                            MjLotStockTable.DBUpdateJego(_db, listRow[i]["midx"].ToString(), -1 * useQty);
                    }

                    listRow[i]["c_qty"] = (double)listRow[i]["c_qty"] - useQty;
                    dataTable.AcceptChanges();

                    remainQty -= useQty;
                    if (remainQty == 0)
                        break;
                }
            }
            return true;
        }
    }
}
