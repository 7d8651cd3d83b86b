/*
 * Builds the order-management window's control tree in code. A top button bar and office combo sit
 * above a tab control with one tab per marketplace, and each tab is a dock layout manager hosting
 * a single layout panel. The Naver, 11st and Coupang tabs put a search bar above a many-column
 * grid, and they share the store-combo, help, grid-key and row double-click handlers. The ESM,
 * Interpark and Obrora tabs hold only a two-column grid. After every tab is built,
 * SetColumnFieldNames walks the instance fields by reflection and binds each GridColumn to a row
 * field taken from its own variable name.
 */
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Utils;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// OMOrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMOrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Root panel, set as the window's Content. The top bar is added first and docked to the
        /// top, and the tab control is added last, so it fills the rest.
        /// </summary>
        internal System.Windows.Controls.DockPanel backPanel;
        internal System.Windows.Controls.Button btnOption;
        internal System.Windows.Controls.Button btnSaleLink;
        internal System.Windows.Controls.Button btnOrderLink;
        internal System.Windows.Controls.Button btnDel;
        internal System.Windows.Controls.Button btnQuery;
        internal System.Windows.Controls.Button btnClose;
        internal System.Windows.Controls.ComboBox cmbOfficeCategory;
        /// <summary>
        /// Tab order follows the order of the Initialize*Tab calls: Naver 0, ESM 1, 11st 2,
        /// Interpark 3, Coupang 4, Obrora 5. Changing that call order shifts every tab index.
        /// </summary>
        internal System.Windows.Controls.TabControl myTabCtrl;

        /// <summary>
        /// Naver tab: a search bar with store, date and status pickers sits above the order grid.
        /// </summary>
        internal System.Windows.Controls.TabItem TabNaver;
        internal System.Windows.Controls.DockPanel dckNaver;
        internal DockLayoutManager dockManager_Naver;
        internal LayoutPanel lap_Naver;
        internal System.Windows.Controls.DockPanel dplStoreName_Naver;
        internal MjComboBox cmbStoreName_Naver;
        internal MjDateEdit dtpDate_Naver;
        internal System.Windows.Controls.Button btnHelp_Naver;
        internal MjComboBox cmbOrderStatus_Naver;
        internal MjDataGrid dataGrid_Naver;
        /// <summary>
        /// Every GridColumn field gets its FieldName from its own variable name in
        /// SetColumnFieldNames. Renaming a field here changes which row field the column shows; for
        /// example, colN_p_quantity binds "p_quantity".
        /// </summary>
        internal GridColumn colN_sale_trans;
        internal GridColumn colN_order_trans;
        internal GridColumn colN_orderDate;
        internal GridColumn colN_o_orderId;
        internal GridColumn colN_lastChangedType;
        /// <summary>
        /// Editor settings attached to colN_lastChangedType by AddComboSettings, so that column's
        /// cells are edited and shown through a combo box.
        /// </summary>
        internal ComboBoxEditSettings cmbLastChangedType;
        internal GridColumn colN_p_productOrderStatus;
        internal ComboBoxEditSettings cmbProductOrderStatus;
        internal GridColumn colN_p_placeOrderStatus;
        internal ComboBoxEditSettings cmbPlaceOrderStatus;
        internal GridColumn colN_p_productName;
        internal GridColumn colN_p_quantity;
        internal GridColumn colN_p_unitPrice;
        internal GridColumn colN_p_optionPrice;
        internal GridColumn colN_p_totalProductAmount;
        internal GridColumn colN_p_orderDiscountAmount;
        internal GridColumn colN_p_totalPaymentAmount;
        internal GridColumn colN_p_deliveryFeeAmount;
        internal GridColumn colN_p_sectionDeliveryFee;
        internal GridColumn colN_o_ordererNo;
        internal GridColumn colN_o_ordererId;
        internal GridColumn colN_o_ordererName;
        internal GridColumn colN_o_ordererTel;
        internal GridColumn colN_p_s_baseAddress;
        internal GridColumn colN_p_s_detailedAddress;
        internal GridColumn colN_p_s_zipCode;
        internal GridColumn colN_p_s_name;
        internal GridColumn colN_p_s_tel1;
        internal GridColumn colN_p_s_tel2;
        /// <summary>
        /// Only the prefix up to the first underscore is dropped, so this column binds "sale_midx"
        /// and colN_ord_midx binds "ord_midx".
        /// </summary>
        internal GridColumn colN_sale_midx;
        internal GridColumn colN_ord_midx;
        internal TableView dataview_Naver;

        /// <summary>
        /// ESM tab: no search bar; the grid is the layout panel's content.
        /// </summary>
        internal System.Windows.Controls.TabItem TabEsm;
        internal System.Windows.Controls.DockPanel dckEsm;
        internal DockLayoutManager dockManager_Esm;
        internal LayoutPanel lap_Esm;
        internal MjDataGrid dataGrid_Esm;
        internal GridColumn colE_code;
        internal GridColumn colE_pname;
        internal TableView dataview_Esm;

        /// <summary>
        /// 11st tab: the search bar picks between a date-range search and an order-number search.
        /// </summary>
        internal System.Windows.Controls.TabItem Tab11st;
        internal System.Windows.Controls.DockPanel dck11st;
        internal DockLayoutManager dockManager_11st;
        internal LayoutPanel lap_11st;
        internal System.Windows.Controls.DockPanel dplStoreName_11st;
        internal MjComboBox cmbStoreName_11st;
        internal MjComboBox cmbOrderStatus11st;
        /// <summary>
        /// Holds the two search-mode radio buttons. WPF groups radio buttons that share a parent,
        /// so checking one unchecks the other.
        /// </summary>
        internal System.Windows.Controls.DockPanel dplSearchGb;
        internal System.Windows.Controls.RadioButton rdo11st_Date;
        internal System.Windows.Controls.RadioButton rdo11st_OrdNo;
        /// <summary>
        /// Date-mode inputs: the date range and its help button.
        /// </summary>
        internal System.Windows.Controls.DockPanel dplDate;
        internal MjDateTerm dtpDate_11st;
        internal System.Windows.Controls.Button btnHelp_11st;
        /// <summary>
        /// Order-number-mode input.
        /// </summary>
        internal System.Windows.Controls.DockPanel dplOrderNo;
        internal MjTextBox txtOrderNo;
        internal MjDataGrid dataGrid_11st;
        internal GridColumn col11_sale_trans;
        internal GridColumn col11_order_trans;
        internal GridColumn col11_ordNo;
        internal GridColumn col11_ordPrdStat;
        internal ComboBoxEditSettings cmbOrdPrdStat;
        internal GridColumn col11_prdNm;
        internal GridColumn col11_ordQtySum;
        internal GridColumn col11_selPrc;
        internal GridColumn col11_ordOptWonStl;
        internal GridColumn col11_ordSumAmt;
        internal GridColumn col11_DscPrc;
        internal GridColumn col11_ordSumPayAmt;
        internal GridColumn col11_dlvCst;
        internal GridColumn col11_dlvCstType;
        internal ComboBoxEditSettings cmbDlvCstType;
        internal GridColumn col11_ordStlEndDt;
        internal GridColumn col11_memNo;
        internal GridColumn col11_memID;
        internal GridColumn col11_ordNm;
        internal GridColumn col11_ordTlphnNo;
        internal GridColumn col11_rcvrBaseAddr;
        internal GridColumn col11_rcvrDtlsAddr;
        internal GridColumn col11_rcvrMailNo;
        internal GridColumn col11_rcvrNm;
        internal GridColumn col11_rcvrPrtblNo;
        internal GridColumn col11_rcvrTlphn;
        internal GridColumn col11_ordDt;
        internal GridColumn col11_dlvEndDt;
        internal GridColumn col11_pocnfrmDt;
        internal GridColumn col11_cnTrtEndDt;
        internal GridColumn col11_sale_midx;
        internal GridColumn col11_ord_midx;
        internal TableView dataview_11st;

        /// <summary>
        /// Interpark tab: built like the ESM tab, with a two-column grid as the panel content.
        /// </summary>
        internal System.Windows.Controls.TabItem TabInterpark;
        internal System.Windows.Controls.DockPanel dckInterpark;
        internal DockLayoutManager dockManager_Interpark;
        internal LayoutPanel lap_Interpark;
        internal MjDataGrid dataGrid_Interpark;
        internal GridColumn colInter_code;
        internal GridColumn colInter_pname;
        internal TableView dataview_Interpark;

        /// <summary>
        /// Coupang tab: the search bar has a store picker, a from/to creation-date pair and a
        /// status picker.
        /// </summary>
        internal System.Windows.Controls.TabItem TabCoupang;
        internal System.Windows.Controls.DockPanel dckCoupang;
        internal DockLayoutManager dockManager_Coupang;
        internal LayoutPanel lap_Coupang;
        internal System.Windows.Controls.DockPanel dplStoreName_Coupang;
        internal MjComboBox cmbStoreName_Coupang;
        internal MjDateEdit dtpCreatedAtFrom_Coupang;
        internal MjDateEdit dtpCreatedAtTo_Coupang;
        internal MjComboBox cmbOrderStatus_Coupang;
        internal MjDataGrid dataGrid_Coupang;
        internal GridColumn colC_sale_trans;
        internal GridColumn colC_order_trans;
        /// <summary>
        /// The prefix here is "colCoupang", while the first two columns use "colC". Both lose
        /// everything up to the first underscore, so this column binds "shipmentBoxId".
        /// </summary>
        internal GridColumn colCoupang_shipmentBoxId;
        internal GridColumn colCoupang_orderId;
        internal GridColumn colCoupang_orderedAt;
        internal GridColumn colCoupang_ordererName;
        internal GridColumn colCoupang_orderer_safeNumber;
        internal GridColumn colCoupang_ordererNumber;
        internal GridColumn colCoupang_paidAt;
        internal GridColumn colCoupang_status;
        internal ComboBoxEditSettings cmbCoupangStatus;
        internal GridColumn colCoupang_parcelPrintMessage;
        internal GridColumn colCoupang_shippingPrice;
        internal GridColumn colCoupang_remotePrice;
        internal GridColumn colCoupang_remoteArea;
        internal GridColumn colCoupang_splitShipping;
        internal GridColumn colCoupang_ableSplitShipping;
        internal GridColumn colCoupang_receiver_name;
        internal GridColumn colCoupang_receiver_safeNumber;
        internal GridColumn colCoupang_receiver_number;
        internal GridColumn colCoupang_receiver_poseCode;
        internal GridColumn colCoupang_receiver_add;
        internal GridColumn colCoupang_vendorItemNames;
        internal GridColumn colCoupang_totalShippingCount;
        internal GridColumn colCoupang_totalCancelCount;
        internal GridColumn colCoupang_totalHoldCountForCancel;
        internal GridColumn colCoupang_totalOrderPrice;
        internal GridColumn colCoupang_totalDiscountPrice;
        /// <summary>
        /// After the prefix is stripped, "oversea_personalCustomsClearanceCode" is remapped in
        /// SetColumnFieldNames to the row's camel-case name.
        /// </summary>
        internal GridColumn colCoupang_oversea_personalCustomsClearanceCode;
        internal GridColumn colCoupang_oversea_ordererPhoneNumber;
        internal GridColumn colCoupang_shipmentCompanyName;
        internal GridColumn colCoupang_invoiceNumber;
        internal GridColumn colCoupang_inTrasitDateTime;
        internal GridColumn colCoupang_deliveredDate;
        internal GridColumn colCoupang_refer;
        internal TableView dataview_Coupang;

        /// <summary>
        /// Obrora tab fields, laid out like the ESM and Interpark tabs.
        /// </summary>
        internal System.Windows.Controls.TabItem TabObrora;
        internal System.Windows.Controls.DockPanel dckObrora;
        internal DockLayoutManager dockManager_Obrora;
        internal LayoutPanel lap_Obrora;
        internal MjDataGrid dataGrid_Obrora;
        internal GridColumn colObrora_code;
        internal GridColumn colObrora_pname;
        internal TableView dataview_Obrora;

        /// <summary>
        /// Creates the whole control tree and hooks the window's Loaded, ContentRendered, Closing
        /// and PreviewKeyDown events. The top bar is added to backPanel before the tab control,
        /// because the DockPanel's last child fills the remaining space. The six tab builders run
        /// in display order. SetColumnFieldNames must run after all of them, because before that
        /// the column fields are still null and would be skipped.
        /// </summary>
        private void InitializeComponent()
        {
            backPanel = new System.Windows.Controls.DockPanel();
            Content = backPanel;
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            PreviewKeyDown += Window_PreviewKeyDown;

            System.Windows.Controls.StackPanel topBar = AddSearchBar(backPanel);

            btnOption = new System.Windows.Controls.Button();
            btnOption.Click += btnOption_Click;
            topBar.Children.Add(btnOption);

            btnSaleLink = new System.Windows.Controls.Button();
            btnSaleLink.Click += btnSaleLink_Click;
            topBar.Children.Add(btnSaleLink);

            btnOrderLink = new System.Windows.Controls.Button();
            btnOrderLink.Click += btnOrderLink_Click;
            topBar.Children.Add(btnOrderLink);

            btnDel = new System.Windows.Controls.Button();
            btnDel.Click += btnDel_Click;
            topBar.Children.Add(btnDel);

            btnQuery = new System.Windows.Controls.Button();
            btnQuery.Click += btnQuery_Click;
            topBar.Children.Add(btnQuery);

            btnClose = new System.Windows.Controls.Button();
            btnClose.Click += btnClose_Click;
            topBar.Children.Add(btnClose);

            cmbOfficeCategory = new System.Windows.Controls.ComboBox();
            cmbOfficeCategory.SelectionChanged += cmbOfficeCategory_SelectionChanged;
            topBar.Children.Add(cmbOfficeCategory);

            myTabCtrl = new System.Windows.Controls.TabControl();
            myTabCtrl.SelectionChanged += myTabCtrl_SelectionChanged;
            backPanel.Children.Add(myTabCtrl);

            InitializeNaverTab();
            InitializeEsmTab();
            Initialize11stTab();
            InitializeInterparkTab();
            InitializeCoupangTab();
            InitializeObroraTab();
            SetColumnFieldNames();
        }

        /// <summary>
        /// Each column shows the field its variable names after the grid's prefix (colN_p_quantity -> p_quantity, col11_ordNo ->
        /// ordNo), or the name the rows give that field where they name it otherwise: the Naver order date and discount
        /// (o_orderDate, o_orderDiscountAmount, as InitSpread_Naver and the sale transfer read them) and the Coupang orderer,
        /// receiver and oversea fields (ModCoupangWingMarketApi's ordererSafeNumber, receiverName...).
        /// </summary>
        private void SetColumnFieldNames()
        {
            // Keys are the names left after stripping the prefix; values are the names the rows
            // use. For example, "receiver_poseCode" becomes "receiverPostCode", while "p_quantity"
            // has no entry and binds unchanged.
            System.Collections.Generic.Dictionary<string, string> rowNames = new System.Collections.Generic.Dictionary<string, string>
            {
                { "orderDate", "o_orderDate" }, { "p_orderDiscountAmount", "o_orderDiscountAmount" },
                { "orderer_safeNumber", "ordererSafeNumber" }, { "receiver_name", "receiverName" }, { "receiver_safeNumber", "receiverSafeNumber" },
                { "receiver_number", "receiverNumber" }, { "receiver_poseCode", "receiverPostCode" }, { "receiver_add", "receiverAdd" },
                { "oversea_personalCustomsClearanceCode", "overseaPersonalCustomsClearanceCode" }, { "oversea_ordererPhoneNumber", "overseaOrdererPhoneNumber" },
            };
            // Instance and NonPublic together return the internal fields declared above. Public or
            // static GridColumn fields would not be visited.
            foreach (System.Reflection.FieldInfo field in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
            {
                // Buttons, panels, combo settings and table views are not GridColumns, so the `as`
                // cast yields null for them. A GridColumn field that is still unassigned also
                // yields null. Both cases are skipped.
                GridColumn column = field.GetValue(this) as GridColumn;
                if (column == null)
                    continue;
                // IndexOf finds the first underscore only, so colN_p_s_zipCode gives
                // "p_s_zipCode". A name with no underscore gives -1 + 1 = 0, and the whole field
                // name is kept.
                string name = field.Name.Substring(field.Name.IndexOf('_') + 1);
                // Uses the remapped row name when the stripped name is a key, otherwise the
                // stripped name itself. For example, colN_orderDate strips to "orderDate" and then
                // maps to "o_orderDate".
                column.FieldName = rowNames.ContainsKey(name) ? rowNames[name] : name;
            }
        }

        /// <summary>
        /// Naver tab: a tab holds a dock manager with one layout panel, and that panel's content is
        /// a search bar above the order grid.
        /// </summary>
        private void InitializeNaverTab()
        {
            // Added before the other tabs, so it sits at index 0.
            TabNaver = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(TabNaver);

            dckNaver = new System.Windows.Controls.DockPanel();
            TabNaver.Content = dckNaver;

            lap_Naver = new LayoutPanel();
            // Hooked before the panel is placed in its dock manager, so resize events from the
            // first layout are caught too.
            lap_Naver.SizeChanged += lap_Naver_SizeChanged;

            // Wraps the panel in a root LayoutGroup. The manager becomes the tab's only DockPanel
            // child and fills it.
            dockManager_Naver = AddDockManager(dckNaver, lap_Naver);
            // These handlers receive menu, start-docking and hidden events for lap_Naver, the
            // manager's only dock item.
            dockManager_Naver.ShowingMenu += dockManager_Naver_ShowingMenu;
            dockManager_Naver.DockItemStartDocking += dockManager_Naver_DockItemStartDocking;
            dockManager_Naver.DockItemHidden += dockManager_Naver_DockItemHidden;

            // Inner DockPanel: the search bar is docked to the top, and the grid is added last so
            // it fills the rest.
            System.Windows.Controls.DockPanel content = new System.Windows.Controls.DockPanel();
            lap_Naver.Content = content;

            // Must be added before the grid. Added after it, the bar would become the last child
            // and take the fill space.
            System.Windows.Controls.StackPanel searchBar = AddSearchBar(content);

            // Wrapper panel around the store combo; the 11st and Coupang tabs use the same layout.
            dplStoreName_Naver = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplStoreName_Naver);

            cmbStoreName_Naver = new MjComboBox();
            // The same handler serves the Naver, 11st and Coupang store combos, so the sender
            // tells them apart.
            cmbStoreName_Naver.SelectionChanged += cmbStoreName_SelectionChanged;
            dplStoreName_Naver.Children.Add(cmbStoreName_Naver);

            dtpDate_Naver = new MjDateEdit();
            searchBar.Children.Add(dtpDate_Naver);

            btnHelp_Naver = new System.Windows.Controls.Button();
            // Shared with btnHelp_11st.
            btnHelp_Naver.Click += btnHelp_Click;
            searchBar.Children.Add(btnHelp_Naver);

            // Unlike cmbOrderStatus11st, this combo has no SelectionChanged handler.
            cmbOrderStatus_Naver = new MjComboBox();
            searchBar.Children.Add(cmbOrderStatus_Naver);

            dataGrid_Naver = new MjDataGrid();
            // Shared with the 11st and Coupang grids. The ESM, Interpark and Obrora grids get no
            // key handler.
            dataGrid_Naver.PreviewKeyDown += dataGrid_PreviewKeyDown;
            content.Children.Add(dataGrid_Naver);

            // Columns appear in the order they are added. Their FieldName stays empty until
            // SetColumnFieldNames runs.
            colN_sale_trans = AddColumn(dataGrid_Naver);
            colN_order_trans = AddColumn(dataGrid_Naver);
            colN_orderDate = AddColumn(dataGrid_Naver);
            colN_o_orderId = AddColumn(dataGrid_Naver);
            colN_lastChangedType = AddColumn(dataGrid_Naver);
            // Sets the column's EditSettings to a new combo editor and keeps a field for it.
            cmbLastChangedType = AddComboSettings(colN_lastChangedType);
            colN_p_productOrderStatus = AddColumn(dataGrid_Naver);
            cmbProductOrderStatus = AddComboSettings(colN_p_productOrderStatus);
            colN_p_placeOrderStatus = AddColumn(dataGrid_Naver);
            cmbPlaceOrderStatus = AddComboSettings(colN_p_placeOrderStatus);
            colN_p_productName = AddColumn(dataGrid_Naver);
            colN_p_quantity = AddColumn(dataGrid_Naver);
            colN_p_unitPrice = AddColumn(dataGrid_Naver);
            colN_p_optionPrice = AddColumn(dataGrid_Naver);
            colN_p_totalProductAmount = AddColumn(dataGrid_Naver);
            // Strips to "p_orderDiscountAmount", which SetColumnFieldNames remaps to
            // "o_orderDiscountAmount".
            colN_p_orderDiscountAmount = AddColumn(dataGrid_Naver);
            colN_p_totalPaymentAmount = AddColumn(dataGrid_Naver);
            colN_p_deliveryFeeAmount = AddColumn(dataGrid_Naver);
            colN_p_sectionDeliveryFee = AddColumn(dataGrid_Naver);
            colN_o_ordererNo = AddColumn(dataGrid_Naver);
            colN_o_ordererId = AddColumn(dataGrid_Naver);
            colN_o_ordererName = AddColumn(dataGrid_Naver);
            colN_o_ordererTel = AddColumn(dataGrid_Naver);
            colN_p_s_baseAddress = AddColumn(dataGrid_Naver);
            colN_p_s_detailedAddress = AddColumn(dataGrid_Naver);
            colN_p_s_zipCode = AddColumn(dataGrid_Naver);
            colN_p_s_name = AddColumn(dataGrid_Naver);
            colN_p_s_tel1 = AddColumn(dataGrid_Naver);
            colN_p_s_tel2 = AddColumn(dataGrid_Naver);
            colN_sale_midx = AddColumn(dataGrid_Naver);
            colN_ord_midx = AddColumn(dataGrid_Naver);

            // The view is created and attached after all columns. Its RowDoubleClick handler is
            // shared with the 11st and Coupang views.
            dataview_Naver = new TableView();
            dataview_Naver.RowDoubleClick += dataview_RowDoubleClick;
            dataGrid_Naver.View = dataview_Naver;
        }

        /// <summary>
        /// ESM tab: a dock manager around one panel whose content is the grid itself, with no
        /// search bar.
        /// </summary>
        private void InitializeEsmTab()
        {
            TabEsm = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(TabEsm);

            dckEsm = new System.Windows.Controls.DockPanel();
            TabEsm.Content = dckEsm;

            lap_Esm = new LayoutPanel();
            lap_Esm.SizeChanged += lap_Esm_SizeChanged;

            dockManager_Esm = AddDockManager(dckEsm, lap_Esm);
            dockManager_Esm.ShowingMenu += dockManager_Esm_ShowingMenu;
            dockManager_Esm.DockItemStartDocking += dockManager_Esm_DockItemStartDocking;
            dockManager_Esm.DockItemHidden += dockManager_Esm_DockItemHidden;

            dataGrid_Esm = new MjDataGrid();
            // No key or double-click handlers are hooked on this grid.
            lap_Esm.Content = dataGrid_Esm;

            // The two columns bind "code" and "pname" after the prefix is stripped.
            colE_code = AddColumn(dataGrid_Esm);
            colE_pname = AddColumn(dataGrid_Esm);

            dataview_Esm = new TableView();
            dataGrid_Esm.View = dataview_Esm;
        }

        /// <summary>
        /// 11st tab: like the Naver tab, but the search bar also chooses between date and
        /// order-number search.
        /// </summary>
        private void Initialize11stTab()
        {
            Tab11st = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(Tab11st);

            dck11st = new System.Windows.Controls.DockPanel();
            Tab11st.Content = dck11st;

            // Resize events go to lap_11st_SizeChanged, separate from the other tabs' panels.
            lap_11st = new LayoutPanel();
            lap_11st.SizeChanged += lap_11st_SizeChanged;

            dockManager_11st = AddDockManager(dck11st, lap_11st);
            dockManager_11st.ShowingMenu += dockManager_11st_ShowingMenu;
            dockManager_11st.DockItemStartDocking += dockManager_11st_DockItemStartDocking;
            dockManager_11st.DockItemHidden += dockManager_11st_DockItemHidden;

            System.Windows.Controls.DockPanel content = new System.Windows.Controls.DockPanel();
            lap_11st.Content = content;

            System.Windows.Controls.StackPanel searchBar = AddSearchBar(content);

            dplStoreName_11st = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplStoreName_11st);

            cmbStoreName_11st = new MjComboBox();
            // Shares cmbStoreName_SelectionChanged with the Naver and Coupang store combos.
            cmbStoreName_11st.SelectionChanged += cmbStoreName_SelectionChanged;
            dplStoreName_11st.Children.Add(cmbStoreName_11st);

            cmbOrderStatus11st = new MjComboBox();
            // The only order-status combo here with its own SelectionChanged handler.
            cmbOrderStatus11st.SelectionChanged += cmbOrderStatus11st_SelectionChanged;
            searchBar.Children.Add(cmbOrderStatus11st);

            dplSearchGb = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplSearchGb);

            rdo11st_Date = new System.Windows.Controls.RadioButton();
            // Both radio buttons use rdo11st_Click, so one handler reacts to either search mode.
            rdo11st_Date.Click += rdo11st_Click;
            dplSearchGb.Children.Add(rdo11st_Date);

            rdo11st_OrdNo = new System.Windows.Controls.RadioButton();
            rdo11st_OrdNo.Click += rdo11st_Click;
            dplSearchGb.Children.Add(rdo11st_OrdNo);

            // The date range and help button share one wrapper, separate from dplOrderNo, so each
            // search mode's inputs are one element.
            dplDate = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplDate);

            dtpDate_11st = new MjDateTerm();
            dplDate.Children.Add(dtpDate_11st);

            btnHelp_11st = new System.Windows.Controls.Button();
            // Same help handler as the Naver tab.
            btnHelp_11st.Click += btnHelp_Click;
            dplDate.Children.Add(btnHelp_11st);

            dplOrderNo = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplOrderNo);

            txtOrderNo = new MjTextBox();
            dplOrderNo.Children.Add(txtOrderNo);

            // Added after the search bar, so it is the last child and fills the panel.
            dataGrid_11st = new MjDataGrid();
            dataGrid_11st.PreviewKeyDown += dataGrid_PreviewKeyDown;
            content.Children.Add(dataGrid_11st);

            col11_sale_trans = AddColumn(dataGrid_11st);
            col11_order_trans = AddColumn(dataGrid_11st);
            // Binds "ordNo"; the prefix "col11" is dropped along with its underscore.
            col11_ordNo = AddColumn(dataGrid_11st);
            col11_ordPrdStat = AddColumn(dataGrid_11st);
            // Combo editor for the order-product status column.
            cmbOrdPrdStat = AddComboSettings(col11_ordPrdStat);
            col11_prdNm = AddColumn(dataGrid_11st);
            col11_ordQtySum = AddColumn(dataGrid_11st);
            col11_selPrc = AddColumn(dataGrid_11st);
            col11_ordOptWonStl = AddColumn(dataGrid_11st);
            col11_ordSumAmt = AddColumn(dataGrid_11st);
            col11_DscPrc = AddColumn(dataGrid_11st);
            col11_ordSumPayAmt = AddColumn(dataGrid_11st);
            col11_dlvCst = AddColumn(dataGrid_11st);
            col11_dlvCstType = AddColumn(dataGrid_11st);
            // Combo editor for the delivery-cost type column.
            cmbDlvCstType = AddComboSettings(col11_dlvCstType);
            col11_ordStlEndDt = AddColumn(dataGrid_11st);
            col11_memNo = AddColumn(dataGrid_11st);
            col11_memID = AddColumn(dataGrid_11st);
            col11_ordNm = AddColumn(dataGrid_11st);
            col11_ordTlphnNo = AddColumn(dataGrid_11st);
            col11_rcvrBaseAddr = AddColumn(dataGrid_11st);
            col11_rcvrDtlsAddr = AddColumn(dataGrid_11st);
            col11_rcvrMailNo = AddColumn(dataGrid_11st);
            col11_rcvrNm = AddColumn(dataGrid_11st);
            col11_rcvrPrtblNo = AddColumn(dataGrid_11st);
            col11_rcvrTlphn = AddColumn(dataGrid_11st);
            col11_ordDt = AddColumn(dataGrid_11st);
            col11_dlvEndDt = AddColumn(dataGrid_11st);
            col11_pocnfrmDt = AddColumn(dataGrid_11st);
            col11_cnTrtEndDt = AddColumn(dataGrid_11st);
            col11_sale_midx = AddColumn(dataGrid_11st);
            col11_ord_midx = AddColumn(dataGrid_11st);

            dataview_11st = new TableView();
            // Row double-clicks go to the handler shared with the Naver and Coupang views.
            dataview_11st.RowDoubleClick += dataview_RowDoubleClick;
            dataGrid_11st.View = dataview_11st;
        }

        /// <summary>
        /// Interpark tab: same shape as the ESM tab.
        /// </summary>
        private void InitializeInterparkTab()
        {
            TabInterpark = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(TabInterpark);

            dckInterpark = new System.Windows.Controls.DockPanel();
            TabInterpark.Content = dckInterpark;

            lap_Interpark = new LayoutPanel();
            lap_Interpark.SizeChanged += lap_Interpark_SizeChanged;

            dockManager_Interpark = AddDockManager(dckInterpark, lap_Interpark);
            dockManager_Interpark.ShowingMenu += dockManager_Interpark_ShowingMenu;
            dockManager_Interpark.DockItemStartDocking += dockManager_Interpark_DockItemStartDocking;
            dockManager_Interpark.DockItemHidden += dockManager_Interpark_DockItemHidden;

            dataGrid_Interpark = new MjDataGrid();
            // The grid is the panel's direct content and has no key or double-click handler.
            lap_Interpark.Content = dataGrid_Interpark;

            colInter_code = AddColumn(dataGrid_Interpark);
            colInter_pname = AddColumn(dataGrid_Interpark);

            dataview_Interpark = new TableView();
            dataGrid_Interpark.View = dataview_Interpark;
        }

        /// <summary>
        /// Coupang tab: like the Naver tab, but with a from/to date pair instead of one date.
        /// </summary>
        private void InitializeCoupangTab()
        {
            TabCoupang = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(TabCoupang);

            dckCoupang = new System.Windows.Controls.DockPanel();
            TabCoupang.Content = dckCoupang;

            lap_Coupang = new LayoutPanel();
            lap_Coupang.SizeChanged += lap_Coupang_SizeChanged;

            dockManager_Coupang = AddDockManager(dckCoupang, lap_Coupang);
            dockManager_Coupang.ShowingMenu += dockManager_Coupang_ShowingMenu;
            dockManager_Coupang.DockItemStartDocking += dockManager_Coupang_DockItemStartDocking;
            dockManager_Coupang.DockItemHidden += dockManager_Coupang_DockItemHidden;

            System.Windows.Controls.DockPanel content = new System.Windows.Controls.DockPanel();
            lap_Coupang.Content = content;

            System.Windows.Controls.StackPanel searchBar = AddSearchBar(content);

            dplStoreName_Coupang = new System.Windows.Controls.DockPanel();
            searchBar.Children.Add(dplStoreName_Coupang);

            cmbStoreName_Coupang = new MjComboBox();
            cmbStoreName_Coupang.SelectionChanged += cmbStoreName_SelectionChanged;
            dplStoreName_Coupang.Children.Add(cmbStoreName_Coupang);

            // Start of the creation-date range.
            dtpCreatedAtFrom_Coupang = new MjDateEdit();
            searchBar.Children.Add(dtpCreatedAtFrom_Coupang);

            // End of the creation-date range.
            dtpCreatedAtTo_Coupang = new MjDateEdit();
            searchBar.Children.Add(dtpCreatedAtTo_Coupang);

            cmbOrderStatus_Coupang = new MjComboBox();
            searchBar.Children.Add(cmbOrderStatus_Coupang);

            dataGrid_Coupang = new MjDataGrid();
            // Shares dataGrid_PreviewKeyDown with the Naver and 11st grids.
            dataGrid_Coupang.PreviewKeyDown += dataGrid_PreviewKeyDown;
            content.Children.Add(dataGrid_Coupang);

            // Binds "sale_trans", the same field name as the Naver and 11st transfer columns.
            colC_sale_trans = AddColumn(dataGrid_Coupang);
            colC_order_trans = AddColumn(dataGrid_Coupang);
            colCoupang_shipmentBoxId = AddColumn(dataGrid_Coupang);
            colCoupang_orderId = AddColumn(dataGrid_Coupang);
            colCoupang_orderedAt = AddColumn(dataGrid_Coupang);
            colCoupang_ordererName = AddColumn(dataGrid_Coupang);
            colCoupang_orderer_safeNumber = AddColumn(dataGrid_Coupang);
            colCoupang_ordererNumber = AddColumn(dataGrid_Coupang);
            colCoupang_paidAt = AddColumn(dataGrid_Coupang);
            colCoupang_status = AddColumn(dataGrid_Coupang);
            // Combo editor for the Coupang status column.
            cmbCoupangStatus = AddComboSettings(colCoupang_status);
            colCoupang_parcelPrintMessage = AddColumn(dataGrid_Coupang);
            colCoupang_shippingPrice = AddColumn(dataGrid_Coupang);
            colCoupang_remotePrice = AddColumn(dataGrid_Coupang);
            colCoupang_remoteArea = AddColumn(dataGrid_Coupang);
            colCoupang_splitShipping = AddColumn(dataGrid_Coupang);
            colCoupang_ableSplitShipping = AddColumn(dataGrid_Coupang);
            colCoupang_receiver_name = AddColumn(dataGrid_Coupang);
            colCoupang_receiver_safeNumber = AddColumn(dataGrid_Coupang);
            colCoupang_receiver_number = AddColumn(dataGrid_Coupang);
            // Strips to "receiver_poseCode", which maps to "receiverPostCode".
            colCoupang_receiver_poseCode = AddColumn(dataGrid_Coupang);
            colCoupang_receiver_add = AddColumn(dataGrid_Coupang);
            colCoupang_vendorItemNames = AddColumn(dataGrid_Coupang);
            colCoupang_totalShippingCount = AddColumn(dataGrid_Coupang);
            colCoupang_totalCancelCount = AddColumn(dataGrid_Coupang);
            colCoupang_totalHoldCountForCancel = AddColumn(dataGrid_Coupang);
            colCoupang_totalOrderPrice = AddColumn(dataGrid_Coupang);
            colCoupang_totalDiscountPrice = AddColumn(dataGrid_Coupang);
            colCoupang_oversea_personalCustomsClearanceCode = AddColumn(dataGrid_Coupang);
            colCoupang_oversea_ordererPhoneNumber = AddColumn(dataGrid_Coupang);
            colCoupang_shipmentCompanyName = AddColumn(dataGrid_Coupang);
            colCoupang_invoiceNumber = AddColumn(dataGrid_Coupang);
            colCoupang_inTrasitDateTime = AddColumn(dataGrid_Coupang);
            colCoupang_deliveredDate = AddColumn(dataGrid_Coupang);
            colCoupang_refer = AddColumn(dataGrid_Coupang);

            // Attached last, with the shared double-click handler.
            dataview_Coupang = new TableView();
            dataview_Coupang.RowDoubleClick += dataview_RowDoubleClick;
            dataGrid_Coupang.View = dataview_Coupang;
        }

        /// <summary>
        /// Obrora tab: built the same way as the ESM and Interpark tabs.
        /// </summary>
        private void InitializeObroraTab()
        {
            TabObrora = new System.Windows.Controls.TabItem();
            myTabCtrl.Items.Add(TabObrora);

            dckObrora = new System.Windows.Controls.DockPanel();
            TabObrora.Content = dckObrora;

            lap_Obrora = new LayoutPanel();
            lap_Obrora.SizeChanged += lap_Obrora_SizeChanged;

            dockManager_Obrora = AddDockManager(dckObrora, lap_Obrora);
            dockManager_Obrora.ShowingMenu += dockManager_Obrora_ShowingMenu;
            dockManager_Obrora.DockItemStartDocking += dockManager_Obrora_DockItemStartDocking;
            dockManager_Obrora.DockItemHidden += dockManager_Obrora_DockItemHidden;

            // Like the ESM and Interpark grids, this grid gets no key or double-click handler.
            dataGrid_Obrora = new MjDataGrid();
            lap_Obrora.Content = dataGrid_Obrora;

            colObrora_code = AddColumn(dataGrid_Obrora);
            colObrora_pname = AddColumn(dataGrid_Obrora);

            dataview_Obrora = new TableView();
            dataGrid_Obrora.View = dataview_Obrora;
        }

        /// <summary>
        /// Creates a horizontal StackPanel docked to the host's top edge and appends it to the
        /// host. Because a DockPanel fills with its last child by default, callers add the bar
        /// before the content meant to fill.
        /// </summary>
        private static System.Windows.Controls.StackPanel AddSearchBar(System.Windows.Controls.DockPanel host)
        {
            System.Windows.Controls.StackPanel bar = new System.Windows.Controls.StackPanel();
            bar.Orientation = System.Windows.Controls.Orientation.Horizontal;
            System.Windows.Controls.DockPanel.SetDock(bar, System.Windows.Controls.Dock.Top);
            host.Children.Add(bar);
            return bar;
        }

        /// <summary>
        /// Puts the single layout panel inside a new root LayoutGroup, makes that group the
        /// manager's LayoutRoot, and appends the manager to the host. Each tab therefore has
        /// exactly one dock item.
        /// </summary>
        private static DockLayoutManager AddDockManager(System.Windows.Controls.DockPanel host, LayoutPanel panel)
        {
            DockLayoutManager manager = new DockLayoutManager();
            LayoutGroup root = new LayoutGroup();
            root.Items.Add(panel);
            manager.LayoutRoot = root;
            host.Children.Add(manager);
            return manager;
        }

        /// <summary>
        /// Appends a new column to the grid, so the call order sets the column order. The column is
        /// returned without a FieldName; SetColumnFieldNames fills that in later from the field the
        /// result is stored in.
        /// </summary>
        private static GridColumn AddColumn(MjDataGrid grid)
        {
            GridColumn column = new GridColumn();
            grid.Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Replaces the column's EditSettings with a new ComboBoxEditSettings and returns it, so
        /// the caller can keep it in a field.
        /// </summary>
        private static ComboBoxEditSettings AddComboSettings(GridColumn column)
        {
            ComboBoxEditSettings settings = new ComboBoxEditSettings();
            column.EditSettings = settings;
            return settings;
        }
    }
}
