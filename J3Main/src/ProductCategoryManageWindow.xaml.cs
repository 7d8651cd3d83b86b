/*
 * Shows the product category hierarchy (levels 0 to 2 under one root node) in a tree view and lets
 * the user add, edit, delete, reorder and move categories. RefreshTree rebuilds the whole tree
 * from one SQL query. It stores each node both in the nested Children lists under _dataRoot and in
 * the flat _dataList, where a node's Id equals its list index and a child's parent_code holds its
 * parent's index. Add, edit, delete, sort and drag-and-drop actions write through the table
 * objects or dialogs, then call RefreshTree and use FindFocus_M to reselect a node by Id,
 * scrolling through virtualized containers level by level. FindItem selects the first tree node
 * whose label matches a name search, and expansion depth follows cmbFactor, saved in the per-user
 * config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using System.Data;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Reflection;

namespace J3Main
{
    /// <summary>
    /// ProductCategoryManageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductCategoryManageWindow : Window
    {
        /// <summary>
        /// Category table object; delete operations go through DeleteRow on it.
        /// </summary>
        private ProductCategoryTable m_dbObject;
        /// <summary>
        /// Move-table object used for sibling swaps (SwapCategoryHierarchyDirect) and drag-and-drop
        /// level changes (DragDropMoveWithLevelChange).
        /// </summary>
        private ProductCategoryMoveTable m_dbObjectMove;
        /// <summary>
        /// Per-user settings for this window, keyed by the class name; read in Window_Loaded,
        /// written by cmbFactor_SelectionChanged and passed to the common load/close helpers.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Invisible container whose Children collection is bound to trvProt; it holds exactly one
        /// visible root node.
        /// </summary>
        private TreeDataObject _dataRoot;
        /// <summary>
        /// Flat list of nodes in creation order: index 0 is the visible root, and row i of the
        /// query sits at index i+1. The list index equals the node's Id and is what child nodes
        /// store as parent_code.
        /// </summary>
        private ObservableCollection<TreeDataObject> _dataList;
        /// <summary>
        /// Next Id to hand out while building the tree; reset to 0 on each RefreshTree.
        /// </summary>
        private int _currentId;
        /// <summary>
        /// Tree Id (not category code) of the node to reselect after an add or edit dialog closes.
        /// </summary>
        private int _self_code;
        /// <summary>
        /// Labels already handled by FindItem; FindAll_D skips nodes whose label appears here.
        /// </summary>
        private string[] m_ProductCategory;
        private bool m_bOfficeProdView;
        private bool m_bOfficePCategoryView;
        /// <summary>
        /// Holds the checked-node count before deletion, then is reused by DelTree_D for the Id of
        /// the last node it deleted successfully.
        /// </summary>
        private int m_iDelCnt;
        /// <summary>
        /// Progress dialog shown while DelTree_D runs; DelTree_D advances it once per checked node.
        /// </summary>
        ProgressDialog m_progWin;
        public ProductCategoryManageWindow()
        {
            InitializeComponent();
            
            // Both table objects share the global database connection.
            m_dbObject = new ProductCategoryTable(GVar.Db);
            m_dbObjectMove = new ProductCategoryMoveTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The common load routine can reject the window, in which case it closes before any
            // config is read or query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // bool.Parse accepts only "True"/"False" text (case-insensitive) and throws on other
            // stored values. This flag adds d.hidden = 0 to the product-count subqueries.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            // This flag limits level-2 categories to those assigned to the login office, but only
            // when the office has such assignments (GetOfficeXProudctCateogry).
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // Setting SelectedIndex here raises cmbFactor_SelectionChanged with no removed items,
            // which that handler ignores, so the tree is not touched before it exists.
            cmbFactor.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbFactor", "0"));

            InitSpread();
            // Runs after the tree setup so the license check can hide the editing buttons before
            // the first render.
            WelrarioModeChange();
            if (GVar.ConfigDB.AddonWeblink)
                btnOrdCheck.Visibility = Visibility.Visible;

        }
        private void InitSpread()
        {
        }
        /// <summary>
        /// True only during the initial query in Window_ContentRendered, so that the first
        /// RefreshTree uses the saved cmbFactor depth and later refreshes expand everything.
        /// </summary>
        private bool m_bFirstSerchYn = true; 
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked after the window is rendered; if it fails, the window
            // closes before any data is queried.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            

            m_bFirstSerchYn = true;
            
            // Raising the Click event runs btnQuery_Click, which builds the tree synchronously, so
            // the tree exists when FindItem runs next.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            // On combo positions 0 and 3 the saved search text, if any, is located right away.
            // FindItem returns at once when the text box is empty.
            if (cmbFactor.SelectedIndex == 0 || cmbFactor.SelectedIndex == 3)
                FindItem();

            m_bFirstSerchYn = false;
             
                
            
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// Maps unmodified function keys to toolbar buttons: F2 add, F3 edit, F4 delete, F5 query,
        /// F6 category move, F9 product move. Any modifier leaves the key unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnCharge);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnCharge_Product);
                        e.Handled = true;
                    }
                    break;

            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Discards the previous tree and rebuilds it from the database, so every node object and
        /// Id is new after each call. Callers must look nodes up again (FindFocus_M) rather than
        /// keep references.
        /// </summary>
        private void RefreshTree()
        {
            _currentId = 0;
            // The container and the visible root both use Id 0 and level -1; level -1 is how other
            // handlers recognise the root.
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str02102, -1, 0, "", Visibility.Collapsed, false,"" );
            _dataList = new ObservableCollection<TreeDataObject>();

            TreeDataObject root = new TreeDataObject(_currentId, Properties.Resources.Str02102, -1, 0, "", Visibility.Collapsed, false, "");
            _dataRoot.Children.Add(root);
            _dataList.Add(root);
            // After this, _currentId is 1, so the first query row gets Id 1 and _dataList index 1,
            // matching the @RN numbering that starts at 1.
            _currentId++;

            CreateAndAddNode(); 

            // Example: combo index 2 gives level threshold 1, so the root and level-0 nodes are
            // expanded and level-1 and level-2 nodes stay collapsed. Index 0 gives -1 and falls
            // back to full expansion.
            if (m_bFirstSerchYn)
            {
                int cbo_selidx = -1;
                cbo_selidx = cmbFactor.SelectedIndex;
                cbo_selidx--;
                if (cbo_selidx >= 0)
                {
                    ExpandSubContainers_Sub(_dataRoot.Children, cbo_selidx);
                }
                else
                {
                    ExpandSubContainers(_dataRoot.Children);
                }
            }
            else
            {
                ExpandSubContainers(_dataRoot.Children);
            }

            // Binding happens after all nodes are added and expansion flags are set, so the view
            // is built from the finished collection.
            trvProt.ItemsSource = _dataRoot.Children;
        }

        private void CreateAndAddNode()
        {
            string _sSql = GetSqlSelect();
            DataTable _tbl = GVar.Db.GetDataTable(_sSql, true);

            if (_tbl != null)
            {
                int _ipcode = 0;
                // Maps each category code to its 1-based row position; it is filled here but not
                // read later in this method.
                Dictionary<int, int> codeRowNumberMap = new Dictionary<int, int>();
                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    int _icode = int.Parse(_tbl.Rows[i]["code"].ToString());
                    codeRowNumberMap[_icode] = i + 1;
                }

                for (int i = 0; i < _tbl.Rows.Count; i++)
                {
                    _ipcode = 0;
                    DataRow _dr = _tbl.Rows[i];
                    _ipcode = int.Parse(_dr["parent_code"].ToString());

                    // Level-2 names already carry the product count from the query, e.g.
                    // "Socks[12]"; that full label is what FindAll_D compares against.
                    TreeDataObject nd = new TreeDataObject(_currentId, _dr["name"].ToString(), 
                                                    int.Parse(_dr["lv"].ToString()),
                                                    _ipcode,
                                                    _dr["code"].ToString(),
                                                    System.Windows.Visibility.Visible, false,
                                                    "");

                    // A parent_code beyond the nodes added so far would throw
                    // ArgumentOutOfRangeException here.
                    _dataList[_ipcode].Children.Add(nd);
                    _dataList.Add(nd);
                    _currentId++;
                }
            }
        }



        /// <summary>
        /// Returns the 1-based row position of the row whose code equals _iKey, or 0 when _iKey is
        /// 0 or no row matches.
        /// </summary>
        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int parent_num = 0;
            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey)
                    {
                        parent_num = i + 1;
                        break;
                    }
                }
            }
            return parent_num;
        }
        
        /// <summary>
        /// Sets IsExpanded on every node at every depth, depth first.
        /// </summary>
        private static void ExpandSubContainers(ObservableCollection<TreeDataObject> children)
        {

            if (children == null) return;
            foreach (TreeDataObject td in children)
            {
                td.IsExpanded = true;
                if (td.Children != null && td.Children.Count > 0)
                {
                    ExpandSubContainers(td.Children);
                }
            }
        }
       
        /// <summary>
        /// Rebuilds the tree, then shows a one-second success toast.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
             
            RefreshTree();


            FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, this, false, 1000);
        }
        /// <summary>
        /// Builds the tree query. Each category row gets its parent's row number as parent_code,
        /// and level-2 names get a bracketed product count for the login office.
        /// </summary>
        private string GetSqlSelect()
        {
            string sSql = string.Empty;
            // parent_code comes from a.num, the parent's row number in the numbered derived table,
            // and ifnull turns a missing parent into 0 (the root index).
            sSql = @" select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            sSql += @" case when lv = 2 then concat(b.name ,'[',( ";
            sSql += @" select count(*) as cnt from product_m as p ";
            sSql += @" INNER JOIN product_d as d on p.code = d.pcode and d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSql += @" where p.prod_cate_code = b.code and p.code != 1 ";
            // cmbHideData is read from the product screen's settings: value v > 0 filters p.hidden
            // = v - 1 (1 → visible only, 2 → hidden only), and 0 adds no filter.
            if(int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("cmbHideData", "1")) > 0)
            {
                // --상품 숨김 여부
                sSql += String.Format(" AND p.hidden = {0}", int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("cmbHideData", "1")) - 1);
            }
            if (m_bOfficeProdView)
                sSql += " AND d.hidden = 0";
            sSql += @" ),']') else b.name end AS name, ";
            sSql += @" b.lv as lv  from ";
            // @RN is a session variable, reset to 0 by the cross-joined (SELECT @RN:=0), so rows
            // are numbered 1, 2, 3 in code2 order.
            sSql += @" (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";

            sSql += @" SELECT a.code, a.code2 FROM  ";

            sSql += @" (SELECT code, code2 ";
            sSql += @" FROM product_category ";
            sSql += @" where ";
            sSql += @" lv <> 2 ";
            sSql += @" union all  ";
            sSql += @" SELECT a.code, a.code2 ";
            sSql += @" FROM product_category as a ";

            // The same office restriction is applied both to the numbered parent list and to the
            // row list below, so both sides work with the same set of categories.
            if (m_bOfficePCategoryView 
                && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sSql += @" INNER JOIN office_x_product_category i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            sSql += @" where ";
            sSql += @" a.lv = 2) AS a ";
            // ProductManageUC.CategoryTree처럼 GROUP BY로 묶어야 MariaDB가 파생 테이블의 정렬을 버리지 않는다.
            sSql += @" GROUP BY a.code, a.code2 ";
            sSql += @" order by a.code2 ASC ";
            sSql += @" ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            // A right join keeps every category row even when its parent is not in the numbered
            // list; such rows get parent_code 0 through ifnull.
            sSql += @" right join (";
            sSql += @" SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sSql += @" , b.sort ";
            sSql += @" FROM product_category b where b.lv <> 2 ";
            sSql += @" UNION ALL ";
            sSql += @" SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            sSql += @" , b.sort ";
            sSql += @" FROM product_category b  ";
            if (m_bOfficePCategoryView 
                && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
            {
                sSql += @" INNER JOIN office_x_product_category i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            sSql += @" where b.lv = 2";
            sSql += @" ) as b on a.code = b.parent_code ";
            sSql += @"  ORDER by " +
                    // 소분류 기준을 잡아놓고 이름을 잡은 뒤 대분류, 중분류를 나열한다.
                    " substring(b.code2, 1, 6), b.lv, CAST(case when b.sort='' then 999 ELSE b.sort end AS unsigned), substring(b.code2, 7, 9) "; //소분류, sort, 대분류, 중분류 [맨앞 -> 안에기준]

            return sSql;
        }



        #region 수정
        /// <summary>
        /// Edits the selected category in a modal dialog; on OK it rebuilds the tree and reselects
        /// the node at the same tree Id. The root and an empty selection are refused.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;


            if (trvProt.SelectedItem == null || tree_seldata.lv == -1)
            {
                MessageBox.Show(Properties.Resources.Str05840);
                return;
            }
            _self_code = tree_seldata.Id;
            // self_code is a string, so ToString never returns null here.
            string _sCode = tree_seldata.self_code.ToString();
            if (_sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            // The dialog gets this window's owner, not this window, as its owner.
            ProductCategorySaveWindow form = new ProductCategorySaveWindow(SaveMode.EDIT)
            {
                Owner = this.Owner,
                Code = _sCode,
            };
            bool? result = form.ShowDialog();
            if (result == null || result == false)
                return;

            RefreshTree();
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                // Ids come from row order, so this selects whatever node is at the same position
                // after the rebuild.
                FindFocus_M(_self_code);
            }
        }

        #endregion

        #region 추가
        /// <summary>
        /// Adds a category under the selected node. From the root it creates a level-0 category
        /// with no parent code. From a level-0 or level-1 node it creates the next level with that
        /// node's code as parent. Level-2 nodes are refused because the hierarchy stops at level 2.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (trvProt.SelectedItem == null)
            {
                MessageBox.Show(Properties.Resources.Str05841);
                return;
            }
            string _lv;
            string _pcode;


            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;
            if (tree_seldata.lv == -1)
            {
                _lv = "0";
                _pcode = string.Empty;
                _self_code = tree_seldata.Id;
            }
            else if (tree_seldata.lv == 0 || tree_seldata.lv == 1)
            {
                _lv = (tree_seldata.lv + 1).ToString();
                _pcode = tree_seldata.self_code.ToString();
                _self_code = tree_seldata.Id;
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05847);
                return;
            }

            ProductCategorySaveWindow form = new ProductCategorySaveWindow(SaveMode.ADDNEW);
            form.txtLv.Text = _lv;
            form.txtParent_code.Text = _pcode;

            if (tree_seldata.lv == -1)
            {
                // A top-level category has no path to show.
                form.txtNamePath_Save.Text = "";
            }
            else
            {
                // Only level-0 and level-1 nodes reach this branch. Example: level-1 node "Shoes"
                // whose level-0 parent is "Apparel" shows "Apparel>Shoes".
                form.txtNamePath_Save.Text = GetCate_Path(int.Parse(tree_seldata.self_code), tree_seldata.name.ToString());

            }
            form.Owner = this.Owner;
            bool? result = form.ShowDialog();
            if (result == null || result == false)
                return;

            RefreshTree();
            // When the root was selected, _self_code is 0, so the toast and reselection are
            // skipped.
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                FindFocus_M(_self_code);
            }
        }

        #endregion

        #region 삭제
        /// <summary>
        /// Deletes every checked node, not the selected one. It requires the delete permission, at
        /// least one checked node and a confirmation that shows the count.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            DelCount();

            if (m_iDelCnt > 0)
            {
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05849, m_iDelCnt.ToString()), Properties.Resources.Str05853) == MessageBoxResult.No)
                    return;
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05851);
                return;
            }

            // The wait cursor is set and restored around the whole batch; an exception inside
            // would leave it as the wait cursor.
            this.Cursor = Cursors.Wait;
            MutilDataDelete();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Counts checked nodes in the whole tree into m_iDelCnt.
        /// </summary>
        private void DelCount()
        {
            m_iDelCnt = 0;
            if (_dataRoot != null)
            {
                TreeDelCheck_D(_dataRoot.Children);
            }
       }


        /// <summary>
        /// Visits children before the node itself and adds one per node whose checkyn is true.
        /// </summary>
        private void TreeDelCheck_D(ObservableCollection<TreeDataObject> children)
        {
            if (children == null) return;
            foreach (TreeDataObject td in children)
            {
                if (td.Children != null && td.Children.Count > 0)
                {
                    TreeDelCheck_D(td.Children);
                }

                if (td.checkyn == true)
                {
                    m_iDelCnt++;
                }
            }
        }




        /// <summary>
        /// Deletes checked nodes with a progress dialog sized to the counted total. m_iDelCnt is
        /// then cleared and reused as the Id of the last successful deletion.
        /// </summary>
        private void MutilDataDelete()
        {
             
            m_progWin = new ProgressDialog();
            m_progWin.Show(Owner, Properties.Resources.Str05848, m_iDelCnt);
            
            int iprocesscnt = m_iDelCnt;
            m_iDelCnt = 0;
            if (_dataRoot != null)
            {

                DelTree_D(_dataRoot.Children);
            }
            m_progWin.Close();


            // Example: if the last node deleted had Id 7, the tree is rebuilt and Id 6, the node
            // that sat just above it, is selected. If no delete succeeded, an error box is shown
            // and the tree is not rebuilt.
            if (m_iDelCnt > 0)
            {
                RefreshTree();
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                FindFocus_M(m_iDelCnt - 1);
             }
            else
            {
                MessageBox.Show(Properties.Resources.Str05854 , Properties.Resources.Str01055);
            }
        }
        /// <summary>
        /// Post-order walk: descendants are deleted before their parent, so a checked parent is
        /// removed only after its checked children. Progress advances for every checked node,
        /// whether its delete succeeds or not.
        /// </summary>
        private void DelTree_D(ObservableCollection<TreeDataObject> children)
        {
            if (children == null) return;
            foreach (TreeDataObject td in children)
            {
                if (td.Children != null && td.Children.Count > 0)
                {
                    DelTree_D(td.Children);
                }

                if (td.checkyn == true)
                {
                    m_progWin.Increase();
                    if (Delete(td.self_code) == true)
                    {
                        m_iDelCnt = td.Id;
                    }
                }
            }
        }


        /// <summary>
        /// Returns DeleteRow's result for one category code.
        /// </summary>
        private bool Delete(string _sCode)
        {
            if(m_dbObject.DeleteRow(_sCode, false) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Single-node delete of the current selection. It confirms, deletes, rebuilds and selects
        /// the node one Id above. It assumes a node is selected.
        /// </summary>
        private bool DataDelete()
        {
            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;
            _self_code = tree_seldata.Id;
            string _sCode = tree_seldata.self_code.ToString();
            if (_sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05853) == MessageBoxResult.No)
                return false;

            if(m_dbObject.DeleteRow(_sCode, false) == false)
                return false;

            RefreshTree();
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                FindFocus_M(_self_code-1);
            }
            return true;
        }

        #endregion

        #region 포커스 지정하기

        /// <summary>
        /// Clears every IsSelected flag, finds the node with the given tree Id, marks it and its
        /// ancestors expanded, then scrolls the view to it.
        /// </summary>
        private void FindFocus_M(int CodeToFind)
        {
            // 먼저 모든 선택 해제
            if (_dataRoot != null)
            {
                ResetTreeSelection(_dataRoot.Children);

                Stack<TreeDataObject> path = new Stack<TreeDataObject>();
                if (FindFocus_D(_dataRoot.Children, CodeToFind, path))
                {
                    // A stack built from a stack enumerates the source top-first, which reverses
                    // it. Example: path pushes root, A, B, and viewPath pops root, A, B, so
                    // scrolling starts at the outermost level.
                    Stack<TreeDataObject> viewPath = new Stack<TreeDataObject>(path);
                    ScrollToNodeAsync(trvProt, viewPath);
                }
            }
        }

        /// <summary>
        /// Depth-first search by Id. Each visited node is pushed and popped again on a miss, so on
        /// success the path holds exactly the chain from the top-level node to the match.
        /// </summary>
        private bool FindFocus_D(ObservableCollection<TreeDataObject> children, int CodeToFind, Stack<TreeDataObject> path)
        {
            if (children == null) return false;

            foreach (TreeDataObject td in children)
            {
                path.Push(td);

                if (td.Id == CodeToFind)
                {
                    td.IsExpanded = true;
                    td.IsSelected = true;
                    // path에는 이미 찾은 항목까지 다 들어있음.
                    return true;
                }

                if (td.Children != null && td.Children.Count > 0)
                {
                    if (FindFocus_D(td.Children, CodeToFind, path))
                    {
                        // 부모는 재귀 끝나고 펼침
                        td.IsExpanded = true;
                        return true;
                    }
                }

                path.Pop(); // 못 찾으면 되돌림
            }
            return false;
        }
        /// <summary>
        /// Clears IsSelected on every node at every depth.
        /// </summary>
        private void ResetTreeSelection(ObservableCollection<TreeDataObject> children)
        {
            if (children == null) return;

            foreach (TreeDataObject td in children)
            {
                td.IsSelected = false;
                if (td.Children != null && td.Children.Count > 0)
                {
                    ResetTreeSelection(td.Children);
                }
            }
        }

        /// <summary>
        /// Thin entry point. The walk is not wholly synchronous, because virtualized levels
        /// continue through the dispatcher.
        /// </summary>
        private void ScrollToNodeAsync(TreeView tree, Stack<TreeDataObject> path)
        {
            // path의 시작은 최상위 부모부터
            ScrollToNodeStep(tree, path);
        }

        /// <summary>
        /// Walks one level per call: it pops the next node, finds its TreeViewItem inside
        /// currentContainer, expands it, and recurses into it until the last node is reached, which
        /// is brought into view and focused.
        /// </summary>
        private void ScrollToNodeStep(ItemsControl currentContainer, Stack<TreeDataObject> path)
        {
            if (path.Count == 0)
                return;

            TreeDataObject targetData = path.Pop();

            // (컨테이너 아직 생성 안 됐으면 UI 갱신)
            
            if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                currentContainer.UpdateLayout();

            var container = currentContainer.ItemContainerGenerator.ContainerFromItem(targetData) as TreeViewItem;

            if (container == null)
            {
                // 가상화 때문에 보이지 않는 경우 강제로 보여주기
                int index = currentContainer.Items.IndexOf(targetData);
                if (index < 0)
                    return;

                var panel = FindVisualChild<VirtualizingStackPanel>(currentContainer);
                if (panel != null)
                {
                    // BringIndexIntoView is a non-public method, so it is reached by reflection;
                    // it makes the virtualizing panel create the container for that index.
                    panel.GetType()
                         .GetMethod("BringIndexIntoView", BindingFlags.Instance | BindingFlags.NonPublic)
                         .Invoke(panel, new object[] { index });
                }

                // The node goes back onto the path so the retry, queued at Loaded priority after
                // layout, looks for the same node again.
                path.Push(targetData);
                {
                    var capturedContainer = currentContainer;
                    var capturedPath = path;
                    currentContainer.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Loaded,
                        new Action(() =>
                        {
                            capturedContainer.UpdateLayout();
                            ScrollToNodeStep(capturedContainer, capturedPath);
                        }));
                }
                return;
            }

            // 마지막 요소라면 bring + 포커스
            if (path.Count == 0)
            {
                container.BringIntoView();
                // 포커스를 늦게 줘서 RequestBringIntoView로 인한 이동 방지
                var capturedItem = container;
                // Focus is queued at Render priority so it happens after BringIntoView has
                // scrolled, which keeps focus-triggered bring-into-view from moving the view
                // again.
                container.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Render,
                    new Action(() =>
                    {
                        capturedItem.Focus();
                    }));
                return;
            }

            // 아니라면 펼치고 다음 레벨로
            container.IsExpanded = true;
            // Layout is forced after expanding so the child containers exist before the next step
            // searches them.
            container.UpdateLayout();

            ScrollToNodeStep(container, path);
        }

        /// <summary>
        /// Depth-first search of the visual tree; it returns the first element of type T, checking
        /// each child before that child's descendants.
        /// </summary>
        static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T match = child as T;
                if (match != null) return match;

                T descendant = FindVisualChild<T>(child);
                if (descendant != null) return descendant;
            }
            return null;
        }

        #endregion

        #region 트리 검색
        /// <summary>
        /// Rebuilds the tree by raising the query button's Click event.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        #endregion

        #region 트리뷰 텍스트 검색
        /// <summary>
        /// Enter in the search box runs the name search against the current tree without requerying
        /// it.
        /// </summary>
        private void txtNameSearch_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                FindItem();
            }
        }


        /// <summary>
        /// Searches category names containing the text and selects the first match in the tree. The
        /// query builds the same bracketed count label as GetSqlSelect, because FindAll_D matches
        /// nodes by their displayed name.
        /// </summary>
        private void FindItem()
        {
            if (txtNameSearch.Text == "") return;

            string _sSql = @" select case when a.lv = 2 then concat(a.name ,'[',(";
            _sSql += @" select count(*) as cnt from product_m as p ";
            _sSql += @" INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            _sSql += @" d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _sSql += @" AND p.code <> 1  ";
            if (int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("cmbHideData", "1")) > 0)
            {
                // --상품 숨김 여부
                _sSql += String.Format(" AND p.hidden = {0}", int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("cmbHideData", "1")) - 1);
            }
            if (m_bOfficeProdView)
                _sSql += " AND d.hidden = 0";
            _sSql += @" where p.prod_cate_code = a.code ";
            _sSql += @" ),']') else a.name end AS name, a.name as name_real ";
            _sSql += @" from product_category a";
            // Backslashes are doubled because MySQL/MariaDB LIKE patterns treat backslash as an
            // escape, and single quotes are doubled so the text stays inside the string literal.
            string sSearchText = txtNameSearch.Text.Replace("\\", "\\\\").Replace("'", "''");
            _sSql += " WHERE a.name like '%" + sSearchText + "%'";
            _sSql += " order by a.code2 asc";

            DataTable _dtb = GVar.Db.GetDataTable(_sSql, true);
            // The array is sized to the full result, but the loop below stops after the first row,
            // so at most its first slot is filled.
            m_ProductCategory = new string[_dtb.Rows.Count];

            for (int i = 0; i < _dtb.Rows.Count; i++)
            {
                DataRow _drw = _dtb.Rows[i];
                string sTxtTrim = _drw["name_real"].ToString();

                if (_dataRoot != null)
                {
                    // 먼저 모든 선택 해제
                    ResetTreeSelection(_dataRoot.Children);

                    Stack<TreeDataObject> path = new Stack<TreeDataObject>();
                    // When this runs for the first row, m_ProductCategory still holds only nulls,
                    // so no node is skipped.
                    if (FindAll_D(_dataRoot.Children, _drw["name"].ToString(), path))
                    {
                        Stack<TreeDataObject> viewPath = new Stack<TreeDataObject>(path);
                        ScrollToNodeAsync(trvProt, viewPath);
                    }
                }

                m_ProductCategory[i] = _drw["name"].ToString();
                break;
            }
        }

        /// <summary>
        /// Like FindFocus_D but matches on the display label. A node whose label is listed in
        /// m_ProductCategory is not selected, and once such a match clears bFindCheck, later
        /// matches in the same sibling loop are not selected either; the search still descends into
        /// children.
        /// </summary>
        private bool FindAll_D(ObservableCollection<TreeDataObject> children, string textToFind, Stack<TreeDataObject> path)
        {
            if (children == null) return false;

            bool bFindCheck = true;
            foreach (TreeDataObject td in children)
            {
                path.Push(td);
                if (td.name == textToFind)
                {
                    foreach (string strItem in m_ProductCategory)
                    {
                        if (td.name == strItem)
                        {
                            bFindCheck = false;
                            break;
                        }
                    }

                    // path에는 이미 찾은 항목까지 다 들어있음
                    if (bFindCheck)
                    {
                        td.IsExpanded = true;
                        td.IsSelected = true;
                        return true;
                    }
                }

                if (td.Children != null && td.Children.Count > 0)
                {
                    if (FindAll_D(td.Children, textToFind, path))
                    {
                        td.IsExpanded = true;
                        return true;
                    }
                }

                path.Pop();
            }

            return false;
        }
        #endregion
 
        /// <summary>
        /// Enter is always consumed here. It opens the edit dialog only when the selected node has
        /// a category code, so Enter on the root, whose code is empty, does nothing.
        /// </summary>
        private void trvProt_KeyDown(object sender, KeyEventArgs e)
        {
            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                if (tree_seldata != null && tree_seldata.self_code != string.Empty)
                {
                    e.Handled = true;
                    ControlsUtil.PerformClick(btnEdit);
                }
            }
        }

        /// <summary>
        /// Opens the category move dialog for a level-1 or level-2 node, with its level and code as
        /// the starting point. The root and level-0 nodes are refused with separate messages. The
        /// tree is rebuilt only when the dialog returns true.
        /// </summary>
        private void btnCharge_Click(object sender, RoutedEventArgs e)
        {
            if (trvProt.SelectedItem == null )
            {
                MessageBox.Show(Properties.Resources.Str05857);
                return;
            }
            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;
            if(tree_seldata.lv == -1)
            {
                MessageBox.Show(Properties.Resources.Str05856);
                return;
            }

            if(tree_seldata.lv == 0 )
            {
                MessageBox.Show(Properties.Resources.Str05855);
                return;
            }

            ProductCategoryMoveWindow form = new ProductCategoryMoveWindow()
            {
                Owner = Owner,
                Lv_before = tree_seldata.lv,
                Code_before = int.Parse(tree_seldata.self_code),
            };

            bool? result = form.ShowDialog();
            if (result == null || result == false)
                return;

            RefreshTree();
        }

        /// <summary>
        /// 상품군 경로 가져오기
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_name"></param>
        /// <returns></returns>
        private string GetCate_Path(int _code, string _name)
        {
            string q, _sCate_Path;
            DataTable _dtCate_Path = new DataTable();
            _sCate_Path = string.Empty;

            _dtCate_Path = null;

            // Any other lv gives NULL from the CASE, which reads back as an empty string, so the
            // result falls back to the plain name.
            q = @" select case lv when 0 then '' when 1 then cate1_name else concat(cate1_name ,' > ',cate2_name) end as cate_path from product_category where ";
            q += " code=" + _code.ToString();

            _dtCate_Path = GVar.Db.GetDataTable(q, true);
            if (_dtCate_Path.Rows.Count > 0)
            {
                DataRow _dr = _dtCate_Path.Rows[0];
                _sCate_Path = _dr["cate_path"].ToString();
                if (_sCate_Path == "" || _sCate_Path == string.Empty)
                    _sCate_Path = _name;
                else
                    _sCate_Path = _dr["cate_path"].ToString() + @">" + _name;
            }
            else
                _sCate_Path = "";
            return _sCate_Path;
        }

        /// <summary>
        /// Opens the product move dialog and rebuilds the tree whatever it returns, so the level-2
        /// product counts are fresh.
        /// </summary>
        private void btnCharge_Product_Click(object sender, RoutedEventArgs e)
        {
            ProductMoveWindow form = new ProductMoveWindow()
            {
                Owner = this.Owner,
            };
            form.ShowDialog();

            RefreshTree();
        }

        /// <summary>
        /// When the license has bWelrarioAgencyYn set, the add, edit, delete and both move buttons
        /// are disabled and collapsed. Their F-key shortcuts go through the same buttons.
        /// </summary>
        private void WelrarioModeChange()
        {
            if (GVar.License.bWelrarioAgencyYn == false)
                return;

            btnAdd.IsEnabled = false;
            btnEdit.IsEnabled = false;
            btnDel.IsEnabled = false;
            btnCharge.IsEnabled = false;
            btnCharge_Product.IsEnabled = false;
            btnAdd.Visibility = Visibility.Collapsed;
            btnEdit.Visibility = Visibility.Collapsed;
            btnDel.Visibility = Visibility.Collapsed;
            btnCharge.Visibility = Visibility.Collapsed;
            btnCharge_Product.Visibility = Visibility.Collapsed;
            
        }

        /// <summary>
        /// Saves the new combo index to the user config and re-expands the current tree without
        /// querying again. A change with no removed items, such as the initial assignment in
        /// Window_Loaded, is ignored.
        /// </summary>
        private void cmbFactor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbFactor.Items.Count == 0)
                return;
            int cbo_selidx = -1;
            cbo_selidx = cmbFactor.SelectedIndex;
            // The combo index minus 1 is the level threshold; index 0 becomes -1, which means
            // expand all.
            cbo_selidx--;

            if (cmbFactor.SelectedValue != null)
                m_cfgForm.SetValue("cmbFactor", cmbFactor.SelectedIndex.ToString());
            else
                m_cfgForm.SetValue("cmbFactor", m_cfgForm.GetValue("cmbFactor", "0"));

            if (cbo_selidx >= 0)
            {
                if (_dataRoot != null)
                {
                    ExpandSubContainers_Sub(_dataRoot.Children, cbo_selidx);
                }
            }
            else if (_dataRoot != null)
            {
                ExpandSubContainers(_dataRoot.Children);
            }

            
        }


        /// <summary>
        /// Expands nodes whose level is below iType and collapses the rest, at every depth.
        /// Example: iType 0 expands only the root (lv -1), so just the level-0 categories show.
        /// </summary>
        private static void ExpandSubContainers_Sub(ObservableCollection<TreeDataObject> children, int iType)
        {

            if (children == null) return;
            foreach (TreeDataObject td in children)
            {
                if (td.lv < iType)
                {
                    td.IsExpanded = true;
                }
                else
                {
                    td.IsExpanded = false;
                }

                if (td.Children != null && td.Children.Count > 0)
                {
                    ExpandSubContainers_Sub(td.Children, iType);
                }
            }
        }

        /// <summary>
        /// Opens the order check dialog only when the weblink add-on is enabled, which is also the
        /// only case in which Window_Loaded shows this button.
        /// </summary>
        private void btnOrdCheck_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonWeblink == false )
                return;

            WebLinkOrdCheckWindow form = new WebLinkOrdCheckWindow()
            {
                Owner = Owner,
            };
            form.ShowDialog();
             
        }

        /// <summary>
        /// Swaps the selected node with the sibling above it. The parent comes from _dataList by
        /// parent_code, which is also index 0 (the root) for top-level nodes. Nothing happens for
        /// the first sibling.
        /// </summary>
        private void btnSorUp_Click(object sender, RoutedEventArgs e)
        {
            if (trvProt.SelectedItem == null)
            {
                MessageBox.Show(Properties.Resources.Str05840);
                return;
            }


            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;

            if (tree_seldata.lv == -1)
            {
                MessageBox.Show(Properties.Resources.Str05840);
                return;
            }

            TreeDataObject tree_Parent = _dataList[tree_seldata.parent_code];
            int currentIndex = tree_Parent.Children.IndexOf(tree_seldata);
            if (currentIndex > 0) // 첫 번째 항목이 아닌 경우에만
            {
                TreeDataObject item1 = tree_Parent.Children[currentIndex];
                TreeDataObject item2 = tree_Parent.Children[currentIndex - 1];
                SwapItems(item1, item2);
            }

        }

        /// <summary>
        /// Swaps the selected node with the sibling below it; nothing happens for the last sibling.
        /// </summary>
        private void btnSortDown_Click(object sender, RoutedEventArgs e)
        {
            if (trvProt.SelectedItem == null)
            {
                MessageBox.Show(Properties.Resources.Str05840);
                return;
            }


            TreeDataObject tree_seldata = trvProt.SelectedItem as TreeDataObject;

            if (tree_seldata.lv == -1)
            {
                MessageBox.Show(Properties.Resources.Str05840);
                return;
            }

            TreeDataObject tree_Parent = _dataList[tree_seldata.parent_code];
            int currentIndex = tree_Parent.Children.IndexOf(tree_seldata);
            if (currentIndex < tree_Parent.Children.Count - 1) // 마지막 항목이 아닌 경우에만
            {
                TreeDataObject item1 = tree_Parent.Children[currentIndex];
                TreeDataObject item2 = tree_Parent.Children[currentIndex + 1];
                SwapItems(item1, item2);
            }
        }

        /// <summary>
        /// Reloads both category rows from the database and hands them to
        /// SwapCategoryHierarchyDirect. On success it rebuilds the tree and selects item2's old Id,
        /// i.e. the position the moved node now holds. If either row is missing or the swap fails,
        /// nothing changes on screen.
        /// </summary>
        private void SwapItems(TreeDataObject item1, TreeDataObject item2)
        {
            string _sSql1 = "SELECT * FROM product_category WHERE code = " + item1.self_code;
            string _sSql2 = "SELECT * FROM product_category WHERE code = " + item2.self_code;
            DataTable _dtMove1 = GVar.Db.GetDataTable(_sSql1, true);
            DataTable _dtMove2 = GVar.Db.GetDataTable(_sSql2, true);

            if (_dtMove1 != null && _dtMove1.Rows.Count > 0 &&
                _dtMove2 != null && _dtMove2.Rows.Count > 0)
            {
                if (m_dbObjectMove.SwapCategoryHierarchyDirect(_dtMove1.Rows[0], _dtMove2.Rows[0]))
                {
                    RefreshTree();
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                    FindFocus_M(item2.Id);
                }
            }
        }

        #region 드래그 앤 드롭
        // 드래그 시작 위치
        private Point _dragStartPoint;
        /// <summary>
        /// Set while DoDragDrop is running and cleared once it returns.
        /// </summary>
        private bool _isDragging = false;
        /// <summary>
        /// The item currently highlighted as a drop target, with its original background kept below
        /// so it can be restored.
        /// </summary>
        private TreeViewItem _lastDragOverItem = null;
        private Brush _lastDragOverOriginalBrush = null;

        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // GetPosition(null) is relative to the window, so MouseMove must also measure against
            // null to compare the same coordinates.
            _dragStartPoint = e.GetPosition(null);
            _isDragging = false;
        }


        private void TreeViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only once the pointer has moved past the system drag threshold with
            // the left button held.
            if (e.LeftButton != MouseButtonState.Pressed) return;

            Point currentPosition = e.GetPosition(null);
            Vector diff = _dragStartPoint - currentPosition;

            // 최소 드래그 거리 이상 움직이면 드래그 시작
            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                TreeViewItem item = sender as TreeViewItem;
                if (item == null) return;

                TreeDataObject dragData = item.DataContext as TreeDataObject;
                if (dragData == null || dragData.lv == -1) return; // 루트는 드래그 불가

                _isDragging = true;
                DataObject dragDataObj = new DataObject("TreeDataObject", dragData);
                // DoDragDrop blocks until the drop or cancel completes, so the highlight is
                // cleared only after the operation ends.
                DragDrop.DoDragDrop(item, dragDataObj, DragDropEffects.Move);
                _isDragging = false;

                ClearDragOverHighlight();
            }
        }

        private void TreeViewItem_DragOver(object sender, DragEventArgs e)
        {
            // The default is no drop; Move is allowed only when CanDropOnTarget approves this
            // target.
            e.Effects = DragDropEffects.None;

            if (!e.Data.GetDataPresent("TreeDataObject"))
                return;

            TreeDataObject dragItem = e.Data.GetData("TreeDataObject") as TreeDataObject;
            TreeViewItem targetItem = sender as TreeViewItem;

            if (dragItem == null || targetItem == null)
                return;

            TreeDataObject dropTarget = targetItem.DataContext as TreeDataObject;
            if (dropTarget == null)
                return;

            // 이전 하이라이트 제거
            if (_lastDragOverItem != null && _lastDragOverItem != targetItem)
            {
                ClearDragOverHighlight();
            }

            // 드롭 가능 여부 체크
            if (CanDropOnTarget(dragItem, dropTarget))
            {
                e.Effects = DragDropEffects.Move;

                // 시각 피드백: 배경색 변경
                if (_lastDragOverItem != targetItem)
                {
                    _lastDragOverOriginalBrush = targetItem.Background;
                    _lastDragOverItem = targetItem;
                    // Semi-transparent blue (alpha 128); the previous brush is kept first so
                    // ClearDragOverHighlight can restore it.
                    targetItem.Background = new SolidColorBrush(Color.FromArgb(128, 66, 165, 245));
                }
            }
            else
            {
                // 원래 색 유지
                if (_lastDragOverItem == targetItem)
                {
                    ClearDragOverHighlight();
                }
            }

            // Marking the event handled keeps it from bubbling to ancestor TreeViewItems, which
            // would otherwise overwrite the effect and highlight.
            e.Handled = true;
        }

        private void TreeViewItem_DragLeave(object sender, DragEventArgs e)
        {
            // 마우스가 TreeViewItem에서 벗어나면 하이라이트 제거
            TreeViewItem targetItem = sender as TreeViewItem;
            if (targetItem != null && _lastDragOverItem == targetItem)
            {
                ClearDragOverHighlight();
            }
        }

        /// <summary>
        /// Checks the target again with CanDropOnTarget, then reorders when both nodes have the
        /// same level and parent, and otherwise moves the dragged node under the target.
        /// </summary>
        private void TreeViewItem_Drop(object sender, DragEventArgs e)
        {
            ClearDragOverHighlight();

            if (!e.Data.GetDataPresent("TreeDataObject"))
                return;

            TreeDataObject dragItem = e.Data.GetData("TreeDataObject") as TreeDataObject;
            TreeViewItem targetItem = sender as TreeViewItem;

            if (dragItem == null || targetItem == null)
                return;

            TreeDataObject dropTarget = targetItem.DataContext as TreeDataObject;
            if (dropTarget == null)
                return;

            if (!CanDropOnTarget(dragItem, dropTarget))
                return;

            // 같은 부모 레벨 내 순서 변경 vs 다른 곳으로 이동 구분
            if (IsSameParentReorder(dragItem, dropTarget))
            {
                ExecuteSameParentReorder(dragItem, dropTarget);
            }
            else
            {
                ExecuteDragDropMove(dragItem, dropTarget);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Restores the saved background of the highlighted item and forgets it; does nothing when
        /// nothing is highlighted.
        /// </summary>
        private void ClearDragOverHighlight()
        {
            if (_lastDragOverItem != null)
            {
                _lastDragOverItem.Background = _lastDragOverOriginalBrush;
                _lastDragOverItem = null;
                _lastDragOverOriginalBrush = null;
            }
        }

        #endregion

        #region 드래그 앤 드롭 헬퍼 메서드
        /// <summary>
        /// 드롭 가능 여부 판단
        /// </summary>
        private bool CanDropOnTarget(TreeDataObject dragItem, TreeDataObject dropTarget)
        {
            // 자기 자신에게 드롭 불가
            if (dragItem == dropTarget)
                return false;

            // 같은 부모 레벨 내 순서 변경은 허용
            if (IsSameParentReorder(dragItem, dropTarget))
                return true;

            // 소분류(lv=2) 아래에는 자식이 있을 수 없음
            if (dropTarget.lv == 2)
                return false;

            // 드래그 대상의 자손에게 드롭 불가 (순환 참조 방지)
            if (IsDescendantOf(dropTarget, dragItem))
                return false;

            // 레벨 제한 체크
            int myLevel = dropTarget.lv + 1; // 드래그 대상이 드롭 타겟의 자식으로 가려면 +1 레벨
            // Example: a level-1 node with level-2 children (depth 1) dropped on a level-0 node
            // gives 1 + 1 = 2, which is allowed. A level-0 node with grandchildren (depth 2)
            // dropped on a level-0 node gives 1 + 2 = 3, which is refused.
            int maxDescendantDepth = GetMaxDescendantDepth(dragItem);

            // 드래그 대상의 하위가 있을 때, 전체 깊이가 3을 넘으면 불가
            if (myLevel + maxDescendantDepth > 2)
                return false;

            // The same-parent check comes before the level-2 check, so two level-2 siblings can
            // still be reordered.
            return true;
        }

        /// <summary>
        /// 같은 부모 레벨 내 순서 변경인지 확인 (lv와 parent_code가 모두 같은 경우)
        /// </summary>
        private bool IsSameParentReorder(TreeDataObject dragItem, TreeDataObject dropTarget)
        {
            // parent_code here is the parent's _dataList index, so equal values mean the same
            // parent node in the current tree.
            return dragItem.lv == dropTarget.lv && dragItem.parent_code == dropTarget.parent_code;
        }

        /// <summary>
        /// 특정 노드의 최대 하위 깊이 계산 (자신 포함 0)
        /// </summary>
        private int GetMaxDescendantDepth(TreeDataObject node)
        {
            // A leaf returns 0, a node with only leaf children returns 1, and so on, taking the
            // deepest branch.
            if (node.Children == null || node.Children.Count == 0)
                return 0;

            int maxDepth = 0;
            foreach (TreeDataObject child in node.Children)
            {
                int childDepth = 1 + GetMaxDescendantDepth(child);
                if (childDepth > maxDepth)
                    maxDepth = childDepth;
            }
            return maxDepth;
        }

        /// <summary>
        /// targetNode가 parentNode의 자손인지 확인 (순환 참조 방지)
        /// </summary>
        private bool IsDescendantOf(TreeDataObject targetNode, TreeDataObject parentNode)
        {
            // Recursive search through all descendants of parentNode, compared by reference.
            if (parentNode.Children == null || parentNode.Children.Count == 0)
                return false;

            foreach (TreeDataObject child in parentNode.Children)
            {
                if (child == targetNode)
                    return true;
                if (IsDescendantOf(targetNode, child))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 같은 부모 레벨 내에서 순서 변경 (SwapItems 재사용)
        /// </summary>
        private void ExecuteSameParentReorder(TreeDataObject dragItem, TreeDataObject dropTarget)
        {
            // Reordering exchanges the two nodes' positions through SwapItems, so dropping onto a
            // sibling that is not adjacent still swaps only those two.
            SwapItems(dragItem, dropTarget);
        }

        /// <summary>
        /// 드래그 앤 드롭으로 다른 카테고리로 이동 실행
        /// </summary>
        private void ExecuteDragDropMove(TreeDataObject dragItem, TreeDataObject dropTarget)
        {
            // Moves the dragged category, after confirmation, under the target, or to level 0 when
            // dropped on the root. Its descendants are then shifted by the same level change. A
            // failure at any step stops the remaining moves and shows the save-failure message.
            int codeBefore = int.Parse(dragItem.self_code);
            int lvBefore = dragItem.lv;

            // 드롭 대상이 루트든 카테고리든, 대상 자체가 새 부모가 되고 +1 레벨
            int parentCodeAfter;
            int newLv;

            if (dropTarget.lv == -1)
            {
                // 루트에 드롭 시 최상위(lv=0)로 배치
                parentCodeAfter = 0;
                newLv = 0;
            }
            else
            {
                parentCodeAfter = int.Parse(dropTarget.self_code);
                newLv = dropTarget.lv + 1; // 드롭 대상 레벨 + 1
            }

            // 확인 메시지
            string dragName = dragItem.name;
            string targetName = dropTarget.name;
            // The confirmation defaults to No, so only an explicit Yes goes on.
            if (MessageBox.Show(
                string.Format(Properties.Resources.Str14240, dragName, targetName),
                Properties.Resources.Str01055,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            try
            {
                bool success = DragDrop_MoveCategory(codeBefore, newLv, parentCodeAfter);

                // 하위 카테고리들도 함께 이동 (레벨 차이만큼 조정)
                if (success)
                {
                    // Example: a level-1 node dropped on the root becomes level 0, so lvDelta is
                    // -1 and its level-2 children become level 1.
                    int lvDelta = newLv - lvBefore;
                    success = DragDrop_MoveChildCategories(codeBefore, lvDelta);
                }

                if (success)
                {
                    RefreshTree();
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                }
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 카테고리 이동 실행
        /// </summary>
        private bool DragDrop_MoveCategory(int codeBefore, int newLv, int codeAfter)
        {
            // Delegates the level and parent change for one category to the move table.
            return m_dbObjectMove.DragDropMoveWithLevelChange(codeBefore, newLv, codeAfter);
        }

        /// <summary>
        /// 하위 카테고리들도 이동
        /// </summary>
        private bool DragDrop_MoveChildCategories(int parentCode, int lvDelta)
        {
            // Finds direct children by the database parent_code (a category code, not a tree
            // index). This is still the old parent code, because moving a category does not change
            // its children's parent.
            string _sSql = " select code, lv from product_category where parent_code = " + parentCode.ToString();
            DataTable _dt = GVar.Db.GetDataTable(_sSql, true);
            
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    DataRow _dr = _dt.Rows[i];
                    int childCode = int.Parse(_dr["code"].ToString());
                    int childOldLv = int.Parse(_dr["lv"].ToString());
                    // Each child keeps its parent, the category just moved, and only its level
                    // changes by the same delta.
                    int childNewLv = childOldLv + lvDelta;

                    // 부모 코드는 그대로 유지하고 레벨만 변경
                    if (!DragDrop_MoveCategory(childCode, childNewLv, parentCode))
                        return false;

                    // 재귀적으로 하위 카테고리도 이동
                    if (!DragDrop_MoveChildCategories(childCode, lvDelta))
                        return false;
                }
            }
            return true;
        }
        #endregion

    }
}
