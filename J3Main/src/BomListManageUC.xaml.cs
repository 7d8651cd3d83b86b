/*
 * Runs a WPF MDI child window for keeping BOM lists in one of two modes (JEONG or YEO), showing
 * BOM, SET and BOX trees beside two product grids. The constructor picks the mode's config keys,
 * panel colours, title, authority job name and main table. Loading restores filter controls from
 * saved user settings and registers the find columns. The first render checks view authority,
 * fills both product grids with SQL built over product_m, and refreshes all three trees. Selecting
 * a tree node fills the detail panel and cost labels through RefreshSheet and Select_Base. Closing
 * saves grid layouts and column widths.
 */
namespace J3Main
{
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Docking.Base;

    using DbObject;
    using DevExpress.Xpf.Grid;
    using Modules;
    using UserControls;
    using System.Windows.Input;
    using J3Main.BaseClasses;

    /// <summary>
    /// BomListManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BomListManageUC : MdiChildCommon
    {
        /// <summary>
        /// Authority job name passed to the check in Window_ContentRendered; the constructor builds
        /// it from the class name plus "_JEONG" or "_YEO", and a mode not listed in its switch
        /// leaves it empty.
        /// </summary>
        private string m_Title_Name = string.Empty;
        private DataTable m_dtTable;                                     //!< 테이블
        private DataTable m_ProdTable_Left;                              //!< 상품 테이블-좌     
        private DataTable m_ProdTable_Right;                             //!< 상품 테이블-우

        DataTable m_BomLink;                                        //!< BOM 도면 리스트 
        DataTable m_AllBomMat;

        IConfigManager m_cfgForm;                                   //!< 설정(Form 부분)
        IConfigManager m_cfgGrid;                                   //!< 설정(Grid 부분)
        FindSetupWindow m_FindSetupWindow;                          //!< 찾기 셋업 창
        /// <summary>
        /// Set by the constructor to "bomlist" or "bomlist_yeo" depending on the mode; stays empty
        /// for a mode the switch does not list.
        /// </summary>
        string m_sMainTable = string.Empty;                         //!< 메인(Master) 테이블
        DataTable m_SaveTable = null;                               //!< 저장할 테이블
        /// <summary>
        /// Built in the constructor with the window's BomMode, so this object and m_dbLink work
        /// against the same mode.
        /// </summary>
        BomListTable m_dbObject;                                    //!< 데이터베이스 개체
        BomListLinkTable m_dbLink;

        private BomListTreeObject _dataRoot_Bom;

        /// <summary>
        /// BOM
        /// </summary>
        public BomListTreeObject DataRoot_Bom
        {
            // Plain backing-field accessor; the setter raises no property-change event, so
            // anything bound to it sees a new value only when it reads the property again.
            get
            {
                return _dataRoot_Bom;
            }
            set
            {
                _dataRoot_Bom = value;
            }
        }

        private ObservableCollection<BomListTreeObject> _dataList_Bom = null;

        /// <summary>
        /// BOM
        /// </summary>
        public ObservableCollection<BomListTreeObject> DataList_Bom
        {
            get
            {
                return _dataList_Bom;
            }
            set
            {
                _dataList_Bom = value;
            }
        }

        private BomListTreeObject _dataRoot_Set;

        /// <summary>
        /// SET
        /// </summary>
        public BomListTreeObject DataRoot_Set
        {
            get
            {
                return _dataRoot_Set;
            }
            set
            {
                _dataRoot_Set = value;
            }
        }

        private ObservableCollection<BomListTreeObject> _dataList_Set = null;

        /// <summary>
        /// SET
        /// </summary>
        public ObservableCollection<BomListTreeObject> DataList_Set
        {
            get
            {
                return _dataList_Set;
            }
            set
            {
                _dataList_Set = value;
            }
        }

        private BomListTreeObject _dataRoot_Box;

        /// <summary>
        /// 박스
        /// </summary>
        public BomListTreeObject DataRoot_Box
        {
            get
            {
                return _dataRoot_Box;
            }
            set
            {
                _dataRoot_Box = value;
            }
        }

        private ObservableCollection<BomListTreeObject> _dataList_Box = null;

        /// <summary>
        /// 박스
        /// </summary>
        public ObservableCollection<BomListTreeObject> DataList_Box
        {
            get
            {
                return _dataList_Box;
            }
            set
            {
                _dataList_Box = value;
            }
        }

        /// <summary>
        /// Gate for RefreshSheet: false from construction until Window_ContentRendered has passed
        /// the authority check, so selection changes during start-up do not run the detail queries.
        /// </summary>
        bool m_bRefreshSheetYn = false;                     //!< 시트 새로 고침 여부 

        int m_iPiVotNum = 0;
        string[] m_Products;

        /// <summary>
        /// Read once in Window_Loaded from GVar.ConfigDB, so a change to that setting takes effect
        /// only when the window is opened again.
        /// </summary>
        bool m_bSetUseYn = false;                                   //!< 세트 관리 사용 여부(조건 : 폼 리로드시 귀찮으니까 변수에 담아 놓자)
        bool m_bBoxUseYn = false;                                   //!< 박스 관리 사용 여부(조건 : 폼 리로드시 귀찮으니까 변수에 담아 놓자)

        Point m_lastMouseDown;
        BomListTreeObject m_sourceItem;
        BomListTreeObject m_targetItem;

        /// <summary>
        /// Fixed by the constructor argument; it selects the config key, colours, title and main
        /// table, and is passed to the combo fill for cmbBomListSeq.
        /// </summary>
        BomMode m_BomMode = BomMode.JEONG;                         //!< BOM 모드
        /// <summary>
        /// Which tree the query button refreshes; Window_ContentRendered cycles it through BOM, SET
        /// and BOX and leaves it at BOM.
        /// </summary>
        BomType m_BomType = BomType.BOM;                         //!< BOM 타입
 
        /// <summary>
        /// 생성자
        /// </summary>
        public BomListManageUC(BomMode _bomMode)
        {
            // Must run first, because the mode switch below sets backgrounds on named XAML panels
            // that exist only after InitializeComponent.
            InitializeComponent();

            this.m_dbObject = new BomListTable(GVar.Db, _bomMode);
            m_dbLink = new BomListLinkTable(GVar.Db, _bomMode);
            
            // The config key includes the mode, so JEONG and YEO windows save and restore their
            // own form settings, e.g. "BomListManageUC_JEONG".
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bomMode.ToString());
            // Grid and find-setup settings are keyed from the form config's ID, so they are also
            // kept separately per mode.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_BomMode = _bomMode;
            m_BomType = BomType.BOM;
            m_bRefreshSheetYn = false;

            // JEONG panels use the SALE colour scheme and YEO panels use BUY; both branches set
            // the same seven panels, differing only in scheme, title resource, Name, job name and
            // table.
            switch (m_BomMode)
            {
                case BomMode.JEONG:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Tree, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Tree, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Prod_Left, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Prod_Left, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Prod_Right, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Prod_Right, BizMode.SALE, true);
                    Title = Properties.Resources.Str08098;
                    Name = BomMode.JEONG.ToString();
                    m_Title_Name = this.GetType().Name + "_JEONG";
                    m_sMainTable = "bomlist";
                    break;

                case BomMode.YEO:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Tree, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Tree, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Prod_Left, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Prod_Left, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(wrp_Prod_Right, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(tlb_Prod_Right, BizMode.BUY, true);
                    Title = Properties.Resources.Str08099;
                    Name = BomMode.YEO.ToString();
                    m_Title_Name = this.GetType().Name + "_YEO";
                    m_sMainTable = "bomlist_yeo";
                    break;
            }
        }

        /// <summary>
        /// 로드 이벤트
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step reports failure, the window closes before any combo is
            // filled or any query runs.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // Both add-on flags are cached here and not read again while the window is open.
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // Each combo is restored to the value saved under its own key; "-1" is the default
            // when nothing was saved.
            FillComboBoxUtil.Fill(cmbProductCategory, DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));
            FillComboBoxUtil.Fill(cmbProdCateGroup1, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbProdCateGroup2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbBomListSeq, DbObject.BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.NONE, null);

            // The flag is stored as bool text: only the exact text false.ToString() leaves chkPlus
            // unchecked, and any other saved value checks it.
            if (m_cfgForm.GetValue("chkPlus", false.ToString()) == false.ToString())
            {
                chkPlus.IsChecked = false;
            }
            else
            {
                chkPlus.IsChecked = true;
            }
            // Saved selections are stored as index text with default "1"; int.Parse throws if the
            // stored text is not a whole number.
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
            searchLimitBox.Setting(m_cfgForm);
            // Four columns are registered for the find text: the two code columns match with LIKE,
            // and name and norm match with StartsWith.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.StartsWith, true);
            // Runs after every AddA call, so the recent setting is applied to columns that are
            // already registered.
            m_FindSetupWindow.LoadRecentSetting();
            // The find dialog gets this window's Owner, not the window itself, as its owner.
            m_FindSetupWindow.Owner = this.Owner;
       
            // The left and right product grids keep separate category, hidden-data and limit
            // settings under their own config keys.
            FillComboBoxUtil.Fill(cmbProductCategory_Prod_Left, DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory_Prod_Left", "-1"));
            FillComboBoxUtil.Fill(cmbProductCategory_Prod_Right, DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory_Prod_Right", "-1"));
            cmbHideData_Prod_Left.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData_Prod_Left", "1"));
            cmbHideData_Prod_Right.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData_Prod_Right", "1"));
            searchLimitBox_Prod_Left.Setting(m_cfgForm);
            searchLimitBox_Prod_Right.Setting(m_cfgForm);

            // Only the right product grid has a product-type filter; the left grid's type range is
            // fixed in its SQL.
            FillComboBoxUtil.Fill(cmbTypeName_Prod_Right, ProductTypeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbTypeName_Prod_Right", "-1"));

            // Grid styling runs last, after every filter control has been restored.
            InitSpread();
        }

        /// <summary>
        /// 스프레드(Spread) 초기화
        /// </summary>
        private void InitSpread()
        {
            // Both product grids share the single grid config m_cfgGrid.
            dataGrid_Prod_Left.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Prod_Right.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            string sJob = string.Empty;
            sJob = m_Title_Name;

            // Without view-or-use authority for the mode's job name the window closes before any
            // grid or tree is filled.
            if (GVar.Auth.CheckAuth(sJob, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
            // Enabling RefreshSheet before the trees load lets selections made from here on fill
            // the detail panel.
            m_bRefreshSheetYn = true;
            this.Cursor = Cursors.Wait;
            RefreshProd_Left();
            RefreshProd_Right();
            // m_BomType is set to the tree's type just before each RefreshTree_Only call, and set
            // back to BOM at the end so the query button first refreshes the BOM tree.
            m_BomType = BomType.BOM;
            RefreshTree_Only(trvBom);
            m_BomType = BomType.SET;
            RefreshTree_Only(trvSet);
            m_BomType = BomType.BOX;
            RefreshTree_Only(trvBox);
            m_BomType = BomType.BOM;
            this.Cursor = Cursors.Arrow;
        }
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // The find dialog is closed first so it does not stay open after this window.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);

            // Grid layouts and the three column widths are written to config while the window
            // closes; the widths are stored as text under "cdf_Left", "cdf_Center" and
            // "cdf_Right".
            dataGrid_Prod_Left.MjSaveLayout();
            dataGrid_Prod_Right.MjSaveLayout();

            m_cfgForm.SetValue("cdf_Left", cdf_Left.Width.ToString());
            m_cfgForm.SetValue("cdf_Center", cdf_Center.Width.ToString());
            m_cfgForm.SetValue("cdf_Right", cdf_Right.Width.ToString());
        }

        /// <summary>
        /// 미리보기 키 다운 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function-key shortcut works only with no modifier held; e.g. Shift+F5 falls
            // through unhandled and does not click btnQuery.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnFinLink);
                        // Marking the key handled stops it from reaching the focused control after
                        // the button click has run.
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnLink);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// 닫기 버튼 바로가기 이벤트 처리
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 리스트 Button 클릭 이벤트
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // 처리로직에서 ComboBox를 처리할때 아직 화면에 컨트롤(ComboBox)이 보이지 않는 상태에서 처리하여 문제 발생하여 수정
            this.Dispatcher.BeginInvoke(new Action(btnQueryButtonClick));
        }
        /// <summary>
        /// 쿼리 버튼 클릭 이벤트 -> 
        /// </summary>
        private void btnQueryButtonClick()
        {
            // Both product grids are always reloaded, but only the tree matching the current
            // m_BomType is refreshed.
            this.Cursor = Cursors.Wait;
            RefreshProd_Left();
            RefreshProd_Right();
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
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품열 새로고침 
        /// </summary>
        private void RefreshProd_Left()
        {
            // Left grid: product_m rows joined to category and type, filtered by the fixed type
            // list and the left-side find text, category, hidden and limit controls.
            string sSql = GetSqlSelect_Prod();
            string sWhere = string.Empty;
            sWhere += " AND a.code <> 1";                       //!< J3 예외처리

            sWhere += " AND a.prod_type IN (4, 5)";         //!< 상품유형이 공산품, 원재료인 경우

            // The find clause is added only when there is text and at least one find column is
            // selected; the text is turned into SQL by the find setup.
            if (txtFind_Left.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind_Left.Text) + ")";
            }
            // Index 0 is the ALL item added by the combo fill, so only a real selection adds a
            // category filter; the LIKE prefix match on code2 also takes in subcategories whose
            // code starts with the chosen code.
            if (cmbProductCategory_Prod_Left.SelectedIndex > 0)
            {
                sWhere += " AND pc.code2 LIKE '" + cmbProductCategory_Prod_Left.SelectedValue?.ToString() + "%'";
            }
            if (cmbHideData_Prod_Left.SelectedIndex > 0)
            {
                // Index 0 applies no hidden filter; index 1 maps to hidden = 0 and index 2 to
                // hidden = 1.
                sSql += string.Format(" AND a.hidden = {0}", cmbHideData_Prod_Left.SelectedIndex - 1);
            }

            // sWhere always holds the code exclusion here, so a WHERE is always added.
            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND" and keeps its space; e.g. " AND a.code <>
                // 1 AND a.prod_type IN (4, 5)" becomes " WHERE a.code <> 1 AND a.prod_type IN (4,
                // 5)".
                sSql += " WHERE" + sWhere.Substring(4);
            }
            sSql += " ORDER BY a.code1";

            // The row limit wraps the fully built query, including its ORDER BY, so it keeps the
            // first rows by code1.
            if (searchLimitBox_Prod_Left.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox_Prod_Left.GetIntValue());
            }

            // The previous table is disposed before it is replaced, so the grid must be given the
            // new table in the same call.
            if (m_ProdTable_Left != null)
            {
                m_ProdTable_Left.Dispose();
            }

            m_ProdTable_Left = GVar.Db.GetDataTable(sSql);
            // A primary key on code lets rows in the grid's table be found by product code.
            GVar.Db.CreateTablePrimaryKey(m_ProdTable_Left, new string[] { "code" });
            dataGrid_Prod_Left.ItemsSource = m_ProdTable_Left;
        }
        private void RefreshProd_Right()
        {
            string sSql = GetSqlSelect_Prod();
            string sWhere = string.Empty;

            sWhere += " AND a.code <> 1";                       //!< J3 예외처리

            // The right grid shares the one find setup with the left grid but uses its own find
            // text box.
            if (txtFind_Right.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind_Right.Text) + ")";
            }

            // The selected value is joined into the SQL unquoted, so the type combo's values must
            // be numeric codes.
            if (cmbTypeName_Prod_Right.SelectedIndex > 0)
            {
                sWhere += " AND t.code = " + cmbTypeName_Prod_Right.SelectedValue?.ToString();
            }
            if (cmbProductCategory_Prod_Right.SelectedIndex > 0)
            {
                sWhere += " AND pc.code2 LIKE '" + cmbProductCategory_Prod_Right.SelectedValue?.ToString() + "%'";
            }
            if (cmbHideData_Prod_Right.SelectedIndex > 0)
            {
                sSql += string.Format(" AND a.hidden = {0}", cmbHideData_Prod_Right.SelectedIndex - 1);
            }

            if (sWhere != string.Empty)
            {
                sSql += " WHERE" + sWhere.Substring(4);
            }
            sSql += " ORDER BY a.code1";

            if (searchLimitBox_Prod_Right.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit(sSql, searchLimitBox_Prod_Right.GetIntValue());
            }

            if (m_ProdTable_Right != null)
            {
                m_ProdTable_Right.Dispose();
            }

            m_ProdTable_Right = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_ProdTable_Right, new string[] { "code" });
            dataGrid_Prod_Right.ItemsSource = m_ProdTable_Right;
        }

        /// <summary>
        /// 상품테이블 Select문 가져오기
        /// </summary>
        private string GetSqlSelect_Prod()
        {
            string sSelect = string.Empty;

            // Returns only SELECT and FROM with inner joins, so products without a matching
            // category or type row are not shown; callers add the WHERE and ORDER BY.
            sSelect = "SELECT a.*, t.code as prod_typecode, t.name as prod_typename";
            sSelect += " FROM product_m AS a";
            sSelect += " INNER JOIN product_category AS pc ON pc.code = a.prod_cate_code";
            sSelect += " INNER JOIN product_type AS t ON a.prod_type = t.code";

            return sSelect;
        }

        /// <summary>
        /// 타입에 맞는 sheet 새로고침
        /// </summary>
        private void RefreshSheet(TreeView _Trv)
        {
            // Does nothing until Window_ContentRendered has set the flag, so calls during start-up
            // leave the detail panel as it is.
            if (m_bRefreshSheetYn == false)
                return;

            this.Cursor = Cursors.Wait;

            Select_Base(_Trv);
          
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 기본자료 표시
        /// </summary>
        private void Select_Base(TreeView _Trv)
        {
            double dCost = 0, dQty = 0;
            string sSeq = string.Empty, sProdCode = string.Empty, sMat_L;
            int iBomType = 0;

            // The tree's XAML name picks the BomType code for the detail and cost lookups; a name
            // not listed leaves iBomType at 0.
            switch (_Trv.Name)
            {
                case "trvBom":
                    iBomType = (int)BomType.BOM;
                    break;
                case "trvSet":
                    iBomType = (int)BomType.SET;
                    break;
                case "trvBox":
                    iBomType = (int)BomType.BOX;
                    break;
            }

            // The panel is cleared before any early return, so with no usable selection it stays
            // empty apart from the type label.
            InitBaseDate();

            txtBomType.Content = iBomType.ToString();

            // Only BomListTreeObject nodes fill the panel; a null or different selected item
            // leaves it cleared.
            var View = _Trv.SelectedItem as BomListTreeObject;
            if (View == null)
            {
                return;
            }

            sSeq = View.seq.ToString();
            sProdCode = View.id.ToString();
            // A quantity of 0 is treated as 1, so the total cost label then shows the unit cost
            // instead of 0.
            dQty = double.Parse(View.qty.ToString());

            if (dQty == 0)
            {
                dQty = 1;
            }

            // seq and id come from the node through ToString; an empty result stops the lookup
            // before any SQL is built.
            if (sSeq == string.Empty)
            {
                return;
            }
            if (sProdCode == string.Empty)
            {
                return;
            }

            sMat_L = string.Empty;

            DataTable dtabLeft = null;

            sMat_L = "SELECT";
            sMat_L += " a.ptype,";
            sMat_L += " a.prod_type, t.name as prod_typename,";
            sMat_L += " a.code, a.code1, a.code2, a.name, a.norm, a.pce_bcode1,";
            sMat_L += " a.unit, a.tax_yn, b.buyprice, b.saleprice, b.baseprice, a.remarks, c.name AS taxname";
            sMat_L += " FROM (((product_m AS a";
            sMat_L += " INNER JOIN code_dictionary AS c ON (a.tax_yn = c.code AND c.cate_code = 4))";
            // Prices come from the product_d row for the logged-in user's office, and the product
            // must also have tax and type rows, so a product missing any of these returns no row
            // and the panel stays cleared.
            sMat_L += " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sMat_L += " INNER JOIN product_type AS t ON a.prod_type = t.code)";
            sMat_L += " WHERE";
            sMat_L += " a.code = " + sProdCode;

            // The query is keyed by product code, so at most the first returned row is used.
            dtabLeft = GVar.Db.GetDataTable(sMat_L);

            // A null table or zero rows leaves the cleared panel with only the type label set.
            if (dtabLeft == null)
            {
                return;
            }
            if (dtabLeft.Rows.Count == 0)
            {
                return;
            }
            DataRow dr = dtabLeft.Rows[0];

            txtPtype.Content = dr["prod_typename"].ToString();
            txtCode.Content = dr["code"].ToString();
            txtCode1.Content = dr["code1"].ToString();
            txtPName.Content = dr["name"].ToString();
            txtNorm.Content = dr["norm"].ToString();
            txtPce_bcode1.Content = dr["pce_bcode1"].ToString();
            txtCode2.Content = dr["code2"].ToString();
            // The buy and sale prices are parsed from their text and shown with thousands
            // separators and up to five decimals, e.g. 1234.5 shows as "1,234.5" and 0 shows as
            // "0".
            txtBuyprice.Content = string.Format("{0:#,##0.#####}", double.Parse(dr["buyprice"].ToString()));
            txtSaleprice.Content = string.Format("{0:#,##0.#####}", double.Parse(dr["saleprice"].ToString()));
            txtTaxYn.Content = dr["taxname"].ToString();
            txtUnit.Content = dr["unit"].ToString();
            txtRemarks.Content = dr["remarks"].ToString();

            //원가표시
            dCost = J3Main.DbObject.BomListTable.GetCost(sProdCode, iBomType, 1, GMod.ConvertToInt(sSeq));
            // GetCost is asked for the cost of quantity 1, and the total multiplies it by the node
            // quantity; e.g. a unit cost of 1250.5 and qty 3 show 1,250.5 and 3,751.5.
            txtCostProd.Content = string.Format("{0:#,##0.#####}", dCost);
            txtCostProdTotal.Content = string.Format("{0:#,##0.#####}", dCost * dQty);

            // The link lookup gets the same seq and product code used for the detail row; it runs
            // only after the product row and costs were found.
            SetBomLink(sSeq, sProdCode);
        }

        /// <summary>
        /// 기본자료 초기화
        /// </summary>
        private void InitBaseDate()
        {
            // Resets every detail label to empty text so values from the previous selection do not
            // remain.
            txtPtype.Content = "";
            txtCode1.Content = "";
            txtPName.Content = "";
            txtNorm.Content = "";
            txtPce_bcode1.Content = "";
            txtCode2.Content = "";
            txtBuyprice.Content = "";
            txtSaleprice.Content = "";
            txtTaxYn.Content = "";
            txtUnit.Content = "";
            txtCostProd.Content = "";
            txtCostProdTotal.Content = "";
            txtRemarks.Content = "";

            // Drops the cached link list along with the labels, so link data from the previous
            // node is not kept.
            this.m_BomLink = null;
            txtCode.Content = "";
            txtBomType.Content = "";
            // Both finder boxes are emptied and disabled, so they cannot be edited until something
            // enables them again.
            fbCustomer.SetTextCode(string.Empty, string.Empty);
            fbMftType.SetTextCode(string.Empty, string.Empty);
            fbCustomer.IsEnabled = false;
            fbMftType.IsEnabled = false;
        }
    }
}
