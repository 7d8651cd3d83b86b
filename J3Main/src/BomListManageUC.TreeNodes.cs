/*
 * Edits the BOM, SET and BOX product trees. It checks that a product can be dropped onto a target
 * node, writes the parent/child link row to the main table, and mirrors each change in a flat
 * ObservableCollection and in the Children collections the TreeViews bind to. CopyORMoveItem
 * drives the flow: TreeExistYn_Bom and CommonTreeValid check the drop, SaveProd saves the link
 * through LoadDataTable, and AddNode, RemoveNode, RefreshNode or CreateRootNode update the display
 * before ExpandNode opens the target. m_BomType is set by the tab selection and chooses the
 * bomtype value in every query, the list to edit and the tree to expand. The drag handlers record
 * m_targetItem and the mouse-down point that DragOver measures against.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Bars;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System.Collections.ObjectModel;
using J3Main.BaseClasses;
using System.Windows.Media.Animation;

namespace J3Main
{
    // 윈도우 탭안에 메뉴화면
    public partial class BomListManageUC : MdiChildCommon
    {
        #region [ 공통메서드 ]

        /// <summary>
        /// 공통 유효성 확인 및 표시할 테이블 조회하여 전달 데이터 테이블 만들기
        /// </summary>
        /// <param name="_iSeq">seq</param>
        /// <param name="_iSourceCode">이동(추가)하려는 상품 코드</param>
        /// <param name="_iTargetCode">부모가 될 상품 코드. 최상위인 경우에는 0</param>
        /// <returns></returns>
        private bool CommonTreeValid(int _iSeq, int _iSourceCode, int _iTargetCode, int _iTargetLv, out bool _bExistencePYn)
        {
            // Returns false after showing a message in three cases: the source would be its own
            // parent, the reverse link already exists, or NodeRepeatCheck reports a repeat. On
            // success the out flag tells the caller whether a matching link row already exists.
            string sSql = string.Empty;
            sSql = string.Empty;
            // The out flag starts false, so the self-parent rejection below returns it false.
            _bExistencePYn = false;

            // 자기 부모가 자기 자신일때
            if (_iSourceCode == _iTargetCode)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08105, J3Main.Properties.Resources.Str01055);
                return false;
            }

            // For a top-level target (0), "exists" means the source is already a parent in this
            // seq, i.e. it has its own BOM rows. Example: source 500 counts rows with pcode=500.
            // For a real target it means the exact target→source link row is already stored.
            if (_iTargetCode == 0)
            {
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + this.m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " AND a.seq = " + _iSeq.ToString();
                sSql += " AND a.pcode = " + _iSourceCode.ToString();
            }
            else
            {
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + this.m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " and a.pcode = " + _iTargetCode.ToString();
                sSql += " and a.pscode = " + _iSourceCode.ToString();
                sSql += " AND a.seq = " + _iSeq.ToString();
            }

            // Any count above zero sets the out flag; the same flag later chooses between insert
            // and update paths in the caller.
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                _bExistencePYn = true;

            // 자기 자식이 자기 부모일때
            if (_iTargetCode > 0)
            {
                // This check runs only for a real parent. It counts rows where the source is
                // already the parent of the target in this seq. Example: dropping 10 onto 20 is
                // refused when a row pcode=10, pscode=20 exists. It checks one level only.
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + this.m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " and a.pcode = " + _iSourceCode.ToString();
                sSql += " and a.pscode = " + _iTargetCode.ToString();
                sSql += " AND a.seq = " + _iSeq.ToString();

                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08116, J3Main.Properties.Resources.Str01055);
                    return false;
                }

                // 추가수량 여러건 체크.
                if (DbObject.BomListTable.NodeRepeatCheck(_iTargetCode, _iSourceCode, m_sMainTable, m_BomType, _iSeq))
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08108, J3Main.Properties.Resources.Str01055);
                    return false;
                }
            }

            // Top-level targets skip the reverse and repeat checks and reach this point once the
            // existence count is done.
            return true;
        }

        private bool TreeExistYn_Bom(int _iSeq, int _iSourceCode, int _iTargetCode, int _iTargetLv, ObservableCollection<BomListTreeObject> _dataList)
        {
            // Checks the in-memory list, not the database, for a node with the same seq and
            // product id at the level the drop would create. Both sides are compared as strings,
            // which amounts to integer equality here.
            bool bExistenceYn = false;

            // For a top-level target, any level-0 node of the product in this seq counts as
            // already shown.
            if (_iTargetCode == 0)
            {
                for (int i = 0; i < _dataList.Count; i++)
                {
                    if (_dataList[i].seq.ToString() == _iSeq.ToString())
                    {
                        if (_dataList[i].id.ToString() == _iSourceCode.ToString() && _dataList[i].lv == 0)
                        {
                            bExistenceYn = true;
                            break;
                        }
                    }
                }
            } 
            else
            {
                for (int i = 0; i < _dataList.Count; i++)
                {
                    if (_dataList[i].seq.ToString() == _iSeq.ToString())
                    {
                        // For a real target, a match must sit one level below the target and name
                        // the target as parent. Example: target lv 2, code 30 matches only nodes
                        // with lv 3 and parent_code 30.
                        if (_dataList[i].id.ToString() == _iSourceCode.ToString() && _dataList[i].lv == _iTargetLv + 1)
                        {
                            if (_dataList[i].parent_code.ToString() == _iTargetCode.ToString())
                            {
                                bExistenceYn = true;
                                break;
                            }
                        }
                    }
                }
            }

            return bExistenceYn;
        }

        // 상품을 추가하거나 이동처리할때의 루틴
        private bool SaveProd(int _iSeq, int _iSourceCode, int _iTargetCode, double _dAddCnt)
        {
            // m_SaveTable is cleared first so that a failed load shows up as null and is not
            // confused with the result of an earlier call.
            m_SaveTable = null;

            LoadDataTable(_iSeq, _iSourceCode, _iTargetCode);

            if (m_SaveTable == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08107, J3Main.Properties.Resources.Str01055);
                return false;
            }
            else
            {
                // No link row yet: GetNewRow adds one row, which is filled with the requested
                // quantity, scode 1 and the current user as creator and updater.
                if (m_SaveTable.Rows.Count == 0)
                {
                    m_dbObject.GetNewRow(m_SaveTable);
                    m_SaveTable.Rows[0]["bomtype"] = (int)m_BomType;
                    m_SaveTable.Rows[0]["pcode"] = _iTargetCode;
                    m_SaveTable.Rows[0]["pscode"] = _iSourceCode;
                    m_SaveTable.Rows[0]["seq"] = _iSeq;
                    m_SaveTable.Rows[0]["qty"] = _dAddCnt;
                    m_SaveTable.Rows[0]["scode"] = 1;
                    m_SaveTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                    m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

                    // AcceptChanges marks the row as unchanged before it is passed to InsertRow.
                    m_SaveTable.AcceptChanges();

                    if (m_dbObject.InsertRow(m_SaveTable.Rows[0], true))
                        return true;
                }
                else
                {
                    // A link row already exists: the stored qty is read as text and raised by
                    // exactly one, e.g. 3 becomes 4. _dAddCnt is not used on this branch.
                    m_SaveTable.Rows[0]["qty"] = GMod.ConvertToDouble(m_SaveTable.Rows[0]["qty"].ToString()) + 1;
                    m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                    m_SaveTable.AcceptChanges();

                    if (m_dbObject.UpdateRow(m_SaveTable.Rows[0], true))
                        return true;
                }
            }

            // Reached only when InsertRow or UpdateRow returns false.
            return false;

        }

        // 저장처리용 데이터 조회
        private void LoadDataTable(int _iSeq, int _iSourceCode, int _iTargetCode)
        {
            // Selects the single link row for this bomtype, parent, child and seq into
            // m_SaveTable. An empty result means no link exists yet, and SaveProd treats that as
            // the insert case.
            string sSql = string.Empty;

            sSql = "SELECT * FROM " + this.m_sMainTable + " AS a";
            sSql += " WHERE";
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " and a.pcode = " + _iTargetCode.ToString();
            sSql += " and a.pscode = " + _iSourceCode.ToString();
            sSql += " AND a.seq = " + _iSeq.ToString();

            m_SaveTable = GVar.Db.GetDataTable(sSql, true, false);
        }

        /// <summary>
        /// 표시 대상 추가
        /// </summary>
        /// <param name="_iSourceCode">추가할 상품 코드</param>
        private void CreateRootNode(int _iSourceCode)
        {
            // The inner query keeps, for the current bomtype and the seq selected in
            // cmbBomListSeq, one row per parent pcode. The product therefore joins only if it
            // already has BOM rows in that seq.
            string sSql = string.Empty;
            DataTable dt = null;
            sSql = "SELECT";
            sSql += " a.code, bom.seq,";
            // The display name takes the form "[seqname] code1 name [x1 unit]". ChangePname later
            // rewrites the "[x…]" part.
            sSql += " CONCAT('[', bom.seqname, '] ', a.code1,' ', a.name, ' [x1 ',a.unit,']') AS name,";
            // An empty product-type image falls back to the default product icon path.
            sSql += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSql += " , pt.name AS prod_type, a.code1 AS code1_real, a.name AS pname_real";
            sSql += " FROM product_m AS a";
            sSql += " INNER JOIN ";
            sSql += " (";
            sSql += " SELECT bl.pcode, bl.seq, bseq.name AS seqname";
            sSql += " FROM " + this.m_sMainTable + " AS bl";
            sSql += " INNER JOIN  bomlist_seq AS bseq ON bl.seq=bseq.code";
            sSql += " WHERE";
            sSql += " bl.bomtype = " + ((int)m_BomType).ToString();
            sSql += " AND bl.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            sSql += " GROUP BY bl.pcode, bl.seq) AS bom ON a.code = bom.pcode";
            sSql += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            sSql += " WHERE a.code = " + _iSourceCode.ToString();

            dt = GVar.Db.GetDataTable(sSql, true, false);

            // If no row comes back (no BOM in this seq), nothing is added to the tree.
            if (dt == null)
                return;

            if (dt.Rows.Count == 0)
                return;
            // 데이터 테이블 초기화
            int iTotalCnt;

            // iTotalCnt marks where m_dtTable ended before this call, so the second loop turns
            // only the newly appended rows into nodes. Example: the table holds 12 rows and 5 are
            // appended, so the loop runs for i = 12 to 16.
            if (m_dtTable == null)
            {
                SetEmptyTreeTable();
                iTotalCnt = 0;
            }
            else
                iTotalCnt = m_dtTable.Rows.Count;

            // 프로그레스바 보여줌
            ProgressDialog wProgressForm1 = new ProgressDialog();
            wProgressForm1.Show(this.Owner, "LIST 갱신중..", dt.Rows.Count);

            // m_AllBomMat is replaced by a new empty table and GetTreeItemSQL_ALL is called before
            // any row is appended to m_dtTable.
            m_AllBomMat = new DataTable();
            this.GetTreeItemSQL_ALL();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];

                // Each product row goes in with four zero numeric arguments plus its display
                // fields.
                TreeDataTableSet_Only(int.Parse(r["seq"].ToString()), int.Parse(r["code"].ToString()), r["name"].ToString(),
                    0, 0, 0, 0, r["imgurl"].ToString(), r["prod_type"].ToString(), r["code1_real"].ToString(), r["pname_real"].ToString());

                wProgressForm1.Increase();
            }
            wProgressForm1.Close();

            // 프로그레스바 보여줌
            ProgressDialog wProgressForm2 = new ProgressDialog();
            // The progress maximum is the whole table count, even though the loop below starts at
            // iTotalCnt.
            wProgressForm2.Show(this.Owner, "LIST 출력중..", m_dtTable.Rows.Count);

            // 전체 테이블의 row수만큼 반복
            for (int i = iTotalCnt; i < m_dtTable.Rows.Count; i++)
            {
                DataRow r = m_dtTable.Rows[i];

                BomListTreeObject trdO = new BomListTreeObject(int.Parse(r["seq"].ToString()), int.Parse(r["code"].ToString())
                    , r["name"].ToString(), int.Parse(r["lv"].ToString()), int.Parse(r["parent_code"].ToString()),
                    double.Parse(r["qty"].ToString()), r["prod_type"].ToString(), r["code1_real"].ToString(), r["pname_real"].ToString(),
                    r["imgurl"].ToString());

                // Each node is added to the Children of the parent that GetParentIndex finds, and
                // also appended to the flat list for the current type. The flat list therefore
                // holds nodes of every level, which later searches rely on. A type outside the
                // three cases adds nothing.
                switch (m_BomType)
                {
                    case BomType.BOM:
                        _dataList_Bom[GetParentIndex(r, _dataList_Bom)].Children.Add(trdO);
                        _dataList_Bom.Add(trdO);
                        break;

                    case BomType.SET:
                        _dataList_Set[GetParentIndex(r, _dataList_Set)].Children.Add(trdO);
                        _dataList_Set.Add(trdO);
                        break;

                    case BomType.BOX:
                        _dataList_Box[GetParentIndex(r, _dataList_Box)].Children.Add(trdO);
                        _dataList_Box.Add(trdO);
                        break;
                }
                wProgressForm2.Increase();
            }
            wProgressForm2.Close();
        }


        // WPF 트리의 자식 노드 추가시 메서드 (루트제외 같은 상품일때 추가한 시점에서 현재 조회되어있는 트리에 애드 기능 필요)
        private void AddNodeWithChildren(BomListTreeObject _TrdP = null, BomListTreeObject _TrdC = null)
        {
            // bStep makes the first loop pass handle _TrdC itself rather than parsing it from the
            // table.
            bool bStep = true;

            // m_dtTable is discarded and rebuilt empty so that row 0 is the node being added and
            // any later rows belong to it.
            m_dtTable = null;

            SetEmptyTreeTable();

            int iStartRow = 0;

            m_AllBomMat = new DataTable();
            this.GetTreeItemSQL_ALL();

            // lv0 인 추가하려고하는 객체를 데이터 테이블에 입력한다.
            TreeDataTableSet_Only(_TrdC.seq, _TrdC.id, _TrdC.name
                    , _TrdC.parent_code, _TrdC.qty, _TrdC.lv, 0, _TrdC.imgurl,
                    _TrdC.prod_type, _TrdC.code1_real, _TrdC.pname_real);

            // 프로그레스바 보여줌
            ProgressDialog wProgressForm = new ProgressDialog();
            // The progress maximum is the number of rows in the rebuilt table.
            wProgressForm.Show(this.Owner, "LIST 출력중..", m_dtTable.Rows.Count);

            for (int i = iStartRow; i < m_dtTable.Rows.Count; i++)
            {
                // 드래그이벤트를 받은 객체가 추가되어 진행한경우는 lv0 인 객체는 건너뛰도록한다.
                if (bStep)
                {
                    // First pass: the ready-made _TrdC is attached under _TrdP and appended to the
                    // flat list. When _TrdP is null this step is skipped, but row 0 is still
                    // consumed.
                    if (_TrdP != null)
                    {
                        _TrdP.Children.Add(_TrdC);

                        switch (m_BomType)
                        {
                            case BomType.BOM:
                                _dataList_Bom.Add(_TrdC);
                                break;

                            case BomType.SET:
                                _dataList_Set.Add(_TrdC);
                                break;

                            case BomType.BOX:
                                _dataList_Box.Add(_TrdC);
                                break;
                        }
                    }

                    // bStep is cleared so that every later row is built from the table.
                    bStep = false;
                }
                else
                {
                    // Later rows are parsed into nodes. GetParentIndex searches the flat list,
                    // which already holds _TrdC from the first pass, so nodes whose parent is
                    // _TrdC can attach to it.
                    DataRow r = m_dtTable.Rows[i];

                    BomListTreeObject trdO = new BomListTreeObject(int.Parse(r["seq"].ToString()), int.Parse(r["code"].ToString())
                        , r["name"].ToString(), int.Parse(r["lv"].ToString()), int.Parse(r["parent_code"].ToString()),
                        double.Parse(r["qty"].ToString()), r["prod_type"].ToString(), r["code1_real"].ToString(), r["pname_real"].ToString(),
                        r["imgurl"].ToString());

                    // 타입별 부모밑에 데이터 넣기
                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            _dataList_Bom[GetParentIndex(r, _dataList_Bom)].Children.Add(trdO);
                            _dataList_Bom.Add(trdO);
                            break;

                        case BomType.SET:
                            _dataList_Set[GetParentIndex(r, _dataList_Set)].Children.Add(trdO);
                            _dataList_Set.Add(trdO);
                            break;

                        case BomType.BOX:
                            _dataList_Box[GetParentIndex(r, _dataList_Box)].Children.Add(trdO);
                            _dataList_Box.Add(trdO);
                            break;
                    }
                }

                wProgressForm.Increase();
            }

            wProgressForm.Close();
        }

        /// <summary>
        /// 루트아이템 가져오기
        /// </summary>
        /// <param name="parentContainer"></param>
        /// <returns></returns>
        private ItemsControl GetTreeViewItem(ItemsControl parentContainer, 
            BomListTreeObject _targetItem)
        {
            // Depth-first search for the TreeViewItem container of _targetItem, starting below
            // parentContainer.
            TreeViewItem _tvItem = null;
            foreach (object item in parentContainer.Items)
            { 
                // At each level it asks the same generator for the container of the current item
                // and of the target, and compares the two references.
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                TreeViewItem _TItem = parentContainer.ItemContainerGenerator.ContainerFromItem(_targetItem) as TreeViewItem;

                if(currentContainer == _TItem)
                {
                    _tvItem = currentContainer;
                }
                else
                {
                    _tvItem = GetTreeViewItem(currentContainer, _targetItem) as TreeViewItem;
                }
                
                if (_tvItem != null)
                    break;
            }

            return _tvItem;
        }

        /// <summary>
        /// 드래그 후 이동처리하면 하위 트리 자동으로 Open,
        /// </summary>
        /// <param name="parentContainer"></param>
        private void ExpandNode(ItemsControl parentContainer, BomListTreeObject _targetItem = null)
        {
            // There are two modes. With a target, it locates the target's container, expands it,
            // and then expands everything below it. With null, it expands every child container
            // that has items, recursively.
            if (_targetItem != null)
            {
                TreeViewItem tvItem = GetTreeViewItem(parentContainer, _targetItem) as TreeViewItem;
                if ((tvItem != null) && (tvItem.Items.Count > 0))
                {
                    tvItem.IsExpanded = true;
                    // The child containers of a freshly expanded item may not exist yet. A
                    // StatusChanged handler waits for ContainersGenerated, recurses, and removes
                    // itself. eh is declared before it is assigned so the delegate can refer to
                    // itself when unsubscribing.
                    if (tvItem.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = new EventHandler(delegate(object a, EventArgs b)
                        {
                            if (tvItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                ExpandNode(tvItem, null);
                                tvItem.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });
                        tvItem.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else // Otherwise expand
                    {
                        // The containers already exist, so the recursion continues immediately.
                        ExpandNode(tvItem, null);
                    }
                }
            }
            else
            {
                // Items that have no container yet, or have no children, are skipped.
                foreach (object item in parentContainer.Items)
                {
                    TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if ((currentContainer != null) && (currentContainer.Items.Count > 0))
                    {
                        // Setting IsExpanded is what makes the generator create the children's
                        // containers.
                        currentContainer.IsExpanded = true;
                        // Have to explicitly wait for generator to finish generating containers
                        if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            EventHandler eh = null;
                            eh = new EventHandler(delegate(object a, EventArgs b)
                            {
                                if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    ExpandNode(currentContainer, null);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            });
                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else // Otherwise expand
                        {
                            ExpandNode(currentContainer, null);
                        }
                    }
                }
            }
        }

        // 상품 추가(복사) 또는 이동처리
        // _iType: 0 추가, 1 이동, 2 사용자 선택, 3 확인없이 추가, 4 확인없이 이동
        private void CopyORMoveItem(BomListTreeObject _sourceItem, BomListTreeObject _targetItem,
            ObservableCollection<BomListTreeObject> _dataList, int _iType = 0)
        {
            // iSeq comes from the target node. dAddCnt starts at 1 and stays 1 unless it is
            // changed on a new-link path.
            bool bCopyYn = true;
            bool bExistenceYn = false;
            int iSeq = _targetItem.seq;
            int iSourceCode = _sourceItem.id;
            int iTargetCode = _targetItem.id;
            int iTargetLv = _targetItem.lv;
            double dAddCnt = 1;
            int i;
            string sMsg = string.Empty;
            bool bRunYn = false;

            // 최상위로 추가할때는 선택된 seq 사용
            if (iTargetCode == 0)
            {
                // A top-level target takes its seq from the sequence combo box. If the product is
                // already shown as a root in that seq, the drop is ignored.
                _targetItem.seq = (int)this.cmbBomListSeq.SelectedValue;
                iSeq = _targetItem.seq;

                if (TreeExistYn_Bom(iSeq, iSourceCode, iTargetCode, iTargetLv, _dataList))
                    return;
            }

            // Validation failures have already shown their message, so this just returns.
            if (!CommonTreeValid(iSeq, iSourceCode, iTargetCode, iTargetLv, out bExistenceYn))
                return;

            // Type 2 (let the code decide) is narrowed here. A top-level target becomes 3 (add, no
            // confirmation) unless the target already has a direct child of this product in this
            // seq, in which case the drop is dropped. A source whose _lv is 0 becomes 3, and an
            // existing link becomes 4 (move, no confirmation). Any other case stays 2 and prompts
            // the user.
            if (_iType == 2)
            {
                if (iTargetCode == 0)
                {
                    if (bExistenceYn)
                        _iType = 3;
                    else
                    {
                        // Scans only the direct children of the top-level target node for the same
                        // seq and product id.
                        for (i = 0; i < _targetItem.Children.Count; i++)
                        {
                            if (_targetItem.Children[i].seq.ToString() == iSeq.ToString())
                            {
                                if (_targetItem.Children[i].id.ToString() == iSourceCode.ToString())
                                    return;
                            }
                        }

                        _iType = 3;
                    }
                }
                else if (_sourceItem._lv == 0)
                    _iType = 3;
                else if (bExistenceYn)
                    _iType = 4;
            }

            // The type is mapped to copy or move: 0 and 3 copy, 1 and 4 move. For 2, the prompt's
            // Yes means move and No means copy.
            if (_iType == 0)
                bCopyYn = true;
            else if (_iType == 1)
                bCopyYn = false;
            else if (_iType == 2)
            {
                if (System.Windows.MessageBox.Show("선택한 상품으로 이동하시겠습니까?\n\n복사하시겠습니까?\n\n[예]선택시 이동, [아니오]선택시 복사", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    bCopyYn = false;
                else
                    bCopyYn = true;
            }
            else if (_iType == 3)
                bCopyYn = true;
            else if (_iType == 4)
                bCopyYn = false;

            // The copy message notes that an existing link is only displayed, while a missing one
            // is saved and displayed.
            if (bCopyYn)
                sMsg = "정말 상품을 [추가]하시겠습니까?\n\n해당위치에 실데이터가 있는경우에는\n[표시]만 되며 없는경우에는 [저장 및 표시]가 됩니다.";
            else
                sMsg = "정말 상품을 [이동처리]하시겠습니까?";

            // Types 3 and 4 skip the confirmation. All other types need a Yes to continue.
            if (_iType == 3 || _iType == 4)
                bRunYn = true;
            else if (System.Windows.MessageBox.Show(sMsg, "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                bRunYn = true;

            if (!bRunYn)
                return;

            try
            {
                if (bCopyYn)
                {
                    // Copy to the top level. If the product already has a BOM, CreateRootNode
                    // reloads it from the database. Otherwise the source gets the selected seq and
                    // is added only in memory, because a root has no parent link row to save.
                    if (iTargetCode == 0)
                    {
                        if (bExistenceYn)
                            CreateRootNode(iSourceCode);
                        else
                        {
                            _sourceItem.seq = (int)this.cmbBomListSeq.SelectedValue;
                            AddNode(_sourceItem, _targetItem, _dataList);
                        }
                    }
                    else
                    {
                        // The quantity is asked for only when no link row exists. Cancelling the
                        // input box uses 1. An existing link keeps dAddCnt at 1.
                        if (!bExistenceYn)
                        {
                            double? dInput = InputBox.ShowNumeric(this.Owner, "추가할 수량을 입력하세요", 1, "확인", 0, true);

                            if (!dInput.HasValue)
                                dAddCnt = 1;
                            else
                                dAddCnt = dInput.Value;
                        }

                        // The quantity is stored on the source so that RefreshNode can display or
                        // add it.
                        _sourceItem.qty = dAddCnt;

                        if (!SaveProd(iSeq, iSourceCode, iTargetCode, dAddCnt))
                        {
                            System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08107, J3Main.Properties.Resources.Str01055);
                            return;
                        }

                        // The database write comes first. The tree is updated only after SaveProd
                        // succeeds.
                        RefreshNode(_sourceItem, _targetItem, _dataList);
                    }
                }
                else
                {
                    // Moving to the top level follows the copy path, except that the source's seq
                    // is not reassigned.
                    if (iTargetCode == 0)
                    {
                        if (bExistenceYn)
                            CreateRootNode(iSourceCode);
                        else
                            AddNode(_sourceItem, _targetItem, _dataList);
                    }
                    else
                    {
                        // Moving a node onto its current parent in the same seq would change
                        // nothing, so it returns.
                        if (_sourceItem.seq == iSeq && _sourceItem.parent_code == iTargetCode)
                            return;

                        // A new link carries over the node's existing quantity. An existing link
                        // leaves dAddCnt at 1.
                        if (!bExistenceYn)
                            dAddCnt = _sourceItem.qty;

                        if (!SaveProd(iSeq, iSourceCode, iTargetCode, dAddCnt))
                        {
                            System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str08107, J3Main.Properties.Resources.Str01055);
                            return;
                        }

                        // The new link is saved before RemoveNode deletes the old link row. If
                        // saving fails, the old link is left in place.
                        _sourceItem.qty = dAddCnt;
                        RemoveNode(_sourceItem, _dataList, true);
                        RefreshNode(_sourceItem, _targetItem, _dataList);
                    }
                }

                // 대상 트리 펼치기 또는 연결 버튼 추가
                if (_targetItem.id != 0)
                {
                    // A drop onto a real node expands that node in the tree for the current type.
                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            ExpandNode(this.trvBom, _targetItem);
                            break;

                        case BomType.SET:
                            ExpandNode(this.trvSet, _targetItem);
                            break;

                        case BomType.BOX:
                            ExpandNode(this.trvBox, _targetItem);
                            break;
                    }
                }
                else if (bCopyYn && !bExistenceYn)
                {
                    // A copy that creates a new root gets the link button for the current type.
                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            LinkAddBomBtn(_sourceItem);
                            break;

                        case BomType.SET:
                            LinkAddSetBtn(_sourceItem);
                            break;

                        case BomType.BOX:
                            LinkAddBoxBtn(_sourceItem);
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception during the update is shown to the user as a message.
                System.Windows.MessageBox.Show(ex.Message, "확인");
            }
        }

        // 트리에 노드 추가
        private void AddNode(BomListTreeObject _sourceItem, BomListTreeObject _targetItem,
            ObservableCollection<BomListTreeObject> _dataList)
        {
            // Display-only add: the name gets the seq-name prefix and quantity through
            // ChangePname, and parent_code is set to the target. The node goes into the target's
            // Children and the flat list without any database write.
            _sourceItem.name = ChangePname(_sourceItem.name, _sourceItem.qty, _sourceItem.seq, _sourceItem.id, true);
            _sourceItem.parent_code = _targetItem.id;
            _targetItem.Children.Add(_sourceItem);
            _dataList.Add(_sourceItem);
        }

        // 트리의 자식 노드 삭제시
        private void RemoveNode(BomListTreeObject _sourceItem, ObservableCollection<BomListTreeObject> _dataList, bool _bDbDelYn)
        {
            // iTCode is the seq, iPCode the old parent and iSCode the product being removed.
            int i = 0, j = 0;
            int iTCode = _sourceItem.seq;
            int iPCode = _sourceItem.parent_code;
            int iSCode = _sourceItem.id;
            bool bFlag = false;

            // 최상위 lv가 아닐때
            if (iPCode != 0)
            {
                // 해당 레코드 DB 삭제
                if (_bDbDelYn)
                {
                    // When _bDbDelYn is true, the display changes only if the database row is
                    // deleted. With false, only the display is changed. A node whose parent code
                    // is 0 is never touched.
                    if (m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, iPCode.ToString(), iSCode.ToString(), iTCode))
                        bFlag = true;
                    else
                        bFlag = false;
                }
                else
                    bFlag = true;

                // 해당 데이터 테이블상에서 하위 데이터 삭제
                if (bFlag && _dataList != null && _dataList.Count > 0)
                {
                    // The array has the same length as the list. Slot i holds list item i when it
                    // has this seq and product id, so copies of the product under any parent
                    // become candidates.
                    BomListTreeObject[] trdoArr = new BomListTreeObject[_dataList.Count];

                    // 해당 아이템 목록 조회
                    for (i = 0; i < _dataList.Count; i++)
                    {
                        if (_dataList[i].seq.ToString() == iTCode.ToString())
                        {
                            if (_dataList[i].id.ToString() == iSCode.ToString())
                            {
                                trdoArr[i] = _dataList[i];
                            }
                        }
                    }

                    // 해당 아이템 목록 삭제
                    for (i = 0; i < _dataList.Count; i++)
                    {
                        // For each list node that is the old parent, the first candidate whose
                        // parent_code equals that node's id is removed from its Children and from
                        // the flat list. Its slot is then nulled so it is not removed twice.
                        // Example: product 7 sits under parents 3 and 9, and removing it from 3
                        // leaves the copy under 9.
                        if (_dataList[i].seq.ToString() == iTCode.ToString())
                        {
                            if (_dataList[i].id.ToString() == iPCode.ToString())
                            {
                                for (j = 0; j < trdoArr.Length; j++)
                                {
                                    if (trdoArr[j] != null)
                                    {
                                        if (_dataList[i].seq.ToString() == trdoArr[j].seq.ToString())
                                        {
                                            if (_dataList[i].id.ToString() == trdoArr[j].parent_code.ToString())
                                            {
                                                if (_dataList[i].Children.Remove(trdoArr[j]))
                                                {
                                                    _dataList.Remove(trdoArr[j]);
                                                    trdoArr[j] = null;
                                                    break;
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
        }

        // 데이터 넣기
        private void RefreshNode(BomListTreeObject _sourceItem, BomListTreeObject _targetItem,
            ObservableCollection<BomListTreeObject> _dataList)
        {
            // Attaches the source under every list node that matches the target's seq and id, so
            // the same parent shown in several places is updated everywhere.
            int iTCode = _targetItem.seq;
            int iPCode = _targetItem.id;
            int iSCode = _sourceItem.id;
            int i = 0, k = 0;
            double dCnt = 0;

            for (i = 0; i < _dataList.Count; i++)
            {
                if (_dataList[i].seq.ToString() == iTCode.ToString())
                {
                    if (_dataList[i].id.ToString() == iPCode.ToString())
                    {
                        // If the parent already has a child of this product, the quantities are
                        // summed and the old child is removed. A new node is built with the total
                        // through AddNodeWithChildren, e.g. 2 + 3 gives a node labelled "[x5 …]".
                        bool bNoHaveChiledNodeYn = true;

                        // 첫 attach하고자하는것
                        if (_dataList[i].Children.Count == 0)
                            bNoHaveChiledNodeYn = true;
                        else
                        {
                            for (k = 0; k < _dataList[i].Children.Count; k++)
                            {
                                if (_dataList[i].Children[k].seq.ToString() == iTCode.ToString())
                                {
                                    if (_dataList[i].Children[k].id.ToString() == iSCode.ToString())
                                    {
                                        dCnt = _dataList[i].Children[k].qty + _sourceItem.qty;

                                        BomListTreeObject v = _dataList[i].Children[k];

                                        if (_dataList[i].Children.Remove(v))
                                        {
                                            _dataList.Remove(v);
                                            v = null;

                                            BomListTreeObject tmpTrdO = new BomListTreeObject(iTCode, _sourceItem.id,
                                                ChangePname(_sourceItem.name, dCnt, iTCode, _sourceItem.id),
                                                    _dataList[i].lv + 1, iPCode, dCnt, _sourceItem.prod_type,
                                                     _sourceItem.code1_real, _sourceItem.pname_real, _sourceItem.imgurl);
                                            AddNodeWithChildren(_dataList[i], tmpTrdO);
                                            bNoHaveChiledNodeYn = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // With no matching child, a new node is built with the source's own
                        // quantity, one level below the parent.
                        if(bNoHaveChiledNodeYn)
                        {
                            BomListTreeObject tmpTrdO = new BomListTreeObject(iTCode, _sourceItem.id,
                                ChangePname(_sourceItem.name, _sourceItem.qty, iTCode, _sourceItem.id),
                                _dataList[i].lv + 1, iPCode, _sourceItem.qty, _sourceItem.prod_type,
                                 _sourceItem.code1_real, _sourceItem.pname_real, _sourceItem.imgurl);
                            AddNodeWithChildren(_dataList[i], tmpTrdO);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 공정명 변경
        /// </summary>
        /// <param name="sPname">기존 표시명</param>
        /// <param name="dQty">표시할 수량</param>
        /// <returns></returns>
        private string ChangePname(string sPname, double dQty, int _iSeq, int _iPcode, bool bDispSeqNm = false)
        {
            // Cuts the name at the first "[x" and appends "[x{qty} {unit}]". With bDispSeqNm it
            // also puts "[seq name] " in front and takes the unit from product_m. Without it, the
            // unit slot uses sTmp, which stays empty, e.g. "A01 Bolt [x1 EA]" with qty 3 gives
            // "A01 Bolt [x3 ]". An empty name is returned unchanged.
            string sResult = sPname;
            string sSql = string.Empty;
            string sTmp = string.Empty;
            DataTable dt = new DataTable();

            // 공정명 변경
            sSql = " SELECT a.unit, b.name";
            // bomlist_seq is joined on the constant seq code, so the row pairs the product's unit
            // with that seq's name.
            sSql += " FROM product_m AS a";
            sSql += " INNER JOIN bomlist_seq AS b ON b.code=" + _iSeq.ToString();
            sSql += " WHERE a.code = " + _iPcode.ToString();

            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (sPname.Length > 0)
            {
                int iTmp = sPname.IndexOf("[x");

                if (bDispSeqNm)
                    sResult = "[" + dt.Rows[0]["name"].ToString() + "] " + sPname.Substring(0, iTmp) + "[x" + dQty.ToString() + " " + dt.Rows[0]["Unit"].ToString() + "]";
                else
                    sResult = sPname.Substring(0, iTmp) + "[x" + dQty.ToString() + " " + sTmp + "]";
            }

            return sResult;
        }

        #region [ 탭 변경시 ]

        private void myTabMain_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The tab index sets m_BomType and the link and unlink labels. Every query, list
            // choice and tree choice in this class follows m_BomType. Any index other than 0–2
            // falls back to BOM.
            switch (myTabMain.SelectedIndex)
            {
                case 0:
                    m_BomType = BomType.BOM;
                    this.tbLink.Text = "BOM 연결처리(F3)";
                    this.tbDel.Text = "BOM 연결해제(F4)";
                    break;

                case 1:
                    m_BomType = BomType.SET;
                    this.tbLink.Text = "SET 연결처리(F3)";
                    this.tbDel.Text = "SET 연결해제(F4)";
                    break;

                case 2:
                    m_BomType = BomType.BOX;
                    this.tbLink.Text = "BOX 연결처리(F3)";
                    this.tbDel.Text = "BOX 연결해제(F4)";
                    break;

                default:
                    m_BomType = BomType.BOM;
                    this.tbLink.Text = "BOM 연결처리(F3)";
                    this.tbDel.Text = "BOM 연결해제(F4)";
                    break;
            }
        }

        #endregion

        #region [ 탭 하나(BOM) ]

        private void trvBom_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // m_bRefreshSheetYn gates the sheet refresh. The wait cursor is shown while
            // RefreshSheet runs on the BOM tree.
            if (!m_bRefreshSheetYn)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshSheet(this.trvBom);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void trvBom_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click edits the selected product. It does nothing when nothing is selected or
            // for the node with id 0, which serves as the top-level target elsewhere.
            BomListTreeObject Item = this.trvBom.SelectedItem as BomListTreeObject;

            if (Item == null)
                return;

            if (Item.id == 0)
                return;

            ProdUpdate(this.trvBom);
        }

        #region [ 드래그&드랍 ]

        private void trvBom_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            // When the drag source allows exactly Copy, the drop is accepted as a copy wherever
            // the pointer is.
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
                return;
            }

            // 마우스 이벤트 받아서 해석
            try
            {
                Point currentP = e.GetPosition(this.trvBom);

                // Otherwise the effect is decided only after the pointer has moved more than 10 px
                // on either axis from m_lastMouseDown. It becomes Move or None depending on
                // CheckDropTarget. Within that distance the effect is left unchanged.
                if ((Math.Abs(currentP.X - m_lastMouseDown.X) > 10.0) || (Math.Abs(currentP.Y - m_lastMouseDown.Y) > 10.0))
                {
                    var destination = GetNearestContainer(e.OriginalSource as UIElement);
                    if (CheckDropTarget(m_sourceItem, destination))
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
            catch (System.Exception ex)
            {
            }
        }

        private void trvBom_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Both branches find the BomListTreeObject nearest the drop point and record it in
            // m_targetItem. They report Copy or Move to match the allowed effects. With no
            // container or no m_sourceItem, the effect stays None.
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject firstParent = GetNearestContainer(e.OriginalSource as UIElement);
                    if (firstParent == null || this.m_sourceItem == null)
                        return;

                    m_targetItem = firstParent;

                    e.Effects = DragDropEffects.Copy;
                }
                catch (System.Exception ex)
                {
                }
            }
            else
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    BomListTreeObject firstParent = GetNearestContainer(e.OriginalSource as UIElement);
                    if (firstParent == null || this.m_sourceItem == null)
                        return;

                    m_targetItem = firstParent;

                    e.Effects = DragDropEffects.Move;
                }
                catch(System.Exception ex)
                {                
                }
            }
        }

        private void trvBom_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void trvBom_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the right button is handled: it focuses and selects the tree item under the
            // pointer and records the position for DragOver's distance check.
            if (e.ChangedButton == MouseButton.Right)
            {
                TreeViewItem item = FindAncestor<TreeViewItem>((DependencyObject)e.OriginalSource);
                if (item != null)
                {
                    item.Focus();
                    item.IsSelected = true;
                }

                m_lastMouseDown = e.GetPosition(this.trvBom);
            }
        }

        /// <summary>
        /// Walks up the visual tree, starting with the element itself, and returns the first
        /// element of type T, or null once the root is passed.
        /// </summary>
        T FindAncestor<T>(DependencyObject current)
        where T : DependencyObject
        {
            do
            {
                T ancestor = current as T;
                if (ancestor != null)
                {
                    return ancestor;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        #endregion

        #endregion

        #region [ 탭 둘(SET) ]

        private void trvSet_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Mirrors the BOM handler for the SET tree: gated by m_bRefreshSheetYn, with a wait
            // cursor while RefreshSheet runs.
            if (!m_bRefreshSheetYn)
                return;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            RefreshSheet(this.trvSet);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void trvSet_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Same rule as the BOM tree: nothing selected, or the id 0 node, means no edit.
            BomListTreeObject Item = this.trvSet.SelectedItem as BomListTreeObject;

            if (Item == null)
                return;

            if (Item.id == 0)
                return;

            ProdUpdate(this.trvSet);
        }

        #endregion

        #endregion
    }
}
