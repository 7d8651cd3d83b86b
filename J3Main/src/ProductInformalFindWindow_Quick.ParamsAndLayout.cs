/*
 * Defines the parameter object a caller fills in before opening the quick product find window, and
 * builds that window's whole control tree in code. Params starts from the base find-window
 * defaults, sets shop, business-mode, event and set/box options, and carries the OnResult callback
 * through which selected rows are handed back. InitializeLayout creates every control field,
 * attaches every handler method, registers the grid context menu as a window resource and adds the
 * grid columns with their data field bindings. It then locks editing on all but the quantity and
 * event price columns and docks everything into backPanel, which becomes the window content. It
 * must run once, before the window is shown, because every handler it wires reads these fields.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// WindowProductInformalFind_Quick.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductInformalFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Find Window의 Parameter
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public bool IsRememberProd { get; set; }  // 아이템을 기억하는지 여부
            public bool IsPosInput { get; set; }      // POS에서 호출되어졌는지 여부
            public bool IsPosYn { get; set; }         // POS 등록상품만 조회할 지 여부
            /// <summary>
            /// The constructor sets this to false, so hidden products are left out unless the
            /// caller turns it on.
            /// </summary>
            public bool IsShowHiddenData { get; set; }
            public int Ocode { get; set; }            // 조회상품 중 일부매장만 지정하고자 할 경우
            /// <summary>
            /// Defaults to 0 in the constructor, the same as Ocode.
            /// </summary>
            public int Scode { get; set; }
            /// <summary>
            /// The constructor sets BizMode.BOTH, so no business mode is singled out unless the
            /// caller narrows it.
            /// </summary>
            public BizMode BizMode { get; set; }
            /// <summary>
            /// Defaults to 0 in the constructor.
            /// </summary>
            public int Ccode { get; set; }
            public bool IsShowSetData { get; set; }   // 세트상품 보여줄지 여부
            public bool IsShowBoxData { get; set; }   // 박스상품 보여줄지 여부
            public bool IsProdSetNoSelect { get; set; } // 세트상품으로 지정불가한 상품 
            public bool IsProdSetMulti { get; set; }    // 세트상품으로 지정될수 있는 목록을 보여줄지 여부
            public bool IsProdSetMulti_BoxManage2 { get; set; } // [세트상품으로 지정될수 있는 목록을 보여줄지 여부]중 일부매장만 지정하고자할 경우
            /// <summary>
            /// The constructor sets -1, not 0, so a caller that never touches this passes -1.
            /// </summary>
            public int Event_Nidx { get; set; } // 특정이벤트의 해당상품인지 여부
            /// <summary>
            /// Also starts at -1 in the constructor, like Event_Nidx.
            /// </summary>
            public int Similar_Pcode { get; set; } // 유사제품 해당상품인지 여부
            public bool IsMultiQtyView { get; set; } // 입력수량 여부

            /// <summary>
            /// The constructor never assigns this, so it keeps the bool default of false unless the
            /// caller sets it.
            /// </summary>
            public bool IsQtyDefaultZero { get; set; }

            /// <summary>
            /// The callback receives a result table, an index, an update-mode flag and a string id.
            /// The window decides what each one holds when it calls back.
            /// </summary>
            public delegate void ResultDelegate(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string _sUuid); // 이벤트 정의
            /// <summary>
            /// This is a plain public delegate field, not an event, so assigning it replaces any
            /// earlier handler. The constructor never sets it, so it stays null until the caller
            /// assigns one.
            /// </summary>
            public ResultDelegate OnResult; // 이벤트 

            /// <summary>
            /// Not set in the constructor, so it is false unless the caller enables it.
            /// </summary>
            public bool IsGetByBarCode { get; set; }

            /// <summary>
            /// Despite the Yn name this is an int flag. The constructor sets it to 0.
            /// </summary>
            public int IsShopLinkerYn { get; set; }

            /// <summary>
            /// The constructor never assigns this, so it holds DateTime.MinValue unless the caller
            /// supplies a deal date.
            /// </summary>
            public DateTime DealDate { get; set; } // 거래일자

            /// <summary>
            /// Both flags are left at false by the constructor.
            /// </summary>
            public bool IsShopLinkSyncYn { get; set; }
            public bool IsStockMoveBox { get; set; }
            /// <summary>
            /// The constructor sets this to string.Empty, so it is not null unless a caller assigns
            /// null explicitly.
            /// </summary>
            public string ParentName { get; set; }

            /// <summary>
            /// Defaults to false in the constructor.
            /// </summary>
            public bool UseParentConfig { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            public Params(string _findText = "")
                : base(_findText)
            {
                Ocode = 0; // All Qcode
                Scode = 0; // All Qcode
                // BOTH is the widest mode, so a default Params filters on no business mode.
                BizMode = BizMode.BOTH;
                Ccode = 0;
                // -1 starts these two filters off, rather than the 0 used for the shop and
                // category codes.
                Event_Nidx = -1;
                Similar_Pcode = -1;
                IsShowHiddenData = false; // 감추기 설정 여부
                // Set and box products are shown by default, while hidden data (above) is not.
                IsShowSetData = true; //세트상품 보여줄지 여부
                IsShowBoxData= true; //박스상품 보여줄지 여부
                // This reads IsAllowProdAddNew after the base constructor has run. The if/else
                // gives IsAllowAddNew the same truth value it has at that moment.
                if (IsAllowProdAddNew)
                {
                    this.IsAllowAddNew = true;
                }
                else
                {
                    this.IsAllowAddNew = false;
                }
                // Both set-product selection modes start off, so the normal product list is shown
                // unless a caller asks for set handling.
                IsProdSetNoSelect = false; // 세트상품으로 지정불가한 상품 
                IsProdSetMulti = false;    // 세트상품으로 지정될수 있는 목록을 보여줄지 여부
                // The quantity input view is on by default.
                IsMultiQtyView = true; // 입력수량 여부
                // These last three defaults match the property notes above: a zero int flag, a
                // non-null empty parent name, and no parent config.
                IsShopLinkerYn = 0;
                ParentName = string.Empty;
                UseParentConfig = false;
            }
        }

        #region Controls

        /// <summary>
        /// Root container of the window. InitializeLayout docks every other control into it and
        /// then makes it the window Content.
        /// </summary>
        internal DockPanel backPanel;
        internal Button btnSelect;
        internal Button btnQuery;
        internal Button btnClose;
        internal Button btnAdd;
        internal Button btnAddSet;
        internal Button btnCopy;
        internal Button btnEdit;
        internal Button btnOption;
        /// <summary>
        /// Opens the multi-quantity change action through btnMultyQtyChane_Click.
        /// </summary>
        internal Button btnMultyQtyChane;
        internal ComboBox cmbProduct;
        internal Button btnProduct;
        internal DockPanel dpMaker;
        internal MjComboBox cmbMaker;
        internal Button btnMaker_S;
        internal DockPanel dpMaker_pos;
        internal MjComboBox cmbMaker_pos;
        internal Button btnMaker_S_pos;
        internal TextBox txtFind;
        internal Button btnFindSetup;
        internal DockPanel OrderByDockPanel;
        internal MjComboBox cmbOrderBy;
        internal DockPanel dpProdType;
        /// <summary>
        /// This is a DevExpress ComboBoxEdit rather than an MjComboBox. It is wired to PopupClosed
        /// instead of SelectionChanged, so it reacts when its dropdown closes.
        /// </summary>
        internal DevExpress.Xpf.Editors.ComboBoxEdit cmbProdType;
        internal CheckBox chkBuypriceHide;
        internal CheckBox chkSetOnly;
        internal CheckBox chkSetExcept;
        internal CheckBox chkBoxOnly;
        internal CheckBox chkBoxExcept;
        internal CheckBox chkTradeOnly;
        internal CheckBox chkSelectedOnly;
        internal Label lblSelectedCount;
        /// <summary>
        /// Created and docked like the other controls, but InitializeLayout attaches no handler to
        /// it.
        /// </summary>
        internal SearchLimitBox searchLimitBox;
        internal TextBox txtPname;
        internal TextBox txtPnorm;
        internal TextBox txtRemarks;
        /// <summary>
        /// Unlike txtPname, txtPnorm and txtRemarks, this box gets no KeyDown handler, so Enter in
        /// it is not routed to a handler here.
        /// </summary>
        internal MjTextBox txtLoadplace;
        internal MjComboBox cmbProdCateGroup1;
        internal MjComboBox cmbProdCateGroup2;
        internal CheckBox chkFixColumn;
        internal DockPanel dck_ShowRectangle;
        internal CheckBox chkShowRectangle;
        internal Button btnShowRectangleHelp;
        internal CheckBox chkStockHide;
        internal CheckBox chkViewZero;
        internal CheckBox chkViewBL;
        internal DockPanel dpSelect;
        internal Button btnTurn;
        internal Button btnDeSelectAll;
        /// <summary>
        /// Product list grid. InitializeLayout adds all the GridColumn fields below to it and sets
        /// dataview as its view.
        /// </summary>
        internal MjDataGrid dataGrid1;
        internal GridColumn code;
        internal GridColumn code1;
        /// <summary>
        /// One of the five grid columns left editable. Qty, box, bowl, piece and eventprice keep
        /// editing; all others are locked.
        /// </summary>
        internal GridColumn qty;
        internal GridColumn code2;
        internal GridColumn prod_cate_name;
        internal GridColumn prod_cate_code;
        internal GridColumn prod_cate_name2;
        internal GridColumn prod_cate_name3;
        internal GridColumn name;
        internal GridColumn norm;
        internal GridColumn box;
        internal GridColumn bowl;
        internal GridColumn piece;
        internal GridColumn box_jqty;
        internal GridColumn bowl_jqty;
        internal GridColumn piece_jqty;
        internal GridColumn jqty;
        internal GridColumn jqty_total;
        internal GridColumn keepqty;
        /// <summary>
        /// Field names prefixed col_ bind to the data column without the prefix. This one binds to
        /// blqty.
        /// </summary>
        internal GridColumn col_blqty;
        internal GridColumn packqty;
        internal GridColumn bowlpackqty;
        internal GridColumn color_code;
        internal GridColumn color_display;
        internal GridColumn saleprice;
        internal GridColumn col_saleprice_usd;
        /// <summary>
        /// Given a ButtonEditSettings, so its cells show a button that raises
        /// ButtonEditSettings_DefaultButtonClick.
        /// </summary>
        internal GridColumn eventprice;
        internal GridColumn buyprice;
        internal GridColumn col_buyprice_usd;
        internal GridColumn buyrate;
        internal GridColumn min_optimum_qty;
        internal GridColumn max_optimum_qty;
        internal GridColumn loadplace;
        internal GridColumn cust_buy_code_d;
        internal GridColumn cust_buy_name;
        internal GridColumn prod_wt;
        internal GridColumn remarks;
        internal GridColumn tax_name;
        internal GridColumn pce_bcode1;
        internal GridColumn pce_bcode2;
        internal GridColumn pce_bcode3;
        internal GridColumn box_bcode1;
        internal GridColumn box_bcode2;
        internal GridColumn box_bcode3;
        internal GridColumn user_define1;
        internal GridColumn user_define2;
        internal GridColumn user_define3;
        internal GridColumn user_define4;
        internal GridColumn user_define5;
        internal GridColumn user_define6;
        internal GridColumn user_define7;
        internal GridColumn user_define8;
        internal GridColumn user_define9;
        internal GridColumn user_define10;
        internal GridColumn unit;
        internal GridColumn stock_mng_yn;
        internal GridColumn hidden;
        internal GridColumn color_name;
        internal GridColumn maker_name;
        internal GridColumn eord_hidden;
        internal GridColumn eord_stop_yn;
        internal GridColumn eord_stop_reason;
        internal GridColumn pcode;
        internal GridColumn ocode;
        internal GridColumn baseprice;
        internal GridColumn sale_charge_code;
        internal GridColumn col_set_yn;
        internal GridColumn tax_yn;
        internal GridColumn col_lastdate;
        internal GridColumn col_lastqnt;
        internal GridColumn col_lastyn;
        internal GridColumn col_shop_hidden;
        internal GridColumn col_cp2201_lot;
        internal GridColumn col_goods_kr;
        internal GridColumn col_goods_eng;
        internal GridColumn col_goods_color;
        internal GridColumn col_goods_size;
        internal GridColumn col_goods_origin;
        internal GridColumn goods_cbm;
        internal GridColumn goods_hscode;
        internal GridColumn goods_stype_nm;
        internal GridColumn col_goods_buyprice;
        internal GridColumn col_goods_zerostock;
        internal GridColumn goods_saletype_nm;
        internal GridColumn col_stock_qty;
        internal GridColumn col_note;
        internal GridColumn data_created;
        internal GridColumn data_creator;
        /// <summary>
        /// Edit settings for the data_creator column, created in InitializeLayout. The same pattern
        /// is used for cmbColDataUpdater on data_updater.
        /// </summary>
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataCreator;
        internal GridColumn data_updated;
        internal GridColumn data_updater;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbColDataUpdater;
        internal GridColumn col_prod_type_name;
        /// <summary>
        /// The grid's TableView. Row double-click, cell edits, focus, editor display and header
        /// clicks are handled through it rather than through dataGrid1.
        /// </summary>
        internal TableView dataview;

        #endregion

        /// <summary>
        /// 화면 컨트롤 생성 및 이벤트 연결
        /// </summary>
        private void InitializeLayout()
        {
            // Window-level handlers are attached before any content exists. Loaded and
            // ContentRendered fire only after this method has finished, so those handlers see the
            // fully built controls. Calling InitializeLayout a second time would subscribe every
            // handler twice and replace all the controls.
            this.Loaded += Window_Loaded;
            this.PreviewKeyDown += Window_PreviewKeyDown;
            this.ContentRendered += Window_ContentRendered;
            this.Closing += Window_Closing;
            this.StateChanged += Window_StateChanged;
            this.LocationChanged += Window_LocationChanged;

            // The menu the grid opens on a set product (right click), looked up as a resource.
            ContextMenu gridContextMenu = new ContextMenu();
            // The menu item carries only its Click handler. Its one entry goes into the menu and
            // is reached through the grid's right-click handler.
            MenuItem menuProductSetStockShow = new MenuItem();
            menuProductSetStockShow.Click += MenuProductSetStockShow_Click;
            gridContextMenu.Items.Add(menuProductSetStockShow);
            // Stored under the key gridContextMenu in the window's Resources. Any lookup of the
            // menu has to use exactly this key.
            Resources["gridContextMenu"] = gridContextMenu;

            // The root panel is created first. Children are only added at the end, after every
            // control and handler exists.
            backPanel = new DockPanel();

            // Each control is created and its handler attached right away, so no control is placed
            // into the tree without its event wiring.
            btnSelect = new Button();
            btnSelect.Click += btnSelect_Click;
            btnQuery = new Button();
            btnQuery.Click += btnQuery_Click;
            btnClose = new Button();
            btnClose.Click += btnClose_Click;
            btnAdd = new Button();
            btnAdd.Click += btnAdd_Click;
            btnAddSet = new Button();
            btnAddSet.Click += btnAddSet_Click;
            btnCopy = new Button();
            btnCopy.Click += btnCopy_Click;
            btnEdit = new Button();
            btnEdit.Click += btnEdit_Click;
            btnOption = new Button();
            btnOption.Click += btnOption_Click;
            btnMultyQtyChane = new Button();
            btnMultyQtyChane.Click += btnMultyQtyChane_Click;

            // In WPF, SelectionChanged also fires when the selection is set from code, so
            // cmbProduct_SelectionChanged runs for programmatic changes too.
            cmbProduct = new ComboBox();
            cmbProduct.SelectionChanged += cmbProduct_SelectionChanged;
            btnProduct = new Button();
            btnProduct.Click += btnProduct_Click;

            dpMaker = new DockPanel();
            // The maker combo and its _pos twin each have their own SelectionChanged and button
            // handlers, so the two lists are driven independently.
            cmbMaker = new MjComboBox();
            cmbMaker.SelectionChanged += cmbMaker_SelectionChanged;
            btnMaker_S = new Button();
            btnMaker_S.Click += btnMaker_S_Click;

            dpMaker_pos = new DockPanel();
            cmbMaker_pos = new MjComboBox();
            cmbMaker_pos.SelectionChanged += cmbMaker_pos_SelectionChanged;
            btnMaker_S_pos = new Button();
            btnMaker_S_pos.Click += btnMaker_S_pos_Click;

            txtFind = new TextBox();
            // Three handlers share this box. KeyDown handles keys, GotFocus handles focus, and the
            // tunnelling PreviewMouseLeftButtonDown runs before the TextBox processes the click
            // itself.
            txtFind.KeyDown += txtFind_KeyDown;
            txtFind.GotFocus += txtFind_GotFocus;
            txtFind.PreviewMouseLeftButtonDown += txtFind_PreviewMouseLeftButtonDown;
            btnFindSetup = new Button();
            btnFindSetup.Click += btnFindSetup_Click;

            OrderByDockPanel = new DockPanel();
            cmbOrderBy = new MjComboBox();
            cmbOrderBy.SelectionChanged += cmbOrderBy_SelectionChanged;

            dpProdType = new DockPanel();
            // PopupClosed fires when the dropdown closes, so product-type changes are handled once
            // per popup rather than once per value change.
            cmbProdType = new DevExpress.Xpf.Editors.ComboBoxEdit();
            cmbProdType.PopupClosed += cmbProdType_PopupClosed;

            // These check boxes use Click, which WPF raises only for user toggles. Setting
            // IsChecked from code does not run these handlers.
            chkBuypriceHide = new CheckBox();
            chkBuypriceHide.Click += chkBuypriceHide_Click;
            // Set-only/set-except and box-only/box-except are separate check boxes, each with its
            // own handler. Any exclusivity between each pair depends on those handlers.
            chkSetOnly = new CheckBox();
            chkSetOnly.Click += chkSetOnly_Click;
            chkSetExcept = new CheckBox();
            chkSetExcept.Click += chkSetExcept_Click;
            chkBoxOnly = new CheckBox();
            chkBoxOnly.Click += chkBoxOnly_Click;
            chkBoxExcept = new CheckBox();
            chkBoxExcept.Click += chkBoxExcept_Click;
            chkTradeOnly = new CheckBox();
            chkTradeOnly.Click += chkTradeOnly_Click;
            chkSelectedOnly = new CheckBox();
            chkSelectedOnly.Click += chkSelectedOnly_Click;
            // The selected-count label gets no handler. Its text has to be updated by whichever
            // code changes the selection.
            lblSelectedCount = new Label();
            searchLimitBox = new SearchLimitBox();

            txtPname = new TextBox();
            txtPname.KeyDown += txtPname_KeyDown;
            txtPnorm = new TextBox();
            txtPnorm.KeyDown += txtPnorm_KeyDown;
            txtRemarks = new TextBox();
            txtRemarks.KeyDown += txtRemarks_KeyDown;
            txtLoadplace = new MjTextBox();

            cmbProdCateGroup1 = new MjComboBox();
            // The two category-group combos each have their own SelectionChanged handler.
            cmbProdCateGroup1.SelectionChanged += cmbProdCateGroup1_SelectionChanged;
            cmbProdCateGroup2 = new MjComboBox();
            cmbProdCateGroup2.SelectionChanged += cmbProdCateGroup2_SelectionChanged;

            // Column fixing and the rectangle display are toggled by Click, like the other check
            // boxes. The rectangle option also has its own help button.
            chkFixColumn = new CheckBox();
            chkFixColumn.Click += chkFixColumn_Click;
            dck_ShowRectangle = new DockPanel();
            chkShowRectangle = new CheckBox();
            chkShowRectangle.Click += chkShowRectangle_Click;
            btnShowRectangleHelp = new Button();
            btnShowRectangleHelp.Click += btnShowRectangleHelp_Click;
            chkStockHide = new CheckBox();
            chkStockHide.Click += chkStockHide_Click;
            // The stock, zero and BL view toggles each run their own handler on user click.
            chkViewZero = new CheckBox();
            chkViewZero.Click += chkViewZero_Click;
            chkViewBL = new CheckBox();
            chkViewBL.Click += chkViewBL_Click;

            dpSelect = new DockPanel();
            // The turn and deselect-all buttons sit after dpSelect and act on the grid's current
            // selection through their handlers.
            btnTurn = new Button();
            btnTurn.Click += btnTurn_Click;
            btnDeSelectAll = new Button();
            btnDeSelectAll.Click += btnDeSelectAll_Click;

            // 상품 목록 그리드
            dataGrid1 = new MjDataGrid { Name = "dataGrid1" };
            // The grid's own callbacks supply unbound cell data, custom sorting and custom row
            // filtering. Key, selection and right-click events are handled here too; view-level
            // events are attached to dataview further down.
            dataGrid1.PreviewKeyDown += dataGrid1_PreviewKeyDown;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            dataGrid1.CustomColumnSort += dataGrid1_CustomColumnSort;
            dataGrid1.SelectionChanged += dataGrid1_SelectionChanged;
            dataGrid1.SelectedItemChanged += dataGrid1_SelectedItemChanged;
            dataGrid1.EndSorting += dataGrid1_EndSorting;
            dataGrid1.CustomRowFilter += dataGrid1_CustomRowFilter;
            // The right-button handler pairs with the gridContextMenu resource registered above.
            dataGrid1.MouseRightButtonUp += dataGrid1_MouseRightButtonUp;

            // Each column is assigned to its field inside the Add call, so the field and the grid
            // entry are the same object. The order of these Add calls is the grid's default column
            // order. Name is the control name and FieldName is the data column it binds to.
            dataGrid1.Columns.Add(code = new GridColumn { Name = "code", FieldName = "code" });
            dataGrid1.Columns.Add(code1 = new GridColumn { Name = "code1", FieldName = "code1" });
            dataGrid1.Columns.Add(qty = new GridColumn { Name = "qty", FieldName = "qty" });
            dataGrid1.Columns.Add(code2 = new GridColumn { Name = "code2", FieldName = "code2" });
            dataGrid1.Columns.Add(prod_cate_name = new GridColumn { Name = "prod_cate_name", FieldName = "prod_cate_name" });
            dataGrid1.Columns.Add(prod_cate_code = new GridColumn { Name = "prod_cate_code", FieldName = "prod_cate_code" });
            dataGrid1.Columns.Add(prod_cate_name2 = new GridColumn { Name = "prod_cate_name2", FieldName = "prod_cate_name2" });
            dataGrid1.Columns.Add(prod_cate_name3 = new GridColumn { Name = "prod_cate_name3", FieldName = "prod_cate_name3" });
            dataGrid1.Columns.Add(name = new GridColumn { Name = "name", FieldName = "name" });
            dataGrid1.Columns.Add(norm = new GridColumn { Name = "norm", FieldName = "norm" });
            dataGrid1.Columns.Add(box = new GridColumn { Name = "box", FieldName = "box" });
            dataGrid1.Columns.Add(bowl = new GridColumn { Name = "bowl", FieldName = "bowl" });
            dataGrid1.Columns.Add(piece = new GridColumn { Name = "piece", FieldName = "piece" });
            dataGrid1.Columns.Add(box_jqty = new GridColumn { Name = "box_jqty", FieldName = "box_jqty" });
            dataGrid1.Columns.Add(bowl_jqty = new GridColumn { Name = "bowl_jqty", FieldName = "bowl_jqty" });
            dataGrid1.Columns.Add(piece_jqty = new GridColumn { Name = "piece_jqty", FieldName = "piece_jqty" });
            dataGrid1.Columns.Add(jqty = new GridColumn { Name = "jqty", FieldName = "jqty" });
            dataGrid1.Columns.Add(jqty_total = new GridColumn { Name = "jqty_total", FieldName = "jqty_total" });
            dataGrid1.Columns.Add(keepqty = new GridColumn { Name = "keepqty", FieldName = "keepqty" });
            dataGrid1.Columns.Add(col_blqty = new GridColumn { Name = "col_blqty", FieldName = "blqty" });
            dataGrid1.Columns.Add(packqty = new GridColumn { Name = "packqty", FieldName = "packqty" });
            dataGrid1.Columns.Add(bowlpackqty = new GridColumn { Name = "bowlpackqty", FieldName = "bowlpackqty" });
            dataGrid1.Columns.Add(color_code = new GridColumn { Name = "color_code", FieldName = "color_code" });
            dataGrid1.Columns.Add(color_display = new GridColumn { Name = "color_display", FieldName = "color_display" });
            dataGrid1.Columns.Add(saleprice = new GridColumn { Name = "saleprice", FieldName = "saleprice" });
            dataGrid1.Columns.Add(col_saleprice_usd = new GridColumn { Name = "col_saleprice_usd", FieldName = "saleprice_usd" });
            // The event price editor is built before its column so that the column can take it in
            // its initializer.
            var eventPriceSettings = new DevExpress.Xpf.Editors.Settings.ButtonEditSettings();
            eventPriceSettings.DefaultButtonClick += ButtonEditSettings_DefaultButtonClick;
            dataGrid1.Columns.Add(eventprice = new GridColumn { Name = "eventprice", FieldName = "eventprice", EditSettings = eventPriceSettings });
            dataGrid1.Columns.Add(buyprice = new GridColumn { Name = "buyprice", FieldName = "buyprice" });
            dataGrid1.Columns.Add(col_buyprice_usd = new GridColumn { Name = "col_buyprice_usd", FieldName = "buyprice_usd" });
            dataGrid1.Columns.Add(buyrate = new GridColumn { Name = "buyrate", FieldName = "buyrate" });
            dataGrid1.Columns.Add(min_optimum_qty = new GridColumn { Name = "min_optimum_qty", FieldName = "min_optimum_qty" });
            dataGrid1.Columns.Add(max_optimum_qty = new GridColumn { Name = "max_optimum_qty", FieldName = "max_optimum_qty" });
            dataGrid1.Columns.Add(loadplace = new GridColumn { Name = "loadplace", FieldName = "loadplace" });
            dataGrid1.Columns.Add(cust_buy_code_d = new GridColumn { Name = "cust_buy_code_d", FieldName = "cust_buy_code_d" });
            dataGrid1.Columns.Add(cust_buy_name = new GridColumn { Name = "cust_buy_name", FieldName = "cust_buy_name" });
            dataGrid1.Columns.Add(prod_wt = new GridColumn { Name = "prod_wt", FieldName = "prod_wt" });
            dataGrid1.Columns.Add(remarks = new GridColumn { Name = "remarks", FieldName = "remarks" });
            dataGrid1.Columns.Add(tax_name = new GridColumn { Name = "tax_name", FieldName = "tax_name" });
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
            dataGrid1.Columns.Add(col_cp2201_lot = new GridColumn { Name = "col_cp2201_lot", FieldName = "cp2201_lot" });
            dataGrid1.Columns.Add(col_goods_kr = new GridColumn { Name = "col_goods_kr", FieldName = "goods_kr" });
            dataGrid1.Columns.Add(col_goods_eng = new GridColumn { Name = "col_goods_eng", FieldName = "goods_eng" });
            dataGrid1.Columns.Add(col_goods_color = new GridColumn { Name = "col_goods_color", FieldName = "goods_color" });
            dataGrid1.Columns.Add(col_goods_size = new GridColumn { Name = "col_goods_size", FieldName = "goods_size" });
            dataGrid1.Columns.Add(col_goods_origin = new GridColumn { Name = "col_goods_origin", FieldName = "goods_origin" });
            dataGrid1.Columns.Add(goods_cbm = new GridColumn { Name = "goods_cbm", FieldName = "goods_cbm" });
            dataGrid1.Columns.Add(goods_hscode = new GridColumn { Name = "goods_hscode", FieldName = "goods_hscode" });
            dataGrid1.Columns.Add(goods_stype_nm = new GridColumn { Name = "goods_stype_nm", FieldName = "goods_stype_nm" });
            dataGrid1.Columns.Add(col_goods_buyprice = new GridColumn { Name = "col_goods_buyprice", FieldName = "goods_buyprice" });
            dataGrid1.Columns.Add(col_goods_zerostock = new GridColumn { Name = "col_goods_zerostock", FieldName = "goods_zerostock" });
            dataGrid1.Columns.Add(goods_saletype_nm = new GridColumn { Name = "goods_saletype_nm", FieldName = "goods_saletype_nm" });
            dataGrid1.Columns.Add(col_stock_qty = new GridColumn { Name = "col_stock_qty", FieldName = "stock_qty" });
            dataGrid1.Columns.Add(col_note = new GridColumn { Name = "col_note", FieldName = "note" });
            dataGrid1.Columns.Add(data_created = new GridColumn { Name = "data_created", FieldName = "data_created" });
            dataGrid1.Columns.Add(data_creator = new GridColumn { Name = "data_creator", FieldName = "data_creator" });
            // The creator column's EditSettings is assigned after the column is added, using the
            // field the Add call just filled in.
            cmbColDataCreator = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            data_creator.EditSettings = cmbColDataCreator;
            dataGrid1.Columns.Add(data_updated = new GridColumn { Name = "data_updated", FieldName = "data_updated" });
            dataGrid1.Columns.Add(data_updater = new GridColumn { Name = "data_updater", FieldName = "data_updater" });
            cmbColDataUpdater = new DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings();
            data_updater.EditSettings = cmbColDataUpdater;
            // This must remain the last column added before the editing lock loop below. A column
            // added after that loop would keep the grid's default editing setting.
            dataGrid1.Columns.Add(col_prod_type_name = new GridColumn { Name = "col_prod_type_name", FieldName = "prod_type_name" });
            // Only the quantity cells (dataview_CellValueChanged) and the event price button cell are edited.
            foreach (GridColumn column in dataGrid1.Columns)
                if (column != qty && column != box && column != bowl && column != piece && column != eventprice)
                    column.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

            // The view is created after all columns exist. CellValueChanged reacts to edits in the
            // five editable columns, and ShownEditor runs when a cell editor opens.
            dataview = new TableView();
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataview.GotFocus += dataview_GotFocus;
            dataview.CellValueChanged += dataview_CellValueChanged;
            dataview.ShownEditor += dataview_ShownEditor;
            dataview.ColumnHeaderClick += dataview_ColumnHeaderClick;
            // Assigning View attaches the TableView and its handlers to the grid. Without it, none
            // of the view-level events would fire.
            dataGrid1.View = dataview;

            // The controls above go into backPanel top to bottom; the grid fills the rest.
            foreach (UIElement c in new UIElement[] {
                btnSelect, btnQuery, btnClose, btnAdd, btnAddSet, btnCopy, btnEdit, btnOption, btnMultyQtyChane,
                cmbProduct, btnProduct, dpMaker, cmbMaker, btnMaker_S, dpMaker_pos, cmbMaker_pos, btnMaker_S_pos,
                txtFind, btnFindSetup, OrderByDockPanel, cmbOrderBy, dpProdType, cmbProdType, chkBuypriceHide,
                chkSetOnly, chkSetExcept, chkBoxOnly, chkBoxExcept, chkTradeOnly, chkSelectedOnly, lblSelectedCount,
                searchLimitBox, txtPname, txtPnorm, txtRemarks, txtLoadplace, cmbProdCateGroup1, cmbProdCateGroup2,
                chkFixColumn, dck_ShowRectangle, chkShowRectangle, btnShowRectangleHelp, chkStockHide, chkViewZero,
                chkViewBL, dpSelect, btnTurn, btnDeSelectAll })
            {
                // Each element docked to Top stacks below the previous one, in array order. An
                // element can have only one parent, so each control may appear in this array only
                // once.
                DockPanel.SetDock(c, Dock.Top);
                backPanel.Children.Add(c);
            }
            // The grid is added last and without a Dock setting, because DockPanel's LastChildFill
            // gives the remaining space to the final child. Adding another child after it would
            // take that space instead.
            backPanel.Children.Add(dataGrid1);
            // The window shows nothing until this assignment makes backPanel its Content.
            this.Content = backPanel;
        }
    }
}
