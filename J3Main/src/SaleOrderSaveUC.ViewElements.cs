/*
 * Builds the order screen's controls as field initializers, then InitializeComponent attaches
 * window, toolbar, master, delivery and grid handlers, gives some columns their editor settings
 * and adds the columns to dataGrid1. Column field names come from reflection. Every non-public
 * instance GridColumn field whose name starts with col_ is bound to the rest of its name, so
 * col_pname binds pname, and the color_* fields are named by hand. A few columns are then made
 * unbound, one extra column bound to jalvinix_lot is appended, the view is attached, and
 * PlaceElements runs last, when every field and column already exists.
 */
namespace J3Main
{
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Editors.Settings;
    using DevExpress.Xpf.Grid;
    using MjWpfControls;
    using J3Main.UserControls;

    /// <summary>
    /// 납품서 - 화면 구성 요소
    /// </summary>
    public partial class SaleOrderSaveUC
    {
        #region 상단 툴바
        /// <summary>
        /// Every control is created when the field is initialized, before InitializeComponent runs,
        /// so the handler wiring there never meets a null field.
        /// </summary>
        internal DockPanel backPanel = new DockPanel();
        /// <summary>
        /// These panels are plain containers; none of their events is wired in InitializeComponent.
        /// </summary>
        internal DockPanel rightPanel = new DockPanel();
        internal DockPanel toolbarPanel = new DockPanel();
        /// <summary>
        /// Each toolbar button is wired to its own Click handler in InitializeComponent, except the
        /// two Sel buttons and btnPriceInfo. A new button does nothing until a line there attaches
        /// a handler.
        /// </summary>
        internal Button btnClose = new Button();
        internal Button btnNew = new Button();
        internal Button btnFind = new Button();
        internal Button btnDelAll = new Button();
        internal Button btnPay = new Button();
        /// <summary>
        /// Caption TextBlocks such as this one have no events wired; they only carry text.
        /// </summary>
        internal TextBlock txtPayCaption = new TextBlock();
        internal Button btnSendEmail = new Button();
        internal Button btnWeblinkRegPrint = new Button();
        internal Button btnMultiPrint = new Button();
        internal Button btnPrint = new Button();
        internal Button btnReciptPrint = new Button();
        internal Button btnShare = new Button();
        internal Button btnhelp = new Button();
        internal Button btnBizMoashot_log = new Button();
        internal Button btnExcel = new Button();
        internal Button btnOption = new Button();
        internal Button btnCopy = new Button();
        internal Button btnCopyData = new Button();
        internal TextBlock txtCopyData = new TextBlock();
        internal Button btnEstimateSave = new Button();
        internal TextBlock txtEstimateSave = new TextBlock();
        internal Button btnExportToSaleAll = new Button();
        internal TextBlock txtEdit = new TextBlock();
        /// <summary>
        /// This button shares btnExportToSaleAll_Click with btnExportToSaleAll, so that handler
        /// must use the sender to tell a selected-rows export from an all-rows export.
        /// </summary>
        internal Button btnExportToSaleSel = new Button();
        internal Button btnNoExportToSaleAll = new Button();
        /// <summary>
        /// This button shares btnNoExportToSaleAll_Click with btnNoExportToSaleAll, so that handler
        /// has to tell the two apart by sender.
        /// </summary>
        internal Button btnNoExportToSaleSel = new Button();
        internal Button btnExportToSale2 = new Button();
        internal Button btnExportToBuyOrder = new Button();
        internal Button btnSaleLink = new Button();
        /// <summary>
        /// Image and TextBlock fields paired with a button give code a direct handle on that
        /// button's picture and label.
        /// </summary>
        internal Image ImgSaleLink = new Image();
        internal TextBlock txtSaleLink = new TextBlock();
        internal Button btnAllalorOrderDraft = new Button();
        internal TextBlock txtAllalorOrderDraft = new TextBlock();
        internal Button btnAllalorOrderDraft_New = new Button();
        internal TextBlock txtAllalorOrderDraft_New = new TextBlock();
        internal Button btnAllalorProforma = new Button();
        internal Button btnAllalorCommercial = new Button();
        internal Button btnPrint_ilogen = new Button();
        internal Button btnExportToMakeRequestAll = new Button();
        internal Button btnExportToMakePlanAll = new Button();
        internal Button btnExportToMakeOrdAll = new Button();
        internal Button btnDeadlineOrder = new Button();
        /// <summary>
        /// The separator has no events; as a field it can be reached from code, for example to
        /// change its Visibility.
        /// </summary>
        internal Separator sepMakeOrdBelnenor = new Separator();
        internal Button btnExportToMakeOrdBelnenorAll = new Button();
        internal Button btnExportToBuyAutoOrder = new Button();
        internal Button btnReturnAccept = new Button();
        internal Image ImgReturnAccept = new Image();
        internal TextBlock txtReturnAccept = new TextBlock();
        internal Button btnInvnMoveWork_Ch = new Button();
        internal Button btnTransOrder = new Button();
        internal Button btnSaleReq_Manual = new Button();
        /// <summary>
        /// This toggle button is wired to btnDetInfo_Click through Click, which fires on both
        /// checking and unchecking, so the handler runs on every toggle and must read IsChecked to
        /// know the new state.
        /// </summary>
        internal System.Windows.Controls.Primitives.ToggleButton btnPriceInfo = new System.Windows.Controls.Primitives.ToggleButton();
        #endregion

        #region 마스터 정보
        /// <summary>
        /// grid1 and its two row definitions have no handlers. Keeping the rows as fields lets code
        /// reach their heights directly.
        /// </summary>
        internal System.Windows.Controls.Grid grid1 = new System.Windows.Controls.Grid();
        internal RowDefinition rowDefMst = new RowDefinition();
        internal RowDefinition rowDef1 = new RowDefinition();
        internal StackPanel panelMaster = new StackPanel();
        internal StackPanel spMst = new StackPanel();
        internal Label lblClosingCaption = new Label();
        /// <summary>
        /// Single-line text fields on this screen are mostly handled on LostKeyboardFocus rather
        /// than on each keystroke, so an edit takes effect only when focus leaves the field.
        /// </summary>
        internal MjTextBox txtMidx = new MjTextBox();
        /// <summary>
        /// Holding the DockPanel as well as the control inside it gives code one handle on the
        /// whole group, for example for its Visibility.
        /// </summary>
        internal DockPanel dck_Belnenor_Status = new DockPanel();
        internal Label lab_Belnenor_Status = new Label();
        internal DockPanel dck_Return = new DockPanel();
        /// <summary>
        /// SelectionChanged also fires when the selection is changed from code, so the handler runs
        /// whenever a value is loaded into this combo as well as on user picks.
        /// </summary>
        internal MjComboBox cmbReturnyn_allalor = new MjComboBox();
        /// <summary>
        /// Its Click goes to btn_Return_Find_Click, separate from the SelectionChanged handler of
        /// the combo above.
        /// </summary>
        internal Button btn_Return_Find = new Button();
        internal Label lblBalanceCaption = new Label();
        /// <summary>
        /// Despite its txt prefix this is a Label, so it shows a value and takes no typing.
        /// </summary>
        internal Label txtBalance = new Label();
        internal StackPanel pnlPrintYn = new StackPanel();
        internal Label lblPrintYn = new Label();
        internal StackPanel pnlToolSmart = new StackPanel();
        /// <summary>
        /// Wired through Click rather than Checked or Unchecked, so setting IsChecked from code
        /// does not run chkReturnd_Click; only a user click does.
        /// </summary>
        internal CheckBox chkReturnd = new CheckBox();
        internal Label lblReturnUser = new Label();
        /// <summary>
        /// Both date editors report changes through EditValueChanged, each to its own handler,
        /// rather than on focus loss like the text boxes.
        /// </summary>
        internal MjDateEdit dtpOrdDate = new MjDateEdit();
        internal MjDateEdit dtpDlivDate = new MjDateEdit();
        internal DockPanel dck_Dealtime = new DockPanel();
        /// <summary>
        /// This is a DevExpress TextEdit rather than an MjTextBox, but it is handled on
        /// LostKeyboardFocus in the same way as the other text fields.
        /// </summary>
        internal DevExpress.Xpf.Editors.TextEdit txtDealtime = new DevExpress.Xpf.Editors.TextEdit();
        internal DockPanel pnlCustomer = new DockPanel();
        internal Button btnMemo = new Button();
        /// <summary>
        /// FindTypes is set in the initializer, so the lookup kind is fixed before
        /// InitializeComponent attaches AfterFind; a chosen result reaches fbCustomer_AfterFind.
        /// </summary>
        internal FindBox fbCustomer = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };
        internal DockPanel pnlProject = new DockPanel();
        internal FindBox fbProject = new FindBox { FindTypes = FindBox.FindBoxFindType.Project };
        /// <summary>
        /// Three FindBoxes use the Employees kind: fbEmployee, fbEmployee_Delivery and fbCreator.
        /// The first two have their own AfterFind handlers.
        /// </summary>
        internal FindBox fbEmployee = new FindBox { FindTypes = FindBox.FindBoxFindType.Employees };
        internal DockPanel dpEmployee_Delivery = new DockPanel();
        internal FindBox fbEmployee_Delivery = new FindBox { FindTypes = FindBox.FindBoxFindType.Employees };
        internal DockPanel dpAllalor_Invoiceno = new DockPanel();
        /// <summary>
        /// Focus loss here runs txtInvoiceno_moto_LostKeyboardFocus; the value is not handled while
        /// typing.
        /// </summary>
        internal MjTextBox txtInvoiceno_moto = new MjTextBox();
        internal DockPanel dpCp_del_status = new DockPanel();
        internal MjComboBox cmbCp_del_status = new MjComboBox();
        internal DockPanel dpBelnenor_DocNo = new DockPanel();
        /// <summary>
        /// The document number box is handled on focus loss, and btnDocNo next to it has a separate
        /// Click handler.
        /// </summary>
        internal MjTextBox txtBelnenor_DocNo = new MjTextBox();
        internal Button btnDocNo = new Button();
        /// <summary>
        /// No AfterFind handler is attached to fbCreator, so picking an employee here runs no
        /// handler in this class.
        /// </summary>
        internal FindBox fbCreator = new FindBox { FindTypes = FindBox.FindBoxFindType.Employees };
        internal DockPanel dpEmployee_Vehicle = new DockPanel();
        /// <summary>
        /// This is the only FindBox of the Vehicle kind; its result goes to fbVehicle_AfterFind.
        /// </summary>
        internal FindBox fbVehicle = new FindBox { FindTypes = FindBox.FindBoxFindType.Vehicle };
        internal MjComboBox cmbCp_combobigo = new MjComboBox();
        internal MjTextBox txtRemarks = new MjTextBox();
        /// <summary>
        /// Neither order-route combo has a SelectionChanged handler, so a pick in them runs no code
        /// by itself.
        /// </summary>
        internal MjComboBox cmbOrdRoute = new MjComboBox();
        internal MjComboBox cmbOrdRoute_Online = new MjComboBox();
        internal DockPanel pnlOrdState = new DockPanel();
        /// <summary>
        /// All five order-state radio buttons share rdoOrdStates_Click, so the handler has to work
        /// out the chosen state from the sender or the checked button. Adding a sixth state means
        /// wiring it to the same handler.
        /// </summary>
        internal RadioButton rdoOrdState0 = new RadioButton();
        /// <summary>
        /// Because the handler hangs on Click, checking one of these radio buttons from code does
        /// not run rdoOrdStates_Click; only a user click does.
        /// </summary>
        internal RadioButton rdoOrdState1 = new RadioButton();
        internal RadioButton rdoOrdState2 = new RadioButton();
        internal RadioButton rdoOrdState3 = new RadioButton();
        internal RadioButton rdoOrdState4 = new RadioButton();
        internal DockPanel dck_Attachment_moto = new DockPanel();
        /// <summary>
        /// The attachment box has no handler of its own; the three buttons after it each have a
        /// separate Click handler.
        /// </summary>
        internal MjTextBox txtAttachment_moto = new MjTextBox();
        internal Button btnPath = new Button();
        internal Button btnFileOpen = new Button();
        internal Button btnPathClear = new Button();
        internal DockPanel dck_Addfield2_moto = new DockPanel();
        /// <summary>
        /// These are Labels, which have no Click event, so they react through
        /// PreviewMouseDoubleClick. A single click does nothing.
        /// </summary>
        internal Label txtAddfield2_moto1 = new Label();
        internal Label txtAddfield2_moto2 = new Label();
        /// <summary>
        /// Unlike the moto1 and moto2 labels beside it, this label has no double-click handler.
        /// </summary>
        internal Label txtAddfield2_moto = new Label();
        internal DockPanel dck_Addfield1_moto = new DockPanel();
        internal Label txtAddfield1_moto1 = new Label();
        internal Label txtAddfield1_moto2 = new Label();
        internal Label txtAddfield1_moto = new Label();
        internal DockPanel dck_PurchaseType_Allalor = new DockPanel();
        /// <summary>
        /// Its SelectionChanged handler runs on any selection change, including one made from code.
        /// </summary>
        internal MjComboBox cmbPurchasetype_allalor = new MjComboBox();
        internal DockPanel dpBelnenor_CustNm = new DockPanel();
        /// <summary>
        /// The three text fields here are each handled on focus loss by their own handler.
        /// </summary>
        internal MjTextBox txtBelnenor_CustNm = new MjTextBox();
        internal DockPanel dpBelnenor_Addr = new DockPanel();
        internal MjTextBox txtBelnenor_Addr = new MjTextBox();
        internal DockPanel dck_Belnenor_Memo = new DockPanel();
        internal MjTextBox txtBelnenor_Memo = new MjTextBox();
        /// <summary>
        /// txtCeoName through txtEmail get no handlers in InitializeComponent, so typing in them
        /// runs no code by itself.
        /// </summary>
        internal MjTextBox txtCeoName = new MjTextBox();
        internal MjTextBox txtTelNo1 = new MjTextBox();
        internal MjTextBox txtHpNo = new MjTextBox();
        internal MjTextBox txtFaxNo = new MjTextBox();
        internal DockPanel dckRate = new DockPanel();
        internal MjTextBox txtDcRate = new MjTextBox();
        internal DockPanel dckEmail = new DockPanel();
        internal MjTextBox txtEmail = new MjTextBox();
        #endregion

        #region 합계
        internal System.Windows.Controls.Grid Grid_Sum = new System.Windows.Controls.Grid();
        /// <summary>
        /// The total fields are Labels, so they only display values; they take no input and raise
        /// no change events here.
        /// </summary>
        internal Label txtTotSupl = new Label();
        internal Label txtTotVat = new Label();
        internal Label txtTotDc = new Label();
        internal Label txtTotAmt = new Label();
        internal Label txtTotQty = new Label();
        /// <summary>
        /// The weight caption is a separate Label from the weight value in txtTotWt.
        /// </summary>
        internal Label lblTotWtLabel = new Label();
        internal Label txtTotWt = new Label();
        #endregion

        #region 배송 / 요청 정보
        /// <summary>
        /// Expanded and Collapsed are both wired to expander1_Expanded, so the handler runs in both
        /// directions and must read IsExpanded for the current state.
        /// </summary>
        internal Expander expander1 = new Expander();
        /// <summary>
        /// These row definitions stand beside the rows of the delivery and request area. They are
        /// kept as fields so the layout can be changed from code.
        /// </summary>
        internal RowDefinition rdf_ask1 = new RowDefinition();
        internal RowDefinition rdf_ask2 = new RowDefinition();
        /// <summary>
        /// Unlike fbCustomer, this second customer box has both AfterFind and LostKeyboardFocus
        /// handlers, so leaving it can run code even when no search result was chosen.
        /// </summary>
        internal FindBox fbCustomer2 = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };
        internal MjTextBox txtTrackingNumber = new MjTextBox();
        /// <summary>
        /// Each delivery button has its own Click handler; the tracking number box above it is
        /// handled on focus loss.
        /// </summary>
        internal Button btnTransInvoice = new Button();
        internal Button btnEdi_ilogen = new Button();
        /// <summary>
        /// The phone, address and transport message boxes are each handled by their own focus-loss
        /// handler.
        /// </summary>
        internal MjTextBox txtConsigneeTelno = new MjTextBox();
        internal MjTextBox txtConsigneeHpno = new MjTextBox();
        /// <summary>
        /// This zip code box has both PreviewKeyDown and LostKeyboardFocus handlers, so a key such
        /// as Enter can act before focus leaves. The two paths should stay consistent with each
        /// other.
        /// </summary>
        internal MjTextBox txtConsigneeZipcode = new MjTextBox();
        /// <summary>
        /// The zip code button has its own Click handler, separate from the two handlers on the zip
        /// code box.
        /// </summary>
        internal Button btnConsigneeZipCode = new Button();
        internal MjTextBox txtConsigneeAddrM = new MjTextBox();
        internal MjTextBox txtConsigneeAddrD = new MjTextBox();
        internal MjTextBox txtTransportMsg = new MjTextBox();
        internal DockPanel dck_ask1 = new DockPanel();
        /// <summary>
        /// Both request-type combos run their handler on every selection change, including one set
        /// from code.
        /// </summary>
        internal MjComboBox cmbAck_del_type = new MjComboBox();
        internal MjComboBox cmbAck_ship_type = new MjComboBox();
        /// <summary>
        /// These amounts are numeric boxes handled on LostKeyboardFocus, so a charge is taken up
        /// only once the user leaves the box.
        /// </summary>
        internal MjNumericBox txtAsk_price = new MjNumericBox();
        internal MjNumericBox txtAsk_ship_charge = new MjNumericBox();
        internal MjNumericBox txtAsk_special_charge = new MjNumericBox();
        internal MjNumericBox txtAsk_etc_charge = new MjNumericBox();
        /// <summary>
        /// The packing and memo boxes are text fields handled on focus loss, like the charges.
        /// </summary>
        internal MjTextBox txtAsk_packing = new MjTextBox();
        internal DockPanel dck_ask2 = new DockPanel();
        internal MjTextBox txtAsk_memo = new MjTextBox();
        /// <summary>
        /// The splitter has no events wired; it only lets the user resize the neighbouring rows.
        /// </summary>
        internal GridSplitter gdSplit2 = new GridSplitter();
        /// <summary>
        /// This row definition shares its name stem with dck_AllalorDcChange. As a field, its
        /// height can be changed from code.
        /// </summary>
        internal RowDefinition rdf_AllalorDcChange = new RowDefinition();
        #endregion

        #region 상세 툴바
        /// <summary>
        /// Each detail-toolbar button has its own Click handler, and none is shared.
        /// </summary>
        internal Button btnDel = new Button();
        internal Button btnRowInsert = new Button();
        internal Button btnDlivDateChange = new Button();
        internal Button btnProdInfo = new Button();
        internal DockPanel dckOfficeOut = new DockPanel();
        /// <summary>
        /// The out-side and in-side office and storehouse combos each have their own
        /// SelectionChanged handler, so the four selections are handled separately.
        /// </summary>
        internal MjComboBox cmbOffice_out = new MjComboBox();
        internal MjComboBox cmbStoreHouses_out = new MjComboBox();
        internal DockPanel dckOfficeIn = new DockPanel();
        internal MjComboBox cmbOffice_in = new MjComboBox();
        internal MjComboBox cmbStoreHouses_in = new MjComboBox();
        /// <summary>
        /// This button has its own handler, separate from btnInvnMoveWork_Ch in the top toolbar.
        /// </summary>
        internal Button btnInvnMoveWork = new Button();
        internal Image ImgInvnMoveWork = new Image();
        internal TextBlock txtInvnMoveWork = new TextBlock();
        internal Button btnExportOrder = new Button();
        internal Image ImgnExportOrder = new Image();
        internal TextBlock txtnExportOrder = new TextBlock();
        /// <summary>
        /// The confirm and cancel buttons go to separate handlers.
        /// </summary>
        internal Button btnWrapOK = new Button();
        internal Button btnWrapCancel = new Button();
        internal Button btnProdFilter = new Button();
        internal Button btnCustInfo = new Button();
        internal DockPanel dck_AllalorPriceChange = new DockPanel();
        /// <summary>
        /// The numeric boxes in this toolbar have no handlers of their own. Each is followed by a
        /// button with a Click handler, so typing alone runs no code.
        /// </summary>
        internal MjNumericBox txtChangeBuyPrice = new MjNumericBox();
        internal Button btnChangeBuyPrice = new Button();
        internal MjNumericBox txtChangeEtcPrice = new MjNumericBox();
        internal Button btnChangeEtcPrice = new Button();
        internal DockPanel dpDoorType = new DockPanel();
        internal MjComboBox cmbDoorType = new MjComboBox();
        /// <summary>
        /// The sort combo runs its handler on every selection change. One of its items is also held
        /// as the field below.
        /// </summary>
        internal MjComboBox cmbSort = new MjComboBox();
        /// <summary>
        /// This item is held as a field so code can reach this one entry of cmbSort directly.
        /// </summary>
        internal ComboBoxItem cbmCode2 = new ComboBoxItem();
        /// <summary>
        /// The stock Border and TextBlock have no events; they only display text.
        /// </summary>
        internal Border pnlStock = new Border();
        internal TextBlock txtStock = new TextBlock();
        internal DockPanel dck_AllalorDcChange = new DockPanel();
        /// <summary>
        /// The total and selection pairs, each with P1 and P2, have four separate button handlers;
        /// no shared handler has to tell them apart.
        /// </summary>
        internal MjNumericBox txtChangeTotalDcP1 = new MjNumericBox();
        internal Button btnChangeTotalDcP1 = new Button();
        internal MjNumericBox txtChangeTotalDcP2 = new MjNumericBox();
        internal Button btnChangeTotalDcP2 = new Button();
        internal MjNumericBox txtChangeSelDcP1 = new MjNumericBox();
        internal Button btnChangeSelDcP1 = new Button();
        internal MjNumericBox txtChangeSelDcP2 = new MjNumericBox();
        internal Button btnChangeSelDcP2 = new Button();
        #endregion

        #region 상품 그리드
        /// <summary>
        /// Columns are added to this grid in the order of the array in InitializeComponent, and
        /// that order is the grid's starting column order. Placing a new column in the array
        /// decides where it first shows. A column put in the array twice would be added to the
        /// collection twice.
        /// </summary>
        internal MjDataGrid dataGrid1 = new MjDataGrid();
        /// <summary>
        /// A column shows only if it is in the array passed to dataGrid1.Columns.Add. A col_ field
        /// left out still gets a FieldName from reflection but never appears in the grid.
        /// </summary>
        internal GridColumn col_progress = new GridColumn();
        /// <summary>
        /// This settings object is assigned as col_progress.EditSettings, so entries filled into it
        /// show up in that column's editor.
        /// </summary>
        internal ComboBoxEditSettings cmbColProgress = new ComboBoxEditSettings();
        /// <summary>
        /// The FieldName is the field name without col_, so col_pcode1 binds pcode1. Renaming a
        /// field silently rebinds its column to another data field.
        /// </summary>
        internal GridColumn col_pcode1 = new GridColumn();
        internal GridColumn col_pcode2 = new GridColumn();
        internal GridColumn col_pce_bcode1 = new GridColumn();
        internal GridColumn col_pce_bcode2 = new GridColumn();
        internal GridColumn col_pce_bcode3 = new GridColumn();
        internal GridColumn col_box_bcode1 = new GridColumn();
        internal GridColumn col_box_bcode2 = new GridColumn();
        internal GridColumn col_box_bcode3 = new GridColumn();
        /// <summary>
        /// Edits here pass through GridColumn_Pname_Validate, so a rejected product name never
        /// reaches CellValueChanged.
        /// </summary>
        internal GridColumn col_pname = new GridColumn();
        internal GridColumn col_pnorm = new GridColumn();
        internal GridColumn col_cp2201_lot = new GridColumn();
        internal GridColumn col_unit_det = new GridColumn();
        internal GridColumn col_packqty = new GridColumn();
        internal GridColumn col_bowlpackqty = new GridColumn();
        internal GridColumn col_box_qty = new GridColumn();
        internal GridColumn col_bowl_qty = new GridColumn();
        internal GridColumn col_pce_qty = new GridColumn();
        /// <summary>
        /// dataGrid1_CustomUnboundColumnData is wired on the grid, so any column here may get its
        /// values from that handler rather than from the row data.
        /// </summary>
        internal GridColumn col_qty = new GridColumn();
        internal GridColumn col_fish_qty = new GridColumn();
        internal GridColumn col_price = new GridColumn();
        internal GridColumn col_pricetype = new GridColumn();
        internal GridColumn col_box_price = new GridColumn();
        internal GridColumn col_dc = new GridColumn();
        internal GridColumn col_dc_bigo = new GridColumn();
        internal GridColumn col_sup_amt = new GridColumn();
        internal GridColumn col_vat = new GridColumn();
        internal GridColumn col_tot_amt = new GridColumn();
        internal GridColumn col_etc_price = new GridColumn();
        /// <summary>
        /// This column is made unbound with a Decimal type. Its values come from
        /// dataGrid1_CustomUnboundColumnData, which can tell it apart by its FieldName, etc_tot.
        /// </summary>
        internal GridColumn col_etc_tot = new GridColumn();
        internal GridColumn col_etc_bigo = new GridColumn();
        /// <summary>
        /// The tax type editor is a combo whose items come from cmbColTaxType.
        /// </summary>
        internal GridColumn col_tax_type = new GridColumn();
        /// <summary>
        /// This is assigned as col_tax_type.EditSettings, and its items decide what that column can
        /// show and accept.
        /// </summary>
        internal ComboBoxEditSettings cmbColTaxType = new ComboBoxEditSettings();
        internal GridColumn col_prod_wt = new GridColumn();
        internal GridColumn col_goods_cbm = new GridColumn();
        /// <summary>
        /// This column is unbound with a Decimal type even though its name speaks of remarks. Its
        /// FieldName keeps the exact case, delay_remarks_New.
        /// </summary>
        internal GridColumn col_delay_remarks_New = new GridColumn();
        internal GridColumn col_godo5_orderno_mast = new GridColumn();
        internal GridColumn col_cafe24_orderno_mast = new GridColumn();
        internal GridColumn col_invoiceno_det_moto = new GridColumn();
        internal GridColumn col_wrap_state2 = new GridColumn();
        internal GridColumn col_remarks = new GridColumn();
        internal GridColumn col_remarks2 = new GridColumn();
        /// <summary>
        /// This column's ButtonEditSettings and its button are built inside InitializeComponent and
        /// not kept as fields. The click is reached only through
        /// ButtonEditSettings_ReleaseNumButtonClick.
        /// </summary>
        internal GridColumn col_release_num = new GridColumn();
        /// <summary>
        /// The site and release number columns are plain bound columns apart from the release
        /// number button.
        /// </summary>
        internal GridColumn col_sitename = new GridColumn();
        internal GridColumn col_siteaddr = new GridColumn();
        /// <summary>
        /// This column gets a ButtonEditSettings whose DefaultButtonClick goes to
        /// ButtonEditSettings_DefaultButtonClick. That handler serves only this column; the
        /// return-code column has its own.
        /// </summary>
        internal GridColumn col_ord_status = new GridColumn();
        /// <summary>
        /// The date and quantity columns that follow get no editor settings here, so they use the
        /// grid's default editors.
        /// </summary>
        internal GridColumn col_dealdate = new GridColumn();
        internal GridColumn col_delivery_qty = new GridColumn();
        internal GridColumn col_cancel_qty = new GridColumn();
        internal GridColumn col_remainder_qty = new GridColumn();
        /// <summary>
        /// The FieldName is taken exactly as spelled, return_orgin, so the bound data must use that
        /// same spelling.
        /// </summary>
        internal GridColumn col_return_orgin = new GridColumn();
        /// <summary>
        /// This column has both a Validate handler and a default-button handler,
        /// ButtonEditSettings_DefaultAllalorButtonClick. Typed input goes through validation, while
        /// the button takes its own path.
        /// </summary>
        internal GridColumn col_returncode_allalor_name = new GridColumn();
        internal GridColumn col_returndetail_bigo = new GridColumn();
        /// <summary>
        /// The consignee name and zip code columns are checked through Validate handlers, so a
        /// rejected value stops the cell edit before CellValueChanged fires.
        /// </summary>
        internal GridColumn col_consignee_name = new GridColumn();
        /// <summary>
        /// Validation on this column and on the consignee name runs only for cell edits, not for
        /// the consignee fields in the delivery area above.
        /// </summary>
        internal GridColumn col_consignee_zipcode = new GridColumn();
        internal GridColumn col_consignee_addr_m = new GridColumn();
        internal GridColumn col_consignee_addr_d = new GridColumn();
        internal GridColumn col_consignee_telno = new GridColumn();
        internal GridColumn col_consignee_hpno = new GridColumn();
        internal GridColumn col_transport_msg = new GridColumn();
        /// <summary>
        /// This column's combo editor takes its items from cmbColfreight_term.
        /// </summary>
        internal GridColumn col_freight_term = new GridColumn();
        /// <summary>
        /// Each ComboBoxEditSettings field in this group is assigned to exactly one column in
        /// InitializeComponent. Swapping an instance changes which column's editor it feeds.
        /// </summary>
        internal ComboBoxEditSettings cmbColfreight_term = new ComboBoxEditSettings();
        internal GridColumn col_tracking_number = new GridColumn();
        /// <summary>
        /// The input type, creator and updater columns each use combo settings, so their cells are
        /// edited by picking from a list.
        /// </summary>
        internal GridColumn col_input_type = new GridColumn();
        internal ComboBoxEditSettings cmbColInputType = new ComboBoxEditSettings();
        /// <summary>
        /// The created and updated columns have no editor settings, unlike the creator and updater
        /// columns beside them.
        /// </summary>
        internal GridColumn col_data_created = new GridColumn();
        internal GridColumn col_data_creator = new GridColumn();
        internal ComboBoxEditSettings cmbColDataCreator = new ComboBoxEditSettings();
        internal GridColumn col_data_updated = new GridColumn();
        internal GridColumn col_data_updater = new GridColumn();
        internal ComboBoxEditSettings cmbColDataUpdater = new ComboBoxEditSettings();
        internal GridColumn col_loadplace = new GridColumn();
        internal GridColumn col_prod_remarks = new GridColumn();
        internal GridColumn col_min_optimum_qty = new GridColumn();
        internal GridColumn col_max_optimum_qty = new GridColumn();
        /// <summary>
        /// The ten user-define columns bind user_define1 through user_define10 by the reflection
        /// rule and need no other setup.
        /// </summary>
        internal GridColumn col_user_define1 = new GridColumn();
        internal GridColumn col_user_define2 = new GridColumn();
        internal GridColumn col_user_define3 = new GridColumn();
        internal GridColumn col_user_define4 = new GridColumn();
        internal GridColumn col_user_define5 = new GridColumn();
        internal GridColumn col_user_define6 = new GridColumn();
        internal GridColumn col_user_define7 = new GridColumn();
        internal GridColumn col_user_define8 = new GridColumn();
        internal GridColumn col_user_define9 = new GridColumn();
        internal GridColumn col_user_define10 = new GridColumn();
        internal GridColumn col_cust_buy_name = new GridColumn();
        internal GridColumn col_maker_name = new GridColumn();
        internal GridColumn col_buyprice = new GridColumn();
        internal GridColumn col_saleprice = new GridColumn();
        /// <summary>
        /// These bind midx, seq and pcode. They are separate from pcode1 and pcode2 higher in the
        /// array.
        /// </summary>
        internal GridColumn col_midx = new GridColumn();
        internal GridColumn col_seq = new GridColumn();
        internal GridColumn col_pcode = new GridColumn();
        internal GridColumn col_jqty = new GridColumn();
        /// <summary>
        /// The color_ fields do not start with col_, because the fourth character is o, so
        /// reflection skips them and InitializeComponent sets their FieldName by hand. A new color_
        /// column needs the same line, or it has no FieldName.
        /// </summary>
        internal GridColumn color_name = new GridColumn();
        internal GridColumn color_code = new GridColumn();
        /// <summary>
        /// This column is unbound with an Object type, so its value comes from
        /// dataGrid1_CustomUnboundColumnData.
        /// </summary>
        internal GridColumn color_display = new GridColumn();
        internal GridColumn col_keepqty = new GridColumn();
        internal GridColumn col_keepqty_ch = new GridColumn();
        internal GridColumn col_blqty = new GridColumn();
        internal GridColumn col_style_no = new GridColumn();
        internal GridColumn col_delivery_info = new GridColumn();
        /// <summary>
        /// This column binds consignee, a field separate from the consignee_name family above, and
        /// the con_ columns likewise bind their own con_ fields.
        /// </summary>
        internal GridColumn col_consignee = new GridColumn();
        internal GridColumn col_con_zipcode = new GridColumn();
        internal GridColumn col_con_addr = new GridColumn();
        internal GridColumn col_con_phone1 = new GridColumn();
        internal GridColumn col_con_phone2 = new GridColumn();
        internal GridColumn col_con_remarks = new GridColumn();
        internal GridColumn col_con_caltype = new GridColumn();
        internal GridColumn col_shipper = new GridColumn();
        internal GridColumn col_ship_addr = new GridColumn();
        internal GridColumn col_ship_phone = new GridColumn();
        /// <summary>
        /// The belnenor columns bind their suffixes unchanged, for example belnenor_front, and get
        /// no editors or handlers.
        /// </summary>
        internal GridColumn col_belnenor_front = new GridColumn();
        internal GridColumn col_belnenor_back = new GridColumn();
        internal GridColumn col_belnenor_thickness = new GridColumn();
        internal GridColumn col_belnenor_width = new GridColumn();
        internal GridColumn col_belnenor_height = new GridColumn();
        internal GridColumn col_belnenor_left_qty = new GridColumn();
        internal GridColumn col_belnenor_right_qty = new GridColumn();
        internal GridColumn col_belnenor_both_qty = new GridColumn();
        internal GridColumn col_belnenor_door_norm = new GridColumn();
        internal GridColumn col_belnenor_hingebar = new GridColumn();
        internal GridColumn col_belnenor_habu = new GridColumn();
        internal GridColumn col_belnenor_gap = new GridColumn();
        internal GridColumn col_belnenor_pin_p = new GridColumn();
        internal GridColumn col_belnenor_key_k = new GridColumn();
        internal GridColumn col_belnenor_key_p = new GridColumn();
        internal GridColumn col_belnenor_anka_k = new GridColumn();
        internal GridColumn col_belnenor_pin_f = new GridColumn();
        internal GridColumn col_belnenor_cover = new GridColumn();
        internal GridColumn col_belnenor_paint = new GridColumn();
        internal GridColumn col_belnenor_lacquer = new GridColumn();
        internal GridColumn col_belnenor_baegob = new GridColumn();
        internal GridColumn col_belnenor_condens = new GridColumn();
        internal GridColumn col_belnenor_paint_text = new GridColumn();
        internal GridColumn col_sum_wt = new GridColumn();
        internal GridColumn col_email_send_date = new GridColumn();
        internal GridColumn col_sale_ord_cname = new GridColumn();
        internal GridColumn col_bom_order_yn = new GridColumn();
        /// <summary>
        /// This column is unbound with a Decimal type and is filled by
        /// dataGrid1_CustomUnboundColumnData.
        /// </summary>
        internal GridColumn col_buy_profit_rate = new GridColumn();
        internal GridColumn col_insp_qty = new GridColumn();
        internal GridColumn col_insp_det_yn = new GridColumn();
        /// <summary>
        /// These settings feed only the col_insp_det_yn editor.
        /// </summary>
        internal ComboBoxEditSettings cmbInsp_Det_Yn = new ComboBoxEditSettings();
        internal GridColumn col_insp_date = new GridColumn();
        internal GridColumn col_non_qty_s = new GridColumn();
        internal GridColumn col_non_qty_b = new GridColumn();
        internal GridColumn col_availqty1 = new GridColumn();
        internal GridColumn col_availqty2 = new GridColumn();
        internal GridColumn col_jqty_qty = new GridColumn();
        internal GridColumn col_jqty_pce_qty = new GridColumn();
        internal GridColumn col_jqty_box_qty = new GridColumn();
        /// <summary>
        /// This is the last column in the array. The jalvinix_lot column, which has no field, is
        /// added after it and so starts as the final column.
        /// </summary>
        internal GridColumn col_sname = new GridColumn();
        /// <summary>
        /// This view is assigned to dataGrid1.View only after all columns have been added and its
        /// key, cell-change, focus and editor-showing handlers are attached.
        /// tableView1_ShowingEditor can cancel editing per cell before any value is typed.
        /// </summary>
        internal TableView tableView1 = new TableView();
        /// <summary>
        /// This splitter and the detail grid below have no events wired here.
        /// </summary>
        internal GridSplitter gdSplit1 = new GridSplitter();
        internal System.Windows.Controls.Grid pnlProdDetail = new System.Windows.Controls.Grid();
        #endregion

        /// <summary>
        /// 화면 구성 요소의 이벤트 연결 및 그리드 컬럼 구성
        /// </summary>
        private void InitializeComponent()
        {
            Loaded += Window_Loaded;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            MdiTabActivated += Window_MdiTabActivated;
            PreviewKeyDown += Window_PreviewKeyDown;
            #region 상단 툴바
            btnClose.Click += btnClose_Click;
            btnNew.Click += btnNew_Click;
            btnFind.Click += btnFind_Click;
            btnDelAll.Click += btnDelAll_Click;
            btnPay.Click += btnPay_Click;
            btnSendEmail.Click += btnSendEmail_Click;
            btnWeblinkRegPrint.Click += btnWeblinkRegPrint_Click;
            btnMultiPrint.Click += btnMultiPrint_Click;
            btnPrint.Click += btnPrint_Click;
            btnReciptPrint.Click += btnReciptPrint_Click;
            btnShare.Click += btnShare_Click;
            btnhelp.Click += btnhelp_Click;
            btnBizMoashot_log.Click += btnBizMoashot_log_Click;
            btnExcel.Click += btnExcel_Click;
            btnOption.Click += btnOption_Click;
            btnCopy.Click += btnCopy_Click;
            btnCopyData.Click += btnCopyData_Click;
            btnEstimateSave.Click += btnEstimateSave_Click;
            btnExportToSaleAll.Click += btnExportToSaleAll_Click;
            btnExportToSaleSel.Click += btnExportToSaleAll_Click;
            btnNoExportToSaleAll.Click += btnNoExportToSaleAll_Click;
            btnNoExportToSaleSel.Click += btnNoExportToSaleAll_Click;
            btnExportToSale2.Click += btnExportToSale2_Click;
            btnExportToBuyOrder.Click += btnExportToBuyOrder_Click;
            btnSaleLink.Click += btnSaleLink_Click;
            btnAllalorOrderDraft.Click += btnAllalorOrderDraft_Click;
            btnAllalorOrderDraft_New.Click += btnAllalorOrderDraft_New_Click;
            btnAllalorProforma.Click += btnAllalorProforma_Click;
            btnAllalorCommercial.Click += btnAllalorCommercial_Click;
            btnPrint_ilogen.Click += btnPrint_ilogen_Click;
            btnExportToMakeRequestAll.Click += btnExportToMakeRequestAll_Click;
            btnExportToMakePlanAll.Click += btnExportToMakePlanAll_Click;
            btnExportToMakeOrdAll.Click += btnExportToMakeOrdAll_Click;
            btnDeadlineOrder.Click += btnDeadlineOrder_Click;
            btnExportToMakeOrdBelnenorAll.Click += btnExportToMakeOrdBelnenorAll_Click;
            btnExportToBuyAutoOrder.Click += btnExportToBuyAutoOrder_Click;
            btnReturnAccept.Click += btnReturnAccept_Click;
            btnInvnMoveWork_Ch.Click += btnInvnMoveWork_Ch_Click;
            btnTransOrder.Click += btnTransOrder_Click;
            btnSaleReq_Manual.Click += btnSaleReq_Manual_Click;
            btnPriceInfo.Click += btnDetInfo_Click;
            #endregion

            #region 마스터 정보
            cmbReturnyn_allalor.SelectionChanged += cmbReturnyn_allalor_SelectionChanged;
            btn_Return_Find.Click += btn_Return_Find_Click;
            chkReturnd.Click += chkReturnd_Click;
            dtpOrdDate.EditValueChanged += dtpOrdDate_EditValueChanged;
            dtpDlivDate.EditValueChanged += dtpDlivDate_EditValueChanged;
            txtDealtime.LostKeyboardFocus += txtDealtime_LostKeyboardFocus;
            btnMemo.Click += btnMemo_Click;
            txtInvoiceno_moto.LostKeyboardFocus += txtInvoiceno_moto_LostKeyboardFocus;
            cmbCp_del_status.SelectionChanged += cmbCp_del_status_SelectionChanged;
            txtBelnenor_DocNo.LostKeyboardFocus += txtBelnenor_DocNo_LostKeyboardFocus;
            btnDocNo.Click += btnDocNo_Click;
            cmbCp_combobigo.SelectionChanged += cmbCp_combobigo_SelectionChanged;
            txtRemarks.LostKeyboardFocus += txtRemarks_LostKeyboardFocus;
            fbCustomer2.LostKeyboardFocus += fbCustomer2_LostKeyboardFocus;
            fbCustomer.AfterFind += fbCustomer_AfterFind;
            fbCustomer2.AfterFind += fbCustomer2_AfterFind;
            fbProject.AfterFind += fbProject_AfterFind;
            fbEmployee.AfterFind += fbEmployee_AfterFind;
            fbEmployee_Delivery.AfterFind += fbEmployee_Delivery_AfterFind;
            fbVehicle.AfterFind += fbVehicle_AfterFind;
            rdoOrdState0.Click += rdoOrdStates_Click;
            rdoOrdState1.Click += rdoOrdStates_Click;
            rdoOrdState2.Click += rdoOrdStates_Click;
            rdoOrdState3.Click += rdoOrdStates_Click;
            rdoOrdState4.Click += rdoOrdStates_Click;
            btnPath.Click += btnPath_Click;
            btnFileOpen.Click += btnFileOpen_Click;
            btnPathClear.Click += btnPathClear_Click;
            txtAddfield2_moto1.PreviewMouseDoubleClick += txtAddfield2_moto1_PreviewMouseDoubleClick;
            txtAddfield2_moto2.PreviewMouseDoubleClick += txtAddfield2_moto2_PreviewMouseDoubleClick;
            txtAddfield1_moto1.PreviewMouseDoubleClick += txtAddfield1_moto1_PreviewMouseDoubleClick;
            txtAddfield1_moto2.PreviewMouseDoubleClick += txtAddfield1_moto2_PreviewMouseDoubleClick;
            cmbPurchasetype_allalor.SelectionChanged += cmbPurchasetype_allalor_SelectionChanged;
            txtBelnenor_CustNm.LostKeyboardFocus += txtBelnenor_CustNm_LostKeyboardFocus;
            txtBelnenor_Addr.LostKeyboardFocus += txtBelnenor_Addr_LostKeyboardFocus;
            txtBelnenor_Memo.LostKeyboardFocus += txtBelnenor_Memo_LostKeyboardFocus;
            #endregion

            #region 배송 / 요청 정보
            expander1.Expanded += expander1_Expanded;
            expander1.Collapsed += expander1_Expanded;
            txtTrackingNumber.LostKeyboardFocus += txtTrackingNumber_LostKeyboardFocus;
            btnTransInvoice.Click += btnTransInvoice_Click;
            btnEdi_ilogen.Click += btnEdi_ilogen_Click;
            txtConsigneeTelno.LostKeyboardFocus += txtConsigneeTelno_LostKeyboardFocus;
            txtConsigneeHpno.LostKeyboardFocus += txtConsigneeHpno_LostKeyboardFocus;
            txtConsigneeZipcode.PreviewKeyDown += txtConsigneeZipcode_PreviewKeyDown;
            txtConsigneeZipcode.LostKeyboardFocus += txtConsigneeZipcode_LostKeyboardFocus;
            btnConsigneeZipCode.Click += btnConsigneeZipCode_Click;
            txtConsigneeAddrM.LostKeyboardFocus += txtConsigneeAddrM_LostKeyboardFocus;
            txtConsigneeAddrD.LostKeyboardFocus += txtConsigneeAddrD_LostKeyboardFocus;
            txtTransportMsg.LostKeyboardFocus += txtTransportMsg_LostKeyboardFocus;
            cmbAck_del_type.SelectionChanged += cmbAck_del_type_SelectionChanged;
            cmbAck_ship_type.SelectionChanged += cmbAck_ship_type_SelectionChanged;
            txtAsk_price.LostKeyboardFocus += txtAsk_price_LostKeyboardFocus;
            txtAsk_ship_charge.LostKeyboardFocus += txtAsk_ship_charge_LostKeyboardFocus;
            txtAsk_special_charge.LostKeyboardFocus += txtAsk_special_charge_LostKeyboardFocus;
            txtAsk_etc_charge.LostKeyboardFocus += txtAsk_etc_charge_LostKeyboardFocus;
            txtAsk_packing.LostKeyboardFocus += txtAsk_packing_LostKeyboardFocus;
            txtAsk_memo.LostKeyboardFocus += txtAsk_memo_LostKeyboardFocus;
            #endregion

            #region 상세 툴바
            btnDel.Click += btnDel_Click;
            btnRowInsert.Click += btnRowInsert_Click;
            btnDlivDateChange.Click += btnDlivDateChange_Click;
            btnProdInfo.Click += btnProdInfo_Click;
            cmbOffice_out.SelectionChanged += cmbOffice_out_SelectionChanged;
            cmbStoreHouses_out.SelectionChanged += cmbStoreHouses_out_SelectionChanged;
            cmbOffice_in.SelectionChanged += cmbOffice_in_SelectionChanged;
            cmbStoreHouses_in.SelectionChanged += cmbStoreHouses_in_SelectionChanged;
            btnInvnMoveWork.Click += btnInvnMoveWork_Click;
            btnExportOrder.Click += btnExportOrder_Click;
            btnWrapOK.Click += btnWrapOK_Click;
            btnWrapCancel.Click += btnWrapCancel_Click;
            btnProdFilter.Click += btnProdFilter_Click;
            btnCustInfo.Click += btnCustInfo_Click;
            btnChangeBuyPrice.Click += btnChangeBuyPrice_Click;
            btnChangeEtcPrice.Click += btnChangeEtcPrice_Click;
            cmbDoorType.SelectionChanged += cmbDoorType_SelectionChanged;
            cmbSort.SelectionChanged += cmbSort_SelectionChanged;
            btnChangeTotalDcP1.Click += btnChangeTotalDcP1_Click;
            btnChangeTotalDcP2.Click += btnChangeTotalDcP2_Click;
            btnChangeSelDcP1.Click += btnChangeSelDcP1_Click;
            btnChangeSelDcP2.Click += btnChangeSelDcP2_Click;
            #endregion

            #region 상품 그리드
            dataGrid1.CurrentColumnChanged += dataGrid1_CurrentColumnChanged;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;
            dataGrid1.SelectionChanged += dataGrid1_SelectionChanged;
            dataGrid1.Loaded += dataGrid1_Loaded;

            col_progress.EditSettings = cmbColProgress;
            col_pname.Validate += GridColumn_Pname_Validate;
            col_tax_type.EditSettings = cmbColTaxType;

            var releaseNumButton = new DevExpress.Xpf.Editors.ButtonInfo();
            releaseNumButton.Click += ButtonEditSettings_ReleaseNumButtonClick;
            var releaseNumSettings = new ButtonEditSettings();
            releaseNumSettings.Buttons.Add(releaseNumButton);
            col_release_num.EditSettings = releaseNumSettings;

            var ordStatusSettings = new ButtonEditSettings();
            ordStatusSettings.DefaultButtonClick += ButtonEditSettings_DefaultButtonClick;
            col_ord_status.EditSettings = ordStatusSettings;

            col_returncode_allalor_name.Validate += GridColumn_returncode_Validate;
            var returnCodeSettings = new ButtonEditSettings();
            returnCodeSettings.DefaultButtonClick += ButtonEditSettings_DefaultAllalorButtonClick;
            col_returncode_allalor_name.EditSettings = returnCodeSettings;

            col_consignee_name.Validate += GridColumn_consignee_name_Validate;
            col_consignee_zipcode.Validate += GridColumn_consignee_zipcode_Validate;
            col_freight_term.EditSettings = cmbColfreight_term;
            col_input_type.EditSettings = cmbColInputType;
            col_data_creator.EditSettings = cmbColDataCreator;
            col_data_updater.EditSettings = cmbColDataUpdater;
            col_insp_det_yn.EditSettings = cmbInsp_Det_Yn;

            foreach (var column in new[]
            {
                col_progress, col_pcode1, col_pcode2, col_pce_bcode1, col_pce_bcode2, col_pce_bcode3,
                col_box_bcode1, col_box_bcode2, col_box_bcode3, col_pname, col_pnorm, col_cp2201_lot,
                col_unit_det, col_packqty, col_bowlpackqty, col_box_qty, col_bowl_qty, col_pce_qty,
                col_qty, col_fish_qty, col_price, col_pricetype, col_box_price, col_dc, col_dc_bigo,
                col_sup_amt, col_vat, col_tot_amt, col_etc_price, col_etc_tot, col_etc_bigo,
                col_tax_type, col_prod_wt, col_goods_cbm, col_delay_remarks_New, col_godo5_orderno_mast,
                col_cafe24_orderno_mast, col_invoiceno_det_moto, col_wrap_state2, col_remarks, col_remarks2,
                col_release_num, col_sitename, col_siteaddr, col_ord_status, col_dealdate,
                col_delivery_qty, col_cancel_qty, col_remainder_qty, col_return_orgin,
                col_returncode_allalor_name, col_returndetail_bigo, col_consignee_name,
                col_consignee_zipcode, col_consignee_addr_m, col_consignee_addr_d, col_consignee_telno,
                col_consignee_hpno, col_transport_msg, col_freight_term, col_tracking_number,
                col_input_type, col_data_created, col_data_creator, col_data_updated, col_data_updater,
                col_loadplace, col_prod_remarks, col_min_optimum_qty, col_max_optimum_qty,
                col_user_define1, col_user_define2, col_user_define3, col_user_define4, col_user_define5,
                col_user_define6, col_user_define7, col_user_define8, col_user_define9, col_user_define10,
                col_cust_buy_name, col_maker_name, col_buyprice, col_saleprice, col_midx, col_seq,
                col_pcode, col_jqty, color_name, color_code, color_display, col_keepqty, col_keepqty_ch,
                col_blqty, col_style_no, col_delivery_info, col_consignee, col_con_zipcode, col_con_addr,
                col_con_phone1, col_con_phone2, col_con_remarks, col_con_caltype, col_shipper,
                col_ship_addr, col_ship_phone, col_belnenor_front, col_belnenor_back, col_belnenor_thickness,
                col_belnenor_width, col_belnenor_height, col_belnenor_left_qty, col_belnenor_right_qty, col_belnenor_both_qty,
                col_belnenor_door_norm, col_belnenor_hingebar, col_belnenor_habu, col_belnenor_gap, col_belnenor_pin_p,
                col_belnenor_key_k, col_belnenor_key_p, col_belnenor_anka_k, col_belnenor_pin_f, col_belnenor_cover,
                col_belnenor_paint, col_belnenor_lacquer, col_belnenor_baegob, col_belnenor_condens, col_belnenor_paint_text,
                col_sum_wt, col_email_send_date, col_sale_ord_cname, col_bom_order_yn,
                col_buy_profit_rate, col_insp_qty, col_insp_det_yn, col_insp_date, col_non_qty_s,
                col_non_qty_b, col_availqty1, col_availqty2, col_jqty_qty, col_jqty_pce_qty,
                col_jqty_box_qty, col_sname
            })
            {
                dataGrid1.Columns.Add(column);
            }
            // 열 col_X의 필드는 X다 (color_*는 이름 그대로). 코드가 채우는 열은 unbound로 둔다.
            foreach (var fi in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (fi.FieldType == typeof(GridColumn) && fi.Name.StartsWith("col_"))
                    ((GridColumn)fi.GetValue(this)).FieldName = fi.Name.Substring(4);
            color_name.FieldName = "color_name";
            color_code.FieldName = "color_code";
            color_display.FieldName = "color_display";
            color_display.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            col_ord_status.UnboundType = DevExpress.Data.UnboundColumnType.String;
            col_buy_profit_rate.UnboundType = col_delay_remarks_New.UnboundType = col_etc_tot.UnboundType = DevExpress.Data.UnboundColumnType.Decimal;
            dataGrid1.Columns.Add(new GridColumn { FieldName = "jalvinix_lot" });

            tableView1.PreviewKeyDown += tableView1_PreviewKeyDown;
            tableView1.CellValueChanged += tableView1_CellValueChanged;
            tableView1.GotFocus += tableView1_GotFocus;
            tableView1.ShowingEditor += tableView1_ShowingEditor;
            dataGrid1.View = tableView1;
            #endregion
            PlaceElements();
        }
    }
}
