/*
 * Runs the product management window's category tree and product sheet. On first render it checks
 * authority, restores the tree focus and loads the sheet. Keys and context-menu items open dialogs
 * or press toolbar buttons, and on close it saves grid and tree settings. RefreshTree resets the
 * shared _dataList and _currentId, then CreateAndAddNode fills them from one SQL query that
 * numbers categories so each row's parent can be found by list index. m_bRefreshSheetYn starts the
 * sheet loading: RefreshSheet does nothing until Window_ContentRendered sets it, and
 * m_iSelectMultiPriceCount decides whether the multi-price steps run.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductManageUC : MdiChildCommon
    {
        #region 다중단가 설정 표시 개수 구하기.

        /// <summary>
        /// Stores in m_iSelectMultiPriceCount how many multi_price_name rows are visible for the
        /// chosen business type; RefreshSheet runs its multi-price steps only when this is above
        /// zero.
        /// </summary>
        private void GetSelectMultyPriceCount()
        {
            //공급현황으로 관리 중이면 판매가로 설정, 그렇지 않으면 환경설정의 보기 변경한 것으로 반영.
            int bizType = GVar.Auth.IsShowBuyPrice ? m_cfgForm.GetValue("다중단가표시기준", "1") == "1" ? (int)BizMode.SALE : (int)BizMode.BUY : (int)BizMode.SALE;
            // Only names marked viewyn = 1 are counted.
            m_iSelectMultiPriceCount = GVar.Db.GetRowCount("multi_price_name", string.Format("biztype = {0} AND viewyn = 1", bizType), false);
        }

        #endregion

        /// <summary>
        /// Dispatches the grid's custom menu items by item name; each branch opens a modal
        /// MJDataGridPopup for the focused row's pcode, and an unknown name does nothing.
        /// </summary>
        private void customItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if(e.Item.Name == "custItem_ProductSaleInsert")
            {
                // Leaves when the grid shows no rows, since there is then no focused row to read
                // pcode from.
                if (dataGrid1.VisibleRowCount == 0) return;
                // Sale mode needs no buying-customer code, so an empty string is passed.
                MJDataGridPopup mdiPopup = new MJDataGridPopup(dataGrid1.GetFocusedRowCellValue("pcode").ToString(), BizMode.SALE, "")
                { Owner = Window.GetWindow(this) };
                mdiPopup.ShowDialog();
            }
            else if(e.Item.Name == "custItem_ProductBuyInsert")
            {
                if (dataGrid1.VisibleRowCount == 0) return;
                string pcode = dataGrid1.GetFocusedRowCellValue("pcode").ToString();
                string custBuycode = dataGrid1.GetFocusedRowCellValue("cust_buy_code_d").ToString();

                // A buying-customer code that converts to zero or less means the product has no
                // last supplier, so the buy-price popup is refused with a message.
                if (GMod.ConvertToInt(custBuycode) <= 0) 
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04916);
                    return;
                }

                // Buy mode passes the supplier code both to the constructor and to m_sCustBuycode.
                MJDataGridPopup mdiPopup = new MJDataGridPopup(pcode, BizMode.BUY, custBuycode)
                { m_sCustBuycode = custBuycode, Owner = Window.GetWindow(this) };

                mdiPopup.ShowDialog();
            }
            else if(e.Item.Name == "custItem_ProductBuySaleInsert")
            {
                if (dataGrid1.VisibleRowCount == 0) return;

                string pcode = dataGrid1.GetFocusedRowCellValue("pcode").ToString();
                string custBuycode = dataGrid1.GetFocusedRowCellValue("cust_buy_code_d").ToString();
				//마지막 구매처가 존재하지 않으면 재고단가 단독만 기재가능.
                if (GMod.ConvertToInt(custBuycode) <= 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04917);
                    return;
                }

                // Combined mode passes an empty code to the constructor but still sets
                // m_sCustBuycode from the focused row.
                MJDataGridPopup mdiPopup = new MJDataGridPopup(pcode, BizMode.BOTH, "")
                { m_sCustBuycode = custBuycode, Owner = Window.GetWindow(this) };

                mdiPopup.ShowDialog();
            }
        }

        /// <summary>
        /// First-render setup: checks authority, counts rows, restores the tree focus, then loads
        /// the sheet either fully or in the manual-query form.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view-or-use authority the window closes at once and none of the loading
            // below runs.
            if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
            }
            else
            {
                // Rows with code 1 are left out of the total, as the product query in
                // CreateAndAddNode also excludes p.code 1.
                m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName,"code <> 1", false);
                // The saved "trvProt" value (default "0") must be an integer string or int.Parse
                // throws.
                FindFocus_M(int.Parse(m_cfgForm.GetValue("trvProt", "0")));
                // Must be set before RefreshSheet, which returns without doing anything while this
                // flag is false.
                m_bRefreshSheetYn = true;

                // When the manual-query setting is "True", Select_Base(-1) is called instead of a
                // full RefreshSheet; bool.Parse throws on any text other than True or False.
                if (bool.Parse(m_cfgForm.GetValue("상품관리_수동조회", bool.FalseString)))
                {
                    Select_Base(-1);
                }
                else
                {
                    RefreshSheet();
                }
            }

        }

        /// <summary>
        /// Closes the find-setup window first, runs the common closing step, then saves
        /// per-storehouse column state, the grid layout and the tree panel width.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close(); // 찾기설정창 미리 닫기
            ClosingCommon(m_cfgForm);

            #region 재고차감시 창별 컬럼 Visible값 저장.
            // Only runs when the per-storehouse stock setting is on; grid columns are looked up as
            // "addstore_" plus each storehouse code, and missing columns are skipped.
            if (bool.Parse(m_cfgForm.GetValue("상품관리_창고별_재고_확인", bool.FalseString)))
            {
                for (int i = 0; i < m_storeHouses.Rows.Count; i++)
                {
                    string colName = "addstore_" + m_storeHouses.Rows[i]["code"].ToString();
                    MjWpfControls.MjDataGrid grid = dataGrid1;
                    var column = grid.Columns.GetColumnByFieldName(colName);

                    if (column != null)
                    {
                        // Keys are built from the field name, e.g. storehouse code 3 gives
                        // "addstore_3_visible" and "addstore_3_visibleindex".
                        m_cfgGrid.SetValue(column.FieldName + "_visible", column.Visible.ToString());
                        m_cfgGrid.SetValue(column.FieldName + "_visibleindex", column.VisibleIndex.ToString());
                    }
                }
            }
            #endregion

            #region 그리드 마지막 사항 저장처리.
            dataGrid1.MjSaveLayout();

            // The tree panel width is kept under the "cdf_tree" key of the form settings.
            m_cfgForm.SetValue("cdf_tree", cdf_tree.Width.ToString());

            #endregion
        }

        /// <summary>
        /// Maps function keys to toolbar buttons through PerformClick and marks them handled so
        /// they go no further; only unmodified keys act, except Ctrl+F2 which copies. Keys not
        /// listed pass through untouched.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        Modules.ControlsUtil.PerformClick(btnCopy);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    // F6 has no action and leaves the event unhandled.
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnCategory);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region RefreshTree : 트리 새로고침
        /// <summary>
        /// Rebuilds the tree data: a hidden root holds one top node that also sits at index 0 of
        /// _dataList, so query rows with parent number 0 attach to it.
        /// </summary>
        void RefreshTree()
        {
            _currentId = 0;

            // The root itself is never added to _dataList; only its Children list is bound to the
            // tree.
            _dataRoot = new J3Main.BaseClasses.TreeDataObject(0, J3Main.Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false,"");
            _dataList = new System.Collections.ObjectModel.ObservableCollection<J3Main.BaseClasses.TreeDataObject>();

            J3Main.BaseClasses.TreeDataObject dataModel = new J3Main.BaseClasses.TreeDataObject(_currentId, J3Main.Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false,"");

            _dataRoot.Children.Add(dataModel);
            // Index 0 of _dataList must be this top node, because CreateAndAddNode uses parent
            // numbers directly as _dataList indexes.
            _dataList.Add(dataModel);

            // _currentId becomes 1 after the top node takes id 0.
            _currentId++;

            // The tree is bound to the root's children before CreateAndAddNode adds the category
            // nodes.
            trvProt.ItemsSource = _dataRoot.Children;
            CreateAndAddNode();
        }
        #endregion

        #region CreateAndAddNode : 트리 노드 만들기
        /// <summary>
        /// Builds one SQL query with two derived tables: "a" numbers the chosen categories from 1
        /// in code2 order, and "b" lists the same categories with their columns. Joining
        /// b.parent_code to a.code turns each parent code into the parent's row number, and the
        /// rows are then added as tree nodes under _dataList at that index, with level-2 names
        /// getting a product count.
        /// </summary>
        void CreateAndAddNode()
        {
            string strSql = string.Empty;
            bool _bHasOfficeXProductCategory = false;

            // The office-limited view is used only when the view option is on and the office has
            // category mappings.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                _bHasOfficeXProductCategory = true;
            }

            // DISTINCT is needed in the office view because the joins down to level 2 repeat a
            // level-0 or level-1 category once for each mapped descendant.
            if (_bHasOfficeXProductCategory) { strSql = "select distinct "; } else { strSql = "select "; }
            
            strSql += " b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            
            strSql += " b.name, ";
            strSql += " b.lv as lv ";
            // A blank sort value counts as 999, so blank entries go after numbered ones, e.g. ''
            // becomes 999 and '5' becomes 5.
            strSql += " , CAST(CASE WHEN b.sort='' THEN 999 ELSE b.sort END AS UNSIGNED) AS sort ";

            strSql += " from ";
            // @RN is a session counter that gives each grouped category a 1-based NUM; it is reset
            // to 0 by the cross join with (SELECT @RN:=0) further down.
            strSql += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            strSql += " SELECT a.code, a.code2 FROM  ";
            strSql += " (SELECT x1.code, x1.code2 ";
            strSql += " FROM product_category as x1 ";

            // Office view keeps level-0 categories that reach a mapped level-2 category through a
            // level-1 child and whose first 3 code2 characters match a mapped category's prefix;
            // level 1 uses the same idea with a 6-character prefix.
            if (_bHasOfficeXProductCategory)
            {
                strSql += " INNER JOIN product_category AS y1 ON x1.code = y1.parent_code ";
                strSql += " INNER JOIN product_category AS z1 ON y1.code = z1.parent_code ";
                strSql += " INNER JOIN office_x_product_category AS i1 ON z1.code = i1.prod_cate_code ";
                strSql += " WHERE x1.lv = 0 ";
                strSql += " AND y1.lv=1 AND z1.lv=2 AND i1.ocode=" + GVar.LoginUser.OfficeCode;
                strSql += " AND ";
                strSql += " LEFT(x1.code2,3) IN ( ";
                strSql += " SELECT ";
                strSql += " LEFT(code2,3) ";
                strSql += " FROM product_category ";
                strSql += " WHERE code IN ( ";
                strSql += " SELECT prod_cate_code AS code ";
                strSql += " FROM office_x_product_category ";
                strSql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";

                if (txtNameSearch.Text != string.Empty)
                {
                    // The name filter applies to each level separately, so a child whose parent
                    // fails the filter finds no row in "a" and gets parent number 0, placing it
                    // under the top node.
                    strSql += " AND x1.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }

                strSql += " union all  ";
                strSql += " SELECT y2.code, y2.code2 ";
                strSql += " FROM product_category as y2 ";
                strSql += " INNER JOIN product_category AS z2 ON y2.code=z2.parent_code ";
                strSql += " INNER JOIN office_x_product_category AS i2 ON z2.code=i2.prod_cate_code ";
                strSql += " WHERE ";
                strSql += " y2.lv = 1 ";
                strSql += " AND z2.lv=2 AND i2.ocode=" + GVar.LoginUser.OfficeCode;
                strSql += " AND ";
                strSql += " LEFT(y2.code2,6) IN ( ";
                strSql += " SELECT ";
                strSql += " LEFT(code2,6) ";
                strSql += " FROM product_category ";
                strSql += " WHERE code IN ( ";
                strSql += " SELECT prod_cate_code AS code ";
                strSql += " FROM office_x_product_category ";
                strSql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";

                if (txtNameSearch.Text != string.Empty)
                {
                    strSql += " AND y2.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }

            }
            else
            {
                // Without the office view, every level-0 and level-1 category enters the numbered
                // list.
                strSql += " WHERE x1.lv <> 2 ";

                if (txtNameSearch.Text != string.Empty)
                {
                    strSql += " AND x1.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }
            }

            // Level-2 categories are always added, joined to the office mapping only in the office
            // view.
            strSql += " union all  ";
            strSql += " SELECT z3.code, z3.code2 ";
            strSql += " FROM product_category as z3 ";

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                strSql += " INNER JOIN office_x_product_category i3 ON z3.code = i3.prod_cate_code AND i3.ocode = " + GVar.LoginUser.OfficeCode;
            }
            strSql += " where ";
            strSql += " z3.lv = 2";

            if (txtNameSearch.Text != string.Empty)
            {
                strSql += " AND z3.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            }

            strSql += ") AS a ";
            // Grouping by code and code2 collapses rows repeated by the joins, so each category
            // gets one NUM.
            strSql += " GROUP BY a.code, a.code2 ";
            strSql += " order by a.code2 ASC ";
            // Rows are ordered by code2 and then numbered, so NUM follows code2 order.
            strSql += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            // The right join keeps every "b" row, and rows without a numbered parent get
            // parent_code 0 through ifnull.
            strSql += " right join (";

            // The "b" side repeats the same level and office rules as "a" but returns the full
            // columns, including parent_code with null turned into 0.
            strSql += " SELECT x4.code, IFNULL(x4.parent_code, 0) AS parent_code, x4.code2, x4.name, x4.lv ";
            strSql += " , x4.sort ";
            strSql += " FROM product_category AS x4 ";

            if (_bHasOfficeXProductCategory)
            {
                strSql += " INNER JOIN product_category AS y4 ON x4.code=y4.parent_code ";
                strSql += " INNER JOIN product_category AS z4 ON y4.code=z4.parent_code ";
                strSql += " INNER JOIN office_x_product_category AS i4 ON z4.code=i4.prod_cate_code ";
                strSql += " WHERE x4.lv = 0 ";
                strSql += " AND y4.lv=1 AND z4.lv=2 AND i4.ocode=" + GVar.LoginUser.OfficeCode;
                strSql += " AND ";
                strSql += " LEFT(x4.code2,3) IN ( ";
                strSql += " SELECT ";
                strSql += " LEFT(code2,3) ";
                strSql += " FROM product_category ";
                strSql += " WHERE code IN ( ";
                strSql += " SELECT prod_cate_code AS code ";
                strSql += " FROM office_x_product_category ";
                strSql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";

                if (txtNameSearch.Text != string.Empty)
                {
                    strSql += " AND x4.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }

                strSql += " union all  ";
                strSql += " SELECT y5.code, IFNULL(y5.parent_code, 0) AS parent_code, y5.code2, y5.name, y5.lv ";
                strSql += " , y5.sort ";
                strSql += " FROM product_category AS y5 ";
                strSql += " INNER JOIN product_category AS z5 ON y5.code=z5.parent_code ";
                strSql += " INNER JOIN office_x_product_category AS i5 ON z5.code=i5.prod_cate_code ";
                strSql += " WHERE ";
                strSql += " y5.lv = 1 ";
                strSql += " AND z5.lv=2 AND i5.ocode=" + GVar.LoginUser.OfficeCode;
                strSql += " AND ";
                strSql += " LEFT(y5.code2,6) IN ( ";
                strSql += " SELECT ";
                strSql += " LEFT(code2,6) ";
                strSql += " FROM product_category ";
                strSql += " WHERE code IN ( ";
                strSql += " SELECT prod_cate_code AS code ";
                strSql += " FROM office_x_product_category ";
                strSql += " WHERE ocode = " + GVar.LoginUser.OfficeCode + ")) ";

                if (txtNameSearch.Text != string.Empty)
                {
                    strSql += " AND y5.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }

            }
            else
            {
                strSql += "WHERE x4.lv <> 2 ";

                if (txtNameSearch.Text != string.Empty)
                {
                    strSql += " AND x4.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
                }

            }
            strSql += " UNION ALL ";

            strSql += " SELECT z6.code, IFNULL(z6.parent_code, 0) AS parent_code, z6.code2, z6.name, z6.lv ";
            strSql += " , z6.sort ";
            strSql += " FROM product_category as z6 ";

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                strSql += " INNER JOIN office_x_product_category i6 on z6.code = i6.prod_cate_code and i6.ocode = " + GVar.LoginUser.OfficeCode;
            }
            strSql += " where z6.lv = 2";

            if (txtNameSearch.Text != string.Empty)
            {
                strSql += " AND z6.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            }

            // Links each listed category to its parent's row number in "a".
            strSql += " ) as b on a.code = b.parent_code ";

            // Sort choice 0 orders by the first 6 code2 characters, level, sort value (blank as
            // 999) and the rest of code2; choice 1 orders by the prefix, level and name; any other
            // index adds no ORDER BY.
            int sortT = (int)cmbSortTree.SelectedIndex;
            switch(sortT)
            {
                case 0: strSql += " ORDER BY substring(b.code2, 1, 6), b.lv, CAST(case when b.sort='' then 999 ELSE b.sort end AS unsigned), substring(b.code2, 7, 9) "; break;
                case 1: strSql += " ORDER BY substring(b.code2, 1, 6), b.lv, b.name "; break;
            }
            DataTable dtTree1 = GVar.Db.GetDataTable(strSql, false, false);
            // Second query lists product codes with their category for the logged-in office's
            // product_d rows, skipping product code 1; it feeds the counts shown on level-2 nodes.
            strSql = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            strSql += " ON p.code = d.pcode ";
            strSql += " WHERE p.code <> 1 ";
            strSql += " AND d.ocode = " + GVar.LoginUser.OfficeCode;

            // Combo index 0 means no filter, and index n above 0 filters on hidden = n - 1, e.g.
            // index 2 gives hidden = 1; the e-order combo works the same way.
            if(cmbHideData.SelectedIndex > 0)
            {
                strSql += string.Format(" AND p.hidden = {0}", (cmbHideData.SelectedIndex - 1));
            }
            if(cmbEOrdHidden.SelectedIndex > 0)
            {
                strSql += string.Format(" AND p.eord_hidden = {0}", (cmbEOrdHidden.SelectedIndex - 1));
            }
            // With the office product view on, products hidden at the office level are left out of
            // the counts.
            if(m_bOfficeProdView)
            {
                strSql += " AND d.hidden = 0";
            }
            DataTable dtTree2 = GVar.Db.GetDataTable(strSql, true, false);

            // If the category query returns null, the tree keeps only the top node.
            if (dtTree1 != null)
            {
                int i_num = 0;
                for (int ix = 0; ix < dtTree1.Rows.Count; ix++)
                {
                    i_num = 0;
                    DataRow dr = dtTree1.Rows[ix];

                    // Only level-2 rows get a count, and only when the product table has rows; the
                    // name is changed in the DataRow itself, e.g. 3 products turn "Name" into
                    // "Name[3]".
                    if(GMod.ConvertToInt(dr["lv"].ToString()) == 2 && dtTree2 != null && dtTree2.Rows.Count > 0)
                    {
                        // Compute counts rows whose prod_cate_code equals this category's code and
                        // gives 0 when none match.
                        string count = dtTree2.Compute("COUNT(code)", " prod_cate_code = " + dr["code"].ToString()).ToString();
                        dr["name"] = dr["name"].ToString() + "[" + count + "]";
                    }

                    // code, parent_code and lv must be integer text here or int.Parse throws.
                    i_num = int.Parse(dr["parent_code"].ToString());
                    J3Main.BaseClasses.TreeDataObject model = new J3Main.BaseClasses.TreeDataObject(int.Parse(dr["code"].ToString()), dr["name"].ToString(), int.Parse(dr["lv"].ToString()), i_num, dr["code2"].ToString(), Visibility.Collapsed, false,"");
                    // The parent number is used as a _dataList index, so the parent must already
                    // be at that position; a number past the end of the list throws
                    // ArgumentOutOfRangeException.
                    _dataList[i_num].Children.Add(model);
                    _dataList.Add(model);
                }
            }
        }
        #endregion

        #region GetParentNum : 키 가져오기
        /// <summary>
        /// Returns the 1-based row position of the row whose code equals the key, and 0 when the
        /// key is 0 or no row matches, e.g. a key found at row index 4 gives 5, matching the offset
        /// created by the top node at index 0.
        /// </summary>
        int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int _iResult = 0;

            if (_iKey == 0)
            {

            }
            else
            {
                for (int ix = 0; ix < _dtTable.Rows.Count; ix++)
                {
                    if (int.Parse(_dtTable.Rows[ix]["code"].ToString()) == _iKey)
                    {
                        _iResult = ix + 1;
                        break;
                    }
                }
            }
            return _iResult;
        }
        #endregion

        #region ExpandSubContainers : IsExpanded true
        /// <summary>
        /// Expands tree nodes that have children, going down recursively while the level allows it;
        /// the cmbViewTree index sets the depth, with 0 expanding all and e.g. 2 expanding only
        /// levels 0 and 1.
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object o in parentContainer.Items)
            {
                // The container is null when WPF has not created it yet, and such items are
                // skipped.
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
                // Every tree item is expected to be a TreeDataObject, otherwise the cast throws.
                J3Main.BaseClasses.TreeDataObject obj = (J3Main.BaseClasses.TreeDataObject)o;
                int level = ((J3Main.BaseClasses.TreeDataObject)obj).lv;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    
                    int viewT = (int)cmbViewTree.SelectedIndex;
                    if(viewT == 0 || level < viewT)
                    {
                        currentContainer.IsExpanded = true;
                        // Child containers may not exist right after expanding, so the handler
                        // waits for ContainersGenerated, recurses once and then removes itself; eh
                        // is declared first so the delegate can refer to itself.
                        if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            EventHandler eh = null;
                            eh = delegate
                            {
                                if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    ExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            };
                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            ExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }
        #endregion

        #region NotExpandSubContainers : IsExpanded false
        /// <summary>
        /// Collapses every node that has children, recursing down the same way and waiting for
        /// child containers to be generated when needed.
        /// </summary>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object o in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = false;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                NotExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        NotExpandSubContainers(currentContainer);
                    }
                }
            }
        }
        #endregion

        #region SearchExpandSubContainers : IsExpanded true 검색
        /// <summary>
        /// Expands every node that has children at all depths, without the cmbViewTree limit, using
        /// the same wait-for-generation step.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object o in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                SearchExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        SearchExpandSubContainers(currentContainer);
                    }
                }
            }
        }
        #endregion

        #region btnQuery_Click : 조회
        /// <summary>
        /// The Query button refreshes the tree first and then reloads the product sheet.
        /// </summary>
        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            refresh_tree();
            RefreshSheet();
        }

        #endregion
        /// <summary>
        /// Reloads the product sheet behind a wait dialog: clears the grid, runs the multi-price
        /// steps before and after Select_Base(0) when m_iSelectMultiPriceCount is above zero, then
        /// refreshes load-place columns if enabled.
        /// </summary>
        private void RefreshSheet()
        {
            // Stays off until Window_ContentRendered sets the flag, so nothing is loaded before
            // the authority check.
            if (m_bRefreshSheetYn == false)
            {
                return;
            }
            this.Cursor = Cursors.Wait;
            MjWpfForms.WaitDialog wdiWait = new MjWpfForms.WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);
            // Clearing the source and selection first keeps old rows and selections from showing
            // during the reload.
            dataGrid1.ItemsSource = null;
            dataGrid1.SelectedItems.Clear();
            if(m_iSelectMultiPriceCount > 0)
            {
                Select_Multi_First();
            }
            // The ignore-spaces setting is read again on each refresh, so a change takes effect at
            // the next query.
            m_isIgnoreSpace = bool.Parse(m_cfgForm.GetValue("상품관리_검색시공백무시", "False"));
            Select_Base(0);

            if(m_iSelectMultiPriceCount > 0)
            {
                Select_Multi_Find();
            }
            if(m_isLoadplaceColumnAllShow)
            {
                UpdateProductLoadplaces();
            }

            Search_type = true;
            wdiWait.Close();
            this.Cursor = Cursors.Arrow;

            // The no-rows message shows only when m_dtTable is empty and a find text was entered.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }
    }
}
