/*
 * Checks the mapped stock and category columns of the grid rows chosen for import, and gives each
 * import row a product category code, finding or creating categories as needed. Every check walks
 * the same span of grid rows, from m_fromIndex to m_toIndex, reads cells through the combo boxes
 * that map sheet columns to fields, and reports each problem through AddLog. The category check
 * first works out a default three-level chain from the lowest level-2 category, then makes sure no
 * mapped category cell is blank. After that it may rename the placeholder categories, then
 * resolves each row level by level against product_category. It writes each chosen code into the
 * matching row of m_dtImport. When it creates a category it calls Insert_text, GetNewTable,
 * AssignData and DbInsert_P in that order, then reads the new code back from iCode_P.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Speech.Synthesis;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// ProductImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        //재고 가격 검사
        private bool IsValidStockData()
        {
            // Starts true and can only turn false. One bad cell fails the check, but the loop
            // keeps going so that every bad cell in the range gets its own log entry.
            bool bVerfied = true;
            // m_fromIndex counts from 1 and m_toIndex is inclusive. For example, from 3 to 5
            // visits grid rows 2, 3 and 4.
            for (int RowIndex = m_fromIndex - 1; RowIndex < m_toIndex; RowIndex++)
            {
                // A SelectedIndex of 0 means no column is mapped, so the check is skipped. Any
                // other index is used directly as the grid column index.
                if (cmbStock.SelectedIndex > 0)
                {
                    // A cell passes only if its runtime type is exactly the runtime type of
                    // m_MPrice[1]. Any other type is logged as a type-casting error for this row
                    // and column.
                    if (!dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbStock.SelectedIndex]).GetType().Equals(m_MPrice[1].GetType()))
                    {
                        bVerfied = false;
                        AddLog(ImportErrorType.TYPE_CASTING, RowIndex, cmbStock, string.Empty);
                    }
                }
                // The stock price column follows the same rule. It is logged with its own combo
                // box, so the entry shows which mapping failed.
                if (cmbStockPrice.SelectedIndex > 0)
                {
                    if (!dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbStockPrice.SelectedIndex]).GetType().Equals(m_MPrice[1].GetType()))
                    {
                        bVerfied = false;
                        AddLog(ImportErrorType.TYPE_CASTING, RowIndex, cmbStockPrice, string.Empty);
                    }
                }
            }
            // Returns false if at least one mapped cell in the range had the wrong type.
            return bVerfied;
        }

        //복수 가격 유효성 검사
        private bool IsValidMutilPriceData()
        { 
            // Multi-price data is not checked here, so this always reports valid.
            return true;
        }

        //품목 그룹 코드 유효성 검사
        private bool IsValidCategoryData()
        {
            // Turns false on the first blank cell, failed update, failed insert or ambiguous
            // match. Once it is false the method stops before the category lookup, or right after
            // the failing row.
            bool result = true;
            string query = string.Empty;
            // Set only when at least one level-2 category exists. Without one there is no default
            // chain and the method returns false at once.
            bool bDouble = false;

            // The three codes start at -1. They are filled by walking parent_code up from the
            // lowest level-2 code. The chain stands in for any category level whose column is not
            // mapped.
            int iValue_Cate1 = -1;
            int iValue_Cate2 = -1;
            int iValue_Cate3 = -1;
     
            // Names taken from a single grid row. They are used only to rename the placeholder
            // categories when the table holds just one level-2 entry.
            string ProdName_Cate1 = string.Empty;
            string ProdName_Cate2 = string.Empty;
            string ProdName_Cate3 = string.Empty;


            // An aggregate like min always returns one row. When no level-2 row exists its code is
            // NULL, which ToString turns into "". That is why the check below tests both the row
            // count and the text.
            query = "select min(code) as code from product_category where lv = 2";
            System.Data.DataTable dt_Temp = GVar.Db.GetDataTable(query, true, false);

            // Only the row count of this list is used below. Exactly one row marks a category
            // table that still holds a single level-2 entry.
            query = "select code from product_category where lv = 2 order by code asc";
            System.Data.DataTable dt = GVar.Db.GetDataTable(query, true, false);
            if (dt_Temp.Rows.Count > 0 && dt_Temp.Rows[0]["code"].ToString() != "")
            {
                bDouble = true;
                // Example: the lowest level-2 code is 5, its parent is 3, and that one's parent is
                // 1. This gives Cate3 = 5, Cate2 = 3 and Cate1 = 1.
                iValue_Cate3 = int.Parse(dt_Temp.Rows[0]["code"].ToString());

                query = string.Empty;
                query = "select parent_code from product_category where code = " + iValue_Cate3.ToString();
                System.Data.DataTable dt2 = GVar.Db.GetDataTable(query, true, false);
                if (dt2.Rows.Count > 0)
                {
                    // If no parent row comes back, the code stays -1. The next lookup then
                    // searches for code -1.
                    iValue_Cate2 = int.Parse(dt2.Rows[0]["parent_code"].ToString());
                }


                query = string.Empty;
                query = "select parent_code from product_category where code = " + iValue_Cate2.ToString();
                System.Data.DataTable dt3 = GVar.Db.GetDataTable(query, true, false);
                if (dt3.Rows.Count > 0)
                {
                    iValue_Cate1 = int.Parse(dt3.Rows[0]["parent_code"].ToString());
                }
            }
            else
            {
                bDouble = false;
            }
            // Turns the 1-based start into a 0-based grid row. Every loop below shares this start.
            int nStartRow = m_fromIndex - 1; 

            // With no level-2 category at all, a single information box is shown. The rows are
            // never examined.
            if (!bDouble)
            {
                MsgBox.ShowInformation(CallaVel.Properties.Resources.Str05890, Properties.Resources.Str01055);
                return false;
            }

            // First pass: each mapped category cell must be non-empty. All rows are scanned, so
            // every blank cell is logged, not just the first.
            for (int RowIndex = nStartRow; RowIndex < m_toIndex; RowIndex++)
            {
                if (cmbProd_cate_name1.SelectedIndex > 0)
                {
                    if (dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name1.SelectedIndex]).ToString() == "")
                    {
                        result = false;
                        AddLog(ImportErrorType.DB_EXCEPTION, RowIndex, null, CallaVel.Properties.Resources.Str05889);
                    }
                }

                if (cmbProd_cate_name2.SelectedIndex > 0)
                {
                    if (dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString() == "")
                    {
                        result = false;
                        AddLog(ImportErrorType.DB_EXCEPTION, RowIndex, null, CallaVel.Properties.Resources.Str05887);
                    }
                }

                if (cmbProd_cate_name3.SelectedIndex > 0)
                {
                    if (dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString() == "")
                    {
                        result = false;
                        AddLog(ImportErrorType.DB_EXCEPTION, RowIndex, null, CallaVel.Properties.Resources.Str05888);
                    }
                }               
            }
            // Returning here keeps the category table unchanged whenever any mapped cell is blank.
            if (!result)
            {
                return result;
            }


            // Categories are looked up or created only when the level-3 column is mapped.
            // Otherwise the else branch gives every row the default level-2 code.
            if (cmbProd_cate_name3.SelectedIndex > 0)
            {
                // With exactly one level-2 category, the placeholder tree is renamed to the names
                // found in the grid.
                if (dt.Rows.Count == 1)
                {
                    //대분류 , 중분류 , 소분류 
                    for (int RowIndex = nStartRow; RowIndex < m_toIndex; RowIndex++)
                    {
                        // The names come from the first row whose level-3 cell is non-empty. The
                        // first pass rejected blank mapped cells, so that is the first row of the
                        // range. Unmapped levels keep an empty name.
                        if (cmbProd_cate_name1.SelectedIndex > 0)
                        {
                            ProdName_Cate1 = dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name1.SelectedIndex]).ToString();                                                     
                        }
                        if (cmbProd_cate_name2.SelectedIndex > 0)
                        {
                            ProdName_Cate2 = dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString();
                        }

                        ProdName_Cate3 = dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString();

                        // Both comparisons test for the empty string. The break keeps the level-1
                        // and level-2 names from the same row as the level-3 name.
                        if (ProdName_Cate3 != string.Empty && ProdName_Cate3 != "")
                            break;
                    }

                    // The update also matches the fixed placeholder name and level 0. It only
                    // changes a category still carrying its default name, so after the first
                    // rename later imports update no rows.
                    if(ProdName_Cate1 != string.Empty && ProdName_Cate1 != "")
                    {
                        query = string.Empty;
                        query = " update product_category set ";
                        query += " name = '" + GMod.CnvSQLData(ProdName_Cate1, false) + "'";
                        query += " where ";
                        query += " code = " + iValue_Cate1.ToString();
                        query += " and name = '기본 대분류'";
                        query += " and lv  = 0";

                        // A negative return ends the whole check with false and no log entry. Zero
                        // rows updated is not treated as a failure.
                        int iRst = GVar.Db.ExecuteNonQuery(query);
                        if (iRst < 0)
                        {
                            return false;
                        }
                    }

                    if (ProdName_Cate2 != string.Empty && ProdName_Cate2 != "")
                    {
                        query = string.Empty;
                        query = " update product_category set ";
                        query += " name = '" + GMod.CnvSQLData(ProdName_Cate2, false) + "'";

                        // The level-1 row also stores the level-0 name in cate1_name, so the
                        // parent's name is copied into the child row.
                        if (ProdName_Cate1 != string.Empty && ProdName_Cate1 != "")
                        {
                            query += ",cate1_name = '" + GMod.CnvSQLData(ProdName_Cate1, false) + "'";
                        }
                       
                        query += " where ";
                        query += " code = " + iValue_Cate2.ToString();
                        query += " and name = '기본 중분류'";
                        query += " and lv  = 1";

                        int iRst = GVar.Db.ExecuteNonQuery(query);
                        if (iRst < 0)
                        {
                            return false;
                        }
                    }

                    // The level-2 row gets the names of both ancestors, each only when that name
                    // is non-empty.
                    if (ProdName_Cate3 != string.Empty && ProdName_Cate3 != "")
                    {
                        query = string.Empty;
                        query = " update product_category set ";
                        query += " name = '" + GMod.CnvSQLData(ProdName_Cate3, false) + "'";

                        if (ProdName_Cate1 != string.Empty && ProdName_Cate1 != "")
                        {
                            query += ",cate1_name = '" + GMod.CnvSQLData(ProdName_Cate1, false) + "'";
                        }
                        if (ProdName_Cate2 != string.Empty && ProdName_Cate2 != "")
                        {
                            query += ",cate2_name = '" + GMod.CnvSQLData(ProdName_Cate2, false) + "'";
                        }
                        query += " where ";
                        query += " code = " + iValue_Cate3.ToString();
                        query += " and name = '기본 소분류'";
                        query += " and lv  = 2";

                        int iRst = GVar.Db.ExecuteNonQuery(query);
                        if (iRst < 0)
                        {
                            return false;
                        }
                    }
                }

                // One table and one row per level. They are reused for every grid row and reset or
                // overwritten in each branch before use.
                System.Data.DataTable dtCategory1_Search = null;
                DataRow drCategory1_Search = null;

                System.Data.DataTable dtCategory2_Search = null;
                DataRow drCategory2_Search = null;

                System.Data.DataTable dtCategory3_Search = null;
                System.Data.DataTable dtCategory3_Search2 = null;

                DataRow drCategory3_Search = null;
                DataRow drCategory3_Search2 = null;


                // True while no usable existing category has been found for the row. While it
                // stays true, the lookup continues or a new category is created.
                bool bAddCategory = true;
                string sCategory = string.Empty;

                // rowIndex_3 indexes m_dtImport from 0 while RowIndex indexes the grid from
                // nStartRow. Import row 0 therefore matches grid row nStartRow, and both counters
                // advance together.
                int rowIndex_3 = 0;
                for (int RowIndex = nStartRow; RowIndex < m_toIndex; RowIndex++, rowIndex_3++)
                {
                    // Only rows whose category code is still "0" are resolved. Rows that already
                    // hold a code are skipped.
                    if (m_dtImport.Rows[rowIndex_3]["prod_cate_code"].ToString() == "0")
                    {
                        dtCategory3_Search2 = null;
                        drCategory3_Search2 = null;
                        bAddCategory = true;
                        // When only the level-3 column is mapped, a level-2 category with that
                        // name is matched anywhere in the tree. With several matches, the one with
                        // the smallest six-character code2 prefix wins.
                        if (cmbProd_cate_name1.SelectedIndex == 0 && cmbProd_cate_name2.SelectedIndex == 0 && cmbProd_cate_name3.SelectedIndex > 0)
                        {//소분류로만 
                            query = string.Empty;
                            query = " select code, name, code2, ";
                            query += " substr(code2,1,6) as subcode2 ";
                            query += " from product_category where lv = 2";
                            query += " and name = '" + GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(), false) + "'";
                            query += " order by substr(code2,1,6) asc";
                            dtCategory3_Search = GVar.Db.GetDataTable(query, true, false);
                            // If no level-2 category has that name, bAddCategory stays true. The
                            // row then goes down the full path below, using the default level-0
                            // and level-1 codes.
                            if (dtCategory3_Search.Rows.Count > 0)
                            {
                                drCategory3_Search = dtCategory3_Search.Rows[0];
                                m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = int.Parse(drCategory3_Search["code"].ToString());                               
                                // A direct name match has no level-0 or level-1 row in hand, so
                                // only the level-3 name and code are passed on.
                                Search_ProdCateNameToCode(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),int.Parse(drCategory3_Search["code"].ToString()));
                                bAddCategory = false;
                            }
                        }

                        // Full path: resolve level 0, then level 1 under it, then level 2 under
                        // that. Each missing level is created, and more than one match at any
                        // level stops the loop.
                        if (bAddCategory)
                        {
                            query = string.Empty;
                            query = " select code, name, code2, substr(code2,1,3) as subcode2 from product_category where lv = 0";
                            // Level 0 is looked up by the grid's name if that column is mapped.
                            // Otherwise it is looked up by the default code iValue_Cate1.
                            if (cmbProd_cate_name1.SelectedIndex > 0)
                            {
                                query += string.Format(" and name = '{0}' ", GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name1.SelectedIndex]).ToString(), false));
                            }
                            else
                            {
                                query += " and code = " + iValue_Cate1.ToString();
                            }
                            query += " order by substr(code2,1,3) asc";
                            dtCategory1_Search = GVar.Db.GetDataTable(query, true, false);
                            // Exactly one level-0 match continues the lookup. None creates a new
                            // level 0 in the branch below. More than one is ambiguous and stops
                            // the loop.
                            if (dtCategory1_Search.Rows.Count == 1)
                            {
                                drCategory1_Search = dtCategory1_Search.Rows[0];

                                query = string.Empty;
                                // The first three characters of code2 tie a level-1 row to its
                                // level-0 parent. For example, a level-0 subcode2 of "001" accepts
                                // only level-1 rows whose code2 begins with "001".
                                query = " select code, name, code2, substr(code2,1,6) as subcode2 from product_category where lv = 1";
                                if (cmbProd_cate_name2.SelectedIndex > 0)
                                {
                                    query += string.Format(" and name = '{0}' ", GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString(), false));
                                }
                                else
                                {
                                    query += " and code = " + iValue_Cate2.ToString();
                                }
                                query += " and substr(code2,1,3)  = '" + drCategory1_Search["subcode2"].ToString() + "'";
                                query += " order by substr(code2,1,3) asc";
                                dtCategory2_Search = GVar.Db.GetDataTable(query, true, false);
                                // The same three-way split as level 0. A single match continues,
                                // none creates level 1, and more than one is logged as ambiguous.
                                if (dtCategory2_Search.Rows.Count == 1)
                                {
                                    drCategory2_Search = dtCategory2_Search.Rows[0];


                                    query = string.Empty;
                                    query = " select code, name, code2, ";
                                    query += " substr(code2,1,6) as subcode2 ";
                                    query += " from product_category where lv = 2";                              
                                    query += string.Format(" and name = '{0}' ", GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(), false));                            
                                    // Level 2 is tied to level 1 by the first six characters of
                                    // code2. A level-3 name that exists only under another level-1
                                    // parent counts as missing here.
                                    query += " and substr(code2,1,6) = '" + drCategory2_Search["subcode2"].ToString() + "'";
                                    query += " order by substr(code2,1,6) asc";
                                    dtCategory3_Search = GVar.Db.GetDataTable(query, true, false);
                                    // An existing level-2 category under this parent gets its code
                                    // written into the import row.
                                    if (dtCategory3_Search.Rows.Count == 1)
                                    {
                                        drCategory3_Search = dtCategory3_Search.Rows[0];
                                        m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = int.Parse(drCategory3_Search["code"].ToString());
                                        
                                        Search_ProdCateNameToCode(
                                            drCategory1_Search["name"].ToString(),
                                            drCategory2_Search["name"].ToString(),
                                            drCategory3_Search["name"].ToString(),
                                            int.Parse(drCategory3_Search["code"].ToString()));
                                    }
                                    else if (dtCategory3_Search.Rows.Count == 0)
                                    {
                                        // Reset before the insert sequence. After DbInsert_P,
                                        // iCode_P is read as the code of the new category.
                                        iCode_P = 0;

                                        // Every insert here runs Insert_text, GetNewTable,
                                        // AssignData and DbInsert_P in that order. The level goes
                                        // first and the parent code second. Any failing step logs
                                        // and breaks out of the row loop, so later rows are not
                                        // processed.
                                        if (!Insert_text("2", drCategory2_Search["code"].ToString()))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }
                                        GetNewTable();

                                        // The new level-2 category takes its name from the grid's
                                        // level-3 cell and hangs under the matched level-1 code.
                                        if (!AssignData(m_ProdCate_FullPath, drCategory2_Search["code"].ToString(), m_ProdCate1_Name, m_ProdCate2_Name, "2", dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString()))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }

                                        if (!DbInsert_P())
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }

                                        // The new code goes into the import row right away, so
                                        // this row is resolved even if a later row fails.
                                        m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iCode_P;                                        
                                        Search_ProdCateNameToCode(
                                            drCategory1_Search["name"].ToString(),
                                            drCategory2_Search["name"].ToString(),
                                            dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),
                                            (int)iCode_P);
                                    }
                                    else
                                    {
                                        // Two or more level-2 categories with the same name under
                                        // one level-1 parent cannot be told apart. The row is
                                        // logged and the loop stops.
                                        result = false;
                                        AddLog(string.Format(CallaVel.Properties.Resources.Str05891, drCategory2_Search["name"].ToString(), dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString()));
                                        break;
                                    }
                                }
                                else if (dtCategory2_Search.Rows.Count == 0)
                                {
                                    // Level 1 is missing under the matched level 0. The branch
                                    // state is cleared so that nothing found for an earlier row
                                    // carries over.
                                    iCode_P = 0;
                                    sCategory = "";
                                    dtCategory3_Search2 = null;
                                    drCategory3_Search2 = null;
                                    bAddCategory = true;

                                    // With no level-2 column, any new level-1 is named from a
                                    // resource string. First, a level-2 category with the grid's
                                    // name anywhere under this level 0 is looked for and reused.
                                    if (cmbProd_cate_name2.SelectedIndex == 0)
                                    {
                                        sCategory = CallaVel.Properties.Resources.Str05892;
                                        query = string.Empty;
                                        query = "select code, name, code2, substr(code2,1,6) as subcode2 from product_category ";
                                        query += " where";
                                        // The subquery takes LEFT(code2,3) of the level-0 row and
                                        // CONCAT adds '%'. The LIKE then matches every category
                                        // whose code2 starts with that prefix, for example "001%".
                                        query += " code2 like CONCAT((";
                                        query += " SELECT LEFT(code2,3) FROM product_category";
                                        query += " WHERE code = " + drCategory1_Search["code"].ToString();
                                        query += " ),'%')";
                                        query += " and lv = 2";
                                        query += string.Format(" and name = '{0}' ", GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(), false));
                                        query += " order by substr(code2,1,6) asc";
                                        dtCategory3_Search2 = GVar.Db.GetDataTable(query, true, false);
                                        if (dtCategory3_Search2.Rows.Count > 0)
                                        {
                                            drCategory3_Search2 = dtCategory3_Search2.Rows[0];
                                            // The first match in prefix order is reused. Its code
                                            // skips every insert below.
                                            iCode_P = int.Parse(drCategory3_Search2["code"].ToString());
                                            bAddCategory = false;
                                        }
                                    }
                                    else
                                    {
                                        // With the level-2 column mapped, a new level-1 category
                                        // is named from the grid cell.
                                        sCategory = dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString();
                                    }

                                    if (bAddCategory)
                                    {
                                        // With no level-2 column, the row attaches to the first
                                        // existing level-1 under this level 0, in code2 order,
                                        // rather than creating one.
                                        if (cmbProd_cate_name2.SelectedIndex == 0)
                                        {
                                            query = string.Empty;
                                            query = "select code, name, code2, substr(code2,1,6) as subcode2 from product_category ";
                                            query += " where";
                                            query += " code2 like CONCAT((";
                                            query += " SELECT LEFT(code2,3) FROM product_category";
                                            query += " WHERE code = " + drCategory1_Search["code"].ToString();
                                            query += " ),'%')";
                                            query += " and lv = 1";
                                            query += " order by substr(code2,1,6) asc";
                                            dtCategory2_Search = GVar.Db.GetDataTable(query, true, false);
                                            if (dtCategory2_Search != null && dtCategory2_Search.Rows.Count > 0)
                                            {
                                                drCategory2_Search = dtCategory2_Search.Rows[0];
                                                bAddCategory = false;
                                            }
                                        }
                                        // A level-1 is created only when none could be reused. Its
                                        // row is read back by iCode_P so that the level-2 insert
                                        // has its code and name.
                                        if (bAddCategory)
                                        {
                                            if (!Insert_text("1", drCategory1_Search["code"].ToString()))
                                            {
                                                result = false;
                                                AddLog(CallaVel.Properties.Resources.Str05896);
                                                break;
                                            }
                                            GetNewTable();

                                            if (!AssignData(m_ProdCate_FullPath, drCategory1_Search["code"].ToString(), m_ProdCate1_Name, m_ProdCate2_Name, "1",sCategory))              
                                            {
                                                result = false;
                                                AddLog(CallaVel.Properties.Resources.Str05896);
                                                break;
                                            }

                                            if (!DbInsert_P())
                                            {
                                                result = false;
                                                AddLog(CallaVel.Properties.Resources.Str05896);
                                                break;
                                            }

                                            query = string.Empty;
                                            query = " select code, name, code2, substr(code2,1,6) as subcode2 from product_category where lv = 1";                                           
                                            query += " and code = " + iCode_P.ToString();
                                            query += " order by substr(code2,1,6) asc";
                                            dtCategory2_Search = GVar.Db.GetDataTable(query, true, false);
                                            // The freshly inserted level-1 row is taken as the
                                            // parent of the level-2 category created next.
                                            drCategory2_Search = dtCategory2_Search.Rows[0];
                                        }

                                        // Reset again so the level-2 insert reports its own code,
                                        // not the level-1 code just created.
                                        iCode_P = 0;

                                        if (!Insert_text("2", drCategory2_Search["code"].ToString()))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }
                                        GetNewTable();

                                        if (!AssignData(m_ProdCate_FullPath, drCategory2_Search["code"].ToString(), m_ProdCate1_Name, m_ProdCate2_Name, "2", dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString()))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }

                                        if (!DbInsert_P())
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05893);
                                            break;
                                        }
                                        // The row gets the new level-2 code, and the level-0,
                                        // level-1 and level-3 names are passed along with it.
                                        m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iCode_P;                                    
                                        Search_ProdCateNameToCode(
                                            drCategory1_Search["name"].ToString(),
                                            drCategory2_Search["name"].ToString(),
                                            dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),
                                            (int)iCode_P);
                                    }
                                    else
                                    {
                                        // This path comes from a reused level-2 match with no
                                        // level-1 row. Only the level-0 name, the level-3 name and
                                        // the found code are passed on.
                                        m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iCode_P;                                     
                                        Search_ProdCateNameToCode(
                                            drCategory1_Search["name"].ToString(),
                                            dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),
                                            (int)iCode_P);
                                    }
                                }
                                else
                                {
                                    // More than one level-1 matched under this level 0. The log
                                    // names the level-0 category and the grid's level-2 cell.
                                    result = false;
                                    AddLog(string.Format(CallaVel.Properties.Resources.Str05898, drCategory1_Search["name"].ToString(), dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString()));
                                    break;
                                }
                            }
                            else if (dtCategory1_Search.Rows.Count == 0)
                            {
                                // Level 0 is missing. A new one is created from the grid's level-1
                                // name cell, and then the same level-1 and level-2 steps as the
                                // missing-level-1 branch follow.
                                iCode_P = 0;

                                //대분류 신규
                                if (!Insert_text("0", string.Empty))
                                {
                                    result = false;
                                    AddLog(CallaVel.Properties.Resources.Str05897);
                                    break;
                                }
                                GetNewTable();

                                // The level-0 insert has an empty parent code, because level 0 is
                                // the top of the tree.
                                if (!AssignData(m_ProdCate_FullPath, string.Empty, m_ProdCate1_Name, m_ProdCate2_Name, "0",dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name1.SelectedIndex]).ToString()))
                                {
                                    result = false;
                                    AddLog(CallaVel.Properties.Resources.Str05897);
                                    break;
                                }

                                if (!DbInsert_P())
                                {
                                    result = false;
                                    AddLog(CallaVel.Properties.Resources.Str05897);
                                    break;
                                }

                                query = string.Empty;
                                query = " select code, name, code2, substr(code2,1,6) as subcode2 from product_category where lv = 0";
                                query += " and code = " + iCode_P.ToString();
                                query += " order by substr(code2,1,6) asc";
                                dtCategory1_Search = GVar.Db.GetDataTable(query, true, false);
                                // The new level-0 row is read back so that its code2 prefix can
                                // anchor the level-1 and level-2 steps below.
                                drCategory1_Search = dtCategory1_Search.Rows[0];


                                // From here on the steps repeat the missing-level-1 branch, now
                                // under the newly created level 0.
                                iCode_P = 0;
                                sCategory = "";
                                dtCategory3_Search2 = null;
                                drCategory3_Search2 = null;
                                bAddCategory = true;

                                if (cmbProd_cate_name2.SelectedIndex == 0)
                                {
                                    sCategory = CallaVel.Properties.Resources.Str05892;
                                    query = string.Empty;
                                    query = "select code, name, code2, substr(code2,1,6) as subcode2 from product_category ";
                                    query += " where";
                                    query += " code2 like CONCAT((";
                                    query += " SELECT LEFT(code2,3) FROM product_category";
                                    query += " WHERE code = " + drCategory1_Search["code"].ToString();
                                    query += " ),'%')";
                                    query += " and lv = 2";
                                    query += string.Format(" and name = '{0}' ", GMod.CnvSQLData(dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(), false));
                                    query += " order by substr(code2,1,6) asc";
                                    // A new level 0 can already have descendants if code2 prefixes
                                    // overlap, so an existing level-2 name is still looked for
                                    // before creating anything.
                                    dtCategory3_Search2 = GVar.Db.GetDataTable(query, true, false);
                                    if (dtCategory3_Search2.Rows.Count > 0)
                                    {
                                        drCategory3_Search2 = dtCategory3_Search2.Rows[0];
                                        iCode_P = int.Parse(drCategory3_Search2["code"].ToString());
                                        bAddCategory = false;
                                    }
                                }
                                else
                                {
                                    sCategory = dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name2.SelectedIndex]).ToString();
                                }

                                if (bAddCategory)
                                {
                                    // With no level-2 column, the first level-1 under the new
                                    // level 0 is reused if one exists.
                                    if (cmbProd_cate_name2.SelectedIndex == 0)
                                    {
                                        query = string.Empty;
                                        query = "select code, name, code2, substr(code2,1,6) as subcode2 from product_category ";
                                        query += " where";
                                        query += " code2 like CONCAT((";
                                        query += " SELECT LEFT(code2,3) FROM product_category";
                                        query += " WHERE code = " + drCategory1_Search["code"].ToString();
                                        query += " ),'%')";
                                        query += " and lv = 1";
                                        query += " order by substr(code2,1,6) asc";
                                        dtCategory2_Search = GVar.Db.GetDataTable(query, true, false);
                                        if (dtCategory2_Search != null && dtCategory2_Search.Rows.Count > 0)
                                        {
                                            drCategory2_Search = dtCategory2_Search.Rows[0];
                                            bAddCategory = false;
                                        }
                                    }
                                    if (bAddCategory)
                                    {
                                        // A level-1 is created when none is reused, named from
                                        // sCategory.
                                        if (!Insert_text("1", drCategory1_Search["code"].ToString()))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05896);
                                            break;
                                        }
                                        GetNewTable();

                                        if (!AssignData(m_ProdCate_FullPath, drCategory1_Search["code"].ToString(), m_ProdCate1_Name, m_ProdCate2_Name, "1", sCategory))
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05896);
                                            break;
                                        }

                                        if (!DbInsert_P())
                                        {
                                            result = false;
                                            AddLog(CallaVel.Properties.Resources.Str05896);
                                            break;
                                        }

                                        query = string.Empty;
                                        query = " select code, name, code2, substr(code2,1,6) as subcode2 from product_category where lv = 1";
                                        query += " and code = " + iCode_P.ToString();
                                        query += " order by substr(code2,1,6) asc";
                                        dtCategory2_Search = GVar.Db.GetDataTable(query, true, false);
                                        drCategory2_Search = dtCategory2_Search.Rows[0];
                                    }

                                    // Reset before the final level-2 insert, as in the other
                                    // branches.
                                    iCode_P = 0;

                                    if (!Insert_text("2", drCategory2_Search["code"].ToString()))
                                    {
                                        result = false;
                                        AddLog(CallaVel.Properties.Resources.Str05893);
                                        break;
                                    }
                                    GetNewTable();

                                    if (!AssignData(m_ProdCate_FullPath, drCategory2_Search["code"].ToString(), m_ProdCate1_Name, m_ProdCate2_Name, "2", dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString()))
                                    {
                                        result = false;
                                        AddLog(CallaVel.Properties.Resources.Str05893);
                                        break;
                                    }

                                    if (!DbInsert_P())
                                    {
                                        result = false;
                                        AddLog(CallaVel.Properties.Resources.Str05893);
                                        break;
                                    }

                                    // The new level-2 code is written back, and the full name
                                    // chain is passed along with it.
                                    m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iCode_P;                                    
                                    Search_ProdCateNameToCode(
                                        drCategory1_Search["name"].ToString(),
                                        drCategory2_Search["name"].ToString(),
                                        dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),
                                        (int)iCode_P);
                                }
                                else
                                {
                                    // A reused level-2 category found by the prefix search is
                                    // recorded without creating anything.
                                    m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iCode_P;
                                    Search_ProdCateNameToCode(
                                        drCategory1_Search["name"].ToString(),
                                        dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name3.SelectedIndex]).ToString(),
                                        (int)iCode_P);
                                }
                            }
                            else
                            {
                                // More than one level-0 matched. The first match's name goes into
                                // the message before the loop stops.
                                drCategory1_Search = dtCategory1_Search.Rows[0];
                                result = false;
                                AddLog(string.Format(CallaVel.Properties.Resources.Str05898, drCategory1_Search["name"].ToString(), dataGridExcel.GetCellValue(RowIndex, dataGridExcel.Columns[cmbProd_cate_name1.SelectedIndex]).ToString()));
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no level-3 column, every import row gets the default lowest level-2 code.
                // This overwrites any code already set and ignores the level-1 and level-2
                // columns.
                for (int RowIndex = nStartRow, rowIndex_3 = 0; RowIndex < m_toIndex; RowIndex++, rowIndex_3++)
                {
                    m_dtImport.Rows[rowIndex_3]["prod_cate_code"] = iValue_Cate3;
                }
            }

            // False if any row failed. Because of the break, the rows after the failing one are
            // left unprocessed.
            return result;
        }
    }
}
