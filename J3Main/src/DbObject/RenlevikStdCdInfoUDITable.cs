/*
 * Manages stock_current_renlevik, the per-UDI stock table keyed by an integer code, and adjusts
 * its stock_current quantity. It inserts, updates, deletes and validates rows like the other
 * tables. UpdateQty finds the row for a product, ocode, warehouse and UDI, then either adds the
 * change to that row or inserts a new one. It then caches the resulting quantity for thirty
 * seconds and, when UDI stock alerts are on, shows a dialog once stock reaches zero or below. A
 * code still used by reportlist_renlevik cannot be deleted, and code-to-UDI names are cached for
 * ten minutes.
 */
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace J3Main.DbObject
{
    /// <summary>
    /// 의료기기 표준코드(UDI) 테이블 조회
    /// </summary>
    class RenlevikStdCdInfoUDITable : TableBase
    {
        // 테이블명, 키필드(코드)
        private const string TABLE_NAME = "stock_current_renlevik";
        private const string CODE_FIELD = "code";
        // 화면상 코드번호 제한
        private const int CODE_MIN = 1;
        /// <summary>
        /// This range applies only to codes typed by the user for new rows; GetNewCode is also
        /// given CODE_MAX as its upper limit.
        /// </summary>
        private const int CODE_MAX = 9999;

        public int Office_code = -1;

        #region 생성자 member

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_db">DB 인스턴스</param>
        public RenlevikStdCdInfoUDITable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #endregion

        #region 입력, 수정, 삭제 member

        /// <summary>
        /// 입력
        /// </summary>
        /// <param name="_dtRow">입력 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>입력 성공여부</returns>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // Validation is skipped only when the caller passes true.
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            if (!InsertUDI(_dtRow))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// UDI 테이블에 입력
        /// </summary>
        /// <param name="_dtRow">입력 데이터</param>
        /// <returns>입력 성공여부</returns>
        private bool InsertUDI(DataRow _dtRow)
        {
            // Zero or less means no code could be assigned, and the insert is abandoned.
            int newCode = GetNewCode(_dtRow, CODE_MAX);
            if (newCode <= 0)
            {
                return false;
            }

            string sql;
            StringBuilder sb = new StringBuilder();
            // The column list and the append calls below must stay in the same order; the initial
            // stock_current comes from the row.
            sql = "INSERT INTO " + TABLE_NAME + " (code, udi, lotno, itemseq, manufym, timelimit, pcode, ocode, stock_current";
            sql += ", data_created, data_creator, data_updater ) VALUES (";
            m_db.InsertAppendN(sb, newCode);
            m_db.InsertAppendA(sb, _dtRow["udi"]);
            m_db.InsertAppendA(sb, _dtRow["lotno"]);
            m_db.InsertAppendA(sb, _dtRow["itemseq"]);
            m_db.InsertAppendA(sb, _dtRow["manufym"]);
            m_db.InsertAppendA(sb, _dtRow["timelimit"]);
            m_db.InsertAppendN(sb, _dtRow["pcode"]);
            m_db.InsertAppendN(sb, _dtRow["ocode"]);
            m_db.InsertAppendN(sb, _dtRow["stock_current"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            sql += sb.ToString();

            //nonselect query
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;	//입력실패 - false리턴
            }

            return true;	//성공시 리턴
        }

        /// <summary>
        /// 수정
        /// </summary>
        /// <param name="_dtRow">수정 데이터</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>수정 성공여부</returns>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sql;	//Query
            StringBuilder sb = new StringBuilder();
            // An edit changes only pcode, udi, remarks and data_updater; quantities change through
            // UpdateQty.
            sql = "UPDATE " + TABLE_NAME + " SET ";
            m_db.UpdateAppendN(sb, _dtRow, "pcode");
            m_db.UpdateAppendA(sb, _dtRow, "udi");
            m_db.UpdateAppendA(sb, _dtRow, "remarks");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sql += sb.ToString();

            //nonselect query
            if (m_db.ExecuteNonQuery(sql) <= 0)
            {
                return false;	//수정실패 - false리턴
            }

            //cache에 입력
            ObjectCache cache = MemoryCache.Default;
            // The cached name dictionary is refreshed only when it exists and already holds this
            // code, and it is stored again only if the UDI changed.
            Dictionary<int, string> udis = cache["RenlevikStdCdInfoUDITable.udi"] as Dictionary<int, string>;
            string saveUdi = "";
            if (udis != null && udis.TryGetValue((int)_dtRow[KeyField], out saveUdi))
            {
                string udi = _dtRow["udi"].ToString();
                if (saveUdi != udi)
                {
                    udis[(int)_dtRow[KeyField]] = udi;
                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("RenlevikStdCdInfoUDITable.udi", udis, policy);
                }
            }

            return true;	//성공시 리턴
        }

        /// <summary>
        /// 삭제
        /// </summary>
        /// <param name="_code">코드</param>
        /// <param name="_isCheckedValidity">유효성 체크 여부</param>
        /// <returns>삭제 성공여부</returns>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Validation, including the reference check, is skipped only when the caller passes
            // true.
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); //삭제실패
                return false;
            }

            return true;	//성공시 리턴
        }

        #endregion

        #region 부가기능 member

        /// <summary>
        /// 필수항목, 중복체크 등 유효성 체크
        /// </summary>
        /// <param name="_saveMode">입력/수정 판단</param>
        /// <param name="_dtRow">입력 데이터</param>
        /// <returns>유효성 통과여부</returns>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Checks run in order and the first failure returns false: required udi and pcode,
            // then maximum lengths (udi 200, udi_di 60, udi_pi 100), then UDI uniqueness, then the
            // code range.
            if (!base.IsValidInput(_saveMode, _dtRow)) { return false; }

            if (!IsValidCaseRequired("표준코드", "udi", _dtRow)) { return false; }
            if (!IsValidCaseRequired("상품", "pcode", _dtRow)) { return false; }

            if (!IsValidCaseMaxLength("표준코드", "udi", _dtRow, 200)) { return false; }
            if (!IsValidCaseMaxLength("고유식별자코드", "udi_di", _dtRow, 60)) { return false; }
            if (!IsValidCaseMaxLength("생산식별자코드", "udi_pi", _dtRow, 100)) { return false; }

            // Unlike the code checks below, this uniqueness check on udi runs in both ADDNEW and
            // EDIT modes.
            if (!IsValidCaseUniq("표준코드", "udi", _dtRow, true, true, _saveMode, "", false, false)) { return false; }

            if (_saveMode == SaveMode.ADDNEW)
            {
                //코드번호 입력시
                if (_dtRow[KeyField] != DBNull.Value)
                {
                    //코드번호 입력 범위 확인
                    if (!IsValidCaseRange(Properties.Resources.Str00270, KeyField, _dtRow, CODE_MIN, CODE_MAX)) { return false; }
                    //코드중복 확인
                    if (!IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode)) { return false; }
                }
            }
            return true;
        }

        /// <summary>
        /// 삭제유효성 체크
        /// </summary>
        /// <param name="_code">코드</param>
        /// <returns>삭제 가능여부</returns>
        public override bool IsValidDelete(string _code)
        {
            // Base delete rules run before the reference check.
            if (!base.IsValidDelete(_code)) { return false; }

            // Each entry gives a referencing table, its column and the label shown to the user; a
            // report row whose udicode holds this code blocks the delete.
            string[,] foreignTbls = 
                {{ "reportlist_renlevik", "udicode", "의료기기 공급내역 보고" }};
                
            if (!IsOkForeignKeyChecks(_code, foreignTbls, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 신규항목 불러오기(입력폼 초기화)
        /// </summary>
        /// <param name="_dtTable">DataTable</param>
        /// <returns>신규항목 DataRow</returns>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// SearchBox 에서 사용하는 코드/UDI 가져오기
        /// </summary>
        /// <param name="_code">코드</param>
        /// <param name="_db">Database</param>
        /// <returns>코드에 해당하는 UDI</returns>
        public static string GetName(string _code, Database _db)
        {
            // Follows the same two-path cache pattern as the report table: a full load on first
            // use, then single-code queries on misses. An unknown code returns null because
            // TryGetValue clears rtn, and a non-integer _code makes int.Parse throw.
            string Sql;
            string rtn = string.Empty;
            
            ObjectCache cache = MemoryCache.Default;
            Dictionary<int, string> Names = cache["RenlevikStdCdInfoUDITable.Names"] as Dictionary<int, string>;
            if (Names == null)
            {
                Sql = string.Format("SELECT code, udi FROM {0}", TABLE_NAME);
                DataTable tbl = GVar.Db.GetDataTable(Sql, true);
                Names = new Dictionary<int, string>();
                foreach (DataRow r in tbl.Rows)
                {
                    // The cast requires an int code column, and Add throws on a repeated code.
                    Names.Add((int)r[CODE_FIELD], r["udi"].ToString());
                }
                CacheItemPolicy policy = new CacheItemPolicy();
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                cache.Add("RenlevikStdCdInfoUDITable.Names", Names, policy);

                Names.TryGetValue(int.Parse(_code), out rtn);
            }
            else
            {
                if (Names.TryGetValue(int.Parse(_code), out rtn))
                {
                    return rtn;
                }
                
                // DB에서 조회
                Sql = string.Format("select udi from {0} where code = {1}", TABLE_NAME, _code);
                object objUdi = _db.ExecuteScalarObject(Sql);
                if (objUdi != null)
                {
                    rtn = objUdi.ToString();
                    // Changes the cached dictionary in place, and Set restarts its ten-minute
                    // absolute expiry.
                    Names.Add(int.Parse(_code), rtn);
                    CacheItemPolicy policy = new CacheItemPolicy();
                    policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddMinutes(10);
                    cache.Set("RenlevikStdCdInfoUDITable.Names", Names, policy);
                }
            }
            return rtn;
        }

        /// <summary>
        /// UDI리스트 반환
        /// </summary>
        /// <returns>코드/UDI 리스트</returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxData(int _officeCode, string _sOrder = "")
        {
            Modules.FillComboBoxUtil.FillComboBoxData rtn = new Modules.FillComboBoxUtil.FillComboBoxData();
            rtn.ValueField = CODE_FIELD;
            rtn.DisplayField = "name";

            // The display text is the code in brackets followed by the UDI; for example, code 7
            // shows as "[7] " and then its udi.
            string SQL = "SELECT s.code, CONCAT('[', s.code, '] ', s.udi) as name FROM " + TABLE_NAME + " AS s";
            // _sOrder is appended unchanged after ORDER BY; an empty value orders by code.
            if (_sOrder != "")  //Order 선정
            {
                SQL += " ORDER BY " + _sOrder;
            }
            else
            {
                SQL += " ORDER BY s.code";
            }

            rtn.FullSql = SQL;

            return rtn;
        }

        /// <summary>
        /// 해당상품 재고 변경
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_pcode">상품코드</param>
        /// <param name="_addQty">증감수량</param>
        /// <param name="_scode">창고코드</param>
        /// <param name="_ocode">거래처코드</param>
        /// <param name="_udi">표준코드</param>
        /// <param name="_isStockAlertOff">재고알림끄기</param>
        /// <param name="_bAfterYn">사후처리에서 자동으로 반품처리 하기 여부</param>
        public static void UpdateQty(Database _db, int _pcode, double _addQty, int _scode, int _ocode, string _udi, bool _isStockAlertOff = false, bool _bAfterYn = false, int _rcode = -1)
        {
            // Public entry for stock changes; the work is done in UpdateQty_Base.
            UpdateQty_Base(_db, _pcode, _addQty, _scode, _ocode, _udi, _isStockAlertOff, _bAfterYn);
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(string _value)
        {
            // A null value is returned unchanged. Otherwise each backslash and each single quote
            // is doubled so the value can sit inside a '...' literal; for example, a'b becomes
            // a''b.
            if (_value == null) { return null; }
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static void UpdateQty_Base(Database _db, int _pcode, double _addQty, int _scode, int _ocode, string _udi, bool _isStockAlertOff = false, bool _bAfterYn = false)
        {
            // A zero change or product code 1 returns before anything is written.
            if (_addQty == 0) { return; }
            if (_pcode == 1) { return; }
            
            // Runs for every call that gets past the two checks above, before the stock query and
            // whether or not the later write succeeds.
            RepairListTable.InsertList(_db, 1, _pcode, "");

            bool isSuccessed = false;
            bool isExistStockChk = true;
            // The escaped UDI goes into every quoted WHERE clause; the raw _udi goes to
            // InsertAppendA and ReadUDI.
            string udiSql = EscapeSql(_udi);

            string query = string.Empty;
            StringBuilder sb = new StringBuilder();
            // Without alerts, only the current quantity is read. With alerts, the same quantity is
            // read together with the product name, codes, stock management flag and load place
            // limits that StockAlert_Base needs. Because of the INNER JOINs, a product without a
            // matching product_d or UDI row returns no rows.
            if (!GVar.ConfigDB.OptUdiStockAlert)
            {
                // 재고알림을 끌 경우
                sb.Append("SELECT stock_current AS cur_qty");
                sb.Append(" FROM stock_current_renlevik");
                sb.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND Udi = '{3}'", _pcode, _ocode, _scode, udiSql);
            }
            else
            {
                // 재고알림 사용할 경우 상품정보를 합쳐서 알림을 띄울준비 한다.
                sb.Append("SELECT mde.stock_current  as cur_qty");
                sb.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                sb.Append(", pl.min_optimum_qty, pl.max_optimum_qty, mde.udi");
                sb.Append(" FROM product_m AS m");
                sb.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                sb.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", _scode);
                sb.AppendFormat(" INNER JOIN stock_current_renlevik AS mde ON (m.code = mde.pcode AND d.ocode = mde.ocode  AND mde.scode = {0})", _scode);
                sb.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", _scode);
                sb.AppendFormat(" WHERE m.code = {0}", _pcode);
                sb.AppendFormat(" AND d.ocode = {0}", _ocode);
                sb.AppendFormat(" AND mde.udi = '{0}'", udiSql);
            }

            // A null table ends the call with no change; an empty table is valid and means no
            // stock row was found.
            DataTable tbl = _db.GetDataTable(sb.ToString());
            if (tbl == null)
            {
                return;
            }

            // 신규 상품재고 등록하기
            if (GVar.ConfigDB.OptUseStockShare)
            {
                if (_db.GetRowCount(TABLE_NAME, String.Format("pcode = {0} AND ocode = {1} AND scode = {2} AND udi = '{3}'", _pcode, _ocode, _scode, udiSql)) == 0)
                {
                    isExistStockChk = false;
                }
                else
                {
                    isExistStockChk = true;
                }
            }
            else
            {
                // A returned row whose cur_qty is NULL counts as no stock row and leads to an
                // insert.
                if (tbl.Rows.Count > 0 && tbl.Rows[0]["cur_qty"] != DBNull.Value)
                {
                    isExistStockChk = true;
                }
                else
                {
                    isExistStockChk = false;
                }
            }

            if (isExistStockChk)
            {
                sb.Clear();
                query = string.Format("UPDATE {0} SET ", TABLE_NAME);
                // The addition is done in SQL and rounded to five decimals, so it builds on the
                // stored value rather than the value read above. Example: stored 5 and _addQty -2
                // give 3.
                _db.UpdateAppendN(sb, "stock_current", "ROUND((stock_current + " + _addQty.ToString() + "), 5)");
                sb.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND udi = '{3}' ", _pcode, _ocode, _scode, udiSql);
                query += sb.ToString();
                if (_db.ExecuteNonQuery(query) <= 0)
                {
                    isSuccessed = false;
                }
                else
                {
                    isSuccessed = true;
                }
            }
            else
            {
                // These stay empty unless the UDI is parsed below.
                string lotNo = string.Empty;
                string itemSeq = string.Empty;
                string manufYm = string.Empty;
                string timeLimit = string.Empty;
                
                // If a row with this UDI exists anywhere in the table, even for another product or
                // warehouse, the UDI is not parsed. In that case the new row gets empty lotno,
                // itemseq, manufym and timelimit.
                if (!string.IsNullOrEmpty(_udi))
                {
                    string udiQuery = "SELECT code FROM stock_current_renlevik WHERE udi = '" + udiSql + "'";
                    DataTable udiTbl = _db.GetDataTable(udiQuery);
                    if (udiTbl != null && udiTbl.Rows.Count > 0)
                    {
                        isExistStockChk = false;
                    }
                    else
                    {
                        // ReadUDI fills m_lotno, m_itemseq, m_manufym and m_timelimit on the
                        // shared Instance, and they are copied right after the call.
                        J3Main.BaseClasses.ModRenlevik renlevik = J3Main.BaseClasses.ModRenlevik.Instance;
                        renlevik.ReadUDI(_udi, BizMode.BUY, 14);
                        lotNo = renlevik.m_lotno;
                        itemSeq = renlevik.m_itemseq;
                        manufYm = renlevik.m_manufym;
                        timeLimit = renlevik.m_timelimit;
                    }
                }
                sb.Clear();
                query = string.Format("INSERT INTO {0}(pcode, ocode, scode, udi , lotno, itemseq, manufym, timelimit, stock_current, data_created, data_updated, data_creator, data_updater) VALUES (", TABLE_NAME);
                _db.InsertAppendN(sb, _pcode);
                _db.InsertAppendN(sb, _ocode);
                _db.InsertAppendN(sb, _scode);
                _db.InsertAppendA(sb, _udi);
                _db.InsertAppendA(sb, lotNo);
                _db.InsertAppendA(sb, itemSeq);
                _db.InsertAppendA(sb, manufYm);
                _db.InsertAppendA(sb, timeLimit);
                // A new row starts at the change itself, so a first receipt of 3 creates
                // stock_current 3 and a first issue of 2 creates -2.
                _db.InsertAppendN(sb, _addQty);
                _db.InsertAppendN(sb, "NOW()");
                _db.InsertAppendN(sb, "NOW()");
                // The logged-in user is recorded as both creator and updater.
                _db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                _db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                sb.Append(")");
                query += sb.ToString();
                if (_db.ExecuteNonQuery(query) <= 0)
                {
                    isSuccessed = false;
                }
                else
                {
                    isSuccessed = true;
                }
            }
            
            // If the write failed, both the cache update and the alert are skipped.
            if (!isSuccessed) { return; }

            // The new quantity is the value read before the write plus the change; it is not read
            // again. Example: cur_qty 5 and _addQty -2 give 3, and an empty result table gives
            // just _addQty.
            double curqty = 0;
            if (tbl.Rows.Count > 0)
            {
                curqty = ((tbl.Rows[0]["cur_qty"] == DBNull.Value ? 0 : (double)tbl.Rows[0]["cur_qty"]) + _addQty);
            }
            else
            {
                curqty = _addQty;
            }

            // The key holds the product, ocode and warehouse but not the UDI. The entry lives for
            // thirty seconds (absolute) and is replaced by each call for the same three values.
            string key = String.Format("StockUdiCurrentTable.GetQtyInCache.{0}.{1}.{2}", _pcode, _ocode, _scode);
            MemoryCache cache = MemoryCache.Default;
            CacheItemPolicy policy = new CacheItemPolicy();
            policy.AbsoluteExpiration = DateTimeOffset.UtcNow.AddSeconds(30);
            cache.Set(key, curqty, policy);

            // The alert columns exist only in the query used when alerts are enabled, so
            // StockAlert is reached only in that case.
            if (!GVar.ConfigDB.OptUdiStockAlert)
            {
                return;
            }

            StockAlert(_db, tbl, _scode, curqty);
        }

        /// <summary>
        /// tbl must carry the name, code1, code2, stock_mng_yn and udi columns, as the alert query
        /// in UpdateQty_Base provides.
        /// </summary>
        public static void StockAlert(Database _db, DataTable tbl, int _scode, double cur_qty, int _rcode = -1)
        {
            StockAlert_Base(_db, tbl, _scode, cur_qty);
        }

        private static void StockAlert_Base(Database _db, DataTable tbl, int _scode, double cur_qty)
        {
            // With no joined product row, there is nothing to show.
            if (tbl.Rows.Count == 0)
            {
                return;
            }

            // 현재 상품에 대한 정보가 있으므로 stock alert 창을 띄운다.
            DataRow r = tbl.Rows[0];
            string name = r["name"].ToString();//상품명
            string M_CODE = r["code1"].ToString();//관리코드1
            string E_CODE = r["code2"].ToString();//관리코드2
            // The cast expects a boolean stock_mng_yn; products without stock management never
            // produce an alert.
            bool isStockMngYn = (bool)r["stock_mng_yn"];
            string udi = r["udi"].ToString();

            //  재고관리 : 현재고량 <= 0 (재고 없음)

            int type = 0; // 1.memo 2.caution 3.alert
            if (isStockMngYn)//재고관리 하는 상품일때
            {
                string msg = string.Empty;
                // Only zero or negative stock produces a message, with type 3; a positive quantity
                // leaves msg empty and no window opens.
                if (cur_qty <= 0)
                {
                    type = 3;
                    msg = string.Format("[{0}]상품의 재고가 없습니다.\n\n관리코드: {2}\n현재고량: {3}\n해당창고: {4}\nUDI: {5}\n※ 설정 확인은\n[환경설정]-[의료기기공급내역보고] -[UDI설정]에 있습니다.",
                        name, M_CODE, E_CODE, cur_qty,
                        StoreHousesTable.GetName(_scode.ToString(), _db),
                        udi);
                }
                
                if (msg != string.Empty)
                {
                    // Dispatcher.Invoke runs the modal window on the UI thread and blocks the
                    // calling thread until the user closes it.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            new StockAlertWindow() { alertMsg = msg, alert = (StockAlertWindow.AlertType)type }.ShowDialog();
                        }));
                }
            }
        }

        #endregion
    }
}
