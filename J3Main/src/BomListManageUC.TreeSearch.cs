/*
 * Handles the filter combo boxes, the name search over the BOM, set and box trees, product editing
 * from a tree, and right-button drag of a product from the right grid onto a tree. Filter changes
 * save their choice to m_cfgForm and then rebuild whichever tree m_BomType selects, with a wait
 * cursor shown meanwhile. Tree searches work only on TreeViewItem containers that have already
 * been generated, so collapsed or virtualized branches are not visited. A drag records the press
 * point in m_lastMouseDown, builds m_sourceItem from the focused row, and after a successful Copy
 * drop merges it into the list for the current BomType through m_targetItem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.BaseClasses;
using System.Data.SqlClient;
using MjLib;
using J3Main.DbObject;
using System.Text;
using MjWpfForms;

namespace J3Main
{
    #region BomListManageUC

    /// <summary>
    /// Interaction logic for BomListManageUC.xaml
    /// </summary>
    public partial class BomListManageUC : MdiChildCommon
    {
        #region 이벤트

        /// <summary>
        /// Saves the chosen product category group and rebuilds the active tree; an event with no
        /// removed items, such as the first selection made while the combo loads, is ignored so
        /// loading does not trigger a rebuild.
        /// </summary>
        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbProdCateGroup2.Items.Count == 0) return;

            if (cmbProdCateGroup2.SelectedValue != null)
            {
                // This combo stores SelectedValue, while the hide-data combos below store
                // SelectedIndex, so the two saved keys hold different kinds of value.
                m_cfgForm.SetValue("cmbProdCateGroup2", cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                // With no selection the stored value is written back unchanged, or "-1" if none
                // was stored yet.
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // Only the tree for the current m_BomType is rebuilt; any other BomType value rebuilds
            // nothing.
            switch (m_BomType)
            {
                case BomType.BOM:
                    RefreshTree_Only(trvBom, false);
                    break;
                case BomType.SET:
                    RefreshTree_Only(trvSet, false);
                    break;
                case BomType.BOX:
                    RefreshTree_Only(trvBox, false);
                    break;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Saves the hide-data filter as the selected index, with "0" as the fallback when nothing
        /// was stored, then rebuilds the active tree.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbHideData.Items.Count == 0) return;

            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            switch (m_BomType)
            {
                case BomType.BOM:
                    RefreshTree_Only(trvBom, false);
                    break;
                case BomType.SET:
                    RefreshTree_Only(trvSet, false);
                    break;
                case BomType.BOX:
                    RefreshTree_Only(trvBox, false);
                    break;
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Same pattern as the tree filter, but it reloads the right-hand product grid instead of a
        /// tree.
        /// </summary>
        private void cmbHideData_Prod_Right_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbHideData_Prod_Right.Items.Count == 0) return;

            if (cmbHideData_Prod_Right.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData_Prod_Right", cmbHideData_Prod_Right.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData_Prod_Right", m_cfgForm.GetValue("cmbHideData_Prod_Right", "0"));
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshProd_Right();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Same pattern for the left-hand product grid, saved under its own key so each side keeps
        /// its own filter.
        /// </summary>
        private void cmbHideData_Prod_Left_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            if (cmbHideData_Prod_Left.Items.Count == 0) return;

            if (cmbHideData_Prod_Left.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData_Prod_Left", cmbHideData_Prod_Left.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData_Prod_Left", m_cfgForm.GetValue("cmbHideData_Prod_Left", "0"));
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshProd_Left();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The query is posted to the dispatcher rather than run inline, so it starts after
                // this key event has finished.
                this.Dispatcher.BeginInvoke(new Action(btnQueryButtonClick));
            }
        }

        /// <summary>
        /// Looks up product rows whose name contains the search text, in code order, and selects
        /// each one in the tree in turn, asking before moving to the next. Returns at once if the
        /// tree is empty or the text box is blank.
        /// </summary>
        private void FindItem(TreeView _Trv)
        {
            if (_Trv == null) return;
            if (_Trv.Items == null) return;
            if (_Trv.Items.Count == 0) return;
            if (txtTreeSearch.Text == "") return;

            string Pname_Before = string.Empty;
            string Pname_After = string.Empty;

            var b = string.Empty;
            b = string.Empty;

            StringBuilder sbFind = new StringBuilder();
            foreach (char ch in txtTreeSearch.Text)
            {
                // DataTable.Select uses LIKE syntax, so *, %, [ and ] are wrapped in brackets to
                // be matched literally and a single quote is doubled. For example, a*b'c becomes
                // a[*]b''c.
                if (ch == '*' || ch == '%' || ch == '[' || ch == ']') sbFind.Append('[').Append(ch).Append(']');
                else if (ch == '\'') sbFind.Append("''");
                else sbFind.Append(ch);
            }

            // The escaped text is wrapped in % on both sides, so the filter matches anywhere in
            // the name.
            b = "name like '%" + sbFind.ToString() + "%'";

            DataRow[] _rows = m_dtTable.Select(b, "code");
            if (_rows.Length > 0)
            {
                // m_Products is replaced with one slot per matching row and receives each name as
                // that row is visited, so it ends up holding the names reached before the user
                // stops.
                m_Products = new string[_rows.Length];
                for (int i = 0; i < _rows.Length; i++)
                {
                    Pname_Before = _rows[i]["name"].ToString();

                    foreach (var item in _Trv.Items)
                    {
                        // ContainerFromItem returns null for root items whose containers have not
                        // been generated, and those items are skipped.
                        TreeViewItem _tItem = _Trv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                        if (_tItem != null)
                        {
                            FindAll(_tItem, _rows[i]["name"].ToString(), _rows[i]["code"].ToString(), _Trv);
                        }
                    }
                    m_Products[i] = (_rows[i]["name"].ToString());

                    // There is no prompt after the last row; for three matches the user is asked
                    // twice, after the first and the second.
                    if ((_rows.Length > 0) && (_rows.Length - 1 != i))
                    {
                        bool bBreak = false;
                        DataRow rs = _rows[i + 1];
                        Pname_After = rs["name"].ToString();

                        // The prompt is posted with BeginInvoke, and bBreak is set if the user
                        // answers No.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            if (MessageBox.Show("현재 검색된 상품명은 [" + Pname_Before + "] 입니다.\n\n다음 상품명 [" + Pname_After + "]을 검색하시겠습니까?\n\n[아니오]을 선택하시면 검색을 종료합니다!", J3Main.Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.No)
                            {
                                bBreak = true;
                            }
                        }));
                        // This Invoke at ContextIdle makes the dispatcher run the queued prompt,
                        // which has a higher priority, before bBreak is read on the next line.
                        Application.Current.Dispatcher.Invoke(new Action(() => { }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                        if (bBreak) break;
                    }
                }
            }
        }

        /// <summary>
        /// Recurses depth-first through generated containers below items and selects every
        /// TreeViewItem whose header's name equals textToFind and whose id, as a string, equals
        /// sKey. Children are searched before the item itself is tested.
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind, string sKey, TreeView _Trv)
        {
            bool clearExpansion = true;
            foreach (object item in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;

                if (childControl != null)
                {
                    FindAll(childControl, textToFind, sKey, _Trv);
                }

                TreeViewItem childItem = childControl as TreeViewItem;
                if (childItem != null)
                {
                    object header = childItem.Header;
                    // The header is read through dynamic, so it must expose name and id members; a
                    // header without them throws at run time.
                    if ((header as dynamic).name == textToFind)
                    {
                        if (clearExpansion)
                        {
                            if ((header as dynamic).id.ToString() == sKey)
                            {
                                // The whole tree is expanded before the match is selected and
                                // focused.
                                ExpandSubContainers(_Trv);
                                childItem.IsSelected = true;
                                childItem.Focus();
                            }
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Saves the checkbox state; a null IsChecked is saved as an empty string. m_iPiVotNum is
        /// reset to 0 before only trvBom is re-expanded.
        /// </summary>
        private void chkPlus_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPlus", chkPlus.IsChecked.ToString());

            this.Cursor = System.Windows.Input.Cursors.Wait;

            m_iPiVotNum = 0;
            ExpandSubContainers_Refresh(trvBom);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 상품명 찾기
        /// </summary>
        /// <param name="_trv"></param>
        /// <param name="searchText"></param>
        /// <param name="startNode"></param>
        private void SearchTreeView(TreeView _trv, string searchText, TreeViewItem startNode = null)
        {
            // With no start node the search begins at the tree's current item, or else at the
            // first root item, so the tree must have at least one item in that case.
            if (startNode == null)
            {
                if (_trv.Items.CurrentItem != null)
                {
                    startNode = _trv.ItemContainerGenerator.ContainerFromItem(_trv.Items.CurrentItem) as TreeViewItem;
                }
                else
                {
                    startNode = _trv.ItemContainerGenerator.ContainerFromItem(_trv.Items[0]) as TreeViewItem;
                }
            }

            // Depth-first search. To do breadth-search replace Stack with Queue
            Stack<TreeViewItem> nodeStack = new Stack<TreeViewItem>();
            nodeStack.Push(startNode);
            while (nodeStack.Count > 0)
            {
                // A popped node whose DataContext is not a BomListTreeObject throws here.
                TreeViewItem subnode = nodeStack.Pop();

                // The match uses Contains, which is case-sensitive and finds the text anywhere in
                // the name; each hit is selected and scrolled into view, and answering No ends the
                // whole search.
                if ((subnode.DataContext as BomListTreeObject).name.ToString().Contains(searchText))
                {
                    subnode.IsSelected = true;
                    subnode.BringIntoView();
                    if (MessageBox.Show("계속 검색하시겠습니까?", "검색 결과", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;
                }

                // Children are pushed last to first so they pop in display order, which gives a
                // preorder walk; children without a generated container are skipped along with
                // their subtrees.
                for (int i = subnode.Items.Count - 1; i >= 0; i--)
                {
                    TreeViewItem childNode = subnode.ItemContainerGenerator.ContainerFromItem(subnode.Items[i]) as TreeViewItem;
                    if (childNode != null)
                    {
                        nodeStack.Push(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// 다음 레벨 찾기
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private TreeViewItem FindNextNode(TreeViewItem node)
        {
            // Returns the node after this one in preorder: its first child if it has one,
            // otherwise the next sibling of the nearest ancestor that has one. Returns null if the
            // needed container is not generated.
            if (node.Items.Count > 0)
            {
                return node.ItemContainerGenerator.ContainerFromItem(node.Items[0]) as TreeViewItem;
            }

            if (node.Parent == null)
            {
                return null;
            }

            TreeViewItem nxNode = null;
            // Each step climbs one level. If node is the last child of B and B is the second of
            // three children under A, the result is A's third child.
            for (TreeViewItem pNode = node.Parent as TreeViewItem; pNode != null; pNode = node.Parent as TreeViewItem)
            {
                // The climb stops when the parent is not a TreeViewItem; a top-level item's
                // logical parent is the TreeView itself, so the search past top-level items
                // returns null.
                int i = pNode.ItemContainerGenerator.IndexFromContainer(node);
                if (i < (pNode.Items.Count - 1))
                {
                    nxNode = pNode.ItemContainerGenerator.ContainerFromIndex(i + 1) as TreeViewItem;
                    break;
                }
                else
                {
                    node = pNode;
                }
            }

            return nxNode;
        }

        /// <summary>
        /// 상품 수정
        /// </summary>
        private void ProdUpdate(TreeView _Trv)
        {
            #region 권한 체크
            // Requires EDIT rights on this screen; the selected tree item's id is then used as the
            // product code.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.EDIT, false, true, true)) { return; }
            #endregion

            string sSql = string.Empty;
            string aResult = string.Empty;
            BomListTreeObject item = _Trv.SelectedItem as BomListTreeObject;
            if (item == null) { return; }
            string sCode = item.id.ToString();
            if (sCode.Equals(string.Empty)) { return; }

            // 변경해주는 경우 해당 지점의 ID를 가져옴
            int iID = 0;
            iID = item.id;

            sSql = string.Empty;
            // set_yn decides which editor opens: "1" opens the set editor, "2" the box editor, and
            // any other value, including a missing product, the plain product editor.
            sSql = @"SELECT a.set_yn FROM product_m AS a WHERE a.code = " + sCode;
            aResult = GVar.Db.ExecuteScalar(sSql, false);

            // 세트상품의 경우 세트상품 변경유무 판단
            // 세트상품의 경우 set_yn 이 "1" 이다.
            // BOM상품의 경우 set_yn 이 "0" 이다.
            if (aResult == "1")
            {
                // Set editing is allowed only when m_bSetUseYn is on; otherwise the user only gets
                // a message.
                if (m_bSetUseYn)
                {
                    var isActChanged = new ProductSetSaveWindow(SaveMode.EDIT, 1, "") { Owner = this.Owner, Code = sCode }.ShowDialog();
                    // A dialog result of false or null means nothing was saved, so the tree is not
                    // rebuilt.
                    if (isActChanged == false || !isActChanged.HasValue)
                        return;
                    RefreshTreeView(iID, _Trv);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05874, J3Main.Properties.Resources.Str01055);
                }
            }
            else if (aResult == "2")    // Box일때는 2
            {
                // Box editing follows the same rule, using m_bBoxUseYn and box mode 2.
                if (m_bBoxUseYn)
                {
                    var isActChanged = new ProductSetSaveWindow(SaveMode.EDIT, 2, "") { Owner = this.Owner, Code = sCode }.ShowDialog();
                    if (isActChanged == false || !isActChanged.HasValue)
                        return;
                    RefreshTreeView(iID, _Trv);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05923, J3Main.Properties.Resources.Str01055);
                }
            }
            else
            {
                // The plain product editor has no feature flag to check.
                var isActChanged = new ProductSaveWindow(SaveMode.EDIT) { Owner = this.Owner, Code = sCode }.ShowDialog();
                if (isActChanged == false || !isActChanged.HasValue)
                    return;
                // After a save the tree is rebuilt and the edited item's id is focused again.
                RefreshTreeView(iID, _Trv);
            }

        }

        /// <summary>
        /// TreeView 아이템 새로고침
        /// </summary>
        /// <param name="_iId"></param>
        private void RefreshTreeView(int _iId, TreeView _Trv)
        {
            // Rebuilds the given tree, then, when _iId is nonzero, shows the brief floating
            // message and moves focus back to that id. An id of 0 only rebuilds the tree.
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // 리플레쉬
            RefreshTree_Only(_Trv, false);

            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (_iId != 0)
            {
                FloatMsg.ShowMoment();
                FindFocus_M(_iId, _Trv);
            }
        }

        /// <summary>
        /// 최상단 유져컨트롤을 확인
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="child"></param>
        /// <returns></returns>
        private static TObject FindVisualParent<TObject>(UIElement child) where TObject : UIElement
        {
            // Walks up the visual tree from the child's parent to the first ancestor of type
            // TObject; the child itself is never returned. Returns null for a null child or when
            // no such ancestor exists.
            if (child == null)
            {
                return null;
            }
            UIElement parent = VisualTreeHelper.GetParent(child) as UIElement;

            while (parent != null)
            {
                TObject found = parent as TObject;
                if (found != null)
                {
                    return found;
                }
                else
                {
                    parent = VisualTreeHelper.GetParent(parent) as UIElement;
                }
            }

            return null;
        }

        /// <summary>
        /// 가까운 컨테이너 검색
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private BomListTreeObject GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item.
            TreeViewItem container = element as TreeViewItem;
            // Unlike FindVisualParent, this starts with the element itself, so a TreeViewItem
            // passed in is its own container.
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            // Returns null when no TreeViewItem is above the element, and also when the
            // container's header is not a BomListTreeObject.
            if (container == null) { return null; }
            return (container.Header as BomListTreeObject);
        }

        /// <summary>
        /// 타켓지점 검수
        /// </summary>
        private bool CheckDropTarget(BomListTreeObject _sourceItem, BomListTreeObject _targetItem)
        {
            // A drop is allowed only when both items exist, the source is not dropped on itself,
            // and the target is not the source's direct parent, since attaching it there again
            // changes nothing. A drop onto another ancestor is still allowed.
            bool _isEqual = false;
            if (_sourceItem != null && _targetItem != null)
            {
                int iLv1 = _sourceItem.lv;
                int iLv2 = _targetItem.lv;

                //자신에게 붙여 넣기 방지
                if (_sourceItem.id == _targetItem.id)
                {
                    return false;
                }

                //자신의 직상위 부모에게 붙여 넣기 방지
                if (_sourceItem.parent_code == _targetItem.id)
                {
                    return false;
                }

                _isEqual = true;
            }

            return _isEqual;
        }

        /// <summary>
        /// 우측 컨트롤에서 마우스 누른 순간.
        /// 드래그드롭에서 누른 순간 여부 판단용
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Prod_Right_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a right-button press records the origin, because the drag below starts from the
            // right button; the point is relative to the right grid.
            if (e.ChangedButton == MouseButton.Right)
            {
                m_lastMouseDown = e.GetPosition(this.dataGrid_Prod_Right);
            }
        }

        /// <summary>
        /// 좌측 컨트롤에서 마우스 누른 순간.
        /// 드래그드롭에서 누른 순간 여부 판단용
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Prod_Left_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The left grid writes the same m_lastMouseDown field, relative to its own grid.
            if (e.ChangedButton == MouseButton.Right)
            {
                m_lastMouseDown = e.GetPosition(this.dataGrid_Prod_Left);
            }
        }

        /// <summary>
        /// 드래그하는 도중에..
        /// 정상적인 모양 표시용(현재는 사용안함)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Prod_Right_DragOver(object sender, DragEventArgs e)
        {
            // Every drag over the right grid is shown as not droppable.
            e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// 더블클릭시 상품 측 코드 가져오기
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <returns></returns>
        private string GetRowKey_Prod(int _rowHandle)
        {
            // A negative row handle means there is no data row, so null is returned; otherwise the
            // row's code column is read from the bound DataRowView.
            if (_rowHandle < 0)
            {
                return null;
            }

            return (dataGrid_Prod_Right.GetRow(_rowHandle) as System.Data.DataRowView).Row["code"].ToString();
        }

        /// <summary>
        /// 우측메니저 Bom 상품 마우스 무브
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Prod_Right_MouseMove(object sender, MouseEventArgs e)
        {
            // Starts a copy drag of the focused product in the right grid once the right button
            // has moved more than 10 pixels along either axis from the recorded press. Requires
            // INPUT rights, and shows any exception in a message box.
            try
            {
                #region 권한 체크
                if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true)) { return; }
                #endregion

                // Bom 상품 테이블에서 원 하는 행 머리부분 마우스 끌고 왔을 경우 상품 복사하기 위해 사용
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point cur_pos = e.GetPosition(this.dataGrid_Prod_Right);
                    // Both axes are checked separately: a move of (8, 12) starts a drag, a move of
                    // (9, 9) does not.
                    if ((Math.Abs(cur_pos.X - m_lastMouseDown.X) > 10f) ||
                        (Math.Abs(cur_pos.Y - m_lastMouseDown.Y) > 10f))
                    {
                        // The focused row is dragged, not necessarily the row under the pointer;
                        // the row's code is parsed as an int.
                        string _rowCnt = GetRowKey_Prod(dataGrid_Prod_Right.View.FocusedRowHandle);
                        if (_rowCnt == null) { return; }

                        m_sourceItem = GetBomListTreeObject(int.Parse(_rowCnt));

                        if (m_sourceItem != null)
                        {
                            // DoDragDrop blocks until the drop ends, so the merge below runs only
                            // after a drop handler reports Copy and has set m_targetItem.
                            if (DragDrop.DoDragDrop(this.dataGrid_Prod_Right, m_sourceItem,
                                DragDropEffects.Copy) == DragDropEffects.Copy)
                            {
                                if (m_targetItem != null)
                                {
                                    switch (m_BomType)
                                    {
                                        case BomType.BOM:
                                            CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Bom, 0);
                                            break;
                                        case BomType.SET:
                                            CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set, 0);
                                            break;
                                        case BomType.BOX:
                                            CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box, 0);
                                            break;
                                    }

                                    // Both drag fields are cleared after the merge so a later drag
                                    // cannot reuse them; a Copy drop without a target leaves them
                                    // set.
                                    m_targetItem = null;
                                    m_sourceItem = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 좌측메니저 상품 마우스 무브
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tableView_Prod_Left_MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 상품 정보를 가져옴.
        /// Bom 이동하기 위해
        /// </summary>
        /// <param name="_iCode"></param>
        /// <returns></returns>
        private BomListTreeObject GetBomListTreeObject(int _iCode)
        {
            // Loads one product by code and builds a BomListTreeObject from it for the drag, under
            // the BOM list chosen in cmbBomListSeq.
            string sSql = string.Empty;
            DataTable p_dt = null;
            BomListTreeObject item = null;

            sSql = @"SELECT a.code, ";
            // The display name is code1, name and unit in one string; code1 A100, name Bolt and
            // unit EA give "A100 Bolt [x1 EA]".
            sSql += " CONCAT(a.code1,' ', a.name, ' [x1 ',a.unit,']') AS name, ";
            // An empty image path on the product type is replaced by the default product icon.
            sSql += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSql += " , pt.name AS prod_type, a.code1 AS code1_real, a.name AS pname_real";
            sSql += " FROM product_m AS a";
            // The inner join drops products whose prod_type has no product_type row, and then null
            // is returned.
            sSql += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            sSql += @" WHERE a.code = " + _iCode.ToString();

            p_dt = GVar.Db.GetDataTable(sSql, true, false);

            if (p_dt == null) { return null; }
            // Only exactly one row produces an item; otherwise null is returned and the drag does
            // not start.
            if (p_dt.Rows.Count == 1)
            {
                DataRow dr = p_dt.Rows[0];
                item = new BomListTreeObject((int)cmbBomListSeq.SelectedValue, int.Parse(dr["code"].ToString()), dr["name"].ToString(), 0, 0, 1d, dr["prod_type"].ToString(), dr["code1_real"].ToString(), dr["pname_real"].ToString(), dr["imgurl"].ToString());
            }

            return item;
        }
        #endregion
    }

    #endregion

}
