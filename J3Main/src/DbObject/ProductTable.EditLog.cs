/*
 * Adds audit logging for product data to ProductTable, along with price-type label helpers and a
 * growth-rate update. WriteUpdatedLog compares a row's original and current values column by
 * column, or takes a row that already holds before/after text. It renders each side through
 * GetProductBeforeAfterData and ConverNumValue, then writes one multi-row INSERT into product_log.
 * WriteDeletedLog does the same for rows being removed. Those rows come from GetDeleteQueryResult,
 * and GetUpdateQueryResult snapshots rows before a direct update. The logging and snapshot methods
 * check the config key "상품정보수정/삭제시로그미기록" first; the value "1" turns them off.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using MjLib.DB;
using MjWpfForms;
using System.Windows.Media;
using System.Windows;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Docking;
using MjLib;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Printing;

namespace J3Main.DbObject {
    partial class ProductTable : TableBase {
        /// <summary>
        /// (D) 성장률 업데이트
        /// </summary>
        /// <param name="_sPcode">상품코드</param>
        /// <param name="_dGrowth_rate">성장율</param>
        /// <returns></returns>        
        public bool UpdateRow_GrowthRate(string _sPcode, double _dGrowth_rate) {
            // Sql holds the statement prefix and qry holds the SET part; the WHERE clause is added
            // to the same builder, so the final statement is Sql followed by qry. The
            // UpdateAppendN calls run before the input check, so an empty code list returns false
            // with nothing executed.
            string Sql = string.Empty;
            StringBuilder qry = new StringBuilder();
            //mast
            Sql = "UPDATE product_m SET ";
            m_db.UpdateAppendN(qry, "growth_rate", _dGrowth_rate);
            m_db.UpdateAppendN(qry, "data_updater", GVar.LoginUser.UserCode);
            // _sPcode is a comma list of codes. For example "12, 34" is trimmed and parsed into
            // "12,34", giving WHERE code in (12,34). If any part is not a whole number, the method
            // returns false and no SQL runs.
            if (string.IsNullOrEmpty(_sPcode)) { return false; }
            List<string> pcodes = new List<string>();
            foreach (string part in _sPcode.Split(',')) {
                long pcode;
                if (!long.TryParse(part.Trim(), out pcode)) { return false; }
                pcodes.Add(pcode.ToString());
            }
            qry.AppendFormat(" WHERE {0} in ({1})", "code", string.Join(",", pcodes));
            Sql = Sql + qry.ToString();
            // Zero affected rows also count as failure.
            if (m_db.ExecuteNonQuery(Sql) <= 0) { return false; }
            return true;
        }
        /// <summary>
        /// Writes the label for price kind type into the row's "pricetype" column, so the row must
        /// have that column. biztype is 0 only for BizMode.SALE; BOTH, the default, and every other
        /// mode use 1. Type 3 is the only case that reads the database. Any type outside 0–6 gives
        /// an empty label.
        /// </summary>
        public static void inputPriceType(DataRow dt, int type, string add = "", int multino = 0, BizMode bizMode = BizMode.BOTH) {
            string sql = string.Empty;
            int biztype = -1;
            if (bizMode == BizMode.SALE) biztype = 0;
            else biztype = 1;

            switch (type) {
                case 0: dt["pricetype"] = "수동단가"; break;
                case 1: dt["pricetype"] = "기본단가"; break;
                case 2: dt["pricetype"] = "특별단가"; break;
                case 3:
                    // Looks up the display name of multi-price slot multino for this business
                    // side. If there is no name, the label falls back to the slot number.
                    sql = $"SELECT pricename FROM multi_price_name WHERE biztype = {biztype} AND seq = {multino}";
                    string multiprice = GVar.Db.ExecuteScalar(sql, true);
                    if (string.IsNullOrEmpty(multiprice))
                        dt["pricetype"] = multino + "번 다중단가";
                    else
                        dt["pricetype"] = "다중단가(" + multiprice + ")";
                    break;
                case 4: dt["pricetype"] = "행사단가"; break;
                case 5: dt["pricetype"] = "할인단가"; break;
                case 6: dt["pricetype"] = "자동단가"; break;
                default : dt["pricetype"] = "";break;
            }
            // A non-empty add is appended in parentheses. For example, type 1 with add "x" becomes
            // "기본단가(x)"; the default type with add "x" becomes "(x)".
            if(add != "") dt["pricetype"] = dt["pricetype"]?.ToString() + "(" + add + ")";            
        }

        /// <summary>
        /// Uses the same type-to-label mapping as the DataRow overload, but returns the label
        /// instead of writing it. If either overload changes, the other must change with it or the
        /// two will disagree.
        /// </summary>
        public static string inputPriceType(int type, string add = "", int multino = 0, BizMode bizMode = BizMode.BOTH) {
            string priceName = string.Empty;
            string sql = string.Empty;
            int biztype = -1;
            if (bizMode == BizMode.SALE) biztype = 0;
            else biztype = 1;

            switch (type) {
                case 0: priceName = "수동단가"; break;
                case 1: priceName = "기본단가"; break;
                case 2: priceName = "특별단가"; break;
                case 3:
                    sql = $"SELECT pricename FROM multi_price_name WHERE biztype = {biztype} AND seq = {multino}";
                    string multiprice = GVar.Db.ExecuteScalar(sql, true);
                    if (string.IsNullOrEmpty(multiprice))
                        priceName = multino + "번 다중단가";
                    else
                        priceName = "다중단가(" + multiprice + ")";
                    break;
                case 4: priceName = "행사단가"; break;
                case 5: priceName = "할인단가"; break;
                case 6: priceName = "자동단가"; break;
                default: priceName = ""; break;
            }
            if (add != "") priceName = priceName + "(" + add + ")";

            return priceName;
        }
        /// <summary>
        /// 정보변경 로그기록 DataRowState.MODIFIED 값만 검색하여 저장해줌...주의요
        /// </summary>
        /// <param name="_dtRow">업데이트 될 Row</param>
        /// <param name="_table">업데이트 될 테이블</param>
        /// <param name="_windowname">수행된 폼명</param>
        /// <param name="_remarks">기타사항</param>
        /// <param name="_isQueryUpt">직접 쿼리문으로 update 한 경우</param>
        /// <returns></returns>
        public static bool WriteUpdatedLog(DataRow _dtRow, string _table, string _windowname, string _remarks, bool _isQueryUpt = false) {
            try {
                // The Allalor cost log runs before the logging-off check and before the null
                // check. It therefore runs even when product logging is turned off. Argument 0 is
                // used for the master table, 1 for the detail table, and other tables skip it.
                if (GVar.ConfigDB.AddonAllalor) {
                    if (_table == MAST_TABLE_NAME) {
                        SaveAllalorPCostLogMain(_dtRow, 0);
                    } else if (_table == DET_TABLE_NAME) {
                        SaveAllalorPCostLogMain(_dtRow, 1);
                    }
                }

                // A false return here means nothing was written, not necessarily that something
                // failed.
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { return false; }

                if (_dtRow == null) { return false; }
                // In row mode, only Modified rows are logged, because only they carry an Original
                // version to compare. Query mode reads the row's current values only.
                if (!_isQueryUpt && _dtRow.RowState != DataRowState.Modified) { return false; }
                string Sql = string.Empty;
                StringBuilder qry = new StringBuilder();
                MjLib.DB.Database m_dbLocal = GVar.Db;
                // The table's column schema limits logging to columns that exist in the database.
                // It also supplies each column's COLUMN_COMMENT, which GetProductBeforeAfterData
                // parses for option labels.
                DataTable dtDbSchema = m_dbLocal.GetDbSchema("COLUMNS", _table);
                if (dtDbSchema == null) { return false; }


                // One INSERT collects a VALUES tuple for each logged change. Each tuple ends with
                // a comma, which is trimmed once before execution. The 20 names here must stay in
                // the same order as the 20 InsertAppend calls below.
                Sql = "INSERT INTO product_log (";
                Sql += "part, pcode, ocode, child_pcode, pcode1, pname, table_name, columns, before_data, after_data, windowname, remarks,";
                Sql += " pcode2, ";
                Sql += "pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator) VALUES ";
                string _column = string.Empty;
                string _before_data = string.Empty;
                string _after_data = string.Empty;
                int child_pcode = 0;
                string p_code1 = string.Empty;
                string p_nm = string.Empty;
                string p_code2 = string.Empty;

                if (!_dtRow.Table.Columns.Contains("child_pcode")) {
                    child_pcode = 0;
                } else {
                    // An empty child_pcode becomes 0. A non-numeric value makes int.Parse throw,
                    // and the catch then returns false.
                    child_pcode = string.IsNullOrEmpty(_dtRow["child_pcode"].ToString()) ? 0 : int.Parse(_dtRow["child_pcode"].ToString());
                }

                string methodName = string.Empty;
                // Walks the call stack outward from this method. It keeps the first declaring type
                // whose name contains neither "Table" nor "GVar", so helper layers are skipped and
                // the calling screen's class is recorded as windowname. If every frame matches,
                // the outermost frame's type name remains.
                StackTrace stackTrace = new StackTrace();
                
                for (int i = 0; i < stackTrace.FrameCount; i++)
                {
                    methodName = stackTrace.GetFrame(i).GetMethod().DeclaringType.Name;
                    if (!methodName.Contains("Table") && !methodName.Contains("GVar"))
                    {
                        break;
                    }
                }

                if (!_isQueryUpt) {
                    // Each column is a candidate. It is logged only if it passes every filter
                    // below, and each logged column adds one tuple.
                    for (int i = 0; i < _dtRow.Table.Columns.Count; i++) {
                        _column = _dtRow.Table.Columns[i].ColumnName;             
                        bool exceptColumnYn = false;
                        // Matching is by substring. A column whose name contains any entry of
                        // exceptColumnList is skipped.
                        foreach (var cname in exceptColumnList) {
                            if (_column.Contains(cname)) { exceptColumnYn = true; }
                        }
                        if (!exceptColumnYn) {
                            // The values are compared with Equals on the boxed objects, so a
                            // change between DBNull and a value counts as a change.
                            if (_dtRow[i, DataRowVersion.Original] != null && !_dtRow[i, DataRowVersion.Current].Equals(_dtRow[i, DataRowVersion.Original])) {
                                // Skips the case where the original is empty and the current text
                                // is "0". For example, a column going from NULL to 0 is not
                                // logged.
                                if (!string.IsNullOrEmpty(_dtRow[i, DataRowVersion.Original].ToString()) || _dtRow[i, DataRowVersion.Current].ToString() != "0") {
                                    // Skips changes where both sides render as empty text.
                                    if (!string.IsNullOrEmpty(_dtRow[i, DataRowVersion.Original].ToString()) || !string.IsNullOrEmpty(_dtRow[i, DataRowVersion.Current].ToString())) {
                                        DataRow[] schemaRows = dtDbSchema.Select(string.Format("COLUMN_NAME = '{0}'", _column));
                                        if (schemaRows != null && schemaRows.Length > 0) {
                                            // The detail table's ocode column is never logged as a
                                            // change. It is still written into every tuple's ocode
                                            // field.
                                            if (_table != DET_TABLE_NAME || _column != "ocode") {
                                                GetProductBeforeAfterData(_dtRow, _table, _column, schemaRows[0]["COLUMN_COMMENT"].ToString(), out _before_data, out _after_data);

                                                // Empty before and after text means the column was
                                                // not readable or is excluded by
                                                // GetProductBeforeAfterData, so no tuple is written.
                                                if (string.IsNullOrEmpty(_before_data) && string.IsNullOrEmpty(_after_data)) {
                                                    continue;
                                                }

                                                _before_data = ConverNumValue(_table, _column, _before_data);
                                                _after_data = ConverNumValue(_table, _column, _after_data);
                                                // The row must have a DET_TABLE_PK column even when
                                                // _table is the master table. If the product is not
                                                // found, p_code1, p_nm and p_code2 keep their values
                                                // from an earlier column, or stay empty.
                                                DataRow drProduct = GVar.Db.GetDataRow($"SELECT code1, name, code2 FROM product_m WHERE CODE = {_dtRow[DET_TABLE_PK].ToString()}");

                                                if (drProduct != null)
                                                {
                                                    p_code1 = drProduct["code1"].ToString();
                                                    p_nm = drProduct["name"].ToString();
                                                    p_code2 = drProduct["code2"].ToString();
                                                }
                                        
                                                _remarks = string.IsNullOrEmpty(_remarks) ? string.Empty : _remarks;

                                                // qry is cleared for each tuple, so after the loop
                                                // it holds only the last tuple. The non-empty check
                                                // at the end relies on this. part 0 marks an update;
                                                // deletions use 1.
                                                qry.Clear();
                                                Sql += "(";
                                                m_dbLocal.InsertAppendN(qry, 0);
                                                m_dbLocal.InsertAppendN(qry, _dtRow[DET_TABLE_PK]);
                                                m_dbLocal.InsertAppendN(qry, _dtRow["ocode"]);
                                                m_dbLocal.InsertAppendN(qry, child_pcode);
                                                m_dbLocal.InsertAppendA(qry, p_code1);
                                                m_dbLocal.InsertAppendA(qry, p_nm);
                                                m_dbLocal.InsertAppendA(qry, _table);
                                                m_dbLocal.InsertAppendA(qry, _column);
                                                m_dbLocal.InsertAppendA(qry, _before_data);
                                                m_dbLocal.InsertAppendA(qry, _after_data);
                                                m_dbLocal.InsertAppendA(qry, methodName);
                                                m_dbLocal.InsertAppendA(qry, _remarks);
                                                m_dbLocal.InsertAppendA(qry, p_code2);
                                                m_dbLocal.InsertAppendA(qry, GVar.MyPC.MacAddress);
                                                m_dbLocal.InsertAppendA(qry, GVar.MyPC.ExternalIPAddress);
                                                m_dbLocal.InsertAppendA(qry, GVar.MyPC.MyComputerName);
                                                m_dbLocal.InsertAppendA(qry, GVar.AppVer);
                                                m_dbLocal.InsertAppendN(qry, (int)ProgramCode.MAIN_CS);
                                                // NOW() goes through InsertAppendN, like the numeric
                                                // values, rather than InsertAppendA.
                                                m_dbLocal.InsertAppendN(qry, "NOW()");
                                                m_dbLocal.InsertAppendN(qry, GVar.LoginUser.UserCode);
                                                qry.Append("),");
                                                Sql += qry.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // Query mode: the row carries name, before_data and after_data columns. It
                    // produces at most one tuple.
                    if (_dtRow["before_data"] != _dtRow["after_data"]) {
                        _column = _dtRow["name"].ToString();
                        _before_data = _dtRow["before_data"].ToString();
                        _after_data = _dtRow["after_data"].ToString();

                        // For the hidden column, only the text "True" maps to the checked label.
                        // Any other value, including empty, maps to the unchecked label.
                        if (_column != null && _column == "hidden") {
                            if (_dtRow["before_data"].ToString() == "True") {
                                _before_data = "체크";
                            } else {
                                _before_data = "체크해제";
                            }

                            if (_dtRow["after_data"].ToString() == "True") {
                                _after_data = "체크";
                            } else {
                                _after_data = "체크해제";
                            }
                        }

                        // From here the tuple is built the same way as in row mode, with the same
                        // 20 fields and the same order.
                        _before_data = ConverNumValue(_table, _column, _before_data);
                        _after_data = ConverNumValue(_table, _column, _after_data);
                        DataRow drProduct = GVar.Db.GetDataRow($"SELECT code1, name, code2 FROM product_m WHERE CODE = {_dtRow[DET_TABLE_PK].ToString()}");

                        if (drProduct != null)
                        {
                            p_code1 = drProduct["code1"].ToString();
                            p_nm = drProduct["name"].ToString();
                            p_code2 = drProduct["code2"].ToString();
                        }

                        _remarks = string.IsNullOrEmpty(_remarks) ? string.Empty : _remarks;

                        qry.Clear();
                        Sql += "(";
                        m_dbLocal.InsertAppendN(qry, 0);
                        m_dbLocal.InsertAppendN(qry, _dtRow[DET_TABLE_PK]);
                        m_dbLocal.InsertAppendN(qry, _dtRow["ocode"]);
                        m_dbLocal.InsertAppendN(qry, child_pcode);
                        m_dbLocal.InsertAppendA(qry, p_code1);
                        m_dbLocal.InsertAppendA(qry, p_nm);
                        m_dbLocal.InsertAppendA(qry, _table);
                        m_dbLocal.InsertAppendA(qry, _column);
                        m_dbLocal.InsertAppendA(qry, _before_data);
                        m_dbLocal.InsertAppendA(qry, _after_data);
                        m_dbLocal.InsertAppendA(qry, methodName);
                        m_dbLocal.InsertAppendA(qry, _remarks);
                        m_dbLocal.InsertAppendA(qry, p_code2);
                        m_dbLocal.InsertAppendA(qry, GVar.MyPC.MacAddress);
                        m_dbLocal.InsertAppendA(qry, GVar.MyPC.ExternalIPAddress);
                        m_dbLocal.InsertAppendA(qry, GVar.MyPC.MyComputerName);
                        m_dbLocal.InsertAppendA(qry, GVar.AppVer);
                        m_dbLocal.InsertAppendN(qry, (int)ProgramCode.MAIN_CS);
                        m_dbLocal.InsertAppendN(qry, "NOW()");
                        m_dbLocal.InsertAppendN(qry, GVar.LoginUser.UserCode);
                        qry.Append("),");
                        Sql += qry.ToString();
                    }
                }

                // A non-empty qry means at least one tuple was appended. If nothing qualified, the
                // method returns true without running any SQL.
                if (!string.IsNullOrEmpty(qry.ToString())) {
                    // Drops the trailing comma after the last tuple.
                    Sql = Sql.Substring(0, Sql.Length - 1);
                    if (m_dbLocal.ExecuteNonQuery(Sql) <= 0) { return false; }

                    qry.Clear();
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// 정보변경 로그기록 
        /// </summary>
        /// <param name="dataTable">업데이트 될 테이블</param>
        /// <param name="_table">업데이트되는테이블(product_d, product_set)</param>
        /// <returns></returns>
        public bool WriteDeletedLog(DataTable dataTable, string _table) {
            // Instance method that uses m_db. It writes one product_log row per deleted row, with
            // part 1. product_buy is the exception: it collapses every row into a single tuple.
            try {
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { return false; }

                if (dataTable == null) { return false; }
                // An empty table returns false, the same as when logging is turned off.
                if (dataTable.Rows.Count == 0) { return false; }
                string Sql = string.Empty;
                StringBuilder qry = new StringBuilder();
                DataTable dtDbSchema = m_db.GetDbSchema("COLUMNS", _table);
                if (dtDbSchema == null) { return false; }

                string pkName = string.Empty;
                // The key column is chosen in the order DET_TABLE_PK, then "code", then
                // "parent_pcode". If none exists, pkName stays empty, the row lookup in the loop
                // throws, and the catch returns false.
                if (dataTable.Columns.Contains(DET_TABLE_PK)) pkName = DET_TABLE_PK;
                else if (dataTable.Columns.Contains("code")) pkName = "code";
                else if (dataTable.Columns.Contains("parent_pcode")) pkName = "parent_pcode";

                // The column list has 19 names, one fewer than WriteUpdatedLog because there is no
                // child_pcode. It must match the 19 appends in the loop.
                Sql = "INSERT INTO product_log (";
                Sql += "part, pcode, ocode, pcode1, pname, table_name, columns, before_data, after_data, windowname, remarks,";
                Sql += " pcode2, ";
                Sql += "pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator) VALUES ";

                string methodName = string.Empty;
                StackTrace stackTrace = new StackTrace();

                // Uses the same stack walk as WriteUpdatedLog to find the calling class for
                // windowname.
                for (int i = 0; i < stackTrace.FrameCount; i++)
                {
                    methodName = stackTrace.GetFrame(i).GetMethod().DeclaringType.Name;
                    if (!methodName.Contains("Table") && !methodName.Contains("GVar"))
                    {
                        break;
                    }
                }


                DataRow dr;
                // isRemarksAdd decides whether row i produces a tuple. It starts true, and only
                // product_buy sets it false, for every row except the last.
                bool isRemarksAdd = true;
                string beforeData = string.Empty;
                string afterData = string.Empty;
                string changeData = string.Empty;
                for (int i = 0; i < dataTable.Rows.Count; i++) {
                    switch (_table) {
                        case "product_buy":
                            // product_buy accumulates every supplier into one before-text. Each
                            // row adds "[code1]comp_alias,", prefixed by "(주)" when main_yn is
                            // true. For example, two rows with the first as main give
                            // "(주)[C01]A,[C02]B," on the last row, which is then trimmed to
                            // "(주)[C01]A,[C02]B".
                            changeData = Properties.Resources.Str08368;
                            dr = GVar.Db.GetDataRow($"SELECT code1, comp_alias FROM customers WHERE CODE = {dataTable.Rows[i]["ccode"].ToString()}");
                            if (Convert.ToBoolean(dataTable.Rows[i]["main_yn"].ToString())) {
                                beforeData += "(주)";
                            }
                            beforeData += "[" + dr["code1"].ToString() + "]" + dr["comp_alias"].ToString() + ",";

                            if (i == dataTable.Rows.Count - 1) {
                                isRemarksAdd = true;
                                // Text of two characters or fewer is kept as is; anything longer
                                // loses its last character, the trailing comma.
                                beforeData = (beforeData.Length <= 2) ? beforeData : beforeData.Substring(0, beforeData.Length - 1);
                            } else {
                                isRemarksAdd = false;
                            }
                            break;
                        case "product_loadplace":
                            changeData = Properties.Resources.Str00551;
                            dr = GVar.Db.GetDataRow($"SELECT code, name FROM storehouses WHERE CODE = {dataTable.Rows[i]["scode"].ToString()}");
                            // remarks is not a local here. Table cases that do not assign it keep
                            // whatever value it already holds.
                            remarks = "[" + dr["code"].ToString() + "]" + dr["name"].ToString();
                            // isOptimum selects the before-text. 0 gives place, minimum and
                            // maximum; 1 gives place only; 2 gives minimum and maximum and
                            // relabels the change. Any other value leaves beforeData as the
                            // previous row set it.
                            switch (isOptimum) {
                                case 0:
                                    beforeData = Properties.Resources.Str00551 + ":" + dataTable.Rows[i]["loadplace"].ToString() + ",";
                                    beforeData = beforeData + "최소:" + dataTable.Rows[i]["min_optimum_qty"].ToString() + ",";
                                    beforeData = beforeData + "최대:" + dataTable.Rows[i]["max_optimum_qty"].ToString();
                                    break;
                                case 1:
                                    beforeData = dataTable.Rows[i]["loadplace"].ToString();
                                    break;
                                case 2:
                                    changeData = "적정수량";
                                    beforeData = "최소:" + dataTable.Rows[i]["min_optimum_qty"].ToString() + ",";
                                    beforeData = beforeData + "최대:" + dataTable.Rows[i]["max_optimum_qty"].ToString();
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "product_set":
                            changeData = "세트상품";
                            // product_set records the component's code and name in remarks.
                            // beforeData is not assigned here, so it stays empty or keeps an
                            // earlier value.
                            remarks = "[" + dataTable.Rows[i]["code1"].ToString() + "]" + dataTable.Rows[i]["name"].ToString();
                            break;
                        case "multi_price":
                            changeData = "다중단가";
                            string priceType = string.Empty;
                            // price_type 0, 1 and 2 get a bracketed prefix before the formatted
                            // price; any other value gets no prefix. biztype "1" is labelled as
                            // sales and anything else as purchase.
                            switch (dataTable.Rows[i]["price_type"].ToString()) {
                                case "0":
                                    priceType = "[단가=]";
                                    break;
                                case "1":
                                    priceType = "[단가+]";
                                    break;
                                case "2":
                                    priceType = "[단가%]";
                                    break;
                                default:
                                    priceType = string.Empty;
                                    break;
                            }

                            beforeData = priceType + SetComma(dataTable.Rows[i]["price"].ToString());
                            remarks = ((dataTable.Rows[i]["biztype"].ToString() == "1" ? "매출" : "매입") + " 다중단가" + dataTable.Rows[i]["seq"].ToString());
                            break;
                        default:
                            break;
                    }
                    // afterData is never assigned in this method, so deletion logs always have an
                    // empty after-value.
                    if (isRemarksAdd) {
                        remarks = string.IsNullOrEmpty(remarks) ? string.Empty : remarks;
                        qry.Clear();
                        Sql += "(";
                        m_db.InsertAppendN(qry, 1);
                        // Identity fields come from row i. For product_buy this is the last row,
                        // because only that row emits a tuple.
                        m_db.InsertAppendN(qry, dataTable.Rows[i][pkName].ToString());
                        m_db.InsertAppendN(qry, dataTable.Rows[i]["ocode"].ToString());
                        m_db.InsertAppendA(qry, dataTable.Rows[i]["code1"].ToString());
                        m_db.InsertAppendA(qry, dataTable.Rows[i]["name"].ToString());
                        m_db.InsertAppendA(qry, _table);
                        m_db.InsertAppendA(qry, changeData);
                        m_db.InsertAppendA(qry, beforeData);
                        m_db.InsertAppendA(qry, afterData);
                        m_db.InsertAppendA(qry, methodName);
                        m_db.InsertAppendA(qry, remarks);
                        m_db.InsertAppendA(qry, dataTable.Rows[i]["code2"].ToString());
                        m_db.InsertAppendA(qry, GVar.MyPC.MacAddress);
                        m_db.InsertAppendA(qry, GVar.MyPC.ExternalIPAddress);
                        m_db.InsertAppendA(qry, GVar.MyPC.MyComputerName);
                        m_db.InsertAppendA(qry, GVar.AppVer);
                        m_db.InsertAppendN(qry, (int)ProgramCode.MAIN_CS);
                        m_db.InsertAppendN(qry, "NOW()");
                        m_db.InsertAppendN(qry, GVar.LoginUser.UserCode);
                        qry.Append("),");
                        Sql += qry.ToString();
                    }
                }

                // As in WriteUpdatedLog, qry holds the last tuple. The trailing comma is trimmed
                // and the statement runs once.
                if (!string.IsNullOrEmpty(qry.ToString())) {
                    Sql = Sql.Substring(0, Sql.Length - 1);
                    if (m_db.ExecuteNonQuery(Sql) <= 0) { return false; }
                    qry.Clear();
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }


        /// <summary>
        /// 업데이트되는 값을 검색함. DataRow의 row.Field[] T 오브젝트로 처리x
        /// </summary>
        /// <param name="_dataRow">product_m, product_d, product_set, multi_price, product_buy, product_category, product_maker</param>
        /// <param name="_columns"></param>
        /// <param name="_beforedata">변경 전 값</param>
        /// <param name="_afterdata">변경 후 값</param>
        private static void GetProductBeforeAfterData(DataRow _dataRow, string _table, string _columns, string _comment, out string _before_data, out string _after_data) {
            // Turns one changed column into display text for its original and current values. The
            // master table's code columns become "[code]name" from their lookup tables. Columns
            // whose comment ends in a "(…)" or "{…}" option list become "[key]label", checkbox
            // columns become check/uncheck labels, and anything else is raw text. When both
            // outputs are empty, WriteUpdatedLog skips the column.
            try {
                string val_org = string.Empty;
                string val_cur = string.Empty;

                string tablename = string.Empty;
                string sql = string.Empty;
                string condition = string.Empty;

                // Logging is off, so both outputs are empty and the caller writes nothing for this
                // column.
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { _before_data = string.Empty; _after_data = string.Empty; return; }

                // Only these master-table columns are resolved through a lookup table. Any other
                // column leaves tablename empty and is rendered from the comment instead.
                if (_table == MAST_TABLE_NAME)
                {
                    switch (_columns) {
                        case "prod_cate_code": tablename = CAT_TABLE_NAME; break;
                        case "prod_cate_code2": tablename = "product_category2"; break;
                        case "prod_cate_code3": tablename = "product_category3"; break;
                        case "maker_code": tablename = "product_maker"; break;
                    }
                }

                // The detail table's cust_buy_code_d and hidden columns return empty on both
                // sides, so row-mode logging never records them. The query-mode path handles
                // hidden on its own.
                if(_table == DET_TABLE_NAME) {
                    if (_columns == "cust_buy_code_d")
                    {
                        _before_data = string.Empty; _after_data = string.Empty; return;
                    }

                    if (_columns == "hidden")
                    {
                        _before_data = string.Empty; _after_data = string.Empty; return;
                    }
                }

                // The original and current codes are looked up separately. An empty code skips its
                // lookup and leaves that side empty.
                if (!string.IsNullOrEmpty(tablename))
                {
                    sql = " SELECT CONCAT('[', a.code, ']', a.name)";
                    sql += string.Format(" FROM {0} AS a ", tablename);

                    if (!string.IsNullOrEmpty(_dataRow[_columns, DataRowVersion.Original].ToString())) {
                        condition = string.Empty;
                        condition = string.Format(" WHERE a.code = {0}", _dataRow[_columns, DataRowVersion.Original].ToString());
                        val_org = GVar.Db.ExecuteScalar(sql + condition, false);
                    }
                    if (!string.IsNullOrEmpty(_dataRow[_columns, DataRowVersion.Current].ToString())) {
                        condition = string.Empty;
                        condition = string.Format(" WHERE a.code = {0}", _dataRow[_columns, DataRowVersion.Current].ToString());
                        val_cur = GVar.Db.ExecuteScalar(sql + condition, false);
                    }
                }
                else
                {
                    int endindex = -1;
                    if (!string.IsNullOrEmpty(_comment)) {
                        if (_comment.Length > 0) {
                            // endindex is the position of whichever of the last "(" or "{" comes
                            // later. For example, in the comment "Mode {1:Off, 2:On}" it points at
                            // "{". If neither character is present, the result is -1.
                            endindex = _comment.LastIndexOf("(") > _comment.LastIndexOf("{") ? _comment.LastIndexOf("(") : _comment.LastIndexOf("{");
                        }
                    }

                    if (endindex < 0) {
                        if (_columns == "color_code")
                        {
                            // color_code must hold a boxed int, or the cast throws and the catch
                            // returns empty text for both sides. Its four bytes, least significant
                            // first on little-endian hardware, become A, R, G and B. For example,
                            // 0x11223344 gives A=0x44, R=0x33, G=0x22, B=0x11 and the text
                            // "#44332211".
                            byte[] color = BitConverter.GetBytes((int)_dataRow[_columns, DataRowVersion.Original]);
                            Color clr = Color.FromArgb(color[0], color[1], color[2], color[3]);
                            val_org = clr.ToString();
                            color = BitConverter.GetBytes((int)_dataRow[_columns, DataRowVersion.Current]);
                            clr = Color.FromArgb(color[0], color[1], color[2], color[3]);
                            val_cur = clr.ToString();
                        }
                        else
                        {
                            val_org = _dataRow[_columns, DataRowVersion.Original].ToString();
                            val_cur = _dataRow[_columns, DataRowVersion.Current].ToString();
                        }
                    } else {
                        // 특정 필드는 이하 코드를 통과하도록 구현함.
                        List<string> fieldNames = new List<string> { "zalletra_prod_volume", "zalletra_freeze_price", "zalletra_pack_price", "zalletra_qty_base", "zalletra_qty_price" };
                        // For these fields, when the addon is on, the raw values are taken first.
                        // The comment is not cut down, so the option parsing below runs on the
                        // whole comment, and a key match there still replaces the raw text.
                        if (GVar.ConfigDB.AddonZalletra563Yn && fieldNames.Contains(_columns))
                        {
                            val_org = _dataRow[_columns, DataRowVersion.Original].ToString();
                            val_cur = _dataRow[_columns, DataRowVersion.Current].ToString();
                        }
                        else
                        {
                            // Keeps only the text after the opening bracket and trims the closing
                            // bracket and spaces. "Mode {1:Off, 2:On}" becomes "1:Off, 2:On".
                            _comment = _comment.Substring(endindex + 1);
                            _comment = _comment.Trim(')', '}', ' ');
                        }

                        // {1:안함, 2:함(전체), 3:함(부분)}
                        string[] columnvalues = _comment.Split(new string[] { "," }, StringSplitOptions.None);
                        DataTable dtOptValues = new DataTable();
                        DataColumn dc = null;

                        dc = new DataColumn("key", typeof(string));
                        dtOptValues.Columns.Add(dc);
                        dc = new DataColumn("value", typeof(string));
                        dtOptValues.Columns.Add(dc);
                        if (columnvalues != null)
                        {
                            if (columnvalues.Length > 0)
                            {
                                for (int i = 0; i < columnvalues.Length; i++)
                                {
                                    // [주의] AddonAllalor - " : " 문구가 다수 존재할 수 있음
                                    if (columnvalues[i].Contains(":"))
                                    {
                                        var cols = columnvalues[i].Trim().Split(new string[] { ":" }, StringSplitOptions.None);
                                        dtOptValues.Rows.Add(new object[] { cols[0], cols[1] });
                                    }
                                }

                                DataRow[] foundRows;

                                string valueKey;
                                // 정수(int) + 비트(bit) 콤보박스 밸류를 구함
                                if (_dataRow[_columns].GetType().Name == "Boolean")
                                {
                                    valueKey = Convert.ToInt32(Convert.ToBoolean(_dataRow[_columns, DataRowVersion.Original].ToString())).ToString();
                                }
                                else
                                {
                                    valueKey = _dataRow[_columns, DataRowVersion.Original].ToString();
                                }
                                // Exactly one matching key gives "[1]Off". No match, or duplicate
                                // keys, falls back to the raw original text.
                                foundRows = dtOptValues.Select("key = '" + valueKey + "'");
                                if (foundRows.Length == 1)
                                {
                                    val_org = "[" + foundRows[0].ItemArray[0] + "]" + foundRows[0].ItemArray[1];
                                }
                                else
                                {
                                    val_org = _dataRow[_columns, DataRowVersion.Original].ToString();
                                }

                                // 정수(int) + 비트(bit) 콤보박스 밸류를 구함
                                if (_dataRow[_columns].GetType().Name == "Boolean")
                                {
                                    valueKey = Convert.ToInt32(Convert.ToBoolean(_dataRow[_columns, DataRowVersion.Current].ToString())).ToString();
                                }
                                else
                                {
                                    valueKey = _dataRow[_columns, DataRowVersion.Current].ToString();
                                }
                                // Same lookup for the current value, with the same fallback when
                                // there is not exactly one match.
                                foundRows = dtOptValues.Select("key = '" + valueKey + "'");
                                if (foundRows.Length == 1)
                                {
                                    val_cur = "[" + foundRows[0].ItemArray[0] + "]" + foundRows[0].ItemArray[1];
                                }
                                else
                                {
                                    val_cur = _dataRow[_columns, DataRowVersion.Current].ToString();
                                }
                            }
                        } 
                    }

                    // 체크 상태
                    if (_dataRow[_columns].GetType().Name == "Boolean" || _dataRow[_columns].GetType().Name == "SByte")
                    {
                        if (val_org == _dataRow[_columns, DataRowVersion.Original].ToString()) {
                            if (val_org == "True") {
                                val_org = "체크";
                            } else {
                                val_org = "체크해제";
                            }
                                
                        } else if (string.IsNullOrEmpty(val_org)) {
                            if (_dataRow[_columns].GetType().Name == "Boolean")
                            {
                                if (Convert.ToBoolean(_dataRow[_columns, DataRowVersion.Original].ToString()))
                                {
                                    val_org = "체크";
                                }
                                else
                                {
                                    val_org = "체크해제";
                                }
                            }
                            else
                            {
                                if (Convert.ToBoolean((int.Parse(_dataRow[_columns, DataRowVersion.Original].ToString()))))
                                {
                                    val_org = "체크";
                                }
                                else
                                {
                                    val_org = "체크해제";
                                }
                            }
                        }

                        // Applies the same checkbox mapping to the current value.
                        if (val_cur == _dataRow[_columns, DataRowVersion.Current].ToString()) {
                            if (val_cur == "True") {
                                val_cur = "체크";
                            } else {
                                val_cur = "체크해제";
                            }
                                
                        } else if (string.IsNullOrEmpty(val_cur)) {
                            if (_dataRow[_columns].GetType().Name == "Boolean")
                            {
                                if (Convert.ToBoolean(_dataRow[_columns, DataRowVersion.Current].ToString()))
                                {
                                    val_cur = "체크";
                                }
                                else
                                {
                                    val_cur = "체크해제";
                                }
                            }
                            else
                            {
                                if (Convert.ToBoolean((int.Parse(_dataRow[_columns, DataRowVersion.Current].ToString()))))
                                {
                                    val_cur = "체크";
                                }
                                else
                                {
                                    val_cur = "체크해제";
                                }
                            }
                        }
                    }
                }
                // Both outputs are assigned only here or in the early returns and the catch, so
                // every path leaves them set.
                _before_data = val_org;
                _after_data = val_cur;
            } catch (Exception) {
                // Any failure, such as a cast or parse error, yields empty text on both sides, and
                // the caller then skips the column.
                _before_data = string.Empty;
                _after_data = string.Empty;
            }
        }


        /// <summary>
        /// 상품정보 수정 시, 쿼리 직접 UPDATE시 로그기록
        /// </summary>
        /// <param name="_table">업데이트되는 테이블 명</param>
        /// <param name="_pcode">업데이트되는 pcode</param>
        public static DataTable GetUpdateQueryResult(string _table, int _pcode = 0, int _ocode = 0, int _scode = 0) {
            // Returns every column (a.*) of the rows a direct UPDATE will touch. It returns null
            // when logging is off, when the table name is empty, or on error, after showing the
            // message.
            try {
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { return null; }

                if (string.IsNullOrEmpty(_table)) return null;
                string sql = string.Empty;
                string condition = string.Empty;

                sql += " SELECT a.*";
                condition = string.Format(" FROM {0} AS a", _table);

                switch (_table) {
                    case MAST_TABLE_NAME:
                    case CAT_TABLE_NAME:
                        // The master table and the category table are keyed by code.
                        condition += string.Format(" WHERE a.code = {0}", _pcode);
                        break;
                    case "multi_price":
                        condition += string.Format(" WHERE a.pcode = {0}", _pcode);
                        // For multi_price, _scode is used as the seq value.
                        condition += string.Format(" AND a.seq = {0}", _scode);
                        break;
                    case "product_set":
                        condition += string.Format(" WHERE a.parent_pcode = {0}", _pcode);
                        break;
                    default:
                        // For other tables, a zero _pcode adds no WHERE clause, so the whole table
                        // is returned. ocode and scode filters apply only when they are non-zero.
                        if (_pcode != 0) {
                            condition += string.Format(" WHERE a.pcode = {0}", _pcode);
                            if (_ocode != 0) {
                                condition += string.Format(" AND a.ocode = {0}", _ocode);
                            }
                            if (_scode != 0) {
                                condition += string.Format(" AND a.scode = {0}", _scode);
                            }
                        }
                        break;
                }

                sql += condition;
                return GVar.Db.GetDataTable(sql, true, false);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 상품정보 수정 시, 쿼리 직접 UPDATE시 로그기록(AS-IS)
        /// 해당 테이블의 레코드에서 특정 컬럼값 가져다줌 SELECT xx FROM yy ...
        /// 로그기록용이아니라 상품등록, 상품수정폼에서 툴팁으로 값 보여줄때쓰는용도
        /// </summary>
        /// <param name="_table">업데이트되는 테이블 명</param>
        /// <param name="_pcode">업데이트되는 pcode</param>
        public static DataTable GetUpdateQueryResult(string _table, List<string> _columns, int _pcode, int _ocode = 0, int _scode = 0) {
            // Builds one SELECT for each requested column and joins them with UNION, giving rows
            // of (name, content) with the value cast to text. For example, ["price","hidden"] on
            // product_d with pcode 5 gives "SELECT 'price' AS name, CAST(price AS char) AS content
            // FROM product_d WHERE pcode = 5 UNION SELECT 'hidden' …". UNION removes identical
            // result rows.
            try {
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { return null; }

                if (string.IsNullOrEmpty(_table)) return null; 
                // A null _columns throws here, and the catch shows the message and returns null.
                if (_columns.Count == 0) return null;
                string sql = string.Empty;
                string condition = string.Empty;
                for (int i = 0; i < _columns.Count; i++) // 모든 컬럼 가져옴.. DESC: 나중에 컬럼 더 추가될수 있어서 다 가져옴
                {
                    sql += string.Format(" SELECT '{0}' AS name, CAST({0} AS char) AS content ", _columns[i].ToString());
                    sql += string.Format(" FROM {0}", _table);
                    switch (_table) {
                        case DET_TABLE_NAME:
                        case "product_buy":
                            sql += string.Format(" WHERE pcode = {0}", _pcode);
                            if (_ocode != 0) {
                                sql += string.Format(" AND ocode = {0}", _ocode);
                            }
                            break;
                        case "product_loadplace":
                            sql += string.Format(" WHERE pcode = {0}", _pcode);
                            // For product_loadplace, the ocode and scode filters are always added,
                            // even when they are zero.
                            sql += string.Format(" AND ocode = {0}", _ocode);
                            sql += string.Format(" AND scode = {0}", _scode);
                            break;
                        default:
                            sql += string.Format(" WHERE code = {0}", _pcode);
                            break;
                    }

                    // UNION goes between SELECTs only, never after the last one.
                    if (i != _columns.Count - 1) {
                        sql += " UNION ";
                    }
                }
                return GVar.Db.GetDataTable(sql, true, false);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 상품정보 삭제 전, 쿼리 직접 DELECT시 로그기록
        /// </summary>
        /// <param name="_table">업데이트되는 테이블 명</param>
        /// <param name="_pcode">업데이트되는 pcode</param>
        /// <param name="_ocode">업데이트되는 ocode</param>
        /// <param name="_scode">업데이트되는 scode</param>
        public static DataTable GetDeleteQueryResult(string _table, int _pcode = 0, int _ocode = 0, int _scode = 0) {
            // Returns the rows about to be deleted, shaped for WriteDeletedLog. Joined tables add
            // product code1 and name, and some tables get the login office's code as a literal
            // ocode column. It returns null when logging is off, when the table name is empty, or
            // after showing an error.
            try {
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") { return null; }

                if (string.IsNullOrEmpty(_table)) return null;
                string sql = string.Empty;
                string condition = string.Empty;
                sql += " SELECT a.*";
                condition = string.Format(" FROM {0} AS a", _table);

                switch (_table) {
                    case MAST_TABLE_NAME:
                        sql += ",'" + GVar.LoginUser.OfficeCode.ToString() + "' AS ocode ";
                        condition += string.Format(" WHERE a.code = {0}", _pcode);
                        break;
                    case "product_set":
                        // product_set rows are joined to their parent product, and the literal
                        // office code is added as ocode.
                        sql += ",b.code1, b.name, '" + GVar.LoginUser.OfficeCode.ToString() + "' AS ocode ";
                        condition += " INNER JOIN product_m AS b ON a.parent_pcode = b.code";
                        condition += string.Format(" WHERE a.parent_pcode = {0}", _pcode);
                        break;
                    case "product_buy":
                    case "product_loadplace":
                        sql += ",b.code1, b.name ";
                        if (_table == "product_loadplace") {
                            sql += ",'" + GVar.LoginUser.OfficeCode.ToString() + "' AS ocode ";
                        }
                        condition += " INNER JOIN product_m AS b ON a.pcode = b.code";
                        condition += string.Format(" WHERE a.pcode = {0}", _pcode);
                        break;
                    case "multi_price":
                        sql += ", b.code1, b.name ";
                        condition += " INNER JOIN product_m AS b ON a.pcode = b.code";
                        // For multi_price, _pcode is matched against nidx, not pcode.
                        condition += string.Format(" WHERE a.nidx = {0}", _pcode);
                        break;
                }
                // The optional ocode and scode filters are appended as AND clauses after the
                // table-specific WHERE.
                if (_ocode != 0) {
                    condition += string.Format(" AND a.ocode = {0}", _ocode);
                }
                if (_scode != 0) {
                    condition += string.Format(" AND a.scode = {0}", _scode);
                }
                sql += condition;
                return GVar.Db.GetDataTable(sql, true, false);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return null;
            }
        }
    }
}
