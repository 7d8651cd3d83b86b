/*
 * Writes one detail line of a sale or buy slip to the database and, for set products, writes the
 * component lines that make up the set. InsertRow builds a single INSERT in two parallel parts:
 * the column list in strQuery and the value list in sbQuery. Each optional column is gated by
 * configuration add-on flags, the business mode, the database user name or the DataRow's schema,
 * and its value must be appended later under exactly the same test and in the same order. Around
 * that INSERT it shifts later lines when a row goes into the middle of a slip, checks that the
 * master slip still exists, records serial-number history and stamps the DataRow. InsertProductSet
 * needs the parent detail line to exist already. It expands the set into its components, inserts
 * one row per component and moves stock for each, then records expiry, lot and UDI details where
 * those add-ons apply.
 */
using System;
using System.Data;
using System.Windows;
using System.Text;
using System.Resources;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfControls;

namespace J3Main.DbObject
{
    /// <summary>
    /// 판매/입출고.상세 테이블
    /// </summary>
    partial class SaleDetTable : TableBase
    {
        /// <summary>
        /// 새레코드 입력
        /// </summary>
        /// <param name="_dtRow">입력할 행의 데이터</param>
        /// <param name="_parm">추가 파라메터 - Mast 테이블 행 값 or 임시(midx)</param>
        /// <param name="_isCheckedValidity">입력값 유효성 체크 여부</param>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            // Validation is skipped only when the caller says it already ran; a failed check
            // returns false before any SQL is built or run.
            if (!_isCheckedValidity) {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow)) {
                    return false;
                }
            }

            // The cast with as gives null when _parm is not a DataRow, and the later reads of
            // ccode and ocode would then throw, so the caller must pass the master row here.
            var dtParent = _parm as DataRow; // 마스터 행의 정보

            // sbQuery first holds the SET/WHERE text of the mid-insert update and is then cleared
            // and reused for the VALUES list, while strQuery holds the column list.
            StringBuilder sbQuery = new StringBuilder();
            string strQuery;

            // Both the mid-insert flag and the new sequence are worked out from the row before
            // anything is written; a sequence of zero or less stops the insert with nothing
            // changed.
            bool bMidInsertedRow = IsMidInsertedRow(_dtRow);
            int nNewSeq = GetNewDtlSeq(_dtRow);
            if (nNewSeq <= 0)
            {
                return false;
            }

            // bPointAdd decides both whether a point amount is computed and whether it is written
            // to savepoint, and it is also passed to the InsertRow overload at the end.
            bool bPointAdd = false;

            int nPointType = 0;

            // The point type is looked up only when the point add-on is on, otherwise it stays 0
            // and no points are added.
            if (GVar.ConfigDB.AddonPointManage)
            {
                nPointType = PointEditTable.GetPointType(GVar.Db, (int)dtParent["ccode"]);
            }

            if (nPointType == 2 && m_bizMode == BizMode.SALE) // customers.pt_index 2 = 상품별: the line earns its product's point rate (0 적용안함, 1 거래처별)
            {
                bPointAdd = true;
            }

            double nAddPoint = 0;

            // When the row goes between existing lines it is inserted through InsertMidRow first,
            // and then origin_seq is pushed down for every row of this origin slip from the new
            // sequence on.
            if (bMidInsertedRow)
            {
                InsertMidRow(nNewSeq, _dtRow);

                // 한 세트 상품을 중간에 입력할 경우 등에는 행 순서상 문제가 발생하므로 seq를 갱신해 줌
                sbQuery.Clear();
                // Example: with nNewSeq 3, rows holding origin_seq 3 and 4 become 4 and 5, so
                // origin_seq 3 is left for the new line.
                strQuery = string.Format("UPDATE {0} SET ", TableName);
                m_db.UpdateAppendN(sbQuery, "origin_seq", "origin_seq + 1");
                sbQuery.AppendFormat(" WHERE {0}={1} AND {2}>={3}"
                    , "origin_midx", _dtRow[KeyField], "origin_seq", nNewSeq);
                strQuery += sbQuery.ToString();
                // Only a negative result aborts here; zero rows updated is accepted, which happens
                // when no later lines exist.
                if (m_db.ExecuteNonQuery(strQuery) < 0)
                {
                    return false;
                }
            }

            // The lot numbers are assigned into the row before the column list is built because
            // lot_seq, lot_num and lot_num_real are read back from _dtRow further down for buy
            // slips.
            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.BUY)
            {
                AssignLotNum(dtParent, _dtRow); // 입고가 아니더라도 일단 보관
            }

            sbQuery.Clear();
            strQuery = string.Format("INSERT INTO {0} ", TABLE_NAME);

            // Every column added below has a matching value appended after VALUES under the same
            // condition and in the same position; adding or moving a column on one side only
            // breaks the column/value count.
            strQuery += "(";
            strQuery += "midx, seq, slip_type, pcode, pname, pnorm, qty, price, sup_amt, vat, dc, tot_amt, tax_type, scode, charge_code, box_qty, bowl_qty";
            strQuery += ", pce_qty, cost_amt, gcode, remarks, input_type, origin_midx, origin_seq, savepoint";
            // taxno is written only when the row holds a positive number, so a DBNull or 0 leaves
            // the column to its database default; the same test is repeated on the value side.
            if (_dtRow["taxno"] != DBNull.Value && (int)_dtRow["taxno"] > 0)
            {
                strQuery += ", taxno";
            }

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                strQuery += ", shop_charge_code";
            }

            // data_created is always listed; its value is either the row's own time or the
            // server's NOW(), depending on _isCreatedTime.
            strQuery += ", data_created, data_creator, data_updater";

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                strQuery += ", consignee_name, consignee_zipcode, consignee_addr_m, consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, freight_term, tracking_number";

                // The order number column is added only for these specific database users, and
                // only when the delivery add-on is also on.
                if (GVar.Db.DbUser == "client_a" ||
                    GVar.Db.DbUser == "client_b" ||
                    GVar.Db.DbUser == "client_c")
                {
                    strQuery += ", orderno";
                }
            }
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                strQuery += ", box_price";
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                strQuery += ", charge_code_cp";
            }

            if (GVar.ConfigDB.AddonWms)
            {
                strQuery += ", rcode";
                strQuery += ", rccode";
            }

            // cost_self is listed for every sale, so the value side writes 0 when the DataTable
            // has no cost_self column.
            if (m_bizMode == BizMode.SALE)
            {
                strQuery += ", cost_self";
            }

            // origin_slip_type is always listed and receives the current slip_type.
            strQuery += ", origin_slip_type";

            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    strQuery += ", godo5_orderno_mast, godo5_orderno_det";
                }
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    strQuery += ", cafe24_orderno_mast, cafe24_orderno_det";
                }
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                strQuery += ", fish_qty";
                if (m_bizMode == BizMode.SALE)
                {
                    strQuery += ", inspection_qty, inspection_price, lossrate";
                }
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                strQuery += ", expriation_date";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                strQuery += ", lot_code";
            }

            strQuery += ", pricetype";

            if (GVar.ConfigDB.AddonAllalor)
            {
                strQuery += ", dc_bigo";
                strQuery += ", out_sync_yn_allalor";

                // Some columns depend on the DataRow's schema as well as the add-on flag, so the
                // same add-on can produce different statements for rows from different tables.
                if (_dtRow.Table.Columns.Contains("calc_cost_allalor"))
                {
                    strQuery += ", calc_cost_allalor";
                }
            }

            if (GVar.ConfigDB.AddonZalrenex)
            {
                if (_dtRow.Table.Columns.Contains("shipper"))
                {
                    strQuery += ", shipper, ship_addr, ship_phone";
                }
            }

            strQuery += ", unit_det";

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.BUY)
            {
                strQuery += ", lot_seq, lot_num, lot_num_real";
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                strQuery += ", brinelix_print_type";
            }

            if (_dtRow.Table.Columns.Contains("shop_type"))
            {
                strQuery += ", shop_type";
            }

            if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
            {
                if (_dtRow.Table.Columns.Contains("han_eventdc_name"))
                {
                    strQuery += ", han_eventdc_name";
                }
            }

            if (GVar.ConfigDB.AddonCustomerProductBigo && _dtRow.Table.Columns.Contains("cust_product_bigo"))
            {
                strQuery += ", cust_product_bigo";
            }

            if (GVar.Db.DbUser.Equals("client_d") || GVar.Db.DbUser.Equals("client_e"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    strQuery += ", cashreceipt";
                }
            }

            if ( m_bizMode == BizMode.SALE )
            {
                if (GVar.Db.DbUser.Contains("client_f")
                    || GVar.Db.DbUser.Contains("client_g"))
                {
                    strQuery += ", basesale_cost";
                }
            }

            // From here on only the value list is built, in the same order as the columns above.
            strQuery += ") VALUES (";

            // The first value is the master key taken from MAST_CODE, matching the midx column.
            m_db.InsertAppendN(sbQuery, _dtRow[MAST_CODE]);

            // The sequence written is the newly computed one, not the one held in the row; the
            // row's key field is updated only after the insert succeeds.
            m_db.InsertAppendN(sbQuery, nNewSeq); // 새행 부과
            m_db.InsertAppendN(sbQuery, _dtRow["slip_type"]);
            m_db.InsertAppendN(sbQuery, _dtRow["pcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pname"]);
            m_db.InsertAppendA(sbQuery, _dtRow["pnorm"]);
            m_db.InsertAppendN(sbQuery, _dtRow["qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["price"]);
            m_db.InsertAppendN(sbQuery, _dtRow["sup_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["vat"]);
            m_db.InsertAppendN(sbQuery, GMod.ConvertToDouble(_dtRow["dc"]));
            m_db.InsertAppendN(sbQuery, _dtRow["tot_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["tax_type"]);
            m_db.InsertAppendN(sbQuery, _dtRow["scode"]);
            m_db.InsertAppendN(sbQuery, _dtRow["charge_code"]);
            m_db.InsertAppendN(sbQuery, _dtRow["box_qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["bowl_qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["pce_qty"]);
            m_db.InsertAppendN(sbQuery, _dtRow["cost_amt"]);
            m_db.InsertAppendN(sbQuery, _dtRow["gcode"]);
            m_db.InsertAppendA(sbQuery, _dtRow["remarks"]);
            m_db.InsertAppendN(sbQuery, _dtRow["input_type"]);
            m_db.InsertAppendN(sbQuery, _dtRow["origin_midx"]);
            m_db.InsertAppendN(sbQuery, _dtRow["origin_seq"]);

            // The saved points are the line total times the product's point rate for the master's
            // ocode, rounded with Math.Round's default to-even rule: tot_amt 15000 at rate 0.01
            // gives 150, and 150.5 would give 150. The unboxing casts need tot_amt to hold a
            // double and pcode and ocode to hold ints.
            if (bPointAdd == true)
            {
                nAddPoint = Math.Round(((double)_dtRow["tot_amt"] * PointEditTable.GetProdtPointRate(GVar.Db, (int)_dtRow["pcode"], (int)dtParent["ocode"])));
                // The computed points are also written back to the DataRow so the caller sees the
                // same value that was stored.
                _dtRow["savepoint"] = nAddPoint;

                m_db.InsertAppendN(sbQuery, nAddPoint);
            }
            else
            {
                // Without product points savepoint is stored as 0.
                m_db.InsertAppendN(sbQuery, "0");
            }

            if (_dtRow["taxno"] != DBNull.Value && (int)_dtRow["taxno"] > 0)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["taxno"]);
            }

            if (GVar.ConfigDB.AddonShopOrderManageYn)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["shop_charge_code"]);
            }

            // With _isCreatedTime the row's own creation time is kept and reformatted to seconds
            // precision; otherwise the server's NOW() stamps the row.
            if (_isCreatedTime)
            {
                m_db.InsertAppendA(sbQuery, Convert.ToDateTime(_dtRow["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else
            {
                m_db.InsertAppendN(sbQuery, "NOW()");
            }

            m_db.InsertAppendN(sbQuery, _dtRow["data_creator"]);
            m_db.InsertAppendN(sbQuery, _dtRow["data_updater"]);

            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_name"]);
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_zipcode"]);
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_addr_m"]);
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_addr_d"]);
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_telno"]);
                m_db.InsertAppendA(sbQuery, _dtRow["consignee_hpno"]);
                m_db.InsertAppendA(sbQuery, _dtRow["transport_msg"]);
                m_db.InsertAppendN(sbQuery, _dtRow["freight_term"]);
                m_db.InsertAppendA(sbQuery, _dtRow["tracking_number"]);
                // This must stay in step with the user list on the column side.
                if (GVar.Db.DbUser == "client_a" ||
                    GVar.Db.DbUser == "client_b" ||
                    GVar.Db.DbUser == "client_c")
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["orderno"]);
                }
            }
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["box_price"]);
            }
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["charge_code_cp"]);
            }
            if (GVar.ConfigDB.AddonWms)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["rcode"]);
                m_db.InsertAppendN(sbQuery, _dtRow["rccode"]);
            }

            if (m_bizMode == BizMode.SALE)
            {
                // A blank or DBNull cost_self is replaced by 0 in the row itself before being
                // written; a table without the column still gets 0 so the column count matches.
                if (_dtRow.Table.Columns.Contains("cost_self"))
                {
                    if (string.IsNullOrEmpty(_dtRow["cost_self"].ToString()))
                    {
                        _dtRow["cost_self"] = 0;
                    }
                    m_db.InsertAppendN(sbQuery, _dtRow["cost_self"]);
                }
                else
                {
                    m_db.InsertAppendN(sbQuery, 0);
                }
            }

            // The slip type is written a second time here as origin_slip_type.
            m_db.InsertAppendN(sbQuery, _dtRow["slip_type"]);

            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["godo5_orderno_mast"]);
                    m_db.InsertAppendA(sbQuery, _dtRow["godo5_orderno_det"]);
                }
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["cafe24_orderno_mast"]);
                    m_db.InsertAppendA(sbQuery, _dtRow["cafe24_orderno_det"]);
                }
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["fish_qty"]);
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendN(sbQuery, _dtRow["inspection_qty"]);
                    m_db.InsertAppendN(sbQuery, _dtRow["inspection_price"]);
                    // A missing loss rate is passed as null through the A appender instead of the
                    // row value.
                    if (_dtRow["lossrate"] != DBNull.Value && _dtRow["lossrate"] != null)
                    {
                        m_db.InsertAppendN(sbQuery, _dtRow["lossrate"]);
                    } else
                        m_db.InsertAppendA(sbQuery, null);
                }
            }

            if (GVar.ConfigDB.AddonExpriation)
            {
                // For buy slips a negative quantity clears the expiry date in the row, so such
                // lines are stored without one.
                if (m_bizMode == BizMode.BUY)
                {
                    if (GMod.ConvertToDouble(_dtRow["qty"]) < 0)
                    {
                        _dtRow["expriation_date"] = DBNull.Value;
                    }
                }

                // A non-empty value is parsed with Convert.ToDateTime, which throws on text it
                // cannot read; a parsed date other than DateTime.MinValue is cut to yyyy-MM-dd,
                // and an empty value is stored as null.
                string expriation_date_str = string.Empty;
                if (_dtRow["expriation_date"].ToString() != string.Empty)
                {
                    expriation_date_str = _dtRow["expriation_date"].ToString();
                    DateTime t1 = Convert.ToDateTime(expriation_date_str);
                    if (t1 != DateTime.MinValue)
                        expriation_date_str = t1.ToString("yyyy-MM-dd");

                    m_db.InsertAppendA(sbQuery, expriation_date_str);
                }
                else
                    m_db.InsertAppendA(sbQuery, null);
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                // An empty lot code is written as null rather than as an empty string.
                if (_dtRow["lot_code"].ToString() != string.Empty)
                    m_db.InsertAppendA(sbQuery, _dtRow["lot_code"]);
                else
                    m_db.InsertAppendA(sbQuery, null);
            }

            // A null or DBNull pricetype becomes an empty string in the row, so the column always
            // receives a string value.
            if (string.IsNullOrEmpty(_dtRow["pricetype"].ToString()))
                _dtRow["pricetype"] = "";
            m_db.InsertAppendA(sbQuery, _dtRow["pricetype"]);

            if (GVar.ConfigDB.AddonAllalor)
            {
                m_db.InsertAppendA(sbQuery, _dtRow["dc_bigo"]);
                m_db.InsertAppendN(sbQuery, _dtRow["out_sync_yn_allalor"]);

                if (_dtRow.Table.Columns.Contains("calc_cost_allalor"))
                {
                    m_db.InsertAppendN(sbQuery, _dtRow["calc_cost_allalor"]);
                }
            }

            if (GVar.ConfigDB.AddonZalrenex)
            {
                if (_dtRow.Table.Columns.Contains("shipper"))
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["shipper"]);
                    m_db.InsertAppendA(sbQuery, _dtRow["ship_addr"]);
                    m_db.InsertAppendA(sbQuery, _dtRow["ship_phone"]);
                }
            }

            m_db.InsertAppendA(sbQuery, _dtRow["unit_det"]);

            if (GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.BUY)
            {
                m_db.InsertAppendA(sbQuery, _dtRow["lot_seq"]);
                m_db.InsertAppendA(sbQuery, _dtRow["lot_num"]);
                m_db.InsertAppendA(sbQuery, _dtRow["lot_num_real"]);
            }

            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                m_db.InsertAppendN(sbQuery, _dtRow["brinelix_print_type"]);
            }

            if (_dtRow.Table.Columns.Contains("shop_type"))
            {
                m_db.InsertAppendN(sbQuery, _dtRow["shop_type"]);
            }

            if (GVar.ConfigDB.AddonHanForYu && m_bizMode == BizMode.SALE)
            {
                if (_dtRow.Table.Columns.Contains("han_eventdc_name"))
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["han_eventdc_name"]);
                }
            }

            if (GVar.ConfigDB.AddonCustomerProductBigo && _dtRow.Table.Columns.Contains("cust_product_bigo"))
            {
                m_db.InsertAppendA(sbQuery, _dtRow["cust_product_bigo"]);
            }

            if (GVar.Db.DbUser.Equals("client_d") || GVar.Db.DbUser.Equals("client_e"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    m_db.InsertAppendA(sbQuery, _dtRow["cashreceipt"]);
                }
            }

            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser.Contains("client_f")
                    || GVar.Db.DbUser.Contains("client_g"))
                {
                    // The base sale price is read from product_d for this product and the master's
                    // ocode; when no row or a NULL is found, 0 is written.
                    int nPcode = GMod.ConvertToInt(_dtRow["pcode"]);
                    int nOcode = GMod.ConvertToInt(dtParent["ocode"]);

                    double fBaseCost = 0;
                    object obj = m_db.ExecuteScalar($"SELECT saleprice FROM product_d WHERE pcode={nPcode} AND ocode={nOcode}", false);
                    if( obj != null && obj != DBNull.Value )
                    {
                        fBaseCost = GMod.ConvertToDouble(obj.ToString());
                    }

                    m_db.InsertAppendN(sbQuery, fBaseCost);
                }
            }

            // Closing the value list completes the statement; nothing has been inserted yet at
            // this point.
            sbQuery.Append(")");
            strQuery += sbQuery.ToString();

            // 수정중인 전표가 이미 삭제된 경우 입력하지 않게 처리 
            string strMastTableName = string.Empty;
            // The master table follows from the detail table name: buy_d pairs with buy_m and any
            // other name pairs with sale_m.
            if (TABLE_NAME == "buy_d")
                strMastTableName = "buy_m";
            else
                strMastTableName = "sale_m";

            // If the master slip no longer exists the user is told, m_bChkNewRow is cleared and
            // the insert is not run.
            var result = GVar.Db.ExecuteScalar(string.Format("SELECT COUNT(*) FROM {0} WHERE midx = {1}", strMastTableName, _dtRow[MAST_CODE]), false);
            int nResult = Convert.ToInt32(result);
            if (nResult <= 0)
            {
                MessageBox.Show("이미 삭제된 전표번호입니다.");
                m_bChkNewRow = false;
                return false;
            }

            // m_bChkNewRow is set before the insert runs, so it stays true even when the INSERT
            // below affects no rows.
            m_bChkNewRow = true;

            // Zero or negative affected rows is treated as failure, and the serial and DataRow
            // steps below are skipped.
            if (m_db.ExecuteNonQuery(strQuery) <= 0) 
            { 
                return false; 
            }

            // Serial history is written only for slip types 10 and 11, compared as strings; both
            // look up the serial headers whose detail rows point at the origin line with slip type
            // 12.
            if (GVar.ConfigDB.AddonSerialManager)
            {
                string strQuerySerial = "";
                if (_dtRow["slip_type"].ToString() == "10")
                {
                    // 일괄에서 시리얼 입력한 경우
                    strQuerySerial = "SELECT sm.midx, sd.seq FROM serial_m AS sm";
                    strQuerySerial += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
                    strQuerySerial += " WHERE";
                    strQuerySerial += string.Format(" sd.slip_midx = {0} AND sd.slip_type = 12 AND sd.slip_seq = {1}",
                        _dtRow["origin_midx"],
                        _dtRow["origin_seq"]
                    );

                    DataTable dt = GVar.Db.GetDataTable(strQuerySerial);
                    if(dt != null)
                    {
                        // For slip type 10 each matching serial header has out_yn reset to 0 and
                        // then gets a new history row of type SALERETURN; the results of these
                        // statements are not checked.
                        foreach(DataRow drSerial in dt.Rows)
                        {
                            strQuerySerial = string.Format("UPDATE serial_m AS sm SET sm.out_yn = 0 WHERE sm.midx = {0}",
                                drSerial["midx"]
                            );

                            GVar.Db.ExecuteNonQuery(strQuerySerial);

                            strQuerySerial = "INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES";
                            strQuerySerial += " (";
                            // The history row takes the next sequence after the one found: a
                            // matching seq of 2 yields 3. It links to this slip's midx and the
                            // newly assigned line sequence.
                            strQuerySerial += string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}",
                                drSerial["midx"],
                                Convert.ToInt32(drSerial["seq"]) + 1,
                                dtParent["ocode"],
                                _dtRow["scode"],
                                (int)SerialType.SALERETURN,
                                _dtRow["midx"],
                                nNewSeq,
                                "NOW()",
                                _dtRow["data_creator"]
                            ); //데이터생성일, 담당자
                            strQuerySerial += " )";

                            GVar.Db.ExecuteNonQuery(strQuerySerial);
                        }
                    }
                }else if(_dtRow["slip_type"].ToString() == "11")
                {
                    // Slip type 11 uses the same lookup but leaves out_yn untouched and records
                    // the history as DISPOSAL.
                    strQuerySerial = "SELECT sm.midx, sd.seq FROM serial_m AS sm";
                    strQuerySerial += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
                    strQuerySerial += " WHERE";
                    strQuerySerial += string.Format(" sd.slip_midx = {0} AND sd.slip_type = 12 AND sd.slip_seq = {1}",
                        _dtRow["origin_midx"],
                        _dtRow["origin_seq"]
                    );
                    
                    DataTable dt = GVar.Db.GetDataTable(strQuerySerial);
                    if (dt != null)
                    {
                        foreach (DataRow drSerial in dt.Rows)
                        {
                            strQuerySerial = "INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES";
                            strQuerySerial += " (";
                            strQuerySerial += string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}",
                                drSerial["midx"],
                                Convert.ToInt32(drSerial["seq"]) + 1,
                                dtParent["ocode"],
                                _dtRow["scode"],
                                (int)SerialType.DISPOSAL,
                                _dtRow["midx"],
                                nNewSeq,
                                "NOW()",
                                _dtRow["data_creator"]
                            ); //데이터생성일, 담당자
                            strQuerySerial += " )";

                            GVar.Db.ExecuteNonQuery(strQuerySerial);
                        }
                    }
                }
            }

            // The new sequence is written back only after the insert has succeeded.
            _dtRow[KeyField2] = nNewSeq; // key2 필드는 DataRow 버전에만 관여

            // Created and updated times share one local timestamp; AcceptChanges then marks the
            // row Unchanged, so it is no longer seen as a pending new row.
            var now = DateTime.Now;
            _dtRow["data_created"] = now;
            _dtRow["data_updated"] = now;
            _dtRow.AcceptChanges();

            // The overload receives the master row and the point flag; its return value is not
            // used and this method reports true once the detail row is stored.
            InsertRow(_dtRow, dtParent, bPointAdd, false, false);

            return true;
        }

        //[세트 상품 자료 정보 입력]
        private bool InsertProductSet(int _midx, int _seq, int _parentPcode, double _parentQty
            , int _scode, int _ocode, double _totAmount
            , SaleType _slipType, Database _db, bool _isStockAlertOff = false
            , int _rcode = -1, int _rccode = -1
            , DataRow _dtrow = null)
        {
            // The parent detail line (midx, seq) must already be stored; otherwise nothing is
            // written and false is returned, so this runs after the detail INSERT.
            if (!_db.IsExistRow(TABLE_NAME, "midx = " + _midx + " AND seq = " + _seq))
            {
                return false;
            }

            string query = string.Empty;

            // With this add-on the component query also reads buyprice from product_d for the
            // given ocode through an inner join, so components with no product_d row for that
            // ocode are not returned.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.ConfigDB.AddonExpriation)
                {
                    // expriation_yn, mj_lot_yn and udi_di are selected only under the same flags
                    // that later read them from each component row.
                    query = "SELECT a.child_pcode, a.child_qty, p.expriation_yn, d.buyprice";
                    if (GVar.ConfigDB.AddonLotManage)
                        query += ", p.mj_lot_yn";
                    if (GVar.ConfigDB.AddonRenlevik)
                        query += ", p.udi_di";

                    query += " FROM product_set AS a";
                    query += " INNER JOIN product_m AS p ON a.child_pcode = p.code";
                    query += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _ocode;
                    query += " WHERE a.parent_pcode = " + _parentPcode;
                }
                else
                {
                    query = "SELECT a.child_pcode, a.child_qty, d.buyprice";
                    if (GVar.ConfigDB.AddonLotManage)
                        query += ", p.mj_lot_yn";
                    if (GVar.ConfigDB.AddonRenlevik)
                        query += ", p.udi_di";

                    query += " FROM product_set AS a";
                    query += " INNER JOIN product_d AS d ON a.child_pcode = d.pcode AND d.ocode = " + _ocode;
                    // product_m is joined here only when a column from it is selected.
                    if (GVar.ConfigDB.AddonRenlevik || GVar.ConfigDB.AddonLotManage)
                        query += " INNER JOIN product_m AS p ON a.child_pcode = p.code";
                    query += " WHERE a.parent_pcode = " + _parentPcode;
                }
            }
            else
            {
                // Without that add-on the components come from product_set joined to product_m,
                // with no purchase price.
                query = string.Format("SELECT a.child_pcode, a.child_qty");
                if (GVar.ConfigDB.AddonExpriation)
                    query += string.Format(", p.expriation_yn");

                if (GVar.ConfigDB.AddonLotManage)
                    query += string.Format(", p.mj_lot_yn");
                if (GVar.ConfigDB.AddonRenlevik)
                    query += string.Format(", p.udi_di");

                query += string.Format(" FROM product_set AS a INNER JOIN product_m AS p ON a.child_pcode = p.code WHERE a.parent_pcode = {0}", _parentPcode);
            }
            DataTable dt = _db.GetDataTable(query);

            // 세트 상품 구성종류가 없는경우
            if (dt == null || dt.Rows.Count == 0)
            {
                return true;
            }

            StringBuilder sbQuery = new StringBuilder();
            double nQty;
            int nChildPcode;
            foreach (DataRow dr in dt.Rows)
            {
                nChildPcode = (int)dr["child_pcode"];
                // The component quantity is its per-set quantity times the parent quantity:
                // child_qty 2 with a parent quantity of 3 gives 6; the unboxing casts need
                // child_pcode to be an int and child_qty a double.
                nQty = (double)dr["child_qty"] * _parentQty;
                // Buy slips store _totAmount as cost_amt on every component row, sales with this
                // add-on store the component's buyprice, and other sales store neither.
                if (m_bizMode == BizMode.BUY)
                {
                    query = string.Format("INSERT INTO {0} (midx, seq, pcode, qty, unitqty, cost_amt, data_created) VALUES (",
                    PSET_TABLE_NAME);
                }
                else if (GVar.ConfigDB.AddonMarsaYn)
                {
                    query = string.Format("INSERT INTO {0} (midx, seq, pcode, qty, unitqty, buyprice, data_created) VALUES (",
                    PSET_TABLE_NAME);
                }
                else
                {
                    query = string.Format("INSERT INTO {0} (midx, seq, pcode, qty, unitqty, data_created) VALUES (",
                           PSET_TABLE_NAME);
                }

                _db.InsertAppendN(sbQuery, _midx);
                _db.InsertAppendN(sbQuery, _seq);
                _db.InsertAppendN(sbQuery, nChildPcode);
                _db.InsertAppendN(sbQuery, nQty);
                // The per-set quantity goes into unitqty while qty holds the multiplied total.
                _db.InsertAppendN(sbQuery, dr["child_qty"]);

                if (m_bizMode == BizMode.BUY)
                {
                    _db.InsertAppendN(sbQuery, _totAmount);
                }else if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE)
                {
                    _db.InsertAppendN(sbQuery, dr["buyprice"]);
                }

                _db.InsertAppendN(sbQuery, "NOW()");

                sbQuery.Append(")");
                query += sbQuery.ToString();
                // The builder is cleared after each statement because the same sbQuery is reused
                // for the next component.
                sbQuery.Clear();

                // A failed component insert returns false at once; components already inserted and
                // their stock changes stay as they are.
                if (_db.ExecuteNonQuerySilent(query) <= 0)
                {
                    return false;
                }

                // 재고 체크도 해 보고
                int packcode_qty = -1;
                if (GVar.ConfigDB.AddonPlayAuto)
                {
                    packcode_qty = _parentPcode;
                }

                // Buy slips add the component quantity to stock and sales subtract it, so 6 units
                // sold are passed as -6; discard slips leave stock untouched.
                if (m_bizMode == BizMode.BUY)
                {
                    StockCurrentTable.UpdateQty(_db, nChildPcode, nQty, _scode, _ocode
                        , _isStockAlertOff, false, _rcode, _rccode, packcode_qty);
                }
                else if (_slipType != SaleType.Discard)
                {
                    StockCurrentTable.UpdateQty(_db, nChildPcode, nQty * -1, _scode, _ocode
                        , _isStockAlertOff, false, _rcode, _rccode, packcode_qty);
                }

                // 유통기한관리 세트상품 재고관리는 명시적 판매시, 반품(차감증가)만 적용함
                if (GVar.ConfigDB.AddonExpriation)
                {
                    // Expiry records are taken per component only for ordinary sales, never for
                    // returns or discards, and only for components whose expriation_yn is 1.
                    if (m_bizMode == BizMode.SALE && _slipType != SaleType.Return && _slipType != SaleType.Discard)
                    {
                        if (Convert.ToSByte(dr["expriation_yn"]) == 1) // expriation_yn 1: the product is expiry-managed
                        {
                            InsertProduct_Expriation_SetProd(m_db, _midx, _seq, nChildPcode, nQty, _scode, _ocode, _rcode, _rccode);
                        }
                    }
                }

                // LOT관리 세트상품 재고관리는 명시적 판매시, 반품(차감증가)만 적용함
                if (GVar.ConfigDB.AddonLotManage)
                {
                    // Lot records follow the same rule as expiry: ordinary sales only, and only
                    // for components flagged with mj_lot_yn 1.
                    if (m_bizMode == BizMode.SALE && _slipType != SaleType.Return && _slipType != SaleType.Discard)
                    {
                        if (Convert.ToSByte(dr["mj_lot_yn"]) == 1)
                        {
                            InsertProduct_Lotcode_SetProd(m_db, _midx, _seq, nChildPcode, nQty, _scode, _ocode, _rcode, _rccode);
                        }
                    }
                }

                if (GVar.ConfigDB.AddonRenlevik)
                {
                    // UDI records need an ordinary sale, a non-empty udi_di and the OptUdiEasy
                    // option, and they receive the caller's DataRow.
                    if (m_bizMode == BizMode.SALE && _slipType != SaleType.Return && _slipType != SaleType.Discard)
                    {
                        if (dr["udi_di"].ToString() != "" && GVar.ConfigDB.OptUdiEasy)
                        {
                            InsertProduct_Udi_Set(m_db, _midx, _seq, nChildPcode, nQty, _scode, _ocode, _dtrow);
                        }
                    }
                }
            }

            // Returns are handled once for the whole set after the loop, through
            // SetExpriationSetReturn and SetLotcodeSetReturn, rather than per component.
            if (GVar.ConfigDB.AddonExpriation)
            {
                if (m_bizMode == BizMode.SALE && _slipType == SaleType.Return)
                {
                    SetExpriationSetReturn(_midx, _seq);
                }
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                if (m_bizMode == BizMode.SALE && _slipType == SaleType.Return)
                {
                    SetLotcodeSetReturn(_midx, _seq);
                }
            }

            return true;
        }
    }
}
