/*
 * Handles the link actions of a BOM management screen: adding a finished product as a root node,
 * opening a save dialog to link materials under a selected node, and deleting links in the BOM,
 * set and box trees. Each add flow checks input authority and picks one product through one of
 * three finder windows, chosen by PC config flags. It then either builds a root with
 * CreateRootNode or appends a new in-memory node, depending on whether rows are saved for that
 * product and sequence. When the save dialog reports a change, SelNodeChange clears the node's
 * children through RemoveChangeNode and, if saved rows still match, reloads them through
 * RefreshChangeNode. Delete flows confirm with the user, call DeleteRow_Bom and then prune the
 * same observable lists; the remaining handlers store filter choices in form config and refresh a
 * tree or product list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;


namespace J3Main
{
    public partial class BomListManageUC : MdiChildCommon
    {
        #region ==================================================> 컨트롤 이벤트 <======

        /// <summary>
        /// Adds a finished product as a top-level node of the set tree. A product already present
        /// as a level-0 node in _dataList_Set is ignored. Otherwise a count of saved rows for the
        /// current bomtype, the product code and the sequence selected in cmbBomListSeq decides the
        /// path. A positive count uses CreateRootNode; zero builds a node with GetBomListTreeObject
        /// and attaches it under _dataList_Set[0].
        /// </summary>
        private void LinkAddFinSetBtn(BomListTreeObject _SelectItem = null)
        {
            /* 완제품상품 추가 */
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true))
                return;

            string sQry = string.Empty;

            DataTable dt = null;

            // The first config flag takes precedence over the second, and with neither set the
            // standard ProductFindWindow opens. Every path sets the logged-in user's office code
            // and turns off multi-select, so only row 0 of the returned table is read below.
            // bool.Parse accepts only "True" or "False" in any letter case, so any other stored
            // value throws a FormatException.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params fp = new ProductDalvazoFindWindow.Params(string.Empty);
                fp.Ocode = GVar.LoginUser.OfficeCode;
                fp.IsAllowMultiSelect = false;

                dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
            }
            else
            {
                // 약식 사용 여부 체크
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params fp = new ProductInformalFindWindow.Params(string.Empty);
                    fp.Ocode = GVar.LoginUser.OfficeCode;
                    fp.IsAllowMultiSelect = false;

                    dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params fp = new ProductFindWindow.Params(string.Empty);
                    fp.Ocode = GVar.LoginUser.OfficeCode;
                    fp.IsAllowMultiSelect = false;

                    dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
                }
            }


            // A null table or an empty one leaves the tree unchanged, but the first container is
            // still expanded at the end.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    int iseq = GMod.ConvertToInt(cmbBomListSeq.SelectedValue);
                    // The code goes through its string form before conversion, and later
                    // comparisons are also done as strings, so code 1203 matches only a node whose
                    // id prints as "1203".
                    int iProductCode = GMod.ConvertToInt(dt.Rows[0]["code"].ToString());

                    bool bExistYn = false;

                    // Only level-0 entries count as duplicates, so a product already linked deeper
                    // as a material can still be added as a root. The scan stops at the first
                    // match.
                    for (int i = 0; i < _dataList_Set.Count; i++)
                    {
                        if (_dataList_Set[i].id.ToString() == iProductCode.ToString() && _dataList_Set[i].lv == 0)
                        {
                            bExistYn = true;
                            break;
                        }
                    }

                    if (!bExistYn)
                    {
                        sQry = "SELECT COUNT(*) AS cnt";
                        sQry += " FROM " + m_sMainTable + " AS a";
                        sQry += " WHERE";
                        sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                        sQry += " AND a.pcode = " + iProductCode.ToString();
                        sQry += " AND a.seq = " + iseq.ToString();


                        // Example: with sequence 1 and product 1203, a count of 2 means saved set
                        // rows exist and CreateRootNode is used. A count of 0 means nothing is
                        // stored, so the new node exists only in memory until it is saved.
                        if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false)) > 0)
                        {
                            CreateRootNode(iProductCode);
                        }
                        else
                        {
                            BomListTreeObject newBomListTree = GetBomListTreeObject(iProductCode);
                            AddNode(newBomListTree, _dataList_Set[0], _dataList_Set);
                        }
                    }
                }
            }

            /* 완제품상품 추가 */
            var item1 = trvSet.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

            // Expands the first container of trvSet so the root and any node just attached under
            // it are shown open.
            if (item1.IsExpanded == false) item1.IsExpanded = true;
        }

        /// <summary>
        /// Opens BomListSaveWindow for the node passed in, or for the current trvSet selection when
        /// none is given, so that materials can be linked under it. The node's seq becomes sppid
        /// and its id becomes spid, both as strings. When the dialog sets m_bChangeYn,
        /// SelNodeChange resyncs that node's children from the database.
        /// </summary>
        private void LinkAddSetBtn(BomListTreeObject _SelectItem = null)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true))
                return;

            string sQry = string.Empty;
            string sppid = "0";
            string spid = "0";

            BomListTreeObject selItem_Upper = null;

            if (_SelectItem == null)
            {
                selItem_Upper = trvSet.SelectedItem as BomListTreeObject;
            }
            else
            {
                selItem_Upper = _SelectItem;
            }

            if (selItem_Upper != null)
            {
                // With no node selected, or a node whose id is 0, spid stays "0" and the dialog is
                // not opened.
                sppid = selItem_Upper.seq.ToString();
                spid = selItem_Upper.id.ToString();
                if (sppid == string.Empty) sppid = "0";
                if (spid == string.Empty) spid = "0";
            }

            if (spid != "0")
            {
                BomListSaveWindow bomListSaveForm = new BomListSaveWindow(spid, m_BomMode, m_BomType, GMod.ConvertToInt(sppid));
                bomListSaveForm.Owner = this.Owner;

                // Cleared before ShowDialog so that only a change made in this dialog session
                // triggers the resync below.
                bomListSaveForm.m_bChangeYn = false;

                bomListSaveForm.ShowDialog();

                if (bomListSaveForm.m_bChangeYn)
                {
                    // Passing false lets SelNodeChange's own row count decide whether children are
                    // reloaded or only removed.
                    SelNodeChange(selItem_Upper, _dataList_Set, false);
                }
            }
            else
            {
                // More than one entry means products exist beyond the first list entry, so the
                // user is asked to choose one. Otherwise the message tells them to register a
                // finished product first with the button at the top left. Both branches return
                // before any expansion.
                if (_dataList_Set.Count > 1)
                {
                    MessageBox.Show("재료연결할 상품을 선택하세요.", "확인");
                    return;
                }
                else
                {
                    MessageBox.Show("화면 왼쪽상단의 [완제품 등록]을 눌러 완제품을 먼저 등록하시기 바랍니다.", "확인");
                    return;
                }
            }


            // Also expands the node selected in trvBom, when there is one and FindTreeViewItem
            // locates its container.
            var selItemBom = trvBom.SelectedItem as BomListTreeObject;
            if (selItemBom != null)
            {
                TreeViewItem item = FindTreeViewItem(this.trvBom, selItemBom);
                if (item != null) item.IsExpanded = true;
            }
        }

        /// <summary>
        /// Mirrors LinkAddFinSetBtn against trvBox and _dataList_Box. It adds a finished product as
        /// a box root only when no level-0 box node carries the same id. The saved-row count for
        /// the combo's sequence again chooses between CreateRootNode and an in-memory node.
        /// </summary>
        private void LinkAddFinBoxBtn(BomListTreeObject _SelectItem = null)
        {
            /* 포장박스상품 추가 */
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true))
                return;

            string sQry = string.Empty;
            BomListTreeObject selItem_Upper = null;

            if (_SelectItem == null)
            {
                selItem_Upper = trvBox.SelectedItem as BomListTreeObject;
            }
            else
            {
                selItem_Upper = _SelectItem;
            }

            // A passed or selected node whose id prints as empty ends the method before any finder
            // opens. With no node at all, the product search still runs.
            if (selItem_Upper != null)
            {
                if (selItem_Upper.id.ToString() == string.Empty) return;
            }

            DataTable dt = null;

            // Uses the same finder precedence as the set path: the first flag, then the second,
            // then the standard window, always single-select.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params fp = new ProductDalvazoFindWindow.Params(string.Empty);
                fp.Ocode = GVar.LoginUser.OfficeCode;
                fp.IsAllowMultiSelect = false;

                dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
            }
            else
            {
                // 약식 사용 여부 체크
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params fp = new ProductInformalFindWindow.Params(string.Empty);
                    fp.Ocode = GVar.LoginUser.OfficeCode;
                    fp.IsAllowMultiSelect = false;

                    dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
                }
                else
                {
                    ProductFindWindow.Params fp = new ProductFindWindow.Params(string.Empty);
                    fp.Ocode = GVar.LoginUser.OfficeCode;
                    fp.IsAllowMultiSelect = false;

                    dt = (DataTable)ProductTable.ShowMuitiFindWindow(new ProductTable.DataFind(), fp, Window.GetWindow(this));
                }
            }

            // A null or empty result skips straight to expanding the box tree's first container.
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    int iseq = GMod.ConvertToInt(cmbBomListSeq.SelectedValue);
                    int iProductCode = GMod.ConvertToInt(dt.Rows[0]["code"].ToString());

                    bool bExistYn = false;

                    // This duplicate check looks only at level-0 box nodes, so an existing root
                    // with the same product id is left as it is.
                    for (int i = 0; i < _dataList_Box.Count; i++)
                    {
                        if (_dataList_Box[i].id.ToString() == iProductCode.ToString() && _dataList_Box[i].lv == 0)
                        {
                            bExistYn = true;
                            break;
                        }
                    }
                    // The count query uses the combo's sequence, not a node's seq, because the new
                    // root has no node yet. A positive count rebuilds via CreateRootNode; zero
                    // appends under _dataList_Box[0].
                    if (!bExistYn)
                    {
                        sQry = "SELECT COUNT(*) AS cnt";
                        sQry += " FROM " + m_sMainTable + " AS a";
                        sQry += " WHERE";
                        sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                        sQry += " AND a.pcode = " + iProductCode.ToString();
                        sQry += " AND a.seq = " + iseq.ToString();

                        if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false)) > 0)
                        {
                            CreateRootNode(iProductCode);
                        }
                        else
                        {
                            BomListTreeObject newBomListTree = GetBomListTreeObject(iProductCode);
                            AddNode(newBomListTree, _dataList_Box[0], _dataList_Box);
                        }
                    }
                }
            }

            // Keeps the first box-tree container open after the add attempt, including when
            // nothing was added.
            var item1 = trvBox.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

            if (item1.IsExpanded == false) item1.IsExpanded = true;
        }

        /// <summary>
        /// Box counterpart of LinkAddSetBtn. It opens BomListSaveWindow for the given or selected
        /// trvBox node and resyncs that node within _dataList_Box when the dialog reports a change.
        /// The messages shown without a valid node are the same as in the set flow.
        /// </summary>
        private void LinkAddBoxBtn(BomListTreeObject _SelectItem = null)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true))
                return;

            string sQry = string.Empty;
            // As in the set version, sppid is taken from the selected node's seq.
            string sppid = "0";
            string spid = "0";

            BomListTreeObject selItem_Upper = null;

            if (_SelectItem == null)
            {
                selItem_Upper = trvBox.SelectedItem as BomListTreeObject;
            }
            else
            {
                selItem_Upper = _SelectItem;
            }

            if (selItem_Upper != null)
            {
                sppid = selItem_Upper.seq.ToString();
                spid = selItem_Upper.id.ToString();
                if (sppid == string.Empty) sppid = "0";
                if (spid == string.Empty) spid = "0";
            }

            // "0" is both the default and the result of an id of 0, so both no selection and a
            // placeholder node lead to the messages below.
            if (spid != "0")
            {
                BomListSaveWindow bomListSaveForm = new BomListSaveWindow(spid, m_BomMode, m_BomType, GMod.ConvertToInt(sppid));

                bomListSaveForm.Owner = this.Owner;
                bomListSaveForm.m_bChangeYn = false;

                bomListSaveForm.ShowDialog();

                if (bomListSaveForm.m_bChangeYn)
                {
                    // Resyncs against the box list, so only _dataList_Box entries are pruned or
                    // reloaded.
                    SelNodeChange(selItem_Upper, _dataList_Box, false);
                }
            }
            else
            {
                // Chooses between the two messages with the same rule as the set path, applied to
                // the box list's entry count.
                if (_dataList_Box.Count > 1)
                {
                    MessageBox.Show("재료연결할 상품을 선택하세요.", "확인");
                    return;
                }
                else
                {
                    MessageBox.Show("화면 왼쪽상단의 [완제품 등록]을 눌러 완제품을 먼저 등록하시기 바랍니다.", "확인");
                    return;
                }
            }


            var selItemBom = trvBom.SelectedItem as BomListTreeObject;
            if (selItemBom != null)
            {
                TreeViewItem item = FindTreeViewItem(this.trvBom, selItemBom);
                if (item != null) item.IsExpanded = true;
            }
        }

        /// <summary>
        /// Resyncs the children of one node after its links changed. For a root (parent_code 0) the
        /// query counts rows whose pcode is the node's id. For a child it counts rows with pcode
        /// equal to parent_code and pscode equal to the node's id. Both queries are limited to the
        /// node's seq and the current bomtype. Example: child id 55 under parent 10 with seq 2
        /// counts rows with pcode 10, pscode 55 and seq 2.
        /// </summary>
        private void SelNodeChange(BomListTreeObject trvSource, ObservableCollection<BomListTreeObject> _dataList, bool _bOnlyDelYn = false)
        {
            string sQry = string.Empty;

            if (trvSource.parent_code == 0)
            {
                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM " + m_sMainTable + " AS a";
                sQry += " WHERE";
                sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                sQry += " AND a.pcode = " + trvSource.id.ToString();
                sQry += " AND a.seq = " + trvSource.seq.ToString();
            }
            else
            {
                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM " + m_sMainTable + " AS a";
                sQry += " WHERE";
                sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                sQry += " and a.pcode = " + trvSource.parent_code.ToString();
                sQry += " and a.pscode = " + trvSource.id.ToString();
                sQry += " AND a.seq = " + trvSource.seq.ToString();
            }

            // Zero matching rows force delete-only mode. The flag can only be raised here, so a
            // caller passing true stays delete-only even when rows exist.
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false)) == 0)
            {
                _bOnlyDelYn = true;
            }

            for (int i = 0; i < _dataList.Count; i++)
            {
                if (_dataList[i].seq.ToString() == trvSource.seq.ToString())
                {
                    if (_dataList[i].id.ToString() == trvSource.parent_code.ToString())
                    {
                        if (_dataList[i].Children.Count == 0)
                        {
                            BomListTreeObject newItem = _dataList[i];
                            break;
                        }
                        else
                        {
                            for (int j = 0; j < _dataList[i].Children.Count; j++)
                            {
                                if (_dataList[i].Children[j].seq.ToString() == trvSource.seq.ToString())
                                {
                                    if (_dataList[i].Children[j].id.ToString() == trvSource.id.ToString())
                                    {
                                        BomListTreeObject newItem = _dataList[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both modes first strip the node's current children. When rows remain, the non-delete
            // branch reloads them, so links removed in the dialog disappear and new ones appear.
            if (_bOnlyDelYn)
            {
                if (trvSource != null)
                {
                    RemoveChangeNode(trvSource, _dataList);
                }
                else
                {
                    // Without a source node, btnQuery's Click event is raised instead of touching
                    // the tree lists directly.
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else
            {
                if (trvSource != null)
                {
                    RemoveChangeNode(trvSource, _dataList);
                    RefreshChangeNode(trvSource, _dataList);
                }
                else
                {
                    btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        /// <summary>
        /// Removes each direct child of _TargetItem through RemoveNode, leaving the target itself
        /// in place. A node without children is left untouched.
        /// </summary>
        private void RemoveChangeNode(BomListTreeObject _TargetItem, ObservableCollection<BomListTreeObject> _dataList)
        {
            if (_TargetItem.Children.Count > 0)
            {
                // The children are copied into an array first, so the removal loop does not walk
                // Children while RemoveNode may be changing that collection.
                BomListTreeObject[] selNodes = new BomListTreeObject[_TargetItem.Children.Count];

                for (int i = 0; i < _TargetItem.Children.Count; i++)
                {
                    selNodes[i] = _TargetItem.Children[i];
                }

                for (int i = 0; i < selNodes.Length; i++)
                {
                    RemoveNode(selNodes[i], _dataList, false);
                }
            }
        }

        /// <summary>
        /// Finds each entry of _dataList whose id equals the source node's id and reloads it with
        /// AddNodeWithChildren, passing null as the first argument. Matches are gathered first, so
        /// the scan ends before any reload changes the list.
        /// </summary>
        private void RefreshChangeNode(BomListTreeObject _trvSource, ObservableCollection<BomListTreeObject> _dataList)
        {
            int trvSourceID = _trvSource.id;

            // The array has the list's length and keeps each match at its original index, leaving
            // nulls elsewhere. Example: ids [0, 12, 34, 12] with source id 12 give [null, A, null,
            // B], so two reloads run.
            BomListTreeObject[] selNodes = new BomListTreeObject[_dataList.Count];

            for (int i = 0; i < _dataList.Count; i++)
            {
                if (_dataList[i].id.ToString() == trvSourceID.ToString())
                {
                    selNodes[i] = _dataList[i];
                }
            }

            for (int i = 0; i < selNodes.Length; i++)
            {
                if (selNodes[i] != null)
                {
                    AddNodeWithChildren(null, selNodes[i]);
                }
            }
        }

        /// <summary>
        /// Requires delete authority, then dispatches on m_BomType to the matching delete routine;
        /// any other type returns without action. A product check applies only when the connected
        /// database user is one specific account name.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL, false, true, true))
                return;


            if (GVar.Db.DbUser == "mj")
            {
                string sQry = string.Empty;

                string bcode = string.Empty;
                BomListTreeObject selItemBom = trvBom.SelectedItem as BomListTreeObject;

                if (selItemBom != null)
                {
                    // Takes the first run of exactly six digits that stands alone in the selected
                    // trvBom node's name. For example, "Widget 123456 A" gives "123456", while
                    // "Widget 1234567" gives an empty string because \b does not match inside a
                    // longer digit run. This check always reads trvBom, whatever the current type.
                    bcode = Regex.Match(selItemBom.name, @"\b\d{6}\b").ToString();

                    sQry = " SELECT * ";
                    sQry += " FROM product_m as a ";
                    sQry += " WHERE a.code1='" + bcode + "'";

                    DataRow dr = GVar.Db.GetDataRow(sQry);

                    // No matching product_m row, or a ptype other than 1, lets the delete
                    // continue. A ptype of 1 shows the information message and stops.
                    if (dr != null && GMod.ConvertToInt(dr["ptype"].ToString()) == 1)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                        this.Cursor = Cursors.Arrow;
                        return;
                    }
                }
            }

            switch(m_BomType)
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
                default:
                    return;
            }
        }

        /// <summary>
        /// Deletes the selected link in the BOM tree. A root (parent_code 0) is keyed by its own id
        /// with an empty bpscode, and its saved-row count selects the confirmation text. A child is
        /// keyed by parent_code with its own id as bpscode. On success the tree lists are pruned, a
        /// float message is shown for 1000 ms and focus moves to the parent.
        /// </summary>
        private void LinkDelBomBtn()
        {
            string sQry = string.Empty;
            string bscode = string.Empty;
            string bcode = string.Empty;
            string bpscode = string.Empty;
            int bExpDataCnt = 0;

            var selItemBom = trvBom.SelectedItem as BomListTreeObject;
            if (selItemBom == null) return;

            // Rejects a node whose seq or id prints as empty, or whose id is 0, before any query
            // or prompt.
            if (selItemBom.seq.ToString() ==  string.Empty 
                || selItemBom.id.ToString() == string.Empty
                || selItemBom.id.ToString() == "0")
            {
                MessageBox.Show("연결 해제할 상품을 선택하여 주세요.", "확인");
                return;
            }

            // Only the root path counts saved rows. A child keeps bExpDataCnt at 0 and always gets
            // the plain confirmation.
            if (selItemBom.parent_code == 0)
            {

                bscode = selItemBom.seq.ToString();
                bcode = selItemBom.id.ToString();
                bpscode = string.Empty;

                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM " + m_sMainTable + " AS a";
                sQry += " WHERE";
                sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                sQry += " AND a.pcode = " + bcode;
                sQry += " AND a.seq = " + bscode;

                bExpDataCnt = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false));
            }
            else
            {
                bscode = selItemBom.seq.ToString();
                bcode = selItemBom.parent_code.ToString();
                bpscode = selItemBom.id.ToString();
            }


            if (bcode != string.Empty)
            {
                sQry = " SELECT COUNT(*) as cnt ";
                sQry += " FROM bomlist ";
                sQry += " WHERE pscode=" + bcode;



                int chkcode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false));
            }

            // Example: a root with 3 saved rows for its seq gets the stronger prompt, which warns
            // that materials linked beneath it are deleted too. Answering No on either prompt ends
            // the method with nothing changed.
            if (bExpDataCnt > 0)
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까? \n\n선택내역 하위로 연결된 재료도 함께 삭제됩니다.") == MessageBoxResult.No) return;
            }
            else
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까?") == MessageBoxResult.No) return;

                // A level-0 node with no saved rows is removed from both the root's children and
                // the flat list, and the method returns before DeleteRow_Bom runs.
                if (selItemBom.lv == 0)
                {
                    this._dataList_Bom[0].Children.Remove(selItemBom);
                    this._dataList_Bom.Remove(selItemBom);

                    return;
                }
            }

            // The sequence passed is the node's own seq converted to int, unlike the set and box
            // routines, which use the combo's selection.
            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, bcode, bpscode, GMod.ConvertToInt(bscode)))
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
            else
            {
                // An empty bpscode marks a root delete: its children are pruned, and a level-0
                // root is also removed from both lists before returning. A child delete removes
                // only that node through RemoveNode.
                if (bpscode == "")
                {
                    RemoveChangeNode(selItemBom, _dataList_Bom);

                    if (selItemBom.lv == 0)
                    {
                        this._dataList_Bom[0].Children.Remove(selItemBom);
                        this._dataList_Bom.Remove(selItemBom);

                        return;
                    }
                }
                else
                {
                    RemoveNode(selItemBom, _dataList_Bom, false);
                }

                FloatMsg.Show(Properties.Resources.Str05776, this, false, 1000);

                // For a root the parent code is 0, and FindFocus_M receives that value.
                FindFocus_M(selItemBom.parent_code, trvBom);
            }
        }

        /// <summary>
        /// Same flow as LinkDelBomBtn on trvSet and _dataList_Set, except that the sequence comes
        /// from cmbBomListSeq rather than from the node, and only the id is validated.
        /// </summary>
        private void LinkDelSetBtn()
        {
            string sQry = string.Empty;
            string bcode = string.Empty;
            string bpscode = string.Empty;
            int bExpDataCnt = 0;

            var selItemBom = trvSet.SelectedItem as BomListTreeObject;
            if (selItemBom == null) return;
            
            if (selItemBom.id.ToString() == string.Empty 
                || selItemBom.id.ToString() == "0")
            {
                MessageBox.Show("연결 해제할 상품을 선택하여 주세요.", "확인");
                return;
            }

            // Root deletes count saved set rows for the combo's sequence; child deletes skip the
            // count and use the plain prompt.
            if (selItemBom.parent_code == 0)
            {

                bcode = selItemBom.id.ToString();
                bpscode = string.Empty;

                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM " + m_sMainTable + " AS a";
                sQry += " WHERE";
                sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                sQry += " AND a.pcode = " + bcode;
                sQry += " AND a.seq = " + cmbBomListSeq.SelectedValue?.ToString();

                bExpDataCnt = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false));
            }
            else
            {
                bcode = selItemBom.parent_code.ToString();
                bpscode = selItemBom.id.ToString();
            }

            if (bExpDataCnt > 0)
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까? \n\n선택내역 하위로 연결된 재료도 함께 삭제됩니다.") == MessageBoxResult.No) return;
            }
            else
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까?") == MessageBoxResult.No) return;

                // Level-0 set nodes with no saved rows are dropped from both in-memory lists only,
                // and nothing is sent to the database.
                if (selItemBom.lv == 0)
                {
                    this._dataList_Set[0].Children.Remove(selItemBom);
                    this._dataList_Set.Remove(selItemBom);

                    return;
                }
            }

            // The unboxing cast requires SelectedValue to hold an int; any other boxed type throws
            // InvalidCastException, and a null value throws NullReferenceException.
            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, bcode, bpscode, (int)cmbBomListSeq.SelectedValue))
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
            else
            {
                // Mirrors the BOM path: a root delete prunes children and removes a level-0 root
                // from both lists, while a child delete removes just the node.
                if (bpscode == "")
                {
                    RemoveChangeNode(selItemBom, _dataList_Set);

                    if (selItemBom.lv == 0)
                    {
                        this._dataList_Set[0].Children.Remove(selItemBom);
                        this._dataList_Set.Remove(selItemBom);

                        return;
                    }
                }
                else
                {
                    RemoveNode(selItemBom, _dataList_Set, false);
                }

                FloatMsg.Show(Properties.Resources.Str05776, this, false, 1000);

                FindFocus_M(selItemBom.parent_code, trvSet);
            }
        }

        /// <summary>
        /// Box counterpart of LinkDelSetBtn. It works on trvBox and _dataList_Box, takes the
        /// sequence from cmbBomListSeq, and follows the same prompts, in-memory removal and
        /// DeleteRow_Bom path.
        /// </summary>
        private void LinkDelBoxBtn()
        {
            string sQry = string.Empty;
            string bcode = string.Empty;
            string bpscode = string.Empty;
            int bExpDataCnt = 0;

            var selItemBom = trvBox.SelectedItem as BomListTreeObject;
            if (selItemBom == null) return;

            if (selItemBom.id.ToString() == string.Empty 
                || selItemBom.id.ToString() == "0")
            {
                MessageBox.Show("연결 해제할 상품을 선택하여 주세요.", "확인");
                return;
            }

            // A root uses its own id as bcode and counts saved box rows to choose the prompt; a
            // child is addressed by its parent's code and its own id.
            if (selItemBom.parent_code == 0)
            {

                bcode = selItemBom.id.ToString();
                bpscode = string.Empty;

                sQry = "SELECT COUNT(*) AS cnt";
                sQry += " FROM " + m_sMainTable + " AS a";
                sQry += " WHERE";
                sQry += " a.bomtype = " + ((int)m_BomType).ToString();
                sQry += " AND a.pcode = " + bcode;
                sQry += " AND a.seq = " + cmbBomListSeq.SelectedValue?.ToString();

                bExpDataCnt = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQry, false));
            }
            else
            {
                bcode = selItemBom.parent_code.ToString();
                bpscode = selItemBom.id.ToString();
            }



            if (bExpDataCnt > 0)
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까? \n\n선택내역 하위로 연결된 재료도 함께 삭제됩니다.") == MessageBoxResult.No) return;
            }
            else
            {
                if (MsgBox.ShowYesNo("선택된 연결을 삭제 하시겠습니까?") == MessageBoxResult.No) return;

                if (selItemBom.lv == 0)
                {
                    this._dataList_Box[0].Children.Remove(selItemBom);
                    this._dataList_Box.Remove(selItemBom);

                    return;
                }
            }

            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, bcode, bpscode, (int)cmbBomListSeq.SelectedValue))
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
            else
            {
                // After a successful delete, the tree is pruned the same way as for the set:
                // children for a root, the single node for a child.
                if (bpscode == "")
                {
                    RemoveChangeNode(selItemBom, _dataList_Box);

                    if (selItemBom.lv == 0)
                    {
                        this._dataList_Box[0].Children.Remove(selItemBom);
                        this._dataList_Box.Remove(selItemBom);

                        return;
                    }
                }
                else
                {
                    RemoveNode(selItemBom, _dataList_Box, false);
                }

                FloatMsg.Show(Properties.Resources.Str05776, this, false, 1000);

                FindFocus_M(selItemBom.parent_code, trvBox);
            }
        }

        /// <summary>
        /// Skips the first selection, which has no removed items, and skips an empty combo. It
        /// saves the chosen category to form config; when the selection is cleared, it re-saves the
        /// stored value, with "-1" as the default. It then refreshes only the tree for the current
        /// BOM type under a wait cursor.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0)
                return;

            if (cmbProductCategory.SelectedValue != null)
                m_cfgForm.SetValue("cmbProductCategory", cmbProductCategory.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));

            this.Cursor = Cursors.Wait;

            switch(m_BomType)
            {
                case BomType.BOM:
                    RefreshTree_Only(trvBom);
                    break;
                case BomType.SET:
                    RefreshTree_Only(trvSet);
                    break;
                case BomType.BOX:
                    RefreshTree_Only(trvBox);
                    break;
                default:
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same save rule as the tree category combo, keyed by this combo's own name. It refreshes
        /// the right product list instead of a tree.
        /// </summary>
        private void cmbProductCategory_Prod_Right_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProductCategory_Prod_Right.Items.Count == 0)
                return;

            if (cmbProductCategory_Prod_Right.SelectedValue != null)
                m_cfgForm.SetValue("cmbProductCategory_Prod_Right", cmbProductCategory_Prod_Right.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProductCategory_Prod_Right", m_cfgForm.GetValue("cmbProductCategory_Prod_Right", "-1"));

            this.Cursor = Cursors.Wait;

            RefreshProd_Right();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Left-list counterpart: it saves under its own key and reloads only the left product
        /// list.
        /// </summary>
        private void cmbProductCategory_Prod_Left_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProductCategory_Prod_Left.Items.Count == 0)
                return;

            if (cmbProductCategory_Prod_Left.SelectedValue != null)
                m_cfgForm.SetValue("cmbProductCategory_Prod_Left", cmbProductCategory_Prod_Left.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProductCategory_Prod_Left", m_cfgForm.GetValue("cmbProductCategory_Prod_Left", "-1"));

            this.Cursor = Cursors.Wait;

            RefreshProd_Left();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shows the category popup in search mode. After OK, the combo is set to the chosen code
        /// and the active tree is refreshed. When that assignment changes the selection, WPF also
        /// raises SelectionChanged, and that handler saves and refreshes too, so the refresh can
        /// run twice.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow productCategory = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productCategory.Owner = this.Owner;

            if (productCategory.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = productCategory.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;

                switch (m_BomType)
                {
                    case BomType.BOM:
                        RefreshTree_Only(trvBom);
                        break;
                    case BomType.SET:
                        RefreshTree_Only(trvSet);
                        break;
                    case BomType.BOX:
                        RefreshTree_Only(trvBox);
                        break;
                    default:
                        break;
                }

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Sets the right list's category from the popup and reloads that list. A change of
        /// selection also runs its SelectionChanged handler, which stores the value.
        /// </summary>
        private void btnProduct_Prod_Right_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow productCategory = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productCategory.Owner = this.Owner;

            if (productCategory.ShowDialog() == true)
            {
                cmbProductCategory_Prod_Right.SelectedValue = productCategory.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;

                RefreshProd_Right();

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Left-list version of the category popup: it applies the result to the left combo and
        /// reloads the left list.
        /// </summary>
        private void btnProduct_Prod_Left_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow productCategory = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productCategory.Owner = this.Owner;

            if (productCategory.ShowDialog() == true)
            {
                cmbProductCategory_Prod_Left.SelectedValue = productCategory.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;

                RefreshProd_Left();

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Enter runs the right product search and marks the key as handled so it goes no further.
        /// When the search returns no rows, focus goes back to the search box for another entry.
        /// </summary>
        private void txtFind_Right_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RefreshProd_Right();

                e.Handled = true;

                if (m_ProdTable_Right.Rows.Count == 0)
                    txtFind_Right.Focus();
            }
        }

        /// <summary>
        /// Left-side version: Enter reloads m_ProdTable_Left, and an empty result returns focus to
        /// txtFind_Left.
        /// </summary>
        private void txtFind_Left_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                RefreshProd_Left();

                e.Handled = true;

                if (m_ProdTable_Left.Rows.Count == 0)
                    txtFind_Left.Focus();
            }
        }

        /// <summary>
        /// Both search-setup buttons open the same m_FindSetupWindow, centred on whichever button
        /// was clicked.
        /// </summary>
        private void btnFindSetup_Right_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup_Right, HorizontalAlignment.Center);
        }

        private void btnFindSetup_Left_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup_Left, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Saves the selected group in form config with the same skip and fallback rules as the
        /// category combo, then refreshes the tree for the current BOM type.
        /// </summary>
        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProdCateGroup1.Items.Count == 0)
                return;

            if (cmbProdCateGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbProdCateGroup1", cmbProdCateGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));

            this.Cursor = Cursors.Wait;

            switch (m_BomType)
            {
                case BomType.BOM:
                    RefreshTree_Only(trvBom);
                    break;
                case BomType.SET:
                    RefreshTree_Only(trvSet);
                    break;
                case BomType.BOX:
                    RefreshTree_Only(trvBox);
                    break;
                default:
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        #endregion
    }
}
