/*
 * Looks up parent or child products through the product_set link table and builds a change table
 * by comparing a before and an after DataTable of product data. GetSearchParentResult and
 * GetSearchChildResult each check that the product code is numeric and then run one join query
 * through GVar.Db. CompareBeforeAfter returns rows of field name, old text and new text, tagged
 * with product, office, customer, storehouse and child product codes. In update mode it pairs
 * name/content rows. Otherwise it diffs whole rows, and product_buy, product_loadplace,
 * product_set, multi_price and the CAT_TABLE_NAME table each get their own keys and display text.
 * Along the way it writes display text to the shared remarks field and reads the shared isOptimum
 * and exceptColumnList values, so its output depends on those values at call time.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using MjLib;
using J3Main.Properties;

namespace J3Main.DbObject
{
    internal partial class ProductTable : TableBase
    {
        /// <summary>
        /// Returns the product_m rows that list the given product as a child in product_set, that
        /// is, the sets that contain it. Returns null when the code is empty, or is not a whole
        /// number that fits in a long.
        /// </summary>
        public DataTable GetSearchParentResult(string _pcode)
        {
            long pcode;
            // The WHERE clause gets the parsed number, not the raw string. For example, "00123" is
            // written as 123 and "12a" returns null.
            if (string.IsNullOrEmpty(_pcode) || !long.TryParse(_pcode, out pcode))
            {
                return null;
            }

            string strQuery = string.Empty;
            strQuery = " SELECT m.* ";
            // m is the parent side of each product_set link and m2 the child side, so filtering on
            // m2.code yields every parent containing that child. There is one m row per matching
            // link.
            strQuery += " FROM (( product_m as m ";
            strQuery += " INNER JOIN product_set AS s ON m.code = s.parent_pcode )";
            strQuery += " INNER JOIN product_m AS m2 ON s.child_pcode = m2.code )";
            strQuery += string.Format(" WHERE m2.code = {0} ", pcode);

            return GVar.Db.GetDataTable(strQuery, true, false);
        }
        /// <summary>
        /// Mirrors GetSearchParentResult with the join sides swapped. Here m is the child in
        /// product_set and m2 the parent, so it returns the components of the given set product.
        /// Empty or non-numeric input gives the same null result.
        /// </summary>
        public DataTable GetSearchChildResult(string _pcode)
        {
            long pcode;
            if (string.IsNullOrEmpty(_pcode) || !long.TryParse(_pcode, out pcode))
            {
                return null;
            }

            string strQuery = string.Empty;
            strQuery = " SELECT m.* ";
            strQuery += " FROM (( product_m as m ";
            strQuery += " INNER JOIN product_set AS s ON m.code = s.child_pcode )";
            strQuery += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code )";
            strQuery += string.Format(" WHERE m2.code = {0} ", pcode);

            return GVar.Db.GetDataTable(strQuery, true, false);
        }

        /// <summary>
        /// Builds a change table with columns for product key, office, customer, storehouse, child
        /// product, field name, old text and new text. With _isUpdateType true it compares
        /// name/content pairs; otherwise it diffs whole rows and picks its handling from
        /// _tableName. Any exception makes it return null. The _pcode and _ocode values label the
        /// output rows, and the generic no-table-name path may overwrite them.
        /// </summary>
        public static DataTable CompareBeforeAfter(DataTable _beforeTable, DataTable _afterTable, int _pcode, int _ocode = 0, bool _isUpdateType = true, string _tableName = "", int _subcode = 0)
        {
            try
            {
                // Both tables null is the only case rejected before copying. If exactly one is
                // null, the Copy call below throws and the catch returns null.
                if (_beforeTable == null && _afterTable == null)
                {
                    return null;
                }

                // Working on copies lets the column removals and row deletes below run without
                // touching the caller's tables.
                DataTable beforeTable = _beforeTable.Copy();
                DataTable afterTable = _afterTable.Copy();

                // All eight columns are added without a type, so they hold strings; integer codes
                // assigned to them are stored as text.
                DataTable dt = new DataTable();
                dt.Columns.Add(DET_TABLE_PK);
                dt.Columns.Add("ocode");
                dt.Columns.Add("ccode");
                dt.Columns.Add("scode");
                dt.Columns.Add("child_pcode");
                dt.Columns.Add("name");
                dt.Columns.Add("before_data");
                dt.Columns.Add("after_data");

                // These codes are written into every output row. They start at 0, and the branches
                // below set them from _subcode or from the rows they read, so a row can carry a
                // value set during an earlier iteration.
                int CCODE = 0;
                int SCODE = 0;
                int CHILD_PCODE = 0;

                /// 수정일 경우
                if (_isUpdateType)
                {
                    if (beforeTable == null || afterTable == null)
                    {
                        return null;
                    }

                    // Left join of before to after on the name column. Each before row yields one
                    // record per after row with an equal name. A before name with no after row
                    // leaves table_c null, and reading its content then throws, which ends in the
                    // catch.
                    var records = from table_b in beforeTable.AsEnumerable()
                                  join table_a in afterTable.AsEnumerable()
                                  on table_b["name"] equals table_a["name"] into dAB
                                  from table_c in dAB.DefaultIfEmpty()
                                  select new
                                  {
                                      // Field<string> needs the name and content columns to hold
                                      // strings or nulls; any other column type makes the cast
                                      // throw.
                                      name = table_b.Field<string>("name"),
                                      before_data = table_b.Field<string>("content"),
                                      after_data = table_c.Field<string>("content"),
                                  };

                    // Grouping by the anonymous record uses its value equality, so identical
                    // name/before/after triples collapse into one item. For example, two before
                    // rows both named price with 100 paired to 120 give a single item.
                    var group_record = from data in records
                                       group data by data into g
                                       select new
                                       {
                                           name = g.Key.name,
                                           before_data = g.Key.before_data,
                                           after_data = g.Key.after_data,
                                           data = g.ToList()
                                       };
                    if (group_record == null)
                    {
                        return null;
                    }

                    // When a table name is given, product_loadplace and product_set take _subcode
                    // as the storehouse or child product code, and set remarks to "[code]name" for
                    // it. Other names leave both codes at 0.
                    if (_tableName != null)
                    {
                        DataRow objDR; 
                        switch (_tableName)
                        {
                            case "product_loadplace":
                                SCODE = _subcode;
                                objDR = GVar.Db.GetDataRow(string.Format("SELECT code, name FROM storehouses WHERE CODE = {0}", SCODE));
                                remarks = "[" + objDR["code"].ToString() + "]" + objDR["name"].ToString();
                                break;
                            case "product_set":
                                CHILD_PCODE = _subcode;
                                // Child products are shown by their code1 column, not their
                                // numeric code.
                                objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, name FROM product_m WHERE CODE = {0}", CHILD_PCODE));
                                remarks = "[" + objDR["code1"].ToString() + "]" + objDR["name"].ToString();
                                break;
                        }
                    }

                    // Each change is reported once per office: for every office code when _ocode
                    // is 0, or only for _ocode otherwise. GROUP BY code keeps each code once.
                    string strQuery = "SELECT code FROM offices ";
                    if (_ocode != 0)
                    {
                        strQuery += string.Format(" WHERE code = {0}", _ocode);
                    }
                    strQuery += " GROUP BY code ";
                    
                    DataTable dtOffice = GVar.Db.GetDataTable(strQuery, true, false);
                    // No office rows, including a nonzero _ocode that matches no office, means no
                    // result at all.
                    if (dtOffice == null || dtOffice.Rows.Count == 0)
                    {
                        return null;
                    }
                    // Output size is offices times changed items. For example, 3 offices and 2
                    // changed names give 6 rows that differ only in ocode.
                    for (int idxOfice = 0; idxOfice < dtOffice.Rows.Count; idxOfice++)
                    {
                        foreach (var item in group_record)
                        {
                            string before_data = string.Empty;
                            string after_data = string.Empty;

                            // Unchanged values are skipped. The comparison is exact ordinal string
                            // equality, so a difference in case or whitespace counts as a change.
                            if (item.before_data == item.after_data)
                            {
                                continue;
                            }

                            // For the MAST_TABLE_NAME table, the category field is shown as
                            // "[code]category name" on both sides. Both contents must parse as
                            // long, so empty or non-numeric content throws and ends in the catch.
                            if (_tableName == MAST_TABLE_NAME && item.name == "prod_cate_code")
                            {
                                DataRow target = GVar.Db.GetDataRow(string.Format("SELECT name FROM product_category WHERE CODE = {0}", long.Parse(item.before_data)));
                                before_data = "[" + item.before_data + "]" + target["name"].ToString();

                                target = GVar.Db.GetDataRow(string.Format("SELECT name FROM product_category WHERE CODE = {0}", long.Parse(item.after_data)));
                                after_data = "[" + item.after_data + "]" + target["name"].ToString();
                            }
                            else
                            {
                                before_data = item.before_data;
                                after_data = item.after_data;
                            }

                            // ccode is always 0 in this mode, while scode and child_pcode carry
                            // the _subcode values set above.
                            DataRow dr = dt.NewRow();
                            dr[DET_TABLE_PK] = _pcode;
                            // ocode comes from the office query, not from the input tables.
                            dr["ocode"] = dtOffice.Rows[idxOfice]["code"].ToString();
                            dr["ccode"] = CCODE;
                            dr["scode"] = SCODE;
                            dr["child_pcode"] = CHILD_PCODE;
                            dr["name"] = item.name;
                            dr["before_data"] = before_data;
                            dr["after_data"] = after_data;
                            dt.Rows.Add(dr);
                        }
                    }
                }
                /// 수정일 경우 끝
                else
                {
                    if (beforeTable == null && afterTable == null)
                    {
                        return null;
                    }

                    /// 공통 제거
                    foreach (string colName in exceptColumnList)
                    {
                        // Columns in exceptColumnList are removed from both copies so they take no
                        // part in the comparisons below. This runs before afterData and delData
                        // are cloned from beforeTable, so those clones lack the columns too.
                        if (beforeTable.Columns.Contains(colName))
                        {
                            beforeTable.Columns.Remove(colName);
                        }

                        if (afterTable.Columns.Contains(colName))
                        {
                            afterTable.Columns.Remove(colName);
                        }
                    }

                    /// 추가/수정 될 데이터
                    DataTable afterData = beforeTable.Clone();
                    /// 삭제 될 데이터
                    DataTable delData = beforeTable.Clone();

                    /// 최저적정재고, 최대적정재고 false 처리 - default = false
                    if (isOptimum > 0)
                    {
                        // isOptimum 1 drops the minimum and maximum optimum quantity columns, and
                        // any other positive value drops loadplace, so those fields are never
                        // compared. These removals come after the two clones above, so the clones
                        // keep the dropped columns.
                        if (isOptimum == 1)
                        {
                            if (beforeTable.Columns.Contains("min_optimum_qty"))
                            {
                                beforeTable.Columns.Remove("min_optimum_qty");
                            }

                            if (beforeTable.Columns.Contains("max_optimum_qty"))
                            {
                                beforeTable.Columns.Remove("max_optimum_qty");
                            }

                            if (afterTable.Columns.Contains("min_optimum_qty"))
                            {
                                afterTable.Columns.Remove("min_optimum_qty");
                            }

                            if (afterTable.Columns.Contains("max_optimum_qty"))
                            {
                                afterTable.Columns.Remove("max_optimum_qty");
                            }
                        }
                        else 
                        {
                            if (beforeTable.Columns.Contains("loadplace"))
                            {
                                beforeTable.Columns.Remove("loadplace");
                            }

                            if (afterTable.Columns.Contains("loadplace"))
                            {
                                afterTable.Columns.Remove("loadplace");
                            }
                        }
                    }
                    /// 추가 / 수정 데이터 추출
                    var records = afterTable.AsEnumerable().Except(beforeTable.AsEnumerable(), DataRowComparer.Default);
                    // Except with DataRowComparer.Default compares rows by all column values, so
                    // records holds the after rows with no identical before row, meaning new and
                    // changed rows. For example, before {1,'A'} with after {1,'B'},{2,'C'} yields
                    // both after rows.
                    if(records != null && records.Count() > 0)
                    {
                        // When nothing changed, afterData stays the empty clone, and the table
                        // branches below test for that to skip work.
                        afterData = records.CopyToDataTable();
                    }

                    /// 삭제 데이터 추출
                    if(!string.IsNullOrEmpty(_tableName))
                    {
                        // Union with the default comparer keeps every row object, then Distinct by
                        // value drops rows equal in all columns, so delData starts with all
                        // distinct before and after rows. The branches below delete rows whose key
                        // they matched in afterData. CopyToDataTable throws when both tables are
                        // empty, ending in the catch.
                        delData = beforeTable.AsEnumerable().Union(afterTable.AsEnumerable()).Distinct(DataRowComparer.Default).CopyToDataTable();
                    }

                    /// 타겟 데이터 PCODE
                    string targetDataCode = string.Empty;
                    // Picks the key column for the generic branch: DET_TABLE_PK if present, else
                    // code, else empty. When empty, every changed after row is compared with every
                    // before row.
                    if (beforeTable.Columns.Contains(DET_TABLE_PK))
                    {
                        targetDataCode = DET_TABLE_PK;
                    }
                    else if (beforeTable.Columns.Contains("code"))
                    {
                        targetDataCode = "code";
                    }

                    // These strings and dual_name persist across all iterations. product_buy and
                    // product_loadplace append to them and the other branches overwrite them. When
                    // _dualColumEnable is set, their final values become one summary row at the
                    // end.
                    bool _dualColumEnable = false;
                    string before_dual_data = string.Empty;
                    string after_dual_data = string.Empty;
                    string dual_name = string.Empty;

                    // Walks every column of every before row, so per-row work such as customer
                    // lookups and delData deletes repeats once per column.
                    foreach (DataColumn column in beforeTable.Columns)
                    {
                        foreach (DataRow dr in beforeTable.Rows)
                        {
                            /// 1. 기준 테이블에 컬럼이 특정 테이블에 있는지 확인
                            if (delData.Columns.Contains(column.ColumnName.ToString()))
                            {
                                // Only columns still present in delData are compared. With a table
                                // name the code dispatches on it; without one it uses the generic
                                // per-field comparison.
                                if (!string.IsNullOrEmpty(_tableName))
                                {
                                    switch (_tableName)
                                    {
                                            ///   구매
                                        case "product_buy":
                                            // Switches on summary mode, so this table's changes
                                            // end up in the single row built after the loops.
                                            _dualColumEnable = true;
                                            // Only the main_yn column is examined. Inside this
                                            // switch, a continue moves on to the next before row.
                                            if (column.ColumnName.ToString() == "main_yn")
                                            {
                                                if (afterData == null || afterData.Rows.Count == 0)
                                                {
                                                    continue;
                                                }

                                                // Finds the changed or new after rows for the same
                                                // customer code; the ccode value is placed unquoted
                                                // into the filter expression.
                                                DataRow[] rows = afterData.Select("ccode = " + dr["ccode"].ToString());
                                                if (rows == null || rows.Length == 0)
                                                {
                                                    continue;
                                                }

                                                for (int idx = 0; idx < rows.Length; idx++)
                                                {
                                                    // For each differing main flag, the old and new
                                                    // customer texts are appended as
                                                    // "[code1]comp_alias,", with the "(주)" prefix when
                                                    // that side's flag is True. For example, True to
                                                    // False gives before "(주)[A1]X," and after "[A1]X,".
                                                    // remarks ends as that customer only when the new
                                                    // flag is True.
                                                    if (dr["main_yn"].ToString() != rows[idx]["main_yn"].ToString())
                                                    {
                                                        remarks = string.Empty;
                                                        if (dr["main_yn"].ToString() == "True")
                                                        {
                                                            before_dual_data += "(주)";
                                                        }
                                                        DataRow objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, comp_alias FROM customers WHERE CODE = {0}", long.Parse(dr["ccode"].ToString())));
                                                        before_dual_data += "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString() + ",";

                                                        if (rows[idx]["main_yn"].ToString() == "True")
                                                        {
                                                            after_dual_data += "(주)";
                                                        }
                                                        objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, comp_alias FROM customers WHERE CODE = {0}", long.Parse(rows[idx]["ccode"].ToString())));
                                                        after_dual_data += "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString() + ",";

                                                        if (rows[idx]["main_yn"].ToString() == "True")
                                                        {
                                                            remarks = "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString();
                                                        }
                                                        dual_name = column.ColumnName.ToString();
                                                    }
                                                }

                                                // Reached only when afterData holds this customer.
                                                // It deletes every delData row with this ccode, both
                                                // its before and after versions, and AcceptChanges
                                                // then removes the deleted rows from the table.
                                                if (delData.Rows.Count > 0)
                                                {
                                                    foreach (DataRow delRow in delData.Rows)
                                                    {
                                                        if (delRow["ccode"].ToString() == dr["ccode"].ToString())
                                                        {
                                                            delRow.Delete();
                                                        }
                                                    }
                                                    delData.AcceptChanges();
                                                }
                                            }
                                            // CCODE takes the ccode of each visited before row, so
                                            // after the loops it holds the last one seen.
                                            CCODE = int.Parse(dr["ccode"].ToString());
                                            break;
                                            /// 출고장소
                                        case "product_loadplace":
                                            // Storehouse rows: there is nothing to compare when no
                                            // after rows changed. Otherwise each before row is
                                            // matched by office, product and storehouse code.
                                            if (afterData == null || afterData.Rows.Count == 0)
                                            {
                                                continue;
                                            }

                                            // The filter names the product column pcode, while the
                                            // value comes from the DET_TABLE_PK column of the
                                            // before row.
                                            DataRow[] loadplaceRows = afterData.Select(string.Format("ocode = {0} and pcode = {1} and scode = {2}", dr["ocode"].ToString(), dr[DET_TABLE_PK].ToString(), dr["scode"].ToString()));
                                            if(loadplaceRows == null || loadplaceRows.Length == 0)
                                            {
                                                continue;
                                            }

                                            // remarks is cleared for each matched row and stays
                                            // empty unless some field differs.
                                            remarks = string.Empty;
                                            for (int idx = 0; idx < loadplaceRows.Length; idx++)
                                            {
                                                // A differing field sets remarks to the storehouse's
                                                // "[code]name" and appends the old and new values
                                                // with no separator. For example, columns changing
                                                // 5→7 and 1→0 make before "51" and after "70"; empty
                                                // values add nothing.
                                                if (dr[column.ColumnName.ToString()].ToString() != loadplaceRows[idx][column.ColumnName.ToString()].ToString())
                                                {
                                                    DataRow objDR = GVar.Db.GetDataRow(string.Format("SELECT code, name FROM storehouses WHERE CODE = {0}", long.Parse(dr["scode"].ToString())));
                                                    remarks = "[" + objDR["code"].ToString() + "]" + objDR["name"].ToString();

                                                    if (string.IsNullOrEmpty(dr[column.ColumnName.ToString()].ToString()))
                                                    {
                                                        before_dual_data = before_dual_data == null ? "" : before_dual_data;
                                                    }
                                                    else
                                                    {
                                                        before_dual_data += dr[column.ColumnName.ToString()].ToString();
                                                    }

                                                    if (string.IsNullOrEmpty(loadplaceRows[idx][column.ColumnName.ToString()].ToString()))
                                                    {
                                                        after_dual_data = after_dual_data == null ? "" : after_dual_data;
                                                    }
                                                    else
                                                    {
                                                        after_dual_data += loadplaceRows[idx][column.ColumnName.ToString()].ToString();
                                                    }
                                                    dual_name = column.ColumnName.ToString();
                                                }
                                            }

                                            // Once matched, both versions of this
                                            // office/product/storehouse row are dropped from
                                            // delData.
                                            if (delData.Rows.Count > 0)
                                            {
                                                foreach (DataRow delRow in delData.Rows)
                                                {
                                                    if (delRow["ocode"].ToString() == dr["ocode"].ToString() && delRow[DET_TABLE_PK].ToString() == dr[DET_TABLE_PK].ToString() && delRow["scode"].ToString() == dr["scode"].ToString())
                                                    {
                                                        delRow.Delete();
                                                    }
                                                }
                                                delData.AcceptChanges();
                                            }
                                            // SCODE follows the storehouse code of the last
                                            // visited row.
                                            SCODE = int.Parse(dr["scode"].ToString());
                                            break;
                                            /// 구성품
                                        case "product_set":
                                            if (afterData == null || afterData.Rows.Count == 0)
                                            {
                                                continue;
                                            }

                                            // Set components are matched by the parent and child
                                            // product codes.
                                            DataRow[] setRows = afterData.Select(string.Format("parent_pcode = {0} and child_pcode = {1}", dr["parent_pcode"].ToString(), dr["child_pcode"].ToString()));
                                            if (setRows == null || setRows.Length == 0)
                                            {
                                                continue;
                                            }

                                            remarks = string.Empty;
                                            for (int idx = 0; idx < setRows.Length; idx++)
                                            {
                                                // Here the old and new texts are replaced, not
                                                // appended, so only the last differing column and
                                                // row remain. remarks becomes the child product's
                                                // "[code1]name".
                                                if (dr[column.ColumnName.ToString()].ToString() != setRows[idx][column.ColumnName.ToString()].ToString())
                                                {
                                                    if (string.IsNullOrEmpty(dr[column.ColumnName.ToString()].ToString()))
                                                    {
                                                        before_dual_data = "";
                                                    }
                                                    else
                                                    {
                                                        before_dual_data = dr[column.ColumnName.ToString()].ToString();
                                                    }

                                                    if (string.IsNullOrEmpty(setRows[idx][column.ColumnName.ToString()].ToString()))
                                                    {
                                                        after_dual_data = "";
                                                    }
                                                    else
                                                    {
                                                        after_dual_data = setRows[idx][column.ColumnName.ToString()].ToString();
                                                    }

                                                    DataRow objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, name FROM product_m WHERE CODE = {0}", long.Parse(dr["child_pcode"].ToString())));
                                                    remarks = "[" + objDR["code1"].ToString() + "]" + objDR["name"].ToString();

                                                }
                                            }
                                            // Drops both versions of this parent/child pair from
                                            // delData.
                                            if (delData.Rows.Count > 0)
                                            {
                                                foreach (DataRow delRow in delData.Rows)
                                                {
                                                    if (delRow["parent_pcode"].ToString() == dr["parent_pcode"].ToString() && delRow["child_pcode"].ToString() == dr["child_pcode"].ToString())
                                                    {
                                                        delRow.Delete();
                                                    }
                                                }
                                                delData.AcceptChanges();
                                            }
                                            CHILD_PCODE = int.Parse(dr["child_pcode"].ToString());
                                            break;
                                        // Category rows are compared with every changed after row,
                                        // not by key. Any differing column replaces the texts with
                                        // the three level names of the old and new rows, so the
                                        // last differing pair wins.
                                        case CAT_TABLE_NAME:
                                            _dualColumEnable = true;
                                            if (afterData == null || afterData.Rows.Count == 0)
                                            {
                                                continue;
                                            }
                                            foreach (DataRow delRow in afterData.Rows)
                                            {
                                                if (dr[column.ColumnName].ToString() != delRow[column.ColumnName].ToString())
                                                {
                                                    before_dual_data = "[대]" + dr["cate1_name"].ToString() + "[중]" + dr["cate2_name"].ToString() + "[소]" + dr["name"].ToString();
                                                    after_dual_data = "[대]" + delRow["cate1_name"].ToString() + "[중]" + delRow["cate2_name"].ToString() + "[소]" + delRow["name"].ToString();
                                                    // The summary row is named by a resource string, not
                                                    // by a column name.
                                                    dual_name = Resources.Str02911;
                                                }
                                            }
                                            break;
                                        // Multi-price rows are also compared with every changed
                                        // after row, not by key, and turn on summary mode.
                                        case "multi_price":
                                            _dualColumEnable = true;
                                            string before_type = string.Empty;
                                            string after_type = string.Empty;

                                            if (afterData == null || afterData.Rows.Count == 0)
                                            {
                                                continue;
                                            }
                                            foreach (DataRow delRow in afterData.Rows)
                                            {
                                                if (dr[column.ColumnName].ToString() != delRow[column.ColumnName].ToString())
                                                {
                                                    // price_type 0, 1 and 2 each select a label placed
                                                    // before the price. Any other type keeps the label
                                                    // set for an earlier row in this pass, or empty for
                                                    // the first.
                                                    switch (dr["price_type"].ToString())
                                                    {
                                                        case "0":
                                                            before_type = "[단가=]";
                                                            break;
                                                        case "1":
                                                            before_type = "[단가+]";
                                                            break;
                                                        case "2":
                                                            before_type = "[단가%]";
                                                            break;
                                                    }
                                                    switch (delRow["price_type"].ToString())
                                                    {
                                                        case "0":
                                                            after_type = "[단가=]";
                                                            break;
                                                        case "1":
                                                            after_type = "[단가+]";
                                                            break;
                                                        case "2":
                                                            after_type = "[단가%]";
                                                            break;
                                                    }
                                                    before_dual_data = before_type + dr["price"].ToString();
                                                    after_dual_data = after_type + delRow["price"].ToString();
                                                    dual_name = column.ColumnName.ToString();

                                                    // A difference removes the delData rows with the
                                                    // same nidx and resets SCODE to 0.
                                                    if (delData.Rows.Count > 0)
                                                    {
                                                        foreach (DataRow delRow2 in delData.Rows)
                                                        {
                                                            if (delRow2["nidx"].ToString() == dr["nidx"].ToString())
                                                            {
                                                                delRow2.Delete();
                                                            }
                                                        }
                                                        delData.AcceptChanges();
                                                    }
                                                    SCODE = 0;
                                                }
                                            }
                                            break;
                                        // Any other table name skips the before row, so this loop
                                        // produces no field rows for it.
                                        default:
                                            continue;
                                    }
                                }
                                else
                                {
                                    // Generic path with no table name: each changed after row is
                                    // matched to the before row by the key column and, when the
                                    // table has ocode, by office too.
                                    foreach (DataRow delRow in afterData.Rows)
                                    {
                                        if (string.IsNullOrEmpty(targetDataCode) || dr[targetDataCode].ToString() == delRow[targetDataCode].ToString())
                                        {
                                            /// 2-1-1. 피시 PCODE + 지점코드(있으면) + 칼럼명이 서버에 있는지 확인
                                            if (!beforeTable.Columns.Contains("ocode") || dr["ocode"].ToString() == delRow["ocode"].ToString())
                                            {
                                                /// 2-1-2. 있으면 내용을 비교해서 틀리면 추가
                                                if (dr[column.ColumnName].ToString() != delRow[column.ColumnName].ToString())
                                                {
                                                    // The matched key and office overwrite the _pcode
                                                    // and _ocode parameters, so they also label later
                                                    // rows. int.Parse throws on a non-integer key,
                                                    // ending in the catch.
                                                    if (!string.IsNullOrEmpty(targetDataCode))
                                                    {
                                                        _pcode = int.Parse(dr[targetDataCode].ToString());
                                                    }
                                                    before_dual_data = dr[column.ColumnName].ToString();
                                                    after_dual_data = delRow[column.ColumnName].ToString();

                                                    if (beforeTable.Columns.Contains("ocode"))
                                                    {
                                                        _ocode = int.Parse(dr["ocode"].ToString());
                                                    }

                                                    // Each differing field becomes its own row named
                                                    // after its column. For example, price 100→120 for
                                                    // key 7 gives pcode 7, name price, before 100, after
                                                    // 120.
                                                    if (!_dualColumEnable)
                                                    {
                                                        DataRow dr2 = dt.NewRow();
                                                        dr2[DET_TABLE_PK] = _pcode;
                                                        dr2["ocode"] = _ocode;
                                                        dr2["ccode"] = CCODE.ToString();
                                                        dr2["scode"] = SCODE.ToString();
                                                        dr2["child_pcode"] = CHILD_PCODE.ToString();
                                                        dr2["name"] = column.ColumnName.ToString();
                                                        dr2["before_data"] = before_dual_data;
                                                        dr2["after_data"] = after_dual_data;
                                                        if (!string.IsNullOrEmpty(before_dual_data) || !string.IsNullOrEmpty(after_dual_data))
                                                        {
                                                            dt.Rows.Add(dr2);
                                                            // Clearing after each added row keeps values from
                                                            // leaking into the next field's row.
                                                            before_dual_data = string.Empty;
                                                            after_dual_data = string.Empty;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Rows still in delData are reported field by field, using the table's column
                    // list read from the database schema.
                    if (!string.IsNullOrEmpty(_tableName) && delData.Rows.Count > 0)
                    {
                        // A null schema discards the whole result, including rows already built.
                        DataTable dtDB = GVar.Db.GetDbSchema("COLUMNS", _tableName);
                        if (dtDB == null)
                        {
                            return null;
                        }

                        // Builds the NOT IN list. For example, columns a and b give ", 'a', 'b'",
                        // and Substring(1) removes the leading comma. An empty exceptColumnList
                        // leaves an empty string, where Substring(1, -1) throws and the catch
                        // returns null.
                        string exceptCon = string.Empty;
                        foreach (string colName in exceptColumnList)
                        {
                            exceptCon += ", '" + colName + "'";
                        }
                        exceptCon = exceptCon.Substring(1, exceptCon.Length - 1);

                        // Keeps the schema columns whose COLUMN_KEY is not 'PRI' and that are not
                        // excluded; if none remain, the result is null.
                        DataRow[] drList = dtDB.Select(string.Format("COLUMN_KEY <> 'PRI' AND COLUMN_NAME NOT IN ({0})", exceptCon));

                        if (drList == null || drList.Length == 0)
                        {
                            return null;
                        }

                        /// 3. 서버테이블에 있고 피시 테이블에 없는 값을 추가(피시 PCODE + 지점코드(있으면) 기준)
                        foreach (DataRow dr in delData.Rows)
                        {
                            // For every remaining row, each listed column is handled according to
                            // the table. Inside this switch, a continue skips to the next column.
                            for (int idxCol = 0; idxCol < drList.Length; idxCol++)
                            {
                                switch (_tableName)
                                {
                                    // Purchases: the row is looked up by customer and main flag in
                                    // the full before and after tables. Present only after appends
                                    // its customer text to after_dual_data, present only before
                                    // appends it to before_dual_data, and present on both sides
                                    // adds nothing.
                                    case "product_buy":
                                        _dualColumEnable = true;
                                        // main_yn is written into the filter as True or False,
                                        // which the DataTable expression parser reads as a boolean
                                        // literal.
                                        DataRow[] beforeRows = beforeTable.Select("ccode = " + dr["ccode"].ToString() + " and main_yn = " + dr["main_yn"].ToString());
                                        DataRow[] afterRows = afterTable.Select("ccode = " + dr["ccode"].ToString() + " and main_yn = " + dr["main_yn"].ToString());

                                        if (beforeRows == null || beforeRows.Length == 0)
                                        {
                                            if (afterRows != null && afterRows.Length > 0)
                                            {
                                                before_dual_data = before_dual_data == null ? "" : before_dual_data;
                                                if (dr["main_yn"].ToString() == "True")
                                                {
                                                    after_dual_data += "(주)";
                                                }
                                                DataRow objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, comp_alias FROM customers WHERE CODE = {0}", long.Parse(dr["ccode"].ToString())));
                                                after_dual_data += "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString() + ",";
                                                // remarks is set only when the new row's main flag
                                                // is True.
                                                if (afterRows[0]["main_yn"].ToString() == "True")
                                                {
                                                    remarks = "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString();
                                                }
                                            }
                                        }
                                        else if (afterRows == null || afterRows.Length == 0)
                                        {
                                            if (dr["main_yn"].ToString() == "True")
                                            {
                                                before_dual_data += "(주)";
                                            }
                                            DataRow objDR = GVar.Db.GetDataRow(string.Format("SELECT code1, comp_alias FROM customers WHERE CODE = {0}", long.Parse(dr["ccode"].ToString())));
                                            before_dual_data += "[" + objDR["code1"].ToString() + "]" + objDR["comp_alias"].ToString() + ",";
                                            after_dual_data = after_dual_data == null ? "" : after_dual_data;
                                        }

                                        // dual_name takes the last column name in drList, and
                                        // CCODE the customer of the last row.
                                        dual_name = drList[idxCol]["column_name"].ToString();
                                        CCODE = int.Parse(dr["ccode"].ToString());
                                        break;
                                    case "product_loadplace":
                                        // Skips the same optimum columns dropped from the compared
                                        // tables, since delData's rows were copied from them and
                                        // no longer hold those columns.
                                        if (isOptimum > 0)
                                        {
                                            if (isOptimum == 1)
                                            {
                                                if (drList[idxCol]["column_name"].ToString() == "min_optimum_qty")
                                                {
                                                    continue;
                                                }
                                                else if (drList[idxCol]["column_name"].ToString() == "max_optimum_qty")
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                if (drList[idxCol]["column_name"].ToString() == "loadplace")
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        // Storehouse rows are looked up by office, product and
                                        // storehouse code. Present only after gives an empty old
                                        // value, present only before gives an empty new value, and
                                        // present on both sides leaves the texts from earlier
                                        // steps.
                                        DataRow[] rowS = beforeTable.Select(string.Format("ocode = {0} and pcode = {1} and scode = {2}", dr["ocode"].ToString(), dr[DET_TABLE_PK].ToString(), dr["scode"].ToString()));
                                        DataRow[] rowA = afterTable.Select(string.Format("ocode = {0} and pcode = {1} and scode = {2}", dr["ocode"].ToString(), dr[DET_TABLE_PK].ToString(), dr["scode"].ToString()));

                                        if (rowS == null || rowS.Length == 0)
                                        {
                                            if (rowA != null && rowA.Length > 0)
                                            {
                                                before_dual_data = "";
                                                after_dual_data = dr[drList[idxCol]["column_name"].ToString()].ToString();
                                            }
                                        }
                                        else if (rowA == null || rowA.Length == 0)
                                        {
                                            before_dual_data = dr[drList[idxCol]["column_name"].ToString()].ToString();
                                            after_dual_data = "";
                                        }

                                        // A newly appearing field whose value is 0 is not reported
                                        // unless it is loadplace. For example, a new storehouse
                                        // row with quantity 0 adds nothing for that quantity.
                                        if (drList[idxCol]["column_name"].ToString() != "loadplace" && string.IsNullOrEmpty(before_dual_data) && after_dual_data == "0")
                                        {
                                            continue;
                                        }

                                        // Each reported field sets SCODE and remarks to this
                                        // storehouse.
                                        SCODE = int.Parse(dr["scode"].ToString());

                                        DataRow objDR2 = GVar.Db.GetDataRow(string.Format("SELECT code, name FROM storehouses WHERE CODE = {0}", long.Parse(dr["scode"].ToString())));
                                        remarks = "[" + objDR2["code"].ToString() + "]" + objDR2["name"].ToString();

                                        // The row is built with NewRow but added as a copy of its
                                        // values through ItemArray; it is labelled with the _pcode
                                        // and _ocode passed in.
                                        DataRow temp2 = dt.NewRow();
                                        temp2[DET_TABLE_PK] = _pcode;
                                        temp2["ocode"] = _ocode;
                                        temp2["ccode"] = CCODE.ToString();
                                        temp2["scode"] = SCODE.ToString();
                                        temp2["child_pcode"] = CHILD_PCODE.ToString();
                                        temp2["name"] = drList[idxCol]["column_name"].ToString();
                                        temp2["before_data"] = before_dual_data;
                                        temp2["after_data"] = after_dual_data;

                                        // A field empty on both sides is skipped.
                                        if (string.IsNullOrEmpty(before_dual_data) && string.IsNullOrEmpty(after_dual_data))
                                        {
                                            continue;
                                        }
                                        dt.Rows.Add(temp2.ItemArray);
                                        break;
                                    // Components: both texts are cleared first, so each column
                                    // reports only this row's value, with an empty value on the
                                    // missing side.
                                    case "product_set":
                                        DataRow temp3 = dt.NewRow();
                                        before_dual_data = string.Empty;
                                        after_dual_data = string.Empty;

                                        // The pair is looked up in the full before and after
                                        // tables, not in afterData, so unchanged pairs are found
                                        // too.
                                        DataRow[] beforeSetRows = beforeTable.Select(string.Format("parent_pcode = {0} and child_pcode = {1}", dr["parent_pcode"].ToString(), dr["child_pcode"].ToString()));
                                        DataRow[] afterSetRows = afterTable.Select(string.Format("parent_pcode = {0} and child_pcode = {1}", dr["parent_pcode"].ToString(), dr["child_pcode"].ToString()));

                                        if (beforeSetRows == null || beforeSetRows.Length == 0)
                                        {
                                            if (afterSetRows != null && afterSetRows.Length > 0)
                                            {
                                                before_dual_data = "";
                                                after_dual_data = dr[drList[idxCol]["column_name"].ToString()].ToString();
                                            }
                                        }
                                        else if (afterSetRows == null || afterSetRows.Length == 0)
                                        {
                                            before_dual_data = dr[drList[idxCol]["column_name"].ToString()].ToString();
                                            after_dual_data = "";
                                        }

                                        CHILD_PCODE = int.Parse(dr["child_pcode"].ToString());

                                        temp3[DET_TABLE_PK] = _pcode;
                                        temp3["ocode"] = _ocode;
                                        temp3["ccode"] = CCODE.ToString();
                                        temp3["scode"] = SCODE.ToString();
                                        temp3["child_pcode"] = CHILD_PCODE.ToString();
                                        temp3["name"] = drList[idxCol]["column_name"].ToString();
                                        temp3["before_data"] = before_dual_data;
                                        temp3["after_data"] = after_dual_data;

                                        // Only fields with a value on either side are added. Each
                                        // added field sets remarks to the child product's
                                        // "[code1]name".
                                        if (!string.IsNullOrEmpty(before_dual_data) || !string.IsNullOrEmpty(after_dual_data))
                                        {
                                            dt.Rows.Add(temp3.ItemArray);

                                            DataRow objDR3 = GVar.Db.GetDataRow(string.Format("SELECT code1, name FROM product_m WHERE CODE = {0}", long.Parse(dr["child_pcode"].ToString())));
                                            remarks = "[" + objDR3["code1"].ToString() + "]" + objDR3["name"].ToString();
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }

                    // Builds the summary row for product_buy, multi_price and the CAT_TABLE_NAME
                    // table.
                    if (_dualColumEnable)
                    {
                        // A trailing comma is cut when the text is longer than two characters, so
                        // "[A1]X,[B2]Y," becomes "[A1]X,[B2]Y".
                        if (before_dual_data.Length > 0 && before_dual_data.Substring(before_dual_data.Length - 1) == ",")
                        {
                            before_dual_data = before_dual_data.Length > 2 ? before_dual_data.Substring(0, before_dual_data.Length - 1) : before_dual_data;
                        }
                        if (after_dual_data.Length > 0 && after_dual_data.Substring(after_dual_data.Length - 1) == ",")
                        {
                            after_dual_data = after_dual_data.Length > 2 ? after_dual_data.Substring(0, after_dual_data.Length - 1) : after_dual_data;
                        }

                        // The summary row uses the last CCODE, SCODE and CHILD_PCODE values and
                        // the _pcode and _ocode passed in. It is added unless both texts are
                        // empty.
                        DataRow temp = dt.NewRow();
                        temp[DET_TABLE_PK] = _pcode;
                        temp["ocode"] = _ocode;
                        temp["ccode"] = CCODE.ToString();
                        temp["scode"] = SCODE.ToString();
                        temp["child_pcode"] = CHILD_PCODE.ToString();
                        temp["name"] = dual_name;
                        temp["before_data"] = before_dual_data;
                        temp["after_data"] = after_dual_data;
                        if (!string.IsNullOrEmpty(before_dual_data) || !string.IsNullOrEmpty(after_dual_data))
                        {
                            dt.Rows.Add(temp);
                        }
                    }
                }
                /// 추가 / 삭제 끝

                return dt;
            }
            catch (Exception ex)
            {
                // Every exception, whether from parsing, lookups or table operations, yields the
                // same null that the empty-input checks return.
                return null;
            }
        }
    }
}
