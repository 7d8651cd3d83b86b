/*
 * Reverses stock, writes audit log rows and validates input for detail lines of sale and purchase
 * slips. The deletion helpers call StockCurrentTable.UpdateQty with a sign chosen by business
 * mode, skip discard slips on the purchase side, and may refresh the master's account book or
 * remove expiration and lot records. The logging methods build INSERT statements into
 * LOG_TABLE_NAME: part 2 for a deleted line, or, on update, a before row (part 0) and an after row
 * (part 1) whose logno is the before row's insert id. Validation runs base checks, then add-on
 * checks, then IsValidInputBase, and reports each rejection through LastInvalidErrCode and
 * LastInvalidErrMessage with a false result.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using MjLib.DB;

namespace J3Main.DbObject
{
    internal partial class SaleDetTable : TableBase
    {
        /// <summary>
        /// Reverses the stock effect of one detail row and may refresh the account book; it issues
        /// no DELETE itself. Set rows (set_yn nonzero) get no stock call here. The row must carry
        /// every column read below as non-null values of the cast types, or the casts throw.
        /// </summary>
        public void DeleteRow_Mutil(Database _db, DataRow dtrow, BizMode _BizMode)
        {
            // 판매/구매 - 편의점 멀티테이블시 사용

            int rcode = -1, rccode = -1;
            // rcode and rccode are read only when the WMS add-on is on; otherwise both stay -1 and
            // are passed to UpdateQty unchanged.
            if(GVar.ConfigDB.AddonWms)
            {
                rcode = (int)dtrow["rcode"];
                rccode = (int)dtrow["rccode"];
            }

            int iCcode = (int)dtrow["ccode"];
            int iOcode = (int)dtrow["ocode"];
            int iPcode = (int)dtrow["pcode"];
            double dQty = (double)dtrow["qty"];
            double dTotAmt = (double)dtrow["tot_amt"];
            int iMcode = (int)dtrow["scode"];
            double saveP = 0;
            // This test uses the instance's m_bizMode, not the _BizMode parameter; in other modes
            // saveP stays 0.
            if (m_bizMode == BizMode.SALE)
            {
                saveP = (double)dtrow["savepoint"];
            }
            bool bSet = false;
            // Any nonzero set_yn value marks a set product, so 1 and -1 both count as set.
            if (Convert.ToSByte(dtrow["set_yn"]) != 0)
            {
                bSet = true;
            }
            else
            {
                bSet = false;
            }
            // Convert.ToSByte throws OverflowException for values outside -128..127, so slip_type
            // and acnt_stat must be small integers.
            SaleType slipType = (SaleType)Convert.ToSByte(dtrow["slip_type"]);
            sbyte acntStat = Convert.ToSByte(dtrow["acnt_stat"]);
            if (!bSet)
            {
                // 일반
                if (_BizMode == BizMode.SALE)
                {
                    // The sign follows the business mode: a row with qty 5 sends -5 in sale mode
                    // and +5 in other modes.
                    StockCurrentTable.UpdateQty(_db, iPcode, dQty * -1, iMcode, iOcode, true, false, rcode, rccode);
                }
                else
                {
                    // Discard slips leave stock untouched on the non-sale side.
                    if (slipType == SaleType.Discard)
                    {
                        // 폐기시 판매하는 매장 재고 증가 X
                    }
                    else
                    {
                        StockCurrentTable.UpdateQty(_db, iPcode, dQty, iMcode, iOcode, true, false, rcode, rccode);
                    }
                }
            }
            // The account book is refreshed only when the accounting license is active and
            // acnt_stat is exactly 2. A new SaleMstTable on the same _db handles the row's master
            // code.
            if (GVar.License.IsAcntDbLicensed && acntStat == 2)
            {
                SaleMstTable m = new SaleMstTable(_db, _BizMode);
                m.UpdateAccountbook((int)dtrow[MAST_CODE]);
            }
        }

        /// <summary>
        /// Writes one deletion log row taken from the detail row alone: dealdate, ocode, ccode and
        /// data_created come from _dtRowDet, whereas WriteDeletedLog reads those from the master
        /// row. It returns nothing to the caller.
        /// </summary>
        public void WriteDeletedLog_Mutil(Database _db, DataRow _dtRowDet, bool _bAutoYn = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // When IsSkipLog is set, nothing is written.
            if (this.IsSkipLog)
            {
                return; // 판매 구매/반품시 로그를 남기지 않기위한 Flag
            }

            int iAutoYn;

            // autodelyn stores the flag as 1 or 0.
            if (_bAutoYn == true)
            {
                iAutoYn = 1;
            }
            else
            {
                iAutoYn = 0;
            }

            string sql;
            StringBuilder sb = new StringBuilder();

            // The list names 27 columns, and the 27 appends below fill them in the same order.
            // Adding or moving a column means adding or moving its append at the same position.
            sql = string.Format("INSERT INTO {0} (part, midx, seq, dealdate, ocode, scode, ccode, pcode, qty, price, sup_amt, vat, dc, tot_amt, pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator, autodelyn, slip_data_created, slip_data_creator, remarks, pnorm, input_type) VALUES (", LOG_TABLE_NAME);
            m_db.InsertAppendN(sb, 2); // 행 삭제
            m_db.InsertAppendN(sb, _dtRowDet[MAST_CODE]);
            m_db.InsertAppendN(sb, _dtRowDet[DET_SEQ]);
            m_db.InsertAppendD(sb, _dtRowDet["dealdate"]);
            m_db.InsertAppendN(sb, _dtRowDet["ocode"]);
            m_db.InsertAppendN(sb, _dtRowDet["scode"]);
            m_db.InsertAppendN(sb, _dtRowDet["ccode"]);
            m_db.InsertAppendN(sb, _dtRowDet["pcode"]);
            m_db.InsertAppendN(sb, _dtRowDet["qty"]);
            m_db.InsertAppendN(sb, _dtRowDet["price"]);
            m_db.InsertAppendN(sb, _dtRowDet["sup_amt"]);
            m_db.InsertAppendN(sb, _dtRowDet["vat"]);
            m_db.InsertAppendN(sb, _dtRowDet["dc"]);
            m_db.InsertAppendN(sb, _dtRowDet["tot_amt"]);
            m_db.InsertAppendA(sb, GVar.MyPC.MacAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
            m_db.InsertAppendA(sb, GVar.AppVer);
            m_db.InsertAppendN(sb, 53);
            // data_created receives the NOW() expression, while slip_data_created further down
            // keeps the row's own creation time.
            m_db.InsertAppendN(sb, "NOW()"); // 저장시간 : 
            m_db.InsertAppendN(sb, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sb, iAutoYn);
            // The cast throws if data_created is DBNull. The value is written as "yyyy-MM-dd
            // HH:mm:ss" text.
            m_db.InsertAppendA(sb, ((DateTime)_dtRowDet["data_created"]).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendN(sb, _dtRowDet["data_creator"]);
            m_db.InsertAppendA(sb, _dtRowDet["remarks"]);
            m_db.InsertAppendA(sb, _dtRowDet["pnorm"]);
            // input_type stores the DataInputPath enum as its integer value; the default is NONE.
            m_db.InsertAppendN(sb, Convert.ToInt32(_dataInputPath)); // 자료 등록경로
            sb.Append(")");
            sql += sb.ToString();

            // The statement runs on the caller-supplied _db rather than on this instance's m_db.
            _db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 세트상품 삭제
        /// </summary>
        /// <param name="_midx"></param>
        /// <param name="_seq"></param>
        /// <param name="_scode"></param>
        /// <param name="_ocode"></param>
        /// <param name="_slipType"></param>
        /// <param name="_rcode"></param>
        /// <param name="_rccode"></param>
        /// <returns></returns>
        private bool DeleteProductSet(int _midx, int _seq, int _scode, int _ocode, SaleType _slipType, int _rcode = -1, int _rccode = -1)
        {
            // Loads the set's component rows for (midx, seq), then for each component deletes its
            // row and reverses its stock. After that it removes expiration and lot records for the
            // line. An empty or null result returns true with nothing done. A component delete
            // that affects no rows returns false at once, and deletions and stock updates already
            // made for earlier components stay applied.
            string sql = string.Empty;
            // With both PlayAuto and BoxManage2 add-ons, the query joins the detail table to fetch
            // the parent product code. Otherwise parentpcode is the constant -1. In both cases the
            // value reaches UpdateQty only on the non-sale path.
            if (GVar.ConfigDB.AddonPlayAuto && GVar.ConfigDB.AddonBoxManage2)
            {
                sql = "SELECT s.pcode, s.qty, s.unitqty, d.pcode as parentpcode";
                sql += $" FROM {PSET_TABLE_NAME} AS s";
                sql += $" INNER JOIN {TABLE_NAMES[(int)m_bizMode]} AS d ON s.midx=d.midx AND s.seq=d.seq";
                sql += $" WHERE s.midx = {_midx} AND s.seq = {_seq}";
            }
            else
            {
                sql = $"SELECT pcode, qty, unitqty, -1 as parentpcode FROM {PSET_TABLE_NAME} WHERE midx = {_midx} AND seq = {_seq}";
            }
            // The flags passed to GetDataTable come from the shared DB helper; a null result is
            // handled like an empty one.
            DataTable m_dt = this.m_db.GetDataTable(sql, true, false);
            if (m_dt == null || m_dt.Rows.Count == 0)
            {
                return true;
            }

            StringBuilder sb = new StringBuilder();
            int setPcode;
            double setPsaleQty;

            foreach (DataRow dr in m_dt.Rows)
            {
                setPcode = (int)dr["pcode"];
                setPsaleQty = (double)dr["qty"];
                // Each component is deleted by midx, seq and pcode, one row at a time, before its
                // stock is adjusted.
                if (m_db.ExecuteDeleteN(PSET_TABLE_NAME, MAST_CODE, _midx, DET_SEQ, _seq, "pcode", setPcode) <= 0)
                {
                    return false;
                }

                if (m_bizMode == BizMode.SALE)
                {
                    // The sign rule matches DeleteRow_Mutil: component qty 3 sends -3 in sale
                    // mode. Here the shared m_db is used rather than a caller connection.
                    StockCurrentTable.UpdateQty(m_db, setPcode, setPsaleQty * -1, _scode, _ocode, false, false, _rcode, _rccode); // 판매 세트상품 정보 : 재고수량 + 
                }
                else
                {
                    if (_slipType == SaleType.Discard)
                    {
                        // 폐기시 재고 증가 X
                    }
                    else
                    {
                        // On the non-sale path, discard slips are skipped. Other slips pass +qty
                        // together with the parent pcode, which is -1 unless the joined query ran.
                        StockCurrentTable.UpdateQty(m_db, setPcode, setPsaleQty, _scode, _ocode, false, false, _rcode, _rccode, GMod.ConvertToInt(dr["parentpcode"])); // 구매(반품) 세트상품 정보 : 재고수량 - 반품수량
                    }
                }
            }

            // 소비기한 판매제품 자료 존재시 삭제
            if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.SALE && m_db.IsExistRow("sale_d_expriation", $"midx = {_midx} AND seq = {_seq}"))
            {
                // Only in sale mode with the expiration add-on, and only when a sale_d_expriation
                // row exists for this line. The ids are passed as strings.
                ExpriationStockTable.DeleteSaleExpriation(m_db, _midx.ToString(), _seq.ToString());
            }

            // 로트관리제품 판매자료 존재시 삭제
            if(GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE && m_db.IsExistRow("sale_d_mj_lot", $"midx = {_midx} AND seq = {_seq}"))
            {
                // Same pattern as the expiration cleanup, for sale_d_mj_lot rows under the lot
                // add-on.
                MjLotStockTable.DeleteSaleLotCode(m_db, _midx.ToString(), _seq.ToString());
            }

            return true;
        }

        /// <summary>
        /// Writes savepoint and data_updater for one detail row. The row is located by the master
        /// row's KeyField value and the detail row's KeyField2 value. If no row is updated, the
        /// method returns false and the DataRow is left Modified.
        /// </summary>
        private bool UpdateRowPoint(DataRow _dtRowMst, DataRow _dtRowDet)
        {
            string sql;
            StringBuilder sb = new StringBuilder();

            sql = string.Format("UPDATE {0} SET ", TABLE_NAME);
            m_db.UpdateAppendN(sb, _dtRowDet, "savepoint");
            m_db.UpdateAppendN(sb, _dtRowDet, "data_updater");

            sb.AppendFormat(" WHERE {0}={1} AND {2}={3}", KeyField, _dtRowMst[KeyField], KeyField2, _dtRowDet[KeyField2]);
            sql += sb.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            // On success, data_updated gets the client clock and AcceptChanges clears the Modified
            // state, so a later save won't resend these values.
            _dtRowDet["data_updated"] = DateTime.Now;
            _dtRowDet.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Runs checks in a fixed order and returns false at the first failure, so only that
        /// field's error is reported. pcode is required. pname and pnorm may be up to 100
        /// characters, and remarks up to 500.
        /// </summary>
        public bool IsValidInputBase(SaveMode _saveMode, DataRow _dtRow)
        {
            if (IsValidCaseRequired(Properties.Resources.Str00081, "pcode", _dtRow) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str00086, "pname", _dtRow, 100) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str03674, "pnorm", _dtRow, 100) == false)
            {
                return false;
            }

            if (IsValidCaseMaxLength(Properties.Resources.Str00126, "remarks", _dtRow, 500) == false)
            {
                return false;
            }

            // Delivery fields are checked only when the sale delivery add-on is on. Limits: name
            // 70, zip 7, main address 150, detail address 100, phone numbers 20, tracking number
            // 50.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                if (IsValidCaseMaxLength(Properties.Resources.Str00520, "consignee_name", _dtRow, 70) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str02083, "consignee_zipcode", _dtRow, 7) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str03689, "consignee_addr_m", _dtRow, 150) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str03691, "consignee_addr_d", _dtRow, 100) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str02294, "consignee_telno", _dtRow, 20) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str02299, "consignee_hpno", _dtRow, 20) == false)
                {
                    return false;
                }
                if (IsValidCaseMaxLength(Properties.Resources.Str00519, "tracking_number", _dtRow, 50) == false)
                {
                    return false;
                }
                // orderno gets a 200-character limit only for three specific database user names;
                // for other users there is no orderno length check here.
                if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c")
                {
                    if (IsValidCaseMaxLength(Properties.Resources.Str00486, "orderno", _dtRow, 200) == false)
                    {
                        return false;
                    }
                }
                // transport_msg allows 500 characters for two database user names and 100 for all
                // others.
                if (GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_d")
                {
                    if (IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 500) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (IsValidCaseMaxLength(Properties.Resources.Str00522, "transport_msg", _dtRow, 100) == false)
                    {
                        return false;
                    }
                }
            }

            // The zip code format check runs after its length check, so a zip longer than 7
            // characters fails on length first.
            if (GVar.ConfigDB.AddonSaleDelivery && IsValidFormat(MjLib.DataVerify.IsValidZipCode, Properties.Resources.Str02083, "consignee_zipcode", _dtRow, true) == false)
            {
                return false;
            }

            // Ranges are inclusive: qty within ±999,999,999, and price and tot_amt within
            // ±999,999,999,999.
            if (IsValidCaseRange(Properties.Resources.Str00092, "qty", _dtRow, -999999999.00, 999999999.00) == false)
            {
                return false;
            }
            if (IsValidCaseRange(Properties.Resources.Str00087, "price", _dtRow, -999999999999.00, 999999999999.00) == false)
            {
                return false;
            }
            if (IsValidCaseRange(Properties.Resources.Str00120, "tot_amt", _dtRow, -999999999999.00, 999999999999.00) == false)
            {
                return false;
            }
            // box_price is range-checked only with the box price add-on; its label is a literal
            // rather than a resource string.
            if (GVar.ConfigDB.AddonBoxPrice && IsValidCaseRange("박스단가", "box_price", _dtRow, -999999999999.00, 999999999999.00) == false)
            {
                return false;
            }

            // A return-category line must have negative qty: 0 or 3 is rejected, -3 passes. The
            // (double) cast requires qty to be a non-null double.
            SaleTypesCategory slipCategory = GMod.GetSaleTypesCategory((SaleType)Convert.ToSByte(_dtRow["slip_type"]));
            double qty = (double)_dtRow["qty"];
            if (slipCategory == SaleTypesCategory.ReturnCategory && qty >= 0)
            {
                LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                LastInvalidErrMessage = string.Format(Properties.Resources.Str03675);
                return false;
            }

            // New rows get no extra checks beyond those above.
            if (_saveMode == SaveMode.ADDNEW)
            {
            }
            else if (_saveMode == SaveMode.EDIT)
            {
                // Reading DataRowVersion.Original requires the row to have an original version; an
                // Added row throws VersionNotFoundException here.
                int oldPcode = (int)_dtRow["pcode", DataRowVersion.Original];
                double oldQty = (double)_dtRow["qty", DataRowVersion.Original];
                // 상품 변경 유무 확인
                if ((int)_dtRow["pcode"] != oldPcode)
                {
                    // A return line may never switch product.
                    if (slipCategory == SaleTypesCategory.ReturnCategory)
                    {
                        // 판매에서 반품은 상품변경 막기.
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = string.Format(Properties.Resources.Str03677);
                        return false;
                    }

                    // A sale line may not switch product while any other line points to it through
                    // origin_midx/origin_seq; the message reports that line's midx and seq.
                    DataRow row = m_db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
                                                                            this.TABLE_NAME,
                                                                            _dtRow[MAST_CODE],
                                                                            _dtRow[DET_SEQ]));
                    if (row != null)
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = string.Format(Properties.Resources.Str03676, row[MAST_CODE], row[DET_SEQ]);
                        return false;
                    }
                }

                // 수량 변경 유무 확인
                if (oldQty != qty)
                {
                    if (slipCategory == SaleTypesCategory.ReturnCategory) // 반품
                    {
                        // Return quantities are negative, so oldQty > qty means the return grew,
                        // for example from -3 to -5.
                        if (oldQty > qty) // 판매(스캔) 보다 반품(스캔) 수량이 클 수 없음
                        {
                            // 반품자료 수정시 반품건 유무 확인 (변경 or 추가(판매자료))
                            StringBuilder sb = new StringBuilder();
                            // For the original sale line, the query gets its qty and ret_qty, the
                            // negated sum of all lines that reference it. That sum includes this
                            // line's stored, pre-edit quantity.
                            sb.Append("SELECT d.qty, SUM(d2.qty) * -1 AS ret_qty");
                            sb.AppendFormat(" FROM {0} d", TABLE_NAME);
                            sb.AppendFormat(" INNER JOIN {0} d2 ON d.midx = d2.origin_midx AND d.seq = d2.origin_seq", TABLE_NAME);
                            sb.AppendFormat(" WHERE d.midx = {0} AND d.seq = {1}", _dtRow["origin_midx"], _dtRow["origin_seq"]);
                            sb.AppendFormat(" GROUP BY d.qty");

                            DataRow m_dr = GVar.Db.GetDataRow(sb.ToString());
                            if (m_dr != null)
                            {
                                // Example: sale 10, returns -4 and -3, so ret_qty is 7. Editing -3
                                // to -5 gives (10-7)+(-2)=1 and passes. Editing to -7 gives
                                // 3+(-4)=-1 and is rejected; the message shows 10 and 7+4=11.
                                if (((double)m_dr["qty"] - (double)m_dr["ret_qty"]) + (qty - oldQty) < 0) // 판매(스캔) 보다 반품(등록)수량이 클 수 없음
                                {
                                    LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                                    LastInvalidErrMessage = string.Format(Properties.Resources.Str03678, (double)m_dr["qty"], (double)m_dr["ret_qty"] + ((qty - oldQty) * -1));
                                    // The returned row's table is disposed on both the reject path
                                    // and the pass path.
                                    m_dr.Table.Dispose();
                                    return false;
                                }
                                m_dr.Table.Dispose();
                            }
                        }
                    }
                    else if (slipCategory == SaleTypesCategory.NormalCategory && oldQty >= 0) // 판매
                    {
                        // Only a decrease of a sale line whose old qty was non-negative is
                        // checked. Example: sale 10 with returns totalling -6 gives retQty 6.
                        // Lowering to 5 gives 5-6=-1 and is rejected; lowering to 6 passes.
                        if (oldQty > qty) // 판매 수량 감소시 반품수량 확인
                        {
                            // 판매자료 수정시 반품건 유무 확인
                            StringBuilder sb = new StringBuilder();
                            sb.Append("SELECT SUM(d.qty) * -1 AS ret_qty");
                            sb.AppendFormat(" FROM {0} d", TABLE_NAME);
                            sb.AppendFormat(" WHERE d.origin_midx = {0} AND d.origin_seq = {1}", _dtRow[MAST_CODE], _dtRow[DET_SEQ]);
                            // SUM over no rows yields NULL, which arrives as DBNull. A sale line
                            // with no returns may therefore be lowered freely.
                            var retQty = GVar.Db.ExecuteScalarObject(sb.ToString());
                            if (retQty != null && retQty != DBNull.Value)
                            {
                                if ((qty - (double)retQty) < 0) // 판매 보다 반품 수량이 클 수 없음
                                {
                                    LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                                    LastInvalidErrMessage = string.Format(Properties.Resources.Str03679, qty, (double)retQty);
                                    return false;
                                }
                            }
                        }
                    }
                }

                // The check needs the Renlevik add-on and the mdeqsuply column; otherwise the
                // block is skipped.
                if (GVar.ConfigDB.AddonRenlevik && _dtRow.Table.Columns.Contains("mdeqsuply"))
                {
                    string oldMdeqsuply = _dtRow["mdeqsuply", DataRowVersion.Original].ToString();
                    string newMdeqsuply = _dtRow["mdeqsuply"].ToString();

                    // A sale return whose stored mdeqsuply is non-empty is rejected on any edit,
                    // whether or not mdeqsuply changed. DBNull.ToString() gives "", so a null
                    // original counts as empty.
                    if (m_bizMode == BizMode.SALE && slipCategory == SaleTypesCategory.ReturnCategory && oldMdeqsuply != "")
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = string.Format("UDI 등록내역이 있는 건입니다. 수정할 수 없습니다.");
                        return false;
                    }

                    // When mdeqsuply changes on a sale line of the normal category, the count of
                    // lines referencing it must be "0". A null scalar result also passes.
                    if (oldMdeqsuply != newMdeqsuply)
                    {
                        if (m_bizMode == BizMode.SALE && slipCategory == SaleTypesCategory.ReturnCategory)
                        {
                            // UDI 반품일 경우는 반품비교를 진행하지 않음(UDI 반품 데이터가 있는데 새로 추가할 일이 없기 때문)
                        }
                        else
                        {
                            if (m_bizMode == BizMode.SALE && slipCategory == SaleTypesCategory.NormalCategory)
                            {
                                // 판매자료 수정시 반품건 유무 확인
                                StringBuilder sb = new StringBuilder();
                                sb.Append("SELECT count(*)");
                                sb.AppendFormat(" FROM {0} d", TABLE_NAME);
                                sb.AppendFormat(" WHERE d.origin_midx = {0} AND d.origin_seq = {1}", _dtRow[MAST_CODE], _dtRow[DET_SEQ]);

                                string cntSale = GVar.Db.ExecuteScalar(sb.ToString(), false);
                                if (cntSale != null && cntSale.Equals("0") == false)
                                {
                                    LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                                    LastInvalidErrMessage = string.Format("반품이 생선된 건입니다. 먼저 반품건을 삭제해야합니다.");
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same log row as WriteDeletedLog_Mutil, but midx, dealdate, ocode, ccode and data_created
        /// come from the master row. It returns true when logging is skipped and false when the
        /// insert affects no rows.
        /// </summary>
        public bool WriteDeletedLog(DataRow _dtRowMst, DataRow _dtRowDet, bool _bAutoYn = false, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            if (this.IsSkipLog)
            {
                return true; // 판매 구매/반품시 로그를 남기지 않기위한 Flag
            }

            int iAutoYn;

            if (_bAutoYn == true)
            {
                iAutoYn = 1;
            }
            else
            {
                iAutoYn = 0;
            }

            string sql;
            StringBuilder sb = new StringBuilder();

            // The 27 columns match the 27 appends below in order, exactly as in
            // WriteDeletedLog_Mutil.
            sql = string.Format("INSERT INTO {0} (part, midx, seq, dealdate, ocode, scode, ccode, pcode, qty, price, sup_amt, vat, dc, tot_amt, pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator, autodelyn, slip_data_created, slip_data_creator, remarks, pnorm, input_type) VALUES (", LOG_TABLE_NAME);
            m_db.InsertAppendN(sb, 2); // 행 삭제
            m_db.InsertAppendN(sb, _dtRowMst[MAST_CODE]);
            m_db.InsertAppendN(sb, _dtRowDet[DET_SEQ]);
            m_db.InsertAppendD(sb, _dtRowMst["dealdate"]);
            m_db.InsertAppendN(sb, _dtRowMst["ocode"]);
            m_db.InsertAppendN(sb, _dtRowDet["scode"]);
            m_db.InsertAppendN(sb, _dtRowMst["ccode"]);
            m_db.InsertAppendN(sb, _dtRowDet["pcode"]);
            m_db.InsertAppendN(sb, _dtRowDet["qty"]);
            m_db.InsertAppendN(sb, _dtRowDet["price"]);
            m_db.InsertAppendN(sb, _dtRowDet["sup_amt"]);
            m_db.InsertAppendN(sb, _dtRowDet["vat"]);
            m_db.InsertAppendN(sb, _dtRowDet["dc"]);
            m_db.InsertAppendN(sb, _dtRowDet["tot_amt"]);
            m_db.InsertAppendA(sb, GVar.MyPC.MacAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
            m_db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
            m_db.InsertAppendA(sb, GVar.AppVer);
            m_db.InsertAppendN(sb, 53);
            m_db.InsertAppendN(sb, "NOW()"); // 서버 날짜 
            m_db.InsertAppendN(sb, GVar.LoginUser.UserCode);
            m_db.InsertAppendN(sb, iAutoYn);
            m_db.InsertAppendA(sb, ((DateTime)_dtRowMst["data_created"]).ToString("yyyy-MM-dd HH:mm:ss"));
            m_db.InsertAppendN(sb, _dtRowDet["data_creator"]);
            m_db.InsertAppendA(sb, _dtRowDet["remarks"]);
            m_db.InsertAppendA(sb, _dtRowDet["pnorm"]);
            m_db.InsertAppendN(sb, Convert.ToInt32(_dataInputPath)); // 자료 등록경로
            sb.Append(")");
            sql += sb.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 상품 변경시, 수정로그 생성 함수
        /// </summary>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dtRowDet"></param>
        /// <param name="_newSeq"> 신규 상품 SEQ</param>
        /// <returns></returns>
        public bool WriteUpdatedLog(DataRow _dtRowMst, DataRow _dtRowDet, int _newSeq = -1, DataInputPath _dataInputPath = DataInputPath.NONE)
        {
            // Logs an edit as two rows, before and after, but only when a tracked master or detail
            // field differs between its Original and Current versions.
            bool bPackSeq = false;
            // bPackSeq adds the pack quantity columns and takes data_created from the row's dtnow
            // column. The detail table must then also have bfpackqty, afpackqty and dtnow.
            if (GVar.ConfigDB.AddonMarsaYn && _dtRowDet.Table.Columns.Contains("packsqn"))
            {
                // 큰박스 통박스 업그레이드 돼있다고 가정
                bPackSeq = true;
            }
            if (this.IsSkipLog)
            {
                return true; // 판매 구매/반품시 로그를 남기지 않기위한 Flag
            }

            // isMstChanged is set by a master change or by a detail change. Both checks run only
            // for rows in the Modified state, so an Added or Unchanged pair writes no log.
            bool isMstChanged = false;
            if (_dtRowMst.RowState == DataRowState.Modified)
            {
                string[] mstCols = { MAST_CODE, "dealdate", "ocode", "ccode" };
                for (int i = 0; i < mstCols.Length; i++)
                {
                    // Equals compares boxed values, so an unchanged DBNull compares equal to
                    // itself.
                    if (!_dtRowMst[mstCols[i], DataRowVersion.Current].Equals(_dtRowMst[mstCols[i], DataRowVersion.Original]))
                    {
                        isMstChanged = true;
                        break;
                    }
                }
            }

            if (!isMstChanged && _dtRowDet.RowState == DataRowState.Modified)
            {
                // Only these detail fields count as changes. Editing only remarks triggers a log;
                // editing only data_updater does not.
                string[] detCols = { "scode", "pcode", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "remarks", "pnorm" };
                for (int i = 0; i < detCols.Length; i++)
                {
                    if (!_dtRowDet[detCols[i], DataRowVersion.Current].Equals(_dtRowDet[detCols[i], DataRowVersion.Original]))
                    {
                        isMstChanged = true;
                        break;
                    }
                }
            }

            if (!isMstChanged)
            {
                return true;
            }

            string sql;
            StringBuilder sb = new StringBuilder();

            int origSaleNo = 0;
            int tempInt;
            string tempString;
            DataRowVersion rowVer;
            // j 0 writes the before row from Original values and j 1 writes the after row from
            // Current values. The order matters because the after row needs the before row's
            // insert id.
            for (int j = 0; j < 2; j++)
            {
                if (j == 0)
                {
                    rowVer = DataRowVersion.Original;
                    tempString = string.Empty;
                    // The before row's seq uses the default (current) DET_SEQ, not its Original
                    // value.
                    tempInt = GMod.ConvertToInt(_dtRowDet[DET_SEQ]);
                }
                else
                {
                    rowVer = DataRowVersion.Current;
                    tempString = "logno, ";
                    // _newSeq lets a product change log its after row under the new line's seq;
                    // for example, _newSeq 7 writes seq 7.
                    if (_newSeq == -1)
                    {
                        tempInt = GMod.ConvertToInt(_dtRowDet[DET_SEQ]);
                    }
                    else
                    {
                        tempInt = _newSeq;
                    }
                }

                // tempString adds logno only to the after row, and its first value is origSaleNo.
                sql = "INSERT INTO " + LOG_TABLE_NAME + "(" + tempString + "part, midx, seq, dealdate, " +
                    "ocode, scode, ccode, pcode, qty, price, sup_amt, vat, dc, tot_amt, " +
                    "pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator";
                // The before row gets packqty and packsqn, and the after row only packqty. The
                // appends further down must follow the same split.
                if (bPackSeq == true)
                {
                    if (j == 0)
                    {
                        sql += ", packqty, packsqn ";
                    }
                    else
                    {
                        sql += ", packqty";
                    }
                }
                // These trailing columns must stay in the same order as the last five appends.
                sql += ", slip_data_created"; // 원전표 등록일시
                sql += ", slip_data_creator"; // 원전표 등록자
                sql += ", remarks"; // 비고
                sql += ", pnorm"; // 규격
                sql += ", input_type"; // 자료 등록경로 Enum DataInputPath
                sql += " ) VALUES(";
                if (j == 1)
                {
                    m_db.InsertAppendN(sb, origSaleNo);
                }
                m_db.InsertAppendN(sb, j);                              // 0 : 수정전값, 1 : 수정후값
                m_db.InsertAppendN(sb, _dtRowMst[MAST_CODE, rowVer]);
                m_db.InsertAppendN(sb, tempInt);
                m_db.InsertAppendD(sb, _dtRowMst["dealdate", rowVer]);
                // ocode is read from the same row version as the other master fields.
                m_db.InsertAppendN(sb, _dtRowMst["ocode", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["scode", rowVer]);
                m_db.InsertAppendN(sb, _dtRowMst["ccode", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["pcode", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["qty", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["price", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["sup_amt", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["vat", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["dc", rowVer]);
                m_db.InsertAppendN(sb, _dtRowDet["tot_amt", rowVer]);
                // The before row stores empty strings for pc_mac, pc_ip, pc_name and app_ver; only
                // the after row carries this client's details.
                if (j == 0)     // 기존자료일 경우에는 로그 남기지 않음
                {
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                    m_db.InsertAppendA(sb, "");
                }
                else
                {
                    m_db.InsertAppendA(sb, GVar.MyPC.MacAddress);
                    m_db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
                    m_db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
                    m_db.InsertAppendA(sb, GVar.AppVer);
                }
                m_db.InsertAppendN(sb, 53);
                // 입고 수정시 입고취소 자동입고시점 로그 남기기 위함
                if (bPackSeq == true)
                {
                    // data_created takes the row's dtnow value through the text appender instead
                    // of NOW().
                    m_db.InsertAppendA(sb, _dtRowDet["dtnow"]);
                }
                else
                {
                    m_db.InsertAppendN(sb, "NOW()"); // 수정일시
                }
                m_db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                if (bPackSeq == true)
                {
                    if (j == 0)
                    {
                        // packqty comes from bfpackqty for the before row and from afpackqty for
                        // the after row.
                        m_db.InsertAppendN(sb, _dtRowDet["bfpackqty"]);
                        m_db.InsertAppendN(sb, _dtRowDet["packsqn"]);
                    }
                    else
                    {
                        m_db.InsertAppendN(sb, _dtRowDet["afpackqty"]);
                    }
                }
                // slip_data_created and data_creator are not version-specific, so both rows get
                // the same values; remarks and pnorm do follow rowVer.
                m_db.InsertAppendA(sb, ((DateTime)_dtRowMst["data_created"]).ToString("yyyy-MM-dd HH:mm:ss"));
                m_db.InsertAppendN(sb, _dtRowDet["data_creator"]);
                m_db.InsertAppendA(sb, _dtRowDet["remarks", rowVer]);
                m_db.InsertAppendA(sb, _dtRowDet["pnorm", rowVer]);
                m_db.InsertAppendN(sb, Convert.ToInt32(_dataInputPath)); // 자료 등록경로

                sb.Append(")");
                sql += sb.ToString();
    
                // If the before insert fails, nothing is written. If the after insert fails, the
                // before row stays in the log.
                if (m_db.ExecuteNonQuery(sql) <= 0)
                {
                    return false;
                }
                if (j == 0)
                {
                    // The insert id of the before row becomes logno on the after row and links the
                    // pair.
                    origSaleNo = m_db.GetLastInsertID();
                }

                // The builder is cleared so the second statement starts empty; sql is rebuilt from
                // scratch on each pass.
                sb.Clear();
            }
            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            // An insert position of -1 is passed to the two-argument overload.
            return GetNewRow(_dtTable, -1);
        }

        public override DataRow GetNewRow(DataTable _dtTable, int _insertPos)
        {
            // After the base initialization, new detail rows get DBNull tax fields and cost_amt
            // -1.
            DataRow dr = base.GetNewRow(_dtTable, _insertPos);
            dr["taxno"] = DBNull.Value;
            dr["tax_type"] = DBNull.Value;
            dr["cost_amt"] = -1;
            return dr;
        }

        /// <summary>
        /// After the base master check, deletion is blocked when another line references this one
        /// through origin_midx/origin_seq, unless the return date change add-on is on. If either
        /// code fails to parse as a long, the lookup is skipped and deletion is allowed.
        /// </summary>
        public override bool IsValidDelete(string _mastCode, string _detCode)
        {
            if (base.IsValidDelete(_mastCode) == false)
            {
                return false;
            }
            DataRow row = null;
            long mastNo, detNo;
            if (long.TryParse(_mastCode, out mastNo) && long.TryParse(_detCode, out detNo))
            {
                row = m_db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}", this.TABLE_NAME, mastNo, detNo));
            }
            if (row != null && !GVar.ConfigDB.AddonChangeReturnDate)
            {
                LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                LastInvalidErrMessage = string.Format(Properties.Resources.Str03680, row[MAST_CODE], row[DET_SEQ]);
                return false;
            }
            return true;
        }

        /// <param name="_mastCode"></param>
        /// <param name="_detCode"></param>
        /// <param name="updateMode">0:추가, 1:수정, 2:삭제</param>
        /// <returns></returns>
        public bool IsValidDelete(string _mastCode, string _detCode, int updateMode = 0)
        {
            // A call with only two string arguments binds to the override above, because C#
            // prefers the candidate that needs no default values. With updateMode 0, any
            // referencing line blocks; other modes are blocked only when the return date change
            // add-on is off.
            if (base.IsValidDelete(_mastCode) == false)
            {
                return false;
            }
            DataRow row = null;
            long mastNo, detNo;
            if (long.TryParse(_mastCode, out mastNo) && long.TryParse(_detCode, out detNo))
            {
                row = m_db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}", this.TABLE_NAME, mastNo, detNo));
            }
            if (row != null)
            {
                if (updateMode == 0 || !GVar.ConfigDB.AddonChangeReturnDate)
                {
                    LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                    LastInvalidErrMessage = string.Format(Properties.Resources.Str03680, row[MAST_CODE], row[DET_SEQ]);
                    return false;
                }
            }
            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // The base checks run first; a failure there skips every check below.
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            // 소비기한 추가기능
            if (GVar.ConfigDB.AddonExpriation && m_bizMode == BizMode.SALE)
            {
                // These lines are passed to the expiration table's return check; a false result
                // rejects the edit, and the writer output is not used.
                if (Convert.ToSByte(_dtRow["slip_type"]) == 10)
                {
                    // 반품
                    string writer;
                    if (!ExpriationStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out writer, _dtRow[MAST_CODE].ToString(), _dtRow[DET_SEQ].ToString()))
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = "[소비기한제품] 반품입고 자료는 수정이 불가합니다.";
                        return false;
                    }
                }
                else if (_saveMode == SaveMode.EDIT)
                {
                    // On edit, other slip types follow the same referencing-line rule as
                    // IsValidDelete.
                    DataRow row = m_db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
                                                                        this.TABLE_NAME,
                                                                        _dtRow[MAST_CODE],
                                                                        _dtRow[DET_SEQ]));
                    if (row != null && !GVar.ConfigDB.AddonChangeReturnDate)
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = string.Format(Properties.Resources.Str03680, row[MAST_CODE], row[DET_SEQ]);
                        return false;
                    }
                }
            }

            // 로트관리제품 추가기능
            if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE)
            {
                // The lot add-on applies the same two rules through MjLotStockTable. With both
                // add-ons on, a line must pass both blocks.
                if (Convert.ToSByte(_dtRow["slip_type"]) == 10) // 로트관리제품 반품
                {
                    string writer;
                    if (!MjLotStockTable.DBCheckSaleReturnFunctionYn(GVar.Db, out writer, _dtRow[MAST_CODE].ToString(), _dtRow[DET_SEQ].ToString()))
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = "[로트관리제품] 반품입고 자료는 수정이 불가합니다.";
                        return false;
                    }
                }
                else if (_saveMode == SaveMode.EDIT)
                {
                    DataRow row = m_db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}",
                                                                        this.TABLE_NAME,
                                                                        _dtRow[MAST_CODE],
                                                                        _dtRow[DET_SEQ]));
                    if (row != null && !GVar.ConfigDB.AddonChangeReturnDate)
                    {
                        LastInvalidErrCode = InvalidErrorType.BUSINESS_RULE_ERR;
                        LastInvalidErrMessage = string.Format(Properties.Resources.Str03680, row[MAST_CODE], row[DET_SEQ]);
                        return false;
                    }
                }
            }

            // Field-level checks run last, so add-on rejections take precedence over field errors.
            return IsValidInputBase(_saveMode, _dtRow);
        }
    }
}
