/*
 * Builds the whole product-set edit window in code, with no XAML tree. It creates the control
 * behind each field, subscribes the class's handlers, sets up ten grids with their columns,
 * editors and TableViews, and fills the fixed combo lists. It then stacks every control, in one
 * fixed order, in a single vertical StackPanel hosted by a ScrollViewer that becomes the window's
 * content. The fields are the state shared with the handlers, which reach the controls only
 * through them. The ten user-defined labels can also be found by name through a NameScope set on
 * the window.
 */
using J3Main.UserControls;
using MjWpfControls;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class ProductSetSaveWindow : Window
    {
        /// <summary>
        /// Every control ends up as a direct child of this one panel, added by the final loop of
        /// BuildLayout. Its position in that list is its position on screen, from top to bottom,
        /// because a StackPanel's default orientation is vertical.
        /// </summary>
        internal StackPanel basePnl;
        /// <summary>
        /// Holds basePnl as its single content and becomes the window's Content. Scrolling the
        /// stack when it is taller than the window is done here, not by basePnl.
        /// </summary>
        internal ScrollViewer svMain;
        internal CheckBox chkCodeAuto;
        internal MjTextBox txtCode;
        internal CheckBox chkCode1Auto;
        internal MjTextBox txtCode1;
        internal MjTextBox txtCode2;
        internal MjTextBox txtName;
        internal MjTextBox txtNorm;
        internal DockPanel dck_Jalvinix;
        internal MjTextBox txtJalvinix_lot;
        internal ComboBox cmbProd_cate_code;
        internal Button btnProd;
        internal CheckBox chkPosMain;
        internal Button btnProdCateGroup1;
        internal MjComboBox cmbProdCateGroup1;
        internal Button btnProdCateGroup2;
        internal MjComboBox cmbProdCateGroup2;
        internal CheckBox chkBCodeSkip;
        internal MjTextBox txtPce_bcode1;
        internal CheckBox chkBcodeAuto;
        internal CheckBox chkBCodeChkDGT;
        internal Button btnBcode;
        internal MjTextBox txtPce_bcode2;
        internal MjTextBox txtPce_bcode3;
        internal MjTextBox txtBox_bcode1;
        internal MjTextBox txtBox_bcode2;
        internal MjTextBox txtBox_bcode3;
        internal MjNumericBox txtPce_bcode3_qty;
        internal MjTextBox txtRemarks1;
        /// <summary>
        /// Filled with three plain string items in BuildLayout, so SelectedIndex runs from 0 to 2,
        /// and -1 means that no item is selected.
        /// </summary>
        internal MjComboBox cmbTaxYn;
        internal Button btnUnit;
        internal MjComboBox cmbUnit;
        internal Button btnMultiPirce;
        internal CheckBox chkSaleAuto;
        internal MjNumericBox txtSalePrice;
        internal DockPanel dock_buy;
        internal CheckBox chkBuyAuto;
        internal MjNumericBox txtBuyPrice;
        internal DockPanel dock_buy_hide;
        /// <summary>
        /// A PasswordBox keeps its value in Password, not Text, and shows it masked. That is why
        /// code that mirrors txtBuyPrice into it must write Password and listen to PasswordChanged.
        /// </summary>
        internal PasswordBox txtBuyPrice_Hide;
        internal DockPanel dplsf5408;
        internal CheckBox chkBuypriceAuto;
        internal CheckBox chkSalepriceAuto;
        internal DockPanel dcp_PointRate;
        internal MjNumericBox txtPointRate;
        internal DockPanel dpImage;
        internal Button btnPic1;
        internal Image img1;
        internal Button btnDelete1;
        internal Button btnPic2;
        internal Image img2;
        internal Button btnDelete2;
        internal Button btnPic3;
        internal Image img3;
        internal Button btnDelete3;
        internal Button btnPic4;
        internal Image img4;
        internal Button btnDelete4;
        internal Button btnPic5;
        internal Image img5;
        internal Button btnDelete5;
        internal Button btnPic6;
        internal Image img6;
        internal Button btnDelete6;
        internal DockPanel dpImage_Add;
        internal Button btnPic1_Add;
        internal Image img1_Add;
        internal Button btnDelete1_Add;
        internal Button btnPic2_Add;
        internal Image img2_Add;
        internal Button btnDelete2_Add;
        internal Button btnPic3_Add;
        internal Image img3_Add;
        internal Button btnDelete3_Add;
        internal Button btnPic4_Add;
        internal Image img4_Add;
        internal Button btnDelete4_Add;
        internal Button btnPic5_Add;
        internal Image img5_Add;
        internal Button btnDelete5_Add;
        internal Button btnPic6_Add;
        internal Image img6_Add;
        internal Button btnDelete6_Add;
        internal MjTextBox txtMaker_name;
        internal FindBox fbCustomer;
        internal RadioButton radStock_mng_n;
        internal RadioButton radStock_mng_y;
        internal MjNumericBox txtPackqty;
        internal MjNumericBox txtBasePirce;
        internal FindBox fbEmployees;
        internal MjNumericBox txtMin_optimum_qty;
        internal MjNumericBox txtMax_optimum_qty;
        internal DockPanel dpSlinker;
        internal MjTextBox txtSlinkercode;
        internal DockPanel dpGodo5;
        internal MjTextBox txtGodo5_code;
        internal DockPanel setMaker;
        internal MjComboBox cmbMaker;
        internal DockPanel dpPackageCode;
        internal Button btnPackageType;
        internal MjComboBox cmbPackageType;
        internal DockPanel dpMasterCode;
        internal MjTextBox txtMasterCode;
        internal DockPanel dpManageCode;
        internal MjTextBox txtManageCode;
        internal DockPanel dpBrinelixMiscMast;
        internal MjComboBox cmbBrinelixMiscMast;
        internal DockPanel dpBrinelixMiscDet;
        internal MjComboBox cmbBrinelixMiscDet;
        internal DockPanel dpProd_wt;
        internal MjNumericBox txtProd_wt;
        internal DockPanel dplZalletraVolume;
        internal MjNumericBox txtZalletraVolume;
        internal DockPanel dplZalletraFreezePrice;
        internal MjNumericBox txtZalletraFreezePrice;
        internal DockPanel dplZalletraPackPrice;
        internal MjNumericBox txtZalletraPackPrice;
        internal DockPanel dpCafe24_Allalor;
        internal MjTextBox txtCafe24_code2_allalor;
        internal DockPanel dpBramezaProdPart;
        internal Button btnBramezaProdPart;
        internal MjComboBox cmbBramezaProdPart;
        internal MjTextBox txtColor_name;
        internal PopupColorEdit pceColer_code;
        internal DockPanel dplBelvedor;
        internal MjNumericBox txtExtranum1;
        internal MjNumericBox txtExtranum2;
        internal DockPanel dplZalletraQtyPrice;
        internal MjNumericBox txtZalletraQtyBase;
        internal MjNumericBox txtZalletraQtyPrice;
        internal CheckBox chkEord_hidden;
        internal CheckBox chkEord_Stop_yn;
        internal MjTextBox txtEord_stop_reason;
        internal DockPanel dplOrderMaxQty;
        internal Button btnOrderMaxQty;
        internal MjNumericBox txtOrderMaxQty;
        internal DockPanel dplOrderMinQty;
        internal Button btnOrderMinQty;
        internal MjNumericBox txtOrderMinQty;
        internal DockPanel dpExcept;
        internal MjDataGrid dataGrid_Cust_Except;
        internal GridColumn col_ocode_except;
        internal GridColumn col_pcode_except;
        internal GridColumn col_ccode_except;
        internal GridColumn col_code1_except;
        internal GridColumn col_cname_except;
        internal GridColumn col_except_yn;
        internal TableView tableView_Cust_Except;
        internal Label lbProductSetWarning;
        internal Button btnExcel;
        internal Button btnDel;
        internal MjDataGrid dataGrid;
        internal GridColumn col_child_pcode;
        internal GridColumn col_code1;
        internal GridColumn col_code2;
        internal GridColumn col_name;
        internal GridColumn col_norm;
        internal GridColumn col_child_qty;
        internal GridColumn col_buyprice;
        internal GridColumn col_saleprice;
        internal GridColumn col_buytotal;
        internal GridColumn col_saletotal;
        internal GridColumn col_parent_pcode;
        internal GridColumn col_child_seq;
        internal GridColumn col_data_created;
        internal GridColumn col_data_creator;
        internal GridColumn col_data_updated;
        internal GridColumn col_data_updater;
        internal TableView dataview_product;
        internal Label lblUserDefine1;
        internal MjTextBox txtUserDefine1;
        internal Label lblUserDefine2;
        internal MjTextBox txtUserDefine2;
        internal Label lblUserDefine3;
        internal MjTextBox txtUserDefine3;
        internal Label lblUserDefine4;
        internal MjTextBox txtUserDefine4;
        internal Label lblUserDefine5;
        internal MjTextBox txtUserDefine5;
        internal Label lblUserDefine6;
        internal MjTextBox txtUserDefine6;
        internal Label lblUserDefine7;
        internal MjTextBox txtUserDefine7;
        internal Label lblUserDefine8;
        internal MjTextBox txtUserDefine8;
        internal Label lblUserDefine9;
        internal MjTextBox txtUserDefine9;
        internal Label lblUserDefine10;
        internal MjTextBox txtUserDefine10;
        internal MjDataGrid dataGrid_Cust;
        internal GridColumn col3_ocode;
        internal GridColumn col3_pcode;
        internal GridColumn col3_ccode;
        internal GridColumn col3_code1;
        internal GridColumn col3_cname;
        internal GridColumn col3_main_yn;
        internal TableView tableView_Cust;
        internal GroupBox gbStock;
        internal Button btnStoreHouses;
        internal MjComboBox cmbStoreHouses;
        internal GroupBox gbLoadPlace;
        internal MjDataGrid dataGrid_Load;
        internal GridColumn col2_ocode;
        internal GridColumn col2_pcode;
        internal GridColumn col2_scode;
        internal GridColumn col2_sname;
        internal GridColumn col2_loadplace;
        /// <summary>
        /// A single settings object serves every cell of the load-place column. Filling its item
        /// source after construction changes the list offered by all load-place cells at once.
        /// </summary>
        internal ComboBoxEditSettings cmbLoadPlace;
        internal GridColumn col2_min_optimum_qty;
        internal GridColumn col2_max_optimum_qty;
        internal TableView tableView_Load;
        internal TabItem tabAcnt;
        internal FindBox fbBuyAcntCode;
        internal DockPanel dplSaleAcnt;
        internal FindBox fbSaleAcntCode;
        internal CheckBox chkacnt_tax_non;
        internal TabItem tbShop;
        internal CheckBox chkPSoldout;
        internal CheckBox chkPUse;
        internal CheckBox chkPType1;
        internal CheckBox chkPType2;
        internal CheckBox chkPType3;
        internal CheckBox chkPType4;
        internal CheckBox chkPNaver;
        internal MjComboBox cmbP_deli_type;
        /// <summary>
        /// Kept as a field so its Visibility, Collapsed after BuildLayout, can be switched later.
        /// It is added to cmbP_deli_type as item index 7.
        /// </summary>
        internal ComboBoxItem cmbiQtySetOver;
        /// <summary>
        /// Kept as a field for the same reason as cmbiQtySetOver. It is added to cmbP_deli_type
        /// last, as item index 10.
        /// </summary>
        internal ComboBoxItem cmbiOnlyVisitAndErrand;
        internal MjNumericBox txtPMinBuy;
        internal MjNumericBox txtPMaxBuy;
        internal MjNumericBox txtMarketprice;
        internal RadioButton radOptYn1;
        internal RadioButton radOptYn2;
        internal CheckBox chkShopHidden;
        internal CheckBox chkJegomax;
        internal GroupBox grp_op;
        internal MjDataGrid dataGrid_Op;
        internal GridColumn col_Op_code;
        internal GridColumn col_Op_code1;
        internal GridColumn col_Op_name;
        internal GridColumn col_Op_saleprice;
        internal GridColumn col_Op_seq;
        internal TableView tableView_Op;
        internal GroupBox grp_add;
        internal MjDataGrid dataGrid_Add;
        internal GridColumn col_Add_code;
        internal GridColumn col_Add_code1;
        internal GridColumn col_Add_name;
        internal GridColumn col_Add_saleprice;
        internal GridColumn col_Add_seq;
        internal TableView tableView_Add;
        internal MjDataGrid dataGrid_Re;
        internal GridColumn col_Re_code;
        internal GridColumn col_Re_code1;
        internal GridColumn col_Re_name;
        internal GridColumn col_Re_norm;
        internal GridColumn col_Re_saleprice;
        internal GridColumn col_Re_seq;
        internal TableView tableView_Re;
        internal TabItem tbJejo;
        internal Button btnProdType;
        internal MjComboBox cmbProdType;
        internal MjNumericBox txtMakePirce;
        internal TabItem tbAllalor;
        internal MjTextBox txtGoods_Kr;
        internal MjTextBox txtGoods_Eng;
        internal MjTextBox txtGoods_Color;
        internal MjTextBox txtGoods_Size;
        internal MjTextBox txtGoods_Origin;
        internal MjNumericBox txtGoods_Cbm;
        internal MjTextBox txtGoods_hscode;
        internal MjComboBox cmbGoods_stype;
        internal MjComboBox cmbGoods_saletype;
        internal MjNumericBox txtGoods_Volume;
        internal MjNumericBox txtGoods_Ratio;
        internal DockPanel dcp_temp1;
        internal MjTextBox txtVer_name;
        internal MjNumericBox txtProduct_period_mt;
        internal DockPanel dcp_temp2;
        internal MjNumericBox txtGrowth_rate;
        internal MjNumericBox txtMoqqty;
        internal CheckBox chkGoods_Zerostock;
        internal CheckBox chkOrdersum_Except;
        internal CheckBox chkPinking_Except;
        internal CheckBox chk_Ccc_except;
        internal DockPanel dock_Goods_Buy;
        internal MjNumericBox txtGoods_Buyprice;
        internal DockPanel dock_Goods_Buy_Hide;
        internal PasswordBox txtGoods_Buyprice_Hide;
        internal TabItem tbOpenMarket;
        internal GroupBox grOpenMarket_N;
        internal MjDataGrid dataGrid_Naver;
        internal GridColumn colN_om_pcode;
        internal GridColumn colN_om_opcode;
        internal GridColumn colN_store_name;
        /// <summary>
        /// Edit settings for the key_code column of the Naver grid. cmb11st_store_name and
        /// cmbCoupang_store_name are separate objects, so each open-market grid can be given its
        /// own list of store names.
        /// </summary>
        internal ComboBoxEditSettings cmbN_store_name;
        internal GridColumn colN_om_code_del;
        internal TableView tableView_Naver;
        internal GroupBox grOpenMarket_11st;
        internal MjDataGrid dataGrid_11st;
        internal GridColumn col11st_om_pcode;
        internal GridColumn col11st_om_opcode;
        internal GridColumn col11st_store_name;
        internal ComboBoxEditSettings cmb11st_store_name;
        internal GridColumn col11st_om_code_del;
        internal TableView tableView_11st;
        internal GroupBox grOpenMarket_Coupang;
        internal MjDataGrid dataGrid_Coupang;
        internal GridColumn colCoupang_om_pcode;
        internal GridColumn colCoupang_om_opcode;
        internal GridColumn colCoupang_store_name;
        internal ComboBoxEditSettings cmbCoupang_store_name;
        internal GridColumn colCoupang_om_code_del;
        internal TableView tableView_Coupang;
        internal TabItem tbTxtbigo;
        internal GroupBox grTxtbigo;
        internal TextBox txtNote;
        internal CheckBox chkHidePrice;
        internal CheckBox chkAllOffice;
        internal CheckBox chkKeepData;
        internal CheckBox chkNopicking;
        internal CheckBox chkZalletraDelType;
        internal CheckBox chkZalletraFreezeType;
        internal CheckBox chkFish_use_yn;
        internal CheckBox chkValvoza_autoexclyn;
        internal CheckBox chkHideData;
        internal CheckBox chkContinueSave;
        internal Button btnProductEditLog;
        internal Button btnSave;
        internal Button btnClose;
        internal TextBlock txtDataCreated;
        internal TextBlock txtDataCreatorName;
        internal TextBlock txtDataCreator;
        internal TextBlock txtDataUpdated;
        internal TextBlock txtDataUpdaterName;
        internal TextBlock txtDataUpdater;

        /// <summary>
        /// Builds every field, grid and button of the window in code and attaches its handlers. It
        /// must run before the window is loaded, since the window-level handlers subscribed here
        /// only fire for events raised after subscription. Calling it twice would create a second
        /// set of controls and attach every handler again, so each event would reach its handler
        /// twice.
        /// </summary>
        private void BuildLayout()
        {
            // Window-level handlers come first so that loading, closing, key handling and first
            // render are hooked before any child control exists. The preview key events see keys
            // before the focused control does.
            Loaded += Window_Loaded;
            // The Closing handler receives CancelEventArgs. Setting Cancel there keeps the window
            // open, and that decision is made before Closed is raised.
            Closing += Window_Closing;
            // Because PreviewKeyDown tunnels from the window down to the focused element, a
            // handler that sets Handled stops the key from reaching any grid or text box in the
            // window.
            PreviewKeyDown += Window_PreviewKeyDown;
            PreviewKeyUp += Window_PreviewKeyUp;
            // ContentRendered is raised once, after Loaded and after the first render. Work placed
            // there runs when the controls already have a layout and are visible.
            ContentRendered += Window_ContentRendered;

            basePnl = new StackPanel();
            // A ScrollViewer's defaults show the vertical scroll bar and disable the horizontal
            // one. Controls in basePnl are therefore measured to the viewport width.
            svMain = new ScrollViewer();

            // Only the handlers listed here are attached; a control created without a
            // subscription, such as txtCode, reacts only through code elsewhere that reads or sets
            // it.
            chkCodeAuto = new CheckBox();
            // Click on a CheckBox is raised only by a user toggle, after IsChecked has already
            // changed. Restoring IsChecked from saved data in code does not run chkCodeAuto_Click,
            // so any side effect of that handler must be applied separately when loading.
            chkCodeAuto.Click += chkCodeAuto_Click;
            txtCode = new MjTextBox();
            chkCode1Auto = new CheckBox();
            chkCode1Auto.Click += chkCode1Auto_Click;
            txtCode1 = new MjTextBox();
            txtCode2 = new MjTextBox();
            txtName = new MjTextBox();
            txtNorm = new MjTextBox();
            dck_Jalvinix = new DockPanel();
            txtJalvinix_lot = new MjTextBox();
            cmbProd_cate_code = new ComboBox();
            btnProd = new Button();
            // btnProd is the only control near the category combo cmbProd_cate_code with a
            // handler. The combo itself has no SelectionChanged subscription.
            btnProd.Click += btnProd_Click;
            chkPosMain = new CheckBox();
            btnProdCateGroup1 = new Button();
            cmbProdCateGroup1 = new MjComboBox();
            btnProdCateGroup2 = new Button();
            cmbProdCateGroup2 = new MjComboBox();

            // The three barcode check boxes and the barcode button each have their own Click
            // handler, so each can change the barcode inputs independently. txtPce_bcode1 itself
            // has no handler.
            chkBCodeSkip = new CheckBox();
            chkBCodeSkip.Click += chkBCodeSkip_Click;
            txtPce_bcode1 = new MjTextBox();
            chkBcodeAuto = new CheckBox();
            // chkBcodeAuto and chkBCodeChkDGT sit next to each other but call different handlers,
            // so toggling one runs only its own handler.
            chkBcodeAuto.Click += chkBcodeAuto_Click;
            chkBCodeChkDGT = new CheckBox();
            chkBCodeChkDGT.Click += chkBCodeChkDGT_Click;
            btnBcode = new Button();
            btnBcode.Click += btnBcode_Click;
            txtPce_bcode2 = new MjTextBox();
            txtPce_bcode3 = new MjTextBox();
            txtBox_bcode1 = new MjTextBox();
            txtBox_bcode2 = new MjTextBox();
            txtBox_bcode3 = new MjTextBox();
            txtPce_bcode3_qty = new MjNumericBox();
            txtRemarks1 = new MjTextBox();
            cmbTaxYn = new MjComboBox();
            // tax_yn is the item's index, in TaxType order.
            cmbTaxYn.Items.Add("면세");
            // For example, choosing the second of the three items sets SelectedIndex to 1, and
            // selecting the last item sets it to 2.
            cmbTaxYn.Items.Add("과세");
            cmbTaxYn.Items.Add("영세");
            btnUnit = new Button();
            btnUnit.Click += btnUnit_Click;
            cmbUnit = new MjComboBox();
            // The handler name is spelled btnMultiPirce_Click to match the field name; renaming
            // one without the other breaks the subscription.
            btnMultiPirce = new Button();
            btnMultiPirce.Click += btnMultiPirce_Click;

            chkSaleAuto = new CheckBox();
            chkSaleAuto.Click += chkSaleAuto_Click;
            txtSalePrice = new MjNumericBox();
            dock_buy = new DockPanel();
            chkBuyAuto = new CheckBox();
            // chkBuyAuto uses chkBuyAuto_Click, and chkBuypriceAuto uses chkBuypriceAuto_Click.
            // Despite the similar names, they are two independent check boxes with two handlers.
            chkBuyAuto.Click += chkBuyAuto_Click;
            // txtBuyPrice and txtBuyPrice_Hide show the same buy price in two forms, a numeric box
            // and a password box inside separate dock panels. Each has its own change handler, so
            // a handler that writes into the other box will raise that box's change event in turn.
            txtBuyPrice = new MjNumericBox();
            txtBuyPrice.TextChanged += txtBuyPrice_TextChanged;
            dock_buy_hide = new DockPanel();
            txtBuyPrice_Hide = new PasswordBox();
            // PasswordBox raises PasswordChanged rather than TextChanged, which is why this pair
            // uses two different events.
            txtBuyPrice_Hide.PasswordChanged += txtBuyPrice_Hide_PasswordChanged;
            dplsf5408 = new DockPanel();
            chkBuypriceAuto = new CheckBox();
            // chkBuypriceAuto and chkSalepriceAuto form a pair separate from chkBuyAuto and
            // chkSaleAuto. Each of the four check boxes has a Click handler of its own.
            chkBuypriceAuto.Click += chkBuypriceAuto_Click;
            chkSalepriceAuto = new CheckBox();
            chkSalepriceAuto.Click += chkSalepriceAuto_Click;
            dcp_PointRate = new DockPanel();
            txtPointRate = new MjNumericBox();

            // Six main image slots, each made of a pick button, an Image and a delete button.
            // Every button has a handler of its own, so adding or removing a slot means adding or
            // removing both handlers and the fields.
            dpImage = new DockPanel();
            btnPic1 = new Button();
            btnPic1.Click += btnPic1_Click;
            // Name is set here only as a plain property. It is never passed to RegisterName, so
            // FindName("img1") on the window does not return this Image; the img1 field is the way
            // to reach it.
            img1 = new Image { Name = "img1" };
            btnDelete1 = new Button();
            btnDelete1.Click += btnDelete1_Click;
            btnPic2 = new Button();
            btnPic2.Click += btnPic2_Click;
            img2 = new Image { Name = "img2" };
            btnDelete2 = new Button();
            btnDelete2.Click += btnDelete2_Click;
            btnPic3 = new Button();
            btnPic3.Click += btnPic3_Click;
            img3 = new Image { Name = "img3" };
            btnDelete3 = new Button();
            btnDelete3.Click += btnDelete3_Click;
            btnPic4 = new Button();
            btnPic4.Click += btnPic4_Click;
            img4 = new Image { Name = "img4" };
            btnDelete4 = new Button();
            btnDelete4.Click += btnDelete4_Click;
            btnPic5 = new Button();
            btnPic5.Click += btnPic5_Click;
            img5 = new Image { Name = "img5" };
            btnDelete5 = new Button();
            btnDelete5.Click += btnDelete5_Click;
            btnPic6 = new Button();
            btnPic6.Click += btnPic6_Click;
            img6 = new Image { Name = "img6" };
            btnDelete6 = new Button();
            btnDelete6.Click += btnDelete6_Click;

            // A second set of six image slots, wired in the same way as the main set; these
            // handlers are separate from the main set's handlers.
            dpImage_Add = new DockPanel();
            btnPic1_Add = new Button();
            btnPic1_Add.Click += btnPic1_Add_Click;
            // Unlike img1 to img6, the six _Add images are given no Name, so nothing can tell them
            // apart by name.
            img1_Add = new Image();
            btnDelete1_Add = new Button();
            btnDelete1_Add.Click += btnDelete1_Add_Click;
            btnPic2_Add = new Button();
            btnPic2_Add.Click += btnPic2_Add_Click;
            img2_Add = new Image();
            btnDelete2_Add = new Button();
            btnDelete2_Add.Click += btnDelete2_Add_Click;
            btnPic3_Add = new Button();
            btnPic3_Add.Click += btnPic3_Add_Click;
            img3_Add = new Image();
            btnDelete3_Add = new Button();
            btnDelete3_Add.Click += btnDelete3_Add_Click;
            btnPic4_Add = new Button();
            btnPic4_Add.Click += btnPic4_Add_Click;
            img4_Add = new Image();
            btnDelete4_Add = new Button();
            btnDelete4_Add.Click += btnDelete4_Add_Click;
            btnPic5_Add = new Button();
            btnPic5_Add.Click += btnPic5_Add_Click;
            img5_Add = new Image();
            btnDelete5_Add = new Button();
            btnDelete5_Add.Click += btnDelete5_Add_Click;
            btnPic6_Add = new Button();
            btnPic6_Add.Click += btnPic6_Add_Click;
            img6_Add = new Image();
            btnDelete6_Add = new Button();
            btnDelete6_Add.Click += btnDelete6_Add_Click;

            txtMaker_name = new MjTextBox();
            fbCustomer = new FindBox();
            // The lookup kind is set before the box is placed in the window, so from the first
            // search this box looks up customers and fbEmployees looks up employees.
            fbCustomer.FindTypes = FindBox.FindBoxFindType.Customers;
            radStock_mng_n = new RadioButton();
            radStock_mng_y = new RadioButton();
            // All sit in basePnl, so each pair gets its own group.
            radStock_mng_n.GroupName = radStock_mng_y.GroupName = "Stock_mng";
            txtPackqty = new MjNumericBox();
            txtBasePirce = new MjNumericBox();
            fbEmployees = new FindBox();
            // fbEmployees uses the Employees kind. fbBuyAcntCode and fbSaleAcntCode further down
            // both use AcntCode.
            fbEmployees.FindTypes = FindBox.FindBoxFindType.Employees;
            txtMin_optimum_qty = new MjNumericBox();
            txtMax_optimum_qty = new MjNumericBox();
            dpSlinker = new DockPanel();
            txtSlinkercode = new MjTextBox();
            dpGodo5 = new DockPanel();
            txtGodo5_code = new MjTextBox();
            setMaker = new DockPanel();
            cmbMaker = new MjComboBox();
            dpPackageCode = new DockPanel();
            btnPackageType = new Button();
            btnPackageType.Click += btnPackageType_Click;
            cmbPackageType = new MjComboBox();
            dpMasterCode = new DockPanel();
            txtMasterCode = new MjTextBox();
            dpManageCode = new DockPanel();
            txtManageCode = new MjTextBox();
            dpBrinelixMiscMast = new DockPanel();
            cmbBrinelixMiscMast = new MjComboBox();
            // Only the master combo has a SelectionChanged handler; cmbBrinelixMiscDet has none, so
            // any dependency between the two runs from the master side.
            cmbBrinelixMiscMast.SelectionChanged += cmbBrinelixMiscMast_SelectionChanged;
            dpBrinelixMiscDet = new DockPanel();
            cmbBrinelixMiscDet = new MjComboBox();
            // The code reads and writes only .Text, so the category is typed in.
            cmbBrinelixMiscMast.IsEditable = cmbBrinelixMiscDet.IsEditable = true;
            dpProd_wt = new DockPanel();
            txtProd_wt = new MjNumericBox();
            dplZalletraVolume = new DockPanel();
            txtZalletraVolume = new MjNumericBox();
            dplZalletraFreezePrice = new DockPanel();
            txtZalletraFreezePrice = new MjNumericBox();
            dplZalletraPackPrice = new DockPanel();
            txtZalletraPackPrice = new MjNumericBox();
            dpCafe24_Allalor = new DockPanel();
            txtCafe24_code2_allalor = new MjTextBox();
            dpBramezaProdPart = new DockPanel();
            btnBramezaProdPart = new Button();
            // The Brameza part button is wired to btnMarsaProdPart_Click, so a search for a
            // handler named after the field finds nothing.
            btnBramezaProdPart.Click += btnMarsaProdPart_Click;
            cmbBramezaProdPart = new MjComboBox();
            txtColor_name = new MjTextBox();
            pceColer_code = new PopupColorEdit();
            dplBelvedor = new DockPanel();
            txtExtranum1 = new MjNumericBox();
            txtExtranum2 = new MjNumericBox();
            dplZalletraQtyPrice = new DockPanel();
            txtZalletraQtyBase = new MjNumericBox();
            txtZalletraQtyPrice = new MjNumericBox();
            chkEord_hidden = new CheckBox();
            chkEord_Stop_yn = new CheckBox();
            // Only the stop flag has a Click handler; txtEord_stop_reason and chkEord_hidden are
            // read or set elsewhere.
            chkEord_Stop_yn.Click += chkEord_Stop_yn_Click;
            txtEord_stop_reason = new MjTextBox();
            dplOrderMaxQty = new DockPanel();
            btnOrderMaxQty = new Button();
            // The max and min order-quantity buttons have separate handlers, and their numeric
            // boxes have none. Changes to those boxes are seen only when the value is read.
            btnOrderMaxQty.Click += btnOrderMaxQty_Click;
            txtOrderMaxQty = new MjNumericBox();
            dplOrderMinQty = new DockPanel();
            btnOrderMinQty = new Button();
            btnOrderMinQty.Click += btnOrderMinQty_Click;
            txtOrderMinQty = new MjNumericBox();

            // Customers excluded from this product
            dpExcept = new DockPanel();
            // Each grid in this method follows the same order: create the grid, create its
            // columns, attach column editors and validators, create the TableView and its
            // handlers, add the columns, then assign the View. Columns are added in the order they
            // appear in the grid.
            dataGrid_Cust_Except = new MjDataGrid { Name = "dataGrid_Cust_Except" };
            // CurrentColumnChanged is on the grid, while the editing events below are on the
            // TableView, so both objects need their own subscriptions.
            dataGrid_Cust_Except.CurrentColumnChanged += dataGrid_Cust_Except_CurrentColumnChanged;
            // FieldName binds a column to the same-named field of each row of the grid's data.
            // Name only identifies the GridColumn object. The customer grid further down binds the
            // same field names to its own col3_ columns, without sharing any column objects.
            col_ocode_except = new GridColumn { Name = "col_ocode_except", FieldName = "ocode" };
            col_pcode_except = new GridColumn { Name = "col_pcode_except", FieldName = "pcode" };
            col_ccode_except = new GridColumn { Name = "col_ccode_except", FieldName = "ccode" };
            col_code1_except = new GridColumn { Name = "col_code1_except", FieldName = "code1" };
            col_cname_except = new GridColumn { Name = "col_cname_except", FieldName = "cname" };
            // Validate runs when an edited customer name cell is committed, and the button below
            // opens a lookup from the same cell. Both the typed entry and the button route depend
            // on the column's EditSettings being set.
            col_cname_except.Validate += GridColumn_CoName_Except_Validate;
            // The ButtonInfo is added to the ButtonEditSettings before those settings are assigned
            // to the column, so the column receives a button editor that already has its lookup
            // button.
            ButtonInfo exceptFindButton = new ButtonInfo();
            // The button's Click is raised from inside the open cell editor, so its handler runs
            // while that row's name cell is being edited.
            exceptFindButton.Click += ButtonEditSettings_DefaultButtonClick_Except;
            ButtonEditSettings exceptNameSettings = new ButtonEditSettings();
            exceptNameSettings.Buttons.Add(exceptFindButton);
            col_cname_except.EditSettings = exceptNameSettings;
            // col_except_yn gets no EditSettings here, so nothing in this method gives it a
            // particular editor.
            col_except_yn = new GridColumn { Name = "col_except_yn", FieldName = "except_yn" };
            tableView_Cust_Except = new TableView();
            // ShowingEditor fires before an editor opens and can refuse it; ShownEditor fires
            // after it has opened. CellValueChanging fires during editing and CellValueChanged
            // after the value is committed. All five are subscribed here, so a handler can act at
            // any of these points.
            tableView_Cust_Except.PreviewKeyDown += tableView_Cust_Except_PreviewKeyDown;
            tableView_Cust_Except.CellValueChanged += tableView_Cust_Except_CellValueChanged;
            tableView_Cust_Except.ShowingEditor += tableView_Cust_Except_ShowingEditor;
            tableView_Cust_Except.CellValueChanging += tableView_Cust_Except_CellValueChanging;
            tableView_Cust_Except.ShownEditor += tableView_Cust_Except_ShownEditor;
            dataGrid_Cust_Except.Columns.Add(col_ocode_except);
            dataGrid_Cust_Except.Columns.Add(col_pcode_except);
            dataGrid_Cust_Except.Columns.Add(col_ccode_except);
            dataGrid_Cust_Except.Columns.Add(col_code1_except);
            dataGrid_Cust_Except.Columns.Add(col_cname_except);
            // col_except_yn is added last, so it appears as the final column of the grid.
            dataGrid_Cust_Except.Columns.Add(col_except_yn);
            // The View is assigned last, after all columns are in place.
            dataGrid_Cust_Except.View = tableView_Cust_Except;

            // Set components
            lbProductSetWarning = new Label();
            // The set-component grid is the only grid with CustomColumnSort and MouseDoubleClick
            // subscriptions, so sorting and double-click behaviour there differ from the other
            // grids.
            btnExcel = new Button();
            // btnExcel and btnDel sit just above the set-component grid in basePnl and each has
            // its own handler.
            btnExcel.Click += btnExcel_Click;
            btnDel = new Button();
            btnDel.Click += btnDel_Click;
            dataGrid = new MjDataGrid { Name = "dataGrid" };
            dataGrid.CustomColumnSort += dataGrid_CustomColumnSort;
            dataGrid.MouseDoubleClick += dataGrid_MouseDoubleClick;
            // child_pcode is the first column and child_seq the twelfth. The data rows must supply
            // these exact field names for the cells to show values.
            col_child_pcode = new GridColumn { Name = "col_child_pcode", FieldName = "child_pcode" };
            col_code1 = new GridColumn { Name = "col_code1", FieldName = "code1" };
            col_code2 = new GridColumn { Name = "col_code2", FieldName = "code2" };
            col_name = new GridColumn { Name = "col_name", FieldName = "name" };
            // Only the name column of the set-component grid has a validator.
            col_name.Validate += name_Validate_product;
            col_norm = new GridColumn { Name = "col_norm", FieldName = "norm" };
            col_child_qty = new GridColumn { Name = "col_child_qty", FieldName = "child_qty" };
            col_buyprice = new GridColumn { Name = "col_buyprice", FieldName = "buyprice" };
            col_saleprice = new GridColumn { Name = "col_saleprice", FieldName = "saleprice" };
            // buytotal and saletotal are bound fields like the rest, and BuildLayout gives them no
            // expression or editor of their own.
            col_buytotal = new GridColumn { Name = "col_buytotal", FieldName = "buytotal" };
            col_saletotal = new GridColumn { Name = "col_saletotal", FieldName = "saletotal" };
            col_parent_pcode = new GridColumn { Name = "col_parent_pcode", FieldName = "parent_pcode" };
            col_child_seq = new GridColumn { Name = "col_child_seq", FieldName = "child_seq" };
            col_data_created = new GridColumn { Name = "col_data_created", FieldName = "data_created" };
            col_data_creator = new GridColumn { Name = "col_data_creator", FieldName = "data_creator" };
            col_data_updated = new GridColumn { Name = "col_data_updated", FieldName = "data_updated" };
            col_data_updater = new GridColumn { Name = "col_data_updater", FieldName = "data_updater" };
            dataview_product = new TableView();
            // The set-component grid has no editor events, only CellValueChanged, key, focus and
            // focused-column handlers.
            dataview_product.CellValueChanged += dataview_product_CellValueChanged;
            dataview_product.PreviewKeyDown += dataview_product_PreviewKeyDown;
            // GotFocus is a bubbling routed event. Besides the view itself, it is raised when
            // focus moves to any element inside it, such as a cell editor.
            dataview_product.GotFocus += dataview_product_GotFocus;
            // Column changes in this grid are tracked through the view's FocusedColumnChanged. The
            // other grids subscribe to CurrentColumnChanged on the grid object instead.
            dataview_product.FocusedColumnChanged += dataview_product_FocusedColumnChanged;
            dataGrid.Columns.Add(col_child_pcode);
            dataGrid.Columns.Add(col_code1);
            dataGrid.Columns.Add(col_code2);
            dataGrid.Columns.Add(col_name);
            dataGrid.Columns.Add(col_norm);
            dataGrid.Columns.Add(col_child_qty);
            dataGrid.Columns.Add(col_buyprice);
            dataGrid.Columns.Add(col_saleprice);
            dataGrid.Columns.Add(col_buytotal);
            dataGrid.Columns.Add(col_saletotal);
            // The parent code, sequence and audit columns come after the total columns in this
            // order.
            dataGrid.Columns.Add(col_parent_pcode);
            dataGrid.Columns.Add(col_child_seq);
            dataGrid.Columns.Add(col_data_created);
            dataGrid.Columns.Add(col_data_creator);
            dataGrid.Columns.Add(col_data_updated);
            dataGrid.Columns.Add(col_data_updater);
            dataGrid.View = dataview_product;

            // The ten user-defined fields each pair a Label with an MjTextBox and have no
            // handlers.
            lblUserDefine1 = new Label();
            // Each label and text box pair sits next to each other in basePnl in number order.
            // Only the labels are later registered by name.
            txtUserDefine1 = new MjTextBox();
            lblUserDefine2 = new Label();
            txtUserDefine2 = new MjTextBox();
            lblUserDefine3 = new Label();
            txtUserDefine3 = new MjTextBox();
            lblUserDefine4 = new Label();
            txtUserDefine4 = new MjTextBox();
            lblUserDefine5 = new Label();
            txtUserDefine5 = new MjTextBox();
            lblUserDefine6 = new Label();
            txtUserDefine6 = new MjTextBox();
            lblUserDefine7 = new Label();
            txtUserDefine7 = new MjTextBox();
            lblUserDefine8 = new Label();
            txtUserDefine8 = new MjTextBox();
            lblUserDefine9 = new Label();
            txtUserDefine9 = new MjTextBox();
            lblUserDefine10 = new Label();
            txtUserDefine10 = new MjTextBox();

            // Customers of this product
            dataGrid_Cust = new MjDataGrid { Name = "dataGrid_Cust" };
            // The customer grid is wired like the exclusion grid above, with the same five
            // TableView events and a lookup button on the name column. The handlers are separate,
            // so a change to one grid's behaviour does not carry over to the other.
            dataGrid_Cust.CurrentColumnChanged += dataGrid_Cust_CurrentColumnChanged;
            col3_ocode = new GridColumn { Name = "col3_ocode", FieldName = "ocode" };
            col3_pcode = new GridColumn { Name = "col3_pcode", FieldName = "pcode" };
            col3_ccode = new GridColumn { Name = "col3_ccode", FieldName = "ccode" };
            col3_code1 = new GridColumn { Name = "col3_code1", FieldName = "code1" };
            col3_cname = new GridColumn { Name = "col3_cname", FieldName = "cname" };
            // The customer grid's name column has its own validator, GridColumn_CoName_Validate,
            // separate from the one used by the exclusion grid.
            col3_cname.Validate += GridColumn_CoName_Validate;
            ButtonInfo custFindButton = new ButtonInfo();
            custFindButton.Click += ButtonEditSettings_DefaultButtonClick;
            ButtonEditSettings custNameSettings = new ButtonEditSettings();
            custNameSettings.Buttons.Add(custFindButton);
            col3_cname.EditSettings = custNameSettings;
            // main_yn is the last customer column. Like except_yn in the exclusion grid, it has no
            // editor settings here.
            col3_main_yn = new GridColumn { Name = "col3_main_yn", FieldName = "main_yn" };
            tableView_Cust = new TableView();
            tableView_Cust.PreviewKeyDown += tableView_Cust_PreviewKeyDown;
            tableView_Cust.CellValueChanged += tableView_Cust_CellValueChanged;
            tableView_Cust.ShowingEditor += tableView_Cust_ShowingEditor;
            tableView_Cust.CellValueChanging += tableView_Cust_CellValueChanging;
            tableView_Cust.ShownEditor += tableView_Cust_ShownEditor;
            dataGrid_Cust.Columns.Add(col3_ocode);
            dataGrid_Cust.Columns.Add(col3_pcode);
            dataGrid_Cust.Columns.Add(col3_ccode);
            dataGrid_Cust.Columns.Add(col3_code1);
            dataGrid_Cust.Columns.Add(col3_cname);
            dataGrid_Cust.Columns.Add(col3_main_yn);
            dataGrid_Cust.View = tableView_Cust;

            // Stock and load places
            gbStock = new GroupBox();
            btnStoreHouses = new Button();
            // The store-house button's handler is StoreHouses_Click, without the btn prefix the
            // other button handlers use.
            btnStoreHouses.Click += StoreHouses_Click;
            cmbStoreHouses = new MjComboBox();
            // A change of store house raises cmbStoreHouses_SelectionChanged.
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            gbLoadPlace = new GroupBox();
            dataGrid_Load = new MjDataGrid { Name = "dataGrid_Load" };
            // tableView_Load gets no PreviewKeyDown handler. Keys in the load-place grid reach
            // only the window-level preview handlers and the grid's own default handling.
            dataGrid_Load.CurrentColumnChanged += dataGrid_Load_CurrentColumnChanged;
            col2_ocode = new GridColumn { Name = "col2_ocode", FieldName = "ocode" };
            col2_pcode = new GridColumn { Name = "col2_pcode", FieldName = "pcode" };
            col2_scode = new GridColumn { Name = "col2_scode", FieldName = "scode" };
            col2_sname = new GridColumn { Name = "col2_sname", FieldName = "sname" };
            col2_loadplace = new GridColumn { Name = "col2_loadplace", FieldName = "loadplace" };
            cmbLoadPlace = new ComboBoxEditSettings();
            // The load-place column edits through a combo box. The ComboBoxEditSettings field is
            // kept so its item source can be filled after construction.
            col2_loadplace.EditSettings = cmbLoadPlace;
            // These columns bind min_optimum_qty and max_optimum_qty per load-place row. They are
            // separate from the txtMin_optimum_qty and txtMax_optimum_qty boxes created earlier.
            col2_min_optimum_qty = new GridColumn { Name = "col2_min_optimum_qty", FieldName = "min_optimum_qty" };
            col2_max_optimum_qty = new GridColumn { Name = "col2_max_optimum_qty", FieldName = "max_optimum_qty" };
            tableView_Load = new TableView();
            // The load-place grid handles only ShownEditor and CellValueChanged; it has no
            // ShowingEditor, so no handler here can stop an editor from opening.
            tableView_Load.ShownEditor += tableView_Load_ShownEditor;
            tableView_Load.CellValueChanged += tableView_Load_CellValueChanged;
            dataGrid_Load.Columns.Add(col2_ocode);
            dataGrid_Load.Columns.Add(col2_pcode);
            dataGrid_Load.Columns.Add(col2_scode);
            dataGrid_Load.Columns.Add(col2_sname);
            dataGrid_Load.Columns.Add(col2_loadplace);
            dataGrid_Load.Columns.Add(col2_min_optimum_qty);
            dataGrid_Load.Columns.Add(col2_max_optimum_qty);
            dataGrid_Load.View = tableView_Load;

            // Accounts
            tabAcnt = new TabItem();
            fbBuyAcntCode = new FindBox();
            // Both account boxes use the same AcntCode lookup kind. Only the field a box is stored
            // in tells the buy account from the sale account.
            fbBuyAcntCode.FindTypes = FindBox.FindBoxFindType.AcntCode;
            dplSaleAcnt = new DockPanel();
            fbSaleAcntCode = new FindBox();
            fbSaleAcntCode.FindTypes = FindBox.FindBoxFindType.AcntCode;
            // chkacnt_tax_non has no Click handler, so its state matters only where it is read.
            chkacnt_tax_non = new CheckBox();

            // Shop
            tbShop = new TabItem();
            chkPSoldout = new CheckBox();
            chkPUse = new CheckBox();
            chkPType1 = new CheckBox();
            chkPType2 = new CheckBox();
            chkPType3 = new CheckBox();
            chkPType4 = new CheckBox();
            chkPNaver = new CheckBox();
            // cmbP_deli_type has no SelectionChanged subscription, so its index is picked up only
            // when it is read.
            cmbP_deli_type = new MjComboBox();
            // The index is stored as p_deli_type: the delivery-fee types of ProductImportUC.CombosAndUpload (0-10, no
            // type 8); 7 and 10 are the extras Window_Loaded shows for some users only.
            cmbiQtySetOver = new ComboBoxItem();
            cmbiOnlyVisitAndErrand = new ComboBoxItem();
            cmbiQtySetOver.Content = "수량설정초과 부과";
            cmbiOnlyVisitAndErrand.Content = "용달&방문만 가능(택배불가)";
            // A collapsed ComboBoxItem is hidden in the drop-down but keeps its place in Items.
            // Setting SelectedIndex to 7 or 10 from stored data still selects the matching item
            // even while it is hidden.
            cmbiQtySetOver.Visibility = cmbiOnlyVisitAndErrand.Visibility = Visibility.Collapsed;
            // The seven fixed names take item indices 0 to 6 in array order. For example, the
            // second name in the array is index 1.
            foreach (string deliType in new[] { "쇼핑몰기본설정", "무료배송", "조건부 무료배송", "유료배송", "수량당 부과", "수량초과 부과", "배송비후불(착불)" })
                cmbP_deli_type.Items.Add(new ComboBoxItem { Content = deliType });
            // Added right after the seven names, so this item's index is 7.
            cmbP_deli_type.Items.Add(cmbiQtySetOver);
            // This empty, collapsed item fills index 8. Without it, the two items after it would
            // move down to 8 and 9, and stored values 9 and 10 would select the wrong entry or
            // nothing.
            cmbP_deli_type.Items.Add(new ComboBoxItem { Visibility = Visibility.Collapsed });
            // Index 9, always visible.
            cmbP_deli_type.Items.Add(new ComboBoxItem { Content = "배송불가(방문수령만)" });
            // Index 10, the last item.
            cmbP_deli_type.Items.Add(cmbiOnlyVisitAndErrand);
            txtPMinBuy = new MjNumericBox();
            txtPMaxBuy = new MjNumericBox();
            txtMarketprice = new MjNumericBox();
            radOptYn1 = new RadioButton();
            // The two option radio buttons have separate Click handlers. Click fires on a user
            // click and does not fire when IsChecked is set from code.
            radOptYn1.Click += radOptYn1_Click;
            radOptYn2 = new RadioButton();
            radOptYn2.Click += radOptYn2_Click;
            // The stock pair has its own group name. Without separate names, all four radios in
            // basePnl would form one group, and checking an option radio would clear the stock
            // choice.
            radOptYn1.GroupName = radOptYn2.GroupName = "OptYn";
            chkShopHidden = new CheckBox();
            chkJegomax = new CheckBox();

            grp_op = new GroupBox();
            dataGrid_Op = new MjDataGrid { Name = "dataGrid_Op" };
            // The option grid's column changes go to dataGrid_Op_CurrentColumnChanged. Each of the
            // option, add and related grids has its own CurrentColumnChanged handler.
            dataGrid_Op.CurrentColumnChanged += dataGrid_Op_CurrentColumnChanged;
            // The column named col_Op_code binds the pcode field, and col_Op_code1 binds code1.
            col_Op_code = new GridColumn { Name = "col_Op_code", FieldName = "pcode" };
            col_Op_code1 = new GridColumn { Name = "col_Op_code1", FieldName = "code1" };
            col_Op_name = new GridColumn { Name = "col_Op_name", FieldName = "name" };
            // The option, add and related-product grids each follow the customer-grid pattern with
            // their own validator and lookup button. None of them has a CellValueChanging handler.
            col_Op_name.Validate += GridColumn_OpName_Validate;
            ButtonInfo opFindButton = new ButtonInfo();
            opFindButton.Click += ButtonEditSettingsOp_DefaultButtonClick;
            ButtonEditSettings opNameSettings = new ButtonEditSettings();
            opNameSettings.Buttons.Add(opFindButton);
            col_Op_name.EditSettings = opNameSettings;
            col_Op_saleprice = new GridColumn { Name = "col_Op_saleprice", FieldName = "saleprice" };
            // seq is the last option column and has no editor settings or validator.
            col_Op_seq = new GridColumn { Name = "col_Op_seq", FieldName = "seq" };
            tableView_Op = new TableView();
            tableView_Op.PreviewKeyDown += tableView_Op_PreviewKeyDown;
            tableView_Op.CellValueChanged += tableView_Op_CellValueChanged;
            tableView_Op.ShowingEditor += tableView_Op_ShowingEditor;
            tableView_Op.ShownEditor += tableView_Op_ShownEditor;
            dataGrid_Op.Columns.Add(col_Op_code);
            dataGrid_Op.Columns.Add(col_Op_code1);
            dataGrid_Op.Columns.Add(col_Op_name);
            dataGrid_Op.Columns.Add(col_Op_saleprice);
            dataGrid_Op.Columns.Add(col_Op_seq);
            dataGrid_Op.View = tableView_Op;

            grp_add = new GroupBox();
            dataGrid_Add = new MjDataGrid { Name = "dataGrid_Add" };
            dataGrid_Add.CurrentColumnChanged += dataGrid_Add_CurrentColumnChanged;
            col_Add_code = new GridColumn { Name = "col_Add_code", FieldName = "pcode" };
            col_Add_code1 = new GridColumn { Name = "col_Add_code1", FieldName = "code1" };
            col_Add_name = new GridColumn { Name = "col_Add_name", FieldName = "name" };
            // The add grid's name validator and its lookup button handler are separate from the
            // option grid's, even though the columns have the same layout.
            col_Add_name.Validate += GridColumn_AddName_Validate;
            ButtonInfo addFindButton = new ButtonInfo();
            addFindButton.Click += ButtonEditSettingsAdd_DefaultButtonClick;
            ButtonEditSettings addNameSettings = new ButtonEditSettings();
            addNameSettings.Buttons.Add(addFindButton);
            col_Add_name.EditSettings = addNameSettings;
            col_Add_saleprice = new GridColumn { Name = "col_Add_saleprice", FieldName = "saleprice" };
            col_Add_seq = new GridColumn { Name = "col_Add_seq", FieldName = "seq" };
            tableView_Add = new TableView();
            tableView_Add.PreviewKeyDown += tableView_Add_PreviewKeyDown;
            tableView_Add.CellValueChanged += tableView_Add_CellValueChanged;
            tableView_Add.ShowingEditor += tableView_Add_ShowingEditor;
            tableView_Add.ShownEditor += tableView_Add_ShownEditor;
            dataGrid_Add.Columns.Add(col_Add_code);
            dataGrid_Add.Columns.Add(col_Add_code1);
            dataGrid_Add.Columns.Add(col_Add_name);
            dataGrid_Add.Columns.Add(col_Add_saleprice);
            dataGrid_Add.Columns.Add(col_Add_seq);
            dataGrid_Add.View = tableView_Add;

            // Unlike the option and add grids, the related-product grid is not wrapped in a
            // GroupBox field.
            dataGrid_Re = new MjDataGrid { Name = "dataGrid_Re" };
            dataGrid_Re.CurrentColumnChanged += dataGrid_Re_CurrentColumnChanged;
            col_Re_code = new GridColumn { Name = "col_Re_code", FieldName = "pcode" };
            col_Re_code1 = new GridColumn { Name = "col_Re_code1", FieldName = "code1" };
            col_Re_name = new GridColumn { Name = "col_Re_name", FieldName = "name" };
            // The validator for the related-product name column is col_Re_cname_Validate, even
            // though the column itself is col_Re_name.
            col_Re_name.Validate += col_Re_cname_Validate;
            ButtonInfo relFindButton = new ButtonInfo();
            relFindButton.Click += ButtonEditSettingsShopProdRel_DefaultButtonClick;
            ButtonEditSettings relNameSettings = new ButtonEditSettings();
            relNameSettings.Buttons.Add(relFindButton);
            col_Re_name.EditSettings = relNameSettings;
            // Of the option, add and related grids, only the related grid has a norm column, so it
            // has six columns where the other two have five.
            col_Re_norm = new GridColumn { Name = "col_Re_norm", FieldName = "norm" };
            col_Re_saleprice = new GridColumn { Name = "col_Re_saleprice", FieldName = "saleprice" };
            col_Re_seq = new GridColumn { Name = "col_Re_seq", FieldName = "seq" };
            tableView_Re = new TableView();
            tableView_Re.PreviewKeyDown += tableView_Re_PreviewKeyDown;
            tableView_Re.CellValueChanged += tableView_Re_CellValueChanged;
            tableView_Re.ShowingEditor += tableView_Re_ShowingEditor;
            tableView_Re.ShownEditor += tableView_Re_ShownEditor;
            dataGrid_Re.Columns.Add(col_Re_code);
            dataGrid_Re.Columns.Add(col_Re_code1);
            dataGrid_Re.Columns.Add(col_Re_name);
            dataGrid_Re.Columns.Add(col_Re_norm);
            dataGrid_Re.Columns.Add(col_Re_saleprice);
            dataGrid_Re.Columns.Add(col_Re_seq);
            dataGrid_Re.View = tableView_Re;

            // Manufacturing
            tbJejo = new TabItem();
            btnProdType = new Button();
            // btnProdType has a handler, and the cmbProdType and txtMakePirce next to it have
            // none.
            btnProdType.Click += btnProdType_Click;
            cmbProdType = new MjComboBox();
            txtMakePirce = new MjNumericBox();

            // Goods details
            tbAllalor = new TabItem();
            txtGoods_Kr = new MjTextBox();
            txtGoods_Eng = new MjTextBox();
            txtGoods_Color = new MjTextBox();
            txtGoods_Size = new MjTextBox();
            txtGoods_Origin = new MjTextBox();
            txtGoods_Cbm = new MjNumericBox();
            txtGoods_hscode = new MjTextBox();
            cmbGoods_stype = new MjComboBox();
            // Two string items, so SelectedIndex is 0 or 1 for this combo.
            cmbGoods_stype.Items.Add("제품");
            cmbGoods_stype.Items.Add("상품");
            cmbGoods_saletype = new MjComboBox();
            // Three string items in this order, so SelectedIndex runs from 0 to 2. The second item
            // is index 1.
            cmbGoods_saletype.Items.Add("판매");
            cmbGoods_saletype.Items.Add("미판매");
            cmbGoods_saletype.Items.Add("일시품절");
            txtGoods_Volume = new MjNumericBox();
            txtGoods_Ratio = new MjNumericBox();
            dcp_temp1 = new DockPanel();
            txtVer_name = new MjTextBox();
            txtProduct_period_mt = new MjNumericBox();
            dcp_temp2 = new DockPanel();
            txtGrowth_rate = new MjNumericBox();
            txtMoqqty = new MjNumericBox();
            chkGoods_Zerostock = new CheckBox();
            chkOrdersum_Except = new CheckBox();
            chkPinking_Except = new CheckBox();
            chk_Ccc_except = new CheckBox();
            dock_Goods_Buy = new DockPanel();
            txtGoods_Buyprice = new MjNumericBox();
            // The goods buy price pair mirrors txtBuyPrice and txtBuyPrice_Hide, with a numeric
            // box and a password box each raising its own change handler.
            txtGoods_Buyprice.TextChanged += txtGoods_Buyprice_TextChanged;
            dock_Goods_Buy_Hide = new DockPanel();
            txtGoods_Buyprice_Hide = new PasswordBox();
            // PasswordChanged is also raised when Password is set from code. A handler that copies
            // txtGoods_Buyprice into this box therefore makes this handler run as well.
            txtGoods_Buyprice_Hide.PasswordChanged += txtGoods_Buyprice_Hide_PasswordChanged;

            // Open markets
            tbOpenMarket = new TabItem();
            grOpenMarket_N = new GroupBox();
            // The delete cells hold a button; ButtonEditSettings_OpenMarket walks up from it to its grid.
            var omDelButton = new FrameworkElementFactory(typeof(Button));
            omDelButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(ButtonEditSettings_OpenMarket));
            // This one template object is shared as the CellTemplate of the delete column in all
            // three open-market grids, so every delete button in any of them runs the same
            // handler.
            var omDelTemplate = new DataTemplate { VisualTree = omDelButton };
            dataGrid_Naver = new MjDataGrid { Name = "dataGrid_Naver" };
            // The three open-market grids share dataGrid_OpenMarket_CurrentColumnChanged and the
            // shared OpenMarket key, showing-editor and cell-changed handlers. Those handlers have
            // to tell from the sender which grid raised the event.
            dataGrid_Naver.CurrentColumnChanged += dataGrid_OpenMarket_CurrentColumnChanged;
            colN_om_pcode = new GridColumn { Name = "colN_om_pcode", FieldName = "om_pcode" };
            colN_om_opcode = new GridColumn { Name = "colN_om_opcode", FieldName = "om_opcode" };
            // The column called store_name binds the key_code field. The combo settings below show
            // and store key_code values in that cell.
            colN_store_name = new GridColumn { Name = "colN_store_name", FieldName = "key_code" };
            // The store-name column edits through a combo box whose settings are kept in a field
            // so its items can be supplied later; each open-market grid has its own settings
            // object.
            cmbN_store_name = new ComboBoxEditSettings();
            colN_store_name.EditSettings = cmbN_store_name;
            // The delete column uses a CellTemplate rather than EditSettings, so its cell shows
            // the template's button in place of a bound text editor.
            colN_om_code_del = new GridColumn { Name = "colN_om_code_del", FieldName = "om_code_del", CellTemplate = omDelTemplate };
            tableView_Naver = new TableView();
            tableView_Naver.PreviewKeyDown += tableView_OpenMarket_PreviewKeyDown;
            tableView_Naver.ShowingEditor += tableView_OpenMarket_ShowingEditor;
            // ShownEditor for the open-market grids is tableView_Cust_ShownEditor, the same
            // handler used by the customer grid, so a change to that handler also affects all
            // three open-market grids.
            tableView_Naver.ShownEditor += tableView_Cust_ShownEditor;
            tableView_Naver.CellValueChanged += tableView_OpenMarket_CellValueChanged;
            dataGrid_Naver.Columns.Add(colN_om_pcode);
            dataGrid_Naver.Columns.Add(colN_om_opcode);
            dataGrid_Naver.Columns.Add(colN_store_name);
            dataGrid_Naver.Columns.Add(colN_om_code_del);
            dataGrid_Naver.View = tableView_Naver;

            // The 11st grid repeats the Naver grid's setup: the same field names, the same shared
            // handlers, the same delete template, and its own combo settings.
            grOpenMarket_11st = new GroupBox();
            dataGrid_11st = new MjDataGrid { Name = "dataGrid_11st" };
            dataGrid_11st.CurrentColumnChanged += dataGrid_OpenMarket_CurrentColumnChanged;
            col11st_om_pcode = new GridColumn { Name = "col11st_om_pcode", FieldName = "om_pcode" };
            col11st_om_opcode = new GridColumn { Name = "col11st_om_opcode", FieldName = "om_opcode" };
            col11st_store_name = new GridColumn { Name = "col11st_store_name", FieldName = "key_code" };
            cmb11st_store_name = new ComboBoxEditSettings();
            col11st_store_name.EditSettings = cmb11st_store_name;
            col11st_om_code_del = new GridColumn { Name = "col11st_om_code_del", FieldName = "om_code_del", CellTemplate = omDelTemplate };
            tableView_11st = new TableView();
            tableView_11st.PreviewKeyDown += tableView_OpenMarket_PreviewKeyDown;
            tableView_11st.ShowingEditor += tableView_OpenMarket_ShowingEditor;
            tableView_11st.ShownEditor += tableView_Cust_ShownEditor;
            tableView_11st.CellValueChanged += tableView_OpenMarket_CellValueChanged;
            dataGrid_11st.Columns.Add(col11st_om_pcode);
            dataGrid_11st.Columns.Add(col11st_om_opcode);
            dataGrid_11st.Columns.Add(col11st_store_name);
            dataGrid_11st.Columns.Add(col11st_om_code_del);
            dataGrid_11st.View = tableView_11st;

            // The Coupang grid is the third copy of the same setup. The three grids differ only in
            // their field objects and names.
            grOpenMarket_Coupang = new GroupBox();
            dataGrid_Coupang = new MjDataGrid { Name = "dataGrid_Coupang" };
            dataGrid_Coupang.CurrentColumnChanged += dataGrid_OpenMarket_CurrentColumnChanged;
            colCoupang_om_pcode = new GridColumn { Name = "colCoupang_om_pcode", FieldName = "om_pcode" };
            colCoupang_om_opcode = new GridColumn { Name = "colCoupang_om_opcode", FieldName = "om_opcode" };
            colCoupang_store_name = new GridColumn { Name = "colCoupang_store_name", FieldName = "key_code" };
            cmbCoupang_store_name = new ComboBoxEditSettings();
            colCoupang_store_name.EditSettings = cmbCoupang_store_name;
            colCoupang_om_code_del = new GridColumn { Name = "colCoupang_om_code_del", FieldName = "om_code_del", CellTemplate = omDelTemplate };
            tableView_Coupang = new TableView();
            tableView_Coupang.PreviewKeyDown += tableView_OpenMarket_PreviewKeyDown;
            tableView_Coupang.ShowingEditor += tableView_OpenMarket_ShowingEditor;
            tableView_Coupang.ShownEditor += tableView_Cust_ShownEditor;
            tableView_Coupang.CellValueChanged += tableView_OpenMarket_CellValueChanged;
            dataGrid_Coupang.Columns.Add(colCoupang_om_pcode);
            dataGrid_Coupang.Columns.Add(colCoupang_om_opcode);
            dataGrid_Coupang.Columns.Add(colCoupang_store_name);
            dataGrid_Coupang.Columns.Add(colCoupang_om_code_del);
            dataGrid_Coupang.View = tableView_Coupang;

            // Notes
            tbTxtbigo = new TabItem();
            grTxtbigo = new GroupBox();
            // The note field is a plain WPF TextBox, not an MjTextBox.
            txtNote = new TextBox();

            // Bottom options and buttons
            chkHidePrice = new CheckBox();
            // Only hide price, all office, keep data, hide data and continue save have Click
            // handlers among the bottom options; the remaining check boxes are only read or set
            // elsewhere.
            chkHidePrice.Click += chkHidePrice_Click;
            chkAllOffice = new CheckBox();
            chkAllOffice.Click += chkAllOffice_Click;
            chkKeepData = new CheckBox();
            chkKeepData.Click += chkKeepData_Click;
            chkNopicking = new CheckBox();
            chkZalletraDelType = new CheckBox();
            chkZalletraFreezeType = new CheckBox();
            chkFish_use_yn = new CheckBox();
            chkValvoza_autoexclyn = new CheckBox();
            // chkNopicking, chkZalletraDelType, chkZalletraFreezeType, chkFish_use_yn and
            // chkValvoza_autoexclyn have no handlers. A change to them is seen only when IsChecked
            // is read.
            chkHideData = new CheckBox();
            chkHideData.Click += chkHideData_Click;
            chkContinueSave = new CheckBox();
            chkContinueSave.Click += chkContinueSave_Click;
            btnProductEditLog = new Button();
            btnProductEditLog.Click += btnProductEditLog_Click;
            btnSave = new Button();
            // The save and close buttons are subscribed last among the controls with handlers,
            // after every control the save handler may read has been created.
            btnSave.Click += btnSave_Click;
            // As the cancel button, btnClose is clicked by the Escape key. When the window is
            // shown with ShowDialog, WPF also closes it with DialogResult false, in addition to
            // running btnClose_Click. The window's PreviewKeyDown still sees Escape first.
            btnClose = new Button { IsCancel = true };
            btnClose.Click += btnClose_Click;

            // The audit text blocks have no handlers and only display values set elsewhere.
            txtDataCreated = new TextBlock();
            txtDataCreatorName = new TextBlock();
            txtDataCreator = new TextBlock();
            txtDataUpdated = new TextBlock();
            txtDataUpdaterName = new TextBlock();
            txtDataUpdater = new TextBlock();

            // The controls above go into basePnl in the order they are made, inside svMain.
            foreach (UIElement c in new UIElement[] {
                chkCodeAuto, txtCode, chkCode1Auto, txtCode1, txtCode2, txtName, txtNorm, dck_Jalvinix,
                txtJalvinix_lot, cmbProd_cate_code, btnProd, chkPosMain, btnProdCateGroup1, cmbProdCateGroup1,
                btnProdCateGroup2, cmbProdCateGroup2, chkBCodeSkip, txtPce_bcode1, chkBcodeAuto, chkBCodeChkDGT,
                btnBcode, txtPce_bcode2, txtPce_bcode3, txtBox_bcode1, txtBox_bcode2, txtBox_bcode3,
                txtPce_bcode3_qty, txtRemarks1, cmbTaxYn, btnUnit, cmbUnit, btnMultiPirce, chkSaleAuto,
                txtSalePrice, dock_buy, chkBuyAuto, txtBuyPrice, dock_buy_hide, txtBuyPrice_Hide, dplsf5408,
                chkBuypriceAuto, chkSalepriceAuto, dcp_PointRate, txtPointRate, dpImage, btnPic1, img1, btnDelete1,
                btnPic2, img2, btnDelete2, btnPic3, img3, btnDelete3, btnPic4, img4, btnDelete4, btnPic5, img5,
                btnDelete5, btnPic6, img6, btnDelete6, dpImage_Add, btnPic1_Add, img1_Add, btnDelete1_Add,
                btnPic2_Add, img2_Add, btnDelete2_Add, btnPic3_Add, img3_Add, btnDelete3_Add, btnPic4_Add, img4_Add,
                btnDelete4_Add, btnPic5_Add, img5_Add, btnDelete5_Add, btnPic6_Add, img6_Add, btnDelete6_Add,
                txtMaker_name, fbCustomer, radStock_mng_n, radStock_mng_y, txtPackqty, txtBasePirce, fbEmployees,
                txtMin_optimum_qty, txtMax_optimum_qty, dpSlinker, txtSlinkercode, dpGodo5, txtGodo5_code, setMaker,
                cmbMaker, dpPackageCode, btnPackageType, cmbPackageType, dpMasterCode, txtMasterCode, dpManageCode,
                txtManageCode, dpBrinelixMiscMast, cmbBrinelixMiscMast, dpBrinelixMiscDet, cmbBrinelixMiscDet,
                dpProd_wt, txtProd_wt, dplZalletraVolume, txtZalletraVolume, dplZalletraFreezePrice,
                txtZalletraFreezePrice, dplZalletraPackPrice, txtZalletraPackPrice, dpCafe24_Allalor,
                txtCafe24_code2_allalor, dpBramezaProdPart, btnBramezaProdPart, cmbBramezaProdPart, txtColor_name,
                pceColer_code, dplBelvedor, txtExtranum1, txtExtranum2, dplZalletraQtyPrice, txtZalletraQtyBase,
                txtZalletraQtyPrice, chkEord_hidden, chkEord_Stop_yn, txtEord_stop_reason, dplOrderMaxQty,
                btnOrderMaxQty, txtOrderMaxQty, dplOrderMinQty, btnOrderMinQty, txtOrderMinQty, dpExcept,
                dataGrid_Cust_Except, lbProductSetWarning, btnExcel, btnDel, dataGrid, lblUserDefine1,
                txtUserDefine1, lblUserDefine2, txtUserDefine2, lblUserDefine3, txtUserDefine3, lblUserDefine4,
                txtUserDefine4, lblUserDefine5, txtUserDefine5, lblUserDefine6, txtUserDefine6, lblUserDefine7,
                txtUserDefine7, lblUserDefine8, txtUserDefine8, lblUserDefine9, txtUserDefine9, lblUserDefine10,
                txtUserDefine10, dataGrid_Cust, gbStock, btnStoreHouses, cmbStoreHouses, gbLoadPlace, dataGrid_Load,
                tabAcnt, fbBuyAcntCode, dplSaleAcnt, fbSaleAcntCode, chkacnt_tax_non, tbShop, chkPSoldout, chkPUse,
                chkPType1, chkPType2, chkPType3, chkPType4, chkPNaver, cmbP_deli_type, txtPMinBuy, txtPMaxBuy,
                txtMarketprice, radOptYn1, radOptYn2, chkShopHidden, chkJegomax, grp_op, dataGrid_Op, grp_add,
                dataGrid_Add, dataGrid_Re, tbJejo, btnProdType, cmbProdType, txtMakePirce, tbAllalor, txtGoods_Kr,
                txtGoods_Eng, txtGoods_Color, txtGoods_Size, txtGoods_Origin, txtGoods_Cbm, txtGoods_hscode,
                cmbGoods_stype, cmbGoods_saletype, txtGoods_Volume, txtGoods_Ratio, dcp_temp1, txtVer_name,
                txtProduct_period_mt, dcp_temp2, txtGrowth_rate, txtMoqqty, chkGoods_Zerostock, chkOrdersum_Except,
                chkPinking_Except, chk_Ccc_except, dock_Goods_Buy, txtGoods_Buyprice, dock_Goods_Buy_Hide,
                txtGoods_Buyprice_Hide, tbOpenMarket, grOpenMarket_N, dataGrid_Naver, grOpenMarket_11st,
                dataGrid_11st, grOpenMarket_Coupang, dataGrid_Coupang, tbTxtbigo, grTxtbigo, txtNote, chkHidePrice,
                chkAllOffice, chkKeepData, chkNopicking, chkZalletraDelType, chkZalletraFreezeType, chkFish_use_yn,
                chkValvoza_autoexclyn, chkHideData, chkContinueSave, btnProductEditLog, btnSave, btnClose,
                txtDataCreated, txtDataCreatorName, txtDataCreator, txtDataUpdated, txtDataUpdaterName,
                txtDataUpdater })
                basePnl.Children.Add(c);
            // A ScrollViewer hosts a single content element, and basePnl is that element.
            svMain.Content = basePnl;
            // Window_Loaded finds the custom-field labels by name, as x:Name would register them.
            NameScope.SetNameScope(this, new NameScope());
            // The array order matches the numbers, so index i holds the label numbered i + 1.
            Label[] userDefineLabels = { lblUserDefine1, lblUserDefine2, lblUserDefine3, lblUserDefine4, lblUserDefine5,
                lblUserDefine6, lblUserDefine7, lblUserDefine8, lblUserDefine9, lblUserDefine10 };
            // For i = 0 the name is "lblUserDefine1", and for i = 9 it is "lblUserDefine10". Each
            // registered name is the same as its field name.
            for (int i = 0; i < userDefineLabels.Length; i++)
                RegisterName("lblUserDefine" + (i + 1), userDefineLabels[i]);
            // Setting Content last puts the finished tree into the window in one step and replaces
            // whatever Content held before.
            Content = svMain;
        }
    }
}
