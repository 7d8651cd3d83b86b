/*
 * Handles the product search window's filter checkboxes, category tree, grid editing and sorting,
 * option dialog and copy button. Most handlers save a control's state into m_cfgForm and then
 * re-run the search by raising btnQuery's Click event. The tree is built lazily by RefreshTree and
 * CreateAndAddNode, expanded to the depth chosen in cmbViewTree, and kept in step with cmbProduct.
 * Picking a node sets the combo to the node's code2 prefix, re-queries and refocuses the matching
 * node. Double-clicking a price row fills m_helper.SelectedDataTable and closes the dialog with a
 * true result, and copy dialogs report saves back through SaveWindowHandler.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// ProductFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindWindow : Window, IFindWindow
    {
        private void chkBoxOnly_Click(object sender, RoutedEventArgs e)
        {
            // chkBoxOnly is exclusive with chkBoxExcept and chkSetOnly. Checking it clears
            // whichever of those is checked and saves the cleared value, so the stored config
            // never holds both at once. Unchecking it leaves the others as they are.
            if (chkBoxOnly.IsChecked == true)
            {
                if (chkBoxExcept.IsChecked == true)
                {
                    chkBoxExcept.IsChecked = false;
                    m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());
                }

                if (chkSetOnly.IsChecked == true)
                {
                    chkSetOnly.IsChecked = false;
                    m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
                }
            }

            m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());

            // Raising Click directly re-runs the search with the new filter, the same as pressing
            // the query button.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void chkBoxExcept_Click(object sender, RoutedEventArgs e)
        {
            // Only chkBoxOnly is cleared here; chkSetOnly may stay checked together with
            // chkBoxExcept.
            if (chkBoxExcept.IsChecked == true && chkBoxOnly.IsChecked == true)
            {
                chkBoxOnly.IsChecked = false;
                m_cfgForm.SetValue("chkBoxOnly", chkBoxOnly.IsChecked.ToString());
            }

            m_cfgForm.SetValue("chkBoxExcept", chkBoxExcept.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        //19.06.25 수주포장박스 관련 추가
        private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
        {
            // Saved and applied at once; this checkbox is not exclusive with the box checkboxes.
            m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        //22.07.12 에디터 show event
        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // The first editor shown while the flag is set is left as it is, and every later one
            // has its whole text selected. SelectAll is queued on the dispatcher so it runs after
            // the grid finishes activating the editor, not inside this event.
            if (bShowEditorFirst)
            {
                bShowEditorFirst = false;
                return;
            }
            
            //기존 select시 창에서 떠나는 문제로 Invoke로 다시 지정
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        //22.08.29 무한루프 탈출용
        private void RefreshTree()
        {
            // Rebuilds the tree from scratch. _dataRoot is a hidden holder whose Children are
            // bound to the tree, and td is the single visible "all" node with id 0 and an empty
            // code2.
            _currentId = 0;
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new System.Collections.ObjectModel.ObservableCollection<TreeDataObject>();

            TreeDataObject td = new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(td);

            // td must sit at _dataList[0]. CreateAndAddNode attaches each row under
            // _dataList[parent_code], and top-level categories come back with parent_code 0.
            _dataList.Add(td);

            _currentId++;

            trvProt.ItemsSource = _dataRoot.Children;

            CreateAndAddNode();
        }

        //22.08.29 vb.oleDBTreeview 역할 수행
        private void CreateAndAddNode()
        {
            // Builds the whole category tree with one query. Subquery a numbers the visible
            // categories 1, 2, 3 and so on in code2 order using the @RN variable, and subquery b
            // lists the same categories. The right join on a.code = b.parent_code replaces each
            // row's parent_code with its parent's row number, or 0 when there is none. Because
            // rows are read back in the same code2 order, that number equals the parent's index in
            // _dataList.
            string sql = string.Empty;

            //22.06.21 쿼리 오류로 인해 쿼리 1개로 합침 >> 22.06.09 사무실별 제품카테고리 출력
            sql = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            sql += " b.name, ";
            sql += " b.lv as lv  from ";
            sql += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            sql += " SELECT a.code, a.code2 FROM  ";
            sql += " (SELECT code, code2 ";
            sql += " FROM product_category ";

            sql += " where ";

            //22.07.20 대분류 중분류 모두 사무실 지정되어 있는지 확인
            bool m_bChkPCate = false;

            // When office filtering applies, level 0 and level 1 categories are kept only if their
            // first 3 or 6 code2 characters match a category assigned to the login office.
            // Otherwise every category that is not level 2 is kept.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                m_bChkPCate = true;
            }

            if (m_bChkPCate)
            {
                sql += " lv = 0 ";
                sql += " AND ";
                sql += " LEFT(code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                sql += " union all  "; //대분류 까지는 사무실별 출력
                sql += " SELECT code, code2 ";
                sql += " FROM product_category ";
                sql += " WHERE ";
                sql += " lv = 1 ";
                sql += " AND ";
                sql += " LEFT(code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                //대분류 중분류 하나라도 지정 안되어 있으면 중분류까지만
                sql += " lv <> 2 ";
            }

            sql += " union all  "; //중분류 까지는 사무실별 출력

            sql += " SELECT a.code, a.code2 ";
            sql += " FROM product_category as a "; //소분류
            
            // Level 2 categories are limited by the join to those linked to the login office,
            // under the same condition that set m_bChkPCate.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sql += " INNER JOIN office_x_product_category as i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            sql += " where ";
            sql += " a.lv = 2) AS a ";

            // This ordering and the one on b.code2 below must list the same rows in the same
            // order, or the row numbers from a would point at the wrong _dataList entries.
            sql += " order by a.code2 ASC ";
            sql += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            
            // Part b repeats the filters of part a exactly; a change to one side has to be made on
            // the other to keep the numbering aligned.
            sql += " right join (";

            sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sql += " FROM product_category b where ";

            if (m_bChkPCate)
            {
                sql += " b.lv = 0 ";
                sql += " AND ";
                sql += " LEFT(b.code2,3) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,3) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                sql += " union all  "; //중분류 까지는 사무실별 출력

                sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
                sql += " FROM product_category AS b ";
                sql += " WHERE ";
                sql += " b.lv = 1 ";
                sql += " AND ";
                sql += " LEFT(b.code2,6) IN ( ";
                sql += " SELECT ";
                sql += " LEFT(code2,6) ";
                sql += " FROM product_category ";
                sql += " WHERE code IN ( ";
                sql += " SELECT prod_cate_code AS code ";
                sql += " FROM office_x_product_category ";
                sql += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                sql += " b.lv <> 2 ";
            }

            sql += " UNION ALL ";

            sql += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sql += " FROM product_category as b  "; //모델

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sql += " INNER JOIN office_x_product_category as i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            sql += " where b.lv = 2";

            // Worked case: rows with code2 001000000 (level 0), 001001000 (level 1) and 001001001
            // (level 2) get numbers 1, 2 and 3. The level 1 row's parent is the first row, so its
            // parent_code becomes 1, and the level 2 row's becomes 2. The level 0 row matches no
            // a.code and gets 0.
            sql += " ) as b on a.code = b.parent_code ";
                     
            sql += " order by b.code2 asc ";

              DataTable dtTree = GVar.Db.GetDataTable(sql, true, false);

            //품목카운터 테이블
            sql = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            // The second query lists product codes per category for the login office. It excludes
            // product code 1 and hidden products, and also products hidden for the office when
            // m_bOfficeProdView is set. It is used only for the counts shown in the tree.
            sql += " ON p.code = d.pcode ";
            sql += " WHERE p.code <> 1 ";

            sql += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            sql += string.Format(" AND p.hidden = {0}", 0);

            if (m_bOfficeProdView)
            {
                sql += " AND d.hidden = 0";
            }
        

            //품목 테이블
            DataTable dtProd = GVar.Db.GetDataTable(sql, true, false);
                  
            
            // A null tree table leaves only the "all" node.
            if (dtTree != null)
            {
                int _iParentCode = 0;

                for (int i = 0; i < dtTree.Rows.Count; i++)
                {
                    _iParentCode = 0;
                    // For level 2 rows, Compute counts the dtProd rows with that prod_cate_code
                    // and appends the count to the displayed name, so a category with 5 products
                    // shows its name followed by [5]. With no product rows at all, names stay
                    // unchanged.
                    DataRow _dr = dtTree.Rows[i];

                    //소분류면서 품목 있는 경우 
                    if (GMod.ConvertToInt(_dr["lv"].ToString()) == 2 && dtProd != null && dtProd.Rows.Count > 0)
                    {
                        //찾는 소분류에 속한 품목 카운트
                        string _sCateCodeNum = dtProd.Compute("COUNT(code)", " prod_cate_code = " + _dr["code"].ToString()).ToString();

                        //대표님 요청 : 소분류 명 옆에 품목수 표시해주새오
                        _dr["name"] = _dr["name"].ToString() + "[" + _sCateCodeNum + "]";
                    }

                    _iParentCode = int.Parse(_dr["parent_code"].ToString());

                    TreeDataObject _td = new TreeDataObject(int.Parse(_dr["code"].ToString()),
                        _dr["name"].ToString(),
                        int.Parse(_dr["lv"].ToString()), 
                        _iParentCode, 
                        _dr["code2"].ToString(), 
                        Visibility.Collapsed, 
                        false, "");

                    // The parent must already be in _dataList. This holds because code2 order
                    // lists a parent before its children. Each node is then appended, so its own
                    // index equals its row number: the i-th row lands at i+1, after the "all"
                    // node.
                    _dataList[_iParentCode].Children.Add(_td);
                    _dataList.Add(_td);
                }
            }
        }

        private void ucMouseDoubleClicked(object sender, PriceFindFluctuation.PriceFindEventArgs e)
        {
            // A price of -1 from the price control means no price was taken, so nothing is
            // selected.
            if (ucPriceFindFluctuation.dPrice == -1)
            {
                return;
            }

            //현재 선택된 로우 + 선택한 로우의 인덱스찾기
            double _qty;
            // The focused value is a grid row handle. It is mapped to an m_dtTable index below
            // because grid sorting changes the handle order.
            int _iNum = dataGrid1.View.FocusedRowHandle;
            dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            //22.05.11 기본 수량 영(0) 으로 인해 추가
            if (m_parms.IsQtyDefaultZero)
            {
                // With the zero-default option, every selected row's quantity is reset to 0 before
                // the quantity is read, so _qty below is 0 for the selected focused row.
                foreach (DataRowView _dr in dataGrid1.SelectedItems)
                {
                    if (_dr.Row["qty"].ToString() != "0")
                        _dr.Row["qty"] = 0;
                }
            }

            if (_iNum < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRow _drSelected = m_helper.m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            // SelectedDataTable gets m_dtTable's columns but no rows. Dropping its primary key
            // lets rows with equal keys be imported without a constraint error.
            m_helper.SelectedDataTable = m_helper.m_dtTable.Clone();
            m_helper.SelectedDataTable.PrimaryKey = null;

            string _sRowKey = m_helper.GetRowKey(_iNum);
            _qty = double.Parse(_drSelected["qty"].ToString());

            if (_sRowKey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            //개별품목
            if (_drSelected["set_yn"].ToString() == "0")
            {
                // Rows.Find depends on m_dtTable's primary key matching the row key string.
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(_sRowKey));
            }
            //다중선택 세트품목 사용함
            else if (_drSelected["set_yn"].ToString() == "1")
            {
                // A set row (set_yn 1) is expanded by DataSelectSet when multi-selection of sets
                // is on, and a false return cancels the whole selection. If set selection is
                // disallowed, a message is shown and the window stays open. Without
                // multi-selection the set row itself is returned.
                if (m_parms.IsProdSetMulti)
                {
                    if (m_parms.IsProdSetNoSelect)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03669 + "\n\n" + Properties.Resources.Str03708, Properties.Resources.Str01055);
                        return;
                    }

                    if (!DataSelectSet(_sRowKey, _qty))
                    {
                        return;
                    }
                }
                else
                {
                    m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(_sRowKey));
                }
            }
            //단일품목
            else
            {
                // Any other set_yn value, including 2, returns the row as it is.
                m_helper.SelectedDataTable.ImportRow(m_helper.m_dtTable.Rows.Find(_sRowKey));
            }

            // A true DialogResult closes the dialog, and the caller then reads SelectedDataTable.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Returns the 1-based position of the row whose code equals _iKey, or 0 when _iKey is 0 or
        /// no row matches. A match at row index 2 returns 3. This matches the tree's numbering,
        /// where index 0 is the "all" node.
        /// </summary>
        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int _iNum = 0;
            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey)
                    {
                        _iNum = i + 1;
                        break;
                    }
                }
            }

            return _iNum;
        }
               
        //22.08.29 확장경로를 지정 + 품목 포함한 트리
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            // cmbViewTree's index sets the depth. At 0 every level is expanded; otherwise only
            // nodes whose lv is below the index are expanded. With index 2, level 0 and level 1
            // nodes open, so level 2 nodes show but nothing beneath them.
            int _iSelectIdx = cmbViewTree.SelectedIndex;

            foreach (object childItem in parentContainer.Items)
            {
                // ContainerFromItem returns null for items whose containers do not exist yet, and
                // those items are skipped.
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                int _iChildLV = ((TreeDataObject)childItem).lv;

                if ((currentContainer != null) && (currentContainer.Items.Count > 0))
                {
                    if (_iSelectIdx == 0 || _iChildLV < _iSelectIdx)
                    {
                        currentContainer.IsExpanded = true;

                        // A just-expanded item creates its child containers later. Recursion
                        // therefore waits until StatusChanged reports ContainersGenerated and then
                        // unsubscribes. eh is set to null first so the delegate can remove itself.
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
                            ExpandSubContainers(currentContainer);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Collapses every realized node at all depths, using the same wait-for-containers pattern
        /// as ExpandSubContainers.
        /// </summary>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object childItem in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;

                if ((currentContainer != null) && (currentContainer.Items.Count > 0))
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
                        NotExpandSubContainers(currentContainer);
                }
            }
        }

        /// <summary>
        /// Expands every realized node regardless of cmbViewTree, with the same deferred recursion
        /// for children that are not yet generated.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (object childItem in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;

                if ((currentContainer != null) && (currentContainer.Items.Count > 0))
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
                        SearchExpandSubContainers(currentContainer);
                }
            }
        }

        /// <summary>
        /// "-1" stands for all products. The tree is collapsed and then re-expanded to the depth
        /// set in cmbViewTree, and no node is selected.
        /// </summary>
        private void FindFocus_M(string CodeToFind)
        {
            //제품코드 초기화(전체 출력)
            if (CodeToFind == "-1")
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);               
                return;
            }
            else
            {
                //대중소분류
                CodeToFind = CodeToFind.PadRight(9, '0');
            }

            // The code was padded to 9 characters with '0', so a prefix such as 001 becomes
            // 001000000 and equals a node's 9-character self_code. A prefix whose node has nonzero
            // trailing digits finds no match.
            foreach (object main_item in trvProt.Items)
            {
                TreeViewItem main_tv = trvProt.ItemContainerGenerator.ContainerFromItem(main_item) as TreeViewItem;
                if (main_tv != null)
                {
                    FindFocus_D(main_tv, CodeToFind);
                }
            }
        }

        /// <summary>
        /// Searches depth first, visiting a node's children before testing the node itself. Every
        /// node whose self_code equals the code is expanded, selected and focused. Only nodes with
        /// realized containers are reached, so branches whose children were never generated are not
        /// searched.
        /// </summary>
        private void FindFocus_D(ItemsControl items, string CodeToFind)
        {
            foreach (object child_item in items.Items)
            {
                ItemsControl child_tv = items.ItemContainerGenerator.ContainerFromItem(child_item) as ItemsControl;
                if (child_tv != null)
                {
                    FindFocus_D(child_tv, CodeToFind);
                }

                TreeViewItem sub_tv = child_tv as TreeViewItem;
                if (sub_tv != null)
                {
                    string _code = (sub_tv.Header as TreeDataObject).self_code;
                    if (_code == CodeToFind)
                    {
                        sub_tv.IsExpanded = true;
                        sub_tv.IsSelected = true;
                        sub_tv.Focus();
                    }
                }
            }
        }

        #region 이벤트(elapsed)

        /// <summary>
        /// The expanded state is saved first because ExpanderTree reads it back from m_cfgForm, not
        /// from the expander.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
            ExpanderTree();
        }

        private void ExpanderTree()
        {
            if (Boolean.Parse(m_cfgForm.GetValue("expander1", "false")) == true)
            {
                // When expanded, the saved column width is restored (230 when none is stored). The
                // tree is built and expanded only the first time, while it still has no items.
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString(m_cfgForm.GetValue("cdf_Tree", "230").ToString());
                gridSplitter1.IsEnabled = true;

                if (trvProt.Items.Count == 0)
                {
                    RefreshTree();
                    ExpandSubContainers(trvProt);
                }
            }
            else
            {
                // When collapsed, the column shrinks to 8 pixels and the splitter is disabled so
                // it cannot be dragged wider.
                cdf_Tree.Width = (GridLength)m_glc.ConvertFromString("8");
                gridSplitter1.IsEnabled = false;

            }
        }

        //22.08.29 Combo 선택시 제품 명이 Left의 제품명 Tag 값과 다른 경우 있어 Combo 시 Tag 값을 찾아가도록 참조 교체
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // m_NoSelComboYn suppresses this handler entirely, while m_NoSelTreeYn below blocks
            // one nested call.
            if (m_NoSelComboYn)
            {
                return;
            }

            // A nested SelectedItemChanged, raised while this handler changes the combo or
            // refocuses a node, lands here, clears the flag and returns.
            if (m_NoSelTreeYn)
            {
                m_NoSelTreeYn = false;
                return;
            }

            TreeDataObject _tvi = trvProt.SelectedItem as TreeDataObject;

            string _sPCode = _tvi.self_code.ToString();
            int _Lv = _tvi.lv;

            m_NoSelTreeYn = true;

            // The "all" node has an empty code, which maps to combo value -1.
            if (_sPCode == "")
                cmbProduct.SelectedValue = -1;
            else
            {
                // The node's code2 is cut to its level's prefix to match the combo values. For
                // 001002003, level 0 gives 001, level 1 gives 001002, and level 2 keeps all 9
                // characters.
                switch (_Lv)
                {
                    case 0:
                        _sPCode = _sPCode.Substring(0, 3);
                        break;
                    case 1:
                        _sPCode = _sPCode.Substring(0, 6);
                        break;
                    case 2:
                        _sPCode = _sPCode.Substring(0, 9);
                        break;
                }

                cmbProduct.SelectedValue = _sPCode;

            }

            // SelectedValue is null when the combo has no such value. The previously saved value
            // is then written back unchanged, and no query or refocus follows.
            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            if (cmbProduct.SelectedValue != null)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

                // The saved value is read back so the node lookup uses exactly the value the combo
                // accepted.
                FindFocus_M(m_cfgForm.GetValue("cmbProduct", "-1").ToString());
            }

            // Cleared at the end even if no nested call consumed it, so the next user selection is
            // handled.
            m_NoSelTreeYn = false;
        }

        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the tree moves focus to the grid view without re-running the search.
            if (e.Key == Key.Return)
            {
                dataGrid1.View.Focus();
                return;
            }
        }

        //22.02.22 다른 정렬 시 네이밍 결합 초기화 하도록 강제
        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
            // The flag is raised only here and by a column header click.
            bSortChanged = true;
        }

        //22.07.20 특정 항목 [로우]선택
        private void dataview_ColumnHeaderClick(object sender, DevExpress.Xpf.Grid.ColumnHeaderClickEventArgs e)
        {
            // The clicked column's visible index is kept, and the sort flag is raised as in
            // dataGrid1_EndSorting.
            iVisibleIndex = e.Column.VisibleIndex;
            bSortChanged = true;
        }

        //22.07.20 Color sort 추가
        private void dataGrid1_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // Only the color column is sorted here. For other columns Handled stays false, so the
            // grid sorts normally.
            if (e.Column == null || e.Column.FieldName != "color_display")
                return;

            int value1 = System.Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex1, "color_code"));
            int value2 = System.Convert.ToInt32(dataGrid1.GetCellValueByListIndex(e.ListSourceRowIndex2, "color_code"));

            // Rows compare by their numeric color_code, not the displayed color text. Codes 3 and
            // 12 give a negative result, so the code-3 row sorts first.
            e.Result = value1.CompareTo(value2);
            e.Handled = true;
        }

        private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
        {
            if (chkSelectedOnly.IsChecked == true)
            {
                // When only selected rows are shown, the text filters are blanked for the query
                // and restored afterwards. RaiseEvent runs the Click handlers before it returns,
                // so the query sees empty boxes while the user keeps the typed text.
                string tempFind = txtFind.Text;
                txtFind.Text = string.Empty;
                string tempPname = txtPname.Text;
                txtPname.Text = string.Empty;
                string tempPnorm = txtPnorm.Text;
                txtPnorm.Text = string.Empty;
                string tempRemarks = txtRemarks.Text;
                txtRemarks.Text = string.Empty;
                string tempLoadplace = txtLoadplace.Text;
                txtLoadplace.Text = string.Empty;
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                txtFind.Text = tempFind;
                txtPname.Text = tempPname;
                txtPnorm.Text = tempPnorm;
                txtRemarks.Text = tempRemarks;
                txtLoadplace.Text = tempLoadplace;
            }
            else
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            //로우상태에서 스페이스를 친 후 Gotfocus의 경우 바로 Edit 모드로 들어가져 값 수정이 일어나므로 edit 모드에 있는 _editorActive == false일 때로만 한정
            if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0 && bGotFocusFirst == false &&
                dataview.ActiveEditor == null)
            {
                //에디터 모드라 Row에 고정되게 한다.
                dataview.ShowEditor();
                // bGotFocusFirst makes this happen once. The editor is opened only when rows exist
                // and none is already active.
                bGotFocusFirst = true;
            }
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the combo gets its first selection, so initial loading
            // neither saves nor queries.
            if (e.RemovedItems.Count == 0)
                return;

            // The stored flag is compared with "True", the text that bool.ToString writes. With
            // name merging on, only sort index 1 is allowed: a message is shown and the saved
            // index is restored. The handler is detached around the restore so setting
            // SelectedIndex does not re-enter it.
            if (m_cfgForm.GetValue("상품명병합", "false") == "True" && cmbOrderBy.SelectedIndex != 1)
            {
                MjLib.MsgBox.ShowInformation(this, Properties.Resources.Str05872, GMod.GetApplicationProductName());
                cmbOrderBy.SelectionChanged -= cmbOrderBy_SelectionChanged;
                cmbOrderBy.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("정렬기준", "0"));
                cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
            }
            else
            {
                m_cfgForm.SetValue("정렬기준", cmbOrderBy.SelectedIndex.ToString());
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

            }
        }

        /// <summary>
        /// Event - 상품명 검색 컨트롤의 KeyDown 이벤트를 처리합니다.
        /// </summary>
        private void txtPname_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter runs the search and marks the key handled so it goes no further.
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event - 규격 검색 컨트롤의 KeyDown 이벤트를 처리합니다.
        /// </summary>
        private void txtPnorm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Same Enter handling as the product-name box.
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event - 비고 검색 컨트롤의 KeyDown 이벤트를 처리합니다.
        /// </summary>
        private void txtRemarks_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Same Enter handling as the product-name box.
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The merge flag is read before the dialog so a change can be detected afterwards.
            bool _bState = Boolean.Parse(m_cfgForm.GetValue("상품명병합", "false"));

            ProductFindOptionWindow optionWin = new ProductFindOptionWindow(m_cfgForm, m_cfgForm_Parent);
            optionWin.Owner = this;
            bool? dr = optionWin.ShowDialog();

            // Cancelling the option dialog leaves everything as it was.
            if (dr != true) return;

            searchLimitBox.Setting(m_cfgForm);

            // If merging changed, sort index 1 is forced when merging is on, and the search is
            // re-run. If it did not change, index 1 is still forced; that assignment raises
            // cmbOrderBy_SelectionChanged, which saves the index and re-runs the search itself.
            if (_bState != Boolean.Parse(m_cfgForm.GetValue("상품명병합", "false")))
            {
                if(m_cfgForm.GetValue("상품명병합", "false") == true.ToString() && cmbOrderBy.SelectedIndex != 1)
                {
                    cmbOrderBy.SelectedIndex = 1;
                }
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
            //18.01.08 상품명이 변경 안되어도 정렬기준에 변경을 가하도록 수정됨
            else
            {
                if (m_cfgForm.GetValue("상품명병합", "false") == true.ToString() && cmbOrderBy.SelectedIndex != 1)
                {
                    cmbOrderBy.SelectedIndex = 1;
                }
            }

            // When a parent config exists, its zero-stock setting wins. This form's own value is
            // only the default passed to it.
            if (m_cfgForm_Parent != null)
            {
                if (m_cfgForm_Parent.GetValue("재고0제외",
                        m_cfgForm.GetValue("재고0제외", false.ToString())) == false.ToString())
                {
                    chkViewZero.IsChecked = false;
                }
                else
                    chkViewZero.IsChecked = true;
            }
            else
            {
                if (m_cfgForm.GetValue("재고0제외", false.ToString()) == false.ToString())
                    chkViewZero.IsChecked = false;
                else
                    chkViewZero.IsChecked = true;

            }

            // The stored sort choice is reloaded into m_iSelectSort, or 0 when absent.
            m_iSelectSort = Int32.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
        }

        /// <summary>
        /// Event - 복사 버튼의 Click 이벤트를 처리합니다.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            //키입력으로 온경우/마우스입력으로 온 경우
            bool bMouseClick = true;
            
            //22.06.24 BtnCopy 클릭 시 에디터 모드인 경우에 대한 대응
            string _sRowKey = GetRowKey(dataGrid1.View.FocusedRowHandle);

            // A null key with exactly one selected item takes the key from that item's code column
            // and switches to the keyboard path. That path finds the row in m_dtTable instead of
            // reading the focused grid row.
            if (_sRowKey == null && dataGrid1.SelectedItems.Count == 1)
            {
                bMouseClick = false;

                foreach(DataRowView _drv in dataGrid1.SelectedItems)
                {
                    _sRowKey = _drv.Row["code"].ToString();
                }
            }

            if (_sRowKey == null)
            {
                MessageBox.Show(Properties.Resources.MSG_COPY_SELECT);
                return;
            }

            DataRow _drOrigin;

            if (bMouseClick)
            {
                _drOrigin = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;
            }
            else
            {
                _drOrigin = m_helper.m_dtTable.Rows.Find(_sRowKey);
            }


            //세트품목
            if (_drOrigin["set_yn"].ToString() == "1")
            {
                // A set (set_yn 1) opens the set copy dialog only when m_bSetUseYn is on, and
                // shows a message otherwise. set_yn 2 rows only get a message. Any other value
                // opens the ordinary product copy dialog. Both dialogs are owned by this window's
                // owner and report saves through SaveWindowHandler.
                if (m_bSetUseYn)
                {
                    bool? dr = new ProductSetSaveWindow(SaveMode.COPY, 1, "")
                    {
                        Owner = this.Owner,
                        Code = _sRowKey,
                        CallerHandler = SaveWindowHandler
                    }.ShowDialog();
                }
                else
                    System.Windows.MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
            }
            else if (_drOrigin["set_yn"].ToString() == "2")
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05873, Properties.Resources.Str01055);
            }
            //일반품목
            else
            {
                ProductSaveWindow win = new ProductSaveWindow(SaveMode.COPY);
                win.Owner = this.Owner;
                win.Code = _sRowKey;
                win.CallerHandler = SaveWindowHandler;
                bool? dr = win.ShowDialog();
            }
        }

        //22.07.05 _rowHandle Check 추가
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused, so null is returned and callers show
            // their own message.
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView _drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return _drv.Row[m_dbObject.KeyField].ToString();
        }
        
        /// <summary>
        /// Refreshes the saved row first, then any linked boru and box products.
        /// </summary>
        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);

            long _lCode;
            // A code that fails to parse leaves _lCode at 0, so the lookups run for code 0.
            long.TryParse(_code, out _lCode);

            string _sqlBoruCode = "select boru_code from product_m where code = " + _lCode.ToString();

            string borucode = GVar.Db.ExecuteScalar(_sqlBoruCode, false);

            // The linked boru and box products are refreshed as well when a code comes back, as
            // new rows unless they are already in the sheet.
            if (borucode != string.Empty && borucode != null)
            {
                RefreshSheetRow(borucode.ToString(), m_helper.m_dtTable.Select("code = " + borucode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            //19.06.26 박스코드 조회 시 바로 타도록 통합
            string _sqlBoxCode = "select box_code from product_m where code = " + _lCode.ToString();

            string boxcode = GVar.Db.ExecuteScalar(_sqlBoxCode, false);

            // The box product follows the same rule: EDIT when its code is already in m_dtTable,
            // ADDNEW otherwise.
            if (boxcode != string.Empty && boxcode != null)
            {
                RefreshSheetRow(boxcode.ToString(), m_helper.m_dtTable.Select("code = " + boxcode).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }

        #endregion
    }
}
