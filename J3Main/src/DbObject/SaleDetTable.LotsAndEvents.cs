/*
 * Copies sale detail lines into invoice sub-rows, updates single-line fields on buy_d and sale_d,
 * and records which stock lots an outgoing or returned sale line draws on. All SQL is built by
 * string concatenation and run through one of three handles: GVar.Db, this table's m_db, or a
 * Database passed in by the caller, so lot work can share the caller's handle. Global flags in
 * GVar.ConfigDB decide which optional columns are written and whether lot handling runs at all.
 * Outgoing lines consume mj_lot_stock rows in ascending lot_code order and log each share, while
 * return lines re-post the lot shares logged on their origin line.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using MjLib;
using MjLib.DB;
using System.Data.SqlClient;
using MjLib.Email;
using System.Data.Common;
using System.Data.OleDb;

namespace J3Main.DbObject
{
    partial class SaleDetTable : TableBase
    {
        /// <summary>
        /// Event argument type with no payload, so handlers learn only that the event fired.
        /// </summary>
        public class DataRowEvent : EventArgs
        {
            public DataRowEvent()
                : base()
            {

            }

        }
        /// <summary>
        /// Event argument type that carries a single integer key to the handler.
        /// </summary>
        public class DataRowEvent_Mutil : EventArgs
        {
            public DataRowEvent_Mutil(int _Key)
            {
                m_Key = _Key;
            }

            /// <summary>
            /// Holds the key given to the constructor; it has a public setter, so handlers can also
            /// change it.
            /// </summary>
            public int m_Key { get; set; }

        }
        /// <summary>
        /// Detail table names; the trailing comments give the array index used to pick each one.
        /// </summary>
        static string[] TABLE_NAMES = 
        {   "buy_d",    //0
            "sale_d",   //1
        };

        /// <summary>
        /// Appends a copy of an existing sale_d line to sale_d_invoice under the next free subseq
        /// for that midx/seq, and returns that subseq. It returns -1 when the source line is not
        /// found or the insert affects no rows.
        /// </summary>
        public int AddSaleInvoice(DataRow _dtRow)
        {
            string sql = string.Empty;
            int iMaxSubSeq = -1;

            // IFNULL turns an empty result into 0, so the first invoice row of a line gets subseq
            // 1; with existing subseqs 1 and 2 the next is 3.
            sql = "SELECT IFNULL(MAX(a.subseq), 0) +1 AS maxseq FROM sale_d_invoice AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + ((int)_dtRow[MAST_CODE]).ToString();
            sql = sql + " AND a.seq = " + ((int)_dtRow[DET_SEQ]).ToString();
            iMaxSubSeq = int.Parse(GVar.Db.ExecuteScalar(sql, true));

            // The values are re-read from the database rather than taken from _dtRow, so the copy
            // reflects the stored line and _dtRow only supplies midx and seq.
            sql = "SELECT a.* FROM sale_d AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + ((int)_dtRow[MAST_CODE]).ToString();
            sql = sql + " AND a.seq = " + ((int)_dtRow[DET_SEQ]).ToString();
            System.Data.DataRow dtSale = GVar.Db.GetDataRow(sql);
            // Returning before anything is written leaves sale_d_invoice unchanged when the line
            // does not exist.
            if (dtSale == null)
            {
                return -1;
            }

            StringBuilder sbValue = new StringBuilder();

            // The column list is built here and the values further down; both run in the same
            // order and under the same conditions, so any column added or made conditional here
            // needs a matching value in the same position below.
            sql = "INSERT INTO sale_d_invoice (midx, seq, subseq, slip_type, pcode, pname, pnorm, ";
            sql += " qty, price, sup_amt, vat, dc, tot_amt, tax_type, scode, charge_code, gcode, box_qty, ";
            sql += " pce_qty, cost_amt, remarks, input_type, savepoint, taxno, origin_midx, origin_seq, ";
            sql += " data_created, data_creator, data_updater, ";
            sql += " bowl_qty, cost_amt_backf, cost_amt_backf_novat, cost_amt_backa, ";
            sql += " cost_amt_backa_novat, consignee_name, consignee_zipcode, consignee_addr_m, ";
            sql += " consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, freight_term, ";
            sql += " percentprice, cost_self, ";

            // Each optional block adds its columns only when its flag is set (or, further down,
            // when the database user matches); the same tests guard the matching values below.
            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                sql += " invoiceno_frt_dv_cd, invoiceno_box_type_cd, shipcharge, ";
            }

            if (GVar.ConfigDB.AddonDeliveryObrora)
            {
                sql += " invoiceno_fareSctCd, invoiceno_oxTypCd, shipcharge, ";
            }

            if (GVar.ConfigDB.AddonDeliveryHanjin)
            {
                sql += " invoiceno_payTypCd, invoiceno_boxTypCd, shipcharge, ";
            }

            if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel"))
            {
                sql += " invoiceno_ilogen_frt, ";
            }

            sql += " origin_slip_type,";
            sql += " pricetype,";

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                sql += " ship_base_type,";
            }

            // unit_det is always the last column, which is why the value list ends with unit_det
            // followed by the closing parenthesis.
            sql += " unit_det) VALUES (";
            m_db.InsertAppendN(sbValue, dtSale[MAST_CODE]);
            m_db.InsertAppendN(sbValue, dtSale[DET_SEQ]);
            m_db.InsertAppendN(sbValue, iMaxSubSeq);
            m_db.InsertAppendN(sbValue, dtSale["slip_type"]);
            m_db.InsertAppendN(sbValue, dtSale["pcode"]);
            m_db.InsertAppendA(sbValue, dtSale["pname"]);
            m_db.InsertAppendA(sbValue, dtSale["pnorm"]);
            m_db.InsertAppendN(sbValue, dtSale["qty"]);
            m_db.InsertAppendN(sbValue, dtSale["price"]);
            m_db.InsertAppendN(sbValue, dtSale["sup_amt"]);
            m_db.InsertAppendN(sbValue, dtSale["vat"]);
            m_db.InsertAppendN(sbValue, dtSale["dc"]);
            m_db.InsertAppendN(sbValue, dtSale["tot_amt"]);
            m_db.InsertAppendN(sbValue, dtSale["tax_type"]);
            m_db.InsertAppendN(sbValue, dtSale["scode"]);
            m_db.InsertAppendN(sbValue, dtSale["charge_code"]);
            m_db.InsertAppendN(sbValue, dtSale["gcode"]);
            m_db.InsertAppendN(sbValue, dtSale["box_qty"]);
            m_db.InsertAppendN(sbValue, dtSale["pce_qty"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_amt"]);
            m_db.InsertAppendA(sbValue, dtSale["remarks"]);
            m_db.InsertAppendN(sbValue, dtSale["input_type"]);
            m_db.InsertAppendN(sbValue, dtSale["savepoint"]);
            m_db.InsertAppendN(sbValue, dtSale["taxno"]);
            m_db.InsertAppendN(sbValue, dtSale["origin_midx"]);
            m_db.InsertAppendN(sbValue, dtSale["origin_seq"]);
            // data_created is given NOW(), while data_creator and data_updater both receive the
            // logged-in user's code.
            m_db.InsertAppendN(sbValue, "NOW()");
            m_db.InsertAppendN(sbValue, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sbValue, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sbValue, dtSale["bowl_qty"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_amt_backf"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_amt_backf_novat"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_amt_backa"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_amt_backa_novat"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_name"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_zipcode"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_addr_m"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_addr_d"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_telno"]);
            m_db.InsertAppendA(sbValue, dtSale["consignee_hpno"]);
            m_db.InsertAppendA(sbValue, dtSale["transport_msg"]);
            m_db.InsertAppendN(sbValue, dtSale["freight_term"]);
            m_db.InsertAppendN(sbValue, dtSale["percentprice"]);
            m_db.InsertAppendN(sbValue, dtSale["cost_self"]);

            // The values in these blocks must match the order of the conditional columns above:
            // CJ, then Obrora, then Hanjin, then the per-user column, then origin_slip_type and
            // pricetype, then ship_base_type.
            if (GVar.ConfigDB.AddonDeliveryCj)
            {
                m_db.InsertAppendN(sbValue, dtSale["invoiceno_frt_dv_cd"]);
                m_db.InsertAppendN(sbValue, dtSale["invoiceno_box_type_cd"]);
                m_db.InsertAppendN(sbValue, dtSale["shipcharge"]);
            }

            if (GVar.ConfigDB.AddonDeliveryObrora)
            {
                m_db.InsertAppendA(sbValue, dtSale["invoiceno_fareSctCd"]);
                m_db.InsertAppendA(sbValue, dtSale["invoiceno_oxTypCd"]);
                m_db.InsertAppendN(sbValue, dtSale["shipcharge"]);
            }

            if (GVar.ConfigDB.AddonDeliveryHanjin)
            {
                m_db.InsertAppendA(sbValue, dtSale["invoiceno_payTypCd"]);
                m_db.InsertAppendA(sbValue, dtSale["invoiceno_boxTypCd"]);
                m_db.InsertAppendN(sbValue, dtSale["shipcharge"]);
            }

            if (GVar.Db.DbUser.Equals("lanbevan") || GVar.Db.DbUser.Equals("cyrirel"))
            {
                m_db.InsertAppendN(sbValue, dtSale["invoiceno_ilogen_frt"]);
            }

            m_db.InsertAppendA(sbValue, dtSale["origin_slip_type"]);
            m_db.InsertAppendA(sbValue, dtSale["pricetype"]);

            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                m_db.InsertAppendN(sbValue, dtSale["ship_base_type"]);
            }

            m_db.InsertAppendA(sbValue, dtSale["unit_det"]);

            sbValue.Append(")");
            sql += sbValue.ToString();
            // A result of zero affected rows counts as failure, just like a negative result.
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return -1;
            }

            return iMaxSubSeq;
        }
        /// <summary>
        /// 입하하면서 발생된 무또매입의 계산단가 업데이트
        /// </summary>
        public bool AllalorReceivingChange(int _iMidx, int _iSeq, double _dCalcCost)
        {
            string sql = string.Empty;

            // Sets calc_cost_allalor on one buy_d line, identified by midx and seq.
            sql = "UPDATE buy_d SET";
            // The double is formatted with ToString(), so the text written into the SQL follows
            // the current culture's number format.
            sql = sql + " calc_cost_allalor = " + _dCalcCost.ToString();
            sql += " WHERE";
            sql = sql + " midx = " + _iMidx.ToString();
            sql = sql + " AND seq = " + _iSeq.ToString();

            // Only a negative result counts as failure; an update that matches no buy_d row still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores an inspected quantity on a sale_d line and refreshes the row's inspdt from the
        /// database. It returns false when the update affects no rows.
        /// </summary>
        public bool UpdateRowInspQty(DataRow _dtRow, double _inspQty)
        {
            string sql = "UPDATE sale_d";
            sql += " SET inspqty = " + _inspQty.ToString();

            // The inspection date is stamped when the inspected quantity equals the line quantity
            // and cleared when it is zero; any other partial value keeps the current inspdt. For
            // example, with qty 5: inspecting 5 sets NOW(), 3 leaves inspdt as it was, and 0 sets
            // it to null. If qty is 0 and 0 is inspected, the first branch wins and stamps NOW().
            if (GMod.ConvertToDouble(_dtRow["qty"]) == _inspQty)
            {
                sql += " , inspdt = NOW()";
            }
            else if (_inspQty == 0)
            {
                sql += " , inspdt = null";
            }

            // The row is matched on the table key field plus pcode, with both values taken from
            // _dtRow.
            sql += string.Format(" WHERE {0}={1} AND pcode={2}", KeyField, _dtRow[KeyField], _dtRow["pcode"]);

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // inspdt is read back because the database sets NOW(), so the row cannot know the
            // stored value without this query.
            sql = "SELECT inspdt FROM sale_d ";
            sql += string.Format(" WHERE {0}={1} AND pcode={2}", KeyField, _dtRow[KeyField], _dtRow["pcode"]);

            // AcceptChanges marks the refreshed row as unmodified, so a later save of the
            // DataTable does not write this row again.
            _dtRow["inspdt"] = m_db.ExecuteScalarObject(sql);
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// 출고 로트번호 등록
        /// </summary>
        private bool InsertProduct_Lotcode(Database _db, DataRow _nRow)
        {
            // Returns true when lot management is off, so callers treat "nothing to do" as
            // success.
            if (GVar.ConfigDB.AddonLotManage == false)
            {
                return true;
            }

            string sql = string.Empty;
            string tPcode = string.Empty;
            string tOcode = string.Empty;
            string tScode = string.Empty;
            string tRcode = string.Empty;
            string tRccode = string.Empty;
            double dOutQty, dJegoQty;
            DataTable state_table = null;

            // The sale line must already be saved, because lot rows are tied to its midx and seq.
            if (_db.IsExistRow(TABLE_NAME, "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()) == false)
            {
                return false;
            }

            // Any lot rows already logged for this line are removed first, so that re-saving a
            // line allocates again from scratch. This happens before the auto-allocation setting
            // is checked, so existing lot rows are cleared even when that setting is off.
            if (_db.IsExistRow("sale_d_mj_lot", "midx = " + _nRow[MAST_CODE].ToString() + " AND seq = " + _nRow[DET_SEQ].ToString()) == true)
            {
                MjLotStockTable.DeleteSaleLotCode(_db, _nRow[MAST_CODE].ToString(), _nRow[DET_SEQ].ToString(), "");
            }

            // When the automatic lot-release setting is "0" (its default), nothing more is
            // allocated and the method still returns true.
            if (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "0")
            {
                return true;
            }

            // The product, customer and storage codes come from a join over sale_m, sale_d and
            // product_m when the row lacks the mj_lot_yn column; otherwise they are read straight
            // from the row.
            if (_nRow.Table.Columns.IndexOf("mj_lot_yn") == -1)
            {
                //update mj_lot관련 필드가 없으면 sale_m, sale_d관련 필드를 통해서 업데이트 한다
                sql = "SELECT";
                sql += " d.pcode, s.ocode, d.scode, p.mj_lot_yn";

                if(GVar.ConfigDB.AddonWms == true)
                {
                    sql += " , d.rcode, d.rccode";
                }

                sql += " FROM sale_m AS s";
                sql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
                sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sql += " WHERE";
                sql = sql + " d.midx = " + _nRow[MAST_CODE].ToString();
                sql = sql + " AND d.seq = " + _nRow[DET_SEQ].ToString();

                System.Data.DataRow tRow = _db.GetDataRow(sql);
                if(tRow == null)
                {
                    return false;
                }

                // A product whose mj_lot_yn is 0 is not lot-managed, so the method returns false
                // and logs nothing.
                if(Convert.ToSByte(tRow["mj_lot_yn"]) == 0)
                {
                    return false;
                }

                tPcode = tRow["pcode"].ToString();
                tOcode = tRow["ocode"].ToString();
                tScode = tRow["scode"].ToString();
                if(GVar.ConfigDB.AddonWms == true)
                {
                    tRcode = tRow["rcode"].ToString();
                    tRccode = tRow["rccode"].ToString();
                }
            }
            else
            {
                //mj_lot관련 필드가 있는 경우는 build_pack빌드에서 build_order를 통해서
                //sale_d, sale_d_invoice에 넣어주는 경우다.
                if (Convert.ToSByte(_nRow["mj_lot_yn"]) == 0)
                {
                    return false;
                }

                tPcode = _nRow["pcode"].ToString();
                tOcode = _nRow["ocode"].ToString();
                tScode = _nRow["scode"].ToString();
                if (GVar.ConfigDB.AddonWms == true)
                {
                    tRcode = _nRow["rcode"].ToString();
                    tRccode = _nRow["rccode"].ToString();
                }
            }
            
            //출고수량이 0보다 같거나 작으면 insert 처리 하지 않음
            if (double.Parse(_nRow["qty"].ToString()) <= 0)
            {
                return false;
            }

            // dOutQty is the quantity still to be allocated, and it shrinks as each lot is used.
            dOutQty = (double)_nRow["qty"];
            dJegoQty = 0;

            sql = "SELECT a.* FROM mj_lot_stock AS a";
            sql += " WHERE";
            sql = sql + " a.pcode = " + tPcode;
            sql = sql + " AND a.ocode = " + tOcode;
            sql = sql + " AND a.scode = " + tScode;

            if(GVar.ConfigDB.AddonWms == true)
            {
                sql = sql + " AND a.rcode = " + tRcode;
                sql = sql + " AND a.rccode = " + tRccode;
            }

            // Only lots with stock left are loaded; the WMS flag adds the rcode/rccode filter so
            // that lots from other locations are not drawn.
            sql += " AND a.c_qty > 0";
            sql += " ORDER BY a.lot_code DESC, a.in_type, a.midx";

            state_table = _db.GetDataTable(sql, true, false);

            if (state_table != null && state_table.Rows.Count > 0)
            {
                string filter = string.Empty;
                filter = " c_qty > 0";

                // The in-memory Select re-sorts by lot_code ascending, which overrides the query's
                // DESC order, so the lowest lot codes are consumed first.
                DataRow[] finds = state_table.Select(filter, "pcode, lot_code ASC, midx");
                if(finds.Length == 0)
                {
                    return false;
                }

                dJegoQty = 0;
                // Each lot gives min(c_qty, remaining). For example, an out quantity of 10 against
                // lots holding 4, 3 and 8 takes 4, then 3, then 3, and stops. If the total stock
                // is less than the quantity, the loop ends with part of it unallocated and the
                // method still returns true.
                for (int i = 0; i < finds.Length; i++)
                {
                    dJegoQty = (double)finds[i]["c_qty"];
                    if (dOutQty <= dJegoQty)
                    {
                        dJegoQty = dOutQty;
                    }
                    // The stock is decremented before the lot row is logged; if logging fails, the
                    // same quantity is added back to keep mj_lot_stock consistent.
                    if (MjLotStockTable.DBUpdateJego(_db, finds[i][MAST_CODE].ToString(), dJegoQty))
                    {
                        //재고수량 업데이트 성공하면 lots 테이블에 저장 실패하면 재고 후하기
                        if (MjLotStockTable.InsertSaleProduct(_db, _nRow, finds[i], dJegoQty, "sale_d_mj_lot") == false)
                        {
                            MjLotStockTable.DBUpdateJego(_db, finds[i][MAST_CODE].ToString(), -1 * dJegoQty);
                        }
                    }

                    // Updating the cached row keeps the in-memory table in line with the decrement
                    // just sent to the database.
                    finds[i]["c_qty"] = (double)finds[i]["c_qty"] - dJegoQty;
                    state_table.AcceptChanges();

                    dOutQty -= dJegoQty;
                    if (dOutQty == 0)
                    {
                        break;
                    }
                }
            }
       
            // true means the allocation pass ran, not that the full quantity was covered by lots.
            return true;
        }

        /// <summary>
        /// 출고 로트번호 등록
        /// </summary>
        private bool InsertProduct_Lotcode_SetProd(Database _db, int _midx, int _seq, int _iPcode, double _dQty, int _scode, int _ocode, int _rcode = -1, int _rccode = -1)
        {
            // Works like InsertProduct_Lotcode, but all codes come from the parameters instead of
            // a DataRow. The auto-release check comes before the existence check here, and
            // existing lot rows are not deleted first.
            if (GVar.ConfigDB.AddonLotManage == false)
            {
                return true;
            }

            if (GVar.ConfigDB.GetValue("로트번호_자동출고", "0").ToString() == "0")
            {
                return true;
            }

            string sql = string.Empty;

            if (_db.IsExistRow(TABLE_NAME, "midx = " + _midx.ToString() + " AND seq = " + _seq.ToString()) == false)
            {
                return false;
            }

            //출고수량이 0보다 같거나 작으면 insert 처리 하지 않음
            if (_dQty <= 0)
            {
                return false;
            }

            double dOutQty = _dQty;
            double dJegoQty = 0;

            sql = "SELECT a.* FROM mj_lot_stock AS a";
            sql += " WHERE";
            // _rcode and _rccode default to -1 and are used in the filter only when WMS is
            // enabled.
            sql = sql + " a.pcode = " + _iPcode;
            sql = sql + " AND a.ocode = " + _ocode;
            sql = sql + " AND a.scode = " + _scode;

            if (GVar.ConfigDB.AddonWms == true)
            {
                sql = sql + " AND a.rcode = " + _rcode;
                sql = sql + " AND a.rccode = " + _rccode;
            }

            sql += " AND a.c_qty > 0";
            sql += " ORDER BY a.lot_code DESC, a.in_type, a.midx";

            System.Data.DataTable state_table = _db.GetDataTable(sql, true, false);

            if (state_table != null && state_table.Rows.Count > 0)
            {
                string filter = string.Empty;
                filter = " c_qty > 0";

                DataRow[] finds = state_table.Select(filter, "pcode, lot_code ASC, midx");
                if (finds.Length == 0)
                {
                    return false;
                }

                dJegoQty = 0;
                for (int i = 0; i < finds.Length; i++)
                {
                    dJegoQty = (double)finds[i]["c_qty"];
                    if (dOutQty <= dJegoQty)
                    {
                        dJegoQty = dOutQty;
                    }
                    // The lot row is logged by midx, seq and pcode instead of by a sale row, which
                    // lets each set component be recorded under its parent line.
                    if (MjLotStockTable.DBUpdateJego(_db, finds[i][MAST_CODE].ToString(), dJegoQty))
                    {
                        //재고수량 업데이트 성공하면 lots 테이블에 저장 실패하면 재고 후하기
                        if (MjLotStockTable.InsertSaleProduct(_db, _midx, _seq, _iPcode, finds[i], dJegoQty) == false)
                        {
                            MjLotStockTable.DBUpdateJego(_db, finds[i][MAST_CODE].ToString(), -1 * dJegoQty);
                        }
                    }

                    finds[i]["c_qty"] = (double)finds[i]["c_qty"] - dJegoQty;
                    state_table.AcceptChanges();

                    dOutQty -= dJegoQty;
                    if (dOutQty == 0)
                    {
                        break;
                    }
                }
            }          

            return true;
        }
        /// <summary>
        /// 반품시 원거래의 로트번호 역분개 등록
        /// </summary>
        private void SetLotcodeReturn(DataRow _nRow)
        {
            // Re-posts, for a return line, every lot share logged on its origin sale line, so the
            // returned quantity goes back to the same lots.
            if (GVar.ConfigDB.AddonLotManage == false)
            {
                return;
            }

            System.Data.DataTable split_table = null;
            string sql = string.Empty;

            string tOriginMidx = string.Empty;
            string tOriginSeq = string.Empty;
            string tPcode = string.Empty;

            // ToString on a DBNull origin gives an empty string, which the following check treats
            // as a return with no origin.
            tOriginMidx = _nRow["origin_midx"].ToString();
            tOriginSeq = _nRow["origin_seq"].ToString();
            tPcode = _nRow["pcode"].ToString();

            //원거래 없는 것은 pass
            if (tOriginMidx == "")
            {
                return;
            }

            // Only shares of the same product that are linked to a stock lot (mj_lot_midx not
            // null) are copied, in the order they were first logged.
            sql = "SELECT a.midx, a.seq, a.pcode, a.lot_code, a.qty FROM sale_d_mj_lot AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + tOriginMidx;
            sql = sql + " AND a.seq = " + tOriginSeq;
            sql = sql + " AND a.pcode = " + tPcode;
            sql += " AND a.mj_lot_midx IS NOT NULL";
            sql += " ORDER BY a.lot_code_seq";
            // This reads through m_db, not a passed handle, so it does not see uncommitted lot
            // rows written through a different connection.
            split_table = m_db.GetDataTable(sql, true, false);

            if (split_table == null)
            {
                return;
            }

            if (split_table.Rows.Count == 0)
            {
                return;
            }
            
            // Each origin share is inserted with kind 4, with the return row and the origin share
            // passed as the two sources.
            foreach (DataRow tSplitDr in split_table.Rows)
            {
                MjLotStockTable.DBInsert(m_db, 4, _nRow, tSplitDr);
            }
        }
        /// <summary>
        /// 반품셋트품목 시리얼번호 남기기
        /// </summary>
        private void SetLotcodeSetReturn(int _iMidx, int _iSeq)
        {
            if (GVar.ConfigDB.AddonLotManage == false)
            {
                return;
            }

            System.Data.DataTable return_table = null;
            System.Data.DataTable lot_table = null;
            string sql = string.Empty;

            string tOriginMidx = string.Empty;
            string tOriginSeq = string.Empty;

            // The return line is loaded with its header date, customer, storage codes and lot
            // flag, because the lot insert below takes this joined row as its source.
            sql = "SELECT";
            sql += " d.origin_midx, d.origin_seq, d.midx, d.seq, s.dealdate, d.pcode, s.ocode, d.scode, p.mj_lot_yn";

            if (GVar.ConfigDB.AddonWms)
            {
                sql += ", d.rcode, d.rccode";
            }

            sql += " FROM sale_m AS s";
            sql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sql += " WHERE";
            sql = sql + " d.midx = " + _iMidx.ToString();
            sql = sql + " AND d.seq = " + _iSeq.ToString();

            return_table = m_db.GetDataTable(sql, true, false);

            if (return_table == null)
            {
                return;
            }

            if (return_table.Rows.Count == 0)
            {
                return;
            }

            // The origin is taken from the first row, since midx and seq identify a single detail
            // line.
            tOriginMidx = return_table.Rows[0]["origin_midx"].ToString();
            tOriginSeq = return_table.Rows[0]["origin_seq"].ToString();

            //원거래 없는 것은 pass
            if (tOriginMidx == "")
            {
                return;
            }

            // Unlike SetLotcodeReturn, there is no pcode filter, so every component lot share
            // logged under the origin set line is returned.
            sql = "SELECT a.midx, a.seq, a.pcode, a.lot_code, a.qty FROM sale_d_mj_lot AS a";
            sql += " WHERE";
            sql = sql + " a.midx = " + tOriginMidx;
            sql = sql + " AND a.seq = " + tOriginSeq;
            sql += " AND a.mj_lot_midx IS NOT NULL";
            sql += " ORDER BY a.lot_code_seq";

            lot_table = m_db.GetDataTable(sql, true, false);

            if (lot_table == null)
            {
                return;
            }

            if (lot_table.Rows.Count == 0)
            {
                return;
            }

            // Every origin share is posted against the same joined return row, so each component
            // shares that row's date, customer and storage codes.
            foreach (DataRow tSRow in lot_table.Rows)
            {
                MjLotStockTable.DBInsert(m_db, 4, return_table.Rows[0], tSRow);
            }
        }
    }
}
