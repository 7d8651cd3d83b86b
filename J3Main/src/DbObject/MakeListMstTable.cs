/*
 * Saves, edits and deletes production-run master rows in makelist_m and keeps dependent records in
 * step. Each write method builds its SQL text with the m_db append helpers, runs it, and then does
 * follow-up work: a StockCurrentTable.UpdateQty call, a RepairListTable entry, and, when
 * GVar.ConfigDB flags and BomMode.JEONG allow, expiry, lot and serial records. IsValidInput or
 * IsValidDelete runs first unless the caller passes _isCheckedValidity as true. UpdateRow reads
 * DataRowVersion.Original values, so the caller must not call AcceptChanges on the row before
 * passing it in. Row deletes remove makelist_d detail rows before the master row.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using MjLib;
using J3Main;



namespace J3Main.DbObject
{
    /// <summary>
    /// Master table for production runs. Each save, edit or delete also moves stock, the
    /// production-order made quantity and, when enabled, serial, expiry and lot records. Nearly all
    /// of that follow-up runs only in BomMode.JEONG.
    /// </summary>
    internal class MakeListMstTable : TableBase
    {
        public const string TABLE_NAME = "makelist_m";
        /// <summary>
        /// Detail table that shares the midx key with the master. Only the raw delete in DeleteRow
        /// uses this constant; the detail queries elsewhere name the table directly.
        /// </summary>
        public const string TABLE_DET_NAME = "makelist_d";
        /// <summary>
        /// Key column of both the master and detail tables, and the key handed to the base class.
        /// Lot stock rows are also read through this column name in UpdateRow.
        /// </summary>
        public const string CODE_FIELD = "midx";

        /// <summary>
        /// Set once in the constructor and never changed. It picks the JEONG or non-JEONG branch
        /// throughout, and it is passed on to each MakeListDetTable created here.
        /// </summary>
        private BomMode m_BomMode;

        public MakeListMstTable(MjLib.DB.Database _db, BomMode _bomMode)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
            m_BomMode = _bomMode;
        }
        /// <summary>
        /// The column list and the value list are built in parallel, so each optional column added
        /// to szSql needs a matching append in the same position under the same condition. If they
        /// differ, the column and value counts no longer match.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            //유효성 입력 검사
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow)) return false;

            //Insert Query Make
            string szSql;
            // Collects the VALUES part of the INSERT. It is appended to szSql only after the
            // column list is closed.
            StringBuilder szSqlFieldName = new StringBuilder();

            szSql = string.Format("INSERT INTO {0} (", TABLE_NAME);

            szSql += "dealdate, ocode, scode, ccode, pcode";
            // line_code is left out when AddonBritetiaCST is on. The value append further down
            // uses the same test.
            if (!GVar.ConfigDB.AddonBritetiaCST) szSql += ", line_code";
            if (GVar.ConfigDB.AddonBelnenor && m_BomMode == BomMode.JEONG)
                szSql += ", belnenor_type";
            szSql += ", qty_box, qty_bowl";
            szSql += ", qty_ea, qty, pcucost, pccost, badqty, recyleqty, price, remarks, maketype, makeord_midx, makeord_seq, makemode, ord_ccode, bomtype, bomtype_seq";
            szSql += ", data_created, data_creator,data_updater";
            // The expiry and lot columns are included only when their addon is on, the mode is
            // JEONG and the row value is not DBNull. The value appends use identical conditions.
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && _dtRow["expriation_date"] != DBNull.Value)
                szSql += ", expriation_date";
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && _dtRow["lot_code"] != DBNull.Value)
                szSql += ", lot_code";
            //more mes
            if (GVar.ConfigDB.AddonMesLink)
                szSql += ", mes_lot_code, mes_mft_name, mes_line_name";
            szSql += ") VALUES (";

            // dealdate is written as a full date-and-time string, whereas UpdateRow writes it
            // date-only.
            m_db.InsertAppendA(szSqlFieldName, Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendN(szSqlFieldName, _dtRow["ocode"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["scode"]);
            // A ccode of "0" is stored as null. For example, 0 inserts null and 12 inserts 12.
            // ord_ccode is handled the same way.
            if(_dtRow["ccode"].ToString()!="0") m_db.InsertAppendN(szSqlFieldName, _dtRow["ccode"]);
            else m_db.InsertAppendN(szSqlFieldName, null);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["pcode"]);

            if (!GVar.ConfigDB.AddonBritetiaCST) m_db.InsertAppendN(szSqlFieldName, _dtRow["line_code"]);

            if (GVar.ConfigDB.AddonBelnenor && m_BomMode == BomMode.JEONG)
                m_db.InsertAppendN(szSqlFieldName, _dtRow["belnenor_type"]);

            m_db.InsertAppendN(szSqlFieldName, _dtRow["qty_box"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["qty_bowl"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["qty_ea"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["qty"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["pcucost"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["pccost"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["badqty"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["recyleqty"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["price"]);
            m_db.InsertAppendA(szSqlFieldName, _dtRow["remarks"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["maketype"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["makeord_midx"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["makeord_seq"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["makemode"]);
            if(_dtRow["ord_ccode"].ToString()!="0") m_db.InsertAppendN(szSqlFieldName, _dtRow["ord_ccode"]);
            else m_db.InsertAppendN(szSqlFieldName, null);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["bomtype"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["bomtype_seq"]);
            // The literal NOW() makes the database clock set data_created. The in-memory row
            // instead gets the local clock after the insert, so the two times can differ slightly.
            m_db.InsertAppendN(szSqlFieldName, "NOW()");
            m_db.InsertAppendN(szSqlFieldName, _dtRow["data_creator"]);
            m_db.InsertAppendN(szSqlFieldName, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && _dtRow["expriation_date"] != DBNull.Value)
                m_db.InsertAppendA(szSqlFieldName, Convert.ToDateTime(_dtRow["expriation_date"]).ToString("yyyy-MM-dd HH:mm:ss"));

            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && _dtRow["lot_code"] != DBNull.Value)
                m_db.InsertAppendA(szSqlFieldName, _dtRow["lot_code"]);

            //more mes
            if(GVar.ConfigDB.AddonMesLink)
            {
                m_db.InsertAppendA(szSqlFieldName, _dtRow["mes_lot_code"]);
                m_db.InsertAppendA(szSqlFieldName, _dtRow["mes_mft_name"]);
                m_db.InsertAppendA(szSqlFieldName, _dtRow["mes_line_name"]);
            }

            szSqlFieldName.Append(")");

            szSql += szSqlFieldName.ToString();

            // If no row was inserted, the method returns before any stock, repair-list or expiry
            // work runs.
            if (m_db.ExecuteNonQuery(szSql) <= 0) return false;

            // The new key is written back to the row because InsertRowAfter reads
            // dtrow[CODE_FIELD] for serial creation. The base class was given CODE_FIELD as its
            // key field.
            int iMidx = m_db.GetLastInsertID();
            _dtRow[KeyField] = iMidx;

            //등록자, 등록일 등 넣기
            DateTime now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            // AcceptChanges makes the saved values the row's Original version, and a later
            // UpdateRow computes its differences from that version.
            _dtRow.AcceptChanges();

            //[완료 후 루틴]
            InsertRowAfter(_dtRow);

            return true;
        }

        /// <summary>
        /// Direct casts such as (int) and (double) need the columns to hold exactly those types. A
        /// DBNull in pcode, scode, ocode, qty, badqty or recyleqty throws InvalidCastException.
        /// </summary>
        private void InsertRowAfter(DataRow dtrow)
        {
            int iPCode = (int)dtrow["pcode"];
            int iSCode = (int)dtrow["scode"];
            int iOCode = (int)dtrow["ocode"];
            double dQty = (double)dtrow["qty"];
            double dRepaired = (double)dtrow["badqty"];
            double dRecRepaired = (double)dtrow["recyleqty"];
            // The good quantity, qty minus badqty. For example, qty 10.5 with badqty 0 gives 10.5,
            // and qty 12.5 with badqty 0.5 gives 12.
            double dLastQty = dQty - dRepaired;

            ProductTable.GetSetYn(iPCode, null);

            //재고관리쪽 출고 차감
            if (m_BomMode == BomMode.JEONG)
            {
                // In JEONG mode the positive good quantity is applied. The else branch applies the
                // negative full quantity instead. For example, qty 10 with badqty 2 passes 8 in
                // JEONG mode and -10 otherwise.
                StockCurrentTable.UpdateQty(m_db, iPCode, dLastQty, iSCode, iOCode);

                // 관리번호 : 제조내역입력 관리정보 저장
                if (GVar.ConfigDB.AddonSerialManager)
                    BaseClasses.ModSerial.SerialCreate(m_db, iPCode, iOCode, iSCode, dLastQty, SerialType.MAKEIN, 
                                                       "", (int)dtrow[CODE_FIELD], 0);
            }
            else // 예외인 경우, 재고 증가
            {
                StockCurrentTable.UpdateQty(m_db, iPCode, dQty * -1, iSCode, iOCode);
            }
            // This runs in both modes, after the stock change. It passes the deal date without the
            // time.
            RepairListTable.InsertList(m_db, 4, iPCode, ((DateTime)dtrow["dealdate"]).ToString("yyyy-MM-dd"));
            //소비기한 재고 관리
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && dtrow["expriation_date"].ToString() != string.Empty)
                ExpriationStockTable.DBInsertMain(m_db, 5, dtrow);

            //LOT 재고 관리
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && dtrow["lot_code"].ToString() != string.Empty)
                MjLotStockTable.DBInsertMain(m_db, 5, dtrow);
        }

        /// <summary>
        /// This works on differences between the row's Original and current versions. A row in
        /// Added state has no Original version, so reading it throws.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            //유효성 입력 검사
            if (!_isCheckedValidity)
                if (!IsValidInput(SaveMode.EDIT, _dtRow)) return false;

            //기존 라인코드(재고처리이전)
            int iSLINE = -1;
            if (!GVar.ConfigDB.AddonBritetiaCST)
                iSLINE = (int)_dtRow["line_code", DataRowVersion.Original];

            // The Original values are captured before the AcceptChanges call further down, because
            // AcceptChanges overwrites them with the current values.
            int iPcode = (int)_dtRow["pcode", DataRowVersion.Original];
            int iScode = (int)_dtRow["scode", DataRowVersion.Original];
            int iOcode = (int)_dtRow["ocode", DataRowVersion.Original];
            double dQty = GMod.ConvertToDouble(_dtRow["qty", DataRowVersion.Original]);
            double dRepaired = GMod.ConvertToDouble(_dtRow["badqty", DataRowVersion.Original]);
            double dRecRepaired = GMod.ConvertToDouble(_dtRow["recyleqty", DataRowVersion.Original]);
            int iMakeOrdMidx = -1;
            int iMakeOrdSeq = -1;
            // The production-order link is read from the current version. If the link was edited,
            // the quantity difference goes to the newly linked order line.
            iMakeOrdMidx = GMod.ConvertToInt(_dtRow["makeord_midx"].ToString());
            iMakeOrdSeq = GMod.ConvertToInt(_dtRow["makeord_seq"].ToString());

            //Update Query Make
            string szSql;
            StringBuilder szSqlFieldName = new StringBuilder();

            szSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // dealdate is saved date-only here, while InsertRow writes it with the time.
            string szDealDate = Convert.ToDateTime(_dtRow["dealdate"]).ToString("yyyy-MM-dd");
            m_db.UpdateAppendA(szSqlFieldName, "dealdate", szDealDate);
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "ocode");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "scode");
            // A "0" ccode or ord_ccode is written as null, as in InsertRow.
            if (_dtRow["ccode"].ToString() != "0") m_db.UpdateAppendN(szSqlFieldName, _dtRow, "ccode");
            else m_db.UpdateAppendN(szSqlFieldName, "ccode", null);
            if (_dtRow["ord_ccode"].ToString() != "0") m_db.UpdateAppendN(szSqlFieldName, _dtRow, "ord_ccode");
            else m_db.UpdateAppendN(szSqlFieldName, "ord_ccode", null);

            if (!GVar.ConfigDB.AddonBritetiaCST) m_db.UpdateAppendN(szSqlFieldName, _dtRow, "line_code");

            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "pcode");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "qty_box");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "qty_bowl");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "qty_ea");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "qty");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "pcucost");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "pccost");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "badqty");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "recyleqty");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "price");
            m_db.UpdateAppendA(szSqlFieldName, _dtRow, "remarks");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "maketype");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "makeord_midx");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "makeord_seq");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "makemode");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "bomtype");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "bomtype_seq");
            m_db.UpdateAppendN(szSqlFieldName, _dtRow, "data_updater");
            // When expiry_date or lot_code is DBNull, its column is simply not in the SET list, so
            // the stored value stays unchanged.
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && _dtRow["expriation_date"] != DBNull.Value)
            {
                string szExprDate = Convert.ToDateTime(_dtRow["expriation_date"]).ToString("yyyy-MM-dd");
                m_db.UpdateAppendA(szSqlFieldName, "expriation_date", szExprDate);
            }
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && _dtRow["lot_code"] != DBNull.Value)
                m_db.UpdateAppendA(szSqlFieldName, _dtRow, "lot_code");

            // The WHERE clause uses the row's current key value.
            szSqlFieldName.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            szSql += szSqlFieldName.ToString();

            // If no row was updated, the method returns false and no stock or expiry work is done.
            if (m_db.ExecuteNonQuery(szSql) <= 0) return false;
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            //[완료후 루틴]
            int iSLINE_NEW = -1;

            if (!GVar.ConfigDB.AddonBritetiaCST)
                iSLINE_NEW = (int)_dtRow["line_code"];

            int pcode = (int)_dtRow["pcode"];
            int scode = (int)_dtRow["scode"];
            int ocode = (int)_dtRow["ocode"];
            double qty = GMod.ConvertToDouble(_dtRow["qty"]);
            double drepaired = GMod.ConvertToDouble(_dtRow["badqty"]);
            double drecrepaired = GMod.ConvertToDouble(_dtRow["recyleqty"]);
            // Example: Original qty 10 and badqty 1, changed to qty 13 and badqty 2. That gives
            // dQtyPersent 3, dRepairPercent 1 and dQtyRepairPersent 2, which is the change in good
            // quantity from 9 to 11.
            double dQtyPersent = qty - dQty;
            double dRepairPercent = drepaired - dRepaired;
            double dQtyRepairPersent = dQtyPersent - dRepairPercent;

            //master 고유번호가 변하지 않았다면.      
            if (pcode == iPcode && scode == iScode && ocode == iOcode)
            {
                //재고관리상에서 차감된 수량만큼만 더해줌.
                if (m_BomMode == BomMode.JEONG)
                {
                    // In the example this applies +2. UpdateMakeOrdMqty then gets -3, which raises
                    // makeqty by 3 because that method subtracts its argument.
                    StockCurrentTable.UpdateQty(m_db, pcode, dQtyRepairPersent, scode, ocode, false, false, -1, -1, -1); //(출고수량 - 불량수량) - (출고수량-불량수량)
                    UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dQtyPersent * -1); //생산제품수량
                }
                else
                {
                    // In the example, non-JEONG mode applies -3 to stock.
                    StockCurrentTable.UpdateQty(m_db, pcode, dQtyPersent * -1, scode, ocode, false, false, -1, -1, -1); // -(출고수량)
                    UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dQtyPersent * -1); //생산제품수량
                }
            }
            else
            {
                //재고관리상에서 고유번호가 변했다면 기존 재고에서 출고된 수량만큼 차감하고 새로운 고유번호의 재고를 출고된 수량만큼 더해줌.
                if (m_BomMode == BomMode.JEONG)
                {
                    // With changed keys in the example, the old keys get -9 and the new keys get
                    // +11. In non-JEONG mode the old keys get +10 and the new keys get -13. The
                    // production-order quantity is not adjusted in this branch.
                    StockCurrentTable.UpdateQty(m_db, iPcode, (dQty - dRepaired) * -1, iScode, iOcode);
                    StockCurrentTable.UpdateQty(m_db, pcode, qty - drepaired, scode, ocode);
                }
                else
                {
                    StockCurrentTable.UpdateQty(m_db, iPcode, dQty, iScode, iOcode);
                    StockCurrentTable.UpdateQty(m_db, pcode, qty * -1, scode, ocode);
                }
            }

            // Only the current pcode is recorded here, even when the product was changed.
            RepairListTable.InsertList(m_db, 4, pcode, ((DateTime)_dtRow["dealdate"]).ToString("yyyy-MM-dd"));

            //소비기한 재고관리
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG))
            {
                DataRow row = null;
                // If an expiry stock record exists, it is deleted when the expiry date was cleared
                // and updated otherwise. In the deleted case, expriation_midx is also cleared on
                // the row. If no record exists, a new one is inserted.
                if (ExpriationStockTable.GetExpStockRow(m_db, 5, _dtRow, out row))
                {
                    if (_dtRow["expriation_date"].ToString() == "")
                    {
                        ExpriationStockTable.DBDeleteMain(m_db, int.Parse(row["expriation_midx"].ToString()));
                        _dtRow["expriation_midx"] = DBNull.Value;
                        _dtRow.AcceptChanges();
                    }
                    else
                        ExpriationStockTable.DBUpdateMain(m_db, 5, _dtRow, row);

                }
                else
                    ExpriationStockTable.DBInsertMain(m_db, 5, _dtRow);
            }

            //LOT 재고관리
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG))
            {
                DataRow lotRow = null;
                // The lot record follows the same pattern as expiry. The difference is that a new
                // lot record is inserted only when lot_code is non-empty.
                if (MjLotStockTable.GetExpStockRow(m_db, 5, _dtRow, out lotRow))
                {
                    if (_dtRow["lot_code"].ToString() == "")
                    {
                        // The lot stock record's own id is read through its midx column.
                        MjLotStockTable.DBDeleteMain(m_db, int.Parse(lotRow[CODE_FIELD].ToString()));
                        _dtRow["mj_lot_midx"] = DBNull.Value;
                        _dtRow.AcceptChanges();
                    }
                    else
                    {
                        // The lot update passes the stored lot record's deal date, not the edited
                        // row's date.
                        string szLotDealDate = ((DateTime)lotRow["dealdate"]).ToString("yyyy-MM-dd");
                        MjLotStockTable.DBUpdateMain(m_db, 5, _dtRow, lotRow, szLotDealDate);
                    }
                }
                else if (_dtRow["lot_code"].ToString() != string.Empty)
                    MjLotStockTable.DBInsertMain(m_db, 5, _dtRow);
            }

            return true;
        }

        /// <summary>
        /// This deletes by key string only. Detail rows are removed with a raw delete, not through
        /// MakeListDetTable. Stock and production-order quantities are not changed here.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            //유효성 입력 검사
            if (!_isCheckedValidity)
                if (!IsValidDelete(_code)) return false;

            // The detail delete runs first, and the number of rows it removed is not checked.
            m_db.ExecuteDeleteN(TABLE_DET_NAME, CODE_FIELD, _code);
            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //소비기한 관리
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG))
                ExpriationStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(m_db.ExecuteScalarObject("SELECT midx FROM expriation_stock WHERE in_type = 5 AND link_key_mast = @midx",
                    new System.Data.Common.DbParameter[] { m_db.CreateDbParameter("@midx", GMod.ConvertToInt(_code).ToString()) })));

            //LOT번호가 있는경우
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG))
                MjLotStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(m_db.ExecuteScalarObject("SELECT midx FROM mj_lot_stock WHERE in_type = 5 AND link_key_mast = @midx",
                    new System.Data.Common.DbParameter[] { m_db.CreateDbParameter("@midx", GMod.ConvertToInt(_code).ToString()) })));

            return true;
        }

        /// <summary>
        /// Every value needed after the delete is read from the row before anything is deleted,
        /// because the database row no longer exists afterwards.
        /// </summary>
        public bool DeleteRow_New(DataRow _nRow, bool _isCheckedValidity = false)
        {
            int iMakeOrdMidx = -1;
            int iMakeOrdSeq = -1;
            int iMidx = -1;

            int pcode = (int)_nRow["pcode"];
            int scode = (int)_nRow["scode"];
            int ocode = (int)_nRow["ocode"];
            double dQty = (double)_nRow["qty"];
            double dRepaired = (double)_nRow["badqty"];
            double dRecRepaired = (double)_nRow["recyleqty"];
            double dLastQty = dQty - dRepaired;

            iMidx = Int32.Parse(_nRow[CODE_FIELD].ToString());
            iMakeOrdMidx = GMod.ConvertToInt(_nRow["makeord_midx"].ToString());
            iMakeOrdSeq = GMod.ConvertToInt(_nRow["makeord_seq"].ToString());

            //유효성 입력 검사
            if (!_isCheckedValidity)
                if (!IsValidDelete(_nRow[CODE_FIELD].ToString())) return false;

            // YEO mode uses the serial-checked detail delete, which can refuse the whole delete.
            // Other modes delete all detail rows without that check.
            if (m_BomMode == BomMode.YEO)
            {
                if (!DeleteDetail_Serial(_nRow))
                    return false;
            }
            else
                DeleteDetail(_nRow);

            // The master row is deleted only after its detail rows are gone.
            if (m_db.ExecuteDeleteN(TableName, KeyField, _nRow[CODE_FIELD].ToString()) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //재고처리 (수정전)
            if (m_BomMode == BomMode.JEONG)
            {
                // This undoes InsertRow's stock change. For qty 10 and badqty 2, it applies -8 in
                // JEONG mode and +10 otherwise.
                StockCurrentTable.UpdateQty(m_db, pcode, dLastQty * -1, scode, ocode, false, false, -1, -1, -1);

                // 관리번호 관리정보 삭제
                if (GVar.ConfigDB.AddonSerialManager)
                    BaseClasses.ModSerial.SerialAllDel_Mast(SerialType.MAKEIN, iMidx, 0);
            }
            else
            {
                StockCurrentTable.UpdateQty(m_db, pcode, dQty, scode, ocode, false, false, -1, -1, -1);
            }

            //제조지시 연천처리
            UpdateMakeOrdMqty(iMakeOrdMidx, iMakeOrdSeq, dQty);

            //주문자료 반영
            if (GVar.ConfigDB.AddonBelnenor && m_BomMode == BomMode.JEONG)
                UpdateSaleOrdMake(iMakeOrdMidx, iMakeOrdSeq);

            //재고처리 (수정히)
            RepairListTable.InsertList(m_db, 4, pcode, ((DateTime)_nRow["dealdate"]).ToString("yyyy-MM-dd"));

            //소비기한 관리
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG))
                ExpriationStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(_nRow["expriation_midx"].ToString()));

            //LOT번호가 있는경우
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG))
                MjLotStockTable.DBDeleteMain(m_db, GMod.ConvertToInt(_nRow["mj_lot_midx"].ToString()));

            return true;
        }

        /// <summary>
        /// Int32.Parse on makeord_midx and makeord_seq throws when those fields are DBNull or
        /// empty. Detail rows are always deleted without a serial check. Expiry and lot records are
        /// not touched.
        /// </summary>
        public bool DeleteRow_BritetiaCST(DataRow _nRow, bool _isCheckedValidity = false, bool _bTotalDelYn = true)
        {
            int iMakeOrdMidx = -1;
            int iMakeOrdSeq = -1;
            int iMidx = -1;

            int pcode = (int)_nRow["pcode"];
            int scode = (int)_nRow["scode"];
            int ocode = (int)_nRow["ocode"];
            double dQty = (double)_nRow["qty"];
            double dRepaired = (double)_nRow["badqty"];
            double dRecRepaired = (double)_nRow["recyleqty"];
            double dLastQty = dQty - dRepaired;

            iMidx = Int32.Parse(_nRow[CODE_FIELD].ToString());
            iMakeOrdMidx = Int32.Parse(_nRow["makeord_midx"].ToString());
            iMakeOrdSeq = Int32.Parse(_nRow["makeord_seq"].ToString());

            //유효성 입력 검사
            if (!_isCheckedValidity)
                if (!IsValidDelete(_nRow[CODE_FIELD].ToString())) return false;

            DeleteDetail(_nRow);

            if (m_db.ExecuteDeleteN(TableName, KeyField, _nRow[CODE_FIELD].ToString()) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            //재고처리 (수정전)
            if (m_BomMode == BomMode.JEONG)
            {
                StockCurrentTable.UpdateQty(m_db, pcode, dLastQty * -1, scode, ocode, false, false, -1, -1, -1);

                // 관리번호 관리정보 삭제
                if (GVar.ConfigDB.AddonSerialManager)
                    BaseClasses.ModSerial.SerialAllDel_Mast(SerialType.MAKEIN, iMidx, 0);
            }
            else
            {
                StockCurrentTable.UpdateQty(m_db, pcode, dQty, scode, ocode, false, false, -1, -1, -1);
            }

            //제조지시 연천처리
            if (!_bTotalDelYn)
                UpdateMakeOrdMqty_BritetiaCST(iMakeOrdMidx, iMakeOrdSeq);

            //재고처리 (수정히)
            RepairListTable.InsertList(m_db, 4, pcode, ((DateTime)_nRow["dealdate"]).ToString("yyyy-MM-dd"));

            return true;
        }

        /// <summary>
        /// This reopens production records through GVar.Db rather than m_db. It resets the
        /// prod_result row whose midx equals the seq argument, then sets order_state to 1 on the
        /// prod_order row whose midx equals the first argument.
        /// </summary>
        private void UpdateMakeOrdMqty_BritetiaCST(int _iMakeOrdMidx, int iMakeOrdSeq)
        {
            string szSql = string.Empty;

            szSql = "UPDATE prod_result AS a SET";
            szSql += " a.end_dt = ''";
            szSql += " , a.end_dtm = NULL";
            szSql += " , a.work_state = 1";
            szSql += " WHERE";
            szSql += " a.midx = " + iMakeOrdSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(szSql);

            szSql = "UPDATE prod_order AS a SET";
            szSql += " a.order_state = 1";
            szSql += " WHERE";
            szSql += " a.midx = " + _iMakeOrdMidx.ToString();

            GVar.Db.ExecuteNonQuerySilent(szSql);
        }


        /// <summary>
        /// Each detail row is deleted through MakeListDetTable.DeleteRow(midx, seq), so the
        /// detail-level follow-up work runs once per row. A null query result or an empty result
        /// does nothing.
        /// </summary>
        public void DeleteDetail(DataRow _nRow)
        {
            string szSql = string.Empty;
            DataTable dtList = null;

            szSql = "SELECT a.midx, a.seq FROM makelist_d AS a WHERE a.midx = " + _nRow[CODE_FIELD].ToString();
            dtList = m_db.GetDataTable(szSql);
            if (dtList == null) return;

            if (dtList.Rows.Count > 0)
            {
                MakeListDetTable clsDet = new MakeListDetTable(m_db, m_BomMode);

                for (int i = 0; i < dtList.Rows.Count; i++)
                {
                    clsDet.DeleteRow(dtList.Rows[i][CODE_FIELD].ToString(),
                                     dtList.Rows[i]["seq"].ToString());
                }
            }
        }

        /// <summary>
        /// This works in two passes. First it checks every detail row with ChkDel_Validation while
        /// the serial addon is on; one refusal stops the loop and nothing is deleted. Only if all
        /// rows pass are they deleted. It returns true when the query result is null or when the
        /// addon is off.
        /// </summary>
        public bool DeleteDetail_Serial(DataRow _nRow)
        {
            string szSql = string.Empty;
            DataTable dtList = null;

            bool bDelYn = true;
            int i = 0;

            szSql = "SELECT a.midx, a.seq FROM makelist_d AS a WHERE a.midx = " + _nRow[CODE_FIELD].ToString();
            dtList = m_db.GetDataTable(szSql);
            if (dtList == null) return true;

            if (dtList.Rows.Count > 0)
            {
                MakeListDetTable clsDet = new MakeListDetTable(m_db, m_BomMode);

                i = 0;
                while (i < dtList.Rows.Count)
                {
                    if (GVar.ConfigDB.AddonSerialManager)
                        if (!BaseClasses.ModSerial.ChkDel_Validation(SerialType.MAKEIN, int.Parse(dtList.Rows[i][CODE_FIELD].ToString()), int.Parse(dtList.Rows[i]["seq"].ToString())))
                        {
                            bDelYn = false;
                            break;
                        }
                    i++;
                }

                if (bDelYn)
                {
                    i = 0;
                    while (i < dtList.Rows.Count)
                    {
                        clsDet.DeleteRow(dtList.Rows[i][CODE_FIELD].ToString(),
                                         dtList.Rows[i]["seq"].ToString());
                        i++;
                    }
                }
            }

            return bDelYn;
        }

        /// <summary>
        /// This writes the price directly through GVar.Db. It skips validation and all follow-up
        /// routines.
        /// </summary>
        public void UpdatePrice(int _iMidx, double _dPrice)
        {
            string szSql = string.Empty;

            szSql = "UPDATE makelist_m AS a SET";
            szSql += " a.price = " + _dPrice.ToString();
            szSql += " WHERE";
            szSql += " a.midx = " + _iMidx.ToString();

            GVar.Db.ExecuteNonQuerySilent(szSql);
        }

        /// <summary>
        /// This subtracts _dQty from makeqty on one makeord_d line. A negative argument raises it,
        /// so -3 adds 3.
        /// </summary>
        private void UpdateMakeOrdMqty(int _iMakeOrdMidx, int iMakeOrdSeq, double _dQty)
        {
            string szSql = string.Empty;

            szSql = "UPDATE makeord_d AS a SET";
            szSql += " a.makeqty = a.makeqty - " + _dQty.ToString();
            szSql += " WHERE";
            szSql += " a.midx = " + _iMakeOrdMidx.ToString();
            szSql += " AND a.seq = " + iMakeOrdSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(szSql);
        }

        // 유효성 체크 : master 데이터 편집시 
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first. The required fields are then checked in the order
            // dealdate, ocode, scode, pcode, and remarks is limited to 100 characters. The first
            // check that fails ends the method.
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;

            #region 필수 입력 체크

            if (!IsValidCaseRequired(Properties.Resources.Str08321, "dealdate", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str08230, "ocode", _dtRow))
                return false;

            if (!IsValidCaseRequired(Properties.Resources.Str08231, "scode", _dtRow))
                return false;

            if (!IsValidCaseRequired("상품", "pcode", _dtRow))
                return false;

            if (!IsValidCaseMaxLength(Properties.Resources.Str08331, "remarks", _dtRow, 100))
                return false;

            #endregion

            #region 그 밖의 상황에 따른 체크

            if (_saveMode == SaveMode.ADDNEW)
            {
                #region 추가시
                #endregion
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                #region 수정시

                //소비기한관리
                if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && GetExpriation_OutQty(GMod.ConvertToInt(_dtRow[CODE_FIELD])) > 0)
                {
                    MessageBox.Show("해당 소비기한 관리 생산제품으로 출고된 내역이 존재합니다.", "[소비기한 관리] 생산정보 수정");
                    // RejectChanges reverts the row to its Original values, so the user's edits
                    // are discarded as well as refused.
                    _dtRow.RejectChanges();
                    return false;
                }

                //LOT 번호가 있는경우
                if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && GetLotcode_OutQty(GMod.ConvertToInt(_dtRow[CODE_FIELD])) > 0)
                {
                    MessageBox.Show("해당 로트번호로 출고된 내역이 존재합니다.", "[로트번호 관리] 생산정보 수정");
                    _dtRow.RejectChanges();
                    return false;
                }

                #endregion
            }
            #endregion

            return true;
        }

        /// <summary>
        /// This runs the same sold-quantity checks as an edit, but it leaves the row alone because
        /// it only has the key.
        /// </summary>
        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code)) return false;

            #region 상황에 따른 체크

            //소비기한관리
            if (GVar.ConfigDB.AddonExpriation && (m_BomMode == BomMode.JEONG) && GetExpriation_OutQty(GMod.ConvertToInt(_code)) > 0)
            {
                MessageBox.Show("해당 소비기한 관리 생산제품으로 출고된 내역이 존재합니다.", "[소비기한 관리] 생산정보 수정");
                return false;
            }

            //LOT 번호가 있는경우
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && GetLotcode_OutQty(GMod.ConvertToInt(_code)) > 0)
            {
                MessageBox.Show("해당 로트번호로 출고된 내역이 존재합니다.", "[로트번호 관리] 생산정보 수정");
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// A silent variant of the lot check. It shows no message and skips the base delete checks.
        /// </summary>
        public bool IsValidDelete_LotManage(string _code)
        {
            //LOT 번호가 있는경우
            if (GVar.ConfigDB.AddonLotManage && (m_BomMode == BomMode.JEONG) && GetLotcode_OutQty(GMod.ConvertToInt(_code)) > 0)
                return false;
            else
                return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Integer, double and Boolean columns are set to 0 and string columns to empty. Other
        /// column types keep their defaults. The row is added to the table right away, so its
        /// RowState is Added.
        /// </summary>
        public DataRow GetNewRow_Each(DataTable _dtTable)
        {
            DataRow row = _dtTable.NewRow();

            #region 추가정보 정리 형식지정

            Type[] nullableTypes = new Type[] { typeof(Int64), typeof(Int32), typeof(Int16), typeof(SByte), typeof(Boolean), typeof(Double), typeof(Byte) };
            Type stringType = typeof(String);

            //--객체 초기화
            foreach (DataColumn col in _dtTable.Columns)
            {
                if (nullableTypes.Contains(col.DataType))
                {
                    row[col.ColumnName] = 0;
                }
                else if (col.DataType == stringType)
                {
                    row[col.ColumnName] = String.Empty;
                }

            }

            #endregion

            //DataTable에 행 Add
            _dtTable.Rows.Add(row);

            return row;
        }

        /// <summary>
        /// DB Insert 이전에 처리되어야 함
        /// </summary>
        /// <param name="_dtRow"></param>
        private void AssignLotNum(DataRow _dtRow)
        {
            // Runs only when AddonBelnenor is on. Per the summary, it must be called before the
            // INSERT.
            if (!GVar.ConfigDB.AddonBelnenor) return;     // 일단위로 한다

            //최대 lot 번호 확인(동일 일자에 대해서만....)
            string szSql = string.Empty;
            int iLotSeq = 0;
            string szLotNum = string.Empty;
            DateTime dt = (DateTime)_dtRow["dealdate"];
            int ocode = (int)_dtRow["ocode"];

            //■ 다음 Seq 구하기
            szSql = "SELECT IFNULL(MAX(b.lot_seq), 0) + 1 AS lot_seq";
            szSql += " FROM makelist_m AS a";
            szSql += " WHERE";
            szSql += " a.dealdate = '" + dt.ToString("yyyy-MM-dd") + "'";
            szSql += " AND a.ocode = " + ocode.ToString();
            // The scalar result is converted to an int and stored in lot_seq.
            iLotSeq = GMod.ConvertToInt(m_db.ExecuteScalar(szSql, true));
            _dtRow["lot_seq"] = iLotSeq;

            //■ Lot 번호 만들기 : M141218-0001
            szLotNum = "M" + dt.ToString("yyMMdd") + "-" + iLotSeq.ToString("D4");
            // The same generated string goes into both lot_num and lot_num_real.
            _dtRow["lot_num"] = szLotNum;         //수동입력가능
            _dtRow["lot_num_real"] = szLotNum;     //실제 번호
        }

        /// <summary>
        /// This clears make_midx on the sale_ord_d line matching the given midx and seq.
        /// </summary>
        private void UpdateSaleOrdMake(int _iMakeOrdMidx, int iMakeOrdSeq)
        {
            string szSql = string.Empty;

            szSql = "UPDATE sale_ord_d AS a SET";
            szSql += " a.make_midx = null";
            szSql += " WHERE";
            szSql += " a.midx = " + _iMakeOrdMidx.ToString();
            szSql += " AND a.seq = " + iMakeOrdSeq.ToString();

            GVar.Db.ExecuteNonQuerySilent(szSql);
        }

        /// <summary>
        /// This sums the sold quantity in sale_d_expriation over the expiry stock records with
        /// in_type 5 linked to this master. Callers treat any result above 0 as already shipped.
        /// </summary>
        public int GetExpriation_OutQty(int _iMidx)
        {
            string szSql = string.Empty;
            szSql = " SELECT SUM(c.qty) AS out_qty";
            szSql += " FROM makelist_m AS a";
            szSql += " INNER JOIN expriation_stock AS b ON a.midx=b.link_key_mast";
            szSql += " INNER JOIN sale_d_expriation AS c ON b.midx=c.expriation_midx";
            szSql += " WHERE b.in_type=5";
            szSql += " AND a.midx =" + _iMidx.ToString();

            return GMod.ConvertToInt(m_db.ExecuteScalar(szSql, true));
        }

        /// <summary>
        /// This does the same sum over lot stock: sold quantities in sale_d_mj_lot for mj_lot_stock
        /// records with in_type 5 linked to this master.
        /// </summary>
        public int GetLotcode_OutQty(int _iMidx)
        {
            string szSql = string.Empty;
            szSql = " SELECT SUM(c.qty) AS out_qty";
            szSql += " FROM makelist_m AS a";
            szSql += " INNER JOIN mj_lot_stock AS b ON a.midx=b.link_key_mast";
            szSql += " INNER JOIN sale_d_mj_lot AS c ON b.midx=c.mj_lot_midx";
            szSql += " WHERE b.in_type=5";
            szSql += " AND a.midx =" + _iMidx.ToString();

            return GMod.ConvertToInt(m_db.ExecuteScalar(szSql, true));
        }
    }
}
