/*
 * Shows a product-category tree beside a grid and, when a lowest-level category (lv 2) is
 * selected, loads that category's products for the chosen office and pivots their current stock
 * into a table whose rows are lengths and whose columns are grouped by product name and
 * user_define1. Window_Loaded fills the combo boxes and builds the tree, and
 * Window_ContentRendered checks the view right, counts products and runs the first RefreshSheet.
 * After that the tree selection, the query button and the combo boxes drive refresh_tree and
 * RefreshSheet. RefreshSheet runs Select_Multi_First, Select_Base, Select_Multi_Find (which ends
 * in Add_MultiPrice) and UpdateSheet in that order, all sharing m_dtTable, m_multiDt and prod,
 * while the flags m_bRefreshSheetYn and Search_type keep tree rebuilds from triggering loads.
 * Other handlers work on the selected rows: barcode and management-code generation, deletion,
 * price editing, and reloading single rows after a save window reports back.
 */
using DevExpress.Mvvm.UI;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace J3Main
{
    /// <summary>
    /// Dalvazo_ProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Dalvazo_ProductManageUC : MdiChildCommon
    {

        #region ① 멤버 필드 -------------------------------------------------------------
        /// <summary>
        /// Stays -1 until Window_ContentRendered counts every product row except code 1.
        /// RefreshSheetRow adds one for each added or copied product, DataDelete subtracts one for
        /// each product deleted from the database, and RefreshDataCount shows the value next to the
        /// loaded row count.
        /// </summary>
        private int m_countAll = -1;                // 전체 데이타 갯수
        /// <summary>
        /// Comma-separated codes of the products now in m_dtTable, built by Select_Base; for
        /// example rows with codes 12, 15 and 40 give "12,15,40". Add_MultiPrice puts this text
        /// into an IN clause, so it must hold only numeric codes and no trailing comma.
        /// </summary>
        private string prod = string.Empty;

        /// <summary>
        /// Table helper bound to the shared connection; its TableName is used for the total count,
        /// its KeyField by GetRowKey, and its DeleteRow and UpdateProductDetTable_BcodeTotal
        /// methods for deletes and barcode saves.
        /// </summary>
        private DbObject.ProductTable m_dbObject;   // ProductTable
        /// <summary>
        /// Product rows of the selected category with code as primary key. Select_Base replaces it,
        /// Add_StockCurrentCategory, PricePct_Basic and Add_MultiPrice write computed columns into
        /// it, UpdateSheet adds pivot columns, and single-row reloads import or overwrite rows in
        /// it.
        /// </summary>
        private System.Data.DataTable m_dtTable;    // 메인 데이타
        /// <summary>
        /// One row per visible sale-side multi-price slot for the login office (seq, pricename,
        /// hidden). Its row count is copied into _multipricecnt, and both Select_Multi methods
        /// index it in step with their loop counter, so the two must always describe the same load.
        /// </summary>
        private System.Data.DataTable m_multiDt;    // 다중단가 정보

        /// <summary>
        /// Per-user settings of this form, keyed on the class name. Combo selections, the last
        /// selected tree node id and option values such as cmbSetHide and chkShoppingOpen are read
        /// from it on every load and written back when the user changes them.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;     // 폼 구성단위
        private MjLib.IConfigManager m_cfgGrid;     // 그리드 구성단위

        #endregion ----------------------------------------------------------------------
        #region ② 메인 트리 멤버 필드
        /// <summary>
        /// Root whose Children collection is bound to trvProt; it is never shown itself and holds
        /// only the product root node that RefreshTree adds.
        /// </summary>
        private J3Main.BaseClasses.TreeDataObject _dataRoot;
        /// <summary>
        /// Flat list of every tree node in the order the nodes are created. CreateAndAddNode uses
        /// each category row's parent_code as an index into it: 0 is the product root, and n is the
        /// n-th category row of the tree query, which is why nodes must be added in the query's
        /// order.
        /// </summary>
        private ObservableCollection<J3Main.BaseClasses.TreeDataObject> _dataList;
        // Use a field for the next id because you can't use list.Count
        // after you delete an item.

        private int _currentId;
        /// <summary>
        /// Id of the tree node that was selected before the tree is rebuilt; refresh_tree and
        /// btnCategory_Click use it to reselect the same node afterwards, and 0 means nothing is
        /// reselected.
        /// </summary>
        private int _self_code;
        /// <summary>
        /// Number of rows in m_multiDt, set by Select_Multi_First; Select_Multi and
        /// Select_Multi_Find loop from 1 to this value and read m_multiDt row by row.
        /// </summary>
        private int _multipricecnt;
        /// <summary>
        /// Price basis for multi-price amounts in DispRealMPriceInfo: 0 uses the buy price, 1 the
        /// sale price, 2 the base price.
        /// </summary>
        private int _mPriceType;
        /// <summary>
        /// Kept false while refresh_tree or btnCategory_Click rebuilds the tree, so that the
        /// selections made during the rebuild neither store a node id nor reload the grid in
        /// trvProt_SelectedItemChanged; set true afterwards and when RefreshSheet loads an lv 2
        /// category.
        /// </summary>
        private bool Search_type;
        /// <summary>
        /// Category names from FindItem's search. FindAll compares each matching tree node with the
        /// entries of this array and selects the node only when none of them equals its name.
        /// </summary>
        private string[] m_ProductCategory;
        //
        private bool m_bSetUseYn;           //SET 사용여부
        /// <summary>
        /// Read from the shared DB settings in Window_Loaded along with the set option flag above.
        /// </summary>
        private bool m_bBoxUseYn;           //박스 사용여부
        /// <summary>
        /// When true, product queries add d.hidden = 0 (or b.hidden = 0), so only products not
        /// hidden in the office-level detail row are listed or counted.
        /// </summary>
        private bool m_bOfficeProdView;     //사업장별 지정상품만 검색
        /// <summary>
        /// When true and the login office has its own category list, the tree query and the product
        /// queries are limited to categories linked in office_x_product_category.
        /// </summary>
        private bool m_bOfficePCategoryView;
        private int dLimitCnt = 16000;
        /// <summary>
        /// False until Window_ContentRendered. RefreshSheet and trvProt_SelectedItemChanged do
        /// nothing while it is false, so the node Window_Loaded selects does not load data before
        /// the view right has been checked.
        /// </summary>
        private bool m_bRefreshSheetYn;
        private string[] prodArray;
        private int iProdArray;
        /// <summary>
        /// When true, Add_MultiPrice leaves a {0} placeholder in its IN clause, runs the query once
        /// per entry of prodArray and unions the results; Select_Base sets it false before building
        /// prod.
        /// </summary>
        private bool bArrayUse;
        private bool m_bFirstSRefhresh;
        private bool m_bpclassnm1;          //대분류 표시유무
        private bool m_bpclassnm2;          //중분류 표시유무
        private bool m_bpclassnm3;          //대분류 3컬럼 표시유무
        /// <summary>
        /// Read in Window_Loaded; each of these two flags makes GetSqlSelect add its own block of
        /// product columns.
        /// </summary>
        private bool m_bAllalorOptionYn;      //무토메뉴 사용여부
        private bool m_bBritetiaCstOptionYn;   //옵션사용여부
        private System.Diagnostics.Stopwatch sw1 = new System.Diagnostics.Stopwatch();
        private int m_imaxDataTableColumnIndex = 77;   // 현재 코딩에서 계속 사용하는 컬럼 끝 index
        private int m_imaxGridColumnIndex = 61;        // 현재 코딩에서 계속 사용하는 컬럼 끝 index
        private bool m_SearchMakerYn = true;
        /// <summary>
        /// Menu item last clicked in the link-window menu, stored by mnuLinkWin_Click before the
        /// linked window is shown.
        /// </summary>
        private MenuItem m_LinkWinMenu;
        #endregion ----------------------------------------------------------------------
        
        #region ③폼 생성자

        /// <summary>
        /// Detail-panel children, created together on first use by CreateDetailPanelChildren; the
        /// null check on ucPriceFluctuation is what callers use to tell whether they exist yet.
        /// </summary>
        private PriceFluctuation ucPriceFluctuation;
        private ReturnSlip ucReturnSlip;
        /// <summary>
        /// Creates the product table helper on the shared connection and loads this form's
        /// settings. m_bRefreshSheetYn starts false, so no grid load can happen before
        /// Window_ContentRendered.
        /// </summary>
        public Dalvazo_ProductManageUC()
        {
            InitializeComponent();

            m_dbObject = new DbObject.ProductTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up through the id of the form settings, so m_cfgForm
            // has to be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_bRefreshSheetYn = false;
        }

        #endregion ----------------------------------------------------------------------
        #region ④폼 이벤트

        /// <summary>
        /// Runs once when the control is loaded: reads add-on options, fills the combo boxes,
        /// restores saved selections from m_cfgForm, builds and expands the tree and selects its
        /// first node. Because m_bRefreshSheetYn is still false, selecting that node loads no data.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_bSetUseYn = GVar.ConfigDB.AddonProductSet;//SET 옵션 사용여부 
            m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;//박스 옵션 사용여부 

            // LoadedCommon failing closes the window at once, before any combo box or tree is
            // filled.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }


            //무토옵션 사용여부
            m_bAllalorOptionYn = GVar.ConfigDB.AddonAllalor;

            //옵션 사용여부
            m_bBritetiaCstOptionYn = GVar.ConfigDB.AddonBritetiaCST;


            // Both counters are reset before any load; Select_Multi_First sets _multipricecnt
            // again for each RefreshSheet.
            _multipricecnt = 0;
            _mPriceType = 0;

            // 사업장 콤보박스 Fill
            FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // The storehouse list is filled for the login office; Add_StockCurrentCategory reads
            // stock for whatever storehouse is selected here, and
            // cmbOfficeCategory_SelectionChanged refills it for another office.
            FillComboBoxUtil.Fill(cmbStoreHouse, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE);

            // The keys are the sort choices Select_Base reads by index: 0 orders by code1, 1 by
            // name, 2 (or any other) by code2.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00909));
            items.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00908));
            items.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str00901));

            cmbOrderBY.ItemsSource = items;
            // Setting the first selection has no removed item, so cmbOrderBY_SelectionChanged
            // returns without saving or querying.
            cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbOrderBY", "0"));

            // bool.Parse throws for any stored text other than a true or false value, so these
            // settings must hold exactly one of those words.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            // Sets the row-limit box from the form settings; Select_Base wraps its query with
            // MakeSqlLimit when the box is checked.
            searchLimitBox.Setting(m_cfgForm);

            SetFixColumn(false);

            InitSpread();
            this.Search_type = false;

            // Restored before RefreshTree because CreateAndAddNode uses the hide filter for the
            // product counts on lv 2 nodes, and cmbViewTree before ExpandSubContainers, which
            // reads it. As first selections they have no removed item, so their change handlers
            // return without refreshing.
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
            cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));
            RefreshTree();
            trvProt.UpdateLayout();

            // Expands according to the cmbViewTree level just restored; levels whose containers
            // are not generated yet are expanded later, when their generator reports
            // ContainersGenerated.
            this.ExpandSubContainers(trvProt);
            // The tree has at least one item: RefreshTree always adds the product root node first.
            // UpdateLayout above generates its container; if it is still missing, nothing is selected.
            TreeViewItem item = trvProt.ItemContainerGenerator.ContainerFromItem(trvProt.Items[0]) as TreeViewItem;

            if (item != null)
            {
                item.IsSelected = true;
                item.Focus();
            }
        }

        private void InitSpread()
        {
        }

        #region --- 윈도우 키 ---
        /// <summary>
        /// Handles three custom menu items that open MJDataGridPopup for the focused product: sale
        /// only, buy only, or both. Each branch returns when the grid has no visible row, so the
        /// focused row's cells are read only when a row is there.
        /// </summary>
        private void customItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            if (e.Item.Name == "custItem_ProductSaleInsert")
            {
                if (dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }
                // The sale popup gets an empty customer code; only the buy and combined popups
                // need the product's purchase customer.
                MJDataGridPopup bSale = new MJDataGridPopup(dataGrid1.GetFocusedRowCellValue("pcode").ToString(), BizMode.SALE, "");
                bSale.Owner = System.Windows.Window.GetWindow(this);
                bSale.ShowDialog();

            }
            else if (e.Item.Name == "custItem_ProductBuyInsert")
            {
                if (dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }

                string test = dataGrid1.GetFocusedRowCellValue("pcode").ToString();
                string test2 = dataGrid1.GetFocusedRowCellValue("cust_buy_code_d").ToString();
                // cust_buy_code_d holds the code1 of the product's purchase customer (d.code1 in
                // GetSqlSelect). A value that converts to 0 or less counts as no customer, and the
                // popup is refused with a message.
                if (GMod.ConvertToInt(test2) <= 0)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04916);
                    return;
                }
                MJDataGridPopup bBuy = new MJDataGridPopup(test, BizMode.BUY, test2);
                bBuy.m_sCustBuycode = test2;
                bBuy.Owner = System.Windows.Window.GetWindow(this);
                bBuy.ShowDialog();

            }
            else if (e.Item.Name == "custItem_ProductBuySaleInsert")
            {
                if (dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }

                string test = dataGrid1.GetFocusedRowCellValue("pcode").ToString();
                string test2 = dataGrid1.GetFocusedRowCellValue("cust_buy_code_d").ToString();
                if (GMod.ConvertToInt(test2) <= 0)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04917);
                    return;
                }
                // The combined popup gets an empty customer in its constructor and the customer
                // code through m_sCustBuycode afterwards, unlike the buy popup, which gets it both
                // ways.
                MJDataGridPopup bSaleBuy = new MJDataGridPopup(test, BizMode.BOTH, "");
                bSaleBuy.m_sCustBuycode = test2;
                bSaleBuy.Owner = System.Windows.Window.GetWindow(this);
                bSaleBuy.ShowDialog();
            }
        }

        #endregion
        /// <summary>
        /// Runs after the first render: closes the window without the view right, counts all
        /// product rows except code 1, reselects the tree node stored in m_cfgForm, and only then
        /// enables refreshing and loads the grid.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //권한이 없을경우
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // 상품 기본정보 카운트
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "code <> 1");

            // FindFocus_M runs while m_bRefreshSheetYn is still false, so the selection it makes
            // does not load anything; the single load happens in RefreshSheet below. The stored id
            // defaults to 0, the product root.
            FindFocus_M(int.Parse(m_cfgForm.GetValue("trvProt", "0")));

            m_bRefreshSheetYn = true;
            RefreshSheet();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Writes the form settings back, including the combo indexes and tree node id stored
            // during use.
            ClosingCommon(m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 and F5 run the query, F8 exports to Excel and Escape closes, only without
            // modifier keys; marking the key handled keeps child controls from also acting on it.
            switch (e.Key)
            {
                case Key.F2:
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



        #endregion ----------------------------------------------------------------------
        #region ⑤사용자 정의 메서드
        /// <summary>
        /// Rebuilds the tree from scratch: a new hidden root, a visible product root with id 0 at
        /// index 0 of _dataList, then every category from CreateAndAddNode. Binding trvProt to a
        /// new collection discards all old containers, so callers must expand and reselect
        /// afterwards, as refresh_tree and btnCategory_Click do.
        /// </summary>
        private void RefreshTree()
        {
            _currentId = 0;
            _dataRoot = new J3Main.BaseClasses.TreeDataObject(0, J3Main.Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new ObservableCollection<J3Main.BaseClasses.TreeDataObject>();

            J3Main.BaseClasses.TreeDataObject ProductRoot = new J3Main.BaseClasses.TreeDataObject(_currentId, J3Main.Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");

            _dataRoot.Children.Add(ProductRoot);
            _dataList.Add(ProductRoot);

            _currentId++;

            // The tree is bound before the categories are appended, so CreateAndAddNode fills
            // collections the tree already shows.
            trvProt.ItemsSource = _dataRoot.Children;
            CreateAndAddNode();
        }

        /// <summary>
        /// Loads the visible categories with one query and attaches each to its parent through
        /// _dataList positions, then appends each lv 2 node's product count to its name.
        /// </summary>
        private void CreateAndAddNode()
        {
            string m_sQry_tree = String.Empty;
            // Outer query: a is the category list numbered 1, 2, 3 … in code2 order through the
            // @RN user variable, b is the same list with parent_code. Right joining a on a.code =
            // b.parent_code turns each parent category code into the parent's row number, and
            // ifnull gives 0 for rows without a parent. Example in code2 order: 001 (lv 0, NUM 1),
            // 001001 (lv 1, NUM 2), 001001001 (lv 2, NUM 3); the lv 1 row gets parent 1 and the lv
            // 2 row gets parent 2.
            m_sQry_tree = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            m_sQry_tree += " b.name, ";
            m_sQry_tree += " b.lv as lv  from ";
            m_sQry_tree += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            m_sQry_tree += " SELECT a.code, a.code2 FROM  ";
            m_sQry_tree += " (SELECT code, code2 ";
            m_sQry_tree += " FROM product_category ";
            m_sQry_tree += " where ";

            // bOfficeView is true only when office category filtering is on and the login office
            // actually has linked categories.
            bool bOfficeView = false;
            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b)
                {
                    bOfficeView = true;
                }
            }

            if (bOfficeView == true)
            {
                // With an office category list, lv 0 rows are kept only when their first 3 code2
                // characters match those of a linked category, and lv 1 rows when the first 6
                // match; these are the same code2 prefix lengths Select_Base uses for the two
                // levels.
                m_sQry_tree += " lv = 0 ";
                m_sQry_tree += " AND ";
                m_sQry_tree += " LEFT(code2,3) IN ( ";
                m_sQry_tree += " SELECT ";
                m_sQry_tree += " LEFT(code2,3) ";
                m_sQry_tree += " FROM product_category ";
                m_sQry_tree += " WHERE code IN ( ";
                m_sQry_tree += " SELECT prod_cate_code AS code ";
                m_sQry_tree += " FROM office_x_product_category ";
                m_sQry_tree += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                m_sQry_tree += " union all  ";
                m_sQry_tree += " SELECT code, code2 ";
                m_sQry_tree += " FROM product_category ";
                m_sQry_tree += " WHERE ";
                m_sQry_tree += " lv = 1 ";
                m_sQry_tree += " AND ";
                m_sQry_tree += " LEFT(code2,6) IN ( ";
                m_sQry_tree += " SELECT ";
                m_sQry_tree += " LEFT(code2,6) ";
                m_sQry_tree += " FROM product_category ";
                m_sQry_tree += " WHERE code IN ( ";
                m_sQry_tree += " SELECT prod_cate_code AS code ";
                m_sQry_tree += " FROM office_x_product_category ";
                m_sQry_tree += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                // Without an office list, every lv 0 and lv 1 category is taken; lv 2 categories
                // come from the second part of the union below.
                m_sQry_tree += " lv <> 2 ";
            }

            // The name filter from txtNameSearch applies to every level. A row whose parent is
            // filtered out finds no number in the right join, gets parent 0 and is attached
            // directly under the product root.
            m_sQry_tree += " AND NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            m_sQry_tree += " union all  ";
            m_sQry_tree += " SELECT a.code, a.code2 ";
            m_sQry_tree += " FROM product_category as a ";


            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b == true)
                {
                    // The lv 2 rows are limited to categories linked to the login office through
                    // this join.
                    m_sQry_tree += " INNER JOIN office_x_product_category i ON a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }

            m_sQry_tree += " where ";
            m_sQry_tree += " a.lv = 2";
            m_sQry_tree += " AND a.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            m_sQry_tree += ") AS a ";
            // The numbering order must be the same code2 order as the final ORDER BY, because
            // _dataList receives nodes in that order and the NUM values are used as its indexes.
            m_sQry_tree += " order by a.code2 ASC ";
            // Joining (SELECT @RN:=0) resets the counter each time the query runs, so numbering
            // always starts at 1.
            m_sQry_tree += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            m_sQry_tree += " right join (";
            // The b side repeats every filter of the a side, so both return the same category set;
            // if they differed, the numbers in a would not line up with the positions in
            // _dataList.
            m_sQry_tree += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            m_sQry_tree += " FROM product_category b where ";


            if (bOfficeView == true)
            {
                m_sQry_tree += " b.lv = 0 ";
                m_sQry_tree += " AND ";
                m_sQry_tree += " LEFT(b.code2,3) IN ( ";
                m_sQry_tree += " SELECT ";
                m_sQry_tree += " LEFT(code2,3) ";
                m_sQry_tree += " FROM product_category ";
                m_sQry_tree += " WHERE code IN ( ";
                m_sQry_tree += " SELECT prod_cate_code AS code ";
                m_sQry_tree += " FROM office_x_product_category ";
                m_sQry_tree += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                m_sQry_tree += " union all  ";
                m_sQry_tree += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
                m_sQry_tree += " FROM product_category AS b ";
                m_sQry_tree += " WHERE ";
                m_sQry_tree += " b.lv = 1 ";
                m_sQry_tree += " AND ";
                m_sQry_tree += " LEFT(b.code2,6) IN ( ";
                m_sQry_tree += " SELECT ";
                m_sQry_tree += " LEFT(code2,6) ";
                m_sQry_tree += " FROM product_category ";
                m_sQry_tree += " WHERE code IN ( ";
                m_sQry_tree += " SELECT prod_cate_code AS code ";
                m_sQry_tree += " FROM office_x_product_category ";
                m_sQry_tree += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                m_sQry_tree += " b.lv <> 2 ";
            }

            m_sQry_tree += " AND b.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            m_sQry_tree += " UNION ALL ";
            m_sQry_tree += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            m_sQry_tree += " FROM product_category b  ";


            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b == true)
                {
                    m_sQry_tree += " INNER JOIN office_x_product_category i on b.code = i.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }

            m_sQry_tree += " where b.lv = 2";
            m_sQry_tree += " AND b.NAME LIKE '%" + GVar.Db.AddSlashes(txtNameSearch.Text) + "%'";
            m_sQry_tree += " ) as b on a.code = b.parent_code ";
            m_sQry_tree += " order by b.code2 asc ";
            System.Data.DataTable dtTable = GVar.Db.GetDataTable(m_sQry_tree, false, false);


            // Second query: one row per product of the login office (product code and category),
            // skipping code 1, used only to count products per lv 2 category in memory.
            m_sQry_tree = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            m_sQry_tree += " ON p.code = d.pcode ";
            m_sQry_tree += " WHERE p.code <> 1 ";
            m_sQry_tree += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if (cmbHideData.SelectedIndex > 0)
            {
                // cmbHideData index 1 gives p.hidden = 0 and index 2 gives p.hidden = 1; index 0
                // adds no filter and counts every product.
                m_sQry_tree += string.Format(" AND p.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }
            if (m_bOfficeProdView)
            {
                m_sQry_tree += " AND d.hidden = 0";
            }
            System.Data.DataTable dtTable_m = GVar.Db.GetDataTable(m_sQry_tree);


            if (dtTable != null)
            {
                int iParentNum = 0;
                for (int i = 0; i < dtTable.Rows.Count; i++)
                {
                    iParentNum = 0;
                    System.Data.DataRow drRow = dtTable.Rows[i];

                    // For lv 2 rows, Compute counts this category's products in the second table
                    // and appends the count, e.g. a category with 12 products becomes "Pipes[12]".
                    // When the product query returned no rows at all, no count is appended to any
                    // name.
                    if (GMod.ConvertToInt(drRow["lv"].ToString()) == 2)
                    {
                        if (dtTable_m != null && dtTable_m.Rows.Count > 0)
                        {
                            string sCountyData = dtTable_m.Compute("COUNT(code)", " prod_cate_code = " + drRow["code"].ToString()).ToString();
                            drRow["name"] = drRow["name"].ToString() + "[" + sCountyData + "]";
                        }
                    }

                    // The parent is found by position in _dataList, so it must already have been
                    // added; the code2 ordering provides this as long as a parent's code2 sorts
                    // before its children's. An index past the end of _dataList throws.
                    iParentNum = int.Parse(drRow["parent_code"].ToString());

                    J3Main.BaseClasses.TreeDataObject item = new J3Main.BaseClasses.TreeDataObject(int.Parse(drRow["code"].ToString()), drRow["name"].ToString(), int.Parse(drRow["lv"].ToString()), iParentNum, drRow["code2"].ToString(), Visibility.Collapsed, false, "");
                    _dataList[iParentNum].Children.Add(item);
                    _dataList.Add(item);
                }
            }
        }

        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int _num = 0;
            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey)
                    {
                        _num = i + 1;
                        break;
                    }
                }
            }
            return _num;
        }

        /// <summary>
        /// Recursively expands tree items by cmbViewTree: index 0 expands every level, index n
        /// expands only items whose lv is below n. With 1, the product root and lv 0 items open, so
        /// lv 1 categories show but stay closed; items at or past the level are left as they are,
        /// not collapsed.
        /// </summary>
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            int iLOOKUP = cmbViewTree.SelectedIndex;
            int ilevel;

            foreach (var item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                ilevel = ((TreeDataObject)item).lv;

                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    if (iLOOKUP == 0)
                    {
                        currentContainer.IsExpanded = true;
                    }
                    if (iLOOKUP == 0 || ilevel < iLOOKUP)
                    {
                        currentContainer.IsExpanded = true;

                        // Children of a newly expanded item get their containers later. When they
                        // are not generated yet, the handler waits for StatusChanged to report
                        // ContainersGenerated, recurses once and then removes itself; eh is
                        // declared before it is assigned so the delegate can refer to itself.
                        if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            EventHandler eh = null;
                            eh = new EventHandler(delegate
                            {
                                if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    this.ExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            });

                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            this.ExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapses every item that has children, recursing into containers that already exist and
        /// waiting for generation the same way as ExpandSubContainers; cmbViewTree_SelectionChanged
        /// runs it before re-expanding to the new level.
        /// </summary>
        private void NotExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (var item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = false;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                this.NotExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });

                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        this.NotExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Expands every item regardless of cmbViewTree, so that FindItem can search containers at
        /// all levels.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (var item in parentContainer.Items)
            {
                TreeViewItem currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;

                    if (currentContainer.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        EventHandler eh = null;
                        eh = new EventHandler(delegate
                        {
                            if (currentContainer.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                this.SearchExpandSubContainers(currentContainer);
                                currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                            }
                        });

                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        this.SearchExpandSubContainers(currentContainer);
                    }
                }
            }
        }
    #endregion ----------------------------------------------------------------------



    #region ⑥이벤트 핸들러 (SearchBox, DataSheet)
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The tree is rebuilt first so product counts match the current filters and the
            // previously selected node is selected again before the grid loads.
            refresh_tree();
            RefreshSheet();
        }
        /// <summary>
        /// Reloads the grid for the selected tree node: multi-price slot names, product rows of an
        /// lv 2 category, multi-price columns and finally the pivot built by UpdateSheet. Nodes
        /// above lv 2 leave the grid unbound.
        /// </summary>
        private void RefreshSheet()
        {
            // Returns while the window is still starting, so loads triggered by Window_Loaded's
            // selections are ignored.
            if (!m_bRefreshSheetYn)
            {
                return;
            }

            this.Cursor = Cursors.Wait;
            // The wait dialog and wait cursor stay up while the queries run and are removed before
            // any message is shown.
            WaitDialog wd = new WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            // The grid is unbound before m_dtTable and the columns change, so it does not react to
            // each change; for nodes above lv 2 it stays unbound.
            dataGrid1.ItemsSource = null;

            dataGrid1.SelectedItems.Clear();
            //데이터 조회조건 갱신
            Select_Multi_First();
            //공백무시 여부 검색
            m_isIgnoreSpace = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));

            // Only a lowest-level (lv 2) node loads products; Search_type is then set true so
            // later tree selections reload the grid.
            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;
            if (selectedItem != null)
            {
                if (selectedItem.lv == 2)
                {
                    Select_Base();
                    Select_Multi_Find();
                    Search_type = true;
                }
            }
            wd.Close();
            this.Cursor = Cursors.Arrow;

            if (selectedItem != null)
            {
                // m_dtTable is loaded only for lv 2 nodes, which is why its row count is read only
                // in that case.
                if (selectedItem.lv == 2 && m_dtTable.Rows.Count == 0)
                {
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                }
            }
            // UpdateSheet runs even when no product was found, giving a pivot with only the length
            // column.
            if(selectedItem != null && selectedItem.lv == 2 )
            {
                UpdateSheet();
            }
        }
        /// <summary>
        /// 기본 정보 조회
        /// </summary>
        private void Select_Base()
        {
            // Builds the product query for the selected category and office, loads it into
            // m_dtTable, then fills stock and category names and the basic margin for each row,
            // and records the code list in prod for Add_MultiPrice.
            string m_sQry = GetSqlSelect();
            // Each condition is appended with a leading " AND"; Substring(4) later removes the
            // first one, e.g. " AND b.ocode = 3 AND a.hidden = 0" becomes " WHERE b.ocode = 3 AND
            // a.hidden = 0". Every condition therefore has to start with exactly those four
            // characters.
            string where = string.Empty;
            where += string.Format(" AND b.ocode = {0}", cmbOfficeCategory.SelectedValue);

            // Same mapping as the tree counts: index 1 lists only products with hidden 0, index 2
            // only hidden ones, index 0 all.
            if (cmbHideData.SelectedIndex > 0)
            {
                where += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }
            if (m_bOfficeProdView)
            {
                where += " AND b.hidden = 0";
            }

            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;
            if (selectedItem != null)
            {
                int ilv = selectedItem.lv;
                string self_code = selectedItem.self_code;
                // Category filter by level: lv 0 matches code2 prefixes of 3 characters, lv 1
                // prefixes of 6, lv 2 the exact code2; for example self_code "002005" at lv 1
                // gives c.code2 like '002005%'. The product root has an empty self_code, so it
                // adds no category filter.
                if (ilv == 0)
                {
                    if (self_code != string.Empty)
                    {
                        where += " AND c.code2 like  '" + self_code.Substring(0, 3) + "%' ";
                    }
                }
                else if (ilv == 1)
                {
                    where += " AND c.code2 like  '" + self_code.Substring(0, 6) + "%' ";
                }
                else if (ilv == 2)
                {
                    where += " AND c.code2 = '" + self_code + "' ";
                }
            }

            where += " AND a.code <> 1";//기본값 1 Hide
            // With the shop add-on and the shop-open option stored as true, products with
            // shop_hidden 1 are excluded.
            if (GVar.ConfigDB.AddonShopManage)
            {
                if (m_cfgForm.GetValue("chkShoppingOpen", false.ToString()) == true.ToString())
                {
                    where += " AND a.shop_hidden <> 1";
                }
            }
            // The set filter is read from the stored cmbSetHide value: "1" keeps only set
            // products, "2" excludes them, anything else applies no filter.
            if (GVar.ConfigDB.AddonProductSet)
            {
                if (m_cfgForm.GetValue("cmbSetHide", "0") == "1")
                {
                    where += " AND a.set_yn = 1";
                }
                else if (m_cfgForm.GetValue("cmbSetHide", "0") == "2")
                {
                    where += " AND a.set_yn <> 1";
                }
            }

            // The office condition is always added, so where is never empty here and the WHERE
            // clause is always produced.
            if (where != string.Empty)
            {
                m_sQry += " WHERE" + where.Substring(4);
            }

            // Primary order follows cmbOrderBY and user_define2 breaks ties. UpdateSheet groups
            // bands by name and needs rows of one name to be consecutive; with the code1 or code2
            // order that holds only when their codes are adjacent.
            if (cmbOrderBY.SelectedIndex == 0)
            {
                m_sQry += " ORDER BY a.code1";
            }
            else if (cmbOrderBY.SelectedIndex == 1)
            {
                m_sQry += " ORDER BY a.name";
            }
            else
            {
                m_sQry += " ORDER BY a.code2";
            }
            m_sQry += ", a.user_define2";

            // The limit wraps the whole query, including ORDER BY, with the number from the limit
            // box.
            if (searchLimitBox.IsChecked)
            {
                m_sQry = GVar.Db.MakeSqlLimit(m_sQry, searchLimitBox.GetIntValue());
            }

            // The previous table is disposed before being replaced; any DataRowView the grid still
            // held from it is invalid after this point.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(m_sQry);

            // Makes code the primary key, so a product code can occur only once in m_dtTable.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            // Stock and category names are filled before the count is shown and before margins are
            // computed; the margins need only the price columns from the query.
            Add_StockCurrentCategory();

            RefreshDataCount();

            if (m_dtTable.Rows.Count == 0)
                return;

            int iRowCount = m_dtTable.Rows.Count;
            bArrayUse = false;
            prod = string.Empty;
            // Computes the basic margin for each row and collects its code into prod.
            for (int i = 0; i < iRowCount; i++)
            {
                DataRow drRow = m_dtTable.Rows[i];
                PricePct_Basic(drRow);
                prod += m_dtTable.Rows[i]["code"].ToString() + ",";
            }
            if (prod != string.Empty)//합성품Query where 문 첨가자료
            {
                // Drops the trailing comma, e.g. "12,15,40," becomes "12,15,40".
                prod = prod.Substring(0, prod.Length - 1);
            }
            m_bFirstSRefhresh = true;
        }

        /// <summary>
        /// Loads sale-side (biztype 1) multi-price rows for the loaded products, or for one product
        /// when _code is given, and writes computed amounts, margins and seq into matching rows of
        /// m_dtTable, or into tmpRow only. Does nothing while no product table has been loaded.
        /// </summary>
        private void Add_MultiPrice(string _code = "", DataRow tmpRow = null)
        {
            if (m_dtTable == null)
            {
                return;
            }

            //다중단가 세팅를(상품 + 상품다중) LEFT JOIN
            DataTable dtTable;
            string m_strSelect = GetSqlSelect_MultiPrice();
            string where = string.Empty;
            where += string.Format(" AND b.biztype = {0}", "1");
            // Unlike Select_Base, the office filters on b and d are added only when an item other
            // than the first is selected in the office combo box.
            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                where += string.Format(" AND b.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }
            if (cmbHideData.SelectedIndex > 0)
            {
                where += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }
            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                where += string.Format(" AND d.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }
            if (m_bOfficeProdView)
            {
                where += " AND d.hidden = 0";
            }

            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;
            if (selectedItem != null)
            {
                int ilv = selectedItem.lv;
                string self_code = selectedItem.self_code;
                if (ilv == 0)
                {
                    if (self_code != string.Empty)
                    {
                        where += " AND c.code2 like  '" + self_code.Substring(0, 3) + "%' ";
                    }
                }
                else if (ilv == 1)
                {
                    where += " AND c.code2 like  '" + self_code.Substring(0, 6) + "%' ";
                }
                else if (ilv == 2)
                {
                    where += " AND c.code2 = '" + self_code + "' ";
                }
            }

            // With bArrayUse the IN list stays a {0} placeholder that string.Format fills with
            // each prodArray entry below; otherwise the whole prod list goes into the query.
            if (prod != string.Empty)
            {
                if (bArrayUse == true)
                {
                    where += " AND a.code IN ({0})";
                }
                else
                {
                    where += " AND a.code IN (" + prod + ")";
                }
            }
            // A single code narrows the query to that product for a one-row reload.
            if (_code != string.Empty)
            {
                where += " AND a.code = " + _code;
            }


            if (where != string.Empty)
            {
                m_strSelect += " WHERE" + where.Substring(4);
            }
            // Grouping collapses the rows the product_d join repeats, since without an office
            // filter each product meets one detail row per office.
            m_strSelect += " group by a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype";
            // Rows come ordered by product and then by slot, so each product's slots are handled
            // in seq order below.
            m_strSelect += " ORDER BY a.code, b.seq";

            // The first result supplies the schema; later non-empty results are appended through
            // Union and copied into a new table each time.
            if (bArrayUse == true)
            {
                DataTable m_dtLoop;
                DataTable m_UnionDt = new DataTable();
                foreach (string i in prodArray)
                {
                    m_dtLoop = GVar.Db.GetDataTable(string.Format(m_strSelect.ToString(), i));
                    if (m_UnionDt.Columns.Count == 0)
                    {
                        m_UnionDt = m_dtLoop;
                    }
                    else if (!m_dtLoop.Rows.Count.Equals(0))
                    {
                        m_UnionDt = m_UnionDt.AsEnumerable().Union(m_dtLoop.AsEnumerable()).CopyToDataTable();
                    }
                }
                dtTable = m_UnionDt;
            }
            else
            {
                dtTable = GVar.Db.GetDataTable(m_strSelect);
            }

            // With tmpRow a single pass is made and it works on tmpRow, a row fetched for one
            // product, in place of m_dtTable's own rows.
            int iRowCount = m_dtTable.Rows.Count;
            if (tmpRow != null)
            {
                iRowCount = 1;
            }

            for (int i = 0; i < iRowCount; i++)
            {
                DataRow drRow = m_dtTable.Rows[i];

                if (tmpRow != null)
                {
                    drRow = tmpRow;
                }

                // Select returns this product's slot rows from the query result; products without
                // slots are skipped.
                DataRow[] dr = dtTable.Select(" code = " + drRow["code"].ToString());

                if (dr.Length != 0)
                {
                    int idx = 0;
                    // For each slot c (its seq), the real price is computed before the margin,
                    // because PricePct_Multi reads the Multi_Price column that DispRealMPriceInfo
                    // writes.
                    foreach (var dr2 in dr)
                    {
                        int c = GMod.ConvertToInt(dr2["seq"].ToString());

                        //다중단가 계산 표출
                        DispRealMPriceInfo(c, drRow, dr2);
                        PricePct_Multi(c, drRow, dr2);

                        if (!bColumnsChoose("seq" + c.ToString()))
                        {
                            drRow["seq" + c.ToString()] = dr2["seq"];
                        }
                        idx++;
                    }
                }
            }
        }

        /// <summary>
        /// Turns one multi-price row into the price shown for slot _c: price_type 0 uses the stored
        /// price as is, 1 adds it to the basis price, 2 takes it as a percentage of the basis. With
        /// a basis of 10000 and stored price 15, type 1 gives 10015 and type 2 gives 1500.
        /// </summary>
        private void DispRealMPriceInfo(int _c, DataRow _dtrow, DataRow _dtrow_multi)
        {
            double mprice_real = 0;
            double mprice_std = 0;
            double mprice = 0;

            mprice = double.Parse(_dtrow_multi["price"].ToString());
            int mPricetype = int.Parse(_dtrow_multi["price_type"].ToString());

            //매출다중단가 계산기준 ==< 환경설정에서 적용
            //0값일때
            string eveBase = GVar.ConfigPC.GetValue("매출_다중단가", "BuyPrice").ToString();
            // The PC setting is mapped to a basis number here: BuyPrice to 0, SalePrice to 1,
            // BasePrice to 2; other text leaves _mPriceType unchanged.
            if (eveBase != null)
            {
                switch (eveBase)
                {
                    case "BuyPrice":
                        _mPriceType = 0;
                        break;
                    case "SalePrice":
                        _mPriceType = 1;
                        break;
                    case "BasePrice":
                        _mPriceType = 2;
                        break;
                }
            }
            // The basis used below is the value read here from the shared DB settings, parsed with
            // int.Parse, so a stored non-number throws.
            _mPriceType = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));

            // 0 takes the buy price, 1 the sale price, 2 the base price; any other value leaves
            // the basis at 0, making types 1 and 2 depend on the stored price alone.
            switch (_mPriceType)
            {
                case 0:
                    mprice_std = double.Parse(_dtrow["buyprice"].ToString());
                    break;
                case 1:
                    mprice_std = double.Parse(_dtrow["saleprice"].ToString());
                    break;
                case 2:
                    mprice_std = double.Parse(_dtrow["baseprice"].ToString());
                    break;
            }

            if (mPricetype == 0)
            {
                mprice_real = mprice;
            }
            else if (mPricetype == 1)
            {
                mprice_real = mprice_std + mprice;
            }
            else if (mPricetype == 2)
            {
                // The percentage result is rounded to the configured price decimals, halves away
                // from zero, e.g. 12345 × 15% = 1851.75 becomes 1852 with 0 decimals.
                mprice_real = Math.Round(mprice_std * (mprice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            //원단위처리
            int _unitDigitYn = 0;
            // TryParse keeps both settings at 0 when the stored text is not a number, and 0 for
            // the mode means no rounding.
            int _unitDigitIdx = 0;
            int estInt = 0;
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out estInt))
            {
                _unitDigitYn = estInt;
            }
            if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out estInt))
            {
                _unitDigitIdx = estInt;
            }

            // Prices of type 0 are taken as final amounts and are never rounded to units here.
            if (mPricetype != 0 && _unitDigitYn != 0)
            {
                // The rounding step is 10 to the power of (digits + 1): digits 0 rounds to tens
                // and 1 to hundreds. With digits 0, 1234 becomes 1230 (mode 1), 1240 (mode 2) or
                // 1230 (mode 3); with digits 1, 1250 rounds to 1300.
                double _wIdx = System.Math.Pow(10, System.Math.Abs(_unitDigitIdx) + 1);

                switch (_unitDigitYn)
                {
                    case 1:	// 반올림
                        mprice_real = System.Math.Round(mprice_real / _wIdx, MidpointRounding.AwayFromZero) * _wIdx;
                        break;
                    case 2:	// 올림
                        mprice_real = System.Math.Ceiling(mprice_real / _wIdx) * _wIdx;
                        break;
                    case 3:	// 내림
                        mprice_real = System.Math.Floor(mprice_real / _wIdx) * _wIdx;
                        break;
                }
            }

            // The amount is stored only when bColumnsChoose returns false for the column name.
            if (bColumnsChoose("Multi_Price" + _c.ToString()) == false)
            {
                _dtrow["Multi_Price" + _c.ToString()] = (double)mprice_real;
            }
        }

        /// <summary>
        /// 다중단가 마진율
        /// </summary>
        /// <param name="_dtrow"></param>
        private void PricePct_Multi(int _c, DataRow _dtrow, DataRow _dtrow_multi)
        {
            // Margin of multi-price slot _c against the buy price, chosen by OptProfitFormulaType.
            // With buy 800 and slot price 1000, type 0 gives 20, type 1 gives 25, type 2 gives 125
            // and type 3 gives 80; each result is rounded to 2 decimals and a zero divisor gives
            // 0.
            int _iCalType = 0;
            double dBPrice = 0;
            double dMPrice = 0;
            double dTmp = 0;
            _iCalType = GVar.ConfigDB.OptProfitFormulaType;

            dBPrice = double.Parse(_dtrow["buyprice"].ToString());
            // The slot price stays 0 when bColumnsChoose does not allow its column to be read.
            if (bColumnsChoose("Multi_Price" + _c.ToString()) == false)
            {
                dMPrice = double.Parse(_dtrow["Multi_Price" + _c.ToString()].ToString());
            }

            // The percent column is written only when bColumnsChoose returns false for it; any
            // other formula type leaves the column untouched.
            if (bColumnsChoose("percent" + _c.ToString()) == false)
            {
                switch (_iCalType)
                {
                    case 0: // 매출액 - 매입가
                        if (dMPrice == 0)
                        {
                            _dtrow["percent" + _c.ToString()] = 0.00;
                            break;
                        }
                        dTmp = ((dMPrice - dBPrice) / dMPrice * 100);
                        _dtrow["percent" + _c.ToString()] = Math.Round(dTmp, 2);
                        break;
                    case 1: // (매출액 - 매입가)/매입가
                        if (dBPrice == 0)
                        {
                            _dtrow["percent" + _c.ToString()] = 0.00;
                            break;
                        }
                        dTmp = ((dMPrice - dBPrice) / dBPrice * 100);
                        _dtrow["percent" + _c.ToString()] = Math.Round(dTmp, 2);
                        break;
                    case 2: // 매출액 / 매입가
                        if (dBPrice == 0)
                        {
                            _dtrow["percent" + _c.ToString()] = 0.00;
                            break;
                        }
                        dTmp = ((dMPrice) / dBPrice * 100);
                        _dtrow["percent" + _c.ToString()] = Math.Round(dTmp, 2);
                        break;
                    case 3: // 매입가 / 매출액
                        if (dMPrice == 0)
                        {
                            _dtrow["percent" + _c.ToString()] = 0.00;
                            break;
                        }
                        dTmp = ((dBPrice) / dMPrice * 100);
                        _dtrow["percent" + _c.ToString()] = Math.Round(dTmp, 2);
                        break;
                }

            }
        }
        /// <summary>
        /// Basic margin of the row's sale price against its buy price, written into buyrate (0.0
        /// from the query). With sale 1200 and buy 900, type 0 gives 25, type 1 gives 33.33, type 2
        /// gives 133.33 and type 3 gives 75; a zero divisor gives 0.
        /// </summary>
        private void PricePct_Basic(DataRow _dtrow)
        {
            int _iCalType = 0;
            double dBPrice = 0;
            double dSPrice = 0;
            double dTmp = 0;
            _iCalType = GVar.ConfigDB.OptProfitFormulaType;

            dBPrice = double.Parse(_dtrow["buyprice"].ToString());
            dSPrice = double.Parse(_dtrow["saleprice"].ToString());

            // A formula type outside 0 to 3 leaves buyrate at the 0.0 the query selected.
            switch (_iCalType)
            {
                case 0: // 매출액 - 매입가
                    if (dSPrice == 0)
                    {
                        _dtrow["buyrate"] = 0.00;
                        break;
                    }
                    dTmp = ((dSPrice - dBPrice) / dSPrice * 100);
                    _dtrow["buyrate"] = Math.Round(dTmp, 2);
                    break;
                case 1: // (매출액 - 매입가)/매입가
                    if (dBPrice == 0)
                    {
                        _dtrow["buyrate"] = 0.00;
                        break;
                    }
                    dTmp = ((dSPrice - dBPrice) / dBPrice * 100);
                    _dtrow["buyrate"] = Math.Round(dTmp, 2);
                    break;
                case 2: // 매출액 / 매입가
                    if (dBPrice == 0)
                    {
                        _dtrow["buyrate"] = 0.00;
                        break;
                    }
                    dTmp = ((dSPrice) / dBPrice * 100);
                    _dtrow["buyrate"] = Math.Round(dTmp, 2);
                    break;
                case 3: // 매입가 / 매출액
                    if (dSPrice == 0)
                    {
                        _dtrow["buyrate"] = 0.00;
                        break;
                    }
                    dTmp = ((dBPrice) / dSPrice * 100);
                    _dtrow["buyrate"] = Math.Round(dTmp, 2);
                    break;
            }
        }


        /// <summary>
        /// Lists the sale-side (biztype 1) slots defined in multi_price for the login office that
        /// are marked visible in multi_price_name. A slot without a name row gets viewyn 0 and is
        /// left out; a name row with an empty name gets a fixed prefix followed by the seq.
        /// </summary>
        private string GetSqlMutilPriceName()
        {
            string sQuery = string.Empty;
            // The inner query groups multi_price by office, type and slot, so each slot appears
            // once however many products use it.
            sQuery = "select a.seq, case a.pricename when '' then CONCAT('다중단가',cast(a.seq as char)) else a.pricename end as pricename, a.hidden from "
                + " (SELECT a.ocode, a.biztype, IFNULL(b.pricename,'') AS pricename, a.seq, IFNULL(b.viewyn,0) as viewyn, b.hidden"
                + " FROM multi_price a"
                + " LEFT JOIN multi_price_name b ON a.biztype = b.biztype AND a.seq = b.seq"
                + " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename,''), a.seq, IFNULL(b.viewyn,1), b.hidden) a"
                + " where "
                + " a.ocode = " + GVar.LoginUser.OfficeCode.ToString()
                + " and a.biztype = 1 "
                + " AND a.viewyn = 1"
                + " order by seq asc ";


            return sQuery;
        }

        /// <summary>
        /// Builds the FROM part for Add_MultiPrice: products left joined with their visible slot
        /// prices, plus category c and office detail d; products without any slot price still give
        /// one row with empty slot columns.
        /// </summary>
        private string GetSqlSelect_MultiPrice()
        {
            string strSql = string.Empty;
            strSql = "select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype FROM ";
            // The extra opening parenthesis here and the closing one after the office join come
            // from two separate calls to GetOfficeXProudctCateogry, which must return the same
            // answer or the SQL is unbalanced.
            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b == true)
                {
                    strSql += " (";
                }
            }
            strSql += " (((product_m as a";
            strSql += " LEFT JOIN";
            strSql += " (SELECT a.* FROM";
            strSql += " multi_price AS a";
            // Only slot prices whose name row has viewyn = 1 are joined, matching the slots
            // GetSqlMutilPriceName lists.
            strSql += " INNER JOIN multi_price_name AS b ON (a.biztype = b.biztype AND a.seq = b.seq AND b.viewyn = 1)) AS b ON a.code = b.pcode)";
            strSql += " inner join product_category as c on a.prod_cate_code = c.code)";
            strSql += " inner join product_d as d on a.code = d.pcode)";

            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b == true)
                {
                    strSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    strSql += ")";
                }
            }
            return strSql;
        }

        /// <summary>
        /// 다중 단가 정보 조회
        /// </summary>
        private void Select_Multi_First()
        {
            string m_multiQry = GetSqlMutilPriceName();
            m_multiDt = GVar.Db.GetDataTable(m_multiQry);

            if (m_multiDt.Rows.Count == 0)
            {
                this._multipricecnt = 0;
                return;
            }


            this._multipricecnt = m_multiDt.Rows.Count;
        }
        /// <summary>
        /// 다중 단가 컬럼 모두 불러오기
        /// </summary>
        private void Select_Multi(string _code = "", DataRow tmpRow = null)
        {
            // New columns get visible indexes counting up from the last existing grid column.
            int dataCnt = dataGrid1.Columns.Count - 1;

            if (tmpRow != null)
            {
                // Column updates are batched only in single-row mode, paired with EndUpdate after
                // the loop.
                this.dataGrid1.Columns.BeginUpdate();
            }

            int kk = 0;

            for (int i = 1; i <= _multipricecnt; i++)
            {
                // kk runs one behind i, so row kk of m_dtMulti belongs to loop pass i.
                DataRow dr = m_multiDt.Rows[kk];

                DevExpress.Xpf.Grid.GridColumn cln_r = new DevExpress.Xpf.Grid.GridColumn();
                cln_r.Header = dr["pricename"];
                cln_r.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                cln_r.FieldName = "Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString();                            // Data Table 항목
                cln_r.Name = "Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString();
                cln_r.VisibleIndex = dataCnt++;
                cln_r.Visible = false;

                // Slots marked hidden are kept out of the column chooser; their columns are still
                // created.
                if (m_multiDt.Rows[kk]["hidden"].ToString() == "1")
                {
                    cln_r.ShowInColumnChooser = false;
                }
                else
                {
                    cln_r.ShowInColumnChooser = true;
                }
                if (tmpRow != null)
                {
                    // tmpRow comes from a fresh single-row query, so its table gets the slot
                    // columns here before Add_MultiPrice writes into them.
                    tmpRow.Table.Columns.Add(cln_r.FieldName, typeof(double));
                }
                else
                {
                    // The price column goes into the grid and m_dtTable only when bColumnsChoose
                    // returns false for Multi_Price{i} and the grid already shows a visible column
                    // of that name.
                    if (!bColumnsChoose("Multi_Price" + i.ToString()) && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + i.ToString()).Visible)
                    {
                        dataGrid1.Columns.Add(cln_r);
                        m_dtTable.Columns.Add(cln_r.FieldName, typeof(double));
                        dataGrid1.SetColumnTypeNumber(cln_r.Name, GVar.ConfigDB.OptPriceDecNum);
                    }
                }

                DevExpress.Xpf.Grid.GridColumn cln_p = new DevExpress.Xpf.Grid.GridColumn();
                cln_p.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                cln_p.Header = J3Main.Properties.Resources.Str00110;
                cln_p.FieldName = "percent" + m_multiDt.Rows[kk]["seq"].ToString();                            // Data Table 항목
                cln_p.Name = "percent" + m_multiDt.Rows[kk]["seq"].ToString();
                cln_p.Width = 80;
                cln_p.VisibleIndex = dataCnt++;
                // The margin column reuses the edit settings of the buyrate column, so both
                // margins display alike.
                cln_p.EditSettings = dataGrid1.Columns["buyrate"].EditSettings;
                cln_p.Visible = false;

                cln_p.ShowInColumnChooser = true;
                if (tmpRow != null)
                {
                    tmpRow.Table.Columns.Add(cln_p.FieldName, typeof(double));
                }
                else
                {
                    // In grid mode the margin column is added without a Contains check, so
                    // m_dtTable must not already have a column of this name, or the add throws.
                    dataGrid1.Columns.Add(cln_p);
                    m_dtTable.Columns.Add(cln_p.FieldName, typeof(double));
                    dataGrid1.SetColumnTypePercent(cln_p.Name, 2);
                }

                DevExpress.Xpf.Grid.GridColumn cln_d = new DevExpress.Xpf.Grid.GridColumn();
                cln_d.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                cln_d.Header = J3Main.Properties.Resources.Str00117;
                cln_d.FieldName = "seq" + m_multiDt.Rows[kk]["seq"].ToString();
                cln_d.Name = "seq" + m_multiDt.Rows[kk]["seq"].ToString();                            // Data Table 항목
                cln_d.VisibleIndex = dataCnt++;
                cln_d.Visible = false;
                cln_d.ShowInColumnChooser = true;
                if (tmpRow != null)
                {
                    tmpRow.Table.Columns.Add(cln_d.FieldName, typeof(int));
                }
                else
                {
                    if (!bColumnsChoose("seq" + i.ToString()) && dataGrid1.Columns.GetColumnByFieldName("seq" + i.ToString()).Visible)
                    {
                        dataGrid1.Columns.Add(cln_d);
                        m_dtTable.Columns.Add(cln_d.FieldName, typeof(int));
                    }
                }

                kk++;
            }
            if (tmpRow != null)
            {
                this.dataGrid1.Columns.EndUpdate();
            }

            Add_MultiPrice(_code, tmpRow);
        }
        /// <summary>
        /// 다중 단가 컬럼 권한에 따른 불러오기
        /// </summary>
        private void Select_Multi_Find(string _code = "", DataRow tmpRow = null, bool bFirstFind = false)
        {
            int dataCnt = dataGrid1.Columns.Count - 1;
            int curCnt = dataGrid1.Columns.Count - 1;

            int kk = 0;
            for (int i = 1; i <= _multipricecnt; i++)
            {
                DataRow dr = m_multiDt.Rows[kk];

                // The GetColumnByFieldName result is dereferenced here without a null test, so
                // this condition needs the price column to exist in the grid.
                if (!bFirstFind && !bColumnsChoose("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()) && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()).Visible)
                {
                    dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()).Header = dr["pricename"];

                    curCnt = dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()).VisibleIndex;

                    // The data column is added only once per table; the grid column's visibility
                    // follows bColumnsChoose.
                    if (m_dtTable != null && !m_dtTable.Columns.Contains("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()))
                    {
                        m_dtTable.Columns.Add("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString(), typeof(double));
                        if (!bColumnsChoose("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()))
                        {
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()].Visible = true;
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                        else
                        {
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()].Visible = false;
                            dataGrid1.Columns["Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                    }
                }
                else
                {
                    DevExpress.Xpf.Grid.GridColumn cln_r = new DevExpress.Xpf.Grid.GridColumn();
                    cln_r.Header = dr["pricename"];
                    cln_r.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    cln_r.FieldName = "Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString();                            // Data Table 항목
                    cln_r.Name = "Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString();
                    cln_r.VisibleIndex = dataCnt++;
                    cln_r.Visible = false;
                    cln_r.ShowInColumnChooser = true;
                    if (tmpRow != null)
                    {
                        tmpRow.Table.Columns.Add(cln_r.FieldName, typeof(double));
                    }
                    else
                    {
                        // Contains tests this newly made column object, so whether it is added
                        // depends on bColumnsChoose.
                        if (!dataGrid1.Columns.Contains(cln_r) && !bColumnsChoose("Multi_Price" + m_multiDt.Rows[kk]["seq"].ToString()))
                        {
                            dataGrid1.Columns.Add(cln_r);
                            dataGrid1.SetColumnTypeNumber(cln_r.Name, GVar.ConfigDB.OptPriceDecNum);
                            if (m_dtTable != null)
                            {
                                m_dtTable.Columns.Add(cln_r.FieldName, typeof(double));
                            }
                        }
                    }
                }
                // Unlike the price test, this one checks that the seq column exists before reading
                // its Visible.
                if (!bFirstFind && !bColumnsChoose("seq" + m_multiDt.Rows[kk]["seq"].ToString()) && dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[kk]["seq"].ToString()) != null && dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[kk]["seq"].ToString()).Visible)
                {
                    dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[kk]["seq"].ToString()).ShowInColumnChooser = true;
                    dataGrid1.Columns.GetColumnByFieldName("seq" + m_multiDt.Rows[kk]["seq"].ToString()).Header = J3Main.Properties.Resources.Str00117;

                    curCnt++;
                    if (m_dtTable != null && !m_dtTable.Columns.Contains("seq" + m_multiDt.Rows[kk]["seq"].ToString()))
                    {
                        m_dtTable.Columns.Add("seq" + m_multiDt.Rows[kk]["seq"].ToString(), typeof(double));
                        if (!bColumnsChoose("seq" + m_multiDt.Rows[kk]["seq"].ToString()))
                        {
                            dataGrid1.Columns["seq" + m_multiDt.Rows[kk]["seq"].ToString()].Visible = true;
                            dataGrid1.Columns["seq" + m_multiDt.Rows[kk]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                        else
                        {
                            dataGrid1.Columns["seq" + m_multiDt.Rows[kk]["seq"].ToString()].Visible = false;
                            dataGrid1.Columns["seq" + m_multiDt.Rows[kk]["seq"].ToString()].ShowInColumnChooser = true;
                        }
                    }
                }
                else
                {

                    DevExpress.Xpf.Grid.GridColumn cln_d = new DevExpress.Xpf.Grid.GridColumn();
                    cln_d.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    cln_d.Header = J3Main.Properties.Resources.Str00117;
                    cln_d.FieldName = "seq" + m_multiDt.Rows[kk]["seq"].ToString();
                    cln_d.Name = "seq" + m_multiDt.Rows[kk]["seq"].ToString();                            // Data Table 항목
                    cln_d.VisibleIndex = dataCnt++;
                    cln_d.Visible = false;
                    cln_d.ShowInColumnChooser = true;

                    if (tmpRow != null)
                    {
                        tmpRow.Table.Columns.Add(cln_d.FieldName, typeof(int));
                    }
                    else
                    {
                        if (!dataGrid1.Columns.Contains(cln_d) && !bColumnsChoose("seq" + m_multiDt.Rows[kk]["seq"].ToString()))
                        {
                            dataGrid1.Columns.Add(cln_d);
                            if (m_dtTable != null)
                            {
                                m_dtTable.Columns.Add(cln_d.FieldName, typeof(int));
                            }
                        }
                    }
                }
                kk++;
            }

            Add_MultiPrice(_code, tmpRow);
        }
        /// <summary>
        /// 조회조건 Query
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect()
        {
            int i = 0;
            string strSql = string.Empty;

            strSql = "SELECT ";
            strSql += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            strSql += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            strSql += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            strSql += " a.packqty, a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3,  a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            strSql += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            strSql += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            strSql += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            strSql += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            strSql += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            strSql += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            strSql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            strSql += " b.sale_charge_code, ";
            strSql += " b.pointrate, d.code1 AS cust_buy_code_d, b.data_updated, b.data_updater, a.data_created, a.data_creator, ";
            // buyrate, pclassnm1 to 3, jqty, bowl, box and piece are selected as constants only to
            // give m_dtTable writable columns; PricePct_Basic and Add_StockCurrentCategory fill
            // them afterwards.
            strSql += " c.lv, d.comp_name AS cust_buy_name, 0.0 AS buyrate, ";
            strSql += " e.name AS prod_cate_name2, f.name AS prod_cate_name3, g.name AS maker_code_name, ";
            strSql += " h.name AS tax_name, '' AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3, ";
            strSql += " b.loadplace AS loadplace_d, b.min_optimum_qty AS min_optimum_qty_d, b.max_optimum_qty AS max_optimum_qty_d, 0 as jqty";
            strSql += ", 0 as bowl, 0 as box, 0 as piece";


            // The account columns here and the account joins below depend on the same license
            // flag, so they are present or absent together.
            if (GVar.License.IsAcntLicensed)
            {
                strSql += ", b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy";
            }

            strSql += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";


            //무토옵션
            if (m_bAllalorOptionYn)
            {
                strSql += " , a.goods_kr, a.goods_eng, a.goods_color, a.goods_size, a.goods_origin, a.goods_cbm" +
                    " , b.goods_buyprice, a.goods_zerostock, a.goods_volume, a.goods_cbm_s, a.goods_hscode, a.goods_stype" +
                    " , CASE a.goods_stype WHEN 0 THEN '제품' WHEN 1 THEN '상품' END AS goods_stype_nm" +
                    " , a.goods_saletype,  CASE a.goods_saletype WHEN 0 THEN '판매' WHEN 1 THEN '미판매' WHEN 2 THEN '일시품절' END AS goods_saletype_nm" +
                    " , a.ver_name, a.growth_rate, a.moqqty, a.product_period_mt" +
                    " , a.pinking_except" +
                    " , a.ordersum_except" +
                    " , a.cafe24_code2_allalor" +
                    " , a.ccc_except"
                    + " , a.goods_ratio";
            }
            //옵션추가부분
            //extranum1, extranum2
            if (GVar.ConfigDB.AddonSollazo)
            {
                strSql += " , a.extranum1, a.extranum2";
            }
            //옵션추가부분
            if (GVar.ConfigDB.AddonMelsavia)
            {
                strSql += " , a.nopicking, a.pce_bcode3_qty";
            }

            //옵션추가부분
            if (GVar.ConfigDB.AddonWeblink)
            {
                strSql += " , a.fish_use_yn";
            }
            //옵션 사용여부
            if (GVar.ConfigDB.AddonLebj6307)
            {
                // This column is added only for two fixed registration ids.
                if (GVar.License.RegisterID == "client0001" || GVar.License.RegisterID == "devtest0001")
                {
                    strSql += " , a.valvoza_autoexclyn";
                }
            }
            //옵션추가부분
            if (GVar.ConfigDB.AddonShopManage)
            {
                // The column comes back inverted under the same name, so 1 in m_dtTable means the
                // product is shown in the shop; Select_Base's filter uses the stored column, not
                // this value.
                strSql += ", NOT shop_hidden as shop_hidden";
            }
            //옵션추가부분
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSql += " , b.makeprice";
            }
            //옵션추가부분
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                strSql += " , a.jalvinix_lot";
            }

            //박스 매입단가추가
            strSql += ", (b.buyprice * a.packqty) AS boxbuyprice, (b.saleprice * a.packqty) AS boxsaleprice";
            // Box prices are computed just above as unit price × packqty, e.g. buy price 500 with
            // packqty 24 gives 12000.
            if (GVar.ConfigDB.AddonGodo5)
            {
                strSql += ", a.godo5_code";
            }

            if (GVar.ConfigDB.AddonCafe24)
            {
                strSql += ", a.cafe24_code";
            }
            

            if (m_bBritetiaCstOptionYn)
            {
                strSql += ", a.cst_mix, a.cst_mix_color, a.cst_min_safe_qty, a.cst_max_safe_qty, a.cst_angle_norm, a.cst_angle_qty, a.cst_angle_per_qty, a.cst_produce_yn, a.cst_cutting_yn, a.cst_oneshot_yn ";
                strSql += ", a.cst_pack_qty, a.cst_pack_box_qty";
                strSql += ", a.cst_cycle_time, a.cst_cycle_rate";
                strSql += ", CASE WHEN a.cst_produce_yn = 0 THEN '생산안함' ELSE '생산함' END cst_produce_yn_nm";
                strSql += ", CASE WHEN a.cst_cutting_yn = 0 THEN '커팅안함' ELSE '커팅함' END cst_cutting_yn_nm";
                strSql += ", CASE WHEN a.cst_oneshot_yn = 0 THEN '계속생산' ELSE '단발생산' END cst_oneshot_yn_nm";
                strSql += " , a.cst_dipping_length, a.cst_thickness, a.cst_cutting_length, a.cst_standard_weight";
                strSql += " , a.cst_qpp, a.cst_preheat_t, a.cst_preheat_c, a.cst_dipping_t";
                strSql += " , a.cst_dipping_c, a.cst_dipping_s, a.cst_dry_t, a.cst_dry_c";
                strSql += " , a.cst_cool_t, a.cst_cool_c, a.cst_release_t, a.cst_release_c, a.cst_release_r";
                strSql += " , a.cst_division_qty";
                strSql += " , a.cst_safe_update";
            }

            strSql += " , a.pos_main_yn";

            //유효기간관리
            if (GVar.ConfigDB.AddonExpriation)
            {
                strSql += " , a.expriation_yn, a.expriation_type, a.expriation_day";
            }

            if (GVar.ConfigDB.AddonLotManage)
            {
                strSql += " , a.mj_lot_yn";
            }

            if (GVar.ConfigDB.AddonGarmelin)
            {
                strSql += ", a.custpricerate"; // 거래처 수수료율
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // Adds piece, box and bowl barcodes 4 to 20, 17 numbers × 3 = 51 columns.
                for (i = 4; i < 21; i++)
                {
                    strSql += " , a.pce_bcode" + (i).ToString();
                    strSql += " , a.box_bcode" + (i).ToString();
                    strSql += " , a.bowl_bcode" + (i).ToString();
                }
            }


            strSql += " FROM product_m as a ";
            strSql += " INNER JOIN product_d as b ON a.code = b.pcode ";
            strSql += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";

            //매출계정과목,매입계정과목 추가
            if (GVar.License.IsAcntLicensed)
            {
                strSql += " INNER JOIN accounts as acsale on b.acnt_code_sale = acsale.code";
                strSql += " INNER JOIN accounts as acbuy on b.acnt_code_buy = acbuy.code";
            }

            // Only the purchase customer is left joined; a product whose second or third category,
            // maker or tax code has no matching row is dropped by the inner joins below and never
            // appears in the grid.
            strSql += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            strSql += " INNER JOIN product_category2 as e on a.prod_cate_code2 = e.code ";
            strSql += " INNER JOIN product_category3 as f on a.prod_cate_code3 = f.code ";
            strSql += " INNER JOIN product_maker as g on a.maker_code = g.code ";
            // The tax name comes from code_dictionary entries with cate_code 4, through a
            // translation table and condition from GMod.
            strSql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h");

            // Restricts rows to categories linked to the login office, the same restriction the
            // tree applies.
            if (m_bOfficePCategoryView)
            {
                bool b = ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode);
                if (b == true)
                {
                    strSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }

            return strSql;
        }

        /// <summary>
        /// 재조회 품목 설정
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_savemode"></param>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // The row is read for the login office, while Select_Base loads rows for the office
            // chosen in cmbOfficeCategory.
            string sql = string.Format(@"{0} WHERE a.code = {1} and b.ocode = {2}", GetSqlSelect(), _code, GVar.LoginUser.OfficeCode);
            System.Data.DataRow row = GVar.Db.GetDataRow(sql);

            if (row == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    PricePct_Basic(row);
                    Add_StockCurrentCategory(_code, row);
                    m_dtTable.ImportRow(row);
                    // Selects the appended row, which is the last row of m_dtTable after
                    // ImportRow.
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.COPY:
                    PricePct_Basic(row);
                    Add_StockCurrentCategory(_code, row);
                    m_dtTable.ImportRow(row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:

                    // The current grid item is saved and put back around the column rebuild, so
                    // the focus stays on the edited product.
                    object oldItem = dataGrid1.CurrentItem;
                    Select_Multi_First();
                    Select_Multi(_code, row);
                    dataGrid1.CurrentItem = oldItem;
                    PricePct_Basic(row);
                    Add_StockCurrentCategory(_code, row);

                    // The fetched row, now with stock, category names and margins, replaces the
                    // loaded row with the same code.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
            //재조회
            refresh_tree();
        }
        /// <summary>
        /// Reloads every selected product from the database into m_dtTable with a progress dialog,
        /// including multi-price columns, stock and margins, then rebuilds the tree.
        /// </summary>
        private void RefreshSheetMutilRow()
        {
            double ingProgressValue = 0;
            long i = 0;
            ingProgressValue = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            // The codes are copied out of the selection first, so the later overwrites of
            // m_dtTable do not affect the loop over the selection.
            string[] selectedIntArray = new string[int.Parse(ingProgressValue.ToString())];

            ProgressDialog PrgDialog = new ProgressDialog();
            PrgDialog.Show(this.Owner, J3Main.Properties.Resources.Str05911, ingProgressValue);
            foreach (DataRowView savedRows in dataGrid1.SelectedItems)
            {
                selectedIntArray[i] = savedRows.Row["code"].ToString();
                i++;
            }
            //데이터 다중조회조건 갱신
            Select_Multi_First();

            for (int jj = 0; jj < selectedIntArray.Length; jj++)
            {
                string sql = string.Format(@"{0} WHERE a.code = {1} and b.ocode = {2}", GetSqlSelect(), selectedIntArray[jj].ToString(), GVar.LoginUser.OfficeCode);
                System.Data.DataRow row = GVar.Db.GetDataRow(sql);
                // The first product that yields no row ends the method; products after it are not
                // reloaded.
                if (row == null)
                    return;

                Select_Multi(selectedIntArray[jj].ToString(), row);
                PricePct_Basic(row);
                Add_StockCurrentCategory(selectedIntArray[jj].ToString(), row);
                // Set components pass the hidden state of hidden parent sets into m_dtTable, only
                // with the set option on, isHideProduct set and cmbSetHide not at index 2.
                if (m_bSetUseYn && isHideProduct && cmbSetHide.SelectedIndex != 2)
                {
                    UpdateSetRow(selectedIntArray[jj].ToString());
                }

                GVar.Db.DataRowOverwrite(row, m_dtTable);

                PrgDialog.Increase();
            }
            PrgDialog.Close();
            refresh_tree();
        }

        private void btnNameSearch_Click(object sender, RoutedEventArgs e)
        {
            refresh_tree();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 저장 윈도우에서 핸들러 받음
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_saveMode"></param>
        void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // Callback from save windows: reloads the saved product, then the products linked to
            // it through boru_code and box_code. A linked product already in m_dtTable is reloaded
            // as an edit, otherwise it is added; for example saving product 30 with box_code 31
            // also reloads 31.
            RefreshSheetRow(_code, _saveMode);

            //제품면 박스체크
            string boru_code = "select boru_code from product_m where code = " + _code;
            string chkBoru = GVar.Db.ExecuteScalar(boru_code, false);
            // An empty or null result means no link, and only a non-empty code is reloaded.
            if (chkBoru != string.Empty && chkBoru != null)
            {
                RefreshSheetRow(chkBoru, m_dtTable.Select("code = " + chkBoru).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }

            //박스면 제품체크
            string box_code = "select box_code from product_m where code = " + _code;
            string chkbox = GVar.Db.ExecuteScalar(box_code, false);
            if (chkbox != string.Empty && chkbox != null)
            {
                RefreshSheetRow(chkbox, m_dtTable.Select("code = " + chkbox).Length > 0 ? SaveMode.EDIT : SaveMode.ADDNEW);
            }
        }
        #endregion


        #region ⑦자료 삭제
        /// <summary>
        /// 데이타 삭제
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Without the delete right the click is ignored with no message.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL))
            {
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str05398);
                return;
            }

            this.Cursor = Cursors.Wait;
            bool bResult = DataDelete();
            this.Cursor = Cursors.Arrow;

            dataGrid1.View.Focus();

            // The tree is rebuilt only after a complete delete, so the product counts on category
            // names drop.
            if (bResult)
            {
                //재조회
                refresh_tree();
            }
        }

        /// <summary>
        /// 데이타 삭제 조건
        /// </summary>
        /// <returns></returns>
        private bool DataDelete()
        {
            bool bResult = true;
            string sKey = string.Empty;
            string _Keys = string.Empty;

            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str01305) == MessageBoxResult.No)
            {
                return false;
            }
            double ingProgressValue = 0;
            ingProgressValue = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog PrgDialog = new ProgressDialog();
            PrgDialog.Show(this.Owner, J3Main.Properties.Resources.Str05914, ingProgressValue);
            foreach (DataRowView savedRows in dataGrid1.SelectedItems)
            {
                sKey = savedRows.Row["code"].ToString();

                // For the database user "mj", product codes of 100 or less stop the loop with a
                // message; products deleted before the stop stay deleted and are still removed
                // from m_dtTable below.
                if (GVar.Db.DbUser == "mj")
                {
                    if ((int)savedRows.Row["code"] <= 100)
                    {
                        MsgBox.ShowInformation(J3Main.Properties.Resources.Str05102, GMod.GetApplicationProductName());
                        this.Cursor = Cursors.Arrow;
                        PrgDialog.Close();
                        bResult = false;
                        break;
                    }
                }
                PrgDialog.Increase();

                // A failed database delete also stops the loop, with the same rule for the codes
                // already deleted.
                if (!m_dbObject.DeleteRow(sKey))	// 편집기 삭제 모드
                {
                    this.Cursor = Cursors.Arrow;
                    PrgDialog.Close();
                    bResult = false;
                    break;
                }

                // Codes build up as ",12,15"; Substring(1) below drops the leading comma before
                // the split into "12" and "15".
                _Keys += string.Format(",{0}", sKey);

                m_countAll--;
            }
            PrgDialog.Close();

            if (_Keys != string.Empty)
            {
                string[] sKeys = _Keys.Substring(1).Split(new char[] { ',' });
                PrgDialog = new ProgressDialog();
                PrgDialog.Show(this.Owner, J3Main.Properties.Resources.Str05915, double.Parse(sKeys.Length.ToString()));
                for (int i = 0; i < sKeys.Length; i++)
                {
                    PrgDialog.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, sKeys[i]);
                }
                PrgDialog.Close();
            }


            // Both outcomes refresh the displayed counts; only full success shows the success
            // message and returns true.
            if (bResult)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                dataGrid1.View.Focus();
                RefreshDataCount();
            }
            else
            {
                RefreshDataCount();
                return false;
            }
            return bResult;
        }

        /// <summary>
        /// 재조회
        /// </summary>
        private void refresh_tree()
        {
            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;
            if (selectedItem != null)
            {
                _self_code = selectedItem.Id;
            }
            this.Search_type = false;

            this.RefreshTree();
            this.ExpandSubContainers(trvProt);
            // FindFocus_M searches only nodes that already have containers, so a node under a
            // level whose children are still being generated is not selected.
            if (_self_code != 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.Str05913, this, false, 1000);
                FindFocus_M(_self_code);
            }
            this.Search_type = true;
        }
        #endregion

        #region ⑧버튼 (인쇄, 출력, 닫기)
        /// <summary>
        /// 인쇄 버튼
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print right; otherwise only a message is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }

            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // The grid is printed in landscape with the window title as heading and the login
            // office name on the left.
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }
        /// <summary>
        /// 엑셀 버튼
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        #endregion ----------------------------------------------------------------------



        /// <summary>
        /// 콤보박스 - 사용여부
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection has no removed items, so restoring the index in Window_Loaded
            // does nothing here.
            if ((e.RemovedItems.Count == 0) || cmbHideData.Items.Count == 0)
                return;

            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                // A change with no selected value writes back the stored value, 0 when none is
                // stored.
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            // The tree is rebuilt because its lv 2 counts use the same hide filter; the grid
            // reloads only once a category has been loaded.
            refresh_tree();

            if (Search_type == true)
                RefreshSheet();
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The storehouse list is refilled for the new office before the query, since
            // Add_StockCurrentCategory reads stock for the selected storehouse.
            int ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            FillComboBoxUtil.Fill(cmbStoreHouse, StoreHousesTable.GetFillComboBoxData(ocode, ""), FillComboBoxUtil.TopItemType.NONE);

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// 해당 sheet 위치 Key값
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <returns></returns>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;

            var drRow = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return (drRow.Row[m_dbObject.KeyField].ToString());
        }

        /// <summary>
        /// 자료 개수 표시
        /// </summary>
        private void RefreshDataCount()
        {
            // Counts are shown with thousand separators, e.g. 12345 as "12,345"; m_dtTable must
            // have been loaded before this is called.
            this.txtDataCntAll.Text = m_countAll.ToString("#,##0");
            this.txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // Double-clicking opens price editing only with the Brameza add-on, and only on the
            // sale, buy or base price columns.
            bool doEdit = false;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (dataGrid1.CurrentColumn.FieldName == "saleprice" || dataGrid1.CurrentColumn.FieldName == "buyprice" || dataGrid1.CurrentColumn.FieldName == "baseprice")
                {
                    doEdit = true;
                }
            }

            if (doEdit == true)
            {
                // The focused row's underlying DataRow is passed on together with the clicked
                // column name, which becomes the column UpdatePrice writes.
                var keyValue = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                UpdatePrice(keyValue.Row, dataGrid1.CurrentColumn.FieldName);

            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled, so the grid does not act on it.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
            }

        }
        /// <summary>
        /// focus된 행 처리
        /// </summary>
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selections made during Window_Loaded and before the view check are ignored.
            if (!m_bRefreshSheetYn)
            {
                return;
            }
            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;

            if (Search_type == true)
            {
                // The node id is stored so Window_ContentRendered can select the same node the
                // next time the form opens.
                m_cfgForm.SetValue("trvProt", selectedItem.Id.ToString());
                RefreshSheet();

            }
        }

        /// <summary>
        /// Searches the tree for the node with id CodeToFind and expands, selects and focuses it;
        /// only nodes whose containers exist can be found.
        /// </summary>
        private void FindFocus_M(int CodeToFind)
        {
            foreach (var mtemItem in trvProt.Items)
            {
                TreeViewItem dtemItem = trvProt.ItemContainerGenerator.ContainerFromItem(mtemItem) as TreeViewItem;

                if (dtemItem != null)
                {
                    FindFocus_D(dtemItem, CodeToFind);
                }
            }
        }

        private void FindFocus_D(System.Windows.Controls.ItemsControl items, int CodeToFind)
        {
            foreach (var dtemItem in items.Items)
            {
                // Recursion goes into an item's children before the item itself is tested, so a
                // matching descendant is selected before its ancestor is checked.
                ItemsControl i = items.ItemContainerGenerator.ContainerFromItem(dtemItem) as ItemsControl;
                if (i != null)
                {
                    FindFocus_D(i, CodeToFind);
                }
                TreeViewItem currentTvItem = i as TreeViewItem;

                if (currentTvItem != null)
                {
                    // For items generated from data, a TreeViewItem's Header is the bound
                    // TreeDataObject, which carries the id.
                    if ((currentTvItem.Header as J3Main.BaseClasses.TreeDataObject).Id == CodeToFind)
                    {
                        currentTvItem.IsExpanded = true;
                        currentTvItem.IsSelected = true;
                        currentTvItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the category manager with its search box set to the selected node's name, then
        /// rebuilds and expands the tree, reselects the same node and reloads the grid, since
        /// categories may have changed.
        /// </summary>
        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;
            if (selectedItem != null)
            {
                _self_code = selectedItem.Id;
            }
            ProductCategoryManageWindow _win = new ProductCategoryManageWindow();
            _win.Owner = this.Owner;
            if ((selectedItem != null))
            {
                string sTmp = selectedItem.name;                
                // The count suffix that CreateAndAddNode adds is cut off, e.g. "Pipes[12]" becomes
                // "Pipes"; a name that starts with "[" (index 0) is passed whole.
                int iTmp = sTmp.IndexOf("[");
                if (iTmp > 0)
                {
                    sTmp = sTmp.Substring(0, iTmp);
                }
                _win.txtNameSearch.Text = sTmp;

            }
            _win.ShowDialog();

            // The same rebuild sequence as refresh_tree, followed by a grid reload even when no lv
            // 2 node was selected.
            this.Search_type = false;
            this.RefreshTree();
            this.ExpandSubContainers(trvProt);
            if (_self_code != 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.Str05912, this, false, 1000);
                FindFocus_M(_self_code);
            }
            this.Search_type = true;
            RefreshSheet();
        }

        private void btnStockBegin_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newMdi = new StockBeginManageUC();
            (Application.Current.MainWindow as MainWindow).MdiChildShow(newMdi);
        }

        /// <summary>
        /// Supplies values for unbound columns: color cells are built from the packed integer color
        /// code and written back as an integer, picture columns show their path without the file
        /// URI prefix, and with the CST add-on the mix color works like the main color.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // BitConverter.GetBytes returns the integer's bytes in machine order, lowest
                    // first on little-endian machines, and they are read as A, R, G, B; for
                    // 0x01020304 this gives A 4, R 3, G 2, B 1. ToPackedColor packs in the same
                    // order, so a value read and written back is unchanged.
                    byte[] _colorCode = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = _colorCode[0];
                    color.R = _colorCode[1];
                    color.G = _colorCode[2];
                    color.B = _colorCode[3];
                    e.Value = color;
                }
                else
                {
                    // An edited color is written into the color_code cell of the same list row as
                    // a packed integer.
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", ToPackedColor(e.Value));
                }
            }
            else if (((e.Column.Name as string).Contains("pic")))
            {
                if (e.IsGetData)
                {
                    string sTemp = e.GetListSourceFieldValue(e.Column.Name).ToString();
                    if (sTemp != string.Empty)
                    {
                        e.Value = sTemp.Replace("file:///", "");
                    }
                }
            }
            else if (GVar.ConfigDB.AddonBritetiaCST && e.Column.FieldName == "cst_mix_color_display")
            {
                if (e.IsGetData)
                {
                    byte[] _colorCode = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("cst_mix_color").ToString()));
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = _colorCode[0];
                    color.R = _colorCode[1];
                    color.G = _colorCode[2];
                    color.B = _colorCode[3];
                    e.Value = color;
                }
                else
                {
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "cst_mix_color", ToPackedColor(e.Value));
                }
            }
        }

        /// <summary>
        /// Packs a Color into an integer with the byte order used when reading; any value that is
        /// not a Color is returned unchanged.
        /// </summary>
        private static object ToPackedColor(object value)
        {
            if (!(value is System.Windows.Media.Color))
                return value;
            System.Windows.Media.Color _c = (System.Windows.Media.Color)value;
            return BitConverter.ToInt32(new byte[] { _c.A, _c.R, _c.G, _c.B }, 0);
        }

        private void trvProt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the tree moves keyboard focus to the grid.
                dataGrid1.View.Focus();
            }
        }

        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the name box runs FindItem, which also rebuilds the tree with the name
                // filter.
                FindItem();
            }
        }


        #region [ ※ 핵심메서드 : FIndItem ※ ]

        /// <summary>
        /// 분류명으로 트리 항목 찾기
        /// </summary>
        private void FindItem()
        {
            if (txtNameSearch.Text == "")
            {
                return;
            }
            refresh_tree();

            // lv 2 names are rebuilt with the same "[count]" suffix the tree shows, so FindAll can
            // compare them with node names. The count filters must stay the same as in
            // CreateAndAddNode; when that query returned no products at all, tree names carry no
            // suffix while this one yields "[0]" and nothing matches.
            string m_sQry_tree = " select case when a.lv = 2 then concat(a.name ,'[',(";
            m_sQry_tree += " select count(*) as cnt from product_m as p ";
            m_sQry_tree += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            m_sQry_tree += " d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            m_sQry_tree += " AND p.code <> 1  ";
            if (cmbHideData.SelectedIndex > 0)
            {
                m_sQry_tree += string.Format(" AND p.hidden = {0}", cmbHideData.SelectedIndex - 1);
            }
            if (m_bOfficeProdView)
            {
                m_sQry_tree += " AND d.hidden = 0";
            }
            m_sQry_tree += " where p.prod_cate_code = a.code ";
            m_sQry_tree += " ),']') else a.name end AS name, a.name as name_real ";
            m_sQry_tree += " from product_category a";

            m_sQry_tree += " WHERE a.name like '%" + GVar.Db.AddSlashes(this.txtNameSearch.Text) + "%'";
            m_sQry_tree += " order by a.code2 asc";
            System.Data.DataTable dtTable = GVar.Db.GetDataTable(m_sQry_tree);

            m_ProductCategory = new string[dtTable.Rows.Count];

            // Expanding every level first gives the nodes containers, which FindAll needs in order
            // to test them.
            SearchExpandSubContainers(trvProt);

            // The loop ends after the first row, so only the first matching category in code2
            // order is searched for, and its name is stored after FindAll has run.
            for (int i = 0; i < dtTable.Rows.Count; i++)
            {
                var selectName = dtTable.Rows[i];
                foreach (var mtemItem in trvProt.Items)
                {
                    TreeViewItem dtemItem = trvProt.ItemContainerGenerator.ContainerFromItem(mtemItem) as TreeViewItem;

                    if (dtemItem != null)
                    {
                        FindAll(dtemItem, selectName["name"].ToString());
                    }
                }
                m_ProductCategory[i] = selectName["name"].ToString();
                break;
            }
        }

        /// <summary>
        /// Walks the generated containers below items depth-first and selects and focuses each node
        /// whose name equals textToFind, unless the name is already in m_ProductCategory.
        /// </summary>
        void FindAll(System.Windows.Controls.ItemsControl items, string textToFind)
        {
            bool isSelectable = true;
            foreach (var dtemItem in items.Items)
            {
                ItemsControl i = items.ItemContainerGenerator.ContainerFromItem(dtemItem) as ItemsControl;
                if (i != null)
                {
                    FindAll(i, textToFind);
                }
                TreeViewItem currentTvItem = i as TreeViewItem;

                if (currentTvItem != null)
                {
                    // The header is read through dynamic, so the name property is looked up at run
                    // time without a cast.
                    dynamic tempItem = currentTvItem.Header;
                    if (tempItem.name == textToFind.ToString())
                    {
                        foreach (string category in m_ProductCategory)
                        {
                            if (tempItem.name == category)
                            {
                                isSelectable = false;
                            }
                        }
                        if (isSelectable)
                        {
                            currentTvItem.IsSelected = true;
                            currentTvItem.Focus();
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Generates a piece barcode for each selected product that has no pce_bcode1. Only
        /// administrators may run it, at least one selected row must lack a barcode, and the user
        /// confirms; with 13-digit auto barcodes a second question decides whether a check digit is
        /// appended.
        /// </summary>
        private void btnSaveBarcodeTotal_Click(object sender, RoutedEventArgs e)
        {
            bool bExitsYN = false;
            bool bResult = false;
            bool bBaco = false;

            if (!GVar.LoginUser.IsAdmin)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05917);
                return;
            }

            // This pass only checks that some selected row lacks a barcode; the barcodes are
            // created in the second pass below.
            foreach (var selected in dataGrid1.SelectedItems)
            {
                if ((((DataRowView)selected).Row["pce_bcode1"].ToString() == ""))
                {
                    bBaco = true;
                }
            }
            if (!bBaco)
            {
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(J3Main.Properties.Resources.Str05925, J3Main.Properties.Resources.Str01055);
                return;
            }
            else if (MessageBox.Show(J3Main.Properties.Resources.Str05916 + "\n\n" + J3Main.Properties.Resources.Str05926 + "\n\n",
                  J3Main.Properties.Resources.Str05918, MessageBoxButton.YesNo, MessageBoxImage.Question,
                 MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The second question is asked only when the auto barcode length is 13, because
                // the check-digit path builds 12 digits plus one; for other lengths no check digit
                // is added.
                this.Cursor = Cursors.Wait;


                if (GVar.ConfigDB.OptBarcodeAutoLen == 13)
                {
                    if (MessageBox.Show(J3Main.Properties.Resources.Str05924 + "\n\n" + J3Main.Properties.Resources.Str06695 + "\n\n",
                            J3Main.Properties.Resources.Str05927, MessageBoxButton.YesNo, MessageBoxImage.Question,
                           MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        bExitsYN = true;

                    }
                    else
                    {
                        bExitsYN = false;
                    }
                }
                else
                {
                    bExitsYN = false;
                }

                //전체 선택 바코드 자동생성
                foreach (var selected in dataGrid1.SelectedItems)
                {
                    // Products that already have a barcode are skipped; the first failed save
                    // stops the remaining rows, and earlier saves stay.
                    if ((((DataRowView)selected).Row["pce_bcode1"].ToString() == ""))
                    {
                        bResult = GetNextBcodeSave(((DataRowView)selected).Row, bExitsYN);
                        if (!bResult)
                        {
                            break;
                        }
                    }
                }
                this.Cursor = Cursors.Arrow;
                if (!bResult)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
            }
        }

        /// <summary>
        /// Takes the largest all-digit pce_bcode1 of the configured length and adds one, padding
        /// with zeros, e.g. length 8 with largest "00001234" gives "00001235". Each call reads the
        /// current maximum again, so each row gets a new number only because the previous row is
        /// saved before the next call.
        /// </summary>
        private bool GetNextBcodeSave(DataRow _row, bool _chkdigit)
        {
            bool bResult = false;

            string bcode_sql;
            if (_chkdigit)
            {
                // With a check digit the first 12 digits of 13-digit barcodes are incremented and
                // padded to 12; with no such barcode the result is "000000000001". MySQL LPAD also
                // shortens a longer value to 12 characters.
                bcode_sql = "SELECT lpad(ifnull(MAX(LEFT(pce_bcode1, 12)),0)+1,12,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = 13 AND pce_bcode1 REGEXP '^[0-9]+$'";
            }
            else
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // The Allalor branch casts to DECIMAL(30), so that long numeric codes are
                    // incremented as integers instead of floating point values.
                    bcode_sql = "SELECT lpad(CAST(ifnull(MAX(pce_bcode1),0) AS DECIMAL(30)) + 1," + GVar.ConfigDB.OptBarcodeAutoLen + " ,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = " + GVar.ConfigDB.OptBarcodeAutoLen + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }
                else
                {
                    // Without the cast MySQL adds 1 to the text as a number, which is exact only
                    // while the code has few enough digits; the Allalor branch above casts first.
                    bcode_sql = "SELECT lpad(ifnull(MAX(pce_bcode1),0) + 1," + GVar.ConfigDB.OptBarcodeAutoLen + " ,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = " + GVar.ConfigDB.OptBarcodeAutoLen + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }

            }

            DataTable ff = GVar.Db.GetDataTable(bcode_sql);

            // An aggregate query always returns one row, so Rows[0] exists even when no barcode
            // matches.
            string bcode = ff.Rows[0]["bcode"].ToString();


            if (_chkdigit)
            {
                // The check digit is appended only to a 12-digit value, e.g. "000000000001"
                // becomes "0000000000017".
                if (bcode.Length == 12)
                {
                    bcode = Make_BarCodeChkDigit(bcode);
                }
            }

            if (!AssignData(_row, bcode))
            {
                return bResult;
            }

            // The row changed by AssignData is saved through the product table helper; its result
            // is what the loop above checks.
            bResult = m_dbObject.UpdateProductDetTable_BcodeTotal(_row, true);
            return bResult;
        }

        /// <summary>
        /// Sets pce_bcode1 and data_updater on the row through TableBase.ChangedAssign and always
        /// reports success.
        /// </summary>
        private bool AssignData(DataRow _row, string _Bcode)
        {
            TableBase.ChangedAssign(_row, "pce_bcode1", _Bcode);
            TableBase.ChangedAssign(_row, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        /// <summary>
        /// Appends a modulo-10 check digit with weights 3 and 1 alternating from the right, so the
        /// rightmost digit always has weight 3: for odd lengths odd positions count triple, for
        /// even lengths even positions do. For "000000000001" the sum is 1 × 3 = 3 and the check
        /// digit 10 − 3 = 7; a sum ending in 0 gives 0.
        /// </summary>
        private string Make_BarCodeChkDigit(string _Bcode)
        {
            int i, chkd;
            int n = 0;
            int n1 = 0;
            int n2 = 0;
            chkd = _Bcode.Length;

            int k;
            int k2;
            if (chkd % 2 == 1)
            {
                k = 1;
                k2 = 2;
            }
            else
            {
                k = 2;
                k2 = 1;
            }

            for (i = k; i <= chkd; i = i + 2)
                n = n + Convert.ToInt32(Mid(_Bcode, i, 1));
            n = n * 3;
            for (i = k2; i <= chkd; i = i + 2)
                n2 = n2 + Convert.ToInt32(Mid(_Bcode, i, 1));

            n1 = n + n2;
            i = 10 - (n1 % 10);
            if (i == 10)
                i = 0;
            return _Bcode + i.ToString();
        }

        /// <summary>
        /// 1-based substring: returns up to nLength characters from position nStart, or the rest of
        /// the string when fewer remain, e.g. Mid("12345", 2, 3) is "234" and Mid("12345", 4, 5) is
        /// "45"; a start past the end gives an empty string.
        /// </summary>
        public string Mid(string sString, int nStart, int nLength)
        { //문자열을 특정 위치부터 특정길이만큼 리턴
            nStart -= 1;
            if (nStart <= sString.Length)
            {
                if (nStart + nLength <= sString.Length)
                {
                    return sString.Substring(nStart, nLength);
                }
                else
                {
                    return sString.Substring(nStart);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        private void btnMaker_Click(object sender, RoutedEventArgs e)
        {
            // Opens the maker manager modally over the owner window.
            var wnd = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, false) { Owner = this.Owner };
            wnd.ShowDialog();
        }

        private void btnCategory_Group_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new ProductCategoryGroupManageWindow(0) { Owner = this.Owner };
            wnd.ShowDialog();
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newMdi = new ProductImportUC();
            (Application.Current.MainWindow as MainWindow).MdiChildShow(newMdi);
        }

        /// <summary>
        /// Saves the tree display level and reapplies it by collapsing every item and expanding
        /// again to the new level; during startup or rebuilds (Search_type false) only the value is
        /// saved.
        /// </summary>
        private void cmbViewTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.RemovedItems.Count == 0) || cmbViewTree.Items.Count == 0)
                return;

            if (cmbViewTree.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbViewTree", cmbViewTree.SelectedIndex.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbViewTree", m_cfgForm.GetValue("cmbViewTree", "0"));
            }

            if (Search_type == true)
            {
                NotExpandSubContainers(trvProt);
                ExpandSubContainers(trvProt);
            }
        }

        private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((e.RemovedItems.Count == 0))
                return;
            // The index is stored before the query because Select_Base reads the order from the
            // combo box when the query button runs.
            m_cfgForm.SetValue("cmbOrderBY", cmbOrderBY.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }


        #region --- 틀고정 관련 메서드 ---
        private void SetFixColumn(bool _bFixYn)
        {
        }
        #endregion


        #region 상품-SET 메서드 및 이벤트 핸들러
        /// <summary>
        /// Set 등록
        /// </summary>
        private void btnAddSet_Click(object sender, RoutedEventArgs e)
        {
            J3Main.BaseClasses.TreeDataObject selectedItem = trvProt.SelectedItem as J3Main.BaseClasses.TreeDataObject;

            var d = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
            d.Owner = this.Owner;
            d.IsShowContinue = true;
            d.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            if (selectedItem != null && selectedItem.lv == 2)
            {
                d.Cate_code = selectedItem.Id;
            }
            if (d.ShowDialog() == true)
            {
                refresh_tree();
            }
        }
        #endregion
        #region 박스상품 메서드
        /// <summary>
        /// 박스상품 수정될때 상품기본 수정폼에 보이게 함.
        /// </summary>
        /// <param name="_sCode"></param>
        /// <param name="_sMode"></param>
        private void RefreshSheetRow_BoxProduct(string _sCode, SaveMode _sMode)
        {
            // Box products are reloaded exactly like other products.
            this.RefreshSheetRow(_sCode, _sMode);
        }
        #endregion

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            long i = 0;
            foreach (var selected in dataGrid1.SelectedItems)
            {
                DataRowView a = selected as DataRowView;
                i++;

                if (i > 1)
                {
                    break;
                }
            }
            // Shows the number of selected rows with thousand separators, e.g. 1234 as "1,234";
            // the loop above reads at most two selected items.
            txtSelectedProduct.Text = dataGrid1.SelectedItems.Count.ToString("#,##0");
        }

        /// <summary>
        /// 추가 옵션
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window gets the same settings object, so values it stores are used by the
            // next load, since Select_Base and RefreshSheet read them from m_cfgForm each time.
            ProductSaveOptionWindow d = new ProductSaveOptionWindow(m_cfgForm);
            d.Owner = this.Owner;
            d.ShowDialog();
        }

        private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
        {
        }
        private void btnLinkWin_Click(object sender, RoutedEventArgs e)
        {
            Button tempBtnLinkWin = sender as Button;

            // Opens the button's context menu directly below the button on a normal click.
            tempBtnLinkWin.ContextMenu.IsEnabled = true;
            tempBtnLinkWin.ContextMenu.PlacementTarget = tempBtnLinkWin;
            tempBtnLinkWin.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            tempBtnLinkWin.ContextMenu.IsOpen = true;
        }

        private void mnuLinkWin_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newMdi = null;

            // Remembers which menu item was clicked before the linked window is shown.
            m_LinkWinMenu = sender as MenuItem;

            ShowLinkWindow(newMdi);
        }

        private void ShowLinkWindow(MdiChildCommon newUC)
        {
            MainWindow mdiWindow = Application.Current.MainWindow as MainWindow;

            // The child is closed and then shown again, with LinkWin_ContentRendered subscribed to
            // the window MdiChildShow returns.
            mdiWindow.MdiChildClose(newUC);
            mdiWindow.MdiChildShow(newUC, true, true).ContentRendered += new MdiChildCommon.ContentRenderedEventHandler(LinkWin_ContentRendered);
        }

        /// <summary>
        /// Runs when the linked window renders: reads the focused product's code and name, and
        /// unsubscribes itself once the window is visible, so it reacts to one visible rendering.
        /// </summary>
        private void LinkWin_ContentRendered(object sender, EventArgs e)
        {
            string _code = string.Empty;
            string _name = string.Empty;
            //INIT_로드 
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // The focused row handle is turned into a list index into m_dtTable.
                var row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
                _code = row["code"].ToString();
                _name = row["name"].ToString();
            }


            MdiChildCommon theWindow = sender as MdiChildCommon;
            if (theWindow.IsVisible == false)
            {
                return;
            }

            theWindow.ContentRendered -= new MdiChildCommon.ContentRenderedEventHandler(LinkWin_ContentRendered);
        }

        private void cmbSetHide_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The index is saved before the reload because Select_Base reads the set filter from
            // m_cfgForm, not from the combo box.
            m_cfgForm.SetValue("cmbSetHide", cmbSetHide.SelectedIndex.ToString());
            RefreshSheet();
        }

        /// <summary>
        /// Only with the Brameza add-on. The popup value is written into the clicked column and
        /// saved through a new ProductTable instance; nothing happens when the dialog is cancelled.
        /// </summary>
        private void UpdatePrice(DataRow _nRow, string _sColName)
        {
            if (!GVar.ConfigDB.AddonMarsaYn)
            {
                return;
            }
            double value = 0;
            MultiPricePopUpWindow m_sWin = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.MARSA, true);

            if (m_sWin.ShowDialog() == true)
            {
                value = m_sWin.ResultBox_SaveDate;

                // This local hides the field of the same name and gives the save its own table
                // helper.
                ProductTable m_dbObject = new ProductTable(GVar.Db);
                _nRow[_sColName] = value;

                if (m_dbObject.UpdateRow_MutiPrice(_nRow))
                {
                    MsgBox.ShowInformation("수정되었습니다.", GMod.GetApplicationProductName());
                }
            }

        }

        /// <summary>
        /// For a product used as a component of set products, finds the parent sets that are hidden
        /// (hidden = 1) and copies that value into the parents' rows in m_dtTable when they are
        /// loaded.
        /// </summary>
        private void UpdateSetRow(string _code)
        {
            string sql = string.Empty;
            sql = "SELECT s.parent_pcode, m2.hidden ";
            sql += "FROM ((product_set as s  ";
            sql += " INNER JOIN product_m as m on s.child_pcode = m.code ) ";
            sql += " INNER JOIN product_m AS m2 ON s.parent_pcode = m2.code)";
            sql += "WHERE m.code = " + _code;
            sql += " AND m2.hidden = 1";
            DataTable dtHidden = GVar.Db.GetDataTable(sql);

            if (dtHidden != null && dtHidden.Rows.Count > 0)
            {
                foreach (DataRow m_drHidden in dtHidden.Rows)
                {
                    string m_sCodeWhr = string.Empty;

                    m_sCodeWhr = "code = " + m_drHidden["parent_pcode"].ToString();


                    // Parent sets not loaded in m_dtTable are skipped.
                    DataRow[] rows = m_dtTable.Select(m_sCodeWhr);
                    if (rows != null && rows.Length > 0)
                    {
                        for (int i = 0; i < rows.Length; i++)
                        {
                            if (m_drHidden["hidden"] != rows[i]["hidden"])
                            {
                                rows[i]["hidden"] = m_drHidden["hidden"];
                            }

                        }
                    }

                }
            }
        }

        #region ----- 상세정보 및 재고표시 -------------------------------------------------------

        #region ----- 상세정보 초기화 -------

        /// <summary>
        /// Read from the form settings in each RefreshSheet.
        /// </summary>
        private bool m_isIgnoreSpace = false;

        /// <summary>
        /// Tab shown in the detail panel: -1 none yet, 0 price history, 1 return slip.
        /// </summary>
        private int m_detailPanelTabIndex = -1;
        private bool isHideProduct;
        /// <summary>
        /// Height of the detail row before it was hidden, restored when the panel is shown again;
        /// 1* at first.
        /// </summary>
        private GridLength m_oldGridLen = new GridLength(1, GridUnitType.Star);

        /// <summary>
        /// The toggle button's Tag gives the tab index; checking shows that tab, unchecking hides
        /// the panel.
        /// </summary>
        private void btnDetInfo_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = (ToggleButton)sender;
            ClearCheckOtherButtons(btn);
            int tabIndex = int.Parse(btn.Tag.ToString());
            ShowDetailPanel(tabIndex, btn.IsChecked == true);
        }
        private void ClearCheckOtherButtons(ToggleButton btn)
        {
            // Only btnPriceInfo is cleared, and only when another button was clicked.
            if (btn != btnPriceInfo) { btnPriceInfo.IsChecked = false; }
        }

        #endregion

        #region ----- 상세정보 초기화 -------

        /// <summary>
        /// Creates both detail controls once, hidden, in the panel; ShowDetailPanel makes one of
        /// them visible.
        /// </summary>
        private void CreateDetailPanelChildren()
        {
            ucPriceFluctuation = new PriceFluctuation(BizMode.SALE, this.GetType().Name) { Visibility = Visibility.Collapsed };
            pnlProdDetail.Children.Add(ucPriceFluctuation);

            ucReturnSlip = new ReturnSlip() { Visibility = Visibility.Collapsed };
            pnlProdDetail.Children.Add(ucReturnSlip);
        }

        /// <summary>
        /// Hiding stores the current row height, collapses the row and hides splitter and panel.
        /// Showing creates the children on first use, swaps the visible child when the tab changes
        /// (the first time, with index -1, nothing is hidden), then restores height, splitter and
        /// panel.
        /// </summary>
        private void ShowDetailPanel(int tabIndex, bool _isShow)
        {
            if (!_isShow) // hide, initialize
            {
                m_oldGridLen = rowDef1.Height;
                rowDef1.Height = new GridLength(0);
                gdSplit1.Visibility = Visibility.Collapsed;
                pnlProdDetail.Visibility = Visibility.Collapsed;

                return;
            }

            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            // 변경된 경우 처리
            if (m_detailPanelTabIndex != tabIndex)
            {
                switch (m_detailPanelTabIndex)
                {
                    case 0:
                        ucPriceFluctuation.Visibility = Visibility.Collapsed;
                        break;
                    case 1:
                        ucReturnSlip.Visibility = Visibility.Collapsed;
                        break;
                }
                switch (tabIndex)
                {
                    case 0:
                        ucPriceFluctuation.Visibility = Visibility.Visible;
                        break;
                    case 1:
                        ucReturnSlip.Visibility = Visibility.Visible;
                        break;
                }
                m_detailPanelTabIndex = tabIndex;
            }

            rowDef1.Height = m_oldGridLen;
            gdSplit1.Visibility = Visibility.Visible;
            pnlProdDetail.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 상세정보를 구성
        /// </summary>
        /// <param name="_rowHandle"></param>
        private void RefreshDetailPanel(int _rowHandle)
        {
            int bizType = 0;
            BizMode _bizMode = BizMode.SALE;

            if (_rowHandle < 0 || bizType == -1
                || pnlProdDetail.Visibility != Visibility.Visible
                || m_detailPanelTabIndex == -1)
            {
                return;
            }

            var drRow = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            int pCode = (int)drRow["pcode"];

            if (pCode == 0) { return; }
            if (pCode == 1) { return; }
            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Refresh(_bizMode, pCode, -1);
                    break;
                // For return slips the original slip's midx and seq are shown, with the return
                // slip's own midx and seq passed as pmidx and pseq; for other slips those two stay
                // 0.
                case 1://전표내역 갱신
                    SaleType slipType = (SaleType)Convert.ToSByte(drRow["slip_type"]);
                    SaleTypesCategory slipCategory = GMod.GetSaleTypesCategory(slipType);
                    int midx = 0;
                    int seq = 0;
                    int pmidx = 0;
                    int pseq = 0;
                    if (slipCategory == SaleTypesCategory.ReturnCategory)//매출반품/매입반품
                    {
                        midx = (int)drRow["origin_midx"];
                        seq = (int)drRow["origin_seq"];
                        pmidx = (int)drRow["midx"];
                        pseq = (int)drRow["seq"];
                    }
                    else
                    {
                        midx = (int)drRow["midx"];
                        seq = (int)drRow["seq"];
                    }
                    ucReturnSlip.Refresh(_bizMode, slipType, midx, seq, pmidx, pseq);
                    break;
            }
        }

        /// <summary>
        /// Clears the open tab's contents; does nothing while the panel is hidden or no tab has
        /// been opened.
        /// </summary>
        private void ClearDetailPanel()
        {
            if (pnlProdDetail.Visibility != Visibility.Visible || m_detailPanelTabIndex == -1)
            {
                return;
            }

            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Refresh_Clear();
                    break;
                case 1://전표내역 갱신
                    ucReturnSlip.Refresh_Clear();
                    break;
            }
        }
        #endregion ----------------

        #region [자동품번으로 바코드 및 관리코드 생성하기]

        /// <summary>
        /// 선택한 상품 중 [관리코드가 없는] 상품에 대해서만
        /// 관리코드 [낱개바코드1, 박스바코드1]을 생성하는 함수
        /// 생성되는 바코드 우선순위 : 1.관리코드 -> 2.낱개바코드1,박스바코드1
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveAutoCode2_Click(object sender, RoutedEventArgs e)
        {
            bool Code2EmptyCheck = false;
            if (GVar.LoginUser.IsAdmin == false)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05917);
                return;
            }

            //선택여부 확인
            foreach (var selected in dataGrid1.SelectedItems)
            {
                if ((((DataRowView)selected).Row["code2"].ToString() == ""))
                {
                    Code2EmptyCheck = true;
                    break;
                }
            }

            if (Code2EmptyCheck == false)
            {
                MessageBox.Show("상품을 선택하지 않았거나 이미 [관리코드]가 등록되어 있습니다!", Properties.Resources.Str01055);
                return;
            }

            if (MessageBox.Show("정말 [관리코드]를 일괄생성 하시겠습니까.?" + "\n\n"
                                + "선택한 상품 중 [관리코드]가 없는 상품에 한해서 자동생성 됩니다.\n\n"
                                + "※ 생선된 [관리코드]로 낱개, 박스 바코드가 생성됩니다.\n\n"
                                , "관리코드 일괄생성", MessageBoxButton.YesNo, MessageBoxImage.Question
                                , MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            double progValueTotal = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog w = new ProgressDialog();
            w.Show(this.Owner, "관리코드 자동생성중...", progValueTotal);

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                System.Data.DataRow _nRow = drv.Row;

                // Products that already have a management code are counted in the progress but
                // left unchanged.
                if (_nRow["code2"].ToString() == "")
                {
                    if (CreateAutoCode2(_nRow) == false)
                    {
                        MessageBox.Show("관리코드 자동생성중 오류가 발생하였습니다.", "확인");
                        break;
                    }
                }

                w.Increase();
            }
            w.Close();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Generates the next 6-digit management code for the current two-digit year YY: the
        /// largest existing 6-character code2 starting with YY plus one, so YY0057 gives YY0058 and
        /// no code yet gives YY0001. From it, piece and box barcodes with check digits are saved
        /// together in product_m and copied into the row.
        /// </summary>
        private bool CreateAutoCode2(System.Data.DataRow _nRow)
        {
            string autoCode2;
            string pceCodeS;
            string boxCodeS;
            string sql;

            string pceCode = string.Empty;
            string boxCode = string.Empty;

            string _year;

            // The year text is four characters, so Substring(2, 2) keeps its last two digits.
            _year = System.DateTime.Now.ToString("yyyy").Substring(2, 2);

            sql = "SELECT IFNULL(MAX(a.code2), " + _year + "0000) + 1 AS maxcode2";
            sql += " FROM product_m AS a";
            sql += " WHERE";
            sql += " a.code2 LIKE '" + _year + "%'";
            sql += " AND LENGTH(a.code2) = 6";

            // An empty result counts as failure, and nothing is written for that product.
            autoCode2 = GVar.Db.ExecuteScalar(sql, true);

            if (autoCode2 == "")
            {
                return false;
            }

            // The piece code is YY, four zeros and the 6-digit code (12 digits); the check digit
            // makes 13. The box code puts "1" in front (13 digits) and its check digit makes 14.
            pceCode = _year + "0000" + autoCode2;
            pceCodeS = Make_BarCodeChkDigit(pceCode);

            boxCode = "1" + pceCode;
            boxCodeS = Make_BarCodeChkDigit(boxCode);

            sql = "UPDATE product_m AS a SET";
            sql += " a.code2 = '" + autoCode2 + "'";
            sql += " , a.pce_bcode1 = '" + pceCodeS + "'";
            sql += " , a.pce_bcode2 = '" + pceCodeS + "_2'";
            sql += " , a.pce_bcode3 = '" + pceCodeS + "_3'";
            sql += " , a.box_bcode1 = '" + boxCodeS + "'";
            sql += " , a.box_bcode2 = '" + boxCodeS + "_2'";
            sql += " , a.box_bcode3 = '" + boxCodeS + "_3'";
            sql += " , a.data_updater = " + GVar.LoginUser.UserCode;
            sql += " WHERE";
            sql += " a.code = " + _nRow["code"].ToString();

            // A negative result counts as failure, and the row is then left as it was.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
            {
                return false;
            }

            _nRow["code2"] = autoCode2;
            _nRow["pce_bcode1"] = pceCodeS;
            _nRow["pce_bcode2"] = pceCodeS + "_2";
            _nRow["pce_bcode3"] = pceCodeS + "_3";
            _nRow["box_bcode1"] = boxCodeS;
            _nRow["box_bcode2"] = boxCodeS + "_2";
            _nRow["box_bcode3"] = boxCodeS + "_3";

            // AcceptChanges marks the row as unchanged, since the database already holds these
            // values.
            _nRow.AcceptChanges();

            return true;
        }


        #endregion



        /// <summary>
        /// Returns true for every column name; callers write or add a multi-price column only when
        /// it returns false.
        /// </summary>
        private bool bColumnsChoose(string sColName)
        {
            return true;
        }


        private void btnProductEditLog_Click(object sender, RoutedEventArgs e)
        {
            MdiChildCommon newMdi = new ProductEditLogReportUC();
            (Application.Current.MainWindow as MainWindow).MdiChildShow(newMdi);
        }

        private void btnInitGrid_Click(object sender, RoutedEventArgs e)
        {
            // Resets the tree column to fit its content.
            this.cdf_tree.Width = GridLength.Auto;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Fills current stock (jqty plus its bowl, box and piece split) and the names of the three
        /// category levels, for every row of m_dtTable, or for tmpRow only when a code is given.
        /// Returns at once when no row is loaded and no single row was passed.
        /// </summary>
        private void Add_StockCurrentCategory(string _code = "", DataRow tmpRow = null)
        {
            if (tmpRow == null && m_dtTable.Rows.Count == 0)
            {
                return;
            }

            //jqty, bowl, box, piece
            string ocode;
            string scode;
            string sSql = string.Empty;

            DataTable dtBuyOCode = new DataTable();
            DataTable dtMst = new DataTable();

            // With the Soltelio add-on, no stock is read and jqty keeps the 0 from the query.
            if (!GVar.ConfigDB.AddonSoltelio)
            {
                //현재고 Query 입니다 재고테이타에 GroupBy 로 일렬화 시킴!
                sSql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();

                // Stock is read for the storehouse and office chosen in the combo boxes, not for
                // the login office.
                scode = cmbStoreHouse.SelectedValue.ToString();
                ocode = cmbOfficeCategory.SelectedValue.ToString();

                // With shared stock, quantities are summed over all offices for the storehouse;
                // with WMS they are summed per storehouse and office; otherwise the stock_current
                // rows of that office and storehouse are read directly.
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    sSql = "SELECT a.pcode, SUM(qty) AS qty";
                    sSql += " FROM stock_current AS a";
                    sSql += " WHERE";
                    sSql += " a.scode = " + scode;
                    if (_code != string.Empty)
                    {
                        sSql += " AND pcode = " + _code;
                    }
                    sSql += " GROUP BY a.pcode";
                }
                else if (GVar.ConfigDB.AddonWms)
                {
                    sSql = "SELECT a.pcode, SUM(qty) AS qty";
                    sSql += " FROM stock_current AS a";
                    sSql += " WHERE";
                    sSql += " a.scode = " + scode;
                    sSql += " AND a.ocode = " + ocode;
                    if (_code != string.Empty)
                    {
                        sSql += " AND pcode = " + _code;
                    }
                    sSql += " GROUP BY a.pcode";
                }
                else
                {
                    sSql = "SELECT pcode, qty FROM stock_current WHERE ocode = " + ocode + " AND scode = " + scode;
                    if (_code != string.Empty)
                    {
                        sSql += " AND pcode = " + _code;
                    }
                }

                dtBuyOCode = GVar.Db.GetDataTable(sSql);
            }

            //대분류,중분류,소분류명 Query 입니다.
            sSql = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            sSql += " FROM product_category";
            // dtMst maps each category code to the names of its three levels: lv 0 has only its
            // own name in pclassnm1; lv 1 has its level-1 parent name and its own name; lv 2 has
            // both parent names and its own name in pclassnm3.
            dtMst = GVar.Db.GetDataTable(sSql);

            if (_code == string.Empty)
            {

                foreach (DataRow dr in m_dtTable.Rows)
                {
                    if (!GVar.ConfigDB.AddonSoltelio)
                    {
                        // Products without a stock row keep jqty, bowl, box and piece at the 0 the
                        // query selected.
                        DataRow[] foundRows = dtBuyOCode.Select("pcode = " + dr["code"].ToString());
                        if (foundRows.Length != 0)
                        {
                            dr["jqty"] = foundRows[0]["qty"];
                            double _div = 0;
                            double _bowl = 0;
                            double _piece = 0;
                            // The stock quantity is split into bowls, boxes and pieces using the
                            // product's bowl and box pack sizes.
                            GMod.CalculateQtyToBox(GMod.ConvertToDouble(foundRows[0]["qty"].ToString()),
                                                    GMod.ConvertToInt(dr["bowlpackqty"].ToString()),
                                                    GMod.ConvertToInt(dr["packqty"].ToString()),
                                                    out _bowl, out _div, out _piece);
                            dr["bowl"] = _bowl;
                            dr["box"] = _div;
                            dr["piece"] = _piece;
                        }
                    }

                    DataRow[] foundCateRows = dtMst.Select(" code = " + dr["prod_cate_code"].ToString());
                    if (foundCateRows.Length != 0)
                    {
                        dr["pclassnm1"] = foundCateRows[0]["pclassnm1"];
                        dr["pclassnm2"] = foundCateRows[0]["pclassnm2"];
                        dr["pclassnm3"] = foundCateRows[0]["pclassnm3"];
                    }
                }
            }
            else
            {
                // In single-row mode only jqty is set; bowl, box and piece keep the values the
                // query selected.
                if (!GVar.ConfigDB.AddonSoltelio)
                {
                    DataRow[] foundRows = dtBuyOCode.Select("pcode = " + tmpRow["code"].ToString());
                    if (foundRows.Length != 0)
                    {
                        tmpRow["jqty"] = foundRows[0]["qty"];
                    }
                }

                DataRow[] foundRows2 = dtMst.Select(" code = " + tmpRow["prod_cate_code"].ToString());
                if (foundRows2.Length != 0)
                {
                    tmpRow["pclassnm1"] = foundRows2[0]["pclassnm1"];
                    tmpRow["pclassnm2"] = foundRows2[0]["pclassnm2"];
                    tmpRow["pclassnm3"] = foundRows2[0]["pclassnm3"];
                }
            }
        }

        /// <summary>
        /// Turns m_dtTable into the bound pivot table: one band per product name, below it one
        /// sub-band per user_define1 with a box and a total column, and one grid row per distinct
        /// length from user_define2. Cell values are stock divided into boxes by packqty and total
        /// stock, e.g. stock 25 with packqty 10 at length 120 gives 2 and 25 in row "120".
        /// </summary>
        private void UpdateSheet()
        {
            DevExpress.Xpf.Grid.GridControlBand band = null;

            dataGrid1.ItemsSource = null;

            // Column changes are batched until EndUpdate after the pivot table is filled.
            dataGrid1.Columns.BeginUpdate();

            dataGrid1.Bands.Clear();
            dataGrid1.Columns.Clear();

            DevExpress.Xpf.Grid.GridControlBand band1 = new DevExpress.Xpf.Grid.GridControlBand();
            band1.Header = "박스";
            band1.Name = "Band_2_1";
            band1.VisibleIndex = 0;
            band1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

            DevExpress.Xpf.Grid.GridControlBand band2 = new DevExpress.Xpf.Grid.GridControlBand();
            band2.Header = "총수량";
            band2.Name = "Band_2_2";
            band2.VisibleIndex = 0;
            band2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

            List<HeaderData> m_hedaers = new List<HeaderData>();

            #region <<[임시열 추가]>>

            // Adds a length column to m_dtTable; UpdateSheet therefore expects a freshly loaded
            // m_dtTable, since adding the column a second time throws DuplicateNameException.
            System.Data.DataColumn lenght = new DataColumn("user_define_2_lenght");
            lenght.DefaultValue = "";
            m_dtTable.Columns.Add(lenght);
            #endregion

            for (int index = 0; index < m_dtTable.Rows.Count; index++)
            {
                HeaderData _hData = new HeaderData();
                DataRow row = m_dtTable.Rows[index];

                int indexToFind = index;
                int indexEnd = m_dtTable.Rows.Count - 1;

                _hData.pname = row["name"].ToString().Trim();
                _hData.user_define1 = row["user_define1"].ToString();
                _hData.user_define2 = row["user_define2"].ToString();

                row["user_define_2_lenght"] = row["user_define2"].ToString();

                // Rows with an already seen name add a sub-band to the most recently created name
                // band, so rows of the same name must be consecutive. The lookup on user_define1
                // is made within the same name.
                if (m_hedaers.Find(t => t.pname.Equals(_hData.pname)) != null)
                {
                    // A repeated name with a new user_define1 gets another sub-band with its own
                    // box and total columns; a repeated name and user_define1 pair with a
                    // different length adds nothing, because its values go into the same columns
                    // on another length row.
                    if (m_hedaers.Find(t => t.pname.Equals(_hData.pname) && t.user_define1.Equals(_hData.user_define1)) == null)
                    {
                        m_hedaers.Add(_hData);
                        DevExpress.Xpf.Grid.GridControlBand band_en = new DevExpress.Xpf.Grid.GridControlBand();

                        band_en.Header = row["user_define1"].ToString();
                        // Sub-band names include the row index, so they are unique within the
                        // grid.
                        band_en.Name = string.Format("user_define_1_{0}", index + 20);
                        band_en.VisibleIndex = index + 1;
                        band_en.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                        // band is the last name band created; it is never null here, because the
                        // first row always takes the other branch.
                        band.Bands.Add(band_en);

                        DevExpress.Xpf.Grid.GridColumn headerColumn1 = new DevExpress.Xpf.Grid.GridColumn();

                        headerColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        headerColumn1.Header = "박스";
                        // Field names join both keys, e.g. "box_qnt_A|Pipe"; the pivot table built
                        // below uses the same names from chk_comparSameName, so these grid columns
                        // bind to it.
                        headerColumn1.FieldName = string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                        headerColumn1.Visible = true;
                        headerColumn1.ShowInColumnChooser = false;
                        headerColumn1.Width = 65;
                        band_en.Columns.Add(headerColumn1);

                        DevExpress.Xpf.Grid.GridColumn headerColumn2 = new DevExpress.Xpf.Grid.GridColumn();
                        headerColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        headerColumn2.Header = "총수량";
                        headerColumn2.FieldName = string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                        headerColumn2.Visible = true;
                        headerColumn2.ShowInColumnChooser = false;
                        headerColumn2.Width = 65;
                        band_en.Columns.Add(headerColumn2);

                        // The Find above guarantees this name and user_define1 pair is new, so
                        // these column names are not yet in m_dtTable.
                        DataColumn temp1 = new DataColumn(string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim()));
                        temp1.DefaultValue = "-";
                        m_dtTable.Columns.Add(temp1);
                        temp1 = new DataColumn(string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim()));
                        temp1.DefaultValue = "-";
                        m_dtTable.Columns.Add(temp1);
                    }
                }
                else
                {
                    // The first row of a new name creates the name band, placed by row index.
                    m_hedaers.Add(_hData);
                    band = MakeBand(index, row);
                    dataGrid1.Bands.Add(band);

                    // Only the first name band gets an extra sub-band for the length column, so
                    // lengths appear once, at the left of the grid.
                    if (index == 0)
                    {
                        DevExpress.Xpf.Grid.GridControlBand band_empty = new DevExpress.Xpf.Grid.GridControlBand();
                        band_empty.Header = "";
                        band_empty.Name = "empty";
                        band_empty.VisibleIndex = 0;
                        band_empty.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                        band.Bands.Add(band_empty);

                        DevExpress.Xpf.Grid.GridColumn headerColumn_empty = new DevExpress.Xpf.Grid.GridColumn();

                        headerColumn_empty.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                        headerColumn_empty.Header = "길이";
                        headerColumn_empty.FieldName = "user_define_2_lenght";
                        headerColumn_empty.Visible = true;
                        headerColumn_empty.ShowInColumnChooser = false;
                        headerColumn_empty.Width = 65;
                        band_empty.Columns.Add(headerColumn_empty);
                    }

                    DevExpress.Xpf.Grid.GridControlBand band_en = new DevExpress.Xpf.Grid.GridControlBand();

                    band_en.Header = row["user_define1"].ToString();
                    band_en.Name = string.Format("user_define_1_{0}", index + 20);
                    band_en.VisibleIndex = index + 1;
                    band_en.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

                    band.Bands.Add(band_en);

                    DevExpress.Xpf.Grid.GridColumn headerColumn1 = new DevExpress.Xpf.Grid.GridColumn();

                    headerColumn1.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    headerColumn1.Header = "박스";
                    headerColumn1.FieldName = string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                    headerColumn1.Visible = true;
                    headerColumn1.ShowInColumnChooser = false;
                    headerColumn1.Width = 65;
                    band_en.Columns.Add(headerColumn1);

                    DevExpress.Xpf.Grid.GridColumn headerColumn2 = new DevExpress.Xpf.Grid.GridColumn();
                    headerColumn2.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    headerColumn2.Header = "총수량";
                    headerColumn2.FieldName = string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                    headerColumn2.Visible = true;
                    headerColumn2.ShowInColumnChooser = false;
                    headerColumn2.Width = 65;
                    band_en.Columns.Add(headerColumn2);
                    DataColumn temp1 = new DataColumn(string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim()));
                    temp1.DefaultValue = "-";
                    // Columns for this pair are added to m_dtTable only when missing.
                    if (!m_dtTable.Columns.Contains(string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim())))
                    {
                        m_dtTable.Columns.Add(temp1);
                        temp1.ColumnName = string.Format("box_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                    }

                    temp1 = new DataColumn(string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim()));
                    temp1.DefaultValue = "-";
                    if (!m_dtTable.Columns.Contains(string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim())))
                    {
                        System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
                        columnHeaderStyle.ForeColor = System.Drawing.Color.Red;
                        m_dtTable.Columns.Add(temp1);
                        temp1.ColumnName = string.Format("total_qnt_{0}|{1}", _hData.user_define1, _hData.pname.Trim());
                    }
                }
            }

            #region <<상단 헤더 부분으로 추가!>>

            // Fills each row's own box and total columns in m_dtTable; the columns of other pairs
            // keep their "-" default. Stock 25 with packqty 10 gives box 2 by integer division and
            // total 25, a packqty of 0 gives box 0, and an empty user_define1 gives "-".
            for (int en = 0; en < m_dtTable.Rows.Count; en++)
            {
                string box_qnt = string.Format("box_qnt_{0}|{1}", m_dtTable.Rows[en]["user_define1"].ToString(), m_dtTable.Rows[en]["name"].ToString().Trim());
                string total_qnt = string.Format("total_qnt_{0}|{1}", m_dtTable.Rows[en]["user_define1"].ToString(), m_dtTable.Rows[en]["name"].ToString().Trim());

                if (!string.IsNullOrEmpty(m_dtTable.Rows[en]["user_define1"].ToString()))
                {
                    if (!string.IsNullOrEmpty(m_dtTable.Rows[en]["jqty"].ToString()))
                    {
                        //total_qnt
                        m_dtTable.Rows[en][total_qnt] = m_dtTable.Rows[en]["jqty"];

                        //box_qnt
                        if (m_dtTable.Rows[en]["jqty"].ToString().Equals("0"))
                        {
                            m_dtTable.Rows[en][box_qnt] = "0";
                        }
                        else
                        {
                            int jqty = Convert.ToInt32(m_dtTable.Rows[en]["jqty"].ToString());
                            int packqty = Convert.ToInt32(m_dtTable.Rows[en]["packqty"].ToString());

                            if (packqty == 0)
                            {
                                m_dtTable.Rows[en][box_qnt] = 0;
                            }
                            else
                            {
                                m_dtTable.Rows[en][box_qnt] = jqty / packqty;
                            }
                        }
                    }
                    else
                    {
                        m_dtTable.Rows[en][box_qnt] = "-";
                        m_dtTable.Rows[en][total_qnt] = "-";
                    }
                    // The pair's grid columns become read-only; they exist because the loop above
                    // created a pair for every row.
                    dataGrid1.Columns[box_qnt].ReadOnly = true;
                    dataGrid1.Columns[total_qnt].ReadOnly = true;
                }
                else
                {
                    m_dtTable.Rows[en][box_qnt] = "-";
                    m_dtTable.Rows[en][total_qnt] = "-";
                }
            }
            #endregion

            #region <<기존 밑 데이터 셋팅 부분으로 추가!>>

            // 상품검색에 길이 데이터 셋팅부분 & 목록 열 생성

            List<string> chk_pname = new List<string>();
            // Second pass: collects distinct names, distinct "user_define1|name" keys in
            // first-seen order, and the lengths, and records each product's key, length, stock and
            // packqty in chk_databank.
            List<string> chk_parentname = new List<string>();
            List<string> chk_comparSameName = new List<string>();
            List<int> chk_length = new List<int>();
            List<HeaderData> chk_databank = new List<HeaderData>();
            List<string> chk_error = new List<string>();

            for (int en = 0; en < m_dtTable.Rows.Count; en++)
            {
                string pname = m_dtTable.Rows[en]["name"].ToString().Trim();
                string tmpScode = string.Format("{0}|{1}", m_dtTable.Rows[en]["user_define1"].ToString(), pname.Trim());
                string user_define_2_lenght = m_dtTable.Rows[en]["user_define2"].ToString();
                double packqty = double.Parse(m_dtTable.Rows[en]["packqty"].ToString());
                double jqty = double.Parse(m_dtTable.Rows[en]["jqty"].ToString());
                string pCode = m_dtTable.Rows[en]["code"].ToString();

                if (chk_pname.Count == 0)
                {
                    chk_pname.Add(pname);
                }
                else if (chk_pname.FindAll(t => t.Equals(pname)).ToList().Count == 0)
                {
                    chk_pname.Add(pname);
                }

                if (chk_comparSameName.Count == 0)
                {
                    chk_comparSameName.Add(tmpScode);
                    chk_parentname.Add(pname);
                }
                else if (chk_comparSameName.FindAll(t => t.Equals(tmpScode)).ToList().Count == 0)
                {
                    chk_comparSameName.Add(tmpScode);
                    chk_parentname.Add(pname);
                }

                // An empty length adds the -9999 marker that is shown as "-"; a numeric length is
                // added once; text that is not an integer goes into chk_error with the product
                // code and name.
                if (chk_length.Count == 0 && string.IsNullOrEmpty(user_define_2_lenght))
                {
                    if (string.IsNullOrEmpty(user_define_2_lenght))
                    {
                        chk_length.Add(-9999);
                    }
                    else
                    {
                        chk_length.Add(Convert.ToInt32(user_define_2_lenght));
                    }
                }
                else if (string.IsNullOrEmpty(user_define_2_lenght))
                {
                    chk_length.Add(-9999);
                }
                else
                {
                    try
                    {
                        if (chk_length.FindAll(t => t.Equals(Convert.ToInt32(user_define_2_lenght))).ToList().Count == 0)
                        {
                            chk_length.Add(Convert.ToInt32(user_define_2_lenght));
                        }
                    }
                    catch (System.Exception)
                    {
                        chk_error.Add(string.Format("\n상품코드 : {0}\n상품명 : {1}\n규격2 : {2}", pCode, pname, user_define_2_lenght));
                    }
                }

                HeaderData _head = new HeaderData();
                _head.pname = pname;
                _head.user_define1 = tmpScode;
                _head.user_define2 = user_define_2_lenght;
                _head.jqty = jqty;
                _head.packqty = packqty;

                chk_databank.Add(_head);
            }

            // All invalid lengths are reported in a single message; those products get no length
            // row of their own.
            if (chk_error.Count > 0)
            {
                MsgBox.ShowInformation(string.Format("규격2에 유효하지 않은 문자가 있습니다\n{0}", string.Join(", ", chk_error.ToArray())), "");
            }

            // savedTable is the table the grid is bound to: a length column and a box and total
            // column pair per key, all defaulting to "-".
            DataTable savedTable = new DataTable();

            #region <<길이 값 생성>>

            System.Data.DataColumn temp = new DataColumn("user_define_2_lenght");
            temp.DefaultValue = "-";
            savedTable.Columns.Add(temp);

            for (int en = 0; en < chk_comparSameName.Count; en++)
            {
                temp = new DataColumn(string.Format("box_qnt_{0}", chk_comparSameName[en]));
                temp.DefaultValue = "-";
                savedTable.Columns.Add(temp);
                temp = new DataColumn(string.Format("total_qnt_{0}", chk_comparSameName[en]));
                temp.DefaultValue = "-";
                savedTable.Columns.Add(temp);
            }
            #endregion

            // Lengths are sorted ascending, so the -9999 marker comes first; for lengths 120, 80
            // and none, the rows read "-", "80", "120".
            chk_length = chk_length.OrderBy(t => t).ToList();

            #region <<Row에 길의 값 삽입>>
            for (int slen = 0; slen < chk_length.Count; slen++)
            {
                DataRow newRow = savedTable.NewRow();

                if (chk_length[slen] == -9999)
                {
                    newRow["user_define_2_lenght"] = "-";
                }
                else
                {
                    newRow["user_define_2_lenght"] = chk_length[slen].ToString();
                }

                savedTable.Rows.Add(newRow);
            }
            #endregion

            // Each product is written into the row whose length text equals its user_define2. The
            // row text comes from int.ToString, so "080" does not match row "80", and an empty
            // length never matches the "-" row; two products with the same key and length write
            // the same cells and the later one wins.
            for (int en = 0; en < chk_databank.Count; en++)
            {
                string user_define1 = chk_databank[en].user_define1;

                string box_qnt = string.Format("box_qnt_{0}", user_define1);
                string total_qnt = string.Format("total_qnt_{0}", user_define1);

                string user_define2 = chk_databank[en].user_define2;

                double jqty = chk_databank[en].jqty;
                double packqty = chk_databank[en].packqty;

                for (int searchRl = 0; searchRl < savedTable.Rows.Count; searchRl++)
                {
                    DataRow findingRows = savedTable.Rows[searchRl];

                    if (findingRows["user_define_2_lenght"].ToString().Equals(user_define2))
                    {
                        // Zero stock shows 0 in both columns.
                        if (jqty == 0)
                        {
                            findingRows[box_qnt] = 0;
                            findingRows[total_qnt] = 0;
                        }
                        else
                        {
                            // Without a pack size the box column is 0 and the total column shows
                            // the raw stock; negative stock there gets a red on yellow cell color.
                            if (packqty == 0)
                            {
                                findingRows[box_qnt] = 0;
                                findingRows[total_qnt] = jqty;

                                if (jqty < 0) { dataGrid1.SetCellColor(en, total_qnt, System.Windows.Media.Brushes.Yellow, System.Windows.Media.Brushes.Red); }
                            }
                            else
                            {
                                // The cast truncates toward zero, e.g. 25 / 10 gives 2 and -25 /
                                // 10 gives -2.
                                findingRows[box_qnt] = (int)(jqty / packqty);
                                findingRows[total_qnt] = (int)(jqty);
                            }
                        }
                    }
                }
            }

            #endregion

            dataGrid1.Columns.EndUpdate();

            #region <<[컨트롤러에 바인딩하기]>>
            dataGrid1.ItemsSource = savedTable;
            #endregion
        }

        /// <summary>
        /// Creates the top band for one product name, named by its row position and placed at that
        /// position.
        /// </summary>
        private DevExpress.Xpf.Grid.GridControlBand MakeBand(int position, DataRow row)
        {
            DevExpress.Xpf.Grid.GridControlBand band = new DevExpress.Xpf.Grid.GridControlBand();

            band.Header = row["name"].ToString();
            band.Name = string.Format("Band_{0}", position);
            band.VisibleIndex = position;
            band.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;

            return band;
        }


        /// <summary>
        /// 포맷 설정 &amp; 음수 빨간색
        /// </summary>
        private void dataGrid1_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            string a = e.Value.ToString();
            int b = 0;
            

            try
            {
                if (int.TryParse(a, out b))
                {
                    e.DisplayText = string.Format("{0:#,###}", b);

                    if (b < 0)
                    {
                        dataGrid1.SetCellColor(e.RowHandle, e.Column.FieldName, System.Windows.Media.Brushes.Red, System.Windows.Media.Brushes.Red);
                    }
                    else
                    {
                        dataGrid1.SetCellColor(e.RowHandle, e.Column.FieldName, System.Windows.Media.Brushes.Black, System.Windows.Media.Brushes.Black);
                    }

                }
                else
                {
                    e.DisplayText = a;
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// 길이 데이터 셋팅부분 &amp; 목록 열 생성
        /// </summary>
        public class Top
        {
            public string name { get; set; } = "";
            public List<Midd> mids = new List<Midd>();
        }

        public class Midd
        {
            public string define1 { get; set; } = "";
            public List<Bottom> bottoms = new List<Bottom>();
        }
        public class Bottom
        {
            public string define2 { get; set; } = "";
            public double jqty { get; set; }
            public double pack { get; set; }
        }

        /// <summary>
        /// Per-row record UpdateSheet uses in two ways: in the band pass user_define1 holds the raw
        /// value, in chk_databank it holds the combined "user_define1|name" key along with length,
        /// stock and packqty.
        /// </summary>
        public class HeaderData
        {
            public string pname { get; set; }
            public string user_define1 { get; set; }
            public string user_define2 { get; set; }
            public double packqty { get; set; }
            public double jqty { get; set; }
        }


        #endregion ----- 상세정보 및 재고표시 -------------------------------------------------------
    }
}
