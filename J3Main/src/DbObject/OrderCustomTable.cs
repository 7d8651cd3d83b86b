/*
 * Saves edits to shop orders and maintains the repair queue and the customer balance figures that
 * other code reads. SaleOrderShopTable writes one edited order row into sale_ord_s first and then
 * sale_ord_m, both keyed by the same key value. It also offers static helpers that read shop
 * settings and post a deposit or delivery notice to the shop site. RepairListTable queues entries
 * in repairlist and computes a customer's balance: the begin balance of the last begin month, plus
 * summed sale or purchase detail amounts, minus summed receipts or payments. LastValue links the
 * two parts: when a stored balance disagrees with a recomputed one, it returns the recomputed
 * figure and queues a customer repair through InsertList. Both classes read the connection, the
 * database user and option flags from GVar, so results depend on those global settings.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using MjLib.DB;
using System.Data;
using System.Text;
using J3Main.Modules;
using System.Windows.Controls;
using System.Printing;
using Options = CallaVel.DbObject.Options;


namespace J3Main.DbObject
{
    #region 쇼핑몰관련 추가(주문정보변경)

    /// <summary>
    /// Handles only edits of shop orders: insert and delete report success without touching the
    /// database, and an update writes the same DataRow into two tables in a fixed order.
    /// </summary>
    class SaleOrderShopTable : TableBase
    {
        const string TABLE_NAME = "sale_ord_s";
        /// <summary>
        /// The table and key column are handed to TableBase; the WHERE clauses below use KeyField
        /// with the row's value in that column, for both order tables.
        /// </summary>
        const string CODE_FIELD = "midx";

        public SaleOrderShopTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Returns true without writing anything, so a caller that inserts through this table gets
        /// success but no new row.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Passing true for _isCheckedValidity skips IsValidInput when the caller has already
        /// validated. The updates run in order and the first failure returns false: a failed
        /// sale_ord_s update leaves sale_ord_m untouched, but a failed sale_ord_m update does not
        /// undo the sale_ord_s change.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
                return false;
            if (UpdateSaleOrderSTable(_dtRow) == false)
                return false;
            if (UpdateSaleOrderMTable(_dtRow) == false)
                return false;
            // For one specific database user only, the order stock procedure runs after both
            // tables are updated, with the row's key value as the order index.
            if (GVar.Db.DbUser == "welvebex")
                AvailableStockUpdate_ForFor(m_db, _dtRow[KeyField].ToString());
            return true;
        }

    /// <summary>
    /// Builds one UPDATE for sale_ord_s from the orderer, discount, point, payment, cancel and
    /// delivery columns and the history text. It returns false when ExecuteNonQuery reports zero or
    /// fewer affected rows, so an update that matches no order counts as a failure.
    /// </summary>
    private bool UpdateSaleOrderSTable(DataRow _dtRow)
    {
        string sSql = "UPDATE sale_ord_s SET ";
        StringBuilder sb = new StringBuilder();
        
        // 수정 가능한 필드들
        m_db.UpdateAppendA(sb, _dtRow, "s_name");
        m_db.UpdateAppendA(sb, _dtRow, "s_telno");
        m_db.UpdateAppendA(sb, _dtRow, "s_hpno");
        m_db.UpdateAppendA(sb, _dtRow, "s_zipcode");
        m_db.UpdateAppendA(sb, _dtRow, "s_addr_m");
        m_db.UpdateAppendA(sb, _dtRow, "s_addr_d");
        m_db.UpdateAppendA(sb, _dtRow, "s_email");
        m_db.UpdateAppendN(sb, _dtRow, "dc_price");
        m_db.UpdateAppendN(sb, _dtRow, "save_point");
        m_db.UpdateAppendN(sb, _dtRow, "use_point");
        m_db.UpdateAppendA(sb, _dtRow, "pay_type");
        m_db.UpdateAppendN(sb, _dtRow, "deposit");
        m_db.UpdateAppendN(sb, _dtRow, "deposit_price");

        // 입금일 처리
        DateTime dt; string sTime;
        // The three time columns all follow one rule. An empty value writes NULL. Otherwise the
        // text goes through GMod.ConvertToDateTimeAfterFilter and, if that yields a real date, is
        // rewritten as yyyy-MM-dd HH:mm:ss. If the result is DateTime.MinValue, the original text
        // is written unchanged.
        sTime = "";
        if(_dtRow["deposit_time"].ToString() != String.Empty)
        {
            sTime = _dtRow["deposit_time"].ToString();
            dt = GMod.ConvertToDateTimeAfterFilter(sTime);
            if(dt != DateTime.MinValue)
                sTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
            m_db.UpdateAppendA(sb, "deposit_time", sTime); 
        }
        else
        {
            m_db.UpdateAppendA(sb, "deposit_time", null);
        }

        m_db.UpdateAppendN(sb, _dtRow, "ord_cancel");

        // 주문취소일 처리
        DateTime cancel_dt; string sOrdCancelTime; 
        sOrdCancelTime = "";
        // Same rule as deposit_time: empty becomes NULL, a convertible value is reformatted, and
        // an unconvertible one is stored as typed.
        if(_dtRow["ord_cancel_time"].ToString() != String.Empty)
        {
            sOrdCancelTime = _dtRow["ord_cancel_time"].ToString();
            cancel_dt = GMod.ConvertToDateTimeAfterFilter(sOrdCancelTime);
            if(cancel_dt != DateTime.MinValue)
                sOrdCancelTime = cancel_dt.ToString("yyyy-MM-dd HH:mm:ss");
            m_db.UpdateAppendA(sb, "ord_cancel_time", sOrdCancelTime); 
        }
        else
        {
            m_db.UpdateAppendA(sb, "ord_cancel_time", null);
        }

        m_db.UpdateAppendA(sb, _dtRow, "deli_company");
        
        // 배송일 처리
        DateTime deli_dt; string sDeliTime;
        sDeliTime = ""; 
        // Same empty-to-NULL and reformat rule as the other two time columns.
        if(_dtRow["deli_time"].ToString() != String.Empty)
        {
            sDeliTime = _dtRow["deli_time"].ToString();
            deli_dt = GMod.ConvertToDateTimeAfterFilter(sDeliTime);
            if(deli_dt != DateTime.MinValue)
                sDeliTime = deli_dt.ToString("yyyy-MM-dd HH:mm:ss");
            m_db.UpdateAppendA(sb, "deli_time", sDeliTime);
        }
        else
        {
            m_db.UpdateAppendA(sb, "deli_time", null);
        }

        m_db.UpdateAppendA(sb, _dtRow, "s_order_his");
        // The key value is appended exactly as it appears in the row, with no quoting around it.
        sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

        sSql = sSql + sb.ToString();
        if (m_db.ExecuteNonQuery(sSql) <= 0)
            return false;
        return true;
    }

        /// <summary>
        /// Writes the tracking number, consignee address, messages, remarks, order state and
        /// updater into sale_ord_m, using the same key column and value as sale_ord_s. Unlike that
        /// update, only a negative result counts as failure here, so zero affected rows still
        /// returns true.
        /// </summary>
        private bool UpdateSaleOrderMTable(DataRow _dtRow)
        {
            string sSql = "UPDATE sale_ord_m SET ";
            StringBuilder sb = new StringBuilder();

            m_db.UpdateAppendA(sb, _dtRow, "tracking_number");

            //배송지정보
            m_db.UpdateAppendA(sb, _dtRow, "consignee_name");        //수령인명
            m_db.UpdateAppendA(sb, _dtRow, "consignee_telno");       //수령인전화
            m_db.UpdateAppendA(sb, _dtRow, "consignee_hpno");        //수령인핸드폰
            m_db.UpdateAppendA(sb, _dtRow, "consignee_zipcode");     //수령인우편번호
            m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_m");      //수령인주소1
            m_db.UpdateAppendA(sb, _dtRow, "consignee_addr_d");      //수령인상세주소1
            m_db.UpdateAppendA(sb, _dtRow, "transport_msg");         //운송메시지
            // delivery_msg is written only for two specific database users, and only when the
            // row's table has that column, so rows built without it skip the field.
            if(GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser =="welvebex")
            {
                if (_dtRow.Table.Columns.Contains("delivery_msg"))
                    m_db.UpdateAppendA(sb, _dtRow, "delivery_msg");          //주문메시지
            }
            m_db.UpdateAppendA(sb, _dtRow, "remarks");               //주문 시 특이사항표시(text)
            m_db.UpdateAppendN(sb, _dtRow, "ordstate");              //주문 상태
            
            //sale_ord_m 고정 필드
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");    //입력자
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sSql = sSql + sb.ToString();
            if (m_db.ExecuteNonQuery(sSql) < 0)
                return false;
            return true;
        }

       

        /// <summary>
        /// Deletion does nothing and always reports success.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Adds no checks beyond TableBase; the same holds for IsValidDelete and GetNewRow below.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
                return false;
            return true;
        }


        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false)
                return false;
            return true;
        }


        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Doubles backslashes, then single quotes, so the value can be placed inside a
        /// single-quoted SQL literal; null becomes an empty string. For example, a\b'c becomes
        /// a\\b''c.
        /// </summary>
        internal static string EscapeSqlValue(string _sValue)
        {
            if (_sValue == null)
                return string.Empty;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region 환경설정값 체크

        /// <summary>
        /// Reads a shop setting from the user_config row with user_code 0 that matches the menu
        /// name and key. The stored value is returned only when exactly one row matches; a null
        /// table, no row or several rows all yield sDefault.
        /// </summary>
        public static string GetCfgShopValue(Database _db, string smenu_name, string sconfig_key, string sDefault)
        {
            string sSql = string.Empty;
            string sVal = string.Empty;
            DataTable dtRepValue = null;

            sSql = "";
            sSql = "SELECT a.config_val";
            sSql += " FROM user_config AS a";
            sSql += " WHERE";
            sSql += " a.user_code = 0 ";
            sSql = sSql + " AND a.menu_name = '" + EscapeSqlValue(smenu_name) + "'";
            sSql = sSql + " AND a.config_key = '" + EscapeSqlValue(sconfig_key) + "'";

            dtRepValue = _db.GetDataTable(sSql, true, false);
            if (dtRepValue == null)
                return sDefault;
            if (dtRepValue.Rows.Count == 1)
            {
                sVal = dtRepValue.Rows[0]["config_val"].ToString();
            }
            else
            {
                sVal = sDefault;
            }
            return sVal;
        }
        #endregion

        #region 쇼핑몰 수신함에 전송로그 넣기

        /// <summary>
        /// Asks the shop site to send a deposit notice (state 0) or a delivery notice (state 2);
        /// for any other state it returns without doing anything. On/off settings pick the SMS and
        /// mail numbers, the database computes a key from the order id and those numbers, and the
        /// form is posted as UTF-8.
        /// </summary>
        public static void TransNotice(Database _db, string _sOd_id, int _iOrdState)
        {
            string sSql = string.Empty;
            string sEnckey = string.Empty;
            string sPostURL = string.Empty;
            string sMailNo, sSmsNo;
            
            sSmsNo = String.Empty;
            sMailNo = String.Empty;
            sPostURL = GVar.ConfigDB.GetValue("쇼핑몰_루트URL", "");
            if (sPostURL == String.Empty)   // 쇼핑몰이 생성되지 않은 경우
                return;
            sPostURL = sPostURL + "order_msg_sender.php?";
            if (_iOrdState == 0 || _iOrdState == 2)
            {
                try
                {
                    if (_iOrdState == 0) 
                    {
                        if (GVar.ConfigDB.GetValue("쇼핑몰_SMS입금안내전송", "0") == "1")
                            sSmsNo = "4";   //입금안내SMS
                        if (GVar.ConfigDB.GetValue("쇼핑몰_MAIL입금안내전송", "0") == "1")
                            sMailNo = "1";   //입금안내Email
                    }
                    else if (_iOrdState == 2)
                    {
                        if (GVar.ConfigDB.GetValue("쇼핑몰_SMS배송안내전송", "0") == "1")
                            sSmsNo = "5";   //배송안내SMS
                        if (GVar.ConfigDB.GetValue("쇼핑몰_MAIL배송안내전송", "0") == "1")
                            sMailNo = "2";   //배송안내Email
                    }
                    // When both notice kinds are off for this state, nothing is posted and no hash
                    // query runs.
                    if (sSmsNo == "" && sMailNo == "")
                        return;

                    // The enckey is computed by the database as SHA1 over an MD5 of the order id,
                    // the mail number and the SMS number, joined with fixed separator text.
                    sSql = "SELECT sha1(MD5(CONCAT('" + EscapeSqlValue(_sOd_id) + "','§','" + sMailNo + "','" + sSmsNo + "','§§'))) AS enckey";
                    sEnckey = _db.ExecuteScalar(sSql, false);

                    
                    // An empty mno or sno means that channel was not chosen for this state.
                    string sParams = string.Format("enckey={0}&od_id={1}&mno={2}&sno={3}",
                                                   sEnckey, _sOd_id, sMailNo, sSmsNo);

                    // Any exception from the hash query or the post is caught by the empty catch,
                    // so a failed notice never stops the caller.
                    NetUtil.GetWebPostResult(sPostURL, sParams, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8, true, "");
                }
                catch
                {

                }
            }
        }

        #endregion

        /// <summary>
        /// Calls Update_ShopD_Stock_Ord for one order index. Its result is ignored, so UpdateRow
        /// returns true either way.
        /// </summary>
        private static void AvailableStockUpdate_ForFor(Database _db, string _sMidx)
        {
            string sSql = string.Empty;

            sSql = string.Format("CALL Update_ShopD_Stock_Ord({0})", _sMidx);
            _db.ExecuteNonQuerySilent(sSql);
        }
    }
    #endregion
    /// <summary>
    /// Static helpers for the repairlist queue and for customer balances. The class holds no state
    /// and takes its connection and settings from GVar.
    /// </summary>
    class RepairListTable
    {
        /// <summary>
        /// repairlist.repair_type (InsertList's _iType, as its comment lists them): 1 재고, 2 매출·매입·수치·입금·출금,
        /// 3 거래처잔액, 4 일일정산 = 상품별 일자 재계산 (상품코드와 일자), 5 마감, 6 판매상품, 7 담당자, 8 판매상품품목
        /// </summary>
        public enum RepairListType { Stock = 1, Slip = 2, CustBalance = 3, GoodsCard = 4, Closing = 5, SaleProduct = 6, Charge = 7, SaleProductItem = 8 }

        #region 결산 수정 목록 DB 입력
        /// <summary>
        /// RepairList를 입력합니다.
        /// </summary>
        /// <param name="_db">DB 객체</param>
        /// <param name="_iType">수정 종류(1 : 재고 , 2 : 매출,매입,수치,입금,출금 , 3 : 거래처잔액 , 4 : 일일정산, 5 : 마감, 6 : 판매상품, 7 : 담당자, 8 : 판매상품품목)</param>
        /// <param name="_iKey">수정된 데이터 코드(Master 코드 or 데이터 코드)</param>
        /// <param name="_sDate">일일정산일 경우 수정된 날짜를 넣어 줍니다.</param>
        /// <returns>Repairlist 코드를 반환합니다.</returns>
        public static int InsertList(Database _db, int _iType, int _iKey, string _sDate = "", bool _bComPulsion = false)
        {
            string sSql = string.Empty;
            int iRet = -1;
            // Demo users get -1 before anything else runs, including the stock procedure.
            if (GVar.License.IsDemoUser)
                return iRet;
            // For stock repairs and one specific database user, the product stock procedure runs
            // with _iKey as the product code. This happens before the collect-option check, so it
            // runs even when no repairlist row is written.
            if (_iType == 1 && GVar.Db.DbUser == "welvebex")
                AvailableStockUpdate_ForFor(_db, _iKey);
            // With repair collection switched off, only a forced call (_bComPulsion) goes on to
            // write the queue.
            if (GVar.ConfigDB.OptRepairCollectYn == false && _bComPulsion == false)
                return iRet;
            // Daily-settlement entries (type 4) carry a date. One pending row is kept per key; its
            // cale_date is filled in when blank and otherwise only ever moved earlier.
            if (_iType == 4)
            {
                string sCode, sCaleDate;

                DataTable dtRepair;
                sSql = "";
                sSql = "SELECT a.code";
                sSql = sSql + ", IFNULL(a.cale_date,'') as cale_date";
                sSql = sSql + " FROM repairlist AS a WHERE";
                // Only rows with repair_state 0 count as pending. Rows in any other state are
                // ignored, so a new row can be added beside them.
                sSql = sSql + " a.repair_state = 0";
                sSql = sSql + " AND a.repair_type = " + _iType.ToString();
                sSql = sSql + " AND a.key_code  = '" + _iKey.ToString() + "'";
                dtRepair = _db.GetDataTable(sSql, true, false);
                if (dtRepair != null)
                {
                    if (dtRepair.Rows.Count > 0)
                    {
                        sCode = dtRepair.Rows[0]["code"].ToString();
                        sCaleDate = dtRepair.Rows[0]["cale_date"].ToString();
                        // A blank date on the pending row is filled with _sDate without
                        // comparison.
                        if (sCaleDate == "")
                        {
                            sSql = "";
                            sSql = "UPDATE repairlist SET";
                            sSql = sSql + " cale_date = '" + SaleOrderShopTable.EscapeSqlValue(_sDate) + "'";
                            // A forced call also overwrites data_created with the same fixed early
                            // timestamp that a forced insert uses below.
                            if (_bComPulsion)
                                sSql = sSql + " , data_created = '1000-01-01 01:01:01'";
                            sSql = sSql + " Where";
                            sSql = sSql + " code = " + sCode;
                            _db.ExecuteNonQuerySilent(sSql);
                        }
                        else
                        {
                            // Example: with the pending date on the 10th and _sDate on the 3rd,
                            // Compare is negative and the row moves to the 3rd; with _sDate on the
                            // 20th, the row stays at the 10th. Both strings must be parseable by
                            // Convert.ToDateTime.
                            if (DateTime.Compare(Convert.ToDateTime(_sDate), Convert.ToDateTime(sCaleDate)) < 0)
                            {
                                sSql = "";
                                sSql = "UPDATE repairlist SET";
                                sSql = sSql + " cale_date = '" + SaleOrderShopTable.EscapeSqlValue(_sDate) + "'";
                                if (_bComPulsion)
                                    sSql = sSql + " , data_created = '1000-01-01 01:01:01'";
                                sSql = sSql + " Where";
                                sSql = sSql + " code = " + sCode;
                                _db.ExecuteNonQuerySilent(sSql);
                            }
                        }
                        // The existing row's code is returned whether or not its date changed.
                        iRet = Int32.Parse(sCode);
                    }
                    else
                    {
                        // With no pending row, a new one is inserted with the key, the type, the
                        // date and a creation time that is either NOW() or, when forced, the fixed
                        // early timestamp.
                        StringBuilder sb = new StringBuilder();
                        sb = new StringBuilder();
                        sSql = string.Format("INSERT INTO {0}(key_code, repair_type, cale_date, data_created) VALUES (", "repairlist");
                        _db.InsertAppendA(sb, _iKey);
                        _db.InsertAppendN(sb, _iType);
                        _db.InsertAppendA(sb, _sDate);
                        if (_bComPulsion)
                            _db.InsertAppendN(sb, "'1000-01-01 01:01:01'");
                        else
                            _db.InsertAppendN(sb, "NOW()");
                        sb.Append(")");
                        sSql = sSql + sb.ToString();

                        if (_db.ExecuteNonQuerySilent(sSql) > 0)
                        {
                            // The new row's code comes from GetLastInsertID; if the insert affects
                            // no row, iRet stays -1.
                            iRet = _db.GetLastInsertID();
                        }
                    }
                }
            }
            else
            {

                // Other types carry no date. If a pending row already exists for this type and
                // key, -1 is returned and nothing is written, which gives the same result as the
                // demo and collection-off exits.
                sSql = "";
                sSql = "SELECT COUNT(*) AS cnt";
                sSql = sSql + " FROM repairlist AS a";
                sSql = sSql + " WHERE";
                sSql = sSql + " a.repair_state = 0 ";
                sSql = sSql + " AND a.repair_type = " + _iType.ToString();
                sSql = sSql + " AND a.key_code  = '" + _iKey.ToString() + "'";
                if (Int32.Parse(_db.ExecuteScalar(sSql, false).ToString()) != 0)
                {
                    return -1;
                }
                StringBuilder sb = new StringBuilder();
                sb = new StringBuilder();
                // Unlike the type 4 path, the creation time here is always NOW(), even when
                // forced.
                sSql = string.Format("INSERT INTO {0}(key_code, repair_type, data_created) VALUES (", "repairlist");
                _db.InsertAppendA(sb, _iKey);
                _db.InsertAppendN(sb, _iType);
                _db.InsertAppendN(sb, "NOW()");
                sb.Append(")");
                sSql = sSql + sb.ToString();

                if (_db.ExecuteNonQuerySilent(sSql) > 0)
                {
                    iRet = _db.GetLastInsertID();
                }
            }
            return iRet;
        }

        /// <summary>
        /// 해당코드 로 repairlist를 삭제 합니다.
        /// </summary>
        /// <param name="_db">DB 객체</param>
        /// <param name="_iCode">RepairList 코드(InsertList 의 반환 값). 코드가 0보다 작은 경우 적용되지 않습니다.</param>
        public static void DeleteList(Database _db, int _iCode)
        {
            string sSql = string.Empty;

            // The DELETE runs for whatever code is passed, and its result is ignored, so the
            // caller learns nothing when no row matched.
            sSql = "DELETE FROM repairlist WHERE code = " + _iCode.ToString();
            _db.ExecuteNonQuerySilent(sSql);
        }

        /// <summary>
        /// 거래처 잔액을 최신의 자료로 반환 합니다.[기초월(월)+매출/매입일(일)]
        /// </summary>
        /// <param name="_iCust">거래처코드</param>
        /// <param name="_biz_mode">매입/매출 구분</param>
        public static double LastValue(int _iCust, BizMode _biz_mode,int _iOcode = -1)
        {
            string sSql = string.Empty;
            string sBeforeDate = string.Empty;
            double dBalnView = 0;
            double dBalnBefore = 0;
            double dBalnReal = 0;
            DataTable dtBaln;
            sSql = "";
            sSql += "SELECT a.bef_date ";
            // BUY reads the payable (arrear) columns and any other mode reads the receivable
            // (recvbl) columns. Both are aliased to cur_baln and bef_baln so the rest of the
            // method works the same for either mode.
            if (_biz_mode == BizMode.BUY)
                sSql += " ,a.cur_arrear as cur_baln, a.bef_arrear as  bef_baln";
            else
                sSql += " ,a.cur_recvbl as cur_baln, a.bef_recvbl as  bef_baln";
            // With office balances enabled and an office code given, the stored figures come from
            // the per-office table; otherwise they come from the customer row.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += " FROM office_x_customer_current_balance AS a";
                sSql += " WHERE";
                sSql = sSql + " a.ccode = " + _iCust.ToString();
                sSql = sSql + " AND a.ocode = " + _iOcode.ToString(); 
            }
            else
            {
                sSql += " FROM customers AS a";
                sSql += " WHERE";
                sSql = sSql + " a.code = " + _iCust.ToString();
            }
            dtBaln = GVar.Db.GetDataTable(sSql, true, false);
            if (dtBaln != null)
            {
                if(dtBaln.Rows.Count == 0)
                {
                    // With no stored row, the balance is recomputed in full from the begin month.
                    dBalnReal = RealBaln(_iCust, _biz_mode, "", _iOcode);
                }
                else if (GVar.ConfigDB.OptRealBalanceYn)
                {
                    // Real-balance checking trusts the stored balance only when bef_baln plus the
                    // movements after bef_date equals cur_baln. Example: bef_baln 800 and
                    // movements of 150 give 950; cur_baln 950 is returned with no repair, but
                    // cur_baln 900 triggers a full recomputation and a customer repair entry.
                    dBalnView = Double.Parse(dtBaln.Rows[0]["cur_baln"].ToString());
                    dBalnBefore = Double.Parse(dtBaln.Rows[0]["bef_baln"].ToString());
                    if(dtBaln.Rows[0]["bef_date"].ToString() != "")
                    {
                        sBeforeDate = string.Format("{0:yyyy-MM-dd}", dtBaln.Rows[0]["bef_date"]);
                    }
                    // Without a before-date there is no checkpoint to add to, so the full
                    // recomputation is used directly.
                    if (sBeforeDate == "")
                    {
                        dBalnReal = RealBaln(_iCust, _biz_mode, "", _iOcode);
                    }
                    else
                    {
                        dBalnReal = dBalnBefore + RealBaln(_iCust, _biz_mode, sBeforeDate, _iOcode);
                        // This is an exact double comparison, so any difference, even in low
                        // decimals, counts as a mismatch.
                        if (dBalnView != dBalnReal)
                        {
                            dBalnReal = RealBaln(_iCust, _biz_mode, "", _iOcode);
                            // The repair is queued on GVar.Db with the customer code as key,
                            // whichever office was asked for.
                            InsertList(GVar.Db, (int)GVar.RepairType.Cust, _iCust);
                        }
                    }
                }
                else
                {
                    // With checking switched off, the stored cur_baln is returned unchecked.
                    dBalnReal = Double.Parse(dtBaln.Rows[0]["cur_baln"].ToString());
                }
            }
            else
            {
                // A null result table also falls back to full recomputation.
                dBalnReal = RealBaln(_iCust, _biz_mode, "", _iOcode);
            }
            return dBalnReal;
        }

        /// <summary>
        /// Recomputes one customer's balance: detail totals minus receipts or payments, each
        /// counted as amount plus dc plus usepoint. With _BefDate empty, sums start at the first
        /// day of the begin month and the begin balance is included. With _BefDate set, only deals
        /// after that date count and the begin balance is left out, so LastValue adds its own
        /// checkpoint. Example: begin 1000, sales 500 and receipts 300 give 1200.
        /// </summary>
        public static double RealBaln(int _iCust, BizMode _biz_mode, string _BefDate = "" ,int _iOcode = -1)
        {
            double dBaln = 0;
            DataTable dtComp , dtSum ;
            string sMonth, sBaseDate;
            string sSql = string.Empty;
            string sMTable, sDTable, sIOTable ,sBeginA ,sCurA;

            sMonth = Options.GetLastBeginMonth(GVar.Db, DateTime.MinValue);    //매입/매출 시작월
            // "0000-00" means no begin month; in that case no lower date bound is added to the
            // sums below.
            if (sMonth != "0000-00")
                sBaseDate = sMonth + "-01";
            else
                sBaseDate = "0000-00-00";
            if(_biz_mode == BizMode.BUY)
            {
                sMTable = "buy_m";
                sDTable = "buy_d";
                sIOTable = "payment";
                sBeginA = "begin_arrear";
                sCurA ="cur_arrear";
            }
            else
            {
                sMTable = "sale_m";
                sDTable = "sale_d";
                sIOTable = "receive";
                sBeginA = "begin_recvbl";
                sCurA = "cur_recvbl";
            }
            sSql = "SELECT  c.code, c.code1, c.comp_name, b." + sBeginA + ", c." + sCurA;
            sSql += " FROM customers AS c";
            // Chooses between the per-office and the shared begin-balance table under the same
            // condition LastValue uses for stored balances.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0} AND b.yyyymm = {1})",_iOcode,sMonth.Replace("-", "")) ;
            }
            else
            {
                sSql = sSql + " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode AND b.yyyymm = " + sMonth.Replace("-", "") + ")";
            }
            // Only customers whose biztype is BOTH or the requested mode qualify. The inner join
            // drops customers with no begin-balance row for that month, and the method then
            // returns 0.
            sSql = sSql + " WHERE (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_biz_mode).ToString() + ")";
            sSql = sSql + " AND c.code = " + _iCust.ToString();
            sSql += " ORDER BY c.code";

            dtComp = GVar.Db.GetDataTable(sSql, true, false);
            if (dtComp.Rows.Count == 0)
            {
                return 0;
            }

            // The first half of the UNION sums detail tot_amt per customer and the second half
            // sums receipts or payments negated, so adding the two halves gives the net movement.
            sSql = "SELECT m.ccode, SUM(d.tot_amt) AS sumval FROM " + sMTable + " AS m";
            sSql = sSql + " INNER JOIN " + sDTable + " AS d ON (m.midx = d.midx)";
            sSql += " WHERE d.tot_amt <> 0";
            if (_BefDate == "")
            {
                if (sMonth != "0000-00")
                {
                    sSql += string.Format(" AND m.dealdate >= '{0:yyyy-MM-dd}'", sBaseDate);
                }
            }
            else
            {
                sSql += string.Format(" AND m.dealdate > '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            }
            sSql = sSql + " AND m.ccode = " + _iCust.ToString();
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" AND m.ocode = {0}",_iOcode);
            }

            sSql += " GROUP BY m.ccode";

            sSql += " UNION ALL";

            // With the tax-refund add-on, receipts on the sales side also subtract taxRefund;
            // payments on the buy side never do.
            if(GVar.ConfigDB.AddonTaxRefund)
            {
                if(_biz_mode == BizMode.BUY)
                    sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + sIOTable;
                else
                    sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint + taxRefund) * -1 AS sumval FROM " + sIOTable;
            }
            else
            {
                sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + sIOTable;
            }
            sSql += " WHERE amount + dc + usepoint <> 0";
            if (_BefDate == "")
            {
                if (sMonth != "0000-00")
                {
                    sSql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", sBaseDate);
                }
            }
            else
            {
                sSql += string.Format(" AND dealdate > '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            }
            sSql = sSql + " AND ccode = " + _iCust.ToString();
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" AND ocode = {0}", _iOcode);
            }

            sSql += " GROUP BY ccode";

            dtSum = GVar.Db.GetDataTable(sSql, true, false);
            // The loop assigns rather than adds, so if several rows come back, the last one
            // decides the result.
            foreach(DataRow dr in dtComp.Rows)
            {
                decimal cur_balance;
                if(_BefDate =="")
                {
                    cur_balance = Convert.ToDecimal(Math.Round(Convert.ToDouble(dr[sBeginA].ToString()), 5));
                }
                else
                {
                    cur_balance = Convert.ToDecimal(0);
                }
               
                if(dtSum.Rows.Count > 0)
                {
                    // Select picks both UNION rows for this customer, so sales and negated
                    // receipts are added in turn.
                    foreach(DataRow inner in dtSum.Select(" ccode = " + dr["code"].ToString()))
                    {
                        decimal sumval = Convert.ToDecimal(Math.Round(Convert.ToDouble(inner["sumval"].ToString()), 5));
                        //거래명세서 입력에서 반올림해서 넣고 있기 때문에 5자리에서 반올림 해주어야 합니다.
                        cur_balance += sumval;
                    }
                }

                dBaln = Convert.ToDouble(cur_balance);
            }
            return dBaln;
        }
        /// <summary>
        /// Office-wide version. Every customer whose ocode is _iOffice is included, always against
        /// customer_begin_balance and without the tax-refund term, and the per-customer balances
        /// are added together. Example: two customers at 400 and -100 give 300.
        /// </summary>
        public static double OfficeRealBaln(int _iOffice, BizMode _biz_mode, string _BefDate = "")
        {
            double dBaln = 0;
            DataTable dtComp, dtSum;
            string sMonth, sBaseDate;
            string sSql = string.Empty;
            string sMTable, sDTable, sIOTable, sBeginA, sCurA;

            sMonth = Options.GetLastBeginMonth(GVar.Db, DateTime.MinValue);    //매입/매출 시작월
            if (sMonth != "0000-00")
                sBaseDate = sMonth + "-01";
            else
                sBaseDate = "0000-00-00";
            if (_biz_mode == BizMode.BUY)
            {
                sMTable = "buy_m";
                sDTable = "buy_d";
                sIOTable = "payment";
                sBeginA = "begin_arrear";
                sCurA = "cur_arrear";
            }
            else
            {
                sMTable = "sale_m";
                sDTable = "sale_d";
                sIOTable = "receive";
                sBeginA = "begin_recvbl";
                sCurA = "cur_recvbl";
            }
            sSql = "SELECT  c.code, c.code1, c.comp_name, b." + sBeginA + ", c." + sCurA;
            sSql += " FROM customers AS c";
            sSql = sSql + " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode AND b.yyyymm = " + sMonth.Replace("-", "") + ")";
            sSql = sSql + " WHERE (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_biz_mode).ToString() + ")";
            // Customers are chosen by their own ocode here, while the sums below filter deals by
            // the deal's ocode.
            sSql = sSql + " AND c.ocode = " + _iOffice.ToString();
            sSql += " ORDER BY c.code";

            dtComp = GVar.Db.GetDataTable(sSql, true, false);
            if (dtComp.Rows.Count == 0)
            {
                return 0;
            }

            sSql = "SELECT m.ccode, SUM(d.tot_amt) AS sumval FROM " + sMTable + " AS m";
            sSql = sSql + " INNER JOIN " + sDTable + " AS d ON (m.midx = d.midx)";
            sSql += " WHERE d.tot_amt <> 0";
            if (_BefDate == "")
            {
                if (sMonth != "0000-00")
                {
                    sSql += string.Format(" AND m.dealdate >= '{0:yyyy-MM-dd}'", sBaseDate);
                }
            }
            else
            {
                sSql += string.Format(" AND m.dealdate > '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            }
            sSql = sSql + " AND m.ocode = " + _iOffice.ToString();

            sSql += " GROUP BY m.ccode";

            sSql += " UNION ALL";

            sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + sIOTable;
            sSql += " WHERE amount + dc + usepoint <> 0";
            if (_BefDate == "")
            {
                if (sMonth != "0000-00")
                {
                    sSql += string.Format(" AND dealdate >= '{0:yyyy-MM-dd}'", sBaseDate);
                }
            }
            else
            {
                sSql += string.Format(" AND dealdate > '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            }
            sSql = sSql + " AND ocode = " + _iOffice.ToString();
            
            sSql += " GROUP BY ccode";

            dtSum = GVar.Db.GetDataTable(sSql, true, false);
            foreach (DataRow dr in dtComp.Rows)
            {
                decimal cur_balance;
                if (_BefDate == "")
                {
                    cur_balance = Convert.ToDecimal(Math.Round(Convert.ToDouble(dr[sBeginA].ToString()), 5));
                }
                else
                {
                    cur_balance = Convert.ToDecimal(0);
                }

                if (dtSum.Rows.Count > 0)
                {
                    foreach (DataRow inner in dtSum.Select(" ccode = " + dr["code"].ToString()))
                    {
                        decimal sumval = Convert.ToDecimal(Math.Round(Convert.ToDouble(inner["sumval"].ToString()), 5));
                        //거래명세서 입력에서 반올림해서 넣고 있기 때문에 5자리에서 반올림 해주어야 합니다.
                        cur_balance += sumval;
                    }
                }

                // Adds instead of assigning, unlike RealBaln, so the result covers every customer
                // of the office.
                dBaln += Convert.ToDouble(cur_balance);
            }
            return dBaln;
        }
        /// <summary>
        /// 자동 가용재고 데이터 입력 프로시져 호출
        /// </summary>
        public static void AvailableStockUpdate_ForFor(Database _db, int _iPcode)
        {
            string sSql = string.Empty;
            
            // Runs the product stock procedure for one product code. InsertList calls it for stock
            // repairs, and its result is ignored.
            sSql = string.Format("CALL Update_ShopD_Stock_Prod({0})", _iPcode);
            _db.ExecuteNonQuerySilent(sSql);
        }
       #endregion

        /// <summary>
        /// Sums one customer's movements strictly before _BefDate, starting from zero, with no
        /// begin balance and no lower date bound, so every earlier deal counts. The begin-balance
        /// join still decides eligibility: with no row for the last begin month, the result is 0.
        /// Example: sales of 700 and receipts of 250 before the date give 450.
        /// </summary>
        public static double bfDateBasedBaln(int _iCust, BizMode _biz_mode, string _BefDate, int _iOcode = -1)
        {
            double dBaln = 0;
            DataTable dtComp, dtSum;
            string sMonth, sBaseDate;
            string sSql = string.Empty;
            string sMTable, sDTable, sIOTable, sBeginA, sCurA;

            sMonth = Options.GetLastBeginMonth(GVar.Db, DateTime.MinValue);    //매입/매출 시작월
            if (sMonth != "0000-00")
                sBaseDate = sMonth + "-01";
            else
                sBaseDate = "0000-00-00";
            if (_biz_mode == BizMode.BUY)
            {
                sMTable = "buy_m";
                sDTable = "buy_d";
                sIOTable = "payment";
                sBeginA = "begin_arrear";
                sCurA = "cur_arrear";
            }
            else
            {
                sMTable = "sale_m";
                sDTable = "sale_d";
                sIOTable = "receive";
                sBeginA = "begin_recvbl";
                sCurA = "cur_recvbl";
            }
            sSql = "SELECT  c.code, c.code1, c.comp_name, b." + sBeginA + ", c." + sCurA;
            sSql += " FROM customers AS c";
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" INNER JOIN office_x_customer_begin_balance AS b ON (c.code = b.ccode AND b.ocode = {0} AND b.yyyymm = {1})", _iOcode, sMonth.Replace("-", ""));
            }
            else
            {
                sSql = sSql + " INNER JOIN customer_begin_balance AS b ON (c.code = b.ccode AND b.yyyymm = " + sMonth.Replace("-", "") + ")";
            }
            sSql = sSql + " WHERE (c.biztype = " + ((int)BizMode.BOTH).ToString() + " OR c.biztype = " + ((int)_biz_mode).ToString() + ")";
            sSql = sSql + " AND c.code = " + _iCust.ToString();
            sSql += " ORDER BY c.code";

            dtComp = GVar.Db.GetDataTable(sSql, true, false);
            if (dtComp.Rows.Count == 0)
            {
                return 0;
            }

            sSql = "SELECT m.ccode, SUM(d.tot_amt) AS sumval FROM " + sMTable + " AS m";
            sSql = sSql + " INNER JOIN " + sDTable + " AS d ON (m.midx = d.midx)";
            sSql += " WHERE d.tot_amt <> 0";
            // The strict less-than excludes deals dated on _BefDate itself; RealBaln with a
            // checkpoint counts only deals after it.
            sSql += string.Format(" AND m.dealdate < '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            sSql = sSql + " AND m.ccode = " + _iCust.ToString();
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" AND m.ocode = {0}", _iOcode);
            }

            sSql += " GROUP BY m.ccode";

            sSql += " UNION ALL";

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (_biz_mode == BizMode.BUY)
                    sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + sIOTable;
                else
                    sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint + taxRefund) * -1 AS sumval FROM " + sIOTable;
            }
            else
            {
                sSql = sSql + " SELECT ccode, SUM(amount + dc + usepoint) * -1 AS sumval FROM " + sIOTable;
            }
            sSql += " WHERE amount + dc + usepoint <> 0";
            // The same strict bound applies to receipts or payments, so both halves of the UNION
            // cover the same range.
            sSql += string.Format(" AND dealdate < '{0:yyyy-MM-dd}'", SaleOrderShopTable.EscapeSqlValue(_BefDate));
            sSql = sSql + " AND ccode = " + _iCust.ToString();
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && _iOcode != -1)
            {
                sSql += string.Format(" AND ocode = {0}", _iOcode);
            }

            sSql += " GROUP BY ccode";

            dtSum = GVar.Db.GetDataTable(sSql, true, false);
            foreach (DataRow dr in dtComp.Rows)
            {
                decimal cur_balance;

                cur_balance = Convert.ToDecimal(0);

                if (dtSum.Rows.Count > 0)
                {
                    foreach (DataRow inner in dtSum.Select(" ccode = " + dr["code"].ToString()))
                    {
                        decimal sumval = Convert.ToDecimal(Math.Round(Convert.ToDouble(inner["sumval"].ToString()), 5));
                        //거래명세서 입력에서 반올림해서 넣고 있기 때문에 5자리에서 반올림 해주어야 합니다.
                        cur_balance += sumval;
                    }
                }

                // Assigned rather than added, as in RealBaln, so the last matching row decides the
                // result.
                dBaln = Convert.ToDouble(cur_balance);
            }
            return dBaln;
        }
    }
}
