/*
 * Declares every control of the sale window as a field that is created along with the window
 * object, and wires those controls together in InitializeComponent. InitializeComponent subscribes
 * the window's own events and each control's handlers. It adds the grid columns to dataGrid in a
 * fixed order, sets dataview as the grid's view, and last calls PlaceElements. No control is added
 * to a parent here. The only control that is not held in a field is a drag panel built inside
 * InitializeComponent and passed to PlaceElements. The standard, tax refund and simple pay button
 * panels share most of their Click handlers, so one handler can be reached from up to three
 * buttons.
 */
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace J3Main
{
    public partial class PosWindow : Window
    {
        /// <summary>
        /// Every control is created by its field initializer, so each field is non-null from
        /// construction. Event wiring in InitializeComponent depends on that, because it runs
        /// without any null checks.
        /// </summary>
        internal ImageBrush BaseLogo = new ImageBrush();
        /// <summary>
        /// No handler or setting is applied to kisHost here, and it is the only member that needs
        /// the Windows Forms interop namespace.
        /// </summary>
        internal WindowsFormsHost kisHost = new WindowsFormsHost();
        /// <summary>
        /// Left mouse presses on dpLogo go to DockPanel_MouseLeftButtonDown. A second DockPanel,
        /// built as a local in InitializeComponent and passed to PlaceElements, sends presses of
        /// any mouse button to DockPanel_MouseDown. That panel has no field, so code in this class
        /// cannot reach it after the call.
        /// </summary>
        internal DockPanel dpLogo = new DockPanel();
        /// <summary>
        /// UserLogo, like BaseLogo, is an ImageBrush with no image source set here, so it paints
        /// nothing until a source is assigned.
        /// </summary>
        internal ImageBrush UserLogo = new ImageBrush();
        /// <summary>
        /// Buttons come grouped with an Image and a TextBlock or Label. Only the button gets a
        /// Click handler, and the Image and text controls beside it have no events wired.
        /// </summary>
        internal Button btnPosMoney = new Button();
        internal Image lmgPosMoney = new Image();
        internal TextBlock lblPosMoney = new TextBlock();
        internal Button btnSetUp = new Button();
        internal Image lmgSetup = new Image();
        internal Label lblSetup = new Label();
        internal Label lblSaleNo = new Label();
        /// <summary>
        /// chkDate is wired through Click rather than Checked or Unchecked. WPF raises Click for
        /// user clicks but not when IsChecked is set from code, so setting IsChecked
        /// programmatically does not run chkDate_Click.
        /// </summary>
        internal CheckBox chkDate = new CheckBox();
        internal MjDateEdit dtpTradeDate = new MjDateEdit();
        /// <summary>
        /// cmbStoreHouses, cmbRack and cmbCustProject each have their own SelectionChanged handler,
        /// while the dck_Rack and dck_Tel panels and LbTel have none.
        /// </summary>
        internal MjComboBox cmbStoreHouses = new MjComboBox();
        internal DockPanel dck_Rack = new DockPanel();
        internal MjComboBox cmbRack = new MjComboBox();
        internal DockPanel dck_Tel = new DockPanel();
        internal Label LbTel = new Label();
        internal MjComboBox cmbCustProject = new MjComboBox();
        internal Label LabelCustTitle = new Label();
        internal Label LabelCustTitle2 = new Label();
        internal Button btnMemo = new Button();
        /// <summary>
        /// The find type is fixed in the field initializer, before InitializeComponent runs, so
        /// fbCustomer searches customers and fbProject searches projects from the start. fbCustomer
        /// has both AfterFind and ReTryEnterKeyDown wired, and fbProject has only AfterFind.
        /// </summary>
        internal UserControls.FindBox fbCustomer = new UserControls.FindBox { FindTypes = UserControls.FindBox.FindBoxFindType.Customers };
        internal UserControls.FindBox fbProject = new UserControls.FindBox { FindTypes = UserControls.FindBox.FindBoxFindType.Project };
        /// <summary>
        /// btnClose is wired only to btnClose_Click. Closing through the window frame instead
        /// raises Closing, which goes to Window_Closing.
        /// </summary>
        internal Button btnClose = new Button();

        /// <summary>
        /// The GridColumn fields below belong to dataGrid only after InitializeComponent adds them.
        /// Until then, settings placed on a column are not reflected in the grid.
        /// </summary>
        internal MjDataGrid dataGrid = new MjDataGrid { Name = "dataGrid" };
        /// <summary>
        /// Each column's FieldName is the data field it shows, and its Name is that field name with
        /// a col_ prefix, so col_scode shows the field scode.
        /// </summary>
        internal GridColumn col_scode = new GridColumn { Name = "col_scode", FieldName = "scode" };
        internal GridColumn col_sname = new GridColumn { Name = "col_sname", FieldName = "sname" };
        internal GridColumn col_charge_code = new GridColumn { Name = "col_charge_code", FieldName = "charge_code" };
        internal GridColumn col_charge_name = new GridColumn { Name = "col_charge_name", FieldName = "charge_name" };
        /// <summary>
        /// col_pcode1 and col_pcode are bound to different fields, pcode1 and pcode, and both are
        /// added to the grid, far apart in column order.
        /// </summary>
        internal GridColumn col_pcode1 = new GridColumn { Name = "col_pcode1", FieldName = "pcode1" };
        internal GridColumn col_pce_bcode1 = new GridColumn { Name = "col_pce_bcode1", FieldName = "pce_bcode1" };
        internal GridColumn col_code2 = new GridColumn { Name = "col_code2", FieldName = "code2" };
        internal GridColumn col_pname = new GridColumn { Name = "col_pname", FieldName = "pname" };
        internal GridColumn col_pnorm = new GridColumn { Name = "col_pnorm", FieldName = "pnorm" };
        internal GridColumn col_punit = new GridColumn { Name = "col_punit", FieldName = "punit" };
        internal GridColumn col_packqty = new GridColumn { Name = "col_packqty", FieldName = "packqty" };
        /// <summary>
        /// col_box_qty, col_pce_qty and col_qty are three separate quantity columns, each bound to
        /// its own field and placed after col_packqty.
        /// </summary>
        internal GridColumn col_box_qty = new GridColumn { Name = "col_box_qty", FieldName = "box_qty" };
        internal GridColumn col_pce_qty = new GridColumn { Name = "col_pce_qty", FieldName = "pce_qty" };
        internal GridColumn col_qty = new GridColumn { Name = "col_qty", FieldName = "qty" };
        internal GridColumn col_price = new GridColumn { Name = "col_price", FieldName = "price" };
        internal GridColumn col_pricetype = new GridColumn { Name = "col_pricetype", FieldName = "pricetype" };
        internal GridColumn col_dc = new GridColumn { Name = "col_dc", FieldName = "dc" };
        internal GridColumn col_sup_amt = new GridColumn { Name = "col_sup_amt", FieldName = "sup_amt" };
        internal GridColumn col_vat = new GridColumn { Name = "col_vat", FieldName = "vat" };
        internal GridColumn col_tot_amt = new GridColumn { Name = "col_tot_amt", FieldName = "tot_amt" };
        internal GridColumn col_tax_type = new GridColumn { Name = "col_tax_type", FieldName = "tax_type" };
        /// <summary>
        /// This is attached to col_tax_type as its editor settings in InitializeComponent, not to
        /// the grid as a whole.
        /// </summary>
        internal ComboBoxEditSettings cmbColTaxType = new ComboBoxEditSettings();
        internal GridColumn col_remarks = new GridColumn { Name = "col_remarks", FieldName = "remarks" };
        internal GridColumn col_taxno = new GridColumn { Name = "col_taxno", FieldName = "taxno" };
        /// <summary>
        /// The four data_* columns, then col_midx and col_seq, follow col_remarks and col_taxno in
        /// the grid's column order.
        /// </summary>
        internal GridColumn col_data_created = new GridColumn { Name = "col_data_created", FieldName = "data_created" };
        internal GridColumn col_data_creator = new GridColumn { Name = "col_data_creator", FieldName = "data_creator" };
        internal GridColumn col_data_updated = new GridColumn { Name = "col_data_updated", FieldName = "data_updated" };
        internal GridColumn col_data_updater = new GridColumn { Name = "col_data_updater", FieldName = "data_updater" };
        internal GridColumn col_midx = new GridColumn { Name = "col_midx", FieldName = "midx" };
        internal GridColumn col_seq = new GridColumn { Name = "col_seq", FieldName = "seq" };
        internal GridColumn col_pcode = new GridColumn { Name = "col_pcode", FieldName = "pcode" };
        internal GridColumn col_savepoint = new GridColumn { Name = "col_savepoint", FieldName = "savepoint" };
        internal GridColumn col_bundle = new GridColumn { Name = "col_bundle", FieldName = "bundle" };
        internal GridColumn col_bigo = new GridColumn { Name = "col_bigo", FieldName = "bigo" };
        /// <summary>
        /// The ten user_define columns are added one after another in numeric order.
        /// </summary>
        internal GridColumn col_user_define1 = new GridColumn { Name = "col_user_define1", FieldName = "user_define1" };
        internal GridColumn col_user_define2 = new GridColumn { Name = "col_user_define2", FieldName = "user_define2" };
        internal GridColumn col_user_define3 = new GridColumn { Name = "col_user_define3", FieldName = "user_define3" };
        internal GridColumn col_user_define4 = new GridColumn { Name = "col_user_define4", FieldName = "user_define4" };
        internal GridColumn col_user_define5 = new GridColumn { Name = "col_user_define5", FieldName = "user_define5" };
        internal GridColumn col_user_define6 = new GridColumn { Name = "col_user_define6", FieldName = "user_define6" };
        internal GridColumn col_user_define7 = new GridColumn { Name = "col_user_define7", FieldName = "user_define7" };
        internal GridColumn col_user_define8 = new GridColumn { Name = "col_user_define8", FieldName = "user_define8" };
        internal GridColumn col_user_define9 = new GridColumn { Name = "col_user_define9", FieldName = "user_define9" };
        internal GridColumn col_user_define10 = new GridColumn { Name = "col_user_define10", FieldName = "user_define10" };
        /// <summary>
        /// color_name, prod_remarks and maker_name have no col_ prefix, so their Name equals their
        /// FieldName, and code that looks a column up by Name must use these names as they stand.
        /// They are the last three columns added.
        /// </summary>
        internal GridColumn color_name = new GridColumn { Name = "color_name", FieldName = "color_name" };
        internal GridColumn prod_remarks = new GridColumn { Name = "prod_remarks", FieldName = "prod_remarks" };
        internal GridColumn maker_name = new GridColumn { Name = "maker_name", FieldName = "maker_name" };
        /// <summary>
        /// This becomes dataGrid.View. Editing events (ShowingEditor, CellValueChanged) are
        /// subscribed on this view, not on the grid, so replacing the view would disconnect them.
        /// </summary>
        internal TableView dataview = new TableView();

        /// <summary>
        /// btnProd, btnPlus, btnMinus, btnDelRow and btnDelAll each go to their own Click handler,
        /// and the Image, TextBlock and Label fields beside them get none.
        /// </summary>
        internal Button btnProd = new Button();
        internal Image lmgProd = new Image();
        internal TextBlock lblProd = new TextBlock();
        internal Button btnPlus = new Button();
        internal Button btnMinus = new Button();
        internal Button btnDelRow = new Button();
        internal Image lmgDelRow = new Image();
        internal Label lblDelRow = new Label();
        internal Button btnDelAll = new Button();
        internal Image lmgDelAll = new Image();
        internal TextBlock lblDelAll = new TextBlock();
        /// <summary>
        /// Every change of txtTot's text runs txtTot_TextChanged. txtTotQty, txtReturnTotal,
        /// txtTotAmt, txtTotDc and txtPayment below have no handler wired.
        /// </summary>
        internal MjNumericBox txtTot = new MjNumericBox();
        internal Label labVatType = new Label();
        /// <summary>
        /// cmbVattype goes to cmbVattype_SelectionChanged, and labVatType has no handler.
        /// </summary>
        internal MjComboBox cmbVattype = new MjComboBox();
        /// <summary>
        /// btnOpenCD has its own handler, and imgPosOpenCD and lblPosOpenCD have none.
        /// </summary>
        internal Button btnOpenCD = new Button();
        internal Image imgPosOpenCD = new Image();
        internal Label lblPosOpenCD = new Label();
        /// <summary>
        /// cmbRemarks reacts to each new selection. txtRemarks reacts only when it loses keyboard
        /// focus, not on each keystroke, so typed remarks reach txtRemarks_LostKeyboardFocus only
        /// after the user leaves the box.
        /// </summary>
        internal MjComboBox cmbRemarks = new MjComboBox();
        internal MjTextBox txtRemarks = new MjTextBox();
        internal MjNumericBox txtTotQty = new MjNumericBox();
        internal MjNumericBox txtReturnTotal = new MjNumericBox();
        internal MjNumericBox txtTotAmt = new MjNumericBox();
        internal MjNumericBox txtTotDc = new MjNumericBox();
        internal MjNumericBox txtPayment = new MjNumericBox();
        internal MjNumericBox txtBalance = new MjNumericBox();
        /// <summary>
        /// The PasswordBox fields txtBalanceBack, txtBalnLastBack, txtStockBack and txtPointBack
        /// sit next to the numeric boxes of the same name. No handler is wired to them here.
        /// txtBalance and txtBalnLast have TextChanged handlers, while txtStock and txtPoint have
        /// none.
        /// </summary>
        internal PasswordBox txtBalanceBack = new PasswordBox();
        internal MjNumericBox txtBalnLast = new MjNumericBox();
        internal PasswordBox txtBalnLastBack = new PasswordBox();
        /// <summary>
        /// lblStock has no handler.
        /// </summary>
        internal Label lblStock = new Label();
        internal MjNumericBox txtStock = new MjNumericBox();
        internal PasswordBox txtStockBack = new PasswordBox();
        internal MjNumericBox txtPoint = new MjNumericBox();
        internal PasswordBox txtPointBack = new PasswordBox();
        /// <summary>
        /// txtInput has four handlers: KeyDown, PreviewKeyDown, GotFocus and TextChanged.
        /// PreviewKeyDown is raised before KeyDown for the same key, and the window's own
        /// PreviewKeyDown tunnels down before either of them.
        /// </summary>
        internal MjTextBox txtInput = new MjTextBox();

        /// <summary>
        /// Each keypad button has its own Click handler rather than a shared one, so a change to
        /// keypad behaviour has to be repeated in every handler.
        /// </summary>
        internal Button btnNumPad7 = new Button();
        /// <summary>
        /// The fields and their wiring follow the keypad rows 7 8 9, then 4 5 6, then 1 2 3, then
        /// 0, and each key has a handler named after it.
        /// </summary>
        internal Button btnNumPad8 = new Button();
        internal Button btnNumPad9 = new Button();
        internal Button btnNumPad4 = new Button();
        internal Button btnNumPad5 = new Button();
        internal Button btnNumPad6 = new Button();
        internal Button btnNumPad1 = new Button();
        internal Button btnNumPad2 = new Button();
        internal Button btnNumPad3 = new Button();
        internal Button btnNumPad0 = new Button();
        /// <summary>
        /// btnNumPadt, btnNumPadtt2, btnNumPadEnter and btnNumPadBack also each have their own
        /// handler, named after the field with a _Click suffix.
        /// </summary>
        internal Button btnNumPadt = new Button();
        internal Button btnNumPadtt2 = new Button();
        internal Button btnNumPadEnter = new Button();
        internal Button btnNumPadBack = new Button();

        /// <summary>
        /// btnDCPct_M_Piece and btnDCPct_P_Piece each come with a StackPanel field, splDcPct and
        /// splDcPctP, while btnDCPct_P_Total has only an Image and a TextBlock. None of these inner
        /// controls has a handler.
        /// </summary>
        internal Button btnDCPct_M_Piece = new Button();
        internal StackPanel splDcPct = new StackPanel();
        internal Image lmgDcPct = new Image();
        internal TextBlock lblDcPct = new TextBlock();
        internal Button btnDCPct_P_Piece = new Button();
        internal StackPanel splDcPctP = new StackPanel();
        internal Image lmgDcPctP = new Image();
        internal TextBlock lblDcPctP = new TextBlock();
        internal Button btnDCPct_P_Total = new Button();
        internal Image imgDCPct_P_Total = new Image();
        internal TextBlock lblDCPct_P_Total = new TextBlock();
        /// <summary>
        /// btnPriceCng, btnQntCng and btnProdHotKey each go to their own Click handler.
        /// </summary>
        internal Button btnPriceCng = new Button();
        internal Image imgPriceCng = new Image();
        internal TextBlock lblPriceCng = new TextBlock();
        internal Button btnQntCng = new Button();
        internal Image imgQntCng = new Image();
        internal TextBlock lblQntCng = new TextBlock();
        internal Button btnProdHotKey = new Button();
        /// <summary>
        /// lblPrint has no handler.
        /// </summary>
        internal Label lblPrint = new Label();

        /// <summary>
        /// These are the standard sale buttons. Their handlers are shared with the matching buttons
        /// in dp_Parent_TaxRefund and dp_Parent_AddSimplePay.
        /// </summary>
        internal DockPanel dp_Parent_orig = new DockPanel();
        /// <summary>
        /// Each of these eight buttons has a counterpart with the suffix _TaxRefund and one with
        /// _BestPay, wired to the same handler. For example, btnPay_P, btnPay_P_TaxRefund and
        /// btnPay_P_BestPay all run btnPay_P_Click.
        /// </summary>
        internal Button btnNewSale = new Button();
        /// <summary>
        /// dplNewSale has no handler, and the other panels have their own dplNewSale_TaxRefund and
        /// dplNewSale_BestPay.
        /// </summary>
        internal DockPanel dplNewSale = new DockPanel();
        internal Image imgNewSale = new Image();
        internal TextBlock lblNewSale = new TextBlock();
        internal Button btnFindSlip = new Button();
        internal Image imgFindSlip = new Image();
        internal TextBlock lblFindSlip = new TextBlock();
        internal Button btnPrnRcpt = new Button();
        internal Image imgPrnPcrt = new Image();
        internal TextBlock lblPrnRcpt = new TextBlock();
        internal Button btnSaleHold = new Button();
        internal Image imgSaleHold = new Image();
        internal TextBlock lblSaleHold = new TextBlock();
        internal Button btnSaleHoldSearch = new Button();
        internal Image imgSaleHoldSearch = new Image();
        internal TextBlock lblSaleHoldSearch = new TextBlock();
        internal Button btnPay_Complex = new Button();
        internal Image imgComplex = new Image();
        internal TextBlock lblComplex = new TextBlock();
        internal Button btnPay_P = new Button();
        internal Image imgPay_P = new Image();
        internal TextBlock lblPay_P = new TextBlock();
        internal Button btnPay_C = new Button();
        internal Image imgPay_C = new Image();
        internal TextBlock lblPay_C = new TextBlock();

        /// <summary>
        /// In this panel the sale buttons use the same handlers as the standard panel.
        /// btnPay_TaxRefund_Switch and btnPay_CheckTaxRefund have handlers that only this panel
        /// uses.
        /// </summary>
        internal DockPanel dp_Parent_TaxRefund = new DockPanel();
        /// <summary>
        /// Most tax refund buttons have only an Image field and no TextBlock. Only the hold and
        /// hold search buttons have one, lblSaleHold_TaxRefund and lblSaleHoldSearch_TaxRefund.
        /// </summary>
        internal Button btnNewSale_TaxRefund = new Button();
        internal DockPanel dplNewSale_TaxRefund = new DockPanel();
        internal Image imgNewSale_TaxRefund = new Image();
        internal Button btnFindSlip_TaxRefund = new Button();
        internal Image imgFindSlip_TaxRefund = new Image();
        internal Button btnPrnRcpt_TaxRefund = new Button();
        internal Image imgPrnPcrt_TaxRefund = new Image();
        internal Button btnSaleHold_TaxRefund = new Button();
        internal Image imgSaleHold_TaxRefund = new Image();
        internal TextBlock lblSaleHold_TaxRefund = new TextBlock();
        internal Button btnSaleHoldSearch_TaxRefund = new Button();
        internal Image imgSaleHoldSearch_TaxRefund = new Image();
        internal TextBlock lblSaleHoldSearch_TaxRefund = new TextBlock();
        internal Button btnPay_Complex_TaxRefund = new Button();
        internal Image imgComplex_TaxRefund = new Image();
        internal Button btnPay_P_TaxRefund = new Button();
        internal Image imgPay_P_TaxRefund = new Image();
        internal Button btnPay_C_TaxRefund = new Button();
        internal Image imgPay_C_TaxRefund = new Image();
        /// <summary>
        /// lbTaxRefund and txtTaxRefund, next to the switch and check buttons, have no handler.
        /// </summary>
        internal Button btnPay_TaxRefund_Switch = new Button();
        internal Label lbTaxRefund = new Label();
        internal Button btnPay_CheckTaxRefund = new Button();
        internal MjNumericBox txtTaxRefund = new MjNumericBox();

        /// <summary>
        /// In this panel the sale buttons use the same handlers as the standard panel.
        /// btnPay_SimplePay_BestPay is the only button wired to btnPay_SimplePay_Click.
        /// </summary>
        internal DockPanel dp_Parent_AddSimplePay = new DockPanel();
        /// <summary>
        /// Unlike the tax refund panel, every button here has both an Image and a TextBlock field.
        /// </summary>
        internal Button btnNewSale_BestPay = new Button();
        internal DockPanel dplNewSale_BestPay = new DockPanel();
        internal Image imgNewSale_BestPay = new Image();
        internal TextBlock lblNewSale_BestPay = new TextBlock();
        internal Button btnFindSlip_BestPay = new Button();
        internal Image imgFindSlip_BestPay = new Image();
        internal TextBlock lblFindSlip_BestPay = new TextBlock();
        internal Button btnPrnRcpt_BestPay = new Button();
        internal Image imgPrnPcrt_BestPay = new Image();
        internal TextBlock lblPrnRcpt_BestPay = new TextBlock();
        internal Button btnSaleHold_BestPay = new Button();
        internal Image imgSaleHold_BestPay = new Image();
        internal TextBlock lblSaleHold_BestPay = new TextBlock();
        internal Button btnSaleHoldSearch_BestPay = new Button();
        internal Image imgSaleHoldSearch_BestPay = new Image();
        internal TextBlock lblSaleHoldSearch_BestPay = new TextBlock();
        internal Button btnPay_Complex_BestPay = new Button();
        internal Image imgComplex_BestPay = new Image();
        internal TextBlock lblComplex_BestPay = new TextBlock();
        internal Button btnPay_P_BestPay = new Button();
        internal Image imgPay_P_BestPay = new Image();
        internal TextBlock lblPay_P_BestPay = new TextBlock();
        internal Button btnPay_C_BestPay = new Button();
        internal Image imgPay_C_BestPay = new Image();
        internal TextBlock lblPay_C_BestPay = new TextBlock();
        internal Button btnPay_SimplePay_BestPay = new Button();
        internal Image imgPay_SimplePay_BestPay = new Image();
        internal TextBlock lblPay_SimplePay_BestPay = new TextBlock();

        /// <summary>
        /// Handlers are attached here once per call, so calling this method twice would attach
        /// every handler twice and each click would run its logic twice. The three button panels
        /// (standard, tax refund, simple pay) share the same Click handlers for new sale, slip
        /// search, receipt printing, hold, hold search, and complex, P and C payment. Any change to
        /// one of those handlers changes all three panels. Only the tax refund panel wires the
        /// switch and check handlers, and only the simple pay panel wires btnPay_SimplePay_Click.
        /// Grid columns are added in the order listed, and that order is the order they have in
        /// dataGrid.Columns. Tax type editing depends on cmbColTaxType being set as EditSettings on
        /// col_tax_type. The TableView is assigned after the columns, and its ShowingEditor and
        /// CellValueChanged events go to handlers named dataGrid_*, even though they are raised by
        /// dataview.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += Window_Loaded;
            PreviewKeyDown += Window_PreviewKeyDown;
            ContentRendered += Window_ContentRendered;
            Closing += Window_Closing;
            SizeChanged += Window_SizeChanged;
            SourceInitialized += Window_SourceInitialized;
            Activated += Window_Activated;

            dpLogo.MouseLeftButtonDown += DockPanel_MouseLeftButtonDown;
            btnPosMoney.Click += btnPosMoney_Click;
            btnSetUp.Click += btnSetUp_Click;

            var dragPanel = new DockPanel();
            dragPanel.MouseDown += DockPanel_MouseDown;

            chkDate.Click += chkDate_Click;
            dtpTradeDate.EditValueChanged += dtpTradeDate_EditValueChanged;
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            cmbRack.SelectionChanged += cmbRack_SelectionChanged;
            cmbCustProject.SelectionChanged += cmbCustProject_SelectionChanged;
            fbCustomer.AfterFind += fbCustomer_AfterFind;
            fbCustomer.ReTryEnterKeyDown += fbCustomer_ReTryEnterKeyDown;
            fbProject.AfterFind += fbProject_AfterFind;
            btnMemo.Click += btnMemo_Click;
            btnClose.Click += btnClose_Click;

            col_tax_type.EditSettings = cmbColTaxType;
            dataGrid.Columns.Add(col_scode);
            dataGrid.Columns.Add(col_sname);
            dataGrid.Columns.Add(col_charge_code);
            dataGrid.Columns.Add(col_charge_name);
            dataGrid.Columns.Add(col_pcode1);
            dataGrid.Columns.Add(col_pce_bcode1);
            dataGrid.Columns.Add(col_code2);
            dataGrid.Columns.Add(col_pname);
            dataGrid.Columns.Add(col_pnorm);
            dataGrid.Columns.Add(col_punit);
            dataGrid.Columns.Add(col_packqty);
            dataGrid.Columns.Add(col_box_qty);
            dataGrid.Columns.Add(col_pce_qty);
            dataGrid.Columns.Add(col_qty);
            dataGrid.Columns.Add(col_price);
            dataGrid.Columns.Add(col_pricetype);
            dataGrid.Columns.Add(col_dc);
            dataGrid.Columns.Add(col_sup_amt);
            dataGrid.Columns.Add(col_vat);
            dataGrid.Columns.Add(col_tot_amt);
            dataGrid.Columns.Add(col_tax_type);
            dataGrid.Columns.Add(col_remarks);
            dataGrid.Columns.Add(col_taxno);
            dataGrid.Columns.Add(col_data_created);
            dataGrid.Columns.Add(col_data_creator);
            dataGrid.Columns.Add(col_data_updated);
            dataGrid.Columns.Add(col_data_updater);
            dataGrid.Columns.Add(col_midx);
            dataGrid.Columns.Add(col_seq);
            dataGrid.Columns.Add(col_pcode);
            dataGrid.Columns.Add(col_savepoint);
            dataGrid.Columns.Add(col_bundle);
            dataGrid.Columns.Add(col_bigo);
            dataGrid.Columns.Add(col_user_define1);
            dataGrid.Columns.Add(col_user_define2);
            dataGrid.Columns.Add(col_user_define3);
            dataGrid.Columns.Add(col_user_define4);
            dataGrid.Columns.Add(col_user_define5);
            dataGrid.Columns.Add(col_user_define6);
            dataGrid.Columns.Add(col_user_define7);
            dataGrid.Columns.Add(col_user_define8);
            dataGrid.Columns.Add(col_user_define9);
            dataGrid.Columns.Add(col_user_define10);
            dataGrid.Columns.Add(color_name);
            dataGrid.Columns.Add(prod_remarks);
            dataGrid.Columns.Add(maker_name);
            dataGrid.View = dataview;

            dataGrid.GotFocus += dataGrid_GotFocus;
            dataGrid.CurrentItemChanged += dataGrid_CurrentItemChanged;
            dataGrid.EndSorting += dataGrid_EndSorting;
            dataGrid.PreviewKeyDown += dataGrid_PreviewKeyDown;
            dataview.ShowingEditor += dataGrid_ShowingEditor;
            dataview.CellValueChanged += dataGrid_CellValueChanged;

            btnProd.Click += btnProd_Click;
            btnPlus.Click += btnPlus_Click;
            btnMinus.Click += btnMinus_Click;
            btnDelRow.Click += btnDelRow_Click;
            btnDelAll.Click += btnDelAll_Click;
            txtTot.TextChanged += txtTot_TextChanged;
            cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
            btnOpenCD.Click += btnOpenCD_Click;
            cmbRemarks.SelectionChanged += cmbRemarks_SelectionChanged;
            txtRemarks.LostKeyboardFocus += txtRemarks_LostKeyboardFocus;
            txtBalance.TextChanged += txtBalance_TextChanged;
            txtBalnLast.TextChanged += txtBalnLast_TextChanged;

            txtInput.KeyDown += txtInput_KeyDown;
            txtInput.PreviewKeyDown += txtInput_PreviewKeyDown;
            txtInput.GotFocus += txtInput_GotFocus;
            txtInput.TextChanged += txtInput_TextChanged;

            btnNumPad7.Click += btnNumPad7_Click;
            btnNumPad8.Click += btnNumPad8_Click;
            btnNumPad9.Click += btnNumPad9_Click;
            btnNumPad4.Click += btnNumPad4_Click;
            btnNumPad5.Click += btnNumPad5_Click;
            btnNumPad6.Click += btnNumPad6_Click;
            btnNumPad1.Click += btnNumPad1_Click;
            btnNumPad2.Click += btnNumPad2_Click;
            btnNumPad3.Click += btnNumPad3_Click;
            btnNumPad0.Click += btnNumPad0_Click;
            btnNumPadt.Click += btnNumPadt_Click;
            btnNumPadtt2.Click += btnNumPadtt2_Click;
            btnNumPadEnter.Click += btnNumPadEnter_Click;
            btnNumPadBack.Click += btnNumPadBack_Click;

            btnDCPct_M_Piece.Click += btnDCPct_M_Piece_Click;
            btnDCPct_P_Piece.Click += btnDCPct_P_Piece_Click;
            btnDCPct_P_Total.Click += btnDCPct_P_Total_Click;
            btnPriceCng.Click += btnPriceCng_Click;
            btnQntCng.Click += btnQntCng_Click;
            btnProdHotKey.Click += btnProdHotKey_Click;

            btnNewSale.Click += btnNewSale_Click;
            btnFindSlip.Click += btnFindSlip_Click;
            btnPrnRcpt.Click += btnPrnRcpt_Click;
            btnSaleHold.Click += btnSaleHold_Click;
            btnSaleHoldSearch.Click += btnSaleHoldSearch_Click;
            btnPay_Complex.Click += btnPay_Complex_Click;
            btnPay_P.Click += btnPay_P_Click;
            btnPay_C.Click += btnPay_C_Click;

            btnNewSale_TaxRefund.Click += btnNewSale_Click;
            btnFindSlip_TaxRefund.Click += btnFindSlip_Click;
            btnPrnRcpt_TaxRefund.Click += btnPrnRcpt_Click;
            btnSaleHold_TaxRefund.Click += btnSaleHold_Click;
            btnSaleHoldSearch_TaxRefund.Click += btnSaleHoldSearch_Click;
            btnPay_Complex_TaxRefund.Click += btnPay_Complex_Click;
            btnPay_P_TaxRefund.Click += btnPay_P_Click;
            btnPay_C_TaxRefund.Click += btnPay_C_Click;
            btnPay_TaxRefund_Switch.Click += btnPay_TaxRefund_Switch_Click;
            btnPay_CheckTaxRefund.Click += btnPay_CheckTaxRefund_Click;

            btnNewSale_BestPay.Click += btnNewSale_Click;
            btnFindSlip_BestPay.Click += btnFindSlip_Click;
            btnPrnRcpt_BestPay.Click += btnPrnRcpt_Click;
            btnSaleHold_BestPay.Click += btnSaleHold_Click;
            btnSaleHoldSearch_BestPay.Click += btnSaleHoldSearch_Click;
            btnPay_Complex_BestPay.Click += btnPay_Complex_Click;
            btnPay_P_BestPay.Click += btnPay_P_Click;
            btnPay_C_BestPay.Click += btnPay_C_Click;
            btnPay_SimplePay_BestPay.Click += btnPay_SimplePay_Click;
            PlaceElements(dragPanel);
        }
    }
}
