/*
 * Saves one edited slip detail row back to its table and then brings every dependent record in
 * line with the edit: customer balance, points, current stock, the accounting ledger, and the
 * expiry, lot, animal and UDI stock tables. UpdateRow first reads the row's Original version into
 * backup locals and builds a single UPDATE from the current values. Only after that UPDATE affects
 * a row does it call AcceptChanges and work out the deltas (current minus backup) that drive the
 * follow-up calls. UpdateMidx moves a detail row to another master key and sequence, then relinks
 * the udi_stock and expriation_stock rows that point at the old keys. Both methods share m_db,
 * m_bizMode (BUY or SALE) and the GVar.ConfigDB addon flags that switch whole blocks on or off.
 */
using MjLib.DB;
using System;
using System.Data;
using MjLib;
using J3Main.BaseClasses;
using MjWpfForms.ZipCode;
using System.Text;
using MjWpfForms;

namespace J3Main.DbObject
{
    partial class SaleDetTable : TableBase
    {
        //--------------------------------------------------
        // Basic Function
        //--------------------------------------------------
        public override bool UpdateRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // Stays true unless a set-product path (UpdateProductSet or InsertProductSet) handles
            // the line. For non-BUY modes it later decides whether InsertProduct_Expriation and
            // InsertProduct_Lotcode run.
            bool isInsert = true;
                   
             //If owner did not check valid range, check it.
            if (!_isCheckedValidity)
            {
                // When the caller has not validated the row, it is checked in EDIT mode here. A
                // failure returns before any SQL, so the database and the row's pending changes
                // are left as they were.
                if (!IsValidInput(SaveMode.EDIT, _dtRow))
                {
                    return false;
                }
            }

            // _parm must be the master (slip header) row. ocode, ccode, dealdate and acnt_stat are
            // read from it further down, so any other object makes dtMast null and those reads
            // throw.
            DataRow dtMast = _parm as DataRow;

            // These Original-version reads have to come before any AcceptChanges, which would
            // overwrite the Original values. They also need the row to have an Original version,
            // so a freshly added row throws here. Example: qty loaded as 10 and edited to 7 later
            // gives diffQty = -3.
            int backupPcode = (int)_dtRow["pcode", DataRowVersion.Original];
            int backupScode = (int)_dtRow["scode", DataRowVersion.Original];
            double backupQty = (double)_dtRow["qty", DataRowVersion.Original];
            double backupTotAmt = (double)_dtRow["tot_amt", DataRowVersion.Original];
            double backupVat = (double)_dtRow["vat", DataRowVersion.Original];
            // slip_type is stored as a small number; it is converted to sbyte and then cast to
            // SaleType so it can be compared with SaleType.Discard.
            SaleType backupSaleType = (SaleType)Convert.ToSByte(_dtRow["slip_type", DataRowVersion.Original]);
            // Unlike the backups above, this reads the current version of KeyField. The value
            // becomes the first WHERE key of the UPDATE and the argument to UpdateAccountbook.
            int backupStockDetIdx = (int)_dtRow[KeyField];
            // 의료기기옵션 사용
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // The lot, manufacture, time-limit and item fields of this instance are passed to
                // UdiStockTable.DBInsertOrUpdate in the BUY branch further down.
                m_modmdeq = ModRenlevik.Instance;
            }
            // With WMS off these remain -1, and so do rcode and rccode later. That makes every
            // warehouse comparison equal and keeps the non-WMS UpdateQty overloads in use.
            int backupRcode = -1;
            int backupRccode = -1;
            if (GVar.ConfigDB.AddonWms)
            {
                backupRcode = (int)_dtRow["rcode", DataRowVersion.Original];
                backupRccode = (int)_dtRow["rccode", DataRowVersion.Original];
            }
            string strSql;
            
            var sb = new StringBuilder();
            // strSql holds only the statement head; sb collects the comma-joined SET list. The two
            // are joined just before execution, after the WHERE clause has been appended to sb.
            strSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // The columns from here through data_updater are written on every update, whatever
            // addons are on. The N calls take numeric columns and the A calls take text columns.
            m_db.UpdateAppendN(sb, _dtRow, "slip_type");
            m_db.UpdateAppendN(sb, _dtRow, "pcode");
            m_db.UpdateAppendA(sb, _dtRow, "pname");
            m_db.UpdateAppendA(sb, _dtRow, "pnorm");
            m_db.UpdateAppendN(sb, _dtRow, "qty");	
            m_db.UpdateAppendN(sb, _dtRow, "price");
            m_db.UpdateAppendN(sb, _dtRow, "sup_amt");
            m_db.UpdateAppendN(sb, _dtRow, "vat");
            m_db.UpdateAppendN(sb, _dtRow, "dc");
            m_db.UpdateAppendN(sb, _dtRow, "tot_amt");	
            m_db.UpdateAppendN(sb, _dtRow, "tax_type");
            m_db.UpdateAppendN(sb, _dtRow, "scode");
            m_db.UpdateAppendN(sb, _dtRow, "charge_code");
            m_db.UpdateAppendN(sb, _dtRow, "box_qty");	
            m_db.UpdateAppendN(sb, _dtRow, "bowl_qty");	
            m_db.UpdateAppendN(sb, _dtRow, "pce_qty");	
            m_db.UpdateAppendN(sb, _dtRow, "gcode");	
            m_db.UpdateAppendA(sb, _dtRow, "remarks");	
            m_db.UpdateAppendN(sb, _dtRow, "origin_midx");	
            m_db.UpdateAppendN(sb, _dtRow, "origin_seq");	
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // The delivery and consignee columns exist only when the sale-delivery addon is on, so
            // they are appended only then.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                m_db.UpdateAppendA(sb, _dtRow, "consignee_name");
                m_db.UpdateAppendA(sb, _dtRow, "consignee_zipcode");
                m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_m");
                m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_d");
                m_db.UpdateAppendA(sb, _dtRow, "consignee_telno");
                m_db.UpdateAppendA(sb, _dtRow, "consignee_hpno");
                m_db.UpdateAppendA(sb, _dtRow, "transport_msg");
                m_db.UpdateAppendN(sb, _dtRow, "freight_term");
                m_db.UpdateAppendA(sb, _dtRow, "tracking_number");

                // orderno is written only when the database user is one of three exact names, and
                // only inside the delivery block.
                if (GVar.Db.DbUser == "tenant_a" || GVar.Db.DbUser == "tenant_b" || GVar.Db.DbUser == "tenant_c")
                {
                    m_db.UpdateAppendA(sb, _dtRow, "orderno");
                }
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                m_db.UpdateAppendN(sb, _dtRow, "box_price");
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                m_db.UpdateAppendN(sb, _dtRow, "charge_code_cp");
            }

            if (GVar.ConfigDB.AddonWms)
            {
                m_db.UpdateAppendN(sb, _dtRow, "rcode");
                m_db.UpdateAppendN(sb, _dtRow, "rccode");
            }

            // cost_self is written only in SALE mode and only when the DataTable carries the
            // column. Without the Contains check, indexing a missing column would throw.
            if (m_bizMode == BizMode.SALE
                && _dtRow.Table.Columns.Contains("cost_self"))
            {
                // 원가가 비어 있으면 0으로 대체.
                if (string.IsNullOrEmpty(_dtRow["cost_self"].ToString()))
                {
                    // An empty or DBNull cost is replaced in the row itself, so the numeric append
                    // gets 0 rather than an empty value. The row then carries this change too.
                    _dtRow["cost_self"] = 0;
                }
                m_db.UpdateAppendN(sb, _dtRow, "cost_self");
            }

            if (string.IsNullOrEmpty(_dtRow["origin_slip_type"].ToString()))
            {
                // DBNull.ToString() is empty, so a null origin_slip_type is rewritten to an empty
                // string. The text column is therefore saved as '' and not as NULL.
                _dtRow["origin_slip_type"] = "";
            }
            m_db.UpdateAppendA(sb, _dtRow, "origin_slip_type");

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.UpdateAppendN(sb, _dtRow, "fish_qty");
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.UpdateAppendN(sb, _dtRow, "inspection_qty");
                    m_db.UpdateAppendN(sb, _dtRow, "inspection_price");
                    // Only in SALE mode under the weblink addon. A missing lossrate is written
                    // through the name/value overload with null instead of reading the row value.
                    if (_dtRow["lossrate"] != DBNull.Value && _dtRow["lossrate"] != null)
                    {
                        m_db.UpdateAppendN(sb, _dtRow, "lossrate");
                    }
                    else
                    {
                        m_db.UpdateAppendA(sb, "lossrate", null);
                    }
                }
            }

            // unit_det is appended on every update, outside any addon check.
            m_db.UpdateAppendA(sb, _dtRow, "unit_det");

            // 유통기한 관리
            if (GVar.ConfigDB.AddonExpriation)
            {
                string strDate = string.Empty;
                // 입고구분이 '일반매입'이고 수량이 음수면 유통기한을 비움.
                if (m_bizMode == BizMode.BUY
                    && GMod.ConvertToDouble(_dtRow["qty"]) < 0)
                {
                    _dtRow["expriation_date"] = DBNull.Value;
                }

                // The check reads the row value as text, so both DBNull and an empty string count
                // as no expiry date.
                if (_dtRow["expriation_date"].ToString() != string.Empty)
                {
                    strDate = _dtRow["expriation_date"].ToString();
                    // Convert.ToDateTime throws on text it cannot parse. A parsed date is
                    // rewritten as yyyy-MM-dd, while DateTime.MinValue keeps the original text.
                    DateTime dtExpDate = Convert.ToDateTime(strDate);

                    if (dtExpDate != DateTime.MinValue)
                    {
                        strDate = dtExpDate.ToString("yyyy-MM-dd");
                    }

                    m_db.UpdateAppendA(sb, "expriation_date", strDate);
                }
                else
                {
                    // With no date the column is set to null. In BUY mode the expriation_midx link
                    // is nulled as well, detaching the line from its expiry stock record.
                    m_db.UpdateAppendA(sb, "expriation_date", null);
                    if (m_bizMode == BizMode.BUY)
                    {
                        m_db.UpdateAppendN(sb, "expriation_midx", null);
                    }
                }
            }

            // LOT 관리
            if (GVar.ConfigDB.AddonLotManage)
            {
                // Follows the same pattern as expiry: a present lot code is written, and an empty
                // one becomes null and clears mj_lot_midx in BUY mode.
                if (_dtRow["lot_code"].ToString() != string.Empty)
                {
                    m_db.UpdateAppendA(sb, _dtRow, "lot_code");                  
                }
                else
                {
                    m_db.UpdateAppendA(sb, "lot_code", null);
                    if (m_bizMode == BizMode.BUY)
                    {
                        m_db.UpdateAppendN(sb, "mj_lot_midx", null);
                    }
                }
            }

            // 가축 이력 관리
            if (GVar.ConfigDB.AddonAnimalTrace && _dtRow.Table.Columns.Contains("animal_no"))
            {
                // Unlike lot_code, an empty animal_no is stored as an empty string, not null.
                // animal_midx is cleared only in BUY mode when the column exists.
                string strNo = string.Empty;

                if (_dtRow["animal_no"].ToString() != string.Empty)
                {
                    strNo = _dtRow["animal_no"].ToString();
                    m_db.UpdateAppendA(sb, "animal_no", strNo);
                }
                else
                {
                    m_db.UpdateAppendA(sb, "animal_no", "");
                    if (m_bizMode == BizMode.BUY
                        && _dtRow.Table.Columns.Contains("animal_midx"))
                    {
                        m_db.UpdateAppendN(sb, "animal_midx", null);
                    }
                }
            }

            // pricetype gets the same DBNull-to-empty-string treatment as origin_slip_type before
            // it is appended as text.
            if (string.IsNullOrEmpty(_dtRow["pricetype"].ToString()))
            {
                _dtRow["pricetype"] = "";
            }
            m_db.UpdateAppendA(sb, _dtRow, "pricetype");

            // The allalor columns are written only under that addon. calc_cost_allalor is guarded
            // by Contains as well, because not every detail table has it.
            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.UpdateAppendA(sb, _dtRow, "dc_bigo");	//DC 설명
                m_db.UpdateAppendN(sb, _dtRow, "out_sync_yn_allalor");
                if (_dtRow.Table.Columns.Contains("calc_cost_allalor"))
                {
                    m_db.UpdateAppendN(sb, _dtRow, "calc_cost_allalor");	//유상원가                    
                }
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                m_db.UpdateAppendN(sb, _dtRow, "brinelix_print_type");
            }

            // office_copy_count and viewreturnslip are written whenever the table has them, with
            // no addon check.
            if (_dtRow.Table.Columns.Contains("office_copy_count"))
            {
                m_db.UpdateAppendN(sb, _dtRow, "office_copy_count");
            }

            if (_dtRow.Table.Columns.Contains("viewreturnslip"))
            {
                m_db.UpdateAppendN(sb, _dtRow, "viewreturnslip");
            }

            // 한유한글판
            if (GVar.ConfigDB.AddonHanForYu
                && m_bizMode == BizMode.SALE
                && _dtRow.Table.Columns.Contains("han_eventdc_name"))
            {
                m_db.UpdateAppendA(sb, _dtRow, "han_eventdc_name");
            }

            if (GVar.ConfigDB.AddonCustomerProductBigo && _dtRow.Table.Columns.Contains("cust_product_bigo"))
            {
                m_db.UpdateAppendA(sb, _dtRow, "cust_product_bigo");
            }

            // cashreceipt is written only for three exact database users and only in SALE mode.
            // Note that Equals is used here, while the block below uses Contains.
            if (GVar.Db.DbUser.Equals("tenant_d") || GVar.Db.DbUser.Equals("tenant_e") || GVar.Db.DbUser.Equals("tenant_f"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.UpdateAppendA(sb, _dtRow, "cashreceipt");                  
                }
            }

            if (m_bizMode == BizMode.SALE)
            {
                // Contains matches any database user name that includes either substring, not only
                // an exact name.
                if(GVar.Db.DbUser.Contains("tenant_g") || GVar.Db.DbUser.Contains("tenant_h"))
                {
                    var nPcode = GMod.ConvertToInt(_dtRow["pcode"]);
                    // basesale_cost is refreshed only when the product code changed. The new
                    // product's saleprice is looked up for the master's ocode, and 0 is used if
                    // the query returns nothing. Example: pcode changed from 100 to 200 and the
                    // query returns "1500", so basesale_cost = 1500.
                    if(nPcode != backupPcode)
                    {
                        var nOcode = GMod.ConvertToInt(dtMast["ocode"]);
                        var nSaleprice = 0.0;
                        var costVal = m_db.ExecuteScalar(string.Format("SELECT saleprice FROM product_d WHERE pcode={0} AND ocode={1}", nPcode, nOcode), false);
                        if (!string.IsNullOrEmpty(costVal))
                        {
                            nSaleprice = GMod.ConvertToDouble(costVal.ToString());
                        }
                        m_db.UpdateAppendN(sb, "basesale_cost", nSaleprice);
                    }
                }
            }

            //where절 
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", new object[] { KeyField, backupStockDetIdx, KeyField2, _dtRow[KeyField2] });
            
            strSql += sb.ToString();

            //sql query.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            // data_updated is set on the in-memory row only after a successful UPDATE. It is not
            // part of the SQL built above.
            _dtRow["data_updated"] = DateTime.Now;

            //log table에 write.
            WriteUpdatedLog(dtMast, _dtRow, -1, _dataInputPath);

            // 의료기기 UDI가 있으면... UDI_STOCK 업데이트
            if (GVar.ConfigDB.AddonRenlevik
                && _dtRow.Table.Columns.Contains("udi"))
            {
                if (m_bizMode == BizMode.BUY)
                {
                    // In BUY mode the UDI stock entry is keyed by master code and detail sequence,
                    // with inout fixed at 1 and the date taken from the master's dealdate.
                    // Quantity parsing throws if qty is not numeric text.
                    var dealdate = ((DateTime)dtMast["dealdate"]).ToString("yyyy-MM-dd");
                    int inout = 1;
                    UdiStockTable.DBInsertOrUpdate(m_db, inout, _dtRow["pcode"].ToString(), _dtRow["ocode"].ToString(), _dtRow["scode"].ToString(), dealdate, _dtRow["udi"].ToString(),
                        double.Parse(_dtRow["qty"].ToString()), _dtRow[MAST_CODE].ToString(), _dtRow[DET_SEQ].ToString(), m_modmdeq.m_lotno, m_modmdeq.m_manufym,
                        m_modmdeq.m_timelimit, m_modmdeq.m_itemseq, 0);
                }
                // UDI 생성방식 선택 사용(기준정보에 등록된 UDI 불러오기)               
                else
                {
                    if (GVar.ConfigDB.OptUdiEasy)
                    {
                        if (!InsertProduct_Udi(m_db, _dtRow, GMod.ConvertToInt(_dtRow["ocode"].ToString())))
                        {
                            // If the UDI product insert fails, RejectChanges restores the row's
                            // Original values. The AcceptChanges below then keeps those restored
                            // values, so the quantity and amount deltas computed afterwards come
                            // out as zero.
                            _dtRow.RejectChanges();
                        }
                    }
                    else
                    {
                        // In the non-easy UDI mode the insert is tried only when mdeqsuply has a
                        // value; an empty mdeqsuply skips it entirely.
                        if (!_dtRow["mdeqsuply"].ToString().Equals("") && !InsertProduct_Udi(m_db, _dtRow, GMod.ConvertToInt(_dtRow["ocode"].ToString()), _dtRow["mdeqsuply"].ToString()))
                        {
                            _dtRow.RejectChanges();
                        }
                    }
                }
            }

            // From here the row's Original version equals its current values. Everything below
            // must compare against the backup locals, not the Original version.
            _dtRow.AcceptChanges();

            // Direct casts: ccode, pcode and scode (and rcode/rccode with WMS) must be non-null
            // ints, or these lines throw after the UPDATE has already been committed.
            int custCode = (int)dtMast["ccode"];
            int Pcode = (int)_dtRow["pcode"];
            int scode = (int)_dtRow["scode"];

            int rcode = -1;
            int rccode = -1;

            if (GVar.ConfigDB.AddonWms)
            {
                rcode = (int)_dtRow["rcode"];
                rccode = (int)_dtRow["rccode"];
            }

            int ocode = (int)dtMast["ocode"];
            double currQty = (double)_dtRow["qty"];

            // Net quantity change of the line. Example: backup 10, current 7 gives -3. BUY applies
            // it as is, and SALE applies -diffQty = +3, so stock is returned.
            double diffQty = currQty - backupQty;

            bool isProductSetCurrProduct = false;
            bool isProductSetBackupProduct = false;

            SaleType currSaleType = (SaleType)Convert.ToSByte(_dtRow["slip_type"]);

            // The amount delta goes to the customer's current balance. Example: tot_amt from 50000
            // to 45000 gives diffTotAmt = -5000, passed to UpdateCurrentBalance.
            double diffTotAmt = (double)_dtRow["tot_amt"] - backupTotAmt;
            
            // 거래처 현재고 수정
            CustomersTable.UpdateCurrentBalance(m_db, custCode, diffTotAmt, m_bizMode, 0, ocode);

            // 포인트 유형
            int pointType = 0;
            // 적립률, 적립포인트
            double saveRate = 0;
            // pointType stays 0 without the point addon, so the point block below is skipped.
            double savePoint = 0;

            if (GVar.ConfigDB.AddonPointManage)
            {
                pointType = PointEditTable.GetPointType(GVar.Db, custCode);                
            }

            // 포인트 기준 공통인 경우
            if (pointType == 2 && m_bizMode == BizMode.SALE)
            {
                saveRate = PointEditTable.GetProdtPointRate(GVar.Db, Pcode, ocode);
                savePoint = Math.Round((double)_dtRow["tot_amt"] * (double)saveRate);
                var savepointAmt = Math.Round(diffTotAmt * (double)saveRate);
                _dtRow["savepoint"] = savePoint;
                // savepoint is accepted at once so the change is not left pending on the row
                // before UpdateRowPoint.
                _dtRow.AcceptChanges();

                UpdateRowPoint(dtMast, _dtRow);
                CustomersTable.UpdateCurnPoint(m_db, custCode, savepointAmt, ocode);
            }

            // 상품별 수량 수정 (상품대체입력인 경우)            
            if (Pcode == backupPcode
                && scode == backupScode)
            {
                // Set status is looked up only when box management or the SALE product-set addon
                // is on; otherwise every product counts as non-set here.
                if (GVar.ConfigDB.AddonBoxManage2 || (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonProductSet))
                {
                    isProductSetCurrProduct = ProductTable.GetSetYn(backupPcode) != 0;
                }

                // 현재 상품이 세트 상품이면
                if (isProductSetCurrProduct)
                {
                    // The two UpdateProductSet calls differ only in passing the row (with the
                    // device addon) and in how DET_SEQ is read. Both pass the unchanged storage
                    // code twice, since scode equals backupScode in this branch.
                    if (GVar.ConfigDB.AddonRenlevik)
                    {
                        UpdateProductSet((int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ],
                            currQty, scode, backupScode, ocode, (double)_dtRow["tot_amt"], backupSaleType, currSaleType, backupRcode, rcode, backupRccode, rccode, _dtRow);
                    }
                    else
                    {
                        UpdateProductSet((int)_dtRow[MAST_CODE],
                            GMod.ConvertToInt(_dtRow[DET_SEQ].ToString()),
                            currQty, scode, backupScode, ocode, (double)_dtRow["tot_amt"], backupSaleType, currSaleType, backupRcode, rcode, backupRccode, rccode);                            
                    }
                    isInsert = false;
                }
                else
                {
                    // 판매분류가 폐기를 포함하지 않은 경우(백업 상태 자체가 폐기를 포함)
                    if (backupSaleType != SaleType.Discard
                        && currSaleType != SaleType.Discard)
                    {
                        // 창고 사용한 경우
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 정상->폐기
                            // => b->d, b->b, b->c, c->b, a->b
                            // 폐기->폐기
                            // => c->d
                            if (backupRcode == rcode)
                            {
                                // 창고가 같은 경우, 입고창고 코드에 따라 분기
                                // 폐기창고가 같은 경우
                                if (backupRccode == rccode)
                                {
                                    if ((int)m_bizMode == (int)BizMode.BUY)
                                    {
                                        StockCurrentTable.UpdateQty(m_db, Pcode, diffQty, scode, ocode, false, false, rcode, rccode);
                                    }
                                    else
                                    {
                                        StockCurrentTable.UpdateQty(m_db, Pcode, diffQty * -1, scode, ocode, false, false, rcode, rccode);
                                    }
                                }
                                else // 폐기창고가 다른 경우
                                {
                                    // 매입인 경우
                                    if ((int)m_bizMode == (int)BizMode.BUY)
                                    {
                                        // a - c                                     
                                        StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);

                                        // b
                                        StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                                    }
                                    else
                                    {
                                        // a                                     
                                        StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);
                                        // b - d
                                        StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                                    }
                                }
                            }
                            else // 창고가 다른 경우
                            {
                                // The warehouse changed: as above, the full old quantity is
                                // reversed at the backup warehouse pair and the full new quantity
                                // posted at the current pair.
                                if ((int)m_bizMode == (int)BizMode.BUY)
                                {
                                    // a - c                                     
                                    StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);
                                    // b
                                    StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                                }
                                else
                                {
                                    // a                                     
                                    StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);
                                    // b - d
                                    StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                                }
                            }
                        }
                        else
                        {
                            // Without WMS the delta goes to the product and storage code only,
                            // with the sign set by mode.
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, diffQty, scode, ocode);
                            }
                            else
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, diffQty * -1, scode, ocode);
                            }
                        }
                    }
                    else if (backupSaleType == SaleType.Discard
                        && currSaleType != SaleType.Discard)
                    {
                        // 창고 사용한 경우
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 폐기 -> 정상인 경우                            
                            // => 현재 창고, 현재 폐기창고                            
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {                               
                                // c                               
                                StockCurrentTable.UpdateQty(m_db, Pcode, diffQty, scode, ocode, false, false, rcode, rccode);
                            }
                            else
                            {                               
                                // d                                    
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                            }                                                       
                        }
                        else
                        {
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, diffQty, scode, ocode);
                            }
                            else
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode);
                            }
                        }
                    }
                    else if (backupSaleType != SaleType.Discard
                        && currSaleType == SaleType.Discard)
                    {
                        // 창고 사용한 경우
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 정상 -> 폐기인 경우                            
                            // => 백업 창고, 백업 폐기창고                            
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {   
                                // c 
                                StockCurrentTable.UpdateQty(m_db, backupPcode, diffQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);
                            }
                            else
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);                                
                            }
                            
                        }
                        else
                        {
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, diffQty * -1, backupScode, ocode);
                            }
                            else
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode);
                            }
                        }                        
                    }                    
                    else if (backupSaleType == SaleType.Discard
                        && currSaleType == SaleType.Discard)
                    {
                        // 창고 사용한 경우
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 폐기 -> 폐기인 경우                            
                            // => 백업 창고, 백업 폐기창고                            
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, diffQty, backupScode, ocode, false, false, backupRcode, backupRccode);
                            }
                        }
                        else
                        {
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, diffQty, backupScode, ocode);
                            }
                        }
                    }
                }
            }
            else // 상품 대체 입력인 경우
            {
                if (GVar.ConfigDB.AddonBoxManage2 || (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonProductSet))
                {
                    // isProductSetCurrProduct here holds the set flag of the previous product
                    // (backupPcode), and isProductSetBackupProduct holds that of the new product
                    // (Pcode). The branches below read them in that sense.
                    isProductSetCurrProduct = ProductTable.GetSetYn(backupPcode) != 0;
                    isProductSetBackupProduct = ProductTable.GetSetYn(Pcode) != 0;
                }

                // 백업 상품과 현재 상품이 모두 세트가 아닌 경우
                if (!isProductSetCurrProduct && !isProductSetBackupProduct)
                {
                    // 입력 상품코드 - 판매가 폐기를 포함하지 않은 경우 (현 상품 .origin 상품)                    
                    if (backupSaleType != SaleType.Discard
                        && currSaleType != SaleType.Discard)
                    {
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                // 백업 상품의 수량 복원
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty*-1, backupScode, ocode, false, false, backupRcode, backupRccode);

                                // b 현재 상품 수량조정
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                            }
                            else
                            {
                                // 출고인 경우

                                // 백업 상품의 수량 복원
                                // 백업 창고, 백업 폐기창고
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);

                                // 현재 상품 수량조정
                                // 현재 창고, 현재 폐기창고
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                            }
                        }
                        else
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                // 백업 상품
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode);

                                // b 현재 상품
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode);
                            }
                            else
                            {
                                // 출고인 경우

                                // 백업 상품
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode);

                                // 현재 상품
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode);
                            }
                        }
                    }
                    else if (backupSaleType == SaleType.Discard
                        && currSaleType != SaleType.Discard)
                    {
                        // 폐기 -> 정상인 경우
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                // 백업 창고, 백업 폐기 창고
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);

                                // b 현재 창고, 현재 폐기창고
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                            }
                            else
                            {
                                // 출고인 경우

                                // 현재 창고, 현재 폐기창고
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                            }
                        }
                        else
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode);

                                // b
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode);
                            }
                            else
                            {
                                // 출고인 경우
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode);
                            }
                        }
                        
                    }
                    else if (backupSaleType != SaleType.Discard
                        && currSaleType == SaleType.Discard)
                    {
                        // 정상 -> 폐기                        
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                // 백업 상품
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);

                                // b
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                            }
                            else
                            {
                                // 출고인 경우
                                // 백업 상품
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);
                            }
                        }
                        else
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode);

                                // b
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode);
                            }
                            else
                            {
                                // 출고인 경우
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode);
                            }
                        }
                    }
                    else if (backupSaleType == SaleType.Discard
                        && currSaleType == SaleType.Discard)
                    {                        
                        // 폐기 -> 폐기인 경우
                        // => 기존 폐기상품에서는 차감, 대체할 폐기상품에서는 증가
                        // => 백업 창고, 백업 폐기창고
                        if (GVar.ConfigDB.AddonWms)
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                // 백업 창고, 백업 폐기창고
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);
                                // b
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, backupRcode, backupRccode);
                            }
                        }
                        else
                        {
                            // 매입인 경우
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode);
                                // b
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode);
                            }
                        }
                    }
                }
                else if (Pcode == backupPcode)
                {
                    if (GVar.ConfigDB.AddonRenlevik)
                    {
                        UpdateProductSet((int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ],
                            currQty, backupScode, scode, ocode, (double)_dtRow["tot_amt"], backupSaleType, currSaleType, backupRcode, rcode, backupRccode, rccode, _dtRow);
                    }
                    else
                    {
                        UpdateProductSet((int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ],
                            currQty, backupScode, scode, ocode, (double)_dtRow["tot_amt"], backupSaleType, currSaleType, backupRcode, rcode, backupRccode, rccode);                            
                    }
                    
                    isInsert = false;
                }
                else
                {
                    // The product changed and at least one side is a set. The old side is removed
                    // first: DeleteProductSet for a set, or else a plain stock reversal. In sales
                    // that reversal is skipped when the old line was a discard.
                    if (isProductSetCurrProduct)
                    {
                        // 기존 세트 상품 삭제
                        DeleteProductSet((int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ],
                            backupScode, ocode, backupSaleType, backupRcode, backupRccode);
                    }
                    else
                    {
                        // 기존 세트가 아닌 상품 - 판매량 복원
                        if ((int)m_bizMode == (int)BizMode.BUY)
                        {
                            StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty * -1, backupScode, ocode, false, false, backupRcode, backupRccode);
                        }
                        else if(backupSaleType != SaleType.Discard)
                        {
                            StockCurrentTable.UpdateQty(m_db, backupPcode, backupQty, backupScode, ocode, false, false, backupRcode, backupRccode);
                        }                        
                    }

                    // 이후 상품이 세트이면 삽입하고 끝냄.
                    if (isProductSetBackupProduct)
                    {
                        // A new set product is inserted as a fresh set for this master and
                        // sequence. The -1 and null arguments go with the current warehouse code,
                        // and no per-line stock posting follows.
                        InsertProductSet((int)_dtRow[MAST_CODE], (int)_dtRow[DET_SEQ],
                            Pcode, currQty, scode, ocode, (double)_dtRow["tot_amt"],
                            currSaleType, m_db, false, rcode, -1, null);
                        isInsert = false;
                    }
                    else
                    {
                        // 일반 상품이면 창고에 기록
                        if (GVar.ConfigDB.AddonWms)
                        {
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode, false, false, rcode, rccode);
                            }
                            else if (currSaleType != SaleType.Discard)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode, false, false, rcode, rccode);
                            }                            
                        }
                        else
                        {
                            if ((int)m_bizMode == (int)BizMode.BUY)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty, scode, ocode);
                            }
                            else if (currSaleType != SaleType.Discard)
                            {
                                StockCurrentTable.UpdateQty(m_db, Pcode, currQty * -1, scode, ocode);
                            }
                        }
                    }
                }
            }

            // 매출원장 내역 수정 -------------------------------------------------------------------------------------------------------------------------
            // 회계 라이센스가 있을 경우만 회계원장 수정,
            // 또는 기존에 등록된 자료가 자동이고 제품코드, 세금, 금액 변경이 있을때만.
            if (GVar.License.IsAcntDbLicensed)
            {
                // The ledger is touched only with the accounting licence, and only when the master
                // has no acnt_stat column or its status is 2.
                if (!dtMast.Table.Columns.Contains("acnt_stat") ||
                    Convert.ToSByte(dtMast["acnt_stat"]) == 2)
                {
                    // 제품코드,세금,금액의 변경상황을 체크해서 회계원장을 수정
                    if (backupPcode != Pcode || backupVat != (double)_dtRow["vat"] || diffTotAmt != 0) // 금액이 달라지면 무조건 갱신
                    {
                        SaleMstTable smTbl = new SaleMstTable(m_db, m_bizMode);
                        // A SaleMstTable bound to the same connection and mode rebuilds the
                        // entries for this detail key.
                        smTbl.UpdateAccountbook(backupStockDetIdx);
                    }
                }

            }
            // 반품 수정발생시 과거원장에 입력되지 않고 현재원장에 입력되는 오류 발견
            // 원본 파일을 검색하면 정상적인 원장을 찾을 수 있음
            RepairInsert(dtMast, _dtRow, m_db);

            // 유통기한 관리시 stock_mst인경우
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    // Despite its name, diffMinus is true when the current quantity is negative,
                    // not when the delta is.
                    bool diffMinus = currQty < 0;

                    // A line that goes from negative to zero or positive has its buy expiry
                    // records deleted. Example: backup -5, current 3.
                    if (!diffMinus && backupQty < 0)
                    {
                        ExpriationStockTable.DeleteBuyExpriation(m_db, _dtRow[MAST_CODE].ToString(), _dtRow[DET_SEQ].ToString(), "");
                    }

                    // 기존 데이터 있는지 구매인경우 determinDate을 연도비교하여 기존행 검출                
                    DataRow dtRecord = null;
                    // When an expiry stock record for this line exists, an empty date deletes it
                    // and clears expriation_midx on the row; otherwise it is updated using that
                    // record's own dealdate.
                    if (ExpriationStockTable.GetExpStockRow(m_db, 1, _dtRow, out dtRecord))
                    {
                        // 유통기한 없는경우 삭제
                        if (_dtRow["expriation_date"].ToString() == "")
                        {
                            ExpriationStockTable.DBDeleteMain(m_db, int.Parse(dtRecord[MAST_CODE].ToString()));
                            _dtRow["expriation_midx"] = DBNull.Value;
                            _dtRow.AcceptChanges();
                        }
                        else // 유통기한 있는 경우 업데이트
                        {
                            // 재고일자 - stock_mst 의 dealdate
                            var dealdate = ((DateTime)dtRecord["dealdate"]).ToString("yyyy-MM-dd");
                            ExpriationStockTable.DBUpdateMain(m_db, 1, _dtRow, dtRecord, dealdate);
                        }
                    }
                    else if (!diffMinus)
                    {
                        ExpriationStockTable.DBInsertMain(m_db, 1, _dtRow);
                    }

                    // 수량,상품코드,창고코드,폐기창고,출고창고 변경시 원본 인서트
                    if (diffMinus && (currQty != backupQty || Pcode != backupPcode
                        || scode != backupScode
                        || (GVar.ConfigDB.AddonWms && (rcode != backupRcode || rccode != backupRccode))))
                    {
                        InsertProduct_Expriation(m_db, _dtRow);
                    }
                }
                else
                {   
                    // 기존 데이타 없는 경우 신규등록
                    if (isInsert)
                    {
                        InsertProduct_Expriation(m_db, _dtRow);
                    }
                }                
            }

            // LOT 관리 조건구분: 매입은 LOTSTOCK과 현판매 LOTSTOCK관리구분         
            if (GVar.ConfigDB.AddonLotManage)
            {                
                // In BUY mode the lot stock record is deleted when the lot code is empty, updated
                // when it exists, and inserted when absent. There is no negative-quantity rule
                // here.
                if (m_bizMode == BizMode.BUY)
                {
                    // 기존 데이터 있는지 구매인경우 determinDate을 연도비교하여 기존행 검출                
                    DataRow dtRecord = null;
                    if (MjLotStockTable.GetExpStockRow(m_db, 1, _dtRow, out dtRecord))
                    {
                        // LOT 없는경우 삭제
                        if (_dtRow["lot_code"].ToString() == "")
                        {
                            MjLotStockTable.DBDeleteMain(m_db, int.Parse(dtRecord[MAST_CODE].ToString()));
                            _dtRow["mj_lot_midx"] = DBNull.Value;
                            _dtRow.AcceptChanges();
                        }
                        else // LOT 있는 경우 업데이트
                        {
                            // 재고일자 - stock_mst 의 dealdate
                            var dealdate = ((DateTime)dtRecord["dealdate"]).ToString("yyyy-MM-dd");
                            MjLotStockTable.DBUpdateMain(m_db, 1, _dtRow, dtRecord, dealdate);
                        }
                    }
                    else
                    {
                        MjLotStockTable.DBInsertMain(m_db, 1, _dtRow);
                    }
                }                               
                else
                {
                    // 기존 데이타 없는 경우 신규등록
                    if (isInsert)
                    {
                        // In other modes a lot record is added only when isInsert is still true.
                        InsertProduct_Lotcode(m_db, _dtRow);
                    }
                }
            }

            // 가축 이력 관리
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    // 기존 데이터 있는지 구매인경우 determinDate을 연도비교하여 기존행 검출
                    DataRow dtRecord = null;
                    // Same record handling as lot stock, except that DBUpdateMain takes no
                    // dealdate here.
                    if (AnimalStockTable.GetaniStockRow(m_db, 1, _dtRow, out dtRecord))
                    {
                        // 이력번호 없는경우 삭제
                        if (_dtRow["animal_no"].ToString() == "")
                        {
                            AnimalStockTable.DBDeleteMain(m_db, int.Parse(dtRecord[MAST_CODE].ToString()));
                            _dtRow["animal_midx"] = DBNull.Value;
                            _dtRow.AcceptChanges();
                        }
                        else // 이력번호 있는 경우 업데이트
                        {
                            AnimalStockTable.DBUpdateMain(m_db, 1, _dtRow, dtRecord);
                        }
                    }
                    else
                    {
                        AnimalStockTable.DBInsertMain(m_db, 1, _dtRow);
                    }
                }                
                else
                {
                    // 기존 데이타 없는 경우 신규등록
                    if (isInsert)
                    {
                        // Outside BUY mode this branch calls InsertProduct_Expriation when
                        // isInsert is still true.
                        InsertProduct_Expriation(m_db, _dtRow);
                    }
                }
            }

            // With this addon in BUY mode an existing lot stock record is updated; nothing is
            // inserted when none exists.
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.BUY)
            {
                DataRow dtRecord = null;
                if (LotStockTable.GetExpStockRow(m_db, 1, _dtRow, out dtRecord))
                {
                    LotStockTable.DBUpdateMain(m_db, 1, _dtRow, dtRecord);
                }
            }

            // Returns true once the UPDATE affected a row. The results of the stock, ledger and
            // tracking calls do not change the return value.
            return true;
        }

        /// <summary>
        /// Moves a detail row from its original master and sequence to its current master. When
        /// _toSeq is zero or less a new sequence is taken and handed back through the ref. Returns
        /// false when the main UPDATE affects no row, or when the expiry relink fails.
        /// </summary>
        public bool UpdateMidx(DataRow _dtRowMstlog, DataRow _dtRowDet, ref int _toSeq, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // The source keys come from the Original version and the target master from the
            // current one, so the caller must have edited MAST_CODE before calling and not yet
            // accepted changes.
            int fromMast = (int)_dtRowDet[MAST_CODE, DataRowVersion.Original];
            int fromSeq = (int)_dtRowDet[DET_SEQ, DataRowVersion.Original];
            int toMast = (int)_dtRowDet[MAST_CODE];

            bool isNew = false;

            string strSql;
            // The next free sequence is computed within the target master, so a moved line does
            // not collide with sequences already there.
            if (_toSeq <= 0)
            {
                string cond = string.Format("{0} = {1}", KeyField, toMast);
                _toSeq = m_db.GetNextSeq(TableName, KeyField2, cond);
                isNew = true;
            }

            var sb = new StringBuilder();
            strSql = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // Only the two key columns and data_updater are rewritten; the rest of the line is
            // left as it is.
            m_db.UpdateAppendN(sb, MAST_CODE, toMast);
            m_db.UpdateAppendN(sb, DET_SEQ, _toSeq);
            m_db.UpdateAppendN(sb, _dtRowDet, "data_updater");

            // The row is located by its source keys, which keep holding the old values until the
            // UPDATE runs.
            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", new object[] { KeyField, fromMast, KeyField2, fromSeq });
            strSql += sb.ToString();

            //sql query.
            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                // A newly allocated _toSeq has already been written to the caller's variable even
                // when this returns false.
                return false;
            }

            if (GVar.ConfigDB.AddonRenlevik
                && m_bizMode == BizMode.BUY)
            {
                // The UDI stock rows linked to the old keys are relinked to the new ones in BUY
                // mode. The row count is not checked, so a line with no UDI rows passes through.
                strSql = string.Empty;
                // The same builder is reused, so it must be cleared; otherwise the previous SET
                // list would be carried into this statement.
                sb.Clear();
                strSql = string.Format("UPDATE udi_stock SET ");

                m_db.UpdateAppendN(sb, "link_key_mast", toMast);
                m_db.UpdateAppendN(sb, "link_key_det", _toSeq);
                m_db.UpdateAppendA(sb, "dealdate", _dtRowDet["dealdate"]);

                sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", new object[] { "link_key_mast", fromMast, "link_key_det", fromSeq });
                strSql += sb.ToString();

                m_db.ExecuteNonQuery(strSql);
            }

            // MEMO : 유통기한이 체크되어 있으면 원본 데이타의 유무를 판단해서 유통기한관리의 mast, det업데이트 
            // 유통기한
            if (GVar.ConfigDB.AddonExpriation
                && m_bizMode == BizMode.BUY
                && GVar.Db.GetRowCount("expriation_stock", string.Format("in_type = 1 AND link_key_mast={0} AND link_key_det={1}", fromMast, fromSeq)) > 0)
            {
                sb.Clear();
                strSql = string.Format("UPDATE expriation_stock SET ");

                m_db.UpdateAppendN(sb, "link_key_mast", toMast);
                m_db.UpdateAppendN(sb, "link_key_det", _toSeq);
                // dealdate is written as yyyy-MM-dd text taken from the detail row's own dealdate
                // value.
                m_db.UpdateAppendA(sb, "dealdate", GMod.ConvertDateTimeToStringFormat(_dtRowDet["dealdate"].ToString(), "yyyy-MM-dd"));

                sb.AppendFormat(" WHERE in_type = 1 AND {0}={1} AND {2}={3}", new object[] { "link_key_mast", fromMast, "link_key_det", fromSeq });
                strSql += sb.ToString();

                if (m_db.ExecuteNonQuery(strSql) <= 0)
                {
                    // This return happens after the detail and UDI rows have already been moved;
                    // those statements are not undone.
                    return false;
                }
            }


            _dtRowDet["data_updated"] = DateTime.Now;

            // The row's DET_SEQ is set to the sequence actually written, so it matches the
            // database before AcceptChanges.
            if (isNew || (int)_dtRowDet[DET_SEQ] != _toSeq)
            {
                _dtRowDet[DET_SEQ] = _toSeq;
            }

            if (_dtRowMstlog != null)
            {
                // The log is written only when a master row is supplied; it receives the new
                // sequence.
                WriteUpdatedLog(_dtRowMstlog, _dtRowDet, _toSeq, _dataInputPath);
            }

            // AcceptChanges comes last, so the Original version now holds the new keys. A later
            // call to this method moves the row from these keys, not the old ones.
            _dtRowDet.AcceptChanges();

            return true;            
        }
    }
}
