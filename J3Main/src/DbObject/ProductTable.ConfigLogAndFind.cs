/*
 * Writes product change logs into product_log and cost logs into allalor_pcost_log, and holds
 * other static helpers of the product table: stock base rows, set contents, a combo box source and
 * the find window bridge. Both product_log writers read a DataTable of name, before_data and
 * after_data rows, skip each row whose two values match as text, and add one VALUES tuple per
 * changed row to a single multi-row INSERT that runs once at the end. WriteUpdatedLog_TotalOffice
 * passes each value through ConverNumValue, which adds thousands separators to listed numeric
 * columns by way of SetComma and SetCommaInText. Cost saves go through SaveAllalorFobPrice or
 * SaveAllalorPCostLogMain, and both end in SaveAllalorPCostLogSub. DataFind keeps static price
 * state that all its instances share, and it picks a find window by the type name of its parameter
 * object.
 */
using J3Main.Properties;
using MjLib.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Diagnostics;
using System.Globalization;
using J3Main.BaseClasses;

namespace J3Main.DbObject
{
    partial class ProductTable : TableBase
    {
        #region CoHmLog2016
        /// <summary>
        /// 로그 숫자데이타에 쉼표 설정해 주기
        /// </summary>
        /// <param name="_table"></param>
        /// <param name="_columns"></param>
        /// <param name="_data"></param>
        /// <returns></returns>
        private static string ConverNumValue(string _table, string _columns, string _data)
        {
            // The result starts as the raw value and changes only when the table and column pair
            // is in the lists below. For example, ("product_set", "child_qty", "1200") becomes
            // "1,200", and any pair not listed comes back unchanged.
            string str = string.Empty;
            str = _data;

            // A null or empty table, column or value returns the value as it came in, so an empty
            // before_data stays empty instead of reaching double.Parse.
            if (string.IsNullOrEmpty(_table) || string.IsNullOrEmpty(_columns) || string.IsNullOrEmpty(_data))
            {
                return str;
            }

            // Table and column names are matched exactly and with case. MAST_TABLE_NAME and
            // DET_TABLE_NAME are used as case labels, so they must be constants.
            bool bIs = false;
            switch (_table)
            {
                case (MAST_TABLE_NAME):

                    switch (_columns)
                    {
                        case "box_qty":
                        case "boru_qty":
                        case "bowlpackqty":
                        case "prod_wt":
                        case "zalletra_prod_volume":
                        case "zalletra_freeze_price":
                        case "zalletra_pack_price":
                        case "zalletra_qty_base":
                        case "zalletra_qty_price":
                            bIs = true;
                            break;
                    }
                    break;

                case (DET_TABLE_NAME):
                    switch (_columns)
                    {
                        case "buyprice":
                        case "saleprice":
                        case "baseprice":
                        case "min_optimum_qty":
                        case "max_optimum_qty":
                            bIs = true;
                            break;
                    }
                    break;


                case ("product_loadplace"):
                    switch (_columns)
                    {
                        case "min_optimum_qty":
                        case "max_optimum_qty":
                            bIs = true;
                            break;
                    }
                    break;

                case ("product_set"):
                    switch (_columns)
                    {
                        case "child_qty":
                            bIs = true;
                            break;
                    }
                    break;

                case ("multi_price"):
                    switch (_columns)
                    {
                        case "price":
                        case "price_type":
                            bIs = true;
                            break;
                    }
                    break;

                default:
                    bIs = false;
                    break;
            }



            // Listed columns must hold numeric text. SetComma calls double.Parse, so other text
            // throws, and the catch in WriteUpdatedLog_TotalOffice reports it.
            if (bIs)
            {
                if (_table == "multi_price")
                {
                    // For multi_price values, the part up to and including the first ']' is kept
                    // as it is and only the number after it gets commas. With no ']', IndexOf
                    // gives -1, so the number is looked for in the whole string.
                    _data = _data.Substring(_data.IndexOf(']') + 1);
                    //num_value1을 고칠때는 1.[3500]ㅤ4500-쉬프  이 상태에서 숫자만 바꿔준다.
                    //숫자가 모두같지 제각각이지만 숫자에 쉼표를 설정해준다
                    str = str.Substring(0, (str.IndexOf(']') + 1)) + SetCommaInText(_data);
                }
                else
                {
                    // Formats the whole value, for example "1234.5" to "1,234.5".
                    str = SetComma(_data);
                }
            }

            return str;
        }

        private static string SetComma(string argNum)
        {
            // Only the integer part goes through double.Parse and the "#,0" format, in the current
            // culture. The fraction digits are copied as they are, so "1234.50" becomes "1,234.50"
            // with no rounding and no trailing zeros dropped. An empty string makes double.Parse
            // throw.
            string result = string.Empty;

            if (argNum.Contains("."))
            {
                char[] splitChar = { '.' };
                string[] nums = argNum.Split(splitChar);

                // A leading minus sign is kept by the format, so "-1234.5" gives "-1,234.5".
                string FirstStr = string.Format("{0:#,0}", double.Parse(nums[0]));
                result = string.Format("{0}.{1}", FirstStr, nums[1]);
            }
            else
            {
                string FirstStr = string.Format("{0:#,0}", double.Parse(argNum));
                result = string.Format("{0}", FirstStr);
            }

            return result;
        }

        private static string SetCommaInText(string argText)
        {
            // Formats the first run of digits (with any '.') and keeps the text around it.
            int start = 0;
            while (start < argText.Length && (argText[start] < '0' || argText[start] > '9')) start++;
            // The run that ends here takes digits and '.', so a decimal such as "12.5" is handed
            // to SetComma as one number.
            int end = start;
            while (end < argText.Length && ((argText[end] >= '0' && argText[end] <= '9') || argText[end] == '.')) end++;
            // With no digit in the text, start and end both reach the length, and the text is
            // returned unchanged. For example, "  4500-x" gives start 2 and end 6, and the result
            // is "  4,500-x".
            if (start == end) return argText;
            return argText.Substring(0, start) + SetComma(argText.Substring(start, end - start)) + argText.Substring(end);
        }
        #endregion

        public static bool WriteUpdatedConfigLog(DataTable _dtTable, int _pcode)
        {
            try
            {
                // A config value of "1" turns logging off. It returns false, the same as a
                // failure.
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") return false;

                // A null or empty table returns false before any database work.
                if (_dtTable == null || _dtTable.Rows.Count == 0) return false;

                string strQuery = string.Empty;
                StringBuilder sb = new StringBuilder();
                Database db = GVar.Db;

                // The column list must match the order of the values appended for each tuple
                // below.
                strQuery = "INSERT INTO product_log (";
                strQuery += "part, pcode, ocode, pcode1, pname, table_name, columns, before_data, after_data, windowname, remarks,";
                strQuery += "pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator) VALUES ";

                string strColcomNm = string.Empty;
                string strBefData = string.Empty;
                string strAftData = string.Empty;
                string strCode1 = string.Empty;
                string strprodNm = string.Empty;

                string strFrameName = string.Empty; //window 명
                string strScrNm = string.Empty;

                // Walks the call stack from the innermost frame and skips each frame whose
                // declaring type name contains "Table" or "GVar". This method's own frame is in
                // ProductTable and is skipped. The first other type name is stored as windowname,
                // and if every frame matches, the last frame's name remains.
                StackTrace myStackTrace = new StackTrace();
                for (int i = 0; i < myStackTrace.FrameCount; i++)
                {
                    strFrameName = myStackTrace.GetFrame(i).GetMethod().DeclaringType.Name;

                    if (strFrameName.Contains("Table") || strFrameName.Contains("GVar"))
                    {
                        continue;
                    }
                    break;
                }

                // Each row must have name, before_data and after_data columns.
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    // 변경 값이 같지 않을 때만 로그 쌓기
                    if (!_dtTable.Rows[i]["before_data"].ToString().Equals(_dtTable.Rows[i]["after_data"].ToString()))
                    {
                        strColcomNm = _dtTable.Rows[i]["name"].ToString();
                        // Values are treated as checkbox states: exactly "True" maps to the
                        // checked label, and anything else, including "False" or empty, maps to
                        // the unchecked label.
                        if (_dtTable.Rows[i]["before_data"].ToString() == "True")
                            strBefData = "체크";
                        else
                            strBefData = "체크해제";

                        if (_dtTable.Rows[i]["after_data"].ToString() == "True")
                            strAftData = "체크";
                        else
                            strAftData = "체크해제";

                        // The product's code1 and name are read again for every changed row with
                        // the same _pcode. If no row is found, the strings keep their earlier
                        // values.
                        DataRow dr = GVar.Db.GetDataRow(string.Format("SELECT code1, name FROM product_m WHERE CODE = {0}", _pcode));
                        if (dr != null)
                        {
                            strCode1 = dr["code1"].ToString();
                            strprodNm = dr["name"].ToString();
                        }
                       
                        strScrNm = string.IsNullOrEmpty(strScrNm) ? string.Empty : strScrNm;

                        // sb is cleared only when a row is about to be added, so after the loop it
                        // still holds the last tuple, and it is empty only when no row changed.
                        sb.Clear();
                        strQuery += "(";
                        // Order: part 0, pcode, the login office as ocode, pcode1, pname, an empty
                        // table_name, the column name, the two labels, the window name, remarks,
                        // PC details, app version, a fixed app_code of 53, NOW() and the user
                        // code.
                        db.InsertAppendN(sb, 0);
                        db.InsertAppendN(sb, _pcode);
                        db.InsertAppendN(sb, GVar.LoginUser.OfficeCode);
                        db.InsertAppendA(sb, strCode1);
                        db.InsertAppendA(sb, strprodNm);
                        db.InsertAppendA(sb, string.Empty);
                        db.InsertAppendA(sb, strColcomNm);
                        db.InsertAppendA(sb, strBefData);
                        db.InsertAppendA(sb, strAftData);
                        db.InsertAppendA(sb, strFrameName);
                        db.InsertAppendA(sb, strScrNm);
                        db.InsertAppendA(sb, GVar.MyPC.MacAddress);
                        db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
                        db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
                        db.InsertAppendA(sb, GVar.AppVer);
                        db.InsertAppendN(sb, 53);
                        db.InsertAppendN(sb, "NOW()");
                        db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                        sb.Append("),");
                        strQuery += sb.ToString();
                    }
                }
                // The guard is true only if at least one tuple was appended. The trailing "," from
                // the last tuple is then cut off so the VALUES list ends cleanly.
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    // ','를 제거
                    strQuery = strQuery.Substring(0, strQuery.Length - 1);

                    // Zero affected rows counts as a failure.
                    if (db.ExecuteNonQuery(strQuery) <= 0)
                    {
                        return false;
                    }

                    sb.Clear();
                }

                // Clears the remarks member after a successful write.
                remarks = string.Empty;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box and gives false. Because the INSERT is
                // one statement, nothing from this call is written.
                MessageBox.Show(ex.Message);
                return false;
            }

        }
        public static List<string> columnList = new List<string>();
        public static List<string> exceptColumnList = new List<string>() { "data_created", "data_creator", "data_updated", "data_updater" };
        /// <summary>
        /// 로그에 표시할 컬럼 이름 목록
        /// </summary>
        /// <returns></returns>
        public static DataTable ReturnRenameComment()
        {
            // Builds a name-to-comment table that gives display names for logged columns.
            DataTable dtTable = new DataTable();
            DataColumn dc = null;

            dc = new DataColumn("name", typeof(string));
            dtTable.Columns.Add(dc);
            dc = new DataColumn("comment", typeof(string));
            dtTable.Columns.Add(dc);

            // The first three rows always come from resource strings.
            dtTable.Rows.Add(new object[] { "hidden", Resources.Str00395 });
            dtTable.Rows.Add(new object[] { "pos_main_yn", Resources.Str03034 });
            dtTable.Rows.Add(new object[] { "eord_hidden", Resources.Str00766 });

           

            // These seven rows are added only when the AddonZalletra563Yn setting is on. Several
            // of them name columns that ConverNumValue formats for the master table.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                dtTable.Rows.Add(new object[] { "zalletra_del_type", "경동택배전용" });
                dtTable.Rows.Add(new object[] { "zalletra_prod_volume", "부피" });
                dtTable.Rows.Add(new object[] { "zalletra_freeze_type", "냉동제품전용" });
                dtTable.Rows.Add(new object[] { "zalletra_freeze_price", "[냉동]배송비" });
                dtTable.Rows.Add(new object[] { "zalletra_pack_price", "[내품]할인액" });
                dtTable.Rows.Add(new object[] { "zalletra_qty_base", "[갯수]할인기준" });
                dtTable.Rows.Add(new object[] { "zalletra_qty_price", "[갯수]할인액" });
            }

             return dtTable;
        }

        public static void InsertStockBase(Database _db, string _sKey, int _iType)
        {
            long lKey;
            // For types 0, 1 and 2 the key must parse as a long, otherwise nothing runs, because
            // the key is pasted into the SQL text. Other types skip this check and add no filter,
            // so every product and storehouse pair is covered.
            if ((_iType == 0 || _iType == 1 || _iType == 2) && !long.TryParse(_sKey, out lKey))
            {
                return;
            }

            string strQuery = string.Empty;
            strQuery = "INSERT INTO stock_current(pcode, ocode, scode, qty)";
            strQuery += " SELECT";
            strQuery += " a.pcode, a.ocode, a.scode, IFNULL(b.qty, 0) AS qty";
            strQuery += " FROM";
            // Pairs every office_x_storehouse row with every product_m row, then narrows the set
            // by one filter: type 0 by product code, 1 by office code, 2 by storehouse code.
            strQuery += " (SELECT b.code AS pcode, a.ocode, a.scode";
            strQuery += " FROM office_x_storehouse AS a, product_m AS b";
            strQuery += " WHERE";
            strQuery += " 1 = 1";
            if (_iType == 0)
            {
                strQuery += " AND b.code = " + _sKey;
            }
            else if (_iType == 1)
            {
                strQuery += " AND a.ocode = " + _sKey;
            }
            else if (_iType == 2)
            {
                strQuery += " AND a.scode = " + _sKey;
            }
            strQuery += " ORDER BY b.code, a.ocode, a.scode) AS a";
            // The left join together with b.qty IS NULL keeps only combinations that have no
            // stock_current row, or only a null qty. For example, product 10 with two storehouses,
            // one already stocked, inserts one row with qty 0 from IFNULL.
            strQuery += " LEFT JOIN stock_current AS b ON a.pcode = b.pcode AND a.ocode = b.ocode AND a.scode = b.scode";
            strQuery += " WHERE";
            strQuery += " b.qty IS NULL";        
            // Runs without reporting a result, so the caller cannot tell how many rows were added.
            _db.ExecuteNonQuerySilent(strQuery);
        }

        public static bool WriteUpdatedLog_TotalOffice(DataTable _dtTable, string _table, string _windowname, string _remarks)
        {

            try
            {
                // Same logging switch as WriteUpdatedConfigLog. A value of "1" gives false.
                if (GVar.ConfigDB.GetValue("상품정보수정/삭제시로그미기록", "0") == "1") return false;

                // Only null stops here. An empty table goes on, writes nothing and returns true.
                if (_dtTable == null) return false;

                string strQuery = string.Empty;
                StringBuilder sb = new StringBuilder();
                Database db = GVar.Db;

                // Stops with false when no column schema comes back for _table.
                if (db.GetDbSchema("COLUMNS", _table) == null) return false;

                // Unlike WriteUpdatedConfigLog, this list has child_pcode and pcode2, and
                // table_name comes from _table.
                strQuery = "INSERT INTO product_log (";
                strQuery += "part, pcode, ocode, child_pcode, pcode1, pcode2, pname, table_name, columns, before_data, after_data, windowname, remarks,";
                strQuery += "pc_mac, pc_ip, pc_name, app_ver, app_code, data_created, data_creator) VALUES ";

                string strColcomNm = string.Empty;
                string strBefData = string.Empty;
                string strAftData = string.Empty;
                string strCode1 = string.Empty;
                string strprodNm = string.Empty;
                string strCode2 = string.Empty;

                int nChildpcode = 0;

                // Each row must have name, before_data, after_data, ocode and the DET_TABLE_PK
                // column.
                foreach (DataRow dr in _dtTable.Rows)
                {
                    // Missing ccode, scode or child_pcode columns are added to the caller's table.
                    // The 0 is set only on the row being processed when the column is added, and
                    // later rows hold DBNull, which gives empty text and so a child_pcode of 0.
                    if (!_dtTable.Columns.Contains("ccode"))
                    {
                        _dtTable.Columns.Add("ccode");
                        dr["ccode"] = 0;
                    }
                    if (!_dtTable.Columns.Contains("scode"))
                    {
                        _dtTable.Columns.Add("scode");
                        dr["scode"] = 0;
                    }
                    if (!_dtTable.Columns.Contains("child_pcode"))
                    {
                        _dtTable.Columns.Add("child_pcode");
                        dr["child_pcode"] = 0;
                    }
                    int nCcode;
                    // A non-empty ccode or scode that is not an integer makes int.Parse throw,
                    // which ends the whole call in the catch below.
                    if (!string.IsNullOrEmpty(dr["ccode"].ToString()))
                    {
                        nCcode = int.Parse(dr["ccode"].ToString());
                    }
                    int nScode;
                    if (!string.IsNullOrEmpty(dr["scode"].ToString()))
                    {
                        nScode = int.Parse(dr["scode"].ToString());
                    }
                    // Empty child_pcode becomes 0. Other non-integer text throws.
                    nChildpcode = string.IsNullOrEmpty(dr["child_pcode"].ToString()) ? 0 : int.Parse(dr["child_pcode"].ToString());


                    string strFrameName = string.Empty; //window 명

                    // The stack walk is repeated for each row with the same skip rule as in
                    // WriteUpdatedConfigLog.
                    StackTrace myStackTrace = new StackTrace();
                    for (int i = 0; i < myStackTrace.FrameCount; i++)
                    {
                        strFrameName = myStackTrace.GetFrame(i).GetMethod().DeclaringType.Name;

                        if (strFrameName.Contains("Table") || strFrameName.Contains("GVar"))
                        {
                            continue;
                        }
                        break;
                    }

                    // 변경 값이 같지 않을 때만 로그 쌓기
                    if (!dr["before_data"].ToString().Equals(dr["after_data"].ToString()))
                    {
                        // Values are kept as text here, not mapped to checkbox labels.
                        strColcomNm = dr["name"].ToString();
                        strBefData = dr["before_data"].ToString();
                        strAftData = dr["after_data"].ToString();
                        
                        if (!string.IsNullOrEmpty(dr["ccode"].ToString()))
                        {
                            nCcode = int.Parse(dr["ccode"].ToString());
                        }
                        if (!string.IsNullOrEmpty(dr["scode"].ToString()))
                        {
                            nScode = int.Parse(dr["scode"].ToString());
                        }

                        nChildpcode = string.IsNullOrEmpty(dr["child_pcode"].ToString()) ? 0 : int.Parse(dr["child_pcode"].ToString());

                        #region CoHmLog2016
                        // The change test above compares the raw text. Formatting is applied only
                        // to what gets stored. For example, DET_TABLE_NAME with "saleprice" and
                        // "15000" stores "15,000".
                        strBefData = ConverNumValue(_table, strColcomNm, strBefData);
                        strAftData = ConverNumValue(_table, strColcomNm, strAftData);
                        #endregion

                        // Looks up the product by this row's DET_TABLE_PK value. If no product_m
                        // row is found, the three strings keep their earlier values.
                        DataRow dr_code = GVar.Db.GetDataRow(string.Format("SELECT code1, name, code2 FROM product_m WHERE CODE = {0}", dr[DET_TABLE_PK].ToString()));
                        if (dr_code != null)
                        {
                            strCode1 = dr_code["code1"].ToString();
                            strprodNm = dr_code["name"].ToString();
                            strCode2 = dr_code["code2"].ToString();
                        }

                        _remarks = string.IsNullOrEmpty(_remarks) ? string.Empty : _remarks;

                        sb.Clear();
                        strQuery += "(";
                        // Order: part 0, pcode from DET_TABLE_PK, ocode from the row, child_pcode,
                        // pcode1, pcode2, pname, _table, the column name, before and after values,
                        // the window name, _remarks, PC details, app version, app_code 53, NOW()
                        // and the user code.
                        db.InsertAppendN(sb, 0);
                        db.InsertAppendN(sb, dr[DET_TABLE_PK]);
                        db.InsertAppendN(sb, dr["ocode"]);
                        db.InsertAppendN(sb, nChildpcode);
                        db.InsertAppendA(sb, strCode1);
                        db.InsertAppendA(sb, strCode2);
                        db.InsertAppendA(sb, strprodNm);
                        db.InsertAppendA(sb, _table);
                        db.InsertAppendA(sb, strColcomNm);
                        db.InsertAppendA(sb, strBefData);
                        db.InsertAppendA(sb, strAftData);
                        db.InsertAppendA(sb, strFrameName);
                        db.InsertAppendA(sb, _remarks);
                        db.InsertAppendA(sb, GVar.MyPC.MacAddress);
                        db.InsertAppendA(sb, GVar.MyPC.ExternalIPAddress);
                        db.InsertAppendA(sb, GVar.MyPC.MyComputerName);
                        db.InsertAppendA(sb, GVar.AppVer);
                        db.InsertAppendN(sb, 53);
                        db.InsertAppendN(sb, "NOW()");
                        db.InsertAppendN(sb, GVar.LoginUser.UserCode);
                        sb.Append("),");
                        strQuery += sb.ToString();
                    }
                }
                // As before, sb holds the last tuple only if at least one row changed. The
                // trailing comma is then removed.
                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    // ','를 제거
                    strQuery = strQuery.Substring(0, strQuery.Length - 1);

                    if (db.ExecuteNonQuery(strQuery) <= 0)
                    {
                        return false;
                    }

                    sb.Clear();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including the int.Parse and double.Parse failures above, is shown
                // in a message box and gives false, with nothing written.
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        public bool UpdateProductDet_Godo5ExcludProd(DataRow _dtRow, int g5_excludprod = 0)
        {
            string strQuery = string.Empty;
            StringBuilder sb = new StringBuilder();

            strQuery = "UPDATE product_d SET ";

            // Sets g5_excludprod to the argument, takes data_updater from _dtRow and stamps
            // data_updated with NOW().
            m_db.UpdateAppendN(sb, "g5_excludprod", g5_excludprod);
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            m_db.UpdateAppendN(sb, "data_updated", "NOW()");

            // The row is found by DET_TABLE_PK equal to _dtRow["code"] and by ocode, so _dtRow
            // must have both columns.
            sb.AppendFormat(" WHERE {0}={1} and {2}={3}", DET_TABLE_PK, _dtRow["code"], "ocode", _dtRow["ocode"]);
            strQuery += sb.ToString();

            // No matching product_d row means zero affected rows and false.
            if (m_db.ExecuteNonQuery(strQuery) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 원가 설정/수정 값 저장
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_Amount"></param>
        /// <param name="_Pcode"></param>
        /// <param name="_Ocode"></param>
        /// <param name="_iAllalorType">0:원가, 그 외:FOB</param>
        /// <returns></returns>
        public static bool SaveAllalorFobPrice(Database _db, double _Amount, int _Pcode, int _Ocode, int _iAllalorType)
        {
            // Type 0 writes the amount to user_define2 and any other type writes it to
            // user_define3. The amount is stored as quoted text from double.ToString in the
            // current culture.
            string strQuery = string.Empty;

            strQuery = "UPDATE product_m SET ";

            if (_iAllalorType == 0)
            {
                strQuery += " user_define2 = '" + _Amount.ToString() + "'";
            } else
            {
                strQuery += " user_define3 = '" + _Amount.ToString() + "'";
            }

            // The update is keyed only by product code. _Ocode is used only in the log row.
            strQuery += " where code = " + _Pcode.ToString();

            // The log is written only when the update changed at least one row.
            if (_db.ExecuteNonQuery(strQuery) <= 0)
            {
                return false;
            }

            if (_iAllalorType == 0)
            {
                // Part 1 marks a save from this method. Cost type 1 goes with user_define2 and 2
                // with user_define3, the same numbering SaveAllalorPCostLogMain uses.
                SaveAllalorPCostLogSub(1, 1, _Pcode, _Ocode, _Amount);
            } else
            {
                SaveAllalorPCostLogSub(1, 2, _Pcode, _Ocode, _Amount);
            }

            return true;
        }

        /// <summary>
        /// 원가 설정/수정 값 로그 기록
        /// </summary>
        /// <param name="_dtRow"></param>
        /// <param name="_iType">0: 상품등록화면에서의 원가 수정, 1: 상품 선택창의 원가 수정</param>
        public static void SaveAllalorPCostLogMain(DataRow _dtRow, int _iType)
        {
            // Type 1 logs buyprice as cost type 0. Type 0 logs user_define2 as cost type 1 and
            // user_define3 as cost type 2. Any other type logs nothing. All of these use part 0.
            string strValue = string.Empty;

            // A null row writes no log.
            if (_dtRow == null)
            {
                return;
            }


            if (_iType == 1)
            {
                //상품선택창
                if (_dtRow.Table.Columns.Contains("buyprice"))
                {
                    // Compares the row's Original version with the current value as text. The row
                    // must have an Original version, and a newly added row has none, so the
                    // indexer throws.
                    if (_dtRow["buyprice", DataRowVersion.Original].ToString() != _dtRow["buyprice"].ToString())
                    {
                        strValue = _dtRow["buyprice"].ToString();
                        // An empty or non-numeric new value logs nothing. The code and ocode
                        // columns must parse as int.
                        if (IsNumeric(strValue))
                        {
                            SaveAllalorPCostLogSub(0, 0, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), double.Parse(strValue));
                        }
                    }
                }
            }
            else if (_iType == 0)
            {
                //상품등록
                //원가
                if (_dtRow.Table.Columns.Contains("user_define2"))
                {
                    if (_dtRow["user_define2", DataRowVersion.Original].ToString() != _dtRow["user_define2"].ToString())
                    {
                        strValue = _dtRow["user_define2"].ToString();

                        if (IsNumeric(strValue))
                        {
                            SaveAllalorPCostLogSub(0, 1, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), double.Parse(strValue));
                        }
                    }
                }

                //FOB
                if (_dtRow.Table.Columns.Contains("user_define3"))
                {
                    if (_dtRow["user_define3", DataRowVersion.Original].ToString() != _dtRow["user_define3"].ToString())
                    {
                        strValue = _dtRow["user_define3"].ToString();

                        if (IsNumeric(strValue))
                        {
                            SaveAllalorPCostLogSub(0, 2, int.Parse(_dtRow["code"].ToString()), int.Parse(_dtRow["ocode"].ToString()), double.Parse(strValue));
                        }
                    }
                }
            }
        }

        public static void SaveAllalorPCostLogSub(int _iPart, int _iCost_type, int _iPcode, int _iOcode, double _dPrice)
        {
            // Writes a single log row and does not read any table.
            string strQuery = string.Empty;
            StringBuilder sb = new StringBuilder();


            strQuery = "INSERT INTO allalor_pcost_log (";
            strQuery += "part, cost_type, pcode, ocode, price, data_created, data_creator) VALUES";
            strQuery += "(";

            // Order matches the column list: part, cost_type, pcode, ocode, price, NOW(), user.
            GVar.Db.InsertAppendN(sb, _iPart);
            GVar.Db.InsertAppendN(sb, _iCost_type);
            GVar.Db.InsertAppendN(sb, _iPcode);
            GVar.Db.InsertAppendN(sb, _iOcode);
            GVar.Db.InsertAppendN(sb, _dPrice);
            GVar.Db.InsertAppendN(sb, "NOW()");
            GVar.Db.InsertAppendN(sb, GVar.LoginUser.UserCode);
            sb.Append(")");
            strQuery += sb.ToString();

            // The result is not checked, so a failed insert gives the caller no signal.
            GVar.Db.ExecuteNonQuerySilent(strQuery);
        }

        private static bool IsNumeric(object _expression)
        {
            // Empty text returns false before parsing.
            if (_expression.ToString() == "")
                return false;

            double test;
            // Parses with NumberStyles.Any and invariant culture, so group separators are
            // accepted: "1,234.5" passes and "12a" does not.
            return double.TryParse(Convert.ToString(_expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out test);
        }

        #region ProductTable 선택창 안 ComboBox에 신청분류 추가

        /// <summary>
        /// 상품선택창 - 신청분류 ComboBox 데이터
        /// </summary>
        /// <returns></returns>
        public static Modules.FillComboBoxUtil.FillComboBoxData GetFillComboBoxDataAccept()
        {
            // Builds a combo source from acceptance_trials_category ordered by code. The shown
            // text puts the code in brackets, so code 3 and name "A" give "[3] A", and the plain
            // name is kept as real_name.
            Modules.FillComboBoxUtil.FillComboBoxData FillDataAccept = new Modules.FillComboBoxUtil.FillComboBoxData();

            string strSql = "SELECT a.code, a.name AS real_name, CONCAT('[', a.code, '] ', a.name) AS name";
            strSql += " FROM acceptance_trials_category AS a ";
            strSql += " ORDER BY a.code ";

            FillDataAccept.FullSql = strSql;      // Grid 조회시 사용
            FillDataAccept.ValueField = "code";          // ComboBox 의 SelectedValue 로 사용됨
            FillDataAccept.DisplayField = "name";

            return FillDataAccept;
        }
        #endregion

        /// <summary>
        /// 상품보드에서 세트구성내역 조회
        /// </summary>
        /// <param name="_pcode"></param>
        /// <returns></returns>
        public static DataTable GetSearchChildResult2(string _pcode)
        {
            // Returns null for empty input or text that does not parse as a long, so only a number
            // reaches the SQL text.
            if (string.IsNullOrEmpty(_pcode))
            {
                return null;
            }

            long lPcode;
            if (!long.TryParse(_pcode, out lPcode))
            {
                return null;
            }

            string strQuery = string.Empty;

            // Returns each product_m row that is a child in product_set of the parent with code
            // _pcode, together with its child_qty. A product that is not a set gives no rows.
            strQuery = " SELECT m.*, s.child_qty";
            strQuery += " FROM (( product_m as m ";
            strQuery += " INNER JOIN product_set AS s ON m.code = s.child_pcode )";
            strQuery += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code )";
            strQuery += string.Format(" WHERE m2.code = {0} ", _pcode);

            return GVar.Db.GetDataTable(strQuery, true, false);

        }


        /// <summary>
        /// 선택창 data 가져오기 참조용 
        /// </summary>
        internal class DataFind : IFindBox
        {

            /// <summary>
            /// 이전에 선택(결정)한 가격을 저장
            /// - 실제 상품이 선택/적용 후에는 -1, "" 값이 설정되어 있다.
            /// </summary>
            private static double _ApplyPrice = -1;
            /// <summary>
            /// Static, so every DataFind instance and every find window reads and writes the same
            /// value.
            /// </summary>
            public static double ApplyPrice
            {
                get { return DataFind._ApplyPrice; }
                set { DataFind._ApplyPrice = value; }
            }

            /// <summary>
            /// 이전에 선택(결정)한 가격의 type(price_type) 를 저장
            /// - 실제 상품이 선택/적용 후에는 -1, "" 값이 설정되어 있다.
            /// </summary>
            private static string _ApplyPriceType = string.Empty;
            /// <summary>
            /// Static, shared the same way as ApplyPrice.
            /// </summary>
            public static string ApplyPriceType
            {
                get { return DataFind._ApplyPriceType; }
                set { DataFind._ApplyPriceType = value; }
            }



            /// <summary>
            /// 선택창 Window 를 생성해서 리턴
            /// </summary>
            /// <param name="_parms"></param>
            /// <returns></returns>
            public Window GetFindWindow(object _parms)
            {
                // Compares against the text that object's default ToString gives, the full type
                // name with '+' between a window and its nested Params class. Any other parameter
                // type, including ProductInformalFindWindow+Params, falls through to
                // ProductInformalFindWindow.
                if (_parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    return new ProductFindWindow(_parms);
                }
                else if (_parms.ToString() == "J3Main.ProductFindWindow_Quick+Params")
                {
                    return new ProductFindWindow_Quick(_parms);
                }
                else if (_parms.ToString() == "J3Main.ProductInformalFindWindow_Quick+Params")
                {
                    return new ProductInformalFindWindow_Quick(_parms);
                }
                else if (_parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    return new ProductDalvazoFindWindow(_parms);
                }

                return new ProductInformalFindWindow(_parms);
            }

            /// <summary>
            /// 매개변수로 사용될 Params Class 생성해서 리턴 (각 FindClass 에서 Overriding 해서 사용한다.)
            /// </summary>
            /// <returns></returns>
            public FindWindowParamsBase GetFindParams()
            {
                // The Dalvazo setting is checked first and wins over the informal setting.
                // bool.Parse accepts only "True" or "False", in any case, and throws on other
                // stored text.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    return new ProductDalvazoFindWindow.Params("");
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))     // 약식검색창 : 예 , 표준검색창 : 아니오
                {
                    return new ProductInformalFindWindow.Params("");
                }
                else
                {
                    return new ProductFindWindow.Params("");
                }
            }


            /// <summary>
            /// 선택창(FindWindow)을 통해서 선택된 data 가 DataRow 로 리턴되면 _code, _name 에는 어떤 값이 속하는지를 알려 줘야 한다.
            /// </summary>
            /// <param name="_code"></param>
            /// <param name="_name"></param>
            /// <param name="_dtRow"></param>
            public void SetFindedData(out string _code, out string _name, DataRow _dtRow)
            {
                // The selected row must have code and name columns.
                _code = _dtRow["code"].ToString();
                _name = _dtRow["name"].ToString();
            }

            /// <summary>
            /// 이름 직접 변경금지에 이용
            /// </summary>
            /// <param name="_code"></param>
            /// <param name="_db"></param>
            /// <returns></returns>
            public string GetNameByCode(string _code, Database _db)
            {
                // Passes the call on to ProductTable.GetName with the same code and database.
                return ProductTable.GetName(_code, _db);
            }
        }

        #region 상품카드 신규도입

        public static int isOptimum = 0;

        private static Dictionary<int, SByte> ProductsSetYnVals = new Dictionary<int, SByte>();
        #endregion
    }


}
