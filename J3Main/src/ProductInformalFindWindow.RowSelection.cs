/*
 * Handles a chosen product row in the find window and a few related actions. By the row's set_yn
 * value, the chosen row goes into m_helper.SelectedDataTable as one product, or is expanded into
 * its child products from product_set. Callers read that table back through GetResultTable and
 * GetResultRow. DataSelectEmpty puts a single row, named after the search text, into the result
 * and closes the dialog. DataAdd and DataEdit open save windows and refresh the edited grid row.
 * The grid event handlers fill unbound columns and save combo and checkbox settings to m_cfgForm,
 * then usually re-run the search by raising btnQuery's click.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductInformalFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class ProductInformalFindWindow : Window, IFindWindow
    {
        /// <summary>
        /// Expands a package into its child products. It copies each child into
        /// m_helper.SelectedDataTable with qty set to the ordered quantity times that child's
        /// child_qty ratio. For example, _dqty 3 and child_qty 2 gives qty 6; an empty ratio counts
        /// as 1 and gives 3. It returns false when the package has no children in the office, so
        /// the caller stops. Unlike DataSelectSet, it adds no set_cnt or child_seq and does not
        /// re-sort the result.
        /// </summary>
        private bool DataSelectSet_BoxManage2(string _sCode, double _dqty)
        {
            string sql;
            DataTable dt;

            // The appended join and WHERE clause use aliases a (product) and b (per-office
            // detail), which the base select must define.
            sql = ModProdFindInformal.GetSqlSelect(m_parms, m_iOcode);
            sql += "  INNER JOIN product_set as s ON (s.child_pcode = a.code )";
            sql += " WHERE s.parent_pcode = " + _sCode;

            // Office filter used throughout this window: an explicit positive Ocode from the
            // parameters wins; otherwise the logged-in user's office is used.
            if (m_parms.Ocode > 0)
            {
                sql += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sql += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dt = GVar.Db.GetDataTable(sql);

            if (dt.Rows.Count == 0) { return false; }

            if (dt != null)
            {
                // The query result has no qty column, so one is added with default 0. This gives
                // every child row a quantity slot before it is copied.
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                dt.Columns.Add(col);
            }

            for (int idx = 0; idx < dt.Rows.Count; idx++)
            {
                string sRatioStr = string.Empty;
                DataRow row = dt.Rows[idx];

                // The ratio is read per child with its own query, keyed on the parent code and
                // this child's code.
                sql = "select ps.child_qty from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " +int.Parse(row["code"].ToString()).ToString();
                sRatioStr = GVar.Db.ExecuteScalar(sql).ToString();

                 if (sRatioStr == "")
                 {
                    sRatioStr = "1";
                 }

                row["qty"] = _dqty * double.Parse(sRatioStr);
                // DataTable.ImportRow copies values only into columns the selected table shares by
                // name, so qty carries over only if SelectedDataTable has a qty column. Rows are
                // appended to any earlier selections.
                m_helper.SelectedDataTable.ImportRow(row);
            }

            return true;
        }

        /// <summary>
        /// Adds the row the user picked to the selection. iType 1 reads from the helper's grid
        /// table; any other value reads from m_AllDataTable. A package is treated as a set when
        /// mIsStockMoveBox is on. For example, set_yn "2" in stock-move-box mode goes through the
        /// set branch, so it is expanded by DataSelectSet if IsProdSetMulti is set. Returns false
        /// when nothing is added or the user is told the choice is blocked.
        /// </summary>
        private bool SeletedDataImport(DataRowView rowv, int iType)
        {
            if (rowv == null) { return false; }

            double dQty;
            string sSelectCode;
            int iSetYn = 0;
            DataTable sourceDataTable;
            
            if (iType == 1)
            {
                sourceDataTable = m_helper.m_dtTable;
            }
            else
            {
                sourceDataTable = m_AllDataTable;
            }

            sSelectCode = rowv.Row[m_dbObject.KeyField].ToString();

            // set_yn "0" is a plain product and "1" is a set. Any other value, including empty, is
            // handled as a package.
            if (rowv.Row["set_yn"].ToString() == "0")
            {
                iSetYn = 0;
            }
            else if (rowv.Row["set_yn"].ToString() == "1") // set
            {
                iSetYn = 1;  
            }
            else // package
            {
                iSetYn = 2;

                if (mIsStockMoveBox)
                {
                    iSetYn = 1;
                }
            }

            // double.Parse throws if the row's qty is empty or not numeric.
            dQty = double.Parse(rowv.Row["qty"].ToString());

            if (sSelectCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return false;
            }

            // The row's qty is passed on only when both multi-select and the quantity column are
            // on. Otherwise -1 tells ImportRow to keep the quantity already on the row.
            if (iSetYn == 0)
            {
                if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                {
                    ImportRow(sourceDataTable, sSelectCode, dQty);
                }
                else
                {
                    ImportRow(sourceDataTable, sSelectCode, -1);
                }
            }
            else if (iSetYn == 1)
            {
                // With IsProdSetMulti a set is replaced by its children. IsProdSetNoSelect forbids
                // picking a set at all and shows a message instead.
                if (m_parms.IsProdSetMulti)
                {
                    if (m_parms.IsProdSetNoSelect)
                    {
                        MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                        return false;
                    }
                    else
                    {
                        if (DataSelectSet(sSelectCode, dQty) == false) { return false; }
                    }
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    {
                        ImportRow(sourceDataTable, sSelectCode, dQty);
                    }
                    else
                    {
                        ImportRow(sourceDataTable, sSelectCode, -1);
                    }
                }
            }
            else
            {
                // A package is expanded only when both the call parameter and the addon setting
                // are on. Otherwise it is imported like a single product.
                if (m_parms.IsProdSetMulti_BoxManage2 && GVar.ConfigDB.AddonIsProdSetMulti_BoxManage2)
                {
                    if (DataSelectSet_BoxManage2(sSelectCode, dQty) == false) { return false; }
                }
                else
                {
                    if (m_parms.IsAllowMultiSelect && m_parms.IsMultiQtyView)
                    {
                        ImportRow(sourceDataTable, sSelectCode, dQty);
                    }
                    else
                    {
                        ImportRow(sourceDataTable, sSelectCode, -1);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies one product, looked up by key, into the selected table. Rows.Find needs
        /// findDatable to have a primary key on the code column. A found row has its qty
        /// overwritten in the source table itself when _qty is not -1, so the grid shows the new
        /// quantity too. When no row is found, the product is read from the database instead.
        /// </summary>
        private void ImportRow(DataTable findDatable, string code, double _qty = -1)
        {
            DataRow findRow = findDatable.Rows.Find(code);

            if (_qty != -1)
            {
                if (findRow != null)
                {
                    findRow["qty"] = (double)_qty;
                }
            }

            // A row found in the source table is copied and the method ends without a database
            // query.
            if (findRow != null && findRow.Table.Rows.Count > 0)
            {
                m_helper.SelectedDataTable.ImportRow(findRow);
                return;
            }

            // Fallback: reload the product by code with the same base select the grid uses.
            string sql = ModProdFindInformal.GetSqlSelect(m_parms,m_iOcode);

            sql += " WHERE a.code = " + code;
           
            findRow = GVar.Db.GetDataRow(sql);

            // A fresh row read from the database has no qty column, so it is added here before
            // being set. When _qty is -1 the quantity is 0, the grid's default.
            findRow.Table.Columns.Add("qty", typeof(double));
            findRow["qty"] = _qty == -1 ? 0 : (double)_qty;

            m_helper.SelectedDataTable.ImportRow(findRow);
        }

        /// <summary>
        /// Used when the search finds nothing: product code 1 is loaded as a template. Its name is
        /// replaced with the search text, and qty becomes 1 unless IsQtyDefaultZero is set. It
        /// becomes the only selected row, and the dialog closes with DialogResult true. If the
        /// template row is missing, a message is shown and the window closes without a result. The
        /// method always returns true.
        /// </summary>
        private bool DataSelectEmpty()
        {
            #region 공통 초기화
            string sql = string.Empty;

            // Constant columns such as qty, jqty and lastyn are selected so the template row has
            // the same columns the grid and the result table expect.
            sql = "SELECT  a.*, b.*, c.* , d.comp_name as cust_buy_name, 0 as qty, 0 as jqty, h.name as tax_name, '' as maker_code_name, '0' as lastyn  FROM product_m as a ";
            sql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            sql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
            sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");
            sql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";

            string sWhere = string.Empty;

            // The filter pins the template to product code 1 in the chosen office.
            sWhere += " AND a.code = 1";

            if (m_parms.Ocode > 0)
            {
                sWhere += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sWhere += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            m_helper.RefreshSheetCommon(sql, sWhere, txtFind.Text.ToString(),
                searchLimitBox, false, "", m_parms.IsAllowProdAddNew, "", "", null, false, false, false, false, true);

            #endregion

            if (m_helper.m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str03671, Properties.Resources.Str01055);
                Close();
            }
            else
            {
                DataRow row =  m_helper.m_dtTable.Rows[0];
                if(m_parms.IsQtyDefaultZero == false){
                    row["qty"] = 1;
                }
                row["name"] = txtFind.Text.ToString();
                // The name and qty edits are accepted before Clone. Clone copies only the schema,
                // so the selected table starts empty. Clearing its PrimaryKey lets it hold rows
                // with the same code.
                m_helper.m_dtTable.AcceptChanges();
                m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
                m_helper.SelectedDataTable.PrimaryKey = null;
                // The key of grid row handle 0 is used to find the template row in the source
                // table for import.
                string _retRowKey = m_helper.GetRowKey(0);
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(_retRowKey));
                DialogResult = true;
                Close();
            }
            return true;
        }


        /// <summary>
        /// True when customer_x_product has at least one row for this customer and the current
        /// business mode.
        /// </summary>
        private bool IsCustProdYN(int _Ccode)
        {
            string sql;

            sql = "select ccode from customer_x_product where ccode = " + _Ccode.ToString() + " AND biztype = " + ((int)m_parms.BizMode).ToString();
            
            if(GVar.Db.GetDataTable(sql).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when customer_x_product_category has at least one row for this customer; business
        /// mode is not checked here.
        /// </summary>
        private bool IsCustProdCateYN(int _Ccode)
        {
            string sql;

            sql = "select nidx from customer_x_product_category where ccode = " + _Ccode.ToString();

            if (GVar.Db.GetDataTable(sql).Rows.Count == 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Expands a set into its child products and appends them to the selected table, each with
        /// a quantity of ordered qty times child_qty. Each child also gets child_seq from
        /// product_set and set_cnt, a running number that tells separate set selections apart.
        /// Afterwards the whole selection is re-sorted and replaced with a new table. Returns false
        /// when the set has no children in the office.
        /// </summary>
        private bool DataSelectSet(string _sCode, double _dqty)
        {
            string sql;
            DataTable dt;

            sql = ModProdFindInformal.GetSqlSelect(m_parms, m_iOcode);
            sql += " where a.code in (select ps.child_pcode from product_set as ps where ps.parent_pcode = " + _sCode + ")";

            if (m_parms.Ocode > 0)
            {
                sql += " AND b.ocode = " + m_parms.Ocode.ToString();
            }
            else
            {
                sql += " AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            dt = GVar.Db.GetDataTable(sql);

            if (dt.Rows.Count == 0) { return false; }

            // child_seq and set_cnt must exist in both dt and SelectedDataTable. ImportRow drops
            // values for columns the target lacks, so without this the sort below would have
            // nothing to sort on.
            if (dt != null)
            {
                DataColumn col = new DataColumn("qty", typeof(double));
                col.DefaultValue = 0;
                dt.Columns.Add(col);

                col = new DataColumn("child_seq", typeof(int));
                col.DefaultValue = 0;

                if (!dt.Columns.Contains(col.ColumnName))
                {
                    dt.Columns.Add(col);
                }

                DataColumn col2 = new DataColumn("child_seq", typeof(int));
                col2.DefaultValue = 0;

                if (!m_helper.SelectedDataTable.Columns.Contains(col2.ColumnName))
                {
                    m_helper.SelectedDataTable.Columns.Add(col2);
                }

                col = new DataColumn("set_cnt", typeof(int));
                col.DefaultValue = 0;

                if (!dt.Columns.Contains(col.ColumnName))
                {
                    dt.Columns.Add(col);
                }

                DataColumn col3 = new DataColumn("set_cnt", typeof(int));
                col3.DefaultValue = 0;

                if (!m_helper.SelectedDataTable.Columns.Contains(col3.ColumnName))
                {
                    m_helper.SelectedDataTable.Columns.Add(col3);
                }
            }

            // m_iSet_Cnt goes up once per expanded set. With two sets picked in turn, the first
            // set's children carry 1 and the second set's children carry 2.
            m_iSet_Cnt++;

            for (int idx = 0; idx < dt.Rows.Count; idx++)
            {
                string sRatioStr = string.Empty;
                DataRow row = dt.Rows[idx];

                // Reads the ratio and the ordering sequence for this child under this parent.
                sql = "select ps.child_qty, ps.child_seq, 0 AS set_cnt from product_set as ps where ps.parent_pcode = " + _sCode + " and child_pcode = " + int.Parse(row["code"].ToString()).ToString();
                DataRow _childRow = GVar.Db.GetDataRow(sql);

                if (_childRow != null)
                {
                    sRatioStr = _childRow["child_qty"].ToString();
                    // Example: _dqty 2 and child_qty 5 give qty 10.
                    row["qty"] = _dqty * GMod.ConvertToDouble(sRatioStr);
                    row["child_seq"] = _childRow["child_seq"].ToString();
                    row["set_cnt"] = m_iSet_Cnt;
                }

                _childRow.Table.Dispose();

                m_helper.SelectedDataTable.ImportRow(row);
            }

            if (m_helper.SelectedDataTable.Rows.Count > 0)
            {
                // Sorting by set_cnt then child_seq keeps each set's children together and in
                // product_set order. ToTable(true) builds a new table with distinct rows only.
                // SelectedDataTable then points to that new table, and any code still holding the
                // old reference sees the old one.
                m_helper.SelectedDataTable.DefaultView.Sort = "set_cnt, child_seq";
                m_helper.SelectedDataTable = m_helper.SelectedDataTable.DefaultView.ToTable(true);
            }

            return true;
        }

        /// <summary>
        /// Opens the new-product window with the search text as the name. When a category other
        /// than the first combo entry is chosen, its level-2 category code is passed in. After a
        /// successful save, the new product's row is refreshed into the grid. Returns false if the
        /// window is cancelled.
        /// </summary>
        private bool DataAdd()
        {
            string sql = string.Empty;
            string cate_code = string.Empty;

            ProductSaveWindow saveWindow = new ProductSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this;

            saveWindow.txtName.Text = m_parms.FindText;

            if (cmbProduct.SelectedIndex > 0)
            {
                sql = "SELECT a.code FROM product_category AS a";
                // Single quotes in the combo value are doubled so the literal stays inside its
                // quotes in the SQL.
                sql += " WHERE a.code2 = '" + Convert.ToString(cmbProduct.SelectedValue).Replace("'", "''") + "'";
                sql += " AND a.lv = 2";
                cate_code = GVar.Db.ExecuteScalar(sql);

                // An empty scalar means no level-2 category matched, and the save window keeps its
                // own default category.
                if (cate_code != "")
                {
                    saveWindow.Cate_code = int.Parse(cate_code);
                }
            }

            if (saveWindow.ShowDialog() != true) { return false; }

            string code = saveWindow.Code;
            RefreshSheetRow(code, SaveMode.ADDNEW);
            return true;
        }

        /// <summary>
        /// Opens the edit window that fits the row's set_yn: 1 is a set, 2 is a package, anything
        /// else is a plain product. Without AddonMarsaYn a set opens only for viewing and a
        /// package cannot be edited.
        /// </summary>
        private bool DataEdit(int _rowHandle)
        {
            // A null key means no row is at this handle, so the user is asked to select one.
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            if (GVar.ConfigDB.AddonMarsaYn)
            {

                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
                {
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // FirstFocusFieldName passes the grid's current column, so the set window
                        // can focus the same field. The grid row is refreshed only after a
                        // confirmed save.
                        if (new ProductSetSaveWindow(SaveMode.EDIT, 1, "") { Owner = this, Code = code, FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName }.ShowDialog() != true) { return false; }
                        RefreshSheetRow(code, SaveMode.EDIT);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                {
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        // This package window is owned by this window's own owner, unlike the
                        // other edit windows, which are owned by this window.
                        if (new ProductSetSaveWindow(SaveMode.EDIT, 2, "") { Owner = Owner, Code = code }.ShowDialog() != true) { return false; }
                        RefreshSheetRow(code, SaveMode.EDIT);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    if (new ProductSaveWindow(SaveMode.EDIT) { Owner = this, Code = code }.ShowDialog() != true) { return false; }
                    RefreshSheetRow(code, SaveMode.EDIT);
                }
            }
            else
            {
                if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "1")
                {
                    if (GVar.ConfigDB.AddonProductSet)
                    {
                        // In view mode nothing is saved, so the grid row is not refreshed.
                        if (new ProductSetSaveWindow(SaveMode.VIEW, 1, "") { Owner = this, Code = code, FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName }.ShowDialog() != true) { return false; }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                        return false;
                    }
                }
                else
                {
                    if (dataGrid1.GetCellValue(_rowHandle, "set_yn").ToString() == "2")
                    {
                        MessageBox.Show(Properties.Resources.Str05866 + "\n\n" + Properties.Resources.Str05867, Properties.Resources.Str01055);
                        return false;
                    }
                    else
                    {
                        if (new ProductSaveWindow(SaveMode.EDIT) { Owner = this, Code = code }.ShowDialog() != true) { return false; }
                        RefreshSheetRow(code, SaveMode.EDIT);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// These three accessors are read by the caller after the dialog closes. GetResultTable
        /// returns the table built by the selection methods above, and GetResultCallType returns
        /// the helper's CallType.
        /// </summary>
        public DataRow GetResultRow()
        {
            return m_helper.GetResultRowCommon();
        }

        public DataTable GetResultTable()
        {
            return m_helper.SelectedDataTable;
        }

        public string GetResultCallType()
        {
            return m_helper.CallType;
        }

        #region 이벤트 핸들러

        /// <summary>
        /// This runs for every unbound column the grid asks about. On a get, the int in color_code
        /// is split with BitConverter.GetBytes, and its bytes in that order become A, R, G and B of
        /// a WPF color. On a set, the value is written back into color_code for that row. With
        /// m_bAllalorOptionYn, the USD price columns may then overwrite e.Value.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                var value = int.Parse(e.GetListSourceFieldValue("color_code").ToString());

                var bytes = BitConverter.GetBytes(value);

                System.Windows.Media.Color color = default(System.Windows.Media.Color);

                color.A = bytes[0];
                color.R = bytes[1];
                color.G = bytes[2];
                color.B = bytes[3];

                e.Value = color;
            }
            else
            {
                dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
            }
            if (m_bAllalorOptionYn)
            {
                // The USD price columns are read-only here, so a set request ends before the
                // conversion.
                if (e.IsSetData) { return; }
                double rate = 0;
                double dPrice = 0, dPrice_ivat = 0;

                rate = GMod.ConvertToDouble(GVar.ConfigDB.GetValue("무토달러환율", "0"));
                // The absolute value is taken, so a negative configured rate converts the same as
                // a positive one.
                rate = Math.Abs(rate);

                if (e.Column == col_saleprice_usd)
                {
                    dPrice = (double)e.GetListSourceFieldValue("saleprice");

                    if (rate == 0)
                    {
                        e.Value = 0;
                    }
                    else
                    {
                        // Example: saleprice 13000 with a rate of 1300 gives 10. A rate of 0 gives
                        // 0 instead of a division by zero.
                        e.Value = dPrice / rate;
                    }
                }

                if (e.Column == col_buyprice_usd)
                {
                    dPrice_ivat = (double)e.GetListSourceFieldValue("buyprice");

                    if (rate == 0)
                    {
                        e.Value = 0;
                        return;
                    }

                    e.Value = dPrice_ivat / rate;
                } 
            }
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection, not a user change, so nothing is
            // saved or queried.
            if (e.RemovedItems.Count == 0) { return; }
            // While the search text is being changed with AddonAskjay, the category change does
            // not save or query, so no second search runs.
            if (GVar.ConfigDB.AddonAskjay && m_bIsTxtFindChanging) { return; }

            // A null selection rewrites the stored value unchanged, or -1 if none was stored, so
            // the setting key always holds a value.
            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // Raising the Click event on btnQuery runs the same search as pressing the button.
            // Focus then moves to the grid.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Lets the user pick a category from a popup owned by this window's owner. It puts the
        /// chosen sub-category code into the combo, stores it like the combo handler does, and
        /// re-runs the search. Nothing changes if the popup is cancelled.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow catWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            catWindow.Owner = this.Owner;

            if (catWindow.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = catWindow.Code2_Sub_Result;

                if (cmbProduct.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }

                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Saves the checkbox state and hides or shows the buy price column. When
        /// m_bAllalorOptionYn is on, the USD buy price column follows it too.
        /// </summary>
        private void chkBuypriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBuypriceHide", chkBuypriceHide.IsChecked.ToString());

            if (chkBuypriceHide.IsChecked == true)
            {
                dataGrid1.Columns["buyprice"].Visible = false;
            }
            else
            {
                dataGrid1.Columns["buyprice"].Visible = true;
            }

            if (m_bAllalorOptionYn)
            {
                if (chkBuypriceHide.IsChecked == true)
                {
                    dataGrid1.Columns["buyprice_usd"].Visible = false;
                }
                else
                {
                    dataGrid1.Columns["buyprice_usd"].Visible = true;
                }
            }
        }

        /// <summary>
        /// Saves the checkbox state and hides or shows the stock quantity columns. They are shown
        /// only when m_parms.Scode is not 0, so with Scode 0 they stay hidden even when the box is
        /// unchecked. When shown, box and piece stock follow GVar.IsBoxUse and bowl stock follows
        /// GVar.IsBowlUse. keepqty is touched only with AddonChltmdans, and jqty_total only with
        /// AddonZalletra563Yn. The search is re-run at the end.
        /// </summary>
        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkStockHide", chkStockHide.IsChecked.ToString());

            if (chkStockHide.IsChecked == true)
            {
                dataGrid1.Columns["jqty"].Visible = false;
                dataGrid1.Columns["box_jqty"].Visible = false;
                dataGrid1.Columns["bowl_jqty"].Visible = false;
                dataGrid1.Columns["piece_jqty"].Visible = false;

                if (GVar.ConfigDB.AddonChltmdans)
                {
                    dataGrid1.Columns["keepqty"].Visible = false;
                }
            }
            else
            {
                if (m_parms.Scode != 0) {
                    dataGrid1.Columns["jqty"].Visible = true;

                    dataGrid1.Columns["box_jqty"].Visible = GVar.IsBoxUse;
                    dataGrid1.Columns["bowl_jqty"].Visible = GVar.IsBowlUse;
                    dataGrid1.Columns["piece_jqty"].Visible = GVar.IsBoxUse;

                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        dataGrid1.Columns["keepqty"].Visible = true;
                    }
                }
                else
                {
                    dataGrid1.Columns["jqty"].Visible = false;
                    dataGrid1.Columns["box_jqty"].Visible = false;
                    dataGrid1.Columns["bowl_jqty"].Visible = false;
                    dataGrid1.Columns["piece_jqty"].Visible = false;

                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        dataGrid1.Columns["keepqty"].Visible = false;
                    }
                }
            }

            if (GVar.ConfigDB.AddonZalletra563Yn)
            { 
                if (chkStockHide.IsChecked == true)
                {
                    // 전체재고 컬럼 숨기기/보이기
                    var columnCollection = dataGrid1.Columns;
                    GridColumn miniWindowColumn = columnCollection["jqty_total"] as GridColumn;

                    miniWindowColumn.Visible = false;
                }
                else
                {
                    var columnCollection = dataGrid1.Columns;
                    GridColumn miniWindowColumn = columnCollection["jqty_total"] as GridColumn;

                    miniWindowColumn.Visible = true;
                }
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #endregion

    }
}
