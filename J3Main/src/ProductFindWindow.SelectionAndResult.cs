/*
 * Serves as the product search dialog's finishing logic: it turns the grid's focused or selected
 * rows into a result table, lets the user add or edit products, and renders unbound grid columns.
 * DataSelect is the main path: it reads the selection, sends each row through SeletedDataImport
 * and ImportRow, or through DataSelectSet and DataSelectSet_BoxManage2 for set products, then
 * closes the window with DialogResult true. m_helper is shared by all of these. Its m_dtTable is
 * the search result, and its SelectedDataTable is the output that GetResultTable and GetResultRow
 * later expose. The category combo and the category popup both re-run the query by raising
 * btnQuery's click, and they use m_NoSelTreeYn so that a single change does not trigger the query
 * twice.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;

#endregion

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        #region DataSelect()

        /// <summary>
        /// 데이터를 선택하여 폼 종료
        /// </summary>
        private bool DataSelect()
        {
            // Set before any check, so the flag is already true even when this method returns
            // false without closing.
            m_bBtnSelectYn = true;

            #region 예외처리
            //-------------------------------------
            if (m_helper.m_dtTable == null)
            {
                return false;
            }

            double dQty;
            // Grid selection order is captured here, before AcceptChanges and before any sorting,
            // so that sort mode 0 can import rows in the order the user picked them.
            DataRowView[] g_arrDataRow = null;

            if ((m_iSelectSort == 0) && (dataGrid1.SelectedItems != null))
            {
                g_arrDataRow = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
            }


            // Pending edits such as typed quantities are committed only when the sort has not
            // changed.
            if (!bSortChanged)
            {
                m_helper.m_dtTable.AcceptChanges();
            }

            #endregion

            #region 단일선택일 때
            //-------------------------------------
            if (m_parms.IsAllowMultiSelect == false)
            {
                // A negative handle means no data row has focus, for example an empty grid or a
                // focused group row.
                int rowHandle = dataGrid1.View.FocusedRowHandle;

                if (rowHandle < 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                    return false;
                }

                // The focused handle is turned into a list index, so the row is read from
                // m_dtTable in its source order rather than its on-screen position.
                DataRow srcDataRow = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
                // Clone copies only the schema, so the result starts empty with the same columns.
                // Clearing the primary key lets the same product appear more than once, as set
                // expansion may need.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;
                string key = m_helper.GetRowKey(rowHandle);

                // Runs before qty is read, so any change it makes to the row's quantity is part
                // of dQty passed to the bundle expansion.
                ModProdFind.BarcodeApplyQty(srcDataRow, m_parms.FindText);

                // The quantity is parsed from text. It drives the per-child quantity when a set is
                // expanded.
                dQty = double.Parse(srcDataRow["qty"].ToString());

                if (key == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                    return false;
                }

                // A set_yn of "0" is a plain product. "1" takes the set-expansion path. Any other
                // value takes the BoxManage2 path when that add-on is enabled; otherwise the row
                // is imported unchanged.
                if (srcDataRow["set_yn"].ToString() == "0")
                {
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                }
                else
                {
                    if (srcDataRow["set_yn"].ToString() == "1")
                    {
                        if (m_parms.IsProdSetMulti == true)
                        {
                            // When sets must be expanded but set selection is forbidden, the
                            // dialog stays open and nothing is returned.
                            if (m_parms.IsProdSetNoSelect == true)
                            {
                                MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                                return false;
                            }
                            else
                            {
                                // DataSelectSet adds the set's children to SelectedDataTable in
                                // place of the set row. If the set has no children it returns
                                // false and the window stays open.
                                if (DataSelectSet(key, dQty) == false)
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                        }
                    }
                    else
                    {
                        if (GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                        {
                            if (m_parms.IsProdSetMulti_BoxManage2 == true)
                            {
                                if (DataSelectSet_BoxManage2(key, dQty) == false)
                                {
                                    // Here a failed expansion leaves SelectedDataTable null, and
                                    // the window still closes with DialogResult true, so
                                    // GetResultTable returns null.
                                    m_helper.SelectedDataTable = null;
                                }
                            }
                            else
                            {
                                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                            }
                        }
                        else
                        {
                            m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));
                        }
                    }
                }
            }
            #endregion
            #region 다중선택일 때
            else
            {
                // Multi-select builds its result row by row through SeletedDataImport, starting
                // from an empty table with no key.
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;

                #region 전체 품목 선택 후 '선택완료' 버튼 클릭 시
                // With IsRememberProd set, the result comes from m_SelectedItems, which are kept
                // across searches, rather than from the grid's current selection.
                if ((m_parms.IsRememberProd == true) && (m_SelectedItems != null) && (m_SelectedItems.Count > 0))
                {
                    if (m_AllDataTable == null)
                    {
                        // The table is cached on first use and read by SeletedDataImport when
                        // iType is 2. It is cleared again at the end of a successful selection.
                        m_AllDataTable = m_helper.m_dtTable;                            
                    }

                    switch (m_iSelectSort)
                    {
                        case 0: //선택항목 순
                            foreach (KeyValuePair<int, System.Data.DataRowView> row in m_SelectedItems)
                            {
                                SeletedDataImport(row.Value, 2);
                            }
                            break;
                        case 1: //품목코드1 순
                            // The sorts compare the column values as objects, so code1 order
                            // follows the default comparer for the column's type.
                            foreach (KeyValuePair<int, System.Data.DataRowView> row in m_SelectedItems.OrderBy(item => item.Value["code1"]).ToArray())
                            {
                                SeletedDataImport(row.Value, 2);
                            }
                            break;
                        case 2: //품목명/규격 순
                            foreach (KeyValuePair<int, System.Data.DataRowView> row in m_SelectedItems.OrderBy(item => item.Value["name"]).ThenBy(item => item.Value["norm"]).ToArray())
                            {
                                SeletedDataImport(row.Value, 2);
                            }
                            break;
                    }                        
                }
                #endregion
                else
                {
                    if (dataGrid1.SelectedItems.Count == 0)
                    {
                        // When nothing is selected, the focused row stands in as the selection.
                        // With no focused row either, the user is told and the dialog stays open.
                        if (dataGrid1.View.FocusedRowHandle < 0)
                        {
                            MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                            return false;
                        }

                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                        // The array is captured again because the earlier capture ran while the
                        // selection was empty.
                        if ((m_iSelectSort == 0) && (dataGrid1.SelectedItems != null))
                        {
                            g_arrDataRow = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();                    
                        }


                        // Quantities are zeroed only on this fallback path, where the focused row
                        // was selected automatically. Rows the user selected keep their quantity.
                        if (m_parms.IsQtyDefaultZero == true)
                        {
                            foreach (DataRowView row in dataGrid1.SelectedItems)
                            {
                                if (row.Row["qty"].ToString() != "0")
                                {
                                    row.Row["qty"] = 0;
                                }
                            }
                        }
                    }

                    //---------------------

                    switch (m_iSelectSort)
                    {
                        case 0: //선택항목 순

                            // The array stays null when the grid's selection was null at capture
                            // time, and then nothing is imported for sort mode 0.
                            if (g_arrDataRow != null)
                            {
                                foreach (DataRowView row in g_arrDataRow)
                                {
                                    // The bool result is ignored, so a row that fails (for example
                                    // a set with no children) is skipped and the loop goes on with
                                    // the next row.
                                    SeletedDataImport(row, 1);
                                }
                            }

                            break;
                        case 1: //품목코드1 순
                            foreach (DataRowView row in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["code1"]).ToArray())
                            {
                                SeletedDataImport(row, 1);
                            }
                            break;
                        case 2: //품목명/규격 순
                            foreach (DataRowView row in dataGrid1.SelectedItems.Cast<DataRowView>().OrderBy(item => item["name"]).ThenBy(item => item["norm"]).ToArray())
                            {
                                SeletedDataImport(row, 1);
                            }
                            break;
                    }
                }
            }
            #endregion

            // Remembered selections and the cached table are reset only after a successful select,
            // so a cancelled or failed attempt keeps them.
            if (m_parms.IsRememberProd == true)
            {
                if (m_SelectedItems != null)
                {
                    m_SelectedItems.Clear();
                    m_AllDataTable = null;
                }
            }

            // Setting DialogResult closes a modal WPF window by itself, so the caller's ShowDialog
            // returns true.
            DialogResult = true;
            this.Close();

            return true;
        }

        /// <summary>
        /// iType chooses where the row is looked up: 1 means the current search table, anything
        /// else means the cached m_AllDataTable used for remembered selections. Returns false for a
        /// null row, a missing key, a forbidden set or an empty set.
        /// </summary>
        private bool SeletedDataImport(DataRowView rowv, int iType)
        {
            if (rowv == null)
            {
                return false;
            }

            double dQty;
            string key;

            int iMode = 0;
            DataTable findDataTable;

            if (iType == 1)
            {
                findDataTable = m_helper.m_dtTable;
            }
            else
            {
                findDataTable = m_AllDataTable;
            }

            // The key is read with m_dbObject.KeyField, so it must name the column that Rows.Find
            // in ImportRow matches against the table's primary key.
            key = rowv.Row[m_dbObject.KeyField].ToString();

            if (rowv.Row["set_yn"].ToString() == "0")
            {
                iMode = 0;
            }
            else if (rowv.Row["set_yn"].ToString() == "1")
            {
                iMode = 1;
            }
            else
            {
                // Mode 2 is the BoxManage2 path. mIsStockMoveBox sends these rows down the
                // set-expansion path instead.
                iMode = 2;
                if (mIsStockMoveBox)
                {
                    iMode = 1;
                }
            }


            dQty = double.Parse(rowv.Row["qty"].ToString());

            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, "");
                return false;
            }

            if (iMode == 0)
            {
                // An explicit quantity is passed only in multi-select with the quantity column
                // visible. Otherwise ImportRow copies the row with the qty it already has.
                if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                {
                    ImportRow(findDataTable, key, dQty);
                }
                else
                {
                    ImportRow(findDataTable, key);
                }
            }
            else if (iMode == 1)
            {
                if (m_parms.IsProdSetMulti == true)
                {
                    if (m_parms.IsProdSetNoSelect == true)
                    {
                        MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                        return false;
                    }
                    else
                    {
                        if (DataSelectSet(key, dQty) == false)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    {
                        ImportRow(findDataTable, key, dQty);
                    }
                    else
                    {
                        ImportRow(findDataTable, key);
                    }
                }
            }
            else
            {
                // Both the parameter and the add-on setting must be on. Otherwise the box row is
                // imported as a plain product.
                if (m_parms.IsProdSetMulti_BoxManage2 == true && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2 == true)
                {
                    if (DataSelectSet_BoxManage2(key, dQty) == false)
                    {
                        return false;
                    }
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    {
                        ImportRow(findDataTable, key, dQty);
                    }
                    else
                    {
                        ImportRow(findDataTable, key);
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// A _qty of -1 means no quantity was given, so the row keeps its own qty. Any other value
        /// overwrites it. Rows.Find needs findDatable to have a primary key.
        /// </summary>
        private void ImportRow(DataTable findDatable, string code, double _qty = -1)
        {
            DataRow dr = findDatable.Rows.Find(code);

            // The quantity is written to the source row itself, so the search table's value
            // changes as well as the copied row's.
            if (_qty != -1 && dr != null)
            {
                dr["qty"] = _qty;
            }

            // A row found in the in-memory table is copied. Otherwise the product is loaded from
            // the database by code with the same select used by the search.
            if (dr != null && dr.Table.Rows.Count > 0)
            {
                m_helper.SelectedDataTable.ImportRow(dr);
                return;
            }

            /////////////////////////


            string sGetSql = "";

            sGetSql = ModProdFind.GetSqlSelect(m_parms, m_iOcode, false);

            sGetSql = sGetSql + " WHERE a.code = " + code;

            System.Data.DataRow row = GVar.Db.GetDataRow(sGetSql);
            // The qty column is added to the fetched row's table so the row fits the result
            // schema; with no quantity given it is 0, the grid's default.
            row.Table.Columns.Add("qty", typeof(double));
            // For example, a call with no quantity stores 0, while a call with _qty 3 stores 3.
            row["qty"] = _qty == -1 ? 0 : _qty;
            m_helper.SelectedDataTable.ImportRow(row);
        }

        /// <summary>
        /// Used when the search finds nothing. It loads the product with code 1 for the target
        /// office, renames it to the search text, and returns it as the single result.
        /// </summary>
        private bool DataSelectEmpty()
        {
            #region 전송할 쿼리

            string sSql = string.Empty;

            // The select returns qty and jqty as literal zeros so the row has the same quantity
            // columns as a normal search result.
            sSql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty,  0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn FROM product_m as a ";
            sSql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sSql = sSql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string sWhere = string.Empty;
            sWhere += " AND a.code = 1";

            // A positive m_parms.Ocode chooses the office. Otherwise the logged-in user's office
            // is used. The same rule is repeated in both set-expansion queries.
            if (m_parms.Ocode > 0)
            {
                sWhere += " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                sWhere += " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }


            // RefreshSheetCommon fills m_helper.m_dtTable from this query. The rest of this method
            // reads that table.
            m_helper.RefreshSheetCommon(sSql, sWhere, txtFind.Text, searchLimitBox, false, "", m_parms.IsAllowProdAddNew, "", "", null, false, false, false, false, true);

            #endregion


            //-----------------------------------------------
            if (m_helper.m_dtTable.Rows.Count == 0)
            {
                // With no row the window closes without DialogResult being set, yet the method
                // still returns true.
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                this.Close();
            }
            else
            {
                DataRow dr = m_helper.m_dtTable.Rows[0];

                // The quantity becomes 1 unless the caller asked for zero default quantities, in
                // which case it keeps the select's 0.
                if (!m_parms.IsQtyDefaultZero)
                {
                    dr["qty"] = 1;
                }
                dr["name"] = txtFind.Text.ToString();

                // Changes are committed before cloning and importing, so the row is copied with
                // its changed name and quantity as its current values.
                m_helper.m_dtTable.AcceptChanges();
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;
                string key = m_helper.GetRowKey(0);
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(key));

                DialogResult = true;
                this.Close();
            }
            return true;
        }

        /// <summary>
        /// True when customer_x_product has at least one row for this customer and the current
        /// business mode.
        /// </summary>
        private bool IsCustProdYN(int _Ccode)
        {
            #region
            string sSelect = "select ccode from customer_x_product where ccode = " + _Ccode + " AND biztype = " + ((int)m_parms.BizMode);


            if (GVar.Db.GetDataTable(sSelect).Rows.Count == 0)
            {
                return false;
            }
            return true;
            #endregion
        }

        /// <summary>
        /// True when customer_x_product_category has at least one row for this customer, whatever
        /// the business mode.
        /// </summary>
        private bool IsCustProdCateYN(int _Ccode)
        {
            #region
            string sSelect = @"select nidx from customer_x_product_category where ccode = " + _Ccode;

            if (GVar.Db.GetDataTable(sSelect).Rows.Count == 0)
            {
                return false;
            }
            return true;
            #endregion
        }

        /// <summary>
        /// 묶음품목 재고처리 전용
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_dqty"></param>
        private bool DataSelectSet(string _sCode, double _dqty)
        {
            #region 전송할 쿼리
            DataTable dtfTable;

            string sSql = ModProdFind.GetSqlSelect(m_parms, m_iOcode, false);
            // Loads each child product of the set _sCode through product_set, restricted to the
            // chosen office.
            sSql = sSql + " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";

            if (m_parms.Ocode > 0)
            {
                sSql = sSql + " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                sSql = sSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }

            dtfTable = GVar.Db.GetDataTable(sSql);

            // A set with no children returns false, and the callers treat that as a failed
            // selection.
            if (dtfTable.Rows.Count == 0)
            {
                return false;
            }

            string str1;

            if (dtfTable != null)
            {
                // qty is always added to the freshly loaded table. child_seq and set_cnt are added
                // to both this table and the result table only when missing, so repeated calls do
                // not add them twice.
                DataColumn colQty = new DataColumn("qty", typeof(double));
                colQty.DefaultValue = 0;
                dtfTable.Columns.Add(colQty);

                colQty = new DataColumn("child_seq", typeof(int));
                colQty.DefaultValue = 0;
                if (!dtfTable.Columns.Contains(colQty.ColumnName))
                {
                    dtfTable.Columns.Add(colQty);
                }

                DataColumn colSrcQty = new DataColumn("child_seq", typeof(int));
                colSrcQty.DefaultValue = 0;
                if (!m_helper.SelectedDataTable.Columns.Contains(colSrcQty.ColumnName))
                {
                    m_helper.SelectedDataTable.Columns.Add(colSrcQty);
                }

                colQty = new DataColumn("set_cnt", typeof(int));
                colQty.DefaultValue = 0;
                if (!dtfTable.Columns.Contains(colQty.ColumnName))
                {
                    dtfTable.Columns.Add(colQty);
                }

                colSrcQty = new DataColumn("set_cnt", typeof(int));
                colSrcQty.DefaultValue = 0;
                if (!m_helper.SelectedDataTable.Columns.Contains(colSrcQty.ColumnName))
                {
                    m_helper.SelectedDataTable.Columns.Add(colSrcQty);
                }

            }


            // Each expanded set gets the next number. Rows can then be grouped by the set they
            // came from, in the order the sets were selected.
            m_iSet_Cnt = m_iSet_Cnt + 1;

            for (int i = 0; i < dtfTable.Rows.Count; i++)
            {
                str1 = string.Empty;
                DataRow dr = dtfTable.Rows[i];

                sSql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dr["code"].ToString());

                System.Data.DataRow row = GVar.Db.GetDataRow(sSql);

                if (row != null)
                {
                    str1 = row["child_qty"].ToString();

                    // The child quantity is multiplied by the set quantity. For example, 3 sets
                    // with a child_qty of 2 give a qty of 6.
                    dr["qty"] = _dqty * GMod.ConvertToDouble(str1);
                    dr["child_seq"] = row["child_seq"].ToString();
                    dr["set_cnt"] = m_iSet_Cnt;
                }

                row.Table.Dispose();

                // A child already in the result, for example shared by two selected sets, is
                // merged: its quantity is added to an existing row's qty instead of importing a
                // second row.
                DataRow[] drp = m_helper.SelectedDataTable.Select(string.Format("pcode = " + dr["code"].ToString()));

                if (drp.Length > 0)
                {
                    DataRow srcRow = drp[drp.Length - 1];
                    int iNumRow = dataGrid1.GetRowHandleByListIndex(m_helper.SelectedDataTable.Rows.IndexOf(srcRow));
                    // The cast to double needs qty to hold a double in both rows, which the
                    // typeof(double) column added above ensures for dtfTable.
                    m_helper.SelectedDataTable.Rows[iNumRow]["qty"] = (double)m_helper.SelectedDataTable.Rows[iNumRow]["qty"] + (double)dr["qty"];
                }
                else
                {
                    m_helper.SelectedDataTable.ImportRow(dr);
                }
            }

            if (m_helper.SelectedDataTable.Rows.Count > 0)
            {
                // Rows are ordered by set number and then by the child's position in the set.
                // ToTable(true) also drops rows whose values match in every column, and it
                // replaces SelectedDataTable with a new table.
                m_helper.SelectedDataTable.DefaultView.Sort = "set_cnt, child_seq";
                m_helper.SelectedDataTable = m_helper.SelectedDataTable.DefaultView.ToTable(true);
            }

            return true;
            #endregion
        }

        /// <summary>
        /// 묶음품목 출고관리 전용
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_dqty"></param>
        private bool DataSelectSet_BoxManage2(string _sCode, double _dqty)
        {
            #region 전송할 쿼리
            DataTable dtfTable;

            // The children are found with a join on product_set rather than a subquery, and unlike
            // DataSelectSet nothing is merged or sorted.
            string sSql = ModProdFind.GetSqlSelect(m_parms, m_iOcode, false);

               
            sSql += @"  INNER JOIN product_set as s ON (s.child_pcode = a.code )";
            sSql = sSql + " WHERE s.parent_pcode = " + _sCode;

            if (m_parms.Ocode > 0)
            {
                sSql = sSql + " AND b.ocode = " + m_parms.Ocode;
            }
            else
            {
                sSql = sSql + " AND b.ocode = " + GVar.LoginUser.OfficeCode;
            }

            dtfTable = GVar.Db.GetDataTable(sSql);

            if (dtfTable.Rows.Count == 0)
            {
                return false;
            }

            string str1;

            if (dtfTable != null)
            {
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                dtfTable.Columns.Add(col);
            }

            for (int i = 0; i < dtfTable.Rows.Count; i++)
            {
                str1 = string.Empty;
                DataRow dr = dtfTable.Rows[i];

                sSql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(dr["code"].ToString());

                str1 = GVar.Db.ExecuteScalar(sSql, false).ToString();

                // An empty result counts as a child quantity of 1. For example, with _dqty 2 the
                // child gets a qty of 2.
                if (str1 == "")
                {
                    str1 = "1";
                }

                dr["qty"] = (_dqty) * double.Parse(str1);

                // Each child is imported separately, so a child shared by several selected sets
                // appears once per set.
                m_helper.SelectedDataTable.ImportRow(dr);
            }

            #endregion

            return true;
        }

        #endregion
        #region DataAdd()

        /// <summary>
        /// 제품 추가
        /// </summary>
        private bool DataAdd()
        {
            string sSQL = string.Empty;
            string cCode = string.Empty;

            //---------------------------------------
            ProductSaveWindow win = new ProductSaveWindow(SaveMode.ADDNEW);
            win.Owner = this;
            // The new product's name starts as the search text, so a product that was not found
            // can be created straight from the search.
            win.txtName.Text = m_parms.FindText;

            // Index 0 of the combo is skipped. For any later item, the matching level-2 category
            // is looked up by code2 and preselected in the new-product window.
            if (cmbProduct.SelectedIndex > 0)
            {
                #region SQL Where 구성
                sSQL = "SELECT a.code FROM product_category AS a";
                // Single quotes are doubled so that the value stays inside the SQL string literal.
                sSQL += " WHERE a.code2 = '" + (cmbProduct.SelectedValue?.ToString() ?? "").Replace("'", "''") + "'";
                sSQL += " AND a.lv = 2";
                #endregion

                cCode = GVar.Db.ExecuteScalar(sSQL, false);

                // An empty scalar means no matching category, and the window then opens without a
                // preset category.
                if (cCode != "")
                {
                    win.Cate_code = int.Parse(cCode);
                }
            }

            if (win.ShowDialog() != true)
            {
                return false;
            }

            //---------------------------------------
            string code = win.Code;
            // The new product is added to the grid only after the save window reports success.
            RefreshSheetRow(code, SaveMode.ADDNEW);

            //---------------------------------------
            return true;
        }

        #endregion
        #region DataEdit()

        /// <summary>
        /// 데이터 수정
        /// </summary>
        private bool DataEdit(int _rowHandle)
        {
            //---------------------------------------
            string key = m_helper.GetRowKey(_rowHandle);

            // GetRowKey returns null when the handle does not refer to a data row.
            if (key == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }
            //---------------------------------------
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                //-------------------
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
                {
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        #region 묶음(세트)상품 수정창 열기
                        ProductSetSaveWindow win = new ProductSetSaveWindow(SaveMode.EDIT, 1);
                        win.Owner = this;
                        win.Code = key;
                        // The editor opens with focus on the column the user was in.
                        win.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;
                        //---------------------------------------
                        if (win.ShowDialog() != true)
                        {
                            return false;
                        }
                        //---------------------------------------
                        RefreshSheetRow(key, SaveMode.EDIT);
                        #endregion
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                //-------------------
                else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                {
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        #region 묶음(세트)상품 수정창 열기
                        ProductSetSaveWindow win = new ProductSetSaveWindow(SaveMode.EDIT, 2);
                        // This editor is owned by this window's owner rather than by the search
                        // window itself.
                        win.Owner = this.Owner;
                        win.Code = key;
                        //---------------------------------------
                        if (win.ShowDialog() != true)
                        {
                            return false;
                        }
                        //---------------------------------------
                        RefreshSheetRow(key, SaveMode.EDIT);
                        #endregion
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                #region 일반 품목 수정창 열기
                {
                    ProductSaveWindow win = new ProductSaveWindow(SaveMode.EDIT);
                    win.Owner = this;
                    win.Code = key;
                    //---------------------------------------
                    if (win.ShowDialog() != true)
                    {
                        return false;
                    }
                    //---------------------------------------
                    RefreshSheetRow(key, SaveMode.EDIT);
                }
                #endregion
            }
            else
            {
                //-------------------
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
                {
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        #region 묶음(세트)상품 수정창 열기
                        // Read-only view, so the row is not reloaded after the window closes.
                        ProductSetSaveWindow win = new ProductSetSaveWindow(SaveMode.VIEW, 1);
                        win.Owner = this;
                        win.Code = key;
                        win.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;
                        //---------------------------------------
                        if (win.ShowDialog() != true)
                        {
                            return false;
                        }

                        #endregion
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                //-------------------
                else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                {
                    MessageBox.Show(Properties.Resources.Str05866 + "\n\n" + Properties.Resources.Str05867, Properties.Resources.Str01055);
                    return false;
                }
                else
                #region 일반 품목 수정창 열기
                {
                    ProductSaveWindow win = new ProductSaveWindow(SaveMode.EDIT);
                    win.Owner = this;
                    win.Code = key;
                    //---------------------------------------
                    if (win.ShowDialog() != true)
                    {
                        return false;
                    }
                    //---------------------------------------
                    RefreshSheetRow(key, SaveMode.EDIT);
                }
                #endregion
            }
            //---------------------------------------
            return true;
        }

        #endregion

        #region 결과 데이터 Row를 리턴
        /// <summary>
        /// 결과 데이터 Row를 리턴
        /// </summary>
        /// <returns></returns>
        public DataRow GetResultRow()
        {
            // The row is built by m_helper from the result. It is meaningful only after a
            // successful DataSelect or DataSelectEmpty.
            return m_helper.GetResultRowCommon();
        }

        #endregion
        #region 결과 데이터 Table을 리턴 
        /// <summary>
        /// 결과 데이터 Table을 리턴
        /// </summary>
        /// <returns></returns>
        public DataTable GetResultTable()
        {
            // May be null after a failed BoxManage2 expansion in single select, even though the
            // dialog returned true.
            return m_helper.SelectedDataTable;
        }

        #endregion

        public string GetResultCallType()
        {
            // The call type is kept by m_helper and passed through unchanged.
            return m_helper.CallType;
        }

        #region GRID이벤트
        /// <summary>
        /// The same handler supplies two kinds of unbound values: a color built from color_code for
        /// every column it is asked about, and USD prices when m_bAllalorOptionYn is set.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            #region 칼럼의 바인딩 설정값
            if (e.IsGetData == true)
            {
                #region 제품 구분 색상표시.
                // GetBytes returns the integer's bytes in machine order. On a little-endian
                // machine, 0x11223344 gives A=0x44, R=0x33, G=0x22 and B=0x11.
                byte[] color = BitConverter.GetBytes(Int32.Parse(e.GetListSourceFieldValue("color_code").ToString()));

                System.Windows.Media.Color elementColor;
                elementColor = new System.Windows.Media.Color();

                elementColor.A = color[0];


                elementColor.R = color[1];
                elementColor.G = color[2];
                elementColor.B = color[3];

                e.Value = elementColor;

                #endregion
            }
            else
            {
                // A value set on the unbound column is written back to color_code for that row.
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }
            #endregion

            #region 무토옵션입니다.
            //---------------------------------
            if (m_bAllalorOptionYn == true)
            {
                // The price columns are computed only, so writes to them are ignored.
                if (e.IsSetData == true)
                {
                    return;
                }

                double dExchange = 0;
                double dDollar = 0;
                double dWon = 0;

                dExchange = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("무토달러환율", "0"));
                // The absolute value means a negative configured rate still gives positive prices.
                dExchange = System.Math.Abs(dExchange);

                //---------------------------------
                if (e.Column == this.col_saleprice_usd)
                {
                    dWon = (double)e.GetListSourceFieldValue("saleprice");

                    // A rate of 0 shows 0 instead of dividing by zero. With a rate of 1300, a
                    // saleprice of 13000 shows as 10.
                    if (dExchange == 0)
                    {
                        e.Value = 0;
                    }
                    else
                    {
                        e.Value = dWon / dExchange;
                    }
                }

                //---------------------------------
                if (e.Column == this.col_buyprice_usd)
                {
                    dWon = (double)e.GetListSourceFieldValue("buyprice");

                    if (dExchange == 0)
                    {
                        e.Value = 0;
                        return;
                    }

                    e.Value = dWon / dExchange;
                }

            }
            #endregion
        }
        #endregion

        #region 트리Tree의 이벤트

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region 트리 선택 비활성화

            // An event with no removed items, such as the first assignment, does not start a
            // query.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            // Set by btnProduct_Click while it assigns SelectedValue, because that method runs the
            // query itself.
            if (m_NoSelTreeYn == true)
            {
                return;
            }

            if (GVar.ConfigDB.AddonAskjay == true)
            {
                if (m_bIsTxtFindChanging == true)
                {
                    return;
                }
            }

            #endregion

            // Stays true for the whole query and refocus sequence below.
            m_NoSelComboYn = true;

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());

            }
            else
            {
                // A null selection keeps the previously stored value, with "-1" when nothing was
                // ever stored.
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Raising the click event runs the same query handler the Query button uses.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            dataGrid1.View.Focus();
            m_NoSelComboYn = false;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The category is picked in a popup owned by this window's owner. Cancelling leaves
            // the combo and the stored value as they were.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;

            if (win.ShowDialog() == true)
            {
                m_NoSelTreeYn = true;

                // Assigning SelectedValue fires cmbProduct_SelectionChanged, which returns at once
                // because m_NoSelTreeYn is set, so the query runs only once, below.
                cmbProduct.SelectedValue = win.Code2_Sub_Result;
                if (cmbProduct.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());

                //포커스가 없는상태로 HOME이나 END키를 누르면 프로그램이 Crash
                dataGrid1.View.Focus();
                m_NoSelTreeYn = false;

            }
        }
        #endregion
    }
}
