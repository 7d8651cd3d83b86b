/*
 * Handles the set and box tree views of the BOM management screen. A right-button drag records the
 * source node and the start point, and the drop handlers store the node under the pointer in
 * m_targetItem. Once DoDragDrop returns with Move, the handler that started the drag passes both
 * nodes to CopyORMoveItem and clears them. The tree that matches m_BomType drives the context-menu
 * edits, link add and delete, search and the copy dialog, while SaveLink stores the selected
 * node's customer or process code in the single m_BomLink row. The Excel export flattens
 * _dataList_Bom into one row per branch, with a LevelN column per depth, before handing a bound
 * grid to GMod.ExportToExcel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class BomListManageUC : MdiChildCommon
    {
        #region 세트구성 Drag & Drop
        /// <summary>
        /// Runs while a drag passes over the set tree. A drag whose only allowed effect is Copy is
        /// accepted at once. Drags started by the tree handlers here allow only Move, so they fall
        /// through to the distance check and to CheckDropTarget, which chooses between Move and
        /// None for the node under the pointer.
        /// </summary>
        private void trvSet_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
                return;
            }

            try
            {
                // The 10-unit threshold on either axis keeps a small wobble after the right-button
                // press from counting as a drop. Until the threshold is passed, Effects keeps its
                // incoming value.
                Point currentPosition = e.GetPosition(trvBom);
                if ((Math.Abs(currentPosition.X - m_lastMouseDown.X) > 10.0) ||
                    (Math.Abs(currentPosition.Y - m_lastMouseDown.Y) > 10.0))
                {
                    // GetNearestContainer maps the visual element under the pointer to its tree
                    // node. m_sourceItem was set by the mouse-move handler that started the drag.
                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);
                    if (CheckDropTarget(m_sourceItem, dropTarget))
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                // Marking the event handled stops it from bubbling further. Any exception inside
                // the try is swallowed, so a failed lookup leaves the effect as it was.
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Moves nothing itself. It only stores the node under the pointer in m_targetItem and
        /// reports Copy or Move back, matching the allowed effect. The mouse-move handler waiting
        /// in DoDragDrop acts on that result. Effects starts at None, so a drop with no target node
        /// or no drag source reports nothing.
        /// </summary>
        private void trvSet_Drop(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);

                    if (dropTarget != null && m_sourceItem != null)
                    {
                        m_targetItem = dropTarget;

                        e.Effects = DragDropEffects.Copy;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);

                    if (dropTarget != null && m_sourceItem != null)
                    {
                        m_targetItem = dropTarget;

                        e.Effects = DragDropEffects.Move;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Starts a right-button drag from the set tree. DoDragDrop blocks until the drop ends, so
        /// a drop handler has already filled m_targetItem when it returns. Only a Move result with
        /// a target triggers CopyORMoveItem on _dataList_Set with mode 2.
        /// </summary>
        private void trvSet_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(trvSet);

                    if ((Math.Abs(currentPosition.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentPosition.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        // The selected node serves as the drag source because the mouse-down
                        // handler selects the node under a right-click before the drag begins.
                        m_sourceItem = (BomListTreeObject)trvSet.SelectedItem;
                        if (m_sourceItem != null)
                        {
                            DragDropEffects finalDropEffect = DragDrop.DoDragDrop(trvSet, trvSet.SelectedValue, DragDropEffects.Move);
                            if ((finalDropEffect == DragDropEffects.Move) && (m_targetItem != null))
                            {
                                // A top-level node (lv 0) dropped on a node with lv -1 is
                                // discarded. Every other combination goes to the same
                                // CopyORMoveItem call.
                                if (m_sourceItem.lv == 0) // 완제품
                                {
                                    // 완제품 =>알수없는 Item 이면 Exit
                                    if (m_targetItem.lv == -1)
                                    {
                                        m_targetItem = null;
                                        m_sourceItem = null;
                                        return;
                                    }
                                    else
                                    {
                                        // 완제품 => 세트구성은 복사(원제품은 이동안됨)
                                        CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set, 2);
                                        // Both references are cleared after each handled drop, so
                                        // a later drag cannot reuse a stale source or target.
                                        m_targetItem = null;
                                        m_sourceItem = null;
                                    }
                                }
                                else
                                {
                                    CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set, 2);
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
                // Errors from the drag or from CopyORMoveItem are shown to the user instead of
                // being rethrown.
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// A right-click selects and focuses the tree item under the pointer and remembers the
        /// press point. The move and drag-over handlers measure their 10-unit threshold from that
        /// point. Left clicks leave both untouched.
        /// </summary>
        private void trvSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Store the mouse position
            if (e.ChangedButton == MouseButton.Right)
            {
                // The original source is usually an inner element of the item template, so the
                // ancestor walk finds the enclosing TreeViewItem. Clicking empty space leaves the
                // selection unchanged.
                TreeViewItem item = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    item.Focus();
                    item.IsSelected = true;
                }
                m_lastMouseDown = e.GetPosition(trvSet);
            }
        }
        /// <summary>
        /// Refreshes the sheet for the newly selected box node only while m_bRefreshSheetYn is
        /// true. The wait cursor is shown for the length of the refresh.
        /// </summary>
        private void trvBox_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }
            Cursor = Cursors.Wait;
            RefreshSheet(trvBox);
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 박스구성 Drag & Drop
        /// <summary>
        /// Double-clicking a box node opens the single-item edit through ProdUpdate. An empty
        /// selection or a node with id 0 is ignored, the same guard the context-menu edit uses.
        /// </summary>
        private void trvBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject f_tvo = trvBox.SelectedItem as BomListTreeObject;

            if (f_tvo == null)
            {
                return;
            }

            if (f_tvo.id == 0)
            {
                return;
            }

            ProdUpdate(trvBox);
        }
        /// <summary>
        /// Box-tree counterpart of the set-tree drag-over. Copy-only drags are accepted outright.
        /// Otherwise, once the pointer leaves the 10-unit zone around m_lastMouseDown,
        /// CheckDropTarget chooses Move or None.
        /// </summary>
        private void trvBox_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
                return;
            }

            try
            {
                Point currentPosition = e.GetPosition(trvBox);
                if ((Math.Abs(currentPosition.X - m_lastMouseDown.X) > 10.0) ||
                    (Math.Abs(currentPosition.Y - m_lastMouseDown.Y) > 10.0))
                {
                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);
                    if (CheckDropTarget(m_sourceItem, dropTarget))
                    {
                        e.Effects = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records the box node under the pointer as m_targetItem and reports Copy or Move
        /// according to the allowed effect. The drag-starting handler makes the actual change once
        /// DoDragDrop returns.
        /// </summary>
        private void trvBox_Drop(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);

                    if (dropTarget != null && m_sourceItem != null)
                    {
                        m_targetItem = dropTarget;

                        e.Effects = DragDropEffects.Copy;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject dropTarget = GetNearestContainer(e.OriginalSource as UIElement);

                    if (dropTarget != null && m_sourceItem != null)
                    {
                        m_targetItem = dropTarget;

                        e.Effects = DragDropEffects.Move;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Right-button drag from the box tree. The flow matches the set tree, but CopyORMoveItem
        /// works on _dataList_Box.
        /// </summary>
        private void trvBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(trvBox);

                    if ((Math.Abs(currentPosition.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentPosition.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        m_sourceItem = (BomListTreeObject)trvBox.SelectedItem;
                        if (m_sourceItem != null)
                        {
                            DragDropEffects finalDropEffect = DragDrop.DoDragDrop(trvBox, trvBox.SelectedValue, DragDropEffects.Move);
                            if ((finalDropEffect == DragDropEffects.Move) && (m_targetItem != null))
                            {
                                // A top-level node dropped on an lv -1 node is ignored. All other
                                // drops are applied with mode 2.
                                if (m_sourceItem.lv == 0) // 완제품
                                {
                                    // 완제품 =>알수없는 Item 이면 Exit
                                    if (m_targetItem.lv == -1)
                                    {
                                        m_targetItem = null;
                                        m_sourceItem = null;
                                        return;
                                    }
                                    else
                                    {
                                        // 완제품 => 세트구성은 복사(원제품은 이동안됨)
                                        CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box, 2);
                                        m_targetItem = null;
                                        m_sourceItem = null;
                                    }
                                }
                                else
                                {
                                    CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box, 2);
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
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Selects the right-clicked box item and stores the press point used as the origin of the
        /// drag threshold.
        /// </summary>
        private void trvBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Store the mouse position
            if (e.ChangedButton == MouseButton.Right)
            {
                TreeViewItem item = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    item.Focus();
                    item.IsSelected = true;
                }
                m_lastMouseDown = e.GetPosition(trvBox);
            }
        }
        #endregion

        /// <summary>
        /// Opens the sequence manager modally for the current m_BomMode. Only when it returns true
        /// is cmbBomListSeq refilled, with no extra top item and with the first group combo's value
        /// passed through to the fill.
        /// </summary>
        private void btnBomListSeq_Click(object sender, RoutedEventArgs e)
        {
            var f_form = new BomListSeqManageWindow(this.m_BomMode)
            {
                 Owner = this.Owner
            };

            var f_res=f_form.ShowDialog();
            if (f_res==true)
            {
                FillComboBoxUtil.Fill(this.cmbBomListSeq, BomListSeqTable.GetFillComboBoxData(this.m_BomMode), FillComboBoxUtil.TopItemType.NONE, this.cmbProdCateGroup1.SelectedValue);
            }
        }
        private void cmbBomListSeq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// When the customer lookup fails, "0" is saved in place of a code, so ord_ccode becomes 0
        /// instead of keeping the old customer.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            string f_sSQL = "0";
            if (succ == true)
            {
                f_sSQL = fbCustomer.Code;
            }
            SaveLink(0, f_sSQL);
        }
        /// <summary>
        /// A failed process lookup passes an empty string, which SaveLink turns into mft_code 1.
        /// </summary>
        private void fbMftType_AfterFind(object sender, bool succ)
        {
            string f_sSQL = string.Empty;
            if (succ == true)
            {
                f_sSQL = fbMftType.Code;
            }
            SaveLink(1, f_sSQL);
        }
        /// <summary>
        /// Enter searches the tree that matches m_BomType for the box text. Other keys pass through
        /// untouched.
        /// </summary>
        private void txtTreeSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) { return; }

            switch (this.m_BomType)
            {
                case BomType.BOM:
                    this.SearchTreeView(this.trvBom, this.txtTreeSearch.Text, null);
                    break;
                case BomType.SET:
                    this.SearchTreeView(this.trvSet, this.txtTreeSearch.Text, null);
                    break;
                case BomType.BOX:
                    this.SearchTreeView(this.trvBox, this.txtTreeSearch.Text, null);
                    break;
                default:
                    return;
            }
        }

        #region 품목개별수정

        /// <summary>
        /// Opens the single-item edit for the selected node of the active tree. Nothing happens
        /// without a selection or when the node's id is 0.
        /// </summary>
        private void MenuItem1_Click(object sender, RoutedEventArgs e)
        {
            BomListTreeObject f_tvo = null;
            switch (this.m_BomType)
            {
                case BomType.BOM:
                    f_tvo = trvBom.SelectedItem as BomListTreeObject;
                    break;
                case BomType.SET:
                    f_tvo = trvSet.SelectedItem as BomListTreeObject;
                    break;
                case BomType.BOX:
                    f_tvo = trvBox.SelectedItem as BomListTreeObject;
                    break;
            }
            if (f_tvo == null)
            {
                return;
            }
            if (f_tvo.id == 0)
            {
                return;
            }
            // The tree handed to ProdUpdate is chosen from m_BomType again, falling back to the
            // BOM tree for any type other than SET or BOX.
            ProdUpdate(this.m_BomType == BomType.SET ? trvSet : (this.m_BomType == BomType.BOX ? trvBox : trvBom));
        }

        #endregion
        #region 연결추가

        /// <summary>
        /// Adds a link for the active tree. For the database user "mj", a guard runs first. It
        /// reads the selected BOM-tree node whatever m_BomType is, and refuses the add when the
        /// matched product has ptype 1.
        /// </summary>
        private void MenuItem2_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Db.DbUser == "mj")
            {
                var f_BomListTreeObj = trvBom.SelectedItem as BomListTreeObject;
                if (f_BomListTreeObj != null)
                {
                    // Takes the first standalone six-digit number in the node name. For a name
                    // like "AB 123456-C" this is "123456". With no such number the match is empty,
                    // and the query looks up code1 = ''.
                    string f_sValue = Regex.Match(f_BomListTreeObj.name, @"\b\d{6}\b").ToString();
                    
                    string f_sSQL = " SELECT * ";
                    f_sSQL += " FROM product_m as a ";
                    f_sSQL += " WHERE a.code1='" + f_sValue + "'";

                    DataRow f_dr = GVar.Db.GetDataRow(f_sSQL);
                    // When GetDataRow finds no row, or the row's ptype is not 1, the guard lets
                    // the add proceed.
                    if (f_dr != null)
                    {
                        if (GMod.ConvertToInt(f_dr["ptype"].ToString()) == 1)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                            Cursor = Cursors.Arrow;
                            return;
                        }
                    }
                }
            }

            // Dispatches to the add routine of the tree that matches m_BomType. An unlisted type
            // does nothing.
            switch (m_BomType)
            {
                case BomType.BOM:
                    LinkAddBomBtn(null);
                    break;
                case BomType.SET:
                    LinkAddSetBtn(null);
                    break;
                case BomType.BOX:
                    LinkAddBoxBtn(null);
                    break;
            }
        }

        /// <summary>
        /// Deletes a link for the active tree, behind the same ptype 1 guard on the BOM-tree
        /// selection for the database user "mj".
        /// </summary>
        private void MenuItem3_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Db.DbUser == "mj")
            {
                var f_BomListTreeObj = trvBom.SelectedItem as BomListTreeObject;

                if (f_BomListTreeObj != null)
                {
                    string f_sValue = Regex.Match(f_BomListTreeObj.name, @"\b\d{6}\b").ToString();

                    string f_sSQL = " SELECT * ";
                    f_sSQL += " FROM product_m as a ";
                    f_sSQL += " WHERE a.code1='" + f_sValue + "'";

                    DataRow f_dr = GVar.Db.GetDataRow(f_sSQL);
                    if (f_dr != null)
                    {
                        if (GMod.ConvertToInt(f_dr["ptype"].ToString()) == 1)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                            Cursor = Cursors.Arrow;
                            return;
                        }
                    }
                }
            }

            switch (m_BomType)
            {
                case BomType.BOM:
                    LinkDelBomBtn();
                    break;
                case BomType.SET:
                    LinkDelSetBtn();
                    break;
                case BomType.BOX:
                    LinkDelBoxBtn();
                    break;
            }
        }

        #endregion

        #region 좌측 분류 트리

        /// <summary>
        /// Rebuilds only the tree of the active BOM type when the focused row of the left product
        /// grid changes. A null new row is ignored.
        /// </summary>
        private void tableView_Prod_Left_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if ((DataRowView)e.NewRow == null)
            {
                return;
            }
            Cursor = Cursors.Wait;
            switch (m_BomType)
            {
                case BomType.BOM:
                    RefreshTree_Only(trvBom, true);
                    break;
                case BomType.SET:
                    RefreshTree_Only(trvSet, true);
                    break;
                case BomType.BOX:
                    RefreshTree_Only(trvBox, true);
                    break;
            }
            Cursor = Cursors.Arrow;
        }

        #endregion

        #region sql

        /// <summary>
        /// Writes one field of the link row for the selected node of the active tree. An _iType of
        /// 0 stores _sData as the customer code ord_ccode; any other value stores it as the process
        /// code mft_code. Returns false when nothing is selected or the database write fails, and
        /// true otherwise.
        /// </summary>
        private bool SaveLink(int _iType, string _sData)
        {
            int f_iSeq = 0;
            BomListTreeObject f_nSel = null;
            switch (this.m_BomType)
            {
                case BomType.BOM:
                    f_nSel = trvBom.SelectedItem as BomListTreeObject;
                    break;
                case BomType.SET:
                    f_nSel = trvSet.SelectedItem as BomListTreeObject;
                    break;
                case BomType.BOX:
                    f_nSel = trvBox.SelectedItem as BomListTreeObject;
                    break;
            }
            if (f_nSel == null)
            {
                return false;
            }
            f_iSeq = f_nSel.seq;

            // An empty m_BomLink means no link row exists yet, so a new one is built and inserted.
            // Otherwise row 0 is updated in place. Rows[0] is filled right after GetNewRow, so
            // that call is expected to leave the new row at index 0.
            if (this.m_BomLink.Rows.Count == 0)
            {
                this.m_dbLink.GetNewRow(this.m_BomLink);
                this.m_BomLink.Rows[0]["bomtype"] = (int)m_BomType;
                this.m_BomLink.Rows[0]["pcode"] = this.txtCode.Content;
                this.m_BomLink.Rows[0]["seq"] = f_iSeq;

                // A new link created from the customer lookup also gets process code 1 and shows
                // it in the process finder, so both fields are set on the first insert. A new link
                // created from the process lookup gets customer code 0.
                if (_iType == 0)
                {
                    this.m_BomLink.Rows[0]["ord_ccode"] = _sData;
                    this.m_BomLink.Rows[0]["mft_code"] = 1;
                    this.fbMftType.SetTextCode(1, "조립공정");
                }
                else
                {
                    this.m_BomLink.Rows[0]["ord_ccode"] = 0;
                    // An empty process code is stored as 1, the same default used for a new
                    // customer link.
                    if (_sData == "")
                        this.m_BomLink.Rows[0]["mft_code"] = 1;
                    else
                        this.m_BomLink.Rows[0]["mft_code"] = _sData;
                }

                this.m_BomLink.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                this.m_BomLink.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                // AcceptChanges marks the row unchanged in the local table before it is passed to
                // InsertRow.
                this.m_BomLink.AcceptChanges();

                if (this.m_dbLink.InsertRow(this.m_BomLink.Rows[0], true) == false)
                {
                    return false;
                }
            }
            else
            {
                // An update touches only the field selected by _iType, plus the updater. seq,
                // pcode and bomtype stay as they were first inserted.
                if (_iType == 0)
                {
                    this.m_BomLink.Rows[0]["ord_ccode"] = _sData;
                }
                else
                {
                    if (_sData == "")
                        this.m_BomLink.Rows[0]["mft_code"] = 1;
                    else
                        this.m_BomLink.Rows[0]["mft_code"] = _sData;
                }
                this.m_BomLink.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                this.m_BomLink.AcceptChanges();

                if (this.m_dbLink.UpdateRow(this.m_BomLink.Rows[0], true) == false)
                {
                    return false;
                }
            }

            return true;
        }


        #endregion

        #region 거래처별 도면 분류 확장

        /// <summary>
        /// The Expanded and Collapsed handlers share one rule. The left column sizes to its content
        /// while the expander is open and shrinks to a 25-unit strip when it is closed.
        /// </summary>
        private void expLeft_Expanded(object sender, RoutedEventArgs e)
        {
            if (this.expLeft.IsExpanded == true)
            {
                cdf_Left.Width = GridLength.Auto;
            }
            else
            {
                cdf_Left.Width = new GridLength(25);
            }
        }

        /// <summary>
        /// Uses the same width rule as the Expanded handler, so either event leaves the column
        /// matching IsExpanded.
        /// </summary>
        private void expLeft_Collapsed(object sender, RoutedEventArgs e)
        {
            if (this.expLeft.IsExpanded == true)
            {
                cdf_Left.Width = GridLength.Auto;
            }
            else
            {
                cdf_Left.Width = new GridLength(25);
            }
        }

        #endregion

        #region 거래처별 도면 분류 확장

        /// <summary>
        /// The right column gets the same treatment as the left: Auto width when open, 25 units
        /// when closed.
        /// </summary>
        private void expRight_Expanded(object sender, RoutedEventArgs e)
        {
            if (this.expRight.IsExpanded == true)
            {
                cdf_Right.Width = GridLength.Auto;
            }
            else
            {
                cdf_Right.Width = new GridLength(25);
            }
        }

        private void expRight_Collapsed(object sender, RoutedEventArgs e)
        {
            if (this.expRight.IsExpanded == true)
            {
                cdf_Right.Width = GridLength.Auto;
            }
            else
            {
                cdf_Right.Width = new GridLength(25);
            }
        }

        #endregion
        #region 하단(품번별 시리얼 리스트) 리스트

        /// <summary>
        /// Remembers the chosen type name in the form settings and refreshes the lower product
        /// list. It skips changes that have no previously selected item, and it skips an empty
        /// combo.
        /// </summary>
        private void cmbTypeName_Prod_Right_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (cmbTypeName_Prod_Right.Items.Count == 0)
            {
                return;
            }
            if (this.cmbTypeName_Prod_Right.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbTypeName_Prod_Right", this.cmbTypeName_Prod_Right.SelectedValue.ToString());
            }
            else
            {
                // With no current value, the stored value is written back as it is, or as "-1"
                // when nothing was stored, so an existing setting is kept.
                this.m_cfgForm.SetValue("cmbTypeName_Prod_Right", m_cfgForm.GetValue("cmbTypeName_Prod_Right", "-1"));
            }
            Cursor = Cursors.Wait;
            this.RefreshProd_Right();
            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 품목명별 라벨(바코드) 출력

        private void btnTypeName_Prod_Right_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Returns the key-field value, as text, of the grid row at the given handle. A negative
        /// handle returns null without reading a row.
        /// </summary>
        private string GetRowKey(MjDataGrid _dataGrid, int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            return ((_dataGrid.GetRow(_rowHandle) as DataRowView).Row[this.m_dbObject.KeyField].ToString());
        }

        #endregion
        #region [CUST], [BASE] 기사의견

        /// <summary>
        /// Opens the copy window for the selected node of the active tree once the INPUT permission
        /// check passes. When the window reports a change, the node is reselected in its list
        /// through SelNodeChange. A node with id 0 shows one of two messages instead, depending on
        /// whether the BOM list holds more than one item.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.INPUT, false,true,true))
            { return; }

            string f_sSeq = "0";
            string f_sProdId = "0";
            BomListTreeObject f_nSel = null;
            ObservableCollection<BomListTreeObject> f_dataList = new ObservableCollection<BomListTreeObject>();
            switch (m_BomType)
            {
                case BomType.BOM:
                    f_nSel = trvBom.SelectedItem as BomListTreeObject;
                    f_dataList = _dataList_Bom;
                    break;
                case BomType.SET:
                    f_nSel = trvSet.SelectedItem as BomListTreeObject;
                    f_dataList = _dataList_Set;
                    break;
                case BomType.BOX:
                    f_nSel = trvBox.SelectedItem as BomListTreeObject;
                    f_dataList = _dataList_Box;
                    break;
            }
            if (f_nSel == null)
            {
                return;
            }
            f_sSeq = f_nSel.seq.ToString();
            f_sProdId = f_nSel.id.ToString();

            if (f_sSeq == string.Empty) f_sSeq = "0";
            if (f_sProdId == string.Empty) f_sProdId = "0";


            if (f_sProdId != "0")
            {
                // m_bChangeYn is set false before the window is shown, so only the window itself
                // can turn it true.
                var f_form = new BomListCopyWindow(f_sProdId, m_BomMode, m_BomType, GMod.ConvertToInt(f_sSeq))
                {
                    Owner = this.Owner,
                    m_bChangeYn = false
                };
                f_form.ShowDialog();
                if (f_form.m_bChangeYn == true)
                {
                    SelNodeChange(f_nSel, f_dataList, false);
                }
            }

            else
            {
                // With more than one BOM item, the user is asked to pick a product. Otherwise the
                // user is told to register a finished product first.
                if (_dataList_Bom.Count > 1)
                {
                    System.Windows.MessageBox.Show("재료연결할 상품을 선택하세요.", "확인");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("화면 왼쪽상단의 [완제품 등록]을 눌러 완제품을 먼저 등록하시기 바랍니다.", "확인");
                    return;
                }
            }

            // After the copy, the selected BOM-tree item's container is expanded if it has been
            // generated. This uses the BOM tree's selection even when another tree is active.
            BomListTreeObject als = trvBom.SelectedItem as BomListTreeObject;
            if (als != null)
            {
                TreeViewItem FianambigousTreeItem = FindTreeViewItem(trvBom, als);
                if (FianambigousTreeItem != null)
                {
                    FianambigousTreeItem.IsExpanded = true;
                }
            }
        }
        #endregion
        #region EXCEL
        /// <summary>
        /// Exports the BOM tree to Excel in four passes over a flat table from
        /// TreeViewDataConverter. It blanks repeated level values, removes rows flagged by a
        /// per-level check, and merges each descending chain of nodes into one output row. It then
        /// binds the result to dataGrid_Excel just long enough for GMod.ExportToExcel.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<BomListTreeObject> treeDataCollection = _dataList_Bom;
            TreeViewDataConverter treeCon = new TreeViewDataConverter();

            DataTable dataTable = treeCon.ConvertTreeViewDataToDataTable(treeDataCollection);

            // 원본테이블
            var firstColumnInLayout = dataGrid_Excel.Columns.FirstOrDefault();
            // Only the first layout column is kept. The level columns are rebuilt on each export,
            // so their count follows the current tree depth.
            dataGrid_Excel.Columns.Clear();

            if (firstColumnInLayout != null)
            {
                dataGrid_Excel.Columns.Add(firstColumnInLayout);
            }

            // maxLevel is the deepest lv. Levels 0 to maxLevel map to columns Level1 to
            // Level{maxLevel+1}, so a tree with a deepest lv of 2 gets Level1, Level2 and Level3.
            int maxLevel = dataTable.AsEnumerable().Max(row => row.Field<int>("Lv"));

            //개별 레벨별 동적 layout 컬럼
            for (int i = 0; i <= maxLevel; i++)
            {
                var gridColumnLevel = new GridColumn
                {
                    Header = string.Format("Level{0}", (i + 1)),
                    HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Left,
                    FieldName = string.Format("Level{0}", (i + 1)),
                    Name = string.Format("col_lv{0}", (i + 1)),
                    Width = 200
                };
                dataGrid_Excel.Columns.Add(gridColumnLevel);
            }

            // 중복버리기
            string[] previousValues = new string[maxLevel + 1];
            // Blanks a level value when it repeats the value last kept for that level, so a parent
            // name appears only on its first row. The remembered values reset on each lv 0 row;
            // for example, Level1 values "A", "A", "B" become "A", blank, "B". Only Level1 to
            // Level{maxLevel} are checked, and empty values stay empty.
            foreach (DataRow row in dataTable.Rows)
            {
                if (row["lv"].ToString() == "0")
                    Array.Clear(previousValues, 0, previousValues.Length);

                for (int level = 1; level <= maxLevel; level++)
                {
                    string levelColumn = string.Format("Level{0}", level);
                    if (row[levelColumn].ToString() != string.Empty && previousValues[level - 1] != row[levelColumn].ToString())
                    {
                        previousValues[level - 1] = row[levelColumn].ToString();
                    }
                    else
                    {
                        row[levelColumn] = string.Empty;
                    }
                }
            }

            // 빈줄 버리기
            for (int i = dataTable.Rows.Count - 1; i >= 0; i--)
            {
                // The backward walk keeps RemoveAt from shifting rows not yet visited. A row is
                // removed when, for its lv, the value at one depth is set but the next deeper one
                // is empty, for example an lv 1 row with Level1 set and Level2 blank.
                DataRow rowCheck = dataTable.Rows[i];
                int ii = rowCheck.Field<int>("lv");

                if ((ii >= 1 && !string.IsNullOrEmpty(rowCheck["Level1"].ToString()) && string.IsNullOrEmpty(rowCheck["Level2"].ToString())) ||
                    (ii == 2 && !string.IsNullOrEmpty(rowCheck["Level2"].ToString()) && string.IsNullOrEmpty(rowCheck["Level3"].ToString())) ||
                    (ii == 3 && !string.IsNullOrEmpty(rowCheck["Level3"].ToString()) && string.IsNullOrEmpty(rowCheck["Level4"].ToString())) ||
                    (ii == 4 && !string.IsNullOrEmpty(rowCheck["Level4"].ToString()) && string.IsNullOrEmpty(rowCheck["Level5"].ToString())))
                {
                    dataTable.Rows.RemoveAt(i);
                }
            }

            // Commits the removals and blanked values before the table's schema is cloned for the
            // output.
            dataTable.AcceptChanges();

            // 출력테이블
            DataTable resultTable = dataTable.Clone();

            // currentRow collects one output row, and preLv holds the lv of the previous input
            // row. rowCount detects the last input row so that the final collected row gets
            // flushed.
            DataRow currentRow = null;
            string preLv = string.Empty;
            int rowCount = 0;

            // 출력테이블 가공
            foreach (DataRow row in dataTable.Rows)
            { 
                rowCount++;
                string currentLv = row["lv"].ToString();

                // A new output row starts on a root, on a sibling at the same lv, or when the lv
                // goes back up. A deeper row is added to the current one. For example, lv 0 A, lv
                // 1 B, lv 2 C, lv 1 D gives one row with A, B, C in Level1 to Level3 and a second
                // row with D in Level2. For the first row, the lv 0 test short-circuits before
                // preLv is parsed.
                if (currentLv == "0" || preLv == currentLv || int.Parse(preLv) > int.Parse(currentLv))
                {
                    // The previous output row is added only when it exists and has collected an
                    // lv.
                    if (currentRow != null && currentRow["lv"] != DBNull.Value)
                    {
                        resultTable.Rows.Add(currentRow);
                    }
                    currentRow = resultTable.NewRow();
                }

                // Each input row contributes only its own level column, Level{lv+1}; lv 2 writes
                // Level3.
                string levelColumn = string.Format("Level{0}", int.Parse(currentLv) + 1);

                currentRow["lv"] = row["lv"];
                currentRow[levelColumn] = row[levelColumn];
                preLv = currentLv;

                // The last input row has no successor to flush it, so its row is added here.
                if (rowCount == dataTable.Rows.Count)
                {
                    if(currentRow != null && currentRow["lv"] != DBNull.Value)
                    resultTable.Rows.Add(currentRow);
                }
            }

            dataGrid_Excel.ItemsSource = resultTable;

            // The grid is bound only for the export and unbound afterwards, which leaves it empty
            // on screen.
            GMod.ExportToExcel(dataGrid_Excel);
            dataGrid_Excel.ItemsSource = null;
        }

        #endregion

        /// <summary>
        /// Depth-first search for the TreeViewItem whose DataContext equals the given node. Only
        /// containers that already exist are visited. Items in collapsed or not yet realised
        /// branches return no container, and their subtrees are skipped, so the result can be null
        /// even when the node is in the data.
        /// </summary>
        private TreeViewItem FindTreeViewItem(ItemsControl parentItemsControl, BomListTreeObject targetItem)
        {
            foreach (var childItem in parentItemsControl.Items)
            {
                TreeViewItem childItemContainer = parentItemsControl.ItemContainerGenerator.ContainerFromItem(childItem) as TreeViewItem;
                if (childItemContainer != null)
                {
                    if (childItemContainer.DataContext == targetItem)
                    {
                        return childItemContainer;
                    }
                    TreeViewItem descendantItemContainer = FindTreeViewItem(childItemContainer, targetItem);
                    if (descendantItemContainer != null)
                    {
                        return descendantItemContainer;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Flattens the node forest into Name and Parent columns in pre-order, so each node's row
        /// comes before its children's rows. Root rows get no parent name.
        /// </summary>
        public DataTable ConvertTreeViewDataToDataTable(IEnumerable<BomListTreeObject> nodes)
        {
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("Parent", typeof(string));

            foreach (var node in nodes)
            {
                AddNodeToDataTable(node, dataTable, null);
            }

            return dataTable;
        }

        /// <summary>
        /// Adds the row for the node, then recurses into its children with node.name as their
        /// parent. A null or empty Children list ends the branch.
        /// </summary>
        private void AddNodeToDataTable(BomListTreeObject node, DataTable dataTable, string parentName)
        {
            DataRow row = dataTable.NewRow();
            row["Name"] = node.name;
            row["Parent"] = parentName;
            dataTable.Rows.Add(row);

            if (node.Children != null && node.Children.Count > 0)
            {
                foreach (var child in node.Children)
                {
                    AddNodeToDataTable(child, dataTable, node.name);
                }
            }
        }
    }
}
