/*
 * Holds the options a calling screen passes to the product find window and builds that window's
 * whole layout in code. The Params constructor fills defaults so callers set only what differs.
 * InitializeComponent hooks the window events, creates every control, wires its handler and
 * assigns it to the matching field. The layout is a top row of buttons, a wrapping row of filter
 * controls, and a body grid with a collapsible category tree, a splitter and the product list
 * beside a one-column side grid. CreateButton and CreateCheckBox append in call order, so screen
 * order follows the order of calls.
 */
namespace J3Main
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using MjWpfControls;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Editors.Settings;
    using J3Main.BaseClasses;
    using J3Main.UserControls;

    /// <summary>
    /// J3_Win_Product_Dalvazo_Find.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductDalvazoFindWindow : Window, IFindWindow
    {
        #region Public Definitions
        /// <summary>
        /// Find-window options passed in by the calling screen. The constructor fills in defaults,
        /// so a caller only sets what differs.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }
            public int Scode { get; set; }
            /// <summary>
            /// Defaults to BizMode.BOTH.
            /// </summary>
            public BizMode BizMode { get; set; }
            public int Ccode { get; set; }
            public bool IsShowSetData { get; set; }
            public bool IsShowBoxData { get; set; }
            public bool IsProdSetNoSelect { get; set; }
            public bool IsProdSetMulti { get; set; }
            public bool IsProdSetMulti_BoxManage2 { get; set; }
            public int Event_Nidx { get; set; }
            public int Similar_Pcode { get; set; }
            public int MakeJob_Midx { get; set; }
            public int MakeJob_Seq { get; set; }
            public bool IsMultiQtyView { get; set; }
            /// <summary>
            /// Not set in the constructor, so it starts false. IsGetByBarCode below is the same.
            /// </summary>
            public bool IsQtyDefaultZero { get; set; }
            public bool IsGetByBarCode { get; set; }
            /// <summary>
            /// An int, not a bool, despite its name. The constructor sets it to 0.
            /// </summary>
            public int IsShopLinkerYn { get; set; }
            /// <summary>
            /// Never set in the constructor, so it stays DateTime.MinValue unless the caller
            /// assigns it.
            /// </summary>
            public DateTime DealDate { get; set; }
            /// <summary>
            /// Not set in the constructor, so it starts false. IsStockMoveBox and IsStockReportYn
            /// below are the same.
            /// </summary>
            public bool IsShopLinkSyncYn { get; set; }
            /// <summary>
            /// Left unset, so it is null unless the caller assigns it.
            /// </summary>
            public string MarsaProdTitle { get; set; }
            public bool IsStockMoveBox { get; set; }
            public bool IsStockReportYn { get; set; }
            public bool IsBomShow { get; set; }

            /// <summary>
            /// The find text defaults to empty, and the base constructor always gets an empty
            /// string as its second argument.
            /// </summary>
            public Params(string _findText = "") : base(_findText, "")
            {
                // The codes start at 0, which differs from the -1 used for the index fields below.
                Ocode = 0;
                Scode = 0;
                BizMode = BizMode.BOTH;
                Ccode = 0;
                // These four start at -1, not 0 like the codes above. A caller that leaves them
                // alone gets -1, not 0.
                Event_Nidx = -1;
                Similar_Pcode = -1;
                MakeJob_Midx = -1;
                MakeJob_Seq = -1;
                // Hidden data is excluded unless the caller turns it on.
                IsShowHiddenData = false;
                // Set and box products are both listed unless the caller turns them off.
                IsShowSetData = true;
                IsShowBoxData = true;
                // Copies the base-class IsAllowProdAddNew into IsAllowAddNew once, after the base
                // constructor has run. Changing IsAllowProdAddNew later does not update
                // IsAllowAddNew, so callers set IsAllowAddNew directly if they need a different
                // value.
                if (IsAllowProdAddNew)
                    IsAllowAddNew = true;
                else
                    IsAllowAddNew = false;
                // All three product-set flags start off, so set selection is single and allowed
                // unless a caller changes it.
                IsProdSetNoSelect = false;
                IsProdSetMulti = false;
                IsProdSetMulti_BoxManage2 = false;
                // Multi-quantity view is on by default. Every other flag set here starts off.
                IsMultiQtyView = true;
                IsShopLinkerYn = 0;
                IsBomShow = false;
            }

            /// <summary>
            /// Declared after the constructor and never set there, so these start false.
            /// </summary>
            public bool IsRememberProd { get; set; }
            /// <summary>
            /// Declared after the constructor and never set there, so these start false.
            /// </summary>
            public bool IsPosInput { get; set; }
            public bool IsPosYn { get; set; }
        }
        #endregion


        #region Layout Controls
        /// <summary>
        /// Every control field is assigned only in InitializeComponent and is null before it runs.
        /// </summary>
        private DockPanel backPanel;
        /// <summary>
        /// First child of the top button row. The other buttons follow in the order CreateButton is
        /// called.
        /// </summary>
        private Button btnSelect;
        private Button btnQuery;
        private Button btnClose;
        private Button btnAdd;
        private Button btnAddSet;
        private Button btnCopy;
        private Button btnEdit;
        private Button btnOption;
        private Button btnMultyQtyChane;
        private Button btnExcel;
        private ComboBox cmbProduct;
        private Button btnProduct;
        private DockPanel dpMaker;
        /// <summary>
        /// Fills its DockPanel, and btnMaker_S is docked to the right of it.
        /// </summary>
        private MjComboBox cmbMaker;
        private Button btnMaker_S;
        private DockPanel dpMaker_pos;
        /// <summary>
        /// A second combo and button pair built the same way as cmbMaker and btnMaker_S.
        /// </summary>
        private MjComboBox cmbMaker_pos;
        private Button btnMaker_S_pos;
        private DockPanel OrderByDockPanel;
        private MjComboBox cmbOrderBy;
        /// <summary>
        /// These six check boxes and the later ones react through Click handlers only.
        /// </summary>
        private CheckBox chkBomShow;
        private CheckBox chkBuypriceHide;
        private CheckBox chkSetOnly;
        private CheckBox chkSetExcept;
        private CheckBox chkTradeOnly;
        private CheckBox chkSelectedOnly;
        private Label lblSelectedCount;
        private SearchLimitBox searchLimitBox;
        /// <summary>
        /// Reacts through KeyDown, unlike the tree search box, which uses PreviewKeyDown.
        /// </summary>
        private TextBox txtFind;
        private Button btnFindSetup;
        private CheckBox chkFixColumn;
        private DockPanel dck_ShowRectangle;
        private CheckBox chkShowRectangle;
        private Button btnShowRectangleHelp;
        private CheckBox chkStockHide;
        private CheckBox chkViewZero;
        /// <summary>
        /// Star-sized first row of the body grid. The tree, splitter and list all span it and the
        /// auto row below.
        /// </summary>
        private RowDefinition cdf_grid;
        private RowDefinition cdf_gdSplit1;
        /// <summary>
        /// Star-sized, so it takes whatever width the tree column and splitter leave.
        /// </summary>
        private ColumnDefinition cdf_main;
        /// <summary>
        /// Starts at a fixed 200 pixels. The splitter in column 1 lets the user resize it.
        /// </summary>
        private ColumnDefinition cdf_Tree;
        private MjTextBox txtNameSearch;
        /// <summary>
        /// Holds three fixed text items in a set order, so a handler sees them only by index 0, 1
        /// or 2.
        /// </summary>
        private ComboBox cmbViewTree;
        /// <summary>
        /// Added last to its DockPanel, so it fills the space under the search box and the view
        /// combo.
        /// </summary>
        private TreeView trvProt;
        /// <summary>
        /// Opens to the left and starts expanded. It sits in column 0 of the body grid, so it uses
        /// the 200-pixel cdf_Tree width.
        /// </summary>
        private Expander expander1;
        private GridSplitter gridSplitter1;
        /// <summary>
        /// A fixed 200-pixel right column of the inner list grid, which holds dataGrid_Main.
        /// </summary>
        private ColumnDefinition cdf_Sub;
        /// <summary>
        /// Has one column, col_pname, with no field name set, and its own TableView.
        /// </summary>
        private MjDataGrid dataGrid_Main;
        private GridColumn col_pname;
        private TableView dataview_Main;
        private GridSplitter gsp_side;
        /// <summary>
        /// Sits in the star-sized left column of the inner list grid, with gsp_side in the middle
        /// column.
        /// </summary>
        private MjDataGrid dataGrid1;
        private GridColumn code;
        private GridColumn code1;
        private GridColumn code2;
        private GridColumn prod_cate_name;
        private GridColumn prod_cate_code;
        private GridColumn prod_type_name;
        private GridColumn name;
        private GridColumn norm;
        /// <summary>
        /// One of the few editable columns, along with box, bowl, piece and eventprice. All the
        /// others are made read-only.
        /// </summary>
        private GridColumn qty;
        private GridColumn box;
        private GridColumn bowl;
        private GridColumn piece;
        private GridColumn box_jqty;
        private GridColumn bowl_jqty;
        private GridColumn piece_jqty;
        private GridColumn jqty;
        private GridColumn packqty;
        private GridColumn bowlpackqty;
        private GridColumn color_code;
        private GridColumn color_display;
        private GridColumn saleprice;
        private GridColumn eventprice;
        /// <summary>
        /// Uses a button editor whose single button raises ButtonEditSettings_DefaultButtonClick.
        /// </summary>
        private GridColumn buyprice;
        private GridColumn buyrate;
        private GridColumn min_optimum_qty;
        private GridColumn max_optimum_qty;
        private GridColumn loadplace;
        private GridColumn cust_buy_code_d;
        private GridColumn cust_buy_name;
        private GridColumn prod_wt;
        private GridColumn remarks;
        private GridColumn tax_name;
        private GridColumn pic1;
        private GridColumn pic2;
        private GridColumn pic3;
        private GridColumn pic4;
        private GridColumn pic5;
        private GridColumn pic6;
        private GridColumn pce_bcode1;
        private GridColumn pce_bcode2;
        private GridColumn pce_bcode3;
        private GridColumn box_bcode1;
        private GridColumn box_bcode2;
        private GridColumn box_bcode3;
        private GridColumn user_define1;
        private GridColumn user_define2;
        private GridColumn user_define3;
        private GridColumn user_define4;
        private GridColumn user_define5;
        private GridColumn user_define6;
        private GridColumn user_define7;
        private GridColumn user_define8;
        private GridColumn user_define9;
        private GridColumn user_define10;
        private GridColumn unit;
        private GridColumn stock_mng_yn;
        private GridColumn hidden;
        private GridColumn color_name;
        private GridColumn maker_name;
        private GridColumn eord_hidden;
        private GridColumn eord_stop_yn;
        private GridColumn eord_stop_reason;
        private GridColumn pcode;
        private GridColumn ocode;
        private GridColumn baseprice;
        private GridColumn sale_charge_code;
        /// <summary>
        /// Columns named with the col_ prefix bind to the field without it, so this one binds to
        /// set_yn. Every other column's Name matches its FieldName.
        /// </summary>
        private GridColumn col_set_yn;
        private GridColumn tax_yn;
        private GridColumn col_lastdate;
        private GridColumn col_lastqnt;
        private GridColumn col_lastyn;
        private GridColumn col_shop_hidden;
        private GridColumn col_show_p_use;
        /// <summary>
        /// Check-box editor for col_show_p_use, which binds to the p_use field.
        /// </summary>
        private CheckEditSettings chkColShopSale;
        private GridColumn data_created;
        private GridColumn data_creator;
        /// <summary>
        /// Combo editor for data_creator, and cmbColDataUpdater serves data_updater the same way.
        /// Neither gets items during layout.
        /// </summary>
        private ComboBoxEditSettings cmbColDataCreator;
        private GridColumn data_updated;
        private GridColumn data_updater;
        private ComboBoxEditSettings cmbColDataUpdater;
        /// <summary>
        /// Assigned as dataGrid1's View only after all columns exist and their editing is locked.
        /// </summary>
        private TableView dataview;
        #endregion


        #region Initialize
        /// <summary>
        /// Builds the whole layout in code. The main grid is added to backPanel last, so with
        /// DockPanel's default LastChildFill it fills the space below the two top-docked panels.
        /// Any new top-docked panel must be added before it. The main grid has three columns: the
        /// 200-pixel tree column, an auto-width splitter column, and the star-sized product list.
        /// Grid.SetColumn indexes depend on that order, and the same holds for the inner list grid
        /// with cdf_Sub on the right. Window events are hooked before any control exists, so Loaded
        /// and the other handlers must not assume anything beyond what this method creates.
        /// </summary>
        private void InitializeComponent()
        {
            Loaded += Window_Loaded;
            PreviewKeyDown += Window_PreviewKeyDown;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            StateChanged += Window_StateChanged;
            LocationChanged += Window_LocationChanged;

            backPanel = new DockPanel();
            Content = backPanel;

            // 버튼 영역
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal };
            DockPanel.SetDock(buttonPanel, Dock.Top);
            backPanel.Children.Add(buttonPanel);

            btnSelect = CreateButton(buttonPanel, btnSelect_Click);
            btnQuery = CreateButton(buttonPanel, btnQuery_Click);
            btnClose = CreateButton(buttonPanel, btnClose_Click);
            btnAdd = CreateButton(buttonPanel, btnAdd_Click);
            btnAddSet = CreateButton(buttonPanel, btnAddSet_Click);
            btnCopy = CreateButton(buttonPanel, btnCopy_Click);
            btnEdit = CreateButton(buttonPanel, btnEdit_Click);
            btnOption = CreateButton(buttonPanel, btnOption_Click);
            btnMultyQtyChane = CreateButton(buttonPanel, btnMultyQtyChane_Click);
            btnExcel = CreateButton(buttonPanel, btnExcel_Click);

            // 조회 조건 영역
            var filterPanel = new WrapPanel();
            DockPanel.SetDock(filterPanel, Dock.Top);
            backPanel.Children.Add(filterPanel);

            cmbProduct = new ComboBox();
            cmbProduct.SelectionChanged += cmbProduct_SelectionChanged;
            filterPanel.Children.Add(cmbProduct);
            btnProduct = CreateButton(filterPanel, btnProduct_Click);

            dpMaker = new DockPanel();
            btnMaker_S = new Button();
            btnMaker_S.Click += btnMaker_S_Click;
            DockPanel.SetDock(btnMaker_S, Dock.Right);
            dpMaker.Children.Add(btnMaker_S);
            cmbMaker = new MjComboBox();
            cmbMaker.SelectionChanged += cmbMaker_SelectionChanged;
            dpMaker.Children.Add(cmbMaker);
            filterPanel.Children.Add(dpMaker);

            dpMaker_pos = new DockPanel();
            btnMaker_S_pos = new Button();
            btnMaker_S_pos.Click += btnMaker_S_pos_Click;
            DockPanel.SetDock(btnMaker_S_pos, Dock.Right);
            dpMaker_pos.Children.Add(btnMaker_S_pos);
            cmbMaker_pos = new MjComboBox();
            cmbMaker_pos.SelectionChanged += cmbMaker_pos_SelectionChanged;
            dpMaker_pos.Children.Add(cmbMaker_pos);
            filterPanel.Children.Add(dpMaker_pos);

            OrderByDockPanel = new DockPanel();
            cmbOrderBy = new MjComboBox();
            cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;
            OrderByDockPanel.Children.Add(cmbOrderBy);
            filterPanel.Children.Add(OrderByDockPanel);

            chkBomShow = CreateCheckBox(filterPanel, chkBomShow_Click);
            chkBuypriceHide = CreateCheckBox(filterPanel, chkBuypriceHide_Click);
            chkSetOnly = CreateCheckBox(filterPanel, chkSetOnly_Click);
            chkSetExcept = CreateCheckBox(filterPanel, chkSetExcept_Click);
            chkTradeOnly = CreateCheckBox(filterPanel, chkTradeOnly_Click);
            chkSelectedOnly = CreateCheckBox(filterPanel, chkSelectedOnly_Click);

            lblSelectedCount = new Label();
            filterPanel.Children.Add(lblSelectedCount);

            searchLimitBox = new SearchLimitBox();
            filterPanel.Children.Add(searchLimitBox);

            txtFind = new TextBox();
            txtFind.KeyDown += txtFind_KeyDown;
            filterPanel.Children.Add(txtFind);

            btnFindSetup = CreateButton(filterPanel, btnFindSetup_Click);
            chkFixColumn = CreateCheckBox(filterPanel, chkFixColumn_Click);

            dck_ShowRectangle = new DockPanel();
            chkShowRectangle = new CheckBox();
            chkShowRectangle.Click += chkShowRectangle_Click;
            dck_ShowRectangle.Children.Add(chkShowRectangle);
            btnShowRectangleHelp = new Button();
            btnShowRectangleHelp.Click += btnShowRectangleHelp_Click;
            dck_ShowRectangle.Children.Add(btnShowRectangleHelp);
            filterPanel.Children.Add(dck_ShowRectangle);

            chkStockHide = CreateCheckBox(filterPanel, chkStockHide_Click);
            chkViewZero = CreateCheckBox(filterPanel, chkViewZero_Click);

            // 본문 영역
            var mainGrid = new Grid();
            backPanel.Children.Add(mainGrid);

            cdf_grid = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
            cdf_gdSplit1 = new RowDefinition { Height = GridLength.Auto };
            mainGrid.RowDefinitions.Add(cdf_grid);
            mainGrid.RowDefinitions.Add(cdf_gdSplit1);

            cdf_Tree = new ColumnDefinition { Width = new GridLength(200) };
            cdf_main = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
            mainGrid.ColumnDefinitions.Add(cdf_Tree);
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            mainGrid.ColumnDefinitions.Add(cdf_main);

            // 분류 트리
            var treePanel = new DockPanel();

            txtNameSearch = new MjTextBox();
            txtNameSearch.PreviewKeyDown += txtNameSearch_PreviewKeyDown;
            DockPanel.SetDock(txtNameSearch, Dock.Top);
            treePanel.Children.Add(txtNameSearch);

            cmbViewTree = new ComboBox();
            cmbViewTree.Items.Add("전체펼침");
            cmbViewTree.Items.Add("대분류까지");
            cmbViewTree.Items.Add("중분류까지");
            cmbViewTree.SelectionChanged += cmbViewTree_SelectionChanged;
            DockPanel.SetDock(cmbViewTree, Dock.Top);
            treePanel.Children.Add(cmbViewTree);

            trvProt = new TreeView();
            trvProt.PreviewKeyDown += trvProt_PreviewKeyDown;
            trvProt.SelectedItemChanged += trvProt_SelectedItemChanged;
            treePanel.Children.Add(trvProt);

            expander1 = new Expander { ExpandDirection = ExpandDirection.Left, IsExpanded = true, Content = treePanel };
            expander1.Collapsed += expander1_Collapsed;
            expander1.Expanded += expander1_Expanded;
            Grid.SetColumn(expander1, 0);
            Grid.SetRowSpan(expander1, 2);
            mainGrid.Children.Add(expander1);

            gridSplitter1 = new GridSplitter { Width = 5, HorizontalAlignment = HorizontalAlignment.Stretch };
            Grid.SetColumn(gridSplitter1, 1);
            Grid.SetRowSpan(gridSplitter1, 2);
            mainGrid.Children.Add(gridSplitter1);

            // 제품 목록
            var listGrid = new Grid();
            Grid.SetColumn(listGrid, 2);
            Grid.SetRowSpan(listGrid, 2);
            mainGrid.Children.Add(listGrid);

            cdf_Sub = new ColumnDefinition { Width = new GridLength(200) };
            listGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            listGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            listGrid.ColumnDefinitions.Add(cdf_Sub);

            dataGrid1 = new MjDataGrid { Name = "dataGrid1" };
            dataGrid1.PreviewKeyDown += dataGrid1_PreviewKeyDown;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            dataGrid1.SelectionChanged += dataGrid1_SelectionChanged;
            dataGrid1.SelectedItemChanged += dataGrid1_SelectedItemChanged;
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;
            dataGrid1.CustomRowFilter += dataGrid1_CustomRowFilter;
            dataGrid1.EndSorting += dataGrid1_EndSorting;
            Grid.SetColumn(dataGrid1, 0);
            listGrid.Children.Add(dataGrid1);

            dataGrid1.Columns.Add(code = new GridColumn { Name = "code", FieldName = "code" });
            dataGrid1.Columns.Add(code1 = new GridColumn { Name = "code1", FieldName = "code1" });
            dataGrid1.Columns.Add(code2 = new GridColumn { Name = "code2", FieldName = "code2" });
            dataGrid1.Columns.Add(prod_cate_name = new GridColumn { Name = "prod_cate_name", FieldName = "prod_cate_name" });
            dataGrid1.Columns.Add(prod_cate_code = new GridColumn { Name = "prod_cate_code", FieldName = "prod_cate_code" });
            dataGrid1.Columns.Add(prod_type_name = new GridColumn { Name = "prod_type_name", FieldName = "prod_type_name" });
            dataGrid1.Columns.Add(name = new GridColumn { Name = "name", FieldName = "name" });
            dataGrid1.Columns.Add(norm = new GridColumn { Name = "norm", FieldName = "norm" });
            dataGrid1.Columns.Add(qty = new GridColumn { Name = "qty", FieldName = "qty" });
            dataGrid1.Columns.Add(box = new GridColumn { Name = "box", FieldName = "box" });
            dataGrid1.Columns.Add(bowl = new GridColumn { Name = "bowl", FieldName = "bowl" });
            dataGrid1.Columns.Add(piece = new GridColumn { Name = "piece", FieldName = "piece" });
            dataGrid1.Columns.Add(box_jqty = new GridColumn { Name = "box_jqty", FieldName = "box_jqty" });
            dataGrid1.Columns.Add(bowl_jqty = new GridColumn { Name = "bowl_jqty", FieldName = "bowl_jqty" });
            dataGrid1.Columns.Add(piece_jqty = new GridColumn { Name = "piece_jqty", FieldName = "piece_jqty" });
            dataGrid1.Columns.Add(jqty = new GridColumn { Name = "jqty", FieldName = "jqty" });
            dataGrid1.Columns.Add(packqty = new GridColumn { Name = "packqty", FieldName = "packqty" });
            dataGrid1.Columns.Add(bowlpackqty = new GridColumn { Name = "bowlpackqty", FieldName = "bowlpackqty" });
            dataGrid1.Columns.Add(color_code = new GridColumn { Name = "color_code", FieldName = "color_code" });
            dataGrid1.Columns.Add(color_display = new GridColumn { Name = "color_display", FieldName = "color_display" });
            dataGrid1.Columns.Add(saleprice = new GridColumn { Name = "saleprice", FieldName = "saleprice" });

            var eventPriceButton = new ButtonInfo();
            eventPriceButton.Click += ButtonEditSettings_DefaultButtonClick;
            var eventPriceSettings = new ButtonEditSettings();
            eventPriceSettings.Buttons.Add(eventPriceButton);
            eventprice = new GridColumn { Name = "eventprice", FieldName = "eventprice", EditSettings = eventPriceSettings };
            dataGrid1.Columns.Add(eventprice);

            dataGrid1.Columns.Add(buyprice = new GridColumn { Name = "buyprice", FieldName = "buyprice" });
            dataGrid1.Columns.Add(buyrate = new GridColumn { Name = "buyrate", FieldName = "buyrate" });
            dataGrid1.Columns.Add(min_optimum_qty = new GridColumn { Name = "min_optimum_qty", FieldName = "min_optimum_qty" });
            dataGrid1.Columns.Add(max_optimum_qty = new GridColumn { Name = "max_optimum_qty", FieldName = "max_optimum_qty" });
            dataGrid1.Columns.Add(loadplace = new GridColumn { Name = "loadplace", FieldName = "loadplace" });
            dataGrid1.Columns.Add(cust_buy_code_d = new GridColumn { Name = "cust_buy_code_d", FieldName = "cust_buy_code_d" });
            dataGrid1.Columns.Add(cust_buy_name = new GridColumn { Name = "cust_buy_name", FieldName = "cust_buy_name" });
            dataGrid1.Columns.Add(prod_wt = new GridColumn { Name = "prod_wt", FieldName = "prod_wt" });
            dataGrid1.Columns.Add(remarks = new GridColumn { Name = "remarks", FieldName = "remarks" });
            dataGrid1.Columns.Add(tax_name = new GridColumn { Name = "tax_name", FieldName = "tax_name" });
            dataGrid1.Columns.Add(pic1 = new GridColumn { Name = "pic1", FieldName = "pic1" });
            dataGrid1.Columns.Add(pic2 = new GridColumn { Name = "pic2", FieldName = "pic2" });
            dataGrid1.Columns.Add(pic3 = new GridColumn { Name = "pic3", FieldName = "pic3" });
            dataGrid1.Columns.Add(pic4 = new GridColumn { Name = "pic4", FieldName = "pic4" });
            dataGrid1.Columns.Add(pic5 = new GridColumn { Name = "pic5", FieldName = "pic5" });
            dataGrid1.Columns.Add(pic6 = new GridColumn { Name = "pic6", FieldName = "pic6" });
            dataGrid1.Columns.Add(pce_bcode1 = new GridColumn { Name = "pce_bcode1", FieldName = "pce_bcode1" });
            dataGrid1.Columns.Add(pce_bcode2 = new GridColumn { Name = "pce_bcode2", FieldName = "pce_bcode2" });
            dataGrid1.Columns.Add(pce_bcode3 = new GridColumn { Name = "pce_bcode3", FieldName = "pce_bcode3" });
            dataGrid1.Columns.Add(box_bcode1 = new GridColumn { Name = "box_bcode1", FieldName = "box_bcode1" });
            dataGrid1.Columns.Add(box_bcode2 = new GridColumn { Name = "box_bcode2", FieldName = "box_bcode2" });
            dataGrid1.Columns.Add(box_bcode3 = new GridColumn { Name = "box_bcode3", FieldName = "box_bcode3" });
            dataGrid1.Columns.Add(user_define1 = new GridColumn { Name = "user_define1", FieldName = "user_define1" });
            dataGrid1.Columns.Add(user_define2 = new GridColumn { Name = "user_define2", FieldName = "user_define2" });
            dataGrid1.Columns.Add(user_define3 = new GridColumn { Name = "user_define3", FieldName = "user_define3" });
            dataGrid1.Columns.Add(user_define4 = new GridColumn { Name = "user_define4", FieldName = "user_define4" });
            dataGrid1.Columns.Add(user_define5 = new GridColumn { Name = "user_define5", FieldName = "user_define5" });
            dataGrid1.Columns.Add(user_define6 = new GridColumn { Name = "user_define6", FieldName = "user_define6" });
            dataGrid1.Columns.Add(user_define7 = new GridColumn { Name = "user_define7", FieldName = "user_define7" });
            dataGrid1.Columns.Add(user_define8 = new GridColumn { Name = "user_define8", FieldName = "user_define8" });
            dataGrid1.Columns.Add(user_define9 = new GridColumn { Name = "user_define9", FieldName = "user_define9" });
            dataGrid1.Columns.Add(user_define10 = new GridColumn { Name = "user_define10", FieldName = "user_define10" });
            dataGrid1.Columns.Add(unit = new GridColumn { Name = "unit", FieldName = "unit" });
            dataGrid1.Columns.Add(stock_mng_yn = new GridColumn { Name = "stock_mng_yn", FieldName = "stock_mng_yn" });
            dataGrid1.Columns.Add(hidden = new GridColumn { Name = "hidden", FieldName = "hidden" });
            dataGrid1.Columns.Add(color_name = new GridColumn { Name = "color_name", FieldName = "color_name" });
            dataGrid1.Columns.Add(maker_name = new GridColumn { Name = "maker_name", FieldName = "maker_name" });
            dataGrid1.Columns.Add(eord_hidden = new GridColumn { Name = "eord_hidden", FieldName = "eord_hidden" });
            dataGrid1.Columns.Add(eord_stop_yn = new GridColumn { Name = "eord_stop_yn", FieldName = "eord_stop_yn" });
            dataGrid1.Columns.Add(eord_stop_reason = new GridColumn { Name = "eord_stop_reason", FieldName = "eord_stop_reason" });
            dataGrid1.Columns.Add(pcode = new GridColumn { Name = "pcode", FieldName = "pcode" });
            dataGrid1.Columns.Add(ocode = new GridColumn { Name = "ocode", FieldName = "ocode" });
            dataGrid1.Columns.Add(baseprice = new GridColumn { Name = "baseprice", FieldName = "baseprice" });
            dataGrid1.Columns.Add(sale_charge_code = new GridColumn { Name = "sale_charge_code", FieldName = "sale_charge_code" });
            dataGrid1.Columns.Add(col_set_yn = new GridColumn { Name = "col_set_yn", FieldName = "set_yn" });
            dataGrid1.Columns.Add(tax_yn = new GridColumn { Name = "tax_yn", FieldName = "tax_yn" });
            dataGrid1.Columns.Add(col_lastdate = new GridColumn { Name = "col_lastdate", FieldName = "lastdate" });
            dataGrid1.Columns.Add(col_lastqnt = new GridColumn { Name = "col_lastqnt", FieldName = "lastqnt" });
            dataGrid1.Columns.Add(col_lastyn = new GridColumn { Name = "col_lastyn", FieldName = "lastyn" });
            dataGrid1.Columns.Add(col_shop_hidden = new GridColumn { Name = "col_shop_hidden", FieldName = "shop_hidden" });

            chkColShopSale = new CheckEditSettings();
            dataGrid1.Columns.Add(col_show_p_use = new GridColumn { Name = "col_show_p_use", FieldName = "p_use", EditSettings = chkColShopSale });

            dataGrid1.Columns.Add(data_created = new GridColumn { Name = "data_created", FieldName = "data_created" });
            cmbColDataCreator = new ComboBoxEditSettings();
            dataGrid1.Columns.Add(data_creator = new GridColumn { Name = "data_creator", FieldName = "data_creator", EditSettings = cmbColDataCreator });
            dataGrid1.Columns.Add(data_updated = new GridColumn { Name = "data_updated", FieldName = "data_updated" });
            cmbColDataUpdater = new ComboBoxEditSettings();
            dataGrid1.Columns.Add(data_updater = new GridColumn { Name = "data_updater", FieldName = "data_updater", EditSettings = cmbColDataUpdater });
            // Only the quantity cells (dataview_CellValueChanged) and the event price button cell are edited.
            foreach (GridColumn column in dataGrid1.Columns)
                if (column != qty && column != box && column != bowl && column != piece && column != eventprice)
                    column.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

            dataview = new TableView();
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataview.GotFocus += dataview_GotFocus;
            dataview.CellValueChanged += dataview_CellValueChanged;
            dataview.ShownEditor += dataview_ShownEditor;
            dataview.ColumnHeaderClick += dataview_ColumnHeaderClick;
            dataview.PreviewKeyDown += dataview_PreviewKeyDown;
            dataGrid1.View = dataview;

            gsp_side = new GridSplitter { Width = 5, HorizontalAlignment = HorizontalAlignment.Stretch };
            Grid.SetColumn(gsp_side, 1);
            listGrid.Children.Add(gsp_side);

            dataGrid_Main = new MjDataGrid { Name = "dataGrid_Main" };
            dataGrid_Main.CurrentItemChanged += dataGrid_Main_CurrentItemChanged;
            col_pname = new GridColumn();
            dataGrid_Main.Columns.Add(col_pname);
            dataview_Main = new TableView();
            dataview_Main.PreviewKeyDown += dataview_Main_PreviewKeyDown;
            dataGrid_Main.View = dataview_Main;
            Grid.SetColumn(dataGrid_Main, 2);
            listGrid.Children.Add(dataGrid_Main);
        }

        /// <summary>
        /// Creates a button, wires its click handler and appends it to the owner. The order of
        /// calls therefore sets the order on screen.
        /// </summary>
        private static Button CreateButton(Panel owner, RoutedEventHandler click)
        {
            var button = new Button();
            button.Click += click;
            // Adding to Children is what places the button on screen, and the return value is what
            // the caller stores in its field.
            owner.Children.Add(button);
            return button;
        }

        /// <summary>
        /// Same as CreateButton but for check boxes. Each box is appended in call order and uses
        /// Click, not Checked, so it reacts only to user clicks.
        /// </summary>
        private static CheckBox CreateCheckBox(Panel owner, RoutedEventHandler click)
        {
            var checkBox = new CheckBox();
            checkBox.Click += click;
            // Adding to Children places the box on screen in call order.
            owner.Children.Add(checkBox);
            return checkBox;
        }
        #endregion
    }
}
