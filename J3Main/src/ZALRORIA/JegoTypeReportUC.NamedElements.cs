/*
 * Declares the named elements of the JegoTypeReportUC screen as internal fields, along with a few
 * state fields, and builds every element field in InitializeNamedElements. That method creates
 * each control, grid, column and table view with new, sets the search type of each FindBox, and
 * attaches event handlers. Many handlers are shared between tabs, so one handler can serve several
 * controls. The method sets no layout, text or binding and adds nothing to a parent. Until it
 * runs, every element field is null, so it has to run before any code reads them.
 */
using System.Windows;
using System.Windows.Controls;

using System.Data; // 한 줄

using MessageBox = System.Windows.MessageBox; //형식 변경 방식 중 택 1
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox; //Button==Button으로 재정의 (같은 이름을 사용시 변경되는 것을 막기 위함)
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBoxResult = System.Windows.MessageBoxResult;
using TextBox = System.Windows.Controls.TextBox;
using MjWpfControls; // MjDataGridForWPFTk.cs 있는 공통 폴더
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Threading;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.Xpf.Docking;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {

        #region 1. 변수 선언


        #region (1) 공통 변수

        /// <summary>
        /// Parents has no initializer and InitializeNamedElements never sets it, so it stays null
        /// until other code assigns it.
        /// </summary>
        UIElement Parents;


        /// <summary>
        /// The field initializer runs at construction, so dataSetPrint is an empty, non-null
        /// DataSet even before InitializeNamedElements. exportall_dt below has no initializer and
        /// starts as null.
        /// </summary>
        DataSet dataSetPrint = new DataSet();

        private DataTable exportall_dt;

        /// <summary>
        /// Like exportall_dt, this path string has no initializer, so it is null until assigned.
        /// </summary>
        private string __newItemReportPath;

        /// <summary>
        /// Being readonly, spName can be set only here or in a constructor. Every use in the
        /// instance therefore sees one fixed value after construction.
        /// </summary>
        readonly string spName = "USP_SPL141__new";

        /// <summary>
        /// The explicit false only restates the default bool value.
        /// </summary>
        bool flagRefresh = false;

        // 뷰 콤보 박스 변경 체크
        int selViewFlag = 0;
        /// <summary>
        /// The copy starts equal to selViewFlag, both zero, so a comparison of the two finds them
        /// equal until one is assigned.
        /// </summary>
        int selViewFlag_copy = 0;

        /// <summary>
        /// Starts at zero, the same as the default int value.
        /// </summary>
        int halfResetNum = 0;

        #endregion


        #region (2) 화면 요소

        // 상단 버튼
        internal System.Windows.Controls.DockPanel backPanel;
        /// <summary>
        /// Declared beside the buttons, but InitializeNamedElements attaches no handler to this
        /// Separator.
        /// </summary>
        internal System.Windows.Controls.Separator spExportJson;
        /// <summary>
        /// Through the using alias at the top, Button here is the WPF button. Each of these nine
        /// gets exactly one Click handler named after itself.
        /// </summary>
        internal Button btnQuery, btnClose, btnOption, btnPrint, btnExcel, btnExcel_NotOpen, btnExcel_ALL, btnDAT, btnNewPage;

        // 조회 조건
        internal J3Main.UserControls.FindBox fbProduct;
        /// <summary>
        /// These two are DevExpress ComboBoxEdit controls, so they are wired through PopupClosed
        /// rather than the SelectionChanged used by the MjComboBox fields.
        /// </summary>
        internal ComboBoxEdit cmbProductGroup1, cmbProductGroup2;
        internal MjComboBox cmbOffice, cmbStoreHouses;
        internal System.Windows.Controls.DockPanel dck_Rack;
        internal MjComboBox cmbRack;
        internal System.Windows.Controls.DockPanel dck_RackCase;
        internal MjComboBox cmbRackCase;
        /// <summary>
        /// cmbDateType is the plain WPF ComboBox from the alias, not an MjComboBox.
        /// </summary>
        internal ComboBox cmbDateType;
        internal MjDateTerm dtpDate;
        internal System.Windows.Controls.CheckBox chkBoxManualYn, chkShowHiddinStoreHouseYn;
        /// <summary>
        /// fbCustomers and fbCustomersBuy are built the same way, both with the Customers find
        /// type. Which field a caller reads decides which selection it gets.
        /// </summary>
        internal J3Main.UserControls.FindBox fbCustomers;
        internal System.Windows.Controls.DockPanel pnlFbProject;
        internal J3Main.UserControls.FindBox fbProject;
        internal MjComboBox cmbProductCategory;
        internal Button btnProduct;
        internal System.Windows.Controls.DockPanel dplCustBuy;
        internal J3Main.UserControls.FindBox fbCustomersBuy;
        internal System.Windows.Controls.Expander expander1;
        internal MjComboBox CmbUserType;
        internal J3Main.UserControls.FindBox fbEmployees;
        /// <summary>
        /// Three more ComboBoxEdit controls, each wired through its own PopupClosed handler.
        /// </summary>
        internal ComboBoxEdit cmbCustomerCategory, cmbCustomerCategory2, cmbCustomerCategory3;
        internal MjComboBox cmbLoadPlace, cmbProductMaker;
        internal J3Main.UserControls.SearchManageBox searchManageBox;
        internal MjComboBox cmbReturn, cmbSlipType, cmbRecvPrn1, cmbRecvPrn2, cmbProdVat, cmbVatYN;
        internal System.Windows.Controls.DockPanel DpShopInputType;
        internal MjComboBox cmbInputTypeShop;
        internal Button btnShopInputTypeHelp;
        /// <summary>
        /// This grid and its view are kept apart from the tab grids and get no handlers at all.
        /// </summary>
        internal MjDataGrid dataGrid_copy;
        internal TableView dataview_copy;
        internal System.Windows.Controls.TabControl myTabCtrl;

        // 탭 1
        internal System.Windows.Controls.DockPanel OrderByDockPanel;
        internal MjComboBox cmbOrderBy1;
        internal System.Windows.Controls.DockPanel OrderBy2DockPanel;
        internal System.Windows.Controls.Image lmgOrderBY2;
        internal System.Windows.Controls.Label lblOrderBY2;
        internal MjComboBox cmbOrderBy1_2;
        internal System.Windows.Controls.CheckBox chkReturn;
        internal MjComboBox cmbRemarks;
        internal MjTextBox txtRemarks;
        internal System.Windows.Controls.DockPanel dpDname2, dpDname3;
        internal System.Windows.Controls.CheckBox chkSearchMainBuyer;
        internal Button btnSearchMainBuyerHelp;
        internal MjDataGrid dataGrid1;
        /// <summary>
        /// These are bare GridColumn objects. InitializeNamedElements gives them no field name,
        /// header or width.
        /// </summary>
        internal GridColumn col_no, col_location, col_barcode, col_pname, col_jegoPrice, col_qty;
        internal TableView dataview;
        /// <summary>
        /// Despite the cdf prefix, these are RowDefinition objects. Created without a Height, each
        /// keeps the WPF default of one star until set.
        /// </summary>
        internal System.Windows.Controls.RowDefinition cdf_Splitter1, cdf_image, cdf_Splitter2;

        // 탭 2
        internal MjComboBox cmbSumType2, cmbOrderBy2;
        internal System.Windows.Controls.CheckBox chkDealAmt;
        /// <summary>
        /// chkDealAmt, txtDealQty and cmbAmount get no handlers here. Their values are only read
        /// when other code asks for them.
        /// </summary>
        internal MjNumericBox txtDealQty;
        internal MjComboBox cmbAmount;
        internal System.Windows.Controls.CheckBox chkShowImage, chkSubTotalHide2, chkStockHide, chkSubTProd, chkGroupbyNorm;
        internal System.Windows.Controls.Image img1, img2, img3, img4, img5, img6;
        internal System.Windows.Controls.GridSplitter GridSplitter2;
        internal MjDataGrid dataGrid2;
        internal GridColumn col2_pce_bcode, col2_pname, col2_salePrice, col2_qty, col2_jegoPrice;
        internal TableView dataview2;

        // 탭 3
        internal MjComboBox cmbSumType3, cmbOrderBy3;
        internal MjDataGrid dataGrid3;
        /// <summary>
        /// Thirteen columns. The user_define columns are declared in the order 5, 2, 3, 1, 4 and
        /// created in that same order.
        /// </summary>
        internal GridColumn col3_wonjang, col3_wonjangName, col3_pcode, col3_pname, col3_jegoSalePrice, col3_qty, col3_jegoPrice, col3_buyPrice,
            col3_user_define5, col3_user_define2, col3_user_define3, col3_user_define1, col3_user_define4;
        /// <summary>
        /// dataview and dataview2 get handlers in InitializeNamedElements. Of the later views, only
        /// dataview12 gets one, and it gets a single RowDoubleClick handler.
        /// </summary>
        internal TableView dataview3;

        // 탭 4
        internal MjComboBox cmbSumType4;
        internal System.Windows.Controls.CheckBox chkTradeStop, chkSubTotalHide4;
        internal System.Windows.Controls.DockPanel dpStockShow4;
        internal System.Windows.Controls.CheckBox chkStockShow4;
        internal MjDataGrid dataGrid4;
        internal GridColumn col4_wonjang, col4_wonjangName, col4_pcode, col4_pname;
        internal TableView dataview4;

        // 탭 5
        internal MjComboBox cmbSumType5;
        /// <summary>
        /// Tab five has no handlers of its own. Its controls are wired to the tab four handlers, as
        /// the method shows.
        /// </summary>
        internal System.Windows.Controls.CheckBox chkTradeStop5, chkSubTotalHide5;
        internal System.Windows.Controls.DockPanel dpStockShow5;
        internal System.Windows.Controls.CheckBox chkStockShow5;
        internal MjDataGrid dataGrid5;
        internal GridColumn col5_wonjang, col5_wonjangName, col5_pcode, col5_pname, col5_jegoPrice;
        internal TableView dataview5;

        // 탭 6
        internal MjComboBox cmbSumType6, cmbOrderBy6;
        /// <summary>
        /// Three pairs of these radio buttons, on tab six, the weekly tab and tab ten, all run the
        /// same radioPrice_Click handler.
        /// </summary>
        internal System.Windows.Controls.RadioButton radioPrice6, radioQty6;
        internal System.Windows.Controls.CheckBox chkIncVat6;
        internal System.Windows.Controls.DockPanel dpDname6;
        internal MjComboBox cmbDname6;
        internal MjDataGrid dataGrid6;
        internal GridColumn col6_wonjang, col6_wonjangName, col6_pcode, col6_pname, col6_saleprice, col6_qty, col6_jegoPriceTotal, col6_buyprice,
            col6_user_define5, col6_user_define2, col6_user_define3, col6_user_define1, col6_user_define4;
        internal TableView dataview6;

        // 주별 탭
        internal System.Windows.Controls.TabItem HeaderWeek;
        internal MjComboBox cmbOrderBy7;
        /// <summary>
        /// radioPrice17 is the declared name and is used as it stands.
        /// </summary>
        internal System.Windows.Controls.RadioButton radioPrice17, radioQty7;
        internal System.Windows.Controls.CheckBox chkIncVat7, chkAllProduct7;
        internal System.Windows.Controls.DockPanel dpDname7;
        internal MjComboBox cmbDname7;
        internal MjDataGrid dataGrid7;
        internal GridColumn col7_wonjang, col7_wonjangName, col7_user_define2, col7_user_define3, col7_pcode, col7_pname, col7_jegoPrice, col7_qty, col7_jegoPriceTotal;
        internal TableView dataview7;

        // 탭 8
        internal MjComboBox cmbSumType8, cmbOrderBy8;
        internal System.Windows.Controls.CheckBox chkSubTotalHide8;
        internal MjDataGrid dataGrid8;
        internal GridColumn col8_user_define2, col8_user_define3, col8_jegoPrice;
        internal TableView dataview8;

        // 탭 9
        internal System.Windows.Controls.TabItem tab7;
        internal MjComboBox cmbOrderBy9, cmbGroupType9, cmbGroupDetail9;
        internal System.Windows.Controls.CheckBox chkIncludeZero9;
        internal MjDataGrid dataGrid9;
        internal GridColumn col9_name, col9_wonjang, col9_wonjangName, col9_pce_bcode1, col9_pname, col9_qty, col9_jegoPrice;
        internal TableView dataview9;

        // 탭 10
        internal System.Windows.Controls.TabItem tab8;
        internal System.Windows.Controls.RadioButton radioPrice11, radioQty11;
        internal System.Windows.Controls.CheckBox chkIncVat12;
        internal MjDataGrid dataGrid10;
        internal GridColumn col10_section, col10_pcode, col10_pname, col10_salePrice, col10_qty, col10_jegoPrice;
        internal TableView dataview10;

        // 탭 11
        internal System.Windows.Controls.TabItem tab9;
        internal MjDataGrid dataGrid11;
        /// <summary>
        /// Tab eleven's grid is the only tab grid that InitializeNamedElements does not wire to
        /// dataGrid1_CustomUnboundColumnData.
        /// </summary>
        internal GridColumn col11_wonjang, col11_wonjangName, col11_storePrice1, col11_storePrice2, col11_total_price, col11_total_price2, col11_total_price3, col11_total_price_Bottle;
        internal TableView dataview11;

        // 탭 12
        internal System.Windows.Controls.TabItem tab10;
        internal System.Windows.Controls.CheckBox chkOverpriceExp, chkRankYn;
        internal MjNumericBox txtRankQty;
        /// <summary>
        /// Tab twelve's grid handles keys on the grid itself, while tabs one and two handle keys on
        /// their TableView.
        /// </summary>
        internal MjDataGrid dataGrid12;
        internal GridColumn col12_wonjang, col12_wonjangName, col12_pcode, col12_pname, col12_saleprice, col12_jangbuQty, col12_jangbuPrice,
            col12_realQty, col12_realPrice, col12_overQty, col12_overPrice;
        internal TableView dataview12;

        // 탭 13
        internal System.Windows.Controls.TabItem tab11;
        internal MjDataGrid dataGrid13;
        internal GridColumn col13_wonjang, col13_wonjangName, col13_jangbuQty, col13_jangbuPrice, col13_realQty, col13_realPrice, col13_overQty, col13_overPrice;
        internal TableView dataview13;

        #endregion


        #endregion

        #region 2. 화면 요소 생성 및 이벤트 연결

        /// <summary>
        /// Creates every element field and attaches the handlers, one control after another. A
        /// handler added with += binds to the instance just created, not to the field. If a field
        /// is later given a new control, that control has none of these handlers. Calling this
        /// method a second time builds a fresh set of controls, and the earlier instances keep
        /// their own handlers. Several handlers have names whose number differs from the tab they
        /// serve. So a handler's tab is found from the wiring below, not from its name.
        /// </summary>
        private void InitializeNamedElements()
        {
            // 상단 버튼
            backPanel = new System.Windows.Controls.DockPanel();
            // Constructed only; backPanel and spExportJson get no handler, size or content here.
            spExportJson = new System.Windows.Controls.Separator();

            // Each button gets its handler right after construction, so the handler sits on the
            // same instance the field holds.
            btnQuery = new Button();
            btnQuery.Click += btnQuery_Click;
            btnClose = new Button();
            btnClose.Click += btnClose_Click;
            btnOption = new Button();
            btnOption.Click += btnOption_Click;
            btnPrint = new Button();
            btnPrint.Click += btnPrint_Click;
            btnExcel = new Button();
            btnExcel.Click += btnExcel_Click;
            btnExcel_NotOpen = new Button();
            btnExcel_NotOpen.Click += btnExcel_NotOpen_Click;
            btnExcel_ALL = new Button();
            btnExcel_ALL.Click += btnExcel_ALL_Click;
            btnDAT = new Button();
            btnDAT.Click += btnDAT_Click;
            btnNewPage = new Button();
            btnNewPage.Click += btnNewPage_Click;

            // 조회 조건
            fbProduct = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Product };

            // ComboBoxEdit raises PopupClosed when its drop-down closes, so these handlers run
            // once per popup close, not once per item change.
            cmbProductGroup1 = new ComboBoxEdit();
            cmbProductGroup1.PopupClosed += cmbProductGroup1_PopupClosed;
            cmbProductGroup2 = new ComboBoxEdit();
            cmbProductGroup2.PopupClosed += cmbProductGroup2_PopupClosed;

            // Office and store house each have their own SelectionChanged handler.
            cmbOffice = new MjComboBox();
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            cmbStoreHouses = new MjComboBox();
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;

            // The rack dock panels are created without handlers. Only the combo boxes inside the
            // rack section get them.
            dck_Rack = new System.Windows.Controls.DockPanel();
            cmbRack = new MjComboBox();
            cmbRack.SelectionChanged += cmbRack_SelectionChanged;
            dck_RackCase = new System.Windows.Controls.DockPanel();
            cmbRackCase = new MjComboBox();
            cmbRackCase.SelectionChanged += cmbRackCase_SelectionChanged;

            cmbDateType = new ComboBox();
            cmbDateType.SelectionChanged += cmbDateType_SelectionChanged;
            // dtpDate is created without any handler, so a date change raises nothing wired here.
            dtpDate = new MjDateTerm();

            // Click, unlike Checked or Unchecked, is not raised when code sets IsChecked. These
            // handlers run only for user input, such as a mouse click or the space key.
            chkBoxManualYn = new System.Windows.Controls.CheckBox();
            chkBoxManualYn.Click += chkBoxManualYn_Click;
            chkShowHiddinStoreHouseYn = new System.Windows.Controls.CheckBox();
            chkShowHiddinStoreHouseYn.Click += chkShowHiddinStoreHouseYn_click;

            // fbCustomers, fbProject and, below, fbCustomersBuy are created without handlers. A
            // selection in them triggers nothing wired here.
            fbCustomers = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Customers };
            pnlFbProject = new System.Windows.Controls.DockPanel();
            fbProject = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Project };

            // The product category combo and the product button next to it have separate handlers.
            cmbProductCategory = new MjComboBox();
            cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;
            btnProduct = new Button();
            btnProduct.Click += btnProduct_Click;

            dplCustBuy = new System.Windows.Controls.DockPanel();
            fbCustomersBuy = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Customers };

            // Both directions are wired, so each collapse and each expand runs its own handler.
            expander1 = new System.Windows.Controls.Expander();
            expander1.Collapsed += expander1_Collapsed;
            expander1.Expanded += expander1_Expanded;

            // The capital C in CmbUserType is part of the declared name. fbEmployees below gets
            // the Employees find type and no handler.
            CmbUserType = new MjComboBox();
            CmbUserType.SelectionChanged += CmbUserType_SelectionChanged;
            fbEmployees = new J3Main.UserControls.FindBox { FindTypes = J3Main.UserControls.FindBox.FindBoxFindType.Employees };

            // Three customer category editors, each with its own PopupClosed handler, in the same
            // pattern as the product groups.
            cmbCustomerCategory = new ComboBoxEdit();
            cmbCustomerCategory.PopupClosed += cmbCustomerCategory_PopupClosed;
            cmbCustomerCategory2 = new ComboBoxEdit();
            cmbCustomerCategory2.PopupClosed += cmbCustomerCategory2_PopupClosed;
            cmbCustomerCategory3 = new ComboBoxEdit();
            cmbCustomerCategory3.PopupClosed += cmbCustomerCategory3_PopupClosed;

            cmbLoadPlace = new MjComboBox();
            cmbLoadPlace.SelectionChanged += cmbLoadPlace_SelectionChanged;
            cmbProductMaker = new MjComboBox();
            cmbProductMaker.SelectionChanged += cmbProductMaker_SelectionChanged;

            // searchManageBox is created with no find type and no handler.
            searchManageBox = new J3Main.UserControls.SearchManageBox();

            // Each of these six combo boxes has a SelectionChanged handler named after itself,
            // with no sharing.
            cmbReturn = new MjComboBox();
            cmbReturn.SelectionChanged += cmbReturn_SelectionChanged;
            cmbSlipType = new MjComboBox();
            cmbSlipType.SelectionChanged += cmbSlipType_SelectionChanged;
            cmbRecvPrn1 = new MjComboBox();
            cmbRecvPrn1.SelectionChanged += cmbRecvPrn1_SelectionChanged;
            cmbRecvPrn2 = new MjComboBox();
            cmbRecvPrn2.SelectionChanged += cmbRecvPrn2_SelectionChanged;
            cmbProdVat = new MjComboBox();
            cmbProdVat.SelectionChanged += cmbProdVat_SelectionChanged;
            cmbVatYN = new MjComboBox();
            cmbVatYN.SelectionChanged += cmbVatYN_SelectionChanged;

            // The shop input type panel holds a combo with its own handler and a help button with
            // its own Click handler.
            DpShopInputType = new System.Windows.Controls.DockPanel();
            cmbInputTypeShop = new MjComboBox();
            cmbInputTypeShop.SelectionChanged += cmbInputTypeShop_SelectionChanged;
            btnShopInputTypeHelp = new Button();
            btnShopInputTypeHelp.Click += btnShopInputTypeHelp_Click;

            dataGrid_copy = new MjDataGrid();
            dataview_copy = new TableView();

            // SelectionChanged is a bubbling routed event. If combo boxes end up inside the tab
            // content, their selection changes also reach this handler unless something marks them
            // handled.
            myTabCtrl = new System.Windows.Controls.TabControl();
            myTabCtrl.SelectionChanged += myTabCtrl_SelectionChanged;

            // 탭 1
            OrderByDockPanel = new System.Windows.Controls.DockPanel();
            // The two order-by combos on tab one each have their own handler, unlike several later
            // tabs whose combos share handlers.
            cmbOrderBy1 = new MjComboBox();
            cmbOrderBy1.SelectionChanged += cmbOrderBy1_SelectionChanged;
            OrderBy2DockPanel = new System.Windows.Controls.DockPanel();
            // lmgOrderBY2 and lblOrderBY2 are created without handlers.
            lmgOrderBY2 = new System.Windows.Controls.Image();
            lblOrderBY2 = new System.Windows.Controls.Label();
            cmbOrderBy1_2 = new MjComboBox();
            cmbOrderBy1_2.SelectionChanged += cmbOrderBy1_2_SelectionChanged;

            // chkReturn gets both Click and MouseMove handlers. MouseMove fires repeatedly while
            // the pointer moves over it, so that handler can run many times per gesture.
            chkReturn = new System.Windows.Controls.CheckBox();
            chkReturn.Click += chkReturn_Click;
            chkReturn.MouseMove += chkReturn_MouseMove;

            // Only the remarks combo is wired. txtRemarks has no handler.
            cmbRemarks = new MjComboBox();
            cmbRemarks.SelectionChanged += cmbRemarks_SelectionChanged;
            txtRemarks = new MjTextBox();

            // dpDname2 and dpDname3 are created as empty DockPanels with no handlers.
            dpDname2 = new System.Windows.Controls.DockPanel();
            dpDname3 = new System.Windows.Controls.DockPanel();

            // The main buyer check box and its help button each have their own Click handler.
            chkSearchMainBuyer = new System.Windows.Controls.CheckBox();
            chkSearchMainBuyer.Click += chkSearchMainBuyer_Click;
            btnSearchMainBuyerHelp = new Button();
            btnSearchMainBuyerHelp.Click += btnSearchMainBuyerHelp_Click;

            // Every tab grid except dataGrid11 runs dataGrid1_CustomUnboundColumnData, so that one
            // handler serves many grids and has to tell them apart from its arguments.
            dataGrid1 = new MjDataGrid();
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col_no = new GridColumn();
            col_location = new GridColumn();
            col_barcode = new GridColumn();
            col_pname = new GridColumn();
            col_jegoPrice = new GridColumn();
            col_qty = new GridColumn();

            // dataview and dataview2 receive the same six handlers, so each handler must work from
            // its sender to know which view raised it.
            dataview = new TableView();
            dataview.RowDoubleClick += dataview_RowDoubleClick;
            dataview.HiddenColumnChooser += dataview_HiddenColumnChooser;
            dataview.GotFocus += dataview_GotFocus;
            dataview.CellValueChanged += dataview_CellValueChanged;
            dataview.ShowingEditor += dataview_ShowingEditor;
            // PreviewKeyDown tunnels, so this handler sees a key before the cell editor inside the
            // view does.
            dataview.PreviewKeyDown += dataview_PreviewKeyDown;

            // The three row definitions are created without Height, MinHeight or MaxHeight.
            cdf_Splitter1 = new System.Windows.Controls.RowDefinition();
            cdf_image = new System.Windows.Controls.RowDefinition();
            cdf_Splitter2 = new System.Windows.Controls.RowDefinition();

            // 탭 2
            cmbSumType2 = new MjComboBox();
            // Tab two's sum type and order-by combos each have their own handler.
            cmbSumType2.SelectionChanged += cmbSumType2_SelectionChanged;
            cmbOrderBy2 = new MjComboBox();
            cmbOrderBy2.SelectionChanged += cmbOrderBy2_SelectionChanged;

            chkDealAmt = new System.Windows.Controls.CheckBox();
            txtDealQty = new MjNumericBox();
            cmbAmount = new MjComboBox();

            // Five tab two check boxes, each wired to a Click handler named after itself.
            chkShowImage = new System.Windows.Controls.CheckBox();
            chkShowImage.Click += chkShowImage_Click;
            chkSubTotalHide2 = new System.Windows.Controls.CheckBox();
            chkSubTotalHide2.Click += chkSubTotalHide2_Click;
            chkStockHide = new System.Windows.Controls.CheckBox();
            chkStockHide.Click += chkStockHide_Click;
            chkSubTProd = new System.Windows.Controls.CheckBox();
            chkSubTProd.Click += chkSubTProd_Click;
            chkGroupbyNorm = new System.Windows.Controls.CheckBox();
            chkGroupbyNorm.Click += chkGroupbyNorm_Click;
            // chkGroupbyNorm also gets a MouseMove handler, the same pairing as chkReturn on tab
            // one.
            chkGroupbyNorm.MouseMove += chkGroupbyNorm_MouseMove;

            // PreviewMouseLeftButtonDown tunnels, so each image's handler runs before the bubbling
            // MouseLeftButtonDown on the same press.
            img1 = new System.Windows.Controls.Image();
            img1.PreviewMouseLeftButtonDown += img1_PreviewMouseLeftButtonDown;
            img2 = new System.Windows.Controls.Image();
            img2.PreviewMouseLeftButtonDown += img2_PreviewMouseLeftButtonDown;
            img3 = new System.Windows.Controls.Image();
            img3.PreviewMouseLeftButtonDown += img3_PreviewMouseLeftButtonDown;
            img4 = new System.Windows.Controls.Image();
            img4.PreviewMouseLeftButtonDown += img4_PreviewMouseLeftButtonDown;
            img5 = new System.Windows.Controls.Image();
            img5.PreviewMouseLeftButtonDown += img5_PreviewMouseLeftButtonDown;
            img6 = new System.Windows.Controls.Image();
            img6.PreviewMouseLeftButtonDown += img6_PreviewMouseLeftButtonDown;

            // GridSplitter2 is created without handlers or size settings.
            GridSplitter2 = new System.Windows.Controls.GridSplitter();

            dataGrid2 = new MjDataGrid();
            dataGrid2.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col2_pce_bcode = new GridColumn();
            col2_pname = new GridColumn();
            col2_salePrice = new GridColumn();
            col2_qty = new GridColumn();
            col2_jegoPrice = new GridColumn();

            // Same six handlers as dataview. Changing one of them changes the behaviour of both
            // tab one and tab two.
            dataview2 = new TableView();
            dataview2.RowDoubleClick += dataview_RowDoubleClick;
            dataview2.HiddenColumnChooser += dataview_HiddenColumnChooser;
            dataview2.GotFocus += dataview_GotFocus;
            dataview2.CellValueChanged += dataview_CellValueChanged;
            dataview2.ShowingEditor += dataview_ShowingEditor;
            dataview2.PreviewKeyDown += dataview_PreviewKeyDown;

            // 탭 3
            cmbSumType3 = new MjComboBox();
            // Tab three's combos are wired to handlers carrying the number three.
            cmbSumType3.SelectionChanged += cmbSumType3_SelectionChanged;
            cmbOrderBy3 = new MjComboBox();
            cmbOrderBy3.SelectionChanged += cmbOrderBy3_SelectionChanged;

            // dataGrid3 shares the unbound column handler. Its view, created after the columns,
            // gets no handlers.
            dataGrid3 = new MjDataGrid();
            dataGrid3.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col3_wonjang = new GridColumn();
            col3_wonjangName = new GridColumn();
            col3_pcode = new GridColumn();
            col3_pname = new GridColumn();
            col3_jegoSalePrice = new GridColumn();
            col3_qty = new GridColumn();
            col3_jegoPrice = new GridColumn();
            col3_buyPrice = new GridColumn();
            col3_user_define5 = new GridColumn();
            col3_user_define2 = new GridColumn();
            col3_user_define3 = new GridColumn();
            col3_user_define1 = new GridColumn();
            col3_user_define4 = new GridColumn();
            dataview3 = new TableView();

            // 탭 4
            cmbSumType4 = new MjComboBox();
            // Tab four's sum type combo and its three check boxes each get a handler named for tab
            // four.
            cmbSumType4.SelectionChanged += cmbSumType4_SelectionChanged;
            chkTradeStop = new System.Windows.Controls.CheckBox();
            chkTradeStop.Click += chkTradeStop_Click;
            chkSubTotalHide4 = new System.Windows.Controls.CheckBox();
            chkSubTotalHide4.Click += chkSubTotalHide4_Click;
            dpStockShow4 = new System.Windows.Controls.DockPanel();
            chkStockShow4 = new System.Windows.Controls.CheckBox();
            chkStockShow4.Click += chkStockShow4_Click;

            dataGrid4 = new MjDataGrid();
            dataGrid4.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col4_wonjang = new GridColumn();
            col4_wonjangName = new GridColumn();
            col4_pcode = new GridColumn();
            col4_pname = new GridColumn();
            dataview4 = new TableView();

            // 탭 5
            cmbSumType5 = new MjComboBox();
            // Tab five reuses cmbSumType4_SelectionChanged, chkTradeStop_Click,
            // chkSubTotalHide4_Click and chkStockShow4_Click, so each of those handlers runs for
            // controls on both tabs.
            cmbSumType5.SelectionChanged += cmbSumType4_SelectionChanged;
            chkTradeStop5 = new System.Windows.Controls.CheckBox();
            chkTradeStop5.Click += chkTradeStop_Click;
            chkSubTotalHide5 = new System.Windows.Controls.CheckBox();
            chkSubTotalHide5.Click += chkSubTotalHide4_Click;
            dpStockShow5 = new System.Windows.Controls.DockPanel();
            chkStockShow5 = new System.Windows.Controls.CheckBox();
            chkStockShow5.Click += chkStockShow4_Click;

            // dataGrid5 is wired like dataGrid4, through the shared unbound column handler only.
            dataGrid5 = new MjDataGrid();
            dataGrid5.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col5_wonjang = new GridColumn();
            col5_wonjangName = new GridColumn();
            col5_pcode = new GridColumn();
            col5_pname = new GridColumn();
            col5_jegoPrice = new GridColumn();
            dataview5 = new TableView();

            // 탭 6
            cmbSumType6 = new MjComboBox();
            // Tab six's sum type and order-by combos run the handlers whose names carry the number
            // five.
            cmbSumType6.SelectionChanged += cmbSumType5_SelectionChanged;
            cmbOrderBy6 = new MjComboBox();
            cmbOrderBy6.SelectionChanged += cmbOrderBy5_SelectionChanged;
            radioPrice6 = new System.Windows.Controls.RadioButton();
            radioPrice6.Click += radioPrice_Click;
            radioQty6 = new System.Windows.Controls.RadioButton();
            radioQty6.Click += radioPrice_Click;
            // chkIncVat6, chkIncVat7 and chkIncVat12 all run chkIncVat_Click.
            chkIncVat6 = new System.Windows.Controls.CheckBox();
            chkIncVat6.Click += chkIncVat_Click;
            // dpDname6 and cmbDname6 get no handlers, so changing cmbDname6 raises nothing wired
            // here.
            dpDname6 = new System.Windows.Controls.DockPanel();
            cmbDname6 = new MjComboBox();

            dataGrid6 = new MjDataGrid();
            dataGrid6.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col6_wonjang = new GridColumn();
            col6_wonjangName = new GridColumn();
            col6_pcode = new GridColumn();
            col6_pname = new GridColumn();
            col6_saleprice = new GridColumn();
            col6_qty = new GridColumn();
            col6_jegoPriceTotal = new GridColumn();
            col6_buyprice = new GridColumn();
            col6_user_define5 = new GridColumn();
            col6_user_define2 = new GridColumn();
            col6_user_define3 = new GridColumn();
            col6_user_define1 = new GridColumn();
            col6_user_define4 = new GridColumn();
            dataview6 = new TableView();

            // 주별 탭
            HeaderWeek = new System.Windows.Controls.TabItem();
            // The weekly tab's order-by combo runs cmbOrderBy12_SelectionChanged.
            cmbOrderBy7 = new MjComboBox();
            cmbOrderBy7.SelectionChanged += cmbOrderBy12_SelectionChanged;
            radioPrice17 = new System.Windows.Controls.RadioButton();
            radioPrice17.Click += radioPrice_Click;
            radioQty7 = new System.Windows.Controls.RadioButton();
            radioQty7.Click += radioPrice_Click;
            chkIncVat7 = new System.Windows.Controls.CheckBox();
            chkIncVat7.Click += chkIncVat_Click;
            // chkAllProduct7 is the only control wired to chkAllProduct_Click.
            chkAllProduct7 = new System.Windows.Controls.CheckBox();
            chkAllProduct7.Click += chkAllProduct_Click;
            dpDname7 = new System.Windows.Controls.DockPanel();
            // cmbDname7, like cmbDname6, is created without a handler.
            cmbDname7 = new MjComboBox();

            // dataGrid7's view is created with no handlers, like the other views after tab two.
            dataGrid7 = new MjDataGrid();
            dataGrid7.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col7_wonjang = new GridColumn();
            col7_wonjangName = new GridColumn();
            col7_user_define2 = new GridColumn();
            col7_user_define3 = new GridColumn();
            col7_pcode = new GridColumn();
            col7_pname = new GridColumn();
            col7_jegoPrice = new GridColumn();
            col7_qty = new GridColumn();
            col7_jegoPriceTotal = new GridColumn();
            dataview7 = new TableView();

            // 탭 8
            cmbSumType8 = new MjComboBox();
            // Tab eight runs the handlers whose names carry the number six: cmbSumType6,
            // cmbOrderBy6 and chkSubTotalHide6.
            cmbSumType8.SelectionChanged += cmbSumType6_SelectionChanged;
            cmbOrderBy8 = new MjComboBox();
            cmbOrderBy8.SelectionChanged += cmbOrderBy6_SelectionChanged;
            chkSubTotalHide8 = new System.Windows.Controls.CheckBox();
            chkSubTotalHide8.Click += chkSubTotalHide6_Click;

            dataGrid8 = new MjDataGrid();
            dataGrid8.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col8_user_define2 = new GridColumn();
            col8_user_define3 = new GridColumn();
            col8_jegoPrice = new GridColumn();
            dataview8 = new TableView();

            // 탭 9
            tab7 = new System.Windows.Controls.TabItem();
            // Tab nine's order-by combo runs cmbOrderBy7_SelectionChanged. The group type and
            // group detail combos have their own handlers.
            cmbOrderBy9 = new MjComboBox();
            cmbOrderBy9.SelectionChanged += cmbOrderBy7_SelectionChanged;
            cmbGroupType9 = new MjComboBox();
            cmbGroupType9.SelectionChanged += cmbGroupType_SelectionChanged;
            cmbGroupDetail9 = new MjComboBox();
            cmbGroupDetail9.SelectionChanged += cmbGroupDetail_SelectionChanged;
            // chkIncludeZero9 is the only control wired to chkIncludeZero_Click.
            chkIncludeZero9 = new System.Windows.Controls.CheckBox();
            chkIncludeZero9.Click += chkIncludeZero_Click;

            dataGrid9 = new MjDataGrid();
            dataGrid9.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col9_name = new GridColumn();
            col9_wonjang = new GridColumn();
            col9_wonjangName = new GridColumn();
            col9_pce_bcode1 = new GridColumn();
            col9_pname = new GridColumn();
            col9_qty = new GridColumn();
            col9_jegoPrice = new GridColumn();
            dataview9 = new TableView();

            // 탭 10
            tab8 = new System.Windows.Controls.TabItem();
            // Tab ten's radio pair shares radioPrice_Click, and chkIncVat12 shares chkIncVat_Click
            // with tabs six and seven.
            radioPrice11 = new System.Windows.Controls.RadioButton();
            radioPrice11.Click += radioPrice_Click;
            radioQty11 = new System.Windows.Controls.RadioButton();
            radioQty11.Click += radioPrice_Click;
            chkIncVat12 = new System.Windows.Controls.CheckBox();
            chkIncVat12.Click += chkIncVat_Click;

            dataGrid10 = new MjDataGrid();
            dataGrid10.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col10_section = new GridColumn();
            col10_pcode = new GridColumn();
            col10_pname = new GridColumn();
            col10_salePrice = new GridColumn();
            col10_qty = new GridColumn();
            col10_jegoPrice = new GridColumn();
            dataview10 = new TableView();

            // 탭 11
            tab9 = new System.Windows.Controls.TabItem();
            // dataGrid11 and its columns are created with no handlers at all.
            dataGrid11 = new MjDataGrid();
            col11_wonjang = new GridColumn();
            col11_wonjangName = new GridColumn();
            col11_storePrice1 = new GridColumn();
            col11_storePrice2 = new GridColumn();
            col11_total_price = new GridColumn();
            col11_total_price2 = new GridColumn();
            col11_total_price3 = new GridColumn();
            col11_total_price_Bottle = new GridColumn();
            dataview11 = new TableView();

            // 탭 12
            tab10 = new System.Windows.Controls.TabItem();
            // Tab twelve's two check boxes each have their own Click handler. txtRankQty next gets
            // none.
            chkOverpriceExp = new System.Windows.Controls.CheckBox();
            chkOverpriceExp.Click += chkOverpriceExp_Click;
            chkRankYn = new System.Windows.Controls.CheckBox();
            chkRankYn.Click += chkRankYn_Click;
            txtRankQty = new MjNumericBox();

            dataGrid12 = new MjDataGrid();
            dataGrid12.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            // This PreviewKeyDown is on the grid, not on dataview12, so it tunnels from the grid
            // level.
            dataGrid12.PreviewKeyDown += dataGrid12_PreviewKeyDown;
            col12_wonjang = new GridColumn();
            col12_wonjangName = new GridColumn();
            col12_pcode = new GridColumn();
            col12_pname = new GridColumn();
            col12_saleprice = new GridColumn();
            col12_jangbuQty = new GridColumn();
            col12_jangbuPrice = new GridColumn();
            col12_realQty = new GridColumn();
            col12_realPrice = new GridColumn();
            col12_overQty = new GridColumn();
            col12_overPrice = new GridColumn();

            dataview12 = new TableView();
            // dataview12 gets its own RowDoubleClick handler, separate from the one shared by tabs
            // one and two.
            dataview12.RowDoubleClick += dataview12_RowDoubleClick;

            // 탭 13
            tab11 = new System.Windows.Controls.TabItem();
            dataGrid13 = new MjDataGrid();
            // dataGrid13 shares the unbound column handler, while dataview13 gets no handlers.
            dataGrid13.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            col13_wonjang = new GridColumn();
            col13_wonjangName = new GridColumn();
            col13_jangbuQty = new GridColumn();
            col13_jangbuPrice = new GridColumn();
            col13_realQty = new GridColumn();
            col13_realPrice = new GridColumn();
            col13_overQty = new GridColumn();
            col13_overPrice = new GridColumn();
            dataview13 = new TableView();
        }

        #endregion

    }
}
