using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace J3Main
{
    public partial class BomListManageUC : MdiChildCommon
    {
        // seq:pcode keys of the products on the current recursion path of TreeDataTableSet_Only.
        private readonly HashSet<string> m_hsBomPath = new HashSet<string>();

        #region BomLink 처리
        // BomList 연결 설정
        void SetBomLink(string _sSeq, string _sPcode)
        {
            // Loads the link row for one product and sequence, then shows its customer and process
            // type in the two find boxes. Only the first returned row is read.
            m_BomLink = null;
            string QSQL = string.Empty;

            // 20210215 SELECT 문 변경 ( 변수명 및 쿼리 변경 및 병합 )
            QSQL = @"SELECT";
            QSQL += " a.bomtype, a.pcode, a.seq,";
            QSQL += " a.ord_ccode,";
            QSQL += " IFNULL(c.comp_name, '') AS comp_name,";
            QSQL += " a.mft_code,";
            QSQL += " IFNULL(m.name, '') AS mft_name,";
            QSQL += " a.data_creator, a.data_updater, a.data_created, a.data_updated";

            // m_BomMode picks the link table: JEONG reads bomlist_link and every other mode reads
            // bomlist_yeo_link.
            if (m_BomMode == BomMode.JEONG)
                QSQL += " FROM bomlist_link AS a";
            else
                QSQL += " FROM bomlist_yeo_link AS a";

            QSQL += " LEFT JOIN customers AS c ON c.code = a.ord_ccode";
            QSQL += " LEFT JOIN mft_process_m AS m ON m.code = a.mft_code";
            QSQL += " WHERE";
            QSQL += " a.bomtype = " + (int)m_BomType;
            QSQL += " AND a.pcode = " + _sPcode;
            QSQL += " AND a.seq = " + _sSeq;

            // A null result returns before the find boxes are enabled, so their state and contents
            // stay as they were.
            m_BomLink = GVar.Db.GetDataTable(QSQL, true, false);
            if (m_BomLink == null)
                return;

            // The boxes are enabled even when no link row exists. In that case their previous text
            // is left in place, because only the Rows.Count > 0 branch sets them.
            fbCustomer.IsEnabled = true;
            fbMftType.IsEnabled = true;
            if (m_BomLink.Rows.Count > 0)
            {
                // 거래처 설정
                fbCustomer.SetTextCode(m_BomLink.Rows[0]["ord_ccode"].ToString(),
                    m_BomLink.Rows[0]["comp_name"].ToString());

                // An empty mft_code falls back to process code "1" with a fixed label, so the
                // process box never shows a blank code for an existing link.
                if (m_BomLink.Rows[0]["mft_code"].ToString() == "")
                {
                    // 공정형태 설정
                    fbMftType.SetTextCode("1", "조립공정");
                }
                else
                {
                    // 공정형태 설정
                    fbMftType.SetTextCode(m_BomLink.Rows[0]["mft_code"].ToString(),
                        m_BomLink.Rows[0]["mft_name"].ToString());
                }
            }
        }
        #endregion

        #region 트리 정보 새로고침 기능 
        // ListView Refresh 
        private void RefreshTree_Only(System.Windows.Controls.TreeView _Trv, bool _bListItemClick = false)
        {
            // m_dtTable is cleared first, so a refresh that stops early, or that finds no
            // products, leaves it null. The check below then skips the sheet step.
            m_dtTable = null;
            // When m_bRefreshSheetYn is false, the tree and its collections stay exactly as they
            // were.
            if (m_bRefreshSheetYn == false)
                return;

            // The root must be rebuilt before CreateAndAddNode_Only runs, because
            // TreeSpreadSheet_Only needs the fresh _dataList_* with the root at index 0.
            // ItemsSource is bound to the holder's Children, so nodes added later appear in the
            // view through the ObservableCollection.
            switch (m_BomType)
            {
                case BomType.BOM: SetRootList_Bom(); _Trv.ItemsSource = _dataRoot_Bom.Children; break;
                case BomType.SET: SetRootList_Set(); _Trv.ItemsSource = _dataRoot_Set.Children; break;
                case BomType.BOX: SetRootList_Box(); _Trv.ItemsSource = _dataRoot_Box.Children; break;
            }

            // This fills m_dtTable with one row per tree node, or leaves it null when the query
            // returns nothing.
            CreateAndAddNode_Only(_bListItemClick);
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                TreeSpreadSheet_Only();
            }
            // Node 목록 열기
            this.Cursor = Cursors.Wait;
            // m_iPiVotNum counts the containers visited during expansion. It must start at zero so
            // the chkPlus limit in ExpandSubContainers_Refresh applies to the first node of this
            // refresh.
            m_iPiVotNum = 0;
            ExpandSubContainers_Refresh(_Trv);
            this.Cursor = Cursors.Arrow;
        }
        #endregion

        #region 루트 생성
        // root 노드 생성 
        private void SetRootList_Bom()
        {
            // _dataRoot_Bom is never shown itself; its Children collection is the TreeView's
            // ItemsSource. The separate _rootObject is the visible root. Level -1 marks it as the
            // root, and btnLink_Click and GetParentIndex rely on that value.
            _dataRoot_Bom = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataList_Bom = new ObservableCollection<BomListTreeObject>();
            // The visible root is also put at index 0 of the flat _dataList_Bom. GetParentIndex
            // falls back to index 0, and LinkAddFinBomBtn adds new nodes under _dataList_Bom[0].
            BomListTreeObject _rootObject = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataRoot_Bom.Children.Add(_rootObject);
            _dataList_Bom.Add(_rootObject);
        }

        /// <summary>
        /// Same structure as SetRootList_Bom for SET trees: an invisible holder plus a visible
        /// level -1 root at index 0 of _dataList_Set.
        /// </summary>
        private void SetRootList_Set()
        {
            _dataRoot_Set = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataList_Set = new ObservableCollection<BomListTreeObject>();
            BomListTreeObject _rootObject = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataRoot_Set.Children.Add(_rootObject);
            _dataList_Set.Add(_rootObject);
        }

        /// <summary>
        /// Same structure as SetRootList_Bom for BOX trees, filling _dataRoot_Box and
        /// _dataList_Box.
        /// </summary>
        private void SetRootList_Box()
        {
            _dataRoot_Box = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataList_Box = new ObservableCollection<BomListTreeObject>();
            BomListTreeObject _rootObject = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0, "", "", "", "/Images/취소_32.png");
            _dataRoot_Box.Children.Add(_rootObject);
            _dataList_Box.Add(_rootObject);
        }
        #endregion

        #region 초기 노드 데이터 세팅 

        // 초기 목록 노드 데이터 세팅 
        private void CreateAndAddNode_Only(bool _bListItemClick = false)
        {
            // Selects the top-level products of the current BomType that pass the screen filters,
            // then expands each one into m_dtTable through TreeDataTableSet_Only. A progress
            // dialog counts the products.
            string QSQL = string.Empty;
            DataTable dt = null;

            QSQL = @"SELECT";
            QSQL += " a.code, bom.seq,";
            // Sequence 0 rows leave out the storehouse suffix in the label. Every other sequence
            // appends the storehouse name.
            QSQL += " CASE WHEN bom.seq = 0 THEN";
            QSQL += " CONCAT('[', bom.seqname, '] ', a.code1,' ', a.name, ' ', a.norm, ' [x1 ',a.unit,']')";
            QSQL += " ELSE ";
            QSQL += " CONCAT('[', bom.seqname, '] ', a.code1,' ', a.name, ' ', a.norm, ' [x1 ',a.unit,']', ' [창고:', bom.sname, ']')";
            QSQL += " END AS NAME,";
            // Product types with an empty image path fall back to the default product icon.
            QSQL += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            QSQL += ", pt.name AS prod_type, a.code1 as code1_real, a.name as pname_real ";        // 파생된 상품 
            QSQL += " FROM product_m AS a";
            QSQL += " INNER JOIN product_category AS pc ON pc.code = a.prod_cate_code";
            QSQL += " INNER JOIN ";

            // 20170516 수정 원부자재가 완제품으로 등록되기 때문에 필요
            QSQL += " (";
            // The derived table groups link rows by pcode, seq and scode. A product used in one
            // sequence from two storehouses therefore yields two top-level rows, and a repeated
            // row within one storehouse yields one.
            QSQL += " SELECT bl.pcode, bl.seq, bseq.name AS seqname";
            QSQL += " , bl.scode, s.name AS sname";
            QSQL += " FROM " + m_sMainTable + " AS bl";
            // The join matches on either pcode or pscode. The hidden filter below is then applied
            // to whichever product matched.
            QSQL += " INNER JOIN product_m AS pm ON (bl.pcode=pm.code OR bl.pscode=pm.code)";
            QSQL += " INNER JOIN bomlist_seq AS bseq ON bl.seq = bseq.code";
            QSQL += " INNER JOIN storehouses as s ON bl.scode=s.code";
            QSQL += " WHERE";
            QSQL += " bl.bomtype = " + (int)m_BomType;
            if (cmbHideData.SelectedIndex > 0)
            {
                // cmbHideData index 0 means no filter. Index 1 gives "hidden = 0" and index 2
                // gives "hidden = 1", because one is subtracted from the index.
                QSQL += string.Format(" AND pm.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }
            QSQL += " GROUP BY bl.pcode, bl.seq, bl.scode) AS bom ON a.code = bom.pcode";


            QSQL += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            QSQL += " WHERE 1 = 1";

            if (txtNameSearch.Text != string.Empty)
                QSQL += " AND a.name LIKE '%" + txtNameSearch.Text.Replace("\\", "\\\\").Replace("'", "''") + "%'";
            if (cmbProductCategory.SelectedIndex > 0)
                QSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            if (cmbProdCateGroup1.SelectedIndex > 0)
                QSQL += string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCateGroup1.SelectedValue);
            if (cmbProdCateGroup2.SelectedIndex > 0)
                QSQL += string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCateGroup2.SelectedValue);
            if (cmbHideData.SelectedIndex > 0)
                QSQL += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);

            #region Item를 클릭하였을 경우
            if (_bListItemClick)
            {
                string sC1 = (dataGrid_Prod_Left.GetRow(dataGrid_Prod_Left.View.FocusedRowHandle) as DataRowView)["code"].ToString();
                // After a click in the left product grid, the query is narrowed to the focused
                // row's product code, so only that product's tree is rebuilt.
                QSQL += string.Format(" AND a.code = '{0}'", sC1);
            }
            #endregion

            // Ordering by product code fixes the order of the top-level nodes. MakeSqlLimit is
            // applied to the finished statement, so the limit counts top-level products, not tree
            // nodes.
            QSQL += " ORDER BY a.code";

            // 검색 건수 제한 체크시 SQL문 변경
            if (searchLimitBox.IsChecked)
                QSQL = GVar.Db.MakeSqlLimit(QSQL, searchLimitBox.GetIntValue());

            dt = GVar.Db.GetDataTable(QSQL, true, false);
            // Both early returns happen before SetEmptyTreeTable. m_dtTable stays null, and
            // RefreshTree_Only skips TreeSpreadSheet_Only.
            if (dt == null)
                return;
            if (dt.Rows.Count == 0)
                return;

            // A new empty table is created for every refresh with results, so rows from an earlier
            // refresh are never carried over.
            m_dtTable = null;

            // Sheet 생성 
            SetEmptyTreeTable();

            // Progress 시작 
            MjWpfForms.ProgressDialog frmProg = new MjWpfForms.ProgressDialog();
            frmProg.Show(Owner, "LIST 갱신중..", dt.Rows.Count);

            // GetTreeItemSQL_ALL replaces this empty table with the query result. The material
            // rows must be loaded before the recursive walk below, which only reads this in-memory
            // table.
            m_AllBomMat = new DataTable();
            GetTreeItemSQL_ALL();
            // The path set must start empty so an aborted earlier walk cannot block products from
            // being expanded.
            m_hsBomPath.Clear();

            // 20180824
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 원부재료 유무 체크
                DataRow dr = dt.Rows[i];
                // Each top-level product starts at parent 0, quantity 0 and level 0. Its children
                // get the product's code as parent and level 1.
                TreeDataTableSet_Only(int.Parse(dr["seq"].ToString()), int.Parse(dr["code"].ToString()), dr["name"].ToString(), 0, 0, 0, 0
                    , dr["imgurl"].ToString(), dr["prod_type"].ToString(), dr["code1_real"].ToString(), dr["pname_real"].ToString());
                frmProg.Increase();
            }

            // The bulk material table is needed only during the walk, so it is disposed once every
            // top-level product has been flattened.
            m_AllBomMat.Dispose();
            frmProg.Close();
        }
        // 20180824 Tree DataTable 세팅 - BOM ROOT ONLY 원자재가 있는 요소는 보여준다.
        private void TreeDataTableSet_Only(int _iSeq, int _iPcode, string _sPname, int _iParent, double _iQty,
            int _iLv, int _iBType, string _sImgUrl, string _sProdType, string _sCode1_Real, string _sPname_Real)
        {
            // Adds one m_dtTable row for the given product, then recurses into each of its
            // materials under the same sequence. Rows come out in pre-order, so every parent row
            // comes before its children. For example, product 100 with materials 200 and 300,
            // where 200 has material 400, yields 100 (lv 0), 200 (lv 1, parent 100), 400 (lv 2,
            // parent 200) and 300 (lv 1, parent 100).
            string _sWhere = string.Empty;
            _sWhere = "pcode =" + _iPcode;
            _sWhere += " and bomtype =" + (int)m_BomType;
            _sWhere += " and seq=" + _iSeq;

            // The filter runs on the preloaded m_AllBomMat instead of the database. Every matching
            // row shares the same pcode and seq, so each child carries its parent's sequence down
            // the tree.
            DataRow[] drlv3 = m_AllBomMat.Select(_sWhere, "pcode");

            // HashSet.Add returns false when the seq:pcode key is already on the current path.
            // Such a product, or one with no materials, goes to the else branch. There it is still
            // added as a row, but without children.
            if (drlv3.Length != 0 && m_hsBomPath.Add(_iSeq + ":" + _iPcode))
            {
                // 원자재가 있는 것만 등록 
                AddTreeRow(_iPcode, _iSeq, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl, _sProdType, _sCode1_Real, _sPname_Real);

                // The level is raised once here, before the loop, so every material of this
                // product gets the same level, one below its parent.
                _iLv++;
                for (int z = 0; z < drlv3.Length; z++)
                {
                    DataRow drNext = drlv3[z];
                    // Recurses with the material code (pscode) as the next pcode and the
                    // material's own seq. Rows whose pcode equals pscode are excluded when
                    // m_AllBomMat is loaded, so a direct self-link cannot recurse. A longer cycle
                    // between products stops where a product already on the current path recurs.
                    TreeDataTableSet_Only(int.Parse(drNext["seq"].ToString()), int.Parse(drNext["pscode"].ToString()), drNext["name"].ToString(), _iPcode, double.Parse(drNext["qty"].ToString()), _iLv, _iBType, drNext["imgurl"].ToString()
                        , drNext["prod_type"].ToString(), drNext["code1_real"].ToString(), drNext["pname_real"].ToString());
                }
                // The key is removed after the children are processed, so the same product can
                // still be expanded again in another branch. Only a repeat on the same path is
                // stopped.
                m_hsBomPath.Remove(_iSeq + ":" + _iPcode);
            }
            else
            {
                // Leaf products and repeated path products get a row with the same fields as an
                // expanded product, so they appear in the tree as plain nodes.
                AddTreeRow(_iPcode, _iSeq, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl, _sProdType, _sCode1_Real, _sPname_Real);
            }
        }
        private string GetTreeItemSQL(int _iSeq, int _iPcode)
        {
            // Builds the material query for a single parent product and sequence, with the same
            // hidden filter as the bulk query. It only returns the SQL text and does not run it.
            string QSQL = string.Empty;

            QSQL = @"SELECT a.pscode, a.seq,";
            QSQL += " CONCAT(b.code1,' ', b.name, ' [x', a.qty,' ', b.unit ,']') AS name, ";
            QSQL += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl,";
            QSQL += " a.qty";
            QSQL += " FROM " + m_sMainTable + " AS a";
            QSQL += " INNER JOIN product_m as b on a.pscode = b.code";
            QSQL += " INNER JOIN product_type AS pt ON b.prod_type = pt.code";
            QSQL += " INNER JOIN bomlist_seq AS bseq ON a.seq=bseq.code ";
            QSQL += " WHERE";
            QSQL += " a.pcode = " + _iPcode;
            QSQL += " AND a.bomtype = " + (int)m_BomType;
            QSQL += " AND a.seq = " + _iSeq;

            if (cmbHideData.SelectedIndex > 0)
            {
                QSQL = QSQL + @" AND b.hidden = " + (cmbHideData.SelectedIndex - 1);
            }


            return QSQL;
        }

        // 트리 All 
        private void GetTreeItemSQL_ALL()
        {
            // 20240320 색상 + 사이즈로 강화도 같이 할 수 있기 때문에 Bomlist_link 에 오염 데이터가 들어가있음 이거라도 막아 버려야함.
            string QSQL = string.Empty;

            // Loads every material row of the current BomType in one query. TreeDataTableSet_Only
            // can then filter in memory with DataTable.Select instead of querying once per node.
            QSQL = @"SELECT a.pcode, a.pscode, a.seq,";
            QSQL += " a.bomtype, ";
            // The label joins the material's code, name, spec, quantity, unit and storehouse. This
            // string becomes the node text of every non-top-level node.
            QSQL += " CONCAT(b.code1,' ', b.name, ' ', b.norm, ' [x', a.qty,' ', b.unit ,']', ' [창고:', s.name, ']') AS name, ";
            QSQL += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl,";
            QSQL += " a.qty";
            QSQL += " , b.code1 AS code1_real";
            QSQL += " , b.name AS pname_real";
            QSQL += " , pt.name AS prod_type";
            QSQL += " , a.scode, s.name AS sname";
            QSQL += " FROM " + m_sMainTable + " AS a";
            QSQL += " INNER JOIN product_m as b on a.pscode = b.code";
            QSQL += " INNER JOIN product_type AS pt ON b.prod_type = pt.code";
            QSQL += " INNER JOIN bomlist_seq AS bseq ON a.seq=bseq.code ";

            // 2020.06.09 추가 및 수정, table이 차이가 나서 오류가 발생하던 것을 수정.
            QSQL += " INNER JOIN storehouses AS s ON a.scode=s.code ";

            QSQL += " WHERE a.bomtype = " + (int)m_BomType;
            // The hidden filter uses the same index-minus-one mapping as the top-level query, here
            // applied to the material product b.
            if (cmbHideData.SelectedIndex > 0)
            {
                QSQL = QSQL + @" AND b.hidden = " + (cmbHideData.SelectedIndex - 1);
            }
            // Rows that list a product as its own material are dropped here, so a direct self-link
            // can never recurse.
            QSQL += " AND a.pcode <> a.pscode";
            // This ordering decides the order of the loaded rows, which becomes the order in which
            // a product's materials are visited.
            QSQL += " ORDER BY pt.sort DESC, pt.code, b.prod_type, b.name, b.norm";

            m_AllBomMat = GVar.Db.GetDataTable(QSQL, true, false);
        }

        // 트리목록에 데이터를 표시 한정된 컬럼의 칼럼만 표시 
        private void TreeSpreadSheet_Only()
        {
            // Turns each m_dtTable row into a BomListTreeObject. The row is attached to a parent
            // node and also appended to the flat list. This relies on the pre-order rows: a
            // child's parent node already exists in the flat list when the child is processed.
            DataRow nRow;

            // Progress 시작  
            MjWpfForms.ProgressDialog frmProg = new MjWpfForms.ProgressDialog();
            frmProg.Show(Owner, "LIST 출력중..", m_dtTable.Rows.Count);

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                nRow = m_dtTable.Rows[i];

                // The child constructor takes seq, code, name, level, parent code and quantity,
                // followed by prod_type, code1_real, pname_real and the image path.
                BomListTreeObject _childObject = new BomListTreeObject(int.Parse(nRow["seq"].ToString()), int.Parse(nRow["code"].ToString())
                    , nRow["name"].ToString(), int.Parse(nRow["lv"].ToString()), int.Parse(nRow["parent_code"].ToString())
                    , double.Parse(nRow["qty"].ToString()), nRow["prod_type"].ToString(), nRow["code1_real"].ToString(), nRow["pname_real"].ToString(), nRow["imgurl"].ToString());

                switch (m_BomType)
                {
                    case BomType.BOM:
                        // The parent index must be looked up before the new node is appended to
                        // the flat list, so the node cannot match itself.
                        _dataList_Bom[GetParentIndex(nRow, _dataList_Bom)].Children.Add(_childObject);
                        _dataList_Bom.Add(_childObject);
                        break;
                    case BomType.SET:
                        _dataList_Set[GetParentIndex(nRow, _dataList_Set)].Children.Add(_childObject);
                        _dataList_Set.Add(_childObject);
                        break;
                    case BomType.BOX:
                        _dataList_Box[GetParentIndex(nRow, _dataList_Box)].Children.Add(_childObject);
                        _dataList_Box.Add(_childObject);
                        break;
                }

                frmProg.Increase();
            }
            frmProg.Close();
        }

        int GetParentIndex(DataRow _nRow, ObservableCollection<BomListTreeObject> _dataList)
        {
            // Returns the index in _dataList of the node the row should hang under. That node has
            // the same seq, an id equal to the row's parent_code, a level one less than the row,
            // and no child with the row's code yet. If no node qualifies, 0 is returned, which is
            // the visible root. Top-level rows with parent 0 and level 0 therefore land under the
            // root.
            int iRow = 0;
            int i = 0;
            int j = 0;
            bool bExist = false;

            // The scan goes front to back and stops at the first qualifying node. Earlier copies
            // of a parent product are filled before later copies.
            for (i = 0; i < _dataList.Count; i++)
            {
                // seq 조회
                if (_dataList[i].seq.ToString() == _nRow["seq"].ToString())
                {
                    // 상품분류코드 조회
                    if (_dataList[i].id.ToString() == _nRow["parent_code"].ToString() && _dataList[i].lv == int.Parse(_nRow["lv"].ToString()) - 1)
                    {
                        // Skipping parents that already hold this code spreads repeated subtrees.
                        // For example, if product 200 appears twice as a node and material 400 has
                        // two rows, the first 400 goes under the first 200 node and the second
                        // goes under the second 200 node.
                        bExist = false;

                        for (j = 0; j < _dataList[i].Children.Count; j++)
                        {
                            if (_dataList[i].Children[j].id.ToString() == _nRow["code"].ToString())
                            {
                                bExist = true;
                                break;
                            }
                        }
                        // If every matching parent already has this child, the loop moves on and
                        // the result can fall back to 0, the root.
                        if (bExist == false)
                        {
                            iRow = i;
                            break;
                        }
                    }
                }
            }
            // 0 means either the root matched or nothing matched. Callers cannot tell these cases
            // apart.
            return iRow;
        }

        #endregion
        #region 트리의 구조 관리
        // DataTable Create Set 
        private void SetEmptyTreeTable()
        {
            // The flat tree table is filled by AddTreeRow and read by TreeSpreadSheet_Only and
            // GetParentIndex. Its column names must match the names those methods use.
            m_dtTable = new System.Data.DataTable();
            m_dtTable.Columns.Add(new DataColumn("seq", typeof(int)));
            m_dtTable.Columns.Add(new DataColumn("code", typeof(int)));
            m_dtTable.Columns.Add(new DataColumn("parent_code", typeof(int)));
            m_dtTable.Columns.Add(new DataColumn("code2", typeof(string)));
            m_dtTable.Columns.Add(new DataColumn("name", typeof(string)));
            m_dtTable.Columns.Add(new DataColumn("lv", typeof(int)));
            m_dtTable.Columns.Add(new DataColumn("qty", typeof(double)));
            m_dtTable.Columns.Add(new DataColumn("imgurl", typeof(string)));
            m_dtTable.Columns.Add(new DataColumn("pname_real", typeof(string)));
            m_dtTable.Columns.Add(new DataColumn("code1_real", typeof(string)));
            m_dtTable.Columns.Add(new DataColumn("prod_type", typeof(string)));
        }

        // 트리의 Row 추가 
        private void AddTreeRow(int _iRowNum, int _iSeq, int _iPcode, string _sPname, int _iParent, double _dQty, int _iLv, string _sImgUrl
            , string _sProdType, string _sCode1_Real, string _sPname_Real)
        {
            // Appends one node row to m_dtTable, which must already exist from SetEmptyTreeTable.
            string _sPname2 = _sPname;
            DataRow newRow = m_dtTable.NewRow();
            newRow["seq"] = _iSeq;
            // The callers pass the product code as both _iRowNum and _iPcode, so "code" and
            // "code2" hold the same value, as an int and as a string.
            newRow["code"] = _iRowNum;
            newRow["parent_code"] = _iParent;
            newRow["code2"] = _iPcode.ToString();
            newRow["name"] = _sPname2;
            newRow["lv"] = _iLv;
            newRow["qty"] = _dQty;
            newRow["imgurl"] = _sImgUrl;
            newRow["code1_real"] = _sCode1_Real;
            newRow["pname_real"] = _sPname_Real;
            newRow["prod_type"] = _sProdType;

            m_dtTable.Rows.Add(newRow);
        }

        #endregion
        #region 펼침 상태에 관한 관리 

        // 트리 펼치기 상태 유지
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            // Expands every node that has children, all the way down. ContainerFromItem returns
            // null for items whose containers are not generated yet, and those items are skipped.
            foreach (var vnode in parentContainer.Items)
            {
                #region 프로그램적으로 아이템에 대한 확장 설정 
                // 프로그램적으로 아이템에 대해 확장 설정
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(vnode) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    // When a node's child containers are not generated yet, the recursion is
                    // postponed to the generator's StatusChanged event instead of walking an empty
                    // level.
                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        // The handler removes itself once generation is complete, so each
                        // container triggers the deferred expansion only once.
                        eh = (a, b) =>
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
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
                #endregion
            }
        }

        // 트리 펼치기 상태 유지 (새로고침용)
        private void ExpandSubContainers_Refresh(ItemsControl parentContainer)
        {
            // Works like ExpandSubContainers, but counts every visited item in m_iPiVotNum. When
            // chkPlus is unchecked, it stops as soon as the count passes 1.
            foreach (var vnode in parentContainer.Items)
            {
                #region 프로그램적으로 아이템에 대한 확장 설정 
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(vnode) as TreeViewItem;
                // The counter is shared across all levels and deferred callbacks, because it lives
                // on the control rather than in a local variable.
                m_iPiVotNum++;
                // With chkPlus unchecked, the first item (the root) counts as 1 and is expanded.
                // Its first child counts as 2 and ends that loop, so only level 0 becomes visible.
                // The return leaves only the current level.
                if (chkPlus.IsChecked == false && m_iPiVotNum > 1)
                    return;

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = (a, b) =>
                        {
                            if (currentContainer.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ExpandSubContainers_Refresh(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        ExpandSubContainers_Refresh(currentContainer);
                    }
                }
                #endregion
            }
        }
        // 트리에서 코드값에 따른 포커싱 처리 
        private void FindFocus_M(int CodeToFind, TreeView _Trv)
        {
            // Starts the depth-first search from each top-level container that has been generated.
            // Nodes inside collapsed or ungenerated branches are not found.
            foreach (var vnode in _Trv.Items)
            {
                TreeViewItem current = _Trv.ItemContainerGenerator.ContainerFromItem(vnode) as TreeViewItem;
                if (current != null)
                {
                    FindFocus_D(current, CodeToFind);
                }
            }
        }
        // 하위 구조에서 찾기 
        private void FindFocus_D(ItemsControl items, int CodeToFind)
        {
            // Each child is searched before the child itself is checked, so matches are processed
            // from the deepest level up. Each match is expanded, selected and focused in turn.
            foreach (var vnode in items.Items)
            {
                // 하위 폴더가 있는지 체크
                var subfolder = items.ItemContainerGenerator.ContainerFromItem(vnode) as ItemsControl;
                if (subfolder != null)
                {
                    FindFocus_D(subfolder, CodeToFind);
                }
                TreeViewItem current = subfolder as TreeViewItem;
                if (current != null)
                {
                    // The cast assumes every TreeViewItem header is a BomListTreeObject, which
                    // holds while the tree is bound to the _dataRoot_* collections.
                    if (((BomListTreeObject)(current.Header)).id == (CodeToFind))
                    {
                        current.IsExpanded = true;
                        current.IsSelected = true;
                        current.Focus();
                    }
                }
            }
        }
        #endregion

        #region 완제품 추가 버튼 이벤트
        private void btnLink_Click(object sender, RoutedEventArgs e)
        {

            #region 원자재를 완재품으로 등록시 경고메시지 
            // Only for the "mj" database user, the selected non-root node is checked before
            // linking. A standalone six-digit number is taken from its label and looked up as
            // product_m.code1.
            if (GVar.Db.DbUser == "mj")
            {
                string sSQL = string.Empty;
                string sCode = string.Empty;

                // 트리의 트리뷰 노드 중 선택되어있는 값
                if (trvBom.SelectedItem is BomListTreeObject &&
                    ((BomListTreeObject)trvBom.SelectedItem).lv != -1)
                {
                    // 선택된 클래스의 코드값만 추출해서 비교 
                    BomListTreeObject _selTreeObject = (BomListTreeObject)trvBom.SelectedItem;

                    // 코드값만 추출하기 
                    sCode = System.Text.RegularExpressions.Regex.Match(_selTreeObject.name, @"\b\d{6}\b").ToString();
                    sSQL = " SELECT * ";
                    sSQL += " FROM product_m as a ";
                    sSQL += " WHERE a.code1='" + sCode + "'";

                    // ROW 체크
                    DataRow rowSel = GVar.Db.GetDataRow(sSQL);

                    // 원자재 일 때 
                    if ((rowSel != null) && GMod.ConvertToInt(rowSel["ptype"].ToString()) == 1)
                    {
                        // When the matched product has ptype 1, a message is shown and no link
                        // window is opened.
                        MjLib.MsgBox.ShowInformation(Properties.Resources.Str05102, GMod.GetApplicationProductName());
                        this.Cursor = Cursors.Arrow;
                        return;
                    }
                }
            }
            #endregion 원자재를 완제품으로 등록시 경고메시지


            // For all other users, and for products that pass the check, linking goes to the
            // handler for the current BomType.
            switch (m_BomType)
            {
                case BomType.BOM: LinkAddBomBtn(); break;
                case BomType.SET: LinkAddSetBtn(); break;
                case BomType.BOX: LinkAddBoxBtn(); break;
            }
        }
        #endregion

        #region  Link 완제품 추가
        private void LinkAddFinBomBtn(BomListTreeObject _SelectItem = null)
        {
            // Returns silently unless the user has input authority for this screen.
            if (!(GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true)))
                return;

            string QSQL = string.Empty;
            DataTable dt = null;
            // The first of the two PC settings that is true picks the search window, and the plain
            // product finder is the default. bool.Parse accepts only true or false,
            // case-insensitively.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params prodParam = new ProductDalvazoFindWindow.Params(string.Empty);
                prodParam.Ocode = GVar.LoginUser.OfficeCode;
                prodParam.IsAllowMultiSelect = true;
                dt = J3Main.DbObject.TableBase.ShowMuitiFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prodParam, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                ProductInformalFindWindow.Params prodParam = new ProductInformalFindWindow.Params(string.Empty);
                prodParam.Ocode = GVar.LoginUser.OfficeCode;
                prodParam.IsAllowMultiSelect = true;
                dt = J3Main.DbObject.TableBase.ShowMuitiFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prodParam, Window.GetWindow(this));
            }
            else
            {
                ProductFindWindow.Params prodParam = new ProductFindWindow.Params(string.Empty);
                prodParam.Ocode = GVar.LoginUser.OfficeCode;
                prodParam.IsAllowMultiSelect = true;
                dt = J3Main.DbObject.TableBase.ShowMuitiFindWindow(new J3Main.DbObject.ProductTable.DataFind(), prodParam, Window.GetWindow(this));
            }
            if (dt == null)
                return;

            #region BOM 만든 완제품인지 확인
            // Each selected product is handled on its own with the sequence chosen in
            // cmbBomListSeq. Some products can be added while others only raise the duplicate
            // message.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int iSeq = GMod.ConvertToInt(cmbBomListSeq.SelectedValue);
                int iPcode = GMod.ConvertToInt(dt.Rows[i]["code"].ToString());
                bool bMatch = false;

                // 등록된 완제품인지 체크
                for (int j = 0; j < _dataList_Bom.Count; j++)
                {
                    // A product counts as already registered only when a level-0 node has the same
                    // sequence and code. The same product deeper in the tree does not block it.
                    if (_dataList_Bom[j].seq.ToString() == iSeq.ToString())
                    {
                        if (_dataList_Bom[j].id.ToString() == iPcode.ToString())
                        {
                            if (_dataList_Bom[j].lv == 0)
                            {
                                bMatch = true;
                                break;
                            }
                        }
                    }
                }

                // A product not yet in the tree becomes a root node built from its stored BOM rows
                // when any rows exist. Otherwise a bare node is added under the visible root at
                // _dataList_Bom[0].
                if (bMatch == false)
                {
                    // BOM을 만든 완제품인지 확인하기
                    QSQL = @"SELECT COUNT(*) AS cnt";
                    QSQL += " FROM " + m_sMainTable + " AS a";
                    QSQL += " WHERE";
                    QSQL += " a.bomtype = " + (int)m_BomType;
                    QSQL += " AND a.pcode = " + iPcode;
                    QSQL += " AND a.seq = " + iSeq;
                    // ExecuteScalar returns a single count, which ConvertToInt turns into an int
                    // for the comparison.
                    if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(QSQL, false)) > 0)
                        CreateRootNode(iPcode);
                    else
                    {
                        // Products without BOM rows get only a tree node here. No BOM rows are
                        // written at this point.
                        BomListTreeObject _SelectItemTreeObject = GetBomListTreeObject(iPcode);
                        AddNode(_SelectItemTreeObject, _dataList_Bom[0], _dataList_Bom);
                    }
                }
                else
                {
                    // BOM/SET/BOX를 이미 등록한 상품인 경우, 경고 메시지 표시
                    MessageBox.Show("이미 등록된 완제품입니다.", "확인");
                }
            }
            #endregion

            // 생성된 Node 확장여부 확인
            TreeViewItem _itemContainer = (trvBom.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem);
            // The container at index 0 holds the visible root, and it is expanded so newly added
            // products show up.
            if (_itemContainer.IsExpanded == false)
                _itemContainer.IsExpanded = true;
        }
        #endregion

        #region Link 완제품 추가
        private void btnFinLink_Click(object sender, RoutedEventArgs e)
        {
            // Sends the finished-product button to the BOM, SET or BOX handler that matches
            // m_BomType.
            switch (m_BomType)
            {
                case BomType.BOM: LinkAddFinBomBtn(); break;
                case BomType.SET: LinkAddFinSetBtn(); break;
                case BomType.BOX: LinkAddFinBoxBtn(); break;
            }
        }
        #endregion
        #region Link 추가
        private void LinkAddBomBtn(BomListTreeObject _SelectItem = null)
        {
            // Returns silently unless the user has input authority for this screen.
            if (!(GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true)))
                return;

            string _sParentCode = "0";
            string _sParentSeq = "0";
            BomListTreeObject _SelectItem1 = null;

            // The explicit argument takes priority, and the tree's current selection is used only
            // when no argument is given.
            if (_SelectItem == null)
                _SelectItem1 = trvBom.SelectedItem as BomListTreeObject;      // 선택된 것
            else
                _SelectItem1 = _SelectItem;                                 // 초기 root 노드

            if (_SelectItem1 != null)
            {
                _sParentSeq = _SelectItem1.seq.ToString();
                _sParentCode = _SelectItem1.id.ToString();
                if (_sParentSeq == String.Empty) _sParentSeq = "0";
                if (_sParentCode == String.Empty) _sParentCode = "0";
            }

            // The visible root has id 0, so selecting it works the same as selecting nothing.
            if (_sParentCode != "0")
            {
                // The save window gets the parent's product code, the current mode and type, and
                // the parent's sequence. m_bChangeYn starts false and is read back after the
                // dialog closes.
                BomListSaveWindow frmItem = new BomListSaveWindow(_sParentCode, m_BomMode, m_BomType, GMod.ConvertToInt(_sParentSeq))
                {
                    Owner = Owner,                  // 창의 소유자
                    m_bChangeYn = false
                };
                frmItem.ShowDialog();
                // The node is refreshed only when the dialog reports a change, so cancelling
                // leaves the tree untouched.
                if (frmItem.m_bChangeYn)            // PopUp창에서 무엇가 변경이 있는지 확인 여부 
                {
                    SelNodeChange(_SelectItem1, _dataList_Bom, false);
                }
            }
            else
            {
                // A flat list holding only the root means no finished product is registered yet.
                // That case gets its own prompt before the general "select a product" message.
                if (_dataList_Bom.Count <= 1)
                {
                    MessageBox.Show("화면 왼쪽상단의 [완제품 등록]을 눌러 완제품을 먼저 등록하시기 바랍니다.", "확인");
                    return;
                }
                MessageBox.Show("재료연결할 상품을 선택하세요.", "확인");
                return;
            }

            // 생성된 Node 확장여부 확인
            BomListTreeObject _treeObject = trvBom.SelectedItem as BomListTreeObject;
            // After a change, the selected item's container is looked up again and expanded so its
            // new materials are visible.
            if (_treeObject != null)
            {
                TreeViewItem _itemContainer = FindTreeViewItem(trvBom, _treeObject);
                if (_itemContainer != null)
                    _itemContainer.IsExpanded = true;
            }
        }
        #endregion
    }
}
