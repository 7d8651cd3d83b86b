using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using static J3Main.DbObject.ProductTable;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BomListUC : MdiChildCommon
    {
        /// <summary>
        /// Type name with a _JEONG or _YEO suffix, set once in the constructor according to the
        /// mode.
        /// </summary>
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Flat preorder table of tree rows from the last build. It is null after a load that found
        /// no parent products, and after AddNodeWithChildren it holds only that one subtree.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Product grid source, replaced on each RefreshProd and given a primary key on code.
        /// </summary>
        private DataTable m_ProdTable = null;
        /// <summary>
        /// Link row of the selected product for the current type and revision. It is null until
        /// SetBomLink loads it, and null again after InitBaseDate.
        /// </summary>
        private DataTable m_BomLink = null;
        /// <summary>
        /// Per-user form settings keyed by class name and mode. They hold the filter choices, the
        /// chkPlus state and the splitter width.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings stored under the form config's ID.
        /// </summary>
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Column picker for the grid search text, owned by this screen.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;
        /// <summary>
        /// Main BOM table for the mode; the matching link table is chosen separately in SetBomLink.
        /// </summary>
        private string m_sMainTable;
        /// <summary>
        /// Working copy of one BOM row, filled by LoadDataTable and written by SaveProd.
        /// </summary>
        private DataTable m_SaveTable;
        /// <summary>
        /// Writes BOM rows: DeleteRow_Bom, UpdateRow, InsertRow and GetNewRow are called on it.
        /// </summary>
        private BomListTable m_dbObject;
        /// <summary>
        /// Writes link rows for SaveLink through GetNewRow, InsertRow and UpdateRow.
        /// </summary>
        private BomListLinkTable m_dbLink;

        //트리뷰정보
        private BomListTreeObject _dataRoot_Bom;
        /// <summary>
        /// Flat list of every node in the BOM tree in insertion order, with the visible ROOT at
        /// index 0. Lookups by product id scan it, and one product may occur several times because
        /// it can sit under several parents.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList_Bom;
        /// <summary>
        /// Hidden outer root and flat list for the set tree, kept the same way as the BOM pair.
        /// </summary>
        private BomListTreeObject _dataRoot_Set;
        private System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList_Set;
        /// <summary>
        /// Hidden outer root and flat list for the box tree, kept the same way as the BOM pair.
        /// </summary>
        private BomListTreeObject _dataRoot_Box;
        private System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList_Box;

        //반복방지
        private bool m_bRefreshSheetYn;

        //동일펼침
        private int m_iPiVotNum;

        //찾기
        private string[] m_Products;

        //드래그앤드랍
        private bool m_bSetUseYn;
        /// <summary>
        /// Together with m_bSetUseYn, decides whether a double click may open the set or box editor
        /// in ProdUpdate.
        /// </summary>
        private bool m_bBoxUseYn;
        /// <summary>
        /// Last right-press position, in the coordinates of whichever control was pressed. Every
        /// drag threshold measures from it.
        /// </summary>
        private Point m_lastMouseDown;
        /// <summary>
        /// Node being dragged. A grid drag creates a fresh node for it, and a tree drag takes the
        /// tree's selected node.
        /// </summary>
        private BomListTreeObject m_sourceItem;
        /// <summary>
        /// Drop target stored by a Drop handler and cleared once the drag's action has run.
        /// </summary>
        private BomListTreeObject m_targetItem;

        //BOM 모드
        private BomMode m_BomMode;
        /// <summary>
        /// Type of the current tab, read by every BOM and link query, save and delete.
        /// </summary>
        private BomType m_BomType;

        // pcodes of the products on the current recursion path of TreeDataTableSet_Only.
        private readonly System.Collections.Generic.HashSet<int> m_hsBomPath = new System.Collections.Generic.HashSet<int>();

        /// <summary>
        /// The mode decides the colors, the title, the Name and the main BOM table for the life of
        /// the screen. m_BomType starts at BOM and later follows the selected tab.
        /// </summary>
        public BomListUC(BomMode _bomMode)
        {
            // InitializeComponent has to run first, because the mode switch below paints
            // backPanel, wrp_Prod and tlb_Prod, which exist only after the XAML is loaded.
            this.InitializeComponent();

            // These two objects receive the mode passed to the constructor.
            m_dbObject = new BomListTable(GVar.Db, _bomMode);
            m_dbLink = new BomListLinkTable(GVar.Db, _bomMode);

            // The config key includes the mode, so the sale and purchase instances keep separate
            // layouts and filters.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bomMode.ToString(), 1);
            // The grid layout settings hang off the form config's ID, so they also differ per
            // mode.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find-setup window keeps its own config under the form ID with a _FindSetup
            // suffix. Its column list is filled later, in Window_Loaded, not here.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_BomMode = _bomMode;

            // BOM matches tab index 0, the mapping myTabMain_SelectionChanged uses, so the first
            // tab and the type agree before any tab event fires.
            m_BomType = BomType.BOM;

            //반복방지
            m_bRefreshSheetYn = false;

            //BOM 모드
            switch (m_BomMode)
            {
                // The sale mode uses the BizMode.SALE panel colors, and reads and writes the
                // bomlist table and, in SetBomLink, bomlist_link.
                case BomMode.JEONG:

                    //색 적용 판매
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(this.wrp_Prod, BizMode.SALE, true);
                    ControlsUtil.SetDocumentPanelBackground(this.tlb_Prod, BizMode.SALE, true);

                    this.Title = "BOM 관리";
                    this.Name = BomMode.JEONG.ToString();

                    m_Title_Name = this.GetType().Name + "_JEONG";

                    // Every BOM query reads from this table name. It is concatenated into the SQL,
                    // so it must remain one of these fixed literals.
                    m_sMainTable = "bomlist";

                    break;

                // The purchase mode mirrors the sale branch, with the BUY colors, a resource title
                // and the bomlist_yeo tables.
                case BomMode.YEO:

                    //색 적용 구매
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(this.wrp_Prod, BizMode.BUY, true);
                    ControlsUtil.SetDocumentPanelBackground(this.tlb_Prod, BizMode.BUY, true);

                    this.Title = Properties.Resources.Str08099;
                    this.Name = BomMode.YEO.ToString();

                    m_Title_Name = this.GetType().Name + "_YEO";

                    m_sMainTable = "bomlist_yeo";

                    break;
            }
        }

        /// <summary>
        /// Runs once the screen loads. It fills every filter combo from the saved form settings,
        /// registers the searchable columns and styles the product grid. No tree is queried yet,
        /// because m_bRefreshSheetYn is still false.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When LoadedCommon reports failure, the screen closes at once, so none of the combo
            // fills or config reads below happen.
            if (!this.LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // Add-on flags read from the database config. They decide whether set and box products
            // may be edited from a double click.
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;

            // Category combo for the trees, with an ALL item at index 0. The saved value, or -1
            // when none was saved, picks the starting selection. Index 0 turns off the code2
            // filter in CreateAndAddNode_Only.
            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory", "-1"));

            // The two group combos filter on prod_cate_code2 and prod_cate_code3 in
            // CreateAndAddNode_Only. A selection above index 0 turns each filter on.
            FillComboBoxUtil.Fill(this.cmbProdCateGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            FillComboBoxUtil.Fill(this.cmbProdCateGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));

            // The revision combo has no top item and no saved selection. Its value becomes the seq
            // condition of every BOM and link query, save and delete, and several places cast it
            // straight to int.
            FillComboBoxUtil.Fill(this.cmbBomListSeq, BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.NONE, null);

            // The config stores the checkbox as the bool's string form, "True" or "False".
            if (m_cfgForm.GetValue("chkPlus", false.ToString()) == false.ToString())
            {
                this.chkPlus.IsChecked = false;
            }
            else
            {
                this.chkPlus.IsChecked = true;
            }

            // Index 0 is "all". Indexes 1 and 2 map to hidden = 0 and hidden = 1 in the queries.
            this.cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
            // Restores the tree search limit. CreateAndAddNode_Only applies it only when the box
            // is checked, and it then caps the number of parent products, not tree rows.
            this.searchLimitBox.Setting(m_cfgForm);

            // Each AddA call registers a product_m column that the txtFind text can match with
            // LIKE. RefreshProd wraps GetSQL's output in parentheses, so whatever condition it
            // returns acts as one term among the AND filters.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            // Restores which columns were ticked last time. With none ticked, SelCount is 0 and
            // RefreshProd ignores the search text.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // The grid side has its own category, hidden and limit controls with separate config
            // keys, so filtering the grid never changes the trees.
            FillComboBoxUtil.Fill(this.cmbProductCategory_Prod, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProductCategory_Prod", "-1"));
            this.cmbHideData_Prod.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData_Prod", "1"));
            this.searchLimitBox_Prod.Setting(m_cfgForm);

            this.InitSpread();
        }

        /// <summary>
        /// 화면 셋팅
        /// </summary>
        private void InitSpread()
        {
            // Applies the shared grid style with a SUM summary and the saved layout from
            // m_cfgGrid. Window_Closing saves the layout back with MjSaveLayout.
            this.dataGrid_Prod.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            GridLengthConverter glc = new GridLengthConverter();
            // "-1" marks a width that was never saved. Otherwise the stored string comes from
            // GridLength.ToString in Window_Closing.
            if (m_cfgForm.GetValue("cdf_Prod", "-1") == "-1")
            {
                this.cdf_Prod.Width = GridLength.Auto;
            }
            else
            {
                // Example: a saved "250" restores a 250-pixel column, and a saved "Auto" restores
                // automatic sizing, because GridLengthConverter reads the same text that
                // GridLength.ToString wrote.
                this.cdf_Prod.Width = (GridLength)glc.ConvertFromString(m_cfgForm.GetValue("cdf_Prod", "0").ToString());
            }
        }

        /// <summary>
        /// On first render, refreshes are enabled and each tree gets a fresh root placeholder. The
        /// trees show only their roots until a query or a filter change loads data.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //반복방지
            m_bRefreshSheetYn = true;

            this.SetRootList_Bom();
            // Each tree binds to the Children of its hidden outer root, so the single visible item
            // is the ROOT placeholder that SetRootList_* put at index 0 of the flat list.
            this.trvBom.ItemsSource = this._dataRoot_Bom.Children;
            this.SetRootList_Set();
            this.trvSet.ItemsSource = this._dataRoot_Set.Children;
            this.SetRootList_Box();
            this.trvBox.ItemsSource = this._dataRoot_Box.Children;
        }

        /// <summary>
        /// The find-setup window is owned by this screen and must be closed here, because it is
        /// never closed anywhere else.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.m_FindSetupWindow.Close();

            this.ClosingCommon(m_cfgForm);
            
            // The product grid layout and the splitter width are written last. The width is stored
            // as GridLength text, which InitSpread parses back.
            this.dataGrid_Prod.MjSaveLayout();
            m_cfgForm.SetValue("cdf_Prod", this.cdf_Prod.Width.ToString());
        }

        /// <summary>
        /// Function keys press the matching buttons (F3 link, F4 delete, F5 query, Esc close), only
        /// when no modifier is held. The key is marked handled so the focused control does not also
        /// act on it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnLink);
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

                case Key.Escape:

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 조회
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The query button always reloads the product grid, but it reloads a tree only when
            // m_BomType is BOM. On the set or box tab only the grid changes.
            this.Cursor = Cursors.Wait;
            this.RefreshProd();

            switch (m_BomType)
            {
                case BomType.BOM:
                    this.RefreshTree_Only(this.trvBom);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Rebuilds the product grid from product_m with the grid-side filters, disposing the
        /// previous table before binding the new one.
        /// </summary>
        private void RefreshProd()
        {
            string sSql = this.GetSqlSelect_Prod();
            string sWhere = string.Empty;

            // The clause starts with " AND". The first four characters are cut off below when it
            // becomes the WHERE.
            sWhere += " AND a.code <> 1";

            // The free-text search applies only when text was typed and at least one column is
            // ticked in m_FindSetupWindow.
            if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            // Index 0 is the ALL item, so any higher index adds the category filter.
            if (this.cmbProductCategory_Prod.SelectedIndex > 0)
            {
                // The category filter uses a code2 prefix match, so choosing a category includes
                // all of its subcategories.
                sWhere += " AND pc.code2 LIKE '" + this.cmbProductCategory_Prod.SelectedValue?.ToString() + "%'";
            }

            if (this.cmbHideData_Prod.SelectedIndex > 0)
            {
                sSql += string.Format(" AND a.hidden = {0}", this.cmbHideData_Prod.SelectedIndex - 1);
            }

            if (sWhere != string.Empty)
            {
                // Removes the leading " AND". Example: " AND a.code <> 1" becomes " a.code <> 1".
                sSql += " WHERE" + sWhere.Substring(4);
            }

            // Grid rows are ordered by code1.
            sSql += " ORDER BY a.code1";

            // MakeSqlLimit wraps the whole statement, so it must be applied after ORDER BY.
            if (this.searchLimitBox_Prod.IsChecked)
            {
                sSql = GVar.Db.MakeSqlLimit(sSql, this.searchLimitBox_Prod.GetIntValue());
            }

            // The previous table is disposed before the new one replaces it as ItemsSource.
            if (this.m_ProdTable != null)
            {
                this.m_ProdTable.Dispose();
            }

            this.m_ProdTable = GVar.Db.GetDataTable(sSql, true);
            // A primary key on "code" lets rows be looked up by product code.
            GVar.Db.CreateTablePrimaryKey(m_ProdTable, "code");
            this.dataGrid_Prod.ItemsSource = this.m_ProdTable;
        }

        /// <summary>
        /// Returns the grid's SELECT with no WHERE. Both joins are inner, so a product whose
        /// category or type row is missing never reaches the grid.
        /// </summary>
        private string GetSqlSelect_Prod()
        {
            string sSql = string.Empty;

            sSql = "SELECT a.*, t.name as prod_typename"
                 + " FROM product_m AS a"
                 + " INNER JOIN product_category AS pc ON pc.code = a.prod_cate_code"
                 + " INNER JOIN product_type AS t ON a.prod_type = t.code";

            return sSql;
        }

        /// <summary>
        /// 리프레쉬
        /// </summary>
        private void RefreshSheet(TreeView _Trv)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            this.Select_Base(_Trv);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Fills the detail panel for the product selected in the given tree. The tree's Name picks
        /// the bomtype number that is written to txtBomType: 0 for BOM, 1 for set, 2 for box.
        /// </summary>
        private void Select_Base(TreeView _Trv)
        {
            string sId = string.Empty;
            int iBomType = 0;

            // The match uses the TreeView's XAML name, so a renamed tree falls to the default
            // branch and shows type 0.
            switch(_Trv.Name)
            {
                case "trvBom":
                    iBomType = 0;
                    break;
                case "trvSet":
                    iBomType = 1;
                    break;
                case "trvBox":
                    iBomType = 2;
                    break;
                default:
                    break;
            }

            // Clears the panel first and disables both link boxes. A missing selection or a
            // missing product therefore leaves the panel empty rather than showing stale values.
            InitBaseDate();
            // txtBomType shows which tree the panel belongs to, but SetBomLink below still filters
            // on m_BomType, the current tab's type.
            this.txtBomType.Content = iBomType.ToString();

            BomListTreeObject _TrdC = _Trv.SelectedItem as BomListTreeObject;
            if (_TrdC == null)
            {
                return;
            }
            // The selected node's id is the product code used in the WHERE below.
            sId = _TrdC.id.ToString();
            double.Parse(_TrdC.qty.ToString());

            if (sId == string.Empty)
            {
                return;
            }

            string sSql = string.Empty;
            DataTable dt = null;

            // Reads one product with its type name, its tax name and this office's prices. All
            // joins are inner, so a missing tax code, price row or type row leaves the panel
            // blank.
            sSql = "SELECT";
            sSql += " a.ptype,";
            sSql += " a.prod_type, t.name as prod_typename,";
            sSql += " a.code, a.code1, a.code2, a.name, a.norm, a.pce_bcode1,";
            sSql += " a.unit, a.tax_yn, b.buyprice, b.saleprice, b.baseprice, a.remarks, c.name AS taxname";
            sSql += " FROM (((product_m AS a";
            sSql += " INNER JOIN code_dictionary AS c ON (a.tax_yn = c.code AND c.cate_code = 4))";
            // Prices come from product_d for the logged-in office only. A product with no row for
            // that office returns nothing, and the panel stays blank.
            sSql += " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sSql += " INNER JOIN product_type AS t ON a.prod_type = t.code)";
            sSql += " WHERE";
            sSql += " a.code = " + sId;

            dt = GVar.Db.GetDataTable(sSql, true);

            // Returning here leaves the panel as InitBaseDate cleared it and skips SetBomLink, so
            // the link boxes stay disabled.
            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }

            DataRow row = dt.Rows[0];
            // Text fields are copied as strings, so a DBNull value shows as empty text.
            this.txtPtype.Content = row["prod_typename"].ToString();
            this.txtCode.Content = row["code"].ToString();
            this.txtCode1.Content = row["code1"].ToString();
            this.txtPName.Content = row["name"].ToString();
            this.txtNorm.Content = row["norm"].ToString();
            this.txtPce_bcode1.Content = row["pce_bcode1"].ToString();
            this.txtCode2.Content = row["code2"].ToString();

            // double.Parse throws when the price column is DBNull or empty.
            this.txtBuyprice.Content = string.Format("{0:#,##0.#####}", double.Parse(row["buyprice"].ToString()));
            // Example, under a culture with comma grouping: a sale price of 12500.5 shows as
            // "12,500.5", and 3000 shows as "3,000", because the format drops trailing zero
            // decimals.
            this.txtSaleprice.Content = string.Format("{0:#,##0.#####}", double.Parse(row["saleprice"].ToString()));
            this.txtTaxYn.Content = row["taxname"].ToString();
            this.txtUnit.Content = row["unit"].ToString();
            this.txtRemarks.Content = row["remarks"].ToString();

            // 연결된 정보.
            this.SetBomLink(sId);
        }

        /// <summary>
        /// Resets every detail label, drops the loaded link table and disables both link boxes. The
        /// boxes cannot be used until SetBomLink loads a table again.
        /// </summary>
        private void InitBaseDate()
        {
            this.txtPtype.Content = "";
            this.txtCode1.Content = "";
            this.txtPName.Content = "";
            this.txtNorm.Content = "";
            this.txtPce_bcode1.Content = "";
            this.txtCode2.Content = "";
            this.txtBuyprice.Content = "";
            this.txtSaleprice.Content = "";
            this.txtTaxYn.Content = "";
            this.txtUnit.Content = "";
            this.txtCostProd.Content = "";
            this.txtCostProdTotal.Content = "";
            this.txtRemarks.Content = "";
            m_BomLink = null;
            this.txtCode.Content = "";
            this.txtBomType.Content = "";
            this.fbCustomer.SetTextCode(string.Empty, string.Empty);
            this.fbMftType.SetTextCode(string.Empty, string.Empty);
            this.fbCustomer.IsEnabled = false;
            this.fbMftType.IsEnabled = false;
        }

        /// <summary>
        /// Loads the customer and manufacturing-process link for one product, for the current tab
        /// type and revision. The link boxes are enabled only after this query returns a table.
        /// </summary>
        private void SetBomLink(string _sPcode)
        {
            // Cleared first, so a failed query leaves m_BomLink null and the boxes disabled as
            // InitBaseDate left them.
            m_BomLink = null;

            string sSql = string.Empty;

            // 연결된 정보.
            sSql = "SELECT";
            sSql += " a.bomtype, a.pcode, a.seq,";
            sSql += " a.ord_ccode,";
            // IFNULL turns a missing customer or process into an empty name, so the link row still
            // loads when its codes point nowhere.
            sSql += " IFNULL(c.comp_name, '') AS comp_name,";
            sSql += " a.mft_code,";
            sSql += " IFNULL(m.name, '') AS mft_name,";
            sSql += " a.data_creator, a.data_updater, a.data_created, a.data_updated";

            // The link table follows the mode, as m_sMainTable does, but it is named here rather
            // than stored in a field.
            if (m_BomMode == BomMode.JEONG)
            {
                sSql += " FROM bomlist_link AS a";
            }
            else
            {
                sSql += " FROM bomlist_yeo_link AS a";
            }

            sSql += " LEFT JOIN customers AS c ON c.code = a.ord_ccode";
            sSql += " LEFT JOIN mft_process_m AS m ON m.code = a.mft_code";
            sSql += " WHERE";
            // The link is keyed by bomtype, product and revision, so the same product can hold a
            // separate customer and process for each tab and each revision.
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " AND a.pcode = " + _sPcode;
            
            //최근 BOM 리스트
            sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            
            m_BomLink = GVar.Db.GetDataTable(sSql, true);

            if (m_BomLink == null) { return; }

            // From here on the boxes are usable even when no row came back. In that case SaveLink
            // inserts a new link row instead of updating one.
            this.fbCustomer.IsEnabled = true;
            this.fbMftType.IsEnabled = true;

            // Only the first link row is shown, and it is the one SaveLink later updates.
            if (m_BomLink.Rows.Count > 0)
            {
                this.fbCustomer.SetTextCode(m_BomLink.Rows[0]["ord_ccode"].ToString(), m_BomLink.Rows[0]["comp_name"].ToString());

                // A link row with no process shows process 1, "조립공정", which is also the value
                // SaveLink writes when none is chosen.
                if (m_BomLink.Rows[0]["mft_code"].ToString() == "")
                {
                    this.fbMftType.SetTextCode("1", "조립공정");
                }
                else
                {
                    this.fbMftType.SetTextCode(m_BomLink.Rows[0]["mft_code"].ToString(), m_BomLink.Rows[0]["mft_name"].ToString());
                }
            }
        }

        /// <summary>
        /// Reloads one tree from the database for the current m_BomType. The root it rebuilds is
        /// picked by m_BomType, not by _Trv, so the caller must pass the tree that matches the
        /// current type.
        /// </summary>
        private void RefreshTree_Only(TreeView _Trv)
        {
            // Cleared first, so a search with no matches leaves m_dtTable null, and FindItem then
            // returns at once.
            m_dtTable = null;

            //반복방지
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            //Bom
            if (m_BomType == BomType.BOM)
            {
                // Each tab gets a new root before the rows are added.
                this.SetRootList_Bom();
                _Trv.ItemsSource = _dataRoot_Bom.Children;
            }
            else if (m_BomType == BomType.SET)
            {
                this.SetRootList_Set();
                _Trv.ItemsSource = _dataRoot_Set.Children;
            }
            else if (m_BomType == BomType.BOX)
            {
                this.SetRootList_Box();
                _Trv.ItemsSource = _dataRoot_Box.Children;
            }

            // Queries the parent products and fills m_dtTable through the recursion. m_dtTable
            // stays null when no parent matches the filters.
            this.CreateAndAddNode_Only();

            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // Nodes are built only when rows exist. Otherwise the tree shows just its new
                // ROOT.
                this.TreeSpreadSheet_Only();
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            //동일펼침
            m_iPiVotNum = 0;

            // Expansion runs right after the nodes are added. Containers that are not generated
            // yet are expanded later, through StatusChanged handlers.
            this.ExpandSubContainers_Refresh(_Trv);

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Bom 트리뷰 Root
        /// </summary>
        private void SetRootList_Bom()
        {
            // The outer object is never shown. Its Children collection becomes the ItemsSource, so
            // the visible top node is the inner "ROOT" item at lv -1 with id 0. Index 0 of the
            // flat list is always that visible root, and AddNode and the fallback in
            // GetParentIndex rely on it.
            _dataRoot_Bom = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataList_Bom = new System.Collections.ObjectModel.ObservableCollection<BomListTreeObject>();
            BomListTreeObject Trds = new BomListTreeObject(0, 0, "BOM ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataRoot_Bom.Children.Add(Trds);
            _dataList_Bom.Add(Trds);
        }

        /// <summary>
        /// Same two-level root pattern as SetRootList_Bom, for the set tree. Replacing the fields
        /// drops every node the set tree held.
        /// </summary>
        private void SetRootList_Set()
        {
            _dataRoot_Set = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataList_Set = new System.Collections.ObjectModel.ObservableCollection<BomListTreeObject>();
            BomListTreeObject Trds = new BomListTreeObject(0, 0, "SET ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataRoot_Set.Children.Add(Trds);
            _dataList_Set.Add(Trds);
        }

        /// <summary>
        /// Same two-level root pattern for the box tree. Replacing the fields drops every node the
        /// box tree held.
        /// </summary>
        private void SetRootList_Box()
        {
            _dataRoot_Box = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataList_Box = new System.Collections.ObjectModel.ObservableCollection<BomListTreeObject>();
            BomListTreeObject Trds = new BomListTreeObject(0, 0, "BOX ROOT", -1, 0, 0.0, string.Empty, string.Empty, string.Empty, "/Images/취소_32.png");
            _dataRoot_Box.Children.Add(Trds);
            _dataList_Box.Add(Trds);
        }

        /// <summary>
        /// 데이터 생성
        /// </summary>
        private void CreateAndAddNode_Only()
        {
            DataTable dt = null;

            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.code,";
            // Top-level names carry a fixed "[x1 unit]" part. ChangePname later rewrites
            // everything from "[x" on when the quantity changes.
            sSql += " CONCAT(a.code1,' ', a.name, ' [x1 ',a.unit,']') AS name,";
            // An empty product-type image falls back to the default product icon.
            sSql += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSql += " FROM product_m AS a";
            sSql += " INNER JOIN product_category AS pc ON pc.code = a.prod_cate_code";

            // Joining the grouped subquery keeps only products that appear as a parent in the BOM
            // table for this type and revision. A product used only as a component never shows at
            // level 0.
            sSql += " INNER JOIN ";
            sSql += " (";
            sSql += " SELECT bl.pcode";
            sSql += " FROM " + m_sMainTable + " AS bl";
            sSql += " WHERE";
            sSql += " bl.bomtype = " + ((int)m_BomType).ToString();

            //최근 BOM 리스트
            sSql += " AND bl.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

            // GROUP BY gives one row per parent product, however many components it has.
            sSql += " GROUP BY bl.pcode) AS bom ON a.code = bom.pcode";

            sSql += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            // "1 = 1" lets every optional filter below start with AND.
            sSql += " WHERE 1 = 1";

            if (this.cmbProductCategory.SelectedIndex > 0)
            {
                // Prefix match on the category code2, the same rule RefreshProd uses for the grid
                // filter.
                sSql += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            if (this.cmbProdCateGroup1.SelectedIndex > 0)
            {
                // The group combos compare exact codes, so unlike the category filter they do not
                // take in any subgroups.
                sSql += string.Format(" AND a.prod_cate_code2 = {0}", this.cmbProdCateGroup1.SelectedValue); 
            }

            if (this.cmbProdCateGroup2.SelectedIndex > 0)
            {
                sSql += string.Format(" AND a.prod_cate_code3 = {0}", this.cmbProdCateGroup2.SelectedValue);
            }

            if (this.cmbHideData.SelectedIndex > 0)
            {
                // Index 1 gives hidden = 0 and index 2 gives hidden = 1, the mapping noted in
                // Window_Loaded.
                sSql += string.Format(" AND a.hidden = {0}", this.cmbHideData.SelectedIndex - 1);
            }

            sSql += " ORDER BY a.code";

            if (this.searchLimitBox.IsChecked)
            {
                // The limit wraps the finished statement after ORDER BY, so it caps parent
                // products. Each parent can still add any number of component rows.
                sSql = GVar.Db.MakeSqlLimit(sSql, this.searchLimitBox.GetIntValue());
            }

            dt = GVar.Db.GetDataTable(sSql, true);

            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }

            // Reset here only when there is data. With no rows the method returns above and leaves
            // m_dtTable as RefreshTree_Only set it, which is null.
            m_dtTable = null;

            //LIST 트리구조
            this.SetEmptyTreeTable();

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            // The dialog counts parent products, one step per top-level recursion.
            pd.Show(Owner, "LIST 갱신중..", dt.Rows.Count);
            // The path set is cleared before the build. It is empty again after each completed
            // recursion, because every Add is paired with a Remove.
            m_hsBomPath.Clear();
            foreach (DataRow row in dt.Rows)
            {
                // Top-level products start with parent 0, quantity 0 and level 0.
                this.TreeDataTableSet_Only(int.Parse(row["code"].ToString()), row["name"].ToString(), 0, 0, 0, 0, row["imgurl"].ToString());
                pd.Increase();
            }
            pd.Close();
        }

        /// <summary>
        /// 트리 컬럼추가
        /// </summary>
        private void TreeDataTableSet_Only(int _iPcode, string _sPname, int _iParent, double _iQty, int _iLv, int _iBType, string _sImgUrl)
        {
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = this.GetTreeItemSQL(_iPcode);
            // One database query runs for every node visited, leaves included, so a deep or wide
            // BOM costs one round trip per node.
            dt = GVar.Db.GetDataTable(sSql, true);

            // A product already on the current path is added without its components, so a cycle
            // between products ends there.
            if (dt.Rows.Count > 0 && m_hsBomPath.Add(_iPcode))
            {
                // A product with components is added before they are, so its row is already in
                // m_dtTable when its children look for a parent.
                this.AddTreeRow(_iPcode, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl);

                // Children are always one level deeper than the product whose components are being
                // read.
                _iLv++;

                foreach (DataRow row in dt.Rows)
                {
                    // Each child carries its quantity under this parent and the display name built
                    // in GetTreeItemSQL. _iBType is passed through unchanged.
                    this.TreeDataTableSet_Only(int.Parse(row["pscode"].ToString()), row["name"].ToString(), _iPcode, double.Parse(row["qty"].ToString()), _iLv, _iBType, row["imgurl"].ToString());
                }
                // Removing the product on the way back up means only the current path blocks it,
                // so the same product can still appear on sibling branches.
                m_hsBomPath.Remove(_iPcode);
            }
            else
            {
                // Leaves, and products already on the path, become single rows with no recursion.
                this.AddTreeRow(_iPcode, _iPcode, _sPname, _iParent, _iQty, _iLv, _sImgUrl);
            }
        }

        /// <summary>
        /// Lists the direct components of one parent, with a display name built as "code1 name
        /// [xqty unit]". ChangePname later depends on the "[x" marker in that name.
        /// </summary>
        private string GetTreeItemSQL(int _iPcode)
        {
            // The query has no ORDER BY, so sibling order follows whatever order the database
            // returns.
            string sSql = string.Empty;
            sSql = "SELECT a.pscode,"
                 + " CONCAT(b.code1,' ', b.name, ' [x', a.qty,' ', b.unit ,']') AS name,"
                 + " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl,"
                 + " a.qty"
                 + " FROM " + m_sMainTable + " AS a"
                 + " INNER JOIN product_m as b on a.pscode = b.code"
                 + " INNER JOIN product_type AS pt ON b.prod_type = pt.code"
                 + " WHERE"
                 + " a.pcode = " + _iPcode.ToString()
                 + " AND a.bomtype = " + ((int)m_BomType).ToString()
                 //최근 BOM 리스트
                 + " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            return sSql;
        }

        /// <summary>
        /// 목록을 Population 한다.
        /// </summary>
        private void TreeSpreadSheet_Only()
        {
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(Owner, "LIST 출력중..", m_dtTable.Rows.Count);
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];
                // AddTreeRow never fills prod_type, code1_real or pname_real, so for these rows
                // they are read from DBNull and become empty strings.
                BomListTreeObject TrdChild = new BomListTreeObject(int.Parse(this.cmbBomListSeq.SelectedValue.ToString()), int.Parse(row["code"].ToString()), row["name"].ToString(), int.Parse(row["lv"].ToString()), int.Parse(row["parent_code"].ToString()), double.Parse(row["qty"].ToString()), row["prod_type"].ToString(), row["code1_real"].ToString(), row["pname_real"].ToString(), row["imgurl"].ToString());

                switch (m_BomType)
                {
                    case BomType.BOM:
                        // The parent is looked up in the flat list and the child is attached to
                        // it. The child is then appended to the flat list, so its own children can
                        // find it.
                        this._dataList_Bom[this.GetParentIndex(row, this._dataList_Bom)].Children.Add(TrdChild);
                        _dataList_Bom.Add(TrdChild);
                        break;
                    case BomType.SET:
                        this._dataList_Set[this.GetParentIndex(row, this._dataList_Set)].Children.Add(TrdChild);
                        _dataList_Set.Add(TrdChild);
                        break;
                    case BomType.BOX:
                        this._dataList_Box[this.GetParentIndex(row, this._dataList_Box)].Children.Add(TrdChild);
                        _dataList_Box.Add(TrdChild);
                        break;
                }
                pd.Increase();
            }
            pd.Close();
        }
        /// <summary>
        /// Finds which node in the flat list should receive a row from m_dtTable as a child. A
        /// candidate must have the row's parent_code as its id and sit exactly one level above the
        /// row. Because the same product can appear under several parents, the first candidate that
        /// does not already hold a child with this row's code is picked. Example: a row (code 7,
        /// parent_code 3, lv 2) goes under the first level-1 node with id 3 that has no child 7. If
        /// nothing matches, index 0 is returned, which is the placeholder root in the list.
        /// </summary>
        private int GetParentIndex(DataRow _nRow, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            int idx = 0;
            int ii = 0, jj = 0;
            bool bSubYn = false;

            // A linear scan per row means building n rows costs on the order of n squared
            // comparisons. Top-level rows have parent_code 0 and lv 0, so they match the visible
            // ROOT, which has id 0 and lv -1.
            for (ii = 0; ii < _dataList.Count; ii++)
            {
                if (_dataList[ii].id.ToString() == _nRow["parent_code"].ToString()
                        && _dataList[ii].lv == int.Parse(_nRow["lv"].ToString()) - 1)
                {
                    bSubYn = false;
                    for (jj = 0; jj < _dataList[ii].Children.Count; jj++)
                    {
                        // Column 0 of the row is "code", the child's product id.
                        if (_dataList[ii].Children[jj].id.ToString() == _nRow[0].ToString())
                        {
                            bSubYn = true;
                            break;
                        }
                    }
                    // A candidate that already holds this child is skipped, so a second copy of
                    // the same parent receives the second copy of the child.
                    if (!bSubYn)
                    {
                        idx = ii;
                        break;
                    }
                }
            }
            return idx;
        }

        /// <summary>
        /// Schema of the flat tree table. In rows built by this screen, "code" is the product id,
        /// and "code2" repeats it as text.
        /// </summary>
        private void SetEmptyTreeTable()
        {
            m_dtTable = new DataTable();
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

        /// <summary>
        /// 트리 컬럼 추가
        /// </summary>
        private void AddTreeRow(int _iRowNum, int _iPcode, string _sPname, int _iParent, double _dQty, int _iLv, string _sImgUrl)
        {
            string sPname = _sPname;

            DataRow row = m_dtTable.NewRow();
            row["code"] = _iRowNum;
            row["parent_code"] = _iParent;
            row["code2"] = _iPcode.ToString();
            row["name"] = sPname;
            row["lv"] = _iLv;
            row["qty"] = _dQty;
            row["imgurl"] = _sImgUrl;

            m_dtTable.Rows.Add(row);
        }

        /// <summary>
        /// Tree 추가
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (Object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                // Items without a generated container, and leaves, are skipped.
                if (currentContainer == null || currentContainer.Items.Count <= 0) { continue; }
                currentContainer.IsExpanded = true;

                if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    EventHandler eh = null;
                    eh = delegate
                    {
                        if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            ExpandSubContainers(currentContainer);
                            // The handler detaches itself after its one run, so containers
                            // generated again later do not re-trigger the walk.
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

        /// <summary>
        /// Same as ExpandSubContainers, with one difference: m_iPiVotNum counts every visited item.
        /// When chkPlus is unchecked, the walk stops after the first one. Callers must reset
        /// m_iPiVotNum to 0 beforehand.
        /// </summary>
        private void ExpandSubContainers_Refresh(ItemsControl parentContainer)
        {
            foreach (Object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                //동일펼침
                m_iPiVotNum++;
                // Example with chkPlus unchecked: the ROOT item makes the count 1 and is expanded,
                // and its first child makes the count 2 and ends the walk. Only the top-level
                // products become visible. With chkPlus checked, the whole tree expands.
                if (chkPlus.IsChecked == false && m_iPiVotNum > 1) { return; }
                if (currentContainer == null || currentContainer.Items.Count <= 0) { continue; }
                currentContainer.IsExpanded = true;

                // Child containers of a node that was just expanded may not exist yet. In that
                // case the recursion waits for the generator to report ContainersGenerated, and
                // then removes its own handler so it runs only once.
                if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    EventHandler eh = null;
                    eh = delegate
                    {
                        if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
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
        }

        /// <summary>
        /// Tree 포커싱
        /// </summary>
        private void FindFocus_M(int CodeToFind, TreeView _Trv)
        {
            foreach (Object item in _Trv.Items)
            {
                TreeViewItem currentContainer = _Trv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null)
                {
                    this.FindFocus_D(currentContainer, CodeToFind);
                }
            }
        }
        /// <summary>
        /// Visits children before the item itself. Each match is expanded, selected and focused. In
        /// a TreeView, selecting an item unselects the previous one, so the last match visited ends
        /// up selected.
        /// </summary>
        private void FindFocus_D(ItemsControl items, int CodeToFind)
        {
            foreach (object item in items.Items)
            {
                var Container = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (Container != null)
                {
                    this.FindFocus_D(Container, CodeToFind);
                }
                TreeViewItem TvItem = Container as TreeViewItem;
                if (TvItem != null)
                {
                    // Headers are cast without a check, so every item in these trees must be a
                    // BomListTreeObject.
                    if ((TvItem.Header as BomListTreeObject).id == CodeToFind)
                    {
                        TvItem.IsExpanded = true;
                        TvItem.IsSelected = true;
                        TvItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Only the BOM tab is handled, so on the set and box tabs the link button does nothing.
        /// LinkAddSetBtn and LinkAddBoxBtn run only from CopyORMoveItem.
        /// </summary>
        private void btnLink_Click(object sender, RoutedEventArgs e)
        {
            switch (m_BomType)
            {
                case BomType.BOM:
                    this.LinkAddBomBtn();
                    break;
            }
        }

        /// <summary>
        /// With no tree node selected, or with the root (id 0) selected, the user picks a product
        /// to add as a top-level entry. It is added only if it is not already shown at level 0. If
        /// it already has components in the database, its whole tree is loaded. Otherwise it is
        /// added as an empty child of the root. With a real node selected, the save dialog opens
        /// for that node instead, and the node is rebuilt if the dialog reports a change.
        /// </summary>
        private void LinkAddBomBtn(BomListTreeObject _SelectItem = null)
        {
            string sSql = string.Empty;
            string sId = "0";
            DataTable dt = null;
            BomListTreeObject trvSelectedItem = null;

            if (_SelectItem == null)
            {
                trvSelectedItem = this.trvBom.SelectedItem as BomListTreeObject;
            }
            else
            {
                // An explicit item comes from CopyORMoveItem after a new product was added under
                // the root. Its id is not 0, so the save dialog opens for it.
                trvSelectedItem = _SelectItem;
            }

            if (trvSelectedItem != null)
            {
                sId = trvSelectedItem.id.ToString();
                if (sId == string.Empty)
                {
                    sId = "0";
                }
            }

            if (sId == "0")
            {
                // These PC-level config flags choose which product search window is used. The
                // Dalvazo window takes priority over the short-form one.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    // Multi-select is off, and only row 0 of the returned table is used.
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    int iCode = GMod.ConvertToInt(dt.Rows[0]["code"].ToString());
                    bool bSubYn = false;

                    // The duplicate check looks only at level 0, so a product already shown deeper
                    // as a component can still be added at the top.
                    for (int i = 0; i < _dataList_Bom.Count; i++)
                    {
                        if (_dataList_Bom[i].id.ToString() == iCode.ToString()
                            && _dataList_Bom[i].lv == 0)
                        {
                            bSubYn = true;
                            break;
                        }
                    }

                    if (!bSubYn)
                    {
                        sSql = "SELECT COUNT(*) AS cnt";
                        sSql += " FROM " + m_sMainTable + " AS a";
                        sSql += " WHERE";
                        sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                        sSql += " AND a.pcode = " + iCode.ToString();

                        //최근 BOM 리스트
                        sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                        // The count decides the path. A product that already has components in
                        // this type and revision is loaded with its whole tree, and one with none
                        // is shown alone.
                        if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                        {
                            this.CreateRootNode(iCode);
                        }
                        else
                        {
                            BomListTreeObject _TrdC = GetBomListTreeObject(iCode);

                            // AddNode writes nothing to the database. The product stays only in
                            // the view until components are saved for it.
                            this.AddNode(_TrdC, _dataList_Bom[0], _dataList_Bom);
                        }
                    }
                }
            }
            else
            {
                // The cast needs cmbBomListSeq to hold a boxed int. A null selection throws here.
                BomListSaveWindow form = new BomListSaveWindow(sId, m_BomMode, m_BomType, (int)this.cmbBomListSeq.SelectedValue)
                {
                    Owner = Owner,
                    m_bChangeYn = false
                };
                form.ShowDialog();

                // m_bChangeYn is set to false before the dialog opens and read after the modal
                // dialog closes. The node is rebuilt only when the dialog reports a change.
                if (form.m_bChangeYn)
                {
                    SelNodeChange(trvSelectedItem, _dataList_Bom);
                }
            }
        }

        /// <summary>
        /// Set-tab copy of LinkAddBomBtn, reached from CopyORMoveItem. It works on trvSet and
        /// _dataList_Set with the same product-search choice, level-0 duplicate check and save
        /// dialog.
        /// </summary>
        private void LinkAddSetBtn(BomListTreeObject _SelectItem = null)
        {
            string sSql = string.Empty;
            string sId = "0";
            DataTable dt = null;
            BomListTreeObject trvSelectedItem = null;

            if (_SelectItem == null)
            {
                trvSelectedItem = this.trvSet.SelectedItem as BomListTreeObject;
            }
            else
            {
                trvSelectedItem = _SelectItem;
            }

            if (trvSelectedItem != null)
            {
                sId = trvSelectedItem.id.ToString();
                if (sId == string.Empty)
                {
                    sId = "0";
                }
            }

            if (sId == "0")
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    int iCode = GMod.ConvertToInt(dt.Rows[0]["code"].ToString());
                    bool bSubYn = false;

                    for (int i = 0; i < _dataList_Set.Count; i++)
                    {
                        if (_dataList_Set[i].id.ToString() == iCode.ToString()
                            && _dataList_Set[i].lv == 0)
                        {
                            bSubYn = true;
                            break;
                        }
                    }

                    if (!bSubYn)
                    {
                        sSql = "SELECT COUNT(*) AS cnt";
                        sSql += " FROM " + m_sMainTable + " AS a";
                        sSql += " WHERE";
                        sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                        sSql += " AND a.pcode = " + iCode.ToString();

                        //최근 BOM 리스트
                        sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                        if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                        {
                            this.CreateRootNode(iCode);
                        }
                        else
                        {
                            BomListTreeObject _TrdC = GetBomListTreeObject(iCode);

                            this.AddNode(_TrdC, _dataList_Set[0], _dataList_Set);
                        }
                    }
                }
            }
            else
            {
                BomListSaveWindow form = new BomListSaveWindow(sId, m_BomMode, m_BomType, (int)this.cmbBomListSeq.SelectedValue)
                {
                    Owner = this.Owner,
                    m_bChangeYn = false
                };
                form.ShowDialog();

                if (form.m_bChangeYn)
                {
                    SelNodeChange(trvSelectedItem, _dataList_Set);
                }
            }
        }

        /// <summary>
        /// Box-tab copy of LinkAddBomBtn, reached from CopyORMoveItem. It works on trvBox and
        /// _dataList_Box, with the same steps and checks.
        /// </summary>
        private void LinkAddBoxBtn(BomListTreeObject _SelectItem = null)
        {
            string sSql = string.Empty;
            string sId = "0";
            DataTable dt = null;
            BomListTreeObject trvSelectedItem = null;

            if (_SelectItem == null)
            {
                trvSelectedItem = this.trvBox.SelectedItem as BomListTreeObject;
            }
            else
            {
                trvSelectedItem = _SelectItem;
            }

            if (trvSelectedItem != null)
            {
                sId = trvSelectedItem.id.ToString();
                if (sId == string.Empty)
                {
                    sId = "0";
                }
            }

            if (sId == "0")
            {

                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params param = new ProductFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(string.Empty);
                    param.Ocode = GVar.LoginUser.OfficeCode;
                    param.IsAllowMultiSelect = false;
                    dt = TableBase.ShowMuitiFindWindow(new DataFind(), param, Window.GetWindow(this));
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    int iCode = GMod.ConvertToInt(dt.Rows[0]["code"].ToString());
                    bool bSubYn = false;

                    for (int i = 0; i < _dataList_Box.Count; i++)
                    {
                        if (_dataList_Box[i].id.ToString() == iCode.ToString()
                            && _dataList_Box[i].lv == 0)
                        {
                            bSubYn = true;
                            break;
                        }
                    }

                    if (!bSubYn)
                    {
                        sSql = "SELECT COUNT(*) AS cnt";
                        sSql += " FROM " + m_sMainTable + " AS a";
                        sSql += " WHERE";
                        sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                        sSql += " AND a.pcode = " + iCode.ToString();

                        //최근 BOM 리스트
                        sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                        if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                        {
                            this.CreateRootNode(iCode);
                        }
                        else
                        {
                            BomListTreeObject _TrdC = GetBomListTreeObject(iCode);

                            this.AddNode(_TrdC, _dataList_Box[0], _dataList_Box);
                        }
                    }
                }
            }
            else
            {
                BomListSaveWindow form = new BomListSaveWindow(sId, m_BomMode, m_BomType, (int)this.cmbBomListSeq.SelectedValue)
                {
                    Owner = Owner,
                    m_bChangeYn = false
                };
                form.ShowDialog();

                if (form.m_bChangeYn)
                {
                    SelNodeChange(trvSelectedItem, _dataList_Box);
                }
            }
        }

        /// <summary>
        /// Rebuilds a node after its components change. A top-level node is checked against pcode,
        /// and a child node against its parent-child pair. If the database no longer holds the
        /// link, only the displayed children are removed. Otherwise they are removed and then
        /// reloaded from the database.
        /// </summary>
        private void SelNodeChange(BomListTreeObject trvSource, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList, bool _bOnlyDelYn = false)
        {
            string sSql = string.Empty;

            // parent_code 0 marks a top-level node, whose only database trace is being a pcode
            // with components.
            if (trvSource.parent_code == 0)
            {
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " AND a.pcode = " + trvSource.id.ToString();

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            }
            else
            {
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " and a.pcode = " + trvSource.parent_code.ToString();
                sSql += " and a.pscode = " + trvSource.id.ToString();

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            }
            
            // A count of zero means nothing is left to reload, so the call falls through to
            // removal only, whatever the caller passed.
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) == 0)
            {
                _bOnlyDelYn = true;
            }

            if (_bOnlyDelYn)
            {
                if (trvSource != null)
                {
                    this.RemoveChangeNode(trvSource, _dataList);
                }
                else
                {
                    this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else
            {
                if (trvSource != null)
                {
                    this.RemoveChangeNode(trvSource, _dataList);
                    // RemoveChangeNode clears the children from every copy of the product, and
                    // RefreshChangeNode then reloads every copy. The shown children are therefore
                    // rebuilt from the database rather than duplicated.
                    this.RefreshChangeNode(trvSource, _dataList);
                }
                else
                {
                    this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        /// <summary>
        /// Clears only the view. RemoveNode is called with _bDbDelYn false, so no database row
        /// changes here.
        /// </summary>
        private void RemoveChangeNode(BomListTreeObject _TargetItem, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            // The children are copied to an array first, because RemoveNode changes the Children
            // collection while the loop runs.
            if (_TargetItem.Children.Count > 0)
            {
                int j = 0;
                BomListTreeObject[] dataListChildren = new BomListTreeObject[_TargetItem.Children.Count];

                for (j = 0; j < _TargetItem.Children.Count; j++)
                {
                    dataListChildren[j] = _TargetItem.Children[j];
                }

                for (j = 0; j < dataListChildren.Length; j++)
                {
                    // One RemoveNode call takes this child off every copy of the parent that holds
                    // it, because RemoveNode visits every flat-list entry with the parent's id.
                    this.RemoveNode(dataListChildren[j], _dataList, false);
                }
            }
        }

        /// <summary>
        /// Every copy of the product in the flat list is reloaded, because the same product can
        /// appear under several parents. The matches are collected before any reload, since
        /// AddNodeWithChildren appends to the list.
        /// </summary>
        private void RefreshChangeNode(BomListTreeObject _trvSource, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            int p_id = _trvSource.id;
            int ii = 0;

            // The array is sized to the whole list and filled only at matching indexes. The null
            // entries are skipped below.
            BomListTreeObject[] dataListChildren = new BomListTreeObject[_dataList.Count];

            for (ii = 0; ii < _dataList.Count; ii++)
            {
                if (_dataList[ii].id.ToString() == p_id.ToString())
                {
                    dataListChildren[ii] = _dataList[ii];
                }
            }

            for (ii = 0; ii < dataListChildren.Length; ii++)
            {
                if (dataListChildren[ii] != null)
                {
                    // With no parent given, AddNodeWithChildren adds only the descendants.
                    // Example: product 5 shown twice gets two calls. The first call's children go
                    // under the first copy, and the second call's go under the other copy, because
                    // GetParentIndex skips a copy that already holds the child.
                    this.AddNodeWithChildren(null, dataListChildren[ii]);
                }
            }
        }

        /// <summary>
        /// Unlike the link button, delete dispatches to all three tabs.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            switch (m_BomType)
            {
                case BomType.BOM:
                    this.LinkDelBomBtn();
                    break;
                case BomType.SET:
                    this.LinkDelSetBtn();
                    break;
                case BomType.BOX:
                    this.LinkDelBoxBtn();
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected link. For a top-level node, sCode stays empty and all of its
        /// components in this revision are deleted, and nothing happens if it has none. For a
        /// child, only the single parent-child link is deleted. The node stays in the tree
        /// afterwards; for a top-level node only its children are removed from the view.
        /// </summary>
        private void LinkDelBomBtn()
        {
            string sSql = string.Empty;
            string sPcode = string.Empty;
            string sCode = string.Empty;
            BomListTreeObject trvSelectedItem = this.trvBom.SelectedItem as BomListTreeObject;

            if (trvSelectedItem == null) { return; }
            // id 0 is the visible root placeholder, and it cannot be deleted.
            if (trvSelectedItem.id.ToString() == string.Empty || trvSelectedItem.id.ToString() == "0") { return; }

            // For a top-level product, the count guard stops the delete, the notice and the focus
            // change when it has no components saved.
            if (trvSelectedItem.parent_code == 0)
            {
                sPcode = trvSelectedItem.id.ToString();
                sCode = string.Empty;

                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " AND a.pcode = " + sPcode;

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) == 0)
                {
                    return;
                }
            }
            else
            {
                sPcode = trvSelectedItem.parent_code.ToString();
                sCode = trvSelectedItem.id.ToString();
            }

            // The cast needs a selected revision. A failed delete shows a message and leaves the
            // view untouched.
            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, sPcode, sCode, (int)this.cmbBomListSeq.SelectedValue))
            {
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
                return;
            }

            // An empty sCode means the whole component list was deleted, so only the children are
            // cleared. Otherwise the single link node is removed from every copy of its parent.
            if (sCode == "")
            {
                this.RemoveChangeNode(trvSelectedItem, _dataList_Bom);
            }
            else
            {
                this.RemoveNode(trvSelectedItem, _dataList_Bom, false);
            }

            FloatMsg.Show(Properties.Resources.Str05776, this, false);
            // Focus moves to the parent. For a top-level node this is 0, which selects the root.
            FindFocus_M(trvSelectedItem.parent_code, this.trvBom);
        }

        /// <summary>
        /// Set-tab copy of LinkDelBomBtn. It deletes from the set tree and _dataList_Set with the
        /// same rules.
        /// </summary>
        private void LinkDelSetBtn()
        {
            string sSql = string.Empty;
            string sPcode = string.Empty;
            string sCode = string.Empty;
            BomListTreeObject trvSelectedItem = this.trvSet.SelectedItem as BomListTreeObject;

            if (trvSelectedItem == null) { return; }
            if (trvSelectedItem.id.ToString() == string.Empty || trvSelectedItem.id.ToString() == "0") { return; }

            if (trvSelectedItem.parent_code == 0)
            {
                sPcode = trvSelectedItem.id.ToString();
                sCode = string.Empty;

                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " AND a.pcode = " + sPcode;

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) == 0)
                {
                    return;
                }
            }
            else
            {
                sPcode = trvSelectedItem.parent_code.ToString();
                sCode = trvSelectedItem.id.ToString();
            }

            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, sPcode, sCode, (int)this.cmbBomListSeq.SelectedValue))
            {
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
                return;
            }

            if (sCode == "")
            {
                this.RemoveChangeNode(trvSelectedItem, _dataList_Set);
            }
            else
            {
                this.RemoveNode(trvSelectedItem, _dataList_Set, false);
            }

            FloatMsg.Show(Properties.Resources.Str05776, this, false);
            FindFocus_M(trvSelectedItem.parent_code, this.trvSet);
        }

        /// <summary>
        /// Box-tab copy of LinkDelBomBtn, for trvBox and _dataList_Box.
        /// </summary>
        private void LinkDelBoxBtn()
        {
            string sSql = string.Empty;
            string sPcode = string.Empty;
            string sCode = string.Empty;
            BomListTreeObject trvSelectedItem = this.trvBox.SelectedItem as BomListTreeObject;

            if (trvSelectedItem == null) { return; }
            if (trvSelectedItem.id.ToString() == string.Empty || trvSelectedItem.id.ToString() == "0") { return; }

            if (trvSelectedItem.parent_code == 0)
            {
                sPcode = trvSelectedItem.id.ToString();
                sCode = string.Empty;

                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " AND a.pcode = " + sPcode;

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) == 0)
                {
                    return;
                }
            }
            else
            {
                sPcode = trvSelectedItem.parent_code.ToString();
                sCode = trvSelectedItem.id.ToString();
            }

            if (!m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, sPcode, sCode, (int)this.cmbBomListSeq.SelectedValue))
            {
                MessageBox.Show("자료삭제시 오류가 발생하였습니다.", "확인");
                return;
            }

            if (sCode == "")
            {
                this.RemoveChangeNode(trvSelectedItem, _dataList_Box);
            }
            else
            {
                this.RemoveNode(trvSelectedItem, _dataList_Box, false);
            }

            FloatMsg.Show(Properties.Resources.Str05776, this, false);
            FindFocus_M(trvSelectedItem.parent_code, this.trvBox);
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A SelectionChanged with no removed items is the first fill of the combo, and must
            // not trigger a refresh or overwrite the saved value.
            if (e.RemovedItems.Count == 0 || this.cmbProductCategory.Items.Count == 0) { return; }

            if (this.cmbProductCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory", this.cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged, so the last real
                // choice survives.
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));
            }

            this.Cursor = Cursors.Wait;

            // Only the current tab's tree is refreshed. The other tabs keep the rows from their
            // last load until they are refreshed.
            switch (m_BomType)
            {
                case BomType.BOM:
                    this.RefreshTree_Only(this.trvBom);
                    break;
                case BomType.SET:
                    this.RefreshTree_Only(this.trvSet);
                    break;
                case BomType.BOX:
                    this.RefreshTree_Only(this.trvBox);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Grid-side twin of the tree category handler. It saves the value, then reloads only the
        /// product grid.
        /// </summary>
        private void cmbProductCategory_Prod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProductCategory_Prod.Items.Count == 0) { return; }

            if (this.cmbProductCategory_Prod.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProductCategory_Prod", this.cmbProductCategory_Prod.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProductCategory_Prod", m_cfgForm.GetValue("cmbProductCategory_Prod", "-1"));
            }

            this.Cursor = Cursors.Wait;

            this.RefreshProd();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Category popup for the trees. On OK, the chosen subcategory's code2 becomes the combo
        /// value and the current tab's tree is reloaded.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow form = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            form.Owner = Owner;
            if (form.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = form.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;

                switch (m_BomType)
                {
                    case BomType.BOM:
                        this.RefreshTree_Only(this.trvBom);
                        break;
                    case BomType.SET:
                        this.RefreshTree_Only(this.trvSet);
                        break;
                    case BomType.BOX:
                        this.RefreshTree_Only(this.trvBox);
                        break;
                }

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Same popup for the grid filter. It reloads only the product grid.
        /// </summary>
        private void btnProduct_Prod_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow form = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            form.Owner = Owner;
            if (form.ShowDialog() == true)
            {
                this.cmbProductCategory_Prod.SelectedValue = form.Code2_Sub_Result;

                this.Cursor = Cursors.Wait;

                this.RefreshProd();

                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 검색어
        /// </summary>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.RefreshProd();
                e.Handled = true;
                if (this.m_ProdTable == null || this.m_ProdTable.Rows.Count == 0)
                {
                    this.txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The setup dialog opens anchored under btnFindSetup and edits the columns that the
            // search text is matched against.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }

        //소분류2
        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same pattern as the category handler: the first fill is ignored, the value is saved,
            // and the current tab's tree reloads with the new prod_cate_code2 filter.
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup1.Items.Count == 0) { return; }

            if (this.cmbProdCateGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", this.cmbProdCateGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup1", m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            }

            this.Cursor = Cursors.Wait;

            switch (m_BomType)
            {
                case BomType.BOM:
                    this.RefreshTree_Only(this.trvBom);
                    break;
                case BomType.SET:
                    this.RefreshTree_Only(this.trvSet);
                    break;
                case BomType.BOX:
                    this.RefreshTree_Only(this.trvBox);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        //소분류3
        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same handling for the second group combo, which filters on prod_cate_code3.
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup2.Items.Count == 0) { return; }

            if (this.cmbProdCateGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", this.cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProdCateGroup2", m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            this.Cursor = Cursors.Wait;

            switch (m_BomType)
            {
                case BomType.BOM:
                    this.RefreshTree_Only(this.trvBom);
                    break;
                case BomType.SET:
                    this.RefreshTree_Only(this.trvSet);
                    break;
                case BomType.BOX:
                    this.RefreshTree_Only(this.trvBox);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The hidden-data combo saves its index, then reloads the current tab's tree.
            if (e.RemovedItems.Count == 0 || this.cmbHideData.Items.Count == 0) { return; }

            if (this.cmbHideData.SelectedValue != null)
            {
                // The index is stored, not the value, to match the int.Parse of this key in
                // Window_Loaded.
                m_cfgForm.SetValue("cmbHideData", this.cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            this.Cursor = Cursors.Wait;

            switch (m_BomType)
            {
                case BomType.BOM:
                    this.RefreshTree_Only(this.trvBom);
                    break;
                case BomType.SET:
                    this.RefreshTree_Only(this.trvSet);
                    break;
                case BomType.BOX:
                    this.RefreshTree_Only(this.trvBox);
                    break;
            }

            this.Cursor = Cursors.Arrow;
        }

        private void cmbHideData_Prod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Grid-side hidden filter. It saves the index and reloads the product grid.
            if (e.RemovedItems.Count == 0 || this.cmbHideData_Prod.Items.Count == 0) { return; }

            if (this.cmbHideData_Prod.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData_Prod", this.cmbHideData_Prod.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbHideData_Prod", m_cfgForm.GetValue("cmbHideData_Prod", "0"));
            }

            this.Cursor = Cursors.Wait;

            this.RefreshProd();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Enter in the name box always searches trvBom, whatever tab is selected.
        /// </summary>
        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.FindItem(this.trvBom);
            }
        }

        /// <summary>
        /// 검색어
        /// </summary>
        private void FindItem(TreeView _Trv)
        {
            if (_Trv == null) { return; }
            if (_Trv.Items == null) { return; }
            if (_Trv.Items.Count == 0) { return; }

            if (this.txtNameSearch.Text == "") { return; }
            // Nothing is searched before a load has produced rows, because m_dtTable is null until
            // then.
            if (m_dtTable == null) { return; }

            string sName = string.Empty;
            string sMg = string.Empty;
            string sKey = string.Empty;
            string sCheck = string.Empty;

            sCheck = string.Empty;
            // Single quotes are doubled and wildcard characters bracketed, because the text goes
            // into a DataTable.Select filter expression.
            sCheck = @"name like '%" + EscapeLikeValue(this.txtNameSearch.Text) + "%'";

            DataRow[] dr = m_dtTable.Select(sCheck, "code");

            if (dr.Length == 0) { return; }

            // m_Products records the names of the matches visited so far.
            m_Products = new string[dr.Length];

            for (int i = 0; i < dr.Length; i++)
            {
                sName = dr[i]["name"].ToString();

                foreach (Object item in _Trv.Items)
                {
                    TreeViewItem currentContainer = _Trv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (currentContainer != null)
                    {
                        FindAll(currentContainer, dr[i]["name"].ToString(), dr[i]["code"].ToString(), _Trv);
                    }
                }

                m_Products[i] = dr[i]["name"].ToString();

                // No question follows the last match, so the loop ends there on its own.
                if (dr.Length > 0 && dr.Length - 1 != i)
                {
                    sMg = dr[i + 1]["name"].ToString();

                    if (MessageBox.Show("현재 검색된 상품명은 [" + sName + "] 입니다\n\n상품[" + sMg + "]도 검색하시겠습니까?\n\n[아니오]을 선택하시면 검색을 종료합니다!"
                        , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Escapes text for a DataTable LIKE pattern. Example: "50%" becomes "50[%]" and "O'Ring"
        /// becomes "O''Ring", so the user's % is matched literally and the quote does not end the
        /// string.
        /// </summary>
        private static string EscapeLikeValue(string _sValue)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in _sValue)
            {
                if (c == '[' || c == ']' || c == '*' || c == '%')
                {
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// TreeViewItem Finder
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind, string sKey, TreeView _Trv)
        {
            var someBoolean = true;
            foreach (object item in items.Items)
            {
                var Container = items.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
                if (Container != null)
                {
                    FindAll(Container, textToFind, sKey, _Trv);
                }
                TreeViewItem TvItem = Container as TreeViewItem;
                if (TvItem != null)
                {
                    if ((TvItem.Header as BomListTreeObject).name == textToFind)
                    {
                        if (someBoolean)
                        {
                            if ((TvItem.Header as BomListTreeObject).id.ToString() == sKey)
                            {
                                // Everything is expanded before selecting, but containers created
                                // by that expansion are not generated yet, so a match deep inside
                                // a collapsed branch may not be reached on this pass.
                                ExpandSubContainers(_Trv);
                                TvItem.IsSelected = true;
                                TvItem.Focus();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the checkbox and re-runs the partial or full expansion on trvBom only. Expansion
        /// only opens nodes, so unchecking the box does not collapse what is already open.
        /// </summary>
        private void chkPlus_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPlus", this.chkPlus.IsChecked.ToString());

            this.Cursor = Cursors.Wait;

            //동일펼침
            m_iPiVotNum = 0;

            this.ExpandSubContainers_Refresh(this.trvBom);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품수정
        /// </summary>
        private void ProdUpdate(TreeView _Trv)
        {
            string sSql = string.Empty;
            string sData = string.Empty;
            BomListTreeObject _TrdC = _Trv.SelectedItem as BomListTreeObject;

            if (_TrdC == null)
            {
                return;
            }

            string sNo = _TrdC.id.ToString();
            if (sNo == string.Empty)
            {
                return;
            }

            int iCode = 0;
            iCode = _TrdC.id;

            // set_yn comes back as text. "1" opens the set editor and "2" the box editor, each
            // only when its add-on flag from Window_Loaded is on. Any other value opens the normal
            // product editor.
            sSql = "SELECT a.set_yn FROM product_m AS a WHERE a.code = " + sNo;
            sData = GVar.Db.ExecuteScalar(sSql, false);

            if (sData == "1")
            {
                //세트상품
                if (this.m_bSetUseYn)
                {
                    // The editor mode, 1 here and 2 below, follows the set_yn value that chose the
                    // branch.
                    bool? result = new ProductSetSaveWindow(SaveMode.EDIT, 1) { Owner = Owner, Code = sNo }.ShowDialog();
                    // A cancelled or closed dialog returns false or null and leaves the tree as it
                    // is.
                    if (result == null || !(bool)result) { return; }
                    this.RefreshTreeView(iCode, _Trv);
                    return;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05874, Properties.Resources.Str01055);
                    return;
                }
            }
            else if (sData == "2")
            {
                //박스상품
                if (this.m_bBoxUseYn)
                {
                    bool? result = new ProductSetSaveWindow(SaveMode.EDIT, 2) { Owner = Owner, Code = sNo }.ShowDialog();
                    if (result == null || !(bool)result) { return; }
                    this.RefreshTreeView(iCode, _Trv);
                    return;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str05923, Properties.Resources.Str01055);
                    return;
                }
            }
            else
            {
                bool? result = new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = sNo }.ShowDialog();
                if (result == null || !(bool)result) { return; }
                this.RefreshTreeView(iCode, _Trv);
            }
        }

        /// <summary>
        /// A full reload rebuilds every node, so focus is found again by product id. An id of 0
        /// skips the notice and the focus search.
        /// </summary>
        private void RefreshTreeView(int _iId, TreeView _Trv)
        {
            this.Cursor = Cursors.Wait;

            this.RefreshTree_Only(_Trv);

            this.Cursor = Cursors.Arrow;

            if (_iId != 0)
            {
                FloatMsg.ShowMoment();

                // FindFocus_M reaches only generated containers, so a product deep in a branch
                // that is not expanded may stay unselected.
                this.FindFocus_M(_iId, _Trv);
            }
        }

        /// <summary>
        /// Returns the nearest visual ancestor of type TObject, starting with the child's parent
        /// rather than the child itself. It returns null when the child is null or no ancestor
        /// matches.
        /// </summary>
        private static TObject FindVisualParent<TObject>(UIElement child)
            where TObject : UIElement
        {
            if (child == null) { return null; }

            UIElement parent = VisualTreeHelper.GetParent(child) as UIElement;
            while (parent != null)
            {
                TObject found = parent as TObject;
                if (found != null) { return found; }
                else { parent = VisualTreeHelper.GetParent(parent) as UIElement; }
            }

            return null;
        }

        /// <summary>
        /// Walks up from the element under the mouse to the TreeViewItem that contains it, and
        /// returns that item's data object. It returns null when the pointer is not over an item.
        /// </summary>
        private BomListTreeObject GetNearestContainer(UIElement element)
        {
            // Walk up the element tree to the nearest tree view item.
            var container = element as TreeViewItem;
            // The element itself is tested first, then each visual parent. A walk that reaches the
            // top of the visual tree ends with null.
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }

            if (container == null) { return null; }

            return container.Header as BomListTreeObject;
        }

        /// <summary>
        /// A drop is refused onto the node itself or onto its current parent, because that would
        /// not change anything. Level does not matter here. Cycles and reverse links are checked
        /// later, in CommonTreeValid.
        /// </summary>
        private bool CheckDropTarget(BomListTreeObject _sourceItem, BomListTreeObject _targetItem)
        {
            bool _isEqual = false;

            // Either item being null refuses the drop.
            if (_sourceItem != null && _targetItem != null)
            {
                int iSourceCode = _sourceItem.lv;
                int iTargetCode = _targetItem.lv;

                if (_sourceItem.id == _targetItem.id)
                {
                    return false;
                }
                if (_sourceItem.parent_code == _targetItem.id)
                {
                    return false;
                }
                _isEqual = true;
            }
            return _isEqual;
        }

        /// <summary>
        /// A right-button press on the grid records where a possible drag starts, in grid
        /// coordinates.
        /// </summary>
        private void tableView_Prod_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                // Only a right-button press starts a drag. The position is stored so that small
                // moves under 10 px are not treated as drags.
                m_lastMouseDown = e.GetPosition(this.dataGrid_Prod);
            }
        }

        private void tableView_Prod_DragOver(object sender, DragEventArgs e)
        {
            // The product grid never accepts drops. It is only a drag source.
            e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Maps a grid row handle to the product code text. Negative handles, such as the one for
        /// no focused row, give null.
        /// </summary>
        private string GetRowKey_Prod(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }
            // The grid is bound to a DataTable, so each row object is a DataRowView.
            DataRow row = (this.dataGrid_Prod.GetRow(_rowHandle) as DataRowView).Row;
            return row["code"].ToString();
        }

        /// <summary>
        /// 상품목록
        /// </summary>        
        private void tableView_Prod_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentMouse = e.GetPosition(dataGrid_Prod);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        // The focused row is dragged, which is not always the row under the
                        // pointer.
                        string selRowKey = GetRowKey_Prod(dataGrid_Prod.View.FocusedRowHandle);

                        if (selRowKey == null) { return; }

                        //초기화
                        m_sourceItem = GetBomListTreeObject(int.Parse(selRowKey));

                        // A product that GetBomListTreeObject cannot load as exactly one row gives
                        // null, and no drag starts.
                        if (m_sourceItem != null)
                        {
                            // DoDragDrop blocks until the drop ends. m_targetItem is set by the
                            // tree's Drop handler, and is read only after that.
                            DragDropEffects dragdropeffects = DragDrop.DoDragDrop(this.dataGrid_Prod, m_sourceItem, DragDropEffects.Copy);
                            // Copy comes back only when a tree's Drop handler accepted the drop
                            // and stored m_targetItem.
                            if (dragdropeffects == DragDropEffects.Copy)
                            {
                                if (m_targetItem != null)
                                {
                                    switch (m_BomType)
                                    {
                                        case BomType.BOM:
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Bom);
                                            break;
                                        case BomType.SET:
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set);
                                            break;
                                        case BomType.BOX:
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box);
                                            break;
                                    }
                                    //초기화
                                    m_targetItem = null;
                                    // Both fields are cleared only after a handled drop. A drag
                                    // that ends elsewhere leaves m_sourceItem set until the next
                                    // drag replaces it.
                                    m_sourceItem = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception cc)
            {
                // Any exception from the drag or the copy is shown in a message box instead of
                // escaping the mouse handler.
                MessageBox.Show(cc.Message);
            }
        }

        /// <summary>
        /// Builds a fresh, unattached node for one product: level 0, parent 0, quantity 1, a "[x1
        /// unit]" name, and the current revision as seq. It returns null unless the query finds
        /// exactly one row.
        /// </summary>
        private BomListTreeObject GetBomListTreeObject(int _iCode)
        {
            string sSql = string.Empty;
            DataTable dt = null;
            BomListTreeObject _Td = null;

            sSql = "SELECT a.code, ";
            sSql += " CONCAT(a.code1,' ', a.name, ' [x1 ',a.unit,']') AS name, ";
            sSql += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSql += " , pt.name AS prod_type, a.code1 AS code1_real, a.name AS pname_real";
            sSql += " FROM product_m AS a";
            sSql += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            sSql += " WHERE a.code = " + _iCode.ToString();
            dt = GVar.Db.GetDataTable(sSql, true);

            if (dt == null) { return null; }

            if (dt.Rows.Count == 1)
            {
                DataRow row = dt.Rows[0];
                // Unlike rows built through m_dtTable, these nodes carry the product type name,
                // code1 and plain name.
                _Td = new BomListTreeObject(int.Parse(this.cmbBomListSeq.SelectedValue.ToString()), int.Parse(row["code"].ToString()), row["name"].ToString(), 0, 0, 1, row["prod_type"].ToString(), row["code1_real"].ToString(), row["pname_real"].ToString(), row["imgurl"].ToString());
            }

            return _Td;
        }
        /// <summary>
        /// 복사, 이동
        /// </summary>
        private void CopyORMoveItem(BomListTreeObject _sourceItem, BomListTreeObject _targetItem, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList, int _iType = 0)
        {
            bool bCopyYn = true;
            bool bExistenceYn = false;

            int iSourceCode = _sourceItem.id;
            int iTargetCode = _targetItem.id;
            int iTargetLv = _targetItem.lv;
            double dAddCnt = 1;
            int ii = 0;
            string sMg = string.Empty;
            bool bCancel = false;

            // Runs the database checks first. It also reports whether the link already exists, in
            // bExistenceYn.
            if (!this.CommonTreeValid(iSourceCode, iTargetCode, iTargetLv, out bExistenceYn)) { return; }

            //최초저장
            if (iTargetCode == 0)
            {
                // A drop on the ROOT stops at once when the product is already shown at level 0.
                if (this.TreeExistYn_Bom(iSourceCode, iTargetCode, iTargetLv, _dataList))
                {
                    return;
                }
            }

            // For tree drags, type 2 becomes add-only when the target is the root or the source is
            // top-level. It becomes move-only when a child is dropped onto a parent that already
            // holds it. Otherwise it stays 2, and the user chooses.
            if (_iType == 2)//자동선택
            {
                if (iTargetCode == 0)
                {
                    if (bExistenceYn)
                    {
                        _iType = 3;  /*추가만*/
                    }
                    else
                    {
                        // Root target with no saved components: a product already among the root's
                        // children is not added twice.
                        for (ii = 0; ii < _targetItem.Children.Count; ii++)
                        {
                            if (_targetItem.Children[ii].id.ToString() == iSourceCode.ToString())
                            {
                                return;
                            }
                        }
                        _iType = 3;  /*추가만*/
                    }
                }
                else
                {
                    // A top-level source has no parent link to move away from, so it can only be
                    // copied.
                    if (_sourceItem._lv == 0)
                    {
                        _iType = 3;  /*추가*/
                    }
                    else
                    {
                        if (bExistenceYn)
                        {
                            _iType = 4;  /*이동*/
                        }
                    }
                }
            }


            // The chosen type becomes bCopyYn: true adds a link, false moves it.
            if (_iType == 0)
            {
                //상품조회 및 추가시 추천수량 팝업
                bCopyYn = true;
            }
            else if (_iType == 1)
            {
                //상품조회 및 추가시 추천수량 팝업 정지
                bCopyYn = false;
            }
            else if (_iType == 2)
            {
                //자동선택
                if (MessageBox.Show("선택한 상품으로 이동하시겠습니까?\n\n복사하시겠습니까?\n\n[예]선택시 이동, [아니오]선택시 복사", string.Empty, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Yes means move, and No means copy.
                    bCopyYn = false;
                }
                else
                {
                    bCopyYn = true;
                }
            }
            else if (_iType == 3)
            {
                //추가만
                bCopyYn = true;
            }
            else if (_iType == 4)
            {
                //이동만
                bCopyYn = false;
            }

            // The confirmation text depends on whether the action adds or moves.
            if (bCopyYn)
            {
                sMg = "정말 상품을 [추가]하시겠습니까?\n\n해당위치에 실데이터가 있는경우에는\n[표시]만 되며 없는경우에는 [저장 및 표시]가 됩니다.";
            }
            else
            {
                sMg = "정말 상품을 [이동처리]하시겠습니까?";
            }

            // Despite the name, bCancel true means "go ahead". Types 3 and 4 skip the
            // confirmation.
            if (_iType == 3)
            {
                //추가만
                bCancel = true;
            }
            else if (_iType == 4)
            {
                //이동만
                bCancel = true;
            }
            else if (MessageBox.Show(sMg, "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                bCancel = true;
            }

            if (!bCancel)
            {
                //취소
                return;
            }

            try
            {
                if (bCopyYn)
                {
                    //추가
                    if (iTargetCode == 0)
                    {
                        //최초저장시
                        if (bExistenceYn)
                        {
                            // A product with saved components is loaded under the ROOT with its
                            // whole tree. One without components is shown alone through AddNode,
                            // with no database write.
                            this.CreateRootNode(iSourceCode);
                        }
                        else
                        {
                            this.AddNode(_sourceItem, _targetItem, _dataList);
                        }
                    }
                    else
                    {
                        if (!bExistenceYn)
                        {
                            // The quantity is asked for only when the link is new. For an existing
                            // link the default of 1 is passed on.
                            double? tempAddCnt = InputBox.ShowNumeric(Owner, "추가할 수량을 입력하세요", 1, "확인", 0, true);
                            if (tempAddCnt == null)
                            {
                                // Cancelling the quantity prompt still adds, with quantity 1.
                                dAddCnt = 1;
                            }
                            else
                            {
                                dAddCnt = (double)tempAddCnt;
                            }
                        }
                        // The node's qty is the amount RefreshNode adds to an existing child's
                        // quantity in the view.
                        _sourceItem.qty = dAddCnt;
                        // SaveProd adds the amount to an existing row or inserts a new one.
                        // Example: an existing link of 2 with the default 1 is stored as 3, and
                        // RefreshNode shows 2 + 1 = 3.
                        if (this.SaveProd(iSourceCode, iTargetCode, dAddCnt))
                        {
                            this.RefreshNode(_sourceItem, _targetItem, _dataList);
                        }
                        else
                        {
                            // A failed save stops here, so the view is not patched. Only the qty
                            // already set on the dragged node has changed.
                            MessageBox.Show(Properties.Resources.Str08107, Properties.Resources.Str01055);
                            return;
                        }
                    }
                }
                else
                {
                    //이동
                    if (iTargetCode == 0)
                    {
                        //최초저장시
                        if (bExistenceYn)
                        {
                            this.CreateRootNode(iSourceCode);
                        }
                        else
                        {
                            this.AddNode(_sourceItem, _targetItem, _dataList);
                        }
                    }
                    else
                    {
                        // A move keeps the quantity the node already had.
                        dAddCnt = _sourceItem.qty;

                        // If the new parent already holds this product, SaveProd adds the moved
                        // quantity to it. Example: moving 2 onto a parent that already holds 3
                        // stores 5.
                        if (!this.SaveProd(iSourceCode, iTargetCode, dAddCnt))
                        {
                            MessageBox.Show(Properties.Resources.Str08107, Properties.Resources.Str01055);
                            return;
                        }

                        _sourceItem.qty = dAddCnt;
                        // Removes the old parent-child row in the database before the node is
                        // shown under the new target.
                        this.RemoveNode(_sourceItem, _dataList, true);
                        this.RefreshNode(_sourceItem, _targetItem, _dataList);
                    }
                }

                // A real target is expanded, so the added child is visible.
                if (_targetItem.id != 0)
                {
                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            this.ExpandNode(this.trvBom, _targetItem);
                            break;
                        case BomType.SET:
                            this.ExpandNode(this.trvSet, _targetItem);
                            break;
                        case BomType.BOX:
                            this.ExpandNode(this.trvBox, _targetItem);
                            break;
                    }
                }
                else if (bCopyYn && !bExistenceYn)
                {
                    // A new top-level product with no components is passed to the tab's LinkAdd
                    // method. Its id is not 0, so the BOM save dialog opens for it at once.
                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            this.LinkAddBomBtn(_sourceItem);
                            break;
                        case BomType.SET:
                            this.LinkAddSetBtn(_sourceItem);
                            break;
                        case BomType.BOX:
                            this.LinkAddBoxBtn(_sourceItem);
                            break;
                    }
                }
            }
            catch (Exception cc)
            {
                // Exceptions from the save and view steps end up here as a message. This handler
                // rolls nothing back, so steps done before the exception stay done.
                MessageBox.Show(cc.Message, "확인");
            }
        }

        /// <summary>
        /// Adds the node under the target as it is, with no database write. It sets parent_code and
        /// rewrites the quantity in the display name.
        /// </summary>
        private void AddNode(BomListTreeObject _sourceItem, BomListTreeObject _targetItem, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            _sourceItem.name = ChangePname(_sourceItem.name, _sourceItem.qty, _sourceItem.id);
            // parent_code is set, but lv and seq keep whatever the node already had.
            _sourceItem.parent_code = _targetItem.id;

            _targetItem.Children.Add(_sourceItem);
            _dataList.Add(_sourceItem);
        }

        /// <summary>
        /// Takes a node off its parent in the view. When _bDbDelYn is set, the parent-child row is
        /// deleted first, and a failed delete leaves the view unchanged. Top-level nodes (parent 0)
        /// are never removed here. Because every parent with the same id is visited, one call
        /// removes this child from each copy of that parent, at most one match per parent.
        /// </summary>
        private void RemoveNode(BomListTreeObject _sourceItem, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList, bool _bDbDelYn)
        {
            int i = 0;
            int j = 0;
            int iParent = 0;
            int iCode = 0;
            bool bOk = false;

            iParent = _sourceItem.parent_code;
            iCode = _sourceItem.id;

            if (iParent != 0)
            {
                if (_bDbDelYn)
                {
                    if (m_dbObject.DeleteRow_Bom((int)m_BomType, m_BomMode, iParent.ToString(), iCode.ToString(), (int)this.cmbBomListSeq.SelectedValue))
                    {
                        bOk = true;
                    }
                    else
                    {
                        bOk = false;
                    }
                }
                else
                {
                    bOk = true;
                }
                if (bOk)
                {
                    if (_dataList != null && _dataList.Count > 0)
                    {
                        // Copies of the child are collected first, because removing entries from
                        // _dataList would shift the indexes of the scan below.
                        BomListTreeObject[] dataListChildren = new BomListTreeObject[_dataList.Count];

                        for (i = 0; i < _dataList.Count; i++)
                        {
                            if (_dataList[i].id.ToString() == iCode.ToString())
                            {
                                dataListChildren[i] = _dataList[i];
                            }
                        }

                        for (i = 0; i < _dataList.Count; i++)
                        {
                            if (_dataList[i].id.ToString() == iParent.ToString())
                            {
                                for (j = 0; j < dataListChildren.Length; j++)
                                {
                                    if (dataListChildren[j] != null)
                                    {
                                        // A copy is removed only from a parent whose id matches
                                        // its parent_code. Its entry is then nulled, so it cannot
                                        // be removed twice.
                                        if (_dataList[i].id.ToString() == dataListChildren[j].parent_code.ToString())
                                        {
                                            if (_dataList[i].Children.Remove(dataListChildren[j]))
                                            {
                                                _dataList.Remove(dataListChildren[j]);
                                                dataListChildren[j] = null;
                                                // At most one copy is removed per parent entry
                                                // before the scan moves on.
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

        /// <summary>
        /// With a target, finds its container and expands it and everything below it. With no
        /// target, expands every node under parentContainer, waiting for lazy containers as
        /// ExpandSubContainers does.
        /// </summary>
        private void ExpandNode(ItemsControl parentContainer, BomListTreeObject _targetItem = null)
        {
            if (_targetItem != null)
            {
                // A target that is not found among the generated containers, or that has no
                // children, leaves the tree as it is.
                TreeViewItem tvItem = this.GetTreeViewItem(parentContainer, _targetItem) as TreeViewItem;
                if (tvItem != null)
                {
                    if (tvItem.Items.Count > 0)
                    {
                        tvItem.IsExpanded = true;

                        if (tvItem.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            EventHandler eh = null;
                            eh = delegate
                            {
                                if (tvItem.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    // After the target, the recursion continues with no target
                                    // item, so every descendant is expanded.
                                    ExpandNode(tvItem);
                                    tvItem.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            };

                            tvItem.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            ExpandNode(tvItem);
                        }
                    }
                }
            }
            else
            {
                foreach (Object item in parentContainer.Items)
                {
                    TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                    if (currentContainer == null || currentContainer.Items.Count <= 0) { continue; }
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                ExpandNode(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        };

                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        ExpandNode(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the source under every copy of the target in the flat list. If a copy already
        /// holds the product, that child is replaced by one whose quantity is the old one plus the
        /// added one. Example: an existing 2 plus an added 3 shows as 5. Otherwise a new child is
        /// added with the source quantity. Each new child is rebuilt from the database along with
        /// its own components.
        /// </summary>
        private void RefreshNode(BomListTreeObject _sourceItem, BomListTreeObject _targetItem, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            int p_id = _targetItem.id;
            int s_id = _sourceItem.id;

            int ii = 0;
            int jj = 0;

            double dSum = 0;

            for (ii = 0; ii < _dataList.Count; ii++)
            {
                bool bNewYn = false;
                // Every copy of the target in the flat list is updated, because the same parent
                // may appear under several nodes.
                if (_dataList[ii].id.ToString() == p_id.ToString())
                {
                    //부모노드이면
                    bNewYn = true;

                    if (_dataList[ii].Children.Count == 0)
                    {
                        bNewYn = true;
                    }
                    else
                    {
                        for (jj = 0; jj < _dataList[ii].Children.Count; jj++)
                        {
                            if (_dataList[ii].Children[jj].id.ToString() == s_id.ToString())
                            {
                                // Example: a child shown with qty 2 plus an added 3 gives dSum 5.
                                // The old node is removed from the parent and from the flat list,
                                // and then replaced.
                                dSum = _dataList[ii].Children[jj].qty + _sourceItem.qty;

                                BomListTreeObject dataListChildren = _dataList[ii].Children[jj];
                                if (_dataList[ii].Children.Remove(dataListChildren))
                                {
                                    _dataList.Remove(dataListChildren);
                                    dataListChildren = null;

                                    // The replacement sits one level below this copy of the
                                    // parent. Its name is rewritten by ChangePname with the summed
                                    // quantity.
                                    BomListTreeObject _TrdC = new BomListTreeObject(_sourceItem.seq, _sourceItem.id, this.ChangePname(_sourceItem.name, dSum, _sourceItem.id), _dataList[ii].lv + 1, p_id
                                        , dSum, _sourceItem.prod_type, _sourceItem.code1_real, _sourceItem.pname_real, _sourceItem.imgurl);

                                    AddNodeWithChildren(_dataList[ii], _TrdC);

                                    bNewYn = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (bNewYn)
                    {
                        // A parent copy that does not hold this product gets a new child with just
                        // the added quantity.
                        BomListTreeObject _TrdC = new BomListTreeObject(_sourceItem.seq, _sourceItem.id, this.ChangePname(_sourceItem.name, _sourceItem.qty, _sourceItem.id), _dataList[ii].lv + 1, p_id
                                        , _sourceItem.qty, _sourceItem.prod_type, _sourceItem.code1_real, _sourceItem.pname_real, _sourceItem.imgurl);
                        AddNodeWithChildren(_dataList[ii], _TrdC);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the subtree of _TrdC. Row 0 of the rebuilt table is _TrdC itself, which is added
        /// under _TrdP only when a parent is given, and the later rows are hung by GetParentIndex.
        /// With no parent, only the descendants are re-added under the existing copies of _TrdC.
        /// </summary>
        private void AddNodeWithChildren(BomListTreeObject _TrdP = null, BomListTreeObject _TrdC = null)
        {
            bool bFlag = true;

            // m_dtTable is replaced with only this subtree, so FindItem afterwards searches only
            // these rows until the next full refresh.
            m_dtTable = null;
            // SetEmptyTreeTable drops whatever m_dtTable held before this call.
            this.SetEmptyTreeTable();
            int ii = 0;
            // The subtree is rebuilt from _TrdC's own level and parent, so child rows get levels
            // that fit under it. The path set stops cycles here as it does in a full load.
            this.TreeDataTableSet_Only(_TrdC.id, _TrdC.name, _TrdC.parent_code, _TrdC.qty, _TrdC.lv, 0, _TrdC.imgurl);

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(Owner, "LIST 출력중..", m_dtTable.Rows.Count);
            for (int i = ii; i < m_dtTable.Rows.Count; i++)
            {
                if (bFlag)
                {
                    // Row 0 is _TrdC itself. It is attached only when a parent is given, and with
                    // no parent it is skipped because it is already shown.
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
                    bFlag = false;
                }
                else
                {
                    DataRow row = m_dtTable.Rows[i];
                    // Every later row is a descendant. It goes under the flat-list entry that
                    // GetParentIndex returns, as in TreeSpreadSheet_Only.
                    BomListTreeObject _TrdChild = new BomListTreeObject(int.Parse(this.cmbBomListSeq.SelectedValue.ToString()), int.Parse(row["code"].ToString()), row["name"].ToString(), int.Parse(row["lv"].ToString()), int.Parse(row["parent_code"].ToString()), double.Parse(row["qty"].ToString()), row["prod_type"].ToString(), row["code1_real"].ToString(), row["pname_real"].ToString(), row["imgurl"].ToString());

                    switch (m_BomType)
                    {
                        case BomType.BOM:
                            this._dataList_Bom[this.GetParentIndex(row, this._dataList_Bom)].Children.Add(_TrdChild);
                            _dataList_Bom.Add(_TrdChild);
                            break;
                        case BomType.SET:
                            this._dataList_Set[this.GetParentIndex(row, this._dataList_Set)].Children.Add(_TrdChild);
                            _dataList_Set.Add(_TrdChild);
                            break;
                        case BomType.BOX:
                            this._dataList_Box[this.GetParentIndex(row, this._dataList_Box)].Children.Add(_TrdChild);
                            _dataList_Box.Add(_TrdChild);
                            break;
                    }
                }
                pd.Increase();
            }
            pd.Close();
        }

        /// <summary>
        /// Depth-first search for the container of _targetItem. Each level asks its own generator,
        /// because a generator only knows its direct items. It returns null when the item sits
        /// inside a branch that has not been generated.
        /// </summary>
        private ItemsControl GetTreeViewItem(ItemsControl parentContainer, BomListTreeObject _targetItem)
        {
            TreeViewItem returndata = null;

            foreach (Object item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                // tvItem is non-null only when _targetItem is a direct item of this container, and
                // it then equals that item's container in the loop.
                TreeViewItem tvItem = parentContainer.ItemContainerGenerator.ContainerFromItem(_targetItem) as TreeViewItem;

                if (currentContainer == tvItem)
                {
                    returndata = currentContainer;
                }
                else
                {
                    // Otherwise the search goes one level down, through this item's container.
                    returndata = this.GetTreeViewItem(currentContainer, _targetItem) as TreeViewItem;
                }

                if (returndata != null) //Optimization to stop the loops once you find what you are looking for
                {
                    break;
                }
            }
            return returndata;
        }

        /// <summary>
        /// 이동가능여부
        /// </summary>
        private bool CommonTreeValid(int _iSourceCode, int _iTargetCode, int _iTargetLv, out bool _bExistenceYn)
        {
            string sSql = string.Empty;
            _bExistenceYn = false;

            // Dropping a product on itself is refused at once, with no message.
            if (_iSourceCode == _iTargetCode)
            {
                return false;
            }

            //아이템 재사용여부
            if (_iTargetCode == 0)
            {
                // For the ROOT, existence means the product already has components saved in this
                // type and revision.
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                sSql += " AND a.pcode = " + _iSourceCode.ToString();
            }
            else
            {
                // For a real target, existence means the target already lists the source as a
                // component.
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " and a.pcode = " + _iTargetCode.ToString();
                sSql += " and a.pscode = " + _iSourceCode.ToString();

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();
            }

            if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
            {
                _bExistenceYn = true;
            }

            //토탈계상여부
            if (_iTargetCode > 0)
            {
                // A saved link in the other direction, the source already holding the target,
                // would make each the other's component, so the drop is refused with a message.
                sSql = "SELECT COUNT(*) AS cnt";
                sSql += " FROM " + m_sMainTable + " AS a";
                sSql += " WHERE";
                sSql += " a.bomtype = " + ((int)m_BomType).ToString();
                sSql += " and a.pcode = " + _iSourceCode.ToString();
                sSql += " and a.pscode = " + _iTargetCode.ToString();

                //최근 BOM 리스트
                sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

                if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sSql, false)) > 0)
                {
                    MessageBox.Show(Properties.Resources.Str08116, Properties.Resources.Str01055);
                    return false;
                }
            }

            //순환참조여부
            if (_iTargetCode > 0)
            {
                // The deeper cycle check is handed the table, type and revision. A true result
                // refuses the drop.
                if (BomListTable.NodeRepeatCheck(_iTargetCode, _iSourceCode, this.m_sMainTable, this.m_BomType, (int)this.cmbBomListSeq.SelectedValue))
                {
                    MessageBox.Show(Properties.Resources.Str08108, Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 트리뷰 기존데이터 체크
        /// </summary>
        private bool TreeExistYn_Bom(int _iSourceCode, int _iTargetCode, int _iTargetLv, System.Collections.ObjectModel.ObservableCollection<BomListTreeObject> _dataList)
        {
            bool bFlag = false;
            int ii = 0;

            //최초저장
            if (_iTargetCode == 0)
            {
                for (ii = 0; ii < _dataList.Count; ii++)
                {
                    if (_dataList[ii].id.ToString() == _iSourceCode.ToString() && _dataList[ii].lv == 0)
                    {
                        bFlag = true;
                        break;
                    }
                }
            }
            else
            {
                for (ii = 0; ii < _dataList.Count; ii++)
                {
                    if (_dataList[ii].id.ToString() == _iSourceCode.ToString() && _dataList[ii].lv == _iTargetLv + 1)
                    {
                        if (_dataList[ii].parent_code.ToString() == _iTargetCode.ToString())
                        {
                            bFlag = true;
                            break;
                        }
                    }
                }
            }
            return bFlag;
        }

        /// <summary>
        /// 저장
        /// </summary>
        private bool SaveProd(int _iSourceCode, int _iTargetCode, double _dAddCnt)
        {
            m_SaveTable = null;

            this.LoadDataTable(_iSourceCode, _iTargetCode);

            // A null table means the read failed, so the method shows the message and returns
            // false.
            if (m_SaveTable == null)
            {
                MessageBox.Show(Properties.Resources.Str08107, Properties.Resources.Str01055);
                return false;
            }

            if (m_SaveTable.Rows.Count > 0)
            {
                // Example: a stored qty of 2 with _dAddCnt 3 becomes 5.
                m_SaveTable.Rows[0]["qty"] = GMod.ConvertToDouble(m_SaveTable.Rows[0]["qty"].ToString()) + _dAddCnt;
                m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_SaveTable.AcceptChanges();
                return m_dbObject.UpdateRow(m_SaveTable.Rows[0]);
            }
            else
            {
                // GetNewRow adds the blank row that the lines below fill at index 0.
                m_dbObject.GetNewRow(m_SaveTable);
                m_SaveTable.Rows[0]["bomtype"] = (int)m_BomType;
                m_SaveTable.Rows[0]["pcode"] = _iTargetCode;
                m_SaveTable.Rows[0]["pscode"] = _iSourceCode;
                m_SaveTable.Rows[0]["seq"] = this.cmbBomListSeq.SelectedValue;
                m_SaveTable.Rows[0]["qty"] = _dAddCnt;
                m_SaveTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_SaveTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                // AcceptChanges runs before InsertRow, the same order SaveLink uses, so the insert
                // works from the row values.
                m_SaveTable.AcceptChanges();

                if (!m_dbObject.InsertRow(m_SaveTable.Rows[0]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the link row for one parent and component, under the current type and revision,
        /// into m_SaveTable.
        /// </summary>
        private void LoadDataTable(int _iSourceCode, int _iTargetCode)
        {
            string sSql = string.Empty;

            sSql = "SELECT * FROM " + m_sMainTable + " AS a";
            sSql += " WHERE";
            sSql += " a.bomtype = " + ((int)m_BomType).ToString();
            sSql += " and a.pcode = " + _iTargetCode.ToString();
            sSql += " and a.pscode = " + _iSourceCode.ToString();
            //최근 BOM 리스트
            sSql += " AND a.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

            m_SaveTable = GVar.Db.GetDataTable(sSql, true);
        }

        /// <summary>
        /// Loads one product's whole component tree, adds it to m_dtTable after the rows already
        /// there, and builds only those new rows into the current tab's tree. The join with the BOM
        /// table means a product with no components in this revision loads nothing.
        /// </summary>
        private void CreateRootNode(int _iSourceCode)
        {
            string sSql = string.Empty;
            DataTable dt = null;

            sSql = "SELECT";
            sSql += " a.code,";
            sSql += " CONCAT(a.code1,' ', a.name, ' [x1 ',a.unit,']') AS name,";
            sSql += " CASE pt.img WHEN '' THEN '/Images/상품_32.png' ELSE pt.img END AS imgurl";
            sSql += " FROM product_m AS a";

            sSql += " INNER JOIN ";
            sSql += " (";
            sSql += " SELECT bl.pcode";
            sSql += " FROM " + m_sMainTable + " AS bl";
            sSql += " WHERE";
            sSql += " bl.bomtype = " + ((int)m_BomType).ToString();

            //최근 BOM 리스트
            sSql += " AND bl.seq = " + this.cmbBomListSeq.SelectedValue?.ToString();

            sSql += " GROUP BY bl.pcode) AS bom ON a.code = bom.pcode";

            sSql += " INNER JOIN product_type AS pt ON a.prod_type = pt.code";
            sSql += " WHERE a.code = " + _iSourceCode.ToString();
            dt = GVar.Db.GetDataTable(sSql, true);

            if (dt == null) { return; }
            if (dt.Rows.Count == 0) { return; }

            // iStart marks where the new rows begin, so nodes that are already shown are not added
            // twice.
            int iStart;
            // m_dtTable is null after a refresh that found nothing. In that case the table is
            // created here, and the new rows start at 0.
            if (m_dtTable == null)
            {
                //LIST 트리구조
                this.SetEmptyTreeTable();
                iStart = 0;
            }
            else
            {
                iStart = m_dtTable.Rows.Count;
            }

            int ii;
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(Owner, "LIST 갱신중..", dt.Rows.Count);
            for (ii = 0; ii < dt.Rows.Count; ii++)
            {
                DataRow row = dt.Rows[ii];
                // The row lands at level 0 with parent 0, so it hangs under the ROOT. m_hsBomPath
                // is not cleared here because it is empty between builds.
                this.TreeDataTableSet_Only(int.Parse(row["code"].ToString()), row["name"].ToString(), 0, 0, 0, 0, row["imgurl"].ToString());
                pd.Increase();
            }
            pd.Close();

            MjWpfForms.ProgressDialog pd1 = new MjWpfForms.ProgressDialog();
            pd1.Show(Owner, "LIST 출력중..", m_dtTable.Rows.Count);
            // Each new row goes through GetParentIndex, as in TreeSpreadSheet_Only. The progress
            // total counts the whole table even though the loop starts at iStart.
            for (ii = iStart; ii < m_dtTable.Rows.Count; ii++)
            {
                DataRow row = m_dtTable.Rows[ii];
                BomListTreeObject _TrdChild = new BomListTreeObject(int.Parse(this.cmbBomListSeq.SelectedValue.ToString()), int.Parse(row["code"].ToString()), row["name"].ToString(), int.Parse(row["lv"].ToString()), int.Parse(row["parent_code"].ToString()), double.Parse(row["qty"].ToString()), row["prod_type"].ToString(), row["code1_real"].ToString(), row["pname_real"].ToString(), row["imgurl"].ToString());

                switch (m_BomType)
                {
                    case BomType.BOM:
                        this._dataList_Bom[this.GetParentIndex(row, this._dataList_Bom)].Children.Add(_TrdChild);
                        _dataList_Bom.Add(_TrdChild);
                        break;
                    case BomType.SET:
                        this._dataList_Set[this.GetParentIndex(row, this._dataList_Set)].Children.Add(_TrdChild);
                        _dataList_Set.Add(_TrdChild);
                        break;
                    case BomType.BOX:
                        this._dataList_Box[this.GetParentIndex(row, this._dataList_Box)].Children.Add(_TrdChild);
                        _dataList_Box.Add(_TrdChild);
                        break;
                }
                pd1.Increase();
            }
            pd1.Close();
        }

        /// <summary>
        /// Rewrites the quantity part of a display name, using the unit read fresh from product_m.
        /// Example: "A100 Bolt [x1 EA]" with quantity 4 becomes "A100 Bolt [x4 EA]". The name must
        /// contain "[x", or Substring throws.
        /// </summary>
        private string ChangePname(string sPname, double dQty, int _iPcode)
        {
            string sPname1 = sPname;
            string sSql = string.Empty;
            string sUnit = string.Empty;

            sSql = "SELECT unit FROM product_m WHERE code = " + _iPcode.ToString();
            // The unit is read with one query on each call, so the name follows the unit stored
            // now, not the one in the old name.
            sUnit = GVar.Db.ExecuteScalar(sSql, false);

            // An empty name comes back unchanged.
            if (sPname.Length > 0)
            {
                int iLastIndex = sPname.IndexOf("[x");
                // Everything before the first "[x" is kept and the rest is rebuilt. The quantity
                // is written by double.ToString under the current culture.
                sPname1 = sPname.Substring(0, iLastIndex) + "[x" + dQty.ToString() + " " + sUnit + "]";
            }

            return sPname1;
        }

        /// <summary>
        /// The tab index picks which bomtype every shared query, save and delete uses, so the tab
        /// order must stay BOM, set, box.
        /// </summary>
        private void myTabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing tabs only switches the type. The trees are not reloaded here, so each tab
            // shows what it last loaded.
            switch (this.myTabMain.SelectedIndex)
            {
                case 0:
                    m_BomType = BomType.BOM;
                    break;
                case 1:
                    m_BomType = BomType.SET;
                    break;
                case 2:
                    m_BomType = BomType.BOX;
                    break;
                default:
                    m_BomType = BomType.BOM;
                    break;
            }
        }

        /// <summary>
        /// Selecting a node in the BOM tree fills the detail panel. The set and box trees have
        /// twins of this handler.
        /// </summary>
        private void trvBom_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            this.RefreshSheet(this.trvBom);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Double-clicking any node except the ROOT opens the product editor for it.
        /// </summary>
        private void trvBom_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject _TrdC = this.trvBom.SelectedItem as BomListTreeObject;

            if (_TrdC == null)
            {
                return;
            }

            if (_TrdC.id == 0)
            {
                return;
            }

            this.ProdUpdate(this.trvBom);
        }

        #region 드래그앤드랍
        /// <summary>
        /// A tree-internal drag is shown as Move only after the pointer has left a 10-pixel square
        /// around the last right press and the node under it passes CheckDropTarget.
        /// </summary>
        private void trvBom_DragOver(object sender, DragEventArgs e)
        {
            // A drag from the product grid offers only Copy, and a drag inside the tree offers
            // only Move. AllowedEffects tells the two apart.
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {

                // Errors while finding the target are swallowed, and the effect is left as it was.
                try
                {
                    Point currentMouse = e.GetPosition(trvBom);

                    // m_lastMouseDown is relative to whichever control was right-clicked last, so
                    // the measured distance is only meaningful within the same tree.
                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        BomListTreeObject target = GetNearestContainer(e.OriginalSource as UIElement);

                        if (this.CheckDropTarget(m_sourceItem, target))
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
        }

        /// <summary>
        /// Drops on the tree only record the target item. The matching MouseMove, in the grid or
        /// the tree, does the work after DoDragDrop returns.
        /// </summary>
        private void trvBom_Drop(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    // The effect starts as None and becomes Copy only when both source and target
                    // are known. That result is what tells the grid's MouseMove to act.
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    // Only the target is stored here. The copy or move runs in the source's
                    // MouseMove, after DoDragDrop returns.
                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
                        e.Effects = DragDropEffects.Copy;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Same for a tree-internal drag, with Move as the signal to trvBom_MouseMove.
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
                        e.Effects = DragDropEffects.Move;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Right-drag inside the BOM tree. After a 10-pixel move, the selected node is dragged, and
        /// on a Move result CopyORMoveItem runs with type 2.
        /// </summary>
        private void trvBom_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentMouse = e.GetPosition(trvBom);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        // Initialize the drag & drop operation
                        m_sourceItem = (BomListTreeObject)trvBom.SelectedItem;

                        if (m_sourceItem != null)
                        {
                            // The drag payload is only a formality. The handlers use the
                            // m_sourceItem and m_targetItem fields.
                            DragDropEffects dragdropeffects = DragDrop.DoDragDrop(this.trvBom, this.trvBom.SelectedValue, DragDropEffects.Move);

                            if (dragdropeffects == DragDropEffects.Move)
                            {
                                if (m_targetItem != null)
                                {
                                    try
                                    {
                                        if (m_sourceItem.lv == 0)
                                        {
                                            // A top-level node dropped on the root placeholder
                                            // would stay where it is, so the drag is dropped with
                                            // no change.
                                            if (m_targetItem.lv == -1)
                                            {
                                                //루트
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                                return;
                                            }
                                            else
                                            {
                                                // Type 2 lets CopyORMoveItem choose add-only or
                                                // move-only, or ask the user.
                                                this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Bom, 2);
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                            }
                                        }
                                        else
                                        {
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Bom, 2);
                                            m_targetItem = null;
                                            m_sourceItem = null;
                                        }
                                    }
                                    catch (Exception bb)
                                    {
                                        MessageBox.Show(bb.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception cc)
            {
                MessageBox.Show(cc.Message);
            }
        }
        /// <summary>
        /// Records the right-press position in trvBom coordinates, for the drag threshold.
        /// </summary>
        private void trvBom_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                m_lastMouseDown = e.GetPosition(trvBom);
            }
        }


        /// <summary>
        /// Set-tree twin of trvBom_SelectedItemChanged.
        /// </summary>
        private void trvSet_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            this.RefreshSheet(this.trvSet);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Set-tree twin of trvBom_PreviewMouseDoubleClick.
        /// </summary>
        private void trvSet_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject _TrdC = this.trvSet.SelectedItem as BomListTreeObject;

            if (_TrdC == null)
            {
                return;
            }

            if (_TrdC.id == 0)
            {
                return;
            }

            this.ProdUpdate(this.trvSet);
        }
        #region 드래그앤드랍

        /// <summary>
        /// Set-tree twin of trvBom_DragOver, measuring against trvSet.
        /// </summary>
        private void trvSet_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {

                try
                {
                    Point currentMouse = e.GetPosition(trvSet);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        BomListTreeObject target = GetNearestContainer(e.OriginalSource as UIElement);

                        if (this.CheckDropTarget(m_sourceItem, target))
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
        }

        /// <summary>
        /// Set-tree twin of trvBom_Drop.
        /// </summary>
        private void trvSet_Drop(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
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

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
                        e.Effects = DragDropEffects.Move;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Set-tree twin of trvBom_MouseMove, passing _dataList_Set to CopyORMoveItem.
        /// </summary>
        private void trvSet_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentMouse = e.GetPosition(trvSet);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        // Initialize the drag & drop operation
                        m_sourceItem = (BomListTreeObject)trvSet.SelectedItem;

                        if (m_sourceItem != null)
                        {
                            DragDropEffects dragdropeffects = DragDrop.DoDragDrop(this.trvSet, this.trvSet.SelectedValue, DragDropEffects.Move);

                            if (dragdropeffects == DragDropEffects.Move)
                            {
                                if (m_targetItem != null)
                                {
                                    try
                                    {
                                        if (m_sourceItem.lv == 0)
                                        {
                                            if (m_targetItem.lv == -1)
                                            {
                                                //루트
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                                return;
                                            }
                                            else
                                            {
                                                this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set, 2);
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                            }
                                        }
                                        else
                                        {
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Set, 2);
                                            m_targetItem = null;
                                            m_sourceItem = null;
                                        }
                                    }
                                    catch (Exception bb)
                                    {
                                        MessageBox.Show(bb.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception cc)
            {
                MessageBox.Show(cc.Message);
            }
        }
        /// <summary>
        /// Right-press position in trvSet coordinates.
        /// </summary>
        private void trvSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                m_lastMouseDown = e.GetPosition(trvSet);
            }
        }
        #endregion
        #endregion


        #region 박스
        /// <summary>
        /// Box-tree twin of trvBom_SelectedItemChanged.
        /// </summary>
        private void trvBox_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            this.RefreshSheet(this.trvBox);

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Box-tree twin of trvBom_PreviewMouseDoubleClick.
        /// </summary>
        private void trvBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BomListTreeObject _TrdC = this.trvBox.SelectedItem as BomListTreeObject;

            if (_TrdC == null)
            {
                return;
            }

            if (_TrdC.id == 0)
            {
                return;
            }

            this.ProdUpdate(this.trvBox);
        }
        #region 드래그앤드랍

        /// <summary>
        /// Box-tree twin of trvBom_DragOver, measuring against trvBox.
        /// </summary>
        private void trvBox_DragOver(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {

                try
                {
                    Point currentMouse = e.GetPosition(trvBox);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        BomListTreeObject target = GetNearestContainer(e.OriginalSource as UIElement);

                        if (this.CheckDropTarget(m_sourceItem, target))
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
        }

        /// <summary>
        /// Box-tree twin of trvBom_Drop.
        /// </summary>
        private void trvBox_Drop(object sender, DragEventArgs e)
        {
            if (e.AllowedEffects == DragDropEffects.Copy)
            {
                try
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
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

                    // Verify that this is a valid drop and then store the drop target
                    BomListTreeObject targetItem = GetNearestContainer(e.OriginalSource as UIElement);

                    if (targetItem != null && m_sourceItem != null)
                    {
                        m_targetItem = targetItem;
                        e.Effects = DragDropEffects.Move;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Box-tree twin of trvBom_MouseMove, passing _dataList_Box to CopyORMoveItem.
        /// </summary>
        private void trvBox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.RightButton == MouseButtonState.Pressed)
                {
                    Point currentMouse = e.GetPosition(trvBox);

                    if ((Math.Abs(currentMouse.X - m_lastMouseDown.X) > 10.0) ||
                        (Math.Abs(currentMouse.Y - m_lastMouseDown.Y) > 10.0))
                    {
                        // Initialize the drag & drop operation
                        m_sourceItem = (BomListTreeObject)trvBox.SelectedItem;

                        if (m_sourceItem != null)
                        {
                            DragDropEffects dragdropeffects = DragDrop.DoDragDrop(this.trvBox, this.trvBox.SelectedValue, DragDropEffects.Move);

                            if (dragdropeffects == DragDropEffects.Move)
                            {
                                if (m_targetItem != null)
                                {
                                    try
                                    {
                                        if (m_sourceItem.lv == 0)
                                        {
                                            if (m_targetItem.lv == -1)
                                            {
                                                //루트
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                                return;
                                            }
                                            else
                                            {
                                                this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box, 2);
                                                m_targetItem = null;
                                                m_sourceItem = null;
                                            }
                                        }
                                        else
                                        {
                                            this.CopyORMoveItem(m_sourceItem, m_targetItem, _dataList_Box, 2);
                                            m_targetItem = null;
                                            m_sourceItem = null;
                                        }
                                    }
                                    catch (Exception bb)
                                    {
                                        MessageBox.Show(bb.Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception cc)
            {
                MessageBox.Show(cc.Message);
            }
        }
        /// <summary>
        /// Right-press position in trvBox coordinates.
        /// </summary>
        private void trvBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                m_lastMouseDown = e.GetPosition(this.trvBox);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Opens the revision manager for this mode, and refills the revision combo after an OK.
        /// </summary>
        private void btnBomListSeq_Click(object sender, RoutedEventArgs e)
        {
            bool? result = new BomListSeqManageWindow(m_BomMode) { Owner = this.Owner }.ShowDialog();
            if (result == true)
            {
                // Refills the combo and keeps the current revision selected after the manage
                // dialog changes the list.
                FillComboBoxUtil.Fill(this.cmbBomListSeq, BomListSeqTable.GetFillComboBoxData(m_BomMode), FillComboBoxUtil.TopItemType.NONE, this.cmbBomListSeq.SelectedValue);
            }
        }

        /// <summary>
        /// Every tree is refreshed for the new revision, each under its own type.
        /// </summary>
        private void cmbBomListSeq_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbBomListSeq.Items.Count == 0) { return; }

            this.Cursor = Cursors.Wait;
            // m_BomType is switched for each tree because RefreshTree_Only and its queries read
            // the type from it. BOM runs last, so m_dtTable ends up holding the BOM rows, or null,
            // that FindItem searches. The tab's own type is restored at the end.
            BomType bomTypeOrg = m_BomType;
            m_BomType = BomType.SET;
            this.RefreshTree_Only(this.trvSet);
            m_BomType = BomType.BOX;
            this.RefreshTree_Only(this.trvBox);
            m_BomType = BomType.BOM;
            this.RefreshTree_Only(this.trvBom);
            m_BomType = bomTypeOrg;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// A failed or cleared search saves customer code "0".
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            string sCode = "0";
            if (succ)
            {
                // Code is the code of the customer that was found.
                sCode = this.fbCustomer.Code;
            }
            SaveLink(0, sCode);
        }

        /// <summary>
        /// A failed or cleared process search passes an empty string, which SaveLink stores as
        /// process 1.
        /// </summary>
        private void fbMftType_AfterFind(object sender, bool succ)
        {
            string sCode = "";
            if (succ)
            {
                sCode = this.fbMftType.Code;
            }
            SaveLink(1, sCode);
        }

        /// <summary>
        /// Saves the customer (_iType 0) or the process (_iType 1) link for the product in txtCode,
        /// for the current type and revision. With no link row, a new one is inserted. The process
        /// defaults to 1, and the customer to 0, when only the other field is given. An existing
        /// row has only the requested field changed. m_BomLink must have been loaded by SetBomLink
        /// first.
        /// </summary>
        private bool SaveLink(int _iType, string _sData)
        {
            // The row count tells a new link from an existing one. m_BomLink is null until
            // SetBomLink loads it, which is why the link boxes start disabled.
            if (m_BomLink.Rows.Count == 0)
            {
                m_dbLink.GetNewRow(m_BomLink);
                m_BomLink.Rows[0]["bomtype"] = (int)m_BomType;
                // pcode is the product code that Select_Base put in txtCode.
                m_BomLink.Rows[0]["pcode"] = this.txtCode.Content;
                // seq is the revision selected now, the same one SetBomLink filtered on.
                m_BomLink.Rows[0]["seq"] = this.cmbBomListSeq.SelectedValue;
                if (_iType == 0)
                {
                    m_BomLink.Rows[0]["ord_ccode"] = _sData;
                    m_BomLink.Rows[0]["mft_code"] = 1;

                    // The process box is kept in step with the default process 1 written to the
                    // new row.
                    this.fbMftType.SetTextCode(1, "조립공정");

                }
                else
                {
                    // A new row created from the process box gets customer 0, the same code a
                    // cleared customer search saves.
                    m_BomLink.Rows[0]["ord_ccode"] = 0;
                    if (_sData == "")
                    {
                        m_BomLink.Rows[0]["mft_code"] = 1;
                    }
                    else
                    {
                        m_BomLink.Rows[0]["mft_code"] = _sData;
                    }
                }
                m_BomLink.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_BomLink.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                // AcceptChanges runs before the insert or update call, so m_dbLink works from the
                // row values rather than the DataRow state.
                m_BomLink.AcceptChanges();
                // A failed insert returns false, and the new row stays in m_BomLink.
                if (!m_dbLink.InsertRow(m_BomLink.Rows[0]))
                {
                    return false;
                }
            }
            else
            {
                if (_iType == 0)
                {
                    m_BomLink.Rows[0]["ord_ccode"] = _sData;
                }
                else
                {
                    if (_sData == "")
                    {
                        m_BomLink.Rows[0]["mft_code"] = 1;
                    }
                    else
                    {
                        m_BomLink.Rows[0]["mft_code"] = _sData;
                    }
                }
                // Only the changed field and the updater are set, so the creator stays as stored.
                m_BomLink.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_BomLink.AcceptChanges();
                // A failed update returns false, with the changed values still in m_BomLink.
                if (!m_dbLink.UpdateRow(m_BomLink.Rows[0]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
